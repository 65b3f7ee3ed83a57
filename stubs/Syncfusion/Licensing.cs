// Small stand-in for the Syncfusion licensing library (Syncfusion.Licensing), written for the
// LorriNex project. There is no Syncfusion licence here: a key is kept but never taken as valid.
namespace Syncfusion.Licensing;

public static class SyncfusionLicenseProvider
{
    /// <summary>The last key given to <see cref="RegisterLicense"/>; it is not checked.</summary>
    internal static string? RegisteredKey { get; private set; }

    /// <summary>No key is valid for this stand-in.</summary>
    internal static bool IsLicensed => false;

    public static void RegisterLicense(string licenseKey) => RegisteredKey = licenseKey;
}
