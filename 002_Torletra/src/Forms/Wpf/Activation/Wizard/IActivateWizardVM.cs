/*
 * View-model contract behind the wizard. It mirrors the window's ShowDialog and event handlers and
 * adds sizing and step lookup; HandleNextButton here takes sizes instead of sender and event
 * arguments.
 */
using System;
using System.Windows.Controls;
using Torletra.Analytics.Model;

namespace Torletra.Forms.Wpf.Activation.Wizard
{
    public interface IActivateWizardVM
    {
        /// <summary>
        /// Both extra sizes default to 0 when omitted.
        /// </summary>
        void HandleNextButton(int nonControlHeight = 0, int nonControlWidth = 0);
        void HandleFailure(object sender, System.EventArgs e);
        void HandleSuccess(object sender, System.EventArgs e);
        void OnCloseWindow(object sender, System.EventArgs e);
        void ResizeWizard(ContentControl control, int extraWizardHeight = 0, int extraWizardWidth = 0);
        /// <summary>
        /// Returns an int index for a given step Type.
        /// </summary>
        int ResolveTabContentStepIndex(System.Type stepType);
        Nullable<bool> ShowDialog(ActivateWizardStartAt category, ActivationEventType activationEventType, bool bResumePreviousAuthorizations = false, System.Collections.Generic.List<string> emailsToActivate = null, bool isEmbeddedMode = false);
    }
}
