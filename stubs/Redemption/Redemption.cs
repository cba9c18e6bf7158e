// Stand-in for Redemption (the extended MAPI library, not served), working over the in-memory
// Outlook store of stubs/Outlook: sessions, stores, folders, messages, attachments, recipients,
// user properties and MAPI properties by schema name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Interop.Outlook.InMemory;

namespace Redemption
{
    /// <summary>MAPI property tags (type in the low word).</summary>
    public enum MAPITags
    {
        PR_PrimarySMTPAddress = 0x39FE001F,
        PR_PrimarySMTPAddress_A = 0x39FE001E,
        PR_FOLDER_TYPE = 0x36010003,
        PR_EMS_AB_PROXY_ADDRESSES = unchecked((int)0x800F101F)
    }

    public enum TxStoreKind { skUnknown = 0, skPstAnsi = 1, skPstUnicode = 2, skPrimaryExchangeMailbox = 3, skDelegateExchangeMailbox = 4, skPublicFolders = 5 }

    /// <summary>Redemption's default folder kinds, with Outlook's numbers.</summary>
    public enum rdoDefaultFolders { olFolderOutbox = 4 }

    public enum rdoAttachmentType { olByValue = 1, olByReference = 4, olEmbeddeditem = 5, olOLE = 6 }

    public static class RedemptionLoader
    {
        public static RDOSession new_RDOSession() => new RDOSession();
        public static SafeExplorer new_SafeExplorer() => new SafeExplorer();
    }

    public class RDOSession
    {
        private OutlookSession _session;

        /// <summary>Binds to Outlook's session (its MAPIOBJECT).</summary>
        public object MAPIOBJECT
        {
            get => _session;
            set => _session = value as OutlookSession ?? throw new COMException("MAPIOBJECT is not a MAPI session.");
        }

        internal OutlookSession Outlook => _session ?? throw new COMException("The session is not logged on.");

        public RDOStores Stores => new RDOStores(this);
        public RDOAddressEntry CurrentUser => new RDOAddressEntry(Outlook.CurrentUser.AddressEntry);
        public RDOAddressBook AddressBook => new RDOAddressBook(this);

        public RDOMail GetMessageFromID(string entryId, object entryIdStore = null, object flags = null) =>
            new RDOMail(this, (OutlookMailItem)Outlook.GetItemFromID(entryId));

        public RDOStore GetStoreFromID(string storeId, object flags = null) =>
            Outlook.Store.StoreID == storeId ? new RDOStore(this, Outlook.Store) : throw new COMException("No store with id " + storeId);

        public RDONicknames GetNicknames() => new RDONicknames(this);

        public void Logoff() => _session = null;
    }

    public class RDOStores : IEnumerable
    {
        private readonly RDOSession _session;
        internal RDOStores(RDOSession session) { _session = session; }
        public int Count => 1;
        public RDOStore this[int index] => index == 1 ? DefaultStore : throw new COMException("No store at " + index);
        public RDOStore DefaultStore => new RDOStore(_session, _session.Outlook.Store);
        public IEnumerator GetEnumerator() => new[] { DefaultStore }.GetEnumerator();
    }

    public class RDOStore
    {
        private readonly RDOSession _session;
        internal RDOStore(RDOSession session, OutlookStore store) { _session = session; Outlook = store; }
        internal OutlookStore Outlook { get; }

        public string EntryID => Outlook.StoreID;
        public string Name => Outlook.DisplayName;
        /// <summary>The in-memory store keeps its folders like a personal folders file.</summary>
        public TxStoreKind StoreKind => TxStoreKind.skPstUnicode;
        public RDOFolder RootFolder => new RDOFolder(_session, Outlook.Root);
        public RDOFolder IPMRootFolder => RootFolder;
        public RDOAccount StoreAccount => new RDOAccount(_session);
        public RDOFolder GetDefaultFolder(rdoDefaultFolders kind) => new RDOFolder(_session, Outlook.GetDefaultFolder((OlDefaultFolders)kind));
    }

