/*
 * Wraps one Outlook contact item so that reading it or invoking its actions does not throw. Each
 * guarded member forwards to the wrapped interop object, and if that call throws, it swallows the
 * exception and hands back a fixed fallback instead. Void actions do nothing on failure. Actions
 * that return objects, and getters of reference type, yield null. Value-typed getters yield false,
 * zero, DateTime.MinValue or a chosen enum member. Property setters have no guard, so a failed
 * write still reaches the caller as an exception, and nothing is cached: every member goes
 * straight through to the one object given to the constructor.
 */
using System;
using Microsoft.Office.Interop.Outlook;

namespace Torletra.Helpers.Safe
{
    /// <summary>
    /// Safe wrapper for Outlook.ContactItem, providing defensive fallbacks for its methods and property getters.
    /// </summary>
    public class SafeContactItem : ISafeContactItem, _ContactItem
    {
        /// <summary>
        /// The wrapped interop object is assigned once in the constructor and never changes, and
        /// every member below delegates to it. Nothing in this class releases the underlying COM
        /// object, so its lifetime stays with the code that created the wrapper.
        /// </summary>
        private readonly _ContactItem contactItem;

        /// <summary>
        /// Rejects null at construction, so every later member can dereference contactItem without
        /// its own null check. This is the one place where the wrapper throws on purpose.
        /// </summary>
        public SafeContactItem(_ContactItem contactItem)
        {
            if (contactItem == null)
                throw new ArgumentNullException(nameof(contactItem));
            this.contactItem = contactItem;
        }

        // -------- Methods with fallback --------

        public void Close(OlInspectorClose saveMode)
        {
            // The bare catch absorbs every exception type, including the COMException that interop
            // raises for a failed call. The caller gets no signal that the close did not happen.
            try { contactItem.Close(saveMode); } catch { }
        }

        public object Copy()
        {
            // Returns the copy as a plain object, exactly as Outlook hands it over, or null if the
            // call threw. Callers must check for null before casting, because that null is the
            // only difference between a failed copy and a successful one.
            try { return contactItem.Copy(); } catch { return null; }
        }

        public void Delete()
        {
            // A failed delete is silent, so callers cannot assume the item is gone when this
            // returns. Reads made afterwards still go to the same wrapped object, and if that
            // object throws, they come back as their fallbacks.
            try { contactItem.Delete(); } catch { }
        }

        public void Display(object modal = null)
        {
            // modal defaults to null and is passed on unchanged, so leaving it out hands Outlook a
            // null argument rather than a Boolean.
            try { contactItem.Display(modal); } catch { }
        }

        public object Move(MAPIFolder destFldr)
        {
            // Returns whatever Outlook gives back for the moved item, or null on failure. The
            // field stays bound to the object this wrapper was built with, not to the returned
            // one, so code that keeps working with the moved item should wrap the return value in
            // a new instance.
            try { return contactItem.Move(destFldr); } catch { return null; }
        }

        public void PrintOut()
        {
            // Fire and forget: any exception raised while printing is discarded.
            try { contactItem.PrintOut(); } catch { }
        }

        public void Save()
        {
            // Because failure is swallowed, the item may still be unsaved when this returns. Saved
            // can be read afterwards, but it reports false both for unsaved changes and for a
            // failed read, so false alone does not show which of the two happened.
            try { contactItem.Save(); } catch { }
        }

        public void SaveAs(string path, object type = null)
        {
            // path and type go through without any check. A bad path or format ends only as an
            // absorbed exception, so callers that need the file should test that it exists
            // afterwards.
            try { contactItem.SaveAs(path, type); } catch { }
        }

        public MailItem ForwardAsVcard()
        {
            // The returned MailItem is the raw interop object, not wrapped, so calls made on it
            // are not guarded by this class. A null result means the forward could not be created.
            try { return contactItem.ForwardAsVcard(); } catch { return null; }
        }

        public void ShowCategoriesDialog()
        {
            // Like the other void actions, this gives no indication of whether the dialog was
            // shown.
            try { contactItem.ShowCategoriesDialog(); } catch { }
        }

        public void AddPicture(string path)
        {
            // A missing or unreadable file leaves the contact unchanged without any error.
            // HasPicture can be read afterwards to see whether a picture is now present.
            try { contactItem.AddPicture(path); } catch { }
        }

        public void RemovePicture()
        {
            // Returns normally whether or not the removal succeeded.
            try { contactItem.RemovePicture(); } catch { }
        }

        public MailItem ForwardAsBusinessCard()
        {
            // Same contract as ForwardAsVcard: an unwrapped MailItem on success, null on any
            // failure.
            try { return contactItem.ForwardAsBusinessCard(); } catch { return null; }
        }

