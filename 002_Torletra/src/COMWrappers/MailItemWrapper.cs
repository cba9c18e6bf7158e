using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Outlook;
using Torletra.Json.Outlook;
using Torletra.Models;
using Torletra.Pipelines.Messages;
using Torletra.Util;
using HTMLBody = Redemption.SafeMailItem;
using MailItem = Microsoft.Office.Interop.Outlook.MailItem;


namespace Torletra.COMWrappers
{
    /// <summary>
    /// Wraps one Outlook mail item and its Redemption counterpart, and caches each header and body
    /// value on first read. It owns both COM references and releases them on Dispose.
    /// </summary>
    public class MailItemWrapper : IDisposable
    {
        private string _accountSmtpAddress;
        private string _to;
        private string _from;
        private string _cc;
        private string _bcc;
        private string _sentOnDate;
        private string _subject;
        private string _htmlBody;
        private bool disposedValue;

        private readonly MailItem _item;
        private readonly HTMLBody _safeItem;

        /// <summary>
        /// This is static, so the account address list is fetched once and shared by every wrapper
        /// for the life of the process.
        /// </summary>
        private static IList<SmtpAddressBundle> AccountSmtpAddressBundlesCached;

        /// <summary>
        /// Null means "not read yet", so a value that comes back null is fetched again on every
        /// access.
        /// </summary>
        public virtual string AccountSmtpAddress => (_accountSmtpAddress = _accountSmtpAddress ?? COMHelper.GetSmtpAddressWithMatchingUserSettings(_item, AccountSmtpAddressBundles));
        public virtual string To => (_to = _to ?? _item.To);
        public virtual string From => (_from = _from ?? COMHelper.GetSenderSmtpAddressAndName(_item));
        public virtual string Cc => (_cc = _cc ?? _item.CC);
        public virtual string Bcc => (_bcc = _bcc ?? _item.BCC);
        /// <summary>
        /// Uses the current culture: abbreviated weekday, month without a leading zero, two-digit
        /// day and a 12-hour clock.
        /// </summary>
        public virtual string SentOnDate => (_sentOnDate = _sentOnDate ?? _item.SentOn.ToString("ddd M/dd/yyyy h:mm:ss tt"));
        public virtual string Subject => (_subject = _subject ?? _item.Subject);
        /// <summary>
        /// A body passed to the constructor wins. The Redemption item comes next, and the Outlook
        /// item is read only when both are null.
        /// </summary>
        public virtual string HtmlBody => (_htmlBody = _htmlBody ?? _safeItem?.HTMLBody ?? _item.HTMLBody);

        public virtual ParseHtmlMsg ParseHtmlMsg { get; set; }

        private IList<SmtpAddressBundle> AccountSmtpAddressBundles => (AccountSmtpAddressBundlesCached = AccountSmtpAddressBundlesCached ?? COMHelper.GetSmtpAddresses());

        public MailItemWrapper(MailItem item, HTMLBody safeItem, string htmlBody)
        {
            item.ThrowIfNull("mailItem");

            // set incoming html body to use instead of outlook getting it
            if (!string.IsNullOrEmpty(htmlBody))
            {
                // An empty string counts as not supplied, which leaves the body to be read lazily.
                _htmlBody = htmlBody;
            }

            _item = item;
            _safeItem = safeItem;
        }

        public List<UnencryptedAttachmentMetadata> GetUnencryptedAttachmentMetadata()
        {
            var attachments = _item.Attachments;
            var unencryptedAttachments = new List<UnencryptedAttachmentMetadata>();

            if (attachments != null)
            {
                // COM interop nuance: a new reference to a COM attachment must be instantiated
                // using the object indexer on the COM attachments object. each reference must
                // be relinquished when it is no longer necessary. if a reference is stored in
                // a variable, that type of object would need to be IDisposable and would be
                // disposed.
                Attachment attachment = null;
                // Outlook collections are 1-based. Position keeps that index so it can be passed
                // straight to GetUnencryptedAttachmentBytesByPosition.
                for (var i=1; i <= attachments.Count; ++i)
                {
                    // An attachment whose name or size cannot be read is left out of the list
                    // instead of failing the whole call.
                    try
                    {
                        attachment = attachments[i];
                        var attachmentMetadata = new UnencryptedAttachmentMetadata
                        {
                            FileName = attachment.FileName,
                            Size = attachment.Size,
                            Position = i
                        };
                        unencryptedAttachments.Add(attachmentMetadata);
                    }
                    catch {}
                    finally
                    {
                        if (attachment != null)
                        {
                            COMHelper.ReleaseComObject(attachment);
                        }
                    }
                }
                COMHelper.ReleaseComObject(attachments);
            }

            return unencryptedAttachments;
        }

        /// <summary>
        /// Expects the 1-based Position from the metadata. Returns null when there are no
        /// attachments, the index is out of range or the read fails.
        /// </summary>
        public Stream GetUnencryptedAttachmentBytesByPosition(int position)
        {
            var attachments = _item.Attachments;
            Stream streamData = null;
            if (attachments != null)
            {
                // COM interop nuance: a new reference to a COM attachment must be instantiated
                // using the object indexer on the COM attachments object. each reference must
                // be relinquished when it is no longer necessary. if a reference is stored in
                // a variable, that type of object would need to be IDisposable and would be
                // disposed.
                Attachment attachment = null;
                try
                {
                    attachment = attachments[position];
                    if (attachment != null)
                    {
                        streamData = COMHelper.GetStream(attachment);
                    }
                }
                catch {}
                finally
                {
                    if (attachment != null)
                    {
                        COMHelper.ReleaseComObject(attachment);
                    }
                }
                COMHelper.ReleaseComObject(attachments);
            }
            return streamData;
        }

        /// <summary>
        /// Deletes the email from Outlook
        /// </summary>
        public bool Delete()
        {
            // Returns false instead of throwing when Outlook refuses the delete.
            if (_item != null)
            {
                try
                {
                    _item.Delete();
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }

        #region IDisposable Support
        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls release each COM reference only once.
            if (!disposedValue)
            {
                if (_item != null)
                {
                    COMHelper.ReleaseComObject(_item);
                }

                if (_safeItem != null)
                {
                    COMHelper.ReleaseComObject(_safeItem);
                }
                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        ~MailItemWrapper() {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(false);
        }
        #endregion
    }
}
