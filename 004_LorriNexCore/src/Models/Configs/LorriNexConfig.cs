/*
 * Holds the main application configuration: settings, user login data, known applications, install
 * and download directories and an install id.
 */
using System.Reflection;
using LorriNex.Core.Enums;
using LorriNex.Core.Interfaces;
using Newtonsoft.Json;
using LorriNex.Core.Models;
using LorriNex.Core.Models.Information;

namespace LorriNex.Core.Models.Configs;

public class LorriNexConfig : IConfigFile
{
    public SettingsInformation? SettingsInformation { get; set; }
    public UserInfo? UserInfo { get; set; }
    public List<ApplicationInformation>? KnownApplications { get; set; }
    public string? InstallDirectory { get; set; }
    public string? DownloadDirectory { get; set; }
    public Guid InstallId { get; set; }

    [JsonIgnore] public string FileName => ".config";
    
    /// <summary>
    /// This getter has side effects on every read. It generates a new InstallId and creates the
    /// "LorriNex Downloads" folder under Documents, also creating Documents if it is missing. It
    /// also sets TokenExpiry to the current time, so the default token counts as expired from the
    /// start. InstallDirectory is null when there is no entry assembly.
    /// </summary>
    [JsonIgnore] 
    public IConfigFile DefaultData => new LorriNexConfig
    {
        SettingsInformation = new SettingsInformation
        {
            AutoStart = false,
            KeepLoggedIn = false,
            Language = "en",
            Notify = true,
            ServerUrl = "",
            UpdateAvailable = false
            
        },
        
        InstallId = Guid.NewGuid(),
        
        UserInfo = new UserInfo
        {
            Email = "",
            Password = "",
            Token = "",
            TokenExpiry = DateTime.Now,
            KeepLoggedIn = false
        },
        
        DownloadDirectory = Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.Create), "LorriNex Downloads")).FullName,
        InstallDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly()?.Location),
        KnownApplications = new List<ApplicationInformation>()

    };
    
    
    
}
