/*
 * Federated step contract: the generic wizard step with its view model, plus success and failure
 * events.
 */
using System;
using Torletra.Forms.Wpf.Activation.Wizard;

namespace Torletra.Forms.Wpf.Activation.Federated
{
    public interface IFederatedAuthStep : IActivateWizardStep<FederatedAuthStepViewModel>
    {
        event EventHandler OnFailure;
        event EventHandler OnSuccess;
    }
}
