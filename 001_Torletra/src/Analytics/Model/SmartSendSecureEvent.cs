/*
 * Smart Send Secure event whose Name is fixed at construction from the event type. The Processed
 * variant also carries the actions taken and the violation count.
 */
using System.Collections.Generic;
using Standard = Torletra.Json.Outlook;

namespace Torletra.Analytics.Model
{
    public class SmartSendSecureEvent : BaseEvent
    {
        public SmartSendSecureEvent(Standard.UserSettingsOutlook userSettings, SmartSendSecureEventType type)
            : base(userSettings)
        {
            // A type not covered by the switch keeps BaseEvent's default Name, and this class
            // offers no way to change the name later.
            switch (type)
            {
                case SmartSendSecureEventType.AutoEncrypt:
                    Name = "SSS Auto Encrypt";
                    break;
                case SmartSendSecureEventType.CancelSend:
                    Name = "SSS Cancel Send";
                    break;
                case SmartSendSecureEventType.Processed:
                    Name = "SSS Processed";
                    break;
                case SmartSendSecureEventType.SecureModeOn:
                    Name = "SSS Secure Mode On";
                    break;
                case SmartSendSecureEventType.SentSecure:
                    Name = "SSS Sent Secure";
                    break;
                case SmartSendSecureEventType.SentUnsecure:
                    Name = "SSS Sent Unsecure";
                    break;
            }
        }

        /// <summary>
        /// TrackSmartSendSecureProcessedEvent uses this. The actions list is stored as given, so a
        /// null list is stored as null.
        /// </summary>
        public void SetProcessedValues(List<string> actions, int numberOfViolations)
        {
            SetProperty("actions", actions);
            SetProperty("numberOfViolations", numberOfViolations);
        }
    }
}
