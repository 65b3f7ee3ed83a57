/*
 * Reply type that the GetSharedWithMeValues call resolves to.
 */
namespace LorriNex.Core.APIModels
{
    public class GetSharedWithMeValuesResponse
    {
    }
}
