/*
 * Supplies the Outlook ribbon callbacks, through Add-in Express, for the add-in's compose and read
 * controls: personal introduction, disable forward, expiration, the no-auth toggle, expanded
 * watermarking, the tab label and the explorer search form. Each control has a click handler,
 * which changes state, and a PropertyChanging handler, which Office calls to ask for the control's
 * enabled, visible, pressed, image, label and tip values. The compose handlers keep per-window
 * choices on the explorer wrapper's State object, call Invalidate after a change so Office asks
 * again, and read State back in the matching PropertyChanging case. The read-side handlers work
 * from the flags returned by getTorletraState and from an async call on the active form, and they
 * call updateRibbonButtonStates before the await and again when it does not succeed. Exceptions
 * are logged and not rethrown, so a failed query leaves the ribbon property at the value it
 * already had.
 */
using AddinExpress.MSO;
using AddinExpress.OL;
using GoogleCustom.Apis.Logging;
using Titus.CustomAction.Interface;
using Torletra.Analytics;
using Torletra.Analytics.Model;
using Torletra.Exceptions;
using Torletra.Forms;
using Torletra.Forms.Wpf.Expiration;
using Torletra.Json.Outlook;
using Torletra.Util;
using System;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using MessageBox = System.Windows.MessageBox;
using System.Runtime.CompilerServices;
using Torletra.Forms.Wpf;
using System.Windows.Forms;
using System.Windows;
using Newtonsoft.Json;
using Torletra.COMWrappers;
using OutlookApp = Microsoft.Office.Interop.Outlook.Application;
using MSAddIn = AddinExpress.MSO;
using OLAddIn = AddinExpress.OL;
using System.Reflection;
using ILogger = GoogleCustom.Apis.Logging.ILogger;
using log4net;

namespace Torletra
{
    /// <summary>
    ///   Add-in Express Add-in Module
    /// </summary>
    public sealed partial class AddinModule : AddinExpress.MSO.ADXAddinModule
    {
        #region PersonalIntro
        /// <summary>
        /// Opens the personal introduction dialog for the message being composed, records an
        /// analytics event for it, and stores the result on the wrapper's State. The second
        /// argument to GetExplorerWrapper is true in every lookup in this file.
        /// </summary>
        private void adxPersonalIntroInlineRibbonButton_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool parPressed)
        {
            try
            {
                var wrapper = GetExplorerWrapper(control?.Context, true);

                // Without a wrapper there is no State to write to, so the click only logs and
                // returns.
                if (wrapper == null)
                {
                    _log?.Info("adxPersonalIntroInlineRibbonButton_OnClick - No wrapper found for current explorer, cannot set personal introduction.");
                    return;
                }

                var userSettings = wrapper.UserSettings;

                // UserSettings supplies the fallback welcome text and the CanCreatePolicies check
                // below, so the handler stops here when they are missing.
                if (userSettings == null)
                {
                    _log?.Info($"{nameof(adxPersonalIntroInlineRibbonButton_OnClick)} - No UserSettings found for current wrapper id: {wrapper.Id}");
                    return;
                }

                // Compose is the default, so any compose type not tested below, as well as New, is
                // tracked as Compose. Reply and Replyall both map to Reply.
                var introType = PersonalIntroEventType.Compose;

                if (wrapper.State.ComposeType == ComposeType.New)
                    introType = PersonalIntroEventType.Compose;
                else if (wrapper.State.ComposeType == ComposeType.Reply ||
                    wrapper.State.ComposeType == ComposeType.Replyall)
                    introType = PersonalIntroEventType.Reply;
                else if (wrapper.State.ComposeType == ComposeType.Forward)
                    introType = PersonalIntroEventType.Forward;

                // The event is tracked before the dialog opens, so it is counted even if the user
                // cancels.
                AnalyticsManager.TrackPersonalIntroEvent(userSettings, introType);
                using (var frm = new PersonalIntroductionForm())
                {
                    // The dialog starts with this message's own introduction if one is set, and
                    // otherwise with the user's welcome message.
                    frm.SetWelcomeMessage(wrapper.State.PersonalIntro ?? userSettings.WelcomeMessage);
                    // The dialog's owner comes from COMHelper.GetActiveWindowWrapper, not from the
                    // ribbon context as in the expiration handler.
                    var result = frm.ShowDialog(COMHelper.GetActiveWindowWrapper());
                    if (DialogResult.OK.Equals(result))
                    {
                        // The text is stored on this message's State only when the user picks the
                        // current-email option. Otherwise an OK result leaves PersonalIntro as it
                        // was.
                        if (frm.ApplyToCurrentEmailOnly)
                        {
                            wrapper.State.PersonalIntro = frm.GetWelcomeMessage();
                        }
                        // An OK result turns protection on for this message when it is off and the
                        // user may create policies. The tab is invalidated so that its other
                        // controls are asked again for enabled values that depend on IsTorletraOn.
                        if (!wrapper.State.IsTorletraOn && (userSettings?.CanCreatePolicies ?? false))
                        {
                            wrapper.State.IsTorletraOn = true;
                            wrapper.RibbonTab.Invalidate();
                        }
                    }
                    else
                    {
                        // Cancelling clears any introduction set earlier for this message, not
                        // just the edit made in this dialog.
                        wrapper.State.PersonalIntro = null;
                    }
                    // The button is invalidated so that Office asks for rcptPressed again, and
                    // that value is read from State.IsPersonalIntro.
                    adxPersonalIntroInlineRibbonButton.Invalidate();
                }
            }
            catch (Exception ex)
            {
                _log?.Info(nameof(adxPersonalIntroInlineRibbonButton_OnClick), ex);
            }
        }

