/*
 * Converts an Outlook recipient type to the add-in's CapturedRecipientType, mapping originator,
 * To, Cc and Bcc one to one.
 */
using Microsoft.Office.Interop.Outlook;

namespace Torletra
{
    public static class OlMailRecipientTypeExtensions
    {
        public static CapturedRecipientType ToCapturedRecipientType(this OlMailRecipientType type)
        {
            // Any other value becomes Unknown rather than throwing.
            return type switch
            {
                OlMailRecipientType.olOriginator => CapturedRecipientType.Originator,
                OlMailRecipientType.olTo => CapturedRecipientType.To,
                OlMailRecipientType.olCC => CapturedRecipientType.Cc,
                OlMailRecipientType.olBCC => CapturedRecipientType.Bcc,
                _ => CapturedRecipientType.Unknown,
            };
        }
    }
}
