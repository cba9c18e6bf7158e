using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Torletra.Analytics;
using Torletra.Analytics.Model;
using Torletra.DataLossPrevention;
using Torletra.Forms;
using Torletra.Forms.AddressCorrection;
using Torletra.Forms.DLPViolation;
using Torletra.Helpers;
using Torletra.Json.Outlook;
using Torletra.Models;
using Torletra.Pipelines;

namespace Torletra.COMWrappers
{
    /// <summary>
    /// Slimmed down version of Base class used for project integration
    /// </summary>
    public abstract class WrapperBase : IDisposable
    {
        public object SyncRoot { get; } = new object();
        public volatile bool Initialized = false;

        // Can't ensure that the refresh of state will happen before RibbonProxy. See V_V-628.
        public volatile bool RibbonWasPainted = false;
        public volatile bool RefreshingUserSettings = false;

        public WrapperState State { get; set; } = new WrapperState();
        public Guid Id { get; } = Guid.NewGuid();
        public object InnerExplorerOrInspector { get; protected set; }
        public AddinExpress.MSO.ADXRibbonTab RibbonTab { get; protected set; }
        private UserSettingsOutlook _settings;
        private readonly object _settingsLock = new object();


        /// <summary>
        /// Can be a Microsoft.Office.Interop.Outlook.Explorer, or Microsoft.Office.Interop.Outlook.Inspector
        /// </summary>
        /// <param name="explorerOrInspectorObj"></param>
        protected WrapperBase(object explorerOrInspectorObj)
        {
            InnerExplorerOrInspector = explorerOrInspectorObj;
        }

        /// <summary>
        /// Fires off an event when Wrapper is closed
        /// </summary>
        public event WrapperClosedDelegate Closed;

        public GoogleCustom.Apis.Logging.ILogger Log { get; protected set; }
        public Microsoft.Office.Interop.Outlook.MailItem Item { get; protected set; }
        public UserSettingsOutlook UserSettings
        {
            get
            {
                lock (_settingsLock)
                {
                    return _settings;
                }
            }
            set
            {
                lock (_settingsLock)
                {
                    Log?.Info("UserSettings set to : " + (value?.UserId ?? "<null>"));
                    _settings = value;
                }
            }
        }

        private TorletraAnimationForm AnimationForm { get; set; }

