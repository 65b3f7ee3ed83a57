/*
 * Holds the login result text and the session token that the other requests send back.
 */
namespace LorriNex.Core.APIModels
{
    public class LoginResponse
    {
        public string ResultField { get; set; }

        public Token TokenField { get; set; }
    }
}
