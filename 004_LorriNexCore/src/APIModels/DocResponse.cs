/*
 * Holds the service's result text and the numeric ID of the document after a document request.
 */
namespace LorriNex.Core.APIModels
{
    public class DocResponse
    {
        public int DocIDField { get; set; }

        public string ResultField { get; set; }
    }
}
