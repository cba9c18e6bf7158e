/*
 * Wraps an Outlook namespace (session) so that each call made through this object, apart from
 * construction, runs inside a try/catch that swallows any exception. Lookup methods such as
 * folder, item, recipient, store and address-entry retrieval return null when the call throws, and
 * void actions such as Logon, Logoff, store changes and send/receive fail silently. Property
 * getters forward to the session with null, false or a fixed enum member as the fallback.
 * Everything it returns is the raw Outlook object, so recipients, address entries and folders
 * obtained here need their own wrappers to be protected the same way.
 */
using System;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Core;

namespace Torletra.Helpers.Safe {
    /// <summary>
    /// Implements the Outlook _NameSpace interface as well as ISafeSession, so it can be passed
    /// where a raw namespace is expected.
    /// </summary>
    public class SafeSession : ISafeSession, _NameSpace {

        /// <summary>
        /// The only state; readonly, so every member forwards to the session supplied at
        /// construction.
        /// </summary>
        private readonly _NameSpace session;
        public SafeSession(_NameSpace session) {
            // Null is rejected here because each member dereferences this field inside a try,
            // where the NullReferenceException would be swallowed and every call would return its
            // fallback.
            if(session == null) {
                throw new ArgumentNullException(nameof(session));
            }
            this.session = session;
        }

        /// <summary>
        /// Returns the raw Recipient; wrap it in SafeRecipient for guarded access. Null means the
        /// call threw.
        /// </summary>
        public Recipient CreateRecipient(String recipientName) {
            try {
                return session.CreateRecipient(recipientName);
            }
            catch {
                return null;
            }
        }

        /// <summary>
        /// Null means the call threw, for example when the requested default folder type cannot be
        /// opened.
        /// </summary>
        public MAPIFolder GetDefaultFolder(OlDefaultFolders folderType) {
            try {
                return session.GetDefaultFolder(folderType);
            }
            catch {
                return null;
            }
        }

        /// <summary>
        /// entryIdStore defaults to null and is forwarded as given; a null result means the lookup
        /// threw.
        /// </summary>
        public MAPIFolder GetFolderFromID(String entryIdFolder, object entryIdStore = null) {
            try {
                return session.GetFolderFromID(entryIdFolder, entryIdStore);
            }
            catch {
                return null;
            }
        }

        /// <summary>
        /// The item comes back as object, so callers must cast it; a null result means the lookup
        /// threw.
        /// </summary>
        public object GetItemFromID(String entryIdItem, object entryIdStore = null) {
            try {
                return session.GetItemFromID(entryIdItem, entryIdStore);
            }
            catch {
                return null;
            }
        }

        public Recipient GetRecipientFromID(String entryId) {
            try {
                return session.GetRecipientFromID(entryId);
            }
            catch {
                return null;
            }
        }

        /// <summary>
        /// The recipient is passed straight through, and null is returned if the shared folder
        /// cannot be opened.
        /// </summary>
        public MAPIFolder GetSharedDefaultFolder(Recipient recipient, OlDefaultFolders folderType) {
            try {
                return session.GetSharedDefaultFolder(recipient, folderType);
            }
            catch {
                return null;
            }
        }

        /// <summary>
        /// A failed logoff is silent, so the session may still be logged on after this returns.
        /// </summary>
        public void Logoff() {
            try {
                session.Logoff();
            }
            catch {}
        }

        /// <summary>
        /// A failed logon is silent; later calls on this wrapper then return their fallback values
        /// instead of throwing, which is the only sign that it failed.
        /// </summary>
        public void Logon(object profile = null, object password = null, object showDialog = null, object newSession = null) {
            try {
                session.Logon(profile, password, showDialog, newSession);
            }
            catch {}
        }

        /// <summary>
        /// Null covers both a cancelled folder picker and a call that threw.
        /// </summary>
        public MAPIFolder PickFolder() {
            try {
                return session.PickFolder();
            }
            catch {
                return null;
            }
        }

        public void RefreshRemoteHeaders() {
            try {
                session.RefreshRemoteHeaders();
            }
            catch {}
        }

        /// <summary>
        /// Store additions and removals below report nothing on failure; check Stores afterwards to
        /// confirm the change.
        /// </summary>
        public void AddStore(object store) {
            try {
                session.AddStore(store);
            }
            catch {}
        }

        public void RemoveStore(MAPIFolder folder) {
            try {
                session.RemoveStore(folder);
            }
            catch {}
        }

        public void Dial(object contactItem = null) {
            try {
                session.Dial(contactItem);
            }
            catch {}
        }

        public void AddStoreEx(object store, OlStoreType type) {
            try {
                session.AddStoreEx(store, type);
            }
            catch {}
        }

        public SelectNamesDialog GetSelectNamesDialog() {
            try {
                return session.GetSelectNamesDialog();
            }
            catch {
                return null;
            }
        }

        /// <summary>
        /// showProgressDialog is forwarded unchanged; a failure to start send/receive is swallowed.
        /// </summary>
        public void SendAndReceive(Boolean showProgressDialog) {
            try {
                session.SendAndReceive(showProgressDialog);
            }
            catch {}
        }

        /// <summary>
        /// Returns the raw AddressEntry; wrap it in SafeAddressEntry if needed.
        /// </summary>
        public AddressEntry GetAddressEntryFromID(String id) {
            try {
                return session.GetAddressEntryFromID(id);
            }
            catch {
                return null;
            }
        }

