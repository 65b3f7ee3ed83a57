/*
 * Reply type that the GetDocumentThumbnail call resolves to.
 */
namespace LorriNex.Core.APIModels
{
    public class GetDocumentThumbnailResponse
    {
    }
}
