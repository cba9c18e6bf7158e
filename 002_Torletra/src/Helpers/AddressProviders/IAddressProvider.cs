/*
 * A provider yields a MailItemRecipient, with or without lists enumerated. A generic factory
 * builds one for any object plus extra constructor arguments.
 */
using Microsoft.Office.Interop.Outlook;
using Torletra.Exceptions;
using Torletra.Models;

namespace Torletra.Helpers.AddressProviders
{
    public interface IAddressProvider
    {
        MailItemRecipient GetSmtpAddress();
        MailItemRecipient GetSmtpAddressWithListsEnumerated();

    }

    public interface IAddressProviderFactory
    {
        IAddressProvider Create<T>(T forObject, params object[] additionalConstructorParameters);
    }
}
