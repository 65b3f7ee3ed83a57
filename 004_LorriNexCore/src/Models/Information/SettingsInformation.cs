/*
 * Holds user settings: server and app-list URLs, language, and toggles for staying logged in,
 * update availability, notifications and auto start.
 */
namespace LorriNex.Core.Models.Information;

public class SettingsInformation
{
    public string? ServerUrl { get; set; }
    
    public string? Language { get; set; }
    
    public bool KeepLoggedIn { get; set; }
    
    public bool UpdateAvailable { get; set; }
    
    public bool Notify { get; set; }
    
    public bool AutoStart { get; set; }

    public string? AppListUrl { get; set; }
}
