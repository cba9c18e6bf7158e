/*
 * Helpers between Outlook's live objects and the add-in's own data. They gate policy options by
 * the account's user settings, find window handles, pick the mail and account an action concerns,
 * and copy a MailItem into a CapturedMailItem that can be used apart from the live item.
 * CaptureMailItem is the main path: each flag it gets pulls one part of the item, with recipients
 * resolved through the address providers and attachments read through GetBytes' temporary files.
 * GetEmailDataFromCapturedMailItem then turns that copy into EmailData. Account lookups go through
 * AddinModule.CurrentInstance's Outlook session and AddinModule.UserSettingsCollection, so without
 * a current instance they give null or an empty list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using Redemption;
using Torletra.COMWrappers;
using Torletra.DataLossPrevention;
using Torletra.Extensions;
using Torletra.Helpers;
using Torletra.Helpers.AddressProviders;
using Torletra.Json.Outlook;
using Torletra.Models;
using Torletra.Util;
using Exception = System.Exception;

namespace Torletra
{
    public static partial class COMHelper
    {
        /// <summary>
        /// The icon index SetMailItemIconToLock writes, and compares against when it reads the
        /// property back to decide whether anything needs changing.
        /// </summary>
        private const int LockIcon = 0x00000115;
        private const string IconIndexProperty = "http://schemas.microsoft.com/mapi/proptag/0x10800003";

        /// <summary>
        /// Whether the account may set a policy option: "no-auth" needs no-auth policies,
        /// "CanToggleNoAuth" the toggle, "TorletraManagedPdfs" managed PDFs; creating
        /// policies is needed for all.
        /// </summary>
        public static bool CanSetPermission(string permission, UserSettingsOutlook userSettings)
        {
            // Without user settings, or without the right to create policies, every permission is
            // refused before the switch is reached. For example, "no-auth" with CanCreatePolicies
            // false gives false even when CanCreateNoAuthPolicies is true.
            if (userSettings == null || !userSettings.CanCreatePolicies)
                return false;
            switch (permission)
            {
                case "no-auth": return userSettings.CanCreateNoAuthPolicies;
                case "CanToggleNoAuth": return userSettings.CanToggleNoAuth;
                // A missing settings bundle or permissions object counts as no right to managed
                // PDFs.
                case "TorletraManagedPdfs": return userSettings.UserSettingsBundle?.Permissions?.canCreateManagedPdfs ?? false;
                // Any other permission name is granted once policies may be created.
                default: return true;
            }
        }

        public static bool CanSetPermission(this UserSettingsOutlook userSettings, string permission) => CanSetPermission(permission, userSettings);

        /// <summary>The window of an explorer, inspector, wrapper or form; without one, the active form or explorer window.</summary>
        public static IntPtr GetActiveWindowHandle(object window = null)
        {
            // Each case narrows the object until a real handle is found. A wrapper passes on its
            // inner explorer or inspector, which is then read as an IWin32Window or through
            // IOleWindow.GetWindow.
            switch (window)
            {
                case WrapperBase wrapper:
                    return GetActiveWindowHandle(wrapper.InnerExplorerOrInspector);
                case IWin32Window win32:
                    return win32.Handle;
                case WinAPI.IOleWindow ole:
                    ole.GetWindow(out var hwnd);
                    return hwnd;
                default:
                    // Else the active form, then Outlook's active explorer window.
                    if (Form.ActiveForm != null)
                        return Form.ActiveForm.Handle;
                    // With no active form, Outlook's active explorer is asked for its window by
                    // this same method. With no explorer or no add-in instance, the process's main
                    // window handle is the last fallback.
                    var explorer = AddinModule.CurrentInstance?.OutlookApp?.ActiveExplorer();
                    return explorer != null ? GetActiveWindowHandle(explorer) : Process.GetCurrentProcess().MainWindowHandle;
            }
        }

        /// <summary>The handle of the window the mail is open in.</summary>
        public static IntPtr GetActiveWindowHandle(this MailItem item) => GetActiveWindowHandle(item?.GetInspector);

        public static WindowWrapper GetActiveWindowWrapper(object window = null) => new WindowWrapper(GetActiveWindowHandle(window));

        /// <summary>
        /// The three image-size pickers share the same thresholds: up to 1.0 gives the smallest
        /// size, up to 1.5 the middle one, and above that the largest. For example, a scale factor
        /// of 1.25 gives "24" here, "32" for middle images and "48" for big ones.
        /// </summary>
        public static string GetSmallImagesResolution(float scaleFactor) => scaleFactor <= 1 ? "16" : scaleFactor <= 1.5 ? "24" : "32";

        public static string GetMiddleImagesResolution(float scaleFactor) => scaleFactor <= 1 ? "24" : scaleFactor <= 1.5 ? "32" : "48";

        public static string GetBigImagesResolution(float scaleFactor) => scaleFactor <= 1 ? "32" : scaleFactor <= 1.5 ? "48" : "64";

        /// <summary>The mail selected in the explorer (or open in its reading pane's reply); null when none is.</summary>
        public static MailItem GetCurrentMailItem(Explorer explorer)
        {
            // A reply being written in the reading pane takes precedence over the selection.
            if (explorer?.ActiveInlineResponse is MailItem inline)
                return inline;
            var selection = explorer?.Selection;
            // Outlook collections are 1-based, so selection[1] is the first selected item; a
            // selected item that is not a MailItem gives null through the as cast.
            return selection != null && selection.Count > 0 ? selection[1] as MailItem : null;
        }

        /// <summary>True when the item can still be read; gives its safe wrapper and its HTML body.</summary>
        public static bool IsItemAlive(MailItem item, out SafeMailItem safeMailItem, out string html, bool onlyUseOutlookObjectModelToGetHtmlBody = false)
        {
            safeMailItem = null;
            html = null;
            try
            {
                // When onlyUseOutlookObjectModelToGetHtmlBody is set, no SafeMailItem is made, so
                // the body below comes from the Outlook item itself.
                if (!onlyUseOutlookObjectModelToGetHtmlBody)
                    safeMailItem = new SafeMailItem { Item = item };
                // html is at least the empty string, so the check below is true whenever the reads
                // succeed. False comes only from the catch, when reading the item throws.
                html = safeMailItem?.HTMLBody ?? item.HTMLBody ?? string.Empty;
                return item.EntryID != null || item.Subject != null || html != null;
            }
            catch (Exception e)
            {
                ApplicationContext.Logger?.Info(nameof(IsItemAlive), e);
                return false;
            }
        }

        /// <summary>Shows the item with a lock icon in the mail list; true only when the icon was changed.</summary>
        public static bool SetMailItemIconToLock(MailItem item)
        {
            try
            {
                // A missing property comes back as an error code, not as the lock icon.
                if (((object[])item.PropertyAccessor.GetProperties(new[] { IconIndexProperty }))[0] is int icon && icon == LockIcon)
                    return false;
                // This line is reached only when the stored icon differs; Save persists the new
                // property value on the item.
                item.PropertyAccessor.SetProperty(IconIndexProperty, LockIcon);
                item.Save();
                return true;
            }
            catch (Exception e)
            {
                ApplicationContext.Logger?.Info(nameof(SetMailItemIconToLock), e);
                return false;
            }
        }

        public static bool IsSmtpAddress(string address) => address.IsEmailAddress();

        /// <summary>The SMTP addresses of the profile's accounts.</summary>
        public static IList<SmtpAddressBundle> GetSmtpAddresses()
        {
            // A null anywhere in this chain (no add-in instance, application or session) yields
            // the empty list below.
            var accounts = AddinModule.CurrentInstance?.OutlookApp?.Session?.Accounts;
            var addresses = new List<SmtpAddressBundle>();
            if (accounts == null)
                return addresses;
            foreach (Account account in accounts)
            {
                // Accounts whose SmtpAddress fails the e-mail check are left out of the list.
                if (IsSmtpAddress(account.SmtpAddress))
                    addresses.Add(new SmtpAddressBundle(account.SmtpAddress, account.DisplayName));
            }
            return addresses;
        }

        /// <summary>The address the item is sent from: its sending account, else the default one.</summary>
        public static string GetSmtpAddress(MailItem item)
        {
            // Without a sending account, the first account from GetSmtpAddresses is used; when
            // there are none, the result is null.
            return item?.SendUsingAccount?.SmtpAddress ?? GetSmtpAddresses().FirstOrDefault()?.SmtpAddress;
        }

        /// <summary>The account the item belongs to that has settings: its sender or one of its recipients.</summary>
        public static string GetSmtpAddressWithMatchingUserSettings(MailItem item, IList<SmtpAddressBundle> accounts)
        {
            // Candidates in priority order: the sending account, the sender address, then each
            // recipient. Entries may be null.
            var candidates = new List<string> { item.SendUsingAccount?.SmtpAddress, item.SenderEmailAddress };
            foreach (Recipient recipient in item.Recipients)
                candidates.Add(recipient.Address);
            var known = accounts?.Select(a => a.SmtpAddress).ToList() ?? new List<string>();
            // Three passes are made. The first takes the earliest candidate that has user
            // settings. The second takes the earliest candidate matching a profile account,
            // ignoring case. The last takes the first profile account of all. For example, a
            // sender without settings and a recipient with settings yields the recipient.
            return candidates.FirstOrDefault(c => c != null && AddinModule.UserSettingsCollection?.GetUserSettings(c) != null)
                   ?? candidates.FirstOrDefault(c => known.Contains(c, StringComparer.OrdinalIgnoreCase))
                   ?? known.FirstOrDefault();
        }

        public static string GetSenderSmtpAddressAndName(MailItem item)
        {
            var address = item.SenderEmailAddress;
            // Returns just the address when the sender name is empty or equal to it; otherwise it
            // uses the "name <address>" form.
            return string.IsNullOrEmpty(item.SenderName) || item.SenderName == address ? address : $"{item.SenderName} <{address}>";
        }

        public static UserSettingsOutlook GetUserSettingsForItem(MailItem item, bool useCachedOnlyIfEmailAccountsSame)
        {
            // Settings are looked up for the item's sending address (or the first profile
            // account), with true passed as the second argument.
            return AddinModule.UserSettingsCollection?.GetUserSettings(GetSmtpAddress(item), true);
        }

        public static Stream GetStream(Attachment attachment)
        {
            // A null from GetBytes, meaning the save failed, is passed on as a null stream.
            var bytes = GetBytes(attachment);
            return bytes == null ? null : new MemoryStream(bytes);
        }

        /// <summary>The attachment's bytes, through a temporary file; null when it can't be saved.</summary>
        public static byte[] GetBytes(Attachment attachment)
        {
            // Each call uses a fresh GUID file name in the temp folder, so concurrent saves don't
            // collide. The finally block removes the file whether the read succeeded or threw.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            try
            {
                attachment.SaveAsFile(path);
                return File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                ApplicationContext.Logger?.Info(nameof(GetBytes), e);
                return null;
            }
            finally
            {
                if (File.Exists(path)) File.Delete(path);
            }
        }

        public static void DeleteAttachments(MailItem item)
        {
            var attachments = item.Attachments;
            // Counts down from the last 1-based index because each Delete shifts the later
            // attachments down.
            for (var i = attachments.Count; i >= 1; i--)
                attachments[i].Delete();
        }

        /// <summary>Puts the message in the Outbox of its store, where Send takes it from.</summary>
        public static RDOMail MoveToOutbox(RDOMail mail)
        {
            // The mail is saved first so pending changes travel with it. The returned object is
            // the message as it now sits in the store's Outbox.
            mail.Save();
            return mail.Move(mail.Store.GetDefaultFolder(rdoDefaultFolders.olFolderOutbox));
        }

        public static void SendAndReceive()
        {
            // false asks Outlook for no progress dialog.
            AddinModule.CurrentInstance?.OutlookApp?.Session?.SendAndReceive(false);
        }

        /// <summary>A recipient as the address providers resolve it: its SMTP address, its list members, or a correction.</summary>
        public static CapturedRecipient CreateCapturedRecipient(Recipient recipient, bool enumerateGroupsAndLists)
        {
            // The Outlook recipient type number becomes a one-bit flag: type 1 gives 2, type 2
            // gives 4 and type 3 gives 8.
            var captured = new CapturedRecipient { Type = (CapturedRecipientType)(1 << recipient.Type) };
            var provider = AddressProviderFactory.Instance.Create(recipient);
            // With enumerateGroupsAndLists set, the provider's list-enumerating call is used
            // instead of the single-address one.
            captured.MailItemRecipients.Add(enumerateGroupsAndLists ? provider.GetSmtpAddressWithListsEnumerated() : provider.GetSmtpAddress());
            return captured;
        }

        public static CapturedMailItem CaptureMailItem(MailItem item, CaptureMailItemFlags flags, bool enumerateGroupsAndLists)
        {
            return CaptureMailItem(item, new CapturedMailItem(), flags, enumerateGroupsAndLists);
        }

        /// <summary>Adds the parts of the mail that the flags ask for to the captured copy.</summary>
        public static CapturedMailItem CaptureMailItem(MailItem item, CapturedMailItem captured, CaptureMailItemFlags flags, bool enumerateGroupsAndLists)
        {
            // A null copy starts fresh; otherwise the given copy is filled further, so parts
            // captured earlier stay unless a flag captures them again.
            captured = captured ?? new CapturedMailItem();
            if (flags.HasFlag(CaptureMailItemFlags.SenderSmtpAddress))
            {
                captured.SenderSmtpAddress = GetSmtpAddress(item);
                captured.SenderName = item.SendUsingAccount?.DisplayName ?? item.SenderName;
            }
            if (flags.HasFlag(CaptureMailItemFlags.Subject))
                captured.Subject = item.Subject ?? string.Empty;
            if (flags.HasFlag(CaptureMailItemFlags.HtmlBody))
                captured.HtmlBody = item.HTMLBody ?? string.Empty;
            if (flags.HasFlag(CaptureMailItemFlags.TextBody))
                captured.TextBody = item.Body ?? string.Empty;
            if (flags.HasFlag(CaptureMailItemFlags.Recipients))
                captured.Recipients = item.Recipients.Cast<Recipient>().Select(r => CreateCapturedRecipient(r, enumerateGroupsAndLists)).ToArray();
            if (flags.HasFlag(CaptureMailItemFlags.AttachmentCount))
                captured.AttachmentCount = item.Attachments.Count;
            if (flags.HasFlag(CaptureMailItemFlags.AttachmentExtensions))
                captured.AttachmentExtensions = item.Attachments.Cast<Attachment>().Select(a => Path.GetExtension(a.FileName)).ToList();
            if (flags.HasFlag(CaptureMailItemFlags.Attachments))
            {
                // Each attachment's bytes are read through a temporary file by GetBytes, so Data
                // is null for an attachment that couldn't be saved.
                captured.Attachments = item.Attachments.Cast<Attachment>().Select(a => new CapturedAttachment
                {
                    FileName = Utils.SanitizeFileName(a.FileName),
                    RawFileName = a.FileName,
                    Type = (int)a.Type,
                    Data = GetBytes(a),
                    ContentId = getAttachmentContentId(a)
                }).ToArray();
            }
            // Flags are OR-ed in: calling once with Subject and then with Recipients leaves both
            // marked as captured.
            captured.CapturedFlags |= flags;
            return captured;
        }

        private static string getAttachmentContentId(Attachment attachment)
        {
            try
            {
                // A missing PropertyAccessor gives null through the null-conditional. A failing
                // property read is caught below and also gives null.
                return attachment.PropertyAccessor?.GetProperty("http://schemas.microsoft.com/mapi/proptag/0x3712001F") as string;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static EmailData GetEmailDataFromCapturedMailItem(CapturedMailItem mail)
        {
            // Body prefers the plain text and, when that is empty, converts the HTML body to text.
            // Recipients are split by their captured type into To, Cc and Bcc, and a copy without
            // attachments gets an empty list.
            return new EmailData
            {
                SenderEmail = mail.SenderSmtpAddress,
                Subject = mail.Subject,
                Body = string.IsNullOrEmpty(mail.TextBody) ? HtmlUtils.HtmlToText(mail.HtmlBody) : mail.TextBody,
                To = mail.GetAllRecipientSmtpAddresses(r => r.Type == CapturedRecipientType.To).ToList(),
                Cc = mail.GetAllRecipientSmtpAddresses(r => r.Type == CapturedRecipientType.Cc).ToList(),
                Bcc = mail.GetAllRecipientSmtpAddresses(r => r.Type == CapturedRecipientType.Bcc).ToList(),
                Attachments = mail.Attachments?.ToList() ?? new List<CapturedAttachment>()
            };
        }
    }
}
