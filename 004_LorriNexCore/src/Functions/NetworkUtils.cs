using LorriNex.Core.Models.Configs;

namespace LorriNex.Core.Functions;

public static class NetworkUtils
{
    public static bool IsValidUri(this string? uri)
    {
        return Uri.TryCreate(uri, UriKind.Absolute, out var result) &&
               (result.Scheme == Uri.UriSchemeHttp || result.Scheme == Uri.UriSchemeHttps);
    }

    /// <summary>
    /// Sends one HTTP request; any answer from the address counts, whatever its status.
    /// </summary>
    public static bool PingAddress(this string? address)
    {
        if (!address.IsValidUri())
            return false;

        try
        {
            using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
            using var response = Task.Run(() => client.GetAsync(address)).GetAwaiter().GetResult();
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Probes the configured server, the one address the program needs to reach.
    /// </summary>
    public static bool CheckForInternetConnection()
    {
        return Bootstrapper.Resolve<LorriNexConfig>()?.SettingsInformation?.ServerUrl.PingAddress() ?? false;
    }

    public static void OpenUri(string uri)
    {
        ShellHelper.LaunchNoOutput(uri);
    }
}
