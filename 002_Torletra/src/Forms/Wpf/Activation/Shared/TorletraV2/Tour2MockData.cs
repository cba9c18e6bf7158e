/*
 * Presets the tour view model to TourStep 2 on construction and changes nothing else.
 */
using Torletra.Forms.Wpf.Activation.Tutorial;

namespace Torletra.Forms.Wpf.Activation.Shared.TorletraV2
{
    public class Tour2MockData : V2TourViewModel
    {
        public Tour2MockData()
        {
            TourStep = 2;
        }
    }
}
