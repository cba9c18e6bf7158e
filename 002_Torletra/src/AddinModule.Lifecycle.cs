/*
 * Hosts the Outlook add-in's lifecycle: the constructor sets process-wide TLS, certificate, DNS,
 * UI-culture and unhandled-exception hooks, and ribbon, key and error events are handled here.
 * Inspector and explorer windows are tracked as wrappers in one Guid-keyed map guarded by a lock;
 * each wrapper removes itself through its Closed event. Work posted with SendMessage arrives in
 * AddinModule_OnSendMessage, which dispatches on the message id to update, DLP, onboarding, MAPI
 * and Titus handlers. Shutdown saves options, signals ExitWaitHandle and cancels the shared token
 * so the update and DLP monitors started from here stop, then releases timers, forms, handlers and
 * Redemption before forcing garbage collection and flushing the log.
 */
using AddinExpress.MSO;
using AddinExpress.OL;
using GoogleCustom.Apis.Http;
using GoogleCustom.Apis.Logging;
using Microsoft.Office.Interop.Outlook;
using Redemption;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Torletra.AutoUpdates;
using Torletra.COMWrappers;
using Torletra.DataLossPrevention;
using Torletra.Extensibility;
using Torletra.Forms;
using Torletra.Forms.Wpf;
using Torletra.Forms.Wpf.Activation;
using Torletra.Forms.Wpf.Activation.Wizard;
using Torletra.Json.Outlook;
using Torletra.Properties;
using Torletra.Util;
using Torletra.WinAPI;
using Timer = System.Timers.Timer;
using WinFormsAppication = System.Windows.Forms.Application;
using Torletra.Analytics;
using Torletra.Analytics.Model;
using Torletra.Analytics.Client;
using Exception = System.Exception;
using Application = System.Windows.Forms.Application;

#pragma warning disable CA1416

namespace Torletra
{
   public sealed partial class AddinModule : ADXAddinModule
   {
      /// <summary>
      /// One App instance is created with the module and lives as long as it does.
      /// </summary>
      private App App { get; } = new App();

      /// <summary>
      /// Per-mail state keyed by string; shutdown clears it.
      /// </summary>
      internal readonly Dictionary<string, TorletraState> MailItemStates = new Dictionary<string, TorletraState>();

      internal readonly List<Timer> Timers = new List<Timer>();

      internal readonly List<System.Threading.Timer> ThreadTimers = new List<System.Threading.Timer>();

      internal readonly List<System.Windows.Forms.Timer> FormTimers = new List<System.Windows.Forms.Timer>();

      /// <summary>
      /// Guards every lookup-then-add on _wrappedInspectorsOrExplorers, so two callers cannot
      /// create two wrappers for the same window.
      /// </summary>
      private readonly object _wrappedInspectorsOrExplorersSyncRoot = new object();

      /// <summary>
      /// Keyed by each wrapper's Id; entries are added in GetInspectorWrapper and
      /// GetExplorerWrapper and removed in wrapperClosed.
      /// </summary>
      private readonly Dictionary<Guid, WrapperBase> _wrappedInspectorsOrExplorers =
         new Dictionary<Guid, WrapperBase>();

      /// <summary>
      /// Stays 1 unless the monitor DPI read during ribbon load is above 96.
      /// </summary>
      internal float ScaleFactor = 1;

