/*
 * Produces a PKCS#7/CMS signature over a file's bytes, with the content embedded, and can attach
 * an RFC 3161 timestamp. SignFile reads the input and SignData maps the configured hash choice to
 * a digest OID, then signs with the certificate through SignedCms. When a timestamp authority URL
 * is found, the first signer's signature is sent to it over HTTP and the reply is checked against
 * the request. AddTimeStamp then uses BouncyCastle to store the token as an unsigned attribute of
 * that signer.
 */
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Tsp;
using LorriNex.Core.Functions;
using LorriNex.LocalCertificate.CertStuff;
using System;
using System.Linq;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Attribute = Org.BouncyCastle.Asn1.Cms.Attribute;
using ContentInfo = System.Security.Cryptography.Pkcs.ContentInfo;
using HashAlgorithm = LorriNex.LocalCertificate.CertStuff.HashAlgorithm;
using HashAlgorithmName = System.Security.Cryptography.HashAlgorithmName;

namespace LorriNex.Core.Signing.Signers.Local
{
    public class P7Signer : IFileSigner
    {
        private readonly X509Certificate2 _certificate;
        private readonly HashAlgorithm _algorithm;
        private readonly string _tsaUrl;

        /// <summary>
        /// The certificate's own timestamp URL wins over tsaUrl, which is used only when the
        /// certificate gives none.
        /// </summary>
        public P7Signer(X509Certificate2 certificate, HashAlgorithm algorithm, string? tsaUrl = null)
        {
            _certificate = certificate;
            _algorithm = algorithm;
            _tsaUrl = tsaUrl;
        }

        /// <summary>
        /// Returns true once the write completes; read, signing, network and write failures surface
        /// as exceptions instead of false.
        /// </summary>
        public async Task<bool> SignFile(string inFile, string outFile)
        {
            var data = SignData(await File.ReadAllBytesAsync(inFile));

            await File.WriteAllBytesAsync(outFile, data);

            return true;
        }

        private byte[] SignData(byte[] data)
        {
            // An enum value outside these four throws ArgumentOutOfRangeException before any
            // signing work starts.
            var hash = _algorithm switch
            {
                HashAlgorithm.SHA1 => HashAlgorithmName.SHA1,
                HashAlgorithm.SHA256 => HashAlgorithmName.SHA256,
                HashAlgorithm.SHA384 => HashAlgorithmName.SHA384,
                HashAlgorithm.SHA512 => HashAlgorithmName.SHA512,
                _ => throw new ArgumentOutOfRangeException(nameof(_algorithm), _algorithm, null)
            };
                
            var algorithmOid = hash switch
            {
                _ when hash == HashAlgorithmName.SHA1 => Oid.FromOidValue(OidHelper.Sha1, OidGroup.All),
                _ when hash == HashAlgorithmName.SHA256 => Oid.FromOidValue(OidHelper.Sha256, OidGroup.All),
                _ when hash == HashAlgorithmName.SHA384 => Oid.FromOidValue(OidHelper.Sha384, OidGroup.All),
                _ when hash == HashAlgorithmName.SHA512 => Oid.FromOidValue(OidHelper.Sha512, OidGroup.All),
                _ => throw new NotSupportedException()
            };

            // Set up and request signing with the message to be signed.
            // Signing is done wth certificate.PrivateKey
            if (data == null)
                throw new ArgumentNullException(nameof(data));

            if (_certificate == null)
                throw new ArgumentNullException(nameof(_certificate));


            // Passing false means not detached, so the file's bytes are embedded in the output.
            var cms = new SignedCms(new ContentInfo(data), false);
            // WholeChain puts the signer certificate and its chain into the output, so a verifier
            // can build the path from it alone.
            var signer = new CmsSigner(SubjectIdentifierType.IssuerAndSerialNumber, _certificate)
            {
                IncludeOption = X509IncludeOption.WholeChain,
                DigestAlgorithm = algorithmOid,
            };


            signer.SignedAttributes.Add(new Pkcs9SigningTime(DateTime.Now));

            cms.ComputeSignature(signer, false);

            // Check for tsa url.
            var tsaUrl = _certificate.GetTsaUrl() ?? _tsaUrl;

            // With no URL from either source, the plain signature is returned without a timestamp.
            if (tsaUrl == null)
            {
                return cms.Encode();
            }

            // Build a request
            var request = Rfc3161TimestampRequest.CreateFromSignerInfo(cms.SignerInfos[0], hash);
            // The request carries a hash of the first signer's signature value, made with the same
            // digest, so the token timestamps that signature.
            var reqData = request.Encode();
            var webReq = WebRequest.CreateHttp(tsaUrl);

            webReq.Method = "POST";
            webReq.ContentType = "application/timestamp-query";
            webReq.ContentLength = reqData.Length;

            using (var stream = webReq.GetRequestStream())
            {
                stream.Write(reqData, 0, reqData.Length);
            }

            byte[] respData;

            using (var res = webReq.GetResponse())
            using (var responseStream = res.GetResponseStream())
            {
                respData = responseStream!.ReadAsBytes();
            }

            // ProcessResponse throws if the reply does not match the request, so a mismatched
            // token is never embedded.
            request.ProcessResponse(respData, out _);

            // Embed timestamp
            var signedData = new CmsSignedData(cms.Encode());
            var tsr = new TimeStampResponse(respData);

            signedData = AddTimeStamp(signedData, tsr.TimeStampToken);

            return signedData.GetEncoded();
        }

        private static CmsSignedData AddTimeStamp(CmsSignedData signedData, TimeStampToken tok)
        {
            var signers = signedData.GetSignerInfos().GetSigners().Cast<SignerInformation>().ToList();
            // Only the first signer is used, and the list is rebuilt with just its updated copy.
            var signer = signers[0];

            // Attribute values are a SET, so the token's ASN.1 object is wrapped in a one-element
            // DER set.
            var derSet = new DerSet(new Asn1InputStream(tok.GetEncoded()).ReadObject());
            var attr = new Attribute(new DerObjectIdentifier(OidHelper.SmimeTimestampToken), derSet);
            var unsignedAttributes = new Asn1EncodableVector();

            unsignedAttributes.Add(attr);

            var at = new AttributeTable(unsignedAttributes);

            // Unsigned attributes lie outside the signed data, so adding the token leaves the
            // signature valid.
            signer = SignerInformation.ReplaceUnsignedAttributes(signer, at);
            signers.Clear();
            signers.Add(signer);

            var signerInformationStore = new SignerInformationStore(signers);

            return CmsSignedData.ReplaceSigners(signedData, signerInformationStore);
        }
    }
}
