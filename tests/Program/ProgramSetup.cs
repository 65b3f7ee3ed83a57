using LorriNex.Core.APIModels;
using LorriNex.Core.Functions;
using LorriNex.Core.Models.Configs;
using LorriNex.WorkflowCreator.Data;
using LorriNex.WorkflowCreator.Models;
using LorriNex.WorkflowCreator.Views;
using Microsoft.EntityFrameworkCore;
using Splat;

namespace LorriNex.Tests.Program;

/// <summary>
/// Begins behind the licence check: logs in at the stand-in, registers the services the way
/// App.OnFrameworkInitializationCompleted does, with the test's own licence answer, and makes the
/// main window.
/// </summary>
public static class ProgramSetup
{
    public static async Task<MainWindow> OpenMainWindow(ServerFixture server,
        ApplicationLicenseType licence = ApplicationLicenseType.WorkflowCreator, string? email = null, string? password = null)
    {
        TestEnvironment.ResetConfig();
        await server.LogIn(email, password);
        Bootstrapper.Init(resolver =>
        {
            resolver.Register(() => ConfigManager.GetConfigData(new LorriNexConfig()));
            resolver.Register(() => new WorkflowCreatorDbContext());
            resolver.RegisterConstant(new LoggedInUserInfo());
        });
        Bootstrapper.RegisterConstant(new ValidateApplicationLicenseResponse { Authorized = true, ApplicationLicenseType = licence });
        await using (var context = new WorkflowCreatorDbContext())
        {
            await context.Database.EnsureDeletedAsync();
            await context.Database.MigrateAsync();
        }

        var window = new MainWindow();
        window.Show();
        return window;
    }
}
