/*
 * Models a failed multi-account outcome with the same success-step view model the success samples
 * use; only the item flags differ. It lists three addresses, all selected and none activated.
 */
using Torletra.Forms.Wpf.Activation.SuccessOrFail;
using Torletra.Forms.Wpf.Activation.AccountSelect;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace Torletra.Forms.Wpf.Activation.Shared.TorletraV2
{
    public class FailStepMultipleAccountMockData : SuccessStepViewModel
    {
        public FailStepMultipleAccountMockData()
        {
            EmailAddressContexts = new ObservableCollection<AccountActivationListItem>(
                new List<AccountActivationListItem>
                {
                    new AccountActivationListItem {
                        // The first two entries only set IsActivated to false and leave
                        // ActivationAttemptFailed at its default. Only the third sets it to true,
                        // so one failed attempt sits beside two inactive entries without that
                        // flag.
                        EmailAddress = "chris@coffeeshop.example",
                        IsSelected = true,
                        IsActivated = false
                    },
                    new AccountActivationListItem {
                        EmailAddress = "taylor.morgan@designstudio.example",
                        IsSelected = true,
                        IsActivated = false
                    },
                    new AccountActivationListItem {
                        EmailAddress = "tmorgan@pastryshop.example",
                        IsSelected = true,
                        IsActivated = false,
                        ActivationAttemptFailed = true
                    }
                }
            );
        }
    }
}
