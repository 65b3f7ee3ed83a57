/*
 * Reply type of GetDocumentAudit, separate from GetAuditDocument's reply type.
 */
namespace LorriNex.Core.APIModels
{
    public class GetDocumentAuditResponse
    {
    }
}
