/*
 * Applies DLP rule actions to an outgoing Outlook mail item, using the rule violations stored in a
 * MessageContext. ApplyDataLossPrevention runs the steps in a fixed order: append HTML content,
 * add recipients, strip attachments, and finally hand the actions to the config when secure
 * sending is on. Each step matches actions from every violation's action list, so several rules
 * can feed one step. The steps edit both the live MailItem and context.CapturedMailItem, which
 * keeps the captured copy in line with what Outlook will send.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using HtmlAgilityPack;
using Microsoft.Office.Interop.Outlook;
using Torletra.DataLossPrevention;

namespace Torletra.Helpers.DataLossPrevention
{
    public static class MailItemExtensions
    {
        /// <summary>
        /// Applies data loss prevention rule to the provide email message.
        /// </summary>
        /// <param name="mailItem">The Microsoft.Office.Interop.Outlook.MailItem instance.</param>
        /// <param name="context">The Torletra.MessageContext instance.</param>
        public static void ApplyDataLossPrevention(this MailItem mailItem, MessageContext context)
        {
            ApplyDataLossPreventionAddContent(mailItem, context);
            ApplyDataLossPreventionAddRecipients(mailItem, context);
            ApplyDataLossPreventionStripAttachment(mailItem, context);
            // Only this last step depends on SendSecure. Content, recipient and attachment changes
            // happen either way.
            if (context.Config.SendSecure)
            {
                ApplyDataLossPreventionActions(mailItem, context);
            }
        }

        public static void ApplyDataLossPreventionAddContent(this MailItem mailItem, MessageContext context)
        {
            // The bitwise test also accepts an action whose Type combines add_content with other
            // flags. Actions without content are dropped. ToArray lets the Length check return
            // before any HTML is parsed.
            var actions = context.DlpViolations
                .SelectMany(v => v.Actions, (violation, action) => new { v = violation, action })
                .Where(a => (a.action.Type & DlpActionType.add_content) != 0 && a.action.ActionParams?.content != null).Select(a => a.action).ToArray();

            if (actions.Length == 0)
                return;

            var hd = new HtmlDocument()
            {
                OptionFixNestedTags = true,
                OptionDefaultStreamEncoding = Encoding.UTF8
            };

            HtmlNode documentBody = null;
            bool result;
            var newBodyCreated = false;

            try
            {
                // This parses the captured HTML body, not mailItem.HTMLBody; the result is written
                // to both below. A parse exception, or a document with no body element, skips the
                // step without changing anything.
                hd.LoadHtml(context.CapturedMailItem.HtmlBody);
                documentBody = hd.DocumentNode.SelectSingleNode("//body");

                result = true;
            }
            catch
            {
                result = false;
            }

            if (result && documentBody != null)
            {
                var addContentActions = actions.Select(newContentAction => newContentAction.ActionParams.content);
                foreach (var content in addContentActions)
                {
                    // Each content string is placed as markup in its own div at the end of the
                    // body, in violation order. Two actions give two divs.
                    var noteNode = HtmlNode.CreateNode($@"<div>{content}</div>");
                    documentBody.AppendChild(noteNode);
                    newBodyCreated = true;
                }

                if (newBodyCreated)
                {
                    ApplicationContext.Logger?.Info("ApplyDataLossPreventionAddContent - content added as the result of a DLP rule.");

                    // The captured body is set first and then copied to the mail item, so both
                    // hold the same serialized HTML.
                    context.CapturedMailItem.HtmlBody = hd.DocumentNode.WriteTo();
                    mailItem.HTMLBody = context.CapturedMailItem.HtmlBody;
                }
            }
        }

        public static void ApplyDataLossPreventionAddRecipients(this MailItem mailItem, MessageContext context)
        {
            Recipients recipients = null;

            try
            {
                // This matches any action whose Type has at least one of the three address flags
                // and that carries an address list.
                var actions = context.DlpViolations.SelectMany(v => v.Actions, (violation, action) => new { v = violation, action }).Where(a => (a.action.Type & (DlpActionType.add_to | DlpActionType.add_cc | DlpActionType.add_bcc)) != 0 && a.action.ActionParams?.addresses != null).Select(a => a.action);
                var anyNewRecipients = false;
                var capturedRecipients = new List<CapturedRecipient>();
                var recipientsAppended = false;

                var stringBuilder = new StringBuilder();
                stringBuilder.AppendLine("recipients added as the result of DLP rule(s):");

                foreach (var dlpAction in actions)
                {
                    // The Recipients collection is fetched on the first matching action and reused
                    // for the rest. The finally releases it.
                    if (recipients == null) recipients = mailItem.Recipients;
                    if (recipients == null)
                        continue;

                    foreach (var actionAddress in dlpAction.ActionParams.addresses)
                    {
                        // Null addresses are skipped without logging. Non-null addresses that fail
                        // the SMTP check are logged as invalid and not added.
                        if (actionAddress == null)
                            continue;

                        recipientsAppended = true;
                        stringBuilder.Append($"{actionAddress} - ");

                        if (COMHelper.IsSmtpAddress(actionAddress))
                        {
                            var outlookRecipient = recipients.Add(actionAddress);
                            if (outlookRecipient != null)
                            {
                                switch (dlpAction.Type)
                                {
                                    case DlpActionType.add_to:
                                        stringBuilder.AppendLine("TO");
                                        outlookRecipient.Type = (int)OlMailRecipientType.olTo;
                                        break;
                                    case DlpActionType.add_cc:
                                        stringBuilder.AppendLine("CC");
                                        outlookRecipient.Type = (int)OlMailRecipientType.olCC;
                                        break;
                                    case DlpActionType.add_bcc:
                                        stringBuilder.AppendLine("BCC");
                                        outlookRecipient.Type = (int)OlMailRecipientType.olBCC;
                                        break;
                                }

                                anyNewRecipients = true;
                                // The captured copy is built from the new Outlook recipient. Group
                                // and list expansion follows the owner setting and defaults to
                                // true when no settings are present.
                                capturedRecipients.Add(COMHelper.CreateCapturedRecipient(outlookRecipient,
                                    context?.OwnerUserSettings?.EnumerateGroupsAndLists ?? true));
                            }
                        }
                        else
                        {
                            stringBuilder.AppendLine("InvalidSmtpAddress, not added as recipient.");
                        }
                    }
                }

                // recipientsAppended is set for any non-null address, valid or not, so invalid
                // addresses still reach the log.
                if (recipientsAppended)
                {
                    ApplicationContext.Logger?.Info($"{nameof(ApplyDataLossPreventionAddRecipients)} - {{0}}", stringBuilder.ToString());
                }

                if (anyNewRecipients)
                {
                    // New recipients go first, then the previously captured ones. For example, two
                    // added to one existing gives [new1, new2, old1].
                    capturedRecipients.AddRange(context.CapturedMailItem?.Recipients ?? Enumerable.Empty<CapturedRecipient>());
                    context.CapturedMailItem.Recipients = capturedRecipients.ToArray();
                }
            }
            finally
            {
                // Need to release managed instance
                if (recipients != null)
                {
                    COMHelper.ReleaseComObject(recipients);
                }
            }
        }

        public static void ApplyDataLossPreventionStripAttachment(this MailItem mailItem, MessageContext context)
        {
            // Unlike the bitwise tests above, this requires Type to equal strip_attachments
            // exactly.
            var ruleViolations = context.DlpViolations.Where(violation => violation.Actions.Any(a => a.Type == DlpActionType.strip_attachments)).ToList();

            if (ruleViolations.Count > 0)
            {
                // Rule ids are joined for the log, for example "r1,r2".
                var ruleIds = string.Join(",", ruleViolations.Select(r => r.Rule.id));

                ApplicationContext.Logger?.Info("ApplyDataLossPreventionStripAttachment - attachments removed as the result of DLP rule(s). Ids:" + ruleIds);

                // The captured attachments are cleared and the live ones deleted together, so
                // neither copy keeps them.
                context.CapturedMailItem.Attachments = null;
                COMHelper.DeleteAttachments(mailItem);
            }
        }

        /// <summary>
        /// This method is responsible to trigger encryption and notification according to determined policy.
        /// </summary>
        public static void ApplyDataLossPreventionActions(this MailItem mailItem, MessageContext context)
        {
            if (context == null)
                return;

            // Each action is paired with its violation and the pairs are grouped by exact Type
            // value, so each distinct type is handled once.
            var actions = context?.DlpViolations.SelectMany(violation => violation.Actions,
                    (violation, action) => new Tuple<RuleViolation, DlpAction>(violation, action))
                .GroupBy(va => va.Item2.Type);

            foreach (var action in actions)
            {
                // The ids of every rule in the group are logged, including groups where only the
                // first action is applied.
                var ruleIds = action.Select(a => a.Item1.Rule.id);

                // DlpActionType.coach is an OR operation, thus we must apply all encryption or notification actions.
                if (action.Key == DlpActionType.coach)
                {
                    foreach(var coachAction in action)
                    {
                        context.Config.ApplyDlpAction(coachAction.Item2);
                    }
                }
                else
                {
                    // DlpActionType.block is an AND operation, thus first assigned policy will be honored.
                    context.Config.ApplyDlpAction(action.FirstOrDefault().Item2);
                }

                // The G format writes the enum name, for example "[coach]".
                ApplicationContext.Logger?.Info($"{nameof(ApplyDataLossPreventionActions)} - The DLP action [{action.Key:G}] was applied as a result of rule(s) with Id(s): {string.Join(",", ruleIds)} ");
            }
        }
    }
}
