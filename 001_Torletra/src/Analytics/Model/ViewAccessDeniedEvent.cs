/*
 * Builds the "View Access Denied" event with live and isRootOfThread preset to false, so both keys
 * exist even when never set, and the type is added as its enum name.
 */
using Torletra.Json.Outlook;

namespace Torletra.Analytics.Model
{
    public class ViewAccessDeniedEvent : BaseEvent
    {
        public ViewAccessDeniedEvent(UserSettingsOutlook userSettings) : base(userSettings)
        {
            Name = "View Access Denied";
            Properties.Add("live", false);
            Properties.Add("isRootOfThread", false);
        }

        public bool Live
        {
            // Uses the indexer rather than Add because the constructor already added this key.
            set { Properties["live"] = value; }
        }

        public ViewAccessDeniedType Type
        {
            set { SetProperty("type", value.ToString("G")); }
        }

        public bool IsRootOfThread
        {
            set { Properties["isRootOfThread"] = value; }
        }
    }
}
