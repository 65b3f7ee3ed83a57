using Org.BouncyCastle.X509;

namespace LorriNex.Core.Signing.Models.Pkcs7;

/// <summary>
/// Represents a wrapper class for OCSP client
/// </summary>
public interface IOcspClient
{
    /// <summary>
    /// Gets the assigned OCSP validation
    /// </summary>
    /// <param name="checkCert">Cert to check</param>
    /// <param name="rootCert">Root certificate of the issuer</param>
    /// <param name="url">Url to use as the OCSP source</param>
    /// <returns>Returns OCSP validation as a byte array</returns>
    byte[]? GetEncoded(
        X509Certificate? checkCert,
        X509Certificate? rootCert,
        string? url);
}
