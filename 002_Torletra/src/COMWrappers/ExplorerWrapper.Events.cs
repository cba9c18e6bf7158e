/*
 * Attaches this wrapper to its Outlook explorer and, while one is open, to the reply written in
 * its reading pane. connectEvents hooks the explorer's window, view, folder, selection and
 * clipboard events, plus the two inline-response events, whose handlers forward through delegate
 * fields to inlineResponse and inlineResponseClose. An inline response becomes the wrapper's Item,
 * with its send, property and attachment handlers. Replacing it, closing it or disconnecting
 * unhooks those handlers and clears Item, HasInlineResponse and Initialized.
 */
using Microsoft.Office.Interop.Outlook;

namespace Torletra.COMWrappers
{
	internal partial class ExplorerWrapper
	{
		/// <summary>
		/// Hooks the explorer's events, and the inline response's send, property and attachment
		/// events while one is open in the reading pane.
		/// </summary>
		private void connectEvents()
		{
			// A wrapper without an explorer hooks nothing; disconnectEvents returns at the same
			// check.
			if (Explorer == null)
				return;

			// The two inline-response events reach their handlers through these fields, and until
			// these fields are set the forwarders below do nothing.
			_inlineResponseAction = inlineResponse;
			_inlineResponseCloseAction = inlineResponseClose;
			((ExplorerEvents_10_Event)Explorer).Close += explorerWrapperClose;
			Explorer.ViewSwitch += explorerWrapperViewSwitch;
			Explorer.BeforeViewSwitch += explorerWrapperBeforeViewSwitch;
			Explorer.SelectionChange += explorerWrapperSelectionChange;
			Explorer.FolderSwitch += explorerWrapperFolderSwitch;
			Explorer.BeforeFolderSwitch += explorerWrapperBeforeFolderSwitch;
			((ExplorerEvents_10_Event)Explorer).Activate += explorerWrapperActivate;
			Explorer.Deactivate += explorerWrapperDeactivate;
			Explorer.BeforeSize += explorerWrapperBeforeSize;
			Explorer.BeforeMove += explorerWrapperBeforeMove;
			Explorer.BeforeMinimize += explorerWrapperBeforeMinimize;
			Explorer.BeforeMaximize += explorerWrapperBeforeMaximize;
			Explorer.BeforeItemPaste += explorerWrapperBeforeItemPaste;
			Explorer.BeforeItemCut += explorerWrapperBeforeItemCut;
			Explorer.BeforeItemCopy += explorerWrapperBeforeItemCopy;
			Explorer.InlineResponse += inlineResponseEvent;
			Explorer.InlineResponseClose += inlineResponseCloseEvent;
		}

		private void disconnectEvents()
		{
			if (Explorer == null)
				return;

			// The open inline response is dropped first, so its item handlers are unhooked along
			// with the explorer's.
			inlineResponseClose();
			((ExplorerEvents_10_Event)Explorer).Close -= explorerWrapperClose;
			Explorer.ViewSwitch -= explorerWrapperViewSwitch;
			Explorer.BeforeViewSwitch -= explorerWrapperBeforeViewSwitch;
			Explorer.SelectionChange -= explorerWrapperSelectionChange;
			Explorer.FolderSwitch -= explorerWrapperFolderSwitch;
			Explorer.BeforeFolderSwitch -= explorerWrapperBeforeFolderSwitch;
			((ExplorerEvents_10_Event)Explorer).Activate -= explorerWrapperActivate;
			Explorer.Deactivate -= explorerWrapperDeactivate;
			Explorer.BeforeSize -= explorerWrapperBeforeSize;
			Explorer.BeforeMove -= explorerWrapperBeforeMove;
			Explorer.BeforeMinimize -= explorerWrapperBeforeMinimize;
			Explorer.BeforeMaximize -= explorerWrapperBeforeMaximize;
			Explorer.BeforeItemPaste -= explorerWrapperBeforeItemPaste;
			Explorer.BeforeItemCut -= explorerWrapperBeforeItemCut;
			Explorer.BeforeItemCopy -= explorerWrapperBeforeItemCopy;
			Explorer.InlineResponse -= inlineResponseEvent;
			Explorer.InlineResponseClose -= inlineResponseCloseEvent;
		}

		private void inlineResponseEvent(object item) => _inlineResponseAction?.Invoke(item);

		private void inlineResponseCloseEvent() => _inlineResponseCloseAction?.Invoke();

		/// <summary>A reply opened in the reading pane: it becomes this wrapper's item, with a fresh state.</summary>
		private void inlineResponse(object item)
		{
			// Any previous inline item is unhooked first, so the wrapper never keeps handlers on
			// two items.
			inlineResponseClose();
			Item = item as MailItem;
			// A response that is not a mail leaves the wrapper with no item and with Initialized
			// false.
			if (Item == null)
				return;

			HasInlineResponse = true;
			// Settings are refreshed for the reply's account before its send handler is hooked.
			RefreshUserSettingsForAccountChange();
			((ItemEvents_10_Event)Item).Send += itemSend;
			Item.PropertyChange += ItemPropertyChange;
			Item.AttachmentAdd += ItemAttachmentAdd;
			Item.AttachmentRemove += ItemAttachmentRemove;
			Initialized = true;
		}

		private void inlineResponseClose()
		{
			if (Item != null)
			{
				((ItemEvents_10_Event)Item).Send -= itemSend;
				Item.PropertyChange -= ItemPropertyChange;
				Item.AttachmentAdd -= ItemAttachmentAdd;
				Item.AttachmentRemove -= ItemAttachmentRemove;
				Item = null;
			}
			HasInlineResponse = false;
			Initialized = false;
		}
	}
}
