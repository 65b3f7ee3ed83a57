/*
 * Settings dialog bound to a SettingsViewModel that it creates itself. Save closes the window only
 * when the view model reports success, Cancel closes at once, and SelectFolder copies a picked
 * folder into DownloadFolderVal.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using LorriNex.Core.UI.ViewModels;

namespace LorriNex.Core.UI;

public class SettingsWindow : Window
{
    private readonly SettingsViewModel _viewModel;

    public SettingsWindow()
    {
        _viewModel = new SettingsViewModel();
        DataContext = _viewModel;
        AvaloniaXamlLoader.Load(this);
    }

    public async void Save(object sender, RoutedEventArgs e)
    {
        if (await _viewModel.SaveSettings(this))
        {
            Close();
        }
    }

    public void Cancel(object sender, RoutedEventArgs e) => Close();

    public async void SelectFolder(object sender, RoutedEventArgs e)
    {
        var folder = await new OpenFolderDialog().ShowAsync(this);
        // A cancelled picker returns null or empty, which leaves the current folder unchanged.
        if (!string.IsNullOrEmpty(folder))
        {
            _viewModel.DownloadFolderVal = folder;
        }
    }
}
