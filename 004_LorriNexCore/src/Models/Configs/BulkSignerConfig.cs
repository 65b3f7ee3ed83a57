/*
 * Holds the bulk signer's saved settings, meaning named locations, whether documents are
 * certified, the signing type and a list of signing settings. FileName and DefaultData are
 * excluded from JSON.
 */
using LorriNex.Core.Enums;
using LorriNex.Core.Interfaces;
using Newtonsoft.Json;

namespace LorriNex.Core.Models.Configs;

public class BulkSignerConfig : IConfigFile
{
    public Dictionary<string, string>? Locations { get; set; }
    public bool CertifyDocuments { get; set; }
    
    public SigningType SigningType { get; set; }
    public List<APIModels.SigningDictionary>? SettingsList { get; set; }


    [JsonIgnore] public string FileName => ".bulksigner";

    /// <summary>
    /// Each read builds a fresh instance with empty collections, signing type Other and
    /// certification off.
    /// </summary>
    [JsonIgnore]
    public IConfigFile DefaultData =>
        new BulkSignerConfig
        {
            Locations = new Dictionary<string, string>(),
            CertifyDocuments = false,
            SigningType = SigningType.Other,
            SettingsList = new List<APIModels.SigningDictionary>()
        };
}
