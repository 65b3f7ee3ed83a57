/*
 * Holds the service's answer to a prepper request. It echoes the document, page, field type, size
 * and coordinates, and adds the new PrepperFieldIDField, the user's numeric ID, a value and a
 * result string. Size and coordinates stay strings, as in the request.
 */
namespace LorriNex.Core.APIModels
{
    public class DocPrepperResponse
    {
        public int DocIDField { get; set; }

        public string FieldTypeField { get; set; }

        public string HeightField { get; set; }

        public int PageNumberField { get; set; }

        public int PrepperFieldIDField { get; set; }

        public string ResultField { get; set; }

        public int UserIDField { get; set; }

        public string WidthField { get; set; }

        public string XCoordinateField { get; set; }

        public string YCoordinateField { get; set; }

        public string ValueField { get; set; }
    }
}
