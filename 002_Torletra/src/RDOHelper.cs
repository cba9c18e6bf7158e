/*
 * Wraps Redemption (RDO) calls on Outlook messages, stores and folders for the add-in. It resolves
 * sender SMTP addresses, reads and deletes user properties and attachments, keeps recipients from
 * being sent Exchange rich-text (winmail.dat) data, and manages a per-store folder named
 * "Torletra". SendfromStaging and SendToArchive find or copy messages into that folder, readdress
 * them to BCC-only recipients, strip their user properties and send them with DeleteAfterSubmit
 * set; both rely on GetHiddenFolderForStore, DeleteAllUserProperties and
 * PreventWinmailDatAttachment. ProtectDraft and UnprotectDraft form a round trip: the HTML body is
 * encrypted into a marker block that ProtectedDraftRegex later finds, and by-value attachments are
 * swapped for encrypted ".Torletra" copies through temp files. Methods that fetch COM objects
 * release them through COMHelper, mostly in finally blocks, and most catch and log exceptions,
 * reporting failure as a null, empty or false result instead.
 */
using HtmlAgilityPack;
using Microsoft.Office.Interop.Outlook;
using Redemption;
using Torletra.Forms;
using Torletra.Models;
using Torletra.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading.Tasks;
using Utility = Torletra.Util.Utils;
using System.Security.Policy;
using Exception = System.Exception;
using Application = Microsoft.Office.Interop.Outlook.Application;
using Newtonsoft.Json;
using MessageBox = System.Windows.Forms.MessageBox;

namespace Torletra
{
    /// <summary>
    /// Holds no state apart from the two constants below; every member is static and works on COM
    /// objects that are passed in or fetched from AddinModule.RdoSession.
    /// </summary>
    internal static class RDOHelper
    {
        /// <summary>
        /// Finds the payload written through ProtectedDraftFormat. Whitespace is allowed between
        /// every marker word and around the payload, and the single capture group takes letters,
        /// digits, '+', '/' and whitespace followed by up to two '=' padding characters.
        /// GetUnprotectedHtml strips that whitespace before decoding. The leading and trailing .*
        /// let the block sit anywhere on a line, and IgnoreCase accepts the markers in any letter
        /// case.
        /// </summary>
        private static readonly Regex ProtectedDraftRegex = new Regex(
            ".*---\\s*START\\s*TORLETRA\\s*PROTECTED\\s*DRAFT\\s*---\\s*([a-zA-Z0-9+\\/\\s]+={0,2})\\s*---\\s*END\\s*TORLETRA\\s*PROTECTED\\s*DRAFT\\s*---.*",
            RegexOptions.Compiled | RegexOptions.IgnoreCase);

        /// <summary>
        /// Template for a protected draft body. The {0} slot receives the encoded text from
        /// CryptoUtils.ProtectDataToBase64String, between the START and END markers that
        /// ProtectedDraftRegex looks for. The payload div is styled display:none, so a reader sees
        /// only the notice line. The template goes through string.Format, so any literal brace
        /// added here has to be doubled.
        /// </summary>
        const string ProtectedDraftFormat = "<div class='torletra-protected-draft'>" +
                                                    "<div>Torletra Protected Draft. To view, open the message in a new window.</div>" +
                                                    "<div class='torletra-protected-draft-data' style='display:none;'>" +
                                                    "---START TORLETRA PROTECTED DRAFT---{0}---END TORLETRA PROTECTED DRAFT---" +
                                                    "</div>" +
                                            "</div>";
        /// <summary>
        /// Looks up the message by entry ID and hands it to the RDOMail overload. A null session or
        /// an empty ID does nothing. Lookup failures are logged at Info level and swallowed. The
        /// message is released here because this method fetched it.
        /// </summary>
        public static void UpdateNickNames(RDOSession session, string entryId)
        {
            if (session != null && string.IsNullOrEmpty(entryId) == false)
            {
                RDOMail message = null;

                try
                {
                    message = session.GetMessageFromID(entryId, Type.Missing, Type.Missing);

                    if (message != null)
                    {
                        UpdateNickNames(message);
                    }
                }
                catch (Exception exInner)
                {
                    ApplicationContext.Logger.Info("UpdateNickNames-session-entryId", exInner);
                }
                finally
                {
                    if (message != null)
                    {
                        COMHelper.ReleaseComObject(message);
                    }
                }
            }
        }

        /// <summary>
        /// Adds every recipient of the message to the session's nicknames list and saves that list
        /// right away. The session, recipients and nicknames objects are fetched here and released
        /// in finally; the caller's mail object is left for the caller to release. A null mail, or
        /// a null session, recipient collection or nicknames object, ends the method with no
        /// change.
        /// </summary>
        public static void UpdateNickNames(RDOMail mail)
        {
            if (mail != null)
            {
                RDOSession session = null;
                RDONicknames nickNames = null;
                RDORecipients rdoRecipients = null;

                try
                {
                    session = mail.Session;

                    if (session != null)
                    {
                        rdoRecipients = mail.Recipients;
                        nickNames = session.GetNicknames();

                        if (rdoRecipients != null && nickNames != null)
                        {
                            nickNames.Add(rdoRecipients);
                            nickNames.Save();
                        }
                    }
                }
                catch (Exception exInner)
                {
                    ApplicationContext.Logger.Info("UpdateNickNames", exInner);
                }
                finally
                {
                    if (nickNames != null) COMHelper.ReleaseComObject(nickNames);
                    if (rdoRecipients != null) COMHelper.ReleaseComObject(rdoRecipients);
                    if (session != null) COMHelper.ReleaseComObject(session);
                }
            }
        }

