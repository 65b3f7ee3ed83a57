/*
 * Requests the contact list, sending the token under the JSON name "Tokenfield" with a lower-case
 * f.
 */
using Newtonsoft.Json;

namespace LorriNex.Core.APIModels
{
    public class GetContactListRequest
    {
        [JsonProperty("Tokenfield")]
        public Token TokenField { get; set; }
    }
}
