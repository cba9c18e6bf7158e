/*
 * Secure-email view event with defaults for thread position and attachment count, plus fixed
 * format fields.
 */
using Torletra.Json.Outlook;

namespace Torletra.Analytics.Model
{
    public class ViewSecureEmailEvent : BaseEvent
    {
        public ViewSecureEmailEvent(UserSettingsOutlook userSettings) : base(userSettings)
        {
            Name = "View Secure Email";
            Properties.Add("tdfVersion", "1.1");
            Properties.Add("isRootOfThread", false);
            Properties.Add("attachments.count", 0);
            Properties.Add("attachments.origin", "regular");
            Properties.Add("uTDF", false);
        }

        /// <summary>
        /// IsRootOfThread and AttachmentCount are write-only and overwrite their defaults.
        /// "tdfVersion", "attachments.origin" and "uTDF" have no setter.
        /// </summary>
        public bool IsRootOfThread
        {
            set { Properties["isRootOfThread"] = value; }
        }

        public int AttachmentCount
        {
            set { Properties["attachments.count"] = value; }
        }
    }
}
