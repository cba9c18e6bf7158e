using System;

namespace Torletra.Forms.Wpf.AccountNotProvisioned
{
    /// <summary>
    /// Tells the user why a secure send can't go on. The WPF dialog is built only when shown, so
    /// callers load without WPF.
    /// </summary>
    public static class AccountNotProvisionedForm
    {
        public static bool? CreateAndShowDialog(IntPtr owner) =>
            WpfDialog.ShowMessage(owner, "Your account is not set up to send secure e-mail. Contact your administrator.");
    }
}
