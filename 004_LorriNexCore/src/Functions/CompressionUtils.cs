/*
 * Compresses strings to base64 text and back using UTF-8, GZip and a 4-byte length prefix that
 * tells the reader how large a buffer to allocate. The string methods wrap the byte methods, so
 * output from Compress round-trips through Decompress.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace LorriNex.Core.Functions;

public static class CompressionUtils
{
    public static string Decompress(string input)
    {
        var decompressedBytes =
            Decompress(
                Convert.FromBase64String(input)); // Make sure to convert the input from Base64 if necessary
        return Encoding.UTF8.GetString(decompressedBytes);
    }

    public static string Compress(string input)
    {
        var compressedBytes = Compress(Encoding.UTF8.GetBytes(input));
        return Convert.ToBase64String(compressedBytes); // Return as Base64 string
    }

    private static byte[] Decompress(byte[] input)
    {
        using var compressedStream = new MemoryStream(input);

        // Read the uncompressed data length from the start
        var lengthBuffer = new byte[4];
        // The prefix is in the machine's byte order via BitConverter, so both sides must share it;
        // for the two-byte string "hi" it is 02 00 00 00 on a little-endian machine.
        compressedStream.Read(lengthBuffer, 0, 4);
        var uncompressedLength = BitConverter.ToInt32(lengthBuffer, 0);

        using var gzipStream = new GZipStream(compressedStream, CompressionMode.Decompress);
        // The buffer size trusts the prefix. If the gzip data ends early, the loop stops and the
        // rest of the buffer stays zero.
        var decompressedBuffer = new byte[uncompressedLength];
        var totalRead = 0;
        while (totalRead < uncompressedLength)
        {
            var read = gzipStream.Read(decompressedBuffer, totalRead, uncompressedLength - totalRead);
            if (read == 0)
            {
                break;
            }

            totalRead += read;
        }

        return decompressedBuffer;
    }

    private static byte[] Compress(byte[] input)
    {
        using var resultStream = new MemoryStream();

        // Write the length of the uncompressed byte array
        var lengthBytes = BitConverter.GetBytes(input.Length);
        resultStream.Write(lengthBytes, 0, 4);

        // The gzip stream is disposed before ToArray so its final block and footer are in
        // resultStream. MemoryStream.ToArray still works after that dispose closes the inner
        // stream.
        using (var gzipStream = new GZipStream(resultStream, CompressionMode.Compress))
        {
            gzipStream.Write(input, 0, input.Length);
            gzipStream.Flush();
        }

        return resultStream.ToArray();
    }
}
