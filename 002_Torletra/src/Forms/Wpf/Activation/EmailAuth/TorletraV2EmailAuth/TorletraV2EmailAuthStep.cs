/*
 * Builds the e-mail activation step in code. It shows a list bound to the view model's rows, each
 * displayed by its state text, and a cancel button that closes the wizard. The view model calls
 * back through RaiseOnTimeOut and RaiseOnFailure, whose events the wizard listens to.
 */
using System;
using System.Windows.Controls;
using Torletra.Forms.Wpf.Activation.Shared.TorletraV2;

namespace Torletra.Forms.Wpf.Activation.EmailAuth
{
    /// <summary>The e-mail activation step: the addresses being activated and their state.</summary>
    public class TorletraV2EmailAuthStep : StepView<EmailAuthViewModel>, IEmailAuthStep
    {
        /// <summary>
        /// The title is bound to Store, so it shows the address being activated.
        /// </summary>
        public TorletraV2EmailAuthStep() : base(nameof(EmailAuthViewModel.Store))
        {
            ViewModel = new EmailAuthViewModel(this, Dispatcher);
            var rows = new ItemsControl { DisplayMemberPath = nameof(AuthorizingEmail.StateString) };
            rows.SetBinding(ItemsControl.ItemsSourceProperty, nameof(EmailAuthViewModel.AuthorizingEmails));
            AddContent(rows);
            AddButton(Branding.BrandedResourceManager.GetString("AuthSelectStep_CancelButton"), SkipAuthorizationLink_Click);
        }

        public event EventHandler OnTimeout;

        public event EventHandler OnFailure;

        /// <summary>
        /// Skipping closes the wizard through the same event as a close.
        /// </summary>
        public void SkipAuthorizationLink_Click(object sender, EventArgs e) => RaiseOnCloseWindow(sender, e);

        public void RaiseOnTimeOut() => OnTimeout?.Invoke(this, EventArgs.Empty);

        public void RaiseOnFailure() => OnFailure?.Invoke(this, EventArgs.Empty);
    }
}
