/*
 * Builds a success-step view model with three selected addresses: the first two are activated, and
 * the third is not marked activated.
 */
using Torletra.Forms.Wpf.Activation.SuccessOrFail;
using Torletra.Forms.Wpf.Activation.AccountSelect;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace Torletra.Forms.Wpf.Activation.Shared.TorletraV2
{
    public class SuccessStepMultipleAccountMockData : SuccessStepViewModel
    {
        public SuccessStepMultipleAccountMockData()
        {
            // Leaving IsActivated unset on the last entry gives a mixed result within one list,
            // unlike the all-activated sample.
            EmailAddressContexts = new ObservableCollection<AccountActivationListItem>(
                new List<AccountActivationListItem>
                {
                    new AccountActivationListItem { EmailAddress = "chris@coffeeshop.example", IsSelected = true, IsActivated = true },
                    new AccountActivationListItem { EmailAddress = "taylor.morgan@designstudio.example", IsSelected = true, IsActivated = true },
                    new AccountActivationListItem { EmailAddress = "someperson@company.example", IsSelected = true }
                }
            );
        }
    }
}
