/*
 * Starts a flow for one document, whose id is sent as a string.
 */
namespace LorriNex.Core.APIModels
{
    public class InitiateFlowRequest
    {
        public string DocIDField { get; set; }

        public Token TokenField { get; set; }
    }
}
