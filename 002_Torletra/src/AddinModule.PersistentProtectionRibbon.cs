/*
 * Handles the results of background message tasks and drives the PFP ribbon buttons for Outlook
 * inspector and explorer windows. ProcessFinishedMessageTasks takes every finished task out of the
 * shared _messageTasks list under _messageTasksLock. For each one it either sends the message
 * unchanged, writes encrypted HTML back into the open inspector in Titus mode, or rewrites and
 * sends the message through a Redemption session. The compose PFP buttons read and reset the
 * per-window wrapper State using the user settings, while the read-side PFP buttons take
 * everything from the RibbonButtonStates flags that getTorletraState returns. The read-side click
 * handlers update the flags and UI first, ask the active form to apply protection, and re-apply
 * the flags with force when that does not succeed.
 */
using AddinExpress.MSO;
using GoogleCustom.Apis.Logging;
using Redemption;
using Torletra.COMWrappers;
using Torletra.Forms;
using Torletra.Json.Outlook;
using Torletra.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Interop = Microsoft.Office.Interop.Outlook;
using olExplorerForm = Torletra.Forms.olExplorerForm;
using olInspectorForm = Torletra.Forms.olInspectorForm;
namespace Torletra {
    public sealed partial class AddinModule : ADXAddinModule {
        /// <summary>
        /// Both flags are read from the registry once, when the type is first used, so later
        /// registry changes have no effect for the life of the process.
        /// </summary>
        public static bool IsTitusMode { get; } = RegistryHelper.IsTitusIntegrationEnabled();
        public static bool ShouldHideRibbons { get; } = RegistryHelper.IsHideRibbonsEnabled();
        /// <summary>
        /// Both handles start unsignaled and, being manual-reset events, stay signaled once Set
        /// until something calls Reset.
        /// </summary>
        public static readonly ManualResetEvent ExitWaitHandle = new ManualResetEvent(false);
        public static readonly ManualResetEvent ForceAutoUpdate = new ManualResetEvent(false);
        private static readonly object MainThreadMapiobjectLock = new object();

