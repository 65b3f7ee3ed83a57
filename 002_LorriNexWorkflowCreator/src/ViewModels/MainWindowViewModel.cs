/*
 * Backs the main window of the workflow creator. It lists the workflows stored in
 * WorkflowCreatorDbContext that are not yet Completed, imports them from CSV, exports them back to
 * CSV and releases them to the LorriNex web API. On import, InterpretAllCsv parses the file and
 * groups rows by consecutive WorkflowID. ImportFromCsvList then stores each group as one Workflow
 * with its Person rows, searching the document for signature and text tags. On release,
 * ReleaseWorkflow sends each stored workflow through a chain of API calls and deletes it locally
 * once the flow is initiated. Progress reaches the view through the Load callback, posted to the
 * UI thread, and Refresh reloads the Workflows list from the database after each batch.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Avalonia.Collections;
using Avalonia.Threading;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using ReactiveUI;
using Sentry;
using LorriNex.Core.APIModels;
using LorriNex.Core.Functions;
using LorriNex.Core.Models;
using LorriNex.Core.Models.Configs;
using LorriNex.Core.Signing.Functions;
using LorriNex.Core.Signing.Models;
using LorriNex.Core.UI;
using LorriNex.Core.UI.Models;
using LorriNex.Translations;
using LorriNex.WorkflowCreator.Data;
using LorriNex.WorkflowCreator.Data.Entities;
using LorriNex.WorkflowCreator.Functions;
using LorriNex.WorkflowCreator.Models;
using static LorriNex.WorkflowCreator.Models.ApiEnums;

namespace LorriNex.WorkflowCreator.ViewModels;

/// <summary>
/// Declares its own PropertyChanged event next to the ReactiveUI notification it inherits, so some
/// properties notify through both mechanisms.
/// </summary>
public class MainWindowViewModel : ViewModelBase, INotifyPropertyChanged
{
    /// <summary>
    /// Backing field for Load. It holds the view's handler that shows, updates and hides the
    /// loading overlay.
    /// </summary>
    private Action<LoadingMessageInfo> _load;

    public ReactiveCommand<Unit, Unit> ShowHelp { get; set; }
    public ReactiveCommand<Unit, Unit> CloseWindow { get; set; }
    public ReactiveCommand<Unit, Unit> MinimizeWindow { get; set; }
    public ReactiveCommand<Unit, Unit> LogOut { get; set; }

    /// <summary>
    /// The workflows with Completed false, reloaded from the database by Refresh. The view binds to
    /// this list.
    /// </summary>
    public AvaloniaList<Data.Entities.Workflow> Workflows { get; set; }

    /// <summary>
    /// Each view label is looked up by its translation key, with English default text passed in the
    /// same call.
    /// </summary>
    public string ImportTranslated => LanguageUtils.Translated("Lbl_Import", "Import");

    public string ExportTranslated => LanguageUtils.Translated("Lbl_Export", "Export");

    public string ReleaseWorkflowsTranslated =>
        LanguageUtils.Translated("Lbl_ReleaseWorkflows", "Release Workflows");

    public string RemoveWorkflowsTranslated =>
        LanguageUtils.Translated("Lbl_RemoveAllWorkflows", "Remove All Workflows");

    /// <summary>
    /// Exposes CommonVars.TESTING_TAG so the view can bind to it.
    /// </summary>
    public string TESTING_TAG => CommonVars.TESTING_TAG;

    /// <summary>
    /// Declared with new, so it hides the base class event. OnPropertyChanged raises this event,
    /// not the one declared on ViewModelBase.
    /// </summary>
    public new event PropertyChangedEventHandler PropertyChanged;

    public Action<LoadingMessageInfo> Load
    {
        get => _load;
        set
        {
            // Raises ReactiveUI's change notification first and then this class's own
            // PropertyChanged, so listeners on either mechanism see the new handler.
            this.RaiseAndSetIfChanged(ref _load, value);
            OnPropertyChanged(nameof(Load));
        }
    }

    public MainWindowViewModel()
    {
        // Not awaited. The constructor goes on to create the list and call Refresh while the
        // license, contact and template requests are still running.
        InitUserInfo();

        Workflows = new AvaloniaList<Data.Entities.Workflow>();
        // Any change to the list raises PropertyChanged for Workflows, so bindings that watch the
        // property itself also update after Clear and AddRange.
        Workflows.CollectionChanged += (_, _) => { OnPropertyChanged(nameof(Workflows)); };

        Refresh();
    }

    public void Refresh()
    {
        // Clears the list first, so repeated calls mirror the table instead of adding the same
        // workflows again.
        Workflows.Clear();

        // Shows only rows with Completed false. ReleaseWorkflow removes released rows, and this
        // filter also hides a row that was marked Completed but not yet removed.
        Workflows.AddRange(Bootstrapper.Resolve<WorkflowCreatorDbContext>().Workflows.Where(w => !w.Completed));
    }

    /// <summary>
    /// Fills the shared LoggedInUserInfo with the license response, the remaining document count,
    /// contacts and templates, then runs the document limit check.
    /// </summary>
    private async Task InitUserInfo()
    {
        var config = Bootstrapper.Resolve<LorriNexConfig>();
        var loggedInUser = Bootstrapper.Resolve<LoggedInUserInfo>();

        // Stays null if the dashboard call throws. The later subtraction reads it with ?., so a
        // failed call leaves DocsRemaining null instead of throwing.
        GetDashBoardValuesResponse dashResponse = null!;
        try
        {
            dashResponse = await ApiHelper.GetLorriNexApi().GetDashBoardValues(
                config.UserInfo.TokenField,
                Assembly.GetEntryAssembly()?.GetName().Name ?? "",
                Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "",
                Bootstrapper.Resolve<LorriNexConfig>().InstallId);
        }
        catch (Exception e)
        {
            // A dashboard failure is only reported to Sentry; the license request below still
            // runs.
            SentrySdk.CaptureException(e);
        }

        var response = await ApiHelper.GetLorriNexApi().GetLicenseValidateValues(
            new GetLicenseValidateValuesRequest
            {
                SFURLField = config.SettingsInformation.ServerUrl.Last() != '/'
                    ? config.SettingsInformation.ServerUrl
                    : config.SettingsInformation.ServerUrl[..^1],
                UserEmailField = config.UserInfo.Email,
                TokenField = config.UserInfo.TokenField,
                isHybridField = true
            },
            Assembly.GetEntryAssembly()?.GetName().Name ?? "",
            Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "",
            Bootstrapper.Resolve<LorriNexConfig>().InstallId);

        // The whole license response is kept on the shared user object for other code to read.
        loggedInUser.LicenseInfo = response;

        // A blank DocLimitField falls back to 500. Example: a limit of '1000' and a dashboard
        // count of 250 leave 750 remaining; a blank limit and a count of 120 leave 380.
        var maxDocs = Convert.ToInt32(response.DocLimitField.IsNullOrWhiteSpace() ? "500" : response.DocLimitField);
        // When dashResponse is null the result is null, and VerifyDocumentLimit's <= 0 test is
        // false for null, so no limit message appears.
        loggedInUser.DocsRemaining = maxDocs - dashResponse?.DocCountField;

        try
        {
            var contactResponse = await ApiHelper.GetLorriNexApi().GetContactList(
                new GetContactListRequest
                {
                    TokenField = config.UserInfo.TokenField
                },
                Assembly.GetEntryAssembly()?.GetName().Name ?? "",
                Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "",
                Bootstrapper.Resolve<LorriNexConfig>().InstallId);

            // Contacts are appended to whatever the shared object already holds. CleanContacts and
            // CleanTemplates run only after both lists are filled.
            if (contactResponse.ContactInfoField.Count > 0)
                loggedInUser.Contacts.AddRange(contactResponse.ContactInfoField);

            var templateListResponse = await ApiHelper.GetLorriNexApi().GetPrepperTemplateList(
                new GetTemplateListRequest
                {
                    TemplateFolderField = (int)TemplateFolderType.All,
                    TokenField = config.UserInfo.TokenField
                },
                Assembly.GetEntryAssembly()?.GetName().Name ?? "",
                Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "",
                Bootstrapper.Resolve<LorriNexConfig>().InstallId);

            // Templates whose PrepperTemplateIDField is 0 are left out. The Any check skips
            // AddRange when no template with a nonzero ID remains.
            if (templateListResponse.TemplateInformationValuesField.Any(info => info.PrepperTemplateIDField != 0))
                loggedInUser.Templates.AddRange(
                    templateListResponse.TemplateInformationValuesField.Where(information =>
                        information.PrepperTemplateIDField != 0));

            loggedInUser.CleanContacts();
            loggedInUser.CleanTemplates();
        }
        catch (Exception e)
        {
            // A contact or template failure is logged and sent to Sentry, but the document limit
            // check below still runs.
            await Logger.LogMessage(e, Assembly.GetExecutingAssembly(), "-NOCODE-");
            SentrySdk.CaptureException(e);
        }

        // Runs after all requests, so DocsRemaining holds this login's numbers. The returned bool
        // is not used here; it only matters for the message box it may post.
        VerifyDocumentLimit();
    }

    /// <summary>
    /// Returns false and posts an error box to the UI thread when DocsRemaining is zero or
    /// negative. ReleaseWorkflows uses the result to stop before sending anything.
    /// </summary>
    private bool VerifyDocumentLimit()
    {
        var loggedInUser = Bootstrapper.Resolve<LoggedInUserInfo>();
        if (loggedInUser.DocsRemaining <= 0)
        {
            Dispatcher.UIThread.Post(() => MessageBox.Show(null, LanguageUtils.Translated(
                    "Msg_AccountDocumentLimitExceeded",
                    "Account Document Storage Limit Exceeded. Please contact LorriNex support (support@helpdesk.example) for assistance."),
                LanguageUtils.Translated("Msg_GenericError", "Error")));
            return false;
        }

        return true;
    }

    /// <summary>
    /// Writes the export to fileLocation with a comma delimiter, creating or overwriting the file,
    /// then posts a success box, or on any exception an error box, to the UI thread.
    /// </summary>
    public static async Task SaveCsv(string fileLocation)
    {
        try
        {
            // The writer is disposed before the success box is posted, so the file is flushed and
            // closed by the time the user sees the message.
            await using (var file = File.CreateText(fileLocation))
            {
                await CreateExportableCsv(file, ",");
            }

            Dispatcher.UIThread.Post(() =>
                MessageBox.Show(null, LanguageUtils.Translated("Msg_CsvSaved", "Saved CSV Successfully"),
                    LanguageUtils.Translated("Msg_GenericSuccess", "Success")));
        }
        catch (Exception e)
        {
            SentrySdk.CaptureException(e);
            Dispatcher.UIThread.Post(() =>
                MessageBox.Show(null, LanguageUtils.Translated("Msg_SomethingWrong", "Something went wrong"),
                    LanguageUtils.Translated("Msg_GenericError", "Error")));
        }
    }

    /// <summary>
    /// Returns true as soon as a line contains 'sep=' followed by any one character, anywhere in
    /// the line. Otherwise it reads to the end of the file and returns false.
    /// </summary>
    public static async Task<bool> HasSep(string filepath)
    {
        using var reader = new StreamReader(filepath);

        while (!reader.EndOfStream)
        {
            var item = await reader.ReadLineAsync();
            var seperatorWithListRegex = new Regex("(?:sep=)(.)");
            if (item != null && seperatorWithListRegex.IsMatch(item))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Parses an exported CSV into groups of rows, one group per run of adjacent rows sharing a
    /// WorkflowID, and records whether every row passed validation. The delimiter argument is only
    /// the starting value; a sep= line switches it for later rows.
    /// </summary>
    private static async Task<CsvInterpretationResult> InterpretAllCsv(string filepath, char delimiter = ',')
    {
        // Creates the userlogs folder so ImportCsv can write the validation log to LogPath.
        if (!Directory.Exists($"{CommonVars.ConfigDir}userlogs/"))
            Directory.CreateDirectory($"{CommonVars.ConfigDir}userlogs/");

        // Success starts true and can only turn false. Parsing continues after a failing row so
        // that every validation reason can be logged together.
        CsvInterpretationResult result = new()
        {
            Success = true,
            LogPath = $"{CommonVars.ConfigDir}userlogs/CsvImport-{DateTime.UtcNow:yyyyMMddHHmmss}.log"
        };
        using var reader = new StreamReader(filepath);

        var csvContainers = new List<Dictionary<int, CsvContainer>>();

        // lastId holds the WorkflowID of the previous row, and order holds the next key within the
        // current group's dictionary.
        var lastId = 0;
        var order = 0;
        var tempDictionary = new Dictionary<int, CsvContainer>();

        while (!reader.EndOfStream)
        {
            var item = await reader.ReadLineAsync();

            var integerWithNewlineRegex = new Regex("^[0-9]*$");
            var seperatorWithListRegex = new Regex("(?:sep=)(.)");

            var isCsv = false;

            if (item is not null)
            {
                if (item != "")
                {
                    // Only the first character is tested. A line counts as data when it starts
                    // with a digit, so header rows and the sep= line are never split as rows.
                    var firstCharString = item[..1];
                    if (integerWithNewlineRegex.IsMatch(firstCharString))
                        isCsv = true;
                    else if (seperatorWithListRegex.IsMatch(item))
                    {
                        var match = seperatorWithListRegex.Match(item);
                        // Takes the single character after 'sep=' as the delimiter, e.g. 'sep=;'
                        // makes the following lines split on ';'.
                        delimiter = match.Groups[1].Captures[0].Value[0];
                    }
                }
                else
                {
                    isCsv = false;
                }
            }


            if (!isCsv) continue;

            var line = SplitCsv(item!, delimiter);

            // Lines that split into fewer than 18 fields are skipped without touching Success. 18
            // is the column count CreateExportableCsv writes.
            if (line.Length < 18) continue;

            // The row's own check is read through ValidationPass; one failing row marks the whole
            // import as failed.
            CsvContainer csv = new(line);

            if (!csv.ValidationPass)
                result.Success = false;

            // A change of WorkflowID closes the current group and starts a new one at order 0.
            // Grouping follows adjacency only: IDs 1,1,2,1 give three groups, holding two rows,
            // one row and one row.
            if (lastId != csv.WorkflowID)
            {
                if (tempDictionary.Count > 0)
                    csvContainers.Add(tempDictionary.Copy());
                lastId = csv.WorkflowID;
                order = 0;
                tempDictionary = new Dictionary<int, CsvContainer>();
            }

            // Keys run 0, 1, 2 in file order, so key 0 is always the group's first row, which
            // ImportFromCsvList reads for the workflow-wide fields.
            tempDictionary.Add(order++, csv);
        }

        // Adds the last group, which no ID change closes inside the loop.
        if (tempDictionary.Count > 0)
            csvContainers.Add(tempDictionary.Copy());

        result.CsvData = csvContainers;
        return result;
    }

    /// <summary>
    /// Stores one CSV group as a Workflow plus one Person per row. Workflow-wide values come from
    /// the row at key 0. On any exception it reports to Sentry and shows a box naming the group's
    /// WorkflowID; rows already saved stay in the database.
    /// </summary>
    private static async Task ImportFromCsvList(IReadOnlyDictionary<int, CsvContainer> csvEntries)
    {
        try
        {
            Stopwatch stopwatch = new();
            stopwatch.Start();

            try
            {
                // A .docx file goes through DocxFunctions.ReplaceDocxText with the row's
                // ReplacementData. FilePath is replaced by the path it returns, so the stored
                // document and the tag search below both use that file.
                if (Path.GetExtension(csvEntries[0].FilePath) != ".pdf")
                {
                    {
                        if (Path.GetExtension(csvEntries[0].FilePath)?.ToLowerInvariant() == ".docx")
                        {
                            csvEntries[0].FilePath =
                                DocxFunctions.ReplaceDocxText(csvEntries[0].FilePath, csvEntries[0].ReplacementData);
                        }
                    }
                }
                
            }
            catch (Exception e)
            {
                // A failure in the replacement does not stop the import, which continues with the
                // unchanged FilePath. An attached debugger breaks here.
                SentrySdk.CaptureException(e);
                if (Debugger.IsAttached)
                    Debugger.Break();
            }


            var db = Bootstrapper.Resolve<WorkflowCreatorDbContext>();

            // Reads the file through FileUtils.WithRetry and stores it as Base64 in DocField.
            // ReleaseWorkflow sends this string as the document.
            var doc = Convert.ToBase64String(FileUtils.WithRetry(() => File.ReadAllBytes(csvEntries[0].FilePath)));
            // The extension without its dot, e.g. '.docx' gives 'docx'.
            var ext = Path.GetExtension(csvEntries[0].FilePath)?.Replace(".", "") ?? "pdf";
            // The extension must name a DocExtension member, ignoring case. Otherwise Parse
            // throws, the outer catch reports it and no workflow is stored for this group.
            var docExt = (DocExtension)Enum.Parse(typeof(DocExtension), ext, true);

            // Fields not taken from the CSV are fixed: SlaField is 0 and Completed is false, so
            // the new workflow shows up in Refresh.
            var workflow = new Data.Entities.Workflow
            {
                AutoRemindField = csvEntries[0].AutoRemind,
                DocField = doc,
                DocNameField = csvEntries[0].WorkFlowFileName,
                DueDateField = csvEntries[0].ExpiryDate,
                ExtensionField = (int)docExt,
                MessageField = csvEntries[0].Message,
                PriorityField = csvEntries[0].Priority,
                SlaField = 0,
                FilePath = csvEntries[0].FilePath,
                AutoSignWherePossible = csvEntries[0].AutoSign,
                SignReason = csvEntries[0].SigningReason,
                Completed = false,
                UsesTemplate = csvEntries[0].HasTemplate,
                TemplateId = csvEntries[0].TemplateID
            };

            // The workflow is saved before any person, so every Person can link to the tracked
            // dbWorkflow entity.
            var dbWorkflow = (await db.Workflows.AddAsync(workflow)).Entity;
            await db.SaveChangesAsync();

            // id is the row's position in the group, 0 for the first row. Adding 1 gives the
            // number used in text tags.
            foreach (var (id, entry) in csvEntries)
            {
                var person = new Person
                {
                    ActionField = entry.Action,
                    CellField = entry.PhoneNumber,
                    DocIDField = 0,
                    EmailField = entry.Email,
                    FirstNameField = entry.FirstName,
                    LastNameField = entry.LastName,
                    ProxyAllowedField = entry.AllowProxy,
                    Workflow = dbWorkflow,
                    TagName = entry.TagName
                };

                // find if there are any "fields" in the document
                if (person.ActionField == (int)ActionRequired.Sign && person.TagName.Length > 0)
                {
                    // For each signing person with a tag name, the file is read again into a fresh
                    // in-memory stream, and all of that person's searches use it.
                    await using var stream =
                        new MemoryStream(FileUtils.WithRetry(() => File.ReadAllBytes(csvEntries[0].FilePath)));

                    Stopwatch sw = new();
                    sw.Start();

                    // Finds the signature positions for the person's TagName. A null or empty
                    // result leaves DocumentTagFieldInformation unassigned.
                    var results = DocumentFunctions.FindFields(stream, person.TagName);

                    List<DocumentTagTextFieldInformation> textResults = [];

                    foreach (var (tagName, fieldType) in TextFieldTypes)
                    {
                        // Text tags are S, then the 1-based row number, then the type's tag name.
                        // For the second row (id 1) and tag name T, the exact search looks for
                        // {{S2T}} and the regex matches {{S2T:<digits>}}.
                        var exactFindValue = $"S{id + 1}{tagName}";
                        textResults.AddRange(
                            DocumentFunctions.FindTextFields(stream, exactFindValue, "{{", "}}", (int)fieldType));
                        textResults.AddRange(
                            DocumentFunctions.FindTextFieldsRegex(stream, $"{{{{S{id + 1}{tagName}:(\\d+)}}}}",
                                (int)fieldType));
                    }

                    sw.Stop();
                    await Logger.LogMessage($"FindFields took {sw.Elapsed:g}", Assembly.GetEntryAssembly());

                    // Only results that are not empty are assigned, so a person with no matches
                    // keeps the properties' initial values.
                    if (results is not null && results.Count > 0) person.DocumentTagFieldInformation = results;
                    if (textResults.Count > 0) person.DocumentTagTextFieldInformation = textResults;
                }

                // Each person is saved as soon as it is built, with one SaveChangesAsync per row,
                // and its new Id is logged.
                var entity = await db.People.AddAsync(person);
                await db.SaveChangesAsync();

                await Logger.LogMessage($"Added Person ID {entity.Entity.Id}", Assembly.GetEntryAssembly());
            }

            stopwatch.Stop();

            await Logger.LogMessage($"Import took {stopwatch.Elapsed:g}", Assembly.GetEntryAssembly());
        }
        catch (Exception e)
        {
            SentrySdk.CaptureException(e);
            Dispatcher.UIThread.Post(() =>
                MessageBox.Show(null,
                    $"{LanguageUtils.Translated("WorkflowIDHeader")} {csvEntries[0].WorkflowID} {LanguageUtils.Translated("Msg_ErrorOccured")}",
                    LanguageUtils.Translated("Msg_SomethingWrong", "Something went wrong")));
        }
    }

    /// <summary>
    /// Imports a CSV file end to end. The callback gets [0, total], then [done, total] as groups
    /// finish, or [-1] when validation fails. Apart from the license stop, every path reloads the
    /// list after a 200 ms delay.
    /// </summary>
    public async Task ImportCsv(string filePath, Action<int[]> callback, char delimiter = ',')
    {
        try
        {
            // Posted to the UI thread because Load drives the view. The overlay stays
            // indeterminate until the group count is known.
            Dispatcher.UIThread.Post(() => Load?.Invoke(new LoadingMessageInfo
            {
                IsLoading = true,
                Indeterminate = true
            }));
            var allCsv = await InterpretAllCsv(filePath, delimiter);
            // If any row failed validation, nothing is imported and the reasons go to the log file
            // instead.
            if (allCsv.Success)
            {
                var total = allCsv.CsvData.Count;
                // The limit counts the listed workflows plus the new groups. Example: 20 listed
                // plus 6 groups gives 26, which is over 25 and is refused unless the license type
                // is Complete.
                var wfTotal = Workflows.Count + total;
                
                var appLicense =
                    Bootstrapper.Resolve<ValidateApplicationLicenseResponse>();
                if (wfTotal > 25 &&
                    appLicense.ApplicationLicenseType != ApplicationLicenseType.Complete)
                {
                    // Awaited here rather than posted, so the overlay is cleared only after
                    // MessageBox.Show's task completes, and the method then returns without
                    // Refresh.
                    await MessageBox.Show(null,
                        LanguageUtils.Translated("Msg_WorkflowLiteLicenseRestrictionUpgrade",
                            "License Limit Reached. The Workflow Creator Lite license only allows for 25 simultaneous workflows. Please contact LorriNex Support (support@helpdesk.example) to upgrade your license."),
                        LanguageUtils.Translated("Msg_SomethingWrong",
                            "Something went wrong."));

                    Dispatcher.UIThread.Post(() => Load?.Invoke(new LoadingMessageInfo
                    {
                        IsLoading = false
                    }));
                    return;
                }

                var completed = 0;
                callback?.Invoke([completed, total]);


                // Task.Run moves the import off the calling thread. Every UI update inside it goes
                // through the dispatcher.
                await Task.Run(async () =>
                {
                    Stopwatch sw = new();
                    sw.Start();

                    await Logger.LogMessage($"Processing {allCsv.CsvData.Count} documents.",
                        Assembly.GetEntryAssembly());

                    // Hands the groups to TaskUtils.RunLimitedNumberAtATime with 4 as its limit,
                    // so several ImportFromCsvList calls can be in flight together.
                    await TaskUtils.RunLimitedNumberAtATime(4, allCsv.CsvData, async csv =>
                    {
                        await ImportFromCsvList(csv);
                        // Interlocked.Increment keeps the counter correct when completions
                        // overlap, and done is the value this completion reports.
                        var done = Interlocked.Increment(ref completed);
                        callback?.Invoke([done, total]);

                        Dispatcher.UIThread.Post(() => Load?.Invoke(new LoadingMessageInfo
                        {
                            IsLoading = true,
                            Indeterminate = false,
                            ProgressLower = completed,
                            ProgressUpper = total,
                            LoadingMessage = LanguageUtils.Translated("Lbl_ImportingWorkflows",
                                "Importing Workflows, Please Wait...")
                        }));
                    });
                    
                    sw.Stop();

                    await Logger.LogMessage($"Full run took {sw.Elapsed:g}", Assembly.GetEntryAssembly());

                    Dispatcher.UIThread.Post(() => Load?.Invoke(new LoadingMessageInfo
                    {
                        IsLoading = false
                    }));
                });
            }
            else
            {
                // Writes one line per failing row to the timestamped log named by LogPath: its
                // ValidationReason, or an empty line when that is null.
                await using (var filestream = File.CreateText(allCsv.LogPath))
                {
                    foreach (var csv in allCsv.CsvData.SelectMany(
                                 csvContainers => csvContainers.Values.Where(csv => !csv.ValidationPass)))
                        await filestream.WriteLineAsync(csv.ValidationReason ?? "");
                }

                // [-1] tells the caller the import was rejected, in place of the [done, total]
                // pair.
                callback?.Invoke([-1]);

                Dispatcher.UIThread.Post(() => Load?.Invoke(new LoadingMessageInfo
                {
                    IsLoading = false
                }));
            }
        }
        catch (Exception e)
        {
            // Covers any exception, including from InterpretAllCsv or the license lookup. The
            // overlay is cleared and the list reloaded.
            SentrySdk.CaptureException(e);

            Dispatcher.UIThread.Post(() => Load?.Invoke(new LoadingMessageInfo
            {
                IsLoading = false
            }));

            await Task.Delay(200);

            Refresh();
        }

        // Waits 200 ms, then reloads the list from the database so newly stored workflows appear.
        await Task.Delay(200);

        Refresh();
    }

    /// <summary>
    /// Splits one line on the delimiter while keeping delimiters inside double-quoted fields, then
    /// strips all double quotes. For 1,"a,b",c the matches are 1 then ,"a,b" then ,c, which become
    /// 1, a,b and c.
    /// </summary>
    static string[] SplitCsv(string item, char delimiter = ',')
    {
        Regex rgx;
        // '|' and ';' are put into the pattern with a backslash in front; an unescaped '|' would
        // act as alternation.
        if (delimiter is '|' or ';')
            rgx = new Regex($@"(?:^|\{delimiter})(""(?:[^""])*""|[^\{delimiter}]*)",
                RegexOptions.Compiled);
        else
            rgx = new Regex($"(?:^|{delimiter})(\"(?:[^\"])*\"|[^{delimiter}]*)", RegexOptions.Compiled);

        List<string> results = [];

        foreach (Match match in rgx.Matches(item))
        {
            var matchString = match.Value;
            if (matchString.Length == 0)
                results.Add("");
            // TrimStart removes the delimiter the pattern captured in front of the field.
            results.Add(matchString.TrimStart(delimiter).Replace(delimiter.ToString(), "||--|--||"));
        }

        // Turns the placeholder back into the delimiter and removes every double quote, including
        // quotes inside a field's text.
        return (from arrItem in results
            select arrItem.Replace("||--|--||", delimiter.ToString()).Replace("\"", "")).ToArray();
    }

    /// <summary>
    /// Writes every stored person as one CSV row in the layout InterpretAllCsv reads back: a sep=
    /// line naming the delimiter, a header of 18 translated labels, then 18 values per row.
    /// </summary>
    static async Task CreateExportableCsv(TextWriter stream, string delim = ",")
    {
        // The sep= line lets HasSep recognise the file and lets InterpretAllCsv switch to the same
        // delimiter on import.
        await stream.WriteLineAsync($"sep={delim}");

        await stream.WriteLineAsync(LanguageUtils.Translated("WorkflowIDHeader") + delim +
                                    LanguageUtils.Translated("FilePathHeader") + delim +
                                    LanguageUtils.Translated("ExpiryDateHeader") + delim +
                                    LanguageUtils.Translated("PriorityHeader") + delim +
                                    LanguageUtils.Translated("AutoRemindHeader") + delim +
                                    LanguageUtils.Translated("MessageHeader") + delim +
                                    LanguageUtils.Translated("FirstNameHeader") + delim +
                                    LanguageUtils.Translated("SurnameHeader") + delim +
                                    LanguageUtils.Translated("EmailHeader") + delim +
                                    LanguageUtils.Translated("PhoneNumberHeader") + delim +
                                    LanguageUtils.Translated("ActionHeader") + delim +
                                    LanguageUtils.Translated("TagNameHeader") + delim +
                                    LanguageUtils.Translated("AllowProxyHeader") + delim +
                                    LanguageUtils.Translated("AutoSignHeader") + delim +
                                    LanguageUtils.Translated("SignReasonHeader") + delim +
                                    LanguageUtils.Translated("WorkFlowFileName") + delim +
                                    LanguageUtils.Translated("UsesTemplate") + delim +
                                    LanguageUtils.Translated("TemplateID"));

        var db = Bootstrapper.Resolve<WorkflowCreatorDbContext>();

        // Sorting by workflow Id keeps each workflow's people adjacent, which import needs because
        // it starts a new group whenever WorkflowID changes. Sorting by person Id puts the
        // first-added person first, the row import reads workflow fields from.
        foreach (var person in db.People.OrderBy(p => p.Workflow.Id).ThenBy(p => p.Id))
        {
            // Each row starts with the numeric workflow Id, which marks it as data on import.
            // Message line breaks become <br>, and the message and sign reason are quoted so that
            // delimiters inside them survive SplitCsv. UsesTemplate is written as 0 or 1.
            await stream.WriteLineAsync(person.Workflow.Id + delim + person.Workflow.FilePath + delim +
                                        person.Workflow.DueDateField + delim +
                                        person.Workflow.PriorityField + delim +
                                        person.Workflow.AutoRemindField + delim + '"' +
                                        person.Workflow.MessageField
                                            .Replace("\r\n", "<br>")
                                            .Replace("\r", "<br>")
                                            .Replace("\n", "<br>") + '"' + delim +
                                        person.FirstNameField + delim +
                                        person.LastNameField + delim +
                                        person.EmailField + delim +
                                        person.CellField + delim +
                                        person.ActionField + delim +
                                        person.TagName + delim +
                                        person.ProxyAllowedField + delim +
                                        person.Workflow.AutoSignWherePossible + delim + '"' +
                                        person.Workflow.SignReason + '"' + delim +
                                        person.Workflow.DocNameField + delim +
                                        Convert.ToInt32(person.Workflow.UsesTemplate) + delim +
                                        person.Workflow.TemplateId);
        }
    }

    /// <summary>
    /// Releases every incomplete workflow through TaskUtils.RunLimitedNumberAtATime with a limit of
    /// 10. It updates the overlay after each workflow and reloads the list at the end. If the
    /// document limit check fails it returns at once.
    /// </summary>
    public async Task ReleaseWorkflows()
    {
        if (!VerifyDocumentLimit()) return;
        var config = Bootstrapper.Resolve<LorriNexConfig>();
        var token = config.UserInfo.TokenField;

        Dispatcher.UIThread.Post(() => Load?.Invoke(new LoadingMessageInfo
        {
            IsLoading = true,
            Indeterminate = true,
            LoadingMessage = "Releasing Your Workflows, Please Wait..."
        }));


        var db = Bootstrapper.Resolve<WorkflowCreatorDbContext>();
        // Loaded once up front, so a workflow imported while the release runs is not included.
        var wfs = await db.Workflows.Where(w => !w.Completed).ToListAsync();


        var workflowCount = wfs.Count;
        var completed = 0;

        Random random = new();
        await TaskUtils.RunLimitedNumberAtATime(10, wfs, async workflow =>
        {
            // Wait between 0 and 1.5 seconds before starting the task. Just a simple way to start the workflows at different times.
            await Task.Delay(TimeSpan.FromMilliseconds(3 * random.Next(500)));
            await ReleaseWorkflow(workflow, token, config.UserInfo.Email);
            // Counted whether or not ReleaseWorkflow succeeded, since that method handles and
            // reports its own failures.
            Interlocked.Increment(ref completed);
            Dispatcher.UIThread.Post(() => Load?.Invoke(new LoadingMessageInfo
            {
                IsLoading = true,
                Indeterminate = false,
                ProgressLower = completed,
                ProgressUpper = workflowCount,
                LoadingMessage =
                    $"Releasing Workflows, Please Wait...\nCompleted {completed} of {workflowCount}."
            }));
        });

        // Refresh runs on the UI thread, and hiding the overlay is queued in a second post after
        // it.
        Dispatcher.UIThread.Post(() =>
        {
            Refresh();

            Dispatcher.UIThread.Post(() => Load?.Invoke(new LoadingMessageInfo
            {
                IsLoading = false
            }));
        });
    }

    /// <summary>
    /// Sends one stored workflow to the API in order: create the document, add each person as a
    /// step, place tag fields or apply a template, then initiate the flow. Only a successful
    /// initiation marks the workflow completed and removes it locally. Any other outcome leaves it
    /// stored for a later release and shows message, the most recent failure text set.
    /// </summary>
    private async Task ReleaseWorkflow(Data.Entities.Workflow wf, Token token, string email)
    {
        // Replaces only Environment.NewLine sequences, and changes the tracked entity before the
        // request copies MessageField.
        wf.MessageField = wf.MessageField.Replace(Environment.NewLine, "<br>");

        var everythingOkay = true;
        // Default error text. It is used when CreateWorkflow does not return success, or when an
        // exception comes before a more specific message is set.
        var message =
            $"{LanguageUtils.Translated("WorkflowIDHeader")} {wf.Id} {LanguageUtils.Translated("Msg_ErrorOccured")}";

        var dbContext = Bootstrapper.Resolve<WorkflowCreatorDbContext>();
        try
        {
            var docRequest = new CreateWorkflowRequest
            {
                DocField = wf.DocField,
                ExtensionField = wf.ExtensionField,
                MessageField = wf.MessageField,
                PriorityField = wf.PriorityField,
                TokenField = token,
                AutoRemindField = wf.AutoRemindField,
                DocNameField = wf.DocNameField,
                DueDateField = wf.DueDateField,
                SLAField = 0
            };
            // Each API call goes through ApiHelper.RunWithRetryPolicy with 3 as its retry
            // argument. Document creation gets a 3-minute client timeout; the later calls get 2
            // minutes.
            var response = await ApiHelper.RunWithRetryPolicy(() => ApiHelper
                    .GetLorriNexApi(TimeSpan.FromMinutes(3))
                    .CreateWorkflow(docRequest, Assembly.GetEntryAssembly()?.GetName().Name ?? "",
                        Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "",
                        Bootstrapper.Resolve<LorriNexConfig>().InstallId),
                3);

            // Results are compared with 'success' ignoring case. Any other result skips to the
            // error box with the default message.
            if (response.ResultField.ToLower().Equals("success"))
            {
                foreach (var p in wf.People)
                {
                    // The new document's ID is set on each person before its step request copies
                    // it.
                    p.DocIDField = response.DocIDField;
                    // add people to workflow
                    WorkflowStepRequest stepRequest = new()
                    {
                        ActionField = p.ActionField,
                        CellField = p.CellField,
                        EmailField = p.EmailField,
                        TokenField = token,
                        FirstNameField = p.FirstNameField,
                        LastNameField = p.LastNameField,
                        ProxyAllowedField = p.ProxyAllowedField,
                        DocIDField = p.DocIDField
                    };

                    var stepResponse = await ApiHelper
                        .RunWithRetryPolicy(() => ApiHelper.GetLorriNexApi(TimeSpan.FromMinutes(2))
                            .AddWorkflowStepV2(stepRequest, Assembly.GetEntryAssembly()?.GetName().Name ?? "",
                                Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "",
                                Bootstrapper.Resolve<LorriNexConfig>().InstallId), 3);

                    if (stepResponse.ResultField.ToLower().Equals("success"))
                    {
                        // Tag-based fields are placed only when no template is used. With a
                        // template, ApplyPrepperTemplate runs once after all people are added.
                        if (!wf.UsesTemplate)
                        {
                            foreach (var field in p.DocumentTagFieldInformation)
                            {
                                // Signature fields use type '0' and a fixed 200 by 60 box at the
                                // coordinates found on import.
                                DocPrepperRequest fieldRequest = new()
                                {
                                    DocFieldTypeField = "0",
                                    DocIDField = response.DocIDField,
                                    HeightField = "60",
                                    PageNumberField = field.PageNumber,
                                    TokenField = token,
                                    UserEmailField = p.EmailField,
                                    WidthField = "200",
                                    XCoordinateField = field.XCoordinate,
                                    YCoordinateField = field.YCoordinate
                                };
                                var fieldResponse = await ApiHelper.RunWithRetryPolicy(
                                    () => ApiHelper.GetLorriNexApi(TimeSpan.FromMinutes(2))
                                        .DocPrepperAddFields(fieldRequest,
                                            Assembly.GetEntryAssembly()?.GetName().Name ?? "",
                                            Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "",
                                            Bootstrapper.Resolve<LorriNexConfig>().InstallId), 3);
                                if (!fieldResponse.ResultField.ToLower().Equals("success"))
                                {
                                    message =
                                        $"{LanguageUtils.Translated("WorkflowIDHeader")} {wf.Id} ({response.DocIDField}) Could not add fields for {p.EmailField}.";
                                    everythingOkay = false;
                                    // break leaves only this field loop. The people loop goes on
                                    // adding steps, but everythingOkay stays false, so no template
                                    // is applied and no flow is initiated.
                                    break;
                                }
                            }

                            foreach (var field in p.DocumentTagTextFieldInformation)
                            {
                                // Text fields take their type from the tag and their width from
                                // the length found in the tag, with a fixed height of 20.
                                DocPrepperRequest fieldRequest = new()
                                {
                                    DocFieldTypeField = field.TextFieldType,
                                    DocIDField = response.DocIDField,
                                    HeightField = "20",
                                    PageNumberField = field.PageNumber,
                                    TokenField = token,
                                    UserEmailField = p.EmailField,
                                    WidthField = $"{field.TextFieldLength}",
                                    XCoordinateField = field.XCoordinate,
                                    YCoordinateField = field.YCoordinate
                                };
                                var fieldResponse = await ApiHelper.RunWithRetryPolicy(
                                    () => ApiHelper.GetLorriNexApi(TimeSpan.FromMinutes(2))
                                        .DocPrepperAddFields(fieldRequest,
                                            Assembly.GetEntryAssembly()?.GetName().Name ?? "",
                                            Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "",
                                            Bootstrapper.Resolve<LorriNexConfig>().InstallId), 3);
                                if (!fieldResponse.ResultField.ToLower().Equals("success"))
                                {
                                    message =
                                        $"{LanguageUtils.Translated("WorkflowIDHeader")} {wf.Id} ({response.DocIDField}) Could not add fields for {p.EmailField}.";
                                    everythingOkay = false;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A failed step sets the message and breaks out of the people loop, so
                        // later people are not added and initiation is skipped.
                        message =
                            $"{LanguageUtils.Translated("WorkflowIDHeader")} {wf.Id} ({response.DocIDField}) Could not add {p.EmailField} to workflow.";
                        everythingOkay = false;
                        break;
                    }
                }

                // Applies the template only when every person step and field request succeeded.
                if (wf.UsesTemplate & everythingOkay)
                {
                    var templateRequest = new ApplyTemplateRequest
                    {
                        DocIDField = response.DocIDField,
                        PrepperTemplateIDField = wf.TemplateId,
                        TokenField = token
                    };
                    var templateResponse = await ApiHelper.RunWithRetryPolicy(
                        () => ApiHelper.GetLorriNexApi(TimeSpan.FromMinutes(2))
                            .ApplyPrepperTemplate(templateRequest, Assembly.GetEntryAssembly()?.GetName().Name ?? "",
                                Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "",
                                Bootstrapper.Resolve<LorriNexConfig>().InstallId), 3);

                    // For the template, any result containing 'success' counts, not only an exact
                    // match.
                    if (!templateResponse.ResultField.ToLower().Contains("success"))
                    {
                        message =
                            $"{LanguageUtils.Translated("WorkflowIDHeader")} {wf.Id} ({response.DocIDField}) Could not apply template {wf.TemplateId}.";
                        everythingOkay = false;
                    }
                }


                if (everythingOkay)
                {
                    var initRequest = new InitiateFlowRequest
                    {
                        DocIDField = response.DocIDField.ToString(),
                        TokenField = token
                    };
                    InitiateFlowResponse initiateFlowResponse;
                    // InitiateFlowNoInitialEmail is used only when auto-sign is Yes, the first
                    // person's email matches the logged-in user's ignoring case, and no template
                    // is used. Every other case calls InitiateFlow.
                    if (wf.AutoSignWherePossible == (int)AutoSignWherePossible.Yes)
                    {
                        if (wf.People.First().EmailField.ToLower().Equals(email.ToLower()) && !wf.UsesTemplate)
                            initiateFlowResponse = await ApiHelper.RunWithRetryPolicy(
                                () => ApiHelper.GetLorriNexApi(TimeSpan.FromMinutes(2))
                                    .InitiateFlowNoInitialEmail(initRequest,
                                        Assembly.GetEntryAssembly()?.GetName().Name ?? "",
                                        Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "",
                                        Bootstrapper.Resolve<LorriNexConfig>().InstallId), 3);
                        else
                            initiateFlowResponse = await ApiHelper.RunWithRetryPolicy(
                                () => ApiHelper.GetLorriNexApi(TimeSpan.FromMinutes(2))
                                    .InitiateFlow(initRequest, Assembly.GetEntryAssembly()?.GetName().Name ?? "",
                                        Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "",
                                        Bootstrapper.Resolve<LorriNexConfig>().InstallId), 3);
                    }
                    else
                        initiateFlowResponse = await ApiHelper.RunWithRetryPolicy(
                            () => ApiHelper.GetLorriNexApi(TimeSpan.FromMinutes(2))
                                .InitiateFlow(initRequest, Assembly.GetEntryAssembly()?.GetName().Name ?? "",
                                    Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "",
                                    Bootstrapper.Resolve<LorriNexConfig>().InstallId), 3);

                    // The first person decides below whether a DocSign entry is queued for the
                    // logged-in user.
                    var person = wf.People.First();

                    if (initiateFlowResponse.ResultField.ToLower().Equals("success"))
                    {
                        // Completed is saved before the DocSign entry and the removal, so Refresh
                        // already hides the workflow if a later step throws.
                        wf.Completed = true;
                        dbContext.Update(wf);
                        await dbContext.SaveChangesAsync();
                        if (person.EmailField.ToLower().Equals(email.ToLower()) && person.ActionField == (int)ActionRequired.Sign &&
                            wf.AutoSignWherePossible == (int)AutoSignWherePossible.Yes)
                        {
                            // Queued when the first person is the logged-in user, must sign, and
                            // auto-sign is Yes. Template is 1 when the workflow used a template,
                            // otherwise 0.
                            var signDoc = new DocSign
                            {
                                DocId = response.DocIDField,
                                SignReason = wf.SignReason,
                                Template = Convert.ToInt32(wf.UsesTemplate)
                            };
                            var signDocContext = Bootstrapper.Resolve<WorkflowCreatorDbContext>();
                            signDocContext.SignDocs.Add(signDoc);
                            await signDocContext.SaveChangesAsync();
                        }

                        // Deletes the released workflow from the local table and posts Refresh to
                        // the UI thread.
                        dbContext.Remove(wf);
                        await dbContext.SaveChangesAsync();
                        Dispatcher.UIThread.Post(Refresh);
                        return;
                    }

                    // Reached when initiation does not return success. The workflow stays stored
                    // with Completed false.
                    Dispatcher.UIThread.Post(() =>
                        MessageBox.Show(null,
                            $"{LanguageUtils.Translated("WorkflowIDHeader")} {wf.Id} ({response.DocIDField}) Could not initiate flow.",
                            LanguageUtils.Translated("Msg_SomethingWrong", "Something went wrong")));
                }
                else
                {
                    Dispatcher.UIThread.Post(() =>
                        MessageBox.Show(null, message,
                            LanguageUtils.Translated("Msg_SomethingWrong", "Something went wrong")));
                }
            }
            else
            {
                Dispatcher.UIThread.Post(() =>
                    MessageBox.Show(null, message,
                        LanguageUtils.Translated("Msg_SomethingWrong", "Something went wrong")));
            }
        }
        catch (Exception e)
        {
            SentrySdk.CaptureException(e);
            Dispatcher.UIThread.Post(() =>
                MessageBox.Show(null, message,
                    LanguageUtils.Translated("Msg_SomethingWrong", "Something went wrong")));
        }
    }

    /// <summary>
    /// Asks Yes/No first. On Yes it deletes every workflow and every person, completed or not, in
    /// one SaveChangesAsync, then posts Refresh to the UI thread.
    /// </summary>
    public async Task DeleteWorkflows()
    {
        var result = await MessageBox.Show(null,
            LanguageUtils.Translated("Msg_ConfirmRemoveWorkflows", "Are you sure you want to remove all workflows?"),
            LanguageUtils.Translated("Msg_GenericWarning", "Warning"), MessageBoxButtons.YesNo);
        if (result == MessageBoxResult.Yes)
        {
            var db = Bootstrapper.Resolve<WorkflowCreatorDbContext>();
            db.Workflows.RemoveRange(db.Workflows);
            db.People.RemoveRange(db.People);
            await db.SaveChangesAsync();

            Dispatcher.UIThread.Post(Refresh);
        }
    }

    /// <summary>
    /// Raises this class's PropertyChanged. CallerMemberName fills in the caller's name when no
    /// argument is passed.
    /// </summary>
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Clears the stored password and token, sets the token expiry to now, turns off KeepLoggedIn,
    /// then saves the config through ConfigManager.UpdateConfig.
    /// </summary>
    public async Task UserLogout()
    {
        var info = Bootstrapper.Resolve<LorriNexConfig>();
        info.UserInfo.Password = "";
        info.UserInfo.Token = "";
        info.UserInfo.TokenExpiry = DateTime.Now;
        info.UserInfo.KeepLoggedIn = false;

        await ConfigManager.UpdateConfig(info);
    }
}
