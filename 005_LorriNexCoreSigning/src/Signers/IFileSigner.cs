/*
 * Declares one asynchronous signing of inFile into outFile, returning a success flag.
 */
using System.Threading.Tasks;

namespace LorriNex.Core.Signing.Signers
{
    public interface IFileSigner
    {
        public Task<bool> SignFile(string inFile, string outFile);
    }
}