        public void ShowBusinessCardEditor()
        {
            // No result and no error reach the caller if the editor cannot open.
            try { contactItem.ShowBusinessCardEditor(); } catch { }
        }

        public void SaveBusinessCardImage(string path)
        {
            // The image file is written only if the interop call succeeds. Code that needs the
            // file should check that it exists rather than rely on this method having returned.
            try { contactItem.SaveBusinessCardImage(path); } catch { }
        }

        public void ShowCheckPhoneDialog(OlContactPhoneNumber phoneNumber)
        {
            // An enum value that Outlook cannot handle ends in an absorbed exception, not in an
            // error the caller sees.
            try { contactItem.ShowCheckPhoneDialog(phoneNumber); } catch { }
        }

        public void MarkAsTask(OlMarkInterval markInterval)
        {
            // Sets the flag that IsMarkedAsTask reports later. If this call fails silently, that
            // getter keeps showing the earlier state, or false if it cannot be read.
            try { contactItem.MarkAsTask(markInterval); } catch { }
        }

        public void ClearTaskFlag()
        {
            // The counterpart of MarkAsTask, with the same silent failure.
            try { contactItem.ClearTaskFlag(); } catch { }
        }

        public void ResetBusinessCard()
        {
            // Nothing confirms that the reset took place.
            try { contactItem.ResetBusinessCard(); } catch { }
        }

        public void AddBusinessCardLogoPicture(string path)
        {
            // Handles a bad path the same way AddPicture does: the exception is absorbed and the
            // item stays as it was.
            try { contactItem.AddBusinessCardLogoPicture(path); } catch { }
        }

        public Conversation GetConversation()
        {
            // A null result can come from a thrown call or from Outlook returning null itself, and
            // this wrapper does not tell the two apart.
            try { return contactItem.GetConversation(); } catch { return null; }
        }

        // ------ Properties with fallback ---------

        public Application Application
        {
            // Reference-typed getters all follow one rule: they return the interop object as
            // Outlook hands it over, or null if the read throws. The objects they return are not
            // wrapped, so members called on them can throw.
            get { try { return contactItem.Application; } catch { return null; } }
        }

        public OlObjectClass Class
        {
            // On failure this reports olApplication, a real enum member. A caller testing for a
            // contact's class therefore gets a mismatch instead of an exception, and the fallback
            // looks the same as a genuine olApplication value.
            get { try { return contactItem.Class; } catch { return OlObjectClass.olApplication; } }
        }

        public NameSpace Session
        {
            get { try { return contactItem.Session; } catch { return null; } }
        }

        public object Parent
        {
            // Returned as object, so callers cast it themselves after a null check.
            get { try { return contactItem.Parent; } catch { return null; } }
        }

        public Actions Actions
        {
            get { try { return contactItem.Actions; } catch { return null; } }
        }

        public Attachments Attachments
        {
            // null means the read failed, so check it before reading Count or enumerating.
            get { try { return contactItem.Attachments; } catch { return null; } }
        }

        public string BillingInformation
        {
            get { try { return contactItem.BillingInformation; } catch { return null; } }
            // Unlike the getter, the setter has no try block, so a rejected write throws to the
            // caller. Code that must not throw needs its own try around assignments.
            set { contactItem.BillingInformation = value; }
        }

        public string Body
        {
            get { try { return contactItem.Body; } catch { return null; } }
            // As with every setter here, the change goes straight to the wrapped item. This class
            // never calls Save on its own, so persisting the change is the caller's job.
            set { contactItem.Body = value; }
        }

        public string Categories
        {
            get { try { return contactItem.Categories; } catch { return null; } }
            set { contactItem.Categories = value; }
        }

        public string Companies
        {
            get { try { return contactItem.Companies; } catch { return null; } }
            set { contactItem.Companies = value; }
        }

        public string ConversationIndex
        {
            get { try { return contactItem.ConversationIndex; } catch { return null; } }
        }

        public string ConversationTopic
        {
            get { try { return contactItem.ConversationTopic; } catch { return null; } }
        }

        public DateTime CreationTime
        {
            // DateTime cannot be null, so a failed read yields default(DateTime), which is
            // DateTime.MinValue. Callers should treat that value as unknown rather than as a real
            // creation time.
            get { try { return contactItem.CreationTime; } catch { return default; } }
        }

        public string EntryID
        {
            // null here means the read failed. Code that keys lookups on this ID should skip a
            // null result instead of storing it.
            get { try { return contactItem.EntryID; } catch { return null; } }
        }

        public FormDescription FormDescription
        {
            get { try { return contactItem.FormDescription; } catch { return null; } }
        }

        public Inspector GetInspector
        {
            // Despite its method-like name, this is a property, so merely evaluating it calls into
            // Outlook. It returns null on failure.
            get { try { return contactItem.GetInspector; } catch { return null; } }
        }

