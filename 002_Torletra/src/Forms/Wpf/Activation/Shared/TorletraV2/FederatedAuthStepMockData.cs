/*
 * Builds the federated-auth view model with null for both base constructor arguments and a long
 * sample email address.
 */
using Torletra.Forms.Wpf.Activation.Federated;

namespace Torletra.Forms.Wpf.Activation.Shared.TorletraV2
{
    public class FederatedAuthStepMockData : FederatedAuthStepViewModel
    {
        public FederatedAuthStepMockData() : base(null, null)
        {
            EmailAddress = "longgggggg.email@ellipsized.domain";
        }
    }
}
