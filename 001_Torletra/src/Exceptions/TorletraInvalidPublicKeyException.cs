using System;

namespace Torletra.Exceptions
{
    /// <summary>The account's key pair does not fit the contract or cannot be used; re-registering the key may mend it.</summary>
    public class TorletraInvalidPublicKeyException : Exception
    {
        public TorletraInvalidPublicKeyException(string message, bool shouldRegisterNewKey) : base(message)
        {
            ShouldRegisterNewKey = shouldRegisterNewKey;
        }

        public bool ShouldRegisterNewKey { get; }
    }
}