        public OlImportance Importance
        {
            // Falls back to olImportanceLow rather than to normal importance, so a failed read
            // looks like a low-importance item.
            get { try { return contactItem.Importance; } catch { return OlImportance.olImportanceLow; } }
            set { contactItem.Importance = value; }
        }

        public DateTime LastModificationTime
        {
            // Uses the same MinValue fallback as CreationTime. If only one of the two reads fails,
            // subtracting them gives a span covering most of the DateTime range, not a real age.
            get { try { return contactItem.LastModificationTime; } catch { return default; } }
        }

        public object MAPIOBJECT
        {
            // Hands out the underlying MAPI object unwrapped, or null.
            get { try { return contactItem.MAPIOBJECT; } catch { return null; } }
        }

        public string MessageClass
        {
            get { try { return contactItem.MessageClass; } catch { return null; } }
            set { contactItem.MessageClass = value; }
        }

        public string Mileage
        {
            get { try { return contactItem.Mileage; } catch { return null; } }
            set { contactItem.Mileage = value; }
        }

        public bool NoAging
        {
            // Boolean getters fall back to false, which is also a legitimate value, so false means
            // either off or unreadable.
            get { try { return contactItem.NoAging; } catch { return false; } }
            set { contactItem.NoAging = value; }
        }

        public int OutlookInternalVersion
        {
            // Integer getters use 0 as their failure value, so treat 0 here as unknown.
            get { try { return contactItem.OutlookInternalVersion; } catch { return 0; } }
        }

        public string OutlookVersion
        {
            get { try { return contactItem.OutlookVersion; } catch { return null; } }
        }

        public bool Saved
        {
            // A failed read reports false, the same as an item with unsaved changes. Code that
            // saves whenever this is false may therefore save again needlessly, but a failed read
            // never makes it skip a needed save.
            get { try { return contactItem.Saved; } catch { return false; } }
        }

        public OlSensitivity Sensitivity
        {
            // Falls back to olNormal, so a failed read looks like an ordinary item rather than a
            // private or confidential one.
            get { try { return contactItem.Sensitivity; } catch { return OlSensitivity.olNormal; } }
            set { contactItem.Sensitivity = value; }
        }

        public int Size
        {
            // Returns 0 on failure, so totals taken over many items can come out low with no
            // error. For example, items of 10, 20 and one unreadable item add up to 30.
            get { try { return contactItem.Size; } catch { return 0; } }
        }

        public string Subject
        {
            get { try { return contactItem.Subject; } catch { return null; } }
            set { contactItem.Subject = value; }
        }

        public bool UnRead
        {
            get { try { return contactItem.UnRead; } catch { return false; } }
            set { contactItem.UnRead = value; }
        }

        public UserProperties UserProperties
        {
            // Returns null on failure, so guard the result before calling Find or Add on it.
            get { try { return contactItem.UserProperties; } catch { return null; } }
        }

        public string Account
        {
            get { try { return contactItem.Account; } catch { return null; } }
            set { contactItem.Account = value; }
        }

        public DateTime Anniversary
        {
            // A failed read gives DateTime.MinValue. Code that displays or compares this date
            // should filter that value out.
            get { try { return contactItem.Anniversary; } catch { return default; } }
            set { contactItem.Anniversary = value; }
        }

        public string AssistantName
        {
            get { try { return contactItem.AssistantName; } catch { return null; } }
            set { contactItem.AssistantName = value; }
        }

        public string AssistantTelephoneNumber
        {
            get { try { return contactItem.AssistantTelephoneNumber; } catch { return null; } }
            set { contactItem.AssistantTelephoneNumber = value; }
        }

        public DateTime Birthday
        {
            // Uses the same MinValue fallback as Anniversary, and the setter writes through
            // without a guard.
            get { try { return contactItem.Birthday; } catch { return default; } }
            set { contactItem.Birthday = value; }
        }

        public string Business2TelephoneNumber
        {
            get { try { return contactItem.Business2TelephoneNumber; } catch { return null; } }
            set { contactItem.Business2TelephoneNumber = value; }
        }

        public string BusinessAddress
        {
            // The null result comes from the catch. Callers that only need text can coalesce it to
            // an empty string, while callers that must know the read failed should test for null
            // first.
            get { try { return contactItem.BusinessAddress; } catch { return null; } }
            set { contactItem.BusinessAddress = value; }
        }

        public string BusinessAddressCity
        {
            get { try { return contactItem.BusinessAddressCity; } catch { return null; } }
            set { contactItem.BusinessAddressCity = value; }
        }

        public string BusinessAddressCountry
        {
            get { try { return contactItem.BusinessAddressCountry; } catch { return null; } }
            set { contactItem.BusinessAddressCountry = value; }
        }

