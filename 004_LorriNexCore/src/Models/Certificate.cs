/*
 * Holds one certificate record as nullable strings, covering its id, status, serial, the owning
 * user's name, email, country and ID details, expiry and validity, and report fields.
 */
namespace LorriNex.Core.Models;

public class Certificate
{
    public string? CertificateId { get; set; }
    
    public string? CertificateStatus { get; set; }
    
    public string? CertificateSerial { get; set; }
    
    public string? UserName { get; set; }
    
    public string? UserEmail { get; set; }

    public string? UserCountry { get; set; }
    
    /// <summary>
    /// Expiry date and validity period are kept as unparsed strings, so any date comparison must
    /// parse them first.
    /// </summary>
    public string? CertificateExpiryDate { get; set; }
    
    public string? CertificateValidityPeriod { get; set; }
    
    public string? UserIDType { get; set; }
    
    public string? UserIDNumber { get; set; }
    
    public string? CertificateReportStatus { get; set; }
    
    public string? CertificateHanisReport { get; set; }

}
