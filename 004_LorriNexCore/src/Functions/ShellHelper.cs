using System.Diagnostics;

namespace LorriNex.Core.Functions;

public static class ShellHelper
{
    /// <summary>
    /// Runs the command in bash and returns what it printed.
    /// </summary>
    public static string Bash(string command)
    {
        var startInfo = new ProcessStartInfo("/bin/bash")
        {
            RedirectStandardOutput = true,
            UseShellExecute = false,
            CreateNoWindow = true
        };
        startInfo.ArgumentList.Add("-c");
        startInfo.ArgumentList.Add(command);
        using var process = Process.Start(startInfo)!;
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
    }

    /// <summary>
    /// Hands a file, address or mailto link to the desktop's default handler.
    /// </summary>
    public static void LaunchNoOutput(string target)
    {
        try
        {
            Process.Start(new ProcessStartInfo(target) { UseShellExecute = true })?.Dispose();
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(e);
        }
    }
}
