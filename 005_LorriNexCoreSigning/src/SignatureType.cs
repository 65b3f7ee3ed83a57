using System;

namespace LorriNex.Core.Signing
{
    /// <summary>
    /// Type to be created signature, required for some signing certifcates 
    /// </summary>
    public enum SignatureType
    {
        /// <summary>
        /// Signature format to produce; some certificates need a specific one.
        /// </summary>
        Pdf,
        Xml,
        P7S
    }
}
