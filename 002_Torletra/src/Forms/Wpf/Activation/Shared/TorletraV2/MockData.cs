/*
 * Supplies a fixed list of four account entries that cover different combinations of the selected
 * and activated flags.
 */
using Torletra.Forms.Wpf.Activation.AccountSelect;
using Torletra.Forms.Wpf.Activation.AuthProviderSelect;
using Torletra.Forms.Wpf.Activation.Contextual;
using Torletra.Forms.Wpf.Activation.EmailAuth;
using System.Collections.ObjectModel;
using Torletra.Forms.Wpf.Activation.Federated;
using Torletra.Forms.Wpf.Activation.Tutorial;
using Torletra.Forms.Wpf.Activation.Welcome;
using Torletra.Forms.Wpf.SaveAs;

namespace Torletra.Forms.Wpf.Activation.Shared.TorletraV2
{
    public class MockData
    {
        /// <summary>
        /// Expression-bodied, so every read builds a fresh collection, and edits to one returned
        /// instance are lost on the next read. The first entry is activated, the second selected,
        /// and the last two set neither flag.
        /// </summary>
        public ObservableCollection<AccountActivationListItem> EmailAddressContexts =>
            new ObservableCollection<AccountActivationListItem>
            {
                new AccountActivationListItem { IsActivated = true, EmailAddress = "alex@company.example" },
                new AccountActivationListItem { EmailAddress="sam@company.example", IsSelected = true },
                new AccountActivationListItem { EmailAddress = "jordan@company.example" },
                new AccountActivationListItem { EmailAddress = "taylor.morgan@company.example" }
            };
    }
}
