/*
 * One template entry: its integer id and its name.
 */
namespace LorriNex.Core.APIModels
{
    public class PrepperTemplateInformation
    {
        public int PrepperTemplateIDField { get; set; }

        public string TemplateNameField { get; set; }
    }
}
