/*
 * Builds two throwaway SoftHSM token stores under one temporary directory for the signing tests,
 * using the softhsm2-util and pkcs11-tool command-line tools. The constructor makes self-signed
 * certificates with fixed key-usage extensions, then selects a store, initializes its token and
 * imports certificates and private keys into it. Use must run before InitToken and Import, because
 * those child processes find the store through SOFTHSM2_CONF. Every tool call goes through Run,
 * which fails loudly on a non-zero exit. Dispose deletes the whole directory, so nothing remains
 * between runs.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Net.Pkcs11Interop.X509Store;

namespace LorriNex.Tests.Signing;

/// <summary>
/// Two SoftHSM token stores made for the tests: "good" holds an RSA and an EC certificate with
/// their keys (PIN 1234); "unusable" holds a certificate without signing usage and one without a
/// key. Use() points SOFTHSM2_CONF (native environment too) at one of them.
/// </summary>
public sealed class SoftHsmFixture : IDisposable
{
    public const string Library = "/usr/lib/softhsm/libsofthsm2.so";
    /// <summary>
    /// A fresh uniquely named directory per fixture, so parallel or repeated runs never share token
    /// files.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("lorrinex-hsm-").FullName;

    public X509Certificate2 RsaCert { get; }
    public X509Certificate2 EcCert { get; }
    public X509Certificate2 NoSigningUsageCert { get; }
    public X509Certificate2 KeylessCert { get; }
    public TestPinProvider Pins { get; } = new();

    /// <summary>
    /// Environment.SetEnvironmentVariable on Unix changes only the managed copy, so libc setenv is
    /// needed for the natively loaded SoftHSM library to see the new value through getenv.
    /// </summary>
    [DllImport("libc.so.6")]
    private static extern int setenv(string name, string value, int overwrite);

    public SoftHsmFixture()
    {
        using var rsa = RSA.Create(2048);
        using var ec = ECDsa.Create(ECCurve.NamedCurves.nistP256);
        using var rsa2 = RSA.Create(2048);
        RsaCert = MakeCert(new CertificateRequest("CN=Token RSA", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1), X509KeyUsageFlags.DigitalSignature);
        EcCert = MakeCert(new CertificateRequest("CN=Token EC", ec, HashAlgorithmName.SHA256), X509KeyUsageFlags.NonRepudiation);
        NoSigningUsageCert = MakeCert(new CertificateRequest("CN=Token KeyEnc", rsa2, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1), X509KeyUsageFlags.KeyEncipherment);
        // Reuses rsa2, but Import gives this certificate no key, so id 02 in the unusable store
        // has a certificate and no private key.
        KeylessCert = MakeCert(new CertificateRequest("CN=Token Keyless", rsa2, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1), X509KeyUsageFlags.DigitalSignature);

        // Each InitToken and Import runs against whichever store Use selected last, so this order
        // puts the RSA and EC pair in good and the other two in unusable.
        Use("good");
        InitToken("test");
        Import("01", RsaCert, rsa);
        Import("02", EcCert, ec);
        Use("unusable");
        InitToken("nocert");
        Import("01", NoSigningUsageCert, rsa2);
        Import("02", KeylessCert, null);
    }

    /// <summary>Makes the named store the one SoftHSM reads when it is next loaded.</summary>
    public void Use(string store)
    {
        var dir = Path.Combine(_root, store);
        var conf = Path.Combine(dir, "softhsm2.conf");
        // The config and tokens directory are written only on the first Use of a store; later
        // calls just switch the variable and keep the existing tokens.
        if (!File.Exists(conf))
        {
            Directory.CreateDirectory(Path.Combine(dir, "tokens"));
            File.WriteAllText(conf, $"directories.tokendir = {dir}/tokens\nobjectstore.backend = file\nlog.level = ERROR\n");
        }
        Environment.SetEnvironmentVariable("SOFTHSM2_CONF", conf);
        setenv("SOFTHSM2_CONF", conf, 1);
    }

    private static X509Certificate2 MakeCert(CertificateRequest request, X509KeyUsageFlags usage)
    {
        request.CertificateExtensions.Add(new X509KeyUsageExtension(usage, true));
        // Validity starts a day back and ends 30 days ahead, so the certificate is valid
        // throughout a test run.
        using var withKey = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(30));
        // Reloading from RawData drops the private key; the key reaches only the token.
        return X509CertificateLoader.LoadCertificate(withKey.RawData);
    }

    private void InitToken(string label) =>
        Run("softhsm2-util", "--init-token", "--free", "--label", label, "--pin", "1234", "--so-pin", "5678");

    private void Import(string id, X509Certificate2 cert, AsymmetricAlgorithm? key)
    {
        // One scratch file is overwritten for every object written, then removed with the
        // directory on Dispose.
        var file = Path.Combine(_root, "object.der");
        if (key != null)
        {
            // The key is written as PKCS#8 DER under the same id as its certificate, which is how
            // key and certificate are paired on the token.
            File.WriteAllBytes(file, key.ExportPkcs8PrivateKey());
            Run("pkcs11-tool", "--module", Library, "--login", "--pin", "1234", "--write-object", file, "--type", "privkey", "--id", id);
        }
        File.WriteAllBytes(file, cert.RawData);
        Run("pkcs11-tool", "--module", Library, "--login", "--pin", "1234", "--write-object", file, "--type", "cert", "--id", id);
    }

    private static void Run(string tool, params string[] args)
    {
        var info = new ProcessStartInfo(tool) { RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (var arg in args)
            info.ArgumentList.Add(arg);
        using var process = Process.Start(info)!;
        // Stdout is drained asynchronously while stderr is read to the end, so neither pipe can
        // fill and block the tool.
        var output = process.StandardOutput.ReadToEndAsync();
        var error = process.StandardError.ReadToEnd();
        process.WaitForExit();
        // A failed tool aborts fixture setup, with both output streams in the message.
        if (process.ExitCode != 0)
            throw new InvalidOperationException($"{tool} failed: {error}{output.Result}");
    }

    public void Dispose() => Directory.Delete(_root, true);
}

public sealed class TestPinProvider : IPinProvider
{
    /// <summary>
    /// Settable so a test can supply a wrong PIN; the constructor of the test class restores 1234.
    /// </summary>
    public string? Pin { get; set; } = "1234";

    /// <summary>
    /// The same PIN is returned for every token, whatever its label or serial.
    /// </summary>
    public string? GetTokenPin(string tokenLabel, string tokenSerialNumber) => Pin;
}
