/*
 * Signing methods run 0 to 3; Unknown and Other are pinned at 98 and 99.
 */
namespace LorriNex.Core.Enums
{
    public enum SigningType
    {
        Basic=0,
        CertificateManager,
        Dss,
        Firma,
        Unknown = 98,
        Other=99
    }
}
