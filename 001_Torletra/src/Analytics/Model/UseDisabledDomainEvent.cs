/*
 * Event named for an attempt to use a disabled domain, with no fields beyond BaseEvent's.
 */
using Torletra.Json.Outlook;

namespace Torletra.Analytics.Model
{
    public class UseDisabledDomainEvent : BaseEvent
    {
        public UseDisabledDomainEvent(UserSettingsOutlook userSettings) : base(userSettings)
        {
            Name = "User Attempting to Use Disabled Domain";
        }
    }
}