        public string BusinessAddressPostalCode
        {
            get { try { return contactItem.BusinessAddressPostalCode; } catch { return null; } }
            set { contactItem.BusinessAddressPostalCode = value; }
        }

        public string BusinessAddressPostOfficeBox
        {
            get { try { return contactItem.BusinessAddressPostOfficeBox; } catch { return null; } }
            set { contactItem.BusinessAddressPostOfficeBox = value; }
        }

        public string BusinessAddressState
        {
            get { try { return contactItem.BusinessAddressState; } catch { return null; } }
            set { contactItem.BusinessAddressState = value; }
        }

        public string BusinessAddressStreet
        {
            get { try { return contactItem.BusinessAddressStreet; } catch { return null; } }
            set { contactItem.BusinessAddressStreet = value; }
        }

        public string BusinessFaxNumber
        {
            get { try { return contactItem.BusinessFaxNumber; } catch { return null; } }
            set { contactItem.BusinessFaxNumber = value; }
        }

        public string BusinessHomePage
        {
            get { try { return contactItem.BusinessHomePage; } catch { return null; } }
            set { contactItem.BusinessHomePage = value; }
        }

        public string BusinessTelephoneNumber
        {
            get { try { return contactItem.BusinessTelephoneNumber; } catch { return null; } }
            set { contactItem.BusinessTelephoneNumber = value; }
        }

        public string CallbackTelephoneNumber
        {
            get { try { return contactItem.CallbackTelephoneNumber; } catch { return null; } }
            set { contactItem.CallbackTelephoneNumber = value; }
        }

        public string CarTelephoneNumber
        {
            get { try { return contactItem.CarTelephoneNumber; } catch { return null; } }
            set { contactItem.CarTelephoneNumber = value; }
        }

        public string Children
        {
            get { try { return contactItem.Children; } catch { return null; } }
            set { contactItem.Children = value; }
        }

        /// <summary>
        /// This wrapper offers only a getter for the combined name, so any change has to go through
        /// the writable name fields.
        /// </summary>
        public string CompanyAndFullName
        {
            get { try { return contactItem.CompanyAndFullName; } catch { return null; } }
        }

        public string CompanyLastFirstNoSpace
        {
            get { try { return contactItem.CompanyLastFirstNoSpace; } catch { return null; } }
        }

        public string CompanyLastFirstSpaceOnly
        {
            get { try { return contactItem.CompanyLastFirstSpaceOnly; } catch { return null; } }
        }

        public string CompanyMainTelephoneNumber
        {
            get { try { return contactItem.CompanyMainTelephoneNumber; } catch { return null; } }
            set { contactItem.CompanyMainTelephoneNumber = value; }
        }

        public string CompanyName
        {
            get { try { return contactItem.CompanyName; } catch { return null; } }
            set { contactItem.CompanyName = value; }
        }

        public string ComputerNetworkName
        {
            get { try { return contactItem.ComputerNetworkName; } catch { return null; } }
            set { contactItem.ComputerNetworkName = value; }
        }

        public string CustomerID
        {
            get { try { return contactItem.CustomerID; } catch { return null; } }
            set { contactItem.CustomerID = value; }
        }

        public string Department
        {
            get { try { return contactItem.Department; } catch { return null; } }
            set { contactItem.Department = value; }
        }

        public string Email1Address
        {
            // Each of the three email slots has writable address, type and display-name properties
            // plus a read-only entry ID. Each read fails on its own, so one slot can read as null
            // while its siblings succeed.
            get { try { return contactItem.Email1Address; } catch { return null; } }
            set { contactItem.Email1Address = value; }
        }

        public string Email1AddressType
        {
            get { try { return contactItem.Email1AddressType; } catch { return null; } }
            set { contactItem.Email1AddressType = value; }
        }

        public string Email1DisplayName
        {
            get { try { return contactItem.Email1DisplayName; } catch { return null; } }
            set { contactItem.Email1DisplayName = value; }
        }

        public string Email1EntryID
        {
            get { try { return contactItem.Email1EntryID; } catch { return null; } }
        }

        public string Email2Address
        {
            get { try { return contactItem.Email2Address; } catch { return null; } }
            set { contactItem.Email2Address = value; }
        }

        public string Email2AddressType
        {
            get { try { return contactItem.Email2AddressType; } catch { return null; } }
            set { contactItem.Email2AddressType = value; }
        }

        public string Email2DisplayName
        {
            get { try { return contactItem.Email2DisplayName; } catch { return null; } }
            set { contactItem.Email2DisplayName = value; }
        }

        public string Email2EntryID
        {
            get { try { return contactItem.Email2EntryID; } catch { return null; } }
        }

        public string Email3Address
        {
            get { try { return contactItem.Email3Address; } catch { return null; } }
            set { contactItem.Email3Address = value; }
        }

