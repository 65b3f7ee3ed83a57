/*
 * Tests the Workflow Creator main window against the shared test server: building a workflow in
 * the Create Workflow tab, editing a stored one from the overview, opening help and logging out.
 * Each test opens the window through ProgramSetup.OpenMainWindow and drives it with pointer clicks
 * from Click, so commands and enabled states apply. Results are checked both in the view model and
 * in WorkflowCreatorDbContext. MakePdf writes a PDF whose tag text sits at a known position, so
 * the coordinates found for a person's tag can be checked.
 */
using System.Globalization;
using System.Runtime.Versioning;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using LorriNex.Core.Functions;
using LorriNex.Core.Models.Configs;
using LorriNex.Core.Models.Information;
using LorriNex.Core.UI;
using LorriNex.Tests.CoreUI;
using LorriNex.Tests.Program;
using LorriNex.WorkflowCreator.Data;
using LorriNex.WorkflowCreator.Data.Entities;
using LorriNex.WorkflowCreator.ViewModels;
using LorriNex.WorkflowCreator.Views.Tabs;
using Microsoft.EntityFrameworkCore;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;

namespace LorriNex.Tests.MainWin;

/// <summary>
/// The Create Workflow tab, editing, help and log out, driven through the main window's buttons.
/// </summary>
[Collection("Server")]
public class CreateWorkflowTests(ServerFixture server)
{
    /// <summary>A one-page A4 PDF holding "SIGNHERE1" at (100, 700), in the test's HOME.</summary>
    private static string MakePdf(string name)
    {
        var builder = new PdfDocumentBuilder();
        var font = builder.AddStandard14Font(Standard14Font.Helvetica);
        // An A4 page is 842 points tall, with PDF coordinates starting at the bottom left. The tag
        // position check relies on both facts.
        builder.AddPage(PageSize.A4).AddText("SIGNHERE1", 12, new PdfPoint(100, 700), font);
        var path = Path.Combine(TestEnvironment.Home, name);
        File.WriteAllBytes(path, builder.Build());
        return path;
    }

    /// <summary>A mouse click in the middle of the control, so hit testing, IsEnabled and the Command run.</summary>
    private static void Click(Control control)
    {
        // Run pending layout and binding work first, so Bounds is current.
        Dispatcher.UIThread.RunJobs();
        var window = TopLevel.GetTopLevel(control)!;
        // The control's centre is converted into window coordinates, which the headless MouseDown
        // and MouseUp expect.
        var centre = control.TranslatePoint(new Point(control.Bounds.Width / 2, control.Bounds.Height / 2), window)!.Value;
        window.MouseDown(centre, MouseButton.Left);
        window.MouseUp(centre, MouseButton.Left);
        // Run jobs again, so the command's effects are in place before the caller asserts.
        Dispatcher.UIThread.RunJobs();
    }

    private static Button Labelled(Control parent, string text)
    {
        Dispatcher.UIThread.RunJobs();
        // First throws if no button has exactly this text.
        return parent.GetLogicalDescendants().OfType<Button>().First(b => b.Content as string == text);
    }

    /// <summary>The tab's select file, add, up, down, remove and complete buttons, in layout order.</summary>
    private static List<Button> TabButtons(CreateWorkflowTab tab)
    {
        Dispatcher.UIThread.RunJobs();
        // CheckBox derives from Button through ToggleButton. Filtering it out keeps the six button
        // positions fixed.
        return tab.GetLogicalDescendants().OfType<Button>().Where(b => b is not CheckBox).ToList();
    }

    private static void Fill(CreateWorkflowViewModel vm, string first, string last, string email, string cell = "", string tag = "")
    {
        (vm.ReusableFirstName, vm.ReusableLastName, vm.ReusableEmail) = (first, last, email);
        (vm.ReusableCellNumber, vm.ReusableTagName) = (cell, tag);
    }

    private static string[] Emails(IEnumerable<Person> people) => people.Select(p => p.EmailField!).ToArray();

