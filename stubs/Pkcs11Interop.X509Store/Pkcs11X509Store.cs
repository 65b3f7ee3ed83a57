// Small stand-in for the NuGet package Pkcs11Interop.X509Store (which is not served here),
// written for this project: it has only what LorriNex's callers use, and hands all PKCS#11 work
// to Pkcs11Interop (Net.Pkcs11Interop.HighLevelAPI).

using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;

namespace Net.Pkcs11Interop.X509Store
{
    /// <summary>Gives the user PIN for a token when the store logs in to it.</summary>
    public interface IPinProvider
    {
        /// <summary>
        /// Returns the PIN for C_Login as user; null logs in without a PIN (PIN pad / protected
        /// authentication path). Throw to give up; the exception reaches the caller as is.
        /// </summary>
        string? GetTokenPin(string tokenLabel, string tokenSerialNumber);
    }

    /// <summary>Key algorithm of a certificate's public key.</summary>
    public enum AsymmetricKeyType
    {
        Other,
        RSA,
        EC,
    }

    /// <summary>
    /// Loads a PKCS#11 library and lists its slots. Logging in and reading certificates happen on
    /// the first read of a token's Certificates, so a bad PIN throws Pkcs11Exception ("C_Login")
    /// there. Dispose closes the sessions and unloads the library.
    /// </summary>
    public sealed class Pkcs11X509Store : IDisposable
    {
        private readonly IPkcs11Library _library;
        private bool _disposed;

        static Pkcs11X509Store()
        {
            // Pkcs11Interop imports dlopen from "libdl", which current Linux systems ship only as
            // libdl.so.2 (or inside libc.so.6); map the name so the PKCS#11 library can be loaded.
            if (!OperatingSystem.IsLinux())
                return;
            try
            {
                NativeLibrary.SetDllImportResolver(typeof(IPkcs11Library).Assembly, (name, _, _) =>
                {
                    if (name != "libdl")
                        return IntPtr.Zero;
                    if (NativeLibrary.TryLoad("libdl.so.2", out var handle) || NativeLibrary.TryLoad("libc.so.6", out handle))
                        return handle;
                    return IntPtr.Zero;
                });
            }
            catch (InvalidOperationException)
            {
                // The application already set a resolver for Pkcs11Interop; keep it.
            }
        }

        public Pkcs11X509Store(string libraryPath, IPinProvider pinProvider)
        {
            if (string.IsNullOrEmpty(libraryPath))
                throw new ArgumentException("PKCS#11 library path is empty.", nameof(libraryPath));
            if (pinProvider == null)
                throw new ArgumentNullException(nameof(pinProvider));

            var factories = new Pkcs11InteropFactories();
            _library = factories.Pkcs11LibraryFactory.LoadPkcs11Library(factories, libraryPath, AppType.MultiThreaded);
            try
            {
                Slots = _library.GetSlotList(SlotsType.WithOrWithoutTokenPresent)
                    .Select(slot => new Pkcs11Slot(slot, pinProvider))
                    .ToList();
            }
            catch
            {
                _library.Dispose();
                throw;
            }
        }

