/*
 * Holds the configuration that stores the PKCS#11 library path, saved under the file name
 * ".certman".
 */
using LorriNex.Core.Enums;
using LorriNex.Core.Interfaces;
using Newtonsoft.Json;

namespace LorriNex.Core.Models.Configs;

public class CertManagerConfig : IConfigFile
{
    public string? Pkcs11LibraryLocation { get; set; }
    
    [JsonIgnore] public string FileName => ".certman";

    /// <summary>
    /// The default path is an empty string rather than null.
    /// </summary>
    [JsonIgnore]
    public IConfigFile DefaultData =>
        new CertManagerConfig
        {
            Pkcs11LibraryLocation = ""
        };
}
