/*
 * Builds an information dialog from an InformationWindowDataModel. The constructor stores the
 * model, loads the XAML, and then fills the named controls, adding one text line per entry and one
 * styled button per entry. Each button runs its action and then closes the window, unless its type
 * is NoDismiss.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Metadata;
using LorriNex.Core.Functions;
using LorriNex.Core.UI.Models;
using LorriNex.Translations;

namespace LorriNex.Core.UI;

public partial class InformationWindow : Window
{
    /// <summary>
    /// Passes null, so the window shows an empty default model.
    /// </summary>
    public InformationWindow() : this(default) { }
        
    public InformationWindow(InformationWindowDataModel? dataModel)
    {
        DataModel = dataModel ?? new InformationWindowDataModel();
        // Loading must come before InitWindow, because FindControl can only find controls that the
        // XAML has created.
        AvaloniaXamlLoader.Load(this);
        InitWindow();
    }

    private InformationWindowDataModel DataModel { get; }

    /// <summary>
    /// Fills the window from the data model: title, one text block per line, one button per
    /// ButtonInfo, the bottom text and the logo (bound through the data context).
    /// </summary>
    private void InitWindow()
    {
        DataContext = DataModel;
        // Pressing on the top bar starts a window drag.
        this.FindControl<Border>("TopBar").PointerPressed += (_, e) => BeginMoveDrag(e);
        this.FindControl<TextBlock>("TitleText").Text = DataModel.TitleText;
        this.FindControl<TextBlock>("BottomText").Text = DataModel.BottomText;

        var mainTextPanel = this.FindControl<StackPanel>("MainTextPanel");
        foreach (var line in DataModel.MainTextData)
        {
            mainTextPanel.Children.Add(new TextBlock { Text = line });
        }

        var buttonPanel = this.FindControl<StackPanel>("Buttons");
        foreach (var info in DataModel.Buttons)
        {
            // Accept buttons get accent classes on both the border and the button; every other
            // type gets the plain border style.
            var accept = info.ButtonType == ButtonType.Accept;
            var border = new Border();
            border.Classes.Add(accept ? "ButtonBorderAccept" : "ButtonBorder");
            var button = new Button { Content = info.Title };
            if (accept)
            {
                button.Classes.Add("Accept");
            }

            // The action runs before Close, so it still executes for dismissing buttons; NoDismiss
            // leaves the window open.
            button.Click += (_, _) =>
            {
                info.ButtonAction?.Invoke();
                if (info.ButtonType != ButtonType.NoDismiss)
                {
                    Close();
                }
            };
            border.Child = button;
            buttonPanel.Children.Add(border);
        }
    }
}
