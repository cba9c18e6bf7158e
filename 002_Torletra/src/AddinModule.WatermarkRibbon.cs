/*
 * Serves the Outlook ribbon callbacks for the watermarking toggles in AddinModule: the watermarked
 * PDF and expanded watermark buttons in read inspectors and explorers, their compose-mode
 * counterparts, the PFP toggle in a compose inspector, and the captions of the Torletra groups.
 * PropertyChanging handlers answer the ribbon's queries for image, checked, enabled, pressed,
 * caption and screen tip by reading either the flags from getTorletraState or the State of an
 * explorer wrapper. Read-mode click handlers first send the current enabled flags through
 * updateRibbonButtonStates and refresh the UI. They then await SetIsManaged or
 * SetExpandedWatermarking on the active form, and repeat the update with its last argument true
 * whenever that call did not report success. Compose click handlers store the pressed value on the
 * wrapper's State only when the user settings allow it, then invalidate the button so the ribbon
 * queries it again.
 */
using Torletra.Json;
using AddinExpress.MSO;
using AddinExpress.OL;
using GoogleCustom.Apis.Logging;
using HtmlAgilityPack;
using log4net;
using Microsoft.Office.Interop.Outlook;
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Windows.Forms;
using OL = AddinExpress.OL;
using Torletra.COMWrappers;
using Torletra.Json.Outlook;
using Torletra.Forms;
using Exception = System.Exception;

namespace Torletra
{
    public sealed partial class AddinModule : ADXAddinModule
    {
        /// <summary>
        /// Answers the ribbon's property queries for the inspector's expanded watermark button.
        /// Each branch catches, logs at Info level and swallows its own exception, so a failed
        /// lookup only leaves that branch's e.Value unset. The caption and screen tip helpers at
        /// the end run for every property type.
        /// </summary>
        private void adxInspectorExpandedWatermarkPropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            if (e.PropertyType == ADXRibbonControlPropertyType.ImageResource)
            {
                try
                {
                    // A null image is ignored, so e.Value keeps whatever it held before this
                    // handler ran.
                    var image = ImageManager.GetTorletraImage(TorletraImageNames.ExpandedWatermarking, RibbonImageSize.Small);
                    if (image != null) e.Value = image;
                }
                catch (Exception ex)
                {
                    _log?.Info($"{nameof(adxInspectorExpandedWatermarkPropertyChanging)}", ex, string.Empty);
                }
            }
            if (e.PropertyType == ADXRibbonControlPropertyType.Checked)
            {
                try
                {
                    // The context is cast directly to Inspector, so a context of any other type
                    // throws here and the catch below logs it.
                    var state = getTorletraState(null, (Inspector)e.Context);
                    // Checked mirrors only the ExpandedWatermarkEnabled bit. For example, a State
                    // holding ExpandedWatermarkEnabled but not ExpandedWatermarkPressed reports
                    // checked but not pressed.
                    e.Value = (state.State & RibbonButtonStates.ExpandedWatermarkEnabled) != 0;
                }
                catch (Exception ex)
                {
                    _log?.Info($"{nameof(adxInspectorExpandedWatermarkPropertyChanging)}", ex, string.Empty);
                }
            }
            if (e.PropertyType == ADXRibbonControlPropertyType.Enabled)
            {
                try
                {
                    var state = getTorletraState(null, (Inspector)e.Context);
                    // Enabled is computed by state.HasFlags from both the permission bit and the
                    // enabled bit, not from the enabled bit alone.
                    e.Value = state.HasFlags(
                        RibbonButtonStates.HasExpandedWatermarkPermission,
                        RibbonButtonStates.ExpandedWatermarkEnabled
                    );
                }
                catch (Exception ex)
                {
                    _log?.Info($"{nameof(adxInspectorExpandedWatermarkPropertyChanging)}", ex, string.Empty);
                }
            }
            if (e.PropertyType == ADXRibbonControlPropertyType.Pressed)
            {
                try
                {
                    var state = getTorletraState(null, (Inspector)e.Context);
                    // Pressed reads its own flag, separate from the one Checked uses, so the two
                    // can differ for the same button.
                    e.Value = (state.State & RibbonButtonStates.ExpandedWatermarkPressed) != 0;
                }
                catch (Exception ex)
                {
                    _log?.Info($"{nameof(adxInspectorExpandedWatermarkPropertyChanging)}", ex, string.Empty);
                }
            }
            // These calls are outside every branch and pass the resource key names for this
            // button's caption and screen tip.
            handleAdxButtonCaption(e, sender, "ExpandedWatermarkedCaption");
            handleAdxButtonScreenTip(e, sender, "ExpandedWatermarkedScreenTip");
        }

