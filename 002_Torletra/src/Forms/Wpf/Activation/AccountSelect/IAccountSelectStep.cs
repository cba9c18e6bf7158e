/*
 * Contract for the account-selection step: a wizard step bound to AccountSelectStepViewModel that
 * also exposes three WPF click handlers.
 */
using System.Windows;
using Torletra.Forms.Wpf.Activation.Wizard;

namespace Torletra.Forms.Wpf.Activation.AccountSelect
{
    public interface IAccountSelectStep : IActivateWizardStep<AccountSelectStepViewModel>
    {
        void SkipAuthorizationLabel_OnClick(object sender, RoutedEventArgs e);
        void ActivateEmailsButton_OnClick(object sender, RoutedEventArgs e);
        void CloseLabel_OnClick(object sender, RoutedEventArgs e);
    }
}
