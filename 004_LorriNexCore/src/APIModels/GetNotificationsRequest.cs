/*
 * Request type passed first to the GetNotifications call.
 */
namespace LorriNex.Core.APIModels
{
    public class GetNotificationsRequest
    {
    }
}