        /// <summary>
        /// Answers Office's property queries for the personal introduction button. The wrapper is
        /// used without a null check, so a missing wrapper raises an exception, which the catch
        /// logs, and Office keeps its current value.
        /// </summary>
        private void adxPersonalIntroInlineRibbonButtonPropertyChanging(object sender, AddinExpress.MSO.ADXRibbonPropertyChangingEventArgs e)
        {
            try
            {
                switch (e.PropertyType)
                {
                    case AddinExpress.MSO.ADXRibbonControlPropertyType.rcptEnabled:
                        var wrapper = GetExplorerWrapper(e.Context, true);
                        // Enabled once the wrapper is initialized and has user settings. Unlike
                        // the other compose toggles, it does not require IsTorletraOn, because the
                        // click itself can turn protection on.
                        e.Value = wrapper.Initialized && wrapper.UserSettings != null;
                        break;
                    case AddinExpress.MSO.ADXRibbonControlPropertyType.rcptImage:
                        // The returned wrapper is discarded. Only the lookup's side effects matter
                        // before the image is fetched.
                        GetExplorerWrapper(e.Context, true);
                        Image image = ImageManager.GetTorletraImage(TorletraImageNames.PersonalIntro, RibbonImageSize.Medium);
                        // When the image lookup returns null, e.Value is left alone and Office
                        // keeps its current image.
                        if (image != null)
                            e.Value = image;
                        break;
                    case AddinExpress.MSO.ADXRibbonControlPropertyType.rcptPressed:
                        wrapper = GetExplorerWrapper(e.Context, true);
                        e.Value = wrapper.State.IsPersonalIntro;
                        break;
                    case AddinExpress.MSO.ADXRibbonControlPropertyType.rcptVisible:
                        wrapper = GetExplorerWrapper(e.Context, true);
                        // The button is shown unless the wrapper is initialized and the user
                        // settings are missing or inactive. For example, Initialized true with
                        // IsActive true gives visible false, so the control is shown. Initialized
                        // true with null settings gives visible true, so it is hidden. An
                        // uninitialized wrapper always shows it.
                        var visible = wrapper.Initialized && (wrapper.UserSettings == null || wrapper.UserSettings.IsActive == false);
                        e.Value = !visible;
                        break;
                    case AddinExpress.MSO.ADXRibbonControlPropertyType.rcptLabel:
                        // The label, screen tip and super tip are looked up by resource key
                        // through shared helpers. This is the only compose handler that supplies a
                        // super tip.
                        handleAdxButtonCaption(e, sender, "PersonalIntroCaption");
                        break;
                    case AddinExpress.MSO.ADXRibbonControlPropertyType.rcptScreenTip:
                        handleAdxButtonScreenTip(e, sender, "PersonalIntroScreenTip");
                        break;
                    case AddinExpress.MSO.ADXRibbonControlPropertyType.rcptSuperTip:
                        handleAdxButtonSuperTip(e, sender, "PersonalIntroSuperTip");
                        break;
                }
            }
            catch (Exception ex)
            {
                _log?.Info($"{nameof(adxPersonalIntroInlineRibbonButtonPropertyChanging)} - {nameof(e.PropertyType)}={e.PropertyType:G}", ex);
            }
        }
        #endregion
        /// <summary>
        /// Stores the pressed value directly as this message's forward-disabled choice. No
        /// permission check is made here; the enabled query below is what controls whether the
        /// button can be clicked.
        /// </summary>
        private void adxExplorerComposeForwardInlineToggle_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            var wrapper = GetExplorerWrapper(control?.Context, true);

