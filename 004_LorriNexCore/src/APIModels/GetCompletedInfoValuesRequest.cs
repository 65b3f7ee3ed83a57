/*
 * Requests the completed-document values, carrying only the session token.
 */
namespace LorriNex.Core.APIModels
{
    public class GetCompletedInfoValuesRequest
    {
        public Token TokenField { get; set; }
    }
}
