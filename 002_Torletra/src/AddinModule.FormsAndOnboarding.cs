/*
 * Connects Outlook UI events and queued work to the add-in's secure-mail features. Backstage hides
 * lead to an account scan that can trigger onboarding. Policy changes refresh matching explorer
 * and inspector forms. updateExplorerForms parses the selected mail for secure containers and
 * feeds the explorer form. Queued send contexts are dequeued one at a time and encrypted in
 * generateSecureMessageContext, tracked in _messageTasks under _messageTasksLock. Many steps end
 * by posting a numeric code through SendMessage. Explorer forms are shown or hidden through the
 * lock-guarded OlExplorerFormVisible flag.
 */
namespace Torletra
{ 
    using GoogleCustom.Apis.Logging;
    using log4net;
    using Microsoft.Office.Interop.Outlook;
    using Redemption;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Web;
    using System.Windows;
    using System.Windows.Forms;
    using Torletra.Analytics;
    using Torletra.Analytics.Model;
    using Torletra.COMWrappers;
    using Torletra.DataLossPrevention;
    using Torletra.EncryptedSearch;
    using Torletra.Extensions;
    using Torletra.Forms;
    using Torletra.Forms.LargeAttachment;
    using Torletra.Forms.Wpf.Activation.Wizard;
    using Torletra.Helpers;
    using Torletra.Helpers.DataLossPrevention;
    using Torletra.Json.Outlook;
    using Torletra.Models;
    using Torletra.Pipelines;
    using Torletra.Pipelines.Messages;
    using Torletra.Util;
    using Exception = System.Exception;

    public sealed partial class AddinModule : AddinExpress.MSO.ADXAddinModule
    {
        /// <summary>
        /// Every read and write goes through _lockExplorerFormVisible. The flag is set from
        /// updateExplorerForms, which can run after ConfigureAwait(false) continuations and so off
        /// the UI thread.
        /// </summary>
        internal bool OlExplorerFormVisible
        {
            get
            {
                lock (_lockExplorerFormVisible)
                {
                    return _olExplorerFormVisible;
                }
            }
            set
            {
                lock (_lockExplorerFormVisible)
                {
                    _olExplorerFormVisible = value;
                }
            }
        }
        
        /// <summary>
        /// This handler is async void, so the catch below is the only thing that stops a failure in
        /// the account scan from escaping into the event source.
        /// </summary>
        private async void adxBackstageView1_OnHide(object sender, object context)
        {
            try
            {
                // Code 16385 is posted before the scan starts. The same code is posted from the
                // finally block of updateExplorerForms.
                SendMessage(16385);

                await searchForNewAccountsAndShowOnboarding().ConfigureAwait(false);
            }
            catch (Exception e)
            {
                _log?.Error(nameof(adxBackstageView1_OnHide), e);
            }
        }

        /// <summary>
        /// Collects Outlook's current SMTP addresses and refreshes user settings with them. It then
        /// keeps the addresses that NonActiveSmtpAddresses reports, minus any on the exclusion
        /// list, and logs them. When auto-activation is on and any remain, it waits five seconds
        /// and posts 16386. Any failure, including cancellation of the delay, is logged and
        /// swallowed.
        /// </summary>
        private async Task searchForNewAccountsAndShowOnboarding()
        {
            try
            {
                var excludeList = OptionsManager.UpdateSettings.EmailAddressesExcludedFromAuthorization;
                IList<SmtpAddressBundle> currentOutlookEmailAddresses = COMHelper.GetSmtpAddresses();

                await RefreshUserSettings(currentOutlookEmailAddresses);

                IList<SmtpAddressBundle> nonActiveSmtpAddresses = NonActiveSmtpAddresses(currentOutlookEmailAddresses);
                if (excludeList != null && excludeList.Count > 0)
                {
                    nonActiveSmtpAddresses = nonActiveSmtpAddresses.Where(nonActiveSmtpAddress => excludeList.All(excludedSmtpAddress => string.Compare(nonActiveSmtpAddress?.SmtpAddress, excludedSmtpAddress, StringComparison.OrdinalIgnoreCase) != 0)).ToList();
                }

                var UserSettings = UserSettingsCollection;
                _log.Info("SearchForNewAccountsAndShowOnboarding {0} InActive Accounts -- {1}\n{2} UserSettings: {3}", nonActiveSmtpAddresses.Count, string.Join(",\n", nonActiveSmtpAddresses), ((List<UserSettingsOutlook>)UserSettings).Count, string.Join(",\n", ((IEnumerable<UserSettingsOutlook>)UserSettings).Select(u => u.UserId)));

                // Nothing is posted unless the AutoActivation UI option is set and at least one
                // non-active address survives the exclusion filter.
                if (OptionsManager.HasFlag(UIOptions.AutoActivation))
                {
                    if (nonActiveSmtpAddresses.Any())
                    {
                        // delay a little as it takes a few seconds to begin encrypting incoming TDF emails.
                        await Task.Delay(5000, _cancellationTokenSource.Token);
                        SendMessage(16386);
                    }
                }
            }
            catch (Exception e)
            {
                _log?.Error(nameof(searchForNewAccountsAndShowOnboarding), e);
            }
        }

