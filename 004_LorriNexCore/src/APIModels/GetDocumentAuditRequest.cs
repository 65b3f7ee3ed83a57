/*
 * Request type passed in the first slot of GetDocumentAudit.
 */
namespace LorriNex.Core.APIModels
{
    public class GetDocumentAuditRequest
    {
    }
}
