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
    public InformationWindow() : this(default) { }
        
    public InformationWindow(InformationWindowDataModel? dataModel)
    {
        DataModel = dataModel ?? new InformationWindowDataModel();
        AvaloniaXamlLoader.Load(this);
        InitWindow();
    }

    private InformationWindowDataModel DataModel { get; }
}
