/*
 * Sets up the Avalonia headless application that the UI tests run in and provides the Ui helpers.
 * The assembly attribute makes Avalonia.Headless.XUnit start HeadlessApp for every AvaloniaFact. A
 * class handler appends every window that opens to Opened, which Ui queries to find dialogs the
 * code under test creates itself.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.ReactiveUI;
using Avalonia.Themes.Simple;

[assembly: AvaloniaTestApplication(typeof(LorriNex.Tests.CoreUI.HeadlessApp))]

namespace LorriNex.Tests.CoreUI;

/// <summary>
/// The headless application the UI tests run in; it records every window that opens.
/// </summary>
public class HeadlessApp : Application
{
    public static List<Window> Opened { get; } = [];

    public override void Initialize()
    {
        Styles.Add(new SimpleTheme());
        // Registering on the Window class catches every window subtype, including ones the tests
        // never create directly.
        Window.WindowOpenedEvent.AddClassHandler(typeof(Window), (sender, _) => Opened.Add((Window)sender!));
    }

    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<HeadlessApp>().UseHeadless(new AvaloniaHeadlessPlatformOptions()).UseReactiveUI();
}

public static class Ui
{
    /// <summary>
    /// Closes what earlier tests left open and forgets it.
    /// </summary>
    public static void Reset()
    {
        foreach (var window in HeadlessApp.Opened.ToList())
            window.Close();
        HeadlessApp.Opened.Clear();
    }

    /// <summary>
    /// The last visible match is taken, so an earlier, closed window of the same type is skipped.
    /// </summary>
    public static T? Open<T>() where T : Window => HeadlessApp.Opened.OfType<T>().LastOrDefault(w => w.IsVisible);

    public static async Task<T> WaitFor<T>(Func<T?> probe, int seconds = 20)
    {
        for (var end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; await Task.Delay(20))
        {
            var value = probe();
            // Both null and false mean "not yet", so a probe may return either a bool or a
            // reference.
            if (value is not null and not false)
                return value;
        }

        throw new TimeoutException();
    }

    public static IEnumerable<T> All<T>(Window window) => window.GetLogicalDescendants().OfType<T>();

    public static string Texts(Window window) => string.Join("|", All<TextBlock>(window).Select(t => t.Text));

    /// <summary>
    /// Matches a button by Name or by string Content and raises ClickEvent on it directly, without
    /// hit testing.
    /// </summary>
    public static void Press(Window window, string caption) =>
        All<Button>(window).First(b => b.Name == caption || (b.Content as string) == caption)
            .RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
}