        /// <summary>
        /// Although declared async, the method contains no await, so it runs to completion on the
        /// calling thread. debugInfo collects step markers across all tasks and is attached to the
        /// log only when handling a task throws.
        /// </summary>
        private async void ProcessFinishedMessageTasks() {
            var debugInfo = new MethodDebugInfo("ProcessFinishedMessageTasks");
            try {
                // The lock is held for the whole loop, including the Outlook and Redemption calls,
                // so no other code using _messageTasksLock can change the list until processing
                // ends.
                lock (_messageTasksLock) {
                    // ToArray takes a snapshot, so removing entries from _messageTasks inside the
                    // loop does not disturb the enumeration.
                    var finishedTasks = _messageTasks.Where(t => t.IsCanceled || t.IsCompleted || t.IsFaulted).ToArray();
                    foreach (var task in finishedTasks) {
                        // The task is removed before it is handled, so a task whose handling
                        // throws is not picked up again on a later call.
                        _messageTasks.Remove(task);
                        try {
                            if (task.IsCanceled) {
                                _log.Error(nameof(ProcessFinishedMessageTasks), "Task is Canceled - Task ID: {0}", task.Id);
                                // In Titus mode the error handle is set so code waiting on the
                                // custom action learns that it failed.
                                if (IsTitusMode) titusCustomActionErrorWaitHandle.Set();
                            } else if (task.IsFaulted) {
                                if (task.Exception != null) {
                                    var flattened = task.Exception.Flatten();
                                    _log.Error(nameof(ProcessFinishedMessageTasks), flattened, "Task is Faulted - Task ID: {0}", task.Id);
                                    // Flatten returns a new AggregateException, so the
                                    // MessageContext key is added to fresh Data and the stored
                                    // task state goes along with the error report.
                                    flattened.Data.Add("MessageContext", Torletra.Extensions.TaskExtensions.GetState(task));
                                    DoErrorReport(flattened);
                                }
                                // This is set even when Exception is null, so a Titus waiter is
                                // released for any faulted task.
                                if (IsTitusMode) titusCustomActionErrorWaitHandle.Set();
                            } else if (task.IsCompleted) {
                                // A task that is canceled or faulted also reports IsCompleted, so
                                // only the order of the checks above makes this branch mean
                                // success. Reading Result here does not block because the task has
                                // already finished.
                                var context = task.Result;
                                if (context?.Wrapper is InspectorWrapper inspectorWrapper) {
                                    var mailItem = inspectorWrapper.Item;
                                    debugInfo.Add("MailItemIsNull", mailItem is null ? 1 : 0);
                                    debugInfo.Add("IsSendSecure", context.Config.SendSecure ? 1 : 0);
                                    // On a secure send, the attachments are removed from the
                                    // Outlook item and the large-attachment list is cleared before
                                    // the secure message is built.
                                    if (context.Config.SendSecure) {
                                        debugInfo.Add("DeleteAttachments", 1);

                                        COMHelper.DeleteAttachments(mailItem);

                                        LargeAttachmentForm.FileList.Clear();
                                    }

                                    if (!context.Config.SendSecure) {
                                        // The flag is set before Send, so it is already in place
                                        // when Send raises Outlook's item-send event.
                                        inspectorWrapper.State.SkipEventItemSend = true;

                                        // An empty or null subject becomes a single space. The
                                        // Redemption path and the explorer path do the same.
                                        if (string.IsNullOrEmpty(mailItem.Subject)) {
                                            mailItem.Subject = " ";
                                        }

                                        debugInfo.Add("MailItemSend", 1);
                                        mailItem.Save();
                                        mailItem.Send();
                                    } else if (inspectorWrapper.IsTitusMode) {
                                        if (!inspectorWrapper.InspectorClosed) {
                                            mailItem.HTMLBody = context.EncryptedHtmlBody;
                                            mailItem.BodyFormat = Interop.OlBodyFormat.olFormatHTML;
                                            // This writes the same property and value as the
                                            // Redemption path further down, so both paths leave
                                            // the item marked alike.
                                            mailItem.PropertyAccessor.SetProperty("http://schemas.microsoft.com/mapi/proptag/0x10800003", 272);
                                        } else {
                                            _log?.Info("Titus: Inspector window closed by user.");
                                        }

                                        // Setting the handle releases the waiting custom action.
                                        // The return then leaves the method, so any later tasks in
                                        // the snapshot stay in _messageTasks until the next call,
                                        // while the finally below still removes this task's state.
                                        titusCustomActionWaitHandle.Set();
                                        return;
                                    } else {
                                        debugInfo.Add("MailItemCloseAndSave", 1);
                                        try {
                                            // The save has to succeed because the EntryID read
                                            // next is the only way the message is reached again.
                                            // If it fails, the animation is hidden and the method
                                            // returns without sending.
                                            mailItem.Save();
                                        } catch (COMException comException) {
                                            if (comException.Message?.Contains("E_ABORT") ?? false) _log?.Info("Outlook prevented the message from being saved. We've seen this happen when setting 'Add digital signature to this message' from File > Properties > Security Properties.");
                                            else _log?.Info($"processFinishedMessageTasks mailItem.Save() failed. Message: {comException.Message}");
                                            inspectorWrapper?.HideAnimation();
                                            return;
                                        }

                                        // The EntryID is read while the item is still open in its
                                        // inspector.
                                        var entryId = mailItem.EntryID;
                                        // When explorer windows exist, the inspector is closed
                                        // before the Redemption work. With none, closing waits
                                        // until after the send at the end of this branch.
                                        if (_explorers != null && _explorers.Count > 0) {
                                            inspectorWrapper?.Inspector.Close(Interop.OlInspectorClose.olSave);
                                        }

                                        debugInfo.Add("RdoMailFromEntryId", 1);
                                        RDOMail rdoMail = MainThreadRdoSession.GetMessageFromID(entryId);
                                        RDOMail rdoMailInOutbox = null;
                                        debugInfo.Add("HTMLBodyEncrypted", 1);
                                        rdoMail.HTMLBody = context.EncryptedHtmlBody;
                                        // 2 is the HTML value of Outlook's body format
                                        // enumeration, matching olFormatHTML on the Titus path.
                                        rdoMail.BodyFormat = 2;
                                        rdoMail["http://schemas.microsoft.com/mapi/proptag/0x10800003"] = 272;
                                        debugInfo.Add("PreventWinmailDatAttachment", 1);
                                        // This is applied to the message now and again to
                                        // whichever copy is finally sent, whether it is the moved
                                        // copy or the original.
                                        RDOHelper.PreventWinmailDatAttachment(rdoMail);
                                        if (string.IsNullOrEmpty(rdoMail.Subject)) {
                                            rdoMail.Subject = " ";
                                        }

                                        // The attachments are deleted from the Redemption message
                                        // as well, after the body has been replaced.
                                        RDOHelper.DeleteAttachments(rdoMail);

                                        debugInfo.Add("RdoMailSave", 1);
                                        rdoMail.Save();
                                        debugInfo.Add("RdoMailMoveToOutbox", "called");
                                        // MoveToOutbox may return null. In that case the original
                                        // message is sent from where it is, as the else branch
                                        // below shows.
                                        rdoMailInOutbox = COMHelper.MoveToOutbox(rdoMail);
                                        try {
                                            if (rdoMailInOutbox != null) {
                                                debugInfo.Add("PreventWinmailDatAttachmentMovedOutbox", 1);
                                                RDOHelper.PreventWinmailDatAttachment(rdoMailInOutbox);
                                                debugInfo.Add("RdoMailMoveToOutbox", "success");
                                                debugInfo.Add("RdoMailInOutboxSend", 1);
                                                rdoMailInOutbox.Send();
                                            } else {
                                                debugInfo.Add("PreventWinmailDatAttachmentNotMoved", 1);
                                                RDOHelper.PreventWinmailDatAttachment(rdoMail);
                                                debugInfo.Add("RdoMailMoveToOutbox", "failed");
                                                debugInfo.Add("RdoMailSend", 1);
                                                rdoMail.Send();
                                            }
                                        } finally {
                                            if (rdoMailInOutbox != null) {
                                                debugInfo.Add("RdoMailInOutboxRelease", 1);
                                                COMHelper.ReleaseComObject(rdoMailInOutbox);
                                            }

                                            if (rdoMail != null) {
                                                debugInfo.Add("RdoMailRelease", 1);
                                                COMHelper.ReleaseComObject(rdoMail);
                                            }
                                        }

                                        COMHelper.SendAndReceive();

                                        if (_explorers == null || _explorers.Count == 0) {
                                            inspectorWrapper?.Inspector.Close(Interop.OlInspectorClose.olSave);
                                        }
                                    }
                                } else if (context.Wrapper is ExplorerWrapper explorerWrapper) {
                                    var mailItem = explorerWrapper.Item;
                                    if (!context.Config.SendSecure) {
                                        explorerWrapper.State.SkipEventItemSend = true;
                                        if (string.IsNullOrEmpty(mailItem.Subject)) {
                                            explorerWrapper.Item.Subject = " ";
                                        }
                                        explorerWrapper.SafeExplorer.ActiveInlineResponseSend();
                                    } else {
                                        debugInfo.Add("IsSendSecure", context.Config.SendSecure ? 1 : 0);
                                        var inspector = mailItem.GetInspector;
                                        // The new inspector wrapper takes the explorer wrapper's
                                        // user settings and State, and SendImmediately is set on
                                        // that State before Activate shows the inspector.
                                        var newWrapper = GetInspectorWrapper(inspector, true, true);
                                        newWrapper.UserSettings = explorerWrapper.UserSettings;
                                        newWrapper.State = explorerWrapper.State;
                                        newWrapper.State.SendImmediately = true;
                                        inspector.Activate();
                                    }
                                }

                                // The doubled braces survive interpolation as a {0} placeholder,
                                // which the logger then fills with task.Id.
                                _log.Info($"{nameof(ProcessFinishedMessageTasks)} - Task is Completed -  Task ID: {{0}}", task.Id);
                            }
                        } catch (Exception ex) {
                            // This catch is per task, so one failing task is logged with the step
                            // trail and connection summary while the loop goes on with the rest.
                            var data = new Dictionary<string, object>{{"OutlookMethodDebug", debugInfo.ToString()}, {"OutlookInternetDebug", InternetConnectionManager.Instance.ToCompactString()}};
                            _log.Error(nameof(ProcessFinishedMessageTasks), ex, data, "Task ID: {0}", task.Id);
                            if (IsTitusMode) titusCustomActionErrorWaitHandle.Set();
                        } finally {
                            // This runs for every handled task, including the Titus early return,
                            // so stored task state is always removed once the task leaves the
                            // list.
                            Torletra.Extensions.TaskExtensions.RemoveState(task);
                        }
                    }
                }
            } catch (Exception ex) {
                // Only errors outside the per-task handling get here, such as a failure while
                // filtering the list.
                DoErrorReport(ex);
                _log.Error(MethodBase.GetCurrentMethod().Name, ex, string.Empty, Array.Empty<object>());
            }
        }

