/*
 * E-mail step contract: adds timeout and failure events with parameterless Raise methods that fire
 * them, and a skip-link click handler.
 */
using System;
using Torletra.Forms.Wpf.Activation.EmailAuth;
using Torletra.Forms.Wpf.Activation.Wizard;

namespace Torletra.Forms.Wpf.Activation
{
    public interface IEmailAuthStep : IActivateWizardStep<EmailAuthViewModel>
    {
        event EventHandler OnTimeout;
        event EventHandler OnFailure;
        void SkipAuthorizationLink_Click(object sender, EventArgs e);

        void RaiseOnTimeOut();
        void RaiseOnFailure();
    }
}
