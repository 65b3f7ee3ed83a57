/*
 * Carries the callback address sent when asking the service for an Azure AD sign-in link.
 */
namespace LorriNex.Core.APIModels
{
    public class GenerateAzureAdLinkRequest
    {
        public string CallbackAddressField { get; set; }

    }
}
