using System;
using System.Windows.Controls;
using System.Windows.Interop;

namespace Torletra.Forms.Wpf.AccountNotProvisioned
{
    /// <summary>
    /// Tells the user why a secure send can't go on. The window is a nested class, so callers
    /// load without WPF and only the showing needs it.
    /// </summary>
    public static class AccountNotProvisionedForm
    {
        private class Dialog : WpfDialog
        {
            public Dialog() : base(Properties.Resources.ResourceManager.GetString("SendSecureActivateCaption"))
            {
                AddContent(new TextBlock { Text = "Your account is not set up to send secure e-mail. Contact your administrator.", MaxWidth = 360, TextWrapping = System.Windows.TextWrapping.Wrap });
                AddButton("OK", true);
            }
        }

        public static bool? CreateAndShowDialog(IntPtr owner)
        {
            var form = new Dialog();
            new WindowInteropHelper(form).Owner = owner;
            return form.ShowDialog();
        }
    }
}
