/*
 * Asks for a document's audit document. The JSON attributes send the C# DocIdField under the wire
 * name "DocIDField", and the ID travels as a string here.
 */
using Newtonsoft.Json;

namespace LorriNex.Core.APIModels
{
    public class GetAuditDocumentRequest
    {
        [JsonProperty("DocIDField")]
        public string DocIdField { get; set; }
        [JsonProperty("TokenField")]
        public Token TokenField { get; set; }
    }
}
