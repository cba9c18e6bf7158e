/*
 * Activation-wizard step event that takes its Name from the step set in EventType. The source,
 * reactivation and account-count properties are added only when set, all stored as strings. Until
 * EventType is set, the event keeps BaseEvent's default Name.
 */
using System.Collections.Generic;
using Torletra.Json.Outlook;

namespace Torletra.Analytics.Model
{
    public class ActivationWizardEvent:BaseEvent
    {
        private ActivationEventName eventType;
        private ActivationSource source;
        private bool _isReactivation = false;
        private int numberOfAccountsSelected;

        public ActivationWizardEvent(UserSettingsOutlook userSettings)
            : base(userSettings)
        {
        }

        public ActivationEventName EventType
        {
            get
            {
                return eventType;
            }
            set
            {
                eventType = value;
                // The step decides the event name, for example AccountsSelected → "Accounts
                // Selected". A step without a table entry makes this indexer throw
                // KeyNotFoundException.
                Name = _typeStringLookup[value];
            }
        }

        public ActivationSource Source
        {
            get 
            { 
                return source; 
            }
            set
            {
                source = value;
                // Sent as the lookup's text, for example RibbonActivateSelected →
                // "ribbonActivateSelect".
                setValueOrAddKey("source", _sourceStringLookup[value]);
            }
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
                // bool.ToString yields "True" or "False", not a lowercase literal.
                setValueOrAddKey("isReactivation", value.ToString());
            }
        }

        public int NumberOfAccountsSelected
        {
            get
            {
                return numberOfAccountsSelected;
            }
            set
            {
                numberOfAccountsSelected = value;
                // Sent as decimal text, for example 3 → "3".
                setValueOrAddKey("numberOfAccounts", value.ToString());
            }
        }

        /// <summary>
        /// Update-or-add for string values, so setting a property twice replaces the key instead of
        /// adding it again. It behaves like BaseEvent.SetProperty.
        /// </summary>
        private void setValueOrAddKey(string key, string value)
        {
            if (Properties.ContainsKey(key))
                Properties[key] = value;
            else
                Properties.Add(key, value);
        }

        /// <summary>
        /// Event names for each wizard step.
        /// </summary>
        private static readonly Dictionary<ActivationEventName, string> _typeStringLookup =
            new Dictionary<ActivationEventName, string>()
            {
                {ActivationEventName.AutoActivationModal, "Auto Activation Modal"},
                {ActivationEventName.AccountsSelected, "Accounts Selected"},
                {ActivationEventName.ActivationDelay, "Activation Delay"},
                {ActivationEventName.ActivationSuccess, "Activation Success"},
                {ActivationEventName.FeatureTourStarted, "Feature Tour Started"},
                {ActivationEventName.FeatureTourCompleted, "Feature Tour Completed" }
            };

        /// <summary>
        /// Text sent under "source". The RibbonActivateSelected entry's text differs from its enum
        /// name.
        /// </summary>
        private static readonly Dictionary<ActivationSource, string> _sourceStringLookup =
            new Dictionary<ActivationSource, string>()
            {
                {ActivationSource.RestartOutlook, "restartOutlook"},
                {ActivationSource.StartNewEmail, "startNewEmail"},
                {ActivationSource.OpenSecureEmail, "openSecureEmail"},
                {ActivationSource.RibbonAuthAccounts, "ribbonAuthAccounts"},
                {ActivationSource.RibbonActivateSelected, "ribbonActivateSelect"},
                {ActivationSource.RibbonActivateAll, "ribbonActivateAll"}
            };
    }
}
