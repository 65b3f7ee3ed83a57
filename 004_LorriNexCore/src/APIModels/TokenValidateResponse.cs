/*
 * Reply type that the TokenValidate call resolves to.
 */
namespace LorriNex.Core.APIModels
{
    public class TokenValidateResponse
    {
    }
}
