/*
 * Names the application and version to check the licence for, together with the session Token.
 */
namespace LorriNex.Core.APIModels
{
    public class ValidateApplicationLicenseRequest
    {
        public string ApplicationNameField { get; set; }

        public string ApplicationVersionField { get; set; }

        public Token TokenField { get; set; }
    }
}