    public class RDOAccount
    {
        private readonly RDOSession _session;
        internal RDOAccount(RDOSession session) { _session = session; }
        public RDOAddressEntry CurrentUser => _session.CurrentUser;
    }

    public interface IRDOFolder
    {
        object this[string propertyTag] { get; set; }
    }

    public class RDOFolder : IRDOFolder
    {
        private readonly RDOSession _session;
        internal RDOFolder(RDOSession session, OutlookFolder folder) { _session = session; Outlook = folder; }
        internal OutlookFolder Outlook { get; }

        public string Name => Outlook.Name;
        public string EntryID => Outlook.EntryID;
        public RDOFolders Folders => new RDOFolders(_session, Outlook);
        public RDOItems Items => new RDOItems(_session, Outlook);
        public RDOStore Store => new RDOStore(_session, Outlook.StoreObject);

        public object this[string propertyTag]
        {
            get => Outlook.PropertyAccessor.GetProperty(propertyTag);
            set => Outlook.PropertyAccessor.SetProperty(propertyTag, value);
        }
    }

    public class RDOFolders : IEnumerable
    {
        private readonly RDOSession _session;
        private readonly OutlookFolder _parent;
        internal RDOFolders(RDOSession session, OutlookFolder parent) { _session = session; _parent = parent; }

        public int Count => _parent.Children.Count;
        public RDOFolder this[int index] => new RDOFolder(_session, _parent.Children[index - 1]);

