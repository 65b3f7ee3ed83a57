namespace LorriNex.Core.Signing.Models.Pkcs7;

/// <summary>
/// The cryptographic standard used for a signature.
/// </summary>
public enum CryptoStandard
{
    /// <summary>
    /// A Cms type
    /// </summary>
    Cms,
    /// <summary>
    /// A Cades type
    /// </summary>
    Cades
}
