/*
 * Builds three tour pages from one base class. Each page shows a caption with its page number out
 * of three. The last page has a close button where the others have a next button. For example,
 * page 2 shows the caption followed by " 2/3".
 */
using System.Windows;
using System.Windows.Controls;
using Torletra.Forms.Wpf.Activation.Shared.TorletraV2;

namespace Torletra.Forms.Wpf.Activation.Tutorial
{
    /// <summary>A page of the feature tour; the last one closes the wizard.</summary>
    public abstract class TorletraV2TourStep : StepView<V2TourViewModel>
    {
        protected TorletraV2TourStep(int tourStep, bool isLast) : base(nameof(V2TourViewModel.TourStep))
        {
            ViewModel = new V2TourViewModel { TourStep = tourStep };
            // The total of 3 is fixed here and matches the three subclasses below, so adding a
            // page means changing this count too.
            AddContent(new TextBlock { Text = Properties.Resources.ResourceManager.GetString("TutorialCaption") + $" {tourStep}/3" });
            if (isLast)
                AddButton(Branding.BrandedResourceManager.GetString("SuccessStep_CloseButton"), (s, e) => RaiseOnCloseWindow(this, e));
            else
                AddButton(Branding.BrandedResourceManager.GetString("SuccessStep_NextButton"), (s, e) => RaiseOnNext(this, e));
        }
    }

    public class TorletraV2Tour1Step : TorletraV2TourStep, IActivationTour1
    {
        public TorletraV2Tour1Step() : base(1, false) { }
    }

    public class TorletraV2Tour2Step : TorletraV2TourStep, IActivationTour2
    {
        public TorletraV2Tour2Step() : base(2, false) { }
    }

    public class TorletraV2Tour3Step : TorletraV2TourStep, IActivationTour3
    {
        /// <summary>
        /// Only this page passes true, so only it closes the wizard instead of moving on.
        /// </summary>
        public TorletraV2Tour3Step() : base(3, true) { }
    }
}
