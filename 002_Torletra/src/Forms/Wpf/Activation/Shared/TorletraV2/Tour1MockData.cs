/*
 * Presets the tour view model to TourStep 1 on construction and changes nothing else.
 */
using Torletra.Forms.Wpf.Activation.Tutorial;

namespace Torletra.Forms.Wpf.Activation.Shared.TorletraV2
{
    public class Tour1MockData : V2TourViewModel
    {
        public Tour1MockData()
        {
            TourStep = 1;
        }
    }
}
