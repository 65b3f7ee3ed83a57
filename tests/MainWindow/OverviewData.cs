using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;

namespace LorriNex.Tests.Overview;

/// <summary>
/// Files the overview tests import: PDFs with tags, a .docx with a key, CSV rows in the import's
/// 19 columns.
/// </summary>
public static class OverviewData
{
    public static string At(string name) =>
        Path.Combine(Directory.CreateDirectory(Path.Combine(TestEnvironment.Home, "overview")).FullName, name);

    /// <summary>A one-page A4 PDF with each text at (x, y) from the bottom left.</summary>
    public static string Pdf(string name, params (string Text, double X, double Y)[] texts)
    {
        var builder = new PdfDocumentBuilder();
        var font = builder.AddStandard14Font(Standard14Font.Helvetica);
        var page = builder.AddPage(UglyToad.PdfPig.Content.PageSize.A4);
        foreach (var (text, x, y) in texts)
            page.AddText(text, 12, new PdfPoint(x, y), font);
        File.WriteAllBytes(At(name), builder.Build());
        return At(name);
    }

    public static string Docx(string name, string text)
    {
        using (var doc = WordprocessingDocument.Create(At(name), DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            doc.AddMainDocumentPart().Document = new Document(new Body(new Paragraph(new Run(new Text(text)))));
        return At(name);
    }

    /// <summary>One row: workflow id, document, person (named after the email), action, tag, auto-sign, template, data.</summary>
    public static string Row(int id, string document, string email, string tag = "", int action = 0, int autoSign = 0,
        int template = 0, string data = "", char d = ',') =>
        string.Join(d, id, document, "2030-01-31", 2, 1, "Please sign", email.Split('@')[0], "Last", email, "0821234567",
            action, tag, 1, autoSign, "", "", template > 0 ? 1 : 0, template, data);

    public static string Csv(string name, params string[] lines)
    {
        File.WriteAllLines(At(name), lines);
        return At(name);
    }
}
