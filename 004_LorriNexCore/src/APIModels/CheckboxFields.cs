/*
 * Carries one checkbox's page number, four numeric placement values and whether it is checked, all
 * as exchanged with the service.
 */
namespace LorriNex.Core.APIModels
{
    public class CheckboxFields
    {
        public long CheckboxHField { get; set; }

        public long CheckboxPageField { get; set; }

        public long CheckboxWField { get; set; }

        public long CheckboxXField { get; set; }

        public long CheckboxYField { get; set; }

        public bool IsCheckedField { get; set; }
    }
}
