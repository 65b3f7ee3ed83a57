using System.Collections.Generic;

namespace LorriNex.LocalCertificate.CertStuff
{
    /// <summary>
    /// Maps digest names to their OIDs and back.
    /// </summary>
    public static class DigestAlgorithms
    {
        private static readonly Dictionary<string, string> AllowedDigests = new()
        {
            { "SHA1", OidHelper.Sha1 },
            { "SHA-1", OidHelper.Sha1 },
            { "SHA256", OidHelper.Sha256 },
            { "SHA-256", OidHelper.Sha256 },
            { "SHA384", OidHelper.Sha384 },
            { "SHA-384", OidHelper.Sha384 },
            { "SHA512", OidHelper.Sha512 },
            { "SHA-512", OidHelper.Sha512 }
        };

        private static readonly Dictionary<string, string> DigestNames = new()
        {
            { OidHelper.Sha1, "SHA1" },
            { OidHelper.Sha256, "SHA256" },
            { OidHelper.Sha384, "SHA384" },
            { OidHelper.Sha512, "SHA512" }
        };

        /// <summary>
        /// The OID of an allowed digest name, or null when the name is not allowed.
        /// </summary>
        public static string GetAllowedDigests(string name)
        {
            return AllowedDigests.TryGetValue(name.ToUpperInvariant(), out var oid) ? oid : null;
        }

        /// <summary>
        /// The digest name of an OID, or the OID itself when it is unknown.
        /// </summary>
        public static string GetDigest(string oid)
        {
            return oid != null && DigestNames.TryGetValue(oid, out var name) ? name : oid;
        }
    }
}