        /// <summary>
        /// Ribbon getter for the compose-window PFP button in an inspector. Each query may create
        /// the inspector wrapper and may write to its State, so a simple ribbon refresh can clear a
        /// stored PFP choice. Caption and ScreenTip are filled by shared handlers using the given
        /// resource keys. Any exception is logged at Info level and the property keeps its default.
        /// </summary>
        private void adxInspectorComposePfp_PropertyChanging(object? sender, ADXRibbonPropertyChangingEventArgs? e) {
            try {
                switch (e.PropertyType) {
                    case ADXRibbonControlPropertyType.Enabled: {
                        var wrapper = GetInspectorWrapper(e.Context, addIfNotExist: true, forceAdd: false);
                        if (wrapper != null) {
                            // Only allow PFP toggle if Torletra is on and user setting allows
                            var canToggle = wrapper.State.IsTorletraOn && wrapper.UserSettings?.CanTogglePfp == true;

                            // Reset state if user can no longer toggle
                            wrapper.State.IsPersistentFileProtection &= canToggle;

                            // Even with canToggle true, the button stays disabled until the
                            // wrapper reports Initialized. For example, IsTorletraOn false with
                            // CanTogglePfp true gives canToggle false, clears a stored true and
                            // disables the button.
                            e.Value = wrapper.Initialized && canToggle;
                        }

                        return;
                    }
                    case ADXRibbonControlPropertyType.Visible: {
                        var wrapper = GetInspectorWrapper(e.Context, addIfNotExist: true, forceAdd: false);
                        if (wrapper != null) {
                            // Visibility does not depend on IsTorletraOn, so the button can be
                            // shown but disabled. The stored choice is still cleared when toggling
                            // is not allowed.
                            var canToggle = wrapper.UserSettings?.CanTogglePfp == true;
                            // Visibility needs both CanTogglePfp and IsActive in the user
                            // settings, plus an initialized wrapper.
                            var isActive = wrapper.Initialized && wrapper.UserSettings?.IsActive == true;

                            // Reset state if user can no longer toggle
                            wrapper.State.IsPersistentFileProtection &= canToggle;

                            e.Value = canToggle && isActive;
                        }

                        return;
                    }

                    case ADXRibbonControlPropertyType.Image: {
                        // The wrapper lookup is kept only for its side effect of creating the
                        // wrapper. The image itself does not depend on it.
                        _ = GetInspectorWrapper(e.Context, addIfNotExist: true, forceAdd: false);

                        var image = ImageManager.GetTorletraImage(
                            TorletraImageNames.PersistentProtection,
                            RibbonImageSize.Small);
                        if (image != null) {
                            e.Value = image;
                        }

                        return;
                    }

                    case ADXRibbonControlPropertyType.Pressed: {
                        if (GetInspectorWrapper(e.Context, addIfNotExist: true, forceAdd: false) is { } wrapper) {
                            // Pressed reflects the wrapper's stored choice, which the Enabled and
                            // Visible queries may already have cleared.
                            e.Value = wrapper.State.IsPersistentFileProtection;
                        }

                        return;
                    }
                    case ADXRibbonControlPropertyType.Caption: {
                        handleAdxButtonCaption(e, sender, "PFPCaption");
                        break;
                    }
                    case ADXRibbonControlPropertyType.ScreenTip: {
                        handleAdxButtonScreenTip(e, sender, "PFPScreenTip");
                        break;
                    }
                }
            } catch (Exception ex) {
                _log?.Info($"{nameof(adxInspectorComposePfp_PropertyChanging)} - {nameof(e.PropertyType)}={e.PropertyType:G}", ex, string.Empty);
            }
        }

