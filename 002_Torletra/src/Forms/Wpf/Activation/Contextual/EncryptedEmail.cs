using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

namespace Torletra.Forms.Wpf.Activation.Contextual
{
    /// <summary>
    /// Shown in the reading pane in place of a secure mail whose account is not activated: the
    /// address and a button that opens the wizard for it (message ActivateOnboardingEmbedded).
    /// </summary>
    public class EncryptedEmail : UserControl
    {
        public EncryptedEmail()
        {
            ViewModel = new ContextualEmailViewModel();
            var activate = new Button { Content = Branding.BrandedResourceManager.GetString("WizardTitle"), Margin = new Thickness(8) };
            activate.Click += ActivateButton_OnClick;
            var address = new TextBlock { Margin = new Thickness(8) };
            address.SetBinding(TextBlock.TextProperty, nameof(ContextualEmailViewModel.EmailAddress));
            Content = new StackPanel { Children = { address, activate } };
        }

        public ContextualEmailViewModel ViewModel
        {
            get => (ContextualEmailViewModel)DataContext;
            set => DataContext = value;
        }

        private void ActivateButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The add-in frees nothing of the string: it is read once on the add-in's thread.
            var email = Marshal.StringToHGlobalUni(ViewModel.EmailAddress ?? string.Empty);
            AddinModule.CurrentInstance.SendMessage((int)AddinModuleMessages.ActivateOnboardingEmbedded, email, IntPtr.Zero);
        }
    }
}
