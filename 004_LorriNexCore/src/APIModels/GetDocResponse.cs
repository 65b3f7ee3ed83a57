/*
 * Reply type that the GetDoc call of ILorriNexApi is cast to.
 */
namespace LorriNex.Core.APIModels
{
    public class GetDocResponse
    {
    }
}
