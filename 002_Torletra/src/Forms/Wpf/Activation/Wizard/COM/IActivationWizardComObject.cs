/*
 * IDispatch interface exposing the activation wizard to COM clients. The start point and event
 * type cross as ints and the e-mail list as one BSTR, types a late-bound caller can pass.
 */
using System.Runtime.InteropServices;

namespace Torletra.Forms.Wpf.Activation.Wizard.COM
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IActivationWizardComObject
    {
        /// <summary>
        /// When a managed caller omits the two bools, they default to false.
        /// </summary>
        void ShowDialog(int category, int activationEventType, [MarshalAs(UnmanagedType.BStr)] string emailsToActivate,
            bool bResumePreviousAuthorizations = false, bool isEmbeddedMode = false);

        void Close();
    }
}