        /// <summary>
        /// Applies the three steps described below to a message before it is sent: clear the
        /// message-level rich-text flag, resolve all recipients, then turn off SendRichInfo on each
        /// one. SendfromStaging and SendToArchive call it after rewriting recipients and just
        /// before Send. Errors are logged at Info level and do not reach the caller, so a failure
        /// part way leaves the earlier steps applied.
        /// </summary>
        public static void PreventWinmailDatAttachment(RDOMail mail)
        {
            if (mail != null) {
                RDORecipients rdoRecipients = null;

                try
                {
                    rdoRecipients = mail.Recipients;

                    // Force PR_OUTLOOK_RICH_TEXT (PidTagOutlookRichText) to False so recipients are recognized as SMTP.
                    // Note: This is not enough to prevent the winmail.dat issue.  Also need to set all recipients to SendRichInfo = false.
                    // MS Exchange will also add this to every recipient when the mail is sent, thus we need to pay close
                    // attention to the sendpath to understand when we may need to set PidTagOutlookRichText to False.
                    // Details: https://msdn.microsoft.com/en-us/library/ee201919(v=exchg.80).aspx#sectionSection1
                    mail["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/8582000B"] = false;

                    // Forcing all recipients to resolve also prevents the winmail.dat attachment.
                    // rdoRecipient.Resolve will add the RecipientDisplayName property.
                    // rdoMessage.Recipients.ResolveAll will set PidTagOutlookRichText to False on each recipient.
                    // Note: If you set pidTagOutlookRichText to False, the purpose of rdoRecipients.ResolveAll is to
                    // prioritize each recipient's RecipientDisplayName over the recipient's One-Off info. This step
                    // is just a safety precaution so that recipients are recognized as SMTP.
                    if (rdoRecipients != null)
                    {
                        // Ensure all recipients are resolved.
                        rdoRecipients.ResolveAll();

                        // Set SendRichInfo = false on all recipients again to ensure that no recipient is sent exchange info when sending via bcc.
                        RDORecipient recipient = null;
                        // Recipient indexes are 1-based, so the loop runs from 1 to Count
                        // inclusive. Count is re-read on every pass, which is harmless because
                        // nothing in the loop adds or removes recipients.
                        for (int i = 1; i <= rdoRecipients.Count; i++)
                        {
                            try
                            {
                                recipient = rdoRecipients[i];

                                if (recipient != null && recipient.SendRichInfo == true)
                                {
                                    recipient.SendRichInfo = false;
                                }
                            }
                            finally
                            {
                                // Each recipient is released inside the loop, so no more than one
                                // recipient reference is held at a time instead of one per
                                // recipient until the method ends.
                                if (recipient != null) COMHelper.ReleaseComObject(recipient);
                            }
                        }
                    }
                }
                catch (Exception exInner)
                {
                    ApplicationContext.Logger.Info("PreventWinmailDatAttachment", exInner);
                }
                finally
                {
                    if (rdoRecipients != null) COMHelper.ReleaseComObject(rdoRecipients);
                }
            }
        }

        /// <summary>
        /// Returns the sender's SMTP address. With an empty SenderEmailAddress the session's
        /// current user supplies the address; otherwise the sender is resolved through the address
        /// book. Any failure falls back to the raw SenderEmailAddress. A null mail gives an empty
        /// string, because the first property read throws before senderEmailAddress is assigned.
        /// </summary>
        public static string GetSenderSmtpAddress(RDOMail mail)
        {
            RDOSession session = null;
            RDOAddressBook abook = null;
            RDOAddressEntry address = null;
            RDOAddressEntry user = null;

            string senderSMTPAddress = string.Empty;

            string senderEmailAddress = string.Empty;

            try
            {
                senderEmailAddress = mail.SenderEmailAddress;
                Debug.WriteLine("Sender Email: " + senderEmailAddress);

                session = mail.Session;

                if (string.IsNullOrEmpty(senderEmailAddress))
                {
                    user = session.CurrentUser;
                    senderSMTPAddress = user.SMTPAddress;
                }
                else
                {
                    abook = session.AddressBook;
                    address = abook.ResolveName(senderEmailAddress);
                    senderSMTPAddress = address.SMTPAddress;
                }
            }
            catch (System.Exception ex)
            {
                // The fallback is whatever SenderEmailAddress held, even when it is not an SMTP
                // address. The log line is written only when COMHelper.IsSmtpAddress rejects that
                // value, so an SMTP sender that merely failed to resolve is not logged.
                senderSMTPAddress = senderEmailAddress;

                Debug.WriteLine(MethodBase.GetCurrentMethod().Name + Environment.NewLine + ex.Message);

                if (COMHelper.IsSmtpAddress(senderEmailAddress) == false)
                    ApplicationContext.Logger.Info("GetSenderSmtpAddress - {0}. Exception message: {1}", senderEmailAddress, ex.Message);
            }
            finally
            {
                // Only the objects fetched by the branch that ran are non-null here: the session
                // plus either the current user, or the address book and the resolved entry.
                if (user != null)
                {
                    COMHelper.ReleaseComObject(user);
                    user = null;
                }

                if (address != null)
                {
                    COMHelper.ReleaseComObject(address);
                    address = null;
                }

                if (abook != null)
                {
                    COMHelper.ReleaseComObject(abook);
                    abook = null;
                }

                if (session != null)
                {
                    COMHelper.ReleaseComObject(session);
                    session = null;
                }
            }

            return senderSMTPAddress;
        }

        /// <summary>
        /// Returns the raw value of a named user property as object, or default(T) when the item,
        /// the collection or the property is missing or the read fails. For example,
        /// GetUserProperty&lt;int&gt; on a message without the property returns a boxed 0, while
        /// GetUserProperty&lt;string&gt; returns null. The value is never converted to T, so
        /// callers still have to cast it.
        /// </summary>
        internal static object GetUserProperty<T>(RDOMail item, string propName)
        {
            RDOUserProperties props = null;
            RDOUserProperty prop = null;
            object value = default(T);

            try
            {
                if (item != null) props = item.UserProperties;
                if (props != null) prop = props.Find(propName);
                if (prop != null) value = prop.Value;
            }
            catch (System.Exception ex)
            {
                Debug.WriteLine(MethodBase.GetCurrentMethod().Name + Environment.NewLine + ex.Message);

                ApplicationContext.Logger.Error("GetUserProperty.MailItem", ex, "PropertyName: {0}", propName);
            }
            finally
            {
                if (props != null)
                {
                    COMHelper.ReleaseComObject(props);
                    props = null;
                }

                if (prop != null)
                {
                    COMHelper.ReleaseComObject(prop);
                    prop = null;
                }
            }

            return value;
        }

