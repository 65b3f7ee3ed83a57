/*
 * Reply type that the Logout call resolves to.
 */
namespace LorriNex.Core.APIModels
{
    public class LogoutResponse
    {
    }
}
