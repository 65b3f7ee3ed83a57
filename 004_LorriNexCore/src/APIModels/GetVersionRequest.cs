/*
 * GetVersion request carrying only the session Token.
 */
namespace LorriNex.Core.APIModels
{
    public class GetVersionRequest
    {
        public Token TokenField { get; set; }
    }
}
