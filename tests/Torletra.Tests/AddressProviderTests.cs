using System.Linq;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Interop.Outlook.InMemory;
using Torletra.Models;
using Xunit;

namespace Torletra.Tests
{
    public class AddressProviderTests
    {
        [Fact]
        public void RecipientsBecomeSmtpAddressesListsAreEnumeratedAndUnknownNamesNeedCorrection()
        {
            var outlook = new OutlookApplication("Alice", "alice@example.com");
            var session = outlook.Session;
            session.AddToAddressBook(new OutlookAddressEntry(session, "Bob Exchange", "bob@example.com", OlAddressEntryUserType.olExchangeUserAddressEntry));
            var team = new OutlookAddressEntry(session, "Team", null, OlAddressEntryUserType.olOutlookDistributionListAddressEntry,
                new[] { session.Resolve("carol@example.com"), session.Resolve("Bob Exchange") });
            session.AddToAddressBook(team);
            var mail = (MailItem)outlook.CreateItem(OlItemType.olMailItem);
            mail.To = "\"dave@example.com\"; Bob Exchange; Team; Unknown Person";

            var resolved = mail.Recipients.Cast<Recipient>().Select(r => Factories.AddressProvider.Create(r).GetSmtpAddressWithListsEnumerated()).ToList();

            Assert.Equal("dave@example.com", resolved[0].SmtpAddress);
            Assert.Equal("bob@example.com", resolved[1].SmtpAddress);
            Assert.Equal((int)OlAddressEntryUserType.olExchangeUserAddressEntry, resolved[1].Type);
            Assert.Equal(new[] { "carol@example.com", "bob@example.com" }, resolved[2].Members.Select(m => m.SmtpAddress));
            var correction = Assert.IsType<AddressCorrection>(resolved[3]);
            Assert.False(correction.IsCorrected);
            Assert.Equal("Unknown Person", correction.Name);
            Assert.Contains(correction.AddressNotFoundException.AdditionalData, d => (string)d.Key == "Recipient.Name" && (string)d.Value == "Unknown Person");
        }
    }
}
