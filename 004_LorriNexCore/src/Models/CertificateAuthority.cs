/*
 * Holds a certificate authority record whose id, name, time length, algorithm and accepted ID
 * types are all nullable strings.
 */
namespace LorriNex.Core.Models;

public class CertificateAuthority
{
    public string? CertificateAuthorityID { get; set; }
    
    public string? CertificateAuthorityName { get; set; }
    
    public string? CertificateAuthorityTimeLength { get; set; }
    
    public string? CertificateAuthorityAlgorithim { get; set; }
    
    public string? CertificateAuthoritySomething { get; set; }
    
    public string? CertificateAuthorityIDTypes { get; set; }
}
