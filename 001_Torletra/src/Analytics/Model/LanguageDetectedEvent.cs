/*
 * Language-detection event recording the locale, where it was detected and the user id. The id is
 * sent as "<null>" when there are no settings or no id.
 */
using Torletra.Json.Outlook;

namespace Torletra.Analytics.Model
{
    public class LanguageDetectedEvent : BaseEvent
    {
        public LanguageDetectedEvent(UserSettingsOutlook userSettings, string detectionLocation, string locale)
            : base(userSettings)
        {
            Name = "Language_Detected";

            Properties.Add("locale", locale);
            Properties.Add("detectionLocation", detectionLocation);
            Properties.Add("userId", userSettings?.UserId ?? "<null>");
        }
    }
}