        /// <summary>
        /// Click handler for the read-side PFP button in an inspector. It updates the ribbon flags
        /// right away and then waits for the active form to apply protection. Whenever that does
        /// not report success, the same flags are pushed again with force so the ribbon matches the
        /// real state.
        /// </summary>
        private async void adxInspectorPfp_OnClick(object sender, IRibbonControl control, bool pressed) {
            var success = false;
            // This stays None unless the permission check passes, so an early return or a missing
            // inspector leads to a forced update with None.
            var revokeForwardExpireState = RibbonButtonStates.None;
            var inspector = control.Context as Interop.Inspector;
            try {
                if (inspector != null) {
                    var torletraState = getTorletraState(null, inspector).State;
                    // Without the persistent protection permission the click does nothing. success
                    // stays false, but the finally block still runs and re-applies the state with
                    // force.
                    if ((torletraState & RibbonButtonStates.HasPersistentProtectionPermission) == 0) {
                        return;
                    }

                    // Update watermark buttons in ExpandedWatermark context
                    revokeForwardExpireState = torletraState & (RibbonButtonStates.RevokeEnabled
                                                                    | RibbonButtonStates.ExpireEnabled
                                                                    | RibbonButtonStates.DisableForwardEnabled
                                                                    | RibbonButtonStates.PrintEnabled
                                                                    | RibbonButtonStates.NoAuthEnabled
                                                                    | RibbonButtonStates.WatermarkedPdfEnabled
                                                                    | RibbonButtonStates.ExpandedWatermarkEnabled
                                                                    | RibbonButtonStates.PersistentProtectionEnabled);
                    updateRibbonButtonStates(null, inspector, revokeForwardExpireState);
                    RefreshInspectorReadUi();
                }
                // Protection is applied only when the current form is an active olInspectorForm.
                // With no such form, success stays false and the finally forces the update.
                if (adxInspectorFormsCollection?.GetCurrentForm() is olInspectorForm form && form.Active) {
                    success = await form.SetPersistentProtection(pressed);
                }
            } catch (Exception ex) {
                _log.Error(nameof(adxInspectorPfp_OnClick), ex, "pressed value: {0}, was SetPersistentProtection success: {1}", pressed, success);
            } finally {
                if (!success) {
                    // The value passed is the masked flags captured above, or None if the
                    // inspector was null or lacked permission.
                    updateRibbonButtonStates(null, inspector, revokeForwardExpireState, force: true);
                    RefreshInspectorReadUi();
                }
            }
        }