            if (wrapper == null)
            {
                _log?.Info("adxExplorerComposeForwardInlineToggle_OnClick - No wrapper found for current explorer, cannot set disable forwarding.");
                return;
            }

            wrapper.State.IsForwardDisabled = pressed;
            // The toggle is invalidated so that rcptPressed is read again from
            // State.IsForwardDisabled.
            adxExplorerComposeForwardInlineToggle.Invalidate();
        }

        private void adxExplorerComposeForwardInlineTogglePropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            try
            {
                switch (e.PropertyType)
                {
                    case AddinExpress.MSO.ADXRibbonControlPropertyType.rcptEnabled:
                        var wrapper = GetExplorerWrapper(e.Context, true);
                        // The toggle is enabled only when protection is on, user settings exist
                        // and the "forward" permission can be set.
                        var enabled = wrapper.State.IsTorletraOn &&
                            wrapper.UserSettings != null &&
                            COMHelper.CanSetPermission("forward", wrapper.UserSettings);
                        // The &= clears a stored choice whenever the control turns out to be
                        // disabled. For example, IsForwardDisabled true with enabled false becomes
                        // false, so a message cannot keep a restriction the user can no longer see
                        // or change. A true value is never set here.
                        wrapper.State.IsForwardDisabled &= enabled;
                        // Initialized is applied only to the reported value and not to the &=
                        // above, so an uninitialized wrapper still keeps its flag while the
                        // control shows as disabled.
                        e.Value = wrapper.Initialized && enabled;
                        break;
                    case AddinExpress.MSO.ADXRibbonControlPropertyType.rcptImage:
                        GetExplorerWrapper(e.Context, true);
                        Image image = ImageManager.GetTorletraImage(TorletraImageNames.DisableForward, RibbonImageSize.Small);
                        if (image != null)
                            e.Value = image;
                        break;
                    case AddinExpress.MSO.ADXRibbonControlPropertyType.rcptPressed:
                        wrapper = GetExplorerWrapper(e.Context, true);
                        e.Value = wrapper.State.IsForwardDisabled;
                        break;
                    case AddinExpress.MSO.ADXRibbonControlPropertyType.rcptVisible:
                        wrapper = GetExplorerWrapper(e.Context, true);
                        // This uses the same visibility rule as the personal introduction button:
                        // the control is hidden only for an initialized wrapper whose settings are
                        // null or inactive.
                        var visible = wrapper.Initialized && (wrapper.UserSettings == null || wrapper.UserSettings.IsActive == false);
                        e.Value = !visible;
                        break;
                    case AddinExpress.MSO.ADXRibbonControlPropertyType.rcptLabel:
                        handleAdxButtonCaption(e, sender, "ForwardCaption");
                        break;
                    case AddinExpress.MSO.ADXRibbonControlPropertyType.rcptScreenTip:
                        handleAdxButtonScreenTip(e, sender, "ForwardScreenTip");
                        break;
                }
            }
            catch (Exception ex)
            {
                _log?.Info($"{nameof(adxExplorerComposeForwardInlineTogglePropertyChanging)} - {nameof(e.PropertyType)}={e.PropertyType:G}", ex);
            }
        }

        /// <summary>
        /// Opens the expiration dialog seeded with the message's current end time. The new end time
        /// is stored only when the dialog returns true.
        /// </summary>
        private void adxExplorerComposeExpirationToggle_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            var wrapper = GetExplorerWrapper(control?.Context, true);

            if (wrapper == null)
            {
                _log?.Info("adxExplorerComposeExpirationToggle_OnClick - No wrapper found for current explorer, cannot set expiration.");
            }
            else
            {
                try
                {
                    // The form receives the existing ExpirationEnd, which may be null, so
                    // reopening the dialog shows the earlier choice.
                    var policyExpirationForm = new PolicyExpirationForm(wrapper.State.ExpirationEnd);
                    // The dialog's result is a nullable bool. The ribbon context, cast to
                    // IOLEWindow, is passed as the parent window; if the cast fails, null is
                    // passed.
                    bool? result = policyExpirationForm.ShowDialog(control?.Context as AddinExpress.MSO.IOLEWindow);
                    // A false or null result, such as a cancel or a closed window, leaves
                    // ExpirationEnd unchanged.
                    if (true.Equals(result))
                    {
                        wrapper.State.ExpirationEnd = policyExpirationForm.ActiveEndUtc;
                    }

                    // The toggle is invalidated on every outcome, so rcptPressed, read from
                    // State.IsExpiration, is shown fresh.
                    adxExplorerComposeExpirationToggle.Invalidate();
                }
                catch (Exception ex)
                {
                    _log?.Info(nameof(adxExplorerComposeExpirationToggle_OnClick), ex);
                }
            }
        }

        private void adxExplorerComposeExpirationTogglePropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            try
            {
                switch (e.PropertyType)
                {
                    case AddinExpress.MSO.ADXRibbonControlPropertyType.rcptEnabled:
                        var wrapper = GetExplorerWrapper(e.Context, true);
                        // The toggle is enabled only when protection is on, user settings exist
                        // and the "expire" permission can be set.
                        var enabled = wrapper.State.IsTorletraOn &&
                            wrapper.UserSettings != null &&
                            COMHelper.CanSetPermission("expire", wrapper.UserSettings);
                        // When the control is disabled, both the start and the end are cleared. An
                        // expiration chosen earlier therefore does not stay on a message whose
                        // toggle the user can no longer reach.
                        if (!enabled)
                        {
                            wrapper.State.ExpirationStart = null;
                            wrapper.State.ExpirationEnd = null;
                        }
                        e.Value = wrapper.Initialized && enabled;
                        break;
                    case AddinExpress.MSO.ADXRibbonControlPropertyType.rcptImage:
                        GetExplorerWrapper(e.Context, true);
                        Image image = ImageManager.GetTorletraImage(TorletraImageNames.Expiration, RibbonImageSize.Small);
                        if (image != null)
                            e.Value = image;
                        break;
                    case AddinExpress.MSO.ADXRibbonControlPropertyType.rcptPressed:
                        wrapper = GetExplorerWrapper(e.Context, true);
                        e.Value = wrapper.State.IsExpiration;
                        break;
                    case AddinExpress.MSO.ADXRibbonControlPropertyType.rcptVisible:
                        wrapper = GetExplorerWrapper(e.Context, true);
                        var visible = wrapper.Initialized && (wrapper.UserSettings == null || wrapper.UserSettings.IsActive == false);
                        e.Value = !visible;
                        break;
                    case AddinExpress.MSO.ADXRibbonControlPropertyType.rcptLabel:
                        handleAdxButtonCaption(e, sender, "ExpireCaption");
                        break;
                    case AddinExpress.MSO.ADXRibbonControlPropertyType.rcptScreenTip:
                        handleAdxButtonScreenTip(e, sender, "ExpireScreenTip");
                        break;
                }
            }
            catch (Exception ex)
            {
                _log?.Info($"{nameof(adxExplorerComposeExpirationTogglePropertyChanging)} - {nameof(e.PropertyType)}={e.PropertyType:G}", ex);
            }
        }

        /// <summary>
        /// Sets the custom tab's label according to the host Office version and ignores every other
        /// property.
        /// </summary>
        private void adxTorletraTabPropertyChanging(object sender, AddinExpress.MSO.ADXRibbonPropertyChangingEventArgs e)
        {
            if (e.PropertyType == AddinExpress.MSO.ADXRibbonControlPropertyType.rcptLabel)
            {
                try
                {
                    // HostMajorVersion is cast to OfficeHostVersion. Office2013 gets the
                    // all-capitals label and every other value, including unlisted ones, gets the
                    // mixed-case label.
                    var officeVersion = (OfficeHostVersion)HostMajorVersion;
                    switch (officeVersion)
                    {
                        case OfficeHostVersion.Office2013:
                            e.Value = "TORLETRA";
                            return;
                        default:
                            e.Value = "Torletra";
                            return;
                    }
                }
                catch (Exception ex)
                {
                    _log?.Info(MethodBase.GetCurrentMethod().Name, ex);
                }
            }
        }

        #region RestrictedSendMenu
