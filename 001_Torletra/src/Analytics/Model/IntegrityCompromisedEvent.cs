/*
 * Integrity-compromised event, versioned 2.0.0, whose write-only properties translate enums into
 * the text values sent. The constructor sets defaults for alert variant and interaction type, so
 * those keys always exist.
 */
using System.Collections.Generic;
using Torletra.Json.Outlook;

namespace Torletra.Analytics.Model
{
    public class IntegrityCompromisedEvent : BaseEvent
    {
        public IntegrityCompromisedEvent(UserSettingsOutlook userSettings): base(userSettings)
        {
            Name = "Integrity Compromised";
            // Overrides the "event.version" that BaseEvent already added, which is why SetProperty
            // is used rather than Add.
            SetProperty("event.version", "2.0.0");
            SetProperty("alert.variant", "none");
            SetProperty("interaction.type", "initial-message");
        }

        public IntegrityCompromisedEventType Type
        {
            set {
                // Any value other than the three listed is sent as "Unknown".
                string type = "Unknown";
                if(value == IntegrityCompromisedEventType.METADATA)
                    type = "metadata";
                else if (value == IntegrityCompromisedEventType.PAYLOAD)
                    type = "payload";
                else if (value == IntegrityCompromisedEventType.WRAPPEDSECUREMESSAGE)
                    type = "wrappedSecureMessage"; 
                SetProperty("type", type);
            }
        }

        public string AlertVariant
        {
            set
            {
                SetProperty("alert.variant", value);
            }
        }

        public IntegrityCompromisedInteractionType InteractionType
        {
            set
            {
                // Values other than INITIAL and CHAINED leave the current interaction type.
                if(value == IntegrityCompromisedInteractionType.INITIAL)
                    SetProperty("interaction.type", "initial-message");
                else if(value == IntegrityCompromisedInteractionType.CHAINED)
                    SetProperty("interaction.type", "chained-message");
            }
        }

        /// <summary>
        /// Lists the compromised fields, sender before subject: with both true the list is
        /// ["sender", "subject"]. With neither true the key is not set, so any previous list stays.
        /// </summary>
        public void SetMetaDataFields(bool isSubjectCompromised, bool isSenderCompromised)
        {
            var fields = new List<string>();
            
            if (isSenderCompromised)
                fields.Add("sender");

            if (isSubjectCompromised)
                fields.Add("subject");

            if (fields.Count > 0)
                SetProperty("metadata.fields", fields);
        }
    }
}
