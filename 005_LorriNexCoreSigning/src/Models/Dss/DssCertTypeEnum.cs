namespace LorriNex.Core.Signing.Models.Dss;

/// <summary>
/// A public key certificate's type
/// </summary>
public enum DssCertTypeEnum
{
    /// <summary>
    /// An individual certificate
    /// </summary>
    Individual,
    /// <summary>
    /// Organization certificate
    /// </summary>
    Organization
}
