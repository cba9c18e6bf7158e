/*
 * Sets up the success-step view model with a single address that is not activated and has
 * ActivationAttemptFailed set. IsSelected is left unset, unlike the multi-account samples.
 */
using Torletra.Forms.Wpf.Activation.SuccessOrFail;
using Torletra.Forms.Wpf.Activation.AccountSelect;
using System.Collections.ObjectModel;

namespace Torletra.Forms.Wpf.Activation.Shared.TorletraV2
{
    public class FailStepSingleAccountMockData : SuccessStepViewModel
    {
        public FailStepSingleAccountMockData()
        {
            EmailAddressContexts = new ObservableCollection<AccountActivationListItem>
            {
                new AccountActivationListItem {
                    EmailAddress = "Alex@example.com",
                    IsActivated = false,
                    ActivationAttemptFailed = true
                }
            };
        }
    }
}
