/*
 * Request type passed first to the WorkflowSign call.
 */
namespace LorriNex.Core.APIModels
{
    public class WorkflowSignRequest
    {
    }
}
