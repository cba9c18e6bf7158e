/*
 * IDispatch interface through which COM clients learn that the wizard has loaded or closed.
 */
using System.Runtime.InteropServices;

namespace Torletra.Forms.Wpf.Activation.Wizard.COM
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IActivationWizardComObjectEvents
    {
        void Loaded();
        void Closed();
    }
}