      /// <summary>
      /// Starts at construction time.
      /// </summary>
      public DateTime DlpRulesRefreshedAt = DateTime.Now;
      private readonly object _lockExplorerFormVisible = new object();
      /// <summary>
      /// These three handles are named, auto-reset and start unsignaled, so a process that opens
      /// them by the same name can wait on them; each Set releases one waiter and resets.
      /// TitusCalling sets the error and fail-fast handles.
      /// </summary>
      public EventWaitHandle titusCustomActionWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset, "Torletra.TitusCustomActionOnSend");
      public EventWaitHandle titusCustomActionErrorWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset, "Torletra.TitusCustomActionOnSendError");
      public EventWaitHandle titusCustomActionFailFastWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset, "Torletra.TitusCustomActionOnSendFailFast");
      /// <summary>
      /// Thread-safe queue of outgoing messages; it is drained when a SendMessageQueued message
      /// reaches the main thread.
      /// </summary>
      internal readonly ConcurrentQueue<MessageContext> MessageQueue = new ConcurrentQueue<MessageContext>();

      private readonly object _messageTasksLock = new object();
      private readonly List<Task<MessageContext>> _messageTasks = new List<Task<MessageContext>>();

      private readonly TorletraTransientErrorDetectionStrategy transientErrorDetection = new TorletraTransientErrorDetectionStrategy();

      /// <summary>
      /// Initial and maximum count of 1, so at most one caller holds it at a time.
      /// </summary>
      private readonly SemaphoreSlim updateInternetAvailableLock = new SemaphoreSlim(1, 1);
      private readonly Stopwatch explorerSelectionChangeStopWatch = new Stopwatch();

      public AddinModule()
      {
         NativeMethods.DisableClickSounds();
         // Replaces the process-wide protocol list with TLS 1.2 and 1.3 only, affecting every
         // ServicePointManager-based connection in the Outlook process.
         ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
         // Added with +=, so it runs alongside any other validation callback registered in the
         // process.
         ServicePointManager.ServerCertificateValidationCallback += CertificateValidationCallback;

         try
         {
            ServicePointManager.EnableDnsRoundRobin = true;
            // 60000 ms, so cached DNS answers are refreshed about once a minute.
            ServicePointManager.DnsRefreshTimeout = 60000;
         }
         catch (NotImplementedException)
         {
            // Mono has neither setting; addresses are then resolved as its runtime does.
         }


         // Runs before InitializeComponent, so localized resources read while the components are
         // built already see the Outlook UI culture.
         if (RegistryHelper.Isi18nEnabled())
         {
            UiCultureManager.SetGlobalUiCulture(RegistryHelper.GetOutlookUiCulture());
         }
         // Visual styles only apply to controls created after this call, so it must precede
         // InitializeComponent.
         WinFormsAppication.EnableVisualStyles();

         InitializeComponent();

         // Registration happens for the current user only.
         RegisterForAllUsers = false;

         // ensure we handle WinForm thread exceptions
         WinFormsAppication.ThreadException += applicationThreadException;
         // These hooks plus the WinForms ThreadException hook route otherwise unhandled exceptions
         // to logging and error reporting.
         AppDomain.CurrentDomain.UnhandledException += currentDomainUnhandledException;
         TaskScheduler.UnobservedTaskException += taskSchedulerUnobservedTaskException;
      }

      private void InitializeRibbonState()
      {
         try
         {
            _log.Debug($"Registry key HideRibbons is {ShouldHideRibbons}");
            _log.Debug($"Registry key EnableTitusIntegration is {IsTitusMode}");
            // When hiding, both the compose tab and the inline-response tab are made invisible and
            // their Ribbons value reset to its default; errors are logged and never thrown to the
            // caller.
            if (ShouldHideRibbons)
            {
               _log.Debug("HideRibbons registry key found with value true - Hiding Torletra Ribbons");
               adxInspectorComposeTab.Visible = false;
               adxInspectorComposeTab.Ribbons = default(ADXRibbons);
               adxExplorerInlineResponseTab.Visible = false;
               adxExplorerInlineResponseTab.Ribbons = default(ADXRibbons);
            }
         }
         catch (Exception ex)
         {
            _log.Error("InitializeRibbonState", ex);
         }
      }

      private static bool CertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
      {
         // Accepts only certificates with no policy errors; in every other case it logs
         // diagnostics and returns false, failing the connection.
         if (sslPolicyErrors == SslPolicyErrors.None)
            return true;
         
         try
         {
            var cert2 = certificate as X509Certificate2;
            if (cert2 != null)
            {
               // SslPolicyErrors is a flags value, so a combination such as
               // RemoteCertificateChainErrors plus RemoteCertificateNameMismatch matches none of
               // the single values and is reported as "UnknownSslError".
               var sslPolicyErrorsString = sslPolicyErrors == SslPolicyErrors.RemoteCertificateChainErrors
                                              ? "RemoteCertificateChainErrors"
                                              : sslPolicyErrors == SslPolicyErrors.RemoteCertificateNameMismatch
                                              ? "RemoteCertificateNameMismatch"
                                              : sslPolicyErrors == SslPolicyErrors.RemoteCertificateNotAvailable
                                              ? "RemoteCertificateNotAvailable"
                                              : sslPolicyErrors == SslPolicyErrors.None ? "None" : "UnknownSslError";

               ApplicationContext.Logger.Debug("CertError: {0}", sslPolicyErrorsString);

               // Logs each chain element and each of its status entries so the failing link of the
               // chain can be found in the log.
               for (var i = 0; i < chain.ChainElements.Count; i++)
               {
                  var element = chain.ChainElements[i];
                  if (element != null)
                  {
                     X509Certificate2 ccert = element.Certificate;
                     ApplicationContext.Logger.Debug("ChainElement[{0}]: \nInformation-{1}\nCert-{2}\n", i,
                                                     element.Information, ccert);
                     for (var ii = 0; ii < element.ChainElementStatus.Length; ii++)
                     {
                        X509ChainStatus status = element.ChainElementStatus[ii];
                        ApplicationContext.Logger.Debug("ChainStatus[{0}]: Status-{2} Information-{1}", ii,
                                                        status.StatusInformation, status.Status);
                     }
                  }
               }
            }
         }
         catch (Exception ex) 
         { 
            // A failure while logging is recorded but still falls through to return false.
            ApplicationContext.Logger.Info("CertificateValidationCallback", ex); 
         }

         return false;
      }

      private void taskSchedulerUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
      {
         if (e != null)
         {
            // Marking the exception observed keeps the runtime from escalating it; only the first
            // inner exception of the aggregate is logged.
            e.SetObserved();

            if (e.Exception?.InnerException != null)
            {
               _log?.Error("taskSchedulerUnobservedTaskException", e.Exception.InnerException);
            }
         }
      }

      /// <summary>
      /// Null if the running add-in module is not an AddinModule.
      /// </summary>
      public static AddinModule CurrentInstance => ADXAddinModule.CurrentInstance as AddinModule;

      /// <summary>
      /// Null when the host application is not Outlook.
      /// </summary>
      public _Application OutlookApp => HostApplication as _Application;

      /// <summary>
      /// Cached after the first non-null session; while RdoSession returns null, ??= stores null
      /// and the next access tries again.
      /// </summary>
      private RDOSession MainThreadRdoSession => mainThreadRdoSession ??= RdoSession;

      /// <summary>
      /// Builds a new RDOSession on every call, attached to the shared MAPIOBJECT captured by
      /// initMainThreadMapi; until that has run it returns null.
      /// </summary>
      public static RDOSession RdoSession
      {
         get
         {
            // Same lock as initMainThreadMapi, so a session never sees the MAPI object while it is
            // being replaced.
            lock (MainThreadMapiobjectLock)
            {
               if (MainThreadMapiobject != null)
               {
                  RDOSession rdoSession = RedemptionLoader.new_RDOSession();
                  rdoSession.MAPIOBJECT = MainThreadMapiobject;
                  return rdoSession;
               }

               return null;
            }
         }
      }

      public SynchronizationContext UiContext { get; private set; }

      internal bool? IsInternetAvailable { get; private set; }

      /// <summary>
      /// Gets the current user settings
      /// </summary>
      public static UserSettingsCollection UserSettingsCollection => ApplicationContext.UserSettingsCollection;

      #region Event Handlers

      private void AdxInspectorReadGroupOnPropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
      {
         // A caption change invalidates every custom control in the group so each one repaints
         // with the new text.
         if (e.PropertyType == ADXRibbonControlPropertyType.Caption)
         {
            var rg = sender as ADXRibbonGroup;
            foreach (ADXRibbonCustomControl control in rg?.Controls)
               control.Invalidate();
         }
      }

      private void AdxExplorerReadGroupOnPropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
      {
         if (e.PropertyType == ADXRibbonControlPropertyType.Caption)
         {
            var rg = sender as ADXRibbonGroup;
            foreach (ADXRibbonCustomControl control in rg?.Controls)
               control.Invalidate();
         }

         // A visibility change also refreshes the explorer reading UI.
         if (e.PropertyType == ADXRibbonControlPropertyType.Visible)
         {
            RefreshExplorerReadUi();
         }
      }

      private void AdxExplorerTorletraGroupSettingsOnPropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
      {
         if (e.PropertyType == ADXRibbonControlPropertyType.Caption)
         {
            // The caption Outlook asks for is overridden with the localized settings caption.
            e.Value = Resources.SettingsCaption;
         }
      }

      public override IContainer GetContainer()
      {
         // Creates the component container lazily on first request and reuses it after that.
         return components ??= new Container();
      }

      /// <summary>
      /// Handles adding addin to the registry
      /// </summary>
      /// <param name="t">Type of the addin</param>
      [ComRegisterFunction]
      public static void AddinRegister(Type t)
      {
         // Called during COM registration of the assembly; the unregister function below reverses
         // it.
         ADXRegister(t);
      }

      /// <summary>
      /// Handles removing addin from the registry
      /// </summary>
      /// <param name="t">Type of the addin</param>
      [ComUnregisterFunction]
      public static void AddinUnregister(Type t)
      {
         ADXUnregister(t);
      }

      private void AddinModule_OnRibbonBeforeLoad(object sender, ADXRibbonBeforeLoadEventArgs e)
      {
         Debug.WriteLine("OnRibbonBeforeLoad: " + e.RibbonId);
         Explorers outlookExplorers = null;
         int numberOfExplorers = 0;
         try
         {
            _dpi = DPI.GetDpiDeviceMonitor();
            // At or below 96 DPI ScaleFactor stays at its default of 1.
            if (_dpi > 96)
            {
               ScaleFactor = _dpi / 96;
            }
            _log?.Info("Display ScaleFactor: {0} Dpi: {1}", ScaleFactor, _dpi);
            outlookExplorers = OutlookApp.Explorers;
            if (outlookExplorers != null)
            {
               numberOfExplorers = outlookExplorers.Count;
            }

            // When a compose ribbon loads while no explorer exists, the initialize and
            // startup-complete handlers are run here, so the module is set up before the compose
            // window is wrapped.
            if (e.RibbonId == "Microsoft.Outlook.Mail.Compose")
            {
               if (numberOfExplorers == 0)
               {
                  addinModuleAddinInitialize(this, EventArgs.Empty);
                  addinModuleAddinStartupComplete(this, EventArgs.Empty);
               }
                  
               // forceAdd is true, so the wrapper is created for the active inspector even
               // if it is not yet tracked.
               GetInspectorWrapper(OutlookApp.ActiveInspector(), true, true);
            }

            // This is the fix for compatibility with Outlook 2010.
            if (base.HostMajorVersion < 15 && e.RibbonId == "Microsoft.Outlook.Explorer")
            {
               var xml = e.Xml;
               var startIndex = xml.IndexOf("<contextualTabs>", StringComparison.Ordinal);
               // The closing tag is 17 characters long; if it is absent LastIndexOf gives -1 and
               // endIndex becomes 16, but startIndex is then also -1, so the check below skips the
               // edit.
               var endIndex =  xml.LastIndexOf("</contextualTabs>", StringComparison.Ordinal) + "</contextualTabs>".Length;

               if (startIndex > -1 && endIndex > startIndex)
               {
                  e.Xml = xml.Remove(startIndex, endIndex - startIndex);
               }
            }
         }
         catch (Exception ex) 
         { 
            _log?.Error("OnRibbonBeforeLoad", ex); 
         }
         finally
         {
            // The Explorers collection is a COM object, so it is released whether or not the
            // ribbon work succeeded.
            if (outlookExplorers != null)
               COMHelper.ReleaseComObject(outlookExplorers);
         }
      }

      private void AddinModule_OnKeyDown(object sender, ADXKeyDownEventArgs e)
      {
         if (e.VirtualKey == 9) // This is the tab key.
         {
            // When the explorer form is active but does not hold focus, Tab moves focus into its
            // browser and Handled stops Outlook from also acting on the key.
            if (adxOlExplorerFormsCollection?.GetCurrentForm() is olExplorerForm form &&
                form.Active &&
                !form.ContainsFocus)
            {
               if (form.Browser != null)
               {
                  form.Invalidate();
                  form.Browser.Focus();
                  e.Handled = true;
               }
            }
         }
      }

      private void AddinModule_OnError(ADXErrorEventArgs e)
      {
         if (e != null)
         {
            // Marked handled first so Add-in Express does not apply its own handling, even if
            // logging below fails.
            e.Handled = true;
            if (e.ADXError != null)
            {
               try
               {
                  _log.Error("AddinModuleOnError", e.ADXError, "Unhandled Exception occured in the AddinModule.");

                  // An inner AccessViolationException is logged but not sent to error reporting.
                  if (e.ADXError?.InnerException is AccessViolationException) return;

                  DoErrorReport(e.ADXError);
               }
               catch (Exception ex)
               {
                  _log.ErrorNoTrack("AddinModuleOnErrorOriginal", e.ADXError);
                  _log.ErrorNoTrack("AddinModuleOnErrorFatal", ex);
               }
            }
         }
      }

      private void addinModuleAddinInitialize(object sender, EventArgs e)
      {
         try
         {
            initializeAddin();
         }
         catch ( Exception ex ) { _log?.Error(ex); }
      }

      private void wrapInspector(Inspector inspector)
      {
         GetInspectorWrapper(inspector, true, true);
      }

      /// <summary>
      /// inspector may be a window handle (IntPtr), matched against each wrapper's InspectorHwnd,
      /// or a COM object, matched by reference against the wrapped inspector; a new wrapper is only
      /// created for an Inspector object whose active window handle is non-zero. Any exception is
      /// logged and the wrapper found so far, possibly null, is returned.
      /// </summary>
      internal InspectorWrapper GetInspectorWrapper(object inspector, bool addIfNotExist = true, bool forceAdd = false)
      {
         InspectorWrapper inspectorWrapper = null;
         if (inspector == null)
            return null;

         try
         {
            lock (_wrappedInspectorsOrExplorersSyncRoot)
            {
               if (inspector is IntPtr ptr)
                  inspectorWrapper = (_wrappedInspectorsOrExplorers.Values.FirstOrDefault(w => w is InspectorWrapper i && i.InspectorHwnd == ptr) as InspectorWrapper);
               else
                  inspectorWrapper = (_wrappedInspectorsOrExplorers.Values.FirstOrDefault(w => w.InnerExplorerOrInspector == inspector) as InspectorWrapper);

               if (inspectorWrapper == null && addIfNotExist)
               {
                  if (inspector is Inspector inspector2)
                  {
                     // A second lookup by window handle finds a window already wrapped through a
                     // different COM reference, so one window never gets two wrappers.
                     var hWnd = COMHelper.GetActiveWindowHandle(inspector2);
                     if (hWnd != IntPtr.Zero)
                     {
                        // we have the unique HWND
                        if (!forceAdd && InspectorWrapper.IsInspectorClosed(hWnd))
                           return null;

                        inspectorWrapper = _wrappedInspectorsOrExplorers.Values.OfType<InspectorWrapper>()
                           .FirstOrDefault(w => w.InspectorHwnd == hWnd);

                        if (inspectorWrapper == null)
                        {
                           // Without forceAdd, the wrapper is built for the currently
                           // active inspector, not for the one passed in.
                           var newInspector = forceAdd ? inspector2 : OutlookApp.ActiveInspector();
                           if (newInspector != null)
                           {
                              inspectorWrapper = new InspectorWrapper(newInspector);
                              // The wrapper removes itself from the map through wrapperClosed when
                              // its window closes.
                              inspectorWrapper.Closed += wrapperClosed;
                              _wrappedInspectorsOrExplorers[inspectorWrapper.Id] = inspectorWrapper;
                           }
                        }
                     }
                  }
               }
            }
         }
         catch (Exception ex)
         {
            _log?.Info("GetInspectorWrapper", ex);
         }
         return inspectorWrapper;

      }

      private void wrapExplorer(Explorer explorer)
      {
         GetExplorerWrapper(explorer, true);
      }

      /// <summary>
      /// Explorers are matched by reference only; a new wrapper is added only for an Explorer
      /// object when addIfNotExist is true, and exceptions are logged with null or the found
      /// wrapper returned.
      /// </summary>
      internal ExplorerWrapper GetExplorerWrapper(object explorer, bool addIfNotExist = true)
      {
         if (explorer == null)
            return null;

         ExplorerWrapper explorerWrapper = null;

         try
         {
            lock (_wrappedInspectorsOrExplorersSyncRoot)
            {
               explorerWrapper = (_wrappedInspectorsOrExplorers.Values.FirstOrDefault(w => w.InnerExplorerOrInspector == explorer) as ExplorerWrapper);

               if (explorerWrapper == null && addIfNotExist)
               {
                  if (explorer is Explorer exp)
                  {
                     explorerWrapper = new ExplorerWrapper(exp);
                     explorerWrapper.Closed += wrapperClosed;
                     _wrappedInspectorsOrExplorers[explorerWrapper.Id] = explorerWrapper;
                  }
               }
            }
         }
         catch (Exception ex)
         {
            _log?.Info("GetExplorerWrapper", ex);
         }
         return explorerWrapper;

      }

      /// <summary>
      /// Drops the closed wrapper from the map; an id that is not present is ignored.
      /// </summary>
      private void wrapperClosed(Guid id)
      {
         if (_wrappedInspectorsOrExplorers.ContainsKey(id))
         {
            _wrappedInspectorsOrExplorers.Remove(id);
         }
      }

      private void addinModuleAddinStartupComplete(object sender, EventArgs e)
      {
         Debug.WriteLine("AddinStartupComplete started - {0}:{1,4}", DateTime.Now.Second, DateTime.Now.Millisecond);

         // Both timing lines print second and millisecond only, so they measure startup duration
         // and not when it happened.
         initializeTorletra();

         Debug.WriteLine("AddinStartupComplete finished - {0}:{1,4}", DateTime.Now.Second, DateTime.Now.Millisecond);
      }

      private void addinModuleAddinBeginShutdown(object sender, EventArgs e)
      {
         addinModulePerformShutdown(false);
      }

      /// <summary>
      /// isAppExiting is true only when Outlook itself is quitting; that case also stops the image
      /// animation thread and flushes analytics.
      /// </summary>
      private void addinModulePerformShutdown(bool isAppExiting)
      {
         try
         {
            OptionsManager.SaveOptionsToRegistry();
            RegistryHelper.EnableTorletraAddin();

            // The exit handle and the token are the ones passed to the update and DLP monitors, so
            // signalling them first lets those background loops stop before the rest is torn down.
            ExitWaitHandle.Set();

            _cancellationTokenSource?.Cancel();

            ShutdownAnimationThread(isAppExiting);
            shutdownAllTimers();
            shutdownFormComponents();

            MailItemStates?.Clear();
            ShutdownEventHandlers();
            shutdownRedemption(isAppExiting);
            ImageManager.FreeResources();
            if (isAppExiting)
            {
               Analytics.Client.Analytics.Client.Flush();
            }
         }
         catch (Exception ex)
         {
            _log.ErrorNoTrack("AddinModule.AddinBeginShutdown", ex);
         }
         finally
         {
            // The second collect-and-wait pass frees objects that only became unreachable once
            // finalizers from the first pass had run.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // Flushed last so entries written during shutdown reach the log.
            ApplicationContext.FlushLog4Net();
         }
      }

      private void addinModuleQuit()
      {
         _log?.Info("AddinModule_Quit - Outlook is shutting down.");
         addinModulePerformShutdown(true);
      }

      /// <summary>
      /// Runs as async void, so every awaited case stays inside the try and its exceptions are
      /// logged instead of escaping.
      /// </summary>
      private async void AddinModule_OnSendMessage(object sender, ADXSendMessageEventArgs e)
      {
         try
         {
            switch (e.Message)
            {
               case (int)AddinModuleMessages.RefreshExplorerFormVisibility:
                  // Call this asynchronously so it does not cause a deadlock b/w Main thread and mapi thread
                  await refreshExplorerFormVisibility();
                  break;
               case (int)AddinModuleMessages.ActivateOnboarding:
                  activateOnboarding(e.WParam);
                  break;
               case (int)AddinModuleMessages.RefreshActiveExplorerForm:
                  refreshActiveExplorerForm();
                  break;
               case (int)AddinModuleMessages.SendMessageQueued:
                  processMessageQueue();
                  break;
               case (int)AddinModuleMessages.SendMessageFinished:
                  ProcessFinishedMessageTasks();
                  break;
               case (int)AddinModuleMessages.RunUpdate:
                  // Update and DLP monitors get the shared cancellation token and ExitWaitHandle,
                  // which shutdown cancels and sets.
                  UpdateManager.Instance.StartUpdateMonitor(_cancellationTokenSource.Token, OptionsManager.UpdateSettings, ExitWaitHandle, ForceAutoUpdate, checkForUpdates);
                  break;
               case (int)AddinModuleMessages.RunDlpUpdate:
                  DlpManager.Instance.StartDlpUpdateMonitor(_cancellationTokenSource.Token, ExitWaitHandle, refreshDlpRulesMainThread);
                  break;
               case (int)AddinModuleMessages.RefreshDlpRules:
                  refreshDlpRules();
                  break;
               case (int)AddinModuleMessages.RefreshUserSettings:
                  await RefreshUserSettings(null);
                  break;
               case (int)AddinModuleMessages.InitMainThreadMapi:
                  initMainThreadMapi();
                  break;
               case (int)AddinModuleMessages.TitusCalling:
                  // WParam carries the inspector window handle and LParam an unmanaged options
                  // block that TitusCalling frees.
                  TitusCalling(e.WParam, e.LParam);
                  break;
               case (int)AddinModuleMessages.ActivateOnboardingEmbedded:
                  activateOnboardingEmbedded(e.WParam);
                  break;
            }
         }
         catch (Exception ex)
         {
            _log?.Error("AddinModule_OnSendMessage", ex);
         }
      }

      private void activateOnboardingEmbedded(nint contextualEmailPointer)
      {
         try
         {
            // WParam must point to a null-terminated UTF-16 string holding the email address.
            var currentEmailAddress = Marshal.PtrToStringUni(contextualEmailPointer);
            var activationWizard = GetBrandedActivateWizard();
            activationWizard.ShowDialog(ActivateWizardStartAt.ContextualAuthorization, ActivationEventType.Auth_Application_Started, false, new List<string>{ currentEmailAddress }, true);
            UserSettingsOutlook currentUserSettings = UserSettingsCollection.GetUserSettings(currentEmailAddress, true);
            // The analytics event records whether settings were found for that address.
            AnalyticsManager.TrackActivationWizardEvent(currentUserSettings, ActivationEventName.AuthApplicationStarted, currentUserSettings != null, ActivationSource.ContextualAuthorization);
         }
         catch (Exception e)
         {
            _log?.Error("activateOnboardingEmbedded", e);
         }
      }

      /// <summary>
      /// Called from the Titus add-in to send the message of the given inspector with the given options
      /// </summary>
      public void TitusCalling(nint inspectorHandle, nint titusOptions)
      {
         _log?.Debug("Invoked from Titus Add-in. Calling context: " + AppDomain.CurrentDomain.FriendlyName);

         // The options are copied into a managed struct, then the unmanaged block is freed here,
         // so the sender must allocate it with AllocHGlobal and must not touch or free it
         // afterwards.
         var _titusOptions = Marshal.PtrToStructure<TitusEncryptOptions>(titusOptions);

         Marshal.FreeHGlobal(titusOptions);

         // The lookup passes addIfNotExist as false, so only an inspector that was
         // already wrapped under this window handle is found.
         var _inspectorWrapper = GetInspectorWrapper(inspectorHandle, false);
         // With no wrapped compose window for the handle, the error handle is signalled and
         // nothing is sent.
         if (_inspectorWrapper == null)
         {
            _log?.Info("Titus: no compose window is wrapped under the handle it sent.");
            this.titusCustomActionErrorWaitHandle.Set();
            return;
         }
         _inspectorWrapper.IsTitusMode = true;
         // The custom action asks for this mail to be encrypted, whatever the Send Secure toggle shows.
         _inspectorWrapper.State.IsTorletraOn = true;

         _inspectorWrapper.State.IsExpandedWatermarking = _titusOptions.EnableWatermarking;
         _inspectorWrapper.State.IsForwardDisabled = _titusOptions.PreventForwarding;
         _inspectorWrapper.State.IsNoAuth = _titusOptions.EnableOneClick;
         // The expiration is only set when the options carry one; otherwise the state keeps its
         // previous value.
         if (_titusOptions.ExpirationDate.HasValue)
         {
            // Outlook sends dates in local time converted to UTC.  To be consistent, we indicate DateTimeKind.Utc
            _inspectorWrapper.State.ExpirationEnd = DateTime.SpecifyKind(_titusOptions.ExpirationDate.Value, DateTimeKind.Utc); 
         }

         var cancel = false;
         // The send runs synchronously on this thread; afterwards ExitFast signals the fail-fast
         // handle, Error or any other reason signals the error handle, and a null reason signals
         // neither.
         _inspectorWrapper.ItemSend(ref cancel);
         if (_inspectorWrapper.ItemSendExitReason != null)
         {
            switch (_inspectorWrapper.ItemSendExitReason.Value)
            {
               case ItemSendExitReason.ExitFast:
                  this.titusCustomActionFailFastWaitHandle.Set();
                  break;
               case ItemSendExitReason.Error:
               default:
                  this.titusCustomActionErrorWaitHandle.Set();
                  break;
            }
         }
      }

      private void initMainThreadMapi()
      { 
         _NameSpace session = null;
         try
         {
            _log?.Debug("initMainThreadMapi Initializing MAPIOBJECT START");

            // The MAPI object is swapped under the lock that RdoSession reads it with; if Outlook
            // has no session the previous value is kept.
            lock (MainThreadMapiobjectLock)
            {
               session = OutlookApp.Session;
               if (session != null)
               {
                  MainThreadMapiobject = session.MAPIOBJECT;
               }
            }
         }
         catch (Exception ex)
         {
            _log?.Error("initMainThreadMapi", ex);
         }
         finally
         {
            // Only the Namespace wrapper is released; the MAPIOBJECT taken from it stays in
            // MainThreadMapiobject for later RDO sessions.
            if (session != null)
               COMHelper.ReleaseComObject(session);

            _log?.Debug("initMainThreadMapi Initializing MAPIOBJECT END");
         }
      }

      #endregion Event Handlers

      #region Unhandled Exception handlers

      private void currentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
      {
         if (e != null)
         {
            // ExceptionObject is not always an Exception; then nothing is logged here but error
            // reporting is still called.
            var ex = e.ExceptionObject as Exception;
            try
            {
               if (ex != null)
               {
                  _log?.Error("currentDomainUnhandledException", ex);
               }
               DoErrorReport(ex);
            }
            catch (Exception exc)
            {
               if (ex != null)
               {
                  _log.ErrorNoTrack("CurrentDomainUnhandledExceptionOriginal", ex);
               }
               _log.ErrorNoTrack("CurrentDomainUnhandledExceptionFatal", exc);
            }
         }
      }

      private void applicationThreadException(object sender, ThreadExceptionEventArgs e)
      {
         if (e != null)
         {
            try
            {
               if (e.Exception != null)
               {
                  _log?.Error("currentDomainUnhandledException", e.Exception);
               }
               DoErrorReport(e.Exception);
            }
            catch (Exception exc)
            {
               if (e.Exception != null)
               {
                  _log.ErrorNoTrack("ApplicationThreadExceptionOriginal", e.Exception);
               }
               _log.ErrorNoTrack("ApplicationThreadExceptionFatal", exc);
            }
         }
      }

      private static void ShutdownAnimationThread(bool isAppExiting)
      {
         // Only on full application exit does this stop ImageAnimator's private static animation
         // thread, read by reflection and aborted if alive.
         if (isAppExiting)
         {
            try
            {
               var tp = typeof(System.Drawing.ImageAnimator);
               var fi = tp.GetField("animationThread", BindingFlags.NonPublic | BindingFlags.Static);
               if (fi != null)
               {
                  var tr = fi.GetValue(null);
                  if (tr is Thread thread && thread.IsAlive)
                  {
                     thread.Abort();
                  }
               }
            }
            catch
            {
            }
         }
      }

      #endregion Unhandled Exception handlers
   }
}
