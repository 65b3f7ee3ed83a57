/*
 * Tests the core library with xUnit facts. ConfigTests covers storing and reading the config, the
 * licence check, registering an install and building the support bundle. UtilityTests covers the
 * small helpers: limited concurrency, retries, local time display, compression, bounded queues,
 * array helpers, certificate details and version ordering. The config tests share one config on
 * disk, so each starts with TestEnvironment.ResetConfig, writes through ConfigManager.UpdateConfig
 * and reads back through GetConfigData. Server addresses point at port 1 on the loopback address,
 * so no outside host is contacted.
 */
using System.IO.Compression;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using LorriNex.Core.APIModels;
using LorriNex.Core.Functions;
using LorriNex.Core.Models;
using LorriNex.Core.Models.Configs;
using LorriNex.Core.Models.Information;
using Xunit;

namespace LorriNex.Tests.Core;

public class ConfigTests
{
    [Fact]
    public async Task UpdatedConfigReadsBackAndMissingFileGivesDefault()
    {
        // Reset first, because the config is shared by all tests and the defaults asserted next
        // hold only when nothing is stored.
        TestEnvironment.ResetConfig();
        // Every read in these tests passes a new LorriNexConfig, so each assertion checks what was
        // loaded, not the instance that was saved.
        var fresh = ConfigManager.GetConfigData(new LorriNexConfig());
        Assert.Equal("en", fresh.SettingsInformation!.Language);
        Assert.Equal("", fresh.UserInfo!.Token);

        fresh.SettingsInformation.ServerUrl = "http://127.0.0.1:1/";
        fresh.UserInfo.Email = "someone@example.com";
        // UpdateConfig is awaited before the file is opened, so the write has finished when the
        // file is read.
        await ConfigManager.UpdateConfig(fresh);

        // The stored file must not contain the email as plain text, yet the read below must return
        // it, so writing changes the stored form and reading reverses it.
        Assert.DoesNotContain("someone@example.com", await File.ReadAllTextAsync(CommonVars.ConfigDir + ".config"));
        var read = ConfigManager.GetConfigData(new LorriNexConfig());
        Assert.Equal("http://127.0.0.1:1/", read.SettingsInformation!.ServerUrl);
        Assert.Equal("someone@example.com", read.UserInfo!.Email);
        // InstallId must come back unchanged, so saving may not generate a new one.
        Assert.Equal(fresh.InstallId, read.InstallId);

        // Text of two-byte characters, its length moved over a whole 16-byte block.
        for (var extra = 0; extra < 16; extra++)
        {
            // The base path is 23 characters, three of them é, which take two bytes each in UTF-8,
            // so it is 26 bytes long. Adding extra from 0 to 15 gives 26 to 41 bytes and tries
            // every remainder modulo 16 once.
            read.DownloadDirectory = "/home/é/Téléchargements" + new string('x', extra);
            await ConfigManager.UpdateConfig(read);
            // Each pass reads back through a new config object, so the value must survive storage
            // at every one of these lengths.
            Assert.Equal(read.DownloadDirectory, ConfigManager.GetConfigData(new LorriNexConfig()).DownloadDirectory);
        }
    }

    [Fact]
    public async Task LicenceWithoutStoredTokenAsksForLoginWithoutNetwork()
    {
        TestEnvironment.ResetConfig();
        var config = ConfigManager.GetConfigData(new LorriNexConfig());
        // With the server on loopback port 1, any request stays on this machine and cannot
        // succeed.
        config.SettingsInformation!.ServerUrl = "http://127.0.0.1:1/";
        config.UserInfo!.Token = "expired";
        // A token that expired a minute ago is treated as no usable stored token.
        config.UserInfo.TokenExpiry = DateTime.Now.AddMinutes(-1);
        await ConfigManager.UpdateConfig(config);

        // The result must be LoginRequired, with Authorized false, without depending on any remote
        // host.
        var result = await LicenseUtils.ValidateApplicationLicense("Workflow;Creator", "1.0.0.0");

        Assert.False(result.Authorized);
        Assert.Equal("LoginRequired", result.Result);
    }

