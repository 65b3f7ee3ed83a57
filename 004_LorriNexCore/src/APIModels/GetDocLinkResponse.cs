/*
 * Holds the document link and result text, whose JSON names lack the Field suffix used by other
 * responses.
 */
using Newtonsoft.Json;

namespace LorriNex.Core.APIModels
{
    public class GetDocLinkResponse
    {
        [JsonProperty("Result")]
        public string Result { get; set; }
        [JsonProperty("Url")]
        public string Url { get; set; }
    }
}