        public AddressList GetGlobalAddressList() {
            try {
                return session.GetGlobalAddressList();
            }
            catch {
                return null;
            }
        }

        public Store GetStoreFromID(String id) {
            try {
                return session.GetStoreFromID(id);
            }
            catch {
                return null;
            }
        }

        /// <summary>
        /// The three optional arguments default to null and are forwarded as they are; null is
        /// returned if the folder cannot be opened.
        /// </summary>
        public MAPIFolder OpenSharedFolder(String path, object name = null, object downloadAttachments = null, object useTtl = null) {
            try {
                return session.OpenSharedFolder(path, name, downloadAttachments, useTtl);
            }
            catch {
                return null;
            }
        }

        public object OpenSharedItem(string path) {
            try {
                return session.OpenSharedItem(path);
            }
            catch {
                return null;
            }
        }

        public SharingItem CreateSharingItem(object context, object provider = null) {
            try {
                return session.CreateSharingItem(context, provider);
            }
            catch {
                return null;
            }
        }

        /// <summary>
        /// False comes back both when the IDs differ and when the comparison throws, so a failure
        /// reads as "different".
        /// </summary>
        public Boolean CompareEntryIDs(String firstEntryId, String secondEntryId) {
            try {
                return session.CompareEntryIDs(firstEntryId, secondEntryId);
            }
            catch {
                return false;
            }
        }

        public ContactCard CreateContactCard(AddressEntry addressEntry) {
            try {
                return session.CreateContactCard(addressEntry);
            }
            catch {
                return null;
            }
        }

        public Application Application {
            get {
                try {
                    return session.Application;
                }
                catch {
                    return null;
                }
            }
        }

        /// <summary>
        /// On failure this reports olApplication, which cannot be told apart from a real object of
        /// that class.
        /// </summary>
        public OlObjectClass Class {
            get {
                try {
                    return session.Class;
                }
                catch {
                    return OlObjectClass.olApplication;
                }
            }
        }

        /// <summary>
        /// Returns the NameSpace interface rather than this wrapper, so calls made through the
        /// result are unguarded.
        /// </summary>
        public NameSpace Session {
            get {
                try {
                    return session.Session;
                }
                catch {
                    return null;
                }
            }
        }

        public object Parent {
            get {
                try {
                    return session.Parent;
                }
                catch {
                    return null;
                }
            }
        }

        /// <summary>
        /// The current user comes back as a raw Recipient, or null if the read throws.
        /// </summary>
        public Recipient CurrentUser {
            get {
                try {
                    return session.CurrentUser;
                }
                catch {
                    return null;
                }
            }
        }

        public Folders Folders {
            get {
                try {
                    return session.Folders;
                }
                catch {
                    return null;
                }
            }
        }

        public String Type {
            get {
                try {
                    return session.Type;
                }
                catch {
                    return null;
                }
            }
        }

        public AddressLists AddressLists {
            get {
                try {
                    return session.AddressLists;
                }
                catch {
                    return null;
                }
            }
        }

        public SyncObjects SyncObjects {
            get {
                try {
                    return session.SyncObjects;
                }
                catch {
                    return null;
                }
            }
        }

        /// <summary>
        /// A failed read reports false, the same as an online session.
        /// </summary>
        public Boolean Offline {
            get {
                try {
                    return session.Offline;
                }
                catch {
                    return false;
                }
            }
        }

        public object MAPIOBJECT {
            get {
                try {
                    return session.MAPIOBJECT;
                }
                catch {
                    return null;
                }
            }
        }

        /// <summary>
        /// Falls back to olNoExchange, so a failed read looks like a session with no Exchange
        /// connection.
        /// </summary>
        public OlExchangeConnectionMode ExchangeConnectionMode {
            get {
                try {
                    return session.ExchangeConnectionMode;
                }
                catch {
                    return OlExchangeConnectionMode.olNoExchange;
                }
            }
        }

        public Accounts Accounts {
            get {
                try {
                    return session.Accounts;
                }
                catch {
                    return null;
                }
            }
        }

        public String CurrentProfileName {
            get {
                try {
                    return session.CurrentProfileName;
                }
                catch {
                    return null;
                }
            }
        }

        public Stores Stores {
            get {
                try {
                    return session.Stores;
                }
                catch {
                    return null;
                }
            }
        }

        public Store DefaultStore {
            get {
                try {
                    return session.DefaultStore;
                }
                catch {
                    return null;
                }
            }
        }

        public Categories Categories {
            get {
                try {
                    return session.Categories;
                }
                catch {
                    return null;
                }
            }
        }

        public String ExchangeMailboxServerName {
            get {
                try {
                    return session.ExchangeMailboxServerName;
                }
                catch {
                    return null;
                }
            }
        }

        public String ExchangeMailboxServerVersion {
            get {
                try {
                    return session.ExchangeMailboxServerVersion;
                }
                catch {
                    return null;
                }
            }
        }

        public String AutoDiscoverXml {
            get {
                try {
                    return session.AutoDiscoverXml;
                }
                catch {
                    return null;
                }
            }
        }

        /// <summary>
        /// A failed read reports olAutoDiscoverConnectionUnknown.
        /// </summary>
        public OlAutoDiscoverConnectionMode AutoDiscoverConnectionMode {
            get {
                try {
                    return session.AutoDiscoverConnectionMode;
                }
                catch {
                    return OlAutoDiscoverConnectionMode.olAutoDiscoverConnectionUnknown;
                }
            }
        }
    }
}
