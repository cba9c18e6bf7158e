/*
 * Holds the tour page number that titles each tour step. The marker interfaces give the wizard one
 * step type per tour page.
 */
using Torletra.Forms.Wpf.Activation.Shared.TorletraV2;
using Torletra.Forms.Wpf.Activation.Wizard;

namespace Torletra.Forms.Wpf.Activation.Tutorial
{
    /// <summary>One page of the feature tour.</summary>
    public class V2TourViewModel : BaseStepViewModel
    {
        /// <summary>
        /// Set once by the step's constructor; it raises no change notice.
        /// </summary>
        public int TourStep { get; set; }
    }

    public interface IActivationTour1 : IActivateWizardStep<V2TourViewModel>
    {
    }

    public interface IActivationTour2 : IActivateWizardStep<V2TourViewModel>
    {
    }

    public interface IActivationTour3 : IActivateWizardStep<V2TourViewModel>
    {
    }
}
