// Small stand-in for the Syncfusion Word library (Syncfusion.DocIO, Syncfusion.DocIO.DLS), written
// for the LorriNex project. Opening a .docx and finding / replacing text is handed to the
// Open XML SDK (DocumentFormat.OpenXml).
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using WText = DocumentFormat.OpenXml.Wordprocessing.Text;

namespace Syncfusion.DocIO
{
    public enum FormatType
    {
        Docx,
    }
}

namespace Syncfusion.DocIO.DLS
{
    /// <summary>
    /// A Word document held in memory. Text is searched per paragraph on the paragraph's
    /// concatenated text, so a key split over several runs is still found.
    /// </summary>
    public sealed class WordDocument : IDisposable
    {
        private readonly MemoryStream _data = new();
        private readonly WordprocessingDocument _package;

        /// <summary>Reads the whole stream from position 0; the stream is left open.</summary>
        public WordDocument(Stream stream, FormatType type)
        {
            stream.Position = 0;
            stream.CopyTo(_data);
            _data.Position = 0;
            _package = WordprocessingDocument.Open(_data, true);
        }

        /// <summary>Kept for the callers; charts are not drawn by the converter stand-in.</summary>
        public global::Syncfusion.OfficeChartToImageConverter.ChartToImageConverter? ChartToImageConverter { get; set; }

        /// <summary>The first match in body, headers or footers, or null.</summary>
        public TextSelection? Find(string given, bool caseSensitive, bool wholeWord)
        {
            foreach (var paragraph in AllParagraphs())
            {
                int at = IndexOf(new ParagraphText(paragraph).Text, given, 0, caseSensitive, wholeWord);
                if (at >= 0)
                    return new TextSelection(paragraph, at, given);
            }
            return null;
        }

        /// <summary>Replaces every match with the text of <paramref name="textPart"/>; the text takes the formatting of the run it lands in.</summary>
        public int Replace(string given, TextBodyPart textPart, bool caseSensitive, bool wholeWord, bool saveFormatting)
        {
            string value = Normalize(textPart.Text);
            int count = 0;
            foreach (var paragraph in AllParagraphs())
            {
                int at = 0;
                while ((at = IndexOf(new ParagraphText(paragraph).Text, given, at, caseSensitive, wholeWord)) >= 0)
                {
                    ReplaceRange(paragraph, at, given.Length, value);
                    at += value.Length;
                    count++;
                }
            }
            return count;
        }

        public void Dispose()
        {
            _package.Dispose();
            _data.Dispose();
        }

        /// <summary>The body's paragraphs (tables included) as text lines, for the converter.</summary>
        internal IEnumerable<string> GetBodyLines()
        {
            var body = _package.MainDocumentPart?.Document?.Body;
            if (body == null)
                yield break;
            foreach (var paragraph in body.Descendants<Paragraph>())
                foreach (var line in new ParagraphText(paragraph).Text.Split('\n'))
                    yield return line.Replace("\t", "    ");
        }

        private List<Paragraph> AllParagraphs()
        {
            var main = _package.MainDocumentPart;
            var roots = new List<OpenXmlElement?> { main?.Document };
            if (main != null)
            {
                roots.AddRange(main.HeaderParts.Select(h => (OpenXmlElement?)h.Header));
                roots.AddRange(main.FooterParts.Select(f => (OpenXmlElement?)f.Footer));
            }
            return roots.Where(r => r != null).SelectMany(r => r!.Descendants<Paragraph>()).ToList();
        }

        internal static string Normalize(string text) => text.Replace("\r\n", "\n").Replace('\r', '\n');

        /// <summary>
        /// Ordinal search. With <paramref name="wholeWord"/>, a key that starts (ends) with a letter,
        /// digit or '_' may not have such a character just before (after) it.
        /// </summary>
        private static int IndexOf(string text, string given, int start, bool caseSensitive, bool wholeWord)
        {
            if (given.Length == 0)
                return -1;
            var comparison = caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            static bool IsWordChar(char c) => char.IsLetterOrDigit(c) || c == '_';
            for (int at = text.IndexOf(given, start, comparison); at >= 0; at = text.IndexOf(given, at + 1, comparison))
            {
                int end = at + given.Length;
                bool badStart = IsWordChar(given[0]) && at > 0 && IsWordChar(text[at - 1]);
                bool badEnd = IsWordChar(given[^1]) && end < text.Length && IsWordChar(text[end]);
                if (!wholeWord || (!badStart && !badEnd))
                    return at;
            }
            return -1;
        }

