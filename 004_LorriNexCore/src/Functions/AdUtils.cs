/*
 * Decrypts a Base64 cookie string with AES and returns the plaintext as text. The public method
 * decodes the Base64 and calls the private AES helper with a fixed key string.
 */
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace LorriNex.Core.Functions;

public class AdUtils
{
    public static string DecryptSfCookie(string encryptedB64)
    {
        // Convert.FromBase64String throws FormatException on malformed input, and the exception is
        // not caught here.
        var aesDecrypted =  AesDecryption(Convert.FromBase64String(encryptedB64), "PLACEHOLDERKEY16");
        // Encoding.Default is the platform default encoding (UTF-8 on .NET Core), so the bytes are
        // read as text in that encoding.
        return Encoding.Default.GetString(aesDecrypted);

    }

    private static byte[] AesDecryption(byte[] message, string encryptionKey)
    {
        var keyBytes = Encoding.ASCII.GetBytes(encryptionKey);
        var pwKey = new ParametersWithIV(ParameterUtilities.CreateKeyParameter("AES", keyBytes), keyBytes);
        // CFB mode with NoPadding gives plaintext the same length as the ciphertext, so no padding
        // is stripped.
        var cipher = CipherUtilities.GetCipher("AES/CFB/NoPadding");
        cipher.Init(false, pwKey);
        return cipher.DoFinal(message);
    }
}
