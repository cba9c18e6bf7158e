using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.Outlook;
using Torletra.Json.Outlook;
using Torletra.Pipelines;

namespace Torletra.Forms
{
    /// <summary>
    /// The secure-message pane of a read inspector (docked at its top): it shows the inspector's
    /// own mail as the explorer form shows the selected one.
    /// </summary>
    public class olInspectorForm : olExplorerForm
    {
        public olInspectorForm()
        {
            Load += OlInspectorFormAdxNewInspector;
        }

        /// <summary>False hides the pane for this inspector, as the explorer's flag does for explorers.</summary>
        public bool OlInspectorFormVisible
        {
            get => Visible;
            set { if (value) Show(); else ActivateStandardPane(); }
        }

        /// <summary>Shows the inspector's mail; called when the inspector opens and when its policy changes.</summary>
        public void OlInspectorFormAdxNewInspector(object sender, EventArgs e)
        {
            var item = (InspectorObj as Inspector)?.CurrentItem as MailItem;
            if (item == null || !COMHelper.IsItemAlive(item, out var safeMailItem, out var content) ||
                content.IndexOf("</pre>", StringComparison.OrdinalIgnoreCase) < 0)
            {
                if (item != null) COMHelper.ReleaseComObject(item);
                OlInspectorFormVisible = false;
                return;
            }

            var mailItemWrapper = new COMWrappers.MailItemWrapper(item, safeMailItem, content);
            var parseHtml = new ParseHtml();
            parseHtml.Msg.Html = content;
            parseHtml.Msg.UserSettingsCollection = new List<UserSettingsOutlook> { AddinModule.UserSettingsCollection.GetUserSettings(mailItemWrapper.AccountSmtpAddress) };
            parseHtml.Execute();
            mailItemWrapper.ParseHtmlMsg = parseHtml.Msg;
            if (parseHtml.Msg.SecureMessageContainers.Count == 0)
            {
                mailItemWrapper.Dispose();
                OlInspectorFormVisible = false;
                return;
            }

            OlInspectorFormVisible = true;
            UpdateUi(new olExplorerFormMsg { MailItemWrapper = mailItemWrapper, EntryId = item.EntryID, MethodCallId = DateTime.UtcNow.Ticks })
                .ConfigureAwait(false);
        }
    }
}