        public string Email3AddressType
        {
            get { try { return contactItem.Email3AddressType; } catch { return null; } }
            set { contactItem.Email3AddressType = value; }
        }

        public string Email3DisplayName
        {
            get { try { return contactItem.Email3DisplayName; } catch { return null; } }
            set { contactItem.Email3DisplayName = value; }
        }

        public string Email3EntryID
        {
            get { try { return contactItem.Email3EntryID; } catch { return null; } }
        }

        public string FileAs
        {
            get { try { return contactItem.FileAs; } catch { return null; } }
            set { contactItem.FileAs = value; }
        }

        public string FirstName
        {
            get { try { return contactItem.FirstName; } catch { return null; } }
            set { contactItem.FirstName = value; }
        }

        public string FTPSite
        {
            get { try { return contactItem.FTPSite; } catch { return null; } }
            set { contactItem.FTPSite = value; }
        }

        public string FullName
        {
            get { try { return contactItem.FullName; } catch { return null; } }
            set { contactItem.FullName = value; }
        }

        public string FullNameAndCompany
        {
            get { try { return contactItem.FullNameAndCompany; } catch { return null; } }
        }

        public OlGender Gender
        {
            // Falls back to olUnspecified, so a failed read looks like a contact whose gender is
            // unspecified.
            get { try { return contactItem.Gender; } catch { return OlGender.olUnspecified; } }
            set { contactItem.Gender = value; }
        }

        public string GovernmentIDNumber
        {
            get { try { return contactItem.GovernmentIDNumber; } catch { return null; } }
            set { contactItem.GovernmentIDNumber = value; }
        }

        public string Hobby
        {
            get { try { return contactItem.Hobby; } catch { return null; } }
            set { contactItem.Hobby = value; }
        }

        public string Home2TelephoneNumber
        {
            get { try { return contactItem.Home2TelephoneNumber; } catch { return null; } }
            set { contactItem.Home2TelephoneNumber = value; }
        }

        public string HomeAddress
        {
            get { try { return contactItem.HomeAddress; } catch { return null; } }
            set { contactItem.HomeAddress = value; }
        }

        public string HomeAddressCity
        {
            get { try { return contactItem.HomeAddressCity; } catch { return null; } }
            set { contactItem.HomeAddressCity = value; }
        }

        public string HomeAddressCountry
        {
            get { try { return contactItem.HomeAddressCountry; } catch { return null; } }
            set { contactItem.HomeAddressCountry = value; }
        }

        public string HomeAddressPostalCode
        {
            get { try { return contactItem.HomeAddressPostalCode; } catch { return null; } }
            set { contactItem.HomeAddressPostalCode = value; }
        }

        public string HomeAddressPostOfficeBox
        {
            get { try { return contactItem.HomeAddressPostOfficeBox; } catch { return null; } }
            set { contactItem.HomeAddressPostOfficeBox = value; }
        }

        public string HomeAddressState
        {
            get { try { return contactItem.HomeAddressState; } catch { return null; } }
            set { contactItem.HomeAddressState = value; }
        }

        public string HomeAddressStreet
        {
            get { try { return contactItem.HomeAddressStreet; } catch { return null; } }
            set { contactItem.HomeAddressStreet = value; }
        }

        public string HomeFaxNumber
        {
            get { try { return contactItem.HomeFaxNumber; } catch { return null; } }
            set { contactItem.HomeFaxNumber = value; }
        }

        public string HomeTelephoneNumber
        {
            get { try { return contactItem.HomeTelephoneNumber; } catch { return null; } }
            set { contactItem.HomeTelephoneNumber = value; }
        }

        public string Initials
        {
            get { try { return contactItem.Initials; } catch { return null; } }
            set { contactItem.Initials = value; }
        }

        public string InternetFreeBusyAddress
        {
            get { try { return contactItem.InternetFreeBusyAddress; } catch { return null; } }
            set { contactItem.InternetFreeBusyAddress = value; }
        }

        public string ISDNNumber
        {
            get { try { return contactItem.ISDNNumber; } catch { return null; } }
            set { contactItem.ISDNNumber = value; }
        }

        public string JobTitle
        {
            get { try { return contactItem.JobTitle; } catch { return null; } }
            set { contactItem.JobTitle = value; }
        }

        public bool Journal
        {
            // Returns false on failure, which is also what a contact with journaling off reports.
            get { try { return contactItem.Journal; } catch { return false; } }
            set { contactItem.Journal = value; }
        }

        public string Language
        {
            get { try { return contactItem.Language; } catch { return null; } }
            set { contactItem.Language = value; }
        }

        public string LastFirstAndSuffix
        {
            get { try { return contactItem.LastFirstAndSuffix; } catch { return null; } }
        }

