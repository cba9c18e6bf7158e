using System.Windows;

namespace Torletra.Forms.Wpf.Activation.AccountSelect
{
    public partial class TorletraV2AccountSelectStep
    {
        /// <summary>Skipping authorization closes the wizard without activating an account.</summary>
        public void SkipAuthorizationLabel_OnClick(object sender, RoutedEventArgs e)
        {
            this.OnCloseWindow?.Invoke(sender, e);
        }
    }
}
