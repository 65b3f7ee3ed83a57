/*
 * Asks the service to approve the document with the given ID, using the session token.
 */
namespace LorriNex.Core.APIModels
{
    public class ApproveDocumentRequest
    {
        public int DocIDField { get; set; }

        public Token TokenField { get; set; }
    }
}
