/*
 * Wraps an Outlook explorer window and pairs it with a Redemption SafeExplorer that points at the
 * same window. The constructor builds that pair, picks the explorer read ribbon tab and connects
 * events. explorerWrapperClose undoes this in reverse: it disconnects events, drops and releases
 * the references, signals OnClosed, and then forces garbage collection. Most event handlers only
 * log. A view switch clears UserSettings, and itemSend uses that state to decide whether to hand
 * the outgoing item to RunItemSend.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Outlook;
using Redemption;
using Torletra.Util;
using Exception = System.Exception;
using Task = System.Threading.Tasks.Task;

namespace Torletra.COMWrappers
{
	internal partial class ExplorerWrapper : WrapperBase
	{
		#region SafeExplorer
		public Explorer Explorer { get; private set; }
		public Redemption.SafeExplorer SafeExplorer { get; private set; }
		public bool HasInlineResponse { get; private set; }

		private Action _inlineResponseCloseAction;
		private Action<object> _inlineResponseAction;

		public ExplorerWrapper(Explorer explorer) : base(explorer)
		{
			Log = ApplicationContext.Logger.ForType<ExplorerWrapper>();
			explorer.ThrowIfNull(nameof(explorer));

			Explorer = explorer;
			if (explorer != null)
			{
				// The SafeExplorer's Item is set to the same Outlook explorer, so both objects
				// refer to one window.
				SafeExplorer = RedemptionLoader.new_SafeExplorer();
				SafeExplorer.Item = Explorer;
			}

			// Stays null when no add-in instance is current.
			RibbonTab = AddinModule.CurrentInstance?.adxExplorerReadTab;

			connectEvents();
		}

		private void explorerWrapperClose()
		{
			// Disconnect events
			disconnectEvents();

			// Cleanup reference to outlook and redemption explorer objects.
			Explorer = null;

			if (SafeExplorer != null)
			{
				// Only the Redemption object is explicitly released; the Outlook Explorer
				// reference is simply dropped above.
				COMHelper.ReleaseComObject(SafeExplorer);
				SafeExplorer = null;
			}

            // Trigger destroying of instance.
            OnClosed();

            // Two collect-and-wait rounds: finalizers run in the first round can release further
            // COM references, which the second round then collects.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        private void explorerWrapperViewSwitch()
		{
			// With UserSettings null, itemSend returns early without touching cancel until the
			// settings are set again.
			UserSettings = null;
			Log?.Debug(nameof(ExplorerWrapper) + " ID:" + Id + " Called " + nameof(explorerWrapperViewSwitch));
		}

		private void explorerWrapperBeforeViewSwitch(object newView, ref bool cancel)
		{
			Log?.Debug(nameof(ExplorerWrapper) + " ID:" + Id + " Called " + nameof(explorerWrapperBeforeViewSwitch));
		}

		private void explorerWrapperSelectionChange()
		{
			try
			{
			}
			catch (Exception exc)
			{
				Log?.Info("explorerWrapperSelectionChange", exc, "Could not get current item and set UserSettings.");
			}

			Log?.Debug(nameof(ExplorerWrapper) + " ID:" + Id + " Called " + nameof(explorerWrapperSelectionChange));
		}

		private void explorerWrapperFolderSwitch()
		{
			Log?.Debug(nameof(ExplorerWrapper) + " ID:" + Id + " Called " + nameof(explorerWrapperFolderSwitch));
		}

		private void explorerWrapperBeforeFolderSwitch(object newFolder, ref bool cancel)
		{
			Log?.Debug(nameof(ExplorerWrapper) + " ID:" + Id + " Called " + nameof(explorerWrapperBeforeFolderSwitch));
		}

		private void explorerWrapperActivate()
		{
			Log?.Debug(nameof(ExplorerWrapper) + " ID:" + Id + " Called " + nameof(explorerWrapperActivate));
		}

		private void explorerWrapperDeactivate()
		{
			Log?.Debug(nameof(ExplorerWrapper) + " ID:" + Id + " Called " + nameof(explorerWrapperDeactivate));
		}

		private void explorerWrapperBeforeSize(ref bool cancel)
		{
			Log?.Debug(nameof(ExplorerWrapper) + " ID:" + Id + " Called " + nameof(explorerWrapperBeforeSize));
		}

		private void explorerWrapperBeforeMove(ref bool cancel)
		{
			Log?.Debug(nameof(ExplorerWrapper) + " ID:" + Id + " Called " + nameof(explorerWrapperBeforeMove));
		}

		private void explorerWrapperBeforeMinimize(ref bool cancel)
		{
			Log?.Debug(nameof(ExplorerWrapper) + " ID:" + Id + " Called " + nameof(explorerWrapperBeforeMinimize));
		}

		private void explorerWrapperBeforeMaximize(ref bool cancel)
		{
			Log?.Debug(nameof(ExplorerWrapper) + " ID:" + Id + " Called " + nameof(explorerWrapperBeforeMaximize));
		}

		private void explorerWrapperBeforeItemPaste(ref object clipboardContent, MAPIFolder target, ref bool cancel)
		{
			Log?.Debug(nameof(ExplorerWrapper) + " ID:" + Id + " Called " + nameof(explorerWrapperBeforeItemPaste));
		}

		private void explorerWrapperBeforeItemCut(ref bool cancel)
		{
			Log?.Debug(nameof(ExplorerWrapper) + " ID:" + Id + " Called " + nameof(explorerWrapperBeforeItemCut));
		}

		private void explorerWrapperBeforeItemCopy(ref bool cancel)
		{
			Log?.Debug(nameof(ExplorerWrapper) + " ID:" + Id + " Called " + nameof(explorerWrapperBeforeItemCopy));
		}

        //Sets up MessageConfig with the flags set, then calls FocusComposeWindow.
        private void itemSend(ref bool cancel)
		{
			// Checks run in order: skip flag, missing settings, Torletra off with no DLP rule
			// enabled, then CanUseTorletra. Each early return leaves cancel unchanged, so the send
			// proceeds. For example, IsTorletraOn false with HasAnyDlpRulesEnabled true passes the
			// third check and continues.
			try {
				// Early exits
				if (State.SkipEventItemSend) {
					//If an error occurs while managing DLP and shortcircut is true, it was happening more that once, so we skip it.
					Log?.Info($"{nameof(itemSend)} - {nameof(ExplorerWrapper)}-{Id} - Event skipped. {nameof(State.SkipEventItemSend)}=true");
					return;
				}

				if (UserSettings == null) {
					Log?.Info($"{nameof(itemSend)} - {nameof(ExplorerWrapper)}-{Id} - Event skipped. {nameof(UserSettings)}=null");
					return;
				}

				if (!State.IsTorletraOn && !UserSettings.HasAnyDlpRulesEnabled) {
					Log?.Info($"{nameof(itemSend)} - {nameof(ExplorerWrapper)}-{Id} - Event skipped. {nameof(State.IsTorletraOn)}={State.IsTorletraOn}, {nameof(UserSettings.HasAnyDlpRulesEnabled)}={UserSettings.HasAnyDlpRulesEnabled}");
					return;
				}

				// Torletra is disabled completely.
				if (!UserSettings.CanUseTorletra) {
					Log?.Info($"{nameof(itemSend)} - {nameof(ExplorerWrapper)}-{Id} - Event skipped.  {nameof(UserSettings.CanUseTorletra)}={UserSettings.CanUseTorletra}");
					return;
				}

				// Get settings from wrappers: the userstate settings that were managed through
				// regular explorer buttons. Capture, DLP and the secure hand-over follow.
				cancel = RunItemSend(new MessageConfig().LoadFromWrapperState(State), out _);

                // Runs whatever RunItemSend returned, including when cancel is now true.
                FocusComposeWindow(); //Called last to make the Torletra Button Window the focused window

            }
			catch (Exception exc) {
				//Need safety in case exception is thrown after Explorer and Exception is thrown within Exception UI. RemoteControlItem or Explorer may be null/destroyed.
				try {
					Log?.Error(nameof(itemSend), exc, $"{nameof(ExplorerWrapper)}{Id},{nameof(State)}=> {State}", string.Empty);
				}
				catch {
					// ignored
				}

				// The send is blocked and an error report raised only when Torletra is on;
				// otherwise cancel keeps its incoming value after an exception.
				if (State.IsTorletraOn)
				{
					cancel = true;
					AddinModule.CurrentInstance?.DoErrorReport(exc);
				}
			}
		}
		#endregion
	}
}
