/*
 * Asks for a link to a document for a given email, with a return URL. The JSON attributes keep the
 * wire names "DocIDField" and "ReturnURLField" while the C# names change case, and the document ID
 * is a string here.
 */
using Newtonsoft.Json;

namespace LorriNex.Core.APIModels
{
    public class GetDocLinkRequest
    {
        [JsonProperty("DocIDField")]
        public string DocIdField { get; set; }
        [JsonProperty("EmailField")]
        public string EmailField { get; set; }
        [JsonProperty("ReturnURLField")]
        public string ReturnUrlField { get; set; }
        [JsonProperty("TokenField")]
        public Token TokenField { get; set; }
    }
}
