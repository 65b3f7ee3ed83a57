/*
 * Describes one completed document: its ID, name, priority, creation date and activity text, plus
 * the ID, name and email of the user who created it.
 */
namespace LorriNex.Core.APIModels
{
    public class CompletedInfo
    {
        public string ActivityField { get; set; }

        public string CreatedUserEmailField { get; set; }

        public string CreatedUserFullNameField { get; set; }

        public int CreatedUserIDField { get; set; }

        public int DocIDField { get; set; }

        public string DocumentCreatedDateField { get; set; }

        public string DocumentNameField { get; set; }

        public string PriorityField { get; set; }
    }
}
