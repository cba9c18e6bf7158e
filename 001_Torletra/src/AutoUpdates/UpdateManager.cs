using System;
using System.Threading;
using GoogleCustom.Apis.Logging;
using System.Threading.Tasks;
using Torletra.AutoUpdates.Models;
using Torletra.Pipelines;
using Torletra.Pipelines.Messages;
using Torletra.Util;

namespace Torletra.AutoUpdates
{
    /// <summary>
    /// Reads the client configuration from the accounts service now and then: it applies its
    /// features and tells the add-in whether a newer version is out. A forced check (the event
    /// set) always reports, a timed one only when an update is there.
    /// </summary>
    public class UpdateManager
    {
        private readonly ILogger _log = ApplicationContext.Logger.ForType<UpdateManager>();

        public static UpdateManager Instance { get; } = new UpdateManager();

        /// <summary>The user's answer to the last update offer; null until asked.</summary>
        public bool? InstallAccepted { get; private set; }

        public void StartUpdateMonitor(CancellationToken token, UpdateSettings settings, WaitHandle exitWaitHandle,
            EventWaitHandle forceCheck, Action<bool, string, string> checkedForUpdates)
        {
            // "Never" (a negative number of hours) leaves only the checks the user asks for.
            var never = settings?.MinimumUpdateFrequencyHours < 0;
            var interval = never ? Timeout.InfiniteTimeSpan : TimeSpan.FromHours(Math.Max(1, settings?.MinimumUpdateFrequencyHours ?? 0));
            Task.Run(async () =>
            {
                var handles = new[] { exitWaitHandle, token.WaitHandle, forceCheck };
                var signalled = never ? WaitHandle.WaitAny(handles) : WaitHandle.WaitTimeout;
                while (signalled == WaitHandle.WaitTimeout || signalled == 2)
                {
                    var forced = signalled == 2;
                    if (forced) forceCheck.Reset();
                    try
                    {
                        var msg = new UserSettingsMsg { UserSettingsCollection = ApplicationContext.UserSettingsCollection };
                        var response = await LoadUserSettingsMany.Accounts(msg, nameof(UpdateManager)).ClientConfig().ExecuteAsync().ConfigureAwait(false);
                        ApplicationContext.ClientConfig = new ClientConfig(response);
                        var hasUpdates = response?.VersionInfo?.NeedsUpdate == true;
                        if (hasUpdates || forced)
                            checkedForUpdates(hasUpdates, Utils.GetAssemblyFileVersion(), response?.VersionInfo?.LatestVersion);
                    }
                    catch (Exception ex)
                    {
                        _log.Info("UpdateManager: the client configuration could not be read. {0}", ex.Message);
                    }
                    signalled = WaitHandle.WaitAny(handles, interval);
                }
            }, token);
        }

        /// <summary>
        /// Records the user's answer. The service names no installer to fetch, so an accepted
        /// update is left to the installer the organisation deploys.
        /// </summary>
        public void ClientInstallChoice(bool install)
        {
            InstallAccepted = install;
            _log.Info("UpdateManager: the user {0} the update.", install ? "accepted" : "declined");
        }
    }
}
