/*
 * Turns an outgoing Outlook message into a secure container: it picks the email template,
 * registers a policy and TDF through CreateTdfWithBase64PayloadRegisterOnly, and builds a link
 * with generateMicroTdfLinkVersion2. That method replaces inline images and appends attachment
 * chips in the parsed HTML body. It then encrypts the body and a JSON metadata record under two
 * fresh AES keys and uploads both blobs to the policy's storage links. Afterwards the edited body
 * becomes the TDF payload and UpdateTdfWithBase64PayloadEncrypt runs on it. Any failure is stored
 * on msg.LastException, so later filters and later runs of this one skip their work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using Torletra.Util;
using System.Threading.Tasks;
using System.Net.Http;
using Torletra.Json;
using Torletra.Json.Services;
using Torletra.Json.Outlook;
using HtmlAgilityPack;
using System.Net;
using Torletra.Models;
using Torletra.Pipelines.Messages;
using Torletra.Properties;
using Newtonsoft.Json;
using MiteRen.v2.Data;

namespace Torletra.Pipelines
{
    /// <summary>
    /// Async pipeline filter. All its state lives on the ProcessSecureContainersOutlookSendMsg
    /// passed in, so one instance can handle many messages.
    /// </summary>
    public class CreateTdfWithBase64PayloadAndRegisterOutlookSend : Torletra.Pipelines.Filters.IAsyncFilter<ProcessSecureContainersOutlookSendMsg>
    {
        /// <summary>
        /// Link layout for integrity mode off: {0} campaign id, {1} template id, {2} sender, {3}
        /// policy uuid, then after '#' {4} metadata download link, {5} metadata key and {6}
        /// metadata IV.
        /// </summary>
        private const string MICRO_TDF_V2_ENDPOINT = "/start/?c={0}&t={1}&s={2}&p={3}#v=2.0.0&d={4}&dk={5}&di={6}";
        /// <summary>
        /// Same link without the IV slot; getMicroTdfEndpointFormatted picks it when AES-256-GCM
        /// message integrity is enabled.
        /// </summary>
        private const string MICRO_TDF_V3_ENDPOINT = "/start/?c={0}&t={1}&s={2}&p={3}#v=3.0.0&d={4}&dk={5}";

        public async Task ProcessAsync(ProcessSecureContainersOutlookSendMsg msg)
        {
            // A failure in an earlier filter ends processing here, so no policy is registered for
            // a message that has already failed.
            if (msg.LastException != null)
                return;
            // Built up as it goes but only logged in the catch block, so a successful send writes
            // nothing.
            var debugInfo = new StringBuilder();
            try
            {
                debugInfo.AppendLine("CreateTdfWithBase64PayloadAndRegisterOutlookSend Debug Info:");
                // An explicit override wins over the sender's template, and then EmailTemplateInfo
                // is not looked up, so no campaign or template id is taken from it.
                if (!string.IsNullOrEmpty(msg.EmailTemplateOverride))
                {
                    debugInfo.AppendLine("msg.EmailTemplateOverride:" + msg.EmailTemplateOverride);
                    msg.EmailTemplate = msg.EmailTemplateOverride;
                }
                else
                {
                    if(msg.SenderUserSetting != null) debugInfo.AppendLine("msg.SenderUserSetting.TemplateUri:" + (msg.SenderUserSetting.TemplateUri ?? "<null>"));
                    msg.EmailTemplate = await EmailTemplateManager.Instance.GetEmailTemplate(msg.SenderUserSetting);
                    if(msg.EmailTemplate != null)
                    {
                        debugInfo.AppendLine();
                        debugInfo.AppendLine("msg.SenderUserSetting.TemplateUri:" + (msg.EmailTemplate ?? "<null>"));
                        debugInfo.AppendLine();
                    }
                    // Runs even when no template was found; the null checks below handle a null
                    // info.
                    msg.EmailTemplateInfo = EmailTemplateManager.Instance.GetTemplateInfo(msg.EmailTemplate);
                    debugInfo.AppendLine($"msg.EmailTemplateInfo:{msg.EmailTemplateInfo != null}");
                    if(msg.EmailTemplateInfo != null)
                    {
                        debugInfo.AppendLine($"msg.EmailTemplateInfo.CampaignId:{msg.EmailTemplateInfo.CampaignId != null}");
                        debugInfo.AppendLine($"msg.EmailTemplateInfo.TemplateId:{msg.EmailTemplateInfo.TemplateId != null}");
                    }
                }

                // The nested initializer sets SenderUserSetting on the Msg object the constructor
                // already built; it does not replace Msg.
                var createTdf = new CreateTdfWithBase64PayloadRegisterOnly() { Msg = { SenderUserSetting = msg.SenderUserSetting } };
                // The subject becomes the TDF file name, with a fixed fallback when it is empty.
                createTdf.Msg.FileName = !string.IsNullOrEmpty(msg.Subject) ? msg.Subject : "Empty Subject";
                createTdf.Msg.Policy.SimplePolicy.EmailUsers = msg.SmtpAddresses;
                createTdf.Msg.Policy.SimplePolicy.Authorizations = msg.PolicyAuthorizations;
                // Child policies, the managed flag and the DLP audit record are copied from the
                // configured policy, while recipients and authorizations come from this message.
                createTdf.Msg.Policy.Children = msg.ConfigPolicy.Children;
                createTdf.Msg.Policy.SimplePolicy.IsManaged = msg.ConfigPolicy.SimplePolicy.IsManaged;
                createTdf.Msg.Policy.DlpAuditRecord = msg.ConfigPolicy.DlpAuditRecord;
                debugInfo.AppendLine($"msg.PersonalIntroSingleUsage:{msg.PersonalIntroSingleUsage != null}");
                debugInfo.AppendLine($"msg.SenderUserSetting.WelcomeMessage:{msg.SenderUserSetting.WelcomeMessage != null}");
                // The intro counts as modified if either a one-time intro or a saved welcome
                // message is non-empty. With both empty, IsModified is false and Type stays
                // "default".
                bool personalIntroChanged = !string.IsNullOrEmpty(msg.PersonalIntroSingleUsage) || !string.IsNullOrEmpty(msg.SenderUserSetting.WelcomeMessage);
                createTdf.Msg.Policy.ClientInfo = new MiteRen.v2.Data.ClientInfo()
                {
                    Platform = "Outlook_Desktop",
                    PersonalIntro = new PersonalIntro()
                    {
                        Type = "default",
                        IsModified = personalIntroChanged
                    }
                };
                if (msg.EmailTemplateInfo != null)
                {
                    createTdf.Msg.Policy.ClientInfo.CampaignId = msg.EmailTemplateInfo.CampaignId;
                    createTdf.Msg.Policy.ClientInfo.TemplateId = msg.EmailTemplateInfo.TemplateId;
                }

                // Item1 is the activation start and Item2 the end. An empty item leaves that bound
                // as the policy's default.
                if (msg.PolicyExpirations != null)
                {
                    if (!string.IsNullOrEmpty(msg.PolicyExpirations.Item1))
                    {
                        createTdf.Msg.Policy.SimplePolicy.ActiveBegin = msg.PolicyExpirations.Item1;
                    }

                    if (!string.IsNullOrEmpty(msg.PolicyExpirations.Item2))
                    {
                        createTdf.Msg.Policy.SimplePolicy.ActiveEnd = msg.PolicyExpirations.Item2;
                    }
                }
                // Registers the policy and TDF. The later steps read the key, Policy.Uuid and the
                // storage links from createTdf.Msg after this call.
                await createTdf.ExecuteAsync().ConfigureAwait(false);

                // Copies the policy uuid onto the TDF as it stands after registration.
                createTdf.Msg.TrustedDataFormat.PolicyUUID = createTdf.Msg.Policy.Uuid;

                // Must be set before generateMicroTdfLinkVersion2, which reads Key, IV, Uuid and
                // StorageLinks from msg.CreateTdfMsg.
                msg.CreateTdfMsg = createTdf.Msg;

                // Do whatever you have to to encrypt the message to a secure container
                msg.MicroTdfUrl = await this.generateMicroTdfLinkVersion2(msg);

                // Read after the link step, so the payload holds the body with chips and style
                // edits already applied.
                msg.CreateTdfMsg.Payload = msg.ParseHtmlMsg.ParsedHtmlDocument.DocumentNode.SelectSingleNode("//body").InnerHtml;
                var updateTdf = new UpdateTdfWithBase64PayloadEncrypt() { Msg = msg.CreateTdfMsg };
                await updateTdf.ExecuteAsync().ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // The exception is kept on the message, not rethrown, so the pipeline goes on and
                // later filters see LastException.
                ApplicationContext.Logger.Info(debugInfo.ToString());
                msg.LastException = e;
            }
        }

        /// <summary>
        /// Builds the link recipients open, and as side effects edits the HTML body and uploads the
        /// encrypted body and metadata. Its result is stored as msg.MicroTdfUrl.
        /// </summary>
        async Task<string> generateMicroTdfLinkVersion2(ProcessSecureContainersOutlookSendMsg msg)
        {
            // The send time is UTC with a literal Z suffix. Bcc recipients are left out of the
            // metadata that readers can decrypt.
            var rawMetadata = new TDF_V2_Metadata()
            {
                SenderEmail = msg.SenderSmtpAddress,
                SentDateTime = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"),
                Subject = msg.Subject,
                Recipients = msg.SmtpAddressesExcludingBcc.ToList()
            };

            var metadataEncrypt = new Encrypt();
            var payloadEncrypt = new Encrypt();
            // The metadata and the payload each get their own random AES-256 key and IV.
            var generateRandomKeys = new Torletra.Pipelines.Filters.Encrypt.GenerateRandomKeyAndIVForAES256();
            generateRandomKeys.Process(metadataEncrypt.Msg);
            generateRandomKeys.Process(payloadEncrypt.Msg);

            // Wraps the payload's random key with the registered TDF key and IV, so a reader who
            // can unwrap it through the policy can decrypt the body.
            var metaEncrypt = new Encrypt()
            {
                Msg =
                {
                    Key = msg.CreateTdfMsg.Key,
                    IV = msg.CreateTdfMsg.TrustedDataFormat.GetIV(),
                    // use the same random bytes from payload encryption
                    plainBytes = payloadEncrypt.Msg.Key
                }
            };
            metaEncrypt.Execute();
            TDFv2 tdf_v2 = new TDFv2();
            // The XML TDF carries the payload IV, the wrapped payload key with its wrapping IV,
            // and the policy uuid.
            tdf_v2.SetEncryptionInformation(payloadEncrypt.Msg.IV, metaEncrypt.Msg.cipherBytes, metaEncrypt.Msg.IV, msg.CreateTdfMsg.Policy.Uuid);
            // The TDF points at the payload download link as text/html, not embedding the body, so
            // the body ciphertext has to be uploaded later.
            tdf_v2.SetReferenceValuePayload(msg.Subject, msg.CreateTdfMsg.Policy.StorageLinks.Payload.Download, "text/html");
            var wrappedKeyInfo = tdf_v2.GetWrappedKeyInfo();
            rawMetadata.ContractUri = wrappedKeyInfo.RemoteKeyUri;
            // The serialized XML TDF travels inside the encrypted metadata, along with the remote
            // key URI as ContractUri.
            rawMetadata.Email = tdf_v2.SerializeToString(System.Xml.Formatting.None);

            // Arguments follow the slot order of the endpoint constants. Each value is
            // URL-encoded, and missing template info gives empty campaign and template slots. The
            // metadata key and IV sit after '#', so browsers keep them out of the HTTP request.
            var microTdfPattern = getMicroTdfEndpointFormatted(msg.SenderUserSetting, msg.EmailTemplateInfo != null ? (WebUtility.UrlEncode(msg.EmailTemplateInfo.CampaignId)) : (string.Empty),
                msg.EmailTemplateInfo != null ? WebUtility.UrlEncode(msg.EmailTemplateInfo.TemplateId) : (string.Empty),
                WebUtility.UrlEncode(msg.SenderSmtpAddress), WebUtility.UrlEncode(msg.CreateTdfMsg.Policy.Uuid),
                WebUtility.UrlEncode(msg.CreateTdfMsg.Policy.StorageLinks.Metadata.Download),
                WebUtility.UrlEncode(Convert.ToBase64String(metadataEncrypt.Msg.Key)),
                WebUtility.UrlEncode(Convert.ToBase64String(metadataEncrypt.Msg.IV)));

            var bodyNode = msg.ParseHtmlMsg.ParsedHtmlDocument.DocumentNode.SelectSingleNode("//body");

            if (ApplicationContext.OutlookVersion < 16)
            {
                // Loop over all HTML Elements with List Paragraph Class and Remove Style Tag content
                // Resolved IM-796 to workaround Outlook 2007 rendering issue
                var searchListParagraphs = bodyNode.SelectNodes("//p[contains(@class, 'MsoListParagraph')]");

                if (searchListParagraphs != null)
                {
                    foreach (var paragraph in searchListParagraphs)
                    {
                        paragraph.SetAttributeValue("style", "");
                    }
                }
            }

            // Without chips, rawMetadata.Attachments stays unset and the body is left as it is
            // apart from the style edit above.
            if (msg.AttachmentChipInfos != null && msg.AttachmentChipInfos.Count > 0)
            {
                // pfp attachments don't support the concept of inline
                // so we only need to add the attachments that aren't
                // from PFP to the metadata list.
                rawMetadata.Attachments = new List<string>(msg.AttachmentChipInfos.Count);

                foreach (AttachmentChipInfo attachmentInfo in msg.AttachmentChipInfos)
                {
                    var amName = AttachmentChipInfo.GetImageNameFromFileName(attachmentInfo.FileName);
                    // If no image matches, amValue stays null and the Replace below removes the
                    // image placeholder.
                    Lookups.ImageToBase64Map.TryGetValue(amName, out var amValue);

                    string attachLinkFormatted = string.Empty, attachmentUriFormatted = string.Empty;
                    // Only non-PFP attachments put their TDF XML into the metadata, and they link
                    // back through this message's link plus an attachment id. PFP attachments use
                    // their own preview URL.
                    if (!attachmentInfo.IsPfpAttachment)
                    {
                        rawMetadata.Attachments.Add(attachmentInfo.TdfXml);
                        // p = policy uuid, a = attachment tdo id
                        attachLinkFormatted = $"{microTdfPattern}&a={attachmentInfo.TdoIdentifier}";
                        attachmentUriFormatted = WebUtility.HtmlEncode(msg.CreateTdfMsg.Policy.Uuid);
                    }
                    else
                    {
                        attachLinkFormatted = attachmentInfo.PfpPreviewLink.SourceUrl;
                        attachmentUriFormatted = WebUtility.HtmlEncode(attachmentInfo.TdoIdentifier);
                    }

                    // Throws when the link is not an absolute URI; the error ends up in
                    // msg.LastException through ProcessAsync.
                    Uri attachLink = new Uri(attachLinkFormatted);
                    // Every placeholder is filled with HTML-encoded or formatted values. The
                    // inline class is set only for inline attachments, so styling can tell inline
                    // chips from attached ones.
                    string filledTemplate = ResourcesApis.attachmentChip.Replace("{{FILENAME}}", WebUtility.HtmlEncode(Utils.SanitizeFileName(attachmentInfo.FileName))).
                                                                     Replace("{{FILESIZE}}", attachmentInfo.FileSizeFormatted).
                                                                     Replace("{{FILE_SIZE_BYTES}}", attachmentInfo.FileSize.ToString()).
                                                                     Replace("{{TDOID}}", WebUtility.HtmlEncode(attachmentInfo.TdoIdentifier)).
                                                                     Replace("{{POLICY_UUID}}", attachmentUriFormatted).
                                                                     Replace("{{RCALINK}}", attachLink.AbsoluteUri).
                                                                     Replace("{{ATTACHMENTIMAGEBASE64}}", amValue).
                                                                     Replace("{{INLINECLASS}}", attachmentInfo.IsInline ? "torletra-inline" : "");

                    HtmlNode attachmentNode = HtmlNode.CreateNode(filledTemplate);

                    HtmlNode attachmentPreviewDiv = attachmentNode.SelectSingleNode("//div[@class='torletra-reattached-preview-link']");
                    // The re-attached preview block shows the link only for PFP re-attachments and
                    // is removed from every other chip.
                    if (attachmentPreviewDiv != null)
                    {
                        if (attachmentInfo.IsPfpReattachment)
                        {
                            attachmentPreviewDiv.InnerHtml = attachLink.AbsoluteUri;
                        }
                        else
                        {
                            attachmentPreviewDiv.Remove();
                        }
                    }

                    HtmlNode existingElement = null;

                    if (attachmentInfo.IsInline)
                    {
                        // An inline attachment takes the place of the image that refers to it by
                        // content id. If none is found, the chip is appended at the end of the
                        // body.
                        HtmlNode imgNode = bodyNode.SelectSingleNode($"//img[@src='cid:{attachmentInfo.InlineContentId}']");

                        if (imgNode != null)
                        {
                            if (imgNode.Attributes.Contains("v:shapes"))
                            {
                                // For images with Outlook shape markup, the nearest table ancestor
                                // is swapped for the image itself in its parent, so the chip below
                                // replaces a bare image and not the positioning table.
                                HtmlNode outlookPositioningNode = (from ancestor in imgNode.Ancestors("table")
                                                                   select ancestor).FirstOrDefault();
                                if (outlookPositioningNode != null)
                                {
                                    // Add attachment chip to existing node location
                                    HtmlNode imgParent = outlookPositioningNode.ParentNode;
                                    imgParent.ReplaceChild(imgNode, outlookPositioningNode);
                                }
                                else
                                {
                                    // dealing with outlook counting line breaks that are in the style tag
                                    // resulting in an extra line in the inline chip even when no style is added
                                    // to compensate we'll remove that img parent styling
                                    if (imgNode.ParentNode.Attributes.Contains("style"))
                                    {
                                        if (imgNode.ParentNode.Attributes["style"].Value.Contains("mso-ignore:vglayout;"))
                                        {
                                            // For example
                                            // "mso-ignore:vglayout;margin-top:3px;position:absolute"
                                            // becomes "mso-ignore:vglayout;position:absolute".
                                            // Only entries that start exactly with "margin-top:"
                                            // are dropped.
                                            var oldStyle = imgNode.ParentNode.Attributes["style"].Value.Split(';');
                                            var newStyle = oldStyle.Where(x => !x.StartsWith("margin-top:"));
                                            imgNode.ParentNode.SetAttributeValue("style", string.Join(";", newStyle));
                                        }
                                    }
                                }
                            }

                            // ReplaceChild returns the image it removed, so a non-null result
                            // means the chip took the image's place.
                            existingElement = imgNode?.ParentNode.ReplaceChild(attachmentNode, imgNode);
                        }
                    }

                    if (existingElement == null)
                    {
                        bodyNode.AppendChild(attachmentNode);
                    }
                }
            }

            // Get TdfMetadata with email chains, not just current email
            var secureContainer = msg.ParseHtmlMsg?.SecureMessageContainers?.FirstOrDefault();
            if (secureContainer != null)
            {
                var emailChain = new List<string>();
                var previousMetadata = await TdfUtils.GetCachedOrFetchMetadata(secureContainer);
                if (previousMetadata?.EmailChain != null)
                {
                    emailChain.AddRange(previousMetadata.EmailChain);
                }

                var remoteContentLink = secureContainer.Metadata?.RemoteContentLink;
                if (!string.IsNullOrEmpty(remoteContentLink))
                {
                    emailChain.Add(remoteContentLink);
                }

                // An empty chain is not written, so the metadata only has EmailChain when there is
                // history.
                if (emailChain.Count > 0)
                {
                    rawMetadata.EmailChain = emailChain;
                }
            }

            // Captured after every chip and style edit, so the uploaded ciphertext matches the
            // body that ProcessAsync later sets as the payload.
            var newRcaPayload = bodyNode.InnerHtml;
            {   // forming encrypted TDF params
                var bodyBytes = Encoding.UTF8.GetBytes(newRcaPayload);
                payloadEncrypt.Msg.plainBytes = bodyBytes;
                payloadEncrypt.Execute();
            }
            var encryptedBytes = payloadEncrypt.Msg.cipherBytes;

            // The metadata is encrypted only now, after the attachments, the email chain,
            // ContractUri and the XML TDF have all been filled in.
            var stringMetadata = JsonConvert.SerializeObject(rawMetadata, Newtonsoft.Json.Formatting.None);
            var metaBytes = Encoding.UTF8.GetBytes(stringMetadata);
            metadataEncrypt.Msg.plainBytes = metaBytes;
            metadataEncrypt.Execute();
            var encryptedMetaBytes = metadataEncrypt.Msg.cipherBytes;

            var httpPayloadContent = new ByteArrayContent(encryptedBytes);
            httpPayloadContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");

            var retryHttpClient = RetryHttpClient.Instance;

            // The payload goes up first, and a failed upload throws before the metadata is sent.
            var responseMessage = await retryHttpClient.PutAsync(msg.CreateTdfMsg.Policy.StorageLinks.Payload.Upload, httpPayloadContent)
                                                             .ConfigureAwait(false);

            if (!responseMessage.IsSuccessStatusCode)
            {
                var errorContent = await responseMessage.Content.ReadAsStringAsync();
                throw new Exception($"Could not upload the payload. Code: {responseMessage.StatusCode} Reason: {errorContent}");
            }

            var httpMetadataContent = new ByteArrayContent(encryptedMetaBytes);
            httpMetadataContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");
            responseMessage = await retryHttpClient.PutAsync(msg.CreateTdfMsg.Policy.StorageLinks.Metadata.Upload, httpMetadataContent)
                                                            .ConfigureAwait(false);

            if (!responseMessage.IsSuccessStatusCode)
            {
                var errorContent = await responseMessage.Content.ReadAsStringAsync();
                throw new Exception($"Could not upload the payload. Code: {responseMessage.StatusCode} Reason: {errorContent}");
            }
            
            // The same link the chips were built from becomes MicroTdfUrl.
            return microTdfPattern;
        }

        /// <summary>
        /// Prefixes the service base URI for these settings and fills one of the two patterns; args
        /// must hold at least six values in the slot order.
        /// </summary>
        private string getMicroTdfEndpointFormatted(UserSettingsOutlook userSettings, params string[] args)
        {
            if (ApplicationContext.ClientConfig.MessageIntegrityAes256Gcm)
            {
                // The V3 pattern has six slots, so the seventh argument, the metadata IV, is
                // dropped from the link.
                return string.Format(TorletraServiceUris.GetRcaLinksUri(userSettings) + MICRO_TDF_V3_ENDPOINT, 
                                     args[0], args[1], args[2], args[3], args[4], args[5]);
            }
            else
            {
                // With fewer than seven arguments the IV slot gets null, which string.Format
                // prints as empty.
                return string.Format(TorletraServiceUris.GetRcaLinksUri(userSettings) + MICRO_TDF_V2_ENDPOINT,
                                     args[0], args[1], args[2], args[3], args[4], args[5], args.Length >= 7 ? args[6] : null);
            }
        }        
    }
}
