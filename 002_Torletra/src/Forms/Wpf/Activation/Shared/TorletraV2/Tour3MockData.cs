/*
 * Presets the tour view model to TourStep 3 on construction and changes nothing else.
 */
using Torletra.Forms.Wpf.Activation.Tutorial;

namespace Torletra.Forms.Wpf.Activation.Shared.TorletraV2
{
    public class Tour3MockData : V2TourViewModel
    {
        public Tour3MockData()
        {
            TourStep = 3;
        }
    }
}
