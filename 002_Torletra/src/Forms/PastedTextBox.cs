/*
 * Raises a Pasted event carrying the clipboard text in place of the TextBox's normal paste, but
 * only when a handler is subscribed; with no subscribers the paste message goes on to default
 * handling.
 */
using System;
using System.Windows.Forms;

using Timer = System.Windows.Forms.Timer;

namespace Torletra.Forms
{
    public class ClipboardEventArgs : EventArgs
    {
        public string ClipboardText { get; set; }

        public ClipboardEventArgs(string clipboardText) { this.ClipboardText = clipboardText; }
    }

    public class PastedTextBox : TextBox
    {
        private const int WM_PASTE = 770;

        public event EventHandler<ClipboardEventArgs> Pasted;
          
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_PASTE)
            {
                // Copies the delegate so a handler removed on another thread between the null
                // check and the call cannot cause a null invocation.
                var pasted = Pasted;
                if (pasted != null)
                {
                    pasted.Invoke(this, new ClipboardEventArgs(Clipboard.GetText()));
                    // Returning here skips base handling, so the text is not inserted unless the
                    // handler does it.
                    return;
                }
            }
            base.WndProc(ref m);
        }
    }
}
