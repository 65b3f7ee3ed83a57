/*
 * Backs the form for creating or editing a signing workflow: it holds the document path, the
 * workflow settings, a list of people, and a set of scratch "Reusable" fields from which AddPerson
 * builds one person at a time. Setting FileLocation or calling Reset(id) fills the form, either
 * from the stored workflow with that id in WorkflowCreatorDbContext or blank when no such row
 * exists, while HardReset clears everything, including all people. AddPerson checks the scratch
 * fields and, for signers when no template is used, reads tag field positions from the document
 * before appending the person. CompleteWorkflow reads the file as base64 and either updates the
 * workflow whose id Reset stored, syncing its people, or inserts a new workflow with every listed
 * person. Failures in AddPerson and CompleteWorkflow are sent to Sentry and shown as a message box
 * or returned as a message.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Threading.Tasks;
using Avalonia.Threading;
using DynamicData;
using Microsoft.EntityFrameworkCore;
using ReactiveUI;
using Sentry;
using LorriNex.Core.APIModels;
using LorriNex.Core.Functions;
using LorriNex.Core.Signing.Functions;
using LorriNex.Core.Signing.Models;
using LorriNex.Core.UI;
using LorriNex.Core.UI.Models;
using LorriNex.Translations;
using LorriNex.WorkflowCreator.Data;
using LorriNex.WorkflowCreator.Data.Entities;
using LorriNex.WorkflowCreator.Models;
using Person = LorriNex.WorkflowCreator.Data.Entities.Person;
using Workflow = LorriNex.WorkflowCreator.Data.Entities.Workflow;

namespace LorriNex.WorkflowCreator.ViewModels;

public class CreateWorkflowViewModel : ViewModelBase
{
    private string _fileLocation;
    private bool _autoRemind;
    private string _workflowName;
    private bool _autoSign;
    private string _workflowMessage;
    private bool _useTemplate;
    private PrepperTemplateInformation _template;
    private bool _useExpiryDate;
    private DateTime _expiryDate;
    private ApiEnums.Priority _priority;
    private string _signingReason;
    private string _reusableFirstName;
    private string _reusableLastName;
    private string _reusableEmail;
    private string _reusableCellNumber;
    private string _reusableTagName;
    private ApiEnums.ActionRequired _reusableAction;
    private bool _reusableProxyAllowed;
    private bool _fileLoaded;
    private PrepperTemplateInformation _templateInformation;
    private ObservableCollection<PrepperTemplateInformation> _templates;
    private ObservableCollection<Person> _people;
    private Person _selectedPerson;

    /// <summary>
    /// The setter raises no change notice. Changes to the collection's contents are announced by
    /// the CollectionChanged handler added in the constructor.
    /// </summary>
    public ObservableCollection<Person> People
    {
        get => _people;
        set => _people = value;
    }

    /// <summary>
    /// The person selected in the tab's list, which MovePersonUp and MovePersonDown move.
    /// </summary>
    public Person SelectedPerson { get => _selectedPerson; set => this.RaiseAndSetIfChanged(ref _selectedPerson, value); }

    /// <summary>
    /// Starts at 0 and is set only by Reset. CompleteWorkflow updates the stored workflow with this
    /// id if one exists and otherwise inserts a new one.
    /// </summary>
    private int Id { get; set; }

    public bool AutoRemind { get => _autoRemind; set => this.RaiseAndSetIfChanged(ref _autoRemind, value); }
    public string WorkflowName { get => _workflowName; set => this.RaiseAndSetIfChanged(ref _workflowName, value); }
    public bool AutoSign { get => _autoSign; set => this.RaiseAndSetIfChanged(ref _autoSign, value); }
    public string WorkflowMessage { get => _workflowMessage; set => this.RaiseAndSetIfChanged(ref _workflowMessage, value); }
    public bool UseTemplate { get => _useTemplate; set => this.RaiseAndSetIfChanged(ref _useTemplate, value); }
    public PrepperTemplateInformation Template { get => _template; set => this.RaiseAndSetIfChanged(ref _template, value); }
    public bool UseExpiryDate { get => _useExpiryDate; set => this.RaiseAndSetIfChanged(ref _useExpiryDate, value); }
    public DateTime ExpiryDate { get => _expiryDate; set => this.RaiseAndSetIfChanged(ref _expiryDate, value); }
    public ApiEnums.Priority Priority { get => _priority; set => this.RaiseAndSetIfChanged(ref _priority, value); }
    public string SigningReason { get => _signingReason; set => this.RaiseAndSetIfChanged(ref _signingReason, value); }
    public ObservableCollection<PrepperTemplateInformation> Templates { get => _templates; set => this.RaiseAndSetIfChanged(ref _templates, value); }
    public PrepperTemplateInformation TemplateInformation { get => _templateInformation; set => this.RaiseAndSetIfChanged(ref _templateInformation, value); }

    public string FileLocation
    {
        get => _fileLocation;
        set
        {
            // Reset() runs with its default id of -1. It reloads templates, drops tagged people,
            // clears the name and sets FileLoaded false, so FileLoaded is set back to true right
            // after it.
            this.RaiseAndSetIfChanged(ref _fileLocation, value);
            Reset();
            FileLoaded = true;
            try
            {
                // For "contract.pdf", the last dot is at 8, so the name becomes "contract". A name
                // with no dot gives -1, Substring throws, and WorkflowName stays as Reset left it.
                var fileName = new FileInfo(_fileLocation).Name;
                var pos = fileName.LastIndexOf(".", StringComparison.Ordinal);
                WorkflowName = fileName.Substring(0, pos);
            }
            catch
            {
                // ignored
            }
        }
    }

    public string ReusableFirstName { get => _reusableFirstName; set => this.RaiseAndSetIfChanged(ref _reusableFirstName, value); }
    public string ReusableLastName { get => _reusableLastName; set => this.RaiseAndSetIfChanged(ref _reusableLastName, value); }
    public string ReusableEmail { get => _reusableEmail; set => this.RaiseAndSetIfChanged(ref _reusableEmail, value); }
    public string ReusableCellNumber { get => _reusableCellNumber; set => this.RaiseAndSetIfChanged(ref _reusableCellNumber, value); }
    public string ReusableTagName { get => _reusableTagName; set => this.RaiseAndSetIfChanged(ref _reusableTagName, value); }
    public ApiEnums.ActionRequired ReusableAction { get => _reusableAction; set => this.RaiseAndSetIfChanged(ref _reusableAction, value); }
    public bool ReusableProxyAllowed { get => _reusableProxyAllowed; set => this.RaiseAndSetIfChanged(ref _reusableProxyAllowed, value); }
    /// <summary>
    /// Rebuilt by the constructor, Reset and HardReset, each time wrapping RemovePersonByEmail. The
    /// property itself raises no change notice.
    /// </summary>
    public ReactiveCommand<string, Unit> RemovePerson { get; set; }
    /// <summary>
    /// Each label passes a translation key and an English fallback to LanguageUtils.Translated, and
    /// it is looked up again on every read.
    /// </summary>
    public string FirstNameTranslated => LanguageUtils.Translated("Lbl_FirstName", "First Name");
    public string LastNameTranslated => LanguageUtils.Translated("Lbl_LastName", "Last Name");
    public string EmailTranslated => LanguageUtils.Translated("Lbl_Email", "Email");
    public string CellNumberTranslated => LanguageUtils.Translated("Lbl_CellNumber", "Cellphone Number");
    public string TagNameTranslated => LanguageUtils.Translated("Lbl_Tag", "Tag");
    public string WorkflowNameTranslated => LanguageUtils.Translated("Lbl_WorkflowName", "Workflow Name");
    public string RemovePersonTranslated => LanguageUtils.Translated("Lbl_RemovePerson", "Remove Person");
    public string ProxyAllowedTranslated => LanguageUtils.Translated("Lbl_ProxyAllowed", "Proxy Allowed");
    public string ExpiryDateTranslated => LanguageUtils.Translated("Lbl_ExpiryDate", "Expiry Date");
    public string PriorityTranslated => LanguageUtils.Translated("Lbl_Priority", "Priority");
    public string AutoRemindTranslated => LanguageUtils.Translated("Lbl_AutoRemind", "Auto Remind");
    public string AutoSignTranslated => LanguageUtils.Translated("Lbl_AutoSign", "Auto Sign");
    public string UseTemplateTranslated => LanguageUtils.Translated("Lbl_UseTemplate", "Use Template");
    public string WorkflowMessageTranslated => LanguageUtils.Translated("Lbl_WorkflowMessage", "Workflow Message");
    public string CompleteWorkflowTranslated => LanguageUtils.Translated("Btn_CompleteWorkflow", "Complete Workflow");
    public string SelectFileTranslated => LanguageUtils.Translated("Btn_SelectFile", "Select File");
    public string AddPersonTranslated => LanguageUtils.Translated("Btn_AddPerson", "Add Person");
    public string PersonDetailsTranslated => LanguageUtils.Translated("Lbl_PersonDetails", "Person Details");
    
    public bool FileLoaded
    {
        get => _fileLoaded;
        set => this.RaiseAndSetIfChanged(ref _fileLoaded, value);
    }

    /// <summary>
    /// Returns Unit so it can back the ReactiveCommand. Only the first case-insensitive email match
    /// is removed. Removal is posted to the UI thread, so it may not have happened yet when this
    /// returns.
    /// </summary>
    public Unit RemovePersonByEmail(string email = "")
    {
        var person = People.FirstOrDefault(p => string.Equals(p.EmailField, email, StringComparison.InvariantCultureIgnoreCase));
        if (person != null)
        {
            Dispatcher.UIThread.InvokeAsync(() => People.Remove(person));
        }
        return Unit.Default;
    }

    /// <summary>
    /// Loads workflow id into the form, or clears the form for a new workflow when no row has that
    /// id. It runs to its end before returning, so the FileLocation setter's FileLoaded stands.
    /// </summary>
    public void Reset(int id = -1)
    {
        // ToList takes a snapshot first, because removing from People while the Where query
        // enumerates it would throw. People with an empty tag name are kept.
        foreach (var person in People.Where(person => !string.IsNullOrEmpty(person.TagName)).ToList())
        {
            People.Remove(person);
        }
        Templates.Clear();
        // The template list is always rebuilt from the logged-in user's templates, whether or not
        // the id exists.
        Templates.AddRange(Bootstrapper.Resolve<LoggedInUserInfo>().Templates);
        RemovePerson = ReactiveCommand.Create<string, Unit>(RemovePersonByEmail);
        Id = id;
        var db = Bootstrapper.Resolve<WorkflowCreatorDbContext>();
        // Any and then First issue two queries for the same row. Only a match takes the load path.
        if (db.Workflows.Any(w => w.Id == id))
        {
            var workflow = db.Workflows.First(w => w.Id == id);
            // Written to the field, not the property, so the FileLocation setter (which calls
            // Reset) does not recurse; FileLoaded is set here as that setter would.
            _fileLocation = workflow.FilePath;
            FileLoaded = true;
            AutoRemind = Convert.ToBoolean(workflow.AutoRemindField);
            WorkflowName = workflow.DocNameField;
            AutoSign = Convert.ToBoolean(workflow.AutoSignWherePossible);
            WorkflowMessage = workflow.MessageField;
            UseTemplate = workflow.UsesTemplate;
            // Find returns null when none of the user's templates has the stored TemplateId, even
            // if UseTemplate is true.
            Template = UseTemplate
                ? Bootstrapper.Resolve<LoggedInUserInfo>().Templates.Find(t => t.PrepperTemplateIDField == workflow.TemplateId)
                : null;
            if (workflow.DueDateField.HasValue)
            {
                UseExpiryDate = true;
                ExpiryDate = workflow.DueDateField.Value;
            }
            else
            {
                UseExpiryDate = false;
                // With no stored due date, the picker is preset to 30 days from today but stays
                // switched off.
                ExpiryDate = DateTime.Today.AddDays(30);
            }

            // The stored int is cast straight to the enum, with no range check.
            Priority = (ApiEnums.Priority)workflow.PriorityField;
            SigningReason = workflow.SignReason;
            // The stored people are appended after any untagged people that the removal loop above
            // kept.
            People.AddRange(workflow.People.ToList());
        }
        else
        {
            // A missing id, including the default -1, leaves the other settings as they were and
            // only clears FileLoaded and the name.
            FileLoaded = false;
            WorkflowName = "";
        }
        // Raised explicitly as well as by the collection handler, so bindings to the Templates
        // property itself refresh.
        this.RaisePropertyChanged(nameof(Templates));
        ReusableReset();
    }

    /// <summary>
    /// Clears the scratch person fields after a successful AddPerson and on every reset. The action
    /// goes back to Sign and proxy back to not allowed.
    /// </summary>
    private void ReusableReset()
    {
        ReusableFirstName = "";
        ReusableLastName = "";
        ReusableEmail = "";
        ReusableCellNumber = "";
        ReusableTagName = "";
        ReusableAction = ApiEnums.ActionRequired.Sign;
        ReusableProxyAllowed = false;
    }

    /// <summary>
    /// Clears every person, unlike Reset, which keeps untagged ones. It does not touch Id or
    /// UseExpiryDate.
    /// </summary>
    public void HardReset()
    {
        People.Clear();
        Templates.Clear();
        Templates.AddRange(Bootstrapper.Resolve<LoggedInUserInfo>().Templates);
        RemovePerson = ReactiveCommand.Create<string, Unit>(RemovePersonByEmail);
        FileLoaded = false;
        AutoRemind = false;
        WorkflowName = "";
        AutoSign = false;
        WorkflowMessage = "";
        UseTemplate = false;
        Template = null;
        ExpiryDate = DateTime.Today.AddDays(30);
        Priority = ApiEnums.Priority.Normal;
        SigningReason = "";
        this.RaisePropertyChanged(nameof(Templates));
        ReusableReset();
    }

    public CreateWorkflowViewModel()
    {
        // Both collections and their handlers must exist before HardReset runs, because HardReset
        // clears and refills them.
        _people = new ObservableCollection<Person>();
        // Forwards any add, remove or move as a change of the People property, so views bound to
        // the property itself also update.
        _people.CollectionChanged += (b, e) =>
        {
            this.RaisePropertyChanged(nameof(People));
        };
        _templates = new ObservableCollection<PrepperTemplateInformation>();
        _templates.CollectionChanged += (b, e) =>
        {
            this.RaisePropertyChanged(nameof(Templates));
        };
        RemovePerson = ReactiveCommand.Create<string, Unit>(RemovePersonByEmail);
        HardReset();
    }

    public bool AddPerson()
    {
        try
        {
            // Proxy is stored as 1 or 0, and the tag list starts empty so it is never null even
            // when no fields are found.
            var person = new Person
            {
                FirstNameField = ReusableFirstName,
                LastNameField = ReusableLastName,
                EmailField = ReusableEmail,
                CellField = ReusableCellNumber,
                ActionField = (int)ReusableAction,
                ProxyAllowedField = ReusableProxyAllowed ? 1 : 0,
                DocumentTagFieldInformation = new List<DocumentTagFieldInformation>(),
                TagName = ReusableTagName,
                DocIDField = 0
            };

            // && binds tighter than ||, so the cell clause fails only when a number is present and
            // not a phone number. For example, "" passes and "abc" fails. On failure the scratch
            // fields are kept so the user can correct them.
            if (!person.EmailField.IsEmail() ||
                !person.CellField.IsPhoneNumber() && !person.CellField.IsNullOrEmpty() ||
                person.FirstNameField.IsNullOrEmpty() ||
                person.LastNameField.IsNullOrEmpty() ||
                person.FirstNameField.IsNullOrWhiteSpace() ||
                person.LastNameField.IsNullOrWhiteSpace()
            )
            {
                return false;
            }

            // Tag positions are read only for signers and only when no template is used. Other
            // actions, and template workflows, keep the empty list.
            if (person.ActionField == (int)ApiEnums.ActionRequired.Sign && !UseTemplate)
            {
                try
                {
                    // Opened for reading only; a file that no longer exists is reported as an
                    // IOException below.
                    using var fileStream =
                        File.Open(FileLocation, FileMode.Open, FileAccess.Read);
                    // If no field matches the tag name, the person still gets the empty list from
                    // the initializer.
                    var tagInformation =
                        DocumentFunctions.FindFields(fileStream, person.TagName);
                    if (tagInformation != null && tagInformation.Count > 0)
                    {
                        person.DocumentTagFieldInformation = tagInformation;
                    }
                }
                catch (NullReferenceException e)
                {
                    // A NullReferenceException from the field search is only reported, and the
                    // person is still added without tag fields.
                    SentrySdk.CaptureException(e);
                }
            }

            // The person is added only after validation and the optional file read, so a failed
            // check leaves People unchanged.
            People.Add(person);
            ReusableReset();
            return true;
        }
        catch (IOException e)
        {
            // An IOException, including one from File.Open when the file is missing or locked,
            // shows the file-access message, and false is returned.
            SentrySdk.CaptureException(e);
            MessageBox.Show(null, LanguageUtils.Translated("Msg_FileAccessFailed", "Failed to access file"), LanguageUtils.Translated("Msg_GenericError", "Error"), MessageBoxButtons.Ok);
        }
        catch (Exception e)
        {
            SentrySdk.CaptureException(e);
            MessageBox.Show(null, LanguageUtils.Translated("Msg_SomethingWrong", "Something went wrong"), LanguageUtils.Translated("Msg_GenericError", "Error"), MessageBoxButtons.Ok);
        }
        // Reached only through the catch blocks; every successful path has already returned.
        return false;
    }

    /// <summary>
    /// Moves the selected person one place up; the order decides the signing steps and the S{n}
    /// text tags.
    /// </summary>
    public void MovePersonUp() => MoveSelectedPerson(-1);

    public void MovePersonDown() => MoveSelectedPerson(1);

    /// <summary>
    /// Negative offsets move toward the start of the list and positive offsets toward the end.
    /// </summary>
    private void MoveSelectedPerson(int offset)
    {
        var person = SelectedPerson;
        var index = People.IndexOf(person);
        // With three people and the first selected, MovePersonUp gives 0 + -1 = -1 and stops. With
        // the last selected, MovePersonDown gives 2 + 1 = 3, which is not less than 3, and stops.
        // No selection gives an index of -1.
        if (index < 0 || index + offset < 0 || index + offset >= People.Count)
            return;
        // Move raises one Move change, which the constructor's handler turns into a People
        // property change.
        People.Move(index, index + offset);
        SelectedPerson = person;
    }

    public async Task<string> CompleteWorkflow()
    {
        try
        {
            // Needs at least one person and a file that still exists. Otherwise a translated
            // message is returned instead of "Success".
            if (People.Count < 1 || !File.Exists(_fileLocation))
            {
                return LanguageUtils.Translated("Msg_CreateFailedMissingInfo",
                    "Workflow Creation Failed. Please ensure you have all required fields filled.");
            }

            // ".PDF" becomes "PDF", and TryParse below matches it case-insensitively against the
            // extension enum.
            var docExtensionVal = new FileInfo(_fileLocation).Extension.StripSpecificChars(".");
            var doc = Convert.ToBase64String(await File.ReadAllBytesAsync(_fileLocation));
            // An unknown extension leaves parsedExtension null, so docExtension falls back to the enum's default
            // value.
            Enum.TryParse(typeof(ApiEnums.DocExtension), docExtensionVal, true, out var parsedExtension);
            var docExtension = (parsedExtension as ApiEnums.DocExtension?).GetValueOrDefault();

            var reason = "";
            var priority = (int)Priority;
            var templateId = 0;

            DateTime? dueDate = null;
            if (UseExpiryDate)
            {
                // Only a date later than today is kept. An expiry of today gives a difference of
                // zero, which is not above zero, so it is replaced by today plus 30 days, as is
                // any past date.
                dueDate = ExpiryDate.Subtract(DateTime.Today) > TimeSpan.FromDays(0) 
                    ? ExpiryDate 
                    : DateTime.Today.AddDays(30);
            }


            if (UseTemplate)
            {
                // With templates switched on but none chosen, the user's first template is used.
                // An empty list throws here and ends in the generic error message.
                templateId = Template?.PrepperTemplateIDField ??
                             Bootstrapper.Resolve<LoggedInUserInfo>().Templates[0].PrepperTemplateIDField;
            }

            // A reason is stored only when AutoSign is on: the typed text if it is not blank,
            // otherwise the translated default. Without AutoSign, the reason is always "".
            if (SigningReason.IsNullOrEmpty() || SigningReason.IsNullOrWhiteSpace())
            {
                if (AutoSign)
                {
                    reason = LanguageUtils.Translated("DefaultReason", "I accept this document.");
                }
            }
            else if (!SigningReason.IsNullOrEmpty() && !SigningReason.IsNullOrWhiteSpace() && AutoSign)
            {
                reason = SigningReason;
            }
            
            var context = Bootstrapper.Resolve<WorkflowCreatorDbContext>();
            // Id comes from the last Reset. A new form's Id matches no row, so it takes the insert
            // branch.
            if (await context.Workflows.AnyAsync(w => w.Id == Id))
            {
                var workflow = await context.Workflows.FirstAsync(w => w.Id == Id);
                workflow.AutoRemindField = AutoRemind ? 1 : 0;
                workflow.DocNameField = WorkflowName;
                workflow.DocField = doc;
                workflow.DueDateField = dueDate;
                workflow.ExtensionField = (int)docExtension;
                workflow.PriorityField = priority;
                workflow.SlaField = 0;
                workflow.MessageField = WorkflowMessage;
                workflow.FilePath = _fileLocation;
                workflow.AutoSignWherePossible = AutoSign ? 1 : 0;
                workflow.SignReason = reason;
                workflow.Completed = false;
                workflow.UsesTemplate = UseTemplate;
                workflow.TemplateId = templateId;
                    
                context.Workflows.Update(workflow);
                // People are matched to stored rows by Id. Matched rows get the form's values, and
                // unmatched ones are attached to this workflow and added as new rows.
                foreach (var p in People)
                {
                    var person = await context.People.FirstOrDefaultAsync(pe => pe.Id == p.Id);
                    if (person != null)
                    {
                        person.FirstNameField = p.FirstNameField;
                        person.LastNameField = p.LastNameField;
                        person.EmailField = p.EmailField;
                        person.CellField = p.CellField;
                        person.ActionField = p.ActionField;
                        person.ProxyAllowedField = p.ProxyAllowedField;
                        person.DocumentTagFieldInformation = p.DocumentTagFieldInformation;
                        person.TagName = p.TagName;
                        person.DocIDField = p.DocIDField;
                    }
                    else
                    {
                        p.Workflow = workflow;
                        await context.People.AddAsync(p);
                    }
                }
                
                // This is saved before the removal step, so people added just now are in the
                // database when the stored list is compared below.
                await context.SaveChangesAsync();
                
                var dbWorkflow = await context.Workflows.FirstAsync(w => w.Id == Id);
                // Stored people whose email no longer matches, with ordinal case-sensitive !=,
                // anyone in the form are collected by id and deleted.
                var peopleIds = dbWorkflow.People.Where(person => People.All(p => p.EmailField != person.EmailField)).Select(person => person.Id).ToList();
                context.People.RemoveRange(context.People.Where(p => peopleIds.Contains(p.Id)).ToList());
                await context.SaveChangesAsync();
            }
            else
            {
                // AddAsync returns an entry whose Entity is the tracked new workflow, which each
                // person is linked to below.
                var dbWorkflow = await context.Workflows.AddAsync(new Workflow {
                    AutoRemindField = AutoRemind ? 1 : 0,
                    DocNameField = WorkflowName,
                    DocField = doc,
                    DueDateField = dueDate,
                    ExtensionField = (int)docExtension,
                    PriorityField = priority,
                    SlaField = 0,
                    MessageField = WorkflowMessage,
                    FilePath = _fileLocation,
                    AutoSignWherePossible = AutoSign ? 1 : 0,
                    SignReason = reason,
                    Completed = false,
                    UsesTemplate = UseTemplate,
                    TemplateId = templateId
                });
                foreach (var person in People)
                {
                    // Linking through the navigation property lets the save below store each
                    // person under the new workflow.
                    person.Workflow = dbWorkflow.Entity;
                    await context.People.AddAsync(person);
                }
            }
            // Runs for both branches. In the update branch it saves any changes made after the
            // second save above.
            await context.SaveChangesAsync();

            // The success value is the literal "Success" and is not translated, while every
            // failure returns a translated message.
            return "Success";
        }
        catch (Exception e)
        {
            SentrySdk.CaptureException(e);
            return LanguageUtils.Translated("Msg_SomethingWrong", "Something went wrong");
        }
    }
}
