/*
 * OLE window interface. Its methods lack PreserveSig, so a failing HRESULT is thrown as an
 * exception, and the window handle arrives through out.
 */
using System;
using System.Runtime.InteropServices;

namespace Torletra.WinAPI
{
    [ComImport]
    [Guid("00000114-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOleWindow
    {
        void GetWindow(out IntPtr phwnd);

        void ContextSensitiveHelp([In, MarshalAs(UnmanagedType.Bool)] bool fEnterMode);
    }
}
