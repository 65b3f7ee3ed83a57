/*
 * Holds the service's result text after a document approval.
 */
namespace LorriNex.Core.APIModels
{
    public class ApproveDocumentResponse
    {
        public string ResultField { get; set; }
    }
}
