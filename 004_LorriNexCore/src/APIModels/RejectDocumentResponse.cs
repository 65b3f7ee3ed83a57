/*
 * Reply type that the RejectDocument call resolves to.
 */
namespace LorriNex.Core.APIModels
{
    public class RejectDocumentResponse
    {
    }
}
