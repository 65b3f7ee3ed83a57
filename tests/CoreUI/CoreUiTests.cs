/*
 * Drives the shared UI windows on the headless Avalonia platform: the message box, login,
 * settings, information window and beta notice. Each test starts with Ui.Reset to close windows
 * left by earlier tests. It then finds new windows with Ui.Open, reads their TextBlocks with
 * Ui.Texts and presses buttons with Ui.Press. Tests that need a live server share ServerFixture in
 * the "Server" collection, whose tests xUnit runs one after another. The others use addresses that
 * cannot be reached, so their failures stay on this machine.
 */
using System.Globalization;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Media.Imaging;
using LorriNex.Core.Functions;
using LorriNex.Core.Models;
using LorriNex.Core.Models.Configs;
using LorriNex.Core.UI;
using LorriNex.Core.UI.Functions;
using LorriNex.Core.UI.Models;
using Xunit;

namespace LorriNex.Tests.CoreUI;

public class MessageBoxTests
{
    [AvaloniaFact]
    public async Task MessageBoxReturnsThePressedButton()
    {
        Ui.Reset();
        var parent = new Window();
        parent.Show();
        // Each case gives the buttons to show, the caption to press, the result expected and the
        // button captions in order.
        var cases = new[]
        {
            (MessageBoxButtons.YesNoCancel, "Yes", MessageBoxResult.Yes, "Yes|No|Cancel"),
            (MessageBoxButtons.YesNo, "No", MessageBoxResult.No, "Yes|No"),
            (MessageBoxButtons.OkCancel, "Cancel", MessageBoxResult.Cancel, "Ok|Cancel"),
            (MessageBoxButtons.Ok, "Ok", MessageBoxResult.Ok, "Ok"),
        };
        foreach (var (buttons, press, expected, captions) in cases)
        {
            // Show is not awaited, so the open box can be inspected and pressed. Only the YesNo
            // case passes a parent, so boxes with and without an owner are both covered.
            var answer = MessageBox.Show(buttons == MessageBoxButtons.YesNo ? parent : null,
                message: "Proceed?", title: "Question", buttons: buttons, widthScale: 2);
            // Open returns the last visible MessageBox recorded by HeadlessApp, which is the one
            // just shown.
            var box = Ui.Open<MessageBox>()!;
            Assert.Equal(captions, string.Join("|", Ui.All<Button>(box).Select(b => b.Content)));
            // Ui.Texts joins texts with '|', so this shows the title in upper case directly before
            // the message.
            Assert.Contains("QUESTION|Proceed?", Ui.Texts(box));
            // widthScale 2 gives a width of 700 here, twice 350.
            Assert.Equal(700, box.Width);
            Ui.Press(box, press);
            // The task completes only after the press, with the result that matches the pressed
            // caption.
            Assert.Equal(expected, await answer);
            Assert.False(box.IsVisible);
        }
    }
}

public class WindowTests
{
    [AvaloniaFact]
    public async Task LoginRejectsBadInputBeforeTheNetwork()
    {
        Ui.Reset();
        TestEnvironment.ResetConfig();
        LorriNex.Core.APIModels.LoginResponse? completed = null;
        var login = new LoginWindow(r => completed = r);
        login.Show();
        // An address with no '@' is rejected before any request, with the same message as a wrong
        // password.
        login.FindControl<TextBox>("Email")!.Text = "not-an-email";
        login.FindControl<TextBox>("Password")!.Text = "secret";
        Ui.Press(login, "LoginButton");
        var box = Ui.Open<MessageBox>()!;
        Assert.Contains("Invalid Username or Password.", Ui.Texts(box));
        Ui.Press(box, "Ok");

        var config = ConfigManager.GetConfigData(new LorriNexConfig());
        // A server setting that is not a URL makes the next attempt fail before any request, this
        // time with the connection message.
        config.SettingsInformation!.ServerUrl = "not a url";
        await ConfigManager.UpdateConfig(config);
        login.FindControl<TextBox>("Email")!.Text = "User@Example.com";
        Ui.Press(login, "LoginButton");
        box = Ui.Open<MessageBox>()!;
        Assert.Contains("Please check your internet connection or server name in Settings", Ui.Texts(box));
        Ui.Press(box, "Ok");

        // Neither attempt calls the completion callback or stores an email.
        Assert.Null(completed);
        Assert.Equal("", ConfigManager.GetConfigData(new LorriNexConfig()).UserInfo!.Email ?? "");
    }

