/*
 * Mangled-HTML event recording the node type passed in under "nodeType".
 */
using Torletra.Json.Outlook;

namespace Torletra.Analytics.Model
{
    public class MangledHtmlEvent : BaseEvent
    {
        public MangledHtmlEvent(UserSettingsOutlook userSettings, string type)
            : base(userSettings)
        {
            Name = "Mangled HTML";
            SetProperty("nodeType", type);
        }
    }
}
