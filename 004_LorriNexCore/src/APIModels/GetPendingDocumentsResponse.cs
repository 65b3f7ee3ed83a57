/*
 * Reply type that the GetPendingDocuments call resolves to.
 */
namespace LorriNex.Core.APIModels
{
    public class GetPendingDocumentsResponse
    {
    }
}