    [AvaloniaFact]
    public async Task SettingsRefusesAServerThatDoesNotAnswerAndSetsTheLanguage()
    {
        Ui.Reset();
        TestEnvironment.ResetConfig();
        // Starting from the invariant culture lets the check below show that selecting in the
        // combo box itself sets the UI culture.
        Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
        var login = new LoginWindow();
        login.Show();
        Ui.Press(login, "SettingsButton");
        var settings = Ui.Open<SettingsWindow>()!;

        var languages = settings.FindControl<ComboBox>("LanguageBox")!;
        // Clearing the selection first makes choosing "en" a real change, so the selection handler
        // runs.
        languages.SelectedIndex = -1;
        languages.SelectedItem = CultureInfo.GetCultureInfo("en");
        Assert.Equal("en", CultureInfo.CurrentUICulture.Name);

        // The address is typed without a trailing slash. The error message shows it with one
        // added.
        settings.FindControl<TextBox>("ServerUrlBox")!.Text = "http://127.0.0.1:1";
        Ui.Press(settings, "SaveButton");
        // WaitFor polls because the server check finishes after Press returns.
        var box = await Ui.WaitFor(() => Ui.Open<MessageBox>());
        Assert.Contains("Could not connect to http://127.0.0.1:1/ .", Ui.Texts(box));
        Ui.Press(box, "Ok");
        Assert.True(settings.IsVisible);
        // An address that does not answer is not saved, and the window stays open.
        Assert.NotEqual("http://127.0.0.1:1/", ConfigManager.GetConfigData(new LorriNexConfig()).SettingsInformation!.ServerUrl);

        Ui.Press(settings, "CancelButton");
        Assert.False(settings.IsVisible);

        // A saved language other than the system's stays chosen when the settings open again.
        var satellite = Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "af")).FullName;
        // An empty resource file in an "af" folder beside the test binaries makes "af" appear in
        // the language list.
        File.WriteAllBytes(Path.Combine(satellite, "LorriNex.Translations.resources.dll"), []);
        try
        {
            var config = ConfigManager.GetConfigData(new LorriNexConfig());
            config.SettingsInformation!.Language = "af";
            await ConfigManager.UpdateConfig(config);
            // The system culture is set to en-GB, so the saved "af" differs from it.
            Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("en-GB");
            Ui.Press(login, "SettingsButton");
            settings = Ui.Open<SettingsWindow>()!;
            Assert.Equal("af", ((CultureInfo)settings.FindControl<ComboBox>("LanguageBox")!.SelectedItem!).Name);
            Ui.Press(settings, "CancelButton");
        }
        finally
        {
            // The folder is removed and the culture and config reset even when an assertion fails,
            // so later tests see only the real languages.
            Directory.Delete(satellite, true);
            Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("en");
            TestEnvironment.ResetConfig();
        }
    }

    [AvaloniaFact]
    public void InformationWindowShowsItsModelAndRunsButtons()
    {
        Ui.Reset();
        var ran = 0;
        // The model has the default close button, an Overview button that dismisses, and an Again
        // button of type NoDismiss. Both action buttons increment ran.
        var window = new InformationWindow(new InformationWindowDataModel
        {
            TitleText = "Help",
            BottomText = "v1",
            LogoImage = "avares://LorriNex.Core.UI/Assets/SFLogo.png",
            MainTextData = ["First line", "Second line"],
            Buttons =
            [
                InformationWindowDataModel.DefaultCloseButton,
                new ButtonInfo { Title = "Overview", ButtonAction = () => ran++ },
                new ButtonInfo { Title = "Again", ButtonType = ButtonType.NoDismiss, ButtonAction = () => ran++ },
            ],
        });
        window.Show();

        // Texts lists the title and the main lines first and the bottom text last.
        Assert.StartsWith("Help|First line|Second line|", Ui.Texts(window));
        Assert.EndsWith("|v1", Ui.Texts(window));
        Assert.Equal("Close|Overview|Again", string.Join("|", Ui.All<Button>(window).Select(b => b.Content)));
        // Exactly one button has the Accept class, and it is Overview, not the default close
        // button.
        Assert.True(Ui.All<Button>(window).Single(b => b.Classes.Contains("Accept")).Content is "Overview");
        Assert.IsAssignableFrom<Bitmap>(window.FindControl<Image>("LogoImage")!.Source);

        // Again runs its action, but NoDismiss keeps the window open.
        Ui.Press(window, "Again");
        Assert.Equal(1, ran);
        Assert.True(window.IsVisible);
        Ui.Press(window, "Close");
        Assert.False(window.IsVisible);
    }

    [AvaloniaFact]
    public async Task BetaNoticeShowsOnceAndRecordsTheAnswer()
    {
        Ui.Reset();
        // The accept file is named after the assembly. Deleting it makes the notice due again.
        var path = CommonVars.DataDir + "beta/LorriNex.Tests.accept";
        if (File.Exists(path))
            File.Delete(path);

        // The notice is shown without being awaited, so the tests poll for it.
        UiFunctions.ShowBetaDisclaimerIfNeeded(typeof(WindowTests).Assembly);
        var box = await Ui.WaitFor(() => Ui.Open<MessageBox>());
        Assert.StartsWith("WARNING|Please note that this software is in beta", Ui.Texts(box));
        Ui.Press(box, "Ok");
        // Pressing Ok writes "assembly name: pressed caption" to the file. The write happens
        // later, so poll for it.
        await Ui.WaitFor(() => File.Exists(path) && File.ReadAllText(path) == "LorriNex.Tests: Ok");

        // Clearing Opened lets the second call be checked for opening any window at all.
        HeadlessApp.Opened.Clear();
        UiFunctions.ShowBetaDisclaimerIfNeeded(typeof(WindowTests).Assembly);
        // A fixed 300 ms wait gives a late window time to appear before asserting that none did.
        await Task.Delay(300);
        Assert.Empty(HeadlessApp.Opened);
    }
}

