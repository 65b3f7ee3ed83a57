/*
 * Single reply that ICdnApi.GetFiles returns for a whole list of requests.
 */
namespace LorriNex.Core.APIModels
{
    public class GetFileResponse
    {
    }
}
