/*
 * Creates the welcome-step view model with IsContextualActivationMode switched on; all other
 * values come from the base.
 */
using Torletra.Forms.Wpf.Activation.Welcome;

namespace Torletra.Forms.Wpf.Activation.Shared.TorletraV2
{
    public class WelcomeStep_ContextualMockData : WelcomeStepViewModel
    {
        public WelcomeStep_ContextualMockData()
        {
            IsContextualActivationMode = true;
        }
    }
}
