/*
 * Drives the Torletra buttons on the compose Inspector ribbon. Click handlers write flags into the
 * per-inspector InspectorWrapper.State. PropertyChanging handlers are asked by Add-in Express for
 * each button's visibility, enabled state, checked state, image and label, and they derive those
 * answers from that same State and the wrapper's UserSettings. Several visibility and enabled
 * getters also clear their own option flag whenever the option cannot currently be set, so turning
 * protection off and refreshing the ribbon drops the dependent options. Each click handler changes
 * State first and then invalidates its control so the getters run again. The Revoke handler
 * disables controls, awaits a policy change on the current form, and restores the controls
 * afterwards.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Web;
using AddinExpress.MSO;
using AddinExpress.OL;
using GoogleCustom.Apis.Logging;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Newtonsoft.Json;
using Torletra.Analytics;
using Torletra.Analytics.Model;
using Torletra.COMWrappers;
using Torletra.Forms;
using Torletra.Forms.Wpf.Activation;
using Torletra.Forms.Wpf.Activation.Wizard;
using Torletra.Json.Outlook;
using Exception = System.Exception;

namespace Torletra
{
    public sealed partial class AddinModule : AddinExpress.MSO.ADXAddinModule
    {
        #region "Event Handlers"

        #region "Ribbon Controls"

        /// <summary>
        /// Handles a press of the Send Secure toggle. With no wrapper it logs and returns. With an
        /// inactive or missing account it opens the activation wizard and returns without touching
        /// State. Otherwise it may remember the pressed value, shows a dialog for each failing
        /// permission, and then either turns protection on or resets State. Pressing while either
        /// permission fails still ends in Reset, so the button cannot stay on without both
        /// permissions.
        /// </summary>
        private void adxInspectorComposeSendSecure_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            Debug.WriteLine("adxInspectorComposeSendSecure_OnClick");

            var wrapper = GetInspectorWrapper(control?.Context);
            if (wrapper == null)
            {
                _log?.Info("adxInspectorComposeSendSecure_OnClick - Wrapper for Inspector is null. This unexpected as NewInspector or BeforeRibbonLoad events should create the wrapper.");
                return;
            }

            //force account event
            var userId = wrapper.UserSettings?.UserId ?? COMHelper.GetSmtpAddress(wrapper.Item);
            // Comparing with "!= true" treats null settings the same as an inactive account, so
            // both cases lead to the wizard.
            if (wrapper.UserSettings?.IsActive != true)
            {
                var activateForm = GetBrandedActivateWizard();
                activateForm.ShowDialog(ActivateWizardStartAt.ContextualAuthorization, ActivationEventType.ContextualAuthorization, false, userIds: new List<string> { userId });
                // After the wizard closes, the last entry in UserSettingsCollection is reported to
                // analytics, and success is reported as whether any entry exists at all.
                var us = UserSettingsCollection.LastOrDefault();
                AnalyticsManager.TrackActivationWizardEvent(us, ActivationEventName.AccountSettingsGrantSelected, us != null, ActivationSource.Inspector);
                return;
            }

            var userInfo = wrapper.UserSettings;
            // Only in AutomaticToggle mode is the pressed value stored per user, and it is written
            // to the registry at once. In every other mode nothing is persisted.
            if (userInfo?.SecureMode == SecureMode.AutomaticToggle)
            {
                OptionsManager.CustomUISettings.WasTorletraLastOn[userId] = pressed;
                OptionsManager.SaveOptionsToRegistry();
            }

            // Missing settings count as not allowed here. The Checked getter below treats missing
            // settings as allowed for this same flag.
            var isTorletraAllowed = wrapper.UserSettings?.CanUseTorletra ?? false;
            if (!isTorletraAllowed)
            {
                // A failure to show the dialog is logged and does not stop the click. State is
                // still reset below because isTorletraAllowed stays false.
                try
                {
                    AnalyticsManager.TrackUseDisabledDomainEvent(new UseDisabledDomainEvent(wrapper?.UserSettings));
                    Torletra.Forms.Wpf.DomainDisabled.DomainDisabledForm.CreateAndShowDialog(wrapper.InspectorHwnd);
                }
                catch (Exception ex)
                {
                    _log.Error("adxInspectorComposeSendSecure_OnClick-DomainDisabled", ex);
                }
            }

            // Checked independently of the domain check. A user who fails both checks sees both
            // dialogs, one after the other.
            var canCreatePolicies = wrapper.UserSettings?.CanCreatePolicies ?? false;
            if (!canCreatePolicies)
            {
                try
                {
                    Torletra.Forms.Wpf.AccountNotProvisioned.AccountNotProvisionedForm.CreateAndShowDialog(wrapper.InspectorHwnd);
                }
                catch (Exception ex)
                {
                    _log.Error("adxInspectorComposeSendSecure_OnClick-AccountNotProvisioned", ex);
                }
            }



            // All three conditions must hold. Unpressing the button, or pressing it with either
            // permission missing, takes the Reset branch.
            if (pressed && isTorletraAllowed && canCreatePolicies)
            {
                wrapper.State.IsTorletraOn = true;
                // UserSettings cannot be null here, because canCreatePolicies is only true when
                // settings exist. No-auth starts on only when the user's default asks for it and
                // the user may create no-auth policies.
                if (wrapper.UserSettings.NoAuthDefaultValue   && wrapper.UserSettings.CanCreateNoAuthPolicies)
                {
                    wrapper.State.IsNoAuth = true;
                }
                // Track secure toggle event
                var composeType = wrapper.State?.ComposeType;
                // With no ComposeType on State, no toggle event is tracked, although protection is
                // still turned on.
                if (composeType != null)
                {
                    // Anything other than a reply, reply-all or forward counts as a new message.
                    // For example, a Forward compose is tracked as Existing and a fresh mail as
                    // New.
                    var analyticsComposeType = SecureToggleEventType.New;
                    if (composeType == ComposeType.Reply || composeType == ComposeType.Replyall || composeType == ComposeType.Forward)
                        analyticsComposeType = SecureToggleEventType.Existing;
                    if (wrapper.UserSettings != null)
                    {
                        AnalyticsManager.TrackSecureToggleEvent(wrapper.UserSettings, analyticsComposeType, SecureToggleEventState.On);
                    }
                }
            }
            else
            {
                // Reset on the shared State serves both cases: the user unpressing the button, and
                // a press that failed a permission check.
                wrapper.State.Reset();
            }

            // After the state changes, the whole compose ribbon is refreshed so that the dependent
            // option buttons recompute their visibility from IsTorletraOn.
            RefreshInspectorComposeUi();
            
        }

        /// <summary>
        /// Supplies the Send Secure button's properties. For Visible, Image, Checked and Label it
        /// needs a wrapper, and when none is found it leaves e.Value as passed in. "Needs setup"
        /// means the wrapper is initialized but the account settings are missing or inactive. In
        /// that case the button shows the authorize image and the activation caption instead of the
        /// on/off look.
        /// </summary>
        private void adxInspectorComposeSendSecurePropertyChanging(object sender, AddinExpress.MSO.ADXRibbonPropertyChangingEventArgs e)
        {
            try
            {
                switch (e.PropertyType)
                {
                    case ADXRibbonControlPropertyType.rcpVisible:
                    {
                        InspectorWrapper wrapper = GetInspectorWrapper(e.Context);
                        if (wrapper != null)
                        {
                            // The button is visible exactly when the wrapper reports Initialized.
                            // It is hidden while the wrapper is still initializing.
                            e.Value = wrapper.Initialized;
                        }
                    }
                    break;
                    case ADXRibbonControlPropertyType.rcpImage:
                    {
                        InspectorWrapper wrapper = GetInspectorWrapper(e.Context);
                        if (wrapper != null)
                        {
                            // For example, Initialized true with null settings gives needSetup
                            // true and the authorize image. A wrapper that is not yet initialized
                            // gives needSetup false, so the on/off image is chosen from
                            // IsTorletraOn.
                            var needSetup = (wrapper.Initialized && (wrapper.UserSettings == null || !wrapper.UserSettings.IsActive));
                            Image img;
                            if (needSetup)
                            {
                                img = ImageManager.GetTorletraImage(TorletraImageNames.AuthorizeAccounts, RibbonImageSize.Medium);
                            }
                            else
                            {
                                var torletra = wrapper.State.IsTorletraOn;
                                img = ImageManager.GetTorletraImage(torletra ? TorletraImageNames.SendSecureOn : TorletraImageNames.SendSecureOff, RibbonImageSize.Medium);
                            }

                            // A null image leaves whatever value the ribbon already had.
                            if (img != null) e.Value = img;
                        }
                    }
                    break;
                    case ADXRibbonControlPropertyType.rcpChecked:
                    {
                        InspectorWrapper wrapper = GetInspectorWrapper(e.Context);
                        if (wrapper != null)
                        {
                            var needSetup = (wrapper.Initialized && (wrapper.UserSettings == null || !wrapper.UserSettings.IsActive));
                            // The button shows as checked only when protection is on and both
                            // permission checks pass. Missing settings count as allowed for
                            // CanUseTorletra but as not allowed for CanCreatePolicies, so a null
                            // settings object is never checked.
                            e.Value = !needSetup && wrapper.State.IsTorletraOn
                                      && (wrapper.UserSettings?.CanUseTorletra ?? true)
                                      && (wrapper.UserSettings?.CanCreatePolicies ?? false);
                        }
                    }
                    break;
                    case ADXRibbonControlPropertyType.rcpLabel:
                    {
                        InspectorWrapper wrapper = GetInspectorWrapper(e.Context);
                        if (wrapper != null)
                        {
                            var needSetup = (wrapper.Initialized && (wrapper.UserSettings == null || !wrapper.UserSettings.IsActive));
                            if(needSetup)
                            {
                                e.Value = Properties.Resources.SendSecureActivateCaption;

                            }
                            else
                            {
                                // The caption follows IsTorletraOn alone. The permission checks
                                // used for Checked do not affect the label.
                                e.Value = wrapper.State.IsTorletraOn ? Properties.Resources.SendSecureOnCaption : Properties.Resources.SendSecureOffCaption; 
                            }
                        }
                    }
                    break;
                    case ADXRibbonControlPropertyType.rcpScreenTip:
                        // The screen tip is resolved by the shared helper using the given resource
                        // key.
                        handleAdxButtonScreenTip(e, sender, "SendSecureScreenTip");
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any failure in a getter is logged at Info with the property name ("G" format),
                // and e.Value is left unchanged.
                _log?.Info($"adxInspectorComposeSendSecurePropertyChanging - PropertyType={e.PropertyType:G}", ex);
            }
        }

        /// <summary>
        /// Supplies the Personal Intro button's properties. It is visible once the wrapper is
        /// initialized and has settings. It is enabled unless the account needs setup, and it is
        /// checked from State.IsPersonalIntro. Label, screen tip and super tip come from resource
        /// keys through the shared helpers.
        /// </summary>
        private void adxInspectorComposePersonalIntroPropertyChanging(object sender, AddinExpress.MSO.ADXRibbonPropertyChangingEventArgs e)
        {
            try
            {
                switch (e.PropertyType)
                {
                    case ADXRibbonControlPropertyType.rcpVisible:
                    {
                        InspectorWrapper wrapper = GetInspectorWrapper(e.Context);
                        if (wrapper != null)
                        {
                            // Unlike the other option buttons here, visibility does not depend on
                            // IsTorletraOn.
                            e.Value = (wrapper.Initialized && wrapper.UserSettings != null);
                        }
                    }
                    break;
                    case ADXRibbonControlPropertyType.rcpImage:
                    {
                        // need a wrapper so that we can set the right image
                        GetInspectorWrapper(e.Context);
                        // The wrapper lookup above has its result discarded. The image is the same
                        // for every inspector.
                        Image img = ImageManager.GetTorletraImage(TorletraImageNames.PersonalIntro, RibbonImageSize.Medium);
                        if (img != null) e.Value = img;
                    }
                    break;
                    case ADXRibbonControlPropertyType.rcpChecked:
                    {
                        InspectorWrapper wrapper = GetInspectorWrapper(e.Context);
                        if (wrapper != null)
                        {
                            e.Value = wrapper.State.IsPersonalIntro;
                        }
                    }
                    break;
                    case ADXRibbonControlPropertyType.rcpEnabled:
                    {
                        InspectorWrapper wrapper = GetInspectorWrapper(e.Context);
                        if (wrapper != null)
                        {
                            var needSetup = (wrapper.Initialized && (wrapper.UserSettings == null || !wrapper.UserSettings.IsActive));
                            e.Value = !needSetup;
                        }
                    }
                    break;
                    case ADXRibbonControlPropertyType.rcpLabel:
                        handleAdxButtonCaption(e, sender, "PersonalIntroCaption");
                        break;
                    case ADXRibbonControlPropertyType.rcpScreenTip:
                        handleAdxButtonScreenTip(e, sender, "PersonalIntroScreenTip");
                        break;
                    case ADXRibbonControlPropertyType.rcpSuperTip:
                        handleAdxButtonSuperTip(e, sender, "PersonalIntroSuperTip");
                        break;
                }
            }
            catch (Exception ex)
            {
                _log?.Info($"adxInspectorComposePersonalIntroPropertyChanging - PropertyType={e.PropertyType:G}", ex);
            }
        }

        /// <summary>
        /// Stores the pressed value as IsForwardDisabled without checking permission. The Visible
        /// getter clears the flag whenever forwarding cannot be set. Invalidating the control makes
        /// the ribbon query Checked again from the new State.
        /// </summary>
        private void adxInspectorComposeForward_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            var wrapper = GetInspectorWrapper(control?.Context);
            if (wrapper == null)
            {
                _log?.Info($"adxInspectorComposeForward_OnClick - No wrapper found for current inspector, cannot set disable forwarding.");
                return;
            }

            wrapper.State.IsForwardDisabled = pressed;

            ((AddinExpress.MSO.ADXRibbonCustomControl)adxInspectorComposeForward).Invalidate();
        }

        /// <summary>
        /// Supplies the Disable Forward button's properties. Visible needs protection on, settings
        /// present and the "forward" permission. Enabled only needs a set-up account. Checked
        /// mirrors IsForwardDisabled.
        /// </summary>
        private void adxInspectorComposeForwardPropertyChanging(object sender, AddinExpress.MSO.ADXRibbonPropertyChangingEventArgs e)
        {
            try
            {
                switch (e.PropertyType)
                {
                    case ADXRibbonControlPropertyType.rcpVisible:
                    {
                        InspectorWrapper wrapper = GetInspectorWrapper(e.Context);
                        if (wrapper != null)
                        {
                            var forwardCanBeSet = wrapper.State.IsTorletraOn && wrapper.UserSettings != null && COMHelper.CanSetPermission("forward", wrapper.UserSettings);
                            // "&=" can only clear the flag, never set it. If protection is
                            // switched off and the ribbon refreshes, IsForwardDisabled becomes
                            // false, so the option starts unchecked when protection comes back.
                            wrapper.State.IsForwardDisabled &= forwardCanBeSet;
                            // "&" on two bools evaluates both sides, and gives the same result as
                            // "&&".
                            e.Value = (wrapper.Initialized & forwardCanBeSet);
                        }
                    }
                    break;
                    case ADXRibbonControlPropertyType.rcpImage:
                    {
                        // need a wrapper so that we can set the right image
                        // ReSharper disable once UnusedVariable
                        InspectorWrapper wrapper = GetInspectorWrapper(e.Context);
                        Image img = ImageManager.GetTorletraImage(TorletraImageNames.DisableForward, RibbonImageSize.Small);
                        if (img != null) e.Value = img;

                    }
                    break;
                    case ADXRibbonControlPropertyType.rcpChecked:
                    {
                        InspectorWrapper wrapper = GetInspectorWrapper(e.Context);
                        if (wrapper != null)
                        {
                            e.Value = wrapper.State.IsForwardDisabled;
                        }
                    }
                    break;
                    case ADXRibbonControlPropertyType.rcpEnabled:
                    {
                        InspectorWrapper wrapper = GetInspectorWrapper(e.Context);
                        if (wrapper != null)
                        {
                            // needSetup is true only for an initialized wrapper whose settings are
                            // missing or inactive. An uninitialized wrapper therefore reports the
                            // button as enabled.
                            var needSetup = (wrapper.Initialized && (wrapper.UserSettings == null || !wrapper.UserSettings.IsActive));
                            e.Value = !needSetup;
                        }
                    }
                    break;
                    case ADXRibbonControlPropertyType.rcpLabel:
                        handleAdxButtonCaption(e, sender, "ForwardCaption");
                        break;
                    case ADXRibbonControlPropertyType.rcpScreenTip:
                        handleAdxButtonScreenTip(e, sender, "ForwardScreenTip");
                        break;
                }
            }
            catch (Exception ex)
            {
                _log?.Info($"adxInspectorComposeForwardPropertyChanging - PropertyType={e.PropertyType:G}", ex);
            }
        }

        /// <summary>
        /// Opens the expiration dialog, seeded with the current ExpirationEnd, as a child of the
        /// ribbon's window. The chosen end time is stored only when the dialog returns true. The
        /// control is invalidated even on cancel, and any exception is logged instead of escaping
        /// the click.
        /// </summary>
        private void adxInspectorComposeExpiration_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            var wrapper = GetInspectorWrapper(control?.Context);
            if (wrapper == null)
            {
                _log?.Info($"adxInspectorComposeExpiration_OnClick - No wrapper found for current inspector, cannot set expiration.");
                return;
            }

            try
            {
                var expirationForm = new Torletra.Forms.Wpf.Expiration.PolicyExpirationForm(wrapper.State.ExpirationEnd);
                var expResult = expirationForm.ShowDialog(control?.Context as AddinExpress.MSO.IOLEWindow);
                // ShowDialog returns a nullable bool, and "== true" rejects both false and null.
                if (expResult == true)
                {
                    wrapper.State.ExpirationEnd = expirationForm.ActiveEndUtc;
                }

                ((AddinExpress.MSO.ADXRibbonCustomControl)adxInspectorComposeExpiration).Invalidate();
            }
            catch (Exception ex)
            {
                _log?.Info("adxInspectorComposeExpiration_OnClick", ex);
            }
        }

        /// <summary>
        /// Supplies the Expiration button's properties. Visible needs protection on, settings
        /// present and the "expire" permission. Enabled needs a set-up account. Checked is read
        /// from State.IsExpiration.
        /// </summary>
        private void adxInspectorComposeExpirationPropertyChanging(object sender, AddinExpress.MSO.ADXRibbonPropertyChangingEventArgs e)
        {
            try
            {
                switch (e.PropertyType)
                {
                    case ADXRibbonControlPropertyType.rcpVisible:
                    {
                        InspectorWrapper wrapper = GetInspectorWrapper(e.Context);
                        if (wrapper != null)
                        {
                            var expirationCanbeSet = wrapper.State.IsTorletraOn && wrapper.UserSettings != null && COMHelper.CanSetPermission("expire", wrapper.UserSettings);

                            // When expiration cannot be set, both the start and the end are
                            // cleared. A later return of the permission or of protection does not
                            // bring back an earlier choice.
                            if (!expirationCanbeSet)
                            {
                                wrapper.State.ExpirationStart = null;
                                wrapper.State.ExpirationEnd = null;
                            }

                            e.Value = (wrapper.Initialized & expirationCanbeSet);
                        }
                    }
                    break;
                    case ADXRibbonControlPropertyType.rcpImage:
                    {
                        // need a wrapper so that we can set the right image
                        // ReSharper disable once UnusedVariable
                        InspectorWrapper wrapper = GetInspectorWrapper(e.Context);
                        Image img = ImageManager.GetTorletraImage(TorletraImageNames.Expiration, RibbonImageSize.Small);
                        if (img != null) e.Value = img;

                    }
                    break;
                    case ADXRibbonControlPropertyType.rcpChecked:
                    {
                        InspectorWrapper wrapper = GetInspectorWrapper(e.Context);
                        if (wrapper != null)
                        {
                            e.Value = wrapper.State.IsExpiration;
                        }
                    }
                    break;
                    case ADXRibbonControlPropertyType.rcpEnabled:
                    {
                        InspectorWrapper wrapper = GetInspectorWrapper(e.Context);
                        if (wrapper != null)
                        {
                            var needSetup = (wrapper.Initialized && (wrapper.UserSettings == null || !wrapper.UserSettings.IsActive));
                            e.Value = !needSetup;
                        }
                    }
                    break;
                    case ADXRibbonControlPropertyType.rcpLabel:
                        handleAdxButtonCaption(e, sender, "ExpireCaption");
                        break;
                    case ADXRibbonControlPropertyType.rcpScreenTip:
                        handleAdxButtonScreenTip(e, sender, "ExpireScreenTip");
                        break;
                }
            }
            catch (Exception ex)
            {
                _log?.Info($"adxInspectorComposeExpirationPropertyChanging - PropertyType={e.PropertyType:G}", ex);
            }
        }

        /// <summary>
        /// Needs both a wrapper and settings. IsNoAuth changes only when the user holds the
        /// "CanToggleNoAuth" permission. Otherwise the press is ignored, and the invalidation
        /// redraws the button from the unchanged State.
        /// </summary>
        private void adxInspectorComposeOneClick_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            var wrapper = GetInspectorWrapper(control?.Context);
            if (wrapper == null)
            {
                _log?.Info($"adxInspectorComposeOneClick_OnClick - No wrapper found for current inspector, cannot set 'one click'.");
                return;
            }

            var userSettings = wrapper.UserSettings;
            if (userSettings == null)
            {
                _log?.Info($"adxInspectorComposeOneClick_OnClick - No UserSettings found for current wrapper id: {wrapper.Id}");
                return;
            }

            if (COMHelper.CanSetPermission("CanToggleNoAuth", userSettings))
            {
                wrapper.State.IsNoAuth = pressed;
            }

            ((AddinExpress.MSO.ADXRibbonCustomControl)adxInspectorComposeOneClick).Invalidate();
        }

        /// <summary>
        /// Supplies the One Click (no-auth) button's properties. Visibility and enabled both rely
        /// on the "no-auth" permission, which is a different key from the "CanToggleNoAuth" key the
        /// click handler checks. Checked mirrors State.IsNoAuth.
        /// </summary>
        private void adxInspectorComposeNoAuthPropertyChanging(object sender, AddinExpress.MSO.ADXRibbonPropertyChangingEventArgs e)
        {
            try
            {
                switch (e.PropertyType)
                {
                    case ADXRibbonControlPropertyType.rcpVisible:
                    {
                        InspectorWrapper wrapper = GetInspectorWrapper(e.Context);
                        if (wrapper != null)
                        {
                            var canOneClick = wrapper.State.IsTorletraOn && wrapper.UserSettings != null && COMHelper.CanSetPermission("no-auth", wrapper.UserSettings);
                            // IsNoAuth is kept only while protection is on and the no-auth
                            // permission is granted. It is also cleared on Enabled refreshes,
                            // which do not depend on IsTorletraOn.
                            wrapper.State.IsNoAuth &= canOneClick;

                            e.Value = (wrapper.Initialized & canOneClick);
                        }
                    }
                    break;
                    case ADXRibbonControlPropertyType.rcpEnabled:
                    {
                        InspectorWrapper wrapper = GetInspectorWrapper(e.Context);
                        if (wrapper != null)
                        {
                            // Enabled does not look at IsTorletraOn. Only the permission and the
                            // account state matter here.
                            var canOneClick = wrapper.UserSettings != null && COMHelper.CanSetPermission("no-auth", wrapper.UserSettings) ;
                            // In this getter needSetup is true when the wrapper is initialized and
                            // the account is active, the opposite sense of the other getters. So
                            // the button is enabled only for an active account that holds the
                            // permission.
                            var needSetup = (wrapper.Initialized && wrapper.UserSettings != null && wrapper.UserSettings.IsActive);

                            wrapper.State.IsNoAuth &= canOneClick;

                            e.Value = (canOneClick && needSetup);
                        }
                    }
                    break;
                    case ADXRibbonControlPropertyType.rcpImage:
                    {
                        // need a wrapper so that we can set the right image
                        // ReSharper disable once UnusedVariable
                        InspectorWrapper wrapper = GetInspectorWrapper(e.Context);
                        Image img = ImageManager.GetTorletraImage(TorletraImageNames.NoAuth, RibbonImageSize.Small);
                        if (img != null) e.Value = img;

                    }
                    break;
                    case ADXRibbonControlPropertyType.rcpChecked:
                    {
                        InspectorWrapper wrapper = GetInspectorWrapper(e.Context);
                        if (wrapper != null)
                        {
                            e.Value = wrapper.State.IsNoAuth;
                        }
                    }
                    break;
                    case ADXRibbonControlPropertyType.rcpLabel:
                        handleAdxButtonCaption(e, sender, "OneClickCaption");
                        break;
                    case ADXRibbonControlPropertyType.rcpScreenTip:
                        handleAdxButtonScreenTip(e, sender, "OneClickScreenTip");
                        break;
                }
            }
            catch (Exception ex)
            {
                _log?.Info($"adxInspectorComposeNoAuthPropertyChanging - PropertyType={e.PropertyType:G}", ex);
            }
        }

        /// <summary>
        /// Needs a wrapper and settings. IsExpandedWatermarking is written only when the user's
        /// CanUseExpandedWatermarking flag is set. Otherwise the press is dropped and the control
        /// is redrawn from State.
        /// </summary>
        private void adxInspectorComposeExpandedWatermark_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            var wrapper = GetInspectorWrapper(control?.Context);
            if (wrapper == null)
            {
                _log?.Info($"adxInspectorComposeExpandedWatermark_OnClick - No wrapper found for current inspector, cannot set watermarking/managed attachments.");
                return;
            }

            var userSettings = wrapper.UserSettings;
            if (userSettings == null)
            {
                _log?.Info($"adxInspectorComposeExpandedWatermark_OnClick - No UserSettings found for current wrapper id: {wrapper.Id}");
                return;
            }

            if (userSettings.CanUseExpandedWatermarking)
            {
                wrapper.State.IsExpandedWatermarking = pressed;
            }

            ((AddinExpress.MSO.ADXRibbonCustomControl)adxInspectorComposeExpandedWatermark).Invalidate();
        }
        /// <summary>
        /// Supplies the Expanded Watermark button's properties. It is visible only with protection
        /// on and CanUseExpandedWatermarking, and enabled for an active account with that flag.
        /// Both getters clear IsExpandedWatermarking whenever the flag is missing.
        /// </summary>
        private void adxInspectorComposeExpandedWatermarkPropertyChanging(object sender, AddinExpress.MSO.ADXRibbonPropertyChangingEventArgs e)
        {
            try
            {
                switch (e.PropertyType)
                {
                    case ADXRibbonControlPropertyType.rcpVisible:
                    {
                        InspectorWrapper wrapper = GetInspectorWrapper(e.Context);
                        if (wrapper != null)
                        {
                            // Null settings count as not allowed. The flag is cleared and the
                            // button is hidden.
                            var canExpandWatermark = wrapper.State.IsTorletraOn  && ( wrapper.UserSettings?.CanUseExpandedWatermarking ?? false );
                            wrapper.State.IsExpandedWatermarking &= canExpandWatermark;

                            e.Value = (wrapper.Initialized & canExpandWatermark);
                        }
                    }
                    break;
                    case ADXRibbonControlPropertyType.rcpEnabled:
                    {
                        InspectorWrapper wrapper = GetInspectorWrapper(e.Context);
                        if (wrapper != null)
                        {
                            var canExpandWatermark = wrapper.UserSettings?.CanUseExpandedWatermarking ?? false;
                            // As in the no-auth getter, needSetup here means initialized and
                            // active, so Enabled is true only for an active account that has the
                            // feature.
                            var needSetup = (wrapper.Initialized && wrapper.UserSettings != null && wrapper.UserSettings.IsActive);

                            wrapper.State.IsExpandedWatermarking &= canExpandWatermark;

                            e.Value = (canExpandWatermark && needSetup);
                        }
                    }
                    break;
                    case ADXRibbonControlPropertyType.rcpImage:
                    {
                        // need a wrapper so that we can set the right image
                        // ReSharper disable once UnusedVariable
                        InspectorWrapper wrapper = GetInspectorWrapper(e.Context);
                        Image img = ImageManager.GetTorletraImage(TorletraImageNames.ExpandedWatermarking, RibbonImageSize.Small);
                        if (img != null) e.Value = img;

                    }
                    break;
                    case ADXRibbonControlPropertyType.rcpChecked:
                    {
                        InspectorWrapper wrapper = GetInspectorWrapper(e.Context);
                        if (wrapper != null)
                        {
                            e.Value = wrapper.State.IsExpandedWatermarking;
                        }
                    }
                    break;
                    case ADXRibbonControlPropertyType.rcpLabel:
                        handleAdxButtonCaption(e, sender, "ExpandedWatermarkedCaption");
                        break;
                    case ADXRibbonControlPropertyType.rcpScreenTip:
                        handleAdxButtonScreenTip(e, sender, "ExpandedWatermarkedScreenTip");
                        break;
                }
            }
            catch (Exception ex)
            {
                _log?.Info($"adxInspectorComposeExpandedWatermarkPropertyChanging - PropertyType={e.PropertyType:G}", ex);
            }
        }
        /// <summary>
        /// Needs a wrapper and settings. IsWatermarking is written only when the
        /// "TorletraManagedPdfs" permission is granted. Otherwise the press is dropped and the
        /// control is redrawn from State.
        /// </summary>
        private void adxInspectorComposeWatermarkedPdfs_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            var wrapper = GetInspectorWrapper(control?.Context);
            if (wrapper == null)
            {
                _log?.Info($"adxInspectorComposeWatermarkedPdfs_OnClick - No wrapper found for current inspector, cannot set watermarking/managed attachments.");
                return;
            }

            var userSettings = wrapper.UserSettings;
            if (userSettings == null)
            {
                _log?.Info($"adxInspectorComposeWatermarkedPdfs_OnClick - No UserSettings found for current wrapper id: {wrapper.Id}");
                return;
            }

            if (COMHelper.CanSetPermission("TorletraManagedPdfs", userSettings))
            {
                wrapper.State.IsWatermarking = pressed;
            }

            ((AddinExpress.MSO.ADXRibbonCustomControl)adxInspectorComposeWatermarkedPdfs).Invalidate();
        }
        /// <summary>
        /// Supplies the Watermarked PDFs button's properties. The button appears only for users
        /// without expanded watermarking, so at most one of the two watermark buttons is visible
        /// for a given account.
        /// </summary>
        private void adxInspectorComposeWatermarkedPdfsPropertyChanging(object sender, AddinExpress.MSO.ADXRibbonPropertyChangingEventArgs e)
        {
            try
            {
                switch (e.PropertyType)
                {
                    case ADXRibbonControlPropertyType.rcpVisible:
                    {
                        InspectorWrapper wrapper = GetInspectorWrapper(e.Context);
                        if (wrapper != null)
                        {
                            // For example, with protection on and "TorletraManagedPdfs" granted, a
                            // user whose CanUseExpandedWatermarking is true gets canWatermark
                            // false. IsWatermarking is cleared and this button is hidden, while
                            // the expanded button shows instead.
                            var canWatermark = wrapper.State.IsTorletraOn && wrapper.UserSettings != null && COMHelper.CanSetPermission("TorletraManagedPdfs", wrapper.UserSettings)
                                              && !(wrapper.UserSettings?.CanUseExpandedWatermarking ?? true);
                            wrapper.State.IsWatermarking &= canWatermark;

                            e.Value = (wrapper.Initialized & canWatermark);
                        }
                    }
                    break;
                    case ADXRibbonControlPropertyType.rcpEnabled:
                    {
                        InspectorWrapper wrapper = GetInspectorWrapper(e.Context);
                        if (wrapper != null)
                        {
                            // The same test as Visible, minus IsTorletraOn, so this getter also
                            // clears IsWatermarking when the permission or the expanded flag rules
                            // it out.
                            var canWatermark = wrapper.UserSettings != null && COMHelper.CanSetPermission("TorletraManagedPdfs", wrapper.UserSettings)
                                              && !(wrapper.UserSettings?.CanUseExpandedWatermarking ?? true);
                            var needSetup = (wrapper.Initialized && wrapper.UserSettings != null && wrapper.UserSettings.IsActive);

                            wrapper.State.IsWatermarking &= canWatermark;

                            e.Value = (canWatermark && needSetup);
                        }
                    }
                    break;
                    case ADXRibbonControlPropertyType.rcpImage:
                    {
                        // need a wrapper so that we can set the right image
                        // ReSharper disable once UnusedVariable
                        InspectorWrapper wrapper = GetInspectorWrapper(e.Context);
                        Image img = ImageManager.GetTorletraImage(TorletraImageNames.WatermarkedPdf, RibbonImageSize.Small);
                        if (img != null) e.Value = img;

                    }
                    break;
                    case ADXRibbonControlPropertyType.rcpChecked:
                    {
                        InspectorWrapper wrapper = GetInspectorWrapper(e.Context);
                        if (wrapper != null)
                        {
                            e.Value = wrapper.State.IsWatermarking;
                        }
                    }
                    break;
                    case ADXRibbonControlPropertyType.rcpLabel:
                        handleAdxButtonCaption(e, sender, "WatermarkedCaption");
                        break;
                    case ADXRibbonControlPropertyType.rcpScreenTip:
                        handleAdxButtonScreenTip(e, sender, "WatermarkedScreenTip");
                        break;
                }
            }
            catch (Exception ex)
            {
                _log?.Info($"adxInspectorComposeWatermarkedPdfsPropertyChanging - PropertyType={e.PropertyType:G}", ex);
            }
        }


        /// <summary>
        /// Turns the policy of an already sent message on or off from the read Inspector. The
        /// ribbon state is taken from getTorletraState, and the captured enable bits are switched
        /// off while the request runs. SetPolicyState is awaited only when the inspector form is
        /// active and the state shows Revoke enabled and the user as owner.
        /// </summary>
        private async void adxInspectorRevoke_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            var success = false;
            var enable = false;
            // ins and revokeForwardExpireState are declared outside the try so the finally block
            // can tell whether anything was disabled and which bits to restore.
            Inspector ins = null;
            var revokeForwardExpireState = RibbonButtonStates.None;
            // The Revoke, Expire, Forward and OneClick controls are disabled before the await.
            // The finally block turns Revoke back on, and when the change did not succeed it also
            // restores the cleared flags and the other three. It always runs, even when the
            // wrapper lookup or SetPolicyState throws.
            try
            {
                // Handle the ribbon state of the current inspector (item)
                ins = control.Context as Inspector;
                // With no Inspector context the state stays None, so the revoke test below fails
                // and no request is sent.
                var state = RibbonButtonStates.None;
                if (ins != null)
                {
                    state = getTorletraState(null, ins).State;
                    // Only the revoke, expire, forward, print, no-auth, watermark and
                    // persistent-protection enable bits are taken; those are cleared on the ribbon
                    // while the request runs, and RevokeImageShown and IsOwner stay.
                    revokeForwardExpireState = state &
                        ( RibbonButtonStates.RevokeEnabled | RibbonButtonStates.ExpireEnabled |
                          RibbonButtonStates.DisableForwardEnabled | RibbonButtonStates.PrintEnabled | RibbonButtonStates.NoAuthEnabled | RibbonButtonStates.WatermarkedPdfEnabled | RibbonButtonStates.ExpandedWatermarkEnabled |
                          RibbonButtonStates.PersistentProtectionEnabled);

                    // Passing false switches the captured bits off. The failure path in the
                    // finally block passes the same bits with true to switch them back on.
                    updateRibbonButtonStates(null, ins, revokeForwardExpireState, false);

                    // Disable the handlers while the operation is being performed
                    adxInspectorRevoke.Enabled = false;
                    adxInspectorExpire.Enabled = false;
                    adxInspectorForward.Enabled = false;
                    adxInspectorOneClick.Enabled = false;
                }

                // Set the state of the message (inspector form)
                var form = adxInspectorFormsCollection?.GetCurrentForm() as olInspectorForm;
                if (form?.Active == true) // Only act when the selected inspector is actually active.
                {
                    // Both the Revoke-enabled bit and the owner bit must be set. A non-owner, or a
                    // message whose Revoke is not enabled, is left untouched and success stays
                    // false.
                    if ((state & RibbonButtonStates.RevokeEnabled) > 0 && (state & RibbonButtonStates.IsOwner) != 0)
                    {
                        // Handle revocation of a Torletra message
                        enable = (state & RibbonButtonStates.RevokeImageShown) == 0; // This means the user wants to turn on the policy
                        // If the form is not active or the bits are missing, success stays false
                        // and the finally block takes the restore path.
                        success = await form.SetPolicyState(enable);
                    }
                }
            }
            catch (Exception ex)
            {
                // The log records pressed, the computed enable value and whether the policy call
                // succeeded, to help trace failures after the await.
                _log.Error(MethodBase.GetCurrentMethod().Name, ex, "pressed value: {0}, enable value: {1}, was SetPolicyState call successful: {2}", pressed, enable, success);
            }
            finally
            {
                // Runs the restore through UiContext and passes success as the state object, which
                // the delegate casts back to bool.
                UiContext.Send(isSuccess =>
                {
                    try
                    {
                        // When ins is null nothing was disabled earlier, so nothing is re-enabled.
                        if (ins != null)
                        {
                            adxInspectorRevoke.Enabled = true;
                            if ((bool)isSuccess)
                            {
                                // On success only Revoke is re-enabled, and RevokeImageShown is
                                // set to the new enable value. For example, after turning the
                                // policy on, enable is true and RevokeImageShown is set. Expire,
                                // Forward and OneClick, and the other captured bits, stay off.
                                updateRibbonButtonStates(null, ins, RibbonButtonStates.RevokeImageShown, enable);
                            }
                            else
                            {
                                // On failure every captured enable bit is switched back on, and
                                // the three other buttons are re-enabled, returning the ribbon to
                                // how it was before the click.
                                updateRibbonButtonStates(null, ins, revokeForwardExpireState, true);
                                adxInspectorExpire.Enabled = true;
                                adxInspectorForward.Enabled = true;
                                adxInspectorOneClick.Enabled = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure while restoring the buttons is logged. It does not propagate
                        // out of the async void handler.
                        _log.Error($"adxInspectorRevokeOnClick.Finally", ex);
                    }
                }, success);
            }
        }

        #endregion
        #endregion

    }
}
