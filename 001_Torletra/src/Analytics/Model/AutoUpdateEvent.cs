/*
 * Auto-update event recording the version updated to. The version key holds "Undefined" until
 * UpdatedToVersion is set.
 */
using System;
using Torletra.Json.Outlook;

namespace Torletra.Analytics.Model
{
    public class AutoUpdateEvent : BaseEvent
    {
        private Version _updatedToVersion;

        public AutoUpdateEvent(UserSettingsOutlook userSettings)
            : base(userSettings)
        {
            Name = "AutoUpdate";
            Properties.Add("event.updatedToVersion", "Undefined");
        }

        public Version UpdatedToVersion
        {
            get
            {
                return _updatedToVersion;
            }
            set
            {
                _updatedToVersion = value;
                // Version.ToString prints only the defined components, for example new Version(2,
                // 5, 1) → "2.5.1".
                Properties["event.updatedToVersion"] = _updatedToVersion.ToString();
            }
        }
    }
}
