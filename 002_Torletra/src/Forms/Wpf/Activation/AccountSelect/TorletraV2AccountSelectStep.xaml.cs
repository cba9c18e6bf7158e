/*
 * Is the WPF control for the account-selection step. It builds its own view model, passing itself
 * and its dispatcher, and re-raises Next and CloseWindow for the wizard. It also forwards
 * activation and button clicks to the view model.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Torletra.Forms.Wpf.Activation.Wizard;
using Torletra.Forms.Wpf.Activation.Shared.TorletraV2;

namespace Torletra.Forms.Wpf.Activation.AccountSelect
{
    public partial class TorletraV2AccountSelectStep : UserControl, IAccountSelectStep
    {
        public TorletraV2AccountSelectStep()
        {
            this.InitializeComponent();

            // The view model needs this control's Dispatcher so that item changes made on other
            // threads are announced on the UI thread.
            DataContext = new AccountSelectStepViewModel(this, Dispatcher);
        }

        public event EventHandler OnNext;

        public event EventHandler OnCloseWindow;

        public void OnStepActivated(CancellationToken cancelToken)
        {
            this.ViewModel.OnStepActivated(cancelToken);
        }

        public void RaiseOnNext(object sender, EventArgs e)
        {
            this.OnNext?.Invoke(sender, e);
        }

        public void RaiseOnCloseWindow(object sender, EventArgs e)
        {
            this.OnCloseWindow?.Invoke(sender, e);
        }

        public void ActivateEmailsButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.ViewModel.ActivateEmailsButton_OnClick(sender, e);
        }

        public void CloseLabel_OnClick(object sender, RoutedEventArgs e)
        {
            // Raises the close event directly rather than through the view model.
            this.OnCloseWindow?.Invoke(sender, e);
        }

        public AccountSelectStepViewModel ViewModel
        {
            // The cast throws InvalidCastException if DataContext has been set to another type.
            get => (AccountSelectStepViewModel)this.DataContext;
            set => this.DataContext = value;
        }
    }
}
