using System;
using System.Collections.Generic;

namespace Torletra.Exceptions
{
    /// <summary>No SMTP address could be found for a recipient; carries what was read of it.</summary>
    [Serializable]
    public class SmtpAddressNotFoundException : Exception
    {
        public SmtpAddressNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public List<KeyValuePair<object, object>> AdditionalData { get; } = new List<KeyValuePair<object, object>>();
    }
}