        /// <summary>
        /// Walks every open explorer form and then every inspector form and refreshes those that
        /// hold a processed message. With forceUpdateAll every such form is refreshed regardless of
        /// its policy ids. All errors are logged, not rethrown, so one bad form ends the whole
        /// pass.
        /// </summary>
        public void UpdateOutlookFormsByPolicyIds(IList<string> policyIds, bool forceUpdateAll = false)
        {
            try
            {
                // Forms without a live Explorer object, or whose ExplorerFormMsg or ProcessMsg is
                // null, are skipped. They have no processed data to compare against.
                for (int i = 0; i < adxOlExplorerFormsCollection.FormInstanceCount; i++)
                {
                    if (!(adxOlExplorerFormsCollection.FormInstances(i) is olExplorerForm olExplorerForm && olExplorerForm.ExplorerObj != null))
                        continue;
                    
                    var formMsg = olExplorerForm.ExplorerFormMsg;
                    if (formMsg?.ProcessMsg == null)
                        continue;

                    // Only processed entries that carry a Contract contribute a policy id.
                    var formPolicyIds = formMsg.ProcessMsg.ProcessedData.Values
                        .Where(v => v.Contract != null)
                        .Select(s => s.Contract.PolicyId);
                    
                    var union = formPolicyIds.Union(policyIds);
                    if (forceUpdateAll || union.Any())
                        updateExplorerForms(olExplorerForm);
                }

                // Inspector forms use the same checks, but are refreshed by replaying their
                // new-inspector handler with null arguments instead of going through
                // updateExplorerForms.
                for (int i = 0; i < adxInspectorFormsCollection.FormInstanceCount; i++)
                {
                    if (!(adxInspectorFormsCollection.FormInstances(i) is olInspectorForm olInspectorForm && olInspectorForm.InspectorObj != null))
                        continue;

                    var formMsg = olInspectorForm.ExplorerFormMsg;
                    if (formMsg?.ProcessMsg == null)
                        continue;

                    var formPolicyIds = formMsg.ProcessMsg.ProcessedData.Values
                        .Where(v => v.Contract != null)
                        .Select(s => s.Contract.PolicyId);

                    var union = formPolicyIds.Union(policyIds);
                    if (forceUpdateAll || union.Any())
                        olInspectorForm.OlInspectorFormAdxNewInspector(null, null);
                }
            }
            catch (Exception e)
            {
                _log?.Error(nameof(UpdateOutlookFormsByPolicyIds), e);
            }
        }

        /// <summary>
        /// Wraps the single id in a one-element list; it is not forced, so the pass follows the
        /// same id checks as any other call.
        /// </summary>
        public void UpdateOutlookFormsByPolicyId(string rootUuid)
        {
            UpdateOutlookFormsByPolicyIds(new List<string> { rootUuid });
        }

        /// <summary>
        /// An empty id list with forceUpdateAll set refreshes every form that has a processed
        /// message.
        /// </summary>
        public void UpdateAllForms()
        {
            UpdateOutlookFormsByPolicyIds(new List<string>(), forceUpdateAll: true);
        }

