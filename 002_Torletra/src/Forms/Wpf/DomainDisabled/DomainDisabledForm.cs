using System;
using System.Windows.Controls;
using System.Windows.Interop;

namespace Torletra.Forms.Wpf.DomainDisabled
{
    /// <summary>Tells the user why a secure send can't go on.</summary>
    public class DomainDisabledForm : WpfDialog
    {
        private DomainDisabledForm() : base(Properties.Resources.ResourceManager.GetString("SendSecureActivateCaption"))
        {
            AddContent(new TextBlock { Text = "Torletra is disabled for your organization's domain.", MaxWidth = 360, TextWrapping = System.Windows.TextWrapping.Wrap });
            AddButton("OK", true);
        }

        public static bool? CreateAndShowDialog(IntPtr owner)
        {
            var form = new DomainDisabledForm();
            new WindowInteropHelper(form).Owner = owner;
            return form.ShowDialog();
        }
    }
}
