using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Torletra.Json.Outlook;
using Torletra.Pipelines;
using Torletra.Services;
using Xunit;

namespace Torletra.Tests
{
    /// <summary>
    /// Round trips through the send and read pipelines against StandIn.Host. The body is kept in
    /// one constant so reads can be checked for the exact text that was sent.
    /// </summary>
    public class SendReadTests
    {
        private const string Body = "<p>The <b>merger</b> closes on Friday.</p>";

        /// <summary>
        /// xUnit builds a new instance for every test, so the service URIs point at StandIn.Host
        /// before each test's first call.
        /// </summary>
        public SendReadTests()
        {
            StandIn.Use();
        }

        /// <summary>
        /// Overload for a mail without attachment policies. Children stays null, so
        /// ConfigPolicy.Children keeps what the pipeline sets.
        /// </summary>
        internal static Task<ProcessSecureContainersOutlookSendMsg> Send(UserSettingsOutlook sender, string recipient, string activeEnd = null, params string[] authorizations) =>
            Send(sender, recipient, activeEnd, null, authorizations);

        /// <summary>
        /// Sends one mail to a single recipient who is never Bcc, since both address lists hold
        /// only that recipient. The first item of PolicyExpirations is always null here; only
        /// activeEnd varies.
        /// </summary>
        internal static async Task<ProcessSecureContainersOutlookSendMsg> Send(UserSettingsOutlook sender, string recipient, string activeEnd, IList<string> children, params string[] authorizations)
        {
            var send = new ProcessSecureContainersOutlookSend
            {
                Msg =
                {
                    OriginalHtmlBody = "<html><head></head><body>" + Body + "</body></html>",
                    Subject = "Merger",
                    SenderName = "Sender",
                    SenderSmtpAddress = sender.UserId,
                    SenderUserSetting = sender,
                    SmtpAddresses = new List<string> { recipient },
                    SmtpAddressesExcludingBcc = new List<string> { recipient },
                    PolicyAuthorizations = authorizations.ToList(),
                    PolicyExpirations = Tuple.Create<string, string>(null, activeEnd),
                    PersonalIntroSingleUsage = "Read this today."
                }
            };
            // The attachment test relies on these child policy uuids to see the attachment
            // deactivated together with the mail.
            if (children != null) send.Msg.ConfigPolicy.Children = children;
            await send.ExecuteAsync();
            // A failed send stops the test here rather than at a later assertion on FinalHtmlBody.
            Assert.Null(send.Msg.LastException);
            return send.Msg;
        }

        /// <summary>
        /// Returns the rewritten document as one HTML string, which is what the assertions search.
        /// </summary>
        internal static async Task<string> Read(string finalHtml, UserSettingsOutlook reader) =>
            (await ReadMsg(finalHtml, reader)).ParseHtmlMsg.ParsedHtmlDocument.DocumentNode.OuterHtml;

        /// <summary>The body read as the reading pane reads it.</summary>
        internal static async Task<ProcessSecureContainersOutlookReadMsg> ReadMsg(string finalHtml, UserSettingsOutlook reader)
        {
            // The html is parsed first. The reader's settings then go on the parsed message, which
            // is what the read step receives.
            var parse = new ParseHtml { Msg = { Html = finalHtml } };
            parse.Execute();
            parse.Msg.UserSettingsCollection = new List<UserSettingsOutlook> { reader };
            // Same subject as Send uses.
            var read = new ProcessSecureContainersOutlookRead { Msg = { ParseHtmlMsg = parse.Msg, Subject = "Merger" } };
            await read.ExecuteAsync();
            return read.Msg;
        }

        [Fact]
        public async Task SentMailIsReadBackByTheRecipient()
        {
            var alice = StandIn.Alice();
            // UTC to whole seconds with a trailing Z. The policy check below compares the stored
            // ActiveEnd with this exact string, so the server must echo it unchanged.
            var end = DateTime.UtcNow.AddDays(7).ToString("yyyy-MM-ddTHH:mm:ssZ");
            var sent = await Send(alice, "bob@example.com", end, "watermark");

            Assert.Contains("Read this today.", sent.FinalHtmlBody);
            Assert.Contains("--- START PROTECTED MESSAGE TDF", sent.FinalHtmlBody);
            // The URL sits HTML-encoded in the body, so a search for the raw URL could miss it
            // when it holds characters such as &.
            Assert.Contains(System.Net.WebUtility.HtmlEncode(sent.MicroTdfUrl), sent.FinalHtmlBody);
            var policy = await new AcmService(alice).GetPolicyAsync(sent.CreateTdfMsg.Policy.Uuid);
            Assert.Equal("alice@example.com", policy.Owner);
            Assert.Equal(new[] { "bob@example.com" }, policy.SimplePolicy.EmailUsers);
            Assert.Equal(new[] { "watermark" }, policy.SimplePolicy.Authorizations);
            Assert.Equal(end, policy.SimplePolicy.ActiveEnd);

            var page = await Read(sent.FinalHtmlBody, StandIn.Bob());
            Assert.Contains(Body, page);
            Assert.Contains("torletra-enabled", page);
            Assert.Contains("disableforward", page);
            // A body that lost its html element on the way still reads.
            var bare = "<!DOCTYPE html>" + sent.FinalHtmlBody.Replace("<html>", "").Replace("</html>", "");
            Assert.Contains(Body, await Read(bare, StandIn.Bob()));
        }

