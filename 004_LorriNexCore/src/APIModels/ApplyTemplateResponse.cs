/*
 * Holds the service's result text after a template is applied.
 */
namespace LorriNex.Core.APIModels
{
    public class ApplyTemplateResponse
    {
        public string ResultField { get; set; }
    }
}
