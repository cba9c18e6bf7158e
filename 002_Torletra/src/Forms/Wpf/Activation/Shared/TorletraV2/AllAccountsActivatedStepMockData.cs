/*
 * Builds a success-step view model whose list holds four addresses, each marked both selected and
 * activated, so the step can be created with no arguments and fixed content.
 */
using Torletra.Forms.Wpf.Activation.SuccessOrFail;
using Torletra.Forms.Wpf.Activation.AccountSelect;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace Torletra.Forms.Wpf.Activation.Shared.TorletraV2
{
    public class AllAccountsActivatedStepMockData : SuccessStepViewModel
    {
        public AllAccountsActivatedStepMockData()
        {
            // The list's items are copied into a new ObservableCollection. It replaces whatever
            // collection the base constructor left in EmailAddressContexts, and later adds or
            // removes on it raise change notifications.
            EmailAddressContexts = new ObservableCollection<AccountActivationListItem>(
                new List<AccountActivationListItem>
                {
                    new AccountActivationListItem { EmailAddress = "chris@coffeeshop.example", IsSelected = true, IsActivated = true },
                    new AccountActivationListItem { EmailAddress = "taylor.morgan@designstudio.example", IsSelected = true, IsActivated = true },
                    new AccountActivationListItem { EmailAddress = "tmorgan@pastryshop.example", IsSelected = true, IsActivated = true },
                    new AccountActivationListItem { EmailAddress = "someperson@company.example", IsSelected = true, IsActivated = true }
                }
            );
        }
    }
}
