// Small stand-in for the Syncfusion PDF library (Syncfusion.Pdf.Parsing), written for the
// LorriNex project. Reading a PDF and finding text in it is handed to PdfPig.
using System.Drawing;
using System.Text;
using UglyToad.PdfPig.Content;
using PigDocument = UglyToad.PdfPig.PdfDocument;

namespace Syncfusion.Pdf.Parsing;

/// <summary>An existing PDF, read from a stream. Rectangles are in points, origin at the page's top left.</summary>
public sealed class PdfLoadedDocument : IDisposable
{
    private readonly PigDocument _document;

    /// <summary>Reads the whole stream from position 0; the stream is left open.</summary>
    public PdfLoadedDocument(Stream stream)
    {
        var copy = new MemoryStream();
        stream.Position = 0;
        stream.CopyTo(copy);
        _document = PigDocument.Open(copy.ToArray());
        Pages = new PdfLoadedPageCollection(_document);
    }

    public PdfLoadedPageCollection Pages { get; }

    /// <summary>Every place of <paramref name="searchText"/>, by zero-based page index.</summary>
    public bool FindText(string searchText, out Dictionary<int, List<RectangleF>> matchRect)
    {
        matchRect = new Dictionary<int, List<RectangleF>>();
        for (int i = 0; i < Pages.Count; i++)
        {
            var found = Pages[i].Find(searchText);
            if (found.Count > 0)
                matchRect[i] = found;
        }
        return matchRect.Count > 0;
    }

    /// <summary>Every place of each of <paramref name="searchItems"/>, by zero-based page index.</summary>
    public bool FindText(List<string> searchItems, out Dictionary<int, List<MatchedItem>> searchResult)
    {
        searchResult = new Dictionary<int, List<MatchedItem>>();
        for (int i = 0; i < Pages.Count; i++)
        {
            var items = new List<MatchedItem>();
            foreach (var text in searchItems)
                items.AddRange(Pages[i].Find(text).Select(r => new MatchedItem(text, r, i)));
            if (items.Count > 0)
                searchResult[i] = items;
        }
        return searchResult.Count > 0;
    }

    public void Dispose() => _document.Dispose();
}

/// <summary>One hit of a search: the text searched for and where it sits.</summary>
public sealed class MatchedItem
{
    internal MatchedItem(string text, RectangleF bounds, int pageIndex)
    {
        Text = text;
        Bounds = bounds;
        PageIndex = pageIndex;
    }

    public string Text { get; }
    public RectangleF Bounds { get; }
    public int PageIndex { get; }
}

public sealed class PdfLoadedPageCollection
{
    private readonly PdfLoadedPage[] _pages;

    internal PdfLoadedPageCollection(PigDocument document) =>
        _pages = Enumerable.Range(1, document.NumberOfPages).Select(n => new PdfLoadedPage(document, n)).ToArray();

    public int Count => _pages.Length;

    public PdfLoadedPage this[int index] => _pages[index];
}

public sealed class PdfLoadedPage
{
    private readonly PigDocument _document;
    private readonly int _number;
    private Page? _page;
    private List<List<Letter>>? _lines;

    internal PdfLoadedPage(PigDocument document, int number)
    {
        _document = document;
        _number = number;
    }

    private Page Page => _page ??= _document.GetPage(_number);

    /// <summary>The page's letters grouped in lines (a new line starts where the baseline moves).</summary>
    private List<List<Letter>> Lines
    {
        get
        {
            if (_lines != null)
                return _lines;
            _lines = new List<List<Letter>>();
            List<Letter>? line = null;
            foreach (var letter in Page.Letters)
            {
                var prev = line?.LastOrDefault();
                double tolerance = Math.Max(1, 0.3 * Math.Max(letter.PointSize, prev?.PointSize ?? 0));
                if (line == null || prev == null || Math.Abs(letter.StartBaseLine.Y - prev.StartBaseLine.Y) > tolerance)
                    _lines.Add(line = new List<Letter>());
                line.Add(letter);
            }
            return _lines;
        }
    }

    /// <summary>The page text, line by line; a space is put where letters stand clearly apart.</summary>
    public string ExtractText()
    {
        var sb = new StringBuilder();
        foreach (var line in Lines)
        {
            Letter? prev = null;
            foreach (var letter in line)
            {
                bool gap = prev != null && letter.StartBaseLine.X - prev.EndBaseLine.X > 0.25 * Math.Max(1, letter.PointSize);
                if (gap && !string.IsNullOrWhiteSpace(prev!.Value) && !string.IsNullOrWhiteSpace(letter.Value))
                    sb.Append(' ');
                sb.Append(letter.Value);
                prev = letter;
            }
            sb.Append('\n');
        }
        return sb.ToString();
    }

    /// <summary>
    /// Finds the text within single lines. Whitespace is left out on both sides, so a tag that
    /// PdfPig splits into several letters or words is still found.
    /// </summary>
    internal List<RectangleF> Find(string searchText)
    {
        var result = new List<RectangleF>();
        string needle = string.Concat(searchText.Where(c => !char.IsWhiteSpace(c)));
        if (needle.Length == 0)
            return result;

        foreach (var line in Lines)
        {
            var text = new StringBuilder();
            var owner = new List<Letter>(); // owner[i] is the letter that text[i] comes from
            foreach (var letter in line)
                foreach (char c in letter.Value)
                    if (!char.IsWhiteSpace(c))
                    {
                        text.Append(c);
                        owner.Add(letter);
                    }

            string hay = text.ToString();
            for (int at = hay.IndexOf(needle, StringComparison.Ordinal); at >= 0;
                 at = hay.IndexOf(needle, at + needle.Length, StringComparison.Ordinal))
                result.Add(ToTopLeft(owner.GetRange(at, needle.Length)));
        }
        return result;
    }

    private RectangleF ToTopLeft(List<Letter> letters)
    {
        double left = letters.Min(l => Math.Min(l.StartBaseLine.X, l.GlyphRectangle.Left));
        double right = letters.Max(l => Math.Max(l.EndBaseLine.X, l.GlyphRectangle.Right));
        double top = letters.Max(l => Math.Max(l.GlyphRectangle.Top, l.StartBaseLine.Y));
        double bottom = letters.Min(l => Math.Min(l.GlyphRectangle.Bottom, l.StartBaseLine.Y));
        return new RectangleF((float)left, (float)(Page.Height - top), (float)(right - left), (float)(top - bottom));
    }
}
