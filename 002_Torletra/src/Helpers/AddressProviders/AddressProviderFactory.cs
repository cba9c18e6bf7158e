/*
 * Turns Outlook Object Model address objects into MailItemRecipient values holding a name, a user
 * type and an SMTP address. Create picks a private provider class from the runtime type of the
 * object it is given. Providers for address entries, contacts, recipients and distribution lists
 * call back through Factories.AddressProvider for each inner object, so resolution recurses until
 * an Exchange user or a plain address entry yields an address. The ...WithListsEnumerated variants
 * also fill Members for distribution lists. COM objects a provider fetches itself are released in
 * finally blocks, while the object handed to a provider is never released by it.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Outlook;
using Torletra.Exceptions;
using Torletra.Extensions;
using Torletra.Models;
using Exception = System.Exception;

namespace Torletra.Helpers.AddressProviders
{
    public sealed class AddressProviderFactory : IAddressProviderFactory
    {
        /// <summary>
        /// Single shared factory, built on first access; Lazy in its default mode runs the
        /// constructor once even when first accessed from several threads.
        /// </summary>
        public static AddressProviderFactory Instance => Factory.Value;
        private static readonly Lazy<AddressProviderFactory> Factory = new Lazy<AddressProviderFactory>(() => new AddressProviderFactory());
        private AddressProviderFactory()
        { }
        /// <summary>
        /// Tests run in order and the first match wins; anything unmatched throws
        /// InvalidOperationException naming the static type T, so Create&lt;object&gt;(x) reports
        /// System.Object whatever x really is. Contact items and AddressEntries need a parent
        /// AddressEntry as the first additional parameter.
        /// </summary>
        public IAddressProvider Create<T>(T forObject, params object[] additionalParameters)
        {
            if (forObject == null)
            {
                throw new ArgumentNullException("forObject", "An Outlook Object Model object is required to create an IAddressProvider.");
            }
            // Exchange users and lists are tested before AddressEntry, so an object that also
            // passes the AddressEntry test gets the more specific provider.
            if (forObject is _ExchangeUser exchangeUser) { return new ExchangeUserAddressProvider(exchangeUser);}
            if (forObject is _ExchangeDistributionList exchangeDistributionList) { return new ExchangeDistributionListAddressProvider(exchangeDistributionList); }
            if (forObject is AddressEntries addressEntries) { return new AddressEntriesAddressProvider(addressEntries, additionalParameters); }
            if (forObject is Recipient recipient) { return new RecipientAddressProvider(recipient); }
            if (forObject is _ContactItem contactItem) { return new ContactItemAddressProvider(contactItem, additionalParameters); }
            // Only objects whose Class is olAddressEntry use this provider; an AddressEntry
            // reporting another class falls through to the exception.
            if (forObject is AddressEntry addressEntry && addressEntry.Class == OlObjectClass.olAddressEntry) { return new AddressEntryAddressProvider(addressEntry); }
            throw new InvalidOperationException("IAddressProvider cannot be created for type " + typeof(T).FullName);
        }
        /// <summary>
        /// Handles the member collection of an Outlook distribution list; the recipient's name and
        /// type come from the parent entry, and the members become Members.
        /// </summary>
        private class AddressEntriesAddressProvider : ProviderBase<AddressEntries>
        {
            private readonly AddressEntry parentAddressEntry;
            internal AddressEntriesAddressProvider(AddressEntries providerObject, params object[] additionalParameters)
                : base(providerObject)
            {
                // With no additional parameters FirstOrDefault yields null, as does a first
                // parameter of another type, and construction fails.
                parentAddressEntry = additionalParameters.FirstOrDefault() as AddressEntry;
                if (parentAddressEntry == null)
                {
                    throw new Exception("The parent AddressEntry of the AddressEntries was not provided.");
                }
            }
            public override MailItemRecipient GetSmtpAddress()
            {
                return getSmtpAddress(withListsEnumerated: false);
            }
            public override MailItemRecipient GetSmtpAddressWithListsEnumerated()
            {
                return getSmtpAddress(withListsEnumerated: true);
            }
            /// <summary>
            /// TypeName joins the user type name, the display type name and the address type with
            /// commas. The result never gets an SmtpAddress of its own, only Members.
            /// </summary>
            private MailItemRecipient getSmtpAddress(bool withListsEnumerated)
            {
                var mailRecipient = new MailItemRecipient
                {
                    Name = parentAddressEntry.Name,
                    Type = (int)parentAddressEntry.AddressEntryUserType,
                    TypeName = $"{parentAddressEntry.AddressEntryUserType:G},{parentAddressEntry.DisplayType:G},{parentAddressEntry.Type}"
                };
                // A null or empty collection leaves Members empty rather than failing.
                if (providerObject?.Count > 0)
                {
                    var recipients = getSmtpAddressesFromAddressEntries(providerObject, withListsEnumerated: withListsEnumerated);
                    mailRecipient.Members.AddRange(recipients);
                }
                return mailRecipient;
            }
            /// <summary>
            /// Outlook collections are indexed from 1, so the loop runs from 1 to Count inclusive.
            /// A member that fails to resolve is turned into a correction entry instead of aborting
            /// the whole list.
            /// </summary>
            private System.Collections.Generic.IList<MailItemRecipient> getSmtpAddressesFromAddressEntries(AddressEntries addressEntries, bool withListsEnumerated)
            {
                var recipients = new System.Collections.Generic.List<MailItemRecipient>();
                for (int n = 1; n <= addressEntries.Count; n++)
                {
                    AddressEntry addressEntry = null;
                    MailItemRecipient recipient = null;
                    try
                    {
                        addressEntry = addressEntries[n];
                        if (addressEntry != null)
                        {
                            // The member goes back through the factory, so a nested list recurses
                            // into its own members when withListsEnumerated is true.
                            var addressProvider = Factories.AddressProvider.Create(addressEntry);
                            recipient = withListsEnumerated ? addressProvider.GetSmtpAddressWithListsEnumerated() : addressProvider.GetSmtpAddress();
                        }
                    }
                    catch (Exception e)
                    {
                        // If reading the member itself threw, addressEntry is still null and the
                        // member is silently left out; otherwise the failure becomes a correction
                        // record wrapping the original exception.
                        if (addressEntry != null)
                        {
                            var methodName = $"{GetType().Name}.getSmtpAddressesFromAddressEntries({nameof(withListsEnumerated)}:{withListsEnumerated})";
                            var exception = new SmtpAddressNotFoundException($"{methodName} - SMTP Address not found.", e);
                            recipient = addressEntry.ToAddressCorrection(exception);
                        }
                    }
                    finally
                    {
                        // Each member is released right after use, whether or not it resolved.
                        if (addressEntry != null) { COMHelper.ReleaseComObject(addressEntry); }
                    }
                    if (recipient != null) { recipients.Add(recipient); }
                }
                return recipients;
            }
        }
        /// <summary>
        /// Resolves an Exchange distribution list to its own SMTP address and, when enumerated, to
        /// the addresses of its members.
        /// </summary>
        private class ExchangeDistributionListAddressProvider : ProviderBase<_ExchangeDistributionList>
        {
            internal ExchangeDistributionListAddressProvider(_ExchangeDistributionList providerObject)
                : base(providerObject)
            { }
            /// <summary>
            /// Uses PrimarySmtpAddress, or failing that the first SMTP proxy address. If neither is
            /// a valid email address, it throws instead of returning a recipient without an
            /// address.
            /// </summary>
            public override MailItemRecipient GetSmtpAddress()
            {
                var userType = providerObject.AddressEntryUserType;
                var mailRecipient = new MailItemRecipient
                {
                    Name = providerObject.Name,
                    Type = (int)userType,
                    TypeName = providerObject.Type
                };
                var smtpAddress = providerObject.PrimarySmtpAddress;
                if (!smtpAddress.IsEmailAddress())
                {
                    smtpAddress = getPrimaryExchangeProxyAddress();
                    smtpAddress.ThrowIfInvalidEmailAddress();
                }
                mailRecipient.SmtpAddress = smtpAddress;
                return mailRecipient;
            }
            /// <summary>
            /// GetSmtpAddress runs first, so a list without a usable address throws before its
            /// members are read. The member collection is released even when enumeration throws.
            /// </summary>
            public override MailItemRecipient GetSmtpAddressWithListsEnumerated()
            {
                AddressEntries members = null;
                try
                {
                    MailItemRecipient mailRecipient = GetSmtpAddress();
                    members = providerObject.GetExchangeDistributionListMembers();
                    if (members != null && members.Count > 0)
                    {
                        var membersSmtpAddresses = getSmtpAddressesFromAddressEntries(members);
                        mailRecipient.Members.AddRange(membersSmtpAddresses);
                    }
                    return mailRecipient;
                }
                finally { if (members != null) { COMHelper.ReleaseComObject(members); } }
            }
            /// <summary>
            /// Unlike the AddressEntries version, this always asks members for their enumerated
            /// form, so nested lists are always expanded.
            /// </summary>
            private System.Collections.Generic.IList<MailItemRecipient> getSmtpAddressesFromAddressEntries(AddressEntries addressEntries)
            {
                var recipients = new System.Collections.Generic.List<MailItemRecipient>();
                for (int n = 1; n <= addressEntries.Count; n++)
                {
                    AddressEntry addressEntry = null;
                    MailItemRecipient recipient = null;
                    try
                    {
                        addressEntry = addressEntries[n];
                        if (addressEntry != null)
                        {
                            var addressProvider = Factories.AddressProvider.Create(addressEntry);
                            recipient = addressProvider.GetSmtpAddressWithListsEnumerated();
                        }
                    }
                    catch (Exception e)
                    {
                        if (addressEntry != null)
                        {
                            const string methodName = nameof(ExchangeDistributionListAddressProvider) + "." + nameof(getSmtpAddressesFromAddressEntries);
                            var exception = new SmtpAddressNotFoundException($"{methodName} - SMTP Address not found.", e);
                            recipient = addressEntry.ToAddressCorrection(exception);
                        }
                    }
                    finally
                    {
                        if (addressEntry != null) { COMHelper.ReleaseComObject(addressEntry); }
                    }
                    if (recipient != null) { recipients.Add(recipient); }
                }
                return recipients;
            }
            private string getPrimaryExchangeProxyAddress()
            {
                string address = string.Empty;
                _PropertyAccessor propertyAccessor = null;
                try
                {
                    if (providerObject != null)
                    {
                        propertyAccessor = providerObject.PropertyAccessor;
                        if ((propertyAccessor?.GetProperty("http://schemas.microsoft.com/mapi/proptag/0x800F101F")) is string[] proxyAddresses)
                        {
                            foreach (string proxyAddress in proxyAddresses)
                            {
                                // A null entry makes the null-conditional result null, which is
                                // not 0, so the entry is skipped.
                                if (proxyAddress?.IndexOf("SMTP:", StringComparison.Ordinal) != 0) { continue; }
                                address = proxyAddress.Substring(5);
                                break;
                            }
                        }
                    }
                }
                finally
                {
                    if (propertyAccessor != null) { COMHelper.ReleaseComObject(propertyAccessor); }
                }
                return address;
            }
        }
        /// <summary>
        /// Dispatches a generic address entry to the provider for the richer object behind it,
        /// based on its user type.
        /// </summary>
        private class AddressEntryAddressProvider : ProviderBase<AddressEntry>
        {
            internal AddressEntryAddressProvider(AddressEntry providerObject)
                : base(providerObject)
            { }
            public override MailItemRecipient GetSmtpAddress()
            {
                return getSmtpAddress(withListsEnumerated: false);
            }
            public override MailItemRecipient GetSmtpAddressWithListsEnumerated()
            {
                return getSmtpAddress(withListsEnumerated: true);
            }
            /// <summary>
            /// Exchange user-like types go through GetExchangeUser, Outlook contacts through
            /// GetContact, Exchange lists through GetExchangeDistributionList and Outlook lists
            /// through Members. A conversion that returns null breaks out to the default-address
            /// fallback.
            /// </summary>
            private MailItemRecipient getSmtpAddress(bool withListsEnumerated)
            {
                var userType = providerObject.AddressEntryUserType;
                switch (userType)
                {
                    case OlAddressEntryUserType.olExchangeUserAddressEntry:
                    case OlAddressEntryUserType.olExchangePublicFolderAddressEntry:
                    case OlAddressEntryUserType.olExchangeAgentAddressEntry:
                    case OlAddressEntryUserType.olExchangeOrganizationAddressEntry:
                    case OlAddressEntryUserType.olExchangeRemoteUserAddressEntry:
                        _ExchangeUser exchangeUser = null;
                        try
                        {
                            exchangeUser = providerObject.GetExchangeUser();
                            if (exchangeUser != null)
                            {
                                var exchangeUserAddressProvider = Factories.AddressProvider.Create(exchangeUser);
                                return withListsEnumerated ? exchangeUserAddressProvider.GetSmtpAddressWithListsEnumerated() : exchangeUserAddressProvider.GetSmtpAddress();
                            }
                        }
                        finally { if (exchangeUser != null) { COMHelper.ReleaseComObject(exchangeUser); } }
                        break;
                    case OlAddressEntryUserType.olOutlookContactAddressEntry:
                        _ContactItem contact = null;
                        try
                        {
                            contact = providerObject.GetContact();
                            if (contact != null)
                            {
                                // The entry itself is passed as the parent, because the contact
                                // provider needs its Type and Address to pick the matching email
                                // slot.
                                var contactAddressProvider = Factories.AddressProvider.Create(contact, providerObject);
                                return withListsEnumerated ? contactAddressProvider.GetSmtpAddressWithListsEnumerated() : contactAddressProvider.GetSmtpAddress();
                            }
                        }
                        finally { if (contact != null) { COMHelper.ReleaseComObject(contact); } }
                        break;
                    case OlAddressEntryUserType.olExchangeDistributionListAddressEntry:
                        _ExchangeDistributionList exchangeDistributionList = null;
                        try
                        {
                            exchangeDistributionList = providerObject.GetExchangeDistributionList();
                            if (exchangeDistributionList != null)
                            {
                                var distributionListAddressProvider = Factories.AddressProvider.Create(exchangeDistributionList);
                                return withListsEnumerated ? distributionListAddressProvider.GetSmtpAddressWithListsEnumerated() : distributionListAddressProvider.GetSmtpAddress();
                            }
                        }
                        finally { if (exchangeDistributionList != null) { COMHelper.ReleaseComObject(exchangeDistributionList); } }
                        break;
                    case OlAddressEntryUserType.olOutlookDistributionListAddressEntry:
                        var members = providerObject.Members;
                        try
                        {
                            // The entry is passed as the parent so the list's name and type label
                            // the result.
                            var membersAddressProvider = Factories.AddressProvider.Create(members, providerObject);
                            return withListsEnumerated ? membersAddressProvider.GetSmtpAddressWithListsEnumerated() : membersAddressProvider.GetSmtpAddress();
                        }
                        finally { if (members != null) { COMHelper.ReleaseComObject(members); } }
                }
                // Reached for user types not listed above, or when a conversion returned null.
                return GetAddressEntryDefaultAddress(providerObject);
            }
            /// <summary>
            /// Tries Address first, then GetPrSmtpAddress, then ParseSmtpAddress on Name, and
            /// throws if the last attempt is still not a valid email address. Name, Type and
            /// TypeName always come from the entry itself.
            /// </summary>
            public static MailItemRecipient GetAddressEntryDefaultAddress(AddressEntry addressEntry)
            {
                var mailRecipient = new MailItemRecipient
                {
                    Name = addressEntry.Name,
                    Type = (int)addressEntry.AddressEntryUserType,
                    TypeName = addressEntry.Type
                };
                var smtpAddress = addressEntry.Address;
                if (!smtpAddress.IsEmailAddress())
                {
                    smtpAddress = addressEntry.GetPrSmtpAddress();
                    if (!smtpAddress.IsEmailAddress())
                    {
                        smtpAddress = mailRecipient.Name.ParseSmtpAddress();
                        smtpAddress.ThrowIfInvalidEmailAddress();
                    }
                }
                mailRecipient.SmtpAddress = smtpAddress;
                return mailRecipient;
            }
        }
        /// <summary>
        /// Resolves a contact by finding which of its three email slots matches the parent entry's
        /// address, then looking up the entry ID stored for that slot.
        /// </summary>
        private class ContactItemAddressProvider : ProviderBase<_ContactItem>
        {
            private const string
                EMAIL1_ENTRY_ID_SCHEMA = "http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80850102",
                EMAIL2_ENTRY_ID_SCHEMA = "http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80950102",
                EMAIL3_ENTRY_ID_SCHEMA = "http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80A50102";
            private readonly AddressEntry parentAddressEntry;
            internal ContactItemAddressProvider(_ContactItem providerObject, params object[] additionalParameters)
                : base(providerObject)
            {
                parentAddressEntry = additionalParameters.FirstOrDefault() as AddressEntry;
                if (parentAddressEntry == null)
                {
                    throw new Exception("The parent AddressEntry of the _ContactItem was not provided.");
                }
            }
            public override MailItemRecipient GetSmtpAddress()
            {
                return getSmtpAddress(withListsEnumerated: false);
            }
            public override MailItemRecipient GetSmtpAddressWithListsEnumerated()
            {
                return getSmtpAddress(withListsEnumerated: true);
            }
            private MailItemRecipient getSmtpAddress(bool withListsEnumerated)
            {
                // A parent of type "EX", in any letter case, is looked up as an address entry;
                // every other type is looked up as a recipient.
                return string.Compare(parentAddressEntry.Type, "EX", StringComparison.OrdinalIgnoreCase) == 0 ? getAddressForTypeEx(withListsEnumerated) : getFromAddressEntryForDefault(withListsEnumerated);
            }
            /// <summary>
            /// The stored entry ID is opened through the parent's session and handed back to the
            /// factory; a missing entry throws with the ID in the message.
            /// </summary>
            private MailItemRecipient getAddressForTypeEx(bool withListsEnumerated)
            {
                NameSpace session = null;
                AddressEntry addressEntry = null;
                try
                {
                    var addressEntryId = getEntryIdMatchingAddress(parentAddressEntry.Address);
                    session = parentAddressEntry.Session;
                    addressEntry = session.GetAddressEntryFromID(addressEntryId);
                    if (addressEntry != null)
                    {
                        var addressProvider = Factories.AddressProvider.Create(addressEntry);
                        return withListsEnumerated ? addressProvider.GetSmtpAddressWithListsEnumerated() : addressProvider.GetSmtpAddress();
                    }
                    throw new Exception("No AddressEntry could be found for EntryId '" + addressEntryId + "'");
                }
                finally
                {
                    if (addressEntry != null) { COMHelper.ReleaseComObject(addressEntry); }
                    if (session != null) { COMHelper.ReleaseComObject(session); }
                }
            }
            /// <summary>
            /// Same lookup as the EX path, but the entry ID is opened as a Recipient, which the
            /// recipient provider resolves before reading its address.
            /// </summary>
            private MailItemRecipient getFromAddressEntryForDefault(bool withListsEnumerated)
            {
                NameSpace session = null;
                Recipient recipient = null;
                try
                {
                    var recipientId = getEntryIdMatchingAddress(parentAddressEntry.Address);
                    session = parentAddressEntry.Session;
                    recipient = session.GetRecipientFromID(recipientId);
                    if (recipient != null)
                    {
                        var addressProvider = Factories.AddressProvider.Create(recipient);
                        return withListsEnumerated ? addressProvider.GetSmtpAddressWithListsEnumerated() : addressProvider.GetSmtpAddress();
                    }
                    throw new Exception("No Recipient could be found for EntryId '" + recipientId + "'");
                }
                finally
                {
                    if (recipient != null) { COMHelper.ReleaseComObject(recipient); }
                    if (session != null) { COMHelper.ReleaseComObject(session); }
                }
            }
            /// <summary>
            /// Compares the address with Email1Address, Email2Address and Email3Address in that
            /// order, ignoring case, and reads the entry ID stored for the first match. No match,
            /// or a missing value, throws.
            /// </summary>
            private string getEntryIdMatchingAddress(string address)
            {
                _PropertyAccessor propertyAccessor = null;
                try
                {
                    propertyAccessor = providerObject.PropertyAccessor;
                    if (propertyAccessor != null)
                    {
                        object entryId = null;
                        if (string.Compare(address, providerObject.Email1Address, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            entryId = propertyAccessor.GetProperty(EMAIL1_ENTRY_ID_SCHEMA);
                        }
                        else if (string.Compare(address, providerObject.Email2Address, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            entryId = propertyAccessor.GetProperty(EMAIL2_ENTRY_ID_SCHEMA);
                        }
                        else if (string.Compare(address, providerObject.Email3Address, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            entryId = propertyAccessor.GetProperty(EMAIL3_ENTRY_ID_SCHEMA);
                        }
                        if (entryId != null)
                        {
                            // The binary entry ID is turned into the string form that
                            // GetAddressEntryFromID and GetRecipientFromID accept.
                            return propertyAccessor.BinaryToString(entryId);
                        }
                    }
                    throw new Exception("No matching EntryId could be found for address '" + address + "'");
                }
                finally
                {
                    if (propertyAccessor != null) { COMHelper.ReleaseComObject(propertyAccessor); }
                }
            }
        }
        /// <summary>
        /// Resolves an Exchange user through a chain of fallbacks; a user has no members, so both
        /// public methods give the same result.
        /// </summary>
        private class ExchangeUserAddressProvider : ProviderBase<_ExchangeUser>
        {
            internal ExchangeUserAddressProvider(_ExchangeUser providerObject)
                : base(providerObject)
            { }
            public override MailItemRecipient GetSmtpAddress()
            {
                var userType = providerObject.AddressEntryUserType;
                var mailRecipient = new MailItemRecipient
                {
                    Name = providerObject.Name,
                    Type = (int)userType,
                    TypeName = providerObject.Type,
                    SmtpAddress = providerObject.PrimarySmtpAddress,
                };
                // Falls back to the first SMTP proxy address, then to a recipient created from the
                // user's name. Only the last step throws when it still finds no valid address.
                if (!mailRecipient.SmtpAddress.IsEmailAddress())
                {
                    mailRecipient.SmtpAddress = getPrimaryExchangeProxyAddress();
                    if (!mailRecipient.SmtpAddress.IsEmailAddress())
                    {
                        // The whole recipient is replaced, so Name, Type and TypeName then come
                        // from the entry the created recipient resolves to.
                        mailRecipient = getPrimarySmtpAddressByCreatingRecipient();
                        mailRecipient.SmtpAddress.ThrowIfInvalidEmailAddress();
                    }
                }
                return mailRecipient;
            }
            public override MailItemRecipient GetSmtpAddressWithListsEnumerated()
            {
                return GetSmtpAddress();
            }
            private string getPrimaryExchangeProxyAddress()
            {
                string address = string.Empty;
                _PropertyAccessor propertyAccessor = null;
                try
                {
                    if (providerObject != null)
                    {
                        propertyAccessor = providerObject.PropertyAccessor;
                        // Same "SMTP:" prefix scan as the distribution-list version, but the
                        // property is read through GetPropertyNoThrow.
                        if ((propertyAccessor?.GetPropertyNoThrow(Redemption.MAPITags.PR_EMS_AB_PROXY_ADDRESSES)) is string[] proxyAddresses)
                        {
                            foreach (string proxyAddress in proxyAddresses)
                            {
                                if (proxyAddress?.IndexOf("SMTP:", StringComparison.Ordinal) != 0) { continue; }
                                address = proxyAddress.Substring(5);
                                break;
                            }
                        }
                    }
                }
                finally
                {
                    if (propertyAccessor != null) { COMHelper.ReleaseComObject(propertyAccessor); }
                }
                return address;
            }
            /// <summary>
            /// Creates a recipient from the user's display name in the user's session and reads its
            /// address entry's default address. The three COM objects are released in reverse order
            /// of acquisition.
            /// </summary>
            private MailItemRecipient getPrimarySmtpAddressByCreatingRecipient()
            {
                Recipient recipient = null;
                NameSpace session = null;
                AddressEntry addressEntry = null;
                try
                {
                    session = providerObject.Session;
                    recipient = session?.CreateRecipient(providerObject.Name);
                    addressEntry = recipient?.AddressEntry;
                    return AddressEntryAddressProvider.GetAddressEntryDefaultAddress(addressEntry);
                }
                finally
                {
                    if (addressEntry != null) { COMHelper.ReleaseComObject(addressEntry); }
                    if (recipient != null) { COMHelper.ReleaseComObject(recipient); }
                    if (session != null) { COMHelper.ReleaseComObject(session); }
                }
            }
        }
        /// <summary>
        /// Resolves a mail item recipient through its address entry; errors are returned as a
        /// correction record instead of being thrown.
        /// </summary>
        private class RecipientAddressProvider : ProviderBase<Recipient>
        {
            internal RecipientAddressProvider(Recipient recipient)
                : base(recipient)
            { }
            public override MailItemRecipient GetSmtpAddress()
            {
                return getSmtpAddress(false);
            }
            public override MailItemRecipient GetSmtpAddressWithListsEnumerated()
            {
                return getSmtpAddress(true);
            }
            private MailItemRecipient getSmtpAddress(bool withListsEnumerated)
            {
                AddressEntry addressEntry = null;
                try
                {
                    // The recipient is resolved before its AddressEntry is read. Either step
                    // failing lands in the catch below.
                    resolveRecipient();
                    addressEntry = getAddressEntry();
                    var addressProvider = Factories.AddressProvider.Create(addressEntry);
                    return withListsEnumerated ? addressProvider.GetSmtpAddressWithListsEnumerated() : addressProvider.GetSmtpAddress();
                }
                catch (Exception e)
                {
                    // Any failure, including errors from the nested provider, is wrapped with the
                    // method name and flag value and turned into a correction built from the
                    // recipient.
                    var exception = new SmtpAddressNotFoundException($"{GetType().Name}.{nameof(GetSmtpAddress)}({nameof(withListsEnumerated)}:{withListsEnumerated}) - SMTP Address not found.", e);
                    return providerObject.ToAddressCorrection(exception);
                }
                finally { if (addressEntry != null) { COMHelper.ReleaseComObject(addressEntry); } }
            }
            private void resolveRecipient()
            {
                try
                {
                    // Resolve runs only for recipients not yet resolved, and any error is rethrown
                    // with this method's name for the caller's catch.
                    if (!providerObject.Resolved)
                    {
                        providerObject.Resolve();
                    }
                }
                catch (Exception e)
                {
                    throw new Exception($"{GetType().Name}.{nameof(resolveRecipient)} - Could not resolve the recipient!", e);
                }
            }
            private AddressEntry getAddressEntry()
            {
                try
                {
                    // A null AddressEntry is turned into an exception so the caller's catch
                    // reports it like any other failure.
                    return providerObject.AddressEntry ?? throw new Exception("The AddressEntry cannot be null.");
                }
                catch (Exception e)
                {
                    throw new Exception($"{GetType().Name}.{nameof(getAddressEntry)} - Could not get the AddressEntry!", e);
                }
            }
        }
    }
    /// <summary>
    /// Holds the Outlook object a provider works on; each derived provider supplies both lookups.
    /// </summary>
    public abstract class ProviderBase<T> : IAddressProvider
    {
        protected readonly T providerObject;
        public abstract MailItemRecipient GetSmtpAddress();
        public abstract MailItemRecipient GetSmtpAddressWithListsEnumerated();
        protected ProviderBase(T providerObject)
        {
            // Comparing a generic T with null checks reference and nullable types; for a
            // non-nullable value type the test is always false.
            if (providerObject == null) {throw new ArgumentNullException("providerObject", "The providerObject may not be null for a ProviderBase");}
            this.providerObject = providerObject;
        }
    }
   
}
