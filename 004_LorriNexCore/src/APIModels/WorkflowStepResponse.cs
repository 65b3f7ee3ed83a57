/*
 * AddWorkflowStepV2 reply holding a single result string.
 */
namespace LorriNex.Core.APIModels
{
    public class WorkflowStepResponse
    {
        public string ResultField { get; set; }
    }
}
