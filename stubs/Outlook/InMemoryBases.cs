// Stand-in for Microsoft.Office.Interop.Outlook (not served): bases of the in-memory objects for the
// wide interfaces. Every member the add-in does not need throws NotSupportedException; the in-memory
// classes override the ones it calls.
using System;
using Microsoft.Office.Core;
using stdole;

namespace Microsoft.Office.Interop.Outlook.InMemory
{
    /// <summary>
    /// Abstract bases that implement four wide Outlook interop interfaces (NameSpace, Recipient,
    /// AddressEntry and ExchangeUser) by making every member virtual and throwing
    /// NotSupportedException that names the member. A subclass overrides only the members it
    /// serves. In the real Outlook these members return live data or act on the mail profile. Here
    /// any member a subclass leaves alone fails on first use, property getters and setters
    /// included. Each base builds the exception through its own protected static Unsupported
    /// helper, so every message has the same form.
    /// </summary>
    public abstract class NameSpaceBase : NameSpace
    {
        protected static NotSupportedException Unsupported(string member) => new NotSupportedException(member + " is not supported by the in-memory Outlook.");
        public virtual Recipient CreateRecipient(String recipientName) => throw Unsupported(nameof(CreateRecipient));
        /// <summary>
        /// Outlook returns the folder of the requested kind from the default store, but this base
        /// throws unless a subclass overrides it.
        /// </summary>
        public virtual MAPIFolder GetDefaultFolder(OlDefaultFolders folderType) => throw Unsupported(nameof(GetDefaultFolder));
        public virtual MAPIFolder GetFolderFromID(String entryIdFolder, object entryIdStore = null) => throw Unsupported(nameof(GetFolderFromID));
        public virtual object GetItemFromID(String entryIdItem, object entryIdStore = null) => throw Unsupported(nameof(GetItemFromID));
        public virtual Recipient GetRecipientFromID(String entryId) => throw Unsupported(nameof(GetRecipientFromID));
        public virtual MAPIFolder GetSharedDefaultFolder(Recipient recipient, OlDefaultFolders folderType) => throw Unsupported(nameof(GetSharedDefaultFolder));
        public virtual void Logoff() => throw Unsupported(nameof(Logoff));
        public virtual void Logon(object profile = null, object password = null, object showDialog = null, object newSession = null) => throw Unsupported(nameof(Logon));
        public virtual MAPIFolder PickFolder() => throw Unsupported(nameof(PickFolder));
        public virtual void RefreshRemoteHeaders() => throw Unsupported(nameof(RefreshRemoteHeaders));
        public virtual void AddStore(object store) => throw Unsupported(nameof(AddStore));
        public virtual void RemoveStore(MAPIFolder folder) => throw Unsupported(nameof(RemoveStore));
        public virtual void Dial(object contactItem = null) => throw Unsupported(nameof(Dial));
        public virtual void AddStoreEx(object store, OlStoreType type) => throw Unsupported(nameof(AddStoreEx));
        public virtual SelectNamesDialog GetSelectNamesDialog() => throw Unsupported(nameof(GetSelectNamesDialog));
        public virtual void SendAndReceive(Boolean showProgressDialog) => throw Unsupported(nameof(SendAndReceive));
        public virtual AddressEntry GetAddressEntryFromID(String id) => throw Unsupported(nameof(GetAddressEntryFromID));
        public virtual AddressList GetGlobalAddressList() => throw Unsupported(nameof(GetGlobalAddressList));
        public virtual Store GetStoreFromID(String id) => throw Unsupported(nameof(GetStoreFromID));
        public virtual MAPIFolder OpenSharedFolder(String path, object name = null, object downloadAttachments = null, object useTtl = null) => throw Unsupported(nameof(OpenSharedFolder));
        public virtual object OpenSharedItem(string path) => throw Unsupported(nameof(OpenSharedItem));
        public virtual SharingItem CreateSharingItem(object context, object provider = null) => throw Unsupported(nameof(CreateSharingItem));
        public virtual Boolean CompareEntryIDs(String firstEntryId, String secondEntryId) => throw Unsupported(nameof(CompareEntryIDs));
        public virtual ContactCard CreateContactCard(AddressEntry addressEntry) => throw Unsupported(nameof(CreateContactCard));
        public virtual Application Application { get => throw Unsupported(nameof(Application)); }
        public virtual OlObjectClass Class { get => throw Unsupported(nameof(Class)); }
        public virtual NameSpace Session { get => throw Unsupported(nameof(Session)); }
        public virtual object Parent { get => throw Unsupported(nameof(Parent)); }
        /// <summary>
        /// Outlook gives the Recipient for the signed-in user of the session, but this base throws
        /// instead of returning it.
        /// </summary>
        public virtual Recipient CurrentUser { get => throw Unsupported(nameof(CurrentUser)); }
        public virtual Folders Folders { get => throw Unsupported(nameof(Folders)); }
        public virtual String Type { get => throw Unsupported(nameof(Type)); }
        public virtual AddressLists AddressLists { get => throw Unsupported(nameof(AddressLists)); }
        public virtual SyncObjects SyncObjects { get => throw Unsupported(nameof(SyncObjects)); }
        public virtual Boolean Offline { get => throw Unsupported(nameof(Offline)); }
        public virtual object MAPIOBJECT { get => throw Unsupported(nameof(MAPIOBJECT)); }
        public virtual OlExchangeConnectionMode ExchangeConnectionMode { get => throw Unsupported(nameof(ExchangeConnectionMode)); }
        public virtual Accounts Accounts { get => throw Unsupported(nameof(Accounts)); }
        public virtual String CurrentProfileName { get => throw Unsupported(nameof(CurrentProfileName)); }
        public virtual Stores Stores { get => throw Unsupported(nameof(Stores)); }
        public virtual Store DefaultStore { get => throw Unsupported(nameof(DefaultStore)); }
        public virtual Categories Categories { get => throw Unsupported(nameof(Categories)); }
        public virtual String ExchangeMailboxServerName { get => throw Unsupported(nameof(ExchangeMailboxServerName)); }
        public virtual String ExchangeMailboxServerVersion { get => throw Unsupported(nameof(ExchangeMailboxServerVersion)); }
        public virtual String AutoDiscoverXml { get => throw Unsupported(nameof(AutoDiscoverXml)); }
        public virtual OlAutoDiscoverConnectionMode AutoDiscoverConnectionMode { get => throw Unsupported(nameof(AutoDiscoverConnectionMode)); }
    }

