/*
 * List of template id and name pairs returned by GetPrepperTemplateList.
 */
namespace LorriNex.Core.APIModels
{
    public class GetTemplateListResponse
    {
        public List<PrepperTemplateInformation> TemplateInformationValuesField { get; set; }
    }
}
