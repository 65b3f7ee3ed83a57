/*
 * Builds a support bundle and prepares an email for it. CollectSupportInfo creates a desktop
 * folder named after the current UTC minute. It writes certificate details from
 * GetAllCertInformation into that folder as indented JSON and copies the logs folder from the
 * config directory into it. When compression is on, it zips the folder. The returned
 * SupportInfoContainer records where the result is and whether it counts as complete.
 * CreateSupportEmail is called separately with the attachment path and opens a mailto link through
 * the shell.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Microsoft.AspNetCore.WebUtilities;
using Newtonsoft.Json;
using LorriNex.Core.Enums;
using LorriNex.Core.Models;

// ReSharper disable ExplicitCallerInfoArgument

// ReSharper disable SuggestBaseTypeForParameter

namespace LorriNex.Core.Functions;

public class SupportUtils
{
    /// <summary>
    /// ConsideredComplete starts true and is cleared only when no certificate data was found.
    /// FileLocation ends up as either the folder or the zip path.
    /// </summary>
    public static async Task<SupportInfoContainer> CollectSupportInfo(bool compress = true)
    {
        var container = new SupportInfoContainer
        {
            Compressed = compress,
            ConsideredComplete = true
        };

        //Desktop folder is only a temp folder that follows through to the zip if compression is enabled
        var tempDir =
            $"{Environment.GetFolderPath(Environment.SpecialFolder.Desktop)}/LorriNex Support {DateTime.UtcNow:yyyyMMddHHmm}";
        // The name includes the UTC minute, so runs within the same minute reuse one folder, and
        // CreateDirectory does not fail if the folder already exists.
        Directory.CreateDirectory(tempDir);
        container.FileLocation = tempDir;
        // An empty list comes back on non-Mac platforms and after any exception, so on those paths
        // no CertInfo.json is written and the bundle is not considered complete.
        var certInfo = await GetAllCertInformation();
        if (certInfo.Count > 0)
        {
            await File.WriteAllTextAsync($"{tempDir}/CertInfo.json",
                JsonConvert.SerializeObject(certInfo, Formatting.Indented));
        }
        else
        {
            container.ConsideredComplete = false;
        }

        //Logs
        FileUtils.CopyDirectory($"{CommonVars.ConfigDir}logs", $"{tempDir}/logs");
        // The logs are copied before zipping, so they are included in the archive.
        if (compress)
        {
            var zipFileName = $"{tempDir}.zip";
            // A zip from an earlier run in the same minute is replaced by this one.
            File.Delete(zipFileName);
            // Passing true for includeBaseDirectory puts the timestamped folder itself at the root
            // of the zip, rather than only its contents.
            ZipFile.CreateFromDirectory(tempDir, zipFileName, CompressionLevel.Fastest, true);
            container.FileLocation = zipFileName.NormaliseDirectoryInfo();
        }

        return container;
    }

    /// <summary>
    /// Opens a mail link with a fixed recipient and subject, and passes the given file path as an
    /// attachment parameter.
    /// </summary>
    public static void CreateSupportEmail(string attachmentFile)
    {
        var recipient = "support@esign-helpdesk.example";
        var subject = "LorriNex Support request";


        var parameters = new Dictionary<string, string>
        {
            { "attachment", attachmentFile },
            { "subject", subject }
        };
        // AddQueryString percent-encodes each value and appends them after '?', so spaces in the
        // subject or path do not break the URI.
        ShellHelper.LaunchNoOutput(QueryHelpers.AddQueryString("mailto:" + recipient, parameters));
    }

    /// <summary>
    /// Reads certificates only on Mac, from the current user's personal store opened read-only, and
    /// converts each one through CertInformation.FromX509Certificate2. Exceptions are logged
    /// instead of thrown, and the list is returned either way.
    /// </summary>
    public static async Task<List<CertInformation>> GetAllCertInformation()
    {
        var certs = new List<CertInformation>();
        try
        {
            if (SharedFunctions.GetPlatformType() == CommonEnums.PlatformType.Mac)
            {
                using var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                store.Open(OpenFlags.ReadOnly);
                certs.AddRange(store.Certificates.Select(CertInformation.FromX509Certificate2));
                store.Close();
            }
        }
        catch (Exception e)
        {
            await Logger.LogMessage("Exception in GetAllCertInformation", e, Assembly.GetExecutingAssembly(),
                "SUTL0046");
        }


        return certs;
    }
}

/// <summary>
/// Holds the outcome of CollectSupportInfo. FileLocation points at the zip when Compressed is true
/// and at the folder otherwise.
/// </summary>
public class SupportInfoContainer
{
    public string FileLocation { get; set; }
    public bool Compressed { get; set; }
    public bool ConsideredComplete { get; set; }
}
