using System;
using System.Collections.Concurrent;
using Microsoft.Office.Interop.Outlook;
using Torletra.Json.Outlook;
using Exception = System.Exception;

namespace Torletra.COMWrappers
{
    /// <summary>
    /// A compose or read window: its mail item, the secure-send state the compose ribbon sets,
    /// and the send that the state decides.
    /// </summary>
    internal class InspectorWrapper : WrapperBase
    {
        private static readonly ConcurrentDictionary<IntPtr, bool> closedWindows = new ConcurrentDictionary<IntPtr, bool>();
        private bool _queued;

        public InspectorWrapper(Inspector inspector) : base(inspector)
        {
            Log = ApplicationContext.Logger.ForType<InspectorWrapper>();
            Inspector = inspector;
            InspectorHwnd = COMHelper.GetActiveWindowHandle(inspector);
            Item = inspector.CurrentItem as MailItem;
            RibbonTab = AddinModule.CurrentInstance?.adxInspectorComposeTab;
            State.ComposeType = AddinModule.CurrentInstance?.NextComposeType;

            ((InspectorEvents_10_Event)inspector).Close += inspectorWrapperClose;
            ((InspectorEvents_10_Event)inspector).Activate += inspectorWrapperActivate;
            if (Item != null)
            {
                ((ItemEvents_10_Event)Item).Send += ItemSend;
                Item.PropertyChange += ItemPropertyChange;
                Item.AttachmentAdd += ItemAttachmentAdd;
                Item.AttachmentRemove += ItemAttachmentRemove;
                RefreshUserSettingsForAccountChange();
            }
            Initialized = true;
        }

        public Inspector Inspector { get; private set; }

        public IntPtr InspectorHwnd { get; }

        public bool InspectorClosed { get; private set; }

        /// <summary>Set when the send is started by the Titus custom action.</summary>
        public bool IsTitusMode { get; set; }

        /// <summary>How a Titus send ended, when it ended early; the custom action is told through a wait handle.</summary>
        public ItemSendExitReason? ItemSendExitReason { get; private set; }

        /// <summary>True once the window with this handle has closed.</summary>
        public static bool IsInspectorClosed(IntPtr hwnd) => closedWindows.ContainsKey(hwnd);

        /// <summary>
        /// The send of the window's mail: a mail to be sent secure, or one that DLP rules change,
        /// is held back and queued for encryption; the rest go as they are.
        /// </summary>
        public void ItemSend(ref bool cancel)
        {
            ItemSendExitReason = null;
            try
            {
                if (State.SkipEventItemSend || UserSettings == null || !UserSettings.CanUseTorletra ||
                    (!State.IsTorletraOn && !UserSettings.HasAnyDlpRulesEnabled))
                {
                    Log?.Info($"{nameof(ItemSend)} - {nameof(InspectorWrapper)}-{Id} - Event skipped. {nameof(State.IsTorletraOn)}={State.IsTorletraOn}");
                    ItemSendExitReason = COMWrappers.ItemSendExitReason.ExitFast;
                    return;
                }

                cancel = RunItemSend(new MessageConfig().LoadFromWrapperState(State), out var queued);
                _queued |= queued;
                if (cancel && !queued)
                    ItemSendExitReason = COMWrappers.ItemSendExitReason.ExitFast;
            }
            catch (Exception exc)
            {
                Log?.Error(nameof(ItemSend), exc, $"{nameof(InspectorWrapper)}{Id},{nameof(State)}=> {State}", string.Empty);
                ItemSendExitReason = COMWrappers.ItemSendExitReason.Error;
                if (State.IsTorletraOn)
                {
                    cancel = true;
                    AddinModule.CurrentInstance?.DoErrorReport(exc);
                }
            }
        }

        /// <summary>An inline reply handed over for a secure send (SendImmediately) is sent once its window is up.</summary>
        private void inspectorWrapperActivate()
        {
            if (!State.SendImmediately || Item == null)
                return;
            State.SendImmediately = false;
            ((_MailItem)Item).Send();
        }

        /// <summary>
        /// A mail saved and closed unsent is a draft: its secure state is kept under its EntryID,
        /// which SetDefaults reads when the draft is opened again.
        /// </summary>
        private void recordDraftState()
        {
            if (Item == null || Item.Sent || _queued || string.IsNullOrEmpty(Item.EntryID) || OptionsManager.MessageSettings == null)
                return;
            OptionsManager.MessageSettings.TorletraONDraftState[Item.EntryID] = new DraftState { IsTorletraON = State.IsTorletraOn, LastSaveDate = DateTime.UtcNow };
            OptionsManager.SaveOptionsToRegistry();
        }

        private void inspectorWrapperClose()
        {
            InspectorClosed = true;
            closedWindows[InspectorHwnd] = true;
            recordDraftState();
            ((InspectorEvents_10_Event)Inspector).Close -= inspectorWrapperClose;
            ((InspectorEvents_10_Event)Inspector).Activate -= inspectorWrapperActivate;
            if (Item != null)
            {
                ((ItemEvents_10_Event)Item).Send -= ItemSend;
                Item.PropertyChange -= ItemPropertyChange;
                Item.AttachmentAdd -= ItemAttachmentAdd;
                Item.AttachmentRemove -= ItemAttachmentRemove;
            }
            HideAnimation();
            OnClosed();
        }
    }
}
