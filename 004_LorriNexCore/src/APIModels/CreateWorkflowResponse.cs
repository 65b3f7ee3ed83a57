/*
 * Holds the service's result text and the numeric ID of the document created by a workflow
 * request.
 */
namespace LorriNex.Core.APIModels
{
    public class CreateWorkflowResponse
    {
        public int DocIDField { get; set; }

        public string ResultField { get; set; }
    }
}
