/*
 * Tells whether an Outlook folder is a search folder by reading its MAPI folder-type property. The
 * property accessor is released afterwards.
 */
using Microsoft.Office.Interop.Outlook;
using System.Runtime.InteropServices;
using Redemption;

namespace Torletra.Extensions
{
  public static class MAPIFolderExtensions
  {
    public static bool IsSearchFolder(this MAPIFolder folder)
    {
      _PropertyAccessor propertyAccessor = null;
      try
      {
        propertyAccessor = folder?.PropertyAccessor;
        var folderType = propertyAccessor?.GetPropertyNoThrow(MAPITags.PR_FOLDER_TYPE);
        // A null folder, a missing accessor or an unreadable property all fall through to false. A
        // non-null value is unboxed to int and compared with Search (2).
        if (folderType != null)
        {
          return (int)folderType == (int)FolderType.Search;
        }
      }
      finally
      {
        if (propertyAccessor is object)
        {
          COMHelper.ReleaseComObject(propertyAccessor);
        }
      }

      return false;
    }

    public enum FolderType : int
    {
      Root = 0,
      Generic = 1,
      Search = 2
    }
  }
}
