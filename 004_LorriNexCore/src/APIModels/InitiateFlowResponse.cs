/*
 * Reply to both initiate-flow calls, holding one result string.
 */
namespace LorriNex.Core.APIModels
{
    public class InitiateFlowResponse
    {
        public string ResultField { get; set; }
    }
}
