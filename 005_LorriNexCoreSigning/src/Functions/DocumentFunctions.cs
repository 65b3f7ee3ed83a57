/*
 * Finds placeholder tags in a PDF stream with Syncfusion text search and turns each hit into a
 * record of its page and coordinates. FindFields and FindTextFields search for one literal string.
 * FindTextFieldsRegex first collects the distinct regex matches from the text of all pages, then
 * searches for those strings to find where they are. Each method opens and disposes its own loaded
 * document, turns zero-based page indexes into one-based numbers, writes coordinates in the
 * invariant culture and filters results through Distinct.
 */
using LorriNex.Core.Functions;
using LorriNex.Core.Interfaces;
using LorriNex.Core.Models.Configs;
using LorriNex.Core.Signing.Models;
using System;
using System.IO;
using System.Linq;
using Syncfusion.Pdf;
using System.Collections.Generic;
using Syncfusion.Pdf.Parsing;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Diagnostics;
using System.Reflection;

namespace LorriNex.Core.Signing.Functions;

public class DocumentFunctions
    {
    /// <summary>
    /// Returns an empty list when the tag is absent. Each matched rectangle becomes one record, so
    /// a tag found twice on a page gives two entries.
    /// </summary>
    public static List<DocumentTagFieldInformation> FindFields(Stream fileStream, string tagName)
    {
        List<DocumentTagFieldInformation> documentTagFieldInformations = new List<DocumentTagFieldInformation>();

        using (var pdfLoadedDocument = new PdfLoadedDocument(fileStream))
        {
            // FindText keys rectangles by zero-based page index, hence page + 1. The invariant
            // culture fixes the decimal point, so an X of 12.5 is written as "12.5" on any locale.
            if (pdfLoadedDocument.FindText(tagName, out var matchRects) && matchRects.Count >= 1)
                foreach (var (page, bounds) in matchRects)
                    documentTagFieldInformations.AddRange(bounds.Select(b => new DocumentTagFieldInformation { PageNumber = page + 1, XCoordinate = b.X.ToString(CultureInfo.InvariantCulture), YCoordinate = b.Y.ToString(CultureInfo.InvariantCulture) }));
        }

        // Distinct relies on the equality defined by DocumentTagFieldInformation.
        documentTagFieldInformations = documentTagFieldInformations.Distinct().ToList();
        
        return documentTagFieldInformations;
    }

    /// <summary>
    /// Searches for startCode + tagName + endCode, so "{{", "name" and "}}" search for "{{name}}".
    /// Every hit gets a fixed length of 200 and the type number as a string.
    /// </summary>
    public static IEnumerable<DocumentTagTextFieldInformation> FindTextFields(Stream fileStream, string tagName, string startCode, string endCode, int type)
    {
        var sw = new Stopwatch();
        sw.Start();

        List<DocumentTagTextFieldInformation> documentTagTextFieldInformations = new List<DocumentTagTextFieldInformation>();

        using (var pdfLoadedDocument = new PdfLoadedDocument(fileStream))
        {
            if (pdfLoadedDocument.FindText($"{startCode}{tagName}{endCode}", out var matchRects) && matchRects.Count >= 1)
                foreach (var (page, bounds) in matchRects)
                {
                    // Y is moved up by 5, so a hit at Y 100 is stored as "95".
                    documentTagTextFieldInformations.AddRange(bounds.Select(b => new DocumentTagTextFieldInformation { PageNumber = page + 1, XCoordinate = b.X.ToString(CultureInfo.InvariantCulture), YCoordinate = (b.Y - 5).ToString(CultureInfo.InvariantCulture), TextFieldLength = 200, TextFieldType = $"{type}" }));
                }

        }

        documentTagTextFieldInformations = documentTagTextFieldInformations.Distinct().ToList();
        sw.Stop();
        // The elapsed time is logged in the "g" format, with the entry assembly and "-NOCODE-".
        LorriNex.Core.Functions.Logger.LogMessage($"FindTextFields ({startCode}{tagName}{endCode}) took {sw.Elapsed:g}", Assembly.GetEntryAssembly(), "-NOCODE-");
        return documentTagTextFieldInformations;
    }

    /// <summary>
    /// Works in two passes because regex matches carry no page positions: the regex finds which
    /// literal strings occur, then FindText locates them.
    /// </summary>
    public static IEnumerable<DocumentTagTextFieldInformation> FindTextFieldsRegex(Stream fileStream, string regexTag, int type)
    {
        var sw = new Stopwatch();
        sw.Start();
        List<DocumentTagTextFieldInformation> documentTagTextFieldInformations = new List<DocumentTagTextFieldInformation>();
        using (var pdfLoadedDocument = new PdfLoadedDocument(fileStream))
        {
            // The text of all pages is joined with no separator between them.
            string pdfText = "";
            for (int i = 0; i < pdfLoadedDocument.Pages.Count; i++)
                pdfText += pdfLoadedDocument.Pages[i].ExtractText();

            var r = new Regex(regexTag);
            var matches = r.Matches(pdfText);
            // Each distinct string is searched only once, because FindText already reports every
            // occurrence.
            var distinctMatches = new List<string>();
            for (int i = 0; i < matches.Count; i++)
            {
                if (!distinctMatches.Contains(matches[i].Value))
                    distinctMatches.Add(matches[i].Value);
            }

            // The Count check skips FindText when the regex matched nothing.
            if (distinctMatches.Count > 0 && pdfLoadedDocument.FindText(distinctMatches, out var searchResult) && searchResult.Count >= 1)
                foreach (var (page, items) in searchResult)
                {
                    foreach (var item in items)
                    {
                        // The length comes from the regex's first group (the digits of
                        // {{tag:digits}}); without a numeric group it stays 200.
                        var match = r.Match(item.Text);
                        
                        int length = 200;

                        // Only the first capture of group 1 is read. With a group capturing "150",
                        // the length becomes 150.
                        if(match.Groups.Count > 1 && match.Groups[1].Captures.Count > 0 && int.TryParse(match.Groups[1].Captures[0].Value, out int l))
                        {
                            length = l;
                        }
                        // Unlike FindTextFields, Y is stored without the upward shift.
                        documentTagTextFieldInformations.Add(new DocumentTagTextFieldInformation { PageNumber = page + 1, XCoordinate = item.Bounds.X.ToString(CultureInfo.InvariantCulture) , YCoordinate = item.Bounds.Y.ToString(CultureInfo.InvariantCulture), TextFieldLength = length, TextFieldType = $"{type}" });
                    }
                }
        }

        documentTagTextFieldInformations = documentTagTextFieldInformations.Distinct().ToList();

        sw.Stop();
        LorriNex.Core.Functions.Logger.LogMessage($"FindTextFieldsRegex ({regexTag}) took {sw.Elapsed:g}", Assembly.GetEntryAssembly(), "-NOCODE-");
        return documentTagTextFieldInformations;
    }
}
