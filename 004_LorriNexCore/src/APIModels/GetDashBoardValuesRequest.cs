/*
 * Requests dashboard counts, with the token in a property named Token rather than TokenField.
 */
namespace LorriNex.Core.APIModels
{
    public class GetDashBoardValuesRequest
    {
        public Token Token { get; set; }
    }
}
