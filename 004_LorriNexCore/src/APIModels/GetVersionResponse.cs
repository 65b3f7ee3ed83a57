/*
 * GetVersion reply that holds the version as a plain string.
 */
namespace LorriNex.Core.APIModels
{
    public class GetVersionResponse
    {
        public string VersionNumberField { get; set; }
    }
}
