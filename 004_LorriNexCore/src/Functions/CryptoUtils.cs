using System.Security.Cryptography;
using System.Text;

namespace LorriNex.Core.Functions;

public static class CryptoUtils
{
    private const string Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

    /// <summary>
    /// Pads with spaces until its UTF-8 byte count is a multiple of the given length.
    /// </summary>
    public static string PadStringMod(string input, int mod)
    {
        return input.PadRight(input.Length + (mod - Encoding.UTF8.GetByteCount(input) % mod) % mod);
    }

    public static string RandomString(int length)
    {
        return RandomNumberGenerator.GetString(Alphabet, length);
    }

    /// <summary>
    /// Encrypts with this machine's key and a random IV; the IV leads the base64 text.
    /// </summary>
    public static string EncryptSfText(this string text)
    {
        using var aes = Aes.Create();
        aes.Key = Encoding.UTF8.GetBytes(InteractionUtils.GetAesSafeMachineId());
        aes.GenerateIV();
        var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV);
        return Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
    }

    public static string DecryptSfText(string encrypted)
    {
        var data = Convert.FromBase64String(encrypted);
        using var aes = Aes.Create();
        aes.Key = Encoding.UTF8.GetBytes(InteractionUtils.GetAesSafeMachineId());
        return Encoding.UTF8.GetString(aes.DecryptCbc(data[16..], data[..16]));
    }
}
