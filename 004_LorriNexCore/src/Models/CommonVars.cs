/*
 * Holds constants shared across the application, plus configuration and data directory paths that
 * are built from the user profile folder.
 */
using LorriNex.Core.Models.Configs;

namespace LorriNex.Core.Models;

public static class CommonVars
{
    public const string SYNCFUSION_LICENSE_KEY =
        "SYNCFUSION_LICENSE_KEY_PLACEHOLDER";

    public const string SENTRY_INGEST = "https://SENTRY_PUBLIC_KEY@sentry.example/0";

    /// <summary>
    /// Recomputed on every access. DataDir nests under it as ConfigDir + "data/".
    /// </summary>
    public static string ConfigDir => Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "/.SFConfig/";
    public static string DataDir => ConfigDir + "data/";

    public static string BETA_TAG =>
        "BETA";

    public static string TESTING_TAG => "";
}
