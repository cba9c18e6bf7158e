/*
 * Declares a non-generic step contract with next and close events, activation under a
 * CancellationToken, and Raise methods that fire those events, plus a generic form adding a typed
 * ViewModel.
 */
using System;
using System.Threading;

namespace Torletra.Forms.Wpf.Activation
{
    public interface IActivateWizardStep
    {
        event EventHandler OnNext;
        event EventHandler OnCloseWindow;

        void OnStepActivated(CancellationToken cancelToken);

        void RaiseOnNext(object sender, EventArgs e);
        void RaiseOnCloseWindow(object sender, EventArgs e);
    }
}

namespace Torletra.Forms.Wpf.Activation.Wizard
{
    public interface IActivateWizardStep<T> : IActivateWizardStep
    {
        T ViewModel { get; set; }
    }
}