    public abstract class RecipientBase : Recipient
    {
        protected static NotSupportedException Unsupported(string member) => new NotSupportedException(member + " is not supported by the in-memory Outlook.");
        public virtual void Delete() => throw Unsupported(nameof(Delete));
        public virtual String FreeBusy(DateTime start, int minPerChar, object completeFormat = null) => throw Unsupported(nameof(FreeBusy));
        /// <summary>
        /// Outlook tries to match the recipient against the address book and reports success as
        /// true or false, but this base throws instead of returning false.
        /// </summary>
        public virtual Boolean Resolve() => throw Unsupported(nameof(Resolve));
        public virtual Application Application { get => throw Unsupported(nameof(Application)); }
        public virtual OlObjectClass Class { get => throw Unsupported(nameof(Class)); }
        public virtual NameSpace Session { get => throw Unsupported(nameof(Session)); }
        public virtual object Parent { get => throw Unsupported(nameof(Parent)); }
        public virtual String Address { get => throw Unsupported(nameof(Address)); }
        public virtual AddressEntry AddressEntry { get => throw Unsupported(nameof(AddressEntry)); set => throw Unsupported(nameof(AddressEntry)); }
        public virtual String AutoResponse { get => throw Unsupported(nameof(AutoResponse)); set => throw Unsupported(nameof(AutoResponse)); }
        public virtual OlDisplayType DisplayType { get => throw Unsupported(nameof(DisplayType)); }
        public virtual String EntryID { get => throw Unsupported(nameof(EntryID)); }
        public virtual Int32 Index { get => throw Unsupported(nameof(Index)); }
        public virtual OlResponseStatus MeetingResponseStatus { get => throw Unsupported(nameof(MeetingResponseStatus)); }
        public virtual String Name { get => throw Unsupported(nameof(Name)); }
        public virtual Boolean Resolved { get => throw Unsupported(nameof(Resolved)); }
        public virtual OlTrackingStatus TrackingStatus { get => throw Unsupported(nameof(TrackingStatus)); set => throw Unsupported(nameof(TrackingStatus)); }
        public virtual DateTime TrackingStatusTime { get => throw Unsupported(nameof(TrackingStatusTime)); set => throw Unsupported(nameof(TrackingStatusTime)); }
        public virtual Int32 Type { get => throw Unsupported(nameof(Type)); set => throw Unsupported(nameof(Type)); }
        public virtual PropertyAccessor PropertyAccessor { get => throw Unsupported(nameof(PropertyAccessor)); }
        public virtual Boolean Sendable { get => throw Unsupported(nameof(Sendable)); set => throw Unsupported(nameof(Sendable)); }
    }

