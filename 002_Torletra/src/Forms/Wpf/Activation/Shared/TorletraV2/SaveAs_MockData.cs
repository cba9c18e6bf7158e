/*
 * Subclasses the Save As form, calls its parameterless constructor and adds nothing else.
 */
using Torletra.Forms.Wpf.SaveAs;

namespace Torletra.Forms.Wpf.Activation.Shared.TorletraV2
{
    public class SaveAs_MockData : TorletraSaveAsForm
    {
        public SaveAs_MockData() : base()
        {

        }
    }
}
