/*
 * Adapts a raw window handle to the WinForms IWin32Window interface, optionally carrying a parent
 * handle that the one-argument constructor leaves null.
 */
using System;
using System.Windows.Forms;

namespace Torletra.Helpers {
    public class WindowWrapper : IWin32Window {

        public WindowWrapper(IntPtr handle) {

            this.Handle = handle;
            this.ParentHandle = null;
        }

        public WindowWrapper(IntPtr handle, IntPtr parentHandle) {

            this.Handle = handle;
            this.ParentHandle = parentHandle;
        }

        public IntPtr Handle { get; }

        public IntPtr? ParentHandle { get; }
    }
}
