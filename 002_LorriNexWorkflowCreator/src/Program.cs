/*
 * Starts Sentry error reporting with a 0.2 trace sample rate and keeps it alive for the whole run
 * by wrapping the app in its using block. Inside it, the Avalonia desktop app runs with platform
 * detection, trace logging and ReactiveUI.
 */
using Avalonia;
using Avalonia.ReactiveUI;
using Avalonia.Controls;
using Sentry;
using LorriNex.Core.Functions;

namespace LorriNex.WorkflowCreator;

class Program
{
    public static void Main(string[] args)
    {
        using (SentrySdk.Init(o =>
        {
            o.Dsn = "https://00000000000000000000000000000000@o0.ingest.sentry.io/0";
            o.TracesSampleRate = 0.2;
        }))
        {

            BuildAvaloniaApp()
                .StartWithClassicDesktopLifetime(args);
        }
    }

    public static AppBuilder BuildAvaloniaApp()
        => AppBuilder.Configure<App>()
            .UsePlatformDetect()
            .LogToTrace()
            .UseReactiveUI();
}
