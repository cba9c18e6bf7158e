/*
 * Builds the welcome step: the welcome image, then close and authorize buttons in that order.
 * Authorize moves the wizard on. The step also maps a checkbox flag onto the auto-activation
 * option bit.
 */
using System.Windows;
using Torletra.Forms.Wpf.Activation.Shared.TorletraV2;

namespace Torletra.Forms.Wpf.Activation.Welcome
{
    /// <summary>The welcome step: authorize, or close.</summary>
    public class TorletraV2WelcomeStep : StepView<WelcomeStepViewModel>, IWelcomeStep
    {
        public TorletraV2WelcomeStep() : base(nameof(WelcomeStepViewModel.Title))
        {
            ViewModel = new WelcomeStepViewModel();
            AddContent(ViewModel.GetWelcomeImage);
            AddButton(Branding.BrandedResourceManager.GetString("AuthSelectStep_CancelButton"), CloseButton_OnClick);
            AddButton(Branding.BrandedResourceManager.GetString("WizardTitle"), AuthorizeButton_Click);
        }

        /// <summary>Set from the "don't activate automatically" box; saved when the wizard closes.</summary>
        public bool DisableAutomaticActivation
        {
            // Returns true when the AutoActivation bit is clear. Setting true clears the bit and
            // setting false sets it; all other option bits are left as they were.
            get => (OptionsManager.Options & UIOptions.AutoActivation) == 0;
            set => OptionsManager.Options = value ? OptionsManager.Options & ~UIOptions.AutoActivation : OptionsManager.Options | UIOptions.AutoActivation;
        }

        public void AuthorizeButton_Click(object sender, RoutedEventArgs e) => RaiseOnNext(this, e);

        public void CloseButton_OnClick(object sender, RoutedEventArgs e) => RaiseOnCloseWindow(this, e);
    }
}