    public abstract class AddressEntryBase : AddressEntry
    {
        protected static NotSupportedException Unsupported(string member) => new NotSupportedException(member + " is not supported by the in-memory Outlook.");
        public virtual void Delete() => throw Unsupported(nameof(Delete));
        public virtual void Details(object hWnd = null) => throw Unsupported(nameof(Details));
        public virtual String GetFreeBusy(DateTime start, int minPerChar, object completeFormat = null) => throw Unsupported(nameof(GetFreeBusy));
        public virtual void Update(object makePermanent = null, object refresh = null) => throw Unsupported(nameof(Update));
        public virtual void UpdateFreeBusy() => throw Unsupported(nameof(UpdateFreeBusy));
        public virtual ContactItem GetContact() => throw Unsupported(nameof(GetContact));
        /// <summary>
        /// Outlook returns null when the entry is not an Exchange user, but this base throws. A
        /// subclass that does not override it cannot signal that case through null.
        /// </summary>
        public virtual ExchangeUser GetExchangeUser() => throw Unsupported(nameof(GetExchangeUser));
        public virtual ExchangeDistributionList GetExchangeDistributionList() => throw Unsupported(nameof(GetExchangeDistributionList));
        public virtual Application Application { get => throw Unsupported(nameof(Application)); }
        public virtual OlObjectClass Class { get => throw Unsupported(nameof(Class)); }
        public virtual NameSpace Session { get => throw Unsupported(nameof(Session)); }
        public virtual object Parent { get => throw Unsupported(nameof(Parent)); }
        public virtual String Address { get => throw Unsupported(nameof(Address)); set => throw Unsupported(nameof(Address)); }
        public virtual OlDisplayType DisplayType { get => throw Unsupported(nameof(DisplayType)); }
        public virtual String ID { get => throw Unsupported(nameof(ID)); }
        public virtual AddressEntry Manager { get => throw Unsupported(nameof(Manager)); }
        public virtual object MAPIOBJECT { get => throw Unsupported(nameof(MAPIOBJECT)); set => throw Unsupported(nameof(MAPIOBJECT)); }
        public virtual AddressEntries Members { get => throw Unsupported(nameof(Members)); }
        public virtual String Name { get => throw Unsupported(nameof(Name)); set => throw Unsupported(nameof(Name)); }
        public virtual String Type { get => throw Unsupported(nameof(Type)); set => throw Unsupported(nameof(Type)); }
        public virtual OlAddressEntryUserType AddressEntryUserType { get => throw Unsupported(nameof(AddressEntryUserType)); }
        public virtual PropertyAccessor PropertyAccessor { get => throw Unsupported(nameof(PropertyAccessor)); }
    }

