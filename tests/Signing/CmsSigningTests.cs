/*
 * Tests local CMS signing. MakeSigningCert builds a short-lived self-signed certificate,
 * optionally with a TSA extension, and is also used by the server signing tests. The tests check
 * that GetTsaUrl reads that URL back, and that P7Signer writes a PKCS#7 file which verifies,
 * embeds the signed content and names the chosen digest.
 */
using System.Formats.Asn1;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using LorriNex.Core.Signing.Signers.Local;
using LorriNex.LocalCertificate.CertStuff;
using Xunit;
using DigestAlgorithm = LorriNex.LocalCertificate.CertStuff.HashAlgorithm;

namespace LorriNex.Tests.Signing;

public class CmsSigningTests
{
    /// <summary>A self-signed RSA certificate with its key; tsaUrl, when given, goes into the Adobe TSA extension.</summary>
    internal static X509Certificate2 MakeSigningCert(string? tsaUrl = null)
    {
        using var rsa = RSA.Create(2048);
        var request = new CertificateRequest("CN=CMS Signer", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        if (tsaUrl != null)
        {
            // The extension value is a DER sequence of version 1, the URL as an IA5String under
            // context tag 6 (the URI choice of a GeneralName) and a false flag; GetTsaUrl must
            // read the URL out of this shape.
            var writer = new AsnWriter(AsnEncodingRules.DER);
            using (writer.PushSequence())
            {
                writer.WriteInteger(1);
                writer.WriteCharacterString(UniversalTagNumber.IA5String, tsaUrl, new Asn1Tag(TagClass.ContextSpecific, 6));
                writer.WriteBoolean(false);
            }
            request.CertificateExtensions.Add(new X509Extension(OidHelper.Tsa, writer.Encode(), false));
        }
        // Valid from a day back, so the certificate is already valid when used.
        return request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(30));
    }

    [Fact]
    public void TsaUrlIsReadFromTheCertificateExtension()
    {
        using var withTsa = MakeSigningCert("http://127.0.0.1:9/tsa");
        using var without = MakeSigningCert();

        Assert.Equal("http://127.0.0.1:9/tsa", withTsa.GetTsaUrl());
        Assert.Null(without.GetTsaUrl());
    }

    [Fact]
    public async Task SignFileWritesVerifiableSignedDataHoldingTheInput()
    {
        using var cert = MakeSigningCert();
        var dir = Directory.CreateTempSubdirectory("lorrinex-p7-").FullName;
        var input = Path.Combine(dir, "in.txt");
        await File.WriteAllTextAsync(input, "content to sign");

        Assert.True(await new P7Signer(cert, DigestAlgorithm.SHA384).SignFile(input, input + ".p7s"));

        var cms = new SignedCms();
        cms.Decode(await File.ReadAllBytesAsync(input + ".p7s"));
        // CheckSignature(true) verifies only the signature, without building a chain to a trusted
        // root, which a self-signed certificate would not pass.
        cms.CheckSignature(true);
        // The content is embedded in the file, not detached.
        Assert.Equal("content to sign"u8.ToArray(), cms.ContentInfo.Content);
        var signer = Assert.Single(cms.SignerInfos.Cast<SignerInfo>());
        Assert.Equal(cert.Thumbprint, signer.Certificate!.Thumbprint);
        Assert.Equal(OidHelper.Sha384, signer.DigestAlgorithm.Value);
        // No TSA URL was given and none is in the certificate, so no timestamp attribute is added.
        Assert.Empty(signer.UnsignedAttributes);
    }
}
