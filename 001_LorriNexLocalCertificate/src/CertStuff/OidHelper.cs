namespace LorriNex.LocalCertificate.CertStuff
{
    /// <summary>
    /// Object identifiers used when signing.
    /// </summary>
    public static class OidHelper
    {
        public const string Sha1 = "1.3.14.3.2.26";
        public const string Sha256 = "2.16.840.1.101.3.4.2.1";
        public const string Sha384 = "2.16.840.1.101.3.4.2.2";
        public const string Sha512 = "2.16.840.1.101.3.4.2.3";

        /// <summary>
        /// Adobe timestamp extension: SEQUENCE { version, location GeneralName, requiresAuth }.
        /// </summary>
        public const string Tsa = "1.2.840.113583.1.1.9.1";

        /// <summary>
        /// id-aa-timeStampToken, the unsigned signer attribute holding an RFC 3161 token.
        /// </summary>
        public const string SmimeTimestampToken = "1.2.840.113549.1.9.16.2.14";
    }
}