        /// <summary>
        /// Removes every attachment by always deleting the one at index 1 and then re-reading
        /// Count, because each Delete shifts the remaining attachments down one place. With 3
        /// attachments the loop deletes index 1 three times and sees Count drop to 2, 1, then 0. An
        /// exception is logged and ends the loop, leaving the attachments not yet deleted in place.
        /// </summary>
        internal static void DeleteAttachments(RDOMail mail)
        {
            if (mail == null)
                return;

            RDOAttachments attachments = null;
            RDOAttachment attachment = null;

            try
            {
                attachments = mail.Attachments;

                if (attachments != null)
                {
                    var count = attachments.Count;

                    while (count > 0)
                    {
                        attachment = attachments[1];

                        if (attachment != null)
                        {
                            attachment.Delete();
                            COMHelper.ReleaseComObject(attachment);
                            attachment = null;
                        }

                        count = attachments.Count;
                    }
                }
            }
            catch (System.Exception ex)
            {
                Debug.WriteLine(MethodBase.GetCurrentMethod().Name + Environment.NewLine + ex.Message);
                ApplicationContext.Logger.Error("DeleteAttachments", ex);
            }
            finally
            {
                if (attachment != null)
                {
                    COMHelper.ReleaseComObject(attachment);
                    attachment = null;
                }

                if (attachments != null)
                {
                    COMHelper.ReleaseComObject(attachments);
                    attachments = null;
                }
            }
        }