#pragma warning disable IDE0051 // Remove unused private members
        /// <summary>
        /// Toggles no-auth on the message open in an inspector. The ribbon is updated first from
        /// the current state flags, then the active inspector form's SetNoAuth is awaited, and the
        /// ribbon is updated again when that does not succeed.
        /// </summary>
        private async void adxInspectorNoAuth_OnClick(object sender, MSAddIn.IRibbonControl control, bool pressed)
#pragma warning restore IDE0051 // Remove unused private members
        {
            var success = false;
            var revokeForwardExpireState = RibbonButtonStates.None;
            // If the context is not an Inspector, ins is null, the ribbon step is skipped, and the
            // form call below still runs.
            var ins = control.Context as Microsoft.Office.Interop.Outlook.Inspector;
            try
            {
                if (ins != null)
                {
                    var torletraState = getTorletraState(null, ins).State;

                    // Without the toggle permission the handler returns, but the finally block
                    // still runs. With success false and the mask still None, it calls
                    // updateRibbonButtonStates(null, ins, None, true) and refreshes the read UI.
                    if ((torletraState & RibbonButtonStates.HasNoAuthTogglePermission) == 0)
                    {
                        return;
                    }

                    // Only the enabled bits for revoke, expire, forward, print, no-auth, PDF
                    // watermark, expanded watermark and persistent protection are kept. The same
                    // mask is passed to both updateRibbonButtonStates calls.
                    revokeForwardExpireState = torletraState & (RibbonButtonStates.RevokeEnabled |
                                                     RibbonButtonStates.ExpireEnabled |
                                                     RibbonButtonStates.DisableForwardEnabled |
                                                     RibbonButtonStates.PrintEnabled |
                                                     RibbonButtonStates.NoAuthEnabled |
                                                     RibbonButtonStates.WatermarkedPdfEnabled |
                                                     RibbonButtonStates.ExpandedWatermarkEnabled |
                                                     RibbonButtonStates.PersistentProtectionEnabled);

                    updateRibbonButtonStates(null, ins, revokeForwardExpireState);
                    RefreshInspectorReadUi();
                }

                // SetNoAuth runs only on a form that exists and is active. Otherwise success stays
                // false and the finally block runs its update.
                var form = adxInspectorFormsCollection?.GetCurrentForm() as olInspectorForm;
                if (form != null && form.Active)
                {
                    success = await form.SetNoAuth(pressed);
                }
            }
            catch (Exception ex)
            {
                // The log entry records the pressed value and whether SetNoAuth had reported
                // success before the exception.
                _log.Error(MethodBase.GetCurrentMethod().Name, ex, "pressed value: {0}, was SetNoAuth success: {1}", pressed, success);
            }
            finally
            {
                // An exception or a false result from SetNoAuth both lead here. The update is
                // repeated with the same mask and a final true argument, and the read UI is
                // refreshed again.
                if (!success)
                {
                    updateRibbonButtonStates(null, ins, revokeForwardExpireState, true);
                    RefreshInspectorReadUi();
                }
            }
        }

        /// <summary>
        /// Answers the inspector no-auth button's queries with separate if blocks, each with its
        /// own try. The caption and screen tip helpers are called after them for every property
        /// type.
        /// </summary>
        private void adxInspectorNoAuthPropertyChanging(object sender, MSAddIn.ADXRibbonPropertyChangingEventArgs e)
        {
            if (e.PropertyType == MSAddIn.ADXRibbonControlPropertyType.rcptImage)
            {
                try
                {
                    Image image = ImageManager.GetTorletraImage(TorletraImageNames.NoAuth, RibbonImageSize.Small);
                    if (image != null)
                        e.Value = image;
                }
                catch (Exception ex)
                {
                    _log?.Info(MethodBase.GetCurrentMethod().Name, ex);
                }
            }

            if (e.PropertyType == MSAddIn.ADXRibbonControlPropertyType.rcptEnabled)
            {
                try
                {
                    // e.Context is cast directly to Inspector. Any other context throws, the catch
                    // logs it, and e.Value is left as it was.
                    var state = getTorletraState(null, (Microsoft.Office.Interop.Outlook.Inspector)e.Context);
                    e.Value = (state.State & RibbonButtonStates.NoAuthEnabled) != 0;
                }
                catch (Exception ex)
                {
                    _log?.Info(MethodBase.GetCurrentMethod().Name, ex);
                }
            }

            if (e.PropertyType == MSAddIn.ADXRibbonControlPropertyType.rcptVisible)
            {
                try
                {
                    var state = getTorletraState(null, (Microsoft.Office.Interop.Outlook.Inspector)e.Context);
                    // Visibility is whatever state.HasFlags returns for the no-auth permission and
                    // enabled flags.
                    e.Value = state.HasFlags(RibbonButtonStates.HasNoAuthPermission, RibbonButtonStates.NoAuthEnabled);
                }
                catch (Exception ex)
                {
                    _log?.Info(MethodBase.GetCurrentMethod().Name, ex);
                }
            }

            if (e.PropertyType == MSAddIn.ADXRibbonControlPropertyType.rcptPressed)
            {
                try
                {
                    var state = getTorletraState(null, (Microsoft.Office.Interop.Outlook.Inspector)e.Context);
                    // The pressed state comes from the NoAuthPressed bit in the state returned by
                    // getTorletraState.
                    e.Value = (state.State & RibbonButtonStates.NoAuthPressed) != 0;
                }
                catch (Exception ex)
                {
                    _log?.Info(MethodBase.GetCurrentMethod().Name, ex);
                }
            }
            handleAdxButtonCaption(e, sender, "OneClickCaption");
            handleAdxButtonScreenTip(e, sender, "OneClickScreenTip");
        }

