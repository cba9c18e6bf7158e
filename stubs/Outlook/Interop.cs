// Stand-in for Microsoft.Office.Interop.Outlook (the Outlook PIA, not served): the interfaces,
// coclass interfaces, delegates and enums the add-in uses, with the members it calls.
using System;
using System.Collections;

namespace Microsoft.Office.Interop.Outlook
{
    public interface _Application
    {
        Explorer ActiveExplorer();
        Inspector ActiveInspector();
        Microsoft.Office.Core.COMAddIns COMAddIns { get; }
        Explorers Explorers { get; }
        Inspectors Inspectors { get; }
        NameSpace Session { get; }
        NameSpace GetNamespace(string type);
        object CreateItem(OlItemType itemType);
        string Version { get; }
    }

    public delegate void ApplicationEvents_11_ItemSendEventHandler(object item, ref bool cancel);
    public delegate void ApplicationEvents_11_NewMailExEventHandler(string entryIdCollection);
    public delegate void ApplicationEvents_11_QuitEventHandler();

    public interface ApplicationEvents_11_Event
    {
        event ApplicationEvents_11_ItemSendEventHandler ItemSend;
        event ApplicationEvents_11_NewMailExEventHandler NewMailEx;
        event ApplicationEvents_11_QuitEventHandler Quit;
    }

    public interface Application : _Application, ApplicationEvents_11_Event
    {
    }

    public delegate void ExplorersEvents_NewExplorerEventHandler(Explorer explorer);

    public interface Explorers : IEnumerable
    {
        int Count { get; }
        Explorer this[object index] { get; }
        event ExplorersEvents_NewExplorerEventHandler NewExplorer;
    }

    public delegate void InspectorsEvents_NewInspectorEventHandler(Inspector inspector);

    public interface Inspectors : IEnumerable
    {
        int Count { get; }
        Inspector this[object index] { get; }
        event InspectorsEvents_NewInspectorEventHandler NewInspector;
    }

    public interface _Explorer
    {
        MAPIFolder CurrentFolder { get; set; }
        Selection Selection { get; }
        object ActiveInlineResponse { get; }
        void Search(string query, OlSearchScope searchScope);
        void ClearSelection();
        void AddToSelection(object item);
        void Activate();
        void Close();
        string Caption { get; }
    }

    public delegate void ExplorerEvents_10_CloseEventHandler();
    public delegate void ExplorerEvents_10_SelectionChangeEventHandler();
    public delegate void ExplorerEvents_10_ViewSwitchEventHandler();
    public delegate void ExplorerEvents_10_BeforeViewSwitchEventHandler(object newView, ref bool cancel);
    public delegate void ExplorerEvents_10_FolderSwitchEventHandler();
    public delegate void ExplorerEvents_10_BeforeFolderSwitchEventHandler(object newFolder, ref bool cancel);
    public delegate void ExplorerEvents_10_ActivateEventHandler();
    public delegate void ExplorerEvents_10_DeactivateEventHandler();
    public delegate void ExplorerEvents_10_BeforeSizeEventHandler(ref bool cancel);
    public delegate void ExplorerEvents_10_BeforeMoveEventHandler(ref bool cancel);
    public delegate void ExplorerEvents_10_BeforeMinimizeEventHandler(ref bool cancel);
    public delegate void ExplorerEvents_10_BeforeMaximizeEventHandler(ref bool cancel);
    public delegate void ExplorerEvents_10_BeforeItemPasteEventHandler(ref object clipboardContent, MAPIFolder target, ref bool cancel);
    public delegate void ExplorerEvents_10_BeforeItemCutEventHandler(ref bool cancel);
    public delegate void ExplorerEvents_10_BeforeItemCopyEventHandler(ref bool cancel);
    public delegate void ExplorerEvents_10_InlineResponseEventHandler(object item);
    public delegate void ExplorerEvents_10_InlineResponseCloseEventHandler();

