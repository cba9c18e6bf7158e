/*
 * Declares MAPI's IMessage for COM interop. The IMAPIProp methods are repeated ahead of the
 * message's own attachment, recipient, submit and read-flag methods. A caller casts a native
 * message object to IMessage, which runs QueryInterface for this Guid, then reaches tables,
 * attachments and recipient lists through IntPtr results. The same file declares message flag bits
 * and COM storage and stream constants. These enums carry the native numeric values, so their
 * numbers must stay as declared.
 */
using System;
using System.Runtime.InteropServices;

namespace Torletra.Helpers
{
    /// <summary>
    /// COM interop lays out only the methods an interface declares itself, so the IMAPIProp slots
    /// are declared again first; the message methods follow them in native vtable order.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(false)]
    [Guid("00020307-0000-0000-C000-000000000046")]
    public interface IMessage : IMAPIProp
    {
        /// <summary>
        /// Each new redeclaration hides the inherited member, so calls through an IMessage
        /// reference bind to these slots. Their parameter lists and marshaling must stay identical
        /// to IMAPIProp's.
        /// </summary>
        new int GetLastError([In] int hResult, [In, MarshalAs(UnmanagedType.U4)] uint ulFlags, [Out] out System.IntPtr lppMapiError);
        new int SaveChanges([In, MarshalAs(UnmanagedType.U4)] uint ulFlags);
        new int GetProps([In] System.IntPtr lpPropTagArray, [In, MarshalAs(UnmanagedType.U4)] uint ulFlags, [Out, MarshalAs(UnmanagedType.U4)] out uint lpcValues, out System.IntPtr lppPropArray);
        new int GetPropList([In, MarshalAs(UnmanagedType.U4)] uint ulFlags, out System.IntPtr lppPropTagArray);
        new int OpenProperty([In, MarshalAs(UnmanagedType.U4)] uint ulPropTag, [In] ref System.Guid lpiid, [In, MarshalAs(UnmanagedType.U4)] uint ulInterfaceOptions, [In, MarshalAs(UnmanagedType.U4)] uint ulFlags, out System.IntPtr lppUnk);
        new int SetProps([In, MarshalAs(UnmanagedType.U4)] uint cValues, [In] System.IntPtr lpPropArray, out System.IntPtr lppProblems);
        new int DeleteProps([In] System.IntPtr lpPropTagArray, out System.IntPtr lppProblems);
        new int CopyTo([In, MarshalAs(UnmanagedType.U4)] uint ciidExclude, [In] ref System.Guid rgiidExclude, [In] System.IntPtr lpExcludeProps, [In, MarshalAs(UnmanagedType.U4)] uint ulUiParam, [In] System.IntPtr lpProgress, [In] ref System.Guid lpInterface, [In] System.IntPtr lpDestObj, [In, MarshalAs(UnmanagedType.U4)] uint ulFlags, out System.IntPtr lppProblems);
        new int CopyProps([In] System.IntPtr lpIncludeProps, [In, MarshalAs(UnmanagedType.U4)] uint ulUiParam, [In] System.IntPtr lpProgress, [In] ref System.Guid lpInterface, [In] System.IntPtr lpDestObj, [In, MarshalAs(UnmanagedType.U4)] uint ulFlags, out System.IntPtr lppProblems);
        new int GetNamesFromIDs(out System.IntPtr lppPropTags, [In] ref System.Guid lpPropSetGuid, [In, MarshalAs(UnmanagedType.U4)] uint ulFlags, [Out, MarshalAs(UnmanagedType.U4)] out uint lpcPropNames, out System.IntPtr lpppPropNames);
        new int GetIDsFromNames([In, MarshalAs(UnmanagedType.U4)] uint cPropNames, out System.IntPtr lppPropNames, [In, MarshalAs(UnmanagedType.U4)] uint ulFlags, out System.IntPtr lppPropTags);

