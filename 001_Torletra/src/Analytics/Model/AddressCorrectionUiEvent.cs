/*
 * Event for the address-correction modal, carrying the rejected addresses joined into one
 * property, for example {"a@x", "b@y"} → "a@x, b@y".
 */
using Torletra.Json.Outlook;

namespace Torletra.Analytics.Model
{
    public class AddressCorrectionUiEvent : BaseEvent
    {
        private string[] _invalidEmails;

        public AddressCorrectionUiEvent(UserSettingsOutlook userSettings) : base(userSettings)
        {
            Name = "Address Correction Modal Displayed";
        }

        public string[] InvalidEmails
        {
            get { return _invalidEmails; }
            set
            {
                _invalidEmails = value;
                SetProperty("InvalidEmails", string.Join(", ", value));
            }
        }
    }
}
