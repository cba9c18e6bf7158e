/*
 * Builds the wizard window in code. Nine steps go into a tab control as hidden tabs. Each step's
 * next and close events route to the view model, and the federated and e-mail steps also report
 * success, failure and timeout. V2ActivateWizardVM receives the window and the tab control, sizes
 * the window to the first step and does all navigation; this class only forwards events to it. The
 * window has no system frame, so the custom title bar provides closing and dragging, and Escape
 * also closes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using Torletra.Analytics.Model;
using Torletra.Forms.Wpf.Activation.AccountSelect;
using Torletra.Forms.Wpf.Activation.AuthProviderSelect;
using Torletra.Forms.Wpf.Activation.EmailAuth;
using Torletra.Forms.Wpf.Activation.Federated;
using Torletra.Forms.Wpf.Activation.Shared.TorletraV2;
using Torletra.Forms.Wpf.Activation.SuccessOrFail;
using Torletra.Forms.Wpf.Activation.Tutorial;
using Torletra.Forms.Wpf.Activation.Welcome;

namespace Torletra.Forms.Wpf.Activation.Wizard
{
    /// <summary>
    /// The activation wizard's window: the title bar over a tab control with one tab a step,
    /// its headers hidden; V2ActivateWizardVM moves between them.
    /// </summary>
    public class TorletraV2ActivateWizard : Window, IActivateWizard
    {
        /// <summary>
        /// Tab order is step order. Code below reaches steps by index, so reordering the steps
        /// breaks those casts.
        /// </summary>
        private readonly TabControl _steps = new TabControl { BorderThickness = new Thickness(0) };

        public TorletraV2ActivateWizard(IntPtr parent)
        {
            OwnerHandle = parent;
            // The parent is a native window handle, so ownership is set through
            // WindowInteropHelper rather than the Owner property.
            new WindowInteropHelper(this).Owner = parent;
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            SizeToContent = SizeToContent.Manual;

            foreach (var step in new IActivateWizardStep[]
                     {
                         new TorletraV2WelcomeStep(), new TorletraV2AccountSelectStep(), new TorletraV2AuthProviderSelectStep(),
                         new TorletraV2FederatedAuthStep(), new TorletraV2EmailAuthStep(), new SuccessStep(),
                         new TorletraV2Tour1Step(), new TorletraV2Tour2Step(), new TorletraV2Tour3Step()
                     })
            {
                step.OnNext += HandleNextButton;
                step.OnCloseWindow += OnCloseWindow;
                _steps.Items.Add(new TabItem { Content = step, Visibility = Visibility.Collapsed });
            }

            // Index 3 is the federated step and index 4 the e-mail step, following the array
            // above. Only these two steps get the extra outcome handlers.
            var federated = (IFederatedAuthStep)((TabItem)_steps.Items[3]).Content;
            federated.OnSuccess += HandleSuccess;
            federated.OnFailure += HandleFailure;
            var email = (TorletraV2EmailAuthStep)((TabItem)_steps.Items[4]).Content;
            email.OnTimeout += HandleTimeout;
            email.OnFailure += HandleFailure;

            var titleBar = new TitleBar();
            titleBar.CloseButtonClicked += OnCloseWindow;
            // DragMove only works while the left mouse button is down.
            titleBar.TitleBarDragged += (s, e) => DragMove();
            DockPanel.SetDock(titleBar, Dock.Top);
            Content = new DockPanel { Children = { titleBar, _steps } };
            // Escape closes through the same view-model path as the close button.
            KeyDown += HandleEsc;
            // The view model is created only after every tab is added, since it is given the
            // filled tab control.
            ViewModel = new V2ActivateWizardVM(this, _steps);
            // Sizes the window to the first tab, which holds the welcome step.
            ViewModel.ResizeWizard((ContentControl)((TabItem)_steps.Items[0]).Content);
        }

        /// <summary>The Outlook window the wizard belongs to.</summary>
        public IntPtr OwnerHandle { get; }

        public IActivateWizardVM ViewModel { get; set; }

        public bool? ShowDialog(ActivateWizardStartAt category, ActivationEventType activationEventType, bool bResumePreviousAuthorizations = false,
            List<string> emailsToActivate = null, bool isEmbeddedMode = false)
        {
            // Passes all arguments unchanged to the view model and returns its result.
            return ViewModel.ShowDialog(category, activationEventType, bResumePreviousAuthorizations, emailsToActivate, isEmbeddedMode);
        }

        public void HandleNextButton(object sender, EventArgs e) => ViewModel.HandleNextButton();

        public void OnCloseWindow(object sender, EventArgs e) => ViewModel.OnCloseWindow(sender, e);

        public void HandleEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                ViewModel.OnCloseWindow(sender, e);
        }

        public void HandleSuccess(object sender, EventArgs e) => ViewModel.HandleSuccess(sender, e);

        public void HandleFailure(object sender, EventArgs e) => ViewModel.HandleFailure(sender, e);

        /// <summary>
        /// A timeout first goes to the view model's timeout handling, with these two fixed numbers,
        /// and then takes the same failure path as an error.
        /// </summary>
        public void HandleTimeout(object sender, EventArgs e)
        {
            ((V2ActivateWizardVM)ViewModel).HandleAuthTimeout(40, 12);
            ViewModel.HandleFailure(sender, e);
        }
    }
}
