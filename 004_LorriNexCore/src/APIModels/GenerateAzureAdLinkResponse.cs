/*
 * Holds the generated Azure AD sign-in link and the service's result text.
 */
namespace LorriNex.Core.APIModels
{
    public class GenerateAzureAdLinkResponse
    {
        public string AzureADLinkField { get; set; }

        public string ResultField { get; set; }
    }
}
