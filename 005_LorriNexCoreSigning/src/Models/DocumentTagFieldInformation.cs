namespace LorriNex.Core.Signing.Models;

/// <summary>
/// Where a tag sits in a document: a 1-based page number and invariant-culture coordinates in
/// points from the page's top left.
/// </summary>
public class DocumentTagFieldInformation
{
    public int PageNumber { get; set; }
    public string XCoordinate { get; set; }
    public string YCoordinate { get; set; }
}
