/*
 * Drives the workflow creator's main window in a headless Avalonia session against the shared test
 * server, covering the overview tab's jobs: listing open workflows, importing CSV rows, removing,
 * exporting and releasing. Each test resets the UI helpers, opens a fresh main window through
 * ProgramSetup, then acts through window methods such as ImportFile, DeleteWorkflows and
 * ReleaseWorkflows. Results are checked in the view model's Workflows collection and directly in
 * the local database through a new WorkflowCreatorDbContext. Message boxes are answered with
 * Answer while the action that raised them is still pending, so such actions are started first,
 * then answered, then awaited.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using LorriNex.Core.APIModels;
using LorriNex.Core.Functions;
using LorriNex.Core.Models;
using LorriNex.Core.UI;
using LorriNex.Tests.CoreUI;
using LorriNex.Tests.Program;
using LorriNex.WorkflowCreator.Data;
using LorriNex.WorkflowCreator.Data.Entities;
using LorriNex.WorkflowCreator.Models;
using LorriNex.WorkflowCreator.ViewModels;
using LorriNexServer;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Xunit;
using static LorriNex.Tests.Overview.OverviewData;

namespace LorriNex.Tests.Overview;

/// <summary>
/// The Server collection makes these tests share one ServerFixture and keeps them from running in
/// parallel with the other tests in that collection, because they change its State.
/// </summary>
[Collection("Server")]
public class OverviewJobsTests(ServerFixture server)
{
    /// <summary>
    /// Two signature tags and two text-field tags; the second text tag carries a length after its
    /// colon, which shows up as TextFieldLength 30 in the import test, while the first gets 200.
    /// </summary>
    private static string TagsPdf() =>
        Pdf("tags.pdf", ("SIGN_A", 100, 700), ("SIGN_B", 300, 700), ("{{S1Text}}", 100, 600), ("{{S2Date:30}}", 100, 500));

    /// <summary>
    /// The cast expects OpenMainWindow to have set the DataContext to a MainWindowViewModel; it
    /// throws otherwise.
    /// </summary>
    private static MainWindowViewModel Vm(WorkflowCreator.Views.MainWindow window) => (MainWindowViewModel)window.DataContext!;

    /// <summary>Each stored workflow with its people, tags and tag positions, as text to compare.</summary>
    private static List<string> Stored()
    {
        // Ordering workflows and people by Id keeps insertion order, so a test can take stored[0]
        // as the first imported workflow; AsEnumerable moves the formatting and JSON serialisation
        // out of the database query and into memory.
        using var db = new WorkflowCreatorDbContext();
        return db.Workflows.Include(w => w.People).OrderBy(w => w.Id).AsEnumerable().Select(w =>
            $"{w.DocNameField} {w.DueDateField:yyyy-MM-dd} {w.PriorityField}{w.AutoRemindField}{w.AutoSignWherePossible} " +
            $"{w.MessageField}/{w.SignReason} {w.UsesTemplate} {w.TemplateId}" + string.Concat(w.People.OrderBy(p => p.Id).Select(p =>
                $" | {p.FirstNameField} {p.LastNameField} {p.EmailField} {p.CellField} {p.ActionField}{p.ProxyAllowedField} {p.TagName} " +
                JsonConvert.SerializeObject(p.DocumentTagFieldInformation) + JsonConvert.SerializeObject(p.DocumentTagTextFieldInformation)))).ToList();
    }

    /// <summary>
    /// Polls until an open MessageBox shows the given text, then presses the named button; this
    /// lets a test answer a box raised by an action that is still awaiting it.
    /// </summary>
    private static async Task Answer(string text, string button) =>
        Ui.Press(await Ui.WaitFor(() => Ui.Open<MessageBox>() is { } b && Ui.Texts(b).Contains(text) ? b : null), button);

    [AvaloniaFact]
    public async Task OpeningFillsTheUserInfoAndListsOpenWorkflows()
    {
        Ui.Reset();
        // Two extras go onto the first account: a template with ID 0 and a second template reusing
        // ID 101 under another name. The assertions below expect 101 and 102 with the first
        // keeping its own name, so both extras must be left out of the user's templates.
        var account = server.State.Accounts[0];
        account.Templates.Add(new PrepperTemplateInformation { PrepperTemplateIDField = 0, TemplateNameField = "Folder" });
        account.Templates.Add(new PrepperTemplateInformation { PrepperTemplateIDField = 101, TemplateNameField = "Again" });
        var sent = new StoredDocument { Owner = account.Email, DocName = "old.pdf" };
        // The same address appears twice among the steps of a sent document, so the contacts built
        // from it must hold each email only once.
        foreach (var email in new[] { "ann@x.test", "bob@x.test", "ann@x.test" })
            sent.Steps.Add(new WorkflowStepRequest { EmailField = email, FirstNameField = "N", LastNameField = "L" });
        server.State.Add(sent);
        try
        {
            var window = await ProgramSetup.OpenMainWindow(server);
            var info = Bootstrapper.Resolve<LoggedInUserInfo>();
            // Templates arrive after the window opens, so the test waits for them before
            // asserting.
            await Ui.WaitFor(() => info.Templates.Count > 0);

            Assert.Equal([101, 102], info.Templates.Select(t => t.PrepperTemplateIDField));
            Assert.Equal("Non-disclosure agreement", info.Templates[0].TemplateNameField);
            var emails = info.Contacts.Select(c => c.UserEmailField).ToList();
            Assert.Equal(emails.Distinct(), emails);
            Assert.Contains("bob@x.test", emails);
            // DocsRemaining must be 100 less the number of documents the server holds for this
            // account.
            Assert.Equal(100 - server.State.DocumentsOf(account).Count, info.DocsRemaining);

            await window.ImportFile(Csv("open.csv", Row(1, TagsPdf(), "a@x.test"), Row(2, Pdf("done.pdf"), "b@x.test")));
            await using (var db = new WorkflowCreatorDbContext())
            {
                // Completed is set straight in the database; Refresh then reloads, and only the
                // workflow that is not completed stays in the overview list.
                db.Workflows.Single(w => w.DocNameField == "done.pdf").Completed = true;
                await db.SaveChangesAsync();
            }
            Vm(window).Refresh();
            var list = window.OverviewTab.FindControl<ListBox>("OverviewList")!;
            Assert.Equal(["tags.pdf"], list.ItemsSource!.Cast<Workflow>().Select(w => w.DocNameField));
        }
        finally
        {
            // Undoes the changes to the shared server state so later tests in the collection see
            // the original templates and documents.
            account.Templates.RemoveAll(t => t.TemplateNameField is "Folder" or "Again");
            server.State.Documents.Remove(sent.DocId);
        }
    }

    [AvaloniaFact]
    public async Task ImportGroupsRowsIntoWorkflowsWithTagsAndConvertsDocx()
    {
        Ui.Reset();
        var window = await ProgramSetup.OpenMainWindow(server);
        var pdf = TagsPdf();
        var docx = Docx("letter.docx", "Dear NAME_KEY, welcome.");
        // The first line sets ';' as separator and each row is built with d: ';' to match. Rows
        // for ID 7 come both before and after the row for ID 8, and the three stored workflows
        // show that only consecutive rows with the same ID are grouped.
        var csv = Csv("import.csv", "sep=;", "Workflow ID;File Path",
            Row(7, pdf, "a@x.test", "SIGN_A", d: ';'), Row(7, pdf, "b@x.test", "SIGN_B", d: ';'),
            Row(8, docx, "c@x.test", template: 101, data: "\"{NAME_KEY;Alice}\"", d: ';'), Row(7, pdf, "d@x.test", d: ';'));
        // A concurrent queue, since the progress callback may be called from another thread.
        var calls = new System.Collections.Concurrent.ConcurrentQueue<int[]>();

        await window.ImportFile(csv, calls.Enqueue);

        Assert.Equal(3, Vm(window).Workflows.Count);
        // The first progress report pairs 0 with the workflow count 3, and there are four reports
        // in all.
        Assert.Equal([0, 3], calls.First());
        Assert.Equal(4, calls.Count);
        var stored = Stored();
        // Each person keeps only the signature tag named in their row; the first person gets the
        // S1 text field with the default length 200 and the second the S2 field with its length
        // 30.
        Assert.Equal("tags.pdf 2030-01-31 210 Please sign/I Accept This Document False 0" +
            """ | a Last a@x.test 0821234567 01 SIGN_A [{"PageNumber":1,"XCoordinate":"100","YCoordinate":"133.156"}]""" +
            """[{"TextFieldLength":200,"TextFieldType":"5","PageNumber":1,"XCoordinate":"100","YCoordinate":"228.156"}]""" +
            """ | b Last b@x.test 0821234567 01 SIGN_B [{"PageNumber":1,"XCoordinate":"300","YCoordinate":"133.156"}]""" +
            """[{"TextFieldLength":30,"TextFieldType":"2","PageNumber":1,"XCoordinate":"100","YCoordinate":"333.156"}]""", stored[0]);
        // The templated row and the row with no tag name both store empty position lists.
        Assert.EndsWith("True 101 | c Last c@x.test 0821234567 01  [][]", stored[1]);
        Assert.EndsWith("False 0 | d Last d@x.test 0821234567 01  [][]", stored[2]);
        Assert.False(window.OverviewTab.FindControl<Border>("LoadingContainer")!.IsVisible);
        Assert.True(window.OverviewTab.FindControl<Button>("ImportButton")!.IsEnabled);
        await using var db = new WorkflowCreatorDbContext();
        var converted = db.Workflows.Single(w => w.UsesTemplate);
        // The docx is converted to PDF before storing: the extension field is 0, the path ends in
        // .pdf, and the stored base64 document holds the text with the row's key;value replacement
        // applied.
        Assert.Equal((0, ".pdf"), (converted.ExtensionField, Path.GetExtension(converted.FilePath)));
        using var pdfDoc = UglyToad.PdfPig.PdfDocument.Open(Convert.FromBase64String(converted.DocField!));
        Assert.Contains("Dear Alice, welcome.", pdfDoc.GetPage(1).Text);
    }

    [AvaloniaFact]
    public async Task ImportRefusesFailingRowsAndTooManyWorkflowsWithoutCompleteLicence()
    {
        Ui.Reset();
        var window = await ProgramSetup.OpenMainWindow(server);
        var pdf = TagsPdf();
        var calls = new List<int[]>();
        // The third row has its ID replaced by "1x" by dropping the first character of a normal
        // row; the fourth has replacement data without a value.
        await window.ImportFile(Csv("bad.csv", Row(1, pdf, "a@x.test"), Row(2, "/nowhere/missing.pdf", "b@x.test"),
            "1x" + Row(3, pdf, "c@x.test")[1..], Row(4, pdf, "d@x.test", data: "{NAME_KEY}")), calls.Add);

        // Any failing row rejects the whole file: the only progress report is -1 and even the
        // valid first row is not stored, while each failure is written as a line of the CsvImport
        // log last by name.
        Assert.Equal([[-1]], calls);
        Assert.Empty(Vm(window).Workflows);
        Assert.True(window.OverviewTab.FindControl<Button>("ImportButton")!.IsEnabled);
        var log = Directory.GetFiles(CommonVars.ConfigDir + "userlogs", "CsvImport-*.log").Max()!;
        Assert.Equal(["Input File Path (/nowhere/missing.pdf) does not exist", "Workflow ID (1x) is not a number",
            "Replacement data (NAME_KEY) is not a key;value pair with a unique key"], File.ReadAllLines(log));

        // A document type the server does not take is reported, and nothing is stored.
        File.WriteAllText(At("notes.xyz"), "notes");
        // A document the server cannot handle fails at import, not at reading the CSV.
        await window.ImportFile(Csv("odd.csv", Row(5, At("notes.xyz"), "e@x.test")));
        await Answer("Workflow ID 5 - an error occurred.", "Ok");
        Assert.Empty(Vm(window).Workflows);

        // 26 workflows exceed what the default licence allows.
        var many = Csv("many.csv", Enumerable.Range(1, 26).Select(i => Row(i, pdf, $"p{i}@x.test")).ToArray());
        var import = window.ImportFile(many, calls.Add);
        await Answer("License Limit Reached.", "Ok");
        await import;
        Assert.Empty(Vm(window).Workflows);
        // calls still holds only the earlier -1 report, so the over-limit import reported no
        // progress at all.
        Assert.Single(calls);

        // The same file imports fully once the window opens under a Complete licence.
        window = await ProgramSetup.OpenMainWindow(server, ApplicationLicenseType.Complete);
        await window.ImportFile(many);
        Assert.Equal(26, Vm(window).Workflows.Count);
    }

    [AvaloniaFact]
    public async Task RemoveAllAsksAndRemovesOnYes()
    {
        Ui.Reset();
        var window = await ProgramSetup.OpenMainWindow(server);
        await window.ImportFile(Csv("two.csv", Row(1, TagsPdf(), "a@x.test"), Row(2, TagsPdf(), "b@x.test")));

        // Started without awaiting so the confirmation can be answered; No leaves both workflows
        // stored.
        var removing = window.DeleteWorkflows();
        await Answer("Are you sure you want to remove all workflows?", "No");
        await removing;
        Assert.Equal(2, Stored().Count);

        removing = window.DeleteWorkflows();
        await Answer("Are you sure you want to remove all workflows?", "Yes");
        await removing;
        await using (var db = new WorkflowCreatorDbContext())
            Assert.Equal(0, db.Workflows.Count() + db.People.Count());
        // The view model catches up after the database, so its list is polled.
        await Ui.WaitFor(() => Vm(window).Workflows.Count == 0);
    }

    [AvaloniaFact]
    public async Task ExportWritesOneLinePerPersonThatImportsAsTheSameWorkflows()
    {
        Ui.Reset();
        var window = await ProgramSetup.OpenMainWindow(server);
        var pdf = TagsPdf();
        await window.ImportFile(Csv("export-in.csv", Row(7, pdf, "a@x.test", "SIGN_A"), Row(7, pdf, "b@x.test", "SIGN_B"),
            Row(8, pdf, "c@x.test", template: 102)));
        await using (var db = new WorkflowCreatorDbContext())
        {
            // A person added to the first workflow later, as the edit tab does.
            db.People.Add(new Person
            {
                EmailField = "e@x.test", FirstNameField = "e", LastNameField = "L", CellField = "", TagName = "",
                Workflow = db.Workflows.OrderBy(w => w.Id).First()
            });
            await db.SaveChangesAsync();
        }
        // The snapshot includes the added person, so the export must carry every stored field of
        // every person for the re-import to match it.
        var before = Stored();
        var exported = At("export.csv");

        await MainWindowViewModel.SaveCsv(exported);

        await Answer("Saved CSV Successfully", "Ok");
        var lines = File.ReadAllLines(exported);
        Assert.Equal("sep=,", lines[0]);
        Assert.Equal("Workflow ID,File Path,Expiry Date,Priority,Auto Remind,Message,First Name,Surname,Email,Phone Number," +
            "Action,Tag Name,Allow Proxy,Auto Sign,Sign Reason,Workflow File Name,Uses Template,Template ID", lines[1]);
        // Four data lines: two people in workflow 7, the added person and the one person in
        // workflow 8; each has the header's 18 columns.
        Assert.Equal(4, lines.Length - 2);
        Assert.All(lines[2..], line => Assert.Equal(18, line.Split(',').Length));

        // Importing the exported file in a fresh window must give exactly the stored text taken
        // before the export.
        window = await ProgramSetup.OpenMainWindow(server);
        await window.ImportFile(exported);
        Assert.Equal(before, Stored());
    }

    [AvaloniaFact]
    public async Task ReleaseSendsEachWorkflowAndRemovesIt()
    {
        Ui.Reset();
        var window = await ProgramSetup.OpenMainWindow(server);
        // Licence information has to be loaded before releasing.
        await Ui.WaitFor(() => Bootstrapper.Resolve<LoggedInUserInfo>().LicenseInfo);
        var pdf = TagsPdf();
        await window.ImportFile(Csv("release.csv", Row(1, pdf, server.Email, "SIGN_A", autoSign: 1),
            Row(1, pdf, "b@x.test", "SIGN_B"), Row(2, pdf, "c@x.test", template: 101)));
        // Documents that existed before the release are recorded so only newly sent ones are
        // checked.
        var known = server.State.Documents.Keys.ToList();

        await window.ReleaseWorkflows();

        // A null TemplateId sorts as 0, putting the tagged document before the templated one.
        var sent = server.State.Documents.Values.Where(d => !known.Contains(d.DocId)).OrderBy(d => d.TemplateId ?? 0).ToList();
        Assert.Equal(2, sent.Count);
        Assert.All(sent, d => Assert.True(d.Initiated));
        var (tagged, templated) = (sent[0], sent[1]);
        Assert.Equal([server.Email, "b@x.test"], tagged.Steps.Select(s => s.EmailField));
        // Each signer gets a 200x60 signature field at the tag position, then their text field,
        // whose width is the text length (200 or 30) and height 20.
        Assert.Equal([$"{server.Email} 0 100 133.156 200x60", $"{server.Email} 5 100 228.156 200x20",
                "b@x.test 0 300 133.156 200x60", "b@x.test 2 100 333.156 30x20"],
            tagged.Fields.Select(f => $"{f.UserEmailField} {f.DocFieldTypeField} {f.XCoordinateField} {f.YCoordinateField} {f.WidthField}x{f.HeightField}"));
        Assert.False(tagged.InitialEmail);
        Assert.Equal((101, true, "c@x.test"), (templated.TemplateId, templated.InitialEmail, templated.Steps.Single().EmailField));
        Assert.Empty(templated.Fields);
        await Ui.WaitFor(() => Vm(window).Workflows.Count == 0);
        await using var db = new WorkflowCreatorDbContext();
        Assert.Equal(0, db.Workflows.Count() + db.People.Count());
        // Only the tagged workflow, whose first signer is the logged-in user with autoSign 1,
        // leaves a SignDocs record with its sign reason.
        var sign = Assert.Single(db.SignDocs);
        Assert.Equal((tagged.DocId, "I Accept This Document", 0), (sign.DocId, sign.SignReason, sign.Template));
    }

    [AvaloniaFact]
    public async Task ReleaseSendsNothingWithNoDocumentsRemaining()
    {
        Ui.Reset();
        // This account has no documents remaining: the limit message shows on opening and again on
        // release, and the imported workflow stays in the list.
        var window = await ProgramSetup.OpenMainWindow(server, email: "certs@lorrinex.test", password: "Stand-in-Pass2");
        const string limit = "Account Document Storage Limit Exceeded.";
        await Answer(limit, "Ok");
        await window.ImportFile(Csv("limit.csv", Row(1, TagsPdf(), "a@x.test")));

        await window.ReleaseWorkflows();

        await Answer(limit, "Ok");
        Assert.Single(Vm(window).Workflows);
        Assert.DoesNotContain(server.State.Documents.Values, d => d.Owner == "certs@lorrinex.test");
    }
}
