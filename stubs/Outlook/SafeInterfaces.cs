// Stand-in for Microsoft.Office.Interop.Outlook (the Outlook PIA, not served): the five interfaces
// that the add-in's Safe* helpers implement member for member, with the same signatures.
using System;
using Microsoft.Office.Core;
using stdole;

namespace Microsoft.Office.Interop.Outlook
{
    public interface _NameSpace
    {
        Recipient CreateRecipient(String recipientName);
        MAPIFolder GetDefaultFolder(OlDefaultFolders folderType);
        MAPIFolder GetFolderFromID(String entryIdFolder, object entryIdStore = null);
        object GetItemFromID(String entryIdItem, object entryIdStore = null);
        Recipient GetRecipientFromID(String entryId);
        MAPIFolder GetSharedDefaultFolder(Recipient recipient, OlDefaultFolders folderType);
        void Logoff();
        void Logon(object profile = null, object password = null, object showDialog = null, object newSession = null);
        MAPIFolder PickFolder();
        void RefreshRemoteHeaders();
        void AddStore(object store);
        void RemoveStore(MAPIFolder folder);
        void Dial(object contactItem = null);
        void AddStoreEx(object store, OlStoreType type);
        SelectNamesDialog GetSelectNamesDialog();
        void SendAndReceive(Boolean showProgressDialog);
        AddressEntry GetAddressEntryFromID(String id);
        AddressList GetGlobalAddressList();
        Store GetStoreFromID(String id);
        MAPIFolder OpenSharedFolder(String path, object name = null, object downloadAttachments = null, object useTtl = null);
        object OpenSharedItem(string path);
        SharingItem CreateSharingItem(object context, object provider = null);
        Boolean CompareEntryIDs(String firstEntryId, String secondEntryId);
        /// <summary>
        /// ContactCard has no members in this stub, unlike Office, where it offers Show and Close.
        /// </summary>
        ContactCard CreateContactCard(AddressEntry addressEntry);
        Application Application { get; }
        OlObjectClass Class { get; }
        NameSpace Session { get; }
        object Parent { get; }
        Recipient CurrentUser { get; }
        /// <summary>
        /// Folders, AddressLists, SyncObjects, Stores and Categories are memberless here, unlike
        /// Outlook, where each is an enumerable collection with Count and an indexer.
        /// </summary>
        Folders Folders { get; }
        String Type { get; }
        AddressLists AddressLists { get; }
        SyncObjects SyncObjects { get; }
        Boolean Offline { get; }
        object MAPIOBJECT { get; }
        OlExchangeConnectionMode ExchangeConnectionMode { get; }
        Accounts Accounts { get; }
        String CurrentProfileName { get; }
        Stores Stores { get; }
        Store DefaultStore { get; }
        Categories Categories { get; }
        String ExchangeMailboxServerName { get; }
        String ExchangeMailboxServerVersion { get; }
        String AutoDiscoverXml { get; }
        OlAutoDiscoverConnectionMode AutoDiscoverConnectionMode { get; }
    }

    public interface Recipient
    {
        void Delete();
        String FreeBusy(DateTime start, int minPerChar, object completeFormat = null);
        Boolean Resolve();
        Application Application { get; }
        OlObjectClass Class { get; }
        NameSpace Session { get; }
        object Parent { get; }
        String Address { get; }
        AddressEntry AddressEntry { get; set; }
        String AutoResponse { get; set; }
        OlDisplayType DisplayType { get; }
        String EntryID { get; }
        Int32 Index { get; }
        OlResponseStatus MeetingResponseStatus { get; }
        String Name { get; }
        Boolean Resolved { get; }
        OlTrackingStatus TrackingStatus { get; set; }
        DateTime TrackingStatusTime { get; set; }
        Int32 Type { get; set; }
        PropertyAccessor PropertyAccessor { get; }
        Boolean Sendable { get; set; }
    }

    public interface AddressEntry
    {
        void Delete();
        void Details(object hWnd = null);
        String GetFreeBusy(DateTime start, int minPerChar, object completeFormat = null);
        void Update(object makePermanent = null, object refresh = null);
        void UpdateFreeBusy();
        /// <summary>
        /// GetContact returns a ContactItem that raises no item events in this stub, unlike
        /// Outlook.
        /// </summary>
        ContactItem GetContact();
        ExchangeUser GetExchangeUser();
        ExchangeDistributionList GetExchangeDistributionList();
        Application Application { get; }
        OlObjectClass Class { get; }
        NameSpace Session { get; }
        object Parent { get; }
        String Address { get; set; }
        OlDisplayType DisplayType { get; }
        String ID { get; }
        AddressEntry Manager { get; }
        object MAPIOBJECT { get; set; }
        AddressEntries Members { get; }
        String Name { get; set; }
        String Type { get; set; }
        OlAddressEntryUserType AddressEntryUserType { get; }
        PropertyAccessor PropertyAccessor { get; }
    }