        /// <summary>
        /// Replaces characters [start, start+length) of the paragraph's text with <paramref name="value"/>.
        /// The value goes into the first text element touched; '\n' in it becomes a line break.
        /// </summary>
        internal static void ReplaceRange(Paragraph paragraph, int start, int length, string value)
        {
            int end = start + length;
            bool placed = false;
            foreach (var (element, pieceStart, piece) in new ParagraphText(paragraph).Pieces)
            {
                int pieceEnd = pieceStart + piece.Length;
                if (pieceEnd <= start || pieceStart >= end)
                    continue;
                if (element is WText text)
                {
                    string before = piece[..Math.Max(0, start - pieceStart)];
                    string after = piece[Math.Min(piece.Length, end - pieceStart)..];
                    SetText(text, placed ? before + after : before + value + after);
                }
                else
                {
                    // A break or tab inside the matched range.
                    if (!placed)
                    {
                        var inserted = new WText();
                        element.InsertBeforeSelf(inserted);
                        SetText(inserted, value);
                    }
                    element.Remove();
                }
                placed = true;
            }
        }

        private static void SetText(WText text, string value)
        {
            var lines = value.Split('\n');
            text.Text = lines[0];
            text.Space = SpaceProcessingModeValues.Preserve;
            OpenXmlElement last = text;
            foreach (var line in lines.Skip(1))
            {
                last = last.InsertAfterSelf(new Break());
                last = last.InsertAfterSelf(new WText(line) { Space = SpaceProcessingModeValues.Preserve });
            }
        }
    }

    /// <summary>
    /// A paragraph's text as one string, built from its own text, break and tab elements (those of
    /// nested paragraphs, e.g. in text boxes, belong to the nested paragraph).
    /// </summary>
    internal sealed class ParagraphText
    {
        public readonly List<(OpenXmlElement Element, int Start, string Text)> Pieces = new();
        public readonly string Text;

        public ParagraphText(Paragraph paragraph)
        {
            var sb = new System.Text.StringBuilder();
            foreach (var element in paragraph.Descendants())
            {
                string? piece = element switch
                {
                    WText t => t.Text,
                    Break or CarriageReturn => "\n",
                    TabChar => "\t",
                    _ => null,
                };
                if (piece == null || element.Ancestors<Paragraph>().First() != paragraph)
                    continue;
                Pieces.Add((element, sb.Length, piece));
                sb.Append(piece);
            }
            Text = sb.ToString();
        }
    }

    /// <summary>A found piece of text in one paragraph.</summary>
    public sealed class TextSelection
    {
        internal TextSelection(Paragraph paragraph, int start, string text)
        {
            Paragraph = paragraph;
            Start = start;
            SelectedText = text;
        }

        internal Paragraph Paragraph { get; }
        internal int Start { get; }
        internal string SelectedText { get; set; }

        /// <summary>The number of ranges in the selection; always one here.</summary>
        public int Count => 1;

        public WTextRange GetAsOneRange() => new(this);
    }

    /// <summary>The selected text as one range; setting <see cref="Text"/> writes it into the document.</summary>
    public sealed class WTextRange
    {
        private readonly TextSelection _selection;

        internal WTextRange(TextSelection selection) => _selection = selection;

        public string Text
        {
            get => _selection.SelectedText;
            set
            {
                string text = WordDocument.Normalize(value ?? "");
                WordDocument.ReplaceRange(_selection.Paragraph, _selection.Start, _selection.SelectedText.Length, text);
                _selection.SelectedText = text;
            }
        }
    }

    /// <summary>A piece of text to put in place of other text (see <see cref="WordDocument.Replace"/>).</summary>
    public sealed class TextBodyPart
    {
        public TextBodyPart(TextSelection selection) => Text = selection.SelectedText;

        internal string Text { get; }
    }
}