    [AvaloniaFact]
    public async Task CreateWorkflowInTheTab()
    {
        Ui.Reset();
        var window = await ProgramSetup.OpenMainWindow(server);
        // Index 1 is the Create Workflow tab.
        window.Tabs.SelectedIndex = 1;
        var tab = window.CreateWorkflowTab;
        var vm = tab.ViewModel!;
        var buttons = TabButtons(tab);
        Assert.Equal(6, buttons.Count);
        Assert.All(buttons, b => Assert.NotNull(b.Command));
        var (add, up, down, remove, complete) = (buttons[1], buttons[2], buttons[3], buttons[4], buttons[5]);
        // Complete starts disabled, before any file is chosen.
        Assert.False(complete.IsEffectivelyEnabled);

        // Only the last extension is removed from the file name, so "contract.v2.pdf" becomes
        // "contract.v2".
        vm.FileLocation = MakePdf("contract.v2.pdf");
        Assert.Equal("contract.v2", vm.WorkflowName);
        // With a file but no people, completing fails and shows a message.
        Click(complete);
        var box = await Ui.WaitFor(() => Ui.Open<MessageBox>());
        Assert.Contains("Workflow Creation Failed.", Ui.Texts(box));
        Ui.Press(box, "Ok");

        // Each tuple breaks one rule: an email with nothing after '@', a cell number with letters,
        // or a blank first name. None of them may be added.
        foreach (var (first, email, cell) in new[] { ("Ann", "ann@", ""), ("Ann", "ann@lorrinex.test", "12ab"), (" ", "ann@lorrinex.test", "") })
        {
            Fill(vm, first, "Lee", email, cell);
            Click(add);
            Assert.Empty(vm.People);
        }
        // A valid person whose tag text appears in the PDF gets exactly one tag position.
        Fill(vm, "Ann", "Lee", "ann@lorrinex.test", "+27 82 123 4567", "SIGNHERE1");
        Click(add);
        var tag = Assert.Single(vm.People[0].DocumentTagFieldInformation!);
        Assert.Equal(1, tag.PageNumber);
        Assert.InRange(double.Parse(tag.XCoordinate, CultureInfo.InvariantCulture), 99, 101);
        // Y is measured from the top of the page: 842 - 700 = 142 at the text baseline, and as low
        // as 842 - 712 = 130 allowing for 12-point text.
        Assert.InRange(double.Parse(tag.YCoordinate, CultureInfo.InvariantCulture), 842 - 712, 842 - 700);
        // The entry fields are cleared after a successful add.
        Assert.Equal("", vm.ReusableEmail);
        Fill(vm, "Bob", "Ng", "bob@lorrinex.test", tag: "SIGNHERE2");
        Click(add);
        // A tag that is not in the PDF still adds the person, but with no positions.
        Assert.Empty(vm.People[1].DocumentTagFieldInformation!);
        Fill(vm, "Cid", "Oz", "cid@lorrinex.test", tag: "SIGNHERE1");
        Click(add);

        var list = tab.FindControl<ListBox>("PeopleList")!;
        list.SelectedItem = vm.People[2];
        // Three presses of up move the third person to the top. The last press, at index 0, leaves
        // the order unchanged.
        Click(up);
        Click(up);
        Click(up);
        Assert.Equal(["cid@lorrinex.test", "ann@lorrinex.test", "bob@lorrinex.test"], Emails(vm.People));
        // Down moves the still selected person one place back.
        Click(down);
        Assert.Equal(["ann@lorrinex.test", "cid@lorrinex.test", "bob@lorrinex.test"], Emails(vm.People));
        list.SelectedItem = vm.People[2];
        Click(remove);
        Assert.Equal(["ann@lorrinex.test", "cid@lorrinex.test"], Emails(vm.People));

        // With the PDF moved away, adding fails with a file access message and leaves the list
        // unchanged. Completing fails as well.
        File.Move(vm.FileLocation, vm.FileLocation + ".moved");
        Fill(vm, "Dee", "Ra", "dee@lorrinex.test", tag: "SIGNHERE1");
        Click(add);
        box = await Ui.WaitFor(() => Ui.Open<MessageBox>());
        Assert.Contains("Failed to access file", Ui.Texts(box));
        Ui.Press(box, "Ok");
        Assert.False(File.Exists(vm.FileLocation));
        Click(complete);
        box = await Ui.WaitFor(() => Ui.Open<MessageBox>());
        Assert.Contains("Workflow Creation Failed.", Ui.Texts(box));
        Ui.Press(box, "Ok");
        File.Move(vm.FileLocation + ".moved", vm.FileLocation);

        // Once the file is restored, completing saves to the database and clears the tab.
        Click(complete);
        await Ui.WaitFor(() => vm.People.Count == 0);
        await using var db = new WorkflowCreatorDbContext();
        var stored = await db.Workflows.Include(w => w.People).SingleAsync();
        Assert.Equal("contract.v2", stored.DocNameField);
        // The stored document is the PDF's bytes encoded as Base64.
        Assert.Equal(Convert.ToBase64String(File.ReadAllBytes(vm.FileLocation)), stored.DocField);
        // Ordering by Id shows that people are stored in list order.
        Assert.Equal(["ann@lorrinex.test", "cid@lorrinex.test"], Emails(stored.People.OrderBy(p => p.Id)));
        Assert.Single(stored.People.First(p => p.FirstNameField == "Ann").DocumentTagFieldInformation!);
        Assert.False(vm.FileLoaded);
        window.Close();
    }