        /// <summary>
        /// Ribbon getter for the read-side PFP button in an inspector. The state is computed once
        /// per query, before the switch, even for Caption and ScreenTip. A context that is not an
        /// Inspector fails the cast and ends in the Info log.
        /// </summary>
        private void adxInspectorPfp_PropertyChanging(object? sender, ADXRibbonPropertyChangingEventArgs? e) {
            try {
                var state = getTorletraState(null, (Interop.Inspector)e.Context);
                var hasPermission = (state.State & RibbonButtonStates.HasPersistentProtectionPermission) != 0;
                var isEnabled = (state.State & RibbonButtonStates.PersistentProtectionEnabled) != 0;
                switch (e.PropertyType) {
                    case ADXRibbonControlPropertyType.Enabled: {
                        // Enabled and Visible use the same test. For example,
                        // PersistentProtectionEnabled set without
                        // HasPersistentProtectionPermission both hides and disables the button.
                        e.Value = isEnabled && hasPermission;
                        return;
                    }
                    case ADXRibbonControlPropertyType.Visible: {
                        e.Value = isEnabled && hasPermission;
                        return;
                    }

                    case ADXRibbonControlPropertyType.Image: {
                        _ = GetInspectorWrapper(e.Context, addIfNotExist: true, forceAdd: false);

                        var image = ImageManager.GetTorletraImage(
                            TorletraImageNames.PersistentProtection,
                            RibbonImageSize.Small);
                        if (image != null) {
                            e.Value = image;
                        }

                        return;
                    }

                    case ADXRibbonControlPropertyType.Pressed: {
                        // Unlike the compose button, Pressed comes from the RibbonButtonStates
                        // flag and not from the wrapper State.
                        var pressed = (state.State & RibbonButtonStates.PersistentProtectionPressed) != 0;
                        e.Value = pressed;
                        return;
                    }
                    case ADXRibbonControlPropertyType.Caption: {
                        handleAdxButtonCaption(e, sender, "PFPCaption");
                        break;
                    }
                    case ADXRibbonControlPropertyType.ScreenTip: {
                        handleAdxButtonScreenTip(e, sender, "PFPScreenTip");
                        break;
                    }
                }
            } catch (Exception ex) {
                _log?.Info($"{nameof(adxInspectorPfp_PropertyChanging)} - {nameof(e.PropertyType)}={e.PropertyType:G}", ex, string.Empty);
            }
        }

