/*
 * Carries one notification for a document: its text, ID, type and add date, all as strings.
 */
namespace LorriNex.Core.APIModels
{
    public class ApiNotification
    {
        public string AddDate { get; set; }

        public string DocIDField { get; set; }

        public string Notification { get; set; }

        public string NotificationID { get; set; }

        public string TypeField { get; set; }
    }
}
