/*
 * Reads a time-stamping authority URL out of a certificate extension and returns it as text, or
 * null if anything fails.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using LorriNex.LocalCertificate.CertStuff;
using Org.BouncyCastle.Asn1.Ocsp;
using System.Text;

namespace LorriNex.LocalCertificate.CertStuff
{
    public static class X509Extensions
    {
        public static string GetTsaUrl(this X509Certificate2 certificate)
        {
            try
            {
                // The collection indexer gives null when the extension is absent. Reading RawData
                // then throws, and the catch returns null.
                var tsaExt = certificate.Extensions[OidHelper.Tsa].RawData;

                var authorityInfoAccessExt = new DerOctetString(tsaExt);

                var octetBytes = authorityInfoAccessExt.GetOctets();

                if (octetBytes == null)
                {
                    return null;
                }

                var asn1Object = Asn1Object.FromByteArray(octetBytes);

                var derOctetCheck = asn1Object as DerOctetString;

                // Handles a value wrapped in an extra OCTET STRING by unwrapping it once before
                // the sequence is read.
                if (derOctetCheck is not null)
                {
                    asn1Object = Asn1Object.FromByteArray(derOctetCheck.GetOctets());
                }

                // Treats the second element of the sequence as the general name that holds the
                // URL.
                var generalNameAsn1 = Asn1Sequence.GetInstance(asn1Object)[1].ToAsn1Object();

                return GetStringFromGeneralName(generalNameAsn1);
            }
            catch (Exception)
            {
                return null;
            }
        }
        private static string GetStringFromGeneralName(Asn1Object names)
        {
            // Any element that is not tagged makes this cast throw, and GetTsaUrl returns null for
            // it.
            var taggedObject = (DerTaggedObject)names;
            // The tagged contents are decoded with code page 1252, which .NET serves only once the
            // code-pages provider is registered.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            // The tag is implicit, so the tagged contents are read straight out as an octet
            // string.
            return Encoding.GetEncoding(1252).GetString(Asn1OctetString.GetInstance(taggedObject, false).GetOctets());
        }
    }
}
