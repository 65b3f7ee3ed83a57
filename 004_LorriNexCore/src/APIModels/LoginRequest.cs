/*
 * Carries the user name and password sent to log in.
 */
namespace LorriNex.Core.APIModels
{
    public class LoginRequest
    {
        public string PasswordField { get; set; }

        public string UserNameField { get; set; }
    }
}
