using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using Microsoft.Office.Interop.Outlook;
using Torletra.Analytics;
using GoogleCustom.Apis.Logging;
using Torletra.Logging;

namespace Torletra
{
    /// <summary>
    /// The add-in's start-up and the undoing of it: the logger, the cancellation token, the
    /// Outlook, network and ribbon group events the handlers in the other parts wait for.
    /// </summary>
    public sealed partial class AddinModule
    {
        private NewMailManager _newMailManager;

        private ApplicationEvents_11_Event OutlookAppEvents => OutlookApp as ApplicationEvents_11_Event;

        /// <summary>Runs once, at AddinInitialize (or from the compose ribbon when Outlook starts without an explorer).</summary>
        private void initializeAddin()
        {
            if (_cancellationTokenSource != null || IsAddinInitializeRunning) return;
            IsAddinInitializeRunning = true;
            try
            {
                // The log file is set up by the config installed beside the add-in (CodeBase: where
                // it is installed, also when it runs from a shadow copy).
                var installed = System.IO.Path.GetDirectoryName(new Uri(typeof(AddinModule).Assembly.CodeBase).LocalPath);
                log4net.Config.XmlConfigurator.ConfigureAndWatch(new System.IO.FileInfo(System.IO.Path.Combine(installed, "Logging", "log4netConfig.xml")));
                if (ApplicationContext.Logger is NullLogger)
                    ApplicationContext.RegisterLogger(new FileLogger());
                _log = ApplicationContext.Logger.ForType<AddinModule>();
                _cancellationTokenSource = new CancellationTokenSource();
                // The options name the servers, so they are read (by OptionsManager's type
                // initializer, once) before any account is loaded.
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OptionsManager).TypeHandle);
                AnalyticsManager.Initialize();
                InternetConnectionManager.Initialize();

                _inspectors = OutlookApp.Inspectors;
                _inspectors.NewInspector += wrapInspector;
                _explorers = OutlookApp.Explorers;
                _explorers.NewExplorer += wrapExplorer;
                foreach (var explorer in _explorers.Cast<Explorer>())
                    wrapExplorer(explorer);
                if (OutlookAppEvents != null)
                    OutlookAppEvents.Quit += addinModuleQuit;

                // New mail is scanned through Redemption, which binds to the session's MAPI object.
                initMainThreadMapi();
                _newMailManager = new NewMailManager();
                if (OutlookAppEvents != null)
                    OutlookAppEvents.NewMailEx += newMailEx;
                _newMailManager.Start(_cancellationTokenSource.Token);

                NetworkChange.NetworkAddressChanged += networkChangeNetworkAddressChanged;
                NetworkChange.NetworkAvailabilityChanged += networkChangeNetworkAvailabilityChanged;
                adxInspectorReadGroup.PropertyChanging += AdxInspectorReadGroupOnPropertyChanging;
                adxExplorerReadGroup.PropertyChanging += AdxExplorerReadGroupOnPropertyChanging;
                adxExplorerTorletraGroupSettings.PropertyChanging += AdxExplorerTorletraGroupSettingsOnPropertyChanging;

                refreshNetworkAndInternetAvailable(TimeSpan.Zero);
            }
            finally
            {
                IsAddinInitializeRunning = false;
            }
        }

        private void newMailEx(string entryIdCollection) => _newMailManager.adxOutlookEvents_NewMailEx(this, entryIdCollection);

        private void ShutdownEventHandlers()
        {
            NetworkChange.NetworkAddressChanged -= networkChangeNetworkAddressChanged;
            NetworkChange.NetworkAvailabilityChanged -= networkChangeNetworkAvailabilityChanged;
            adxInspectorReadGroup.PropertyChanging -= AdxInspectorReadGroupOnPropertyChanging;
            adxExplorerReadGroup.PropertyChanging -= AdxExplorerReadGroupOnPropertyChanging;
            adxExplorerTorletraGroupSettings.PropertyChanging -= AdxExplorerTorletraGroupSettingsOnPropertyChanging;
            if (_inspectors != null) _inspectors.NewInspector -= wrapInspector;
            if (_explorers != null) _explorers.NewExplorer -= wrapExplorer;
            if (OutlookAppEvents != null)
            {
                OutlookAppEvents.Quit -= addinModuleQuit;
                OutlookAppEvents.NewMailEx -= newMailEx;
            }
            lock (_wrappedInspectorsOrExplorersSyncRoot)
            {
                foreach (var wrapper in _wrappedInspectorsOrExplorers.Values.ToList())
                    wrapper.Dispose();
                _wrappedInspectorsOrExplorers.Clear();
            }
        }
    }
}
