/*
 * Exercises the client's calls to the fixture server: logging in, licence checks and fetching the
 * application list. Each test resets the stored config first so a token from an earlier test does
 * not carry over, and checks results in the returned objects, in the config saved through
 * ConfigManager and in the server's State.
 */
using LorriNex.Core.APIModels;
using LorriNex.Core.Functions;
using LorriNex.Core.Models.Configs;
using Xunit;

namespace LorriNex.Tests.Server;

[Collection("Server")]
public class ServerTests(ServerFixture server)
{
    [Fact]
    public async Task LoginStoresTheTokenOnlyForTheRightPassword()
    {
        TestEnvironment.ResetConfig();
        // A wrong password leaves the stored token empty.
        var wrong = await server.LogIn(password: "not-the-password");
        Assert.NotEqual("success", wrong.ResultField.ToLowerInvariant());
        Assert.Equal("", ConfigManager.GetConfigData(new LorriNexConfig()).UserInfo!.Token);

        // The email is sent in upper case yet the session is kept under the fixture's email, so
        // the match ignores case.
        var good = await server.LogIn(server.Email.ToUpperInvariant());
        Assert.Equal("Success", good.ResultField);
        var stored = ConfigManager.GetConfigData(new LorriNexConfig()).UserInfo!;
        Assert.Equal(good.TokenField.TokenField, stored.Token);
        Assert.True(stored.TokenExpiry > DateTime.Now.AddHours(1));
        Assert.Equal(server.Email, server.State.Sessions[stored.Token!].Email);
    }

    [Fact]
    public async Task LicenceChecksRefuseWithAndWithoutLogin()
    {
        TestEnvironment.ResetConfig();
        var config = await server.UseServer();
        // A token the server never issued, even with a future expiry, makes the licence check
        // answer LoginRequired.
        config.UserInfo!.Token = "not-issued-by-the-server";
        config.UserInfo.TokenExpiry = DateTime.Now.AddHours(1);
        await ConfigManager.UpdateConfig(config);
        var unknown = await LicenseUtils.ValidateApplicationLicense("Workflow;Creator", "5.4.0.0");
        Assert.False(unknown.Authorized);
        Assert.Equal("LoginRequired", unknown.Result);

        // After a real login the check gets past login, but the licence is still refused as
        // Invalid.
        await server.LogIn();
        var refused = await LicenseUtils.ValidateApplicationLicense("Workflow;Creator", "5.4.0.0");
        Assert.False(refused.Authorized);
        Assert.NotEqual("LoginRequired", refused.Result);
        Assert.Equal(ApplicationLicenseType.Invalid, refused.ApplicationLicenseType);
        Assert.Equal("DenyUsage", await LicenseUtils.ValidateLorrinexLicense(["2", "3", "4"]));
    }

    [Fact]
    public async Task GetAppsStoresThisPlatformsApplicationsAndIcons()
    {
        TestEnvironment.ResetConfig();
        await server.LogIn();

        var apps = await AppListUtils.GetApps();

        // Only apps for the running platform come back, matched by DelimitedName.
        var served = server.State.Apps.Where(a => a.PlatformType == SharedFunctions.GetPlatformType()).Select(a => a.AppName);
        Assert.Equal(served.Order(), apps.Select(a => a.DelimitedName).Order());
        Assert.Equal(apps.Count, ConfigManager.GetConfigData(new LorriNexConfig()).KnownApplications!.Count);
        Assert.True(apps.Single(a => a.DelimitedName == "LorriNex;Home").IsInstalled);
        // The first four bytes of the PNG signature; both the enabled and the disabled icon of
        // each app must start with them.
        byte[] png = [0x89, (byte)'P', (byte)'N', (byte)'G'];
        foreach (var app in apps)
        {
            Assert.Equal(png, File.ReadAllBytes(app.IconLocation!)[..4]);
            Assert.Equal(png, File.ReadAllBytes(app.IconLocationDisabled!)[..4]);
        }

        // Installed applications come last, each group in name order.
        await AppListUtils.RegisterInstall(typeof(ServerTests).Assembly, "Workflow;Creator", true);
        await AppListUtils.RegisterInstall(typeof(ServerTests).Assembly, "Bulk;Signer", true);
        apps = await AppListUtils.GetApps();
        // OrderBy on IsInstalled puts false before true, so installed apps come last, and FullName
        // orders each group by ordinal comparison.
        Assert.Equal(apps.OrderBy(a => a.IsInstalled).ThenBy(a => a.FullName, StringComparer.Ordinal), apps);
    }
}
