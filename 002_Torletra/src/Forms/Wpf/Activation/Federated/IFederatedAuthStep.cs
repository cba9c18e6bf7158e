/*
 * Contract between the federated sign-in view and the wizard: it exposes the view model and the
 * events the wizard listens to, and lets the view model raise next or close.
 */
using System;
using System.Windows.Controls;
using Torletra.Forms.Wpf.Activation.AccountSelect;
using Torletra.Forms.Wpf.Activation.Wizard;
using Torletra.Services.AccountService;

namespace Torletra.Forms.Wpf.Activation.Federated
{
    public interface IFederatedAuthStep: IActivateWizardStep<FederatedAuthStepViewModel>
    {
        FederatedAuthStepViewModel ViewModel { get; set; }
        void RaiseOnNext(object sender, EventArgs e);
        void RaiseOnCloseWindow(object sender, EventArgs e);
        event EventHandler OnNext;
        event EventHandler OnCloseWindow;
        event EventHandler OnFailure;
        event EventHandler OnSuccess;
    }
}