    public interface ExplorerEvents_10_Event
    {
        event ExplorerEvents_10_CloseEventHandler Close;
        event ExplorerEvents_10_SelectionChangeEventHandler SelectionChange;
        event ExplorerEvents_10_ViewSwitchEventHandler ViewSwitch;
        event ExplorerEvents_10_BeforeViewSwitchEventHandler BeforeViewSwitch;
        event ExplorerEvents_10_FolderSwitchEventHandler FolderSwitch;
        event ExplorerEvents_10_BeforeFolderSwitchEventHandler BeforeFolderSwitch;
        event ExplorerEvents_10_ActivateEventHandler Activate;
        event ExplorerEvents_10_DeactivateEventHandler Deactivate;
        event ExplorerEvents_10_BeforeSizeEventHandler BeforeSize;
        event ExplorerEvents_10_BeforeMoveEventHandler BeforeMove;
        event ExplorerEvents_10_BeforeMinimizeEventHandler BeforeMinimize;
        event ExplorerEvents_10_BeforeMaximizeEventHandler BeforeMaximize;
        event ExplorerEvents_10_BeforeItemPasteEventHandler BeforeItemPaste;
        event ExplorerEvents_10_BeforeItemCutEventHandler BeforeItemCut;
        event ExplorerEvents_10_BeforeItemCopyEventHandler BeforeItemCopy;
        event ExplorerEvents_10_InlineResponseEventHandler InlineResponse;
        event ExplorerEvents_10_InlineResponseCloseEventHandler InlineResponseClose;
    }

    public interface Explorer : _Explorer, ExplorerEvents_10_Event
    {
    }

    public interface Selection : IEnumerable
    {
        int Count { get; }
        object this[object index] { get; }
    }

    public interface _Inspector
    {
        object CurrentItem { get; }
        void Activate();
        void Close(OlInspectorClose saveMode);
        string Caption { get; }
    }

    public delegate void InspectorEvents_10_CloseEventHandler();
    public delegate void InspectorEvents_10_ActivateEventHandler();

    public interface InspectorEvents_10_Event
    {
        event InspectorEvents_10_CloseEventHandler Close;
        event InspectorEvents_10_ActivateEventHandler Activate;
    }

    public interface Inspector : _Inspector, InspectorEvents_10_Event
    {
    }

    /// <summary>
    /// Unlike Outlook, where NameSpace also raises the namespace events (OptionsPagesAdd,
    /// AutoDiscoverComplete), this stub declares no events on it.
    /// </summary>
    public interface NameSpace : _NameSpace
    {
    }

    public interface _MailItem
    {
        Application Application { get; }
        NameSpace Session { get; }
        Attachments Attachments { get; }
        Recipients Recipients { get; }
        string To { get; set; }
        string CC { get; set; }
        string BCC { get; set; }
        string Subject { get; set; }
        string Body { get; set; }
        string HTMLBody { get; set; }
        OlBodyFormat BodyFormat { get; set; }
        string EntryID { get; }
        string SenderEmailAddress { get; }
        string SenderName { get; }
        bool Sent { get; }
        DateTime SentOn { get; }
        Account SendUsingAccount { get; set; }
        PropertyAccessor PropertyAccessor { get; }
        UserProperties UserProperties { get; }
        Inspector GetInspector { get; }
        MAPIFolder Parent { get; }
        object MAPIOBJECT { get; }
        void Delete();
        void Save();
        void Send();
        void Display(object modal = null);
    }

    public delegate void ItemEvents_10_SendEventHandler(ref bool cancel);
    public delegate void ItemEvents_10_PropertyChangeEventHandler(string name);
    public delegate void ItemEvents_10_AttachmentAddEventHandler(Attachment attachment);
    public delegate void ItemEvents_10_AttachmentRemoveEventHandler(Attachment attachment);

    public interface ItemEvents_10_Event
    {
        event ItemEvents_10_SendEventHandler Send;
        event ItemEvents_10_PropertyChangeEventHandler PropertyChange;
        event ItemEvents_10_AttachmentAddEventHandler AttachmentAdd;
        event ItemEvents_10_AttachmentRemoveEventHandler AttachmentRemove;
    }

    public interface MailItem : _MailItem, ItemEvents_10_Event
    {
    }

