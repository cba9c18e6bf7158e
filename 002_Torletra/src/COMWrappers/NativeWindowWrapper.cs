/*
 * Hooks a native window's message loop and raises OnPositionChanged whenever that window reports a
 * resize or a position change, so subscribers can recalculate stored window placement.
 */
using System;
using System.Windows.Forms;

namespace Torletra.COMWrappers
{
    public class NativeWindowWrapper : NativeWindow
    {
        #region WinForm PositionChanged- used to store and calculate window position

        private const int WindowSizeMessage = 5;
        private const int WindowPositionChangedMessage = 71;

        public event Action OnPositionChanged;

        protected override void WndProc(ref Message m)
        {
            // Default handling runs first, so subscribers see the window already updated to its
            // new size or position.
            base.WndProc(ref m);
            // With no subscribers, every message passes through unchanged.
            if (OnPositionChanged != null)
            {
                // 5 is the message for window "size" and 71 is for window position changed message
                switch (m.Msg)
                {
                    case WindowSizeMessage:
                        OnPositionChanged();
                        break;
                    case WindowPositionChangedMessage:
                        OnPositionChanged();
                        break;
                }
            }
        }
        #endregion
    }
}
