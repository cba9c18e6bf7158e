/*
 * Marks the success-or-fail step for the wizard, typed to its view model.
 */
using Torletra.Forms.Wpf.Activation.Wizard;

namespace Torletra.Forms.Wpf.Activation.SuccessOrFail
{
    public interface ISuccessOrFailStep : IActivateWizardStep<SuccessStepViewModel>
    {
    }
}