    [Fact]
    public async Task RegisterInstallMarksKnownApplicationInstalled()
    {
        TestEnvironment.ResetConfig();
        var config = ConfigManager.GetConfigData(new LorriNexConfig());
        // The entry starts with a pending update string, a version and an address joined by ';',
        // which registration is expected to clear.
        config.KnownApplications = [new ApplicationInformation { DelimitedName = "Workflow;Creator", Name = ["Workflow", "Creator"], UpdateVersion = "0.0.1;https://x/" }];
        await ConfigManager.UpdateConfig(config);

        // The name passed in matches DelimitedName. The asserts show the entry is then installed
        // and launchable, its UpdateVersion is empty and it records the assembly's simple name.
        await AppListUtils.RegisterInstall(typeof(ConfigTests).Assembly, "Workflow;Creator", true);

        // Assert.Single also checks that registering updated the existing entry rather than adding
        // a second one.
        var app = Assert.Single(ConfigManager.GetConfigData(new LorriNexConfig()).KnownApplications!);
        Assert.True(app.IsInstalled);
        Assert.True(app.CanLaunch);
        Assert.Equal("", app.UpdateVersion);
        Assert.Equal(typeof(ConfigTests).Assembly.GetName().Name, app.AssemblyName);
    }

    [Fact]
    public async Task SupportInfoIsZippedWithLogs()
    {
        // The line is logged against the test assembly with the code TEST0001. The zip filter
        // below expects it in a log named from the assembly, 'LorriNex.Tests-'.
        await Logger.LogMessage("support test line", typeof(ConfigTests).Assembly, "TEST0001");

        // A second run in the same minute replaces the first run's zip.
        await SupportUtils.CollectSupportInfo();
        var container = await SupportUtils.CollectSupportInfo();

        Assert.EndsWith(".zip", container.FileLocation);
        using var zip = ZipFile.OpenRead(container.FileLocation);
        // Exactly one log entry for this assembly must be inside a logs folder in the zip.
        var log = Assert.Single(zip.Entries, entry => entry.FullName.Contains("/logs/LorriNex.Tests-"));
        using var reader = new StreamReader(log.Open());
        Assert.Contains("TEST0001 support test line", reader.ReadToEnd());
    }
}

public class UtilityTests
{
    [Fact]
    public async Task RunLimitedNumberAtATimeNeverExceedsTheLimit()
    {
        var running = 0;
        var highest = 0;
        var done = 0;
        // Twelve items with a limit of 3, each holding its slot for 20 ms, so enough items overlap
        // for the count to reach the limit.
        await TaskUtils.RunLimitedNumberAtATime(3, Enumerable.Range(0, 12), async _ =>
        {
            // Interlocked keeps the counter exact while bodies run at once. The lock covers
            // updating highest, which is a read followed by a write.
            var now = Interlocked.Increment(ref running);
            lock (this) highest = Math.Max(highest, now);
            await Task.Delay(20);
            Interlocked.Decrement(ref running);
            Interlocked.Increment(ref done);
        });

        Assert.Equal(12, done);
        // Checking for exactly 3, not at most 3, also fails if the items ran one at a time.
        Assert.Equal(3, highest);
    }

    [Fact]
    public async Task RetryPolicyMakesTheRequestAgainAfterAFailure()
    {
        var calls = 0;
        // ++calls gives 1 and then 2, both below 3, so the first two calls throw
        // HttpRequestException and the third returns "done". The policy must therefore retry at
        // least twice.
        var result = await ApiHelper.RunWithRetryPolicy(() => ++calls < 3 ? throw new HttpRequestException() : Task.FromResult<string?>("done"));
        // Comparing the pair also shows there was no further call after the success.
        Assert.Equal(("done", 3), (result, calls));
    }

