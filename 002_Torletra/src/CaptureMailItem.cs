/*
 * Holds the state kept for one mail message and turns it into secure-send settings. MessageConfig
 * is filled from a wrapper's stored state, then DLP actions are applied to it one at a time, and
 * GetPolicyPermissions turns the resulting flags into a permission list.
 * GetCaptureFlagsFromDlpRules works separately: it decides which parts of the mail item must be
 * read so that the enabled DLP rules can be checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torletra.Extensions;
using Torletra.Json.Outlook;
using Torletra.DataLossPrevention;
using MiteRen.v2.Data;

namespace Torletra
{
    /// <summary>
    /// Marked Serializable, so the types of its non-static fields must also be serializable for an
    /// instance to be serialized.
    /// </summary>
    [Serializable]
    public class MessageContext
    {
        internal Torletra.COMWrappers.WrapperBase Wrapper;
        public CapturedMailItem CapturedMailItem;
        public MessageConfig Config;

        internal string EncryptedHtmlBody;
        internal List<RuleViolation> DlpViolations;
        internal EmailData EmailData;
        internal UserSettingsOutlook OwnerUserSettings;
        public string PolicyId;

        public SecureMessageState State;

        /// <summary>
        /// True when any action of any violation has an integer type that shares at least one bit
        /// with the mask 248. For example, a type value of 8 passes and 4 does not. A null or empty
        /// violation list gives false.
        /// </summary>
        public bool HasDlpViolationsCausingMailItemModification => DlpViolations?.SelectMany(v => v.Actions)?.Any(a => ((int)a.Type & 248) > 0) ?? false;
    }

    [Serializable]
    public class MessageConfig
    {
        public string ActiveBegin;
        public string ActiveEnd;
        public bool IsManaged;
        public bool SendSecure;
        public bool AutoEncryptingFromDlpRule;

        public string PersonalIntroSingleUsage;

        public CaptureMailItemFlags AlreadyCapturedMailItemFlags;
        public bool IsForwardingDisabled { get; set; }
        public bool IsNoAuth { get; set; }

        public bool IsWatermark { get; set; }
        public bool IsPreventDownload { get; set; }
        public bool IsPersistentProtection { get; set; }

        /// <summary>
        /// Copies wrapper state into this config and returns the same instance, so the call can be
        /// chained. Dates are written as invariant-culture strings that include the offset marker.
        /// When the state has no date, the earlier value is kept. IsPreventDownload is not set
        /// here.
        /// </summary>
        internal MessageConfig LoadFromWrapperState(Torletra.COMWrappers.WrapperState state)
        {
            if (state.ExpirationStart != null)
            {
                this.ActiveBegin = state.ExpirationStart.Value.ToString("yyyy-MM-dd'T'HH:mm:ss.fffK", System.Globalization.DateTimeFormatInfo.InvariantInfo);
            }
            if (state.ExpirationEnd != null)
            {
                this.ActiveEnd = state.ExpirationEnd.Value.ToString("yyyy-MM-dd'T'HH:mm:ss.fffK", System.Globalization.DateTimeFormatInfo.InvariantInfo);
            }
            this.IsForwardingDisabled = state?.IsForwardDisabled ?? false;
            this.IsNoAuth = state?.IsNoAuth ?? false;
            // Managed watermarking follows the state's plain watermarking flag, while IsWatermark
            // follows the expanded one.
            this.IsManaged = state?.IsWatermarking ?? false;
            this.IsWatermark = state?.IsExpandedWatermarking ?? false;
            this.IsPersistentProtection = state?.IsPersistentFileProtection ?? false;
            this.SendSecure = state?.IsTorletraOn ?? false;
            this.PersonalIntroSingleUsage = state?.PersonalIntro ?? string.Empty;

            return this;
        }

        /// <summary>
        /// Collects the mail item parts that the enabled DLP rule scopes need. A null bundle, or no
        /// enabled scopes, gives None. For example, enabled Body and Subject scopes give TextBody,
        /// HtmlBody and Subject.
        /// </summary>
        internal CaptureMailItemFlags GetCaptureFlagsFromDlpRules(DlpBundle dlp)
        {
            CaptureMailItemFlags flags = CaptureMailItemFlags.None;
            if (dlp != null)
            {
                if (dlp.HasRulesEnabledForScope(ConditionScopes.Attachments))
                {
                    flags |= CaptureMailItemFlags.Attachments;
                }

                // Filename rules add the count and extension flags rather than the Attachments
                // flag.
                if (dlp.HasRulesEnabledForScope(ConditionScopes.Attachments_Filename))
                {
                    flags |= CaptureMailItemFlags.AttachmentCount;
                    flags |= CaptureMailItemFlags.AttachmentExtensions;
                }

                if (dlp.HasRulesEnabledForScope(ConditionScopes.Email) ||
                    dlp.HasRulesEnabledForScope(ConditionScopes.Email_CC) ||
                    dlp.HasRulesEnabledForScope(ConditionScopes.Email_CC) ||
                    dlp.HasRulesEnabledForScope(ConditionScopes.Email_To))
                {
                    flags |= CaptureMailItemFlags.Recipients;
                }

                if (dlp.HasRulesEnabledForScope(ConditionScopes.Body))
                {
                    flags |= CaptureMailItemFlags.TextBody;
                    flags |= CaptureMailItemFlags.HtmlBody;      
                }
                
                if (dlp.HasRulesEnabledForScope(ConditionScopes.Subject))
                {
                    flags |= CaptureMailItemFlags.Subject;
                }

                if (dlp.HasRulesEnabledForScope(ConditionScopes.SenderEmail))
                {
                    flags |= CaptureMailItemFlags.SenderSmtpAddress;
                }
            }

            return flags;
        }

        /// <summary>
        /// Starts from the default authorizations, removes Forward and adds each protection
        /// switched on here. For example, with forwarding disabled and IsWatermark set, the result
        /// is the defaults without Forward plus ApplyEmbeddedWatermarking. SendSecure, IsManaged
        /// and the dates have no effect on this list.
        /// </summary>
        internal List<string> GetPolicyPermissions()
        {
            PolicyAuthorizationsFlags flags = SimplePolicy.DefaultAuthorizations;

            if (IsForwardingDisabled) flags &= ~PolicyAuthorizationsFlags.Forward;
            if (IsNoAuth) flags |= PolicyAuthorizationsFlags.NotRequireAuth;
            if (IsPersistentProtection) flags |= PolicyAuthorizationsFlags.PersistentProtection;
            if (IsWatermark) flags |= PolicyAuthorizationsFlags.ApplyEmbeddedWatermarking;
            if (IsPreventDownload) flags |= PolicyAuthorizationsFlags.DisableZipDownloads;

            return flags.ToList();
        }

        /// <summary>
        /// Each action only tightens the policy (explicit authentication switches no-auth off), so
        /// applying several actions accumulates them. A null action or an unlisted type changes nothing.
        /// </summary>
        public void ApplyDlpAction(DlpAction action)
        {
            // A null action gives a null type, which matches no case.
            switch (action?.Type)
            {
                case DlpActionType.EncryptTenant:
                    this.SendSecure = true;
                    break;
                case DlpActionType.PolicyDenyForward:
                    this.IsForwardingDisabled = true;
                    break;
                case DlpActionType.PolicyRequireExpiration:
                    // The expiration can only move earlier, never later.
                    setActiveEndFromIso8601String(action?.ActionParams?.autoExpireDuration);
                    break;
                case DlpActionType.PolicyRequireExplicitAuth:
                    this.IsNoAuth = false;
                    break;
                case DlpActionType.PolicyApplyManagedWatermark:
                    this.IsManaged = true;
                    break;
                case DlpActionType.PolicyApplyEmbeddedWatermark:
                    this.IsWatermark = true;
                    break;
                case DlpActionType.PolicyDenyDownload:
                    IsPreventDownload = true;
                    break;
                case DlpActionType.PolicyPersistentProtection:
                    this.IsPersistentProtection = true;
                    break;
            }
        }

        /// <summary>
        /// Sets ActiveEnd to now plus the ISO 8601 duration when that time is earlier than the
        /// current end. An empty end compares as DateTime.MaxValue. For example, a duration of P7D
        /// moves an end that is thirty days away to seven days from now, but keeps an end that is
        /// two days away. A null or empty duration does nothing.
        /// </summary>
        private void setActiveEndFromIso8601String(string iso8601Duration)
        {
            if (string.IsNullOrEmpty(iso8601Duration)) return;

            try
            {
                var activeEnd = !string.IsNullOrEmpty(this.ActiveEnd) ? DateTime.Parse(this.ActiveEnd) : DateTime.MaxValue;
                var dlpDuration = System.Xml.XmlConvert.ToTimeSpan(iso8601Duration);
                // Note; Parse will convert utc time zone and return local time DateTime. We shouldn't need
                // to save time zones because we operate in utc on the policy and here in this app. And dates
                // saved in wrappers and messages.
                var dlpTime = DateTime.UtcNow.Add(dlpDuration);

                if (dlpTime.CompareTo(activeEnd) < 0)
                {
                    this.ActiveEnd = dlpTime.ToString("yyyy-MM-dd'T'HH:mm:ss.fffK", System.Globalization.DateTimeFormatInfo.InvariantInfo);
                }

            }
            catch (Exception e)
            {
                // Parse and overflow errors are logged and swallowed, so ActiveEnd stays unchanged
                // and the caller goes on.
                ApplicationContext.Logger?.Error(nameof(setActiveEndFromIso8601String), $"Invalid AutoExpireDuration.  Value:[{iso8601Duration}] ErrorMessage:" + e.Message);
            }
        }
    }
}
