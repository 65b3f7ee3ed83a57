/*
 * Reply type that the WorkflowSign call resolves to.
 */
namespace LorriNex.Core.APIModels
{
    public class WorkflowSignResponse
    {
    }
}