        /// <summary>The subfolder of that name; throws when there is none.</summary>
        public RDOFolder this[string name] =>
            new RDOFolder(_session, _parent.Children.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase))
                                    ?? throw new COMException("No folder named " + name));

        public RDOFolder Add(string name, object type = null) => new RDOFolder(_session, _parent.AddFolder(name));
        public IEnumerator GetEnumerator() => _parent.Children.Select(f => new RDOFolder(_session, f)).GetEnumerator();
    }

    public class RDOItems : IEnumerable
    {
        private readonly RDOSession _session;
        private readonly OutlookFolder _folder;
        internal RDOItems(RDOSession session, OutlookFolder folder) { _session = session; _folder = folder; }

        public int Count => _folder.Contents.Count;
        public RDOMail this[int index] => new RDOMail(_session, (OutlookMailItem)_folder.Contents[index - 1]);

        /// <summary>A new message saved in this folder.</summary>
        public RDOMail Add(object type = null)
        {
            var item = new OutlookMailItem(_session.Outlook);
            item.Save();
            _folder.Add(item);
            return new RDOMail(_session, item);
        }

        public IEnumerator GetEnumerator() => _folder.Contents.Select(i => new RDOMail(_session, (OutlookMailItem)i)).GetEnumerator();
    }

    public class RDOMail
    {
        internal RDOMail(RDOSession session, OutlookMailItem item) { Session = session; Outlook = item; }
        internal OutlookMailItem Outlook { get; }

        public RDOSession Session { get; }
        public string EntryID => Outlook.EntryID;
        public string Subject { get => Outlook.Subject; set => Outlook.Subject = value; }
        public string HTMLBody { get => Outlook.HTMLBody; set => Outlook.HTMLBody = value; }
        public string Body { get => Outlook.Body; set => Outlook.Body = value; }
        public int BodyFormat { get => (int)Outlook.BodyFormat; set => Outlook.BodyFormat = (OlBodyFormat)value; }
        public bool DeleteAfterSubmit { get => Outlook.DeleteAfterSubmit; set => Outlook.DeleteAfterSubmit = value; }
        public string SenderEmailAddress => Outlook.SenderEmailAddress;
        public RDOAddressEntry Sender
        {
            get => Outlook.SenderEmailAddress == null ? null : Session.AddressBook.ResolveName(Outlook.SenderEmailAddress);
            set => Outlook.SenderEmailAddress = value?.SMTPAddress;
        }
        public RDOAddressEntry SentOnBehalfOf { get; set; }
        public string SentOnBehalfOfEmailAddress { get; set; }
        public RDOStore Store => new RDOStore(Session, Session.Outlook.Store);
        public RDOAttachments Attachments => new RDOAttachments(Outlook.AttachmentList);
        public RDORecipients Recipients => new RDORecipients(Outlook.RecipientList);
        public RDOUserProperties UserProperties => new RDOUserProperties(Outlook.UserPropertyBag);

        /// <summary>A MAPI property by schema name; null when the message doesn't have it.</summary>
        public object this[string propertyTag]
        {
            get => ((object[])Outlook.PropertyAccessor.GetProperties(new[] { propertyTag }))[0];
            set => Outlook.PropertyAccessor.SetProperty(propertyTag, value);
        }

        public void Save() => Outlook.Save();
        public void Send() => Outlook.SendItem();
        public RDOMail Move(RDOFolder folder)
        {
            folder.Outlook.Add(Outlook);
            return this;
        }

        /// <summary>Copies subject, body, recipients, attachments and properties onto another message.</summary>
        public void CopyTo(object target)
        {
            var copy = ((RDOMail)target).Outlook;
            copy.Subject = Outlook.Subject;
            copy.HTMLBody = Outlook.HTMLBody;
            foreach (var recipient in Outlook.RecipientList.Cast<Recipient>())
                copy.Recipients.Add(recipient.Address ?? recipient.Name).Type = recipient.Type;
            foreach (var attachment in Outlook.AttachmentList.Cast<OutlookAttachment>())
                copy.Attachments.Add(attachment);
            foreach (var property in Outlook.UserPropertyBag)
                copy.UserPropertyBag[property.Key] = property.Value;
        }
    }

    public class RDOAttachment
    {
        private readonly OutlookAttachment _attachment;
        internal RDOAttachment(OutlookAttachment attachment) { _attachment = attachment; }

        public string FileName => _attachment.FileName;
        public string DisplayName => _attachment.DisplayName;
        public int Size => _attachment.Size;
        public rdoAttachmentType Type => rdoAttachmentType.olByValue;
        public void SaveAsFile(string path) => _attachment.SaveAsFile(path);
        public void Delete() => _attachment.Delete();
    }

    public class RDOAttachments : IEnumerable
    {
        private readonly OutlookAttachments _attachments;
        internal RDOAttachments(OutlookAttachments attachments) { _attachments = attachments; }

        public int Count => _attachments.Count;
        public RDOAttachment this[int index] => new RDOAttachment((OutlookAttachment)_attachments[index]);

        public RDOAttachment Add(object source, object type = null, object position = null, object displayName = null) =>
            new RDOAttachment((OutlookAttachment)_attachments.Add(source, type, position, displayName));

        public IEnumerator GetEnumerator() => _attachments.Cast<OutlookAttachment>().Select(a => new RDOAttachment(a)).GetEnumerator();
    }

    public class RDORecipient
    {
        private readonly Recipient _recipient;
        internal RDORecipient(Recipient recipient) { _recipient = recipient; }

        public string Name => _recipient.Name;
        public string Address => _recipient.Address;
        public int Type { get => _recipient.Type; set => _recipient.Type = value; }
        public bool SendRichInfo { get; set; } = true;
        public bool Resolve(object showDialog = null, object parentWndHandle = null) => _recipient.Resolve();
        public void Delete() => _recipient.Delete();
    }

    public class RDORecipients : IEnumerable
    {
        private readonly OutlookRecipients _recipients;
        internal RDORecipients(OutlookRecipients recipients) { _recipients = recipients; }

        public int Count => _recipients.Count;
        public RDORecipient this[int index] => new RDORecipient(_recipients[index]);
        public RDORecipient Add(string name) => new RDORecipient(_recipients.Add(name));
        public bool ResolveAll(object showDialog = null, object parentWndHandle = null) => _recipients.ResolveAll();

        public void Clear()
        {
            while (_recipients.Count > 0) _recipients.Remove(1);
        }

        public IEnumerator GetEnumerator() => _recipients.Cast<Recipient>().Select(r => new RDORecipient(r)).GetEnumerator();
    }

    public class RDOUserProperties : IEnumerable
    {
        private readonly Dictionary<string, object> _properties;
        internal RDOUserProperties(Dictionary<string, object> properties) { _properties = properties; }

        public int Count => _properties.Count;
        public RDOUserProperty Item(int index) => new RDOUserProperty(_properties, _properties.Keys.ElementAt(index - 1));
        /// <summary>The property of that name, or null.</summary>
        public RDOUserProperty Find(string name) => _properties.ContainsKey(name) ? new RDOUserProperty(_properties, name) : null;

        public RDOUserProperty Add(string name, object type = null, object addToFolderFields = null, object displayFormat = null)
        {
            if (!_properties.ContainsKey(name)) _properties[name] = null;
            return new RDOUserProperty(_properties, name);
        }

        public IEnumerator GetEnumerator() => _properties.Keys.ToList().Select(k => new RDOUserProperty(_properties, k)).GetEnumerator();
    }

    public class RDOUserProperty
    {
        private readonly Dictionary<string, object> _properties;
        internal RDOUserProperty(Dictionary<string, object> properties, string name) { _properties = properties; Name = name; }

        public string Name { get; }
        public object Value { get => _properties[Name]; set => _properties[Name] = value; }
        public void Delete() => _properties.Remove(Name);
    }

    public class RDOAddressBook
    {
        private readonly RDOSession _session;
        internal RDOAddressBook(RDOSession session) { _session = session; }

        public RDOAddressEntry ResolveName(string name) =>
            new RDOAddressEntry(_session.Outlook.Resolve(name) ?? throw new COMException("The name could not be resolved: " + name));
    }

    public class RDOAddressEntry
    {
        private readonly AddressEntry _entry;
        internal RDOAddressEntry(AddressEntry entry) { _entry = entry; }

        public string Name => _entry.Name;
        public string Address => _entry.Address;
        public string SMTPAddress => _entry.Address;
    }

    /// <summary>The autocomplete list: every address a recipient was sent to.</summary>
    public class RDONicknames
    {
        private readonly RDOSession _session;
        private readonly List<string> _pending = new List<string>();
        internal RDONicknames(RDOSession session) { _session = session; }

        public void Add(object recipientsOrAddress)
        {
            if (recipientsOrAddress is RDORecipients recipients)
                _pending.AddRange(recipients.Cast<RDORecipient>().Select(r => r.Address ?? r.Name));
            else
                _pending.Add(recipientsOrAddress?.ToString());
        }

        /// <summary>Puts the addresses that are not there yet into the address book.</summary>
        public void Save()
        {
            var outlook = _session.Outlook;
            foreach (var address in _pending.Where(a => !string.IsNullOrEmpty(a)).Distinct(StringComparer.OrdinalIgnoreCase))
                if (!outlook.AddressBook.Any(e => string.Equals(e.Address, address, StringComparison.OrdinalIgnoreCase)))
                    outlook.AddToAddressBook(new OutlookAddressEntry(outlook, address, address));
            _pending.Clear();
        }
    }

    /// <summary>An explorer's inline response, sent without Outlook's prompts.</summary>
    public class SafeExplorer
    {
        public object Item { get; set; }

        public void ActiveInlineResponseSend()
        {
            if (((Explorer)Item)?.ActiveInlineResponse is MailItem inline) inline.Send();
        }
    }

    /// <summary>A mail item read without Outlook's security prompts.</summary>
    public class SafeMailItem
    {
        public object Item { get; set; }
        public string HTMLBody => (Item as MailItem)?.HTMLBody;
        public string Body => (Item as MailItem)?.Body;
    }
}
