/*
 * Wraps an Outlook Recipient so that each call made through this object, apart from construction,
 * runs inside a try/catch that swallows any exception. Getters and methods forward to the wrapped
 * recipient and, if the call throws, return a fallback: null for references, false for booleans, 0
 * for integers, a fixed member for enums and the default DateTime for times. Setters and void
 * methods do nothing on failure. Because the class also implements Recipient, it can be used
 * wherever the raw interface is expected, but the AddressEntry it returns is unwrapped.
 */
using System;
using Microsoft.Office.Interop.Outlook;

namespace Torletra.Helpers.Safe {
    public class SafeRecipient : ISafeRecipient, Recipient {

        /// <summary>
        /// The only state; readonly, so every member forwards to the recipient supplied at
        /// construction.
        /// </summary>
        private readonly Recipient recipient;
        public SafeRecipient(Recipient recipient) {
            // Rejecting null here matters because every member dereferences this field inside a
            // try, where a null reference would be swallowed and every call would return its
            // fallback instead.
            if(recipient == null) {
                throw new ArgumentNullException(nameof(recipient));
            }
            this.recipient = recipient;
        }

        public void Delete() {
            try {
                recipient.Delete();
            }
            catch {}
        }

        /// <summary>
        /// A null result means the call threw, not that the free/busy string was empty; the
        /// arguments go through unchanged.
        /// </summary>
        public String FreeBusy(DateTime start, int minPerChar, object completeFormat = null) {
            try {
                return recipient.FreeBusy(start, minPerChar, completeFormat);
            }
            catch {
                return null;
            }
        }

        /// <summary>
        /// False is returned both when Outlook cannot resolve the name and when the call throws, so
        /// callers cannot tell the two apart.
        /// </summary>
        public Boolean Resolve() {
            try {
                return recipient.Resolve();
            }
            catch {
                return false;
            }
        }

        public Application Application {
            get {
                try {
                    return recipient.Application;
                }
                catch {
                    return null;
                }
            }
        }

        public OlObjectClass Class {
            get {
                try {
                    return recipient.Class;
                }
                catch {
                    return OlObjectClass.olApplication;
                }
            }
        }

        public NameSpace Session {
            get {
                try {
                    return recipient.Session;
                }
                catch {
                    return null;
                }
            }
        }

        public object Parent {
            get {
                try {
                    return recipient.Parent;
                }
                catch {
                    return null;
                }
            }
        }

        /// <summary>
        /// Read-only here, unlike the settable Address on SafeAddressEntry.
        /// </summary>
        public String Address {
            get {
                try {
                    return recipient.Address;
                }
                catch {
                    return null;
                }
            }
        }

        /// <summary>
        /// The getter hands back a raw AddressEntry; wrap it in SafeAddressEntry if its members
        /// must not throw.
        /// </summary>
        public AddressEntry AddressEntry {
            get {
                try {
                    return recipient.AddressEntry;
                }
                catch {
                    return null;
                }
            }
            set {
                try {
                    recipient.AddressEntry = value;
                }
                catch {}
            }
        }

        public String AutoResponse {
            get {
                try {
                    return recipient.AutoResponse;
                }
                catch {
                    return null;
                }
            }
            set {
                try {
                    recipient.AutoResponse = value;
                }
                catch {}
            }
        }

        public OlDisplayType DisplayType {
            get {
                try {
                    return recipient.DisplayType;
                }
                catch {
                    return OlDisplayType.olUser;
                }
            }
        }

        public String EntryID {
            get {
                try {
                    return recipient.EntryID;
                }
                catch {
                    return null;
                }
            }
        }

        /// <summary>
        /// Falls back to 0 when the read throws, so callers using this as a position should check
        /// for 0 first.
        /// </summary>
        public Int32 Index {
            get {
                try {
                    return recipient.Index;
                }
                catch {
                    return 0;
                }
            }
        }

        /// <summary>
        /// A failed read reports olResponseNone, the same as a recipient who has not replied.
        /// </summary>
        public OlResponseStatus MeetingResponseStatus {
            get {
                try {
                    return recipient.MeetingResponseStatus;
                }
                catch {
                    return OlResponseStatus.olResponseNone;
                }
            }
        }

        public String Name {
            get {
                try {
                    return recipient.Name;
                }
                catch {
                    return null;
                }
            }
        }

        /// <summary>
        /// False covers both an unresolved recipient and a read that threw.
        /// </summary>
        public Boolean Resolved {
            get {
                try {
                    return recipient.Resolved;
                }
                catch {
                    return false;
                }
            }
        }

        /// <summary>
        /// A failed read reports olTrackingNone; a failed write is ignored.
        /// </summary>
        public OlTrackingStatus TrackingStatus {
            get {
                try {
                    return recipient.TrackingStatus;
                }
                catch {
                    return OlTrackingStatus.olTrackingNone;
                }
            }
            set {
                try {
                    recipient.TrackingStatus = value;
                }
                catch {}
            }
        }

        /// <summary>
        /// default(DateTime) is DateTime.MinValue, which is what callers see when the read fails.
        /// </summary>
        public DateTime TrackingStatusTime {
            get {
                try {
                    return recipient.TrackingStatusTime;
                }
                catch {
                    return default(DateTime);
                }
            }
            set {
                try {
                    recipient.TrackingStatusTime = value;
                }
                catch {}
            }
        }

        /// <summary>
        /// An Int32 rather than an enum; a failed read yields 0, and a failed write is dropped.
        /// </summary>
        public Int32 Type {
            get {
                try {
                    return recipient.Type;
                }
                catch {
                    return 0;
                }
            }
            set {
                try {
                    recipient.Type = value;
                }
                catch {}
            }
        }

        public PropertyAccessor PropertyAccessor {
            get {
                try {
                    return recipient.PropertyAccessor;
                }
                catch {
                    return null;
                }
            }
        }

        /// <summary>
        /// A failed read gives false, which looks the same as a recipient that is not sendable.
        /// </summary>
        public Boolean Sendable {
            get {
                try {
                    return recipient.Sendable;
                }
                catch {
                    return false;
                }
            }
            set {
                try {
                    recipient.Sendable = value;
                }
                catch {}
            }
        }
    }
}
