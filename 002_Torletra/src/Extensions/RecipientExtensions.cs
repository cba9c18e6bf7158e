/*
 * Builds an AddressCorrection from an Outlook recipient. It fills Type separately and uses only
 * the display type's enum name as TypeName, and it adds extracted recipient data to the given
 * exception.
 */
using Microsoft.Office.Interop.Outlook;
using Torletra.Exceptions;
using Torletra.Helpers.Safe;
using Torletra.Models;

namespace Torletra.Extensions
{
  public static class RecipientExtensions
  {
    public static AddressCorrection ToAddressCorrection(this Recipient recipient, SmtpAddressNotFoundException exception)
    {
      var safeRecipient = new SafeRecipient(recipient);
      var addressCorrection = new AddressCorrection
      {
        Name = safeRecipient.Name,
        SmtpAddress = safeRecipient.Address,
        Type = safeRecipient.Type,
        TypeName = safeRecipient.DisplayType.ToString("G"),
        AddressNotFoundException = exception,
        IsCorrected = false,
      };

      // This changes the caller's exception, so each call adds the data again.
      exception.AdditionalData.AddRange(Factories.DataExtractor.Create(recipient).GetData());

      return addressCorrection;
    }
  }
}
