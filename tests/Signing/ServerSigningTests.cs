/*
 * Covers signing that needs the fixture server: PKCS#7 signing with a timestamp from the server's
 * TSA, fetching signature settings into the bulk signer config, and LorriNexFileSigner logging in
 * and reusing saved credentials. The timestamp test borrows CmsSigningTests.MakeSigningCert; the
 * other tests reset the config first and read their results back through ConfigManager.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using LorriNex.Core.Enums;
using LorriNex.Core.Functions;
using LorriNex.Core.Models.Configs;
using LorriNex.Core.Signing;
using LorriNex.Core.Signing.Functions;
using LorriNex.Core.Signing.Signers.Local;
using LorriNex.Core.Signing.Util;
using LorriNex.LocalCertificate.CertStuff;
using Xunit;
using DigestAlgorithm = LorriNex.LocalCertificate.CertStuff.HashAlgorithm;

namespace LorriNex.Tests.Signing;

[Collection("Server")]
public class ServerSigningTests(ServerFixture server)
{
    [Fact]
    public async Task SignFileAddsTheTimestampTokenOfTheServersTsa()
    {
        var dir = Directory.CreateTempSubdirectory("lorrinex-tsa-").FullName;
        var input = Path.Combine(dir, "in.txt");
        await File.WriteAllTextAsync(input, "timestamped content");
        using var plain = CmsSigningTests.MakeSigningCert();
        // A TSA URL in the certificate wins over the one handed in, which here answers nothing.
        using var withTsa = CmsSigningTests.MakeSigningCert(server.TsaUrl);

        // The first signer gets the TSA URL only as an argument; the second has it in the
        // certificate and an argument that goes nowhere, and both must end up with the same kind
        // of timestamp.
        foreach (var signer in new[] { new P7Signer(plain, DigestAlgorithm.SHA256, server.TsaUrl), new P7Signer(withTsa, DigestAlgorithm.SHA256, "http://127.0.0.1:9/") })
        {
            Assert.True(await signer.SignFile(input, input + ".p7s"));
            var cms = new SignedCms();
            cms.Decode(await File.ReadAllBytesAsync(input + ".p7s"));
            cms.CheckSignature(true);
            Assert.Equal("timestamped content"u8.ToArray(), cms.ContentInfo.Content);
            var signerInfo = cms.SignerInfos[0];
            var attribute = Assert.Single(signerInfo.UnsignedAttributes.Cast<CryptographicAttributeObject>());
            Assert.Equal(OidHelper.SmimeTimestampToken, attribute.Oid.Value);
            Assert.True(Rfc3161TimestampToken.TryDecode(attribute.Values[0].RawData, out var token, out _));
            // The timestamp token must cover the SHA-256 hash of the signature value, which ties
            // it to this signer.
            Assert.Equal(SHA256.HashData(signerInfo.GetSignature()), token!.TokenInfo.GetMessageHash().ToArray());
        }
    }

    [Fact]
    public async Task SignatureSettingsAreStoredOnlyWhenTheServerAnswers()
    {
        TestEnvironment.ResetConfig();
        // The account using CertificateManager signing supplies settings to compare against.
        var account = server.State.Accounts.First(a => a.SigningType == SigningType.CertificateManager);
        await server.LogIn(account.Email, account.Password);
        var config = ConfigManager.GetConfigData(new LorriNexConfig());
        var token = config.UserInfo!.Token;

        // With a token the server never issued, GetSignatureSettings answers Unknown and the
        // stored signing type is Other, so the failed call saves nothing.
        config.UserInfo.Token = "not-issued-by-the-server";
        Assert.Equal(SigningType.Unknown, await SigningFunctions.GetSignatureSettings(config, ConfigManager.GetConfigData(new BulkSignerConfig())));
        Assert.Equal(SigningType.Other, ConfigManager.GetConfigData(new BulkSignerConfig()).SigningType);

        config.UserInfo.Token = token;
        // Once the real token is back, the signing type and every key=value setting, in the
        // account's order, are saved.
        Assert.Equal(SigningType.CertificateManager, await SigningFunctions.GetSignatureSettings(config, ConfigManager.GetConfigData(new BulkSignerConfig())));
        var stored = ConfigManager.GetConfigData(new BulkSignerConfig());
        Assert.Equal(SigningType.CertificateManager, stored.SigningType);
        Assert.Equal(account.SigningSettings.Select(s => s.Key + "=" + s.Value), stored.SettingsList!.Select(s => s.Key + "=" + s.Value));
    }

    [Fact]
    public async Task FileSignerLogsInSavesServerAndTokenAndLocalSigningStaysRefused()
    {
        TestEnvironment.ResetConfig();
        var signer = new LorriNexFileSigner();
        Assert.False(signer.LoggedIn);
        await Assert.ThrowsAsync<LorriNexLoginException>(() => signer.SignFile("in.pdf", "out.pdf", SignatureType.P7S));

        // The URL is given without its trailing slash and the email in upper case, yet the saved
        // config equals the fixture's own URL and email.
        Assert.True(await signer.Login(server.Url.TrimEnd('/'), server.Email.ToUpperInvariant(), server.Password));
        Assert.True(signer.LoggedIn);
        var config = ConfigManager.GetConfigData(new LorriNexConfig());
        Assert.Equal(server.Url, config.SettingsInformation!.ServerUrl);
        Assert.Equal(server.Email, config.UserInfo!.Email);
        Assert.Equal(server.Email, server.State.Sessions[config.UserInfo.Token!].Email);
        // The password is stored encrypted, and DecryptSfText recovers it.
        Assert.Equal(server.Password, CryptoUtils.DecryptSfText(config.UserInfo.Password));
        Assert.NotNull(config.UserInfo.FullUserInfo);

        // The stored credentials sign in again; the licence stand-in refuses local signing.
        var again = new LorriNexFileSigner();
        // A new signer is already logged in from the saved config without calling Login.
        Assert.True(again.LoggedIn);
        Assert.False(again.LocalSigningAvailable);
    }
}
