/*
 * Request for GetSigningSettings, carrying only the session Token.
 */
namespace LorriNex.Core.APIModels
{
    public class GetSigningSettingsRequest
    {
        public Token TokenField { get; set; }
    }
}
