namespace LorriNex.LocalCertificate.CertStuff
{
    /// <summary>
    /// One certificate offered for signing; on failure SerialNumber carries an "ERROR: " text.
    /// </summary>
    public class CertReturn
    {
        public string CertName { get; set; }
        public string SerialNumber { get; set; }
        /// <summary>
        /// The DER certificate, base64 encoded.
        /// </summary>
        public string DataB64 { get; set; }
    }
}