        public string LastFirstNoSpace
        {
            get { try { return contactItem.LastFirstNoSpace; } catch { return null; } }
        }

        public string LastFirstNoSpaceCompany
        {
            get { try { return contactItem.LastFirstNoSpaceCompany; } catch { return null; } }
        }

        public string LastFirstSpaceOnly
        {
            get { try { return contactItem.LastFirstSpaceOnly; } catch { return null; } }
        }

        public string LastFirstSpaceOnlyCompany
        {
            get { try { return contactItem.LastFirstSpaceOnlyCompany; } catch { return null; } }
        }

        public string LastName
        {
            get { try { return contactItem.LastName; } catch { return null; } }
            set { contactItem.LastName = value; }
        }

        public string LastNameAndFirstName
        {
            get { try { return contactItem.LastNameAndFirstName; } catch { return null; } }
        }

        public string MailingAddress
        {
            get { try { return contactItem.MailingAddress; } catch { return null; } }
            set { contactItem.MailingAddress = value; }
        }

        public string MailingAddressCity
        {
            get { try { return contactItem.MailingAddressCity; } catch { return null; } }
            set { contactItem.MailingAddressCity = value; }
        }

        public string MailingAddressCountry
        {
            get { try { return contactItem.MailingAddressCountry; } catch { return null; } }
            set { contactItem.MailingAddressCountry = value; }
        }

        public string MailingAddressPostalCode
        {
            get { try { return contactItem.MailingAddressPostalCode; } catch { return null; } }
            set { contactItem.MailingAddressPostalCode = value; }
        }

        public string MailingAddressPostOfficeBox
        {
            get { try { return contactItem.MailingAddressPostOfficeBox; } catch { return null; } }
            set { contactItem.MailingAddressPostOfficeBox = value; }
        }

        public string MailingAddressState
        {
            get { try { return contactItem.MailingAddressState; } catch { return null; } }
            set { contactItem.MailingAddressState = value; }
        }

        public string MailingAddressStreet
        {
            get { try { return contactItem.MailingAddressStreet; } catch { return null; } }
            set { contactItem.MailingAddressStreet = value; }
        }

        public string ManagerName
        {
            get { try { return contactItem.ManagerName; } catch { return null; } }
            set { contactItem.ManagerName = value; }
        }

        public string MiddleName
        {
            get { try { return contactItem.MiddleName; } catch { return null; } }
            set { contactItem.MiddleName = value; }
        }

        public string MobileTelephoneNumber
        {
            get { try { return contactItem.MobileTelephoneNumber; } catch { return null; } }
            set { contactItem.MobileTelephoneNumber = value; }
        }

        public string NetMeetingAlias
        {
            get { try { return contactItem.NetMeetingAlias; } catch { return null; } }
            set { contactItem.NetMeetingAlias = value; }
        }

        public string NetMeetingServer
        {
            get { try { return contactItem.NetMeetingServer; } catch { return null; } }
            set { contactItem.NetMeetingServer = value; }
        }

        public string NickName
        {
            get { try { return contactItem.NickName; } catch { return null; } }
            set { contactItem.NickName = value; }
        }

        public string OfficeLocation
        {
            get { try { return contactItem.OfficeLocation; } catch { return null; } }
            set { contactItem.OfficeLocation = value; }
        }

        public string OrganizationalIDNumber
        {
            get { try { return contactItem.OrganizationalIDNumber; } catch { return null; } }
            set { contactItem.OrganizationalIDNumber = value; }
        }

        public string OtherAddress
        {
            get { try { return contactItem.OtherAddress; } catch { return null; } }
            set { contactItem.OtherAddress = value; }
        }

        public string OtherAddressCity
        {
            get { try { return contactItem.OtherAddressCity; } catch { return null; } }
            set { contactItem.OtherAddressCity = value; }
        }

        public string OtherAddressCountry
        {
            get { try { return contactItem.OtherAddressCountry; } catch { return null; } }
            set { contactItem.OtherAddressCountry = value; }
        }

        public string OtherAddressPostalCode
        {
            get { try { return contactItem.OtherAddressPostalCode; } catch { return null; } }
            set { contactItem.OtherAddressPostalCode = value; }
        }

        public string OtherAddressPostOfficeBox
        {
            get { try { return contactItem.OtherAddressPostOfficeBox; } catch { return null; } }
            set { contactItem.OtherAddressPostOfficeBox = value; }
        }

        public string OtherAddressState
        {
            get { try { return contactItem.OtherAddressState; } catch { return null; } }
            set { contactItem.OtherAddressState = value; }
        }

        public string OtherAddressStreet
        {
            get { try { return contactItem.OtherAddressStreet; } catch { return null; } }
            set { contactItem.OtherAddressStreet = value; }
        }

