/*
 * Request type passed first to the RejectDocument call.
 */
namespace LorriNex.Core.APIModels
{
    public class RejectDocumentRequest
    {
    }
}
