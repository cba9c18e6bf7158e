/*
 * Contract for the activation wizard window. ShowDialog opens it at a chosen start point and
 * returns the nullable dialog result. The Handle and OnCloseWindow methods have event-handler
 * signatures, so step events and Esc key presses can be wired to them directly.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Torletra.Analytics.Model;

namespace Torletra.Forms.Wpf.Activation.Wizard
{
    public interface IActivateWizard
    {
        Nullable<bool> ShowDialog(ActivateWizardStartAt category, ActivationEventType activationEventType, bool bResumePreviousAuthorizations = false, List<string> emailsToActivate = null, bool isEmbeddedMode = false);
        void HandleNextButton(object sender, System.EventArgs e);
        void OnCloseWindow(object sender, System.EventArgs e);
        void HandleEsc(object sender, KeyEventArgs e);
        void HandleSuccess(object sender, System.EventArgs e);
        void HandleFailure(object sender, System.EventArgs e);
        void HandleTimeout(object sender, System.EventArgs e);
        IActivateWizardVM ViewModel { get; set; }
    }
}
