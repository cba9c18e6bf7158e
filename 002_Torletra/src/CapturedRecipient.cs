/*
 * Groups the mail item recipients captured for one recipient type and splits them into entries
 * with usable and unusable email addresses. Both queries pass Map a predicate plus c => c.Members.
 * Each predicate also normalizes SmtpAddress as a side effect, so enumerating either result can
 * change the stored addresses.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Torletra.Extensions;
using Torletra.Models;

namespace Torletra
{
    [Serializable]
    public class CapturedRecipient
    {
        /// <summary>
        /// readonly fixes only the list reference; the list contents and each entry's SmtpAddress
        /// still change, including from the queries below.
        /// </summary>
        public readonly List<MailItemRecipient> MailItemRecipients = new List<MailItemRecipient>();
        public CapturedRecipientType Type;

        /// <summary>
        /// Gets recipients with invalid email addresses.
        /// </summary>
        /// <returns></returns>
        [SuppressMessage("ReSharper", "ArrangeBraces_foreach"), SuppressMessage("ReSharper", "ArrangeBraces_ifelse"), SuppressMessage("ReSharper", "ArrangeStatementBraces")]
        public IEnumerable<MailItemRecipient> GetRecipientsWithInvalidEmailAddresses()
        {
            return MailItemRecipients?.Map(s =>
            {
                // Clean in case of quotes
                if (!s.SmtpAddress.IsEmailAddress())
                {
                    // An entry counts as invalid only when neither SmtpAddress nor Name is an
                    // email address; if Name is one, it replaces SmtpAddress and the entry is left
                    // out of this result.
                    if (!s.Name.IsEmailAddress()) return true;

                    s.SmtpAddress = s.Name.TrimQuotes();
                    return false;
                }

                s.SmtpAddress = s.SmtpAddress.TrimQuotes();
                return false;
            }, c => c.Members) ?? Enumerable.Empty<MailItemRecipient>();
        }

        /// <summary>
        /// Gets recipients with valid email addresses.
        /// </summary>
        /// <returns></returns>
        [SuppressMessage("ReSharper", "ArrangeBraces_foreach"), SuppressMessage("ReSharper", "ArrangeBraces_ifelse"), SuppressMessage("ReSharper", "ArrangeStatementBraces")]
        public IEnumerable<MailItemRecipient> GetRecipientsWithValidEmailAddresses()
        {
            return MailItemRecipients?.Map(s =>
            {
                if (s.SmtpAddress.IsEmailAddress())
                {
                    s.SmtpAddress = s.SmtpAddress.TrimQuotes();
                    return true;
                }

                // Found email inside of the name
                if (!s.Name.IsEmailAddress()) return false;

                // Reached when SmtpAddress wasn't an email but Name was, so the quote-trimmed Name
                // becomes the address and the entry counts as valid, mirroring the invalid query.
                s.SmtpAddress = s.Name.TrimQuotes();
                return true;
            }, c => c.Members) ?? Enumerable.Empty<MailItemRecipient>();
        }
    }
}
