// Small stand-in for the NuGet package Pkcs11Interop.X509Store (which is not served here),
// written for this project: RSA and ECDsa keys whose private operation is C_Sign on the token,
// done through Pkcs11Interop. Public-key operations use the certificate's public key.

using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;

namespace Net.Pkcs11Interop.X509Store
{
    /// <summary>RSA signing with CKM_RSA_PKCS (PKCS#1 v1.5) on the token; PSS is not supported.</summary>
    internal sealed class Pkcs11RsaPrivateKey : RSA
    {
        private readonly ISession _session;
        private readonly IObjectHandle _privateKey;
        private readonly RSA _publicKey;

        internal Pkcs11RsaPrivateKey(ISession session, IObjectHandle privateKey, X509Certificate2 certificate)
        {
            _session = session;
            _privateKey = privateKey;
            _publicKey = certificate.GetRSAPublicKey() ?? throw new CryptographicException("The certificate has no RSA public key.");
            KeySizeValue = _publicKey.KeySize;
            LegalKeySizesValue = new[] { new KeySizes(KeySizeValue, KeySizeValue, 0) };
        }

        public override RSAParameters ExportParameters(bool includePrivateParameters)
        {
            if (includePrivateParameters)
                throw new CryptographicException("The private key stays on the PKCS#11 token.");
            return _publicKey.ExportParameters(false);
        }

        public override void ImportParameters(RSAParameters parameters) =>
            throw new NotSupportedException("A PKCS#11 token key cannot be replaced.");

        public override byte[] SignHash(byte[] hash, HashAlgorithmName hashAlgorithm, RSASignaturePadding padding)
        {
            ArgumentNullException.ThrowIfNull(hash);
            // In this stub, a PSS request throws NotSupportedException. The RSA provider of
            // Pkcs11Interop.X509Store also signs with RSASignaturePadding.Pss, through
            // CKM_RSA_PKCS_PSS, so callers that pick PSS fail here only.
            if (padding != RSASignaturePadding.Pkcs1)
                throw new NotSupportedException("Only PKCS#1 v1.5 signature padding is supported.");

            byte[] prefix = DigestInfoPrefix(hashAlgorithm, out int hashLength);
            if (hash.Length != hashLength)
                throw new CryptographicException($"The hash is {hash.Length} bytes; {hashAlgorithm.Name} needs {hashLength}.");

            byte[] digestInfo = new byte[prefix.Length + hash.Length];
            prefix.CopyTo(digestInfo, 0);
            hash.CopyTo(digestInfo, prefix.Length);

            using var mechanism = _session.Factories.MechanismFactory.Create(CKM.CKM_RSA_PKCS);
            return _session.Sign(mechanism, _privateKey, digestInfo);
        }

        public override bool VerifyHash(byte[] hash, byte[] signature, HashAlgorithmName hashAlgorithm, RSASignaturePadding padding) =>
            _publicKey.VerifyHash(hash, signature, hashAlgorithm, padding);

        // DER DigestInfo up to the hash value (RFC 8017, section 9.2, note 1).
        private static byte[] DigestInfoPrefix(HashAlgorithmName hashAlgorithm, out int hashLength)
        {
            if (hashAlgorithm == HashAlgorithmName.SHA1)
            {
                hashLength = 20;
                return new byte[] { 0x30, 0x21, 0x30, 0x09, 0x06, 0x05, 0x2b, 0x0e, 0x03, 0x02, 0x1a, 0x05, 0x00, 0x04, 0x14 };
            }
            if (hashAlgorithm == HashAlgorithmName.SHA256)
            {
                hashLength = 32;
                return new byte[] { 0x30, 0x31, 0x30, 0x0d, 0x06, 0x09, 0x60, 0x86, 0x48, 0x01, 0x65, 0x03, 0x04, 0x02, 0x01, 0x05, 0x00, 0x04, 0x20 };
            }
            if (hashAlgorithm == HashAlgorithmName.SHA384)
            {
                hashLength = 48;
                return new byte[] { 0x30, 0x41, 0x30, 0x0d, 0x06, 0x09, 0x60, 0x86, 0x48, 0x01, 0x65, 0x03, 0x04, 0x02, 0x02, 0x05, 0x00, 0x04, 0x30 };
            }
            if (hashAlgorithm == HashAlgorithmName.SHA512)
            {
                hashLength = 64;
                return new byte[] { 0x30, 0x51, 0x30, 0x0d, 0x06, 0x09, 0x60, 0x86, 0x48, 0x01, 0x65, 0x03, 0x04, 0x02, 0x03, 0x05, 0x00, 0x04, 0x40 };
            }
            throw new NotSupportedException($"Hash algorithm {hashAlgorithm.Name} is not supported.");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _publicKey.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>ECDSA signing with CKM_ECDSA on the token; signatures are IEEE P1363 (r || s).</summary>
    internal sealed class Pkcs11EcdsaPrivateKey : ECDsa
    {
        private readonly ISession _session;
        private readonly IObjectHandle _privateKey;
        private readonly ECDsa _publicKey;

        internal Pkcs11EcdsaPrivateKey(ISession session, IObjectHandle privateKey, X509Certificate2 certificate)
        {
            _session = session;
            _privateKey = privateKey;
            _publicKey = certificate.GetECDsaPublicKey() ?? throw new CryptographicException("The certificate has no EC public key.");
            KeySizeValue = _publicKey.KeySize;
            LegalKeySizesValue = new[] { new KeySizes(KeySizeValue, KeySizeValue, 0) };
        }

        /// <summary>Signs the hash as given (CKM_ECDSA takes the hash, not the data).</summary>
        public override byte[] SignHash(byte[] hash)
        {
            ArgumentNullException.ThrowIfNull(hash);
            using var mechanism = _session.Factories.MechanismFactory.Create(CKM.CKM_ECDSA);
            // PKCS#11 returns r || s, each the size of the curve order: the same as .NET's P1363.
            return _session.Sign(mechanism, _privateKey, hash);
        }

        public override bool VerifyHash(byte[] hash, byte[] signature) => _publicKey.VerifyHash(hash, signature);

        public override ECParameters ExportParameters(bool includePrivateParameters)
        {
            if (includePrivateParameters)
                throw new CryptographicException("The private key stays on the PKCS#11 token.");
            return _publicKey.ExportParameters(false);
        }

        public override ECParameters ExportExplicitParameters(bool includePrivateParameters)
        {
            if (includePrivateParameters)
                throw new CryptographicException("The private key stays on the PKCS#11 token.");
            return _publicKey.ExportExplicitParameters(false);
        }

        public override void ImportParameters(ECParameters parameters) =>
            throw new NotSupportedException("A PKCS#11 token key cannot be replaced.");

        public override void GenerateKey(ECCurve curve) =>
            throw new NotSupportedException("A PKCS#11 token key cannot be replaced.");

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _publicKey.Dispose();
            base.Dispose(disposing);
        }
    }
}
