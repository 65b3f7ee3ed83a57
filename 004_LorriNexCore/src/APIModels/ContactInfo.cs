/*
 * Describes one contact by user ID, email, first name and last name, all held as strings,
 * including the ID.
 */
namespace LorriNex.Core.APIModels
{
    public class ContactInfo
    {
        public string UserEmailField { get; set; }

        public string UserFirstNameField { get; set; }

        public string UserIDField { get; set; }

        public string UserLastNameField { get; set; }
    }
}
