using System;
using System.Collections.Generic;

namespace Torletra.Models
{
    /// <summary>A recipient of a mail as resolved to SMTP, with the members of a list it stands for.</summary>
    [Serializable]
    public class MailItemRecipient
    {
        public string Name { get; set; }
        public virtual string SmtpAddress { get; set; }
        /// <summary>The Outlook address entry user type (or recipient type) as a number.</summary>
        public int Type { get; set; }
        public string TypeName { get; set; }
        public List<MailItemRecipient> Members { get; } = new List<MailItemRecipient>();
    }
}
