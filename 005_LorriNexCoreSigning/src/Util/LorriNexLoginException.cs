using System;

namespace LorriNex.Core.Signing.Util
{
    /// <summary>
    /// This class is thrown when LorriNex.Core.Signing.Util methods are called without first running the Login() method.
    /// </summary>
    public class LorriNexLoginException : Exception
    {
        /// <summary>
        /// Thrown by LorriNexFileSigner.SignFile when no successful login has happened.
        /// </summary>
        public LorriNexLoginException()
        {
        }

        public LorriNexLoginException(string message)
            : base(message)
        {
        }

        public LorriNexLoginException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

    
}
