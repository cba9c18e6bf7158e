using Torletra.Forms.Controls;
using Torletra.Json.Outlook;

namespace Torletra.Forms.Settings
{
    /// <summary>
    /// One e-mail address of the profile and its activation state, with the Settings rows that
    /// show it.
    /// </summary>
    public class EmailAddressContext
    {
        public string EmailAddress { get; set; }

        public bool IsActivated { get; set; }

        public bool IsSelected { get; set; }

        public SmtpAddressBundle SmtpAddressBundle { get; set; }

        public ClearTypeCheckBox CheckBox { get; set; }

        public ClearTypeLabel ActivationLabel { get; set; }

        public ClearTypeLabel EmailAddressLabel { get; set; }
    }
}
