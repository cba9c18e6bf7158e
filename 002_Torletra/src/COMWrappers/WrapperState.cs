using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Office.Interop.Outlook;
using Torletra.Models;
using Torletra.Json.Outlook;

namespace Torletra.COMWrappers
{
    /// <summary>
    /// Per-window protection options for one draft. Reset, SetDefaults and
    /// DisableStatesWithNoPermissions are applied in that order when the account changes.
    /// </summary>
    public class WrapperState
    {
        public bool IsTorletraOn { get; set; }
        public bool IsNoAuth { get; set; }
        // "dtexpiration" OR 0 DateTime.MinValue
        public DateTime? ExpirationStart { get; set; }
        // "dtnotvalidafter" OR 0 DateTime.MaxValue
        public DateTime? ExpirationEnd { get; set; }
        /// <summary>
        /// Expiration counts as set if either bound is non-null.
        /// </summary>
        public bool IsExpiration => ExpirationStart != null ||  ExpirationEnd != null;
        public bool IsForwardDisabled { get; set; }
        public bool IsWatermarking { get; set; }
        public bool IsExpandedWatermarking { get; set; }
        public bool IsPersistentFileProtection { get; set; }

        /// <summary>
        /// Basically its a regular HTML body comment with a specific tag to hide in the htmlbody;
        /// who also wants to use that tag for other reasons so we need a separate property indicator here.
        /// <para>
        /// <see cref="PersonalIntro"/> will always have a value if <see cref="IsPersonalIntro"/> is true.
        /// </para>
        /// </summary>
        public bool IsPersonalIntro => !string.IsNullOrEmpty(PersonalIntro);
        public string PersonalIntro { get; set; }
        public ComposeType? ComposeType { get; set; }

        /// <summary>
        /// Its alot easier to do a check versus a call to MessageConfig.CanEncrypt
        /// cause there is some redundant code that happens inside MessageConfig.
        /// This is better to do at the Smart Send Validation point and just
        /// do it once honestly.
        /// </summary>
        public bool SkipEventItemSend { get; set; } = false;
        public bool SendImmediately { get; set; } = false;

        /// <summary>
        /// Allows Dlp Ui Event to not fire after event has processed and determined the item should be a secure email.
        /// </summary>
        public bool SkipDlpItemSendEvent { get; set; } = false;

        public BuiltInControl DigitallySignMessage;
        public BuiltInControl EncryptMessage;

        /// <summary>
        /// <para>When SMART SEND MASTER BUTTON IS ON (De-vascularized):
        /// Becomes SecureMode on these circumstances:
        /// 1. If a new email has a 'Send Securely by default' still checked.
        /// 2. If a resumed email has a 'Send Securely by default' still checked.
        /// <para>When SMART SEND MASTER BUTTON IS OFF (Cabbage Patch):
        /// Never becomes SecureMode.  Always relies on a per-email session state
        ///     using Redemption.</para></para></summary>
        public bool? SecureMode { get; set; } 

        /// <summary>
        /// SecureMode is set to false rather than null. DigitallySignMessage and EncryptMessage
        /// must already be assigned, or this throws. IsExpandedWatermarking,
        /// IsPersistentFileProtection and ComposeType are left unchanged.
        /// </summary>
        internal void Reset()
        {
            IsTorletraOn = default;
            IsNoAuth = default;
            ExpirationStart = default;
            ExpirationEnd = default;
            IsForwardDisabled = default;
            IsWatermarking = default;
            PersonalIntro = default;
            SkipEventItemSend = default;
            SendImmediately = default;
            SkipDlpItemSendEvent = default;
            SecureMode = false;
            DigitallySignMessage.Pressed = false;
            EncryptMessage.Pressed = false;
        }

