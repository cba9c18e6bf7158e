/*
 * Personal-intro event whose "type" defaults to "new" and is changed by the write-only Type
 * property.
 */
using Torletra.Json.Outlook;

namespace Torletra.Analytics.Model
{
    public class PersonalIntroEvent : BaseEvent
    {
        public PersonalIntroEvent(UserSettingsOutlook userSettings) : base(userSettings)
        {
            Name = "Personal Intro Open";            
            Properties.Add("type", "new");
        }

        public PersonalIntroEventType Type
        {
            set 
            {
                // Values other than NEW, REPLY and FORWARD keep the current type.
                if(value == PersonalIntroEventType.NEW)
                    Properties["type"] = "new";
                else if (value == PersonalIntroEventType.REPLY)
                    Properties["type"] = "reply";
                else if (value == PersonalIntroEventType.FORWARD)
                    Properties["type"] = "forward";
            }
        }
    }
}
