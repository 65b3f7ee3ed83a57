/*
 * Element type of the list that ICdnApi.GetFiles sends in one call.
 */
namespace LorriNex.Core.APIModels
{
    public class GetFileRequest
    {
    }
}
