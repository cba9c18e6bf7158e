using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;

namespace Torletra
{
    /// <summary>The Win32 calls the add-in makes (user32, kernel32, urlmon, wininet).</summary>
    internal partial class NativeMethods
    {
        private const int FEATURE_DISABLE_NAVIGATION_SOUNDS = 21;
        private const int SET_FEATURE_ON_PROCESS = 0x00000002;
        private const int WM_COMMAND = 0x0111;
        private const int MIN_ALL = 419;
        private const int MIN_ALL_UNDO = 416;

        [DllImport("kernel32.dll")]
        internal static extern uint GetCurrentThreadId();

        [DllImport("kernel32.dll")]
        internal static extern IntPtr GetCurrentThread();

        [DllImport("kernel32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool QueryThreadCycleTime(IntPtr threadHandle, out ulong cycleTime);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool AttachThreadInput(uint idAttach, uint idAttachTo, bool fAttach);

        [DllImport("user32.dll")]
        internal static extern IntPtr SetFocus(IntPtr hWnd);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        internal static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int count);

        private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool EnumThreadWindows(int threadId, EnumWindowsProc callback, IntPtr lParam);

        [DllImport("urlmon.dll")]
        [return: MarshalAs(UnmanagedType.Error)]
        private static extern int CoInternetSetFeatureEnabled(int featureEntry, [MarshalAs(UnmanagedType.U4)] int dwFlags, bool fEnable);

        [DllImport("wininet.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool InternetSetCookie(string url, string cookieName, string cookieData);

        internal static void DisableClickSounds()
        {
            // This sets the feature for the current process only. The returned code is not looked
            // at.
            CoInternetSetFeatureEnabled(FEATURE_DISABLE_NAVIGATION_SOUNDS, SET_FEATURE_ON_PROCESS, true);
        }

        /// <summary>The CPU cycles this thread has used; the log notes them around long MAPI work.</summary>
        internal static ulong GetThreadCycles()
        {
            // A failed call also gives 0, so a zero reading may mean failure rather than no work.
            // GetCurrentThread returns a pseudo-handle, which needs no CloseHandle.
            return QueryThreadCycleTime(GetCurrentThread(), out var cycles) ? cycles : 0;
        }

        /// <summary>The first descendant window of the class (and caption, when given), depth first.</summary>
        internal static IntPtr FindChildWindow(IntPtr parent, string className, string caption)
        {
            // The first call searches only the direct children. Recursion into each child happens
            // only if none of them matches.
            var found = FindWindowEx(parent, IntPtr.Zero, className, caption);
            // The loop stops as soon as found is non-zero, so the first match in depth-first order
            // wins.
            for (var child = FindWindowEx(parent, IntPtr.Zero, null, null); found == IntPtr.Zero && child != IntPtr.Zero;
                 child = FindWindowEx(parent, child, null, null))
            {
                found = FindChildWindow(child, className, caption);
            }
            return found;
        }

        /// <summary>A top-level window of the process whose caption passes the test.</summary>
        internal static IntPtr FindWindowInProcess(Process process, Func<string, bool> captionMatches)
        {
            var found = IntPtr.Zero;
            foreach (ProcessThread thread in process.Threads)
            {
                EnumThreadWindows(thread.Id, (hWnd, lParam) =>
                {
                    // GetWindowText counts the terminator, so captions over 255 characters reach
                    // the test cut short.
                    var caption = new StringBuilder(256);
                    GetWindowText(hWnd, caption, caption.Capacity);
                    if (!captionMatches(caption.ToString())) return true;
                    found = hWnd;
                    // Returning false stops the enumeration of this thread's windows at the first
                    // match.
                    return false;
                }, IntPtr.Zero);
                // Threads are tried in the order Process.Threads lists them, and the first thread
                // with a match wins.
                if (found != IntPtr.Zero) break;
            }
            return found;
        }

        /// <summary>Copies the structure to unmanaged memory; the receiver frees it (FreeHGlobal).</summary>
        internal static IntPtr MarshalStructureToPtr<T>(T structure) where T : struct
        {
            // The block holds fresh memory, so StructureToPtr is called with fDeleteOld false.
            // Whoever receives the pointer must call FreeHGlobal.
            var ptr = Marshal.AllocHGlobal(Marshal.SizeOf<T>());
            Marshal.StructureToPtr(structure, ptr, false);
            return ptr;
        }

        /// <summary>Minimizes every window on the desktop, as the taskbar's command does.</summary>
        internal static void MinimizeAllWindows()
        {
            // If the taskbar window is not found, FindWindow gives IntPtr.Zero and the command
            // reaches no window.
            SendMessage(FindWindow("Shell_TrayWnd", null), WM_COMMAND, (IntPtr)MIN_ALL, IntPtr.Zero);
        }

        internal static void MinimizeAllWindowsUndo()
        {
            // This undoes MinimizeAllWindows through the same taskbar window and command path.
            SendMessage(FindWindow("Shell_TrayWnd", null), WM_COMMAND, (IntPtr)MIN_ALL_UNDO, IntPtr.Zero);
        }
    }
}