        public string OtherFaxNumber
        {
            get { try { return contactItem.OtherFaxNumber; } catch { return null; } }
            set { contactItem.OtherFaxNumber = value; }
        }

        public string OtherTelephoneNumber
        {
            get { try { return contactItem.OtherTelephoneNumber; } catch { return null; } }
            set { contactItem.OtherTelephoneNumber = value; }
        }

        public string PagerNumber
        {
            get { try { return contactItem.PagerNumber; } catch { return null; } }
            set { contactItem.PagerNumber = value; }
        }

        public string PersonalHomePage
        {
            get { try { return contactItem.PersonalHomePage; } catch { return null; } }
            set { contactItem.PersonalHomePage = value; }
        }

        public string PrimaryTelephoneNumber
        {
            get { try { return contactItem.PrimaryTelephoneNumber; } catch { return null; } }
            set { contactItem.PrimaryTelephoneNumber = value; }
        }

        public string Profession
        {
            get { try { return contactItem.Profession; } catch { return null; } }
            set { contactItem.Profession = value; }
        }

        public string RadioTelephoneNumber
        {
            get { try { return contactItem.RadioTelephoneNumber; } catch { return null; } }
            set { contactItem.RadioTelephoneNumber = value; }
        }

        public string ReferredBy
        {
            get { try { return contactItem.ReferredBy; } catch { return null; } }
            set { contactItem.ReferredBy = value; }
        }

        public OlMailingAddress SelectedMailingAddress
        {
            // Falls back to olNone, so a failed read looks as if no mailing address were selected,
            // and a caller choosing an address block would then pick none.
            get { try { return contactItem.SelectedMailingAddress; } catch { return OlMailingAddress.olNone; } }
            set { contactItem.SelectedMailingAddress = value; }
        }

        public string Spouse
        {
            get { try { return contactItem.Spouse; } catch { return null; } }
            set { contactItem.Spouse = value; }
        }

        public string Suffix
        {
            get { try { return contactItem.Suffix; } catch { return null; } }
            set { contactItem.Suffix = value; }
        }

        public string TelexNumber
        {
            get { try { return contactItem.TelexNumber; } catch { return null; } }
            set { contactItem.TelexNumber = value; }
        }

        public string Title
        {
            get { try { return contactItem.Title; } catch { return null; } }
            set { contactItem.Title = value; }
        }

        public string TTYTDDTelephoneNumber
        {
            get { try { return contactItem.TTYTDDTelephoneNumber; } catch { return null; } }
            set { contactItem.TTYTDDTelephoneNumber = value; }
        }

        public string User1
        {
            get { try { return contactItem.User1; } catch { return null; } }
            set { contactItem.User1 = value; }
        }

        public string User2
        {
            get { try { return contactItem.User2; } catch { return null; } }
            set { contactItem.User2 = value; }
        }

        public string User3
        {
            get { try { return contactItem.User3; } catch { return null; } }
            set { contactItem.User3 = value; }
        }

        public string User4
        {
            get { try { return contactItem.User4; } catch { return null; } }
            set { contactItem.User4 = value; }
        }

        public string UserCertificate
        {
            get { try { return contactItem.UserCertificate; } catch { return null; } }
            // The setter passes the string through unchanged, and any exception from it reaches
            // the caller.
            set { contactItem.UserCertificate = value; }
        }

        public string WebPage
        {
            get { try { return contactItem.WebPage; } catch { return null; } }
            set { contactItem.WebPage = value; }
        }

        public string YomiCompanyName
        {
            get { try { return contactItem.YomiCompanyName; } catch { return null; } }
            set { contactItem.YomiCompanyName = value; }
        }

        public string YomiFirstName
        {
            get { try { return contactItem.YomiFirstName; } catch { return null; } }
            set { contactItem.YomiFirstName = value; }
        }

        public string YomiLastName
        {
            get { try { return contactItem.YomiLastName; } catch { return null; } }
            set { contactItem.YomiLastName = value; }
        }

        public Links Links
        {
            get { try { return contactItem.Links; } catch { return null; } }
        }

        public ItemProperties ItemProperties
        {
            get { try { return contactItem.ItemProperties; } catch { return null; } }
        }

        public string LastFirstNoSpaceAndSuffix
        {
            get { try { return contactItem.LastFirstNoSpaceAndSuffix; } catch { return null; } }
        }

        public OlDownloadState DownloadState
        {
            // Falls back to olHeaderOnly, so a failed read makes the item look as if only its
            // header were present.
            get { try { return contactItem.DownloadState; } catch { return OlDownloadState.olHeaderOnly; } }
        }

        public string IMAddress
        {
            get { try { return contactItem.IMAddress; } catch { return null; } }
            set { contactItem.IMAddress = value; }
        }