#pragma warning disable IDE0051 // Remove unused private members
        /// <summary>
        /// The explorer counterpart of the inspector no-auth click. It uses getTorletraState with
        /// the explorer, the explorer forms collection and RefreshExplorerReadUi, and follows the
        /// same order of steps and the same finally behaviour, including after the early return.
        /// </summary>
        private async void adxExplorerOneClick_OnClick(object sender, MSAddIn.IRibbonControl control, bool pressed)
#pragma warning restore IDE0051 // Remove unused private members
        {
            var success = false;
            var revokeForwardExpireState = RibbonButtonStates.None;
            // A context that is not an Explorer leaves exp null, so the ribbon step is skipped and
            // only the form call is attempted.
            var exp = control.Context as Microsoft.Office.Interop.Outlook.Explorer;
            try
            {
                if (exp != null)
                {
                    var torletraState = getTorletraState(exp, null).State;

                    if ((torletraState & RibbonButtonStates.HasNoAuthTogglePermission) == 0)
                    {
                        return;
                    }

                    // This is the same enabled-bit mask as in the inspector handler, passed to
                    // both updateRibbonButtonStates calls.
                    revokeForwardExpireState =
                        torletraState & (RibbonButtonStates.RevokeEnabled |
                            RibbonButtonStates.ExpireEnabled |
                            RibbonButtonStates.DisableForwardEnabled |
                            RibbonButtonStates.PrintEnabled |
                            RibbonButtonStates.NoAuthEnabled |
                            RibbonButtonStates.WatermarkedPdfEnabled |
                            RibbonButtonStates.ExpandedWatermarkEnabled |
                            RibbonButtonStates.PersistentProtectionEnabled);

                    updateRibbonButtonStates(exp, null, revokeForwardExpireState);
                    RefreshExplorerReadUi();
                }

                olExplorerForm form = adxOlExplorerFormsCollection?.GetCurrentForm() as olExplorerForm;
                if (form != null && form.Active)
                {
                    success = await form.SetNoAuth(pressed);
                }
            }
            catch (Exception ex)
            {
                _log.Error(MethodBase.GetCurrentMethod().Name, ex, "pressed value: {0}, was SetNoAuth success: {1}", pressed, success);
            }
            finally
            {
                // When no active form was found or SetNoAuth failed, the ribbon is updated again
                // with the captured mask and true, and the explorer read UI is refreshed.
                if (!success)
                {
                    updateRibbonButtonStates(exp, null, revokeForwardExpireState, true);
                    RefreshExplorerReadUi();
                }
            }
        }

        /// <summary>
        /// The explorer version of the no-auth property handler. It uses the same rules as the
        /// inspector version, with e.Context cast to Explorer, so any other context throws and is
        /// logged.
        /// </summary>
        private void adxExplorerOneClickPropertyChanging(object sender, MSAddIn.ADXRibbonPropertyChangingEventArgs e)
        {
            if (e.PropertyType == MSAddIn.ADXRibbonControlPropertyType.rcptImage)
            {
                try
                {
                    Image image = ImageManager.GetTorletraImage(TorletraImageNames.NoAuth, RibbonImageSize.Small);
                    if (image != null)
                        e.Value = image;
                }
                catch (Exception ex)
                {
                    _log?.Info(MethodBase.GetCurrentMethod().Name, ex);
                }
            }

            if (e.PropertyType == MSAddIn.ADXRibbonControlPropertyType.rcptEnabled)
            {
                try
                {
                    var state = getTorletraState((Microsoft.Office.Interop.Outlook.Explorer)e.Context, null);
                    e.Value = (state.State & RibbonButtonStates.NoAuthEnabled) != 0;
                }
                catch (Exception ex)
                {
                    _log?.Info(MethodBase.GetCurrentMethod().Name, ex);
                }
            }

            if (e.PropertyType == MSAddIn.ADXRibbonControlPropertyType.rcptVisible)
            {
                try
                {
                    var state = getTorletraState((Microsoft.Office.Interop.Outlook.Explorer)e.Context, null);
                    e.Value = state.HasFlags(RibbonButtonStates.HasNoAuthPermission, RibbonButtonStates.NoAuthEnabled);
                }
                catch (Exception ex)
                {
                    _log?.Info(MethodBase.GetCurrentMethod().Name, ex);
                }
            }

            if (e.PropertyType == MSAddIn.ADXRibbonControlPropertyType.rcptPressed)
            {
                try
                {
                    var state = getTorletraState((Microsoft.Office.Interop.Outlook.Explorer)e.Context, null);
                    e.Value = (state.State & RibbonButtonStates.NoAuthPressed) != 0;
                }
                catch (Exception ex)
                {
                    _log?.Info(MethodBase.GetCurrentMethod().Name, ex);
                }
            }
            handleAdxButtonCaption(e, sender, "OneClickCaption");
            handleAdxButtonScreenTip(e, sender, "OneClickScreenTip");
        }
        #endregion

        #region OneClickCompose
        /// <summary>
        /// Stores the pressed value as this message's no-auth choice, but only when
        /// COMHelper.CanSetPermission accepts the "CanToggleNoAuth" key for the user's settings.
        /// </summary>
        private void adxExplorerComposeNoAuth_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            var wrapper = GetExplorerWrapper(control?.Context, true);

            if (wrapper == null)
            {
                _log?.Info("adxExplorerComposeNoAuth_OnClick - No wrapper found for current explorer, cannot set 'no auth'.");
                return;
            }

            var userSettings = wrapper.UserSettings;

            if (userSettings == null)
            {
                _log?.Info($"{nameof(adxExplorerComposeNoAuth_OnClick)} - No UserSettings found for current wrapper id: {wrapper.Id}");
                return;
            }

            // The enabled and visible queries check the "no-auth" key, while this click checks
            // "CanToggleNoAuth". When this check fails, the pressed value is not stored.
            if (COMHelper.CanSetPermission("CanToggleNoAuth", userSettings))
                wrapper.State.IsNoAuth = pressed;
            // adxExplorerComposeOneClick is invalidated whether or not the state changed, so
            // Office reads the pressed value back from State.IsNoAuth.
            adxExplorerComposeOneClick.Invalidate();
        }

        private void adxExplorerComposeNoAuthPropertyChanging(object sender, AddinExpress.MSO.ADXRibbonPropertyChangingEventArgs e)
        {
            try
            {
                switch (e.PropertyType)
                {
                    case AddinExpress.MSO.ADXRibbonControlPropertyType.rcptEnabled:
                        var wrapper = GetExplorerWrapper(e.Context, true);
                        var enabled = wrapper.State.IsTorletraOn &&
                            wrapper.UserSettings != null &&
                            COMHelper.CanSetPermission("no-auth", wrapper.UserSettings);
                        // As with disable forward, the &= clears a stored no-auth choice when the
                        // control is disabled and never sets it to true.
                        wrapper.State.IsNoAuth &= enabled;
                        e.Value = wrapper.Initialized && enabled;
                        break;
                    case AddinExpress.MSO.ADXRibbonControlPropertyType.rcptVisible:
                        wrapper = GetExplorerWrapper(e.Context, true);
                        var noAuthEnabled = wrapper.UserSettings != null &&
                            COMHelper.CanSetPermission("no-auth", wrapper.UserSettings);
                        // Unlike the other compose toggles, this control requires active user
                        // settings. For example, Initialized true with IsActive true and the
                        // "no-auth" permission gives a visible control, while IsActive false hides
                        // it.
                        var visible = wrapper.Initialized && wrapper.UserSettings != null && wrapper.UserSettings.IsActive;

                        // Visibility also clears the choice when the "no-auth" permission is
                        // missing, even if protection is on.
                        wrapper.State.IsNoAuth &= noAuthEnabled;
                        e.Value = noAuthEnabled && visible;

                        break;
                    case AddinExpress.MSO.ADXRibbonControlPropertyType.rcptImage:
                        GetExplorerWrapper(e.Context, true);
                        Image image = ImageManager.GetTorletraImage(TorletraImageNames.NoAuth, RibbonImageSize.Small);
                        if (image != null)
                            e.Value = image;
                        break;
                    case AddinExpress.MSO.ADXRibbonControlPropertyType.rcptPressed:
                        wrapper = GetExplorerWrapper(e.Context, true);
                        e.Value = wrapper.State.IsNoAuth;
                        break;
                    case AddinExpress.MSO.ADXRibbonControlPropertyType.rcptLabel:
                        handleAdxButtonCaption(e, sender, "OneClickCaption");
                        break;
                    case AddinExpress.MSO.ADXRibbonControlPropertyType.rcptScreenTip:
                        handleAdxButtonScreenTip(e, sender, "OneClickScreenTip");
                        break;
                }
            }
            catch (Exception ex)
            {
                _log?.Info($"{nameof(adxExplorerComposeNoAuthPropertyChanging)} - {nameof(e.PropertyType)}={e.PropertyType:G}", ex);
            }
        }
        #endregion

        #region Inspector Ribbon Tab
        /// <summary>
        /// On a visibility query for the inspector compose tab, marks the inspector's wrapper as
        /// having had its ribbon painted, creating the wrapper if none exists. e.Value is never
        /// set, so the tab keeps its default visibility.
        /// </summary>
        private async void adxInspectorComposeTabPropertyChanging(object sender, AddinExpress.MSO.ADXRibbonPropertyChangingEventArgs e)
        {
            if (e.PropertyType == AddinExpress.MSO.ADXRibbonControlPropertyType.rcptVisible)
            {
                try
                {
                    var ins = e.Context as Microsoft.Office.Interop.Outlook.Inspector;
                    if (ins != null)
                    {
                        var wrapper = GetInspectorWrapper(ins, addIfNotExist: true);
                        // The flag is set on every visibility query, not just the first one.
                        wrapper.RibbonWasPainted = true;
                        _log?.Info($"{nameof(adxInspectorComposeTabPropertyChanging)} - Visible");
                    }
                }
                catch (Exception ex)
                {
                    _log?.Info($"{nameof(adxInspectorComposeTabPropertyChanging)} - Visible", ex);
                }
            }
        }

        /// <summary>
        /// Cancels creation of the explorer search form when no user settings entry has a search
        /// key with non-empty key bytes, or when the custom UI options ask for search to be hidden.
        /// </summary>
        private void adxOlFormsManagerAdxBeforeFormInstanceCreate(object sender, BeforeFormInstanceCreateEventArgs args)
        {
            try
            {
                if (args != null && args.FormClassType == typeof(ExplorerSearchForm))
                {
                    // For example, with two settings entries, one with HasSearchKey true but empty
                    // SearchKeyBytes and one with HasSearchKey false, Any returns false and the
                    // form is not created. The options test counts only an explicit true, so a
                    // null CustomUISettings does not hide search.
                    var hideSearch = !UserSettingsCollection.Any(u => u.HasSearchKey && !Util.ExtensionMethods.IsNullOrEmpty(u.SearchKeyBytes)) || OptionsManager.CustomUISettings?.ExplorerHideSearch == true;

                    if (hideSearch)
                    {
                        args.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Info(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Marks the expanded watermarking option as either pressed or not pressed
        /// </summary>
        private async void adxInspectorExpandedWatermark_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            // Follows the same sequence as the inspector no-auth click: check permission, update
            // the ribbon with the masked enabled bits, await the active form, and on failure
            // update again with true.
            var success = false;
            var revokeForwardExpireState = RibbonButtonStates.None;
            var ins = control.Context as Microsoft.Office.Interop.Outlook.Inspector;
            try
            {
                if (ins != null)
                {
                    var torletraState = getTorletraState(null, ins).State;

                    // This handler requires HasExpandedWatermarkPermission. An early return here
                    // also reaches the finally block with the mask set to None.
                    if ((torletraState & RibbonButtonStates.HasExpandedWatermarkPermission) == 0)
                    {
                        return;
                    }

                    revokeForwardExpireState = torletraState & (RibbonButtonStates.RevokeEnabled |
                                                     RibbonButtonStates.ExpireEnabled |
                                                     RibbonButtonStates.DisableForwardEnabled |
                                                     RibbonButtonStates.PrintEnabled |
                                                     RibbonButtonStates.NoAuthEnabled |
                                                     RibbonButtonStates.WatermarkedPdfEnabled |
                                                     RibbonButtonStates.ExpandedWatermarkEnabled |
                                                     RibbonButtonStates.PersistentProtectionEnabled);

                    updateRibbonButtonStates(null, ins, revokeForwardExpireState);
                    RefreshInspectorReadUi();
                }

                var form = adxInspectorFormsCollection?.GetCurrentForm() as olInspectorForm;
                if (form != null && form.Active)
                {
                    // SetExpandedWatermarking gets the pressed value. Only a true result skips the
                    // corrective update in the finally block.
                    success = await form.SetExpandedWatermarking(pressed);
                }
            }
            catch (Exception ex)
            {
                _log.Error(nameof(adxInspectorExpandedWatermark_OnClick), ex, "pressed value: {0}, was SetExpandedWatermarking success: {1}", pressed, success);
            }
            finally
            {
                // The ribbon is updated and refreshed again when no active form was found, the
                // call returned false, or an exception was logged.
                if (!success)
                {
                    updateRibbonButtonStates(null, ins, revokeForwardExpireState, true);
                    RefreshInspectorReadUi();
                }
            }
        }
        #endregion
    }
}
