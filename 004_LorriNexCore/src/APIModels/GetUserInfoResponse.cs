/*
 * GetUserInfo reply holding a single result string.
 */
namespace LorriNex.Core.APIModels
{
    public class GetUserInfoResponse
    {
        public string ResultField { get; set; }
    }
}
