/*
 * Declares the MAPI IMAPIProp property interface so managed code can call it on a native object.
 * Because it is IUnknown-based, the runtime maps the declared methods, in declaration order, onto
 * the vtable slots after IUnknown's three. The order here must therefore match the native
 * interface. Property arrays, tag arrays and problem lists cross as raw IntPtr values that the
 * caller builds or reads by hand.
 */
using System;
using System.Runtime.InteropServices;

namespace Torletra.Helpers
{
    /// <summary>
    /// ComImport with this Guid makes a cast of a native COM object to IMAPIProp run QueryInterface
    /// for this interface id.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(false)]
    [Guid("00020303-0000-0000-C000-000000000046")]
    public interface IMAPIProp
    {
        int GetLastError(
            [In] int hResult,
            [In, MarshalAs(UnmanagedType.U4)] uint ulFlags,
            [Out] out System.IntPtr lppMapiError);


        int SaveChanges(
            [In, MarshalAs(UnmanagedType.U4)] uint ulFlags);


        /// <summary>
        /// lpcValues receives how many property values lie in the native array at lppPropArray. The
        /// caller walks that array by pointer arithmetic.
        /// </summary>
        int GetProps(
            [In] System.IntPtr lpPropTagArray,
            [In, MarshalAs(UnmanagedType.U4)] uint ulFlags,
            [Out, MarshalAs(UnmanagedType.U4)] out uint lpcValues,
            out System.IntPtr lppPropArray);


        int GetPropList(
            [In, MarshalAs(UnmanagedType.U4)] uint ulFlags,
           out System.IntPtr lppPropTagArray);


        /// <summary>
        /// lpiid names the interface requested for the opened property, and lppUnk receives that
        /// interface pointer.
        /// </summary>
        int OpenProperty(
            [In, MarshalAs(UnmanagedType.U4)] uint ulPropTag,
            [In] ref System.Guid lpiid,
            [In, MarshalAs(UnmanagedType.U4)] uint ulInterfaceOptions,
            [In, MarshalAs(UnmanagedType.U4)] uint ulFlags,
           out System.IntPtr lppUnk);


        /// <summary>
        /// cValues must equal the number of property values laid out at lpPropArray.
        /// </summary>
        int SetProps(
            [In, MarshalAs(UnmanagedType.U4)] uint cValues,
            [In] System.IntPtr lpPropArray,
           out System.IntPtr lppProblems);


        int DeleteProps(
            [In]  System.IntPtr lpPropTagArray,
                 out System.IntPtr lppProblems);


        int CopyTo(
            [In, MarshalAs(UnmanagedType.U4)] uint ciidExclude,
            [In]  ref System.Guid rgiidExclude,
            [In]  System.IntPtr lpExcludeProps,
            [In, MarshalAs(UnmanagedType.U4)] uint ulUiParam,
            [In]  System.IntPtr lpProgress,
            [In]  ref System.Guid lpInterface,
            [In]  System.IntPtr lpDestObj,
            [In, MarshalAs(UnmanagedType.U4)] uint ulFlags,
                 out System.IntPtr lppProblems);


        int CopyProps(
            [In]  System.IntPtr lpIncludeProps,
            [In, MarshalAs(UnmanagedType.U4)] uint ulUiParam,
            [In]  System.IntPtr lpProgress,
            [In]  ref System.Guid lpInterface,
            [In]  System.IntPtr lpDestObj,
            [In, MarshalAs(UnmanagedType.U4)] uint ulFlags,
                 out System.IntPtr lppProblems);


        int GetNamesFromIDs(
           out System.IntPtr lppPropTags,
            [In] ref System.Guid lpPropSetGuid,
            [In, MarshalAs(UnmanagedType.U4)] uint ulFlags,
            [Out, MarshalAs(UnmanagedType.U4)] out uint lpcPropNames,
           out System.IntPtr lpppPropNames);


        int GetIDsFromNames(
            [In, MarshalAs(UnmanagedType.U4)] uint cPropNames,
             out System.IntPtr lppPropNames,
            [In, MarshalAs(UnmanagedType.U4)] uint ulFlags,
             out System.IntPtr lppPropTags);
    }
}
