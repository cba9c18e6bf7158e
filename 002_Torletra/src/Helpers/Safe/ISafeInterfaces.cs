using Microsoft.Office.Interop.Outlook;

namespace Torletra.Helpers.Safe
{
    // The Outlook objects as the Safe* wrappers present them: every member swallows failures.
    public interface ISafeSession : _NameSpace { }
    public interface ISafeRecipient : Recipient { }
    public interface ISafeAddressEntry : AddressEntry { }
    public interface ISafeExchangeUser : _ExchangeUser { }
    public interface ISafeContactItem : _ContactItem { }
}
