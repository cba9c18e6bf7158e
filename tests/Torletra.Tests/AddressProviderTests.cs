/*
 * Checks recipient resolution and mail capture against the in-memory Outlook model alone, without
 * the host. The first test resolves four kinds of recipient from one To line through
 * AddressProvider: a quoted address, an Exchange address book entry, a distribution list whose
 * members are listed, and a name found nowhere, which becomes an AddressCorrection. The second
 * test captures a mail in two passes with complementary flags and checks the combined result,
 * including a Bcc recipient kept apart from To and CC.
 */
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
            // An Exchange entry resolves to its SMTP address and keeps its user type.
            session.AddToAddressBook(new OutlookAddressEntry(session, "Bob Exchange", "bob@example.com", OlAddressEntryUserType.olExchangeUserAddressEntry));
            // The list's members are one address and one name that resolves through the address
            // book, so enumerating it must resolve both.
            var team = new OutlookAddressEntry(session, "Team", null, OlAddressEntryUserType.olOutlookDistributionListAddressEntry,
                new[] { session.Resolve("carol@example.com"), session.Resolve("Bob Exchange") });
            session.AddToAddressBook(team);
            var mail = (MailItem)outlook.CreateItem(OlItemType.olMailItem);
            // The four recipients keep this order, which the indexes below rely on.
            mail.To = "\"dave@example.com\"; Bob Exchange; Team; Unknown Person";

            var resolved = mail.Recipients.Cast<Recipient>().Select(r => Factories.AddressProvider.Create(r).GetSmtpAddressWithListsEnumerated()).ToList();

            Assert.Equal("dave@example.com", resolved[0].SmtpAddress);
            Assert.Equal("bob@example.com", resolved[1].SmtpAddress);
            Assert.Equal((int)OlAddressEntryUserType.olExchangeUserAddressEntry, resolved[1].Type);
            Assert.Equal(new[] { "carol@example.com", "bob@example.com" }, resolved[2].Members.Select(m => m.SmtpAddress));
            // A name with no match gives an uncorrected AddressCorrection whose exception data
            // records the name.
            var correction = Assert.IsType<AddressCorrection>(resolved[3]);
            Assert.False(correction.IsCorrected);
            Assert.Equal("Unknown Person", correction.Name);
            Assert.Contains(correction.AddressNotFoundException.AdditionalData, d => (string)d.Key == "Recipient.Name" && (string)d.Value == "Unknown Person");
        }

        [Fact]
        public void MailIsCapturedInPartsAndBccIsKeptApart()
        {
            var outlook = new OutlookApplication("Alice", "alice@example.com");
            var mail = (MailItem)outlook.CreateItem(OlItemType.olMailItem);
            mail.To = "bob@example.com";
            mail.CC = "carol@example.com";
            mail.BCC = "dave@example.com";
            mail.Subject = "Plans";
            mail.HTMLBody = "<p>the plan</p>";
            var file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "plan.txt");
            System.IO.File.WriteAllText(file, "top secret");
            mail.Attachments.Add(file);

            // The first pass takes only subject and recipients, so the data built from it has no
            // attachments yet.
            var first = CaptureMailItemFlags.Subject | CaptureMailItemFlags.Recipients;
            var captured = COMHelper.CaptureMailItem(mail, first, false);
            Assert.Empty(COMHelper.GetEmailDataFromCapturedMailItem(captured).Attachments);
            // The second pass extends the same capture with every other flag, found by XOR-ing all
            // bits with the first set.
            captured = COMHelper.CaptureMailItem(mail, captured, (CaptureMailItemFlags)uint.MaxValue ^ first, false);
            var email = COMHelper.GetEmailDataFromCapturedMailItem(captured);

            Assert.Equal("Plans", email.Subject);
            Assert.Equal("alice@example.com", email.SenderEmail);
            Assert.Equal(new[] { "bob@example.com", "carol@example.com", "dave@example.com" }, captured.GetAllRecipientSmtpAddresses());
            // The filter keeps recipients with any type bit besides Bcc: a To recipient is kept,
            // while a recipient whose only bit is Bcc gives 0 and is dropped.
            Assert.Equal(new[] { "bob@example.com", "carol@example.com" }, captured.GetAllRecipientSmtpAddresses(r => (r.Type & ~CapturedRecipientType.Bcc) > 0));
            Assert.Equal(new[] { "dave@example.com" }, email.Bcc);
            Assert.Equal("top secret", System.Text.Encoding.UTF8.GetString(email.Attachments.Single().Data));
            Assert.Contains("the plan", email.Body);
        }
    }
}