        /// <summary>
        /// Read-mode click for the inspector's watermarked PDF button. It is async void, so the
        /// catch below is the only place its exceptions are handled. The finally block reverts the
        /// forced ribbon state whenever success is still false.
        /// </summary>
        private async void adxInspectorWatermarkedPdfs_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            // Stays false on every path that does not reach a successful await: a missing form, an
            // inactive form, an exception, or the early return. In each of those cases the finally
            // block runs the revert.
            bool success = false;
            // Keeps the masked flags so the revert in finally passes the same set that was forced.
            // It remains None when the context is not an Inspector or when permission is missing.
            RibbonButtonStates revokeForwardExpireState = RibbonButtonStates.None;
            var ins = control.Context as Inspector;
            try
            {
                // When the context is not an Inspector, ins is null, the permission check is
                // skipped, and control goes straight to the form lookup.
                if (ins != null)
                {
                    var state = getTorletraState(null, ins);
                    // Without the permission bit the method returns from inside try. The finally
                    // block still runs with success false and calls updateRibbonButtonStates with
                    // None and true.
                    if ((state.State & RibbonButtonStates.HasWaterMarkedPdfPermission) != 0)
                    {
                        // Keeps only the enabled bits of the current state. For example,
                        // RevokeEnabled | HasWaterMarkedPdfPermission | WatermarkedPdfPressed
                        // reduces to RevokeEnabled.
                        revokeForwardExpireState = state.State & (
                            RibbonButtonStates.RevokeEnabled |
                            RibbonButtonStates.ExpireEnabled |
                            RibbonButtonStates.DisableForwardEnabled |
                            RibbonButtonStates.PrintEnabled |
                            RibbonButtonStates.NoAuthEnabled |
                            RibbonButtonStates.WatermarkedPdfEnabled |
                            RibbonButtonStates.ExpandedWatermarkEnabled |
                            RibbonButtonStates.PersistentProtectionEnabled
                        );

                        // force the button to flicker orange
                        updateRibbonButtonStates(null, ins, revokeForwardExpireState, false);

                        // Refreshes the read UI so the forced state shows before the await below
                        // starts.
                        RefreshInspectorReadUi();
                    }
                    else
                    {
                        return;
                    }
                }

                // The form comes from the collection's current form, not from ins. If the
                // collection is null, the null-conditional yields null and the call is skipped.
                var form = adxInspectorFormsCollection?.GetCurrentForm() as olInspectorForm;
                if (form != null && form.Active)
                {
                    // Passes pressed straight through. The bool that comes back decides whether
                    // finally reverts the forced state.
                    success = await form.SetIsManaged(pressed);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged together with pressed and success and is not rethrown.
                // An exception escaping an async void method would otherwise be raised on the
                // synchronization context.
                _log.Error(MethodBase.GetCurrentMethod().Name, ex, "pressed value: {0}, was SetIsManaged success: {1}", pressed, success);
            }
            finally
            {
                // Passes the same flags with true to undo the earlier forced update, then
                // refreshes the read UI again.
                if (!success)
                {
                    // Revert the forced change
                    updateRibbonButtonStates(null, ins, revokeForwardExpireState, true);

                    RefreshInspectorReadUi();
                }
            }
        }

