/*
 * Asks GetPrepperTemplateList for the templates in the folder given by TemplateFolderField.
 */
namespace LorriNex.Core.APIModels
{
    public class GetTemplateListRequest
    {
        public int TemplateFolderField { get; set; }

        public Token TokenField { get; set; }
    }
}
