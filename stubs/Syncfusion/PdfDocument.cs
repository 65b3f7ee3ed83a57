// Small stand-in for the Syncfusion PDF library (Syncfusion.Pdf), written for the LorriNex
// project. The PDF bytes it holds are made with PdfPig (see DocToPDFConverter.cs).
namespace Syncfusion.Pdf;

/// <summary>A finished PDF, as produced by the DocToPDFConverter stand-in.</summary>
public sealed class PdfDocument
{
    private byte[]? _bytes;

    internal PdfDocument(byte[] bytes) => _bytes = bytes;

    /// <summary>Kept for the callers; every instance here is independent, so it changes nothing.</summary>
    public static bool EnableThreadSafe { get; set; }

    public void Save(Stream stream)
    {
        if (_bytes == null)
            throw new ObjectDisposedException(nameof(PdfDocument));
        stream.Write(_bytes, 0, _bytes.Length);
    }

    public void Close() => _bytes = null;
}