    [AvaloniaFact]
    public async Task EditLoadsTheWorkflowAndCompleteUpdatesIt()
    {
        Ui.Reset();
        var window = await ProgramSetup.OpenMainWindow(server);
        var path = MakePdf("lease.pdf");
        int id;
        await using (var db = new WorkflowCreatorDbContext())
        {
            // The workflow is written straight to the database. Refresh makes the overview list it
            // before Edit is clicked.
            var workflow = new Workflow
            {
                DocNameField = "lease", DocField = "", FilePath = path, SignReason = "", MessageField = "Please sign",
                People = new List<Person>
                {
                    new() { FirstNameField = "Ann", LastNameField = "Lee", EmailField = "ann@lorrinex.test", CellField = "", TagName = "SIGNHERE1" },
                    new() { FirstNameField = "Bob", LastNameField = "Ng", EmailField = "bob@lorrinex.test", CellField = "", TagName = "SIGNHERE2" }
                }
            };
            db.Workflows.Add(workflow);
            await db.SaveChangesAsync();
            id = workflow.Id;
        }
        ((MainWindowViewModel)window.DataContext!).Refresh();
        // Edit switches to the Create Workflow tab and loads the stored name, message, file and
        // people.
        Click(Labelled(window.OverviewTab, "Edit"));

        var tab = window.CreateWorkflowTab;
        var vm = tab.ViewModel!;
        await Ui.WaitFor(() => vm.People.Count == 2);
        Assert.Equal(1, window.Tabs.SelectedIndex);
        Assert.Equal(("lease", "Please sign", true), (vm.WorkflowName, vm.WorkflowMessage, vm.FileLoaded));
        var buttons = TabButtons(tab);
        tab.FindControl<ListBox>("PeopleList")!.SelectedItem = vm.People[0];
        // buttons[4] is remove, applied to the first person.
        Click(buttons[4]);
        Fill(vm, "Cid", "Oz", "cid@lorrinex.test", tag: "SIGNHERE1");
        // buttons[1] is add.
        Click(buttons[1]);
        vm.WorkflowName = "lease 2";
        // buttons[5] completes. The same Id afterwards shows the workflow was updated, not created
        // again.
        Click(buttons[5]);
        await Ui.WaitFor(() => vm.People.Count == 0);

        await using var check = new WorkflowCreatorDbContext();
        var stored = await check.Workflows.Include(w => w.People).SingleAsync();
        Assert.Equal((id, "lease 2"), (stored.Id, stored.DocNameField));
        Assert.Equal(["bob@lorrinex.test", "cid@lorrinex.test"], Emails(stored.People.OrderBy(p => p.Id)));
        // Only two people remain in the table, so the removed person was deleted, not left without
        // a workflow.
        Assert.Equal(2, await check.People.CountAsync());
        window.Close();
    }

