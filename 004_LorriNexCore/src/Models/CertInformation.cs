/*
 * Flattens an X509Certificate2 into a plain data object. It copies the identity fields, lists the
 * extensions and key usages in dictionaries, and records public and private key details as KeyData
 * entries. Every lookup that can fail is either caught and skipped or recorded as an error entry,
 * so building the object only fails on a null certificate.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace LorriNex.Core.Models;

public class CertInformation
{
    public string? SerialNumber { get; set; }
    public string? Subject { get; set; }
    public string? Issuer { get; set; }
    public string? Thumbprint { get; set; }
    public DateTime NotBefore { get; set; }
    public DateTime NotAfter { get; set; }
    public int Version { get; set; }
    public string? SignatureAlgorithm { get; set; }
    public bool HasPrivateKey { get; set; }

    public Dictionary<string, string>? Extensions { get; set; }
    
    public Dictionary<string, string>? KeyUsages { get; set; }

    public List<KeyData?>? PublicKeyData { get; set; }
    
    public List<KeyData?>? PrivateKeyData { get; set; }

    
    /// <summary>
    /// Builds the result in fixed stages: identity fields, extensions, key usages, enhanced key
    /// usages, public keys, then private keys. All collections start empty, so callers never see
    /// null collections from this factory.
    /// </summary>
    public static CertInformation FromX509Certificate2(X509Certificate2 certificate)
    {
        var returnCertInformation = new CertInformation
        {
            SerialNumber = certificate.SerialNumber,
            Issuer = certificate.Issuer,
            Subject = certificate.Subject,
            Thumbprint = certificate.Thumbprint,
            NotBefore = certificate.NotBefore,
            NotAfter = certificate.NotAfter,
            Version = certificate.Version,
            SignatureAlgorithm = certificate.SignatureAlgorithm.FriendlyName ?? certificate.SignatureAlgorithm.Value,
            HasPrivateKey = certificate.HasPrivateKey,
            Extensions = new Dictionary<string, string>(),
            KeyUsages = new Dictionary<string, string>(),
            PrivateKeyData = new List<KeyData?>(),
            PublicKeyData = new List<KeyData?>()
        };

        
        var extensions = certificate.Extensions;
        // Only each extension's OID is kept; the extension's raw data is not copied.
        var extensionItems = extensions.Select(x509Extension => x509Extension.Oid);
        foreach (var extensionOid in extensionItems)
        {
            if (extensionOid == null) continue;
            try
            {
                returnCertInformation.Extensions.Add(extensionOid?.FriendlyName ?? extensionOid?.Value!,
                    extensionOid?.Value ?? "Value Unknown");
            }
            catch (Exception)
            {
                // ignored
            }
        }

        var keyUsageItems = extensions.OfType<X509KeyUsageExtension>();
        foreach (var x509KeyUsageExtension in keyUsageItems)
        {
            try
            {
                // The key is the flags enum text, e.g. "DigitalSignature, KeyEncipherment", and
                // the value is the extension's friendly name. A second Key Usage extension with
                // the same flags is dropped by the caught duplicate-key exception.
                returnCertInformation.KeyUsages.Add(x509KeyUsageExtension.KeyUsages.ToString(),
                    x509KeyUsageExtension.Oid?.FriendlyName ?? "Name Unknown");
            }
            catch (Exception)
            {
                // ignored
            }
        }

        var enhancedKeyUsageItems = extensions.OfType<X509EnhancedKeyUsageExtension>();
        foreach (var extendedKeyUsageExtension in enhancedKeyUsageItems)
        {
            foreach (var oid in extendedKeyUsageExtension.EnhancedKeyUsages)
            {
                try
                {
                    // Enhanced usages go into the same KeyUsages dictionary but with the opposite
                    // shape: usage name mapped to OID. A null key from a nameless OID throws, and
                    // that exception is swallowed.
                    returnCertInformation.KeyUsages.Add(oid.FriendlyName ?? oid.Value!, oid.Value ?? "Value Unknown");
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }

        // Each Get*PublicKey call returns null when the key is of another algorithm, so normally
        // only one of the three blocks adds an entry.
        var rsaPublicKey = certificate.PublicKey.GetRSAPublicKey();
        if (rsaPublicKey is not null)
        {
            returnCertInformation.PublicKeyData.Add(new KeyData()
            {
                Type = "RSA",
                KeySize = rsaPublicKey.KeySize,
                SignatureAlgorithm = rsaPublicKey.SignatureAlgorithm,
                KeyExchangeAlgorithm = rsaPublicKey.KeyExchangeAlgorithm
            });
        }

        var dsaPublicKey = certificate.PublicKey.GetDSAPublicKey();
        if (dsaPublicKey is not null)
        {
            returnCertInformation.PublicKeyData.Add(new KeyData()
            {
                Type = "DSA",
                KeySize = dsaPublicKey.KeySize,
                SignatureAlgorithm = dsaPublicKey.SignatureAlgorithm,
                KeyExchangeAlgorithm = dsaPublicKey.KeyExchangeAlgorithm
            });
        }

        var ecDsaPublicKey = certificate.PublicKey.GetECDsaPublicKey();
        if (ecDsaPublicKey is not null)
        {
            returnCertInformation.PublicKeyData.Add(new KeyData()
            {
                Type = "ECDSA",
                KeySize = ecDsaPublicKey.KeySize,
                SignatureAlgorithm = ecDsaPublicKey.SignatureAlgorithm,
                KeyExchangeAlgorithm = ecDsaPublicKey.KeyExchangeAlgorithm
            });
        }

        // Reading a private key can throw, for example when the key is held by a store that will
        // not release it. Each algorithm is tried in its own try block so that one failure does
        // not skip the others.
        try
        {
            var rsaPrivateKey = certificate.GetRSAPrivateKey();
            if (rsaPrivateKey is not null)
            {
                returnCertInformation.PrivateKeyData.Add(new KeyData()
                {
                    Type = "RSA",
                    KeySize = rsaPrivateKey.KeySize,
                    SignatureAlgorithm = rsaPrivateKey.SignatureAlgorithm,
                    KeyExchangeAlgorithm = rsaPrivateKey.KeyExchangeAlgorithm
                });
            }
        }
        catch (Exception e)
        {
            // A failure is recorded as an entry with KeySize -1, a fixed description in
            // SignatureAlgorithm and the exception message in KeyExchangeAlgorithm. Consumers must
            // check for -1 before treating the entry as a real key.
            returnCertInformation.PrivateKeyData.Add(new KeyData()
            {
                Type = "RSA",
                KeySize = -1,
                SignatureAlgorithm = "Error getting private RSA key",
                KeyExchangeAlgorithm = e.Message
            });
        }

        try
        {
            var dsaPrivateKey = certificate.GetDSAPrivateKey();
            if (dsaPrivateKey is not null)
            {
                returnCertInformation.PrivateKeyData.Add(new KeyData()
                {
                    Type = "DSA",
                    KeySize = dsaPrivateKey.KeySize,
                    SignatureAlgorithm = dsaPrivateKey.SignatureAlgorithm,
                    KeyExchangeAlgorithm = dsaPrivateKey.KeyExchangeAlgorithm
                });
            }
        }
        catch (Exception e)
        {
            returnCertInformation.PrivateKeyData.Add(new KeyData()
            {
                Type = "DSA",
                KeySize = -1,
                SignatureAlgorithm = "Error getting private DSA key",
                KeyExchangeAlgorithm = e.Message
            });
        }

        try
        {
            var ecDsaPrivateKey = certificate.GetECDsaPrivateKey();
            if (ecDsaPrivateKey is not null)
            {
                returnCertInformation.PrivateKeyData.Add(new KeyData()
                {
                    Type = "ECDSA",
                    KeySize = ecDsaPrivateKey.KeySize,
                    SignatureAlgorithm = ecDsaPrivateKey.SignatureAlgorithm,
                    KeyExchangeAlgorithm = ecDsaPrivateKey.KeyExchangeAlgorithm
                });
            }
        }
        catch (Exception e)
        {
            returnCertInformation.PrivateKeyData.Add(new KeyData()
            {
                Type = "ECDSA",
                KeySize = -1,
                SignatureAlgorithm = "Error getting private ECDSA key",
                KeyExchangeAlgorithm = e.Message
            });
        }

        return returnCertInformation;
    }
}

/// <summary>
/// Describes one key: its algorithm label ("RSA", "DSA" or "ECDSA"), its size in bits, and the
/// algorithm names the key object reports. For error entries these fields take the meanings set in
/// the catch blocks above.
/// </summary>
public class KeyData
{
    public string? Type { get; set; }
    public string? SignatureAlgorithm { get; set; }
    public int KeySize { get; set; }
    public string? KeyExchangeAlgorithm { get; set; }
}
