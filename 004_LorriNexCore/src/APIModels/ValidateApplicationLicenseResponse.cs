/*
 * Outcome of a licence check: an Authorized flag, a result string, an optional description and the
 * licence type.
 */
namespace LorriNex.Core.APIModels
{
    public class ValidateApplicationLicenseResponse
    {
        public bool Authorized { get; set; }

        public string Result { get; set; }

        public string? ResultDescription { get; set; }

        public ApplicationLicenseType ApplicationLicenseType { get; set; }
    }
}