        /// <summary>
        /// Deletes all user properties including the properties that the addin sets. This function should not be used in some
        /// cases since the addin relies on these user properties for operation.
        /// </summary>
        public static void DeleteAllUserProperties(RDOMail mail)
        {
            // A null mail returns at once. SendfromStaging and SendToArchive call this before
            // sending, and it removes SendFormId along with everything else, so a sent staged item
            // can no longer be matched by that property.
            if (mail == null)
                return;

            RDOUserProperties props = null;
            RDOUserProperty prop = null;

            try
            {
                props = mail.UserProperties;

                if (props != null && props.Count > 0)
                {
                    // Walks from Count down to 1 so that deleting one property never moves a
                    // property that is still to be visited; with 3 properties it deletes items 3,
                    // 2, then 1. An exception stops the walk and leaves the lower-numbered
                    // properties in place.
                    for (var i = props.Count; i >= 1; i--)
                    {
                        prop = props.Item(i);
                        prop.Delete();
                        COMHelper.ReleaseComObject(prop);
                        prop = null;
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(MethodBase.GetCurrentMethod().Name + Environment.NewLine + ex.Message);
                ApplicationContext.Logger.Error("DeleteUserProperties", ex);
            }
            finally
            {
                if (prop != null)
                {
                    COMHelper.ReleaseComObject(prop);
                    prop = null;
                }

                if (props != null)
                {
                    COMHelper.ReleaseComObject(props);
                    props = null;
                }
            }
        }

        /// <summary>
        /// Deletes the user properties from the MailItem cache that the addin uses for
        /// sending secure mail.
        /// </summary>
        public static void DeleteUserProperties(RDOMail mail, bool preserveFormId = false)
        {
            // Removes only the add-in's named properties: TorletraSendSecure, forward, expire,
            // activeBegin and activeEnd, each looked up with Find and skipped when absent.
            // SendFormId is removed too unless preserveFormId is true; keeping it leaves the item
            // findable by SendfromStaging, which matches staged items on that property. All other
            // user properties stay. An error is logged, and the properties after the failing one
            // are left in place.
            if (mail == null)
                return;

            RDOUserProperties props = null;
            RDOUserProperty prop = null;

            try
            {
                props = mail.UserProperties;
                if (props != null && props.Count > 0)
                {
                    // One variable is reused for every lookup. Each property is released and
                    // nulled before the next Find, so the finally block only frees the one that
                    // was active when a failure occurred.
                    prop = props.Find("TorletraSendSecure");
                    if (prop != null)
                    {
                        prop.Delete();
                        COMHelper.ReleaseComObject(prop);
                        prop = null;
                    }

                    prop = props.Find("forward");
                    if (prop != null)
                    {
                        prop.Delete();
                        COMHelper.ReleaseComObject(prop);
                        prop = null;
                    }

                    prop = props.Find("expire");
                    if (prop != null)
                    {
                        prop.Delete();
                        COMHelper.ReleaseComObject(prop);
                        prop = null;
                    }

                    prop = props.Find("activeBegin");
                    if (prop != null)
                    {
                        prop.Delete();
                        COMHelper.ReleaseComObject(prop);
                        prop = null;
                    }

                    prop = props.Find("activeEnd");
                    if (prop != null)
                    {
                        prop.Delete();
                        COMHelper.ReleaseComObject(prop);
                        prop = null;
                    }

                    if (preserveFormId == false) { 
                        prop = props.Find("SendFormId");
                        if (prop != null)
                        {
                            prop.Delete();
                            COMHelper.ReleaseComObject(prop);
                            prop = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ApplicationContext.Logger.Error(MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                if (prop != null)
                {
                    COMHelper.ReleaseComObject(prop);
                    prop = null;
                }

                if (props != null)
                {
                    COMHelper.ReleaseComObject(props);
                    props = null;
                }
            }
        }

        /// <summary>
        /// Captures each attachment as a CapturedAttachment holding the sanitized file name, the
        /// attachment type as an int, and the bytes from GetBytes. Returns null when the collection
        /// is null or empty. If an exception occurs part way, the entries captured so far are still
        /// returned; with three attachments and a failure while reading the second, the result has
        /// one element. GetBytes catches its own errors, so a failed read adds an entry with null
        /// Data rather than ending the loop.
        /// </summary>
        private static CapturedAttachment[] getAttachments(RDOMail mail)
        {
            RDOAttachments attachments = null;
            List<CapturedAttachment> capturedAttachments = null;
            RDOAttachment attachment = null;

            string attachFileName = string.Empty;
            // The file name and type are declared outside the loop so the catch block can log the
            // values of the attachment being read when the failure happened; -1 means no type had
            // been read yet.
            int attachType = -1;

            try
            {
                attachments = mail.Attachments;

                if (attachments != null)
                {
                    var count = attachments.Count;

                    if (count > 0)
                    {
                        capturedAttachments = new List<CapturedAttachment>(count);

                        for (int i = 0; i < count; i++)
                        {
                            // COM collection indexes are 1-based, hence 1 + i for the 0-based loop
                            // counter.
                            attachment = attachments[1 + i];

                            if (attachment != null)
                            {
                                var capturedAttach = new CapturedAttachment();

                                attachType = (int)attachment.Type;
                                attachFileName = attachment.FileName;

                                capturedAttach.FileName = Utility.SanitizeFileName(attachFileName);
                                capturedAttach.Type = attachType;
                                capturedAttach.Data = GetBytes(attachment);
                                capturedAttachments.Add(capturedAttach);
                                
                                COMHelper.ReleaseComObject(attachment);
                                attachment = null;
                            }
                        }
                    }

                    // Released and nulled here so that the finally block does not release the
                    // collection a second time.
                    COMHelper.ReleaseComObject(attachments);
                    attachments = null;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(MethodBase.GetCurrentMethod().Name + Environment.NewLine + ex.Message);

                ApplicationContext.Logger.Error("getAttachments", ex, "FileName[{0}] Type[{1}]", attachFileName, attachType);
            }
            finally
            {
                if (attachment != null)
                {
                    COMHelper.ReleaseComObject(attachment);
                    attachment = null;
                }

                if (attachments != null)
                {
                    COMHelper.ReleaseComObject(attachments);
                    attachments = null;
                }
            }

            return capturedAttachments != null ? capturedAttachments.ToArray() : null;
        }
        
        /// <summary>
        /// Reads an attachment's content by saving it to a fresh file from Path.GetTempFileName and
        /// copying that file into memory. Returns null if any step fails. The temp file is deleted
        /// in finally; if GetTempFileName itself throws, temp is still null, File.Exists(null)
        /// returns false, and nothing is deleted.
        /// </summary>
        public static byte[] GetBytes(RDOAttachment attachment)
        {
            byte[] bytes = null;
            string temp = null;

            try
            {
                temp = Path.GetTempFileName();
                attachment.SaveAsFile(temp);

                using (var fileStream = new FileStream(temp, FileMode.Open, FileAccess.Read))
                {
                    var memStream = new MemoryStream();
                    fileStream.CopyTo(memStream);
                    bytes = memStream.ToArray();
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(MethodBase.GetCurrentMethod().Name + Environment.NewLine + ex.Message);

                ApplicationContext.Logger.Error("GetBytes", ex, "FileName[{0}] Type[{1}]", attachment.FileName, attachment.Type);
            }
            finally
            {
                if (File.Exists(temp)) File.Delete(temp);
            }

            return bytes;
        }

        /// <summary>
        /// Returns the "Torletra" folder for a store and creates it if it is absent. Public-folder
        /// stores return null. In the primary Exchange mailbox the folder sits under the IPM root;
        /// elsewhere, such as a PST, it goes under the store root. The caller owns the returned
        /// folder and must release it.
        /// </summary>
        public static RDOFolder GetHiddenFolderForStore(RDOStore store)
        {
            // Public-folder stores return null before any folder object is fetched. The store
            // belongs to the caller and is not released here; root and the folders collection are
            // released in finally, and the returned folder is left for the caller. A null store or
            // any COM failure is logged at Info level and returns whatever torletraFolder held at
            // that point, normally null.
            RDOFolder root = null;
            RDOFolders folders = null;
            RDOFolder torletraFolder = null;

            try
            {
                // Explicitly don't support this for public folders
                if (store.StoreKind == TxStoreKind.skPublicFolders)
                    return null;

                // if primary exchange mailbox create subfolder within IPM
                if (store.StoreKind == TxStoreKind.skPrimaryExchangeMailbox)
                {
                    root = store.IPMRootFolder;
                    folders = root.Folders;
                    // FindSubFolderByName turns a failed lookup into null, and that null is what
                    // leads into the create branch.
                    torletraFolder = FindSubFolderByName(folders, "Torletra");

                    if (torletraFolder == null)
                    {
                        // Only a folder that is newly created in the primary Exchange mailbox gets
                        // the boolean MAPI property with tag 0x10F4000B set to true. An existing
                        // folder is left as it is, and folders created in other stores never get
                        // this property.
                        torletraFolder = folders.Add("Torletra");

                        ((IRDOFolder)torletraFolder)["http://schemas.microsoft.com/mapi/proptag/0x10F4000B"] = true;
                    }
                }
                else // create folder within root folder for everything else i.e pst
                {
                    root = store.RootFolder;
                    folders = root.Folders;
                    torletraFolder = FindSubFolderByName(folders, "Torletra");

                    if (torletraFolder == null)
                        torletraFolder = folders.Add("Torletra");
                }
            }
            catch (Exception ex)
            {
                ApplicationContext.Logger.Info(MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                if (folders != null) COMHelper.ReleaseComObject(folders);
                if (root != null) COMHelper.ReleaseComObject(root);
            }

            return torletraFolder;
        }

        /// <summary>
        /// Chooses the store from the Outlook item: the delivery store of its SendUsingAccount, or
        /// the namespace's default store when no account is set. The Outlook store is mapped to an
        /// RDO store through its StoreID, and GetHiddenFolderForStore then finds or creates the
        /// folder. Both stores are released here, while the folder is returned for the caller to
        /// release. Failures are logged at Info level and return null.
        /// </summary>
        public static RDOFolder GetHiddenFolderForMailItem(MailItem mail, RDOSession session)
        {
            RDOFolder folder = null;
            RDOStore store = null;
            NameSpace outlookNamespace = null;
            Account sendUsingAccount = null;
            Microsoft.Office.Interop.Outlook.Store storeDefault = null;

            try
            {
                sendUsingAccount = mail.SendUsingAccount;

                if (sendUsingAccount == null)
                {
                    outlookNamespace = mail.Session;
                    storeDefault = outlookNamespace.DefaultStore;
                }
                else
                    storeDefault = sendUsingAccount.DeliveryStore;

                var storeId = storeDefault.StoreID;

                store = session.GetStoreFromID(storeId);
                folder = GetHiddenFolderForStore(store);
            }
            catch (Exception ex)
            {
                ApplicationContext.Logger.Info(MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                if (store != null) COMHelper.ReleaseComObject(store);
                if (storeDefault != null) COMHelper.ReleaseComObject(storeDefault);
                if (outlookNamespace != null) COMHelper.ReleaseComObject(outlookNamespace);
            }

            return folder;
        }

        /// <summary>
        /// For create hidden store local to MAPI or exchange user for Staged Emails 
        /// </summary>
        /// <param name="session"></param>
        public static void CreateHiddenFolder(RDOSession session)
        {
            // Runs the same find-or-create logic as GetHiddenFolderForStore for every store in the
            // session, releasing each folder straight away instead of returning it. Thread CPU
            // cycles are read at the start and end, and the difference is logged when the method
            // finishes, including after a caught failure. An exception in one store stops the
            // loop, so later stores get no folder.
            ulong threadCycles = NativeMethods.GetThreadCycles();
            RDOStores storesGeneral = null;
            RDOStore store = null;
            RDOFolder root = null;
            RDOFolders folders = null;
            RDOFolder torletraFolder = null;

            try
            {
                storesGeneral = session.Stores;

                // Store indexes are 1-based, and Count is re-read on each pass.
                for (int i = 1; i <= storesGeneral.Count; i++)
                {
                    store = storesGeneral[i];

                    // Explicitly don't support this for public folders
                    if (store.StoreKind == TxStoreKind.skPublicFolders)
                    {
                        continue;
                    }

                    // if primary exchange mailbox create subfolder within IPM
                    if (store.StoreKind == TxStoreKind.skPrimaryExchangeMailbox)
                    {
                        root = store.IPMRootFolder;
                        folders = root.Folders;
                        torletraFolder = FindSubFolderByName(folders, "Torletra");

                        if (torletraFolder == null)
                        {
                            torletraFolder = folders.Add("Torletra");

                            ((IRDOFolder)torletraFolder)["http://schemas.microsoft.com/mapi/proptag/0x10F4000B"] = true;
                        }
                    }
                    else // create folder within root folder for everything else i.e pst
                    {
                        root = store.RootFolder;
                        folders = root.Folders;
                        torletraFolder = FindSubFolderByName(folders, "Torletra");

                        if (torletraFolder == null)
                            torletraFolder = folders.Add("Torletra");
                    }

                    // Release COM objects.
                    if (torletraFolder != null)
                    {
                        // Everything fetched for a store is released and nulled at the end of its
                        // pass, so only one store's objects are held at a time and the finally
                        // block frees only what an interrupted pass left behind.
                        COMHelper.ReleaseComObject(torletraFolder);
                        torletraFolder = null;
                    }

                    if (root != null)
                    {
                        COMHelper.ReleaseComObject(root);
                        root = null;
                    }

                    if (folders != null)
                    {
                        COMHelper.ReleaseComObject(folders);
                        folders = null;
                    }
                    
                    if (store != null)
                    {
                        COMHelper.ReleaseComObject(store);
                        store = null;
                    }

                    // Let message pump run.
                    System.Windows.Forms.Application.DoEvents();
                }
            }
            catch (Exception ex)
            {
                ApplicationContext.Logger.Info(MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                if (torletraFolder != null) COMHelper.ReleaseComObject(torletraFolder);
                if (folders != null) COMHelper.ReleaseComObject(folders);
                if (root != null) COMHelper.ReleaseComObject(root);
                if (store != null) COMHelper.ReleaseComObject(store);
                if (storesGeneral != null) COMHelper.ReleaseComObject(storesGeneral);
            }

            ulong endingThreadCycles = NativeMethods.GetThreadCycles();
            // The logger is accessed with ?. here, so when no logger is set this timing line is
            // skipped instead of throwing.
            ApplicationContext.Logger?.Info($"{nameof(CreateHiddenFolder)} - threadCycles {endingThreadCycles - threadCycles}");
        }

        /// <summary>
        /// Looks up a child folder through the collection's name indexer. Any exception from that
        /// lookup is logged at Info level and turned into null, and the callers in this class treat
        /// null as the signal to create the folder.
        /// </summary>
        public static RDOFolder FindSubFolderByName(RDOFolders folders, string name)
        {
            RDOFolder folder = null;
            try
            {
                folder = folders[name];
            }
            catch (Exception ex)
            {
                folder = null;
                ApplicationContext.Logger.Info(MethodBase.GetCurrentMethod().Name, ex);
            }

            return folder;
        }

        /// <summary>
        /// Send staged email 
        /// </summary>
        /// <param name="id"></param>
        /// <param name="emailAddresses"></param>
        public static async Task SendfromStaging(string id, List<string> emailAddresses)
        {
            // Searches the Torletra folder of every store in a new session for items whose
            // SendFormId user property matches id, and sends each match. GetHiddenFolderForStore
            // creates the folder when it is absent, so calling this also creates it in stores that
            // lack one. The body contains no await, so all of the work runs on the calling thread
            // before the returned task completes.
            RDOSession session = null;
            RDOStores storesGeneral = null;
            RDOStore store = null;
            RDOFolder torletraFolder = null;
            RDOItems itemsInFolder = null;
            RDOMail mailInFolder = null;
            RDOUserProperties itemProperties = null;
            RDOUserProperty itemProperty = null;
            RDORecipients recipients = null;
            RDORecipient recipient = null;

            try
            {
                session = AddinModule.RdoSession;

                storesGeneral = session.Stores;

                for (int i = 1; i <= storesGeneral.Count; i++)
                {
                    store = storesGeneral[i];
                    torletraFolder = GetHiddenFolderForStore(store);

                    if (torletraFolder != null)
                    {
                        itemsInFolder = torletraFolder.Items;

                        for (int j = 1; j <= itemsInFolder.Count; j++)
                        {
                            // This inner try has no catch. An exception on one item releases that
                            // item's objects in the finally below and then ends the whole search
                            // through the outer catch.
                            try
                            {
                                mailInFolder = itemsInFolder[j];
                                itemProperties = mailInFolder.UserProperties;
                                itemProperty = itemProperties.Find("SendFormId");

                                // A match has all of its recipients replaced by the given
                                // addresses, each added as BCC and resolved. The item is then
                                // marked DeleteAfterSubmit, stripped of every user property
                                // including SendFormId, and passed through
                                // PreventWinmailDatAttachment before Send, so it cannot match the
                                // same id again.
                                if (itemProperty != null && itemProperty.Value == id)
                                {
                                    recipients = mailInFolder.Recipients;
                                    recipients.Clear();

                                    foreach (var address in emailAddresses)
                                    {
                                        recipient = recipients.Add(address);
                                        recipient.Type = (int)OlMailRecipientType.olBCC;
                                        recipient.Resolve();
                                        COMHelper.ReleaseComObject(recipient);
                                        recipient = null;
                                    }

                                    mailInFolder.DeleteAfterSubmit = true;
                                    DeleteAllUserProperties(mailInFolder);
                                    PreventWinmailDatAttachment(mailInFolder);
                                    mailInFolder.Send();
                                    COMHelper.ReleaseComObject(recipients);
                                    recipients = null;
                                }
                            }
                            finally
                            {
                                if (itemProperty != null)
                                {
                                    COMHelper.ReleaseComObject(itemProperty);
                                    itemProperty = null;
                                }
                                if (itemProperties != null)
                                {
                                    COMHelper.ReleaseComObject(itemProperties);
                                    itemProperties = null;
                                }
                                if (mailInFolder != null)
                                {
                                    COMHelper.ReleaseComObject(mailInFolder);
                                    mailInFolder = null;
                                }
                            }
                        }

                        // The items collection, the folder and the store are released and nulled
                        // at the end of each store that has a folder, so the finally block only
                        // frees what a failure left behind.
                        COMHelper.ReleaseComObject(itemsInFolder);
                        itemsInFolder = null;
                        COMHelper.ReleaseComObject(torletraFolder);
                        torletraFolder = null;
                        COMHelper.ReleaseComObject(store);
                        store = null;
                    }
                }
            }
            catch (Exception exInner)
            {
                ApplicationContext.Logger.Info(MethodBase.GetCurrentMethod().Name, exInner);
            }
            finally
            {
                if (recipient != null) COMHelper.ReleaseComObject(recipient);
                if (recipients != null) COMHelper.ReleaseComObject(recipients);
                if (itemProperty != null) COMHelper.ReleaseComObject(itemProperty);
                if (itemProperties != null) COMHelper.ReleaseComObject(itemProperties);
                if (mailInFolder != null) COMHelper.ReleaseComObject(mailInFolder);
                if (itemsInFolder != null) COMHelper.ReleaseComObject(itemsInFolder);
                if (torletraFolder != null) COMHelper.ReleaseComObject(torletraFolder);
                if (store != null) COMHelper.ReleaseComObject(store);
                if (storesGeneral != null) COMHelper.ReleaseComObject(storesGeneral);
                // AddinModule.RdoSession makes a new session on each call, so this call's own
                // session is released here; the shared MAPIOBJECT stays.
                if (session != null) COMHelper.ReleaseComObject(session);
            }
        }

        // Send the message copy with desired recipients and all CCs and BCCs removed
        public static async Task SendToArchive(olExplorerFormMsg msg, List<string> emailAddresses)
        {
            // Sends a copy of the message identified by msg.EntryId to the given addresses, all as
            // BCC. The copy is created as a new item in the Torletra folder of the original's own
            // store, filled with CopyTo, and sent from the store account's current user. Its HTML
            // body is replaced with the document held by msg.MailItemWrapper, and the copy is
            // deleted after submission. The original message itself is not edited. Failures are
            // logged at Info level, and nothing is sent when one happens before Send.
            RDOSession session = null;
            RDOMail mail = null;
            RDOStore store = null;
            RDOFolder torletraFolder = null;
            RDOItems itemsInFolder = null;
            RDOMail copiedMailInFolder = null;
            RDORecipients rdoRecipients = null;
            RDORecipient rdoRecipient = null;
            RDOAccount userAccount = null;
            RDOAddressEntry userAddressEntry = null;

            try
            {
                // get active session
                session = AddinModule.RdoSession;

                // get the mail message we are sending
                mail = session.GetMessageFromID(msg.EntryId);
                
                if (mail != null) 
                {
                    // get the account store where we will save the copied message in the hidden folder
                    store = mail.Store;
                    torletraFolder = GetHiddenFolderForStore(store);

                    if (torletraFolder != null) {
                        itemsInFolder = torletraFolder.Items;

                        // copy the original message to our hidden Torletra folder
                        copiedMailInFolder = itemsInFolder.Add();

                        // The original's contents, including its recipients, sender fields and
                        // user properties, are copied onto the new item, which is why each of
                        // those is cleared or overwritten further down.
                        mail.CopyTo(copiedMailInFolder);

                        // Make sure the copied email does not contain the from on behalf of fields
                        copiedMailInFolder.SentOnBehalfOf = null;
                        copiedMailInFolder.SentOnBehalfOfEmailAddress = null;

                        // Set the sender of the copied message to the account sender
                        userAccount = store.StoreAccount;

                        // When the store has no account, the Sender is set to null. When an
                        // account exists but has no current user, the sender copied from the
                        // original is kept.
                        if (userAccount != null)
                        {
                            userAddressEntry = userAccount.CurrentUser;

                            if (userAddressEntry != null)
                                copiedMailInFolder.Sender = userAddressEntry;
                        }
                        else
                        {
                            copiedMailInFolder.Sender = null;
                        }


                        // get the recipients list from of the copied message
                        rdoRecipients = copiedMailInFolder.Recipients;

                        // clear out cc and bcc's
                        rdoRecipients.Clear();

                        // add the original recipients to the copied message
                        foreach (var address in emailAddresses)
                        {
                            // Clear above removed every recipient, To entries included, so these
                            // addresses become the copy's only recipients, all of them BCC.
                            rdoRecipient = rdoRecipients.Add(address);
                            rdoRecipient.Type = (int)OlMailRecipientType.olBCC;
                            rdoRecipient.Resolve();
                            COMHelper.ReleaseComObject(rdoRecipient);
                            rdoRecipient = null;
                        }

                        // The body comes from the already parsed HTML document on the wrapper,
                        // written out by HtmlAgilityPack's WriteTo, not from the HTMLBody copied
                        // from the original. The wrapper, its ParseHtmlMsg and its document must
                        // all be set; if any is null, the exception is logged and the copy is not
                        // sent.
                        copiedMailInFolder.HTMLBody = msg.MailItemWrapper.ParseHtmlMsg.ParsedHtmlDocument.DocumentNode.WriteTo();

                        // must remove any user properties that are not part of the original mail item
                        DeleteAllUserProperties(copiedMailInFolder);

                        // prevents the winmailmat attachment
                        PreventWinmailDatAttachment(copiedMailInFolder);

                        // delete the copied email after sent
                        copiedMailInFolder.DeleteAfterSubmit = true;

                        // send the email
                        copiedMailInFolder.Send();
                    }
                }
            }
            catch (Exception ex)
            {
                ApplicationContext.Logger.Info(MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                if (userAddressEntry != null) COMHelper.ReleaseComObject(userAddressEntry);
                if (userAccount != null) COMHelper.ReleaseComObject(userAccount);
                if (rdoRecipient != null) COMHelper.ReleaseComObject(rdoRecipient);
                if (rdoRecipients != null) COMHelper.ReleaseComObject(rdoRecipients);
                if (copiedMailInFolder != null) COMHelper.ReleaseComObject(copiedMailInFolder);
                if (itemsInFolder != null) COMHelper.ReleaseComObject(itemsInFolder);
                if (torletraFolder != null) COMHelper.ReleaseComObject(torletraFolder);
                if (store != null) COMHelper.ReleaseComObject(store);
                if (mail != null) COMHelper.ReleaseComObject(mail);
                if (session != null) COMHelper.ReleaseComObject(session);
            }
        }

        /// <summary>
        /// Replaces the HTML body with the encrypted-payload wrapper. When includeAttachments is
        /// true, it also swaps each by-value attachment for an encrypted "&lt;name&gt;.Torletra"
        /// file. Returns true once the body is protected. Attachment failures do not change the
        /// result.
        /// </summary>
        public static bool ProtectDraft(RDOMail item, bool includeAttachments = true)
        {
            // The body is handled first: HTMLBody is read, encrypted into ProtectedDraftFormat and
            // written back. If that step throws, the method returns false and no attachment is
            // touched. Attachments are then collected into a list before any of them is changed,
            // because each ProtectAttachment call deletes an attachment and adds a replacement,
            // which would shift the indexes of the live collection. The item is not saved here.
            RDOAttachments attachments = null;
            RDOAttachment attachment = null;
            List<RDOAttachment> attachmentsList = null;
            var result = false;

            try
            {
                if (item != null)
                {
                    // Protect and replace HTML body (if can't do only that, then fail)
                    var html = item.HTMLBody;
                    // For the round trip to work, the encoded text must stay within the regex's
                    // character set: letters, digits, '+', '/', whitespace and at most two
                    // trailing '='. Any other character stops GetUnprotectedHtml from matching.
                    item.HTMLBody = string.Format(ProtectedDraftFormat, CryptoUtils.ProtectDataToBase64String(html));

                    // Attachments list might be null or empty, even if we ask for them, so need to check before protecting them
                    if (includeAttachments)
                    {
                        attachments = item.Attachments;

                        if (attachments != null && attachments.Count > 0)
                        {
                            attachmentsList = new List<RDOAttachment>();

                            for (var i = 1; i <= attachments.Count; i++)
                            {
                                attachment = attachments[i];

                                if (attachment != null)
                                {
                                    attachmentsList.Add(attachment);
                                }
                            }

                            foreach (var currentAttachment in attachmentsList)
                            {
                                ProtectAttachment(item, currentAttachment);
                            }

                            // The collected attachments are released and the list is emptied here,
                            // so the finally block only has work to do when an exception
                            // interrupted processing part way.
                            for (var i = 0; i < attachmentsList.Count; i++)
                            {
                                attachment = attachmentsList[i];

                                if (attachment != null)
                                {
                                    COMHelper.ReleaseComObject(attachment);
                                    attachment = null;
                                }
                            }

                            attachmentsList.Clear();
                            attachmentsList = null;
                        }
                    }

                    // HelperModifyAttachmentProtection catches its own errors, but a throw while
                    // reading the attachment collection itself still reaches the catch below and
                    // leaves the result false.
                    result = true;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(MethodBase.GetCurrentMethod().Name + Environment.NewLine + ex.Message);

                ApplicationContext.Logger.Error("ProtectDraft", ex);
            }
            finally
            {
                if (attachmentsList != null && attachmentsList.Count > 0)
                {
                    for (var i = 0; i < attachmentsList.Count; i++)
                    {
                        attachment = attachmentsList[i];

                        if (attachment != null)
                        {
                            COMHelper.ReleaseComObject(attachment);
                            attachment = null;
                        }
                    }
                }

                if (attachment != null)
                {
                    COMHelper.ReleaseComObject(attachment);
                    attachment = null;
                }

                if (attachments != null)
                {
                    COMHelper.ReleaseComObject(attachments);
                    attachments = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Reads the plain-text Body, not HTMLBody, and looks for the marker block there. On a
        /// match, all whitespace is removed from the payload before it is decrypted; for example, a
        /// captured "AB CD\r\nEF==" becomes "ABCDEF==". Returns an empty string for a null item, an
        /// empty body or no match. Decryption errors are not caught here; in UnprotectDraft they
        /// land in its catch.
        /// </summary>
        public static string GetUnprotectedHtml(RDOMail item)
        {
            var result = string.Empty;

            if (item != null)
            {
                var body = item.Body;

                if (string.IsNullOrEmpty(body) == false)
                {
                    var match = ProtectedDraftRegex.Match(body);

                    if (match.Success)
                    {
                        // The pattern has exactly one capture group, so a successful match reports
                        // two groups: the whole match and the payload.
                        if (match.Groups.Count == 2)
                        {
                            var encodedData = Regex.Replace(match.Groups[1].Value, @"\s*", "");
                            result = CryptoUtils.UnprotectDataFromBase64String(encodedData);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Restores the original HTML and, when includeAttachments is true, decrypts the ".Torletra"
        /// attachments. Returns true only when the body was restored. Attachments are processed
        /// even when the body was not protected.
        /// </summary>
        public static bool UnprotectDraft(RDOMail item, bool includeAttachments = true)
        {
            // GetUnprotectedHtml returns an empty string both when there is no marker and when
            // decryption yields nothing, so in either case HTMLBody is left as it is and the
            // result stays false. Attachments go through the same collect-then-process pattern as
            // in ProtectDraft. Every by-value attachment reaches HelperModifyAttachmentProtection,
            // not only those named ".Torletra"; whether a file that was never protected is changed
            // depends on CryptoUtils.UnprotectData reporting success.
            var result = false;
            RDOAttachments attachments = null;
            RDOAttachment attachment = null;
            List<RDOAttachment> attachmentsList = null;

            try
            {
                if (item != null)
                {
                    var originalHtml = GetUnprotectedHtml(item);

                    // Unprotect (if can't do only that, then fail)
                    if (string.IsNullOrEmpty(originalHtml) == false)
                    {
                        item.HTMLBody = originalHtml;
                        result = true;
                    }

                    if (includeAttachments) { 
                            // Attachments list might be null or empty, even if we ask for them, so need to check before unprotecting them
                            attachments = item.Attachments;

                        if (attachments != null && attachments.Count > 0)
                        {
                            attachmentsList = new List<RDOAttachment>();

                            for (var i = 1; i <= attachments.Count; i++)
                            {
                                attachment = attachments[i];
                                if (attachment != null)
                                {
                                    attachmentsList.Add(attachment);
                                }
                            }

                            foreach (var currentAttachment in attachmentsList)
                            {
                                UnProtectAttachment(item, currentAttachment);
                            }

                            for (var i = 0; i < attachmentsList.Count; i++)
                            {
                                attachment = attachmentsList[i];

                                if (attachment != null)
                                {
                                    COMHelper.ReleaseComObject(attachment);
                                    attachment = null;
                                }
                            }

                            attachmentsList.Clear();
                            attachmentsList = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(MethodBase.GetCurrentMethod().Name + Environment.NewLine + ex.Message);

                ApplicationContext.Logger.Error("UnprotectDraft", ex);
            }
            finally
            {
                if (attachmentsList != null && attachmentsList.Count > 0)
                {
                    for (var i = 0; i < attachmentsList.Count; i++)
                    {
                        attachment = attachmentsList[i];

                        if (attachment != null)
                        {
                            COMHelper.ReleaseComObject(attachment);
                            attachment = null;
                        }
                    }
                }
                if (attachment != null)
                {
                    COMHelper.ReleaseComObject(attachment);
                    attachment = null;
                }

                if (attachments != null)
                {
                    COMHelper.ReleaseComObject(attachments);
                    attachments = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Thin wrappers that fix the direction flag. Both return
        /// HelperModifyAttachmentProtection's result, which ProtectDraft and UnprotectDraft do not
        /// inspect.
        /// </summary>
        private static bool ProtectAttachment(RDOMail item, RDOAttachment attachment)
        {
            return HelperModifyAttachmentProtection(item, attachment, true);
        }

        private static bool UnProtectAttachment(RDOMail item, RDOAttachment attachment)
        {
            return HelperModifyAttachmentProtection(item, attachment, false);
        }

        /// <summary>
        /// Saves a by-value attachment to a temp file named with or without the ".Torletra" suffix,
        /// then protects or unprotects that file in place. The original attachment is replaced by
        /// the result at position 1. Other attachment types are left unchanged and return false.
        /// </summary>
        private static bool HelperModifyAttachmentProtection(RDOMail item, RDOAttachment attachment, bool protectData)
        {
            // When protecting, "report.pdf" is saved to a temp file named "report.pdf.Torletra",
            // encrypted in place, and added back under that name. When the crypto step reports
            // failure, the original attachment is kept and the temp file is still deleted in
            // finally. A null attachment returns false without touching the item.
            var result = false;
            RDOAttachments attachments = null;
            RDOAttachment newAttachment = null;
            string tempFilePath = null;

            try
            {
                if (attachment != null && attachment.Type == rdoAttachmentType.olByValue)
                {
                    var fileName = attachment.FileName;
                    // When unprotecting, every ".Torletra" occurrence in the name is removed, not
                    // only the trailing one. For example, "a.Torletra.doc.Torletra" becomes "a.doc".
                    fileName = protectData ? $"{fileName}.Torletra" : fileName.Replace(".Torletra", "");

                    tempFilePath = Utility.GetTempFileWithName(fileName);
                    attachment.SaveAsFile(tempFilePath);

                    if (string.IsNullOrEmpty(tempFilePath) == false)
                    {
                        // The out flag from CryptoUtils is discarded; only the returned success
                        // value decides whether the attachment is swapped.
                        var protectResult = protectData ? 
                            CryptoUtils.ProtectData(tempFilePath, out bool _):
                            CryptoUtils.UnprotectData(tempFilePath, out bool _);

                        if (protectResult)
                        {
                            attachments = item.Attachments;

                            if (attachments != null)
                            {
                                // The original is deleted before the replacement is added. If Add
                                // then throws, the item is left with neither copy of that
                                // attachment, and the error is only logged.
                                attachment.Delete();
                                newAttachment = attachments.Add(tempFilePath, rdoAttachmentType.olByValue, 1, fileName);
                                
                                if (newAttachment != null)
                                {
                                    result = true;
                              
                                    COMHelper.ReleaseComObject(newAttachment);
                                    newAttachment = null;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(MethodBase.GetCurrentMethod().Name + Environment.NewLine + ex.Message);

                ApplicationContext.Logger.Error("HelperModifyAttachmentProtection", ex);
            }
            finally
            {
                if (newAttachment != null) COMHelper.ReleaseComObject(newAttachment);
                if (attachments != null) COMHelper.ReleaseComObject(attachments);
                // The attachment holds its own copy of the file, so the temp copy goes.
                if (File.Exists(tempFilePath)) File.Delete(tempFilePath);
            }

            return result;
        }

        /// <summary>
        /// Treats the item as usable when its HTMLBody can be read. Any exception from that read,
        /// including one caused by a null mail, returns false, and nothing is logged. The value
        /// that is read is discarded.
        /// </summary>
        public static bool IsItemAlive(RDOMail mail)
        {
            var itemIsAlive = true;

            try
            {
                var body = mail.HTMLBody;
            }
            catch
            {
                itemIsAlive = false;
            }

            return itemIsAlive;
        }
    }
}
