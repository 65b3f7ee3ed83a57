/*
 * Asks the service to place a field of a given type on one page of a document for the user with
 * the given email. The size and coordinates are sent as strings, while the page and document are
 * integers.
 */
namespace LorriNex.Core.APIModels
{
    public class DocPrepperRequest
    {
        public string DocFieldTypeField { get; set; }

        public int DocIDField { get; set; }

        public string HeightField { get; set; }

        public int PageNumberField { get; set; }

        public Token TokenField { get; set; }

        public string UserEmailField { get; set; }

        public string WidthField { get; set; }

        public string XCoordinateField { get; set; }

        public string YCoordinateField { get; set; }
    }
}
