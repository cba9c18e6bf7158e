/*
 * Marks the provider-choice step for the wizard, typed to its view model.
 */
using Torletra.Forms.Wpf.Activation.Wizard;

namespace Torletra.Forms.Wpf.Activation.AuthProviderSelect
{
    public interface IAuthProviderSelectStep : IActivateWizardStep<AuthProviderSelectStepViewModel>
    {
    }
}
