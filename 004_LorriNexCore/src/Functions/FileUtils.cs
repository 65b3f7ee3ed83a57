namespace LorriNex.Core.Functions;

public static class FileUtils
{
    /// <summary>
    /// True when another handle keeps the file from being opened exclusively.
    /// </summary>
    public static bool IsLocked(this FileInfo file)
    {
        try
        {
            using var stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
            return false;
        }
        catch (IOException)
        {
            return File.Exists(file.FullName);
        }
    }

    /// <summary>
    /// Runs the action again after an IOException, up to the given number of tries.
    /// </summary>
    public static T WithRetry<T>(Func<T> action, int tries = 5, int delayMilliseconds = 200)
    {
        for (var attempt = 1; ; attempt++)
        {
            try
            {
                return action();
            }
            catch (IOException) when (attempt < tries)
            {
                Thread.Sleep(delayMilliseconds);
            }
        }
    }

    public static void CopyDirectory(string source, string destination)
    {
        if (!Directory.Exists(source))
            return;

        Directory.CreateDirectory(destination);
        foreach (var file in Directory.GetFiles(source))
            File.Copy(file, Path.Combine(destination, Path.GetFileName(file)), true);
        foreach (var directory in Directory.GetDirectories(source))
            CopyDirectory(directory, Path.Combine(destination, Path.GetFileName(directory)));
    }
}
