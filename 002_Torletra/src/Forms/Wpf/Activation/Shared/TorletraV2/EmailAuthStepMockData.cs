/*
 * Creates the email-auth view model with null for both base constructor arguments and a fixed
 * address in Store.
 */
using Torletra.Forms.Wpf.Activation.EmailAuth;

namespace Torletra.Forms.Wpf.Activation.Shared.TorletraV2
{
    public class EmailAuthStepMockData : EmailAuthViewModel
    {
        public EmailAuthStepMockData() : base(null, null)
        {
            Store = "user@example.com";
        }
    }
}
