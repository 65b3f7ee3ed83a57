/*
 * Asks for the document with the given numeric ID, using the session token.
 */
namespace LorriNex.Core.APIModels
{
    public class GetDocRequest
    {
        public int DocIDField { get; set; }

        public Token TokenField { get; set; }
    }
}
