/*
 * Picks a diagnostic extractor for an Outlook COM object by testing which interface the object
 * answers to, and falls back to an empty extractor. Each extractor wraps its object in the
 * matching wrapper type and turns a fixed set of properties into key/value pairs. The recipient
 * extractor also reads the recipient's address entry through Factories.DataExtractor, so one list
 * holds both levels. Every COM object an extractor fetches for itself (property accessors, the
 * address entry, the session) is released in a finally only after its values have been copied into
 * a list. The factory is a single instance reached through Instance.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Outlook;
using Redemption;
using Torletra.Helpers.Safe;

namespace Torletra.Helpers.DataExtractors
{
    public sealed class DataExtractorFactory : IDataExtractorFactory
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode runs the delegate once even when several threads touch
        /// Instance first, so only one factory is built.
        /// </summary>
        private static readonly Lazy<DataExtractorFactory> Factory = new Lazy<DataExtractorFactory>(() => new DataExtractorFactory());

        /// <summary>
        /// The private constructor leaves Instance as the only way to obtain the factory.
        /// </summary>
        private DataExtractorFactory()
        {
        }

        public static DataExtractorFactory Instance { get { return Factory.Value; } }

        /// <summary>
        /// Order of the type checks matters because a COM object can answer to more than one
        /// interface; an Exchange user is also an AddressEntry, so _ExchangeUser is matched first.
        /// </summary>
        public IDataExtractor Create<T>(T forObject)
        {
            // A null argument yields an extractor that returns an empty list instead of throwing,
            // so a COM property that returned null can be passed straight in.
            if (forObject == null)
            {
                return new NullDataExtractor();
            }

            // The is tests check the object's runtime interfaces, not T. A Recipient passed as
            // object still reaches the Recipient branch.
            if (forObject is _ExchangeUser)
            {
                return new ExchangeUserDataExtractor((_ExchangeUser)(object)forObject);
            }

            if (forObject is AddressEntry)
            {
                return new AddressEntryDataExtractor((AddressEntry)(object)forObject);
            }

            if (forObject is _ContactItem)
            {
                return new ContactItemDataExtractor((_ContactItem)(object)forObject);
            }

            if (forObject is Recipient)
            {
                return new RecipientDataExtractor((Recipient)(object)forObject);
            }

            // Any other object, for example a mail item, also gets the empty extractor.
            return new NullDataExtractor();
        }

        /// <summary>
        /// The class names itself as the type argument only to satisfy the base class; it never
        /// reads MAPI properties, so that key prefix is never produced.
        /// </summary>
        private class NullDataExtractor : DataExtractorBase<NullDataExtractor>
        {
            public override IList<KeyValuePair<object, object>> GetData()
            {
                return new List<KeyValuePair<object, object>>();
            }
        }

        private class ContactItemDataExtractor : DataExtractorBase<_ContactItem>
        {
            /// <summary>
            /// This stays null when the constructor receives null, and GetData then returns an
            /// empty list.
            /// </summary>
            private readonly ISafeContactItem contactItem;

            internal ContactItemDataExtractor(_ContactItem contactItem)
            {
                if (contactItem != null)
                {
                    this.contactItem = new SafeContactItem(contactItem);
                }
            }

            public override IList<KeyValuePair<object, object>> GetData()
            {
                var data = new List<KeyValuePair<object, object>>();

                if (contactItem != null)
                {
                    // Ten pairs in fixed order: Account, then address, address type and display
                    // name for each of the three email slots. Values are kept as whatever the
                    // wrapper returns.
                    data.AddRange(new[] { 
                        new KeyValuePair<object, object>("_ContactItem.Account", contactItem.Account),
                        new KeyValuePair<object, object>("_ContactItem.Email1Address", contactItem.Email1Address),
                        new KeyValuePair<object, object>("_ContactItem.Email1AddressType", contactItem.Email1AddressType),
                        new KeyValuePair<object, object>("_ContactItem.Email1DisplayName", contactItem.Email1DisplayName),                        
                        new KeyValuePair<object, object>("_ContactItem.Email2Address", contactItem.Email2Address),
                        new KeyValuePair<object, object>("_ContactItem.Email2AddressType", contactItem.Email2AddressType),
                        new KeyValuePair<object, object>("_ContactItem.Email2DisplayName", contactItem.Email2DisplayName),                        
                        new KeyValuePair<object, object>("_ContactItem.Email3Address", contactItem.Email3Address),
                        new KeyValuePair<object, object>("_ContactItem.Email3AddressType", contactItem.Email3AddressType),
                        new KeyValuePair<object, object>("_ContactItem.Email3DisplayName", contactItem.Email3DisplayName)
                    });
                }

                return data;
            }
        }

        private class RecipientDataExtractor : DataExtractorBase<Recipient>
        {
            private readonly ISafeRecipient recipient;

            internal RecipientDataExtractor(Recipient recipient)
            {
                if (recipient != null)
                {
                    this.recipient = new SafeRecipient(recipient);
                }
            }

            public override IList<KeyValuePair<object, object>> GetData()
            {
                var data = new List<KeyValuePair<object, object>>();

                if (recipient != null)
                {
                    // Recipient fields come first, then the recipient's own MAPI address
                    // properties, then the pairs from its address entry.
                    data.AddRange(new[] { 
                    new KeyValuePair<object, object>("Recipient.Name", recipient.Name),
                    new KeyValuePair<object, object>("Recipient.Address", recipient.Address),
                    new KeyValuePair<object, object>("Recipient.DisplayType", recipient.DisplayType),
                    new KeyValuePair<object, object>("Recipient.EntryID", recipient.EntryID),
                    new KeyValuePair<object, object>("Recipient.Resolved", recipient.Resolved),
                    new KeyValuePair<object, object>("Recipient.Type", recipient.Type),
                    new KeyValuePair<object, object>("Recipient.Index", recipient.Index)
                });
                    data.AddRange(getDiagnosticMapiProperties());
                    data.AddRange(getAddressEntryProperties());
                }

                return data;
            }

            private IEnumerable<KeyValuePair<object, object>> getDiagnosticMapiProperties()
            {
                // The accessor is fetched in this method rather than in GetData so that the
                // finally below can release it.
                _PropertyAccessor recipientAccessor = null;
                try
                {
                    recipientAccessor = recipient.PropertyAccessor;
                    // The base method returns an already filled List, so all three properties are
                    // read before the finally releases the accessor. A lazily evaluated sequence
                    // here would read from an object that had already been released.
                    return GetDiagnosticMapiProperties(recipientAccessor);
                }
                finally
                {
                    if (recipientAccessor != null)
                    {
                        COMHelper.ReleaseComObject(recipientAccessor);
                    }
                }
            }

            private IEnumerable<KeyValuePair<object, object>> getAddressEntryProperties()
            {
                AddressEntry addressEntry = null;
                try
                {
                    // The AddressEntry getter hands back a COM reference that this method owns, so
                    // the finally releases it once its values have been copied.
                    addressEntry = recipient.AddressEntry;
                    // GetData returns a complete list before the finally runs. A recipient with no
                    // address entry passes null here.
                    return Factories.DataExtractor.Create(addressEntry).GetData();
                }
                finally
                {
                    if (addressEntry != null)
                    {
                        COMHelper.ReleaseComObject(addressEntry);
                    }
                }
            }
        }

        private class AddressEntryDataExtractor : DataExtractorBase<AddressEntry>
        {
            private readonly ISafeAddressEntry addressEntry;

            internal AddressEntryDataExtractor(AddressEntry addressEntry)
            {
                if (addressEntry != null)
                {
                    this.addressEntry = new SafeAddressEntry(addressEntry);
                }
            }

            public override IList<KeyValuePair<object, object>> GetData()
            {
                var data = new List<KeyValuePair<object, object>>();

                if (addressEntry != null)
                {
                    // Six entry fields are added, then the three MAPI properties, which take the
                    // "AddressEntry." prefix from the base class.
                    data.AddRange(new[] { 
                    new KeyValuePair<object, object>("AddressEntry.Name", addressEntry.Name),
                    new KeyValuePair<object, object>("AddressEntry.Address", addressEntry.Address),
                    new KeyValuePair<object, object>("AddressEntry.AddressEntryUserType", addressEntry.AddressEntryUserType),
                    new KeyValuePair<object, object>("AddressEntry.DisplayType", addressEntry.DisplayType),
                    new KeyValuePair<object, object>("AddressEntry.ID", addressEntry.ID),
                    new KeyValuePair<object, object>("AddressEntry.Type", addressEntry.Type)});

                    data.AddRange(getDiagnosticMapiProperties());
                }

                return data;
            }

            private IEnumerable<KeyValuePair<object, object>> getDiagnosticMapiProperties()
            {
                _PropertyAccessor addressEntryAccessor = null;
                try
                {
                    // This follows the same fetch, copy, release pattern as the recipient
                    // extractor. The list comes back filled before the accessor is released.
                    addressEntryAccessor = addressEntry.PropertyAccessor;
                    return GetDiagnosticMapiProperties(addressEntryAccessor);
                }
                finally
                {
                    if (addressEntryAccessor != null)
                    {
                        COMHelper.ReleaseComObject(addressEntryAccessor);
                    }
                }
            }
        }

        private class ExchangeUserDataExtractor : DataExtractorBase<_ExchangeUser>
        {
            private readonly ISafeExchangeUser exchangeUser;

            internal ExchangeUserDataExtractor(_ExchangeUser exchangeUser)
            {
                if (exchangeUser != null)
                {
                    this.exchangeUser = new SafeExchangeUser(exchangeUser);
                }
            }

            public override IList<KeyValuePair<object, object>> GetData()
            {
                var data = new List<KeyValuePair<object, object>>();

                if (exchangeUser != null)
                {
                    // These keys use the "_ExchangeUser." prefix, the same prefix the base class
                    // gives the MAPI keys for this type.
                    data.AddRange(new[] { 
                        new KeyValuePair<object, object>("_ExchangeUser.Name", exchangeUser.Name),
                        new KeyValuePair<object, object>("_ExchangeUser.Address", exchangeUser.Address),
                        new KeyValuePair<object, object>("_ExchangeUser.PrimarySmtpAddress", exchangeUser.PrimarySmtpAddress),
                        new KeyValuePair<object, object>("_ExchangeUser.AddressEntryUserType", exchangeUser.AddressEntryUserType),
                        new KeyValuePair<object, object>("_ExchangeUser.DisplayType", exchangeUser.DisplayType),
                        new KeyValuePair<object, object>("_ExchangeUser.ID", exchangeUser.ID),
                        new KeyValuePair<object, object>("_ExchangeUser.Alias", exchangeUser.Alias)
                    });
                    // Output order is user fields, then session fields, then MAPI fields.
                    data.AddRange(getExchangeServerProperties());
                    data.AddRange(getDiagnosticMapiProperties());
                }

                return data;
            }

            private IEnumerable<KeyValuePair<object, object>> getDiagnosticMapiProperties()
            {
                _PropertyAccessor exchangeUserAccessor = null;
                try
                {
                    exchangeUserAccessor = exchangeUser.PropertyAccessor;
                    return GetDiagnosticMapiProperties(exchangeUserAccessor);
                }
                finally
                {
                    if (exchangeUserAccessor != null)
                    {
                        COMHelper.ReleaseComObject(exchangeUserAccessor);
                    }
                }
            }

            private IEnumerable<KeyValuePair<object, object>> getExchangeServerProperties()
            {
                // The list starts empty, so a null session adds no pairs rather than six null
                // values.
                var data = new List<KeyValuePair<object, object>>();
                NameSpace session = null;
                try
                {
                    session = exchangeUser.Session;
                    if (session != null)
                    {
                        // The wrapper reads the six session values while the COM session is still
                        // held. They are copied into the list before the finally releases the
                        // session.
                        var safeSession = new SafeSession(session);
                        data.AddRange(new[] { 
                            new KeyValuePair<object, object>("_ExchangeUser.Session.ExchangeConnectionMode", safeSession.ExchangeConnectionMode),
                            new KeyValuePair<object, object>("_ExchangeUser.Session.ExchangeMailboxServerName", safeSession.ExchangeMailboxServerName),
                            new KeyValuePair<object, object>("_ExchangeUser.Session.ExchangeMailboxServerVersion", safeSession.ExchangeMailboxServerVersion),
                            new KeyValuePair<object, object>("_ExchangeUser.Session.CurrentProfileName", safeSession.CurrentProfileName),
                            new KeyValuePair<object, object>("_ExchangeUser.Session.Offline", safeSession.Offline),
                            new KeyValuePair<object, object>("_ExchangeUser.Session.Type", safeSession.Type)});
                    }
                }
                finally
                {
                    if (session != null)
                    {
                        COMHelper.ReleaseComObject(session);
                    }
                }
                // This is returned after the release and holds only copied values.
                return data;
            }
        }
    }
}
