using Avalonia.Controls;
using Avalonia.Interactivity;
using LorriNex.Core.APIModels;
using LorriNex.Core.Functions;
using LorriNex.Core.UI;
using LorriNex.Core.UI.Models;
using LorriNex.Translations;
using LorriNex.WorkflowCreator.Data.Entities;
using static LorriNex.WorkflowCreator.Models.ApiEnums;
using LorriNex.WorkflowCreator.ViewModels;
using System;
using System.IO;
using System.Linq;

namespace LorriNex.WorkflowCreator.Views.Tabs;

public partial class CreateWorkflowTab : UserControl
{
    #region Properties

    /// <summary>
    /// Gets or sets the parent window of the dialog.
    /// </summary>
    public MainWindow? MainWindow { get; set; }

    /// <summary>
    /// Provides access to the current view model as a <see cref="CreateWorkflowViewModel"/> instance if the
    /// data context is of that type; otherwise, returns <see langword="null"/>.
    /// </summary>
    public CreateWorkflowViewModel? ViewModel
    {
        // Return the Data Context as the Correct Type
        get { return DataContext as CreateWorkflowViewModel; }
    }

    /// <summary>
    /// The List of People that have been added to a workflow.
    /// </summary>
    private ListBox PeopleList { get; }

    #endregion

    /// <summary>
    /// Initializes an instance of a <see cref="CreateWorkflowTab"/> dialog: builds the layout, which
    /// sets its view model, and wires the named controls.
    /// </summary>
    public CreateWorkflowTab()
    {
        InitializeComponent();

        // Setup Controls
        PeopleList = this.FindControl<ListBox>("PeopleList")!;

        // Reusable Action Box
        var actionsBox = this.FindControl<ComboBox>("ReusableActionBox")!;
        // Parse uses the selected enum name; a cleared selection falls back to "Sign" rather than
        // passing null to Enum.Parse.
        actionsBox.SelectionChanged += (sender, args) =>
        {
            if (ViewModel != null)
                ViewModel.ReusableAction = Enum.Parse<ActionRequired>(actionsBox.SelectedItem as string ?? "Sign");
        };
        // The handler is attached before Items and SelectedItem are set, so selecting "Sign" here
        // raises SelectionChanged and pushes the default into the view model if one is already
        // bound.
        actionsBox.ItemsSource = Enum.GetNames(typeof(ActionRequired));
        actionsBox.SelectedItem = "Sign";

        // Priority Box
        var priorityBox = this.FindControl<ComboBox>("PriorityBox")!;
        priorityBox.SelectionChanged += (sender, args) =>
        {
            if (ViewModel != null)
                ViewModel.Priority = Enum.Parse<Priority>(priorityBox.SelectedItem as string ?? "Normal");
        };
        // Same ordering as the action box: the handler already exists, so the "Normal" default
        // reaches the view model through SelectionChanged.
        priorityBox.ItemsSource = Enum.GetNames(typeof(Priority));
        priorityBox.SelectedItem = "Normal";

        // Template Box
        var templatesBox = this.FindControl<ComboBox>("TemplateBox")!;
        templatesBox.SelectionChanged += (sender, args) =>
        {
            // Clearing the selection yields null here, so UseTemplate is never switched off by
            // this handler; only the check box's Unchecked handler clears the template.
            if (templatesBox.SelectedItem is PrepperTemplateInformation template && ViewModel != null)
            {
                ViewModel.Template = template;
                ViewModel.UseTemplate = true;
            }
        };

        // Template Check Box
        var checkBox = this.FindControl<CheckBox>("UseTemplateChk")!;
        // Setting SelectedItem to null re-raises SelectionChanged on the template box, which then
        // does nothing because the pattern match fails.
        checkBox.Unchecked += (b, e) =>
        {
            if (ViewModel != null)
            {
                templatesBox.SelectedItem = null;
                ViewModel.Template = null;
            }
        };
    }

    /// <summary>
    /// Selects the file.
    /// </summary>
    public async void SelectFile()
    {
        // Setup File Dialog
        var dialog = new OpenFileDialog();
        dialog.Filters = new()
        {
            new()
            {
                // Extensions are given without the leading dot; only .pdf files are offered.
                Extensions = new(){ "pdf" },
                Name = "PDF Files"
            }
        };

        // Show Dialog & Load File
        var location = await dialog.ShowAsync(MainWindow!);
        // ShowAsync returns null when the dialog is cancelled, and the null-conditional makes that
        // comparison false, so nothing changes.
        if (location?.Length > 0)
        {
            // Check that this File is not Open / In Use
            if (new FileInfo(location[0]).IsLocked())
                await MessageBox.Show(null, LanguageUtils.Translated("Msg_FileInUse", "The selected file is currently open or in use. Please ensure no other applications are accessing this file."), LanguageUtils.Translated("Msg_GenericError", "Error"));
            else if (ViewModel != null) // Save File Location to View Model if Check has Passed
                ViewModel.FileLocation = location[0];
        }
    }

    /// <summary>
    /// Removes the person.
    /// </summary>
    public async void RemovePerson()
    {
        // Return if the Selection is Null
        if (PeopleList.SelectedItems.Count <= 0) return;

        // Get the Email & Remove Person
        if (PeopleList.SelectedItems[0] is Person person)
            ViewModel?.RemovePersonByEmail(person.EmailField);
    }

    /// <summary>
    /// Begins the final Workflow Creation Stage, showing an error dialog if it fails
    /// and resetting the page if it succeeds.
    /// </summary>
    public async void CompleteWorkflow()
    {
        // Create the Workflow if a View Model is Present
        if (ViewModel != null)
        {
            // Create
            var result = await ViewModel.CompleteWorkflow();
            // The view model reports success only with the exact string "Success"; any other
            // string is treated as the error text and shown to the user as is.
            if (result != "Success")
            {
                // Show Error Dialog if Something Failed
                await MessageBox.Show(null, result, LanguageUtils.Translated("Msg_GenericError", "Error"));
            }
            else
            {
                // Reset Page
                ViewModel.Reset(-1);
            }
        }
        else
        {
            // Show Error Dialog Indicating Something went Wrong
            await MessageBox.Show(null, LanguageUtils.Translated("Msg_CreateFailedMissingInfo", "Workflow Creation Failed. Please ensure you have all required fields filled."), LanguageUtils.Translated("Msg_GenericError", "Error"));
        }
    }
}
