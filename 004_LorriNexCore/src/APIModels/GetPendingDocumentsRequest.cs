/*
 * Request type passed first to the GetPendingDocuments call.
 */
namespace LorriNex.Core.APIModels
{
    public class GetPendingDocumentsRequest
    {
    }
}
