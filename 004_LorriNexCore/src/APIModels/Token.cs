/*
 * Session token string with its expiry time, carried by many request types.
 */
namespace LorriNex.Core.APIModels
{
    public class Token
    {
        public string TokenField { get; set; }

        public DateTime TokenExpiryField { get; set; }
    }
}
