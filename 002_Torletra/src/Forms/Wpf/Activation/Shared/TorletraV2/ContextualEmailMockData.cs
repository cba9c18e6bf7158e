/*
 * Subclasses the contextual email view model and sets its EmailAddress to a fixed sample value on
 * construction.
 */
using Torletra.Forms.Wpf.Activation.Contextual;

namespace Torletra.Forms.Wpf.Activation.Shared.TorletraV2
{
    public class ContextualEmailMockData : ContextualEmailViewModel
    {
        public ContextualEmailMockData()
        {
            EmailAddress = "someone@example.com";
        }
    }
}