    public interface MAPIFolder
    {
        string Name { get; }
        string FullFolderPath { get; }
        string EntryID { get; }
        PropertyAccessor PropertyAccessor { get; }
        Store Store { get; }
        /// <summary>
        /// Typed _Items here; in Outlook the property returns Items, which also raises ItemAdd,
        /// ItemChange and ItemRemove, none of which exist in this stub.
        /// </summary>
        _Items Items { get; }
    }

    public interface _Items : IEnumerable
    {
        int Count { get; }
        object this[object index] { get; }
    }

    public interface Attachment
    {
        string FileName { get; }
        string DisplayName { get; }
        int Size { get; }
        int Index { get; }
        OlAttachmentType Type { get; }
        PropertyAccessor PropertyAccessor { get; }
        void SaveAsFile(string path);
        void Delete();
    }

    public interface _Attachments : IEnumerable
    {
        int Count { get; }
        Attachment this[object index] { get; }
        Attachment Add(object source, object type = null, object position = null, object displayName = null);
        void Remove(int index);
    }

    public interface Attachments : _Attachments
    {
    }

    public interface Recipients : IEnumerable
    {
        int Count { get; }
        Recipient this[object index] { get; }
        Recipient Add(string name);
        void Remove(int index);
        bool ResolveAll();
    }

    public interface AddressEntries : IEnumerable
    {
        int Count { get; }
        AddressEntry this[object index] { get; }
    }

    public interface ExchangeUser : _ExchangeUser
    {
    }

    public interface _ExchangeDistributionList
    {
        OlAddressEntryUserType AddressEntryUserType { get; }
        string Name { get; }
        string PrimarySmtpAddress { get; }
        string Type { get; }
        PropertyAccessor PropertyAccessor { get; }
        AddressEntries GetExchangeDistributionListMembers();
    }

    public interface ExchangeDistributionList : _ExchangeDistributionList
    {
    }

    /// <summary>
    /// Outlook's ContactItem also implements ItemEvents_10_Event; this stub leaves it without
    /// events.
    /// </summary>
    public interface ContactItem : _ContactItem
    {
    }

    public interface _PropertyAccessor
    {
        object GetProperty(string schemaName);
        object GetProperties(object schemaNames);
        void SetProperty(string schemaName, object value);
        string BinaryToString(object value);
    }

    public interface PropertyAccessor : _PropertyAccessor
    {
    }

    public interface _Store
    {
        string StoreID { get; }
        string DisplayName { get; }
        MAPIFolder GetDefaultFolder(OlDefaultFolders folderType);
    }

    public interface Store : _Store
    {
    }

    public interface _Account
    {
        string SmtpAddress { get; }
        string DisplayName { get; }
        Store DeliveryStore { get; }
    }

    public interface Account : _Account
    {
    }

    public enum OlAttachmentType { olByValue = 1, olByReference = 4, olEmbeddeditem = 5, olOLE = 6 }

    /// <summary>
    /// Has no indexer here, unlike Outlook's Accounts collection, so an account can only be reached
    /// by enumerating.
    /// </summary>
    public interface Accounts : IEnumerable
    {
        int Count { get; }
    }

    // Types that appear only in signatures.
    public interface Actions { }
    public interface AddressList { }
    public interface AddressLists { }
    public interface Categories { }
    public interface Conflicts { }
    public interface ContentType { }
    public interface Conversation { }
    public interface Folders { }
    public interface FormDescription { }
    public interface ItemProperties { }
    public interface Links { }
    public interface SelectNamesDialog { }
    public interface SharingItem { }
    public interface Stores { }
    public interface SyncObjects { }
    /// <summary>
    /// UserProperties has no members here, while Outlook's collection offers Add, Find, Count and
    /// an indexer.
    /// </summary>
    public interface UserProperties { }

    public enum OlAddressEntryUserType
    {
        olExchangeUserAddressEntry = 0,
        olExchangeDistributionListAddressEntry = 1,
        olExchangePublicFolderAddressEntry = 2,
        olExchangeAgentAddressEntry = 3,
        olExchangeOrganizationAddressEntry = 4,
        olExchangeRemoteUserAddressEntry = 5,
        olOutlookContactAddressEntry = 10,
        olOutlookDistributionListAddressEntry = 11,
        olLdapAddressEntry = 20,
        olSmtpAddressEntry = 30,
        olOtherAddressEntry = 40
    }

