using System;
using System.Collections.Generic;
using System.Threading;
using Torletra.Analytics.Model;
using Torletra.Forms.Wpf.Activation.Wizard.COM;

namespace Torletra.Forms.Wpf.Activation.Wizard
{
    /// <summary>
    /// Opens the activation wizard on its own WPF thread and returns when it closes, as callers
    /// read the user settings right after. The calling thread keeps pumping its messages, through
    /// which the wizard's Closed event reaches it.
    /// </summary>
    public class ActivationWizardComWrapper
    {
        private readonly IntPtr _parentHwnd;

        public ActivationWizardComWrapper(IntPtr parentHwnd)
        {
            _parentHwnd = parentHwnd;
        }

        public void ShowDialog(ActivateWizardStartAt startAt, ActivationEventType activationEventType, bool resume = false,
            List<string> userIds = null, bool isEmbeddedMode = false)
        {
            using (var wizard = new ActivationWizardComClass(_parentHwnd))
            {
                var closed = false;
                wizard.Closed += () => closed = true;
                wizard.ShowDialog((int)startAt, (int)activationEventType, userIds == null ? null : string.Join(";", userIds), resume, isEmbeddedMode);
                while (!closed)
                {
                    System.Windows.Forms.Application.DoEvents();
                    Thread.Sleep(20);
                }
                wizard.Close();
            }
        }
    }
}