        /// <summary>
        /// Click handler for the compose-window PFP button in an explorer. A missing wrapper or
        /// missing user settings is logged and the click is ignored. The stored choice changes only
        /// when CanTogglePfp is true.
        /// </summary>
        private void adxExplorerComposePfp_OnClick(object? sender, IRibbonControl? control, bool pressed) {
            var wrapper = GetExplorerWrapper(control?.Context, addIfNotExist: true);

            if (wrapper == null) {
                _log?.Info($"{nameof(adxExplorerComposePfp_OnClick)} - No wrapper found for current explorer, cannot set PFP attachments.");
                return;
            }

            var userSettings = wrapper.UserSettings;
            if (userSettings == null) {
                _log?.Info($"{nameof(adxExplorerComposePfp_OnClick)} - No UserSettings found for current wrapper id: {wrapper.Id}");
                return;
            }

            if (userSettings.CanTogglePfp) {
                wrapper.State.IsPersistentFileProtection = pressed;
            }

            // The invalidation runs even when the click was ignored. The ribbon then queries
            // Pressed again and shows the unchanged stored value, which undoes the visual toggle.
            adxExplorerComposePfp.Invalidate();
        }

        /// <summary>
        /// Explorer version of the compose PFP getter. It looks up the explorer wrapper without
        /// forceAdd, and the Enabled and Visible queries can clear the stored choice just as on the
        /// inspector side.
        /// </summary>
        private void adxExplorerComposePfp_PropertyChanging(object? sender, ADXRibbonPropertyChangingEventArgs? e) {
            try {
                switch (e.PropertyType) {
                    case ADXRibbonControlPropertyType.Enabled: {
                        var wrapper = GetExplorerWrapper(e.Context, addIfNotExist: true);
                        if (wrapper != null) {
                            // Only allow PFP toggle if Torletra is on and user setting allows
                            var canToggle = wrapper.State.IsTorletraOn && wrapper.UserSettings?.CanTogglePfp == true;

                            // Reset state if user can no longer toggle
                            wrapper.State.IsPersistentFileProtection &= canToggle;

                            // The button is disabled until the wrapper is Initialized, whatever
                            // canToggle is.
                            e.Value = wrapper.Initialized && canToggle;
                        }

                        return;
                    }
                    case ADXRibbonControlPropertyType.Visible: {
                        var wrapper = GetExplorerWrapper(e.Context, addIfNotExist: true);
                        if (wrapper != null) {
                            // As on the inspector side, visibility does not depend on
                            // IsTorletraOn, so the button can be shown while disabled.
                            var canToggle = wrapper.UserSettings?.CanTogglePfp == true;
                            var isActive = wrapper.Initialized && wrapper.UserSettings?.IsActive == true;

                            // Reset state if user can no longer toggle
                            wrapper.State.IsPersistentFileProtection &= canToggle;

                            e.Value = canToggle && isActive;
                        }

                        return;
                    }

                    case ADXRibbonControlPropertyType.Image: {
                        _ = GetInspectorWrapper(e.Context, addIfNotExist: true, forceAdd: false);

                        var image = ImageManager.GetTorletraImage(
                            TorletraImageNames.PersistentProtection,
                            RibbonImageSize.Small);
                        if (image != null) {
                            e.Value = image;
                        }

                        return;
                    }

                    case ADXRibbonControlPropertyType.Pressed: {
                        if (GetExplorerWrapper(e.Context, addIfNotExist: true) is { } wrapper) {
                            // Pressed shows the explorer wrapper's stored choice after any reset
                            // done by the queries above.
                            e.Value = wrapper.State.IsPersistentFileProtection;
                        }

                        return;
                    }
                    case ADXRibbonControlPropertyType.Caption: {
                        handleAdxButtonCaption(e, sender, "PFPCaption");
                        break;
                    }
                    case ADXRibbonControlPropertyType.ScreenTip: {
                        handleAdxButtonScreenTip(e, sender, "PFPScreenTip");
                        break;
                    }
                }
            } catch (Exception ex) {
                _log?.Info($"{nameof(adxExplorerComposePfp_PropertyChanging)} - {nameof(e.PropertyType)}={e.PropertyType:G}", ex, string.Empty);
            }
        }

