/*
 * Shows the current log file in a read-only monospace box and follows it. A one-second timer,
 * running only while the form is visible, appends whatever was written after the byte offset read
 * last.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Torletra.Forms.LogMonitor
{
    /// <summary>The add-in's log file, followed as it grows (the ribbon's Debug Log).</summary>
    public class LogMonitorForm : Form
    {
        private readonly TextBox _log = new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Both, WordWrap = false, Font = new Font(FontFamily.GenericMonospace, 9f) };
        private readonly Timer _timer = new Timer { Interval = 1000 };
        /// <summary>
        /// Bytes of the log file already shown.
        /// </summary>
        private long _read;

        public LogMonitorForm()
        {
            Text = "Torletra Debug Log";
            Size = new Size(900, 500);
            Controls.Add(_log);
            _timer.Tick += (s, e) => readNewLines();
            // Showing reads at once, and hiding stops the timer so no file reads happen while
            // hidden.
            VisibleChanged += (s, e) => { if (Visible) readNewLines(); _timer.Enabled = Visible; };
            FormClosing += (s, e) =>
            {
                // Closing hides it, so the ribbon button can show it again with its text.
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                    Hide();
                }
            };
        }

        private void readNewLines()
        {
            var file = (ApplicationContext.Logger as Logging.FileLogger)?.GetLogFileName();
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
                return;
            // FileShare.ReadWrite allows opening the file while the logger still has it open for
            // writing.
            using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // A file shorter than the offset has been replaced or truncated, so it is read
                // from the start: offset 5000 against a 1200-byte file restarts at 0.
                if (stream.Length < _read)
                    _read = 0;
                stream.Seek(_read, SeekOrigin.Begin);
                using (var reader = new StreamReader(stream))
                {
                    _log.AppendText(reader.ReadToEnd());
                    _read = stream.Position;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
