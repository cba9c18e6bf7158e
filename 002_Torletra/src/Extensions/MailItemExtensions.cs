/*
 * Reads MAPI properties from an Outlook mail item, either one tag or several at once. Null is
 * returned when the item, the tags or the accessor is missing. In every case the accessor COM
 * object is released in finally.
 */
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Outlook;

namespace Torletra.Extensions
{
  using Redemption;

  public static class MailItemExtensions
  {
    public static object GetPropertyNoThrow(this MailItem item, MAPITags tag)
    {
      _PropertyAccessor propertyAccessor = null;
      try
      {
        if (item is object)
        {
          propertyAccessor = item.PropertyAccessor;

          if (propertyAccessor is object)
          {
            // Returning inside try still runs finally, so the accessor is released after the value
            // is read.
            return propertyAccessor.GetPropertyNoThrow(tag);
          }
        }
      }
      finally
      {
        if (propertyAccessor is object)
        {
          COMHelper.ReleaseComObject(propertyAccessor);
        }
      }

      return null;
    }

    public static object GetPropertiesNoThrow(this MailItem item, MAPITags[] tags)
    {
      _PropertyAccessor propertyAccessor = null;
      try
      {
        if (item is object &&
          tags?.Length > 0)
        {
          // Each tag is mapped to its schema name. PropertyAccessor.GetProperties then returns an
          // array of values in the same order as the schemas.
          var schemas = tags.Select(COMHelper.GetSchema).ToArray();
          if (schemas?.Length > 0)
          {
            // The accessor is only fetched once there are schemas, so a null or empty tag array
            // never touches COM.
            propertyAccessor = item.PropertyAccessor;

            if (propertyAccessor is object)
            {
              return propertyAccessor.GetProperties(schemas);
            }
          }
        }
      }
      finally
      {
        if (propertyAccessor is object)
        {
          COMHelper.ReleaseComObject(propertyAccessor);
        }
      }

      return null;
    }
  }
}
