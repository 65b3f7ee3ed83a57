/*
 * Request for GetLicenseValidateValues. ValidateLorrinexLicense fills all four fields, trimming
 * one trailing slash from SFURLField.
 */
namespace LorriNex.Core.APIModels
{
    public class GetLicenseValidateValuesRequest
    {
        public string SFURLField { get; set; }

        public Token TokenField { get; set; }

        public string UserEmailField { get; set; }

        public bool isHybridField { get; set; }
    }
}
