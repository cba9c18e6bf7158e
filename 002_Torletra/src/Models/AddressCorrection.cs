using System;
using Torletra.Exceptions;

namespace Torletra.Models
{
    /// <summary>A recipient whose SMTP address could not be found; the address first given is kept as the invalid one.</summary>
    [Serializable]
    public class AddressCorrection : MailItemRecipient, IAddressCorrection
    {
        private string _invalidAddress;

        public override string SmtpAddress
        {
            get => base.SmtpAddress;
            set
            {
                if (_invalidAddress == null) _invalidAddress = value ?? string.Empty;
                base.SmtpAddress = value;
            }
        }

        public string InvalidAddress => _invalidAddress;
        public string ValidAddress { get; set; }
        public bool IsCorrected { get; set; }
        public SmtpAddressNotFoundException AddressNotFoundException { get; set; }
    }
}
