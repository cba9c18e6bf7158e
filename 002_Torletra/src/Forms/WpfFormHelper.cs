using System;
using System.Windows;
using System.Windows.Interop;

namespace Torletra.Forms
{
    /// <summary>Owns WPF windows by Outlook's native windows.</summary>
    public static class WpfFormHelper
    {
        /// <summary>Makes the Outlook window behind nativeWindow the owner of the WPF window; returns its handle.</summary>
        public static IntPtr SetParentWindow(AddinExpress.MSO.IOLEWindow nativeWindow, Window window)
        {
            var parent = nativeWindow?.GetWindow() ?? COMHelper.GetActiveWindowHandle();
            new WindowInteropHelper(window).Owner = parent;
            return parent;
        }

        /// <summary>Centers the window over its owner's rectangle.</summary>
        public static void CenterWindowOnParent(IntPtr parent, Window window)
        {
            if (parent == IntPtr.Zero || !NativeMethods.GetWindowRect(parent, out var rect))
                return;
            var source = PresentationSource.FromVisual(window);
            var scale = source?.CompositionTarget?.TransformFromDevice.M11 ?? 1.0;
            window.Left = (rect.Left + (rect.Right - rect.Left) / 2.0) * scale - window.ActualWidth / 2;
            window.Top = (rect.Top + (rect.Bottom - rect.Top) / 2.0) * scale - window.ActualHeight / 2;
        }
    }
}
