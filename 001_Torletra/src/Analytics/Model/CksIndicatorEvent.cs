/*
 * Event for the CKS indicator whose Name is set from the action: tooltip shown or learn-more link
 * clicked.
 */
using Torletra.Json.Outlook;

namespace Torletra.Analytics.Model
{
    public class CksIndicatorEvent : BaseEvent
    {
        private CksAction _action;

        public CksIndicatorEvent(UserSettingsOutlook userSettings)
            : base(userSettings)
        {
        }

        public virtual CksAction Action
        {
            get { return _action; }
            set
            {
                _action = value;
                // Other action values are stored but leave Name as it was, which is BaseEvent's
                // default if no earlier action renamed it.
                if (value == CksAction.ToolTipShown)
                {
                    Name = "CKS - Info Displayed";
                }
                else if (value == CksAction.LearnMoreLinkClicked)
                {
                    Name = "CKS - More Info Displayed";
                }                
            }
        }
    }
}
