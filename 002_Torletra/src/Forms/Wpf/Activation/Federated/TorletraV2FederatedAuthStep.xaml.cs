/*
 * Hosts the embedded browser for federated sign-in and turns what it navigates to into wizard
 * events. OnStepActivated blanks the page, has the view model register the federated activation,
 * then navigates to the returned URI. Each completed navigation is checked. A success page hands
 * its cookies and document to the view model before OnSuccess is raised; a failure page records
 * the page HTML and raises OnFailure. Close and copy buttons are handled here too.
 */
using System;
using System.Windows;
using System.Windows.Navigation;
using Torletra.Extensions;
using Torletra.Forms.Wpf.Activation.Wizard;
using Torletra.Services.AccountService;
using System.Threading;
using GoogleCustom.Apis.Logging;
using mshtml;

namespace Torletra.Forms.Wpf.Activation.Federated
{
    public partial class TorletraV2FederatedAuthStep : IFederatedAuthStep
    {
        public event EventHandler OnNext;
        public event EventHandler OnCloseWindow;
        public event EventHandler OnFailure;
        public event EventHandler OnSuccess;

        public FederatedAuthStepViewModel ViewModel
        {
            get => (FederatedAuthStepViewModel)DataContext;
            set => DataContext = value;
        }

        private readonly ILogger _log = ApplicationContext.Logger.ForType<TorletraV2FederatedAuthStep>();

        public TorletraV2FederatedAuthStep()
        {
            InitializeComponent();
            // The view creates its own view model and passes itself as the step, so the view
            // model's RaiseOnNext and RaiseOnCloseWindow calls come back here.
            DataContext = new FederatedAuthStepViewModel(this, this.Dispatcher);
            Browser.Navigated += Browser_Navigated;
            Browser.Loaded += (s, e) =>
            {
                Browser.Focus();
            };
        }

        private void Browser_Navigated(object sender, NavigationEventArgs e)
        {
            try
            {
                // Navigations without a URI are ignored.
                if (e?.Uri?.PathAndQuery == null) return;

                // Suppresses script error dialogs on every navigation; failures are only logged at
                // Info level.
                hideBrowserScriptErrors();

                // Success needs the path and query to end with activation-success, so
                // /x/activation-success matches but /x/activation-success?a=1 does not. Failure
                // only needs activation-failure anywhere in it.
                if (e.Uri.PathAndQuery.EndsWith("activation-success", StringComparison.OrdinalIgnoreCase))
                {
                    var args = ViewModel.SetSetupCompleteArgs(e.Uri, Browser?.Document as DispHTMLDocument);
                    // HandleSuccess runs before OnSuccess is raised with the same arguments.
                    ViewModel.HandleSuccess(this, args);
                    OnSuccess?.Invoke(this, args);
                }
                else if (e.Uri.PathAndQuery.IndexOf("activation-failure",
                             StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    ViewModel.EmailContextToActivate.ActivationAttemptFailed = true;
                    // Reuses any existing completion arguments so the failure details join
                    // whatever was recorded before.
                    var args = ViewModel.StepCompletedArgs ?? (ViewModel.StepCompletedArgs = new StepCompletedEventArgs {EmailAddress = ViewModel.EmailAddress});
                    args.ErrorReason = "Activation redirected to url containing activation-failure.";
                    args.ErrorDetails = (Browser.Document as HTMLDocument)?.body?.outerHTML;
                    _log.Error("Browser_Navigated",string.Format("Reason: {0} Details: {1}",args.ErrorReason,args.ErrorDetails));
                    OnFailure?.Invoke( this,  args);
                }
            }
            catch (Exception ex)
            {
                _log.Error("Browser_Navigated",ex);
            }
        }

        private void hideBrowserScriptErrors()
        {
           try 
           {
                  this.Browser.SetSilent(true);   
           }
           catch (Exception e)
           {
                _log.Info("hideBrowserScriptErrors", e);
           }
        }

        /// <summary>
        /// Only cancellation is caught here. RegisterFederatedActivation logs its own errors and
        /// returns null, in which case the browser is left on the blank page.
        /// </summary>
        public async void OnStepActivated(CancellationToken cancelToken)
        {
            ViewModel.OnStepActivated(cancelToken);
            try
            {
            
                //To Clear The Webpage- as navigate call was overiding previous page with new page
                this.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        Browser.NavigateToString("<html><head></head><body></body></html>");
                    }
                    catch (Exception e)
                    {
                        _log.Info("OnStepActivated-ClearPage",e);
                    }
                },System.Windows.Threading.DispatcherPriority.ApplicationIdle,cancelToken);
            
                // ConfigureAwait(false) lets the rest run off the UI thread, which is why
                // navigation goes back through the Dispatcher.
                EmailAuthState fedAuthState = await ViewModel.RegisterFederatedActivation().ConfigureAwait(false);
                if (fedAuthState != null)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        try
                        {
                            Browser.Navigate(fedAuthState.FederatedActivationUri);
                        }
                        catch (Exception e)
                        {
                            _log.Info("OnStepActivated-NavToFedActivationUri",e);
                        }
                    },System.Windows.Threading.DispatcherPriority.ApplicationIdle,cancelToken);
                }
            }
            catch (OperationCanceledException ex)
            {
                _log.Info("OnStepActivated-Canceled", ex);
            }
        }

        public void RaiseOnNext(object sender, EventArgs e)
        {
            OnNext?.Invoke(sender, e);
        }

        public void RaiseOnCloseWindow(object sender, EventArgs e)
        {
            OnCloseWindow?.Invoke(sender, e);
        }

        public void CloseLabel_OnClick(object sender, RoutedEventArgs e)
        {
            // Raises OnCloseWindow directly with the click's sender and event arguments, as
            // RaiseOnCloseWindow does.
            OnCloseWindow?.Invoke(sender, e);
        }

        private void ButtonCopy_OnClick(object sender, RoutedEventArgs e)
        {
            // Copies only a non-empty address; an empty one leaves the clipboard as it was.
            if (!string.IsNullOrEmpty(ViewModel.EmailContextToActivate.EmailAddress))
                Clipboard.SetText(ViewModel.EmailContextToActivate.EmailAddress);
        }
    }
}
