/*
 * Code-behind for the wizard's success-or-fail step. The constructor installs a fresh
 * SuccessStepViewModel as DataContext, and the two Raise methods let callers fire OnNext and
 * OnCloseWindow. Activating the step does nothing here.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using log4net;
using Torletra.Annotations;
using Torletra.Forms.Wpf.Activation.Wizard;

namespace Torletra.Forms.Wpf.Activation.SuccessOrFail
{
    /// <summary>
    /// Interaction logic for SuccessStep.xaml
    /// </summary>
    public partial class SuccessStep : UserControl, ISuccessOrFailStep
    {
        public event EventHandler OnNext;
        public event EventHandler OnCloseWindow;

        public SuccessStepViewModel ViewModel
        {
            // This getter casts DataContext, so it throws InvalidCastException if DataContext was
            // set to any other type.
            get => (SuccessStepViewModel)DataContext;
            set => DataContext = value;
        }

        public SuccessStep()
        {
            InitializeComponent();
            ViewModel = new SuccessStepViewModel();
        }

        public void OnStepActivated(CancellationToken cancelToken)
        {

        }

        public void RaiseOnNext(object sender, EventArgs e) => OnNext?.Invoke(sender, e);
        public void RaiseOnCloseWindow(object sender, EventArgs e) => OnCloseWindow?.Invoke(sender, e);
    }
}
