/*
 * Derives a string key bound to this machine from the Linux machine-id files or, if neither holds
 * an id, from the machine and user names.
 */
using System.Security.Cryptography;
using System.Text;

namespace LorriNex.Core.Functions;

public static class InteractionUtils
{
    /// <summary>
    /// A stable 32-character AES key from this machine's identity.
    /// </summary>
    public static string GetAesSafeMachineId()
    {
        var identity = new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" }
            .Where(File.Exists)
            .Select(file => File.ReadAllText(file).Trim())
            .FirstOrDefault(id => id.Length > 0) ?? Environment.MachineName + Environment.UserName;
        // The SHA-256 hex string is 64 uppercase characters long, and only its first 32 are kept.
        return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(identity)))[..32];
    }
}
