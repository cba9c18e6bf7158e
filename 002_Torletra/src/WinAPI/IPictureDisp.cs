/*
 * IDispatch declaration of the OLE picture interface. Each member is bound by its DispId, so the
 * ids, not the member order or names, decide which member a late-bound call reaches. Handle, Type,
 * Width and Height are read-only; hPal can also be set. Changing a DispId sends calls to a
 * different native member.
 */
using System;
using System.Runtime.InteropServices;

namespace Torletra.WinAPI
{
    [ComImport]
    [Guid("7BF80981-BF32-101A-8BBB-00AA00300CAB")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComConversionLoss]
    public interface IPictureDisp
    {
        [DispId(0)]
        [ComAliasName("stdole.OLE_HANDLE")]
        int Handle
        {
            [DispId(0)]
            get;
        }

        [DispId(2)]
        [ComAliasName("stdole.OLE_HANDLE")]
        int hPal
        {
            [DispId(2)]
            get;
            [DispId(2)]
            set;
        }

        [DispId(3)]
        short Type
        {
            [DispId(3)]
            get;
        }

        /// <summary>
        /// Width and Height are in HIMETRIC units of 0.01 mm, so 2540 is one inch.
        /// </summary>
        [DispId(4)]
        [ComAliasName("stdole.OLE_XSIZE_HIMETRIC")]
        int Width
        {
            [DispId(4)]
            get;
        }

        [DispId(5)]
        [ComAliasName("stdole.OLE_YSIZE_HIMETRIC")]
        int Height
        {
            [DispId(5)]
            get;
        }

        /// <summary>
        /// PreserveSig stops HRESULT-to-exception translation for Render. x, y, cx and cy place the
        /// image on the device context, and the HIMETRIC parameters pick the source rectangle.
        /// </summary>
        [PreserveSig]
        [DispId(6)]
        void Render(int hdc, int x, int y, int cx, int cy,
            [ComAliasName("stdole.OLE_XPOS_HIMETRIC")] int xSrc,
            [ComAliasName("stdole.OLE_YPOS_HIMETRIC")] int ySrc,
            [ComAliasName("stdole.OLE_XSIZE_HIMETRIC")] int cxSrc,
            [ComAliasName("stdole.OLE_YSIZE_HIMETRIC")] int cySrc,
            IntPtr prcWBounds);
    }
}
