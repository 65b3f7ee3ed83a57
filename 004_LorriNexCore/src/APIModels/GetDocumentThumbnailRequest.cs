/*
 * Request type passed first to the GetDocumentThumbnail call.
 */
namespace LorriNex.Core.APIModels
{
    public class GetDocumentThumbnailRequest
    {
    }
}
