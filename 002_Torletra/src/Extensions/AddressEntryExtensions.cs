/*
 * Turns an Outlook address entry into an AddressCorrection record and reads its primary SMTP
 * address through the MAPI property accessor. ToAddressCorrection reads its fields through
 * SafeAddressEntry and also adds extracted entry data to the exception it was given.
 * GetPrSmtpAddress releases the accessor in a finally block.
 */
using Microsoft.Office.Interop.Outlook;
using System.Runtime.InteropServices;
using Torletra.Exceptions;
using Torletra.Helpers.Safe;
using Torletra.Models;

namespace Torletra.Extensions
{
  using Redemption;

  public static class AddressEntryExtensions
  {
    public static AddressCorrection ToAddressCorrection(this AddressEntry addressEntry, SmtpAddressNotFoundException exception)
    {
      var safeAddressEntry = new SafeAddressEntry(addressEntry);
      // TypeName joins user type, display type and type with commas, and the "G" format writes
      // each enum by name.
      var addressCorrection = new AddressCorrection
      {
        Name = safeAddressEntry.Name,
        SmtpAddress = safeAddressEntry.Address,
        TypeName = string.Format("{0:G},{1:G},{2}", safeAddressEntry.AddressEntryUserType, safeAddressEntry.DisplayType, safeAddressEntry.Type),
        AddressNotFoundException = exception,
        IsCorrected = false,
      };

      // The caller's exception is changed in place, so calling this twice with the same exception
      // adds the data twice.
      exception.AdditionalData.AddRange(Factories.DataExtractor.Create(addressEntry).GetData());

      return addressCorrection;
    }

    public static string GetPrSmtpAddress(this AddressEntry addressEntry)
    {
      var value = string.Empty;

      _PropertyAccessor propertyAccessor = null;
      try
      {
        if (addressEntry is object)
        {
          propertyAccessor = addressEntry.PropertyAccessor;

          if (propertyAccessor is object)
          {
            // The first tag is tried, then the _A tag if the first result is not a string. If
            // neither yields a string, value is null, not empty; empty is returned only when the
            // entry or accessor is missing.
            value = (propertyAccessor.GetPropertyNoThrow(MAPITags.PR_PrimarySMTPAddress) as string ??
              propertyAccessor.GetPropertyNoThrow(MAPITags.PR_PrimarySMTPAddress_A) as string);
          }
        }
      }
      finally
      {
        if (propertyAccessor is object)
        {
          // This runs in finally, so the COM reference is released even when a read throws.
          COMHelper.ReleaseComObject(propertyAccessor);
        }
      }

      return value;
    }
  }
}
