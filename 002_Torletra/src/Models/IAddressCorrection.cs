/*
 * Pairs an invalid address, read-only here, with a settable replacement, a corrected flag and the
 * address-lookup exception.
 */
using Torletra.Exceptions;

namespace Torletra.Models
{
    public interface IAddressCorrection
    {
        string InvalidAddress { get; }
        string ValidAddress { get; set; }
        bool IsCorrected { get; set; }

        SmtpAddressNotFoundException AddressNotFoundException { get; set; }
    }
}
