/*
 * Main window of the workflow creator: it wires the overview and create-workflow tabs to a
 * MainWindowViewModel and hands that model the commands for closing, minimizing, help and log-out.
 * CSV import and export go through file dialogs here and then to the view model, with a delimiter
 * prompt and an error callback when needed. The view model reports loading through its Load
 * delegate, which this window points at overview controls so that buttons and the list are
 * disabled while work runs. Switching tabs refreshes the model and hard-resets the create tab.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive;
using System.Reflection;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Markup.Xaml;
using Avalonia.Platform;
using ReactiveUI;
using LorriNex.Core.Functions;
using LorriNex.Core.UI;
using LorriNex.Core.UI.Models;
using LorriNex.Translations;
using LorriNex.WorkflowCreator.ViewModels;
using LorriNex.WorkflowCreator.Views.Tabs;

namespace LorriNex.WorkflowCreator.Views;

public class MainWindow : Window
{
    /// <summary>
    /// Opened by the help window's Application Overview button.
    /// </summary>
    private const string WORKFLOW_CREATOR_OVERVIEW_URL = "https://support.example/";

    public OverviewTab OverviewTab { get; set; }

    public CreateWorkflowTab CreateWorkflowTab { get; set; }

    public TabControl Tabs { get; set; }


    /// <summary>
    /// Null whenever DataContext holds anything other than a MainWindowViewModel.
    /// </summary>
    private MainWindowViewModel? ViewModel => DataContext as MainWindowViewModel;


    public async Task ReleaseWorkflows() =>
        await ViewModel?.ReleaseWorkflows()!;

    public async Task DeleteWorkflows() =>
        await ViewModel?.DeleteWorkflows()!;

    /// <summary>
    /// Only the first chosen file is used; a cancelled dialog gives null or an empty array and
    /// nothing happens.
    /// </summary>
    public async Task ImportCsvFile()
    {
        var filePicker = new OpenFileDialog()
        {
            Filters = new() { new() { Extensions = ["csv"], Name = "CSV Files" } }
        };
        var result = await filePicker.ShowAsync(this);
        if (result?.Length > 0)
        {
            // A file another program holds open is rejected with a message before any parsing
            // starts.
            if (FileUtils.IsLocked(new FileInfo(result[0])))
            {
                await MessageBox.Show(null,
                    message: LanguageUtils.Translated("Msg_FileInUse", "The selected file is currently open or in use. Please ensure no other applications are accessing this file."),
                    title: LanguageUtils.Translated("Msg_GenericError", "Error"),
                    buttons: MessageBoxButtons.Ok);
            }
            else
            {
                string filename = result[0];
                // When HasSep returns true the file is imported with the default comma delimiter
                // and no callback; otherwise the user picks the delimiter.
                bool containsSep = await MainWindowViewModel.HasSep(result[0]);
                if (containsSep)
                {
                    await ImportFile(filename);
                }
                else
                {
                    var promptResult = await DelimiterPromptWindow.Show(this,
                        text: LanguageUtils.Translated("Msg_SelectDelimiter", "Please select your Delimiter"),
                        title: LanguageUtils.Translated("Lbl_SelectDelimiter", "Delimiter Selection"));
                    if (promptResult.Accept)
                    {
                        // The callback reads the view model's result array: a first element of -1
                        // marks an aborted import, and an empty array or any other first value
                        // shows nothing.
                        await ImportFile(filename, async (ints) =>
                        {
                            if (ints.Length > 0 && ints[0] == -1)
                            {
                                if (await MessageBox.Show(
                                        this,
                                        "An error occurred during workflow import. A log has been written to your user logs folder. Would you like to open this folder now?",
                                        "Import Aborted",
                                        MessageBoxButtons.YesNoCancel) ==
                                    MessageBoxResult.Yes)
                                {
                                    // Opens the userlogs folder under the config directory in
                                    // Explorer, with forward slashes turned into backslashes and
                                    // the path quoted so spaces survive.
                                    new System.Diagnostics.Process()
                                    {
                                        StartInfo = new System.Diagnostics.ProcessStartInfo
                                        {
                                            FileName = "explorer.exe",
                                            Arguments = $"\"{Core.Models.CommonVars.ConfigDir}userlogs\"".Replace(
                                                "/",
                                                "\\"),
                                            UseShellExecute = true,
                                            CreateNoWindow = true,
                                        }
                                    }.Start();
                                }
                            }
                        }, promptResult.Delimiter);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Thin forwarder used both directly and by ImportCsvFile; the delimiter defaults to comma.
    /// </summary>
    public async Task ImportFile(string filename, Action<int[]>? callback = null, char delimiter = ',')
    {
        await ViewModel?.ImportCsv(filename, callback, delimiter)!;
    }

    public async Task ExportCsv()
    {
        var filePicker = new SaveFileDialog()
        {
            Filters = new() { new() { Extensions = ["csv"], Name = "CSV Files" } }
        };
        var filename = await filePicker.ShowAsync(this);
        if (filename?.Length > 0)
        {
            // SaveCsv is static and synchronous, so the dialog task is the only awaited step here.
            MainWindowViewModel.SaveCsv(filename!);
        }
    }


    /// <summary>
    /// Setting the index first lets the selection handler run its refresh and HardReset before
    /// Reset(id) loads the chosen item; the other order would let the hard reset run after the edit
    /// was loaded.
    /// </summary>
    public void EditItem(int id)
    {
        Tabs.SelectedIndex = 1;
        CreateWorkflowTab.ViewModel?.Reset(id);
    }

    public MainWindow()
    {
        // Must run before any FindControl call, since the named controls exist only once the
        // markup is loaded.
        InitializeComponent();
        // The view model is created here with commands bound to this window's own methods, so it
        // can close or minimize the window without a reference to it.
        DataContext = new MainWindowViewModel
        {
            CloseWindow = ReactiveCommand.Create(Close),
            MinimizeWindow = ReactiveCommand.Create(() => { WindowState = WindowState.Minimized; }),
            ShowHelp = ReactiveCommand.Create(OpenHelpWindow),
            LogOut = ReactiveCommand.CreateFromTask(LogOut),
        };

        WindowStartupLocation = WindowStartupLocation.CenterScreen;

        // Pressing on the top bar or the logo starts a window drag, which is how the window is
        // moved.
        this.FindControl<Border>("TopBar").PointerPressed += (o, e) => this.BeginMoveDrag(e);
        this.FindControl<Image>("LogoImage").PointerPressed += (o, e) => this.BeginMoveDrag(e);
        Tabs = this.FindControl<TabControl>("Tabs");
        OverviewTab = this.FindControl<OverviewTab>("OverviewTab");
        var loadingContainer = this.OverviewTab.FindControl<Border>("LoadingContainer");
        var loadingMessage = this.OverviewTab.FindControl<TextBlock>("LoadingMessage");
        var importButton = this.OverviewTab.FindControl<Button>("ImportButton");
        var exportButton = this.OverviewTab.FindControl<Button>("ExportButton");
        var clearButton = this.OverviewTab.FindControl<Button>("ClearButton");
        var releaseButton = this.OverviewTab.FindControl<Button>("ReleaseButton");
        var loadingProgressBar = this.OverviewTab.FindControl<ProgressBar>("LoadingProgressBar");
        var workflowList = this.OverviewTab.FindControl<ListBox>("OverviewList");
        if (DataContext is MainWindowViewModel mainVm)
        {
            workflowList.ItemsSource = mainVm.Workflows;
            // Called by the view model to report progress: for example IsLoading true, not
            // indeterminate, ProgressUpper 10 and ProgressLower 3 shows the overlay, disables the
            // four buttons and the list, and fills the bar to 3 of 0..10.
            mainVm.Load = delegate(LoadingMessageInfo info)
            {
                loadingContainer.IsVisible = info.IsLoading;
                loadingMessage.Text = info.LoadingMessage;
                importButton.IsEnabled = !info.IsLoading;
                exportButton.IsEnabled = !info.IsLoading;
                clearButton.IsEnabled = !info.IsLoading;
                releaseButton.IsEnabled = !info.IsLoading;
                workflowList.IsEnabled = !info.IsLoading;
                if (!info.Indeterminate)
                {
                    loadingProgressBar.IsVisible = true;
                    loadingProgressBar.Minimum = 0;
                    loadingProgressBar.Maximum = info.ProgressUpper;
                    loadingProgressBar.Value = info.ProgressLower;
                }
                else
                {
                    // For indeterminate work the bar is hidden and only the message is shown.
                    loadingProgressBar.IsVisible = false;
                }
            };
        }
        CreateWorkflowTab = this.FindControl<CreateWorkflowTab>("CreateWorkflowTab");
        // Gives the create tab a back-reference to this window.
        CreateWorkflowTab.MainWindow = this;

        Tabs.SelectionChanged += (sender, args) =>
        {
            // SelectionChanged is routed, so selection changes in child lists also bubble up here;
            // only a change whose source is a TabControl refreshes and resets.
            if (args.Source is TabControl)
            {
                ViewModel?.Refresh();
                CreateWorkflowTab.ViewModel?.HardReset();
            }
        };
    }

    private void OpenHelpWindow()
    {
        new InformationWindow(new InformationWindowDataModel()
        {
            TitleText = "LorriNex Workflow Creator",
            BottomText = Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "Made with ❤️ by the LorriNex Development Team",
            LogoImage = "/Assets/Icon.png",
            MainTextData = LanguageUtils.Translated("Msg_WorkflowCreatorInfoDescription", "This application allows users to create multiple workflows in one go.[ENTER]Should you require any assistance, please contact Support, or see our Application Overview by clicking on the applicable button below.").Split("[ENTER]"),
            Buttons = new List<ButtonInfo>()
            {
                InformationWindowDataModel.DefaultCloseButton,
                new()
                {
                    Title = LanguageUtils.Translated("Btn_ApplicationOverview", "Application Overview"),
                    ButtonType = ButtonType.Accept,
                    ButtonAction = () => NetworkUtils.OpenUri(WORKFLOW_CREATOR_OVERVIEW_URL),
                },
            },
        }).Show();
    }

    /// <summary>
    /// Logout logic.
    /// </summary>
    private async Task LogOut()
    {
        // Only a Yes answer logs out; No or closing the box leaves the session and the window
        // open.
        if (await MessageBox.Show(this,
                message: LanguageUtils.Translated("Msg_LogOutConfirmation", "Are you sure you want to log out?"),
                title: LanguageUtils.Translated("Msg_LogOut", "Log Out"),
                buttons: MessageBoxButtons.YesNo) == MessageBoxResult.Yes)
        {
            // With no view model the await completes at once, and the window still closes.
            await (ViewModel?.UserLogout() ?? Task.CompletedTask);
            Close();
        }
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }
}
