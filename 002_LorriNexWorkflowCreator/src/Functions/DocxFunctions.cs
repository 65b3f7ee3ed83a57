/*
 * Fills placeholders in a Word document and renders the result to a PDF under the data directory,
 * returning the new file's path. Each key in the replacement map is searched for in the document
 * and replaced by its value after ComputeActualValue expands date and escape markers.
 */
using LorriNex.Core.Functions;
using LorriNex.Core.Interfaces;
using LorriNex.Core.Models;
using Syncfusion.DocIO.DLS;
using Syncfusion.DocToPDFConverter;
using Syncfusion.Licensing;
using Syncfusion.OfficeChartToImageConverter;
using Syncfusion.Pdf;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace LorriNex.WorkflowCreator.Functions;

public class DocxFunctions
{
    private static void Init()
    {
        SyncfusionLicenseProvider.RegisterLicense(
                                                  "YOUR-SYNCFUSION-LICENSE-KEY"
                                                 );
    }

    public static string ReplaceDocxText(string filename, Dictionary<string, string> replacementValues)
    {
        Init();
        Stopwatch sw = new();
        sw.Start();
        PdfDocument.EnableThreadSafe = true;
        MemoryStream ms = new();
        // The file is copied into memory and its handle released at once, opened with shared read
        // so other readers aren't blocked.
        using (FileStream fs = new(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            fs.CopyTo(ms);
        }

        //Loads an existing Word document.
        WordDocument doc = new(ms, Syncfusion.DocIO.FormatType.Docx);

        foreach (var (replaceFrom, replaceTo) in replacementValues)
        {
            TextSelection? selections = doc.Find(replaceFrom, true, true);

            if (selections?.Count > 0)
            {
                // The first match is rewritten with the computed value, then wrapped as a body
                // part that replaces the key's occurrences, so they all get the same computed
                // text.
                selections.GetAsOneRange().Text = ComputeActualValue(replaceTo);

                var text = new TextBodyPart(selections);
                doc.Replace(replaceFrom, text, true, true, true);
            }
        }

        DocToPDFConverter converter = new();
        doc.ChartToImageConverter = new ChartToImageConverter();
        converter.Settings.EnableFastRendering = true;

        PdfDocument pdfDocument = converter.ConvertToPDF(doc);
        converter.Dispose();
        doc.Dispose();
        var dataDir = CommonVars.DataDir + "sfwctemp";
        Directory.CreateDirectory(dataDir);
        // The output name is the source name plus an eight-character random suffix, placed in
        // sfwctemp under DataDir, which is created if missing.
        var saveTo = $"{dataDir}/{Path.GetFileNameWithoutExtension(filename)}-{CryptoUtils.RandomString(8).ReplaceIllegalChars(" ")}.pdf".GetAvailableFileName();
        FileStream fileStreamOutput = new(saveTo, FileMode.Create);
        pdfDocument.Save(fileStreamOutput);
        pdfDocument.Close();
        fileStreamOutput.Flush();
        fileStreamOutput.Close();
        sw.Stop();

        Logger.LogMessage($"conversion took {sw.Elapsed:g}", Assembly.GetEntryAssembly(), "-NOCODE-");

        return saveTo;
    }

    /// <summary>
    /// Text containing the literal \d marker becomes the current time, formatted with whatever
    /// follows the first colon, so \d:yyyy gives the current year. With no colon or an invalid
    /// pattern, the pattern dd MMMM yyyy is used. In other text, \c becomes a comma and \n a
    /// newline.
    /// </summary>
    private static string ComputeActualValue(string rawInput)
    {
        var result = rawInput;
        if (rawInput.Contains("\\d"))
        {
            try
            {
                var splitDate = rawInput.Split(":", 2);
                var formatString = splitDate[1];
                result = DateTime.Now.ToString(formatString);
            }
            catch (Exception)
            {
                result = DateTime.Now.ToString("dd MMMM yyyy");
            }
            return result;
        }

        result = result.Replace("\\c", ",");
        result = result.Replace("\\n", "\n");
        return result;
    }
}
