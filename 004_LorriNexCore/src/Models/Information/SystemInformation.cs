/*
 * Captures the platform type, the OS description string and the OS version number once, at
 * construction.
 */
using System.Runtime.InteropServices;
using LorriNex.Core.Enums;
using LorriNex.Core.Functions;

namespace LorriNex.Core.Models.Information;

public class SystemInformation
{
    public CommonEnums.PlatformType SystemPlatform { get; } = SharedFunctions.GetPlatformType();
    /// <summary>
    /// OsBuildVersion holds the descriptive OS text, while OsBuildDescription below holds the
    /// numeric version.
    /// </summary>
    public string? OsBuildVersion { get; } = RuntimeInformation.OSDescription;
    public string OsBuildDescription { get; } = Environment.OSVersion.Version.ToString();
}
