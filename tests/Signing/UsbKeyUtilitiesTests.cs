/*
 * Tests certificate listing, chain lookup and signing in UsbKeyUtilities against the SoftHSM
 * fixture, plus the Windows-style signer on an in-memory key. xUnit shares one fixture across the
 * class but runs the constructor before each test, so every test starts on the good store with PIN
 * 1234 and the real library path. The config and PIN provider are handed to
 * Bootstrapper.RegisterConstant, and the error test changes that same config instance in place.
 * Errors are checked as strings: an entry whose SerialNumber holds the message, a returned
 * message, or a one-element chain.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using LorriNex.Core.Functions;
using LorriNex.Core.Models.Configs;
using LorriNex.LocalCertificate.CertStuff;
using Net.Pkcs11Interop.X509Store;
using Xunit;

namespace LorriNex.Tests.Signing;

public class UsbKeyUtilitiesTests : IClassFixture<SoftHsmFixture>
{
    private readonly SoftHsmFixture _hsm;
    private readonly CertManagerConfig _certConfig = new() { Pkcs11LibraryLocation = SoftHsmFixture.Library };

    public UsbKeyUtilitiesTests(SoftHsmFixture hsm)
    {
        _hsm = hsm;
        _hsm.Pins.Pin = "1234";
        _hsm.Use("good");
        Bootstrapper.RegisterConstant(_certConfig);
        Bootstrapper.RegisterConstant<IPinProvider>(_hsm.Pins);
    }

    [Fact]
    public void TokenCertificatesAreListedChainedAndSignWithTheirKeys()
    {
        var messages = new List<string>();
        var certs = UsbKeyUtilities.ListCerts(messages.Add);

        Assert.Empty(messages);
        // Both sides are sorted, so the listing order is not part of the check.
        Assert.Equal(new[] { _hsm.EcCert.SerialNumber, _hsm.RsaCert.SerialNumber }.Order(), certs.Select(c => c.SerialNumber).Order());
        var rsaEntry = certs.Single(c => c.SerialNumber == _hsm.RsaCert.SerialNumber);
        Assert.Equal("CN=Token RSA", rsaEntry.CertName);
        Assert.Equal(Convert.ToBase64String(_hsm.RsaCert.RawData), rsaEntry.DataB64);

        // A self-signed certificate builds no trusted chain, so the leaf alone comes back.
        Assert.Equal(new[] { Convert.ToBase64String(_hsm.RsaCert.RawData) }, UsbKeyUtilities.GetChain(_hsm.RsaCert.SerialNumber));

        // Without the flag, SignData treats its input as a ready SHA-256 digest, checked with
        // VerifyHash; with true, it signs raw data, checked with VerifyData, which hashes first.
        var challenge = "login challenge"u8.ToArray();
        var digest = SHA256.HashData("document"u8);
        var rsa = _hsm.RsaCert.GetRSAPublicKey()!;
        Assert.True(rsa.VerifyHash(digest, Convert.FromBase64String(UsbKeyUtilities.SignData(_hsm.RsaCert.SerialNumber, digest)), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
        Assert.True(rsa.VerifyData(challenge, Convert.FromBase64String(UsbKeyUtilities.SignData(_hsm.RsaCert.SerialNumber, challenge, true)), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
        var ec = _hsm.EcCert.GetECDsaPublicKey()!;
        // ECDsa.VerifyHash expects the IEEE P1363 r-and-s layout by default, so the token
        // signature must come back in that form.
        Assert.True(ec.VerifyHash(digest, Convert.FromBase64String(UsbKeyUtilities.SignData(_hsm.EcCert.SerialNumber, digest))));
        Assert.True(ec.VerifyData(challenge, Convert.FromBase64String(UsbKeyUtilities.SignData(_hsm.EcCert.SerialNumber, challenge, true)), HashAlgorithmName.SHA256));
    }

    [Fact]
    public void WindowsSignerSignsADigestAsAHashAndAChallengeAsData()
    {
        using var key = RSA.Create(2048);
        using var cert = new CertificateRequest("CN=Store RSA", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
            .CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
        var signer = new LocalCertificate.CertStuff.X509Certificate2Signers.WindowsX509Certificate2Signature(cert);

        var digest = SHA256.HashData("document"u8);
        Assert.True(key.VerifyHash(digest, signer.SignHash(digest), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
        Assert.True(key.VerifyData("login challenge"u8.ToArray(), signer.SignData("login challenge"u8.ToArray()), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
    }

    [Fact]
    public void MissingLibraryUnusableCertificatesAndWrongPinGiveErrorEntries()
    {
        var messages = new List<string>();

        // An empty path makes both listing and signing return the same library error.
        _certConfig.Pkcs11LibraryLocation = "";
        Assert.Equal("ERROR: No PKCS#11 Library", Assert.Single(UsbKeyUtilities.ListCerts(messages.Add)).SerialNumber);
        Assert.Equal("ERROR: No PKCS#11 Library", UsbKeyUtilities.SignData(_hsm.RsaCert.SerialNumber, new byte[32]));
        _certConfig.Pkcs11LibraryLocation = SoftHsmFixture.Library;

        _hsm.Use("unusable");
        // The unusable store has only the key-encipherment certificate and the keyless one, and
        // listing yields just an error entry.
        Assert.Equal("ERROR: No Certificates Available", Assert.Single(UsbKeyUtilities.ListCerts(messages.Add)).SerialNumber);
        Assert.Equal("ERROR: Certificate has expired", UsbKeyUtilities.SignData(_hsm.KeylessCert.SerialNumber, new byte[32]));
        // RsaCert exists only in the good store.
        Assert.Equal("ERROR: Certificate not found", UsbKeyUtilities.SignData(_hsm.RsaCert.SerialNumber, new byte[32]));
        Assert.Empty(UsbKeyUtilities.GetChain(_hsm.RsaCert.SerialNumber));
        // No callback messages so far; only the login failure below reports through the callback.
        Assert.Empty(messages);

        _hsm.Use("good");
        // A wrong PIN for the good store, whose token was initialized with 1234.
        _hsm.Pins.Pin = "0000";
        Assert.Equal("ERROR: Token Login Failed", Assert.Single(UsbKeyUtilities.ListCerts(messages.Add)).SerialNumber);
        // The callback gets the message key, while the entry carries the display text.
        Assert.Equal(new[] { "Msg_TokenLoginFailed" }, messages);
        Assert.Equal(new[] { "ERROR: Token Login Failed" }, UsbKeyUtilities.GetChain(_hsm.RsaCert.SerialNumber));
    }
}
