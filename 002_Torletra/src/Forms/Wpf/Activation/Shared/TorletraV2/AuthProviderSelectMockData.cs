/*
 * Presets the auth-provider-select view model with a long email address and passes null for both
 * base constructor arguments.
 */
using Torletra.Forms.Wpf.Activation.AccountSelect;
using Torletra.Forms.Wpf.Activation.AuthProviderSelect;
using Torletra.Forms.Wpf.Activation.Shared;

namespace Torletra.Forms.Wpf.Activation.Shared.TorletraV2
{
    public class AuthProviderSelectMockData : AuthProviderSelectStepViewModel
    {
        public AuthProviderSelectMockData() : base(null, null)
        {
            EmailAddress = "longggggggggggg.email@ellipsized.domain";
        }
    }
}