    /// <summary>
    /// Marked as unsupported on Windows because the test depends on a shell script, PATH lookup and
    /// Unix file modes.
    /// </summary>
    [AvaloniaFact, UnsupportedOSPlatform("windows")]
    public async Task HelpShowsTheInformationWindowAndItsOverviewButtonOpensTheAddress()
    {
        Ui.Reset();
        var window = await ProgramSetup.OpenMainWindow(server);
        Click(Labelled(window, "Help"));
        var info = await Ui.WaitFor(() => Ui.Open<InformationWindow>());
        Assert.Contains("LorriNex Workflow Creator|", Ui.Texts(info));
        Assert.Contains("|This application allows users to create multiple workflows in one go.|Should you require", Ui.Texts(info));

        // The desktop's default handler is found on PATH: a stand-in xdg-open records the address.
        var bin = Directory.CreateDirectory(Path.Combine(TestEnvironment.Home, "bin")).FullName;
        // The script writes its arguments to a file, so the address that was opened can be read
        // back.
        File.WriteAllText(bin + "/xdg-open", $"#!/bin/sh\necho \"$@\" > {bin}/opened\n");
        // The script must be executable for the process launch to run it.
        File.SetUnixFileMode(bin + "/xdg-open", UnixFileMode.UserRead | UnixFileMode.UserExecute);
        var path = Environment.GetEnvironmentVariable("PATH");
        // Putting the folder first on PATH makes this script win over any installed handler.
        Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
        try
        {
            Ui.Press(info, "Application Overview");
            // echo adds the final newline.
            Assert.Equal("https://support.example/\n", await Ui.WaitFor(() => File.Exists(bin + "/opened") ? File.ReadAllText(bin + "/opened") : null));
        }
        finally
        {
            // PATH is restored even if the assertion fails.
            Environment.SetEnvironmentVariable("PATH", path);
        }
        // The overview button also closes the information window.
        Assert.False(info.IsVisible);
        window.Close();
    }

    [AvaloniaFact]
    public async Task LogOutClearsTheStoredSessionAfterYesAndThenClosesTheWindow()
    {
        Ui.Reset();
        var window = await ProgramSetup.OpenMainWindow(server);
        var logOut = Labelled(window, "Log Out");
        UserInfo? atClose = null;
        // Captures the stored user at the moment the window closes, the point by which the session
        // must already be cleared.
        window.Closed += (_, _) => atClose = ConfigManager.GetConfigData(new LorriNexConfig()).UserInfo;
        // "No" first keeps the window open and the password stored. "Yes" then clears the session
        // and closes the window.
        foreach (var answer in new[] { "No", "Yes" })
        {
            Click(logOut);
            var box = await Ui.WaitFor(() => Ui.Open<MessageBox>());
            Assert.Contains("Are you sure you want to log out?", Ui.Texts(box));
            Ui.Press(box, answer);
            // After "No", waiting for the button to be enabled again shows the command has
            // finished. After "Yes", wait for Closed to fire.
            await Ui.WaitFor(() => answer == "No" ? logOut.IsEffectivelyEnabled : atClose != null);
            Assert.Equal(answer == "No", window.IsVisible);
            Assert.Equal(answer == "No", ConfigManager.GetConfigData(new LorriNexConfig()).UserInfo!.Password != "");
        }
        // The program ends with its last window: the cleared session must be stored by then.
        Assert.Equal(("", "", server.Email), (atClose!.Password, atClose.Token, atClose.Email));
    }
}

