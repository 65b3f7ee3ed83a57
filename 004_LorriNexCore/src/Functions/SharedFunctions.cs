/*
 * Maps the running OS to a PlatformType, checking Windows, macOS and browser in that order and
 * treating every other OS as Linux.
 */
using LorriNex.Core.Enums;

namespace LorriNex.Core.Functions;

public static class SharedFunctions
{
    public static CommonEnums.PlatformType GetPlatformType()
    {
        if (OperatingSystem.IsWindows())
            return CommonEnums.PlatformType.Windows;
        if (OperatingSystem.IsMacOS())
            return CommonEnums.PlatformType.Mac;
        if (OperatingSystem.IsBrowser())
            return CommonEnums.PlatformType.Browser;
        return CommonEnums.PlatformType.Linux;
    }
}
