// Small stand-in for the Syncfusion Word-to-PDF library (Syncfusion.DocToPDFConverter), written
// for the LorriNex project. It is not a real renderer: it writes the document's paragraphs as
// plain text lines (Helvetica) on A4 pages with PdfPig's PdfDocumentBuilder, so the text and tags
// of the document can be found in the PDF. Layout, images, tables and charts are not drawn.
using System.Text;
using Syncfusion.DocIO.DLS;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;

namespace Syncfusion.DocToPDFConverter;

public sealed class DocToPDFConverterSettings
{
    /// <summary>Kept for the callers; the stand-in is always plain and fast.</summary>
    public bool EnableFastRendering { get; set; }
}

public sealed class DocToPDFConverter : IDisposable
{
    private const double FontSize = 11, Leading = 14, Margin = 56;

    /// <summary>Written on the first line of every PDF: there is no Syncfusion licence here.</summary>
    internal const string NoLicenceNotice = "Created without a Syncfusion licence";

    public DocToPDFConverterSettings Settings { get; } = new();

    public Syncfusion.Pdf.PdfDocument ConvertToPDF(WordDocument document)
    {
        var builder = new PdfDocumentBuilder();
        var font = builder.AddStandard14Font(Standard14Font.Helvetica);
        PdfPageBuilder page = builder.AddPage(PageSize.A4);
        double top = page.PageSize.Top - Margin;
        double width = page.PageSize.Width - 2 * Margin;
        double y = top;

        double Measure(string s) =>
            s.Length == 0 ? 0 : page.MeasureText(s, FontSize, new PdfPoint(0, 0), font).Max(l => l.EndBaseLine.X);

        void Write(string line)
        {
            if (y < Margin)
            {
                page = builder.AddPage(PageSize.A4);
                y = top;
            }
            if (line.Length > 0)
                page.AddText(line, FontSize, new PdfPoint(Margin, y), font);
            y -= Leading;
        }

        // SyncfusionLicenseProvider.IsLicensed is always false, so the notice is always written.
        Write(NoLicenceNotice);
        Write("");
        foreach (var line in document.GetBodyLines())
            foreach (var part in Wrap(ToAscii(line), width, Measure))
                Write(part);

        return new Syncfusion.Pdf.PdfDocument(builder.Build());
    }

    public void Dispose()
    {
    }

    /// <summary>
    /// Only printable ASCII is written: PdfPig 0.1.16's Helvetica turns several Latin-1 letters
    /// into other glyphs (é reads back as Ø). Other letters lose their accent (ä becomes a) or
    /// become '?'; any whitespace becomes a space.
    /// </summary>
    private static string ToAscii(string line)
    {
        var chars = line.ToCharArray();
        for (int i = 0; i < chars.Length; i++)
        {
            char plain = char.IsWhiteSpace(chars[i]) ? ' ' : chars[i].ToString().Normalize(NormalizationForm.FormD)[0];
            chars[i] = plain >= ' ' && plain <= '~' ? plain : '?';
        }
        return new string(chars);
    }

    /// <summary>Greedy word wrap; a word wider than the line is cut by characters.</summary>
    private static IEnumerable<string> Wrap(string line, double width, Func<string, double> measure)
    {
        string current = "";
        foreach (var word in line.Split(' '))
        {
            string joined = current.Length == 0 ? word : current + " " + word;
            if (measure(joined) <= width)
            {
                current = joined;
                continue;
            }
            if (current.Length > 0)
                yield return current;
            current = word;
            while (current.Length > 1 && measure(current) > width)
            {
                int n = current.Length - 1;
                while (n > 1 && measure(current[..n]) > width)
                    n--;
                yield return current[..n];
                current = current[n..];
            }
        }
        yield return current;
    }
}
