/*
 * Wraps an Outlook AddressEntry so that each call made through this object, apart from
 * construction, runs inside a try/catch that swallows any exception. Methods and property getters
 * forward to the wrapped entry and, if the call throws, return null for reference types or a fixed
 * enum value for enums; void methods and setters then simply do nothing. Because the class also
 * implements AddressEntry, it can be passed wherever the raw interface is expected. Objects it
 * hands back, such as a contact or an Exchange user, are the raw Outlook objects, so calls made on
 * them are not protected by this wrapper.
 */
using System;
using Microsoft.Office.Interop.Outlook;

namespace Torletra.Helpers.Safe {
    /// <summary>
    /// Every AddressEntry member is satisfied by forwarding to the single field below, so this type
    /// adds exception handling and no behaviour of its own.
    /// </summary>
    public class SafeAddressEntry : ISafeAddressEntry, AddressEntry {

        /// <summary>
        /// The only state; being readonly, it keeps the wrapper bound for its whole life to the
        /// entry it was built with.
        /// </summary>
        private readonly AddressEntry addressEntry;
        public SafeAddressEntry(AddressEntry addressEntry) {
            // Null is rejected here because every member below dereferences this field inside a
            // try, where the resulting NullReferenceException would be swallowed and each call
            // would quietly return its fallback value instead of failing.
            if(addressEntry == null) {
                throw new ArgumentNullException(nameof(addressEntry));
            }
            this.addressEntry = addressEntry;
        }

        /// <summary>
        /// If the delete throws, nothing reports it, so the entry may still exist after this
        /// returns.
        /// </summary>
        public void Delete() {
            try {
                addressEntry.Delete();
            }
            catch {}
        }

        /// <summary>
        /// hWnd defaults to null and is passed through unchanged; a failure to show the details is
        /// silent.
        /// </summary>
        public void Details(object hWnd = null) {
            try {
                addressEntry.Details(hWnd);
            }
            catch {}
        }

        /// <summary>
        /// The arguments go through unchanged; null here means the call failed, which callers must
        /// not confuse with an empty free/busy string.
        /// </summary>
        public String GetFreeBusy(DateTime start, int minPerChar, object completeFormat = null) {
            try {
                return addressEntry.GetFreeBusy(start, minPerChar, completeFormat);
            }
            catch {
                return null;
            }
        }

        public void Update(object makePermanent = null, object refresh = null) {
            try {
                addressEntry.Update(makePermanent, refresh);
            }
            catch {}
        }

        public void UpdateFreeBusy() {
            try {
                addressEntry.UpdateFreeBusy();
            }
            catch {}
        }

        /// <summary>
        /// Null covers both a failed call and Outlook having no contact to return; the ContactItem
        /// returned is not wrapped.
        /// </summary>
        public ContactItem GetContact() {
            try {
                return addressEntry.GetContact();
            }
            catch {
                return null;
            }
        }

        /// <summary>
        /// The ExchangeUser returned is the raw Outlook object; wrap it in SafeExchangeUser if its
        /// members must not throw either.
        /// </summary>
        public ExchangeUser GetExchangeUser() {
            try {
                return addressEntry.GetExchangeUser();
            }
            catch {
                return null;
            }
        }

        public ExchangeDistributionList GetExchangeDistributionList() {
            try {
                return addressEntry.GetExchangeDistributionList();
            }
            catch {
                return null;
            }
        }

        public Application Application {
            get {
                try {
                    return addressEntry.Application;
                }
                catch {
                    return null;
                }
            }
        }

        /// <summary>
        /// On failure this reports olApplication, so a caller cannot tell a failed read from an
        /// object that really reports that class.
        /// </summary>
        public OlObjectClass Class {
            get {
                try {
                    return addressEntry.Class;
                }
                catch {
                    return OlObjectClass.olApplication;
                }
            }
        }

        public NameSpace Session {
            get {
                try {
                    return addressEntry.Session;
                }
                catch {
                    return null;
                }
            }
        }

        public object Parent {
            get {
                try {
                    return addressEntry.Parent;
                }
                catch {
                    return null;
                }
            }
        }

        public String Address {
            get {
                try {
                    return addressEntry.Address;
                }
                catch {
                    return null;
                }
            }
            // A failed write is dropped without notice; reading Address back is the only way to
            // see whether the new value took effect.
            set {
                try {
                    addressEntry.Address = value;
                }
                catch {}
            }
        }

        /// <summary>
        /// Falls back to olUser, the same value an ordinary user entry reports, so a failed read
        /// looks like a normal user.
        /// </summary>
        public OlDisplayType DisplayType {
            get {
                try {
                    return addressEntry.DisplayType;
                }
                catch {
                    return OlDisplayType.olUser;
                }
            }
        }

        public String ID {
            get {
                try {
                    return addressEntry.ID;
                }
                catch {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns the raw AddressEntry of the manager, not a SafeAddressEntry, or null when the
        /// read fails.
        /// </summary>
        public AddressEntry Manager {
            get {
                try {
                    return addressEntry.Manager;
                }
                catch {
                    return null;
                }
            }
        }

        public object MAPIOBJECT {
            get {
                try {
                    return addressEntry.MAPIOBJECT;
                }
                catch {
                    return null;
                }
            }
            set {
                try {
                    addressEntry.MAPIOBJECT = value;
                }
                catch {}
            }
        }

        /// <summary>
        /// The AddressEntries collection is returned unwrapped; null means the read failed or
        /// Outlook gave none.
        /// </summary>
        public AddressEntries Members {
            get {
                try {
                    return addressEntry.Members;
                }
                catch {
                    return null;
                }
            }
        }

        public String Name {
            get {
                try {
                    return addressEntry.Name;
                }
                catch {
                    return null;
                }
            }
            set {
                try {
                    addressEntry.Name = value;
                }
                catch {}
            }
        }

        public String Type {
            get {
                try {
                    return addressEntry.Type;
                }
                catch {
                    return null;
                }
            }
            set {
                try {
                    addressEntry.Type = value;
                }
                catch {}
            }
        }

        /// <summary>
        /// Falls back to olExchangeUserAddressEntry, so a failed read looks like an Exchange user;
        /// a following GetExchangeUser call can still return null.
        /// </summary>
        public OlAddressEntryUserType AddressEntryUserType {
            get {
                try {
                    return addressEntry.AddressEntryUserType;
                }
                catch {
                    return OlAddressEntryUserType.olExchangeUserAddressEntry;
                }
            }
        }

        /// <summary>
        /// The PropertyAccessor is returned raw, so property reads made through it can still throw.
        /// </summary>
        public PropertyAccessor PropertyAccessor {
            get {
                try {
                    return addressEntry.PropertyAccessor;
                }
                catch {
                    return null;
                }
            }
        }
    }
}
