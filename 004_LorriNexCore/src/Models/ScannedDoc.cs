/*
 * Holds a scanned document's identification type and number.
 */
namespace LorriNex.Core.Models;

public class ScannedDoc
{
    public string? identificationType { get; set; }
    
    public string? IdentificationNumber { get; set; }
    
    
}
