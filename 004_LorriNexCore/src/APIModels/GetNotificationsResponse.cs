/*
 * Reply type that the GetNotifications call resolves to.
 */
namespace LorriNex.Core.APIModels
{
    public class GetNotificationsResponse
    {
    }
}
