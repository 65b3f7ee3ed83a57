/*
 * Builds a message window from its loaded layout and returns a task that completes with the answer
 * the user chose. Show fills in the title and text and adds one bordered button per answer. Every
 * button handler writes the chosen answer into one shared local, and the task completes from the
 * window's Closed event.
 */
using System.Globalization;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using LorriNex.Core.UI.Models;
using LorriNex.Translations;

namespace LorriNex.Core.UI;

public class MessageBox : Window
{
    public MessageBox()
    {
        AvaloniaXamlLoader.Load(this);
    }

    /// <summary>
    /// Shows one button per answer the button set names and completes with the one pressed. With
    /// no parent the box shows on its own, with a parent as its dialog.
    /// </summary>
    public static Task<MessageBoxResult> Show(Window? parent, string message, string title,
        MessageBoxButtons buttons = MessageBoxButtons.Ok, float widthScale = 1, float heightScale = 1)
    {
        var msgBox = new MessageBox { Title = title };
        // The scale factors multiply the layout's own sizes: a layout width of 400 with a
        // widthScale of 1.5 opens the box 600 wide.
        msgBox.Width *= widthScale;
        msgBox.MinHeight *= heightScale;
        if (parent == null)
            msgBox.WindowStartupLocation = WindowStartupLocation.CenterScreen;

        msgBox.FindControl<Grid>("Panel").PointerPressed += (_, e) => msgBox.BeginMoveDrag(e);
        msgBox.FindControl<TextBlock>("TitleText").Text = title?.ToUpper(CultureInfo.CurrentCulture);
        msgBox.FindControl<TextBlock>("Text").Text = message;

        var buttonPanel = msgBox.FindControl<StackPanel>("Buttons");

        // res is the answer reported when the window closes without a button press. It starts at
        // Ok and each default button overwrites it, so the last default added wins.
        var res = MessageBoxResult.Ok;

        void AddButton(string caption, MessageBoxResult r, bool accept, bool def = false)
        {
            var border = new Border();
            border.Classes.Add(accept ? "ButtonBorderAccept" : "ButtonBorder");

            var btn = new Button { Content = caption };
            if (accept)
                btn.Classes.Add("Accept");
            btn.Click += (_, _) =>
            {
                res = r;
                msgBox.Close();
            };

            border.Child = btn;

            buttonPanel.Children.Add(border);

            if (def)
                res = r;
        }

        // Trace: OkCancel adds Ok and then Cancel, both defaults, so a plain close gives Cancel.
        // YesNo gives No, Ok alone gives Ok, and every set that includes Cancel gives Cancel.
        if (buttons is MessageBoxButtons.Ok or MessageBoxButtons.OkCancel)
            AddButton(LanguageUtils.Translated("Msg_OK", "Ok"), MessageBoxResult.Ok, true, true);
        if (buttons is MessageBoxButtons.YesNo or MessageBoxButtons.YesNoCancel or MessageBoxButtons.YesCancel)
            AddButton(LanguageUtils.Translated("Msg_YES", "Yes"), MessageBoxResult.Yes, true);
        if (buttons is MessageBoxButtons.YesNo or MessageBoxButtons.YesNoCancel)
            AddButton(LanguageUtils.Translated("Msg_NO", "No"), MessageBoxResult.No, false, true);
        if (buttons is MessageBoxButtons.OkCancel or MessageBoxButtons.Cancel or MessageBoxButtons.YesNoCancel or MessageBoxButtons.YesCancel)
            AddButton(LanguageUtils.Translated("Msg_CANCEL", "Cancel"), MessageBoxResult.Cancel, false, true);

        var tcs = new TaskCompletionSource<MessageBoxResult>();

        // TrySetResult ignores any second Closed signal instead of throwing.
        msgBox.Closed += (_, _) =>
        {
            tcs.TrySetResult(res);
        };

        // The dialog task is not awaited. Both branches complete through Closed, so callers await
        // modal and free-standing boxes in the same way.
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
