using Org.BouncyCastle.Tsp;

namespace LorriNex.Core.Signing.Models.Pkcs7;

/// <summary>
/// An wrapper class for RFC 3161 time-stamp service
/// </summary>
public interface ITSAInfoBouncyCastle
{
    /// <summary>
    /// This method is called after the signature is validated
    /// to inspect the timestamp token info
    /// </summary>
    /// <param name="info">Timestamp token information of <see cref="TimeStampTokenInfo"/></param>
    void InspectTimeStampTokenInfo(TimeStampTokenInfo? info);
}