        /// <summary>
        /// Same query pattern as the inspector expanded watermark handler, but it uses the
        /// WatermarkedPdf image and flags and logs under the reflected method name.
        /// </summary>
        private void adxInspectorWatermarkedPdfsPropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            if (e.PropertyType == ADXRibbonControlPropertyType.ImageResource)
            {
                try
                {
                    var image = ImageManager.GetTorletraImage(TorletraImageNames.WatermarkedPdf, RibbonImageSize.Small);
                    if (image != null) e.Value = image;
                }
                catch (Exception ex)
                {
                    _log?.Info(MethodBase.GetCurrentMethod().Name, ex, string.Empty);
                }
            }
            if (e.PropertyType == ADXRibbonControlPropertyType.Checked)
            {
                try
                {
                    // A direct cast, so a non-Inspector context throws and is logged by the catch
                    // below.
                    var state = getTorletraState(null, (Inspector)e.Context);
                    e.Value = (state.State & RibbonButtonStates.WatermarkedPdfEnabled) != 0;
                }
                catch (Exception ex)
                {
                    _log?.Info(MethodBase.GetCurrentMethod().Name, ex, string.Empty);
                }
            }
            if (e.PropertyType == ADXRibbonControlPropertyType.Enabled)
            {
                try
                {
                    var state = getTorletraState(null, (Inspector)e.Context);
                    // Enabled depends on both HasWaterMarkedPdfPermission and
                    // WatermarkedPdfEnabled, passed together to HasFlags.
                    e.Value = state.HasFlags(RibbonButtonStates.HasWaterMarkedPdfPermission, RibbonButtonStates.WatermarkedPdfEnabled);
                }
                catch (Exception ex)
                {
                    _log?.Info(MethodBase.GetCurrentMethod().Name, ex, string.Empty);
                }
            }
            if (e.PropertyType == ADXRibbonControlPropertyType.Pressed)
            {
                try
                {
                    var state = getTorletraState(null, (Inspector)e.Context);
                    // Pressed follows WatermarkedPdfPressed, which is independent of the Checked
                    // flag read above.
                    e.Value = (state.State & RibbonButtonStates.WatermarkedPdfPressed) != 0;
                }
                catch (Exception ex)
                {
                    _log?.Info(MethodBase.GetCurrentMethod().Name, ex, string.Empty);
                }
            }
            // Uses the watermarked PDF resource keys. These helpers run for every property type.
            handleAdxButtonCaption(e, sender, "WatermarkedCaption");
            handleAdxButtonScreenTip(e, sender, "WatermarkedScreenTip");
        }


        /// <summary>
        /// Explorer counterpart of the inspector watermarked PDF click. The explorer goes in as the
        /// first argument of getTorletraState and updateRibbonButtonStates, and the read UI is
        /// refreshed through RefreshExplorerReadUi.
        /// </summary>
        private async void adxExplorerWatermarkedPdfs_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            bool success = false;
            RibbonButtonStates revokeForwardExpireState = RibbonButtonStates.None;
            // Null when the ribbon context is not an Explorer. In that case the permission check
            // and the forced update are both skipped.
            var exp = control.Context as Explorer;
            try
            {
                if (exp != null)
                {
                    var state = getTorletraState(exp, null);
                    // Returning here still runs finally with success false, which sends None with
                    // true to updateRibbonButtonStates and refreshes the explorer UI.
                    if ((state.State & RibbonButtonStates.HasWaterMarkedPdfPermission) != 0)
                    {
                        // Same mask as the inspector handler. Only enabled bits survive, so
                        // permission and pressed bits are never forced.
                        revokeForwardExpireState = state.State & (
                            RibbonButtonStates.RevokeEnabled |
                            RibbonButtonStates.ExpireEnabled |
                            RibbonButtonStates.DisableForwardEnabled |
                            RibbonButtonStates.PrintEnabled |
                            RibbonButtonStates.NoAuthEnabled |
                            RibbonButtonStates.WatermarkedPdfEnabled |
                            RibbonButtonStates.ExpandedWatermarkEnabled |
                            RibbonButtonStates.PersistentProtectionEnabled
                        );

                        // force the button to flicker orange
                        updateRibbonButtonStates(exp, null, revokeForwardExpireState, false);

                        RefreshExplorerReadUi();
                    }
                    else
                    {
                        return;
                    }
                }
                // Looks the form up in the explorer forms collection. An inactive or missing form
                // leaves success false, so the forced state is reverted.
                var form = adxOlExplorerFormsCollection?.GetCurrentForm() as olExplorerForm;
                if (form != null && form.Active)
                {
                    // Only a true result keeps the forced ribbon state. A false result or an
                    // exception leads to the revert in finally.
                    success = await form.SetIsManaged(pressed);
                }
            }
            catch (Exception ex)
            {
                _log.Error(MethodBase.GetCurrentMethod().Name, ex, "pressed value: {0}, was SetIsManaged success: {1}", pressed, success);
            }
            finally
            {
                // Undo path for every unsuccessful outcome, including the early return when
                // permission is missing.
                if (!success)
                {
                    // Revert the forced change
                    updateRibbonButtonStates(exp, null, revokeForwardExpireState, true);

                    RefreshExplorerReadUi();
                }
            }
        }

        /// <summary>
        /// Explorer version of the expanded watermark query handler. It casts the context to
        /// Explorer and passes null for the inspector.
        /// </summary>
        private void adxExplorerExpandedWatermarkPropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            if (e.PropertyType == ADXRibbonControlPropertyType.ImageResource)
            {
                try
                {
                    var image = ImageManager.GetTorletraImage(TorletraImageNames.ExpandedWatermarking, RibbonImageSize.Small);
                    if (image != null) e.Value = image;
                }
                catch (Exception ex)
                {
                    _log?.Info($"{nameof(adxExplorerExpandedWatermarkPropertyChanging)}", ex, string.Empty);
                }
            }
            if (e.PropertyType == ADXRibbonControlPropertyType.Checked)
            {
                try
                {
                    // A context that is not an Explorer throws on this cast, and the catch logs it
                    // at Info level.
                    var state = getTorletraState((Explorer)e.Context, null);
                    e.Value = (state.State & RibbonButtonStates.ExpandedWatermarkEnabled) != 0;
                }
                catch (Exception ex)
                {
                    _log?.Info($"{nameof(adxExplorerExpandedWatermarkPropertyChanging)}", ex, string.Empty);
                }
            }
            if (e.PropertyType == ADXRibbonControlPropertyType.Enabled)
            {
                try
                {
                    var state = getTorletraState((Explorer)e.Context, null);
                    // Enabled depends on both HasExpandedWatermarkPermission and
                    // ExpandedWatermarkEnabled, passed together to HasFlags.
                    e.Value = state.HasFlags(
                        RibbonButtonStates.HasExpandedWatermarkPermission,
                        RibbonButtonStates.ExpandedWatermarkEnabled
                    );
                }
                catch (Exception ex)
                {
                    _log?.Info($"{nameof(adxExplorerExpandedWatermarkPropertyChanging)}", ex, string.Empty);
                }
            }
            if (e.PropertyType == ADXRibbonControlPropertyType.Pressed)
            {
                try
                {
                    var state = getTorletraState((Explorer)e.Context, null);
                    // Pressed follows ExpandedWatermarkPressed, separate from the Checked flag.
                    e.Value = (state.State & RibbonButtonStates.ExpandedWatermarkPressed) != 0;
                }
                catch (Exception ex)
                {
                    _log?.Info($"{nameof(adxExplorerExpandedWatermarkPropertyChanging)}", ex, string.Empty);
                }
            }
            handleAdxButtonCaption(e, sender, "ExpandedWatermarkedCaption");
            handleAdxButtonScreenTip(e, sender, "ExpandedWatermarkedScreenTip");
        }

        /// <summary>
        /// Explorer click for expanded watermarking. It gates on HasExpandedWatermarkPermission,
        /// uses the same enabled-bit mask as the PDF handlers, and awaits SetExpandedWatermarking
        /// instead of SetIsManaged.
        /// </summary>
        private async void adxExplorerExpandedWatermark_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            bool success = false;
            RibbonButtonStates revokeForwardExpireState = RibbonButtonStates.None;
            var exp = control.Context as Explorer;
            try
            {
                if (exp != null)
                {
                    var state = getTorletraState(exp, null);
                    // Only the expanded watermark permission bit is tested here, while the
                    // watermarked PDF handlers test their own permission bit.
                    if ((state.State & RibbonButtonStates.HasExpandedWatermarkPermission) != 0)
                    {
                        // force the button to flicker orange
                        revokeForwardExpireState = state.State & (
                            RibbonButtonStates.RevokeEnabled |
                            RibbonButtonStates.ExpireEnabled |
                            RibbonButtonStates.DisableForwardEnabled |
                            RibbonButtonStates.PrintEnabled |
                            RibbonButtonStates.NoAuthEnabled |
                            RibbonButtonStates.WatermarkedPdfEnabled |
                            RibbonButtonStates.ExpandedWatermarkEnabled |
                            RibbonButtonStates.PersistentProtectionEnabled
                        );

                        // Forces the masked enabled flags before the await. The matching call in
                        // finally passes true to undo it.
                        updateRibbonButtonStates(exp, null, revokeForwardExpireState, false);

                        RefreshExplorerReadUi();
                    }
                    else
                    {
                        return;
                    }
                }
                var form = adxOlExplorerFormsCollection?.GetCurrentForm() as olExplorerForm;
                if (form != null && form.Active)
                {
                    // The form's result alone decides whether finally keeps or reverts the forced
                    // state.
                    success = await form.SetExpandedWatermarking(pressed);
                }
            }
            catch (Exception ex)
            {
                // Logs pressed and the last success value, then swallows the exception because the
                // method is async void.
                _log.Error($"{nameof(adxExplorerExpandedWatermark_OnClick)}", ex, "pressed value: {0}, was SetExpandedWatermarking success: {1}", pressed, success);
            }
            finally
            {
                // Reverts on every outcome except a true result from SetExpandedWatermarking.
                if (!success)
                {
                    // Revert the forced change
                    updateRibbonButtonStates(exp, null, revokeForwardExpireState, true);

                    RefreshExplorerReadUi();
                }
            }
        }

        /// <summary>
        /// Explorer watermarked PDF query handler. It has the same structure as its inspector
        /// counterpart but casts the context to Explorer.
        /// </summary>
        private void adxExplorerWatermarkedPdfsPropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            if (e.PropertyType == ADXRibbonControlPropertyType.ImageResource)
            {
                try
                {
                    var image = ImageManager.GetTorletraImage(TorletraImageNames.WatermarkedPdf, RibbonImageSize.Small);
                    if (image != null) e.Value = image;
                }
                catch (Exception ex)
                {
                    _log?.Info(MethodBase.GetCurrentMethod().Name, ex, string.Empty);
                }
            }
            if (e.PropertyType == ADXRibbonControlPropertyType.Checked)
            {
                try
                {
                    var state = getTorletraState((Explorer)e.Context, null);
                    e.Value = (state.State & RibbonButtonStates.WatermarkedPdfEnabled) != 0;
                }
                catch (Exception ex)
                {
                    _log?.Info(MethodBase.GetCurrentMethod().Name, ex, string.Empty);
                }
            }
            if (e.PropertyType == ADXRibbonControlPropertyType.Enabled)
            {
                try
                {
                    var state = getTorletraState((Explorer)e.Context, null);
                    // Enabled depends on both HasWaterMarkedPdfPermission and
                    // WatermarkedPdfEnabled.
                    e.Value = state.HasFlags(RibbonButtonStates.HasWaterMarkedPdfPermission, RibbonButtonStates.WatermarkedPdfEnabled);
                }
                catch (Exception ex)
                {
                    _log?.Info(MethodBase.GetCurrentMethod().Name, ex, string.Empty);
                }
            }
            if (e.PropertyType == ADXRibbonControlPropertyType.Pressed)
            {
                try
                {
                    var state = getTorletraState((Explorer)e.Context, null);
                    e.Value = (state.State & RibbonButtonStates.WatermarkedPdfPressed) != 0;
                }
                catch (Exception ex)
                {
                    _log?.Info(MethodBase.GetCurrentMethod().Name, ex, string.Empty);
                }
            }
            // Caption and screen tip are resolved from the watermarked PDF resource keys for any
            // property type.
            handleAdxButtonCaption(e, sender, "WatermarkedCaption");
            handleAdxButtonScreenTip(e, sender, "WatermarkedScreenTip");
        }

        /// <summary>
        /// Compose-mode click that keeps its toggle on the explorer wrapper's State rather than on
        /// a form, so nothing is awaited and nothing is reverted.
        /// </summary>
        private void adxExplorerComposeExpandedWatermark_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            // control?.Context turns a null control into a null context before the wrapper lookup,
            // and a null wrapper is handled just below.
            ExplorerWrapper wrapper = GetExplorerWrapper(control?.Context, true);
            if (wrapper == null)
            {
                _log?.Info($"{nameof(adxExplorerComposeExpandedWatermark_OnClick)} - No wrapper found for current explorer, cannot set watermarking/managed attachments.");
                return;
            }

            UserSettingsOutlook us = wrapper.UserSettings;
            // Without settings there is nothing to check permission against, so the stored flag is
            // left as it was.
            if (us is null)
            {
                _log?.Info($"{nameof(adxExplorerComposeExpandedWatermark_OnClick)} - No UserSettings found for current wrapper id: {wrapper.Id}");
                return;
            }
            // check for permission before we toggle the button.
            if (us.CanUseExpandedWatermarking)
                wrapper.State.IsExpandedWatermarking = pressed;

            // Runs even when permission was missing. The ribbon then re-queries Pressed, which
            // reads the unchanged flag, so the button shows the stored value instead of the click.
            adxExplorerComposeExpandedWatermark.Invalidate();
        }

        /// <summary>
        /// Compose-mode query handler with a single try around the switch. The Checked and Enabled
        /// cases also write to wrapper state, clearing IsExpandedWatermarking whenever the feature
        /// is not allowed.
        /// </summary>
        private void adxExplorerComposeExpandedWatermarkPropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            try
            {
                switch (e.PropertyType)
                {
                    case ADXRibbonControlPropertyType.Checked:
                        {
                            var wrapper = GetExplorerWrapper(e.Context, true);

                            // only check the button if the toggle is on and the wrapper has the possibility of being initialized
                            var watermarkEnabled = !wrapper.State.IsTorletraOn ? false : wrapper.UserSettings?.CanUseExpandedWatermarking ?? false;
                            // before we turn off managed messages
                            wrapper.State.IsExpandedWatermarking &= watermarkEnabled;
                            // watermarkEnabled is false when Torletra is off, when the settings
                            // are null, or when CanUseExpandedWatermarking is false. The &= above
                            // then clears a stale flag; for example, a stored true with
                            // IsTorletraOn false becomes false. Checked also requires the wrapper
                            // to be initialized.
                            e.Value = wrapper.Initialized && watermarkEnabled;

                            break;
                        }
                    case ADXRibbonControlPropertyType.Enabled:
                        {
                            var wrapper = GetExplorerWrapper(e.Context, true);
                            // Unlike Checked, this case ignores IsTorletraOn and looks only at the
                            // settings permission. Null settings count as no permission.
                            var watermarkEnabled = wrapper.UserSettings?.CanUseExpandedWatermarking ?? false;
                            // The button is enabled only once the wrapper is initialized and the
                            // settings report IsActive. Null settings give false.
                            var enabled = wrapper.Initialized ? wrapper.UserSettings?.IsActive ?? false : false;
                            // before we turn off managed messages
                            wrapper.State.IsExpandedWatermarking &= watermarkEnabled;
                            // For example, with Initialized true, IsActive true and
                            // CanUseExpandedWatermarking false, the result is false and the stored
                            // flag has just been cleared.
                            e.Value = watermarkEnabled && enabled;
                            break;

                        };
                    case ADXRibbonControlPropertyType.ImageResource:
                        {
                            // The wrapper returned here is discarded, and the image does not
                            // depend on it.
                            _ = GetExplorerWrapper(e.Context, true);
                            var image = ImageManager.GetTorletraImage(TorletraImageNames.ExpandedWatermarking, RibbonImageSize.Small);
                            if (image != null) e.Value = image;
                            break;
                        }
                    case ADXRibbonControlPropertyType.Pressed:
                        {
                            var wrapper = GetExplorerWrapper(e.Context, true);
                            // Returns the stored flag directly. Any earlier Checked or Enabled
                            // query without permission will already have cleared it.
                            e.Value = wrapper.State.IsExpandedWatermarking;
                            break;
                        }
                    case ADXRibbonControlPropertyType.Caption:
                        {
                            handleAdxButtonCaption(e, sender, "ExpandedWatermarkedCaption");
                            break;
                        }
                    case ADXRibbonControlPropertyType.ScreenTip:
                        {
                            handleAdxButtonScreenTip(e, sender, "ExpandedWatermarkedScreenTip");
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                // Logs the property type in G format, which prints the enum member name such as
                // Checked, together with the exception.
                _log?.Info($"{nameof(adxExplorerComposeExpandedWatermarkPropertyChanging)} - {nameof(e.PropertyType)}={e.PropertyType:G}", ex);
            }
        }

        /// <summary>
        /// The PDF toggle in compose checks the "TorletraManagedPdfs" permission through COMHelper
        /// before storing the pressed value. Invalidate then resyncs the button.
        /// </summary>
        private void adxExplorerComposeWatermarkedPdfs_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            // Same guard sequence as the expanded watermark click: no wrapper or no settings means
            // nothing is stored.
            ExplorerWrapper wrapper = GetExplorerWrapper(control?.Context, true);
            if (wrapper == null)
            {
                _log?.Info($"{nameof(adxExplorerComposeWatermarkedPdfs_OnClick)} - No wrapper found for current explorer, cannot set watermarking/managed attachments.");
                return;
            }

            UserSettingsOutlook us = wrapper.UserSettings;
            if (us is null)
            {
                _log?.Info($"{nameof(adxExplorerComposeWatermarkedPdfs_OnClick)} - No UserSettings found for current wrapper id: {wrapper.Id}");
                return;
            }
            // check for permission before we toggle the button.
            if (COMHelper.CanSetPermission("TorletraManagedPdfs", us))
                wrapper.State.IsWatermarking = pressed;

            // Always invalidates, so a click refused for lack of permission snaps back to the
            // stored IsWatermarking value.
            adxExplorerComposeWatermarkedPdfs.Invalidate();
        }

        /// <summary>
        /// Compose-mode query handler for the watermarked PDF toggle. As in the expanded watermark
        /// handler, answering Checked or Enabled can clear IsWatermarking.
        /// </summary>
        private void adxExplorerComposeWatermarkedPdfsPropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            try
            {
                switch (e.PropertyType)
                {
                    case ADXRibbonControlPropertyType.Checked:
                        {
                            var wrapper = GetExplorerWrapper(e.Context, true);
                            // Checked and Enabled require the "TorletraManagedPdfs" permission,
                            // the same permission the click handler checks.
                            var managedAttachmentsEnabled = !wrapper.State.IsTorletraOn ? false : wrapper.UserSettings != null ? wrapper.UserSettings.CanSetPermission("TorletraManagedPdfs") : false;
                            // before we turn off managed messages
                            wrapper.State.IsWatermarking &= managedAttachmentsEnabled;
                            // The flag is false when Torletra is off, when the settings are null,
                            // or when the permission check fails. Checked additionally needs an
                            // initialized wrapper.
                            e.Value = wrapper.Initialized && managedAttachmentsEnabled;

                            break;
                        }
                    case ADXRibbonControlPropertyType.Enabled:
                        {
                            var wrapper = GetExplorerWrapper(e.Context, true);
                            // Enabled skips the IsTorletraOn test that Checked applies and relies
                            // only on the permission check.
                            var managedAttachmentsEnabled = wrapper.UserSettings != null ? wrapper.UserSettings.CanSetPermission("TorletraManagedPdfs") : false;
                            var enabled = wrapper.Initialized ? wrapper.UserSettings?.IsActive ?? false : false;
                            // before we turn off managed messages
                            wrapper.State.IsWatermarking &= managedAttachmentsEnabled;
                            // Both conditions must hold. For example, an initialized, active
                            // wrapper whose settings lack the permission is disabled and has
                            // IsWatermarking cleared.
                            e.Value = managedAttachmentsEnabled && enabled;
                            break;

                        };
                    case ADXRibbonControlPropertyType.ImageResource:
                        {
                            // The wrapper returned here is discarded, and the image does not
                            // depend on it.
                            _ = GetExplorerWrapper(e.Context, true);
                            var image = ImageManager.GetTorletraImage(TorletraImageNames.WatermarkedPdf, RibbonImageSize.Small);
                            if (image != null) e.Value = image;
                            break;
                        }
                    case ADXRibbonControlPropertyType.Pressed:
                        {
                            var wrapper = GetExplorerWrapper(e.Context, true);
                            // Returns the stored flag, which the Checked and Enabled cases may
                            // already have cleared.
                            e.Value = wrapper.State.IsWatermarking;
                            break;
                        }
                    case ADXRibbonControlPropertyType.Caption:
                        {
                            handleAdxButtonCaption(e, sender, "WatermarkedCaption");
                            break;
                        }
                    case ADXRibbonControlPropertyType.ScreenTip:
                        {
                            handleAdxButtonScreenTip(e, sender, "WatermarkedScreenTip");
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the switch is logged with the property type name and swallowed.
                _log?.Info($"{nameof(adxExplorerComposeWatermarkedPdfsPropertyChanging)} - {nameof(e.PropertyType)}={e.PropertyType:G}", ex);
            }
        }

        /// <summary>
        /// Sets the inspector group caption to "Torletra" once the inspector wrapper reports
        /// Initialized, and to the initializing resource text otherwise. It then invalidates each
        /// custom control in the group so they re-query their own properties.
        /// </summary>
        private void adxSendSecureGroupPropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {

            if (e.PropertyType == ADXRibbonControlPropertyType.Caption)
            {
                try
                {
                    var ins = e.Context as Inspector;
                    // ins is null when the context is not an Inspector. The null-conditional below
                    // treats a null wrapper as not initialized.
                    var wrapper = GetInspectorWrapper(ins, true, false);
                    if (wrapper?.Initialized ?? false)
                    {
                        e.Value = "Torletra";
                    }
                    else
                    {
                        e.Value = Torletra.Properties.Resources.InitializingTorletraCaption;
                    }

                    // The pattern match skips invalidation when the sender is not a ribbon group.
                    if (sender is ADXRibbonGroup group)
                    {
                        foreach (ADXRibbonCustomControl control in group.Controls)
                            control.Invalidate();
                    }
                }
                catch (Exception ex)
                {
                    _log?.Info($"{nameof(adxSendSecureGroupPropertyChanging)} - Caption", ex, string.Empty);
                }
            }
        }

        /// <summary>
        /// Answers the Enabled query without ever setting e.Value. Its only effect is marking the
        /// explorer wrapper through RibbonWasPainted and logging.
        /// </summary>
        private void adxExplorerInlineResponseTabPropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            if (e.PropertyType == ADXRibbonControlPropertyType.Enabled)
            {
                try
                {
                    // Contexts that are not an Explorer are ignored, so no wrapper is touched for
                    // them.
                    if (e.Context is Explorer exp)
                    {
                        var wrapper = GetExplorerWrapper(exp, true);
                        // we rely on this event to mark a explorer as initialized
                        wrapper.RibbonWasPainted = true;
                        _log?.Info($"{nameof(adxExplorerInlineResponseTabPropertyChanging)} - Visible");
                    }

                }
                catch (Exception ex)
                {
                    _log?.Info($"{nameof(adxExplorerInlineResponseTabPropertyChanging)} - Visible", ex, string.Empty);
                }
            }
        }

        /// <summary>
        /// Explorer counterpart of the group caption handler. It switches between "Torletra" and
        /// the initializing caption based on the explorer wrapper's Initialized state.
        /// </summary>
        private void adxRibbonGroupTorletraPropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            if (e.PropertyType == ADXRibbonControlPropertyType.Caption)
            {
                try
                {
                    var exp = e.Context as Explorer;
                    // exp is null when the context is not an Explorer. The next line treats a null
                    // wrapper as not initialized and shows the initializing caption.
                    var wrapper = GetExplorerWrapper(exp, true);
                    if (wrapper?.Initialized ?? false)
                    {
                        e.Value = "Torletra";
                    }
                    else
                    {
                        e.Value = Torletra.Properties.Resources.InitializingTorletraCaption;
                    }
                    if (e.PropertyType == ADXRibbonControlPropertyType.Caption)
                    {
                        // Invalidating every custom control in the group makes each one re-query
                        // its properties, so they follow the caption's change in initialization
                        // state.
                        foreach (ADXRibbonCustomControl control in (sender as ADXRibbonGroup)?.Controls)
                            control.Invalidate();
                    }
                }
                catch (Exception ex)
                {
                    _log?.Info("adxRibbonGroupTorletraPropertyChanging - Caption", ex, string.Empty);
                }
            }
        }

        /// <summary>
        /// Compose-inspector PFP toggle. It looks up the inspector wrapper and its settings, stores
        /// the pressed value only when CanTogglePfp allows it, then invalidates the button.
        /// </summary>
        private void adxInspectorComposePfp_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            // The two extra arguments match those used by the inspector group caption handler. A
            // null wrapper is logged and ends the click.
            InspectorWrapper wrapper = GetInspectorWrapper(control?.Context, true, false);
            if (wrapper == null)
            {
                _log?.Info($"{nameof(adxInspectorComposePfp_OnClick)} - No wrapper found for current inspector, cannot set PFP attachments.");
                return;
            }
            UserSettingsOutlook us = wrapper.UserSettings;
            if (us is null)
            {
                _log?.Info($"{nameof(adxInspectorComposePfp_OnClick)} - No UserSettings found for current wrapper id: {wrapper.Id}");
                return;
            }
            // When CanTogglePfp is false the stored IsPersistentFileProtection value is left
            // unchanged.
            if (us.CanTogglePfp)
                wrapper.State.IsPersistentFileProtection = pressed;
            // Always invalidates so the button is redrawn from the stored flag, including after a
            // refused click.
            adxInspectorComposePfp.Invalidate();
        }
    }
}
