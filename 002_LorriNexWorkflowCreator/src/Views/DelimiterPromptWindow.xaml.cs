/*
 * Shows a prompt window where the user picks a delimiter character, and returns the choice through
 * a task that completes when the window closes. Show loads the window, fills in the title and
 * message, and adds one button per delimiter plus a Cancel button; each button records its result
 * and closes the window.
 */
using System.Globalization;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Markup.Xaml;
using LorriNex.Translations;

namespace LorriNex.WorkflowCreator.Views;

public class DelimiterPromptWindow : Window
{
    public DelimiterPromptWindow()
    {
        AvaloniaXamlLoader.Load(this);
    }

    public static Task<Models.DelimiterPromptResult> Show(Window? parent, string text, string title)
    {
        var msgBox = new DelimiterPromptWindow { Title = title, WindowStartupLocation = WindowStartupLocation.CenterScreen };

        msgBox.FindControl<Grid>("Panel").PointerPressed += (_, e) => msgBox.BeginMoveDrag(e);
        msgBox.FindControl<TextBlock>("TitleText").Text = title?.ToUpper(CultureInfo.CurrentCulture);
        msgBox.FindControl<TextBlock>("Text").Text = text;

        var buttonPanel = msgBox.FindControl<StackPanel>("Buttons");

        // This is the fallback result when the window closes without a button click. The default
        // button below overwrites it.
        var res = new Models.DelimiterPromptResult { Accept = true, Delimiter = ',' };

        void AddButton(string caption, Models.DelimiterPromptResult r, bool def = false)
        {
            var buttonBorder = new Border();
            // Cancel (Accept false) gets the plain border, and the delimiter buttons get the
            // accept styling.
            buttonBorder.Classes.AddRange(!r.Accept ? Classes.Parse("ButtonBorder") : Classes.Parse("ButtonBorderAccept"));

            var btn = new Button { Content = caption };
            btn.Classes.AddRange(!r.Accept ? new Classes() : Classes.Parse("Accept Short"));
            btn.Click += (_, _) =>
            {
                res = r;
                msgBox.Close();
            };

            buttonBorder.Child = btn;

            buttonPanel.Children.Add(buttonBorder);

            // Only the comma button passes def, so an accepted comma is the result whenever no
            // button is clicked.
            if (def)
                res = r;
        }

        AddButton(",", new Models.DelimiterPromptResult { Accept = true, Delimiter = ',' }, true);
        AddButton(";", new Models.DelimiterPromptResult { Accept = true, Delimiter = ';' });
        AddButton("|", new Models.DelimiterPromptResult { Accept = true, Delimiter = '|' });

        AddButton(LanguageUtils.Translated("Msg_CANCEL", "Cancel"), new Models.DelimiterPromptResult { Accept = false, Delimiter = ',' });

        // The task completes on Closed rather than on click, so every way of closing the window
        // yields a result.
        var tcs = new TaskCompletionSource<Models.DelimiterPromptResult>();

        msgBox.Closed += (_, _) =>
        {
            tcs.TrySetResult(res);
        };

        // In both branches, the caller awaits the returned task rather than the window's own show
        // call.
        if (parent != null)
        {
            msgBox.ShowDialog(parent);
        }
        else
        {
            msgBox.Show();
        }

        return tcs.Task;
    }
}
