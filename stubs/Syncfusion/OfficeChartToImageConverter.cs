// Small stand-in for the Syncfusion chart-to-image library (Syncfusion.OfficeChartToImageConverter),
// written for the LorriNex project. The DocToPDFConverter stand-in (PdfPig) writes text only, so
// charts are not drawn; this class only lets callers set WordDocument.ChartToImageConverter.
namespace Syncfusion.OfficeChartToImageConverter;

public sealed class ChartToImageConverter
{
}
