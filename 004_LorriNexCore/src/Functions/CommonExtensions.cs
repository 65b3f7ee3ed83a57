/*
 * String, path, stream and object helpers, all written as extension methods. The phone check runs
 * on the sanitized number, so spaces, brackets and dashes never cause a rejection on their own.
 */
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace LorriNex.Core.Functions;

public static class CommonExtensions
{
    public static bool IsNullOrEmpty(this string? value) => string.IsNullOrEmpty(value);

    public static bool IsNullOrWhiteSpace(this string? value) => string.IsNullOrWhiteSpace(value);

    public static bool IsEmail(this string? value) =>
        value != null && Regex.IsMatch(value, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");

    /// <summary>
    /// Example: "+1 (555) 123-4567" sanitizes to "+15551234567", which is eleven digits after a
    /// plus, so it passes. A value with fewer than seven digits fails.
    /// </summary>
    public static bool IsPhoneNumber(this string? value) =>
        value != null && Regex.IsMatch(value.SanitizePhoneNumber(), @"^\+?\d{7,15}$");

    /// <summary>
    /// Each character listed in chars is removed wherever it appears in the value, and the order of
    /// chars makes no difference.
    /// </summary>
    public static string StripSpecificChars(this string value, string chars) =>
        string.Concat(value.Where(c => !chars.Contains(c)));

    /// <summary>
    /// Keeps the digits and a leading plus sign.
    /// </summary>
    public static string SanitizePhoneNumber(this string value)
    {
        var trimmed = value.Trim();
        return (trimmed.StartsWith('+') ? "+" : "") + string.Concat(trimmed.Where(char.IsDigit));
    }

    public static string SanitizeEmail(this string value) => value.Trim().ToLowerInvariant();

    /// <summary>
    /// The replacement may be several characters long, so the result can be longer than the input.
    /// </summary>
    public static string ReplaceIllegalChars(this string value, string replacement) =>
        string.Concat(value.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? replacement : c.ToString()));

    /// <summary>
    /// The path itself when free, else the first "name (n).ext" beside it that is.
    /// </summary>
    public static string GetAvailableFileName(this string path)
    {
        var directory = Path.GetDirectoryName(path) ?? "";
        var name = Path.GetFileNameWithoutExtension(path);
        var extension = Path.GetExtension(path);
        var candidate = path;
        // The loop tests for directories as well as files. With "report.pdf" taken, it tries
        // "report (1).pdf" next, then "report (2).pdf", and skips a folder of the same name.
        for (var i = 1; File.Exists(candidate) || Directory.Exists(candidate); i++)
            candidate = Path.Combine(directory, $"{name} ({i}){extension}");
        return candidate;
    }

    public static string NormaliseDirectoryInfo(this string path) => new FileInfo(path).FullName;

    /// <summary>
    /// Copies from the stream's current position to its end. The caller still owns the source
    /// stream and must dispose of it.
    /// </summary>
    public static byte[] ReadAsBytes(this Stream stream)
    {
        using var memory = new MemoryStream();
        stream.CopyTo(memory);
        return memory.ToArray();
    }

    /// <summary>
    /// A deep copy made through JSON.
    /// </summary>
    public static T? Copy<T>(this T source) =>
        JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));

    /// <summary>
    /// Keeps the first item for each key, in order.
    /// </summary>
    public static IEnumerable<T> DistinctByFunc<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector) =>
        source.DistinctBy(keySelector);
}
