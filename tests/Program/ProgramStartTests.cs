/*
 * Checks start-up of the workflow creator: a first run with an empty config, the main window's
 * controls and bindings, and the database migration. The first test runs App under a
 * ClassicDesktopStyleApplicationLifetime so OnFrameworkInitializationCompleted chooses the first
 * window, then logs in through that window's controls. The migration test needs no UI and works
 * only on the SQLite database behind WorkflowCreatorDbContext.
 */
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Headless.XUnit;
using LorriNex.Core.Functions;
using LorriNex.Core.Models.Configs;
using LorriNex.Core.UI;
using LorriNex.Tests.CoreUI;
using LorriNex.WorkflowCreator;
using LorriNex.WorkflowCreator.Data;
using LorriNex.WorkflowCreator.ViewModels;
using LorriNex.WorkflowCreator.Views;
using LorriNex.WorkflowCreator.Views.Tabs;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace LorriNex.Tests.Program;

[Collection("Server")]
public class ProgramStartTests(ServerFixture server)
{
    [AvaloniaFact]
    public async Task FirstRunShowsLoginAndTheLicenceRefusalIsReported()
    {
        Ui.Reset();
        // With the config reset there are no stored credentials, so the app must start at the
        // login window; UseServer prepares the config for the fixture server first.
        TestEnvironment.ResetConfig();
        await server.UseServer();
        var desktop = new ClassicDesktopStyleApplicationLifetime();
        var app = new App { ApplicationLifetime = desktop };

        app.OnFrameworkInitializationCompleted();

        var login = Assert.IsType<LoginWindow>(desktop.MainWindow);
        login.Show();
        login.FindControl<TextBox>("Email")!.Text = server.Email;
        login.FindControl<TextBox>("Password")!.Text = server.Password;
        // The login itself succeeds and stores a token, but the licence is refused, so a message
        // box appears, the login window stays the main window and no MainWindow opens.
        Ui.Press(login, "LoginButton");
        var box = await Ui.WaitFor(() => Ui.Open<MessageBox>());
        Assert.Contains("SOMETHING WENT WRONG.", Ui.Texts(box));
        Assert.NotEmpty(ConfigManager.GetConfigData(new LorriNexConfig()).UserInfo!.Token!);
        Assert.IsType<LoginWindow>(desktop.MainWindow);
        Assert.DoesNotContain(HeadlessApp.Opened, window => window is MainWindow);
    }

    [AvaloniaFact]
    public async Task MainWindowFindsItsControlsAndShowsTheTabs()
    {
        Ui.Reset();
        var window = await ProgramSetup.OpenMainWindow(server);

        var overview = window.FindControl<OverviewTab>("OverviewTab")!;
        foreach (var name in new[] { "ImportButton", "ExportButton", "ClearButton", "ReleaseButton" })
            Assert.NotNull(overview.FindControl<Button>(name)!.Command);
        Assert.NotNull(overview.FindControl<Border>("LoadingContainer"));
        Assert.NotNull(overview.FindControl<ProgressBar>("LoadingProgressBar"));
        // Assert.Same checks the list is bound to the view model's own collection, so changes to
        // Workflows reach the list directly.
        Assert.Same(((MainWindowViewModel)window.DataContext!).Workflows, overview.FindControl<ListBox>("OverviewList")!.ItemsSource);
        Assert.Equal("Import", overview.FindControl<Button>("ImportButton")!.Content);

        var tab = window.CreateWorkflowTab;
        Assert.IsType<CreateWorkflowViewModel>(tab.DataContext);
        // The priority box lists three levels and starts on Normal; the reusable action box starts
        // on Sign.
        Assert.Equal(["Low", "Normal", "High"], tab.FindControl<ComboBox>("PriorityBox")!.ItemsSource!.Cast<string>());
        Assert.Equal("Normal", tab.FindControl<ComboBox>("PriorityBox")!.SelectedItem);
        Assert.Equal("Sign", tab.FindControl<ComboBox>("ReusableActionBox")!.SelectedItem);
        foreach (var name in new[] { "FirstNameBox", "LastNameBox", "EmailBox" })
            Assert.NotNull(tab.FindControl<AutoCompleteBox>(name));
        Assert.NotNull(tab.FindControl<ListBox>("PeopleList"));
        window.Close();
    }

    [Fact]
    public void MigrationCreatesTheModelsTablesInAnEmptyDatabase()
    {
        using var context = new WorkflowCreatorDbContext();
        // EnsureDeleted and then Migrate build the schema from the migrations alone, so the checks
        // below compare the migrations against the model.
        context.Database.EnsureDeleted();
        context.Database.Migrate();

        using var connection = new SqliteConnection(context.Database.GetConnectionString());
        connection.Open();
        foreach (var entity in context.Model.GetEntityTypes())
        {
            using var command = connection.CreateCommand();
            command.CommandText = "SELECT name, \"notnull\" FROM pragma_table_info($table)";
            command.Parameters.AddWithValue("$table", entity.GetTableName());
            var columns = new List<string>();
            var notNull = new List<string>();
            using (var reader = command.ExecuteReader())
                while (reader.Read())
                {
                    columns.Add(reader.GetString(0));
                    if (reader.GetBoolean(1))
                        notNull.Add(reader.GetString(0));
                }
            // For every entity type, the migrated table's columns must be exactly the model's
            // columns, in any order.
            Assert.Equal(entity.GetProperties().Select(p => p.GetColumnName()).Order(), columns.Order());
            // A workflow's NOT NULL columns are the ones its model requires.
            if (entity.ClrType == typeof(WorkflowCreator.Data.Entities.Workflow))
                Assert.Equal(entity.GetProperties().Where(p => !p.IsNullable).Select(p => p.GetColumnName()).Order(), notNull.Order());
        }
        // Every defined migration was applied, so none remain pending.
        Assert.Empty(context.Database.GetPendingMigrations());
    }
}