        /// <summary>
        /// Decides whether the selected mail in an explorer holds secure containers and, if so,
        /// hands it to the form and marks the form visible. Otherwise it marks the form hidden.
        /// Every exit, including the early returns and exceptions, passes through the finally block
        /// that posts 16385.
        /// </summary>
        private void updateExplorerForms(olExplorerForm overrideForm = null, bool forceUpdate = false)
        {
            // Each call takes the next number from a shared counter; the number is carried into
            // olExplorerFormMsg as MethodCallId.
            long thisUpdateExplorerFormsCallCount = Interlocked.Increment(ref _updateExplorerFormsCallCount);
            try
            {
                // While initialization is running the update is skipped unless forceUpdate is set,
                // as refreshActiveExplorerForm does.
                if (IsInitializeTorletraRunning && !forceUpdate)
                {
                    _log.Info("UpdateExplorerForms(): Not Initialized, skipping.");
                    return;
                }

                // An explicit form from UpdateOutlookFormsByPolicyIds wins; otherwise the
                // collection's current form is used.
                var currentForm = overrideForm ?? adxOlExplorerFormsCollection.GetCurrentForm() as olExplorerForm;
                if (currentForm == null)
                {
                    _log.Info("UpdateExplorerForms(): Form is null.");
                    return;
                }

                Explorer explorerObj = currentForm.ExplorerObj as Explorer;
                if (explorerObj == null)
                {
                    _log.Info("UpdateExplorerForms(): form.ExplorerObj is null.");
                    return;
                }

                // When the explorer has an inline response open the form is hidden and nothing
                // else is done.
                var explorerWrapper = GetExplorerWrapper(explorerObj, true);
                if (explorerWrapper != null && explorerWrapper.HasInlineResponse)
                {
                    OlExplorerFormVisible = false;
                    _log.Info("UpdateExplorerForms(): Has InlineResponse, skipping UpdateExplorerForms()");
                    return;
                }

                // Both strings stay empty if there is no current folder. The path also stays empty
                // for search folders, so FullFolderPath in the form message can be empty.
                string activeFolderName = string.Empty;
                MAPIFolder folder = explorerObj.CurrentFolder;
                string currentFolderPath = string.Empty;
                if (folder != null)
                {
                    activeFolderName = folder.Name;
                    if (!folder.IsSearchFolder())
                    {
                        currentFolderPath = folder.FullFolderPath;
                    }

                    // The folder COM object is released as soon as its name and path are read,
                    // before the Outbox check. No path below touches it again.
                    COMHelper.ReleaseComObject(folder);
                    if (string.Compare(activeFolderName, "outbox", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        _log.Info("UpdateExplorerForms(): skipping because in Outbox");
                        return;
                    }
                }

                // IsItemAlive also yields the safe mail item and the body content; everything
                // below depends on the item being alive.
                var item = COMHelper.GetCurrentMailItem(explorerObj);
                if (item != null && COMHelper.IsItemAlive(item, out var safeMailItem, out var content))
                {
                    RefreshExplorerReadUi();
                    // If the form is already processing this EntryID it is kept visible and the
                    // new pass stops here, so the same mail is not parsed twice at once.
                    if (currentForm.IsEntryIdCurrentlyBeingProcessed(item.EntryID))
                    {
                        OlExplorerFormVisible = true;
                        COMHelper.ReleaseComObject(item);
                        _log.Info($"{nameof(updateExplorerForms)} - MailItem already being processed.");
                        return;
                    }

                    // Only bodies containing a closing pre tag are parsed for secure containers;
                    // any other item is released and the form is hidden.
                    if (content.IndexOf("</pre>", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        // From here the wrapper owns the item, safe item and content. It is handed
                        // to the form when containers are found and disposed otherwise.
                        var mailItemWrapper = new COMWrappers.MailItemWrapper(item, safeMailItem, content);
                        var parseHtmlMsg = new ParseHtml();
                        parseHtmlMsg.Msg.Html = content;
                        // The parser receives a single user-settings entry, looked up from the
                        // wrapper's account SMTP address.
                        parseHtmlMsg.Msg.UserSettingsCollection = new List<UserSettingsOutlook>
                        {
                            // We need a way to determine what account a mail item would show up under
                            UserSettingsCollection.GetUserSettings(mailItemWrapper.AccountSmtpAddress)
                        };

                        parseHtmlMsg.Execute();
                        mailItemWrapper.ParseHtmlMsg = parseHtmlMsg.Msg;
                        int secureMessageCount = parseHtmlMsg.Msg.SecureMessageContainers.Count;
                        _log.Info("UpdateExplorerForms(): Found {0} TDF containers", secureMessageCount);
                        // At least one container makes the form visible, even when the lock-icon
                        // branch below returns early.
                        if (secureMessageCount > 0)
                        {
                            OlExplorerFormVisible = true;
                            if (secureMessageCount > 0 && OptionsManager.HasFlag(UIOptions.SetLockIconOnTdfMailItems))
                            {
                                // When the lock icon is newly set, the form is not updated in
                                // this pass; a mail that already shows it is.
                                if (COMHelper.SetMailItemIconToLock(item))
                                {
                                    return;
                                }
                            }

                            // The message bundles the wrapper, EntryID, this call's number and the
                            // folder path so the form can work on it after this method returns.
                            var msg = new olExplorerFormMsg
                            {
                                MailItemWrapper = mailItemWrapper,
                                EntryId = item.EntryID,
                                MethodCallId = thisUpdateExplorerFormsCallCount,
                                FullFolderPath = currentFolderPath
                            };

                            // UpdateUi is started but not awaited, so the method returns while the
                            // form may still be updating.
                            currentForm.UpdateUi(msg)
                                .ConfigureAwait(false);
                            return;
                        }
                        else
                        {
                            // No containers were found, so the wrapper, which owns the COM
                            // objects, is disposed.
                            mailItemWrapper.Dispose();
                        }
                    }
                    else
                    {
                        // The safe mail item may be null here, so it is released only when
                        // present.
                        COMHelper.ReleaseComObject(item);
                        if (safeMailItem != null)
                            COMHelper.ReleaseComObject(safeMailItem);
                    }
                }
                else
                {
                    _log?.Info($"UpdateExplorerForms(): item is {(item == null ? "<null>" : "not alive")}.");
                }

                // Reached for every non-secure outcome: no containers, no pre tag, or a null or
                // dead item.
                OlExplorerFormVisible = false;
            }
            catch (Exception e)
            {
                _log?.Info($"{nameof(updateExplorerForms)}", e);
            }
            finally
            {
                // Posted on every path through the method, including the early returns for
                // initialization, inline response and Outbox.
                SendMessage(16385);
            }
        }

        /// <summary>
        /// Used to process one message from the message queue
        /// </summary>
        public async void processMessageQueue()
        {
            // Dequeues at most one context per call; an empty queue makes the call a no-op.
            if (!MessageQueue.TryDequeue(out var context))
                return;

            context.State = SecureMessageState.Processing;

            // The encrypting animation is shown only for secure sends. The DLP-triggered variant
            // is chosen when the rule forced encryption.
            if (context.Config.SendSecure == true)
            {
                var animationType = context.Config.AutoEncryptingFromDlpRule
                    ? TorletraAnimationDisplayType.TorletraLogoAutoEncryptingFromDlpRule
                    : TorletraAnimationDisplayType.TorletraLogoEncrypting;

                context.Wrapper?.ShowAnimation(animationType);
            }

            // The state is attached before the task is listed so that processFinishedMessageTasks
            // can recover the context even when the task faults.
            var generateSecureMessageContextTask = generateSecureMessageContext(context);
            generateSecureMessageContextTask.SetState(context);
            _log.Info("ProcessMessageQueue started Task ID: {0} IsSendingSecure: {1}",
                generateSecureMessageContextTask.Id, context.Config.SendSecure);
            
            // _messageTasks is shared with processFinishedMessageTasks, so additions happen under
            // _messageTasksLock.
            lock (_messageTasksLock)
            {
                _messageTasks.Add(generateSecureMessageContextTask);
            }

            // The continuation posts 16389 once the task ends, whether it completed, faulted or
            // was cancelled.
            await generateSecureMessageContextTask.ContinueWith((finalTask) => SendMessage(16389)).ConfigureAwait(false);
        }

        /// <summary>
        /// Builds the encrypted body for an inspector-originated send. It logs and applies DLP,
        /// encrypts each attachment into its own TDF, then runs the secure-container pipeline.
        /// Contexts from other wrappers, or without SendSecure, go straight to Completed. Missing
        /// owner settings, no recipients or a pipeline error throw, which faults the task that
        /// processMessageQueue listed.
        /// </summary>
        private async Task<MessageContext> generateSecureMessageContext(MessageContext context)
        {
            context.State = SecureMessageState.Processing;

            // Only InspectorWrapper contexts get DLP handling and encryption; all other wrapper
            // kinds skip to the Completed state.
            bool isFromInspector = context.Wrapper is InspectorWrapper;
            if (isFromInspector)
            {
                logAndApplyDataLossPrevention(context);

                if (context.Config.SendSecure)
                {
                    CapturedMailItem capturedMailItem = context.CapturedMailItem;

                    // The context's own settings take precedence; only when absent is the sender's
                    // SMTP address looked up, and a miss there aborts the send.
                    UserSettingsOutlook ownerUserSettings = context.OwnerUserSettings;
                    if (ownerUserSettings == null)
                        ownerUserSettings = UserSettingsCollection.GetUserSettings(capturedMailItem.SenderSmtpAddress);
                    
                    if (ownerUserSettings == null)
                        throw new Exception($"Could not find UserSettings for SMTPAddress: {capturedMailItem.SenderSmtpAddress}");

                    _log.Info($"generateSecureMessageContext- ownerUserSettings.UserId = {ownerUserSettings.UserId}");

                    // All recipients, including Bcc, are granted access to every TDF created
                    // below, so an empty list stops the send before any encryption.
                    var recipientSmtpAddresses = capturedMailItem.GetAllRecipientSmtpAddresses().ToList();
                    if (recipientSmtpAddresses.Count == 0)
                    {
                        throw new Exception("Could not find any recipient SMTPAddresses to grant access to the secure message.");
                    }
                    
                    // children gathers the policy id of each encrypted attachment.
                    // attachmentChipInfos gathers one chip per attachment for the pipeline
                    // message.
                    List<string> children = new List<string>();
                    List<AttachmentChipInfo> attachmentChipInfos = new List<AttachmentChipInfo>();
                    if (capturedMailItem.Attachments != null)
                    {
                        // Null attachments and those with null or empty data are skipped entirely.
                        foreach (var attachment in capturedMailItem.Attachments.Where(attachment => attachment?.Data?.Length > 0))
                        {
                            // Files already protected with persistent file protection are not
                            // wrapped again. Their existing chip info is reused and flagged as a
                            // reattachment, and they add no policy id to children.
                            if (PersistentFileProtectionHelper.IsPfpFileName(attachment.RawFileName))
                            {
                                try
                                {
                                    // We don't care if this was encrypted with a group or not. All the information will be filled in automatically.
                                    // We just want to strip everything out but the encrypted file
                                    var pfpAttachmentChipInfo = await attachment.GetPfpAttachmentChipInfoAsync(_cancellationTokenSource.Token);
                                    pfpAttachmentChipInfo.IsPfpReattachment = true;
                                    attachmentChipInfos.Add(pfpAttachmentChipInfo);
                                    continue;
                                }
                                catch (Exception e)
                                {
                                    _log.Error("PersistentProtectionReattachmentFailed", e);
                                    // A failed reattachment is only logged, so that file gets no
                                    // chip and the send continues without it.
                                    continue;
                                }
                            }

                            // Each attachment becomes its own version-2 TDF keyed to the sender,
                            // all recipients and the owner settings.
                            var tdf = await TdfUtils.CreateTdfVersion2(attachment.Data, attachment.FileName, capturedMailItem.SenderSmtpAddress, recipientSmtpAddresses, ownerUserSettings)
                                .ConfigureAwait(false);

                            // The policy id is taken from the wrapped key's remote key URI and
                            // recorded both as a child policy and in the analytics event.
                            var policyId = TdfUtils.GetUuidFromRemoteKeyUri(tdf.GetWrappedKeyInfo().RemoteKeyUri);
                            children.Add(policyId);
                            AttachmentChipInfo attachmentChipInfo = AttachmentChipInfo.Create(
                                attachment.RawFileName,
                                Utils.BytesCountToHumanReadableString(attachment.Data.Length),
                                attachment.Data.LongLength,
                                tdf.SerializeToString(System.Xml.Formatting.None),
                                tdf.Identifier,
                                attachment.Data,
                                attachment.ContentId);

                            attachmentChipInfos.Add(attachmentChipInfo);

                            var attachmentEvent = new AttachmentEvent(ownerUserSettings)
                            {
                                FileType = Lookups.GetMimeTypeByFileName(Utils.SanitizeFileName(attachment.FileName)),
                                FileSize = attachment?.Data?.LongLength ?? 0L,
                                Authorizations = context.Config.GetPolicyPermissions(),
                                IsManaged = context.Config.IsManaged,
                                PolicyId = policyId,
                                Action = AttachmentAction.Encrypted
                            };

                            AnalyticsManager.TrackAttachmentEvent(attachmentEvent);
                        }
                    }

                    // Large attachments are encrypted from their file path rather than from
                    // in-memory data, using the unique file name and the length string they
                    // already carry.
                    if (capturedMailItem.AttachmentsLarge.Count > 0)
                    {
                        foreach (var attachment in capturedMailItem.AttachmentsLarge)
                        {
                            var tdf = await TdfUtils.CreateTdfVersion2(attachment.FullPath, attachment.UniqueFileName, capturedMailItem.SenderSmtpAddress, recipientSmtpAddresses, ownerUserSettings)
                                .ConfigureAwait(false);

                            var policyId = TdfUtils.GetUuidFromRemoteKeyUri(tdf.GetWrappedKeyInfo().RemoteKeyUri);
                            children.Add(policyId);
                            AttachmentChipInfo attachmentChipInfo = AttachmentChipInfo.Create(attachment.UniqueFileName, attachment.LengthStr, attachment.Length, tdf.SerializeToString(System.Xml.Formatting.None), tdf.Identifier);
                            attachmentChipInfos.Add(attachmentChipInfo);
                            var attachmentEvent = new AttachmentEvent(ownerUserSettings)
                            {
                                FileType = Lookups.GetMimeTypeByFileName(Utils.SanitizeFileName(attachment.UniqueFileName)),
                                FileSize = attachment?.Length ?? 0,
                                Authorizations = context.Config.GetPolicyPermissions(),
                                IsManaged = context.Config.IsManaged,
                                PolicyId = policyId,
                                Action = AttachmentAction.Encrypted
                            };

                            AnalyticsManager.TrackAttachmentEvent(attachmentEvent);
                        }
                    }

                    // The pipeline message gets sender, body, recipients, counts and policy data
                    // before ExecuteAsync, which produces the final encrypted HTML.
                    var process = new ProcessSecureContainersOutlookSend();
                    var msg = process.Msg;
                    msg.SenderName = capturedMailItem.SenderName;
                    msg.SenderSmtpAddress = capturedMailItem.SenderSmtpAddress;
                    msg.SenderUserSetting = ownerUserSettings;
                    msg.OriginalHtmlBody = capturedMailItem.HtmlBody;
                    msg.SmtpAddresses = recipientSmtpAddresses;
                    // Keeps recipients whose type has any flag other than Bcc. A To or Cc
                    // recipient passes, since masking out Bcc leaves a non-zero value, while a
                    // pure Bcc recipient masks to zero and is left out.
                    msg.SmtpAddressesExcludingBcc = capturedMailItem.GetAllRecipientSmtpAddresses(r => (r.Type & ~CapturedRecipientType.Bcc) > 0).ToList();
                    msg.Subject = capturedMailItem.Subject;
                    // Both counts fall back to zero when the arrays are null; AttachmentCount
                    // counts regular attachments only, not AttachmentsLarge.
                    msg.RecipientCount = capturedMailItem.Recipients?.Length ?? 0;
                    msg.AttachmentCount = capturedMailItem.Attachments?.Length ?? 0;
                    msg.PolicyAuthorizations = context.Config.GetPolicyPermissions();

                    // This is needed for Dlp/Esrp
                    if (!string.IsNullOrEmpty(context.Config.ActiveBegin) || !string.IsNullOrEmpty(context.Config.ActiveEnd))
                        msg.PolicyExpirations = new Tuple<string, string>(context.Config.ActiveBegin, context.Config.ActiveEnd);
                    // Children and chip infos are assigned only when non-empty, so the pipeline
                    // keeps its defaults when nothing was encrypted.
                    if(children.Count > 0)
                        msg.ConfigPolicy.Children = children;
                    if(attachmentChipInfos.Count > 0)
                        msg.AttachmentChipInfos = attachmentChipInfos;
                    
                    if(context.Config.IsManaged)
                        msg.ConfigPolicy.SimplePolicy.IsManaged = context.Config.IsManaged;

                    msg.PersonalIntroSingleUsage = context.Config.PersonalIntroSingleUsage;

                    // A failure building the DLP audit record is logged and the send continues
                    // without it.
                    try
                    {
                        msg.ConfigPolicy.DlpAuditRecord = DlpManager.Instance.GetDlpAuditRecord(context?.DlpViolations);
                    }
                    catch (Exception e)
                    {
                        _log.Error($"{nameof(generateSecureMessageContext)}-{nameof(msg.ConfigPolicy.DlpAuditRecord)}", e, string.Empty);
                    }
                    
                    await process.ExecuteAsync()
                        .ConfigureAwait(false);
                    // The pipeline reports errors through LastException rather than throwing, so
                    // the context is marked Faulted here and the error is rethrown as the inner
                    // exception.
                    if (process.Msg.LastException != null)
                    {
                        context.State = SecureMessageState.Faulted;
                        throw new Exception("GenerateSecureMessageContext.ProcessSecureContainersOutlookSend failed.", process.Msg.LastException);
                    }

                    // The encrypted body and the main TDF's policy UUID are what later steps read
                    // from the context.
                    context.EncryptedHtmlBody = process.Msg.FinalHtmlBody;
                    context.PolicyId= process.Msg.CreateTdfMsg.TrustedDataFormat.PolicyUUID;
                }
            }

            // Reached on success and for every context that skipped encryption.
            context.State = SecureMessageState.Completed;
            return context;
        }

        /// <summary>
        /// Does nothing unless the context has at least one DLP violation and its wrapper holds a
        /// mail item.
        /// </summary>
        private void logAndApplyDataLossPrevention(MessageContext context)
        {
            if (context.DlpViolations?.Count > 0)
            {
                // log Dlp violations
                MailItem item = context.Wrapper?.Item;
                if (item != null)
                {
                    try
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendLine($"logging {context.DlpViolations.Count} DLP Violations:");
                        // Violations are numbered from 1 in the log, e.g. three violations log
                        // Violation#1 to Violation#3.
                        int violationCount = 1;
                        foreach (var violation in context.DlpViolations)
                        {
                            sb.AppendLine($"Violation#{violationCount}");
                            sb.AppendLine(violation.ToString());
                            violationCount++;
                        }

                        _log.Info("ApplyDataLossPrevention - {0}", sb.ToString());
                    }
                    catch (Exception e)
                    {
                        // A logging failure is itself logged, and ApplyDataLossPrevention still
                        // runs on the item afterwards.
                        _log?.Info($"{nameof(logAndApplyDataLossPrevention)}", e, "Attempting to log {0} DlpViolations", context.DlpViolations.Count);
                    }
                    
                    // prevent user from sending the email
                    item.ApplyDataLossPrevention(context);
                }
            }
        }
        
        /// <summary>
        /// Forces an explorer form update when an active explorer exists. If no explorer form is
        /// current yet, it retries later through the thread pool.
        /// </summary>
        private void refreshActiveExplorerForm()
        {
            Explorer activeExplorer = null;

            try
            {
                // The explorer is fetched only to check that one exists. A null return leaves the
                // method, with the finally block still running.
                activeExplorer = this.OutlookApp.ActiveExplorer();
                if (activeExplorer == null)
                    return;
            }
            catch (Exception e)
            {
                _log.Info(MethodBase.GetCurrentMethod().Name, e, string.Empty);
            }
            finally
            {
                // Released on every path, including the early return above.
                if (activeExplorer != null)
                {
                    COMHelper.ReleaseComObject(activeExplorer);
                }
            }

            // An exception from ActiveExplorer is logged and the method still proceeds to this
            // form check.
            if (adxOlExplorerFormsCollection.GetCurrentForm() is olExplorerForm currForm)
            {
                updateExplorerForms(currForm, forceUpdate: true);
            }
            else
            {
                // try again
                ThreadPool.QueueUserWorkItem(threadSleepUntilFormIsInitialized, AddinModuleMessages.RefreshActiveExplorerForm);
            }
        }

        /// <summary>
        /// Builds an encrypted search query per account that allows encrypted search and has search
        /// key bytes, and runs the combined query in the active explorer. Each query generated is
        /// tracked in analytics.
        /// </summary>
        public void ActiveExplorerEncryptedSearch(string searchPhrase)
        {
            Explorer activeExplorer = null;

            try
            {
                // An empty phrase returns before any COM object is acquired.
                if (string.IsNullOrEmpty(searchPhrase))
                    return;

                activeExplorer = this.OutlookApp.ActiveExplorer();
                if (activeExplorer == null)
                    return;
                List<string> queries = new List<string>();
                // Accounts without permission, without key bytes, or whose generated query is
                // empty add nothing to the list.
                foreach (UserSettingsOutlook userSettings in UserSettingsCollection)
                {
                    if (userSettings.CanSearchEncryptedEmails)
                    {
                        byte[] searchKeyBytes = userSettings.SearchKeyBytes;
                        if (!searchKeyBytes.IsNullOrEmpty())
                        {
                            var searchQuery = EncryptedSearchManager.Instance.GenerateSearchQuery(searchPhrase, searchKeyBytes);
                            if (!string.IsNullOrEmpty(searchQuery))
                            {
                                AnalyticsManager.TrackEncryptedSearch(new EncryptedSearchEvent(userSettings));
                                queries.Add(searchQuery);
                            }
                        }
                    }
                }

                string finalSearchQuery = string.Empty;
                // One query is used as is. Several are each wrapped in parentheses and joined with
                // OR, e.g. three give "(a) OR (b) OR (c)". None means no search runs.
                if (queries.Count == 1)
                {
                    finalSearchQuery = queries[0];
                }
                else if (queries.Count > 1)
                {
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < queries.Count; i++)
                    {
                        sb.AppendFormat("({0}){1}", queries[i], i != queries.Count - 1 ? " OR " : "");
                    }

                    finalSearchQuery = sb.ToString();
                }

                if (!string.IsNullOrEmpty(finalSearchQuery))
                {
                    // Host major version 15 or later searches the current store; older hosts
                    // search all folders.
                    OlSearchScope searchScope = this.HostMajorVersion >= 15
                        ? OlSearchScope.olSearchScopeCurrentStore
                        : OlSearchScope.olSearchScopeAllFolders;

                    activeExplorer.Search(finalSearchQuery, searchScope);

                    // After starting the search the current explorer search form, if any, gets
                    // focus.
                    var searchForm = this.adxExplorerSearchFormsCollection.GetCurrentForm();
                    searchForm?.Focus();
                }
            }
            catch (Exception e)
            {
                _log.Info(MethodBase.GetCurrentMethod().Name, e, string.Empty);
            }
            finally
            {
                if (activeExplorer != null)
                {
                    COMHelper.ReleaseComObject(activeExplorer);
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, so the two-second sleep does not block Outlook's UI. It
        /// then posts the message code it was given back through SendMessage.
        /// </summary>
        private void threadSleepUntilFormIsInitialized(object state)
        {
            // delay until the form is initialized
            Thread.Sleep(2000);

            // next pass the same message down
            this.SendMessage((int)state);
        }

        /// <summary>
        /// The wizard wrapper is parented to the window handle that is active at the time of the
        /// call.
        /// </summary>
        public ActivationWizardComWrapper GetBrandedActivateWizard()
        {
            return new ActivationWizardComWrapper(COMHelper.GetActiveWindowHandle());
        }

        /// <summary>
        /// Used to call DisplayActivationWizard() from the main thread
        /// </summary>
        private void activateOnboarding(IntPtr startAtAuthPtr)
        {
            // A zero pointer means no flag was passed, and the wizard starts normally.
            bool startAtAuth = false;
            if (startAtAuthPtr != IntPtr.Zero)
            {
                // The pointer is read as a 32-bit integer, and any non-zero value means start at
                // the authentication step.
                startAtAuth = Marshal.ReadInt32(startAtAuthPtr) != 0;
            }

            DisplayActivationWizard(startAtAuth);
        }
    }
}
