using System;

namespace Torletra.Forms.Wpf.DomainDisabled
{
    /// <summary>
    /// Tells the user why a secure send can't go on. The WPF dialog is built only when shown, so
    /// callers load without WPF.
    /// </summary>
    public static class DomainDisabledForm
    {
        public static bool? CreateAndShowDialog(IntPtr owner) =>
            WpfDialog.ShowMessage(owner, "Torletra is disabled for your organization's domain.");
    }
}
