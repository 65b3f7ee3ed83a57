/*
 * Runs desktop startup. It registers the app's services with Bootstrapper, registers the install,
 * and sets the thread culture from the stored config. It then migrates the local database,
 * dropping and rebuilding it if migration fails. A Startup handler imports a CSV file given as the
 * first command-line argument. A blocking license check then decides the first window: the main
 * window, a login window that checks the license again after sign-in, or only an error message.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Avalonia.Data.Core;
using Nito.AsyncEx.Synchronous;
using Microsoft.EntityFrameworkCore;
using Refit;
using Sentry;
using Splat;
using LorriNex.Core.APIModels;
using LorriNex.Core.Functions;
using LorriNex.Core.UI;
using LorriNex.Core.UI.Models;
using LorriNex.Translations;
using LorriNex.WorkflowCreator.Data;
using LorriNex.WorkflowCreator.Models;
using LorriNex.WorkflowCreator.Views;

namespace LorriNex.WorkflowCreator
{
    public class App : Application
    {
        /// <summary>
        /// Identifies the app to both the install registration and the license validation, so both
        /// calls must receive the same string.
        /// </summary>
        public const string APP_NAME = "Workflow;Creator";
        
        public override void Initialize()
        {
            AvaloniaXamlLoader.Load(this);
        }
        
        /// <summary>
        /// Only the classic desktop lifetime gets this setup; any other lifetime goes straight to
        /// the base call at the end.
        /// </summary>
        public override void OnFrameworkInitializationCompleted()
        {
            if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
            {
                // Registrations must come before the first Resolve calls below; the config and the
                // database context use factory registrations, while LoggedInUserInfo uses a lazy
                // singleton registration.
                Bootstrapper.Init(resolver =>
                {
                    resolver.Register(() => ConfigManager.GetConfigData(new LorriNex.Core.Models.Configs.LorriNexConfig()));
                    resolver.Register(() => new WorkflowCreatorDbContext());
                    resolver.RegisterLazySingleton(() => new LoggedInUserInfo());
                });
                
                // Lets the app outlive one window being swapped for another, as when the login
                // window closes a second after the main window opens, and exits only once no
                // window is left.
                desktop.ShutdownMode = ShutdownMode.OnLastWindowClose;

                // Any failure here is swallowed, so a missing config or an unknown language name
                // leaves the thread on its default culture and startup goes on.
                try
                {
                    AppListUtils.RegisterInstall(Assembly.GetEntryAssembly(), APP_NAME, true);
                    var config = Bootstrapper.Resolve<LorriNex.Core.Models.Configs.LorriNexConfig>();
                    // Setting both cultures affects number and date formatting as well as resource
                    // lookup on this thread.
                    Thread.CurrentThread.CurrentCulture = new CultureInfo(config.SettingsInformation.Language);
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(config.SettingsInformation.Language);
                }
                catch (Exception)
                {
                    // ignored
                }
                // With "using var", the context is disposed when this if-block ends, after the
                // license check below.
                using var dbContext = Bootstrapper.Resolve<WorkflowCreatorDbContext>();
                try
                {
                    // Migrate applies pending EF Core migrations and creates the database when it
                    // does not exist yet.
                    dbContext.Database.Migrate();
                }
                catch (Exception e)
                {
                    SentrySdk.CaptureException(e);
                    Logger.LogMessage(e, Assembly.GetExecutingAssembly(), "WFCA0056");
                    //Migration failed, try recreating database
                    try
                    {
                        // EnsureDeleted drops the database with all stored data so the next
                        // Migrate can rebuild it from scratch. A failure in this second attempt is
                        // ignored and startup continues.
                        dbContext.Database.EnsureDeleted();
                        dbContext.Database.Migrate();
                    }
                    catch
                    {
                        //ignored
                    }
                }
                
                // The handler reads only the first argument. For example, "orders.CSV" gives the
                // extension ".CSV", which lowercases to ".csv" and passes the contains check.
                desktop.Startup += (sender, args) =>
                {
                    var fileParameters = args.Args;
                    if (fileParameters.Length >= 1)
                    {
                        var filename = fileParameters[0];
                        if (File.Exists(filename) && new FileInfo(filename).Extension.ToLowerInvariant().Contains("csv"))
                        {
                            // If the main window is already in place, the import runs at once.
                            // Otherwise, for example while the login window is the main window,
                            // one retry runs after five seconds, and if the main window is still
                            // absent the file is not imported.
                            if (desktop.MainWindow is MainWindow window)
                            {
                                window.ImportFile(filename);
                            }
                            else
                            {
                                ThreadPool.QueueUserWorkItem(async state =>
                                {
                                    await Task.Delay(TimeSpan.FromSeconds(5));
                                    if (desktop.MainWindow is MainWindow window)
                                    {
                                        window.ImportFile(filename);
                                    }
                                });
                            }
                        }
                    }
                };

                try
                {
                    var result = Task.Run(async () =>
                        await LicenseUtils.ValidateApplicationLicense(APP_NAME, Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "1.0.0.0")).WaitAndUnwrapException();
                    if (result.Authorized)
                    {
                        // Registering the result makes it resolvable by code that runs after the
                        // window opens.
                        Bootstrapper.RegisterConstant(result);
                        desktop.MainWindow = new MainWindow();
                    }
                    else if (result.Result == "LoginRequired")
                    {
                        // The callback ignores the login response and validates the license again.
                        // Only an authorized result whose license type is listed in the first case
                        // opens the main window; every other outcome shows a message and leaves
                        // the login window open.
                        var loginWindow = new LoginWindow(async void (response) =>
                        {
                            var result = await LicenseUtils.ValidateApplicationLicense(APP_NAME, Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "1.0.0.0");
                            if (result.Authorized)
                            {
                                Bootstrapper.RegisterConstant(result);
                                switch (result.ApplicationLicenseType)
                                {
                                    case ApplicationLicenseType.WorkflowCreator:
                                    case ApplicationLicenseType.Community:
                                    case ApplicationLicenseType.Support:
                                        {
                                            // The main window is shown and activated explicitly
                                            // before it becomes MainWindow, so it is open before
                                            // the login window closes.
                                            var mainWindow = new MainWindow();
                                            mainWindow.Show();
                                            mainWindow.Activate();
                                            desktop.MainWindow = mainWindow;
                                            if (desktop.Windows.Any(window => window is LoginWindow))
                                            {
                                                // Closing is posted to the UI thread after one
                                                // second; if the login window is gone by then, First
                                                // throws and the exception is only reported.
                                                Avalonia.Threading.Dispatcher.UIThread.Post(async () =>
                                                {
                                                    try
                                                    {
                                                        await Task.Delay(1000);
                                                        desktop.Windows.First(window => window is LoginWindow).Close();
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        SentrySdk.CaptureException(ex);
                                                    }
                                                }, Avalonia.Threading.DispatcherPriority.Normal);
                                            }
                                            break;
                                        }
                                    case ApplicationLicenseType.Expired:
                                        // A result description, when present, serves as the
                                        // translation key; otherwise the fixed key is used, with
                                        // the English text as the fallback.
                                        await MessageBox.Show(null,
                                            LanguageUtils.Translated(
                                                result.ResultDescription ?? "Msg_LicenseExpired",
                                                "Your license has expired. Please contact Lorrinex support to renew your license."),
                                            LanguageUtils.Translated("Msg_SomethingWrong", "Something went wrong."));
                                        break;
                                    case ApplicationLicenseType.Invalid:
                                        await MessageBox.Show(null,
                                            LanguageUtils.Translated(
                                                result.ResultDescription ?? "Msg_SupportLicense",
                                                "License Invalid. Please contact Lorrinex Support."),
                                            LanguageUtils.Translated("Msg_SomethingWrong", "Something went wrong."));
                                        break;
                                    default:
                                        await MessageBox.Show(null,
                                            LanguageUtils.Translated(
                                                result.ResultDescription ?? "Msg_UnknownErrorContactSupport",
                                                "An unknown error occurred. Please contact LorriNex support (support@vendor.example)."),
                                            LanguageUtils.Translated("Msg_SomethingWrong", "Something went wrong."));
                                        break;
                                }
                            }
                            else
                            {
                                await MessageBox.Show(null,
                                    LanguageUtils.Translated(
                                        result.ResultDescription ?? "Msg_UnknownErrorContactSupport",
                                        "An unknown error occurred. Please contact LorriNex support (support@vendor.example)."),
                                    LanguageUtils.Translated("Msg_SomethingWrong", "Something went wrong."));
                            }
                        });
                        // The lifetime shows whatever window is MainWindow, so here the login
                        // window appears first.
                        desktop.MainWindow = loginWindow;
                    }
                    else
                    {
                        // No main window is assigned on this path; only the message is shown.
                        MessageBox.Show(null, LanguageUtils.Translated(result.ResultDescription ?? "Msg_UnknownErrorContactSupport", "An unknown error occurred. Please contact LorriNex support (support@vendor.example)."), LanguageUtils.Translated("Msg_SomethingWrong", "Something went wrong."));
                    }
                }
                catch (Exception ex)
                {
                    SentrySdk.CaptureException(ex);
                    // Logging is started on a pool thread and not awaited, so the error message
                    // appears without waiting for it.
                    Task.Run(async () => await Logger.LogMessage(ex, Assembly.GetExecutingAssembly(), "-NOCODE-"));
                    // Refit throws ApiException for an unsuccessful HTTP response, which is
                    // reported as a missing server API; any other exception gets the generic
                    // message.
                    if (ex is ApiException)
                    {
                        MessageBox.Show(null, LanguageUtils.Translated("Msg_ApiUpgradeRequired", "A required API was not found on your server. Please contact Lorrinex Support to upgrade your Lorrinex instance"), LanguageUtils.Translated("Msg_GenericError", "Error"));
                    }
                    else
                    {
                        MessageBox.Show(null, LanguageUtils.Translated("Msg_SomethingWrong", "Something went wrong."), LanguageUtils.Translated("Msg_GenericError", "Error"));
                    }
                }
            }

            // The base call runs for every lifetime, including ones skipped above.
            base.OnFrameworkInitializationCompleted();
        }
    }
}
