/*
 * Sets up the success-step view model with exactly one address, marked both activated and
 * selected. The collection initializer adds it to a new ObservableCollection that replaces
 * EmailAddressContexts.
 */
using Torletra.Forms.Wpf.Activation.SuccessOrFail;
using Torletra.Forms.Wpf.Activation.AccountSelect;
using System.Collections.ObjectModel;

namespace Torletra.Forms.Wpf.Activation.Shared.TorletraV2
{
    public class SuccessStepSingleAccountMockData : SuccessStepViewModel
    {
        public SuccessStepSingleAccountMockData()
        {
            EmailAddressContexts = new ObservableCollection<AccountActivationListItem>
            {
                new AccountActivationListItem {
                    EmailAddress = "Alex@example.com",
                    IsActivated = true,
                    IsSelected = true
                }
            };
        }
    }
}
