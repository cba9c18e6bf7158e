/*
 * Two send-side filters share one message and its LastException. The first renders the visible
 * invitation and appends a hidden container of HTML-encoded lines; these carry this message's
 * base64 TDF, the thread's earlier TDFs and, optionally, search tokens. The second parses that
 * body back and checks it. Each filter does nothing once an earlier step has recorded an
 * exception, and records its own failures there instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Torletra.EncryptedSearch;
using Torletra.Json.Outlook;
using Torletra.Pipelines.Filters;
using Torletra.Pipelines.Filters.ParseHtml;
using Torletra.Pipelines.Messages;
using Torletra.Util;

namespace Torletra.Pipelines
{
    /// <summary>
    /// Builds the body that is sent: the mail template (the sender's welcome message and the
    /// secure link) followed by the secure container that carries the TDF of this message and of
    /// the earlier messages of the thread, and the search tokens of its words when the sender
    /// indexes encrypted mail.
    /// </summary>
    public class SerializeTdfToBase64AndCreateFinalHtml : IAsyncFilter<ProcessSecureContainersOutlookSendMsg>
    {
        /// <summary>
        /// Goes into the first line of the container and matches the 1.2.0 format that
        /// SecureEmailFormat builds on.
        /// </summary>
        public const string SecureEmailVersion = "1.2.0";

        public Task ProcessAsync(ProcessSecureContainersOutlookSendMsg msg)
        {
            if (msg.LastException != null) return Task.CompletedTask;
            try
            {
                // A one-time intro given for this send overrides the account's saved welcome
                // message.
                var welcomeMessage = !string.IsNullOrEmpty(msg.PersonalIntroSingleUsage) ? msg.PersonalIntroSingleUsage : msg.SenderUserSetting?.WelcomeMessage;
                // The welcome text is HTML-encoded and its CRLF line breaks become <br>. An empty
                // welcome text becomes null.
                var model = new Dictionary<string, string>
                {
                    { "welcomeMessage", string.IsNullOrEmpty(welcomeMessage) ? null : WebUtility.HtmlEncode(welcomeMessage).Replace("\r\n", "<br>") },
                    { "senderName", msg.SenderName },
                    { "senderEmail", msg.SenderSmtpAddress },
                    { "secureLink", msg.MicroTdfUrl }
                };
                var invitation = EmailTemplateManager.Instance.RenderTemplate(model, msg.EmailTemplate);

                var tdf = msg.CreateTdfMsg.TrustedDataFormat;
                var container = new StringBuilder();
                // The 1px white text keeps the container from being read in the displayed body
                // while it stays in the HTML.
                container.Append("<div class=\"torletra-secure-container\" style=\"line-height: 1px; font-size: 1px; color: rgb(255, 255, 255);\">");
                AppendPre(container, "Torletra Secure Email: v" + SecureEmailVersion);
                AppendPre(container, "Message ID: " + tdf.PolicyUUID);
                var metadata = JsonConvert.SerializeObject(new SecureContainerMetadataJson { RemoteContentLink = msg.MicroTdfUrl });
                AppendPre(container, "Torletra Metadata: " + Convert.ToBase64String(Encoding.UTF8.GetBytes(metadata)));
                // This message's TDF goes first. Then comes every protected message of the
                // containers parsed from the earlier body, copied unchanged, so the thread's
                // history travels along.
                AppendMessage(container, tdf.Identifier, Convert.ToBase64String(Encoding.UTF8.GetBytes(tdf.SerializeToString())));
                foreach (var previous in msg.ParseHtmlMsg?.SecureMessageContainers?.SelectMany(c => c.SecureMessages) ?? Enumerable.Empty<SecureMessage>())
                    AppendMessage(container, previous.MessageId, previous.Base64);
                // The search tokens of the message's words, which Outlook's search finds the mail by.
                var searchKey = msg.SearchKeyBytesOverride ?? msg.SenderUserSetting?.SearchKeyBytes;
                // Tokens are added only when the account may index encrypted mail and a search key
                // is present. The override key is used in place of the account's key when set.
                if (msg.SenderUserSetting?.CanIndexEncryptedEmails == true && !searchKey.IsNullOrEmpty())
                    AppendPre(container, "--- START TORLETRA SEARCH TOKENS --- "
                                         + string.Join(" ", EncryptedSearchManager.Instance.GenerateSearchTokens(msg.CreateTdfMsg.Payload, searchKey))
                                         + " --- END TORLETRA SEARCH TOKENS ---");
                container.Append("</div>");

                // The body is set only when every step above has succeeded. On an exception it
                // keeps whatever value it had before.
                msg.FinalHtmlBody = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"></head><body>"
                                    + invitation + container + "</body></html>";
            }
            catch (Exception ex)
            {
                msg.LastException = ex;
            }
            return Task.CompletedTask;
        }

        private static void AppendMessage(StringBuilder container, string messageId, string base64Tdf)
        {
            // Writes one line per protected message, in the form "--- START PROTECTED MESSAGE TDF
            // id --- base64 --- END PROTECTED MESSAGE ---".
            AppendPre(container, $"--- START PROTECTED MESSAGE TDF {messageId} --- {base64Tdf} --- END PROTECTED MESSAGE ---");
        }

        private static void AppendPre(StringBuilder container, string line)
        {
            // Each line is HTML-encoded and wrapped in its own pre element. Base64 text passes
            // through the encoding unchanged.
            container.Append("<div><pre>").Append(WebUtility.HtmlEncode(line)).Append("</pre></div>");
        }
    }

    /// <summary>Checks that the final body parses back to a secure container holding this message.</summary>
    public class ValidateFinalHtml : IAsyncFilter<ProcessSecureContainersOutlookSendMsg>
    {
        public Task ProcessAsync(ProcessSecureContainersOutlookSendMsg msg)
        {
            if (msg.LastException != null) return Task.CompletedTask;
            try
            {
                // Round-trips the final body through ParseHtml, so a body that the parser cannot
                // read back is caught here.
                var policyUuid = msg.CreateTdfMsg?.TrustedDataFormat?.PolicyUUID;
                var parse = new ParseHtml { Msg = { Html = msg.FinalHtmlBody } };
                parse.Execute();
                var container = parse.Msg.SecureMessageContainers.FirstOrDefault();
                // The check passes only when the first container's root id equals the policy UUID,
                // ignoring case, and at least one of its messages decodes to a TDF with that UUID.
                // Bad base64 throws while decoding and is caught below.
                if (container == null
                    || !string.Equals(container.RootMessageUUID, policyUuid, StringComparison.OrdinalIgnoreCase)
                    || container.SecureMessages.All(m => !string.Equals(m.Tdf.PolicyUUID, policyUuid, StringComparison.OrdinalIgnoreCase)))
                    throw new InvalidOperationException("The final HTML body does not hold the secure container of policy " + policyUuid + ".");
            }
            catch (Exception ex)
            {
                msg.LastException = ex;
                // Clearing the body means no body that failed the check is left on the message.
                msg.FinalHtmlBody = null;
            }
            return Task.CompletedTask;
        }
    }
}
