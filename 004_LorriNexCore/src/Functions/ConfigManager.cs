/*
 * Stores config objects as encrypted files under CommonVars.ConfigDir. UpdateConfig serializes to
 * JSON, pads the text, encrypts it with AES keyed from InteractionUtils.GetAesSafeMachineId and
 * writes base64 text; GetConfigData reverses those steps. When a file is missing or unreadable,
 * GetConfigData moves any existing file to a .bak name, writes the type's DefaultData and tries
 * again.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using LorriNex.Core.Interfaces;
using LorriNex.Core.Models;

namespace LorriNex.Core.Functions;

public static class ConfigManager
{
    private static byte[] AesIv => Encoding.UTF8.GetBytes("REPLACE_ME_IV_16");

    public static async Task UpdateConfig(IConfigFile config)
    {
        // FileName is appended directly, so ConfigDir must end with a path separator.
        var configPath = CommonVars.ConfigDir + config.FileName;

        // The JSON is padded to a multiple of 16, the AES block size, because the cipher uses zero
        // padding.
        var dataSerialized =
            CryptoUtils.PadStringMod(JsonConvert.SerializeObject(config), 16);

        using var aes = Aes.Create();
        if (aes == null)
            return;

        aes.Padding = PaddingMode.Zeros;

        // The UTF-8 bytes of this id become the key, so they must be a valid AES key length of 16,
        // 24 or 32 bytes.
        aes.Key = Encoding.UTF8.GetBytes(InteractionUtils.GetAesSafeMachineId());
        aes.IV = AesIv;
        using var encrypt = aes.CreateEncryptor(aes.Key, aes.IV);

        await using var resultStream = new MemoryStream();

        await using var aesStream = new CryptoStream(resultStream, encrypt, CryptoStreamMode.Write);
        aesStream.Write(Encoding.UTF8.GetBytes(dataSerialized));
        // FlushFinalBlock must run before ToArray, or the last block would be missing from the
        // written file.
        aesStream.FlushFinalBlock();
        await File.WriteAllTextAsync(configPath, Convert.ToBase64String(resultStream.ToArray()));

        aesStream.Flush();
        resultStream.Flush();
    }

    public static T GetConfigData<T>(T config) where T : IConfigFile
    {
        // Allows up to ten attempts. An IOException, such as a file held by a concurrent write,
        // waits 100 ms and retries without touching the file.
        var loadLoops = 0;
        while (loadLoops < 10)
        {
            var configPath = CommonVars.ConfigDir + config.FileName;
            var hasException = false;
            if (File.Exists(configPath))
            {
                using var aes = Aes.Create();
                if (aes != null)
                    try
                    {
                        aes.Padding = PaddingMode.Zeros;
                        aes.Key = Encoding.UTF8.GetBytes(InteractionUtils.GetAesSafeMachineId());
                        aes.IV = AesIv;

                        using var decrypt = aes.CreateDecryptor(aes.Key, aes.IV);
                        using var resultStream = new MemoryStream();

                        using (var aesStream = new CryptoStream(resultStream, decrypt, CryptoStreamMode.Write))
                        {
                            var pureData = File.ReadAllText(configPath);
                            aesStream.Write(Convert.FromBase64String(pureData));
                        }

                        var json = Encoding.UTF8.GetString(resultStream.ToArray());
                        return JsonConvert.DeserializeObject<T>(json);
                    }
                    catch (IOException _)
                    {
                        Thread.Sleep(100);
                    }
                    catch (Exception e)
                    {
                        // Any other failure, such as bad base64 or JSON that will not parse, leads
                        // to the file being replaced with defaults below.
                        hasException = true;
                        Console.Error.WriteLine(e);
                    }
            }
            else
            {
                // A missing file also leads to a default file being written.
                hasException = true;
            }

            loadLoops++;
            if (!hasException)
                continue;

            CreateConfig(config);
        }

        // Reached only after ten attempts without a successful read; DefaultData is then cast to
        // T.
        return (T)config.DefaultData;
    }

    private static void CreateConfig(IConfigFile config)
    {
        if (!Directory.Exists(CommonVars.ConfigDir))
            Directory.CreateDirectory(CommonVars.ConfigDir);

        var configPath = CommonVars.ConfigDir + config.FileName;

        if (File.Exists(configPath))
            File.Move(configPath, (configPath + ".bak").GetAvailableFileName(), true);

        // Blocks until the default data is written, so the next attempt in GetConfigData can read
        // the file.
        Task.Run(() => UpdateConfig(config.DefaultData)).Wait();
    }
}
