using LorriNex.Core.APIModels;
using LorriNex.Core.Functions;
using LorriNex.Core.Models.Configs;
using LorriNexServer;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace LorriNex.Tests;

[CollectionDefinition("Server")]
public class ServerCollection : ICollectionFixture<ServerFixture>;

/// <summary>
/// Starts the signing server stand-in (stubs/LorriNexServer) once, in this process, on a free
/// port of 127.0.0.1. Tests in the "Server" collection share it and its in-memory state.
/// </summary>
public sealed class ServerFixture : IDisposable
{
    private readonly WebApplication _app = StandInServer.Start("http://127.0.0.1:0");

    /// <summary>Base address with a trailing slash, e.g. http://127.0.0.1:41234/.</summary>
    public string Url => _app.Urls.First() + "/";

    /// <summary>The RFC 3161 timestamp authority of the stand-in.</summary>
    public string TsaUrl => Url + "tsa";

    /// <summary>The test account (the first in accounts.json) and its password.</summary>
    public string Email => State.Accounts[0].Email;
    public string Password => State.Accounts[0].Password;

    /// <summary>What the server holds: accounts, sessions, documents with steps, fields, template, initiated.</summary>
    public ServerState State => StandInServer.State;

    /// <summary>Points the stored config's ServerUrl and AppListUrl at the stand-in.</summary>
    public async Task<LorriNexConfig> UseServer()
    {
        var config = ConfigManager.GetConfigData(new LorriNexConfig());
        config.SettingsInformation!.ServerUrl = Url;
        config.SettingsInformation.AppListUrl = Url;
        await ConfigManager.UpdateConfig(config);
        return config;
    }

    /// <summary>
    /// UseServer, then stores the email and encrypted password (the test account's unless given)
    /// and signs in through LicenseUtils.Login, which stores the token on success.
    /// </summary>
    public async Task<LoginResponse> LogIn(string? email = null, string? password = null)
    {
        var config = await UseServer();
        config.UserInfo!.Email = email ?? Email;
        config.UserInfo.Password = (password ?? Password).EncryptSfText();
        await ConfigManager.UpdateConfig(config);
        return await LicenseUtils.Login();
    }

    public void Dispose()
    {
        _app.StopAsync().GetAwaiter().GetResult();
        _app.DisposeAsync().AsTask().GetAwaiter().GetResult();
    }
}
