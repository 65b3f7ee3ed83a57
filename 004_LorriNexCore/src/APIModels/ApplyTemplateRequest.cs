/*
 * Asks the service to apply a prepper template, chosen by ID, to a document, using the session
 * token.
 */
namespace LorriNex.Core.APIModels
{
    public class ApplyTemplateRequest
    {
        public int DocIDField { get; set; }

        public int PrepperTemplateIDField { get; set; }

        public Token TokenField { get; set; }
    }
}
