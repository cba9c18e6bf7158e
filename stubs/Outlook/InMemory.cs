// Stand-in for Outlook (not served): a small in-memory Outlook over the interop interfaces.
// One store with Inbox, Drafts, Outbox and Sent Items; mail items with recipients, attachments,
// HTML body and a property accessor keyed by MAPI schema names; an address book; sending raises
// the item's Send and the application's ItemSend (either may cancel), moves the item to Sent Items
// and delivers a copy to the Inbox when a recipient is an account of this profile.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook.InMemory
{
    /// <summary>
    /// Keeps one session and one store per application. Items, recipients and address entries reach
    /// the application through their session. Windows are tracked in the explorer and inspector
    /// collections, where the one opened last counts as active. A mail item moves between folders
    /// through a folder's Add, which first takes it out of its previous folder. The shared counter
    /// gives each explorer and inspector a distinct handle by atomic increment, and the collections
    /// index from 1, as Outlook's do.
    /// </summary>
    internal static class WindowHandles
    {
        internal static int Last = 0x10000;
    }

    public class OutlookApplication : Application
    {
        public OutlookApplication(string profileName, params string[] accountSmtpAddresses)
        {
            Session = new OutlookSession(this, profileName, accountSmtpAddresses);
            Explorers = new ExplorerCollection();
            Inspectors = new InspectorCollection();
        }

        public OutlookSession Session { get; }
        NameSpace _Application.Session => Session;
        public ExplorerCollection Explorers { get; }
        Explorers _Application.Explorers => Explorers;
        public InspectorCollection Inspectors { get; }
        Inspectors _Application.Inspectors => Inspectors;
        public Microsoft.Office.Core.COMAddIns COMAddIns { get; } = new AddInCollection();
        /// <summary>
        /// A fixed version string; Outlook reports the version of the installed build.
        /// </summary>
        public string Version => "16.0.0.0";

        public event ApplicationEvents_11_ItemSendEventHandler ItemSend;
        public event ApplicationEvents_11_NewMailExEventHandler NewMailEx;
        public event ApplicationEvents_11_QuitEventHandler Quit;

        public Explorer ActiveExplorer() => Explorers.Active;
        public Inspector ActiveInspector() => Inspectors.Active;
        /// <summary>
        /// The type argument is ignored and the one session is returned; Outlook supports only
        /// "MAPI" here.
        /// </summary>
        public NameSpace GetNamespace(string type) => Session;

        /// <summary>A new, unsaved mail item sent from the first account, with Outlook's empty HTML body.</summary>
        public object CreateItem(OlItemType itemType) => new OutlookMailItem(Session) { HTMLBody = "<html><body></body></html>" };

        /// <summary>Opens an explorer on the Inbox.</summary>
        public OutlookExplorer OpenExplorer() => Explorers.Open(new OutlookExplorer(this, Session.Store.Inbox));

        /// <summary>Opens an inspector (compose or read window) on an item.</summary>
        public OutlookInspector OpenInspector(OutlookMailItem item)
        {
            ReleaseInlineResponse(item);
            return Inspectors.Open(new OutlookInspector(this, item));
        }

        /// <summary>An inline reply that is sent or opened in its own window leaves the reading pane.</summary>
        internal void ReleaseInlineResponse(OutlookMailItem item)
        {
            foreach (var explorer in Explorers.Cast<OutlookExplorer>().Where(e => e.ActiveInlineResponse == item))
                explorer.CloseInlineResponse();
        }

        public void RaiseQuit() => Quit?.Invoke();

        internal bool RaiseItemSend(OutlookMailItem item)
        {
            var cancel = false;
            ItemSend?.Invoke(item, ref cancel);
            return cancel;
        }

        internal void RaiseNewMailEx(string entryIds) => NewMailEx?.Invoke(entryIds);
    }

    public class OutlookSession : NameSpaceBase
    {
        private readonly List<AddressEntry> _addressBook = new List<AddressEntry>();

        public OutlookSession(OutlookApplication application, string profileName, IEnumerable<string> accountSmtpAddresses)
        {
            ApplicationObject = application;
            CurrentProfileName = profileName;
            Store = new OutlookStore(this, profileName);
            AccountList = accountSmtpAddresses.Select(a => new OutlookAccount(a, Store)).ToList();
            foreach (var account in AccountList)
                AddToAddressBook(new OutlookAddressEntry(this, account.DisplayName, account.SmtpAddress));
        }

        public OutlookApplication ApplicationObject { get; }
        public OutlookStore Store { get; }
        public List<OutlookAccount> AccountList { get; }

        public override Accounts Accounts => new OutlookAccounts(AccountList);
        public IReadOnlyList<AddressEntry> AddressBook => _addressBook;

        public void AddToAddressBook(AddressEntry entry) => _addressBook.Add(entry);

        /// <summary>The address book entry whose name or address is this text, or a one-off SMTP entry for an address.</summary>
        public AddressEntry Resolve(string nameOrAddress)
        {
            var text = nameOrAddress?.Trim().Trim('"', '\'').Trim() ?? string.Empty;
            // Only an exact name or address, ignoring case, is found. Otherwise any text whose
            // first @ is neither its first nor last character and that holds no white space
            // becomes a new SMTP entry, which is not added to the address book. Outlook also
            // resolves unambiguous partial names.
            return _addressBook.FirstOrDefault(e => string.Equals(e.Name, text, StringComparison.OrdinalIgnoreCase)
                                                   || string.Equals(e.Address, text, StringComparison.OrdinalIgnoreCase))
                   ?? (OutlookAddressEntry.LooksLikeSmtpAddress(text) ? new OutlookAddressEntry(this, text, text) : null);
        }

        public override Application Application => ApplicationObject;
        public override OlObjectClass Class => OlObjectClass.olNamespace;
        public override NameSpace Session => this;
        public override object Parent => ApplicationObject;
        public override string Type => "MAPI";
        public override string CurrentProfileName { get; }
        /// <summary>The session itself stands for its MAPI session (Redemption binds to it).</summary>
        public override object MAPIOBJECT => this;
        public override Store DefaultStore => Store;
        public override Recipient CurrentUser => CreateRecipientResolved(AccountList.First().SmtpAddress);
        public override bool Offline => false;
        public override OlExchangeConnectionMode ExchangeConnectionMode => OlExchangeConnectionMode.olNoExchange;

        public override Recipient CreateRecipient(string recipientName) => new OutlookRecipient(this, recipientName);
        public override MAPIFolder GetDefaultFolder(OlDefaultFolders folderType) => Store.GetDefaultFolder(folderType);
        public override Store GetStoreFromID(string id) => id == Store.StoreID ? Store : throw new COMException("No store with id " + id);
        public override object GetItemFromID(string entryIdItem, object entryIdStore = null) =>
            Store.AllFolders.SelectMany(f => f.Items.Cast<OutlookMailItem>()).FirstOrDefault(i => i.EntryID == entryIdItem)
            ?? throw new COMException("No item with id " + entryIdItem);
        public override AddressEntry GetAddressEntryFromID(string id) =>
            _addressBook.FirstOrDefault(e => e.ID == id) ?? throw new COMException("No address entry with id " + id);
        public override Recipient GetRecipientFromID(string entryId) => new OutlookRecipient(this, GetAddressEntryFromID(entryId));
        /// <summary>
        /// Compares the ID strings, ignoring case; Outlook leaves the comparison to the store
        /// provider, which can report two different ID strings as the same object.
        /// </summary>
        public override bool CompareEntryIDs(string firstEntryId, string secondEntryId) => string.Equals(firstEntryId, secondEntryId, StringComparison.OrdinalIgnoreCase);
        /// <summary>
        /// The argument is ignored and only the Outbox is sent; Outlook also downloads new mail.
        /// </summary>
        public override void SendAndReceive(bool showProgressDialog) => Store.Outbox.SendAll();

        private Recipient CreateRecipientResolved(string address)
        {
            var recipient = CreateRecipient(address);
            recipient.Resolve();
            return recipient;
        }
    }

    public class OutlookAccounts : Accounts
    {
        private readonly List<OutlookAccount> _accounts;

        public OutlookAccounts(List<OutlookAccount> accounts) { _accounts = accounts; }

        public int Count => _accounts.Count;

        public IEnumerator GetEnumerator() => _accounts.GetEnumerator();
    }

    public class OutlookAccount : Account
    {
        public OutlookAccount(string smtpAddress, Store store)
        {
            SmtpAddress = smtpAddress;
            DisplayName = smtpAddress;
            DeliveryStore = store;
        }

        public string SmtpAddress { get; }
        public string DisplayName { get; }
        public Store DeliveryStore { get; }
    }

    public class OutlookStore : Store
    {
        public OutlookStore(OutlookSession session, string displayName)
        {
            Session = session;
            DisplayName = displayName;
            Root = new OutlookFolder(this, displayName);
            Inbox = Root.AddFolder("Inbox");
            Drafts = Root.AddFolder("Drafts");
            Outbox = Root.AddFolder("Outbox");
            SentItems = Root.AddFolder("Sent Items");
        }

        public OutlookSession Session { get; }
        public string StoreID { get; } = Guid.NewGuid().ToString("N").ToUpperInvariant();
        public string DisplayName { get; }
        public OutlookFolder Inbox { get; }
        public OutlookFolder Drafts { get; }
        public OutlookFolder Outbox { get; }
        public OutlookFolder SentItems { get; }
        /// <summary>The top of the folder tree; the default folders are its children.</summary>
        public OutlookFolder Root { get; }
        public IEnumerable<OutlookFolder> AllFolders => Root.Descendants();

        public OutlookFolder GetDefaultFolder(OlDefaultFolders folderType)
        {
            switch (folderType)
            {
                case OlDefaultFolders.olFolderInbox: return Inbox;
                case OlDefaultFolders.olFolderDrafts: return Drafts;
                case OlDefaultFolders.olFolderOutbox: return Outbox;
                case OlDefaultFolders.olFolderSentMail: return SentItems;
                // Only these four folders exist here; other default folders that Outlook provides,
                // such as Calendar or Contacts, throw.
                default: throw new COMException("The in-memory store has no folder " + folderType);
            }
        }

        MAPIFolder _Store.GetDefaultFolder(OlDefaultFolders folderType) => GetDefaultFolder(folderType);
    }

    public class OutlookFolder : MAPIFolder
    {
        private readonly List<object> _items = new List<object>();
        private readonly List<OutlookFolder> _children = new List<OutlookFolder>();

        public OutlookFolder(OutlookStore store, string name, OutlookFolder parentFolder = null)
        {
            StoreObject = store;
            Name = name;
            ParentFolder = parentFolder;
            PropertyAccessor.SetProperty(OutlookPropertyAccessor.Schema(0x36010003), 1);
        }

        public OutlookStore StoreObject { get; }
        public OutlookFolder ParentFolder { get; }
        public string Name { get; }
        public string FullFolderPath => ParentFolder == null ? "\\\\" + Name : ParentFolder.FullFolderPath + "\\" + Name;
        public IReadOnlyList<OutlookFolder> Children => _children;
        public IReadOnlyList<object> Contents => _items;

        public OutlookFolder AddFolder(string name)
        {
            var folder = new OutlookFolder(StoreObject, name, this);
            _children.Add(folder);
            return folder;
        }

        public IEnumerable<OutlookFolder> Descendants() => new[] { this }.Concat(_children.SelectMany(c => c.Descendants()));
        public string EntryID { get; } = Guid.NewGuid().ToString("N").ToUpperInvariant();
        public OutlookPropertyAccessor PropertyAccessor { get; } = new OutlookPropertyAccessor();
        PropertyAccessor MAPIFolder.PropertyAccessor => PropertyAccessor;
        public Store Store => StoreObject;
        /// <summary>
        /// Each read copies the folder's list as it is then, so later adds and removes do not show
        /// in it, unlike Outlook's Items collection, which follows the folder.
        /// </summary>
        public _Items Items => new ItemList(_items);

        public void Add(OutlookMailItem item)
        {
            item.ParentFolder?._items.Remove(item);
            item.ParentFolder = this;
            _items.Add(item);
        }

        internal void Remove(OutlookMailItem item) => _items.Remove(item);

        internal void SendAll()
        {
            foreach (var item in _items.Cast<OutlookMailItem>().ToList())
                item.Deliver();
        }

        private class ItemList : _Items
        {
            private readonly List<object> _items;
            public ItemList(List<object> items) { _items = items.ToList(); }
            public int Count => _items.Count;
            public object this[object index] => _items[Convert.ToInt32(index) - 1];
            public IEnumerator GetEnumerator() => _items.GetEnumerator();
        }
    }

    /// <summary>MAPI properties by schema name ("http://schemas.microsoft.com/mapi/proptag/0x…").</summary>
    public class OutlookPropertyAccessor : PropertyAccessor
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public static string Schema(int tag) => "http://schemas.microsoft.com/mapi/proptag/0x" + tag.ToString("X8");

        public object GetProperty(string schemaName) =>
            _properties.TryGetValue(schemaName, out var value) ? value : throw new COMException("The property \"" + schemaName + "\" is unknown or cannot be found.");

        public object GetProperties(object schemaNames) =>
            ((IEnumerable)schemaNames).Cast<string>().Select(s => _properties.TryGetValue(s, out var v) ? v : null).ToArray();

        public void SetProperty(string schemaName, object value) => _properties[schemaName] = value;

        public string BinaryToString(object value) => BitConverter.ToString((byte[])value).Replace("-", string.Empty);
    }

    public class OutlookAddressEntry : AddressEntryBase
    {
        private readonly OutlookSession _session;

        public OutlookAddressEntry(OutlookSession session, string name, string smtpAddress,
            OlAddressEntryUserType userType = OlAddressEntryUserType.olSmtpAddressEntry, IEnumerable<AddressEntry> members = null)
        {
            _session = session;
            Name = name;
            Address = smtpAddress;
            AddressEntryUserType = userType;
            Type = userType == OlAddressEntryUserType.olExchangeUserAddressEntry ? "EX" : "SMTP";
            MemberList = members?.ToList() ?? new List<AddressEntry>();
            PropertyAccessor = new OutlookPropertyAccessor();
            if (!string.IsNullOrEmpty(smtpAddress))
                ((OutlookPropertyAccessor)PropertyAccessor).SetProperty(OutlookPropertyAccessor.Schema(0x39FE001F), smtpAddress);
        }

        internal static bool LooksLikeSmtpAddress(string text) =>
            !string.IsNullOrEmpty(text) && text.IndexOf('@') > 0 && text.IndexOf('@') < text.Length - 1 && !text.Any(char.IsWhiteSpace);

        public List<AddressEntry> MemberList { get; }

        public override Application Application => _session.ApplicationObject;
        public override OlObjectClass Class => OlObjectClass.olAddressEntry;
        public override NameSpace Session => _session;
        public override object Parent => _session;
        public override string Address { get; set; }
        public override string Name { get; set; }
        public override string Type { get; set; }
        public override string ID { get; } = Guid.NewGuid().ToString("N").ToUpperInvariant();
        public override OlAddressEntryUserType AddressEntryUserType { get; }
        public override OlDisplayType DisplayType =>
            AddressEntryUserType == OlAddressEntryUserType.olOutlookDistributionListAddressEntry ? OlDisplayType.olPrivateDistList : OlDisplayType.olUser;
        public override AddressEntries Members => new OutlookAddressEntries(MemberList);
        public override PropertyAccessor PropertyAccessor { get; }
        public override object MAPIOBJECT { get; set; } = new object();

        public override ExchangeUser GetExchangeUser() =>
            AddressEntryUserType == OlAddressEntryUserType.olExchangeUserAddressEntry ? new OutlookExchangeUser(this) : null;
        public override ExchangeDistributionList GetExchangeDistributionList() => null;
        public override ContactItem GetContact() => null;
    }

    /// <summary>The Exchange view of an Exchange address entry.</summary>
    public class OutlookExchangeUser : ExchangeUserBase
    {
        private readonly OutlookAddressEntry _entry;

        public OutlookExchangeUser(OutlookAddressEntry entry)
        {
            _entry = entry;
        }

        public override Application Application => _entry.Application;
        public override OlObjectClass Class => OlObjectClass.olAddressEntry;
        public override NameSpace Session => _entry.Session;
        public override object Parent => _entry.Parent;
        /// <summary>
        /// The address is an X.500-style path built from the name, and the setter is ignored;
        /// Outlook returns the user's Exchange distinguished name.
        /// </summary>
        public override string Address { get => "/o=InMemory/ou=Users/cn=" + _entry.Name; set { } }
        public override string Alias => _entry.Address?.Split('@')[0];
        public override string Name { get => _entry.Name; set => _entry.Name = value; }
        public override string Type { get => "EX"; set { } }
        public override string ID => _entry.ID;
        public override string PrimarySmtpAddress => _entry.Address;
        public override OlAddressEntryUserType AddressEntryUserType => OlAddressEntryUserType.olExchangeUserAddressEntry;
        public override OlDisplayType DisplayType => OlDisplayType.olUser;
        public override PropertyAccessor PropertyAccessor => _entry.PropertyAccessor;
    }

    public class OutlookAddressEntries : AddressEntries
    {
        private readonly List<AddressEntry> _entries;
        public OutlookAddressEntries(List<AddressEntry> entries) { _entries = entries; }
        public int Count => _entries.Count;
        public AddressEntry this[object index] => _entries[Convert.ToInt32(index) - 1];
        public IEnumerator GetEnumerator() => _entries.GetEnumerator();
    }

    public class OutlookRecipient : RecipientBase
    {
        private readonly OutlookSession _session;
        private readonly string _name;

        public OutlookRecipient(OutlookSession session, string name)
        {
            _session = session;
            _name = name;
        }

        public OutlookRecipient(OutlookSession session, AddressEntry entry) : this(session, entry.Name)
        {
            AddressEntry = entry;
        }

        internal Recipients Owner { get; set; }

        public override Application Application => _session.ApplicationObject;
        public override OlObjectClass Class => OlObjectClass.olRecipient;
        public override NameSpace Session => _session;
        public override object Parent => Owner;
        public override string Name => AddressEntry?.Name ?? _name;
        public override string Address => AddressEntry?.Address;
        public override AddressEntry AddressEntry { get; set; }
        public override bool Resolved => AddressEntry != null;
        public override int Type { get; set; } = (int)OlMailRecipientType.olTo;
        public override string EntryID => AddressEntry?.ID;
        public override int Index => Owner is OutlookRecipients list ? list.IndexOf(this) + 1 : 0;
        public override OlDisplayType DisplayType => AddressEntry?.DisplayType ?? OlDisplayType.olUser;
        public override bool Sendable { get; set; } = true;
        public override PropertyAccessor PropertyAccessor => AddressEntry?.PropertyAccessor ?? new OutlookPropertyAccessor();

        public override bool Resolve()
        {
            if (AddressEntry == null) AddressEntry = _session.Resolve(_name);
            return Resolved;
        }

        public override void Delete() => (Owner as OutlookRecipients)?.RemoveRecipient(this);
    }

    public class OutlookRecipients : Recipients
    {
        private readonly OutlookSession _session;
        private readonly List<OutlookRecipient> _recipients = new List<OutlookRecipient>();

        public OutlookRecipients(OutlookSession session) { _session = session; }

        public int Count => _recipients.Count;
        public Recipient this[object index] => _recipients[Convert.ToInt32(index) - 1];
        public IEnumerator GetEnumerator() => _recipients.ToList().GetEnumerator();
        internal int IndexOf(OutlookRecipient recipient) => _recipients.IndexOf(recipient);
        internal IEnumerable<OutlookRecipient> OfType(OlMailRecipientType type) => _recipients.Where(r => r.Type == (int)type);

        public Recipient Add(string name)
        {
            var recipient = new OutlookRecipient(_session, name) { Owner = this };
            _recipients.Add(recipient);
            return recipient;
        }

        public void Remove(int index) => _recipients.RemoveAt(index - 1);
        internal void RemoveRecipient(OutlookRecipient recipient) => _recipients.Remove(recipient);

        public bool ResolveAll()
        {
            var all = true;
            foreach (var recipient in _recipients) all &= recipient.Resolve();
            return all;
        }

        /// <summary>Replaces the recipients of one type by the names of a ";"-separated list.</summary>
        internal void SetLine(OlMailRecipientType type, string line)
        {
            _recipients.RemoveAll(r => r.Type == (int)type);
            foreach (var name in (line ?? string.Empty).Split(';').Select(n => n.Trim()).Where(n => n.Length > 0))
                Add(name).Type = (int)type;
        }

        internal string GetLine(OlMailRecipientType type) => string.Join("; ", OfType(type).Select(r => r.Name));
    }

    public class OutlookAttachment : Attachment
    {
        private readonly OutlookAttachments _owner;

        public OlAttachmentType Type => OlAttachmentType.olByValue;

        public OutlookAttachment(OutlookAttachments owner, string fileName, byte[] data)
        {
            _owner = owner;
            FileName = fileName;
            DisplayName = fileName;
            Data = data;
        }

        public byte[] Data { get; }
        public string FileName { get; }
        public string DisplayName { get; }
        public int Size => Data.Length;
        public int Index => _owner.IndexOf(this) + 1;
        public PropertyAccessor PropertyAccessor { get; } = new OutlookPropertyAccessor();
        public void SaveAsFile(string path) => File.WriteAllBytes(path, Data);
        public void Delete() => _owner.Remove(Index);
    }

    public class OutlookAttachments : Attachments
    {
        private readonly OutlookMailItem _item;
        private readonly List<OutlookAttachment> _attachments = new List<OutlookAttachment>();

        public OutlookAttachments(OutlookMailItem item) { _item = item; }

        public int Count => _attachments.Count;
        public Attachment this[object index] => _attachments[Convert.ToInt32(index) - 1];
        public IEnumerator GetEnumerator() => _attachments.ToList().GetEnumerator();
        internal int IndexOf(OutlookAttachment attachment) => _attachments.IndexOf(attachment);

        /// <summary>Adds a file (a path) or the attachment of another item.</summary>
        public Attachment Add(object source, object type = null, object position = null, object displayName = null)
        {
            // Type and Position are ignored, so every attachment is stored by value, and a copied
            // attachment keeps its file name whatever DisplayName says. Outlook honours the
            // attachment type and also takes an Outlook item as source.
            var attachment = source is OutlookAttachment other
                ? new OutlookAttachment(this, other.FileName, other.Data)
                : new OutlookAttachment(this, displayName as string ?? Path.GetFileName((string)source), File.ReadAllBytes((string)source));
            _attachments.Add(attachment);
            _item.RaiseAttachmentAdd(attachment);
            return attachment;
        }

        public void Remove(int index)
        {
            var attachment = _attachments[index - 1];
            _attachments.RemoveAt(index - 1);
            _item.RaiseAttachmentRemove(attachment);
        }
    }

    public class OutlookMailItem : MailItem
    {
        private readonly OutlookSession _session;
        private string _subject;
        private string _htmlBody = string.Empty;

        public OutlookMailItem(OutlookSession session)
        {
            _session = session;
            RecipientList = new OutlookRecipients(session);
            AttachmentList = new OutlookAttachments(this);
            SendUsingAccount = session.AccountList.First();
        }

        public OutlookRecipients RecipientList { get; }
        public OutlookAttachments AttachmentList { get; }
        internal OutlookFolder ParentFolder { get; set; }

        public Application Application => _session.ApplicationObject;
        public NameSpace Session => _session;
        public Attachments Attachments => AttachmentList;
        public Recipients Recipients => RecipientList;
        public string To { get => RecipientList.GetLine(OlMailRecipientType.olTo); set => RecipientList.SetLine(OlMailRecipientType.olTo, value); }
        public string CC { get => RecipientList.GetLine(OlMailRecipientType.olCC); set => RecipientList.SetLine(OlMailRecipientType.olCC, value); }
        public string BCC { get => RecipientList.GetLine(OlMailRecipientType.olBCC); set => RecipientList.SetLine(OlMailRecipientType.olBCC, value); }
        /// <summary>
        /// PropertyChange is raised only through the Subject and HTMLBody setters here (Body goes
        /// through HTMLBody); Outlook raises it for other properties as well, such as To.
        /// </summary>
        public string Subject { get => _subject; set { _subject = value; PropertyChange?.Invoke(nameof(Subject)); } }
        public string HTMLBody { get => _htmlBody; set { _htmlBody = value ?? string.Empty; PropertyChange?.Invoke(nameof(HTMLBody)); } }
        public string Body
        {
            get => System.Text.RegularExpressions.Regex.Replace(System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Replace(_htmlBody, "<[^>]*>", " ")), @"\s+", " ").Trim();
            set => HTMLBody = "<html><body>" + System.Net.WebUtility.HtmlEncode(value) + "</body></html>";
        }
        public OlBodyFormat BodyFormat { get; set; } = OlBodyFormat.olFormatHTML;
        /// <summary>Named properties of the item (Outlook's UserProperties, as Redemption reads them).</summary>
        public Dictionary<string, object> UserPropertyBag { get; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        public bool DeleteAfterSubmit { get; set; }
        public string EntryID { get; private set; }
        public string SenderEmailAddress { get; set; }
        public string SenderName { get; internal set; }
        public bool Sent { get; private set; }
        public DateTime SentOn { get; private set; } = new DateTime(4501, 1, 1);
        public Account SendUsingAccount { get; set; }
        public OutlookPropertyAccessor PropertyAccessor { get; } = new OutlookPropertyAccessor();
        PropertyAccessor _MailItem.PropertyAccessor => PropertyAccessor;
        /// <summary>
        /// Always null; Outlook returns a collection, empty when the item has none.
        /// </summary>
        public UserProperties UserProperties => null;
        public Inspector GetInspector => _session.ApplicationObject.Inspectors.Find(this) ?? _session.ApplicationObject.OpenInspector(this);
        public MAPIFolder Parent => ParentFolder;
        public object MAPIOBJECT { get; } = new object();

        public event ItemEvents_10_SendEventHandler Send;
        public event ItemEvents_10_PropertyChangeEventHandler PropertyChange;
        public event ItemEvents_10_AttachmentAddEventHandler AttachmentAdd;
        public event ItemEvents_10_AttachmentRemoveEventHandler AttachmentRemove;

        internal void RaiseAttachmentAdd(Attachment attachment) => AttachmentAdd?.Invoke(attachment);
        internal void RaiseAttachmentRemove(Attachment attachment) => AttachmentRemove?.Invoke(attachment);

        public void Save()
        {
            if (EntryID == null) EntryID = Guid.NewGuid().ToString("N").ToUpperInvariant();
            if (ParentFolder == null) _session.Store.Drafts.Add(this);
        }

        public void Delete() => ParentFolder?.Remove(this);

        public void Display(object modal = null) => GetInspector.Activate();

        /// <summary>
        /// Raises Send and then the application's ItemSend; unless either cancels, the item goes to
        /// the Outbox and is delivered at once.
        /// </summary>
        void _MailItem.Send() => SendItem();

        /// <summary>
        /// Delivery happens at once and this object stays usable afterwards. In Outlook the item
        /// waits in the Outbox for the transport, and the sent item can no longer be used through
        /// this reference.
        /// </summary>
        public void SendItem()
        {
            var cancel = false;
            Send?.Invoke(ref cancel);
            if (cancel || _session.ApplicationObject.RaiseItemSend(this)) return;
            Save();
            _session.Store.Outbox.Add(this);
            Deliver();
        }

        /// <summary>Moves a sent item to Sent Items and drops a copy in the Inbox for each recipient that is an account here.</summary>
        internal void Deliver()
        {
            _session.ApplicationObject.ReleaseInlineResponse(this);
            var account = (OutlookAccount)SendUsingAccount;
            SenderEmailAddress = account.SmtpAddress;
            SenderName = account.DisplayName;
            Sent = true;
            SentOn = DateTime.Now;
            if (DeleteAfterSubmit) Delete(); else _session.Store.SentItems.Add(this);
            var delivered = new List<string>();
            foreach (var recipient in RecipientList.Cast<Recipient>())
            {
                recipient.Resolve();
                if (!_session.AccountList.Any(a => string.Equals(a.SmtpAddress, recipient.Address, StringComparison.OrdinalIgnoreCase))) continue;
                var copy = CopyForInbox();
                _session.Store.Inbox.Add(copy);
                delivered.Add(copy.EntryID);
            }
            if (delivered.Count > 0) _session.ApplicationObject.RaiseNewMailEx(string.Join(",", delivered));
        }

        /// <summary>A reply to the sender, quoting this mail, not yet saved.</summary>
        public OutlookMailItem Reply()
        {
            var reply = new OutlookMailItem(_session) { _subject = "RE: " + _subject, _htmlBody = "<html><body><br><hr>" + Body + "</body></html>" };
            reply.RecipientList.Add(SenderEmailAddress);
            return reply;
        }

        private OutlookMailItem CopyForInbox()
        {
            var copy = new OutlookMailItem(_session)
            {
                _subject = _subject,
                _htmlBody = _htmlBody,
                SenderEmailAddress = SenderEmailAddress,
                SenderName = SenderName,
                Sent = true,
                SentOn = SentOn,
                EntryID = Guid.NewGuid().ToString("N").ToUpperInvariant()
            };
            foreach (var recipient in RecipientList.Cast<OutlookRecipient>())
                copy.RecipientList.Add(recipient.Address ?? recipient.Name).Type = recipient.Type;
            foreach (var attachment in AttachmentList.Cast<OutlookAttachment>())
                copy.AttachmentList.Add(attachment);
            return copy;
        }
    }

    public class ExplorerCollection : Explorers
    {
        private readonly List<OutlookExplorer> _explorers = new List<OutlookExplorer>();

        public int Count => _explorers.Count;
        public Explorer this[object index] => _explorers[Convert.ToInt32(index) - 1];
        public IEnumerator GetEnumerator() => _explorers.ToList().GetEnumerator();
        public event ExplorersEvents_NewExplorerEventHandler NewExplorer;
        internal OutlookExplorer Active => _explorers.LastOrDefault();

        internal OutlookExplorer Open(OutlookExplorer explorer)
        {
            _explorers.Add(explorer);
            NewExplorer?.Invoke(explorer);
            return explorer;
        }

        internal void Closed(OutlookExplorer explorer) => _explorers.Remove(explorer);
    }

    public class InspectorCollection : Inspectors
    {
        private readonly List<OutlookInspector> _inspectors = new List<OutlookInspector>();

        public int Count => _inspectors.Count;
        public Inspector this[object index] => _inspectors[Convert.ToInt32(index) - 1];
        public IEnumerator GetEnumerator() => _inspectors.ToList().GetEnumerator();
        public event InspectorsEvents_NewInspectorEventHandler NewInspector;
        internal OutlookInspector Active => _inspectors.LastOrDefault();
        public OutlookInspector Find(OutlookMailItem item) => _inspectors.FirstOrDefault(i => i.CurrentItem == item);

        internal OutlookInspector Open(OutlookInspector inspector)
        {
            _inspectors.Add(inspector);
            NewInspector?.Invoke(inspector);
            return inspector;
        }

        internal void Closed(OutlookInspector inspector) => _inspectors.Remove(inspector);
    }

    public class OutlookSelection : Selection
    {
        private readonly List<object> _items;
        public OutlookSelection(IEnumerable<object> items) { _items = items.ToList(); }
        public int Count => _items.Count;
        public object this[object index] => _items[Convert.ToInt32(index) - 1];
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    public class OutlookExplorer : Explorer, System.Windows.Forms.IWin32Window
    {
        /// <summary>The window's handle: the host's window when it shows one, else a number of its own.</summary>
        public IntPtr Handle { get; set; } = new IntPtr(System.Threading.Interlocked.Increment(ref WindowHandles.Last));

        private readonly OutlookApplication _application;
        private readonly List<object> _selection = new List<object>();
        private MAPIFolder _currentFolder;

        public OutlookExplorer(OutlookApplication application, MAPIFolder folder)
        {
            _application = application;
            _currentFolder = folder;
        }

        public MAPIFolder CurrentFolder
        {
            get => _currentFolder;
            set
            {
                var cancel = false;
                BeforeFolderSwitch?.Invoke(value, ref cancel);
                if (cancel) return;
                _currentFolder = value;
                SearchResults = null;
                _selection.Clear();
                FolderSwitch?.Invoke();
                SelectionChange?.Invoke();
            }
        }

        public Selection Selection => new OutlookSelection(_selection);
        public object ActiveInlineResponse { get; private set; }
        /// <summary>
        /// Fixed, whatever the current folder; Outlook's caption names the folder shown.
        /// </summary>
        public string Caption => "Inbox - Outlook";

        /// <summary>Opens a reply in the reading pane, as Outlook's inline Reply does.</summary>
        public void OpenInlineResponse(OutlookMailItem reply)
        {
            CloseInlineResponse();
            ActiveInlineResponse = reply;
            InlineResponse?.Invoke(reply);
        }

        public void CloseInlineResponse()
        {
            if (ActiveInlineResponse == null) return;
            ActiveInlineResponse = null;
            InlineResponseClose?.Invoke();
        }

        /// <summary>The items the last search found, listed instead of the folder's until the folder changes; null when none.</summary>
        public IList<OutlookMailItem> SearchResults { get; private set; }

        /// <summary>
        /// Finds the current store's items whose body holds the query's words: every word of a
        /// part joined by AND, any of the parenthesised parts joined by OR.
        /// </summary>
        public void Search(string query, OlSearchScope searchScope)
        {
            // The search scope is ignored: every folder of the current store is searched at once,
            // and only whole words of the body match. Outlook's Instant Search runs asynchronously
            // over the scope asked and matches other fields too.
            var parts = System.Text.RegularExpressions.Regex.Split(query ?? string.Empty, @"\s+OR\s+")
                .Select(part => System.Text.RegularExpressions.Regex.Split(part.Trim().TrimStart('(').TrimEnd(')').Trim(), @"\s+AND\s+"))
                .ToList();
            SearchResults = ((OutlookFolder)_currentFolder).StoreObject.AllFolders.SelectMany(f => f.Contents.OfType<OutlookMailItem>())
                .Where(item =>
                {
                    var words = new HashSet<string>(System.Text.RegularExpressions.Regex.Split(item.Body, @"\W+"), StringComparer.OrdinalIgnoreCase);
                    return parts.Any(part => part.All(words.Contains));
                })
                .ToList();
            ClearSelection();
        }

        public void ClearSelection()
        {
            _selection.Clear();
            SelectionChange?.Invoke();
        }

        public void AddToSelection(object item)
        {
            _selection.Add(item);
            SelectionChange?.Invoke();
        }

        /// <summary>Selects just this item, as a click in the mail list does.</summary>
        public void Select(object item)
        {
            _selection.Clear();
            AddToSelection(item);
        }

        void _Explorer.Activate() => Activate?.Invoke();

        void _Explorer.Close()
        {
            Close?.Invoke();
            _application.Explorers.Closed(this);
        }

        public event ExplorerEvents_10_CloseEventHandler Close;
        public event ExplorerEvents_10_SelectionChangeEventHandler SelectionChange;
        public event ExplorerEvents_10_ViewSwitchEventHandler ViewSwitch;
        public event ExplorerEvents_10_BeforeViewSwitchEventHandler BeforeViewSwitch;
        public event ExplorerEvents_10_FolderSwitchEventHandler FolderSwitch;
        public event ExplorerEvents_10_BeforeFolderSwitchEventHandler BeforeFolderSwitch;
        public event ExplorerEvents_10_ActivateEventHandler Activate;
        public event ExplorerEvents_10_DeactivateEventHandler Deactivate;
        public event ExplorerEvents_10_BeforeSizeEventHandler BeforeSize;
        public event ExplorerEvents_10_BeforeMoveEventHandler BeforeMove;
        public event ExplorerEvents_10_BeforeMinimizeEventHandler BeforeMinimize;
        public event ExplorerEvents_10_BeforeMaximizeEventHandler BeforeMaximize;
        public event ExplorerEvents_10_BeforeItemPasteEventHandler BeforeItemPaste;
        public event ExplorerEvents_10_BeforeItemCutEventHandler BeforeItemCut;
        public event ExplorerEvents_10_BeforeItemCopyEventHandler BeforeItemCopy;
        public event ExplorerEvents_10_InlineResponseEventHandler InlineResponse;
        public event ExplorerEvents_10_InlineResponseCloseEventHandler InlineResponseClose;
    }

    public class OutlookInspector : Inspector, System.Windows.Forms.IWin32Window
    {
        /// <summary>The window's handle: the host's window when it shows one, else a number of its own.</summary>
        public IntPtr Handle { get; set; } = new IntPtr(System.Threading.Interlocked.Increment(ref WindowHandles.Last));

        private readonly OutlookApplication _application;

        public OutlookInspector(OutlookApplication application, OutlookMailItem item)
        {
            _application = application;
            CurrentItem = item;
        }

        public object CurrentItem { get; }
        public string Caption => ((OutlookMailItem)CurrentItem).Subject ?? "Untitled - Message";

        void _Inspector.Activate() => Activate?.Invoke();

        void _Inspector.Close(OlInspectorClose saveMode)
        {
            if (saveMode == OlInspectorClose.olSave) ((OutlookMailItem)CurrentItem).Save();
            Close?.Invoke();
            _application.Inspectors.Closed(this);
        }

        public event InspectorEvents_10_CloseEventHandler Close;
        public event InspectorEvents_10_ActivateEventHandler Activate;
    }

    public class AddInCollection : Microsoft.Office.Core.COMAddIns
    {
        /// <summary>
        /// Always empty, and Item throws for any index; Outlook lists the COM add-ins registered
        /// for it.
        /// </summary>
        public int Count => 0;
        public Microsoft.Office.Core.COMAddIn Item(ref object index) => throw new COMException("No such add-in.");
        public IEnumerator GetEnumerator() => Enumerable.Empty<object>().GetEnumerator();
    }
}
