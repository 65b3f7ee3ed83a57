/*
 * Request type passed first to the Logout call.
 */
namespace LorriNex.Core.APIModels
{
    public class LogoutRequest
    {
    }
}
