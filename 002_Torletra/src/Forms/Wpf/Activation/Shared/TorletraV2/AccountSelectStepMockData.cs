/*
 * Subclasses the account-select view model with a parameterless constructor that passes null for
 * both base constructor arguments and sets nothing else.
 */
using Torletra.Forms.Wpf.Activation.AccountSelect;

namespace Torletra.Forms.Wpf.Activation.Shared.TorletraV2
{
    public class AccountSelectStepMockData : AccountSelectStepViewModel
    {
        public AccountSelectStepMockData() : base(null, null)
        {
           

        }
    }
}
