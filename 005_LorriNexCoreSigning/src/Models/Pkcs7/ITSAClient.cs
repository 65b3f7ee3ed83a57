using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Tsp;

namespace LorriNex.Core.Signing.Models.Pkcs7;

/// <summary>
/// Represents a wrapper class to use RFC 3161 time-stamp service.
/// </summary>
public interface ITSAClient
{
    /// <summary>
    /// Gets the token size estimation.
    /// </summary>
    /// <returns>Returns an integer value</returns>
    int            GetTokenSizeEstimate();
    /// <summary>
    /// Returns the MessageImprint digest algorithm needed for the timestamp.
    /// </summary>
    /// <returns>Returns the message digest to use as an <see cref="IDigest"/> object</returns>
    IDigest        GetMessageDigest();
    /// <summary>
    /// Gets the RFC 3161 timeStampToken.
    /// </summary>
    /// <param name="imprint">Data imprint for which it is requested the time stamp.</param>
    /// <returns>Returns a byte[] array</returns>
    byte[]         GetTimeStampToken(byte[]? imprint);
}