    [Fact]
    public void ActivityShowsTheLocalTimeOfItsOwnMomentAndNoLocationWhenNoneIsGiven()
    {
        // On Unix, .NET takes the local zone from TZ. Keep the old value so it can be put back.
        var zone = Environment.GetEnvironmentVariable("TZ");
        Environment.SetEnvironmentVariable("TZ", "Europe/London");
        // ClearCachedData drops the zone already loaded, so the new TZ takes effect.
        TimeZoneInfo.ClearCachedData();
        try
        {
            // London is on UTC in January and an hour ahead in July.
            Assert.Equal(new DateTime(2024, 1, 15, 12, 0, 0).ToString("dd MMM yyy HH:mm:ss"),
                new ActivityField { EventDateField = "1/15/2024 12:00:00 PM" }.EventDateFieldLocalised);
            // The same 12:00 input in July shows 13:00, so each value is converted with the offset
            // of its own date, not today's.
            Assert.Equal(new DateTime(2024, 7, 15, 13, 0, 0).ToString("dd MMM yyy HH:mm:ss"),
                new ActivityField { EventDateField = "7/15/2024 12:00:00 PM" }.EventDateFieldLocalised);
        }
        finally
        {
            // Restore TZ, even if it was unset, and clear the cache again so later tests see the
            // original zone.
            Environment.SetEnvironmentVariable("TZ", zone);
            TimeZoneInfo.ClearCachedData();
        }

        // A default ActivityField has no location: it is not shown, and the shortened text is
        // empty rather than null.
        Assert.False(new ActivityField().LocationShow);
        Assert.Equal("", new ActivityField().LocationShortened);
    }

    [Fact]
    public void CompressionRoundTrips()
    {
        // 200 repeats make the text long and repetitive enough to shrink. The final é checks that
        // a non-ASCII character survives the round trip.
        var text = string.Concat(Enumerable.Repeat("LorriNex workflow ", 200)) + "é";
        var compressed = CompressionUtils.Compress(text);
        Assert.True(compressed.Length < text.Length);
        Assert.Equal(text, CompressionUtils.Decompress(compressed));
    }

    [Fact]
    public void FixedSizedQueueDropsTheOldest()
    {
        // Capacity 3 and the values 1 to 5: adding 4 drops 1, adding 5 drops 2, which leaves 3, 4,
        // 5, oldest first.
        var queue = new FixedSizedQueue<int>(3);
        foreach (var i in Enumerable.Range(1, 5))
            queue.Enqueue(i);
        Assert.Equal([3, 4, 5], queue.ToArray());
    }

    [Fact]
    public void ArrayExtensionsVisitEveryCellAndChunk()
    {
        var array = new int[2, 3];
        var visited = new List<string>();
        // ForEach passes each cell's index array. Joined as "row,column" and sorted before the
        // comparison, the indexes are checked without relying on visit order.
        array.ForEach((a, position) => visited.Add(string.Join(",", position)));
        Assert.Equal(["0,0", "0,1", "0,2", "1,0", "1,1", "1,2"], visited.Order());

        // ChunkBy(2) over 1 to 5 gives [1,2], [3,4] and a shorter last chunk [5].
        Assert.Equal([[1, 2], [3, 4], [5]], Enumerable.Range(1, 5).ChunkBy(2));
    }

    [Fact]
    public void CertInformationDescribesACertificate()
    {
        using var key = RSA.Create(2048);
        var request = new CertificateRequest("CN=LorriNex Test", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature, true));
        // The certificate is valid from a day ago to a day ahead and is built together with its
        // RSA key, so HasPrivateKey must be true.
        using var certificate = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));

        var info = CertInformation.FromX509Certificate2(certificate);

        Assert.Equal(certificate.SerialNumber, info.SerialNumber);
        Assert.Equal("CN=LorriNex Test", info.Subject);
        Assert.True(info.HasPrivateKey);
        // PublicKeyData is a collection, and at least one entry must report the 2048-bit key size.
        Assert.Contains(info.PublicKeyData!, data => data!.KeySize == 2048);
    }

    [Fact]
    public void VersionsCompareAsNumbers()
    {
        var comparer = new LorriNexVersionComparer();
        // Parts compare as numbers: 10 is greater than 9, so 1.10.0 is newer, whereas a text
        // comparison would put it first.
        Assert.True(comparer.Compare("1.10.0", "1.9.9") > 0);
        Assert.True(comparer.Compare("1.2", "1.2.0.1") < 0);
        Assert.Equal(0, comparer.Compare("2.0", "2.0.0.0"));
    }
}
