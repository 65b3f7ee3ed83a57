/*
 * Finds certificates that can sign, builds their chains and signs digests, using the Windows
 * current-user store on Windows and a PKCS#11 library on Linux and Browser. ListCerts and SignData
 * both filter certificates through GetValidCert, which asks for a private key, an expiry still in
 * the future and a key usage that allows digital signature or non-repudiation. Errors are not
 * thrown to callers: they come back as CertReturn entries, or as strings, whose text starts with
 * "ERROR: ". On the PKCS#11 path each call reads the library location and a PIN provider from
 * Bootstrapper and opens a new store. Certificates are looked up by serial number, so the serial
 * that ListCerts returns is the key that callers pass to GetChain and SignData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Pkcs;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.X509Store;
using LorriNex.Core.Enums;
using LorriNex.Core.Functions;
using LorriNex.Core.Models.Configs;
using LorriNex.Translations;

namespace LorriNex.LocalCertificate.CertStuff
{
    public static class UsbKeyUtilities
    {
        /// <summary>
        /// Returns the certificates that can be offered for signing. The message callback gets
        /// translation keys such as "Msg_TokenLoginFailed", not display text. On Windows the list
        /// can be empty. On the PKCS#11 branch it always holds at least one entry, which is either
        /// a real certificate or an error placeholder.
        /// </summary>
        public static List<CertReturn> ListCerts(Action<string> message)
        {
            try
            {
                var returnValues = new List<CertReturn>();
                // Reads the current user's personal store read-only and keeps only the
                // certificates for which GetValidCert returns non-null.
                if (SharedFunctions.GetPlatformType() == CommonEnums.PlatformType.Windows)
                {
                    using var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                    store.Open(OpenFlags.ReadOnly);
                    Logger.LogMessage($"Opened Cert Store: Certs count {store.Certificates.Count}", Assembly.GetExecutingAssembly(), "SULC0030");
                    foreach (var storeCertificate in store.Certificates)
                    {
                        var certReturn = GetValidCert(storeCertificate);
                        if (certReturn != null)
                        {
                            returnValues.Add(certReturn);
                        }
                    }
                    store.Close();
                }

                // Linux and Browser share one path through a PKCS#11 module whose file path comes
                // from CertManagerConfig. The resolved PIN provider is handed to the store for
                // token login.
                if (SharedFunctions.GetPlatformType() == CommonEnums.PlatformType.Browser || SharedFunctions.GetPlatformType() == CommonEnums.PlatformType.Linux)
                {
                    string filename = Bootstrapper.Resolve<CertManagerConfig>().Pkcs11LibraryLocation;
                    try
                    {
                        if (!string.IsNullOrEmpty(filename))
                        {
                            using (var storePkcs = new Pkcs11X509Store(filename, Bootstrapper.Resolve<IPinProvider>()))
                            {
                                try
                                {
                                    // Slots without a token are skipped, and every certificate on
                                    // every token is validated with its nulls dropped. AddRange
                                    // runs the lazy query inside this try, so a Pkcs11Exception
                                    // raised while reading slots, tokens or certificates is caught
                                    // just below.
                                    returnValues.AddRange(storePkcs.Slots.Where(certSlot => certSlot.Token != null).SelectMany(certSlot => certSlot.Token.Certificates, (certSlot, cert) => GetValidCert(cert)).Where(certReturn => certReturn != null));
                                }
                                catch (Pkcs11Exception ex)
                                {
                                    Logger.LogMessage("PKCS#11 Exception Caught", ex, Assembly.GetExecutingAssembly(), "SULC0067");
                                    // Only a failure whose method name contains "c_login",
                                    // ignoring case, gets the login-failed entry. Other PKCS#11
                                    // errors add nothing here and end up with the no-certificates
                                    // entry below.
                                    if (ex.Method.ToLower().Contains("c_login"))
                                    {
                                        message("Msg_TokenLoginFailed");
                                        // Placeholder entries carry an English hint in CertName
                                        // and the translated error, prefixed "ERROR: ", in
                                        // SerialNumber. DataB64 is left unset, so callers tell
                                        // placeholders apart by that prefix.
                                        returnValues.Add(new CertReturn() { CertName = "Token Login Failed", SerialNumber = "ERROR: " + LanguageUtils.Translated("Msg_TokenLoginFailed", "Token Login Failed") });
                                    }
                                }
                            }
                            // Runs after the store is disposed. It covers both a token with no
                            // usable certificates and a PKCS#11 error that was not a login
                            // failure.
                            if (returnValues.Count < 1)
                            {
                                Logger.LogMessage("No Certs available", Assembly.GetExecutingAssembly(), "SULC0079");
                                returnValues.Add(new CertReturn() { CertName = "Please connect your Smartcard or USB Token", SerialNumber = "ERROR: " + LanguageUtils.Translated("Msg_NoCertsAvailable", "No Certificates Available") });
                            }
                        }
                        else
                        {
                            Logger.LogMessage("PKCS#11 Lib not set", Assembly.GetExecutingAssembly(), "SULC0088");
                            returnValues.Add(new CertReturn() { CertName = "PKCS#11 Library not set! Please set your PKCS#11 Library in settings or contact LorriNex support for assistance.", SerialNumber = "ERROR: " + LanguageUtils.Translated("Msg_NoPkcs11Lib", "No PKCS#11 Library") });
                        }
                    }
                    catch (Exception e)
                    {
                        message("Msg_SomethingWrong");
                        Logger.LogMessage("Exception caught in ListCerts", e, Assembly.GetExecutingAssembly(), "SULC0100");
                        returnValues.Add(new CertReturn() { CertName = "An error has occurred. Please contact LorriNex support for assistance.", SerialNumber = "ERROR: " + LanguageUtils.Translated("Msg_UnexpectedError", "An unexpected error occurred.") });
                    }
                }

                return returnValues;
            }
            catch (Exception e)
            {
                Logger.LogMessage("Exception caught in ListCerts", e, Assembly.GetExecutingAssembly(), "SULC0109");
                message("Msg_SomethingWrong");
                return new List<CertReturn>() {
                    new CertReturn() { CertName = "An error has occurred. Please contact LorriNex support for assistance.", SerialNumber = "ERROR: " + LanguageUtils.Translated("Msg_UnexpectedError", "An unexpected error occurred.") }
                };
            }
        }

        /// <summary>
        /// Returns a CertReturn when the certificate is unexpired and allows signing, and null
        /// otherwise. A missing private key rejects the certificate only on Windows; on PKCS#11 the
        /// other overload has already checked for a private key object before calling here.
        /// </summary>
        private static CertReturn GetValidCert(X509Certificate2 certificate)
        {
            Logger.LogMessage("Certificate Validation: " + certificate.SerialNumber, Assembly.GetExecutingAssembly(), "SULG0130");
            if (!certificate.HasPrivateKey)
            {
                if (SharedFunctions.GetPlatformType() == CommonEnums.PlatformType.Windows)
                {
                    return null;
                }
            }

            // GetExpirationDateString formats NotAfter in local time and Convert.ToDateTime parses
            // it back with the current culture, so the comparison with DateTime.Now is made in
            // local time on both sides.
            var certificateExpirationDate = Convert.ToDateTime(certificate.GetExpirationDateString());
            var now = DateTime.Now;


            // Compare returns a positive value only when the expiry is strictly later than now. A
            // certificate that expires a minute from now passes, and one whose NotAfter has passed
            // falls through to null.
            if (DateTime.Compare(certificateExpirationDate, now) > 0)
            {
                // Digital signature is tested first, then non-repudiation. Either one alone is
                // enough, and both build the same CertReturn, so the result does not record which
                // usage matched.
                if (KeyUsageHasUsage(certificate, X509KeyUsageFlags.DigitalSignature))
                {
                    return new CertReturn
                    {
                        CertName = certificate.SubjectName.Name,
                        SerialNumber = certificate.SerialNumber,
                        DataB64 = Convert.ToBase64String(certificate.RawData)
                    };
                }

                if (KeyUsageHasUsage(certificate, X509KeyUsageFlags.NonRepudiation))
                {
                    return new CertReturn
                    {
                        CertName = certificate.SubjectName.Name,
                        SerialNumber = certificate.SerialNumber,
                        DataB64 = Convert.ToBase64String(certificate.RawData)
                    };
                }

            }

            return null;
        }
        /// <summary>
        /// Rejects a token certificate that has no matching private key object on the token;
        /// otherwise it validates the parsed X509Certificate2 with the overload above.
        /// </summary>
        private static CertReturn GetValidCert(Pkcs11X509Certificate cert)
        {
            Logger.LogMessage("Certificate Validation: " + cert.Info.ParsedCertificate.SerialNumber, Assembly.GetExecutingAssembly(), "SULG0167");
            if (!cert.HasPrivateKeyObject)
            {
                return null;
            }

            return GetValidCert(cert.Info.ParsedCertificate);
        }

        /// <summary>
        /// Certificates older than version 3 cannot hold extensions, so they count as allowing
        /// every usage. A v3 certificate with no KeyUsage extension is rejected, and only the first
        /// such extension is read. Example: KeyUsages of NonRepudiation with flag DigitalSignature
        /// ANDs to 0 and gives false, while with flag NonRepudiation it gives true.
        /// </summary>
        private static bool KeyUsageHasUsage(X509Certificate2 cert, X509KeyUsageFlags flag)
        {
            if (cert.Version < 3)
                return true;

            var keyUsages = cert.Extensions.OfType<X509KeyUsageExtension>().ToList();
            if (!keyUsages.Any())
                return false;

            return ((keyUsages[0].KeyUsages & flag) > 0);
        }


        /// <summary>
        /// Returns base64 DER certificates for the chain of the certificate with this serial
        /// number. X509Chain puts the end-entity certificate first. If the chain cannot be built,
        /// only that certificate is returned. Failures come back as a single "ERROR: " entry. On
        /// any other platform the list is empty.
        /// </summary>
        public static List<string> GetChain(string serialNumber)
        {
            Logger.LogMessage("Getting chain for " + serialNumber, Assembly.GetExecutingAssembly(), "SULG0187");
            var returnValues = new List<string>();
            if (SharedFunctions.GetPlatformType() == CommonEnums.PlatformType.Windows)
            {
                try
                {
                    using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
                    {
                        // validOnly is false, so invalid certificates are matched too. If the
                        // serial is missing, indexing [0] into the empty result throws and the
                        // catch returns the generic error.
                        store.Open(OpenFlags.OpenExistingOnly);
                        using var cert = store.Certificates.Find(X509FindType.FindBySerialNumber, serialNumber, false)[0];
                        var chain = new X509Chain();
                        // Revocation is not checked, so building does not need CRL or OCSP access.
                        // Build can still fail for other reasons, such as an untrusted root, and
                        // that leads to the single-certificate fallback.
                        chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                        using (chain)
                        {
                            if (chain.Build(cert))
                            {
                                foreach (var chainElement in chain.ChainElements)
                                {
                                    // Each element is converted to a BouncyCastle certificate, and
                                    // its DER encoding is turned into base64.
                                    returnValues.Add(Convert.ToBase64String(Org.BouncyCastle.Security.DotNetUtilities.FromX509Certificate(chainElement.Certificate).GetEncoded()));
                                }
                            }
                            else
                            {
                                returnValues.Add(Convert.ToBase64String(Org.BouncyCastle.Security.DotNetUtilities.FromX509Certificate(cert).GetEncoded()));
                            }
                        }
                        store.Close();
                    }
                }
                catch (Exception e)
                {
                    Logger.LogMessage("Exception caught in ListCerts", e, Assembly.GetExecutingAssembly(), "SULC0254");
                    return new List<string>() { "ERROR: " + LanguageUtils.Translated("Msg_UnexpectedError", "An unexpected error occurred.") };
                }
            }

            if (SharedFunctions.GetPlatformType() == CommonEnums.PlatformType.Linux || SharedFunctions.GetPlatformType() == CommonEnums.PlatformType.Browser)
            {
                string filename = Bootstrapper.Resolve<CertManagerConfig>().Pkcs11LibraryLocation;
                try
                {
                    if (!string.IsNullOrEmpty(filename))
                    {
                        using (var storePkcs = new Pkcs11X509Store(filename, Bootstrapper.Resolve<IPinProvider>()))
                        {
                            X509Certificate2 cert = null;
                            // Every slot is searched and a later match replaces an earlier one, so
                            // when several tokens hold the same serial the last slot wins. The ??
                            // cert keeps an earlier match when a slot has no token or no match.
                            storePkcs.Slots.ForEach(slot =>
                            {
                                cert = slot.Token?.Certificates.Find(certificate => certificate.Info.ParsedCertificate.SerialNumber == serialNumber)?.Info.ParsedCertificate ?? cert;
                            });

                            // If the library path is empty or no token holds the serial, nothing
                            // is added and the method returns an empty list rather than an error
                            // entry.
                            if (cert != null)
                            {
                                var chain = new X509Chain();
                                chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                                using (chain)
                                {
                                    if (chain.Build(cert))
                                    {
                                        foreach (var chainElement in chain.ChainElements)
                                        {
                                            returnValues.Add(Convert.ToBase64String(Org.BouncyCastle.Security.DotNetUtilities.FromX509Certificate(chainElement.Certificate).GetEncoded()));
                                        }
                                    }
                                    else
                                    {
                                        returnValues.Add(Convert.ToBase64String(Org.BouncyCastle.Security.DotNetUtilities.FromX509Certificate(cert).GetEncoded()));
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Pkcs11Exception ex)
                {
                    Logger.LogMessage("PKCS#11 Exception Caught", ex, Assembly.GetExecutingAssembly(), "SULC0255");
                    // Same split as ListCerts: a c_login failure gets the login message and any
                    // other PKCS#11 error gets the generic one.
                    if (ex.Method.ToLower().Contains("c_login"))
                    {
                        return new List<string>() { "ERROR: " + LanguageUtils.Translated("Msg_TokenLoginFailed", "Token Login Failed") };
                    }
                    return new List<string>() { "ERROR: " + LanguageUtils.Translated("Msg_UnexpectedError", "An unexpected error occurred.") };
                }
                catch (Exception e)
                {
                    Logger.LogMessage("Exception caught in ListCerts", e, Assembly.GetExecutingAssembly(), "SULC0309");
                    return new List<string>() { "ERROR: " + LanguageUtils.Translated("Msg_UnexpectedError", "An unexpected error occurred.") };
                }
            }
            return returnValues;
        }

        /// <summary>
        /// Signs digest with the private key of the certificate that has this serial number and
        /// returns the signature as base64, or a string starting with "ERROR: ". With login true
        /// the bytes go to the signer's SignData, which hashes them with SHA-256 first; otherwise
        /// they go to SignHash and must already be a digest. Any rejection by GetValidCert,
        /// including a missing key usage or private key, is reported with the Msg_CertExpired
        /// message.
        /// </summary>
        public static string SignData(string serialNumber, byte[] digest, bool login = false)
        {
            try
            {
                if (SharedFunctions.GetPlatformType() == CommonEnums.PlatformType.Windows)
                {
                    using var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                    store.Open(OpenFlags.OpenExistingOnly);
                    // validOnly is false, so an expired certificate is still found here.
                    // GetValidCert then rejects it with the expired message rather than not-found.
                    var certificates = store.Certificates.Find(
                        X509FindType.FindBySerialNumber,
                        serialNumber,
                        false);
                    if (certificates.Count > 0)
                    {
                        // When several certificates share the serial, only the first match is
                        // used.
                        using var cert = certificates[0];
                        if (cert != null)
                        {
                            var certReturn = GetValidCert(cert);
                            if (certReturn == null)
                            {
                                return "ERROR: " + LanguageUtils.Translated("Msg_CertExpired", "Certificate has expired");
                            }
                        }
                        if (cert == null)
                        {
                            return "ERROR: " + LanguageUtils.Translated("Msg_CertNotFound", "Certificate not found");
                        }


                        // The constructor throws when the certificate has no private key, or when
                        // its key is neither RSA nor DSA. The outer catch turns either case into
                        // the generic error.
                        IX509Certificate2Signature signature = new X509Certificate2Signers.WindowsX509Certificate2Signature(cert);

                        var signatureBytes = login ? signature.SignData(digest) : signature.SignHash(digest);

                        store.Close();
                        return Convert.ToBase64String(signatureBytes);
                    }
                    else
                    {
                        store.Close();
                        return "ERROR: " + LanguageUtils.Translated("Msg_CertNotFound", "Certificate not found");
                    }
                }

                if (SharedFunctions.GetPlatformType() == CommonEnums.PlatformType.Linux || SharedFunctions.GetPlatformType() == CommonEnums.PlatformType.Browser)
                {
                    string filename = Bootstrapper.Resolve<CertManagerConfig>().Pkcs11LibraryLocation;
                    if (!string.IsNullOrEmpty(filename))
                    {
                        using var storePkcs = new Pkcs11X509Store(filename, Bootstrapper.Resolve<IPinProvider>());
                        Pkcs11X509Certificate cert = null;
                        // Same search as in GetChain: the last slot holding the serial wins.
                        storePkcs.Slots.ForEach(slot =>
                        {
                            cert = slot.Token?.Certificates.Find(certificate => certificate.Info.ParsedCertificate.SerialNumber == serialNumber) ?? cert;
                        });
                        if (cert != null)
                        {
                            var certReturn = GetValidCert(cert);
                            if (certReturn == null)
                            {
                                return "ERROR: " + LanguageUtils.Translated("Msg_CertExpired", "Certificate has expired");
                            }
                        }
                        if (cert == null)
                        {
                            return "ERROR: " + LanguageUtils.Translated("Msg_CertNotFound", "Certificate not found");
                        }

                        // This signer picks RSA or ECDSA from the key type recorded on the token.
                        IX509Certificate2Signature signature = new X509Certificate2Signers.LinuxX509Certificate2Signature(cert);

                        return Convert.ToBase64String(login ? signature.SignData(digest) : signature.SignHash(digest));
                    }
                    else
                    {
                        return "ERROR: " + LanguageUtils.Translated("Msg_NoPkcs11Lib", "No PKCS#11 Library");
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogMessage(e, Assembly.GetEntryAssembly(), "-NOCODE-");
                return "ERROR: " + LanguageUtils.Translated("Msg_UnexpectedError", "An unexpected error occurred.");
            }
            // Reached only when the platform is neither Windows nor Linux nor Browser.
            return "ERROR: " + LanguageUtils.Translated("Msg_UnexpectedError", "An unexpected error occurred.");
        }
    }
}