        [Fact]
        public async Task OwnerRevokesAndReenablesAMailWithItsAttachment()
        {
            var alice = StandIn.Alice();
            var attachment = await Torletra.Util.TdfUtils.CreateTdfVersion2(System.Text.Encoding.UTF8.GetBytes("plan"), "plan.txt", alice.UserId, new List<string> { "bob@example.com" }, alice);
            var attachmentPolicy = Torletra.Util.TdfUtils.GetUuidFromRemoteKeyUri(attachment.GetWrappedKeyInfo().RemoteKeyUri);
            // The attachment's policy is a child of the mail's policy, which is why deactivating
            // the mail also reports the attachment as deactivated below.
            var sent = await Send(alice, "bob@example.com", null, new[] { attachmentPolicy }, "forward");
            Assert.Contains(Body, await Read(sent.FinalHtmlBody, StandIn.Bob()));
            // The owner reads her own sent mail with the same result as the recipient.
            Assert.Contains(Body, await Read(sent.FinalHtmlBody, alice));

            var policy = sent.CreateTdfMsg.Policy;
            // The Policy object from the send is changed and sent back whole.
            policy.SimplePolicy.State = "deactivated";
            Assert.True(await new AcmService(alice).UpdatePolicyAsync(policy));
            Assert.Contains("torletra-disabled", await Read(sent.FinalHtmlBody, StandIn.Bob()));
            Assert.Equal("deactivated", (await new AcmService(alice).GetContractAsync(policy.Uuid)).Result.State);
            // For the attachment, the server answers bob with a result carrying the reason, not a
            // thrown exception.
            Assert.Equal("deactivated", (await new AcmService(StandIn.Bob()).GetContractAsync(attachmentPolicy)).Result.GooleApiException.RequestError.Reason);

            // The owner can undo the deactivation, and the body reads again.
            policy.SimplePolicy.State = "active";
            Assert.True(await new AcmService(alice).UpdatePolicyAsync(policy));
            Assert.Contains(Body, await Read(sent.FinalHtmlBody, StandIn.Bob()));
        }

        [Fact]
        public async Task ReadPageDefinesThePaneScriptsAndItsChipsCallTheAddin()
        {
            var sent = await Send(StandIn.Alice(), "bob@example.com");
            var page = await Read(sent.FinalHtmlBody, StandIn.Bob());
            Assert.Contains("function GetBodyToAutoLinked()", page);
            Assert.Contains("function StartExpirationTimers()", page);
            // The chip is built from resources, not from a read. Its onclick takes data-tdo-id
            // from the parent node, so the chip only works inside an element that carries that
            // attribute.
            var chip = TorletraApisResources.GetAttachmentChipHtml("tdo-1", "https://content/", "file.png", "plan.txt", "1 KB", false, "https://preview/");
            Assert.Contains("onclick=\"window.external.CallAction(this.parentNode.getAttribute('data-tdo-id'),this.href);return false;\"", chip);
        }

        [Fact]
        public async Task RevokedExpiredAndUnauthorizedReadsGetTheirPages()
        {
            var alice = StandIn.Alice();
            var sent = await Send(alice, "bob@example.com", null, "forward");
            sent.CreateTdfMsg.Policy.SimplePolicy.State = "revoked";
            Assert.True(await new AcmService(alice).UpdatePolicyAsync(sent.CreateTdfMsg.Policy));
            var revoked = await Read(sent.FinalHtmlBody, StandIn.Bob());
            // Contains is case-sensitive, so the capitalised subject "Merger" cannot match. Only
            // the lowercase word from Body can, which proves no body text reached the page.
            Assert.DoesNotContain("merger", revoked);
            Assert.Contains("torletra-disabled", revoked);
            Assert.Contains("for help with access issues.", revoked);

            // The end lies five minutes in the past at send time, so the mail is already expired
            // when it is read.
            var past = await Send(alice, "bob@example.com", DateTime.UtcNow.AddMinutes(-5).ToString("yyyy-MM-ddTHH:mm:ssZ"), "forward");
            var expired = await Read(past.FinalHtmlBody, StandIn.Bob());
            Assert.DoesNotContain("merger", expired);
            Assert.Contains("You do not currently have access to this secure email. Contact the sender to request access.", expired);

            // Dave is not on the policy. His page names him in upper case.
            var notForDave = await Read(past.FinalHtmlBody, StandIn.Dave());
            Assert.DoesNotContain("merger", notForDave);
            Assert.Contains("DAVE@EXAMPLE.COM Contact the sender to request access.", notForDave);
        }
    }
}