    public interface _ExchangeUser
    {
        void Delete();
        void Details(object hWnd = null);
        String GetFreeBusy(DateTime start, int minPerChar, object completeFormat = null);
        void Update(object makePermanent = null, object refresh = null);
        void UpdateFreeBusy();
        ContactItem GetContact();
        ExchangeUser GetExchangeUser();
        ExchangeDistributionList GetExchangeDistributionList();
        AddressEntries GetDirectReports();
        AddressEntries GetMemberOfList();
        ExchangeUser GetExchangeUserManager();
        StdPicture GetPicture();
        Application Application { get; }
        OlObjectClass Class { get; }
        NameSpace Session { get; }
        object Parent { get; }
        String Address { get; set; }
        OlDisplayType DisplayType { get; }
        String ID { get; }
        AddressEntry Manager { get; }
        object MAPIOBJECT { get; set; }
        AddressEntries Members { get; }
        String Name { get; set; }
        String Type { get; set; }
        OlAddressEntryUserType AddressEntryUserType { get; }
        PropertyAccessor PropertyAccessor { get; }
        String Alias { get; }
        String AssistantName { get; set; }
        String BusinessTelephoneNumber { get; set; }
        String City { get; set; }
        String Comments { get; set; }
        String CompanyName { get; set; }
        String Department { get; set; }
        String FirstName { get; set; }
        String JobTitle { get; set; }
        String LastName { get; set; }
        String MobileTelephoneNumber { get; set; }
        String OfficeLocation { get; set; }
        String PostalCode { get; set; }
        String PrimarySmtpAddress { get; }
        String StateOrProvince { get; set; }
        String StreetAddress { get; set; }
        String YomiCompanyName { get; set; }
        String YomiFirstName { get; set; }
        String YomiLastName { get; set; }
        String YomiDisplayName { get; set; }
        String YomiDepartment { get; set; }
    }