/// <summary>
/// Shares the server fixture. The "Server" collection keeps these tests from running at the same
/// time as the other tests that use it.
/// </summary>
[Collection("Server")]
public class ServerWindowTests(ServerFixture server)
{
    [AvaloniaFact]
    public async Task LoginStoresTheSessionOnlyForTheRightPassword()
    {
        Ui.Reset();
        TestEnvironment.ResetConfig();
        await server.UseServer();
        LorriNex.Core.APIModels.LoginResponse? completed = null;
        var login = new LoginWindow(r => completed = r);
        login.Show();
        // The email is typed in upper case, but the stored email must equal the fixture's own
        // spelling.
        login.FindControl<TextBox>("Email")!.Text = server.Email.ToUpperInvariant();
        login.FindControl<TextBox>("Password")!.Text = "not-the-password";
        Ui.Press(login, "LoginButton");
        var box = await Ui.WaitFor(() => Ui.Open<MessageBox>());
        Assert.Contains("Invalid Username or Password.", Ui.Texts(box));
        Ui.Press(box, "Ok");
        Assert.Null(completed);
        // A rejected password leaves the stored token empty.
        Assert.Equal("", ConfigManager.GetConfigData(new LorriNexConfig()).UserInfo!.Token);

        login.FindControl<TextBox>("Password")!.Text = server.Password;
        Ui.Press(login, "LoginButton");
        var result = await Ui.WaitFor(() => completed);
        var user = ConfigManager.GetConfigData(new LorriNexConfig()).UserInfo!;
        Assert.Equal(server.Email, user.Email);
        // The password is stored in a form that DecryptSfText turns back into the typed password.
        Assert.Equal(server.Password, CryptoUtils.DecryptSfText(user.Password));
        Assert.Equal(result.TokenField.TokenField, user.Token);
        Assert.Equal(result.TokenField.TokenExpiryField, user.TokenExpiry);
        // The fixture's session table must map the stored token to this user, tying the local
        // token to a session on the server.
        Assert.Equal(server.Email, server.State.Sessions[user.Token!].Email);
    }

    [AvaloniaFact]
    public async Task SettingsSavesTheServerWithItsTrailingSlash()
    {
        Ui.Reset();
        TestEnvironment.ResetConfig();
        var settings = new SettingsWindow();
        settings.Show();
        // The fixture URL is typed without its trailing slash. The saved value must have it again.
        settings.FindControl<TextBox>("ServerUrlBox")!.Text = server.Url.TrimEnd('/');
        Ui.Press(settings, "SaveButton");
        // Saving closes the window once the server answers.
        await Ui.WaitFor(() => !settings.IsVisible);
        Assert.Equal(server.Url, ConfigManager.GetConfigData(new LorriNexConfig()).SettingsInformation!.ServerUrl);
        // A server that answers produces no message box.
        Assert.Null(Ui.Open<MessageBox>());
    }
}
