/*
 * Implements the signing contract twice. One implementation works over a PKCS#11 token certificate
 * and picks RSA or ECDSA from the token's key type; the other works over a Windows
 * X509Certificate2 and picks RSA or DSA from its private key. In both, SignHash expects a digest
 * that is already computed, while SignData hashes the raw bytes with SHA-256 first. RSA signatures
 * use PKCS#1 v1.5 padding with SHA-256 in both.
 */
using LorriNex.Core.Functions;
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.X509Store;

namespace LorriNex.LocalCertificate.CertStuff.X509Certificate2Signers
{
    public class LinuxX509Certificate2Signature : IX509Certificate2Signature
    {
        private readonly Pkcs11X509Certificate _cert;

        public LinuxX509Certificate2Signature(Pkcs11X509Certificate cert)
        {
            _cert = cert;
        }

        /// <summary>
        /// Dispatches on the token key type. Any type other than RSA or EC throws
        /// ArgumentException, and so does SignData below.
        /// </summary>
        public byte[] SignHash(byte[] message)
        {
            return _cert.Info.KeyType switch
            {
                AsymmetricKeyType.RSA => SignHashRsa(message),
                AsymmetricKeyType.EC => SignHashEcdsa(message),
                _ => throw new ArgumentException("Unrecognised signing format"),
            };
        }

        public byte[] SignData(byte[] message)
        {
            return _cert.Info.KeyType switch
            {
                AsymmetricKeyType.RSA => SignDataRsa(message),
                AsymmetricKeyType.EC => SignDataEcdsa(message),
                _ => throw new ArgumentException("Unrecognised signing format"),
            };
        }

        // Hashes are signed for completing documents
        private byte[] SignHashEcdsa(byte[] message)
        {
            var key = _cert.GetECDsaPrivateKey();
            return key.SignHash(message);
        }
        private byte[] SignHashRsa(byte[] message)
        {
            var key = _cert.GetRSAPrivateKey();
            // PKCS#1 v1.5 records SHA-256 in the signed DigestInfo, so the message must be a
            // SHA-256 digest.
            return key.SignHash(message, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        }

        // Raw messages are signed for logging in
        private byte[] SignDataEcdsa(byte[] message)
        {
            var key = _cert.GetECDsaPrivateKey();
            return key.SignData(message, HashAlgorithmName.SHA256);
        }
        private byte[] SignDataRsa(byte[] message)
        {
            var key = _cert.GetRSAPrivateKey();
            return key.SignData(message, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        }
    }

    public class WindowsX509Certificate2Signature : IX509Certificate2Signature
    {
        private readonly X509Certificate2 _certificate;

        private readonly string _hashAlgorithm;

        /// <summary>
        /// Fails early with ArgumentException when the certificate has no private key, or when its
        /// key is neither RSA nor DSA, so a bad certificate is caught before signing.
        /// </summary>
        public WindowsX509Certificate2Signature(X509Certificate2 certificate, string hashAlgorithm = "SHA256")
        {
            if (!certificate.HasPrivateKey)
            {
                throw new ArgumentException("No private key.");
            }
            _certificate = certificate;
            _hashAlgorithm = DigestAlgorithms.GetDigest(DigestAlgorithms.GetAllowedDigests(hashAlgorithm));

            // These keys are fetched only to check for null, which tells whether the key type is
            // supported.
            var rsa = certificate.GetRSAPrivateKey();
            var dsa = certificate.GetDSAPrivateKey();
            if (rsa == null && dsa == null)
            {
                throw new ArgumentException("Unknown encryption algorithm for the provided private key.");
            }
        }

        public byte[] SignHash(byte[] message)
        {
            byte[] signatureBytes = null;

            // Dispatches on the runtime type of PrivateKey. If neither case matches,
            // signatureBytes stays null and null is returned.
            switch (_certificate.PrivateKey)
            {
                case RSA:
                    {
                        using var rsa = _certificate.GetRSAPrivateKey();
                        // The message is a SHA-256 digest and is signed as a hash.
                        signatureBytes = rsa.SignHash(message, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                        break;
                    }
                case DSA:
                    {
                        using var dsa = _certificate.GetDSAPrivateKey();
                        // DSA signs the bytes as a digest that was computed beforehand; no hash
                        // algorithm is named here.
                        signatureBytes = dsa.CreateSignature(message);
                        break;
                    }
            }

            return signatureBytes;
        }

        public byte[] SignData(byte[] message)
        {
            // Hashes the raw message with SHA-256 and signs the 32-byte result through SignHash,
            // so both entry points end in the same signing code.
            return SignHash(SHA256.HashData(message));
        }
    }
}