    public interface _ContactItem
    {
        void Close(OlInspectorClose saveMode);
        object Copy();
        void Delete();
        void Display(object modal = null);
        object Move(MAPIFolder destFldr);
        void PrintOut();
        void Save();
        void SaveAs(string path, object type = null);
        MailItem ForwardAsVcard();
        void ShowCategoriesDialog();
        void AddPicture(string path);
        void RemovePicture();
        MailItem ForwardAsBusinessCard();
        void ShowBusinessCardEditor();
        void SaveBusinessCardImage(string path);
        void ShowCheckPhoneDialog(OlContactPhoneNumber phoneNumber);
        void MarkAsTask(OlMarkInterval markInterval);
        void ClearTaskFlag();
        void ResetBusinessCard();
        void AddBusinessCardLogoPicture(string path);
        Conversation GetConversation();
        Application Application { get; }
        OlObjectClass Class { get; }
        NameSpace Session { get; }
        object Parent { get; }
        /// <summary>
        /// Actions, FormDescription, UserProperties, Links, ItemProperties, Conflicts and
        /// Conversation, as returned by this interface, are memberless in the stub, unlike the
        /// Outlook types.
        /// </summary>
        Actions Actions { get; }
        Attachments Attachments { get; }
        string BillingInformation { get; set; }
        string Body { get; set; }
        string Categories { get; set; }
        string Companies { get; set; }
        string ConversationIndex { get; }
        string ConversationTopic { get; }
        DateTime CreationTime { get; }
        string EntryID { get; }
        FormDescription FormDescription { get; }
        Inspector GetInspector { get; }
        OlImportance Importance { get; set; }
        DateTime LastModificationTime { get; }
        object MAPIOBJECT { get; }
        string MessageClass { get; set; }
        string Mileage { get; set; }
        bool NoAging { get; set; }
        int OutlookInternalVersion { get; }
        string OutlookVersion { get; }
        bool Saved { get; }
        OlSensitivity Sensitivity { get; set; }
        int Size { get; }
        string Subject { get; set; }
        bool UnRead { get; set; }
        UserProperties UserProperties { get; }
        string Account { get; set; }
        DateTime Anniversary { get; set; }
        string AssistantName { get; set; }
        string AssistantTelephoneNumber { get; set; }
        DateTime Birthday { get; set; }
        string Business2TelephoneNumber { get; set; }
        string BusinessAddress { get; set; }
        string BusinessAddressCity { get; set; }
        string BusinessAddressCountry { get; set; }
        string BusinessAddressPostalCode { get; set; }
        string BusinessAddressPostOfficeBox { get; set; }
        string BusinessAddressState { get; set; }
        string BusinessAddressStreet { get; set; }
        string BusinessFaxNumber { get; set; }
        string BusinessHomePage { get; set; }
        string BusinessTelephoneNumber { get; set; }
        string CallbackTelephoneNumber { get; set; }
        string CarTelephoneNumber { get; set; }
        string Children { get; set; }
        string CompanyAndFullName { get; }
        string CompanyLastFirstNoSpace { get; }
        string CompanyLastFirstSpaceOnly { get; }
        string CompanyMainTelephoneNumber { get; set; }
        string CompanyName { get; set; }
        string ComputerNetworkName { get; set; }
        string CustomerID { get; set; }
        string Department { get; set; }
        string Email1Address { get; set; }
        string Email1AddressType { get; set; }
        string Email1DisplayName { get; set; }
        string Email1EntryID { get; }
        string Email2Address { get; set; }
        string Email2AddressType { get; set; }
        string Email2DisplayName { get; set; }
        string Email2EntryID { get; }
        string Email3Address { get; set; }
        string Email3AddressType { get; set; }
        string Email3DisplayName { get; set; }
        string Email3EntryID { get; }
        string FileAs { get; set; }
        string FirstName { get; set; }
        string FTPSite { get; set; }
        string FullName { get; set; }
        string FullNameAndCompany { get; }
        OlGender Gender { get; set; }
        string GovernmentIDNumber { get; set; }
        string Hobby { get; set; }
        string Home2TelephoneNumber { get; set; }
        string HomeAddress { get; set; }
        string HomeAddressCity { get; set; }
        string HomeAddressCountry { get; set; }
        string HomeAddressPostalCode { get; set; }
        string HomeAddressPostOfficeBox { get; set; }
        string HomeAddressState { get; set; }
        string HomeAddressStreet { get; set; }
        string HomeFaxNumber { get; set; }
        string HomeTelephoneNumber { get; set; }
        string Initials { get; set; }
        string InternetFreeBusyAddress { get; set; }
        string ISDNNumber { get; set; }
        string JobTitle { get; set; }
        bool Journal { get; set; }
        string Language { get; set; }
        string LastFirstAndSuffix { get; }
        string LastFirstNoSpace { get; }
        string LastFirstNoSpaceCompany { get; }
        string LastFirstSpaceOnly { get; }
        string LastFirstSpaceOnlyCompany { get; }
        string LastName { get; set; }
        string LastNameAndFirstName { get; }
        string MailingAddress { get; set; }
        string MailingAddressCity { get; set; }
        string MailingAddressCountry { get; set; }
        string MailingAddressPostalCode { get; set; }
        string MailingAddressPostOfficeBox { get; set; }
        string MailingAddressState { get; set; }
        string MailingAddressStreet { get; set; }
        string ManagerName { get; set; }
        string MiddleName { get; set; }
        string MobileTelephoneNumber { get; set; }
        string NetMeetingAlias { get; set; }
        string NetMeetingServer { get; set; }
        string NickName { get; set; }
        string OfficeLocation { get; set; }
        string OrganizationalIDNumber { get; set; }
        string OtherAddress { get; set; }
        string OtherAddressCity { get; set; }
        string OtherAddressCountry { get; set; }
        string OtherAddressPostalCode { get; set; }
        string OtherAddressPostOfficeBox { get; set; }
        string OtherAddressState { get; set; }
        string OtherAddressStreet { get; set; }
        string OtherFaxNumber { get; set; }
        string OtherTelephoneNumber { get; set; }
        string PagerNumber { get; set; }
        string PersonalHomePage { get; set; }
        string PrimaryTelephoneNumber { get; set; }
        string Profession { get; set; }
        string RadioTelephoneNumber { get; set; }
        string ReferredBy { get; set; }
        OlMailingAddress SelectedMailingAddress { get; set; }
        string Spouse { get; set; }
        string Suffix { get; set; }
        string TelexNumber { get; set; }
        string Title { get; set; }
        string TTYTDDTelephoneNumber { get; set; }
        string User1 { get; set; }
        string User2 { get; set; }
        string User3 { get; set; }
        string User4 { get; set; }
        string UserCertificate { get; set; }
        string WebPage { get; set; }
        string YomiCompanyName { get; set; }
        string YomiFirstName { get; set; }
        string YomiLastName { get; set; }
        Links Links { get; }
        ItemProperties ItemProperties { get; }
        string LastFirstNoSpaceAndSuffix { get; }
        OlDownloadState DownloadState { get; }
        string IMAddress { get; set; }
        OlRemoteStatus MarkForDownload { get; set; }
        bool IsConflict { get; }
        bool AutoResolvedWinner { get; }
        Conflicts Conflicts { get; }
        bool HasPicture { get; }
        PropertyAccessor PropertyAccessor { get; }
        string TaskSubject { get; set; }
        DateTime TaskDueDate { get; set; }
        DateTime TaskStartDate { get; set; }
        DateTime TaskCompletedDate { get; set; }
        DateTime ToDoTaskOrdinal { get; set; }
        bool ReminderOverrideDefault { get; set; }
        bool ReminderPlaySound { get; set; }
        bool ReminderSet { get; set; }
        string ReminderSoundFile { get; set; }
        DateTime ReminderTime { get; set; }
        bool IsMarkedAsTask { get; }
        string BusinessCardLayoutXml { get; set; }
        OlBusinessCardType BusinessCardType { get; }
        string ConversationID { get; }
        object RTFBody { get; set; }
    }
}
