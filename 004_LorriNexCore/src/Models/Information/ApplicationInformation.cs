/*
 * Describes an installable application: its name parts, version and update version, download
 * location, icons and launch or install flags. It can be built empty or from an update response.
 */
using System.Text;
using LorriNex.Core.APIModels;
using LorriNex.Core.Enums;
using Newtonsoft.Json;

namespace LorriNex.Core.Models.Information;

public class ApplicationInformation
{
    public string? AssemblyName { get; set; }
    public string? Location { get; set; }
    public string? DelimitedName { get; set; }

    public string?[] Name { get; set; }

    /// <summary>
    /// Joins the Name parts with single spaces and trims the ends, e.g. ["Bulk","Signer"] gives
    /// "Bulk Signer". It throws when Name is null.
    /// </summary>
    [JsonIgnore]
    public string? FullName
    {
        get
        {
            StringBuilder newName = new();
            foreach (var n in Name)
            {
                newName.Append(n + " ");
            }

            return newName.ToString().Trim();
        }
    }

    public string? Version { get; set; }
    public string? UpdateVersion { get; set; }

    public bool CanLaunch { get; set; }
    public bool IsInstalled { get; set; }

    public string? IconLocation { get; set; }
    public string? IconLocationDisabled { get; set; }


    public ApplicationInformation()
    {

    }
    
    /// <summary>
    /// Splits AppName on ';' into the name parts, e.g. "Cert;Manager" gives ["Cert","Manager"]. The
    /// download URL is sfUrl + "CDN/" + UpdateUrl, so sfUrl needs a trailing slash. A null AppName
    /// throws.
    /// </summary>
    public ApplicationInformation(UpdateResponse response, string? iconLocation, string? iconLocationDisabled, string? sfUrl)
    {
        Version = response.Version;
        CanLaunch = false;
        IsInstalled = false;
        DelimitedName = response.AppName;
        Name = DelimitedName.Split(';');
        Location = sfUrl + "CDN/" + response.UpdateUrl;
        IconLocation = iconLocation;
        IconLocationDisabled = iconLocationDisabled;
    }
}
