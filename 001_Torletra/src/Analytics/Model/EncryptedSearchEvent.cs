/*
 * Encrypted-search event with a fixed name. "advancedSearch" is always false, because no member
 * changes it.
 */
using Torletra.Json.Outlook;

namespace Torletra.Analytics.Model
{
    public class EncryptedSearchEvent : BaseEvent
    {
        public EncryptedSearchEvent(UserSettingsOutlook userSettings)
            : base(userSettings)
        {
            Name = "Encrypted Search Submitted";
            Properties.Add("advancedSearch", false);
        }
    }
}