        /// <summary>
        /// This is the first message-specific method, so it takes the slot just after
        /// GetIDsFromNames. Inserting a member anywhere above it shifts every later slot onto the
        /// wrong native method.
        /// </summary>
        int GetAttachmentTable(
            [In, MarshalAs(UnmanagedType.U4)] uint ulFlags,
            [Out] out System.IntPtr lppTable);
			
        
        /// <summary>
        /// ulAttachmentNum selects an existing attachment; lpInterface chooses the interface
        /// returned in lppAttach.
        /// </summary>
        int OpenAttach(
                [In, MarshalAs(UnmanagedType.U4)] uint ulAttachmentNum,
                [In] ref System.Guid lpInterface,
                [In, MarshalAs(UnmanagedType.U4)] uint ulFlags,
                [Out] out System.IntPtr lppAttach);


        /// <summary>
        /// The new attachment's number comes back in lpulAttachmentNum alongside its interface
        /// pointer.
        /// </summary>
        int CreateAttach(
                [In] ref System.Guid lpInterface,
                [In, MarshalAs(UnmanagedType.U4)] uint ulFlags,
            [Out, MarshalAs(UnmanagedType.U4)] out uint lpulAttachmentNum,
                [Out] out System.IntPtr lppAttach);


        int DeleteAttach(
            [In,  MarshalAs(UnmanagedType.U4)] uint ulAttachmentNum,
            [In,  MarshalAs(UnmanagedType.U4)] uint ulUiParam,
            [In]  System.IntPtr lpProgress,
            [In, MarshalAs(UnmanagedType.U4)] uint ulFlags);



        int GetRecipientTable(
                [In, MarshalAs(UnmanagedType.U4)] uint ulFlags,
                [Out] out System.IntPtr lppTable);


        /// <summary>
        /// lpMods points to a native ADRLIST of recipient entries that the caller lays out before
        /// the call.
        /// </summary>
        int ModifyRecipients(
                [In, MarshalAs(UnmanagedType.U4)] uint ulFlags,
                [In] System.IntPtr lpMods);


        int SubmitMessage(
                [In, MarshalAs(UnmanagedType.U4)] uint ulFlags);

        int SetReadFlag(
                [In, MarshalAs(UnmanagedType.U4)] uint ulFlags);
    }

    /// <summary>
    /// Bits of the PR_MESSAGE_FLAGS value, one per member, so a read value is tested with &amp;.
    /// For example, 0x11 means MSGFLAG_READ together with MSGFLAG_HASATTACH.
    /// </summary>
    [Flags]
    public enum MSGFLAG : uint
    {
        MSGFLAG_READ = 0x00000001,
        MSGFLAG_UNMODIFIED = 0x00000002,
        MSGFLAG_SUBMIT = 0x00000004,
        MSGFLAG_UNSENT = 0x00000008,
        MSGFLAG_HASATTACH = 0x00000010,
        MSGFLAG_FROMME = 0x00000020,
        MSGFLAG_ASSOCIATED = 0x00000040,
        MSGFLAG_RESEND = 0x00000080,
        MSGFLAG_RN_PENDING = 0x00000100,
        MSGFLAG_NRN_PENDING = 0x00000200
    }

    /// <summary>
    /// COM STATFLAG values for a Stat call; STATFLAG_NONAME asks for the statistics without the
    /// name.
    /// </summary>
    public enum tagSTATFLAG
    {
        STATFLAG_DEFAULT = 0,
        STATFLAG_NONAME = 1,
        STATFLAG_NOOPEN = 2
    }

    /// <summary>
    /// COM commit modes. The non-zero values are powers of two, so they can be or-ed together
    /// although the enum is not marked Flags.
    /// </summary>
    public enum tagSTGC
    {
        STGC_DEFAULT = 0,
        STGC_OVERWRITE = 1,
        STGC_ONLYIFCURRENT = 2,
        STGC_DANGEROUSLYCOMMITMERELYTODISKCACHE = 4,
        STGC_CONSOLIDATE = 8
    }

    /// <summary>
    /// Seek origins: 0 measures from the start, 1 from the current position, 2 from the end.
    /// </summary>
    public enum tagSTREAM_SEEK
    {
        STREAM_SEEK_SET = 0,
        STREAM_SEEK_CUR = 1,
        STREAM_SEEK_END = 2
    }
}