        /// <summary>
        /// Disposes the overlay form and releases its window handle; nothing in this class needs
        /// finalizing, so finalization is suppressed.
        /// </summary>
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The overlay is only nulled when it was still alive, so a form that was already
                // disposed stays referenced and ensureAnimationFormCreated will not recreate it.
                if (AnimationForm != null)
                {
                    if (!AnimationForm.IsDisposed)
                    {
                        AnimationForm.Dispose();
                        AnimationForm = null;
                    }
                }
            }
        }

        /// <summary>
        /// Strips secure-message wrappers out of an unsent draft's HTML body. Every failure is
        /// logged and swallowed, so callers never see an exception from here.
        /// </summary>
        protected void HideSecureContainer(bool onlyUseOutlookObjectModelToGetHtmlBody = false)
        {
            try
            {
                Log?.Debug($"{nameof(HideSecureContainer)} BaseWrapper ID:{Id} Started");

                // Sent items are left untouched; only drafts are rewritten.
                if (Item != null && !Item.Sent)
                {
                    Redemption.SafeMailItem safeMailItem = null;
                    try
                    {
                        // The body is read through COMHelper, which may hand back a Redemption
                        // wrapper that this method owns and must release in the finally block.
                        if (COMHelper.IsItemAlive(Item, out safeMailItem, out string html, onlyUseOutlookObjectModelToGetHtmlBody))
                        {
                            if (!string.IsNullOrEmpty(html))
                            {
                                HideSecureMessageContainer hideTorletraContainer = new HideSecureMessageContainer()
                                {
                                    Msg = { Html = html }
                                };
                                hideTorletraContainer.Execute();
                                // The body is only written back when at least one wrapper was
                                // found, so an unchanged draft is not marked modified.
                                if (hideTorletraContainer.Msg.SecureMessageContainers.Count > 0)
                                {
                                    Item.HTMLBody = hideTorletraContainer.Msg.ParsedHtmlDocument.DocumentNode.WriteTo();

                                    // We need to set this critical property to true so the UI draws the ribbon buttons
                                    // in the correct order and setting this property again wont trigger a mail item property change.
                                    if (UserSettings != null)
                                    {
                                        // The draft already held a secure wrapper, so protection
                                        // is switched on, but only for an active account that may
                                        // create policies.
                                        if (COMHelper.CanSetPermission("CanCreatePolicies", UserSettings) && UserSettings.IsActive)
                                        {
                                            State.IsTorletraOn = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        // Released explicitly so the COM reference does not outlive this call
                        // while Outlook still holds the item.
                        if (safeMailItem != null)
                        {
                            COMHelper.ReleaseComObject(safeMailItem);
                        }
                    }
                }

                Log?.Debug($"{nameof(HideSecureContainer)} BaseWrapper ID:{Id} Ended");
            }
            catch (Exception ex)
            {
                Log?.Info($"{nameof(HideSecureContainer)}", ex);
            }
        }

        /// <summary>
        /// Splits the active window into an Outlook main window and child window.
        /// Gets the child window, we assume this is the Inspector.
        /// </summary>
        /// <returns></returns>
        public WindowWrapper GetComposeWindowWrapper()
        {
            WindowWrapper windowWrapper = null;
            try
            {
                if (InnerExplorerOrInspector != null)
                {
                    IntPtr active = COMHelper.GetActiveWindowHandle(InnerExplorerOrInspector);
                    if (active != IntPtr.Zero)
                    {
                        IntPtr wwgWindow = NativeMethods.FindChildWindow(active, "_WwG", null);
                        if (wwgWindow != IntPtr.Zero)
                        {
                            windowWrapper = new WindowWrapper(wwgWindow, active);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log?.Info($"{nameof(GetComposeWindowWrapper)} BaseWrapper ID:{Id}", ex);
            }
            return windowWrapper;
        }

        public void FocusComposeWindow()
        {
            WindowWrapper windowWrapper = GetComposeWindowWrapper();
            if (windowWrapper != null)
            {
                NativeMethods.SetFocus(windowWrapper.Handle);
            }
        }

        public void FocusWindow(WindowWrapper wrapper)
        {
            if (wrapper != null)
            {
                NativeMethods.SetFocus(wrapper.Handle);
            }
        }

        /// <summary>
        /// Creates the overlay on the UI thread through a synchronous Send, so the form and its
        /// handle belong to that thread. If CurrentInstance or UiContext is null, nothing is
        /// created and AnimationForm stays null.
        /// </summary>
        private void ensureAnimationFormCreated()
        {
            if (AnimationForm == null)
            {
                AddinModule.CurrentInstance?.UiContext?.Send(o =>
                {
                    AnimationForm = new TorletraAnimationForm();
                    if (!AnimationForm.IsHandleCreated)
                    {
                        AnimationForm.HandleCreated += (sender, args) =>
                        {
                            Log?.Debug($"BaseWrapper ID:{Id} AnimationForm.HandleCreated");
                        };
                        // Reading Handle forces the window handle to be created now, which lets
                        // InvokeRequired work correctly when callers arrive from other threads.
                        if (AnimationForm.Handle != IntPtr.Zero)
                        {
                            Log?.Debug($"BaseWrapper ID:{Id} AnimationForm.Handle {AnimationForm.Handle.ToInt64():X}");
                        }
                    }
                }, null);
            }
        }

        /// <summary>
        /// Reloads settings for the item's account. The ribbon is only invalidated when a different
        /// settings instance comes back, so an unchanged cache causes no redraw.
        /// </summary>
        public void RefreshUserSettings()
        {
            try
            {
                if (Item != null)
                {
                    UserSettingsOutlook start = UserSettings;
                    UserSettings = COMHelper.GetUserSettingsForItem(Item, true); /*This services CurrentUser and getting account for Item. No network regardless of useCachedOnlyIfEmailAccountsSame value */
                    if (!ReferenceEquals(UserSettings, start))
                    {
                        RibbonTab?.Invalidate();
                    }
                }
            }
            catch (Exception ex)
            {
                Log?.Info($"{nameof(RefreshUserSettings)} BaseWrapper ID:{Id}", ex);
            }
        }

        /// <summary>
        /// Safe to call from any thread: when invoked off the UI thread it re-enters itself through
        /// Invoke, which blocks until the overlay has been updated.
        /// </summary>
        public void ShowAnimation(TorletraAnimationDisplayType type, string text = null)
        {
            try
            {
                ensureAnimationFormCreated();

                if (AnimationForm != null)
                {
                    // Cross thread method.  Eg, running on Sync Thread.
                    if (AnimationForm.InvokeRequired)
                    {
                        AnimationForm.Invoke(new Action<TorletraAnimationDisplayType, string>(ShowAnimation), type, text);
                    }
                    else
                    {
                        // Needs to be visible to trigger a background process to hide it.
                        if (!AnimationForm.Visible)
                        {
                            // With no compose window to attach to, a hidden overlay is not shown
                            // at all.
                            WindowWrapper windowWrapper = GetComposeWindowWrapper();
                            if (windowWrapper != null)
                            {
                                // Resets the form before showing it, then sizes it over the
                                // compose area only after Show, once the form has an owner.
                                AnimationForm.HideForm();
                                AnimationForm.ShowAnimation(type, text);
                                AnimationForm.Show(windowWrapper);
                                AnimationForm.AdjustSizeAndLocationToWindowHandle(windowWrapper.Handle, windowWrapper.ParentHandle);
                            }
                        }
                        else
                        {
                            AnimationForm.ShowAnimation(type, text);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log?.Info($"{nameof(ShowAnimation)} BaseWrapper ID:{Id}", ex);
            }
        }

        public void HideAnimation()
        {
            AnimationForm?.HideForm();
        }

        /// <summary>
        /// Only a SendUsingAccount change is handled; every other property name is ignored.
        /// </summary>
        protected void ItemPropertyChange(string name)
        {
            switch (name)
            {
                // DS-239 Lets be sure the email address is up to date.
                case "SendUsingAccount":
                    {
                        // Settings are reloaded immediately, and the full state reset is deferred
                        // by 3000 ms. RefreshingUserSettings stays true until
                        // RefreshUserSettingsForAccountChange clears it.
                        RefreshingUserSettings = true;
                        RefreshUserSettings();

                        System.Threading.Timer timer = null;
                        // The timer is created disabled and armed by Change afterwards, so the
                        // callback can never run before the timer variable has been assigned. Each
                        // account change starts its own independent timer.
                        timer = new System.Threading.Timer((o) =>
                        {
                            AddinModule.CurrentInstance?.UiContext?.Send(o2 =>
                            {
                                RefreshUserSettingsForAccountChange();
                            }, null);

                            // A one-shot timer disposes itself after marshalling the work to the
                            // UI thread.
                            timer.Dispose();
                        }, null, Timeout.Infinite, Timeout.Infinite);
                        // 3 seconds should be ample to determine if the user
                        // is spamming the From dropdown like a lunatic.
                        timer.Change(3000, Timeout.Infinite);
                        break;
                    }
            }
        }

        /// <summary>
        /// Strictly for wrappers that do not need to sync checkbox ui states when user changes fail in Outlook Settings.
        /// Called from ItemPropertyChange SendUsingAccount
        /// </summary>
        protected void RefreshUserSettingsForAccountChange()
        {
            try
            {
                UserSettings = COMHelper.GetUserSettingsForItem(Item, true); /*This services CurrentUser and getting account for Item. No network regardless of useCachedOnlyIfEmailAccountsSame value */
                State.Reset();
                State.SetDefaults(UserSettings, OptionsManager.MessageSettings, Item);
                State.DisableStatesWithNoPermissions(UserSettings);
                RibbonTab?.Invalidate();
            }
            catch (Exception ex)
            {
                Log?.Info($"{nameof(RefreshUserSettingsForAccountChange)}", ex);
            }
            finally
            {
                RefreshingUserSettings = false;
            }
        }

        protected void ItemAttachmentRemove(Microsoft.Office.Interop.Outlook.Attachment attachment)
        {
            try
            {
            }
            catch (Exception ex)
            {
                Log?.Info($"{nameof(ItemAttachmentRemove)} - ID:{Id} Metrics", ex);
            }
        }

        protected void ItemAttachmentAdd(Microsoft.Office.Interop.Outlook.Attachment attachment)
        {
            try
            {
            }
            catch (Exception ex)
            {
                Log?.Info($"{nameof(ItemAttachmentAdd)} - ID:{Id} Metrics", ex);
            }
        }

        protected void OnClosed()
        {
            Closed?.Invoke(Id);
        }

        /// <summary>
        /// MessageContext needed so this can be called multiple times yet know what EmailData to access.
        /// </summary>
        /// <param name="context"></param>
        /// <returns>returns semantic value that item is still blocked from sending versus a boolean.</returns>
        protected bool RunDataLossPreventionUi(MessageContext context)
        {
            bool itemIsBlocked = false;
            // DLP runs only when rules exist, this send has not already been cleared, and the
            // account may use the add-in and create policies. A null State counts as "skip".
            if (UserSettings?.DataLossPrevention != null &&
                !(State?.SkipDlpItemSendEvent ?? true) &&
                (UserSettings?.CanUseTorletra ?? false) && (UserSettings?.CanCreatePolicies ?? false))
            {
                context.EmailData = COMHelper.GetEmailDataFromCapturedMailItem(context.CapturedMailItem);
                // Only rules that carry at least one action other than Ignore are evaluated.
                context.DlpViolations = DlpManager.Instance.GetRuleViolations(UserSettings?.DataLossPrevention?.Rules?.Where(r => r.HasNonIgnoreActions), context.EmailData);
                Log?.Debug($"{nameof(RunDataLossPreventionUi)} - {nameof(WrapperBase)}-{Id} - {nameof(DlpManager.GetRuleViolations)} called.");

                // If we don't need explicit consent to enter UI.
                var dlpActionNames = context.DlpViolations?.SelectMany(v => v.Actions).Select(a => a.Name).Distinct().ToList();
                AnalyticsManager.TrackSmartSendSecureProcessedEvent(UserSettings, dlpActionNames, context.DlpViolations.Count);

                // Perform Actions
                MessageConfig config = context.Config;
                // Messages already marked to send securely skip the prompts entirely.
                if (!config.SendSecure)
                {
                    SmartSendSecureEventType? smartSendSecureEventType = null;
                    // An EncryptUi action takes precedence over Prompt: the message is encrypted
                    // silently and no dialog is shown.
                    if (context.DlpViolations.Any(v => v.Actions.Any(a => a.Type == DlpActionType.EncryptUi)))
                    {
                        State.IsTorletraOn = config.SendSecure = config.AutoEncryptingFromDlpRule = true;
                        smartSendSecureEventType = SmartSendSecureEventType.AutoEncrypt;
                    }
                    else if (context.DlpViolations.Any(v => v.Actions.Any(a => a.Type == DlpActionType.Prompt)))
                    {
                        // The overlay is hidden first so it does not cover the modal dialog.
                        HideAnimation();
                        using (DLPViolationForm form = new DLPViolationForm(context.DlpViolations))
                        {
                            DialogResult result = form.ShowDialog(COMHelper.GetActiveWindowWrapper(InnerExplorerOrInspector));
                            if (result == DialogResult.Yes)
                            {
                                State.IsTorletraOn = config.SendSecure = true;
                                smartSendSecureEventType = SmartSendSecureEventType.SecurePromptSend;
                            }
                            else if (result == DialogResult.No)
                            {
                                smartSendSecureEventType = SmartSendSecureEventType.NonSecurePromptSend;
                                // The user chose to send unencrypted, so DLP is skipped if the
                                // send event runs again for this item.
                                State.SkipDlpItemSendEvent = true;
                            }
                            else
                            {
                                // Any result other than Yes or No, such as closing the dialog,
                                // blocks the send.
                                itemIsBlocked = true;
                                smartSendSecureEventType = SmartSendSecureEventType.SendCanceled;
                            }
                        }
                    }

                    if (config.SendSecure)
                    {
                        // Flags with uint.MaxValue to capture every part of the item that has not
                        // already been captured.
                        context.CapturedMailItem = COMHelper.CaptureMailItem(Item, context.CapturedMailItem,
                            (CaptureMailItemFlags)uint.MaxValue ^ context.Config.AlreadyCapturedMailItemFlags, UserSettings.EnumerateGroupsAndLists);
                    }

                    if (smartSendSecureEventType != null)
                    {
                        AnalyticsManager.TrackSmartSendSecureEvent(UserSettings, (SmartSendSecureEventType)smartSendSecureEventType);
                    }
                }
            }
            return itemIsBlocked;
        }

        /// <summary>
        /// The add-in's part of a send: the mail is captured (whole for a secure send, else only
        /// what the DLP rules read), the DLP rules run, and a mail to be sent secure, or that the
        /// rules change, is held back and queued for the add-in to process. Returns whether the
        /// send is cancelled; queued tells whether the add-in took the mail over.
        /// </summary>
        protected bool RunItemSend(MessageConfig config, out bool queued)
        {
            queued = false;
            var context = new MessageContext { Config = config, Wrapper = this, OwnerUserSettings = UserSettings };
            config.AlreadyCapturedMailItemFlags = config.SendSecure ? (CaptureMailItemFlags)uint.MaxValue : config.GetCaptureFlagsFromDlpRules(UserSettings?.DataLossPrevention);
            Log?.Debug($"Capturing flags from MailItem: {config.AlreadyCapturedMailItemFlags:F}");
            context.CapturedMailItem = COMHelper.CaptureMailItem(Item, config.AlreadyCapturedMailItemFlags, UserSettings.EnumerateGroupsAndLists);

            var cancel = RunDataLossPreventionUi(context);
            if (!cancel && (config.SendSecure || context.HasDlpViolationsCausingMailItemModification))
            {
                // The send is cancelled: the add-in sends the mail itself once it is processed,
                // unless the user stops at address correction.
                cancel = true;
                if (!RunAddressCorrectionUi(context))
                {
                    // The context is queued before the message is posted, since the UI-thread
                    // handler reads it from the queue.
                    AddinModule.CurrentInstance.MessageQueue.Enqueue(context);
                    AddinModule.CurrentInstance.SendMessage((int)AddinModuleMessages.SendMessageQueued);
                    queued = true;
                }
            }
            return cancel;
        }

        /// <summary>
        /// Called from multiple places so needs to be able to be called again.
        /// </summary>
        /// <param name="context"></param>
        /// <returns>returns semantic value that item is still blocked from sending versus a boolean.</returns>
        protected bool RunAddressCorrectionUi(MessageContext context)
        {
            bool itemIsBlocked = false;
            // Address correction applies only to secure sends, and requires recipients to have
            // been captured already.
            if (context.Config.SendSecure)
            {
                IEnumerable<MailItemRecipient> invalidRecipients = context.CapturedMailItem?.Recipients?.SelectMany(r => r.GetRecipientsWithInvalidEmailAddresses());
                if (invalidRecipients?.Any() ?? false)
                {
                    AnalyticsManager.TrackAddressCorrectionUiEvent(new AddressCorrectionUiEvent(UserSettings) { InvalidEmails = invalidRecipients.Select(x => x.SmtpAddress).ToArray() });
                    using (AddressCorrectionForm form = new AddressCorrectionForm(invalidRecipients))
                    {
                        DialogResult result = form.ShowDialog(COMHelper.GetActiveWindowWrapper(InnerExplorerOrInspector));
                        // Only Cancel blocks the send; any other result lets it proceed.
                        itemIsBlocked = result == DialogResult.Cancel;
                    }
                }
            }

            return itemIsBlocked;
        }
    }
}
