/*
 * Shows a secured Outlook message in a reading-pane form and lets the user act on its policy and
 * attachments. UpdateUi pushes each selection onto a stack, resolves the account's SMTP address,
 * copies mail properties into a read-process message on the UI context and, when the account has
 * an active settings entry, runs that process to decrypt. Only a message that is still on top of
 * the stack is stored in ExplorerFormMsg. internalUpdateUi is then posted to fill cached metadata,
 * ribbon flags, the browser or activation panel, the metadata check and the two-factor fallback.
 * The root UUID and root contract it sets are shared state for attachment download and for the
 * policy methods, which patch the policy and then ask the add-in to refresh forms for that policy.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using AddinExpress.OL;
using Torletra.Analytics;
using Torletra.Analytics.Model;
using Torletra.COMWrappers;
using Torletra.Extensions;
using Torletra.Forms;
using Torletra.Forms.Controls;
using Torletra.Forms.Controls.TorletraAnimation;
using Torletra.Forms.Wpf;
using Torletra.Forms.Wpf.Activation.Contextual;
using Torletra.Forms.Wpf.SaveAs;
using Torletra.GeneratedClasses.v1_1;
using Torletra.Helpers;
using Torletra.Helpers.Collections;
using Torletra.Json.Outlook;
using Torletra.Json.Services;
using Torletra.Models;
using Torletra.Pipelines;
using Torletra.Pipelines.Messages;
using Torletra.Services;
using Torletra.Util;
using static Torletra.Util.Lookups;
using Contract = MiteRen.v2.Data.Contract;
using PolicyAuthorizationsFlags = MiteRen.v2.Data.PolicyAuthorizationsFlags;

namespace Torletra.Forms
{
    /// <summary>
    /// Reading-pane form for one explorer. Protected virtual hooks let a derived form change focus,
    /// refresh, ribbon and Escape behaviour, and the two-factor path checks for olInspectorForm by
    /// type. Per-message state is cleared by resetFormState before each new message is stored.
    /// </summary>
    public class olExplorerForm : ADXOlForm
    {
        /// <summary>
        /// Backing field of ExplorerFormMsg, the message last committed by UpdateUi. Most readers
        /// go through the locked property.
        /// </summary>
        private olExplorerFormMsg _explorerFormMsg;
        /// <summary>
        /// Expiration dialog for the root policy. updateNonBrowserUi creates it when the contract
        /// has a begin or end, and SetExpiration creates it when none exists. resetFormState drops
        /// it.
        /// </summary>
        private Wpf.Expiration.PolicyExpirationForm _policyExpirationForm;
        private readonly GoogleCustom.Apis.Logging.ILogger _log = ApplicationContext.Logger.ForType<olExplorerForm>();
        /// <summary>
        /// Stack of messages passed to UpdateUi. A call may commit its result only while its
        /// message is still on top, so a newer selection makes older calls drop their work.
        /// </summary>
        private readonly UpdateUiStack updateUiParameters = new UpdateUiStack();
        private readonly object _lockExplorerFormMsg = new object();
        /// <summary>
        /// UUID of the first secure container of the committed message. An empty value means there
        /// is no root, and the timer and policy methods then do nothing.
        /// </summary>
        private string _rootMessageUuid = string.Empty;
        private Contract _rootContract;
        /// <summary>
        /// Earliest future contract end in UTC, plus one minute. DateTime.MaxValue means there is
        /// none, and writeHtmlToBrowser starts the timer only when the value differs from it.
        /// </summary>
        private DateTime _soonestPolicyExpirationDateTime = DateTime.MaxValue;

        // Cache account address per explorer
        // Format: key is full folder path (\\mailbox\inbox), value is email address
        private readonly Dictionary<string, string> folderEmailAddressCache = new Dictionary<string, string>();
        /// <summary>
        /// Animation overlay that is centred and shown while decrypting and hidden once the
        /// browser, an error or a download finishes.
        /// </summary>
        internal TorletraAnimationControl TorletraAnimationControlControl;
        /// <summary>
        /// Browser control that receives the decrypted HTML. ObjectForScripting exposes a
        /// ScriptManager for this form to page scripts.
        /// </summary>
        internal AdxWebBrowser Browser;
        /// <summary>
        /// Hosts the WPF activation panel that replaces the browser when the account has no active
        /// settings entry.
        /// </summary>
        private ElementHost _contextualActivationHost;
        private EncryptedEmail encryptedEmail1;
        /// <summary>
        /// Keys are attachment identifiers whose download is in progress. Only the key is used, to
        /// stop a second concurrent download of the same attachment.
        /// </summary>
        private readonly ConcurrentDictionary<string, bool> _currentlyDownloadingTdoIds = new ConcurrentDictionary<string, bool>();
        private IContainer components = null;
        /// <summary>
        /// Polls every two seconds while started and compares its signal time with
        /// _soonestPolicyExpirationDateTime.
        /// </summary>
        public System.Timers.Timer PolicyExpirationTimer { get; } = new System.Timers.Timer();

        /// <summary>
        /// Flags built up with |= by updateNonBrowserUi for the current message and reset to None
        /// by resetFormState. updateRibbonUi copies them into the add-in's per-item state.
        /// </summary>
        public RibbonButtonStates RibbonButtonState { get; set; }
        /// <summary>
        /// Context used to marshal work to the UI thread. ensureUpdateUiArgsSet fills it on the
        /// first UpdateUi call if no one set it.
        /// </summary>
        public SynchronizationContext UiContext { get; set; }

        /// <summary>
        /// Set once Delete has been handled, so repeated Delete key presses post at most one
        /// deletion per message until resetFormState clears it.
        /// </summary>
        private bool _isDeleted;

        /// <summary>
        /// Guards the committed message with a lock, because UpdateUi stores it from an async
        /// continuation while UI-thread methods read it.
        /// </summary>
        public olExplorerFormMsg ExplorerFormMsg
        {
            get { lock (_lockExplorerFormMsg) { return _explorerFormMsg; } }
            private set { lock (_lockExplorerFormMsg) { _explorerFormMsg = value; } }
        }

        /// <summary>
        /// Width and height of the activation host after resources were applied. updateBrowserUi
        /// multiplies the width by the add-in scale factor, so it starts from this value each time.
        /// </summary>
        private readonly int contextualActivationBaseWidth;
        private readonly int contextualActivationBaseHeight;

        /// <summary>
        /// Constructor
        /// </summary>
        public olExplorerForm()
        {
            InitializeComponent();

            // Two-second polling interval for the expiration check.
            PolicyExpirationTimer.Interval = 2000;
            PolicyExpirationTimer.Elapsed += policyExpirationTimerTick;

            // Adds the timer to the add-in module's timer collection. This is skipped when there
            // is no module instance or collection.
            AddinModule.CurrentInstance?.Timers?.Add(this.PolicyExpirationTimer);
            Browser.ObjectForScripting = new ScriptManager(this);

            // Read after InitializeComponent so that the sizes from the resource file are the ones
            // captured.
            contextualActivationBaseWidth = _contextualActivationHost.Width;
            contextualActivationBaseHeight = _contextualActivationHost.Height;
        }

        /// <summary>
        /// Clears everything that belongs to the previous message. Stopping the timer and resetting
        /// the soonest expiration keeps an old message's expiry from triggering a refresh for the
        /// new one.
        /// </summary>
        private void resetFormState()
        {
            RibbonButtonState = RibbonButtonStates.None;
            _rootMessageUuid = string.Empty;
            _policyExpirationForm = null;
            _rootContract = null;
            _isDeleted = false;
            PolicyExpirationTimer.Stop();
            _soonestPolicyExpirationDateTime = DateTime.MaxValue;
        }

        /// <summary>
        /// Policy expiration timer handler to re-download policy
        /// </summary>
        /// <param name="sender">arbitrary</param>
        /// <param name="elapsedEventArgs">arbitrary</param>
        private void policyExpirationTimerTick(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            // SignalTime is local time, so it is converted to match the UTC value stored in
            // _soonestPolicyExpirationDateTime.
            var nowUtc = elapsedEventArgs.SignalTime.ToUniversalTime();
            // Fires once per armed timer. For example, a contract ending at 10:00:00 UTC is stored
            // as 10:01:00, so the tick at 10:01:02 asks the add-in to refresh forms for the root
            // policy and then stops the timer.
            if (nowUtc > _soonestPolicyExpirationDateTime && !string.IsNullOrEmpty(_rootMessageUuid))
            {
                AddinModule.CurrentInstance?.UpdateOutlookFormsByPolicyId(_rootMessageUuid);
                PolicyExpirationTimer.Stop();
            }
        }

        /// <summary>
        /// Loads and displays one selected message. The message is pushed onto the stack, the
        /// animation is posted, and the account address is awaited, which can add a one-second
        /// delay. Mail properties are copied on the UI context, decryption runs only for an active
        /// account whose message is still on top, and the result is committed and rendered only if
        /// no newer call has pushed since. Failures reset state and are reported, not thrown.
        /// </summary>
        public async Task UpdateUi(olExplorerFormMsg msg)
        {
            // Must come first. It validates msg, resolves UiContext and pushes msg, so any later
            // call for another selection supersedes this one.
            ensureUpdateUiArgsSet(msg);
            _log.Info($"{nameof(UpdateUi)} - Pushed {nameof(olExplorerFormMsg)} with MethodCallID:{msg.MethodCallId}");

            // Post is asynchronous, so the pane is cleared and the animation shown while the
            // address lookup below is still waiting.
            UiContext.Post(beforeUpdateUi, null);

            try
            {
                var readProcess = new ProcessSecureContainersOutlookRead();
                var mailItemWrapper = msg.MailItemWrapper;
                var readProcessMsg = readProcess.Msg;

                string accountSmtpAddress = await getAccountAddress(msg);
                // Send blocks until the delegate has run on the UI context, so readProcessMsg
                // holds every mail property before user settings are looked up.
                UiContext.Send(none =>
                {
                    readProcessMsg.UnencryptedAttachmentMetadata.AddRange(mailItemWrapper.GetUnencryptedAttachmentMetadata());
                    readProcessMsg.ParseHtmlMsg = mailItemWrapper.ParseHtmlMsg;
                    readProcessMsg.Subject = mailItemWrapper.Subject;
                    readProcessMsg.To = mailItemWrapper.To;
                    readProcessMsg.SendDateTime = mailItemWrapper.SentOnDate;
                    readProcessMsg.From = mailItemWrapper.From;
                    readProcessMsg.Cc = mailItemWrapper.Cc;
                    readProcessMsg.Bcc = mailItemWrapper.Bcc;
                }, null);

                // One new list is shared by msg and the parse message, so the entry added below is
                // visible through both.
                msg.UserSettings = readProcessMsg.ParseHtmlMsg.UserSettingsCollection =
                    new List<UserSettingsOutlook>();

                // Settings are looked up only for the resolved account address, so the list ends
                // up with at most one entry.
                var userSetting = AddinModule.UserSettingsCollection.GetUserSettings(accountSmtpAddress);
                if (userSetting != null)
                    msg.UserSettings.Add(userSetting);

                msg.HasActiveAppId = msg.UserSettings.Any(u => u.IsActive);
                if (msg.HasActiveAppId)
                {
                    // Skips decryption when a newer selection has been pushed while the address
                    // was being resolved.
                    if (updateUiParameters.IsItemOnTop(msg))
                    {
                        try
                        {
                            await readProcess.ExecuteAsync();
                        }
                        catch (CryptographicException ce)
                        {
                            msg.DecryptPayloadError = true;
                            var data = new Dictionary<string, string>
                            {
                                { "CryptoError", ce.Message },
                                { "FromAddress", readProcessMsg.From }
                            };
                            readProcessMsg.ErrorHtml = EmailTemplateManager.Instance.RenderTemplate(data, TorletraApisResources.GetCksErrorHtml());
                        }
                    }
                }
                else
                {
                    _log.Info("UpdateUI: No Active AppID found!");
                }

                // Second check after the awaits. If this message is no longer on top, its result
                // is dropped without touching the form.
                if (updateUiParameters.IsItemOnTop(msg))
                {
                    // Per-message state is cleared and the stack emptied before the new message
                    // becomes ExplorerFormMsg, so internalUpdateUi starts from clean flags.
                    resetFormState();
                    updateUiParameters.Clear();

                    msg.ProcessMsg = readProcessMsg;
                    ExplorerFormMsg = msg;
                    UiContext.Post(internalUpdateUi, null);
                }
            }
            catch (Exception ex)
            {
                #region Log To UI

                // Logs the parsed HTML when it is already attached, to help diagnose the failure.
                if (msg?.ProcessMsg?.ParseHtmlMsg != null)
                {
                    _log.Info($"UpdateUI HtmlBody w/error: {msg.ProcessMsg.ParseHtmlMsg.Html}");
                }
                #endregion

                // On any failure the form state and stack are cleared, the animation is hidden and
                // the add-in's error report is invoked, so the pane does not keep showing the
                // decrypting state.
                this.resetFormState();
                this.updateUiParameters.Clear();

                _log.Error("UpdateUI", ex);
                TorletraAnimationControlControl.HideForm();
                AddinModule.CurrentInstance?.DoErrorReport(ex);
            }
            finally
            {
                _log.Info($"UpdateUI - TotalMemory {GC.GetTotalMemory(false)}");
            }
        }

        /// <summary>
        /// Precondition check for UpdateUi. Throws ArgumentNullException for a null message.
        /// UiContext is taken from the add-in module, or else from the current thread's context,
        /// and InvalidOperationException is thrown when neither exists.
        /// </summary>
        private void ensureUpdateUiArgsSet(olExplorerFormMsg msg)
        {
            if (msg == null) { throw new ArgumentNullException(nameof(msg)); }
            if(UiContext == null)
            {
                UiContext = AddinModule.CurrentInstance?.UiContext ?? SynchronizationContext.Current;
            }
            if (UiContext == null) { throw new InvalidOperationException("The SynchronizationContext may not be null."); }

            updateUiParameters.Push(msg);
        }

        /// <summary>
        /// When the option is on, the address is cached by full folder path. A cached value that is
        /// not an email address triggers the slow lookup, and the result is stored as it is. A
        /// later call that still gets no email address therefore repeats the lookup.
        /// </summary>
        private async Task<string> getAccountAddress(olExplorerFormMsg msg)
        {
            string accountSmtpAddress = string.Empty;

            if (OptionsManager.CustomUISettings?.ExplorerSelectionChangedCacheAddress ?? false)
            {
                accountSmtpAddress = getCachedAccountAddress(msg);

                // didn't find a cached address?
                if (!accountSmtpAddress.IsEmailAddress())
                {
                    accountSmtpAddress = await getNonCachedAccountAddress(msg);
                    setCachedAccountAddress(msg, accountSmtpAddress);
                }
            }
            else
            {
                accountSmtpAddress = await getNonCachedAccountAddress(msg);
            }

            return accountSmtpAddress;
        }

        // Get the currently cached account address
        private string getCachedAccountAddress(olExplorerFormMsg msg)
        {
            string cachedAccountAddress = string.Empty;

            if (!string.IsNullOrEmpty(msg?.FullFolderPath))
            {
                folderEmailAddressCache.TryGetValue(msg.FullFolderPath, out cachedAccountAddress);
            }

            return cachedAccountAddress;
        }

        // Delay a moment to let the MAPI com object set the sender's email address
        private async Task<string> getNonCachedAccountAddress(olExplorerFormMsg msg)
        {
            string accountSmtpAddress = string.Empty;

            // ConfigureAwait(false) lets the continuation run on a pool thread, so the property is
            // read back on the UI context with Send. With no UiContext the method returns an empty
            // string.
            await Task.Delay(1000).ConfigureAwait(false);

            UiContext?.Send(none =>
            {
                accountSmtpAddress = msg?.MailItemWrapper?.AccountSmtpAddress;
            }, null);

            return accountSmtpAddress;
        }

        // Store the account address to the cache
        private void setCachedAccountAddress(olExplorerFormMsg msg, string accountSmtpAddress)
        {
            // A null folder path is not cached. Otherwise the entry for that path is added or
            // overwritten.
            if (msg?.FullFolderPath != null)
            {
                folderEmailAddressCache[msg.FullFolderPath] = accountSmtpAddress;
            }
        }

        /// <summary>
        /// Default hook removes focus from the browser before its document is cleared. Derived
        /// forms may override it.
        /// </summary>
        protected virtual void beforeUpdateUiBrowserFocusBehavior()
        {
            this.Browser?.KillFocus();
        }

        /// <summary>
        /// Runs on the UI context before decryption. It clears the browser document, hides the
        /// activation panel and centres the animation, but only when the client area exceeds 100 by
        /// 100 pixels. For example, a 400 by 300 client area and a 100 by 50 animation give Left
        /// 150 and Top 125.
        /// </summary>
        protected virtual void beforeUpdateUi(object state)
        {
            try
            {
                this.SuspendLayout();
                beforeUpdateUiBrowserFocusBehavior();
                this.Browser?.Document?.OpenNew(true);
                this.Browser?.Invalidate(this.Browser.ClientRectangle);
                this._contextualActivationHost?.Hide();

                if (ClientSize.Width > 100 && ClientSize.Height > 100)
                {
                    TorletraAnimationControlControl.Left = (ClientSize.Width - TorletraAnimationControlControl.Width) / 2;
                    TorletraAnimationControlControl.Top = (ClientSize.Height - TorletraAnimationControlControl.Height) / 2;
                    TorletraAnimationControlControl.ShowDecrypting(null, false);
                    TorletraAnimationControlControl.BringToFront();
                }
            }
            catch (Exception ex)
            {
                _log.Error("BeforeUpdateUI", ex);
            }
            finally
            {
                // In finally so that SuspendLayout is always balanced, even when clearing the
                // browser throws.
                this.ResumeLayout();
            }
        }

        /// <summary>
        /// Posted by UpdateUi after the commit. The order matters: updateNonBrowserUi sets
        /// _rootContract and the ribbon flags, updateRibbonUi copies those flags, and
        /// validateMessageMetadata relies on _rootContract. updateBrowserUi is started without
        /// being awaited, so the following steps can run while it is still waiting for the browser.
        /// </summary>
        private void internalUpdateUi(object state)
        {
            try
            {
                updateCachedDataWithTdfMetadata();

                updateNonBrowserUi();
                updateRibbonUi();
                updateBrowserUi().ConfigureAwait(false);
                validateMessageMetadata();
                ifTwoFactorRequiredMessageDisplayUnlockTemplate();
            }
            catch (Exception ex)
            {
                _log.Error("InternalUpdateUI", ex);
            }
        }

        private void ifTwoFactorRequiredMessageDisplayUnlockTemplate()
        {
            // If called off the UI thread, the method re-runs itself through Invoke and does
            // nothing else in this call.
            if (this.InvokeRequired)
            {
                this.Invoke((Action)ifTwoFactorRequiredMessageDisplayUnlockTemplate);
            }
            else
            {
                // Selects processed items whose contract holds a request error whose reason,
                // lower-cased, is twofactorrequired.
                IEnumerable<ProcessSecureContainersOutlookReadMsg.Data> twoFactorRequiredMessages =
                    this.ExplorerFormMsg?.ProcessMsg?.ProcessedData?.Values?.Where(v =>
                        v.Contract?.GooleApiException?.RequestError?.Reason?.ToLower() ==
                        "twofactorrequired");

                // For such messages this form is hidden, through the inspector flag or the
                // add-in's explorer flag, and the standard pane is activated, so Outlook shows the
                // message's own template with its unlock link.
                if (twoFactorRequiredMessages.Any())
                {
                    if (this is olInspectorForm inspectorForm)
                    {
                        inspectorForm.OlInspectorFormVisible = false;
                    }
                    else
                    {
                        AddinModule.CurrentInstance.OlExplorerFormVisible = false;
                    }

                    var sb = new StringBuilder();
                    sb.AppendLine(
                        $"{nameof(ifTwoFactorRequiredMessageDisplayUnlockTemplate)}- The following secure message(s) has Two Factor Authentication enabled. The encrypted secure message template will be made visible so that the \'Unlock Message\' link to Secure Reader is visible.");
                    foreach (var v in twoFactorRequiredMessages)
                    {
                        sb.AppendLine($"Message-Id: [{v.MessageId}]  PolicyId: [{v.Tdf?.PolicyUUID}]");
                    }

                    _log.Info(sb.ToString());

                    ActivateStandardPane();
                }
            }
        }

        /// <summary>
        /// Caches Tdf metadata for the root message. The root UUID comes from the first secure
        /// container, and the remote Tdf whose PolicyUUID matches it, ignoring case, supplies the
        /// metadata. An existing cache entry under that UUID is overwritten.
        /// </summary>
        private void updateCachedDataWithTdfMetadata()
        {
            if (this.InvokeRequired)
            {
                this.Invoke((Action)updateCachedDataWithTdfMetadata);
            }
            else
            {
                var rootMessagePolicyUuid = ExplorerFormMsg.ProcessMsg.ParseHtmlMsg.SecureMessageContainers?.FirstOrDefault()?.RootMessageUUID;
                if (!string.IsNullOrEmpty(rootMessagePolicyUuid))
                {
                    TDF_V2_Metadata resultMetadata =
                        ExplorerFormMsg?.ProcessMsg?.RemoteContentLinkTdfs?.FirstOrDefault(m =>
                            string.Compare(m.PolicyUUID, rootMessagePolicyUuid, StringComparison.OrdinalIgnoreCase) ==
                            0)?.Metadata;
                    if (resultMetadata != null)
                    {
                        CachedData.TdfMetadataByMessageId[rootMessagePolicyUuid] = resultMetadata;
                    }
                }
                else
                {
                    _log.Info(
                        $"{nameof(updateCachedDataWithTdfMetadata)}- The RootMessageUUID could not be found. Possible malformed secure container.");
                }
            }
        }

        /// <summary>
        /// Checks that the sender and subject recorded in the root contract match the message as
        /// delivered. A mismatch or a decryption error is sent to analytics. A warning dialog
        /// appears only when some user setting enables the validation UI. Exceptions are logged,
        /// not thrown.
        /// </summary>
        private void validateMessageMetadata()
        {
            if (this.InvokeRequired)
            {
                this.Invoke((Action)validateMessageMetadata);
            }
            else
            {
                try
                {
                    var enableSenderValidationUi = ExplorerFormMsg?.UserSettings != null && ExplorerFormMsg.UserSettings.Any(u => u.MessageIntegrityShowMetadataValidationUI);

                    // Nothing is checked when no root contract was found for the message.
                    if (_rootContract != null)
                    {
                        UserSettingsOutlook firstUserSetting = null; if (ExplorerFormMsg != null) if (ExplorerFormMsg.UserSettings != null) firstUserSetting = ExplorerFormMsg.UserSettings.FirstOrDefault();
                        bool hasVisibleText = false; if (ExplorerFormMsg != null) if (ExplorerFormMsg.ProcessMsg != null) if (ExplorerFormMsg.ProcessMsg.ProcessedData != null) if (ExplorerFormMsg.ProcessMsg.ProcessedData.TryGetValue(_rootMessageUuid, out var proccesDataVal)) hasVisibleText = proccesDataVal?.HasVisibleTextPreceedingContainer == true;
                        bool invalidSender = false;
                        bool invalidSubject = false;
                        bool decryptError = false; if (ExplorerFormMsg != null) decryptError = ExplorerFormMsg.DecryptPayloadError;
                        bool isChained = false;
                        if (ExplorerFormMsg != null) if (ExplorerFormMsg.ProcessMsg != null) if (ExplorerFormMsg.ProcessMsg.ProcessedData != null) if (ExplorerFormMsg.ProcessMsg.ProcessedData.TryGetValue(_rootMessageUuid, out var proccesDataVal)) isChained = proccesDataVal?.IsChainedMessage == true;
                        var sb = new StringBuilder();

                        var encryptedFrom = _rootContract.SentFrom;
                        var encryptedSubject = _rootContract.DisplayName;

                        if (!String.IsNullOrEmpty(encryptedFrom))
                        {
                            var currentMessageFrom = _explorerFormMsg?.ProcessMsg?.From;
                            if (currentMessageFrom == null || currentMessageFrom.IndexOf(encryptedFrom, StringComparison.OrdinalIgnoreCase) < 0)
                            {
                                invalidSender = true;

                                sb.AppendLine($"{ExplorerFormCodeBehind.Sender_Fragment1}");
                                sb.AppendLine();
                                sb.AppendLine($"{ExplorerFormCodeBehind.Sender_Fragment2} '{encryptedFrom}' {ExplorerFormCodeBehind.Sender_Fragment3} '{currentMessageFrom ?? "<null>"}'");
                            }
                        }

                        // The subject check needs the whole string to match, ignoring case. For
                        // example, "RE: Plan" against a recorded "Plan" counts as a mismatch.
                        if (!String.IsNullOrEmpty(encryptedSubject))
                        {
                            var currentMessageSubjectFrom = _explorerFormMsg?.ProcessMsg?.Subject;
                            if (currentMessageSubjectFrom == null || string.Compare(currentMessageSubjectFrom, encryptedSubject, StringComparison.OrdinalIgnoreCase) != 0)
                            {
                                invalidSubject = true;

                                sb.AppendLine($"{ExplorerFormCodeBehind.Sender_Fragment4}");
                                sb.AppendLine();

                                sb.AppendLine($"{ExplorerFormCodeBehind.Sender_Fragment2} '{encryptedSubject}'");
                                sb.AppendLine($"{ExplorerFormCodeBehind.Sender_Fragment3} '{(currentMessageSubjectFrom ?? "<null>")}'");
                            }
                        }

                        // The event type follows a fixed precedence. A decryption error wins, then
                        // a mismatch with visible text before the container, then a plain
                        // mismatch. The interaction type records whether the root message is
                        // chained.
                        if (invalidSender || invalidSubject || decryptError)
                        {
                            var validationEvent = new IntegrityCompromisedEvent(firstUserSetting) { PolicyId = _rootMessageUuid };
                            if (decryptError)
                            {
                                validationEvent.Type = IntegrityCompromisedEventType.EncryptionFailed;
                            }
                            else if (hasVisibleText)
                            {
                                validationEvent.Type = IntegrityCompromisedEventType.MetadataMismatchVisibleText;
                                validationEvent.SetMetaDataFields(invalidSubject, invalidSender);
                            }
                            else
                            {
                                validationEvent.Type = IntegrityCompromisedEventType.MetadataMismatch;
                                validationEvent.SetMetaDataFields(invalidSubject, invalidSender);
                            }

                            validationEvent.InteractionType = isChained ? IntegrityCompromisedInteractionType.TdoInChain : IntegrityCompromisedInteractionType.Tdo;
                            if (enableSenderValidationUi)
                                {
                                    validationEvent.AlertVariant = "initial";
                                }
                            AnalyticsManager.TrackIntegrityCompromised(validationEvent);
                        }

                        // The dialog text comes only from sender or subject mismatches, so a
                        // decryption error alone is tracked but shows no dialog.
                        var messageBody = sb.ToString();
                        if ((!string.IsNullOrEmpty(messageBody)) & enableSenderValidationUi)
                        {
                            _log.Info("ValidateMetadata Check Failed For PolicyID {1} \n\nUI Message Displayed: {0}", messageBody, _rootMessageUuid ?? "<null>");
                            System.Windows.Forms.MessageBox.Show(messageBody, ExplorerFormCodeBehind.TorletraMessageFailedValidation, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Info("ValidateMetadata", ex);
                }
            }
        }

        /// <summary>
        /// Derives non-browser state from the committed message. It totals attachments, sends view
        /// analytics, picks the root contract, finds the earliest future expiration for any
        /// configured user, and sets the ribbon flags from the contract's authorizations and, for
        /// owners, from the permissions of the authorized user's settings bundle.
        /// </summary>
        private void updateNonBrowserUi()
        {
            if (this.InvokeRequired)
            {
                this.Invoke((Action)updateNonBrowserUi);
            }
            else
            {
                try
                {
                    var exMsg = ExplorerFormMsg; 
                    
                    var processMsg = exMsg.ProcessMsg;
                    if (processMsg == null)
                    {
                        _log.Error("UpdateNonBrowserUI", $"The variable {nameof(processMsg)} is null.");
                        return;
                    }

                    // Adds to the current count. For example, one unencrypted attachment plus two
                    // remote Tdfs with two and one attachments and one reattached file adds five.
                    exMsg.AttachmentCount += processMsg.UnencryptedAttachmentMetadata.Count;

                    if (processMsg.RemoteContentLinkTdfs.Count > 0)
                    {
                        foreach (TDFv2 t in processMsg.RemoteContentLinkTdfs)
                        {
                            exMsg.AttachmentCount += t.Attachments.Count;
                            exMsg.AttachmentCount += t.ReattachedPfpAttachments.Count;
                        }
                    }

                    // Analytics has its own try block, so a tracking failure does not stop the
                    // ribbon and contract updates below. For each item, an access-denied event
                    // takes precedence over a view event.
                    try
                    {
                        foreach (var data in processMsg.ProcessedData.Where(data => data.Value != null))
                        {
                            if (data.Value.ViewAccessDeniedEvent != null)
                            {
                                AnalyticsManager.TrackViewAccessDenied(data.Value.ViewAccessDeniedEvent);
                            }
                            else if (data.Value.ViewSecureEmailEvent != null)
                            {
                                data.Value.ViewSecureEmailEvent.AttachmentCount = exMsg.AttachmentCount;
                                AnalyticsManager.TrackViewSecureEmail(data.Value.ViewSecureEmailEvent);
                            }
                        }
                    }
                    catch (Exception analyticsEx)
                    {
                        _log.Info("UpdateNonBrowserUI Analytics - {0} ", analyticsEx.Message);
                    }

                    // The first secure container is the root. _rootContract is cleared first, so a
                    // message without a matching processed entry leaves it null.
                    var rootMessage = processMsg.ParseHtmlMsg.SecureMessageContainers.FirstOrDefault();
                    _rootContract = null;
                    if (rootMessage != null)
                    {
                        _rootMessageUuid = rootMessage.RootMessageUUID;
                        if (processMsg.ProcessedData.TryGetValue(_rootMessageUuid, out var data))
                        {
                            _rootContract = data.Contract;
                            exMsg.IsOwner = _rootContract?.IsOwner == true;
                            // A non-owner is enabled when a Tdf exists and its payload is not
                            // base64-encrypted. For an owner this is replaced by whether the
                            // contract state is Active.
                            exMsg.IsEnabled = data.Tdf != null && !data.Tdf.IsBase64PayloadEncrypted();

                            if (exMsg.IsOwner && _rootContract != null)
                            {

                                exMsg.Contract = _rootContract;
                                exMsg.IsEnabled = data.Contract.State == StateOption.Active;
                            }
                            // Every configured user is checked against the contracts authorized to
                            // that user. ActiveEnd is parsed with the current culture, and the
                            // earliest value still in the future is kept plus one minute. For
                            // example, ends at 14:00 and 15:00 UTC at 13:00 UTC store 14:01.
                            foreach (var setting in AddinModule.UserSettingsCollection)
                            {
                                var dataWithExpiration = processMsg.ProcessedData.Values.Where(v => v.Contract != null && string.Compare(v.Contract.AuthorizedUser, setting.UserId, StringComparison.OrdinalIgnoreCase)==0);
                                foreach (var d in dataWithExpiration)
                                {
                                    if (!String.IsNullOrEmpty(d.Contract?.ActiveEnd))
                                    {
                                        if (DateTime.TryParse(d.Contract.ActiveEnd, out DateTime expiryDt))
                                        {
                                            var expiryDtUtc = expiryDt.ToUniversalTime();
                                            if (expiryDtUtc < _soonestPolicyExpirationDateTime && expiryDtUtc > DateTime.UtcNow)
                                            {
                                                _soonestPolicyExpirationDateTime = expiryDt.ToUniversalTime().AddMinutes(1);
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }

                    QuareNex.v2.Data.Permissions userSettingsBundlePermissions = null;
                    UserSettingsOutlook rootContractSetting = null;

                    if (_rootContract != null)
                    {
                        if (_rootContract.Authorizations != null)
                        {
                            // Forward is treated as disabled when no authorization equals
                            // "forward", ignoring case. The other pressed flags are set when their
                            // authorization string is present.
                            if (_rootContract.Authorizations.All(a => string.Compare(a, "forward", StringComparison.OrdinalIgnoreCase) != 0))
                            {
                                RibbonButtonState |= RibbonButtonStates.DisableForwardPressed;
                            }

                            if (_rootContract.Authorizations.Contains("no-auth", StringComparer.OrdinalIgnoreCase))
                            {
                                RibbonButtonState |= RibbonButtonStates.NoAuthPressed;
                            }

                            if (_rootContract.Authorizations.Contains("watermark", StringComparer.OrdinalIgnoreCase))
                            {
                                RibbonButtonState |= RibbonButtonStates.ExpandedWatermarkPressed;
                            }

                            if (_rootContract.Authorizations.Contains("persistent-protection", StringComparer.OrdinalIgnoreCase))
                            {
                                RibbonButtonState |= RibbonButtonStates.PersistentProtectionPressed;
                            }
                        }

                        // Either a begin or an end time marks expiration as set. The dialog is
                        // prepared with the current end so that it opens showing the stored value.
                        if (_rootContract.ActiveBegin != null || _rootContract.ActiveEnd != null)
                        {
                            RibbonButtonState |= RibbonButtonStates.ExpirePressed;
                            _policyExpirationForm = new Wpf.Expiration.PolicyExpirationForm(_rootContract.ActiveEnd);
                        }

                        if (_rootContract.IsManaged.GetValueOrDefault(false))
                        {
                            RibbonButtonState |= RibbonButtonStates.WatermarkedPdfPressed;

                        }

                        // Permissions come from the settings of the contract's authorized user.
                        // They stay null when that user has no settings entry, and the owner flags
                        // below are then skipped.
                        rootContractSetting = AddinModule.UserSettingsCollection.GetUserSettings(_rootContract.AuthorizedUser);
                        if (rootContractSetting != null)
                        {
                            userSettingsBundlePermissions = rootContractSetting.UserSettingsBundle.Permissions;
                        }
                    }

                    if (exMsg.IsEnabled)
                    {
                        RibbonButtonState |= RibbonButtonStates.RevokeImageShown;
                    }

                    // Print is enabled for every message that reaches this point.
                    RibbonButtonState |= RibbonButtonStates.PrintEnabled;

                    // Owner-only flags. Most permissions set both a Has…Permission flag and an
                    // …Enabled flag. Create policies and no-auth toggle set only the Has flag.
                    if (exMsg.IsOwner)
                    {
                        RibbonButtonState |= RibbonButtonStates.IsOwner;
                        if (userSettingsBundlePermissions != null)
                        {
                            if (userSettingsBundlePermissions.canEnableForwardEnforcement.GetValueOrDefault(false))
                            {
                                RibbonButtonState |= RibbonButtonStates.HasDisableForwardPermission;
                                RibbonButtonState |= RibbonButtonStates.DisableForwardEnabled;
                            }

                            if (userSettingsBundlePermissions.canSetExpiration.GetValueOrDefault(false))
                            {
                                RibbonButtonState |= RibbonButtonStates.HasExpirePermission;
                                RibbonButtonState |= RibbonButtonStates.ExpireEnabled;
                            }

                            if (userSettingsBundlePermissions.canRevoke.GetValueOrDefault(false))
                            {
                                RibbonButtonState |= RibbonButtonStates.HasRevokePermission;
                                RibbonButtonState |= RibbonButtonStates.RevokeEnabled;
                            }

                            if (userSettingsBundlePermissions.canCreatePolicies.GetValueOrDefault(false))
                            {
                                RibbonButtonState |= RibbonButtonStates.HasCreatePoliciesPermission;
                            }

                            if (userSettingsBundlePermissions.canCreateNoAuthPolicies.GetValueOrDefault(false))
                            {
                                RibbonButtonState |= RibbonButtonStates.HasNoAuthPermission;
                                RibbonButtonState |= RibbonButtonStates.NoAuthEnabled;
                            }

                            if (userSettingsBundlePermissions.canToggleNoAuth.GetValueOrDefault(false))
                            {
                                RibbonButtonState |= RibbonButtonStates.HasNoAuthTogglePermission;
                            }

                            // rootContractSetting is non-null here, because the permissions were
                            // read from it. Expanded watermarking, when allowed, takes the place
                            // of the managed PDF permission.
                            if (rootContractSetting.CanUseExpandedWatermarking)
                            {
                                RibbonButtonState |= RibbonButtonStates.HasExpandedWatermarkPermission;
                                RibbonButtonState |= RibbonButtonStates.ExpandedWatermarkEnabled;
                            }
                            else if (userSettingsBundlePermissions.canCreateManagedPdfs.GetValueOrDefault(false))
                            {
                                RibbonButtonState |= RibbonButtonStates.HasWaterMarkedPdfPermission;
                                RibbonButtonState |= RibbonButtonStates.WatermarkedPdfEnabled;
                            }

                            if (userSettingsBundlePermissions.canTogglePfp.GetValueOrDefault(false))
                            {
                                RibbonButtonState |= RibbonButtonStates.PersistentProtectionEnabled;
                                RibbonButtonState |= RibbonButtonStates.HasPersistentProtectionPermission;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Error("UpdateNonBrowserUI", ex);
                }
            }
        }

        /// <summary>
        /// Fills the wrapper HTML template that replaces a protected file for non-owners. Both
        /// names are sanitised, and the Tdf name gains ".tdf.html", so "a.docx" becomes
        /// "a.docx.tdf.html".
        /// </summary>
        private static string generatePfpFile(string fileName, string tdfFileName, string policyId, int timeStamp, string srPreviewLink)
        {
            fileName = fileName.SanitizeFileName();
            tdfFileName = tdfFileName.SanitizeFileName() + ".tdf.html";
            var pfpAttachmentHtml = TorletraApisResources.GetPfpAttachmentHtml()
                .Replace("{{FILE_NAME}}", fileName)
                .Replace("{{POLICY_ID}}", policyId)
                .Replace("{{SR_PREVIEW_LINK}}", srPreviewLink)
                .Replace("{{UNIX_TIMESTAMP}}", timeStamp.ToString())
                .Replace("{{TDF_FILE_NAME}}", tdfFileName);
            return pfpAttachmentHtml;
        }

        /// <summary>
        /// Downloads one attachment by identifier. Encrypted attachments of the remote Tdfs are
        /// searched first, then reattached Pfp references, then unencrypted attachments. Depending
        /// on contract and type, the user opens the file online, saves or opens a decrypted copy,
        /// or receives an HTML wrapper. Dialogs are posted to UiContext. The identifier is marked
        /// as in progress for the duration of the call.
        /// </summary>
        public async Task DoAttachmentDownload(string tdfIdentifier, string previewUrl = null)
        {
            _log.Info("DoAttachmentDownload: Downloading attachment with TdoId:{0}", tdfIdentifier);

            // A download already running for this identifier makes the call return at once without
            // any work.
            if (_currentlyDownloadingTdoIds.ContainsKey(tdfIdentifier))
            {
                _log.Info("DoAttachmentDownload: Currently downloading attachment with TdoId:{0}, not downloading again until finished.", tdfIdentifier);
                return;
            }

            try
            {
                // TryAdd settles the case where two calls pass the ContainsKey test at the same
                // time.
                if (!_currentlyDownloadingTdoIds.TryAdd(tdfIdentifier, true))
                {
                    return;
                }

                TDFv2 tdfFound = null;
                
                var attachmentState = new AttachmentState();

                var fileDisplayName = "UndefinedAttachment";

                var exMsg = ExplorerFormMsg;
                // && binds tighter than ||, so the method returns when there is no process
                // message, or when there are no remote Tdfs and no unencrypted attachments.
                if (exMsg?.ProcessMsg == null || exMsg.ProcessMsg.RemoteContentLinkTdfs == null && exMsg.ProcessMsg.UnencryptedAttachmentMetadata.Count == 0)
                {
                    _log.Info("DoAttachmentDownload: Could not download attachment id:{0}. No RemoteContentLinkTdfs or UnencryptedAttachments", tdfIdentifier);
                    return;
                }

                var userSettingsCollection = new UserSettingsCollection(exMsg.ProcessMsg.ParseHtmlMsg.UserSettingsCollection);
                // Settings for the committed contract's authorized user. The preview link and the
                // analytics event use them.
                UserSettingsOutlook userSettings = userSettingsCollection.GetUserSettings(exMsg.Contract?.AuthorizedUser);

                var isPfp = false;
                var isOwner = false;
                // Encrypted attachments are matched by Identifier. Otherwise a reattached Pfp
                // reference with the same TdoId is turned into a Tdf by the helper, and isPfp
                // records whether such a reference was found.
                tdfFound = exMsg.ProcessMsg.RemoteContentLinkTdfs?.SelectMany(t => t.Attachments).FirstOrDefault(a => a.Identifier == tdfIdentifier);
                if (tdfFound == null)
                {
                    var referenceValueTypeFound = exMsg.ProcessMsg.RemoteContentLinkTdfs?.SelectMany(t => t.ReattachedPfpAttachments).FirstOrDefault(r => r.TdoId == tdfIdentifier);
                    tdfFound = PersistentFileProtectionHelper.GenerateTdf(referenceValueTypeFound, exMsg.ProcessMsg.RemoteContentLinkTdfs);
                    isPfp = referenceValueTypeFound != null;
                }

                if (tdfFound != null)
                {
                    var rvt = tdfFound.GetReferenceValuePayload();
                    var fileName = rvt.filename;
                    fileDisplayName = attachmentState.FileName = fileName;
                    _log.Info("DoAttachmentDownload: Found TDF Attachment TdoId: " + tdfIdentifier + " FileName:" + fileDisplayName);
                    attachmentState.IsPdf = rvt.IsPdf();
                    attachmentState.IsExpandedWatermarkType = rvt.IsExpandedWatermarkSupportedType();

                    // The contract is fetched when the Tdf has none, because the owner check, the
                    // watermark decision and the key check below all read it.
                    if (tdfFound.Contract == null)
                    {
                        await TdfUtils.FetchContract(tdfFound, userSettingsCollection, exMsg.ProcessMsg.ProcessedData);
                    }

                    // A Pfp file is treated as such only when the payload type passes the helper's
                    // supported-type check. Non-owners then receive the HTML wrapper with a
                    // preview link, and owners and other files are decrypted.
                    isPfp = isPfp || PersistentFileProtectionHelper.IsPfp(tdfFound);
                    isPfp = isPfp && rvt.IsPdfTronSupportedType();
                    isOwner = isOwner || tdfFound.Contract?.IsOwner == true;
                    if (isPfp && !isOwner)
                    {
                        previewUrl = PersistentFileProtectionHelper.GeneratePreviewLinkUrl(tdfFound, userSettings);
                        var pfpAttachmentHtml = generatePfpFile(rvt.filename, fileDisplayName, tdfFound.PolicyUUID,
                            DateTime.UtcNow.ToUnixTimestamp(), previewUrl);
                        attachmentState.Data =
                            new MemoryStream(Encoding.UTF8.GetBytes(pfpAttachmentHtml));
                    }
                    else
                    {
                        TorletraAnimationControlControl.ShowDecrypting(fileDisplayName, true);
                        attachmentState.Data = await TdfUtils.DecryptTdf(tdfFound, userSettingsCollection, exMsg.ProcessMsg.ProcessedData);
                    }

                    // The event is recorded as a download now. If the user opens the file later,
                    // the same event object is sent again with Action set to Open.
                    attachmentState.AttachmentEvent = new SecureAttachmentEvent(userSettings ?? userSettingsCollection.FirstOrDefault())
                        {
                            FileType = Lookups.GetMimeTypeByFileName(attachmentState.FileName.SanitizeFileName()),
                            FileSize = attachmentState?.Data?.Length ?? 0,
                            AttachmentType = tdfFound?.Contract?.IsManaged == true ? SecureAttachmentType.PersistentProtection : SecureAttachmentType.Regular,
                            Authorizations = tdfFound?.Contract?.Authorizations?.ToList(),
                            IsManaged = tdfFound?.Contract?.IsManaged == true,
                            PolicyId = tdfFound?.Contract?.PolicyId,
                            Action = AttachmentAction.Download
                        };
                    AnalyticsManager.TrackSecureAttachmentEvent(attachmentState.AttachmentEvent);
                }
                else
                {
                    // Unencrypted attachments are found by Identifier and read from the mail item
                    // by their position.
                    var metaData = exMsg.ProcessMsg.UnencryptedAttachmentMetadata.FirstOrDefault(a => a.Identifier == tdfIdentifier);
                    if (metaData != null)
                    {
                        fileDisplayName = metaData.FileName;
                        _log.Info("DoAttachmentDownload: Found Unencrypted Attachment Id: " + tdfIdentifier + " FileName:" + fileDisplayName);
                        var fileName = metaData.FileName;
                        // A ".Torletra" suffix is removed from the name only when it is not at the
                        // very start. For example, "report.pdf.Torletra" is saved as "report.pdf".
                        var iOfTorletra = fileName.LastIndexOf(".Torletra", StringComparison.OrdinalIgnoreCase);
                        if (iOfTorletra > 0)
                        {
                            fileName = fileName.Remove(iOfTorletra);
                        }
                        attachmentState.FileName = fileName;
                        attachmentState.Data =
                            exMsg.MailItemWrapper.GetUnencryptedAttachmentBytesByPosition(metaData.Position);
                    }
                }
                // The online path is taken for a managed contract with a PDF, or for a watermark
                // authorization with an expanded-watermark type.
                var isWatermark = false;
                try
                {
                    isWatermark = tdfFound?.Contract?.Authorizations?.Contains("watermark", StringComparer.OrdinalIgnoreCase) == true;
                    if (tdfFound?.Contract?.IsManaged == true && attachmentState.IsPdf || isWatermark && attachmentState.IsExpandedWatermarkType)
                    {
                        // Confirmation dialog. On OK, the manifest URI is HTML-decoded and handed
                        // to the shell only when it is an absolute http or https URI. Otherwise
                        // the callback throws InvalidOperationException.
                        UiContext.Post((dummy) =>
                        {
                            using (var vsf = new TorletraManagedAttachmentForm())
                            {
                                DialogResult result = vsf.ShowDialog(COMHelper.GetActiveWindowWrapper());
                                if (result == DialogResult.OK)
                                {
                                    if (tdfFound.RcaInfo == null)
                                    {
                                        throw new InvalidOperationException("The URL could not be found to open the attachment online. RcaInfo is null.");
                                    }

                                    if (string.IsNullOrEmpty(tdfFound.RcaInfo.RemoteManifestUri)) throw new InvalidOperationException("The URL could not be found to open the attachment online. RemoteManifestUri is null or empty.");
                                    var manifestUri = WebUtility.HtmlDecode(tdfFound.RcaInfo.RemoteManifestUri);
                                    if (!Uri.TryCreate(manifestUri, UriKind.Absolute, out var parsedManifestUri) ||
                                        (parsedManifestUri.Scheme != Uri.UriSchemeHttps && parsedManifestUri.Scheme != Uri.UriSchemeHttp))
                                    {
                                        throw new InvalidOperationException("The URL to open the attachment online is not a web address.");
                                    }
                                    Process.Start(manifestUri);
                                }
                            }
                        }, null);
                    }
                    else if (!string.IsNullOrEmpty(attachmentState.FileName) && attachmentState.Data != null && attachmentState.Data.Length > 0)
                    {
                        UiContext.Post(async (dummy) =>
                        {
                            var fullPathSafeName = attachmentState.FileName.SanitizeFileName();
                            // A non-owner's Pfp wrapper is saved as HTML, for example "a.pdf"
                            // becomes "a.pdf.tdf.html".
                            var saveFileSafeName = isPfp && !isOwner ? fullPathSafeName + ".tdf.html" : fullPathSafeName;

                            var vsf = new TorletraSaveAsForm(COMHelper.GetActiveWindowWrapper()?.Handle ?? IntPtr.Zero);
                            var showDialog = vsf.ShowDialog();
                            if (showDialog == true)
                            {
                                if (attachmentState.AttachmentEvent != null)
                                {
                                    attachmentState.AttachmentEvent.Action = AttachmentAction.Open;
                                    AnalyticsManager.TrackSecureAttachmentEvent(attachmentState.AttachmentEvent);
                                }

                                if (vsf.SaveFile)
                                {
                                    var saveFileDlg = new SaveFileDialog
                                    {
                                        AddExtension = true,
                                        SupportMultiDottedExtensions = true
                                    };

                                    // Path.GetExtension keeps the dot, for example ".pdf". The
                                    // dialog's DefaultExt setter drops a leading dot, so the MIME
                                    // lookup and the filter use "pdf".
                                    var extWithoutDot = Path.GetExtension(saveFileSafeName);
                                    saveFileDlg.DefaultExt = extWithoutDot;
                                    saveFileDlg.FileName = saveFileSafeName;

                                    if (saveFileDlg.DefaultExt != null && MimeTypes.TryGetValue(saveFileDlg.DefaultExt, out var type))
                                    {
                                        saveFileDlg.Filter = $"{type} (*.{saveFileDlg.DefaultExt})|*.{saveFileDlg.DefaultExt}|All files (*.*)|*.*";
                                        saveFileDlg.FilterIndex = 1;
                                    }

                                    var dlgResult = saveFileDlg.ShowDialog(COMHelper.GetActiveWindowWrapper());
                                    if (dlgResult == DialogResult.OK)
                                    {
                                        var saveFileFullPath = Path.GetFullPath(saveFileDlg.FileName);

                                        // If the user typed a different extension, the expected
                                        // one is appended, so "report.txt" chosen for a ".pdf"
                                        // file is saved as "report.txt.pdf".
                                        if (!string.IsNullOrEmpty(extWithoutDot))
                                        {
                                            var userEnteredExt = Path.GetExtension(saveFileFullPath);
                                            if (string.Compare(extWithoutDot, userEnteredExt, StringComparison.OrdinalIgnoreCase) != 0)
                                            {
                                                if (!extWithoutDot.StartsWith("."))
                                                {
                                                    extWithoutDot = "." + extWithoutDot;
                                                }
                                                saveFileFullPath = saveFileFullPath + extWithoutDot;
                                            }
                                        }

                                        // The stream is rewound before the copy and disposed
                                        // afterwards, so each attachment state is written once.
                                        using (attachmentState.Data)
                                        using (var fs = new FileStream(saveFileFullPath, FileMode.Create, FileAccess.Write))
                                        {
                                            attachmentState.Data.Position = 0;
                                            await attachmentState.Data.CopyToAsync(fs);
                                        }
                                    }
                                }
                                else if (vsf.OpenFile)
                                {
                                    // Opening writes to a unique temp path first. A lower-case
                                    // extension without its dot is checked against the dangerous
                                    // types, which require a Yes, while any other type proceeds at
                                    // once. A failure of the default application is shown in a
                                    // dialog.
                                    var fullPathTempFile = saveFileSafeName.GetTempFileFullPathUnique();
                                    if (!String.IsNullOrEmpty(fullPathTempFile))
                                    {
                                        var tempFileExtension = Path.GetExtension(fullPathTempFile).Replace(".", "").ToLower();

                                        var dangerousWarningResult = DialogResult.None;
                                        if (DangerousExtensionTypes.ContainsKey(tempFileExtension))
                                        {
                                            var msg = $"'{saveFileSafeName}' {ExplorerFormCodeBehind.DangerousFileType_Msg_1}{Environment.NewLine}{Environment.NewLine}{ExplorerFormCodeBehind.DangerousFileType_Msg_2} '{tempFileExtension}' {ExplorerFormCodeBehind.DangerousFileType_Msg_3}{Environment.NewLine}{Environment.NewLine}{ExplorerFormCodeBehind.DangerousFileType_Msg_4}";
                                            dangerousWarningResult = MessageBox.Show(msg, ExplorerFormCodeBehind.DangerousFileType_Title, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                                        }

                                        if (dangerousWarningResult == DialogResult.None || dangerousWarningResult == DialogResult.Yes)
                                        {
                                            using (attachmentState.Data)
                                            using (var fs = new FileStream(fullPathTempFile, FileMode.Create, FileAccess.Write))
                                            {
                                                attachmentState.Data.Position = 0;
                                                await attachmentState.Data.CopyToAsync(fs);
                                            }

                                            try
                                            {
                                                Process.Start(fullPathTempFile);
                                            }
                                            catch (Exception ex)
                                            {
                                                MessageBox.Show(
                                                    $"{fileDisplayName} {ExplorerFormCodeBehind.OpenAttachmentFailure_Msg} {ex.Message}",
                                                    ExplorerFormCodeBehind.OpenAttachmentFailure_Title,
                                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            }
                                        }
                                    }
                                }
                            }
                        }, null);
                    }
                    else
                    {
                        // No data was produced. Only a contract with an empty key is reported as a
                        // decryption failure, and any other case ends silently.
                        if (tdfFound?.Contract != null && string.IsNullOrEmpty(tdfFound.Contract.Key))
                        {
                            UiContext.Post((dummy) =>
                            {
                                MessageBox.Show(
                                    $"{fileDisplayName} {ExplorerFormCodeBehind.AttachmentDecryptFailure_Msg}",
                                    ExplorerFormCodeBehind.AttachmentDecryptFailure_Title, MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                            }, null);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception message is passed as the post state and shown in the dialog.
                    // The file name is logged.
                    UiContext.Post(errorMessage =>
                    {
                        MessageBox.Show(
                            $"{ExplorerFormCodeBehind.DownloadFailure_Msg} {errorMessage}",
                            ExplorerFormCodeBehind.DownloadFailure_Title,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }, ex.Message);
                    _log.Error(nameof(DoAttachmentDownload), ex, "FileName that failed: {0}", fileDisplayName);
                }
            }
            finally
            {
                // Runs on every exit, including early returns. It hides the animation and removes
                // the identifier so that the attachment can be downloaded again.
                TorletraAnimationControlControl.HideForm();
                if (!_currentlyDownloadingTdoIds.TryRemove(tdfIdentifier, out var returnedAttachmentId))
                {
                    _log.Info("DoAttachmentDownload: Could not remove attachment id:{0} from the current download list.", tdfIdentifier);
                }
            }
        }

        /// <summary>
        /// Chooses what the pane shows. An error page is written when present. A body is rendered
        /// only when the account was active before decryption and some settings entry has State
        /// "active" afterwards. Otherwise the activation panel is sized and shown. Exceptions are
        /// logged.
        /// </summary>
        private async Task updateBrowserUi()
        {
            try
            {
                var msg = ExplorerFormMsg;
                if (msg != null)
                {
                    if (!string.IsNullOrEmpty(msg.ProcessMsg?.ErrorHtml))
                    {
                        Browser.Show();
                        await writeHtmlToBrowser(msg.ProcessMsg.ErrorHtml);
                    }
                    else
                    {
                        var hasActiveAppIdAfterRequest = false;
                        if (msg.ProcessMsg?.ParseHtmlMsg?.UserSettingsCollection != null)
                            hasActiveAppIdAfterRequest = msg.ProcessMsg.ParseHtmlMsg.UserSettingsCollection.Any(u =>
                                string.Compare(u.State, "active", StringComparison.OrdinalIgnoreCase) == 0);

                        if (msg.HasActiveAppId && hasActiveAppIdAfterRequest)
                        {
                            Browser.Show();
                            var html = msg.MailItemWrapper.ParseHtmlMsg.ParsedHtmlDocument.DocumentNode.WriteTo();
                            await writeHtmlToBrowser(html);

                            // Non-owner messages get the root contract here, so that
                            // SetPolicyState has a contract to patch.
                            if (msg.Contract == null) msg.Contract = _rootContract;
                        }
                        else
                        {
                            AutoSize = true;
                            _contextualActivationHost.AutoSize = true;
                            var dpi = AddinModule.CurrentInstance.ScaleFactor;
                            _contextualActivationHost.AutoSize = true;
                            // The width scales from the base value, so a base of 300 with a scale
                            // factor of 1.5 gives 450, whatever size the host had before.
                            _contextualActivationHost.Width = (int) (contextualActivationBaseWidth * dpi);
                            if (_contextualActivationHost.Child is EncryptedEmail wpfForm)
                                wpfForm.ViewModel.EmailAddress = msg.MailItemWrapper.AccountSmtpAddress;
                            _contextualActivationHost.BringToFront();
                            _contextualActivationHost.Show();
                        }
                    }
                }

                // Runs in every case where no exception occurred, so the animation is not left
                // over an error page or the activation panel.
                TorletraAnimationControlControl.HideForm();
                updateBrowserUiBeforeRefreshBehavior();
                this.Refresh();
            }
            catch (Exception ex)
            {
                _log.Error("UpdateBrowserUI", ex);
            }
        }

        protected virtual void updateBrowserUiBeforeRefreshBehavior() { }

        /// <summary>
        /// Stores the ribbon flags in the add-in's per-item state map under the message's EntryId,
        /// replacing any earlier entry, and then triggers the ribbon refresh hook. Nothing happens
        /// when no message is committed.
        /// </summary>
        private void updateRibbonUi()
        {
            if (this.InvokeRequired)
            {
                this.Invoke((Action)updateRibbonUi);
            }
            else
            {
                try
                {
                    var am = AddinModule.CurrentInstance;
                    var exMsg = ExplorerFormMsg;

                    if (exMsg != null)
                    {
                        var state = new TorletraState
                        {
                            EntryId = exMsg.EntryId,
                            State = RibbonButtonState
                        };

                        if (!am.MailItemStates.ContainsKey(exMsg.EntryId))
                        {
                            am.MailItemStates.Add(exMsg.EntryId, state);
                        }
                        else
                        {
                            am.MailItemStates[exMsg.EntryId] = state;
                        }
                        updateRibbonUiRefreshBehavior();
                    }

                }
                catch (Exception ex)
                {
                    _log.Error("UpdateRibbonUI", ex);
                }
            }
        }

        /// <summary>
        /// Default hook asks the add-in to refresh the explorer's read ribbon. Derived forms may
        /// override it.
        /// </summary>
        protected virtual void updateRibbonUiRefreshBehavior()
        {
            AddinModule.CurrentInstance.RefreshExplorerReadUi();
        }

        /// <summary>
        /// Polls every 500 ms and gives up after 20 waits, which is 10 seconds, with a
        /// TimeoutException. Returns false if the browser is being disposed. The
        /// ConfigureAwait(false) continuations run off the UI thread, so isBrowserReady marshals
        /// its check.
        /// </summary>
        private async Task<bool> waitForBrowserReady()
        {
            int sanityCount = 0;
            while (true)
            {
                if (Browser.IsDisposed || Browser.Disposing)
                    return false;

                if (isBrowserReady())
                {
                    break;
                }

                if (sanityCount >= 20)
                {
                    throw new TimeoutException("The browser control was not ready after 10 seconds.");
                }

                sanityCount++;
                await Task.Delay(500).ConfigureAwait(false);
            }

            return true;
        }

        /// <summary>
        /// Both Interactive and Complete count as ready. When called off the browser's thread, the
        /// check runs on it through Invoke.
        /// </summary>
        private bool isBrowserReady()
        {
            if (Browser.IsDisposed || Browser.Disposing)
                return false;

            if (Browser.InvokeRequired)
            {
                return (bool)Browser.Invoke((Func<bool>)isBrowserReady, null);
            }

            return Browser.ReadyState == WebBrowserReadyState.Complete || Browser.ReadyState == WebBrowserReadyState.Interactive;
        }

        /// <summary>
        /// Waits for the browser, moves to the browser's thread if needed, replaces the document
        /// with the given HTML and, once the page is complete, runs its scripts. The expiration
        /// timer is then started when an expiry was found.
        /// </summary>
        private async Task writeHtmlToBrowser(string html)
        {
            bool isReady = await waitForBrowserReady().ConfigureAwait(false);

            if (!isReady)
                return;

            if (Browser.InvokeRequired)
            {
                Browser.Invoke((Func<string, Task>) writeHtmlToBrowser, html);
                return; // finish the current execution since we are being rerun on the main thread.
            }

            if (Browser.Document != null)
            {
                TorletraAnimationControlControl.HideForm();
                // OpenNew(true) replaces the current document, so the new HTML does not mix with
                // the old page.
                var doc = Browser.Document.OpenNew(true);
                if (doc != null)
                {
                    doc.Write(html);

                    WebBrowserReadyState rdy = Browser.ReadyState;
                    // Page scripts run only when the page is complete. A string returned by
                    // GetBodyToAutoLinked replaces the body, and StartExpirationTimers is then
                    // called.
                    if (rdy == WebBrowserReadyState.Complete)
                    {
                        var autoLinkedBody = doc.InvokeScript("GetBodyToAutoLinked") as string;
                        if (autoLinkedBody != null && doc.Body != null)
                        {
                            doc.Body.InnerHtml = autoLinkedBody;
                        }

                        doc.InvokeScript("StartExpirationTimers");
                    }

                    if (_soonestPolicyExpirationDateTime != DateTime.MaxValue)
                    {
                        PolicyExpirationTimer.Start();
                    }

                    Browser.Update();
                }
            }
        }

        /// <summary>
        /// Sets the root policy to "active" or "deactivated". The contract's begin and end are sent
        /// with the state. The add-in's form refresh is posted in finally whatever the outcome, and
        /// false is returned when there is no contract or the update fails.
        /// </summary>
        public async Task<bool> SetPolicyState(bool enabled)
        {
            var success = false;
            try
            {
                if (ExplorerFormMsg != null && !string.IsNullOrEmpty(_rootMessageUuid))
                {
                    var contract = ExplorerFormMsg.Contract;
                    if (contract != null)
                    {
                        var state = enabled ? "active" : "deactivated";

                        AcmService acm = new AcmService(AddinModule.UserSettingsCollection
                            .GetUserSettings(contract.AuthorizedUser));

                        var patchPolicy = new MiteRen.v2.Data.Policy
                        {
                            SimplePolicy = new MiteRen.v2.Data.SimplePolicy
                            {
                                State = state
                            },
                            Uuid = _rootMessageUuid,
                        };
                        patchPolicy.SimplePolicy.ActiveBegin = contract.ActiveBegin;
                        patchPolicy.SimplePolicy.ActiveEnd = contract.ActiveEnd;

                        success = await acm.UpdatePolicyAsync(patchPolicy).ConfigureAwait(false);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(nameof(SetPolicyState), ex, "Enabled Value {0}", enabled);
            }
            finally
            {
                if (!string.IsNullOrEmpty(_rootMessageUuid))
                {
                    if (AddinModule.CurrentInstance != null)
                    {
                        UiContext.Post(state =>
                        {
                            AddinModule.CurrentInstance.UpdateOutlookFormsByPolicyId(_rootMessageUuid);
                        }, null);
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Shows the expiration dialog. When confirmed, the policy is patched with ActiveBegin
        /// cleared and ActiveEnd set to the chosen UTC end, or cleared if none was chosen. When
        /// cancelled, the dialog is rebuilt from the stored end, so abandoned edits do not show
        /// next time.
        /// </summary>
        public async Task<bool> SetExpiration()
        {
            var success = false;
            try
            {
                if (_policyExpirationForm == null)
                {
                    _policyExpirationForm = new Wpf.Expiration.PolicyExpirationForm(default(DateTime?));
                    WpfFormHelper.SetParentWindow(this as AddinExpress.MSO.IOLEWindow, _policyExpirationForm);
                }

                var result = _policyExpirationForm.ShowDialog();
                if (result == true)
                {
                    var user = _rootContract.AuthorizedUser;
                    if (!string.IsNullOrEmpty(user))
                    {
                        var userSetting = AddinModule.UserSettingsCollection.GetUserSettings(user);
                        if (userSetting != null)
                        {
                            AcmService acm = new AcmService(userSetting);
                            var patchPolicy = new MiteRen.v2.Data.Policy
                            {
                                SimplePolicy = new MiteRen.v2.Data.SimplePolicy(),
                                Uuid = _rootMessageUuid,
                            };

                            patchPolicy.SimplePolicy.ActiveBegin = null;
                            patchPolicy.SimplePolicy.ActiveEnd = null; // set to default

                            var activeEndDt = _policyExpirationForm.ActiveEndUtc;
                            if (activeEndDt != null)
                            {
                                // Formatted with the invariant culture, with milliseconds and the
                                // K specifier, which appends Z for UTC values.
                                patchPolicy.SimplePolicy.ActiveEnd = activeEndDt.Value.ToString("yyyy-MM-dd'T'HH:mm:ss.fffK", DateTimeFormatInfo.InvariantInfo);
                            }

                            success = await acm.UpdatePolicyAsync(patchPolicy).ConfigureAwait(false);
                        }
                    }

                    if (!string.IsNullOrEmpty(_rootMessageUuid))
                    {
                        if (AddinModule.CurrentInstance != null)
                        {
                            UiContext.Post(state =>
                            {
                                AddinModule.CurrentInstance
                                    .UpdateOutlookFormsByPolicyId(_rootMessageUuid);
                            }, null);
                        }
                    }
                }
                else
                {
                    if (_rootContract != null)
                    {
                        _policyExpirationForm = new Wpf.Expiration.PolicyExpirationForm(_rootContract.ActiveEnd);
                        WpfFormHelper.SetParentWindow(this as AddinExpress.MSO.IOLEWindow, _policyExpirationForm);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(nameof(SetExpiration), ex);
            }
            return success;
        }

        /// <summary>
        /// The argument is inverted, so disabling forwarding clears the Forward flag.
        /// </summary>
        public Task<bool> SetForwardDisabled(bool disableForwarding)
        {
            return UpdatePolicyAuthorizations(PolicyAuthorizationsFlags.Forward, !disableForwarding);
        }

        public Task<bool> SetNoAuth(bool disableAuthorization)
        {
            return UpdatePolicyAuthorizations(PolicyAuthorizationsFlags.NoAuth, disableAuthorization);
        }

        public Task<bool> SetExpandedWatermarking(bool enableExpandedWatermarking)
        {
            return UpdatePolicyAuthorizations(PolicyAuthorizationsFlags.Watermark, enableExpandedWatermarking);
        }

        public Task<bool> SetPersistentProtection(bool enablePersistentProtection)
        {
            return UpdatePolicyAuthorizations(PolicyAuthorizationsFlags.PersistentProtection, enablePersistentProtection);
        }

        /// <summary>
        /// Converts the contract's authorization strings to flags, sets or clears the given flags,
        /// and sends the resulting list. For example, forward and watermark with Forward cleared
        /// leave watermark. Returns false when there is no root or no authorization list.
        /// </summary>
        public async Task<bool> UpdatePolicyAuthorizations(PolicyAuthorizationsFlags authorizationsFlags, bool setFlags)
        {
            var success = false;

            try
            {
                if (!string.IsNullOrEmpty(_rootMessageUuid) && _rootContract?.Authorizations != null)
                {
                    var newFlags = _rootContract.Authorizations.ToPolicyAuthorizationsFlags();
                    if (setFlags)
                    {
                        newFlags |= authorizationsFlags;
                    }
                    else
                    {
                        newFlags &= ~authorizationsFlags;
                    }
                    success = await updatePolicyAuthorizations(newFlags.ToList());
                }
            }
            catch (Exception ex)
            {
                _log.Error(nameof(SetExpandedWatermarking), ex, $"{nameof(UpdatePolicyAuthorizations)} Flags {authorizationsFlags:F}, SetFlags: {setFlags}");
            }

            return success;
        }

        /// <summary>
        /// Changes only the managed setting of the root policy. The current authorizations are not
        /// sent.
        /// </summary>
        public async Task<bool> SetIsManaged(bool isManaged)
        {
            var success = false;

            try
            {
                if (!string.IsNullOrEmpty(_rootMessageUuid) && _rootContract != null)
                {
                    success = await updatePolicyAuthorizations(isManaged: isManaged);
                }
            }
            catch (Exception ex)
            {
                _log.Error(nameof(SetIsManaged), ex, "isManaged Value: {0}", isManaged);
            }

            return success;
        }

        /// <summary>
        /// Sends a patch for the root policy with only the supplied fields set. The contract's
        /// begin and end are copied in so that the current expiration is kept. Nothing is sent
        /// without a root, a contract, an authorized user with settings, and at least one field to
        /// change. A form refresh is posted in finally.
        /// </summary>
        private async Task<bool> updatePolicyAuthorizations(IList<string> authorizations = null, bool? isManaged = null)
        {
            var success = false;
            try
            {
                if (!string.IsNullOrEmpty(_rootMessageUuid) && _rootContract != null && (authorizations != null || isManaged.HasValue))
                {
                    var user = _rootContract.AuthorizedUser;
                    if (!string.IsNullOrEmpty(user))
                    {
                        var userSetting = AddinModule.UserSettingsCollection.GetUserSettings(user);
                        if (userSetting != null)
                        {
                            AcmService acm = new AcmService(userSetting);
                            var patchPolicy = new MiteRen.v2.Data.Policy
                            {
                                SimplePolicy = new MiteRen.v2.Data.SimplePolicy(),
                                Uuid = _rootMessageUuid,
                            };

                            if (authorizations != null)
                            {
                                patchPolicy.SimplePolicy.Authorizations = authorizations;
                            }

                            if (isManaged.HasValue)
                            {
                                patchPolicy.SimplePolicy.IsManaged = isManaged;
                            }

                            patchPolicy.SimplePolicy.ActiveBegin = _rootContract.ActiveBegin;
                            patchPolicy.SimplePolicy.ActiveEnd = _rootContract.ActiveEnd;

                            success = await acm.UpdatePolicyAsync(patchPolicy).ConfigureAwait(false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error("UpdatePolicyAuthorizations", ex, "authorizations: {0}", authorizations != null ? string.Join(",", authorizations.ToArray()) : "null");
            }
            finally
            {
                if (!string.IsNullOrEmpty(_rootMessageUuid))
                {
                    if (AddinModule.CurrentInstance != null)
                    {
                        UiContext.Post(state =>
                        {
                            AddinModule.CurrentInstance.UpdateOutlookFormsByPolicyId(_rootMessageUuid);
                        }, null);
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Delete posts one deletion of the mail item per message. Arrow keys are marked as input
        /// keys so that the browser handles them. Escape passes the active window handle to the
        /// hook, when one is found.
        /// </summary>
        private void browserPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            try
            {
                if (!_isDeleted && e.KeyCode == Keys.Delete)
                {
                    _isDeleted = true;
                    UiContext.Post(deleteMailItem, null);
                }
                else if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
                {
                    e.IsInputKey = true;
                }
                else if (e.KeyCode == Keys.Escape)
                {
                    var windowHandle = COMHelper.GetActiveWindowHandle(this.ExplorerObj ?? this.InspectorObj);
                    if (windowHandle != IntPtr.Zero)
                    {
                        browserPreviewKeyDownBehavior(windowHandle);
                    }
                }
            }
            catch (Exception ex)
            {
                _log?.Info(nameof(browserPreviewKeyDown), ex);
            }
        }

        /// <summary>
        /// Default Escape behaviour: focus moves to the child window of class "OutlookGrid", when
        /// found.
        /// </summary>
        protected virtual void browserPreviewKeyDownBehavior(IntPtr activeWindowHandle)
        {
            var gridHandle = NativeMethods.FindChildWindow(activeWindowHandle, "OutlookGrid", null);

            if (gridHandle != IntPtr.Zero)
            {
                NativeMethods.SetFocus(gridHandle);
            }
        }

        /// <summary>
        /// Runs on the UI context. A missing message or wrapper is skipped, and delete errors are
        /// logged.
        /// </summary>
        private void deleteMailItem(object nothing)
        {
            try
            {
                ExplorerFormMsg?.MailItemWrapper?.Delete();
            }
            catch (Exception ex)
            {
                _log.Error("DeleteMailItem", ex);
            }
        }

        /// <summary>
        /// Forwards resizes to the animation control.
        /// </summary>
        private void olExplorerFormClientSizeChanged(object sender, EventArgs e)
        {
            TorletraAnimationControlControl.TorletraAnimationSizeChanged(sender, e);
        }

        /// <summary>
        /// Every navigation inside the pane is cancelled. Only absolute http, https and mailto URLs
        /// that do not contain about:blank are handed to the shell, and nothing opens in design
        /// mode.
        /// </summary>
        private void browserNavigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            try
            {
                e.Cancel = true;
                if (!DesignMode)
                {
                    var url = e.Url?.ToString();
                    if (!string.IsNullOrEmpty(url) && url.IndexOf("about:blank", StringComparison.OrdinalIgnoreCase) < 0 && isExternalLinkScheme(e.Url))
                    {
                        var psi = new ProcessStartInfo
                        {
                            FileName = url
                        };
                        Process.Start(psi);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error("BrowserNavigating", ex, "Could not navigate to: {0}", e.Url);
            }
        }

        /// <summary>
        /// Accepts only absolute URIs with an http, https or mailto scheme, ignoring case. A null
        /// URI is rejected.
        /// </summary>
        private static bool isExternalLinkScheme(Uri uri)
        {
            return uri != null && uri.IsAbsoluteUri &&
                   (string.Equals(uri.Scheme, Uri.UriSchemeHttp, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(uri.Scheme, Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(uri.Scheme, Uri.UriSchemeMailto, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// True when the given EntryId belongs to the message on top of the pending stack, so
        /// callers can tell a selection that is still loading.
        /// </summary>
        public bool IsEntryIdCurrentlyBeingProcessed(string entryId)
        {
            return updateUiParameters.IsEntryIdOnTop(entryId);
        }

        protected override bool IsSubstRegion()
        {
            return true;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(olExplorerForm));
            this.TorletraAnimationControlControl = new Torletra.Forms.Controls.TorletraAnimation.TorletraAnimationControl();
            this.Browser = new Torletra.AdxWebBrowser();
            this._contextualActivationHost = new System.Windows.Forms.Integration.ElementHost();
            this.encryptedEmail1 = new Torletra.Forms.Wpf.Activation.Contextual.EncryptedEmail();
            this.SuspendLayout();

            // Torletra Animation Control
            resources.ApplyResources(this.TorletraAnimationControlControl, "TorletraAnimationControlControl");
            this.TorletraAnimationControlControl.BackColor = System.Drawing.Color.Transparent;
            this.TorletraAnimationControlControl.ForeColor = System.Drawing.Color.FromArgb(46, 135, 255);
            this.TorletraAnimationControlControl.Name = "TorletraAnimationControlControl";

            // Browser
            this.Browser.CausesValidation = false;
            resources.ApplyResources(this.Browser, "Browser");
            this.Browser.Name = "Browser";
            this.Browser.Url = new System.Uri("about:blank", System.UriKind.Absolute);
            
            this.Browser.Navigating += browserNavigating;
            this.Browser.PreviewKeyDown += browserPreviewKeyDown;
            
            // _contextualActivationHost
            resources.ApplyResources(this._contextualActivationHost, "_contextualActivationHost");
            this._contextualActivationHost.Name = "_contextualActivationHost";
            this._contextualActivationHost.Child = this.encryptedEmail1;
            this._contextualActivationHost.AutoSize = false;
            

            // AutoScaleMode
            this.AutoScaleMode = AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");

            // olExplorerForm
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this._contextualActivationHost);
            this.Controls.Add(this.TorletraAnimationControlControl);
            this.Controls.Add(this.Browser);
            this.DoubleBuffered = true;
            this.Name = "olExplorerForm";
            this.ShowIcon = false;
            this.ClientSizeChanged += olExplorerFormClientSizeChanged;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