    public enum OlMailRecipientType { olOriginator = 0, olTo = 1, olCC = 2, olBCC = 3 }
    /// <summary>
    /// Lists only a few classes; Outlook's enum has many more, so a Class value read from a real
    /// object may match none of these names.
    /// </summary>
    public enum OlObjectClass { olApplication = 0, olNamespace = 1, olFolder = 2, olMail = 43, olRecipient = 4, olAddressEntry = 8, olContact = 40 }
    public enum OlSearchScope { olSearchScopeCurrentFolder = 0, olSearchScopeAllFolders = 1, olSearchScopeAllOutlookItems = 2, olSearchScopeSubfolders = 3, olSearchScopeCurrentStore = 4 }
    public enum OlBodyFormat { olFormatUnspecified = 0, olFormatPlain = 1, olFormatHTML = 2, olFormatRichText = 3 }
    public enum OlInspectorClose { olSave = 0, olDiscard = 1, olPromptForSave = 2 }
    public enum OlDisplayType { olUser = 0, olDistList = 1, olForum = 2, olAgent = 3, olOrganization = 4, olPrivateDistList = 5, olRemoteUser = 6 }
    public enum OlAutoDiscoverConnectionMode { olAutoDiscoverConnectionUnknown = 0 }
    public enum OlBusinessCardType { olBusinessCardTypeOutlook = 0 }
    public enum OlDownloadState { olHeaderOnly = 0, olFullItem = 1 }
    public enum OlExchangeConnectionMode { olNoExchange = 0 }
    public enum OlGender { olUnspecified = 0 }
    public enum OlImportance { olImportanceLow = 0, olImportanceNormal = 1, olImportanceHigh = 2 }
    public enum OlMailingAddress { olNone = 0 }
    public enum OlRemoteStatus { olRemoteStatusNone = 0 }
    public enum OlResponseStatus { olResponseNone = 0 }
    public enum OlSensitivity { olNormal = 0 }
    public enum OlTrackingStatus { olTrackingNone = 0 }
    public enum OlContactPhoneNumber { olContactPhoneAssistant = 0 }
    /// <summary>
    /// Only five folder kinds are declared; Outlook's enum has more, such as olFolderCalendar and
    /// olFolderContacts.
    /// </summary>
    public enum OlDefaultFolders { olFolderDeletedItems = 3, olFolderOutbox = 4, olFolderSentMail = 5, olFolderInbox = 6, olFolderDrafts = 16 }
    public enum OlMarkInterval { olMarkToday = 0 }
    public enum OlStoreType { olStoreDefault = 1 }
    public enum OlItemType { olMailItem = 0 }
}

namespace Microsoft.Office.Core
{
    public interface COMAddIns : IEnumerable
    {
        int Count { get; }
        COMAddIn Item(ref object index);
    }

    public interface COMAddIn
    {
        string Description { get; set; }
        string ProgId { get; }
        bool Connect { get; set; }
        object Creator { get; }
        string Guid { get; }
    }

    public interface ContactCard { }
}

namespace stdole
{
    /// <summary>
    /// StdPicture has no members in this stub, unlike stdole, where it exposes Handle, Width and
    /// Height.
    /// </summary>
    public interface StdPicture { }
}

namespace mshtml
{
    // The MSHTML document of the WebBrowser control, with the members the federated sign-in reads.
    public interface IHTMLElement
    {
        /// <summary>
        /// Read-only here; in MSHTML outerHTML can also be set.
        /// </summary>
        string outerHTML { get; }
    }

    public interface HTMLDocument
    {
        IHTMLElement body { get; }
    }

    /// <summary>
    /// Inheritance runs the other way in the MSHTML interop, where HTMLDocument derives from
    /// DispHTMLDocument and so also exposes cookie; here a document must be cast to
    /// DispHTMLDocument to reach cookie.
    /// </summary>
    public interface DispHTMLDocument : HTMLDocument
    {
        string cookie { get; set; }
    }
}