        /// <summary>All slots, with or without a token.</summary>
        public List<Pkcs11Slot> Slots { get; }

        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            foreach (var slot in Slots)
                slot.Token?.Close();
            _library.Dispose();
        }
    }

    public sealed class Pkcs11Slot
    {
        internal Pkcs11Slot(ISlot slot, IPinProvider pinProvider)
        {
            if (slot.GetSlotInfo().SlotFlags.TokenPresent)
                Token = new Pkcs11Token(slot, pinProvider);
        }

        /// <summary>The token in the slot, or null when there is none.</summary>
        public Pkcs11Token? Token { get; }
    }

    public sealed class Pkcs11Token
    {
        private readonly ISlot _slot;
        private readonly IPinProvider _pinProvider;
        private ISession? _session;
        private List<Pkcs11X509Certificate>? _certificates;

        internal Pkcs11Token(ISlot slot, IPinProvider pinProvider)
        {
            _slot = slot;
            _pinProvider = pinProvider;
        }

        /// <summary>
        /// X.509 certificates on the token (empty for a blank, uninitialized token). The first read
        /// opens a session and, when the token needs it, logs in as user with the PIN from the
        /// IPinProvider (a wrong PIN throws Pkcs11Exception with Method "C_Login").
        /// </summary>
        public List<Pkcs11X509Certificate> Certificates => _certificates ??= LoadCertificates();

        private List<Pkcs11X509Certificate> LoadCertificates()
        {
            var tokenInfo = _slot.GetTokenInfo();
            if (!tokenInfo.TokenFlags.TokenInitialized)
                return new List<Pkcs11X509Certificate>(); // blank token: nothing to log in to

            var session = _slot.OpenSession(SessionType.ReadOnly);
            try
            {
                if (tokenInfo.TokenFlags.LoginRequired)
                {
                    string? pin = _pinProvider.GetTokenPin(tokenInfo.Label.Trim(), tokenInfo.SerialNumber.Trim());
                    try
                    {
                        session.Login(CKU.CKU_USER, pin);
                    }
                    catch (Pkcs11Exception ex) when (ex.RV == CKR.CKR_USER_ALREADY_LOGGED_IN)
                    {
                        // Another session of this process is already logged in to the token.
                    }
                }

                var result = new List<Pkcs11X509Certificate>();
                var attributes = session.Factories.ObjectAttributeFactory;
                var certificateTemplate = new List<IObjectAttribute>
                {
                    attributes.Create(CKA.CKA_CLASS, CKO.CKO_CERTIFICATE),
                    attributes.Create(CKA.CKA_CERTIFICATE_TYPE, CKC.CKC_X_509),
                };
                foreach (var handle in session.FindAllObjects(certificateTemplate))
                {
                    var values = session.GetAttributeValue(handle, new List<CKA> { CKA.CKA_VALUE, CKA.CKA_ID, CKA.CKA_LABEL });
                    byte[]? value = values[0].CannotBeRead ? null : values[0].GetValueAsByteArray();
                    byte[]? id = values[1].CannotBeRead ? null : values[1].GetValueAsByteArray();
                    string? label = values[2].CannotBeRead ? null : values[2].GetValueAsString();
                    if (value == null || value.Length == 0)
                        continue;

                    X509Certificate2 parsed;
                    try
                    {
                        parsed = X509CertificateLoader.LoadCertificate(value);
                    }
                    catch (CryptographicException)
                    {
                        continue; // not a parsable X.509 certificate; skip it
                    }

                    IObjectHandle? privateKey = null;
                    if (id != null && id.Length > 0)
                    {
                        var keyTemplate = new List<IObjectAttribute>
                        {
                            attributes.Create(CKA.CKA_CLASS, CKO.CKO_PRIVATE_KEY),
                            attributes.Create(CKA.CKA_ID, id),
                        };
                        privateKey = session.FindAllObjects(keyTemplate).FirstOrDefault();
                    }

                    result.Add(new Pkcs11X509Certificate(session, privateKey, new Pkcs11X509CertificateInfo(parsed, label)));
                }

                _session = session;
                return result;
            }
            catch
            {
                session.Dispose();
                throw;
            }
        }

        internal void Close()
        {
            if (_session == null)
                return;
            try
            {
                _session.Logout();
            }
            catch (Pkcs11Exception)
            {
                // Not logged in (no login needed, or already logged out).
            }
            _session.Dispose();
            _session = null;
        }
    }

    public sealed class Pkcs11X509CertificateInfo
    {
        internal Pkcs11X509CertificateInfo(X509Certificate2 parsedCertificate, string? label)
        {
            ParsedCertificate = parsedCertificate;
            Label = label;
            KeyType = parsedCertificate.PublicKey.Oid.Value switch
            {
                "1.2.840.113549.1.1.1" => AsymmetricKeyType.RSA, // rsaEncryption
                "1.2.840.10045.2.1" => AsymmetricKeyType.EC,     // id-ecPublicKey
                _ => AsymmetricKeyType.Other,
            };
        }

        /// <summary>The certificate from CKA_VALUE (public part only).</summary>
        public X509Certificate2 ParsedCertificate { get; }

        /// <summary>CKA_LABEL of the certificate object, or null when it has none.</summary>
        public string? Label { get; }

        /// <summary>Algorithm of the certificate's public key.</summary>
        public AsymmetricKeyType KeyType { get; }
    }

    public sealed class Pkcs11X509Certificate
    {
        private readonly ISession _session;
        private readonly IObjectHandle? _privateKey;

        internal Pkcs11X509Certificate(ISession session, IObjectHandle? privateKey, Pkcs11X509CertificateInfo info)
        {
            _session = session;
            _privateKey = privateKey;
            Info = info;
        }

        public Pkcs11X509CertificateInfo Info { get; }

        /// <summary>True when the token holds a private key object with the certificate's CKA_ID.</summary>
        public bool HasPrivateKeyObject => _privateKey != null;

        /// <summary>
        /// An RSA whose signing runs on the token (C_Sign), or null when the certificate has no
        /// private key object or is not RSA. Usable until the store is disposed.
        /// </summary>
        public RSA? GetRSAPrivateKey()
        {
            if (_privateKey == null || Info.KeyType != AsymmetricKeyType.RSA)
                return null;
            return new Pkcs11RsaPrivateKey(_session, _privateKey, Info.ParsedCertificate);
        }

        /// <summary>
        /// An ECDsa whose signing runs on the token (C_Sign, CKM_ECDSA), or null when the
        /// certificate has no private key object or is not EC. Usable until the store is disposed.
        /// </summary>
        public ECDsa? GetECDsaPrivateKey()
        {
            if (_privateKey == null || Info.KeyType != AsymmetricKeyType.EC)
                return null;
            return new Pkcs11EcdsaPrivateKey(_session, _privateKey, Info.ParsedCertificate);
        }
    }
}