        /// <summary>
        /// Explorer version of the read-side PFP click. The flags are updated for the Explorer
        /// taken from the control context, the current olExplorerForm applies protection, and the
        /// flags are forced back when that does not succeed.
        /// </summary>
        private async void adxExplorerPfp_OnClick(object? sender, IRibbonControl? control, bool pressed) {
            var success = false;
            var revokeForwardExpireState = RibbonButtonStates.None;
            var exp = control.Context as Interop.Explorer;
            try {
                if (exp != null) {
                    var torletraState = getTorletraState(exp, null).State;
                    // Without the persistent protection permission the click does nothing, and the
                    // finally forces an update with None.
                    if ((torletraState & RibbonButtonStates.HasPersistentProtectionPermission) == 0) {
                        return;
                    }

                    // Update watermark buttons in ExpandedWatermark context
                    revokeForwardExpireState = torletraState & (RibbonButtonStates.RevokeEnabled
                                                                    | RibbonButtonStates.ExpireEnabled
                                                                    | RibbonButtonStates.DisableForwardEnabled
                                                                    | RibbonButtonStates.PrintEnabled
                                                                    | RibbonButtonStates.NoAuthEnabled
                                                                    | RibbonButtonStates.WatermarkedPdfEnabled
                                                                    | RibbonButtonStates.ExpandedWatermarkEnabled
                                                                    | RibbonButtonStates.PersistentProtectionEnabled);
                    updateRibbonButtonStates(exp, null, revokeForwardExpireState);
                    RefreshExplorerReadUi();
                }
                // With no active explorer form, success stays false and the forced update in the
                // finally runs.
                if (adxOlExplorerFormsCollection?.GetCurrentForm() is olExplorerForm form && form.Active) {
                    success = await form.SetPersistentProtection(pressed);
                }
            } catch (Exception ex) {
                _log.Error(nameof(adxExplorerPfp_OnClick), ex, "pressed value: {0}, was SetPersistentProtection success: {1}", pressed, success);
            } finally {
                if (!success) {
                    // The forced update uses the masked flags captured above, or None when the
                    // context was not an Explorer or lacked permission.
                    updateRibbonButtonStates(exp, null, revokeForwardExpireState, force: true);
                    RefreshExplorerReadUi();
                }
            }
        }

        /// <summary>
        /// Explorer version of the read-side PFP getter. The context is cast to Explorer, so a
        /// different context type ends in the Info log.
        /// </summary>
        private void adxExplorerPfp_PropertyChanging(object? sender, ADXRibbonPropertyChangingEventArgs? e) {
            try {
                var state = getTorletraState((Interop.Explorer)e.Context, null);
                var hasPermission = (state.State & RibbonButtonStates.HasPersistentProtectionPermission) != 0;
                var isEnabled = (state.State & RibbonButtonStates.PersistentProtectionEnabled) != 0;
                switch (e.PropertyType) {
                    case ADXRibbonControlPropertyType.Enabled: {
                        // Both Enabled and Visible need PersistentProtectionEnabled and
                        // HasPersistentProtectionPermission together.
                        e.Value = isEnabled && hasPermission;
                        return;
                    }
                    case ADXRibbonControlPropertyType.Visible: {
                        e.Value = isEnabled && hasPermission;
                        return;
                    }

                    case ADXRibbonControlPropertyType.Image: {
                        _ = GetInspectorWrapper(e.Context, addIfNotExist: true, forceAdd: false);

                        var image = ImageManager.GetTorletraImage(
                            TorletraImageNames.PersistentProtection,
                            RibbonImageSize.Small);
                        if (image != null) {
                            e.Value = image;
                        }

                        return;
                    }

                    case ADXRibbonControlPropertyType.Pressed: {
                        // Pressed comes from the PersistentProtectionPressed flag in the computed
                        // state.
                        var pressed = (state.State & RibbonButtonStates.PersistentProtectionPressed) != 0;
                        e.Value = pressed;
                        return;
                    }
                    case ADXRibbonControlPropertyType.Caption: {
                        handleAdxButtonCaption(e, sender, "PFPCaption");
                        break;
                    }
                    case ADXRibbonControlPropertyType.ScreenTip: {
                        handleAdxButtonScreenTip(e, sender, "PFPScreenTip");
                        break;
                    }
                }
            } catch (Exception ex) {
                _log?.Info($"{nameof(adxExplorerPfp_PropertyChanging)} - {nameof(e.PropertyType)}={e.PropertyType:G}", ex, string.Empty);
            }
        }
    }
}
