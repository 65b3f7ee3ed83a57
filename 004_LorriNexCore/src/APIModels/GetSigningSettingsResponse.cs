/*
 * Signing settings reply: a result string, a SigningType, and a list of key-value pairs in which a
 * key may repeat.
 */
using LorriNex.Core.Enums;

namespace LorriNex.Core.APIModels
{
    public class GetSigningSettingsResponse
    {
        public string ResultField { get; set; }

        public SigningType SigningTypeField { get; set; }

        public List<SigningDictionary> SettingsListField { get; set; }
    }
}
