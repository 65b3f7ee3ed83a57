/*
 * Keeps the known-application list in LorriNexConfig in step with what is installed and what the
 * app-list CDN offers, and records local installs. GetApps first asks the server for the current
 * version, then pulls the CDN manifest for this platform. It caches each entry's icons on disk,
 * merges the entries into KnownApplications and saves the config through ConfigManager.
 * RegisterInstall marks one listed application as installed from its assembly. GetAllInstalledApps
 * reads the IsInstalled flag on Windows and Mac and the shell's command list elsewhere.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using DynamicData;
using LorriNex.Core.APIModels;
using LorriNex.Core.Enums;
using LorriNex.Core.Models;
using LorriNex.Core.Models.Configs;
using LorriNex.Core.Models.Information;

namespace LorriNex.Core.Functions;

public static class AppListUtils
{
    public static List<ApplicationInformation> GetAllInstalledApps()
    {
        // Debian and any platform not listed take the Linux path.
        return SharedFunctions.GetPlatformType() switch
        {
            CommonEnums.PlatformType.Windows => GetInstalledAppsStandard(),
            CommonEnums.PlatformType.Mac => GetInstalledAppsStandard(),
            CommonEnums.PlatformType.Debian => GetInstalledAppsLinux(),
            _ => GetInstalledAppsLinux()
        };
    }

    private static List<ApplicationInformation> GetInstalledAppsStandard()
    {
        try
        {
            var config = Bootstrapper.Resolve<LorriNexConfig>();
            // A missing list, or any failure while resolving the config, yields an empty list
            // rather than an exception.
            return config.KnownApplications?.FindAll(information => information.IsInstalled) ?? [];
        }
        catch (Exception e)
        {
            return [];
        }
    }

    private static List<ApplicationInformation> GetInstalledAppsLinux()
    {
        // Lists every command the shell knows that matches the grep pattern, one per line. This
        // runs outside the try, so a shell failure reaches the caller.
        var commands = ShellHelper.Bash("compgen -c | grep SF").Split("\n");
        try
        {
            var applications = Bootstrapper.Resolve<LorriNexConfig>().KnownApplications ?? [];
            // Keeps each command equal to a known AssemblyName and maps it to the first matching
            // entry. The result follows the shell's order, and a command listed twice yields its
            // entry twice.
            return commands.Where(command => applications.Any(information => information.AssemblyName == command))
                .Select(command => applications.Find(information => information.AssemblyName == command))
                .ToList();
        }
        catch (Exception e)
        {
            return [];
        }
    }

    public static async Task<List<ApplicationInformation>> GetApps()
    {
        var config = Bootstrapper.Resolve<LorriNexConfig>();
        // Stays empty if the version lookup below fails for any reason, and the empty string is
        // then what the CDN request receives.
        var currentVersionString = "";
        try
        {
            var versionResponse = await ApiHelper.GetLorriNexApi().GetVersion(
                new GetVersionRequest { TokenField = config.UserInfo.TokenField },
                Assembly.GetEntryAssembly()?.GetName().Name ?? "",
                Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "", config.InstallId);
            currentVersionString = versionResponse.VersionNumberField;
        }
        catch
        {
            // ignored
        }

        // Falls back to a fixed asset URL when the settings or AppListUrl are missing.
        var cdnApi = ApiHelper.GetCdnApi(config.SettingsInformation?.AppListUrl ?? "https://assets.example");

        try
        {
            config.KnownApplications ??= [];
            // Only manifest entries for the current platform are merged.
            var updateManifest = (await cdnApi.RequestAllApps(currentVersionString))
                .Where(response => response.PlatformType == SharedFunctions.GetPlatformType()).ToList();
            // For each manifest entry, drops the first known entry with the same DelimitedName
            // that is not installed. Those entries are rebuilt fresh from the manifest below,
            // while installed entries survive and only get their update info refreshed.
            config.KnownApplications.Remove(updateManifest.Where(update =>
                    config.KnownApplications.Any(information =>
                        information.DelimitedName == update.AppName && !information.IsInstalled))
                .Select(update => config.KnownApplications.Find(information =>
                    information.DelimitedName == update.AppName && !information.IsInstalled)).ToList());

            var configAppsToAdd = new List<ApplicationInformation>();
            var configAppsToRemove = new List<ApplicationInformation>();
            foreach (var update in updateManifest)
            {
                // Both icons are rewritten on every refresh under DataDir/imagecache/ in a folder
                // named after the app with illegal characters replaced by '-'. Invalid base64
                // throws here, which skips the rest of the merge and the save through the outer
                // catch.
                var directory = CommonVars.DataDir + "imagecache/" + update.AppName.ReplaceIllegalChars("-") + "/";
                Directory.CreateDirectory(directory);
                var iconLocation = directory + "icon.png";
                var iconDisabledLocation = directory + "iconDisabled.png";
                await SaveImage(iconLocation, update.IconB64);
                await SaveImage(iconDisabledLocation, update.IconDisabledB64);
                if (config.KnownApplications.Any(information => information.DelimitedName == update.AppName))
                {
                    var existingApplicationInformation =
                        config.KnownApplications.Find(information => information.DelimitedName == update.AppName);

                    if (existingApplicationInformation != null)
                    {
                        // The installed entry is swapped for a copy only after the loop, so the
                        // lookups in later iterations still see the original entries.
                        var copiedInformation = existingApplicationInformation.Copy();
                        configAppsToRemove.Add(existingApplicationInformation);
                        if (copiedInformation != null)
                        {
                            // Holds the offered version and its download path joined by ';', e.g.
                            // "2.1.0;<base>/CDN/app.zip" for Version 2.1.0 and UpdateUrl app.zip;
                            // RegisterInstall later splits on the same ';'.
                            copiedInformation.UpdateVersion =
                                $"{update.Version};https://updates.example/CDN/{update.UpdateUrl}";
                            configAppsToAdd.Add(copiedInformation);
                        }
                    }
                }
                else
                {
                    var newApp = new ApplicationInformation(update, iconLocation, iconDisabledLocation,
                        "https://updates.example/");

                    newApp.UpdateVersion ??= "";
                    // The entry with this DelimitedName is always marked installed as soon as it
                    // first appears.
                    if (newApp.DelimitedName == "LorriNex;Home")
                    {
                        newApp.IsInstalled = true;
                    }

                    configAppsToAdd.Add(newApp);
                }
            }

            config.KnownApplications.Remove(configAppsToRemove);
            config.KnownApplications.Add(configAppsToAdd);
            // Not-installed entries sort before installed ones, and each group is ordered by
            // FullName ordinally; uninstalled B and A with installed C end up as A, B, C.
            config.KnownApplications.Sort((information, applicationInformation) =>
            {
                if (information.IsInstalled && !applicationInformation.IsInstalled)
                {
                    return 1;
                }

                if (applicationInformation.IsInstalled && !information.IsInstalled)
                {
                    return -1;
                }

                return string.CompareOrdinal(information.FullName, applicationInformation.FullName);
            });
            // The save only happens if every step above succeeded. Any exception is swallowed and
            // the in-memory list is returned as it stands.
            await ConfigManager.UpdateConfig(config);
        }
        catch (Exception _)
        {
        }

        return config.KnownApplications ?? [];
    }

    /// <summary>
    /// The input must be valid base64 or Convert throws FormatException; an existing file is
    /// overwritten.
    /// </summary>
    private static async Task SaveImage(string filename, string imageB64)
    {
        var imageBytes = Convert.FromBase64String(imageB64);
        await File.WriteAllBytesAsync(filename, imageBytes);
    }

    public static async Task RegisterInstall(Assembly assembly, string delimitedName, bool canLaunch)
    {
        if (assembly == null)
        {
            return;
        }

        var version = assembly.GetName().Version?.ToString();
        var config = Bootstrapper.Resolve<LorriNexConfig>();
        var versionComparer = new LorriNexVersionComparer();
        config.KnownApplications ??= [];
        // Does nothing when no known entry has this DelimitedName, so an application must already
        // be listed, e.g. by GetApps, before it can be registered.
        if (config.KnownApplications.Any(information => information.DelimitedName == delimitedName))
        {
            var applicationInformations = config.KnownApplications.Where(information =>
                information.DelimitedName == delimitedName).ToList();
            // Every entry with this name is removed, but only the first is updated and added back.
            // Duplicates therefore collapse into one entry, which moves to the end of the list.
            var editFirst = false;
            foreach (var applicationInformation in applicationInformations)
            {
                config.KnownApplications.Remove(applicationInformation);
                if (editFirst)
                {
                    continue;
                }

                // Keeps the stored version when the assembly reports none.
                applicationInformation.Version = version ?? applicationInformation.Version;
                applicationInformation.UpdateVersion ??= "";
                // A "version;url" value is cleared once the installed version is equal to or newer
                // than the offered one under LorriNexVersionComparer. For example, offered 1.2.0
                // against installed 1.2.0 compares as 0 and clears it; a value without ';' is left
                // as is.
                if (applicationInformation.UpdateVersion.Split(";").Length > 1)
                {
                    var splitString = applicationInformation.UpdateVersion.Split(";");
                    if (versionComparer.Compare(splitString[0], applicationInformation.Version) <=
                        0)
                    {
                        applicationInformation.UpdateVersion = "";
                    }
                }

                applicationInformation.IsInstalled = true;
                applicationInformation.CanLaunch = canLaunch;
                applicationInformation.Location = assembly.Location;
                applicationInformation.AssemblyName = assembly.GetName().Name ?? "";
                config.KnownApplications.Add(applicationInformation);
                editFirst = true;
            }

            await ConfigManager.UpdateConfig(config);
        }
    }
}
