/*
 * Secure-mode toggle event with "state" defaulting to "on" and "type" to "new". The write-only
 * State and Type properties replace these defaults with the matching text.
 */
using Torletra.Json.Outlook;

namespace Torletra.Analytics.Model
{
    public class SecureToggleEvent : BaseEvent
    {
        public SecureToggleEvent(UserSettingsOutlook userSettings)
            : base(userSettings)
        {
            Name = "Secure Mode Toggled";
            Properties.Add("state", "on");
            Properties.Add("type", "new");
        }

        public SecureToggleEventState State
        {
            set
            {
                // Values not listed leave the current state.
                if (value == SecureToggleEventState.ON)
                    Properties["state"] = "on";
                else if (value == SecureToggleEventState.OFF)
                    Properties["state"] = "off";
            }
        }

        public SecureToggleEventType Type
        {
            set
            {
                // Values not listed leave the current type.
                if (value == SecureToggleEventType.NEW)
                    Properties["type"] = "new";
                else if (value == SecureToggleEventType.FORWARD_OR_REPLY)
                    Properties["type"] = "forward_or_reply";
                else if (value == SecureToggleEventType.UNKNOWN)
                    Properties["type"] = "unknown";
            }
        }
    }
}
