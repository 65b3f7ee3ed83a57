/*
 * GetUserInfo request that pairs the session Token with a user email.
 */
namespace LorriNex.Core.APIModels
{
    public class GetUserInfoRequest
    {
        public Token TokenField { get; set; }

        public string UserEmailField { get; set; }
    }
}
