using System.Globalization;
using System.Reflection;
using System.Resources;

[assembly: NeutralResourcesLanguage("en")]

namespace LorriNex.Translations;

/// <summary>
/// Looks texts up in the Strings resource for the current UI culture.
/// </summary>
public static class LanguageUtils
{
    private static readonly ResourceManager Strings =
        new("LorriNex.Translations.Resources.Strings", typeof(LanguageUtils).Assembly);

    /// <summary>
    /// The resource's text for the key, else the fallback, else the key itself.
    /// </summary>
    public static string Translated(string key, string? fallback = null)
    {
        return Strings.GetString(key, CultureInfo.CurrentUICulture) ?? fallback ?? key;
    }

    /// <summary>
    /// English, the neutral resource, and each culture whose satellite resource ships beside it.
    /// </summary>
    public static List<CultureInfo> GetSupportedToolsetLanguages()
    {
        var languages = new List<CultureInfo> { CultureInfo.GetCultureInfo("en") };
        var baseDirectory = Path.GetDirectoryName(typeof(LanguageUtils).Assembly.Location) ?? AppContext.BaseDirectory;
        foreach (var directory in Directory.GetDirectories(baseDirectory))
        {
            if (!File.Exists(Path.Combine(directory, "LorriNex.Translations.resources.dll")))
                continue;
            try
            {
                languages.Add(CultureInfo.GetCultureInfo(Path.GetFileName(directory)));
            }
            catch (CultureNotFoundException)
            {
                // not a culture folder
            }
        }

        return languages;
    }
}
