/*
 * Declares a hash-algorithm enum and the two-method signing contract that both platform signers
 * implement.
 */
namespace LorriNex.LocalCertificate.CertStuff
{
    public enum HashAlgorithm
    {
        SHA1,
        SHA256,
        SHA384,
        SHA512
    }
    
    public interface IX509Certificate2Signature
    {
        public byte[] SignHash(byte[] message);
        public byte[] SignData(byte[] message);
    }
}
