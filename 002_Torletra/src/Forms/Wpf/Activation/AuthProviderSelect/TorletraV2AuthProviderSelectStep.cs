/*
 * Builds the provider-choice step in code. One button per provider records that provider on the
 * account being activated, then moves the wizard on. A last button closes the wizard.
 */
using System.Threading;
using System.Windows;
using Torletra.Forms.Wpf.Activation.Shared.TorletraV2;

namespace Torletra.Forms.Wpf.Activation.AuthProviderSelect
{
    /// <summary>The provider choice for the account being activated: one button a provider.</summary>
    public class TorletraV2AuthProviderSelectStep : StepView<AuthProviderSelectStepViewModel>, IAuthProviderSelectStep
    {
        public TorletraV2AuthProviderSelectStep() : base(nameof(AuthProviderSelectStepViewModel.Title))
        {
            ViewModel = new AuthProviderSelectStepViewModel(this, Dispatcher);
            // The array order is the button order. Each lambda captures its own loop variable, so
            // each button sets its own provider.
            foreach (var provider in new[] { AuthProviderType.Google, AuthProviderType.Outlook, AuthProviderType.Office365, AuthProviderType.Email })
            {
                AddButton(provider.ToString(), (s, e) =>
                {
                    ViewModel.EmailContextToActivate.AuthProvider = provider;
                    RaiseOnNext(this, e);
                });
            }
            AddButton(ViewModel.CancelButtonText, (s, e) => RaiseOnCloseWindow(this, e));
        }

        /// <summary>
        /// Entering the step is passed straight to the view model.
        /// </summary>
        public override void OnStepActivated(CancellationToken cancelToken) => ViewModel.OnStepActivated(cancelToken);
    }
}
