/*
 * Wraps an Outlook Exchange user so that each call made through this object, apart from
 * construction, runs inside a try/catch that swallows any exception. Methods and property getters
 * forward to the wrapped user and, when the call throws, return null for reference types or a
 * fixed enum value for enums, while void methods and setters do nothing. It repeats the
 * address-entry members forwarded by SafeAddressEntry and adds the Exchange-specific lookups and
 * the directory fields such as name, phone, address and company. Results that are Outlook objects,
 * such as direct reports or the manager, come back unwrapped, so calls on them are not protected.
 */
using System;
using Microsoft.Office.Interop.Outlook;
using stdole;

namespace Torletra.Helpers.Safe {
    /// <summary>
    /// Implements the Outlook _ExchangeUser interface as well as ISafeExchangeUser, so an instance
    /// can stand in wherever the raw interface is expected.
    /// </summary>
    public class SafeExchangeUser : ISafeExchangeUser, _ExchangeUser {

        /// <summary>
        /// The only state; readonly, so the wrapper always forwards to the user it was constructed
        /// with.
        /// </summary>
        private readonly _ExchangeUser exchangeUser;
        public SafeExchangeUser(_ExchangeUser exchangeUser) {
            // Null is refused here because the members below dereference this field inside a try,
            // where the NullReferenceException would be caught and every call would silently
            // return its fallback.
            if(exchangeUser == null) {
                throw new ArgumentNullException(nameof(exchangeUser));
            }
            this.exchangeUser = exchangeUser;
        }

        /// <summary>
        /// A failed delete is swallowed, so the user may still exist after this returns.
        /// </summary>
        public void Delete() {
            try {
                exchangeUser.Delete();
            }
            catch {}
        }

        /// <summary>
        /// hWnd defaults to null and is forwarded as given; a failure to show the details leaves no
        /// trace.
        /// </summary>
        public void Details(object hWnd = null) {
            try {
                exchangeUser.Details(hWnd);
            }
            catch {}
        }

        /// <summary>
        /// Arguments pass through unchanged; a null result means the call threw, not that the user
        /// has no free/busy information.
        /// </summary>
        public String GetFreeBusy(DateTime start, int minPerChar, object completeFormat = null) {
            try {
                return exchangeUser.GetFreeBusy(start, minPerChar, completeFormat);
            }
            catch {
                return null;
            }
        }

        /// <summary>
        /// Both optional arguments default to null and go through untouched; a failed update leaves
        /// nothing to tell the caller it did not happen.
        /// </summary>
        public void Update(object makePermanent = null, object refresh = null) {
            try {
                exchangeUser.Update(makePermanent, refresh);
            }
            catch {}
        }

        public void UpdateFreeBusy() {
            try {
                exchangeUser.UpdateFreeBusy();
            }
            catch {}
        }

        /// <summary>
        /// Null covers both a failed call and Outlook having no contact; the ContactItem is
        /// returned unwrapped.
        /// </summary>
        public ContactItem GetContact() {
            try {
                return exchangeUser.GetContact();
            }
            catch {
                return null;
            }
        }

        /// <summary>
        /// Returns the raw ExchangeUser, not another SafeExchangeUser, so members read from the
        /// result are unguarded.
        /// </summary>
        public ExchangeUser GetExchangeUser() {
            try {
                return exchangeUser.GetExchangeUser();
            }
            catch {
                return null;
            }
        }

        /// <summary>
        /// Null covers both a failed call and Outlook having no distribution list for this entry.
        /// </summary>
        public ExchangeDistributionList GetExchangeDistributionList() {
            try {
                return exchangeUser.GetExchangeDistributionList();
            }
            catch {
                return null;
            }
        }

        /// <summary>
        /// The AddressEntries collection is returned as Outlook gives it; a null result can mean
        /// the lookup threw, so callers should check before iterating.
        /// </summary>
        public AddressEntries GetDirectReports() {
            try {
                return exchangeUser.GetDirectReports();
            }
            catch {
                return null;
            }
        }

        /// <summary>
        /// Same contract as GetDirectReports: an unwrapped collection, or null when the call fails.
        /// </summary>
        public AddressEntries GetMemberOfList() {
            try {
                return exchangeUser.GetMemberOfList();
            }
            catch {
                return null;
            }
        }

        /// <summary>
        /// Unlike the Manager property further down, this returns an ExchangeUser rather than an
        /// AddressEntry; both give null when the read throws.
        /// </summary>
        public ExchangeUser GetExchangeUserManager() {
            try {
                return exchangeUser.GetExchangeUserManager();
            }
            catch {
                return null;
            }
        }

