/*
 * Holds the service's result text and the audit document, which the JSON attributes map to their
 * wire names.
 */
using Newtonsoft.Json;

namespace LorriNex.Core.APIModels
{
    public class GetAuditDocumentResponse
    {
        [JsonProperty("ResultField")]
        public string ResultField { get; set; }
        [JsonProperty("AuditDocumentField")]
        public string AuditDocumentField { get; set; }
    }
}
