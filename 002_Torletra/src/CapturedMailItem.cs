/*
 * Holds a snapshot of an outgoing mail's sender, subject, bodies, recipients and attachments, and
 * derives recipient address lists and address-correction errors from the captured recipients. The
 * class is marked Serializable, so every field type must itself be serializable for the snapshot
 * to be serialized. Both queries build deferred LINQ chains over Recipients, so the filtering runs
 * again each time a result is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Torletra.Exceptions;
using Torletra.Extensions;
using Torletra.Forms.LargeAttachment;
using Torletra.Models;

namespace Torletra
{
    [Serializable]
    public class CapturedMailItem
    {
        public string SenderSmtpAddress = string.Empty;
        public string SenderName = string.Empty;
        public string Subject = string.Empty;

        internal string HtmlBody = string.Empty;
        internal string TextBody = string.Empty;
        public List<string> AttachmentExtensions = new List<string>();
        internal List<FileData> AttachmentsLarge = new List<FileData>();
        /// <summary>
        /// May be null; both queries below then return an empty sequence instead of throwing.
        /// </summary>
        public CapturedRecipient[] Recipients;
        internal CapturedAttachment[] Attachments;
        public int AttachmentCount;
        public CaptureMailItemFlags CapturedFlags = CaptureMailItemFlags.None;

        /// <summary>
        /// Gets all recipients smtp addresses.
        /// </summary>
        /// <returns></returns>
        [SuppressMessage("ReSharper", "ArrangeBraces_foreach"), SuppressMessage("ReSharper", "ArrangeBraces_ifelse"), SuppressMessage("ReSharper", "ArrangeStatementBraces")]
        public IEnumerable<string> GetAllRecipientSmtpAddresses()
        {
            // A selector that accepts every recipient makes this the unfiltered form of the
            // overload below.
            return GetAllRecipientSmtpAddresses(r => true);
        }

        /// <summary>
        /// Gets all recipients smtp addresses.
        /// </summary>
        /// <returns></returns>
        [SuppressMessage("ReSharper", "ArrangeBraces_foreach"), SuppressMessage("ReSharper", "ArrangeBraces_ifelse"), SuppressMessage("ReSharper", "ArrangeStatementBraces")]
        public IEnumerable<string> GetAllRecipientSmtpAddresses(Func<CapturedRecipient, bool> recipientSelector)
        {
            return Recipients?.Where(recipientSelector)
                              .SelectMany(r => r.GetRecipientsWithValidEmailAddresses())
                              .Select(r => r.SmtpAddress)
                              .Distinct(StringComparer.OrdinalIgnoreCase) ?? Enumerable.Empty<string>();
        }

        /// <summary>
        /// Gets all the address correction exceptions.
        /// </summary>
        /// <returns></returns>
        [SuppressMessage("ReSharper", "ArrangeBraces_foreach"), SuppressMessage("ReSharper", "ArrangeBraces_ifelse"), SuppressMessage("ReSharper", "ArrangeStatementBraces")]
        public IEnumerable<SmtpAddressNotFoundException> GetAddressCorrectionExceptions()
        {
            // Only entries in each recipient's MailItemRecipients list that are AddressCorrection
            // instances contribute, one exception per correction, with no duplicate removal.
            return Recipients?.SelectMany(r => r.MailItemRecipients.OfType<AddressCorrection>())
                              .Select(ac => ac.AddressNotFoundException)
                              ?? Enumerable.Empty<SmtpAddressNotFoundException>();
        }
    }
}