        /// <summary>
        /// The StdPicture type comes from stdole; null means either that no picture was returned or
        /// that the call threw.
        /// </summary>
        public StdPicture GetPicture() {
            try {
                return exchangeUser.GetPicture();
            }
            catch {
                return null;
            }
        }

        public Application Application {
            get {
                try {
                    return exchangeUser.Application;
                }
                catch {
                    return null;
                }
            }
        }

        /// <summary>
        /// On failure this reports olApplication, which cannot be told apart from an object that
        /// genuinely reports that class.
        /// </summary>
        public OlObjectClass Class {
            get {
                try {
                    return exchangeUser.Class;
                }
                catch {
                    return OlObjectClass.olApplication;
                }
            }
        }

        public NameSpace Session {
            get {
                try {
                    return exchangeUser.Session;
                }
                catch {
                    return null;
                }
            }
        }

        public object Parent {
            get {
                try {
                    return exchangeUser.Parent;
                }
                catch {
                    return null;
                }
            }
        }

        /// <summary>
        /// The getter yields null on failure; the setter below drops a failed write without notice.
        /// </summary>
        public String Address {
            get {
                try {
                    return exchangeUser.Address;
                }
                catch {
                    return null;
                }
            }
            // Reading Address back is the only way to find out whether this write took effect.
            set {
                try {
                    exchangeUser.Address = value;
                }
                catch {}
            }
        }

        /// <summary>
        /// Falls back to olUser, so a failed read looks like an ordinary user.
        /// </summary>
        public OlDisplayType DisplayType {
            get {
                try {
                    return exchangeUser.DisplayType;
                }
                catch {
                    return OlDisplayType.olUser;
                }
            }
        }

