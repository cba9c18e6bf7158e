/*
 * Empty subclass of the welcome-step view model that keeps every base default.
 */
using Torletra.Forms.Wpf.Activation.Welcome;

namespace Torletra.Forms.Wpf.Activation.Shared.TorletraV2
{
    public class WelcomeStep_MockData : WelcomeStepViewModel
    {
        
    }
}