    public abstract class ExchangeUserBase : ExchangeUser
    {
        protected static NotSupportedException Unsupported(string member) => new NotSupportedException(member + " is not supported by the in-memory Outlook.");
        public virtual void Delete() => throw Unsupported(nameof(Delete));
        public virtual void Details(object hWnd = null) => throw Unsupported(nameof(Details));
        public virtual String GetFreeBusy(DateTime start, int minPerChar, object completeFormat = null) => throw Unsupported(nameof(GetFreeBusy));
        public virtual void Update(object makePermanent = null, object refresh = null) => throw Unsupported(nameof(Update));
        public virtual void UpdateFreeBusy() => throw Unsupported(nameof(UpdateFreeBusy));
        public virtual ContactItem GetContact() => throw Unsupported(nameof(GetContact));
        /// <summary>
        /// As in AddressEntryBase, this throws where Outlook would return an ExchangeUser or null.
        /// </summary>
        public virtual ExchangeUser GetExchangeUser() => throw Unsupported(nameof(GetExchangeUser));
        public virtual ExchangeDistributionList GetExchangeDistributionList() => throw Unsupported(nameof(GetExchangeDistributionList));
        public virtual AddressEntries GetDirectReports() => throw Unsupported(nameof(GetDirectReports));
        public virtual AddressEntries GetMemberOfList() => throw Unsupported(nameof(GetMemberOfList));
        public virtual ExchangeUser GetExchangeUserManager() => throw Unsupported(nameof(GetExchangeUserManager));
        public virtual StdPicture GetPicture() => throw Unsupported(nameof(GetPicture));
        public virtual Application Application { get => throw Unsupported(nameof(Application)); }
        public virtual OlObjectClass Class { get => throw Unsupported(nameof(Class)); }
        public virtual NameSpace Session { get => throw Unsupported(nameof(Session)); }
        public virtual object Parent { get => throw Unsupported(nameof(Parent)); }
        public virtual String Address { get => throw Unsupported(nameof(Address)); set => throw Unsupported(nameof(Address)); }
        public virtual OlDisplayType DisplayType { get => throw Unsupported(nameof(DisplayType)); }
        public virtual String ID { get => throw Unsupported(nameof(ID)); }
        public virtual AddressEntry Manager { get => throw Unsupported(nameof(Manager)); }
        public virtual object MAPIOBJECT { get => throw Unsupported(nameof(MAPIOBJECT)); set => throw Unsupported(nameof(MAPIOBJECT)); }
        public virtual AddressEntries Members { get => throw Unsupported(nameof(Members)); }
        public virtual String Name { get => throw Unsupported(nameof(Name)); set => throw Unsupported(nameof(Name)); }
        public virtual String Type { get => throw Unsupported(nameof(Type)); set => throw Unsupported(nameof(Type)); }
        public virtual OlAddressEntryUserType AddressEntryUserType { get => throw Unsupported(nameof(AddressEntryUserType)); }
        public virtual PropertyAccessor PropertyAccessor { get => throw Unsupported(nameof(PropertyAccessor)); }
        public virtual String Alias { get => throw Unsupported(nameof(Alias)); }
        public virtual String AssistantName { get => throw Unsupported(nameof(AssistantName)); set => throw Unsupported(nameof(AssistantName)); }
        public virtual String BusinessTelephoneNumber { get => throw Unsupported(nameof(BusinessTelephoneNumber)); set => throw Unsupported(nameof(BusinessTelephoneNumber)); }
        public virtual String City { get => throw Unsupported(nameof(City)); set => throw Unsupported(nameof(City)); }
        public virtual String Comments { get => throw Unsupported(nameof(Comments)); set => throw Unsupported(nameof(Comments)); }
        public virtual String CompanyName { get => throw Unsupported(nameof(CompanyName)); set => throw Unsupported(nameof(CompanyName)); }
        public virtual String Department { get => throw Unsupported(nameof(Department)); set => throw Unsupported(nameof(Department)); }
        public virtual String FirstName { get => throw Unsupported(nameof(FirstName)); set => throw Unsupported(nameof(FirstName)); }
        public virtual String JobTitle { get => throw Unsupported(nameof(JobTitle)); set => throw Unsupported(nameof(JobTitle)); }
        public virtual String LastName { get => throw Unsupported(nameof(LastName)); set => throw Unsupported(nameof(LastName)); }
        public virtual String MobileTelephoneNumber { get => throw Unsupported(nameof(MobileTelephoneNumber)); set => throw Unsupported(nameof(MobileTelephoneNumber)); }
        public virtual String OfficeLocation { get => throw Unsupported(nameof(OfficeLocation)); set => throw Unsupported(nameof(OfficeLocation)); }
        public virtual String PostalCode { get => throw Unsupported(nameof(PostalCode)); set => throw Unsupported(nameof(PostalCode)); }
        /// <summary>
        /// Outlook exposes this read-only as the user's primary SMTP address, but this base throws
        /// unless a subclass overrides the getter.
        /// </summary>
        public virtual String PrimarySmtpAddress { get => throw Unsupported(nameof(PrimarySmtpAddress)); }
        public virtual String StateOrProvince { get => throw Unsupported(nameof(StateOrProvince)); set => throw Unsupported(nameof(StateOrProvince)); }
        public virtual String StreetAddress { get => throw Unsupported(nameof(StreetAddress)); set => throw Unsupported(nameof(StreetAddress)); }
        public virtual String YomiCompanyName { get => throw Unsupported(nameof(YomiCompanyName)); set => throw Unsupported(nameof(YomiCompanyName)); }
        public virtual String YomiFirstName { get => throw Unsupported(nameof(YomiFirstName)); set => throw Unsupported(nameof(YomiFirstName)); }
        public virtual String YomiLastName { get => throw Unsupported(nameof(YomiLastName)); set => throw Unsupported(nameof(YomiLastName)); }
        public virtual String YomiDisplayName { get => throw Unsupported(nameof(YomiDisplayName)); set => throw Unsupported(nameof(YomiDisplayName)); }
        public virtual String YomiDepartment { get => throw Unsupported(nameof(YomiDepartment)); set => throw Unsupported(nameof(YomiDepartment)); }
    }
}