        public String ID {
            get {
                try {
                    return exchangeUser.ID;
                }
                catch {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gives the manager as a raw AddressEntry; use GetExchangeUserManager for an ExchangeUser.
        /// </summary>
        public AddressEntry Manager {
            get {
                try {
                    return exchangeUser.Manager;
                }
                catch {
                    return null;
                }
            }
        }

        /// <summary>
        /// Both directions are guarded: the getter returns null on failure and the setter ignores a
        /// write that throws.
        /// </summary>
        public object MAPIOBJECT {
            get {
                try {
                    return exchangeUser.MAPIOBJECT;
                }
                catch {
                    return null;
                }
            }
            set {
                try {
                    exchangeUser.MAPIOBJECT = value;
                }
                catch {}
            }
        }

        /// <summary>
        /// Returns the Members collection as Outlook gives it, or null if the read throws.
        /// </summary>
        public AddressEntries Members {
            get {
                try {
                    return exchangeUser.Members;
                }
                catch {
                    return null;
                }
            }
        }

        public String Name {
            get {
                try {
                    return exchangeUser.Name;
                }
                catch {
                    return null;
                }
            }
            set {
                try {
                    exchangeUser.Name = value;
                }
                catch {}
            }
        }

        public String Type {
            get {
                try {
                    return exchangeUser.Type;
                }
                catch {
                    return null;
                }
            }
            set {
                try {
                    exchangeUser.Type = value;
                }
                catch {}
            }
        }

        /// <summary>
        /// Falls back to olExchangeUserAddressEntry, so a failed read still claims to be an
        /// Exchange user.
        /// </summary>
        public OlAddressEntryUserType AddressEntryUserType {
            get {
                try {
                    return exchangeUser.AddressEntryUserType;
                }
                catch {
                    return OlAddressEntryUserType.olExchangeUserAddressEntry;
                }
            }
        }

        /// <summary>
        /// The PropertyAccessor is handed back raw, so reads made through it can still throw.
        /// </summary>
        public PropertyAccessor PropertyAccessor {
            get {
                try {
                    return exchangeUser.PropertyAccessor;
                }
                catch {
                    return null;
                }
            }
        }

        /// <summary>
        /// Read-only here, with no setter, unlike most of the directory fields that follow.
        /// </summary>
        public String Alias {
            get {
                try {
                    return exchangeUser.Alias;
                }
                catch {
                    return null;
                }
            }
        }

        /// <summary>
        /// Each string field from here on follows one pattern: the getter returns null if the read
        /// throws and the setter ignores a write that throws, so a null from a getter does not show
        /// whether the field is empty or unreadable.
        /// </summary>
        public String AssistantName {
            get {
                try {
                    return exchangeUser.AssistantName;
                }
                catch {
                    return null;
                }
            }
            set {
                try {
                    exchangeUser.AssistantName = value;
                }
                catch {}
            }
        }

        public String BusinessTelephoneNumber {
            get {
                try {
                    return exchangeUser.BusinessTelephoneNumber;
                }
                catch {
                    return null;
                }
            }
            set {
                try {
                    exchangeUser.BusinessTelephoneNumber = value;
                }
                catch {}
            }
        }

        public String City {
            get {
                try {
                    return exchangeUser.City;
                }
                catch {
                    return null;
                }
            }
            set {
                try {
                    exchangeUser.City = value;
                }
                catch {}
            }
        }

        public String Comments {
            get {
                try {
                    return exchangeUser.Comments;
                }
                catch {
                    return null;
                }
            }
            set {
                try {
                    exchangeUser.Comments = value;
                }
                catch {}
            }
        }

        public String CompanyName {
            get {
                try {
                    return exchangeUser.CompanyName;
                }
                catch {
                    return null;
                }
            }
            set {
                try {
                    exchangeUser.CompanyName = value;
                }
                catch {}
            }
        }

        public String Department {
            get {
                try {
                    return exchangeUser.Department;
                }
                catch {
                    return null;
                }
            }
            set {
                try {
                    exchangeUser.Department = value;
                }
                catch {}
            }
        }

        public String FirstName {
            get {
                try {
                    return exchangeUser.FirstName;
                }
                catch {
                    return null;
                }
            }
            set {
                try {
                    exchangeUser.FirstName = value;
                }
                catch {}
            }
        }

        public String JobTitle {
            get {
                try {
                    return exchangeUser.JobTitle;
                }
                catch {
                    return null;
                }
            }
            set {
                try {
                    exchangeUser.JobTitle = value;
                }
                catch {}
            }
        }

        public String LastName {
            get {
                try {
                    return exchangeUser.LastName;
                }
                catch {
                    return null;
                }
            }
            set {
                try {
                    exchangeUser.LastName = value;
                }
                catch {}
            }
        }

        public String MobileTelephoneNumber {
            get {
                try {
                    return exchangeUser.MobileTelephoneNumber;
                }
                catch {
                    return null;
                }
            }
            set {
                try {
                    exchangeUser.MobileTelephoneNumber = value;
                }
                catch {}
            }
        }

        public String OfficeLocation {
            get {
                try {
                    return exchangeUser.OfficeLocation;
                }
                catch {
                    return null;
                }
            }
            set {
                try {
                    exchangeUser.OfficeLocation = value;
                }
                catch {}
            }
        }

        public String PostalCode {
            get {
                try {
                    return exchangeUser.PostalCode;
                }
                catch {
                    return null;
                }
            }
            set {
                try {
                    exchangeUser.PostalCode = value;
                }
                catch {}
            }
        }

        /// <summary>
        /// Read-only, like Alias; null on failure.
        /// </summary>
        public String PrimarySmtpAddress {
            get {
                try {
                    return exchangeUser.PrimarySmtpAddress;
                }
                catch {
                    return null;
                }
            }
        }

        public String StateOrProvince {
            get {
                try {
                    return exchangeUser.StateOrProvince;
                }
                catch {
                    return null;
                }
            }
            set {
                try {
                    exchangeUser.StateOrProvince = value;
                }
                catch {}
            }
        }

        public String StreetAddress {
            get {
                try {
                    return exchangeUser.StreetAddress;
                }
                catch {
                    return null;
                }
            }
            set {
                try {
                    exchangeUser.StreetAddress = value;
                }
                catch {}
            }
        }

        /// <summary>
        /// The five Yomi properties below follow the same get-or-null and ignore-failed-set pattern
        /// as the other string fields.
        /// </summary>
        public String YomiCompanyName {
            get {
                try {
                    return exchangeUser.YomiCompanyName;
                }
                catch {
                    return null;
                }
            }
            set {
                try {
                    exchangeUser.YomiCompanyName = value;
                }
                catch {}
            }
        }

        public String YomiFirstName {
            get {
                try {
                    return exchangeUser.YomiFirstName;
                }
                catch {
                    return null;
                }
            }
            set {
                try {
                    exchangeUser.YomiFirstName = value;
                }
                catch {}
            }
        }

        public String YomiLastName {
            get {
                try {
                    return exchangeUser.YomiLastName;
                }
                catch {
                    return null;
                }
            }
            set {
                try {
                    exchangeUser.YomiLastName = value;
                }
                catch {}
            }
        }

        public String YomiDisplayName {
            get {
                try {
                    return exchangeUser.YomiDisplayName;
                }
                catch {
                    return null;
                }
            }
            set {
                try {
                    exchangeUser.YomiDisplayName = value;
                }
                catch {}
            }
        }

        public String YomiDepartment {
            get {
                try {
                    return exchangeUser.YomiDepartment;
                }
                catch {
                    return null;
                }
            }
            set {
                try {
                    exchangeUser.YomiDepartment = value;
                }
                catch {}
            }
        }
    }
}