        public OlRemoteStatus MarkForDownload
        {
            // The getter falls back to olRemoteStatusNone, while the setter has no guard, like the
            // other setters.
            get { try { return contactItem.MarkForDownload; } catch { return OlRemoteStatus.olRemoteStatusNone; } }
            set { contactItem.MarkForDownload = value; }
        }

        public bool IsConflict
        {
            // Returns false on failure, the same as an item with no conflict. Conflicts below
            // returns null on its own if its read fails.
            get { try { return contactItem.IsConflict; } catch { return false; } }
        }

        public bool AutoResolvedWinner
        {
            get { try { return contactItem.AutoResolvedWinner; } catch { return false; } }
        }

        public Conflicts Conflicts
        {
            get { try { return contactItem.Conflicts; } catch { return null; } }
        }

        public bool HasPicture
        {
            // Useful after AddPicture or RemovePicture, since their failures are silent, but false
            // here can also mean the read failed.
            get { try { return contactItem.HasPicture; } catch { return false; } }
        }

        public PropertyAccessor PropertyAccessor
        {
            // Returns the accessor unwrapped, so calls made through it are not guarded by this
            // class and can throw.
            get { try { return contactItem.PropertyAccessor; } catch { return null; } }
        }

        public string TaskSubject
        {
            get { try { return contactItem.TaskSubject; } catch { return null; } }
            set { contactItem.TaskSubject = value; }
        }

        public DateTime TaskDueDate
        {
            // The task date getters share the MinValue fallback, while their setters write
            // straight through. Assigning a value read after a failed read back to the item would
            // therefore store MinValue on it.
            get { try { return contactItem.TaskDueDate; } catch { return default; } }
            set { contactItem.TaskDueDate = value; }
        }

        public DateTime TaskStartDate
        {
            get { try { return contactItem.TaskStartDate; } catch { return default; } }
            set { contactItem.TaskStartDate = value; }
        }

        public DateTime TaskCompletedDate
        {
            get { try { return contactItem.TaskCompletedDate; } catch { return default; } }
            set { contactItem.TaskCompletedDate = value; }
        }

        public DateTime ToDoTaskOrdinal
        {
            // Typed DateTime, so it falls back to MinValue like the task dates. That value sorts
            // before every real value in ascending order.
            get { try { return contactItem.ToDoTaskOrdinal; } catch { return default; } }
            set { contactItem.ToDoTaskOrdinal = value; }
        }

        public bool ReminderOverrideDefault
        {
            get { try { return contactItem.ReminderOverrideDefault; } catch { return false; } }
            set { contactItem.ReminderOverrideDefault = value; }
        }

        public bool ReminderPlaySound
        {
            get { try { return contactItem.ReminderPlaySound; } catch { return false; } }
            set { contactItem.ReminderPlaySound = value; }
        }

        public bool ReminderSet
        {
            // Returns false on failure, so an unreadable item looks as if no reminder were set,
            // whatever ReminderTime reports.
            get { try { return contactItem.ReminderSet; } catch { return false; } }
            set { contactItem.ReminderSet = value; }
        }

        public string ReminderSoundFile
        {
            get { try { return contactItem.ReminderSoundFile; } catch { return null; } }
            set { contactItem.ReminderSoundFile = value; }
        }

        public DateTime ReminderTime
        {
            // Uses the MinValue fallback, so a failed read shows a reminder time earlier than any
            // real one.
            get { try { return contactItem.ReminderTime; } catch { return default; } }
            set { contactItem.ReminderTime = value; }
        }

        public bool IsMarkedAsTask
        {
            // Returns false on failure, which cannot be told apart from an item that was never
            // marked or whose MarkAsTask call failed silently.
            get { try { return contactItem.IsMarkedAsTask; } catch { return false; } }
        }

        public string BusinessCardLayoutXml
        {
            // Returns text, or null on failure. The setter passes the string on unchanged, so any
            // checking of the layout happens in Outlook, and an exception from there reaches the
            // caller.
            get { try { return contactItem.BusinessCardLayoutXml; } catch { return null; } }
            set { contactItem.BusinessCardLayoutXml = value; }
        }

        public OlBusinessCardType BusinessCardType
        {
            // Falls back to olBusinessCardTypeOutlook, so a failed read looks like a card of that
            // type.
            get { try { return contactItem.BusinessCardType; } catch { return OlBusinessCardType.olBusinessCardTypeOutlook; } }
        }

        public string ConversationID
        {
            get { try { return contactItem.ConversationID; } catch { return null; } }
        }

        public object RTFBody
        {
            // Typed object, as the implemented interface requires, so callers cast the result
            // themselves after a null check. The setter forwards any object unchanged and without
            // a guard.
            get { try { return contactItem.RTFBody; } catch { return null; } }
            set { contactItem.RTFBody = value; }
        }
    }
}
