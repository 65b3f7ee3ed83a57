/*
 * Request type passed first to the GetSharedWithMeValues call.
 */
namespace LorriNex.Core.APIModels
{
    public class GetSharedWithMeValuesRequest
    {
    }
}
