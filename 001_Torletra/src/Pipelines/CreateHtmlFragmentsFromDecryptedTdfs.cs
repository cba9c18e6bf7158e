/*
 * Turns the decrypted secure-message payloads of one parsed email into display HTML and splices it
 * into that email's document. A first pass builds one styled fragment per processed root message,
 * setting enabled, owner, forward and expiry classes, status text and view events from its
 * contract. A second pass swaps each encrypted container node for its fragment, records
 * thread-root flags and expands message includers through `ResolveEmbeddedMessages`, which uses
 * the `_resolveStack` field. The body is then given a header built from a template, with
 * attachment chips for reattached, remote-content and unencrypted files. Last, the head gets meta
 * tags, the stylesheet and the timer script. The second pass reads the `SecureMessageDiv` values
 * the first pass stores, and the header step reads the preceding-text flags the second pass
 * stores, so the passes must run in this order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using HtmlAgilityPack;
using Torletra.Analytics.Model;
using Torletra.GeneratedClasses.v1_1;
using Torletra.Json.Outlook;
using Torletra.Json.Services;
using Torletra.Models;
using MiteRen.v2.Data;
using Torletra.Pipelines.Filters.ParseHtml;
using Torletra.Pipelines.Messages;
using Torletra.Util;

namespace Torletra.Pipelines
{
    /// <summary>
    /// Pipeline filter that edits the message's parsed document in place; it keeps per-call
    /// recursion state in `_resolveStack`, so one instance carries state while a call runs.
    /// </summary>
    public class CreateHtmlFragmentsFromDecryptedTdfs : Pipelines.Filters.IAsyncFilter<ProcessSecureContainersOutlookReadMsg>
    {
        /// <summary>
        /// Message ids on the current include path of `ResolveEmbeddedMessages`. It is cleared
        /// before each root is resolved, and each id is removed again after its subtree is done, so
        /// it only ever holds the ancestors of the includer being expanded.
        /// </summary>
        private readonly List<string> _resolveStack = new List<string>();

        /// <summary>
        /// Create html fragments from decrypted tdfs that can be injected into the target and modified to simulate torletra messages
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public async Task ProcessAsync(ProcessSecureContainersOutlookReadMsg msg)
        {
            /* create the html fragments */
            foreach (var rootData in msg.ProcessedData.Values)
            {
                // First pass: each entry of ProcessedData gets its own copy of the secure-message
                // template, filled from its TDF and contract and stored on the entry for the
                // second pass.
                var tdf = rootData.Tdf;

                // The template is expected to hold the torletra-body, torletra-disableforward,
                // torletra-expiration and status-label divs that the XPath queries below look up.
                var documentNode = HtmlNode.CreateNode(TorletraApisResources.GetSecureMessageDiv());
                var contract = rootData.Contract;
                var isBase64PayloadEncrypted = tdf.IsBase64PayloadEncrypted();
                // Access counts as active when there is no contract and the payload is plain, or
                // when the contract state is Active. An encrypted payload with no contract is
                // inactive.
                var isAccessActive = (contract == null && !isBase64PayloadEncrypted) || (contract != null && contract.State == StateOption.Active);
                // With no contract the viewer is never treated as owner.
                var isOwner = contract?.IsOwner ?? false;
                // Forwarding is allowed when the contract lists no authorizations at all, or when
                // its list contains "forward". Example: ["view"] gives false, and null gives true.
                var isForwardAllowed = contract?.Authorizations == null || contract.Authorizations.Contains("forward");

                // Only a plain payload has body text to show. An encrypted one keeps the template
                // body, which the class list later marks as disabled.
                if (!isBase64PayloadEncrypted)
                {
                    /* if the contract was undeliverable AND was redacted we won't have any payload to substitute but we still want to display the secure message ui. */
                    var secureDivBody = documentNode.SelectSingleNode("//div[@class='torletra-body']");
                    // The payload bytes are read as UTF-8 HTML text.
                    var tdfMsgText = Encoding.UTF8.GetString(tdf.GetBase64Payload());

                    // wrap the message in a div in case we need to dump styles into the head of the page (which we don't want for reattached pdfs)
                    string wrappedTdfMsgText = $"<div>{tdfMsgText}</div>";
                    // The wrapper gives the message a single root element, so stripping, chip
                    // parsing and serialising all work on the whole message as one node.
                    HtmlNode rootMsgNode = HtmlNode.CreateNode(wrappedTdfMsgText);

                    // remove any script tags and other active content from the body of inbound html emails to prevent injection when having outlook inspect them (vuln found by black duck 3 scan)
                    StripInvalidOrDangerousHtmlTags.StripActiveContent(rootMsgNode);

                    // The remote-content TDF for this message is matched by policy UUID; when none
                    // matches, the chip step is skipped.
                    var rcaTdfMatch = msg.RemoteContentLinkTdfs.FirstOrDefault(r => r.PolicyUUID == tdf.PolicyUUID);
                    if (rcaTdfMatch != null)
                    {
                        // update the inline attachment chips
                        // if the message is saved as a draft, then the chips will contain custom html that we need to persist.

                        /* parse existing chips */
                        Dictionary<string, AttachmentChipMetaData> existingChips = ParseExistingAttachmentChips(rootMsgNode);

                        /* update rca tdf data with cumulative attachments across exchange contracts found in thread */
                        rcaTdfMatch.ReattachedPfpAttachments.AddRange(existingChips?.Values?.Where(a => a?.PfpPreviewLink != null).Select(a => a));

                        existingChips = null;
                    }

                    /* parse body from base64 encoded html message payload */
                    secureDivBody.InnerHtml = rootMsgNode.WriteTo();

                    rootMsgNode = null;
                    tdfMsgText = null;
                    wrappedTdfMsgText = null;
                }

                /* process disable forward*/
                var disableForward = documentNode.SelectSingleNode("//div[@class='torletra-disableforward']");
                // The disable-forward notice stays only when forwarding is restricted.
                if (disableForward != null && isForwardAllowed) disableForward.Remove();

                /* process expiration */
                var expirationNode = documentNode.SelectSingleNode("//div[@class='torletra-expiration']");

                bool isExpired = false;
                // Expiry labels, view events and status messages are all handled inside this
                // block, so a template without an expiration div records no view events and gets
                // no status text.
                if (expirationNode != null) 
                {
                    // Only the first user-settings entry is used; it may be null, and later code
                    // checks for that.
                    var settings = msg.ParseHtmlMsg.UserSettingsCollection.FirstOrDefault();

                    /* expiration label */
                    var expirationLabel = expirationNode.SelectSingleNode("//div[@class='torletra-expiration-label']");

                    if (contract != null)
                    {
                        // A view event is recorded for any message that has a contract, whatever
                        // its access state.
                        ViewSecureEmailEvent secureViewEvent = new ViewSecureEmailEvent(settings)
                        {
                            PolicyId = contract.PolicyId,
                        };
                        rootData.ViewSecureEmailEvent = secureViewEvent; 
                    }

                    // With no ActiveEnd the expiration div is removed. An ActiveEnd that fails to
                    // parse keeps the div with the template's label text.
                    if (!string.IsNullOrEmpty(contract?.ActiveEnd))
                    {                      
                        if (DateTime.TryParse(contract.ActiveEnd, out DateTime activeEnd))
                        {
                            // TryParse on text without an offset yields an unspecified kind, which
                            // ToUniversalTime treats as local time.
                            DateTime localActiveEnd = activeEnd.ToUniversalTime();
                            // The label shows the end shifted by one minute, while the expiry test
                            // below uses the unshifted value. Example: an end of 10:00:30 UTC is
                            // shown as 10:01:30Z.
                            var localActiveEndFormatted = localActiveEnd.AddMinutes(1).ToString("yyyy-MM-ddTHH:mm:ssZ");
                            if (expirationLabel != null) expirationLabel.InnerHtml = localActiveEndFormatted;
                            if (localActiveEnd < DateTime.UtcNow)
                                isExpired = true;
                        }
                    }
                    else
                    {
                        expirationNode.Remove();
                    }

                    // Status text is replaced only for inactive messages that have a contract;
                    // otherwise the template text stays.
                    if (!isAccessActive)
                    {
                        /* modify the status message to include active ui */
                        var statusLabel = documentNode.SelectSingleNode("//div[@class='torletra-body-disabled']//div[@class='torletra-label']");

                        if (contract != null)
                        {
                            // An API request error decides the denial type. Without one, only a
                            // lost connection changes the label.
                            if (contract.GooleApiException?.RequestError != null)
                            {
                                ViewAccessDeniedEvent accessDeniedEvent = new ViewAccessDeniedEvent(settings)
                                {
                                    PolicyId = contract.PolicyId,
                                    Live = true
                                };
                                rootData.ViewAccessDeniedEvent = accessDeniedEvent;

                                // The reason is lower-cased before matching, so
                                // "TwoFactorRequired" hits the first case. A null reason falls to
                                // default.
                                var googleErrorReason = contract.GooleApiException.RequestError.Reason?.ToLower();
                                switch (googleErrorReason)
                                {
                                    case "twofactorrequired":
                                        accessDeniedEvent.Type = ViewAccessDeniedType.twoFactorRequired;
                                        if (statusLabel != null)
                                        {
                                            /* notify the user they must login with only google methods */
                                            statusLabel.InnerHtml = Content.html.EmailTemplates.twoFactorRequired;
                                        }
                                        break;
                                    case "unauthorized":
                                        accessDeniedEvent.Type = ViewAccessDeniedType.unauthorized;
                                        if (statusLabel != null)
                                        {
                                            // check existing settings and assume the user must log in with the credentials they signed up with using Torletra.
                                            statusLabel.InnerHtml = $"{(settings != null ? WebUtility.HtmlEncode(settings.UserId.ToUpper()) : Content.html.EmailTemplates.unauthorized_Fragment1)} {Content.html.EmailTemplates.unauthorized_Fragment2}";
                                        }
                                        break;
                                    case "expired":
                                        accessDeniedEvent.Type = ViewAccessDeniedType.expired;
                                        if (statusLabel != null)
                                        {
                                            statusLabel.InnerHtml = Content.html.EmailTemplates.accessExpired;
                                            // The expired flag here is set only when the label
                                            // node exists.
                                            isExpired = true;
                                        }

                                        break;
                                    case "deactivated":
                                        accessDeniedEvent.Type = ViewAccessDeniedType.deactivated;
                                        if (statusLabel != null)
                                            statusLabel.InnerHtml = Content.html.EmailTemplates.secureMsgDiv_AccessRevoked;
                                        break;
                                    default:

                                        /*
                                            bit of bs we are forced to due to our api
                                            we don't know if the user received an email to activate an account, or to login with their password.
                                            in the case of an orginl freemium authentication (where they need to activate), when the authentication is processed
                                            user settings will be cached.
                                            so here, we check it a cached configuration exists. if it does, assume the user was sent an email to activate and did not followup on it.
                                            if it does not exist, the user just needs to input their credentials.
                                        */
                                        if(!string.IsNullOrEmpty(settings?.AppId) && string.Compare(settings.State, "inactive", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            if (statusLabel != null)
                                            {
                                                accessDeniedEvent.Type = ViewAccessDeniedType.activationExpired;
                                                statusLabel.InnerHtml = Content.html.EmailTemplates.accessExpired;
                                            }
                                        }
                                        else
                                        {
                                            if (statusLabel != null)
                                            {
                                                accessDeniedEvent.Type = ViewAccessDeniedType.activationRequired;
                                                statusLabel.InnerHtml = Content.html.EmailTemplates.activationRequired;
                                            }
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                // Reached only when the contract carries no request error.
                                if (!contract.IsConnectedToInternet)
                                    if (statusLabel != null)
                                        statusLabel.InnerHtml = Content.html.EmailTemplates.internetConnectionLost;
                            }
                        }
                    }
                }

                /* style the message by giving it a class name to target */
                documentNode.SetAttributeValue("class", $"torletra-secure-message torletra-tdf-{tdf.PolicyUUID}{(isAccessActive ? " torletra-enabled" : " torletra-disabled")}{(isOwner ? " torletra-owner" : "")}{(!isForwardAllowed ? " disableforward" : "")}{(isExpired ? " isExpired" : "")}");
                // The fragment carries its state as classes. Example: policy "abc", active, owner,
                // forward allowed and not expired gives "torletra-secure-message torletra-tdf-abc
                // torletra-enabled torletra-owner".
                rootData.SecureMessageDiv = documentNode;

                documentNode = null;
                tdf = null;
                contract = null;
                disableForward = null;
                expirationNode = null;
            }

            /* strip and replace out the encrypted payloads */
            var rootTrackingData = false;
            // These root values feed the header's class list. They are taken from the first
            // container whose root message was processed.
            var rootIsOwner = false;
            var rootAuthorizations = false;
            var rootEx = false;
            var rootDisableFw = false;
            var rootPolicyId = string.Empty;
            var formattedExpiration = string.Empty;

            // Second pass: each secure container found in the parsed document is linked to its
            // processed data through RootMessageUUID.
            foreach (var container in msg.ParseHtmlMsg.SecureMessageContainers)
            {
                var htmlNode = container.HtmlNode;
                var parent = htmlNode.ParentNode;
                msg.ProcessedData.TryGetValue(container.RootMessageUUID, out var rootData);
                // The preceding-text check runs before the container is removed, because after
                // removal the node has no parent or siblings left to walk.
                bool hasPrecedingText = GetIfVisibleTextBeforeContainer(htmlNode, rootData);

                /* replace the encrypted payload with the generated html fragment */
                if (parent != null && rootData != null)
                {
                    // Inserting before the old node and then removing it keeps the fragment at the
                    // container's exact position.
                    parent.InsertBefore(rootData.SecureMessageDiv, htmlNode);
             
                    htmlNode.Remove();
                }

                if(rootData != null)
                {
                    rootData.HasVisibleTextPreceedingContainer = hasPrecedingText;
                    // A container holding more than one secure message is marked as chained.
                    rootData.IsChainedMessage = container.SecureMessages.Count > 1;

                    // Only the first matched container sets the root flags. They follow the same
                    // rules as the per-fragment flags, except that the expiration string has no
                    // one-minute shift.
                    if (!rootTrackingData)
                    {
                        rootTrackingData = true;
                        var tdf = rootData?.Tdf;
                        // A missing TDF counts as not encrypted here, so with no contract as well
                        // the root is treated as active.
                        var isBase64PayloadEncrypted = tdf != null && tdf.IsBase64PayloadEncrypted();
                        var contract = rootData?.Contract;
                        rootPolicyId = contract?.PolicyId ?? string.Empty;
                        rootEx = (contract == null && !isBase64PayloadEncrypted) || (contract != null && contract.State == StateOption.Active);
                        rootIsOwner = contract?.IsOwner ?? false;
                        rootAuthorizations = contract?.Authorizations == null || contract.Authorizations.Contains("forward");

                        if (DateTime.TryParse(contract?.ActiveEnd, out DateTime activeEnd))
                        {
                            DateTime localActiveEnd = activeEnd.ToUniversalTime();
                            formattedExpiration = localActiveEnd.ToString("yyyy-MM-ddTHH:mm:ssZ");
                            // A root end time that has already passed adds isExpired to the header
                            // class list.
                            if (localActiveEnd < DateTime.UtcNow)
                                rootDisableFw = true;
                        }
                    }

                    // Every container's root entry is flagged as thread root, not only the first.
                    if(rootData.ViewAccessDeniedEvent != null) rootData.ViewAccessDeniedEvent.IsRootOfThread = true;
                    if(rootData.ViewSecureEmailEvent != null) rootData.ViewSecureEmailEvent.IsRootOfThread = true;

                    if (rootData.SecureMessageDiv != null)
                    {
                        // The stack is cleared so that ids left from another root cannot be
                        // mistaken for a cycle.
                        _resolveStack.Clear();
                        ResolveEmbeddedMessages(container, msg.ProcessedData, rootData);
                    }
                }
                htmlNode = null;
                parent = null;
                rootData = null;
            }

            /* build the ui wrapper, then dump it in front of the html in the main body (if an inline in the body message), or in the <head></head> for display in the preview window */
            var docBody = msg.ParseHtmlMsg.ParsedHtmlDocument.DocumentNode.SelectSingleNode("//body");

            if (docBody != null)
            {
                /* parse existing chips */
                Dictionary<string, AttachmentChipMetaData> existingChips = ParseExistingAttachmentChips(docBody);

                // An unprotected draft makes the header enabled and owned, and its body replaces
                // the protected-draft div's content.
                if (!string.IsNullOrEmpty(msg.ParseHtmlMsg.UnprotectedDraftHtml))
                {
                    rootEx = true;
                    rootIsOwner = true;

                    var protectedDraftNode = msg.ParseHtmlMsg.ParsedHtmlDocument.DocumentNode.SelectSingleNode("//div[@class='torletra-protected-draft']");
                    if (protectedDraftNode != null)
                    {
                        // OptionFixNestedTags is an HtmlAgilityPack setting that repairs badly
                        // nested tags while parsing.
                        var protectedDraftDoc = new HtmlDocument { OptionFixNestedTags = true };
                        protectedDraftDoc.LoadHtml(msg.ParseHtmlMsg.UnprotectedDraftHtml);
                        var protectedDraftBody = protectedDraftDoc.DocumentNode.SelectSingleNode("//body");
                        if (protectedDraftBody != null)
                            protectedDraftNode.InnerHtml = protectedDraftBody.InnerHtml;

                        protectedDraftDoc = null;
                        protectedDraftBody = null;
                    }
                    protectedDraftNode = null;
                }

                // The application folder as an absolute file URI fills {{CONTENTPATH}}, so
                // template resources resolve against local files.
                var basePath = new Uri(AppDomain.CurrentDomain.BaseDirectory, UriKind.Absolute);
                // Every placeholder is replaced with localized text. The count comes from
                // existingChips with "N0" formatting, so 1234 chips give "1,234" under an English
                // culture. Zero or one chip picks the singular title, and two or more pick the
                // plural.
                var emailHeaderTemplate = Properties.ResourcesApis.emailHeader
                    .Replace("{{CONTENTPATH}}", basePath.AbsoluteUri)
                    .Replace("{{CKS_TOOLTIP}}", Content.html.EmailTemplates.emailHeader_CKSToolTip)
                    .Replace("{{CKS_TOOLTIP_LABEL}}", Content.html.EmailTemplates.emailHeader_CKSToolTipLabel)
                    .Replace("{{CKS_LEARN_MORE}}", Content.html.EmailTemplates.emailHeader_CKSLearnMore)
                    .Replace("{{SENT}}", Content.html.EmailTemplates.emailHeader_Sent)
                    .Replace("{{TO}}", Content.html.EmailTemplates.emailHeader_To)
                    .Replace("{{CC}}", Content.html.EmailTemplates.emailHeader_Cc)
                    .Replace("{{BCC}}", Content.html.EmailTemplates.emailHeader_Bcc)
                    .Replace("{{ATTACHMENT_COUNT}}", existingChips.Count().ToString("N0"))
                    .Replace("{{SECURED_ATTACHMENTS_TEXT}}", existingChips.Count() > 1 ? Content.html.EmailTemplates.emailHeader_SecuredAttachmentsTitle_Plural : Content.html.EmailTemplates.emailHeader_SecuredAttachmentsTitle_Singular)
                    .Replace("{{SECURE_ATTACHMENTS_TOOLTIP_TITLE}}", Content.html.EmailTemplates.emailHeader_SecuredAttachmentsTitle_Plural)
                    .Replace("{{SECURE_ATTACHMENTS_TOOLTIP_DESCRIPTION}}", Content.html.EmailTemplates.emailHeader_SecuredAttachments_Tooltip_Description);

                var emailHeaderRootNode = HtmlNode.CreateNode(emailHeaderTemplate);
                // Example: an active, owned, forwardable root with an expiration that has not
                // passed gives "torletra-email-header-root torletra-enabled torletra-owner
                // hasExpiration".
                emailHeaderRootNode.SetAttributeValue("class", $"torletra-email-header-root{(rootEx ? " torletra-enabled" : " torletra-disabled")}{(rootIsOwner ? " torletra-owner" : "")}{(!rootAuthorizations ? " disableforward" : "")}{(!string.IsNullOrEmpty(formattedExpiration) ? " hasExpiration" : "")}{(rootDisableFw ? " isExpired" : "")}");
                var emailHeaderRootBottom = HtmlNode.CreateNode("<div class=\"torletra-body-bottom\"></div>");

                // The header goes first in the body and the bottom marker last, so the message
                // sits between them.
                docBody.PrependChild(emailHeaderRootNode);
                docBody.AppendChild(emailHeaderRootBottom);

                var emailSubject = emailHeaderRootNode.SelectSingleNode("//div[@class='torletra-email-header-subject']");
                var emailFrom = emailHeaderRootNode.SelectSingleNode("//div[@class='torletra-email-header-from']");
                var emailSent = emailHeaderRootNode.SelectSingleNode("//div[@class='torletra-email-header-sent']");
                var emailTo = emailHeaderRootNode.SelectSingleNode("//div[@class='torletra-email-header-to']");
                var emailCc = emailHeaderRootNode.SelectSingleNode("//div[@class='torletra-email-header-cc']");
                var emailBcc = emailHeaderRootNode.SelectSingleNode("//div[@class='torletra-email-header-bcc']");
                var emailAttachmentHeader = emailHeaderRootNode.SelectSingleNode("//div[@class='torletra-email-header-bottom']");
                var emailAttachmentContainer = emailHeaderRootNode.SelectSingleNode("//div[@class='torletra-email-attachments-container']");
                var emailAttachments = emailHeaderRootNode.SelectSingleNode("//div[@class='torletra-email-attachments']");
                // SelectNodes returns null when nothing matches, which is why the later lookup
                // uses ?. on this list.
                var inlineAttachments = docBody.SelectNodes("//div[contains(@class,'torletra-inline')]");
                var cksNode = emailHeaderRootNode.SelectSingleNode("//div[@class='cks-label']");

                // ShowCksIndicator reads HasVisibleTextPreceedingContainer, which the second pass
                // has just set.
                if (!ShowCksIndicator(msg))
                {
                    /* remove the cks indicator and style in the message */
                    cksNode.Remove();
                }

                // Header values are HTML-encoded so that message fields show as text, not markup.
                // An empty subject or sender removes only its own div.
                if (!String.IsNullOrEmpty(msg.Subject)) emailSubject.InnerHtml = WebUtility.HtmlEncode(msg.Subject); else emailSubject.Remove();
                if (!String.IsNullOrEmpty(msg.From)) emailFrom.InnerHtml = WebUtility.HtmlEncode(msg.From); else emailFrom.Remove();
                // For sent, to, cc and bcc, an empty value removes the element two levels up, so
                // the label goes as well as the value.
                if (!String.IsNullOrEmpty(msg.SendDateTime)) emailSent.InnerHtml = WebUtility.HtmlEncode(msg.SendDateTime); else emailSent.ParentNode.ParentNode.Remove();
                if (!String.IsNullOrEmpty(msg.To)) emailTo.InnerHtml = WebUtility.HtmlEncode(msg.To); else emailTo.ParentNode.ParentNode.Remove();
                if (!String.IsNullOrEmpty(msg.Cc)) emailCc.InnerHtml = WebUtility.HtmlEncode(msg.Cc); else emailCc.ParentNode.ParentNode.Remove();
                if (!String.IsNullOrEmpty(msg.Bcc)) emailBcc.InnerHtml = WebUtility.HtmlEncode(msg.Bcc); else emailBcc.ParentNode.ParentNode.Remove();

                /* remove injected script tags in old and new outlook version */
                emailHeaderRootNode.Descendants().Where(n => n.Name == "script").ToList().ForEach(n => n.Remove());

                /* In older outlook versions, list indentation appears incorrectly.
                 * Setting inline styles appear to be the solution
                 */
                if (ApplicationContext.OutlookVersion < 16)
                {
                    // Only for OutlookVersion below 16, every MsoListParagraph gets a fixed
                    // hanging-indent style.
                    var listNodes = docBody.SelectNodes("//p[contains(@class, 'MsoListParagraph')]");
                    if (listNodes != null)
                    {
                        foreach (var node in listNodes)
                        {
                            node.SetAttributeValue("style", "text-indent:-.25in;mso-list:l0 level1 lfo1");
                        }
                    }
                    listNodes = null;
                }

                // Counts every chip added below; zero hides the attachment list.
                var reattachmentCount = 0;
                var userSettings = msg.ParseHtmlMsg.UserSettingsCollection.FirstOrDefault();
                // Inline display is off when no settings are cached.
                var displayAttachmentsInline = userSettings?.DisplayAttachmentsInline ?? false;

                /* add the content and pipe in the chips for the reattached content links */
                if (msg.RemoteContentLinkTdfs.Count > 0)
                {
                    foreach (var rcaTdfAttachment in msg.RemoteContentLinkTdfs)
                    {
                        // Returns the header attachment container, or when inline display is on, a
                        // new div placed next to this TDF's message.
                        var emailHeaderAttachmentsParent = GetAttachmentsNode(rcaTdfAttachment.PolicyUUID, msg, displayAttachmentsInline, emailAttachmentContainer);

                        /* pirate any embedded pdfs and create attachment chips for each */
                        foreach (AttachmentChipMetaData reattachedMetadata in rcaTdfAttachment.ReattachedPfpAttachments)
                        {
                            var reattachedFileName = Utils.SanitizeFileName(reattachedMetadata?.FileName);
                            // Reattached chips always use the reattached flag and the preview link
                            // saved in the chip they were parsed from.
                            var emailAttachmentChipHtml = TorletraApisResources.GetAttachmentChipHtml(reattachedMetadata.TdoId, basePath.AbsoluteUri, AttachmentChipInfo.GetImageNameFromFileName(reattachedFileName, true), reattachedFileName, reattachedMetadata?.FileSize, true, reattachedMetadata.PfpPreviewLinkOriginal);
                            var emailAttachmentChipHtmlNode = HtmlNode.CreateNode(emailAttachmentChipHtml);
                            emailHeaderAttachmentsParent.AppendChild(emailAttachmentChipHtmlNode);
                            reattachmentCount += 1;

                            reattachedFileName = null;
                            emailAttachmentChipHtml = null;
                            emailAttachmentChipHtmlNode = null;
                        }

                        /* process attachments not reattached as pdf */
                        foreach (var attachment in rcaTdfAttachment.Attachments)
                        {
                            var attachmentRefValue = attachment.GetReferenceValuePayload();
                            // A chip is marked for PDF reattachment only when the contract grants
                            // "persistent-protection" and the file type passes
                            // IsPdfTronSupportedType.
                            var willReattachPdfsAndSubmitToLog = (rcaTdfAttachment.Contract?.Authorizations?.Contains("persistent-protection") ?? false) && attachmentRefValue.IsPdfTronSupportedType();
                            var escapedFileName = Utils.SanitizeFileName(attachmentRefValue.filename);

                            // File size and preview link are carried over from a chip already in
                            // the body that has the same identifier, for example one saved in a
                            // draft.
                            AttachmentChipMetaData matchingAttachmentMetadata = Utils.GetValueOrDefault(existingChips, attachment.Identifier);

                            /* use original pull url if file is saved as draft, as this is a contentful <a> tag that won't get cleared when reopening in compose dialog */
                            var emailAttachmentChipHtml = TorletraApisResources.GetAttachmentChipHtml(attachment.Identifier, basePath.AbsoluteUri, AttachmentChipInfo.GetImageNameFromFileName(escapedFileName, willReattachPdfsAndSubmitToLog), escapedFileName, matchingAttachmentMetadata?.FileSize, willReattachPdfsAndSubmitToLog, matchingAttachmentMetadata?.PreviewLink);
                            var emailAttachmentChipHtmlNode = HtmlNode.CreateNode(emailAttachmentChipHtml);

                            /* check and see if an inline chip exists corresponding to the attachment */
                            var matchingInlineChip = inlineAttachments?.SingleOrDefault(x => x.Id == attachment.Identifier);
                            if (matchingInlineChip != null)
                            {
                                // A matching inline chip is replaced in place, so the attachment
                                // stays where it sat in the text.
                                matchingInlineChip.ParentNode.ReplaceChild(emailAttachmentChipHtmlNode, matchingInlineChip);
                            }
                            else
                            {
                                emailHeaderAttachmentsParent.AppendChild(emailAttachmentChipHtmlNode);
                            }
                            reattachmentCount += 1;

                            attachmentRefValue = null;
                            escapedFileName = null;
                            matchingAttachmentMetadata = null;
                            emailAttachmentChipHtml = null;
                            emailAttachmentChipHtmlNode = null;
                            matchingInlineChip = null;


                        }

                        emailHeaderAttachmentsParent = null;
                    }
                }

                /* add any attachments that were not touched by torletra as they did not contain a torletra block. We'll give them a chip without a drill in capability. */
                if (msg.UnencryptedAttachmentMetadata.Count > 0)
                {
                    // Unencrypted chips are placed by the root policy id, so inline display puts
                    // them beside the first root message.
                    var unencryptedParent = GetAttachmentsNode(rootPolicyId, msg, displayAttachmentsInline, emailAttachmentContainer);

                    foreach (var unencrypted in msg.UnencryptedAttachmentMetadata)
                    {
                        var unencryptedFileName = Utils.SanitizeFileName(unencrypted.FileName);
                        var unencryptedImageName = AttachmentChipInfo.GetImageNameFromFileName(unencryptedFileName, false);
                        // Names already ending in ".torletra" are shown unchanged; any other gets
                        // a prefix. Example: "report.txt" becomes "Unencrypted: report.txt".
                        var displayName = unencryptedFileName.EndsWith(".torletra", StringComparison.OrdinalIgnoreCase) ? unencryptedFileName : $"Unencrypted: {unencryptedFileName}";
                        displayName = WebUtility.HtmlEncode(displayName);
                        // Comments are stripped from the chip template before filling it, and
                        // {{CHIPEXT}} is left empty because the extension span is removed below.
                        var emailAttachmentChipHtml = Util.Utils.StripCommentsFromHtml(Properties.ResourcesApis.emailHeaderAttachmentChip)
                                .Replace("{{TDOID}}", WebUtility.HtmlEncode(unencrypted.Identifier))
                                .Replace("{{CONTENTPATH}}", basePath.AbsoluteUri)
                                .Replace("{{FILETYPEIMAGE}}", WebUtility.HtmlEncode(unencryptedImageName))
                                .Replace("{{FILENAME}}", displayName)
                                .Replace("{{FILESIZE}}", Utils.BytesCountToHumanReadableString(unencrypted.Size))
                                .Replace("{{CHIPEXT}}", "")
                                .Trim(new[] { '\r', '\n', ' ' });

                        var emailAttachmentChipHtmlNode = HtmlNode.CreateNode(emailAttachmentChipHtml);
                        var extensionSpan = emailAttachmentChipHtmlNode.SelectSingleNode("//span[@class='emailHeaderAttachmentChipExt']");
                        extensionSpan?.Remove();

                        /* Check if there's a corresponding inline img for this unenecrypted attachment*/
                        var matchingInlineImg = docBody.SelectSingleNode($"//img[starts-with(@src, \"cid:{unencryptedFileName}\")]");
                        if (matchingInlineImg != null)
                        {
                            matchingInlineImg.ParentNode.ReplaceChild(emailAttachmentChipHtmlNode, matchingInlineImg);
                        }
                        else
                        {
                            if (displayAttachmentsInline)
                            {
                                var existingClass = emailAttachmentChipHtmlNode.GetAttributeValue("class", "");
                                emailAttachmentChipHtmlNode.SetAttributeValue("class", string.IsNullOrEmpty(existingClass) ?  "torletra-unencrypted-attachments" : $"{existingClass} torletra-unencrypted-attachments");
                                // The chip goes directly after the header. Because the bottom
                                // marker is appended to the body, the header normally has a next
                                // sibling; if it had none, the chip would go before the header.
                                docBody.InsertBefore(emailAttachmentChipHtmlNode, emailHeaderRootNode?.NextSibling ?? emailHeaderRootNode);
                            }
                            else
                            {
                                unencryptedParent.AppendChild(emailAttachmentChipHtmlNode);
                            }
                        }
                        
                        reattachmentCount += 1;
                        unencryptedFileName = null;
                        unencryptedImageName = null;
                        displayName = null;
                        emailAttachmentChipHtml = null;
                        emailAttachmentChipHtmlNode = null;
                        extensionSpan = null;
                        matchingInlineImg = null;
                    }
                    unencryptedParent = null;
                }

                /* style the email header to hide or reveal the attachment pane */
                if (displayAttachmentsInline || reattachmentCount == 0)
                {
                    emailAttachments.Remove();
                }
                else if (reattachmentCount > 0)
                {
                    emailAttachmentHeader.Remove();
                }
                
                existingChips = null;
                basePath = null;
                emailHeaderTemplate = null;
                emailHeaderRootNode = null;
                emailHeaderRootBottom = null;
                emailSubject = null;
                emailFrom = null;
                emailSent = null;
                emailTo = null;
                emailCc = null;
                emailBcc = null;
                emailAttachmentHeader = null;
                emailAttachmentContainer = null;
                emailAttachments = null;
                inlineAttachments = null;
                cksNode = null;
                userSettings = null;
            }

            /* head processing - add style sheet and detect script */
            var docHead = msg?.ParseHtmlMsg?.ParsedHtmlDocument?.DocumentNode?.SelectSingleNode("//head");

            if (docHead != null)
            {
                /* Force emails now being rendered in IE to render using our version of EDGE */
                var edgeMeta = HtmlNode.CreateNode("<meta http-equiv=\"X-UA-Compatible\" content=\"IE=Edge\">");
                // PrependChild puts each node first, so after the three calls below the head
                // begins with the X-UA-Compatible meta, then the charset meta, then the
                // stylesheet.
                var charsetMeta = HtmlNode.CreateNode("<meta charset=\"UTF-8\">");

                /* inject our style sheet */
                var styleNode = HtmlNode.CreateNode($"<style type=\"text/css\">{Properties.ResourcesApis.torletraCSS}</style>))");
                docHead.PrependChild(styleNode);
                docHead.PrependChild(charsetMeta);
                docHead.PrependChild(edgeMeta);

                /* inject our expiration logic */
                var scriptNode = HtmlNode.CreateNode($"<script type=\"text/javascript\">{Properties.ResourcesApis.expirationTimer} {Properties.ResourcesApis.autolinker_min}</script>))");
                // The timer and autolinker scripts are appended after any existing head content.
                docHead.AppendChild(scriptNode);

                edgeMeta = null;
                charsetMeta = null;
                styleNode = null;
                scriptNode = null;
            }
        }

        /// <summary>
        /// Picks the node that receives chips for one policy id: the given default unless inline
        /// display is on.
        /// </summary>
        private static HtmlNode GetAttachmentsNode(String policyId, ProcessSecureContainersOutlookReadMsg msg, Boolean displayAttachmentsInline, HtmlNode attachmentsNodeDefault)
        {
            HtmlNode result = attachmentsNodeDefault;
            if (displayAttachmentsInline)
            {
                ProcessSecureContainersOutlookReadMsg.Data secureMessageData = null;
                HtmlNode currentSecureMessageNode = null;
                // In inline mode a new div is always returned. When policyId is not a key of
                // ProcessedData, it comes back without a parent.
                result = HtmlNode.CreateNode("<div class=\"torletra-inline-attachments\"></div>");
                if (msg.ProcessedData.TryGetValue(policyId, out secureMessageData))
                {
                    // Descendants skips the fragment's own root, so this finds only a nested
                    // secure message, such as a resolved embedded one.
                    currentSecureMessageNode = secureMessageData.SecureMessageDiv.Descendants().FirstOrDefault(d => d.GetAttributeValue("class", String.Empty).Contains("torletra-secure-message"));
                    if (currentSecureMessageNode != null)
                    {
                        HtmlNode topLevelNode = currentSecureMessageNode;
                        HtmlNode parentNode = currentSecureMessageNode.ParentNode;
                        /* We need to place attachments once per block level container, not after each nested container */
                        if (parentNode?.Name != "div")
                        {
                            foreach (var ancestor in currentSecureMessageNode.Ancestors())
                            {
                                if (ancestor?.Name == "div")
                                {
                                    parentNode = ancestor;
                                    break;
                                }
                                topLevelNode = ancestor;
                            }
                        }
                        parentNode?.InsertBefore(result, topLevelNode);
                    }
                    else
                    {
                        // With no nested message, the chips go at the end of the fragment.
                        secureMessageData?.SecureMessageDiv?.AppendChild(result);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Collects chip metadata keyed by TDO id from chips already in the HTML. It always returns
        /// a dictionary, which is empty when no chips are found.
        /// </summary>
        private Dictionary<string, AttachmentChipMetaData> ParseExistingAttachmentChips(HtmlNode docBody)
        {
            Dictionary<string, AttachmentChipMetaData> existingChips = new Dictionary<string, AttachmentChipMetaData>();
            // Only these three exact class values match, so other class strings are not treated as
            // chips.
            var existingChipsNode = docBody.SelectNodes("//div[@class='torletra-attachment'] | //div[@class='torletra-attachment '] | //div[@class='torletra-attachment torletra-inline']");
            if (existingChipsNode == null) return existingChips;
            foreach (var chipNode in existingChipsNode)
            {
                // The data-tdo-id attribute is preferred, with id as the fallback.
                var tdoId = chipNode.GetAttributeValue("data-tdo-id", null) ?? chipNode.GetAttributeValue("id", null);

                if (!string.IsNullOrEmpty(tdoId))
                {
                    // Metadata is built from the chip link's href, the reattached preview text,
                    // the id, the size text and the file-name text; any of these can be null when
                    // its element is absent.
                    var chipMetaData = new AttachmentChipMetaData(
                            chipNode.SelectSingleNode(".//a[@class='torletra-attachment-link']")?.GetAttributeValue("href", null),
                            chipNode.SelectSingleNode(".//div[contains(@class, 'torletra-reattached-preview-link')]")?.InnerText,
                        tdoId,
                        chipNode.SelectSingleNode(".//span[@class='torletra-attachment-file-size']")?.InnerText,
                        chipNode.SelectSingleNode(".//span[@class='torletra-attachment-file-name']")?.InnerText);

                    // On duplicate ids the first chip is kept.
                    if (!existingChips.ContainsKey(tdoId))
                    {
                        existingChips.Add(tdoId, chipMetaData);
                    }
                }
                else
                {
                    // A chip with no id is logged and skipped; the full chip HTML goes only to the
                    // debug log.
                    ApplicationContext.Logger.Error("ParseExistingAttachmentChips", $"The secure attachment chip data-tdo-id/id could not be found. Get local debug logs for output of the html.");
                    ApplicationContext.Logger.Debug($"ParseExistingAttachmentChips The secure attachment chip id could not be found. AttachmentChipHtml: {chipNode?.OuterHtml}");
                }
            }
            return existingChips;
        }

        /// <summary>
        /// If the indicator date has passed, the contract is internal with wrapped key access,
        /// and no visible text precedes the container, we can show the indicator.
        /// We'll choose the first container of the message for this.
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private bool ShowCksIndicator(ProcessSecureContainersOutlookReadMsg msg)
        {
            // This is false when the indicator config or its date is missing, because a lifted
            // comparison with null yields false.
            var cksExpiration = ApplicationContext.ClientConfig.CksInternalIndicator?.GADate < DateTime.UtcNow;
            // Only the first container decides, so later containers never show the indicator.
            var secureMessageContainer = msg.ParseHtmlMsg.SecureMessageContainers.FirstOrDefault();

            if (secureMessageContainer != null)
            {
                msg.ProcessedData.TryGetValue(secureMessageContainer.RootMessageUUID, out var rootData);
                var contract = rootData?.Contract;
                if (contract != null)
                {
                    // The indicator needs an internal contract, key access type "wrapped" and no
                    // visible text before the container.
                    return cksExpiration && contract.IsInternal && contract.KeyAccess?.Type == "wrapped" && !rootData.HasVisibleTextPreceedingContainer == true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reports whether any earlier sibling of the node, or of any ancestor below body, has
        /// non-empty inner text.
        /// </summary>
        private bool GetIfVisibleTextBeforeContainer(HtmlNode originalContainerNode, ProcessSecureContainersOutlookReadMsg.Data rootData)
        {
            bool hasPrecedingText = false;
            if (originalContainerNode != null && rootData != null)
            {
                // if the container is the <body> (i.e. our wrap function put it there), we know nothing came before it, return false
                if (originalContainerNode.Name.ToLower() == "body") return false;

                var prevSibling = originalContainerNode.PreviousSibling;
                while (prevSibling != null)
                {
                    // IsNullOrEmpty treats a whitespace-only sibling as text, so a lone line break
                    // before the container counts.
                    if (!string.IsNullOrEmpty(prevSibling.InnerText))
                    {
                        // Found a preceding sibling with a valid inner text
                        hasPrecedingText = true;
                        break;
                    }
                    prevSibling = prevSibling.PreviousSibling;
                }

                // search up
                if (!hasPrecedingText && originalContainerNode.ParentNode  != null)
                    hasPrecedingText = GetIfVisibleTextBeforeContainer(originalContainerNode.ParentNode, rootData);
            }
            return hasPrecedingText;
        }

        /// <summary>
        /// Method to control embedded message sequence
        /// below is our html includer: "<div data-message-id=\"uuid of message\"></div>" 
        /// each includer is replaced by the html fragment of the referenced message, resolving nested references first.
        /// returns true if a circular reference was found.
        /// </summary>
        /// <param name="container"></param>
        /// <param name="processedData"></param> 
        /// <param name="parentData"></param>
        /// <returns></returns>
        private bool ResolveEmbeddedMessages(SecureMessageContainer container, IDictionary<string, ProcessSecureContainersOutlookReadMsg.Data> processedData, ProcessSecureContainersOutlookReadMsg.Data parentData)
        {
            // Only a cycle met directly in this frame makes the result true; a child frame's true
            // result just stops that child from being inserted.
            bool hasCircularRef = false; // circular ref

            var parentMsgPayload = parentData.SecureMessageDiv;
            var messageReferences = parentMsgPayload.SelectNodes("//div[@data-message-id]");

            if (messageReferences != null && messageReferences.Count > 0)
            {
                foreach (var divNode in messageReferences)
                {
                    var messageIdAttr = divNode.Attributes["data-message-id"];
                    if (messageIdAttr != null)
                    {
                        var referencedMessageId = messageIdAttr.Value;

                        // circular ref
                        if (_resolveStack.Contains(referencedMessageId))
                        {
                            hasCircularRef = true;
                            continue;
                        }

                        // The id stays on the stack while its subtree resolves. Example with root
                        // A: A includes B, and B includes A. The stack goes to [B] then [B, A].
                        // When A's copy meets B again, that frame returns true, so A is not
                        // inserted into B, while B, whose frame returns false, replaces its
                        // includer in A.
                        _resolveStack.Add(referencedMessageId); // Mark message as processed

                        // Message ids are matched case-insensitively, but only among the messages
                        // of the same container.
                        var embeddedMessage = container.SecureMessages.FirstOrDefault(m => string.Compare(m.MessageId, referencedMessageId, StringComparison.OrdinalIgnoreCase) == 0);
                        if (embeddedMessage != null)
                        {
                            // Recursively resolve the embedded message
                            var decryptedEmbeddedData = processedData[embeddedMessage.Tdf.PolicyUUID];
                            if (decryptedEmbeddedData != null && ResolveEmbeddedMessages(container, processedData, decryptedEmbeddedData) == false)
                            {
                                var grandparentMsgPayload = divNode.ParentNode;
                                if (grandparentMsgPayload != null)
                                {
                                    // The embedded fragment takes the includer's place, keeping
                                    // the position the sender chose.
                                    grandparentMsgPayload.InsertBefore(decryptedEmbeddedData.SecureMessageDiv, divNode);
                                    divNode.Remove();
                                }
                            }

                        }
                        // Popping the id lets the same message be included again on a separate
                        // branch.
                        _resolveStack.Remove(referencedMessageId); // Unmark message after processing
                    }
                }
            }
            return hasCircularRef;

        }
    }
}
