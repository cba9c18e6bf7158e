/*
 * Attachment add and remove event that reuses SecureAttachmentEvent's properties but takes its
 * name from its own Action mapping.
 */
using Torletra.Json.Outlook;

namespace Torletra.Analytics.Model
{
    public class AttachmentEvent : SecureAttachmentEvent
    {
        private AttachmentAction _action;

        public AttachmentEvent(UserSettingsOutlook userSettings) : base(userSettings)
        {
        }

        /// <summary>
        /// Replaces the base setter entirely. Only Added and Removed set a name, so Pressed or
        /// Downloaded here leave Name unchanged.
        /// </summary>
        public override AttachmentAction Action
        {
            get { return _action; }
            set
            {
                _action = value;
                switch (value)
                {
                    case AttachmentAction.Added:
                        Name = "Attachment Added";
                        break;
                    case AttachmentAction.Removed:
                        Name = "Attachment Removed";
                        break;
                }
            }
        }
    }
}
