/*
 * Activation-attempt event whose Name can be switched to a success or failure variant before
 * tracking. Its "isReactivation" and "type" properties are kept in step with the typed properties.
 */
using System.Collections.Generic;
using Torletra.Json.Outlook;

namespace Torletra.Analytics.Model
{
    public class ActivationEvent : BaseEvent
    {
        private bool _isReactivation = false;
        private ActivationEventType _type;
        public ActivationEvent(UserSettingsOutlook userSettings)
            : base(userSettings)
        {
            // The defaults make both keys exist from the start, so the setters below can overwrite
            // them by key.
            Name = "Activation Attempt";
            Properties.Add("isReactivation", _isReactivation);
            Properties.Add("type", "popup_modal");
        }

        /// <summary>
        /// Changes only the name; properties are unchanged. It must run before tracking, because
        /// Track reads Name when the event is sent.
        /// </summary>
        public void SetActivationSuccessful()
        {
            Name = "Activation Successful";
        }

        public void SetActivationSuccessfulNew()
        {
            Name = "Activation Success";
        }

        public void SetActivationFailed()
        {
            Name = "Activation Failed";
        }

        public void SetBrand(string partner)
        {
            Properties.Add("partner", partner);
        }

        public bool IsReactivation
        {
            get
            {
                return _isReactivation;
            }
            set
            {
                _isReactivation = value;
                // Stores the bool itself, whereas ActivationWizardEvent stores its text form.
                Properties["isReactivation"] = value;
            }
        }
        /// <summary>
        /// Maps each type to the text sent as "type". Assigning a value that has no entry here
        /// makes the Type setter throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<ActivationEventType, string> _typeStringlookup =
            new Dictionary<ActivationEventType, string>()
            {
                {ActivationEventType.email_read, "email_read"},
                {ActivationEventType.email_compose_new, "email_compose_new"},
                {ActivationEventType.email_compose_reply, "email_compose_reply"},
                {ActivationEventType.email_compose_forward, "email_compose_forward"},
                {ActivationEventType.popup_modal, "popup_modal"},
                {ActivationEventType.internal_restart, "internal_restart"}
            };
        
        public ActivationEventType Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
                Properties["type"] = _typeStringlookup[value];
            }
        }

    }
}
