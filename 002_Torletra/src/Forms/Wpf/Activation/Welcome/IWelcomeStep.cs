/*
 * Welcome step contract. It extends the non-generic step, so it declares its own view-model
 * property, an automatic-activation switch and two click handlers.
 */
using Torletra.Forms.Wpf.Activation.Wizard;

namespace Torletra.Forms.Wpf.Activation.Welcome
{
    public interface IWelcomeStep : IActivateWizardStep
    {
        WelcomeStepViewModel ViewModel { get; set; }
        bool DisableAutomaticActivation { get; set; }

        void AuthorizeButton_Click(object sender, System.Windows.RoutedEventArgs e);
        void CloseButton_OnClick(object sender, System.Windows.RoutedEventArgs e);
    }
}
