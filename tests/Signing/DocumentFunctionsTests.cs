/*
 * Checks how DocumentFunctions finds tags in a PDF built with PdfPig. MakePdf writes texts at
 * known baselines on two A4 pages, and the tests compare the positions found with those points
 * turned from the PDF's bottom-left origin to a top-left one.
 */
using System.Globalization;
using LorriNex.Core.Signing.Functions;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;

namespace LorriNex.Tests.Signing;

public class DocumentFunctionsTests
{
    private const double PageHeight = 842; // A4, in points

    /// <summary>Two A4 pages of 12pt Helvetica; each text's baseline starts at the given point.</summary>
    private static MemoryStream MakePdf(params (int page, string text, double x, double y)[] texts)
    {
        var builder = new PdfDocumentBuilder();
        var font = builder.AddStandard14Font(Standard14Font.Helvetica);
        var pages = new[] { builder.AddPage(PageSize.A4), builder.AddPage(PageSize.A4) };
        // The page number is 1-based.
        foreach (var (page, text, x, y) in texts)
            pages[page - 1].AddText(text, 12, new PdfPoint(x, y), font);
        return new MemoryStream(builder.Build());
    }

    /// <summary>
    /// Coordinates come back as strings in invariant culture.
    /// </summary>
    private static double Parse(string value) => double.Parse(value, CultureInfo.InvariantCulture);

    [Fact]
    public void TagsAreFoundWithPageAndTopLeftPosition()
    {
        using var pdf = MakePdf((1, "Sign: SIGNHERE1", 100, 700), (2, "SIGNHERE1", 300, 400),
            (1, "S1Name", 100, 600), (2, "{{S1Name}}", 100, 500), (1, "{{S1Date:150}}", 100, 300));

        // The tag is found inside a longer text on page 1 and on its own on page 2, one field
        // each; on page 1 the X lies past the "Sign: " prefix, hence 130 to 140 rather than 100.
        var fields = DocumentFunctions.FindFields(pdf, "SIGNHERE1");
        Assert.Equal(new[] { 1, 2 }, fields.Select(f => f.PageNumber));
        Assert.InRange(Parse(fields[0].XCoordinate), 130, 140);
        // The page height minus the baseline, less up to the 12pt font size, gives the tag's top
        // edge.
        Assert.InRange(Parse(fields[0].YCoordinate), PageHeight - 700 - 12, PageHeight - 700);
        Assert.InRange(Parse(fields[1].XCoordinate), 299, 301);
        Assert.InRange(Parse(fields[1].YCoordinate), PageHeight - 400 - 12, PageHeight - 400);

        // Only the tag inside its codes counts; the text field sits 5 points above the tag.
        var tag = Assert.Single(DocumentFunctions.FindFields(pdf, "{{S1Name}}"));
        var text = Assert.Single(DocumentFunctions.FindTextFields(pdf, "S1Name", "{{", "}}", 2));
        Assert.Equal(2, text.PageNumber);
        Assert.Equal(tag.XCoordinate, text.XCoordinate);
        // Compared to three decimal places.
        Assert.Equal(Parse(tag.YCoordinate) - 5, Parse(text.YCoordinate), 3);
        // A tag without a length gets the default 200, and the type is the number passed in.
        Assert.Equal(200, text.TextFieldLength);
        Assert.Equal("2", text.TextFieldType);

        // The digits after the colon give the field's length.
        var sized = Assert.Single(DocumentFunctions.FindTextFieldsRegex(pdf, "{{S1Date:(\\d+)}}", 4));
        Assert.Equal(1, sized.PageNumber);
        Assert.InRange(Parse(sized.XCoordinate), 99, 101);
        Assert.InRange(Parse(sized.YCoordinate), PageHeight - 300 - 12, PageHeight - 300);
        Assert.Equal(150, sized.TextFieldLength);
        Assert.Equal("4", sized.TextFieldType);
    }
}
