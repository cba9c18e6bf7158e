/*
 * Builds a fixed, centred dialog whose two buttons close it with OK or Cancel as DialogResult.
 * SendLog logs the exception, tracks it in analytics with the log file's name, then flushes the
 * analytics client.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Torletra.Analytics;

namespace Torletra.Forms.Error
{
    /// <summary>Asks whether an unexpected error is reported; OK sends the report.</summary>
    public class ErrorForm : Form
    {
        public ErrorForm()
        {
            Text = "Torletra";
            Size = new Size(420, 180);
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            var ok = new Button { Text = "Send report", DialogResult = DialogResult.OK, AutoSize = true };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, AutoSize = true };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            // Right-to-left flow puts Cancel at the far right, with Send report to its left.
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            Controls.Add(new Label { Dock = DockStyle.Fill, Padding = new Padding(12), Text = "Something went wrong. Send an error report with the log to help fix it?" });
            Controls.Add(buttons);
            // Enter chooses Send report and Escape cancels.
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>Reports the error, with the name of the log file that holds its context.</summary>
        public void SendLog(Exception exception)
        {
            ApplicationContext.Logger?.Error("ErrorReport", exception);
            // The log file name is null when the logger is missing or is not a FileLogger.
            AnalyticsManager.TrackClientError(exception, exception?.Message, "ErrorReport", new Dictionary<string, object>
            {
                ["logFile"] = (ApplicationContext.Logger as Logging.FileLogger)?.GetLogFileName()
            });
            // Flushed after tracking, so the error event is among what gets flushed.
            Analytics.Client.Analytics.Client.Flush();
        }
    }
}
