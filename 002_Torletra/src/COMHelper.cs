using System;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Outlook;
using Redemption;

namespace Torletra
{
    /// <summary>Helpers over the Outlook and MAPI objects the add-in works with.</summary>
    public static partial class COMHelper
    {
        /// <summary>Releases a COM object; anything that is not one (a managed object) is left alone.</summary>
        public static int ReleaseComObject(object o)
        {
            return o != null && Marshal.IsComObject(o) ? Marshal.ReleaseComObject(o) : 0;
        }

        /// <summary>The property schema name of a MAPI tag.</summary>
        public static string GetSchema(MAPITags tag)
        {
            return "http://schemas.microsoft.com/mapi/proptag/0x" + ((int)tag).ToString("X8");
        }

        /// <summary>The value of a MAPI property, or null when it is missing or cannot be read.</summary>
        public static object GetPropertyNoThrow(this _PropertyAccessor accessor, MAPITags tag)
        {
            try
            {
                return accessor?.GetProperty(GetSchema(tag));
            }
            catch (System.Exception)
            {
                return null;
            }
        }
    }
}
