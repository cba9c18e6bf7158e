/*
 * Maps each DlpActionType value to a fixed display string, through an extension method on the
 * enum.
 */
using Torletra.DataLossPrevention;

namespace Torletra.Extensions
{
    public static class DlpActionTypeExtensions
    {
        public static string AsString(this DlpActionType type)
        {
            switch (type)
            {
                // Empty is the one case whose text differs from its member name: it yields "None".
                case DlpActionType.Empty:
                    return "None";
                case DlpActionType.Ignore:
                    return "Ignore";
                case DlpActionType.Warn:
                    return "Warn";
                case DlpActionType.Encrypt:
                    return "Encrypt";
                case DlpActionType.AddTo:
                    return "AddTo";
                case DlpActionType.AddCc:
                    return "AddCc";
                case DlpActionType.AddBcc:
                    return "AddBcc";
                case DlpActionType.StripAttachments:
                    return "StripAttachments";
                case DlpActionType.AddContent:
                    return "AddContent";
                // Any value outside the nine named cases, such as an integer cast to the enum,
                // yields "Undefined" instead of throwing.
                default:
                    return "Undefined";
            }
        }
    }
}
