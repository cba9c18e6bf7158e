using System;
using System.Windows.Controls;
using System.Windows.Interop;

namespace Torletra.Forms.Wpf.AccountNotProvisioned
{
    /// <summary>Tells the user why a secure send can't go on.</summary>
    public class AccountNotProvisionedForm : WpfDialog
    {
        private AccountNotProvisionedForm() : base(Properties.Resources.ResourceManager.GetString("SendSecureActivateCaption"))
        {
            AddContent(new TextBlock { Text = "Your account is not set up to send secure e-mail. Contact your administrator.", MaxWidth = 360, TextWrapping = System.Windows.TextWrapping.Wrap });
            AddButton("OK", true);
        }

        public static bool? CreateAndShowDialog(IntPtr owner)
        {
            var form = new AccountNotProvisionedForm();
            new WindowInteropHelper(form).Owner = owner;
            return form.ShowDialog();
        }
    }
}
