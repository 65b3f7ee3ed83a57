/*
 * The three LogMessage overloads each join a code, a message and an exception into one text and
 * pass it to Write. Write appends that text with a round-trip timestamp to a file named after the
 * calling assembly and the date, in the form name-yyyy-MM-dd.log.
 */
using System.Reflection;
using LorriNex.Core.Models;

namespace LorriNex.Core.Functions;

/// <summary>
/// Appends log lines to a file a day under the config folder's logs/, which SupportUtils collects.
/// </summary>
public static class Logger
{
    /// <summary>
    /// Lets one write through at a time within the process, so lines from concurrent calls never
    /// interleave.
    /// </summary>
    private static readonly SemaphoreSlim WriteLock = new(1, 1);

    public static Task LogMessage(string message, Assembly? assembly, string code = "-NOCODE-")
    {
        return Write($"{code} {message}", assembly);
    }

    public static Task LogMessage(string message, Exception exception, Assembly? assembly, string code = "-NOCODE-")
    {
        return Write($"{code} {message}{Environment.NewLine}{exception}", assembly);
    }

    public static Task LogMessage(Exception exception, Assembly? assembly, string code = "-NOCODE-")
    {
        return Write($"{code} {exception}", assembly);
    }

    private static async Task Write(string text, Assembly? assembly)
    {
        var directory = CommonVars.ConfigDir + "logs/";
        var name = assembly?.GetName().Name ?? "LorriNex";
        await WriteLock.WaitAsync();
        try
        {
            Directory.CreateDirectory(directory);
            await File.AppendAllTextAsync($"{directory}{name}-{DateTime.Now:yyyy-MM-dd}.log",
                $"{DateTime.Now:O} {text}{Environment.NewLine}");
        }
        catch (IOException e)
        {
            // Only IOException is caught and printed to standard error. Any other failure reaches
            // the caller, and the finally block still releases the lock.
            Console.Error.WriteLine(e);
        }
        finally
        {
            WriteLock.Release();
        }
    }
}