        /// <summary>
        /// Only clears options the account may not use; it never turns anything on. If protection
        /// ends up off, every option is reset.
        /// </summary>
        public void DisableStatesWithNoPermissions(UserSettingsOutlook userSettings)
        {
            // This check is universal to all Torletra behaviors
            IsTorletraOn = IsTorletraOn && (userSettings != null && COMHelper.CanSetPermission("CanCreatePolicies", userSettings) && userSettings.CanUseTorletra);

            // Do the rest if in here but collapse the encryption options
            if (IsTorletraOn)
            {
                IsNoAuth = IsNoAuth && COMHelper.CanSetPermission("no-auth", userSettings);
                if (IsExpiration && !COMHelper.CanSetPermission("expire", userSettings))
                {
                    // The start and end dates are cleared together so a half-set range is never
                    // left behind.
                    ExpirationStart = ExpirationEnd = null;
                }
                IsForwardDisabled = IsForwardDisabled && COMHelper.CanSetPermission("forward", userSettings);
                IsWatermarking = IsWatermarking && COMHelper.CanSetPermission("TorletraManagedPdfs", userSettings);
            }
            else
            {
                Reset();
            }
        }

        public virtual List<string> ToPolicyAuthorizations()
        {
            MessageConfig config = new MessageConfig();
            return config.LoadFromWrapperState(this).GetPolicyPermissions();
        }

        /// <summary>
        /// Certifies whether new email has secure by default checked.
        /// </summary>
        /// <param name="userSettings"></param>
        /// <remarks>This is where the Defaults get set for QAT Demo and Cabbage Patch.</remarks>
        public void SetDefaults(UserSettingsOutlook userSettings, MessageSettings messageSettings, MailItem item)
        {
            // Get Initial Defaults from Server.
            if (userSettings != null)
            {
                IsNoAuth = IsNoAuth || (userSettings.NoAuthDefaultValue && userSettings.CanCreateNoAuthPolicies);
                // Because of how the operators group, the AutoSendSecureButtonOn option enables
                // protection on its own. The SecureMode branch additionally requires a new
                // compose, policy rights, an active account and permission to use the add-in.
                IsTorletraOn |= OptionsManager.HasFlag(UIOptions.AutoSendSecureButtonOn) || (userSettings.SecureMode == Torletra.SecureMode.Always
                       || (userSettings.SecureMode == Torletra.SecureMode.Sometimes && OptionsManager.CustomUISettings.WasTorletraLastOn.ContainsKey(userSettings.UserId)
                       && OptionsManager.CustomUISettings.WasTorletraLastOn[userSettings.UserId]))
                       && ComposeType == Torletra.ComposeType.New && userSettings.CanCreatePolicies && userSettings.IsActive && userSettings.CanUseTorletra;
            }

            // What the current state is until a change is made that goes against the server defaults (above).
            // Only place for this to NOT get overridden is at compose time.
            if (messageSettings != null && item.EntryID != null)
            {
                // e.g. Dont mess with ComposeType as we only want New to override our server defaults.  All other ComposeTypes are Draft driven.
                if (messageSettings.TorletraONDraftState.ContainsKey(item.EntryID))
                {
                    IsTorletraOn = messageSettings.TorletraONDraftState[item.EntryID].IsTorletraON;
                }
            }
        }

        public override string ToString()
        {
            string s = $"{nameof(IsTorletraOn)}={IsTorletraOn}," +
                $"{nameof(IsNoAuth)}={IsNoAuth}," +
                $"{nameof(IsExpiration)}={IsExpiration}," +
                $"{nameof(IsForwardDisabled)}={IsForwardDisabled}," +
                $"{nameof(IsWatermarking)}={IsWatermarking}," +
                $"{nameof(IsPersonalIntro)}={IsPersonalIntro}," +
                $"{nameof(SkipEventItemSend)}={SkipEventItemSend}," +
                $"{nameof(SendImmediately)}={SendImmediately}," +
                $"{nameof(SkipDlpItemSendEvent)}={SkipDlpItemSendEvent}," +
                $"{nameof(ComposeType)}={ComposeType?.ToString("G") ?? "<null>"}," +
                $"{nameof(DigitallySignMessage)}={DigitallySignMessage.Pressed}," +
                $"{nameof(EncryptMessage)}={EncryptMessage.Pressed}";
            return s;
        }
    }
}
