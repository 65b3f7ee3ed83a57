using System.Collections.Generic;
using Org.BouncyCastle.X509;

namespace LorriNex.Core.Signing.Models.Pkcs7;

/// <summary>
/// Represents a wrapper for certificate revocation list (CRL).
/// </summary>
public interface ICrlClient
{
    /// <summary>
    /// Gets the assigned collection of CRLs
    /// </summary>
    /// <param name="checkCert">Certificate to validate</param>
    /// <param name="url">Url to use as a CRL source</param>
    /// <returns>Collection as a byte[] array</returns>
    ICollection<byte[]>? GetEncoded(X509Certificate? checkCert, string? url);
}
