/*
 * Licence values sent back by the server. ValidateLorrinexLicense compares only LicenseTypeField
 * against its allowed list.
 */
namespace LorriNex.Core.APIModels
{
    public class GetLicenseValidateValuesResponse
    {
        public string DocLimitField { get; set; }

        public string LicenseTypeField { get; set; }

        public string ResultField { get; set; }
    }
}
