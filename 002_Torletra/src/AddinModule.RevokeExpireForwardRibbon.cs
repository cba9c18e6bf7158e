namespace Torletra
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Reflection;
  using AddinExpress.MSO;
  using AddinExpress.OL;
  
  partial class AddinModule
  {
    private void adxInspectorRevokePropertyChanging(object sender, AddinExpress.MSO.ADXRibbonPropertyChangingEventArgs e)
    {
      if (e.PropertyType == AddinExpress.MSO.ADXRibbonControlPropertyType.GlyphBitmap)
      {
        try
        {
          var ctx = getTorletraState(null, (Microsoft.Office.Interop.Outlook.Inspector)e.Context);
          var img = ImageManager.GetTorletraImage((TorletraImageNames)((ctx.State & Forms.RibbonButtonStates.RevokeImageShown) > 0 ? 0 : 1), RibbonImageSize.Medium);
          if (img != null)
            e.Value = img;
        }
        catch (System.Exception ex)
        {
          _log?.Info(System.Reflection.MethodInfo.GetCurrentMethod().Name + "Glyph", ex);
        }
      }
      if (e.PropertyType == AddinExpress.MSO.ADXRibbonControlPropertyType.Label)
      {
        try
        {
          var ctx = getTorletraState(null, (Microsoft.Office.Interop.Outlook.Inspector)e.Context);
          bool revokeImageShown = (ctx.State & Forms.RibbonButtonStates.RevokeImageShown) > 0;
          e.Value = revokeImageShown ? Properties.Resources.RevokeCaption : Properties.Resources.RevokeReAuthorizeCaption;
        }
        catch (Exception ex)
        {
          _log?.Info(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
        }
      }
      if (e.PropertyType == AddinExpress.MSO.ADXRibbonControlPropertyType.Enabled ||
          e.PropertyType == AddinExpress.MSO.ADXRibbonControlPropertyType.Visible)
      {
        try
        {
          var ctx = getTorletraState(null, (Microsoft.Office.Interop.Outlook.Inspector)e.Context);
          e.Value = (ctx.State & Torletra.Forms.RibbonButtonStates.RevokeEnabled) > 0;
        }
        catch (Exception ex)
        {
          _log?.Info(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
        }
      }

      handleAdxButtonScreenTip(e, sender, nameof(Properties.Settings.Default.RevokeScreenTip));
    }

    private async void adxInspectorExpire_OnClick(object sender, IRibbonControl control, bool pressed)
    {
      bool success = false;
      var revokeForwardExpireState = Forms.RibbonButtonStates.None;
      Microsoft.Office.Interop.Outlook.Inspector ins = control.Context as Microsoft.Office.Interop.Outlook.Inspector;
      try
      {
        if (ins != null)
        {
          revokeForwardExpireState =
              getTorletraState(null, ins).State &
              (Forms.RibbonButtonStates.RevokeEnabled |
              Forms.RibbonButtonStates.ExpireEnabled |
              Forms.RibbonButtonStates.DisableForwardEnabled |
              Forms.RibbonButtonStates.PrintEnabled |
              Forms.RibbonButtonStates.NoAuthEnabled |
              Forms.RibbonButtonStates.WatermarkedPdfEnabled |
              Forms.RibbonButtonStates.ExpandedWatermarkEnabled |
              Forms.RibbonButtonStates.PersistentProtectionEnabled
              );

          updateRibbonButtonStates(null, ins, revokeForwardExpireState, false);
          RefreshInspectorReadUi();
        }

        var form = adxInspectorFormsCollection?.GetCurrentForm() as Forms.olInspectorForm;
        if (form != null && form.Active)
        {
          success = await form.SetExpiration();
        }
      }
      catch (System.Exception ex)
      {
        _log.Error(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex, "pressed value: {0}, was SetExpiration success: {1}", pressed, success);
      }
      finally
      {
        if (!success)
        {
          updateRibbonButtonStates(null, ins, revokeForwardExpireState, true);
          RefreshInspectorReadUi();
        }
      }
    }

    private void adxInspectorExpirePropertyChanging(object sender, AddinExpress.MSO.ADXRibbonPropertyChangingEventArgs e)
    {
      if (e.PropertyType == AddinExpress.MSO.ADXRibbonControlPropertyType.GlyphBitmap)
      {
        try
        {
          var img = ImageManager.GetTorletraImage(TorletraImageNames.Expiration, RibbonImageSize.Small);
          if (img != null)
            e.Value = img;
        }
        catch (System.Exception ex)
        {
          _log?.Info(System.Reflection.MethodInfo.GetCurrentMethod().Name + "Glyph", ex);
        }
      }
      if (e.PropertyType == AddinExpress.MSO.ADXRibbonControlPropertyType.Enabled ||
          e.PropertyType == AddinExpress.MSO.ADXRibbonControlPropertyType.Visible)
      {
        try
        {
          var ctx = getTorletraState(null, (Microsoft.Office.Interop.Outlook.Inspector)e.Context);
          e.Value = (ctx.State & Torletra.Forms.RibbonButtonStates.ExpireEnabled) > 0;
        }
        catch (System.Exception ex)
        {
          _log?.Info(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
        }
      }
      if (e.PropertyType == AddinExpress.MSO.ADXRibbonControlPropertyType.Pressed)
      {
        try
        {
          var ctx = getTorletraState(null, (Microsoft.Office.Interop.Outlook.Inspector)e.Context);
          e.Value = (ctx.State & Torletra.Forms.RibbonButtonStates.ExpirePressed) > 0;
        }
        catch (System.Exception ex)
        {
          _log?.Info(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
        }
      }

      handleAdxButtonScreenTip(e, sender, nameof(Torletra.Properties.Settings.Default.ExpireScreenTip));
    }

    private async void adxInspectorForward_OnClick(object sender, IRibbonControl control, bool pressed)
    {
      bool success = false;
      var revokeForwardExpireState = Forms.RibbonButtonStates.None;
      Microsoft.Office.Interop.Outlook.Inspector ins = control.Context as Microsoft.Office.Interop.Outlook.Inspector;
      try
      {
        if (ins != null)
        {

          revokeForwardExpireState =
              getTorletraState(null, ins).State &
              (Forms.RibbonButtonStates.RevokeEnabled |
              Forms.RibbonButtonStates.ExpireEnabled |
              Forms.RibbonButtonStates.DisableForwardEnabled |
              Forms.RibbonButtonStates.PrintEnabled |
              Forms.RibbonButtonStates.NoAuthEnabled |
              Forms.RibbonButtonStates.WatermarkedPdfEnabled |
              Forms.RibbonButtonStates.ExpandedWatermarkEnabled |
              Forms.RibbonButtonStates.PersistentProtectionEnabled
              );

          updateRibbonButtonStates(null, ins, revokeForwardExpireState, false);
          RefreshInspectorReadUi();
        }

        var form = adxInspectorFormsCollection?.GetCurrentForm() as Forms.olInspectorForm;
        if (form != null && form.Active)
        {
          success = await form.SetForwardDisabled(pressed);
        }
      }
      catch (System.Exception ex)
      {
        _log.Error(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex, "pressed value: {0}, was SetForwardDisabled success: {1}", pressed, success);
      }
      finally
      {
        if (!success)
        {
          updateRibbonButtonStates(null, ins, revokeForwardExpireState, true);
          RefreshInspectorReadUi();
        }
      }
    }

    private void adxInspectorForwardPropertyChanging(object sender, AddinExpress.MSO.ADXRibbonPropertyChangingEventArgs e)
    {
      if (e.PropertyType == AddinExpress.MSO.ADXRibbonControlPropertyType.GlyphBitmap)
      {
        try
        {
          var img = ImageManager.GetTorletraImage(TorletraImageNames.DisableForward, RibbonImageSize.Small);
          if (img != null)
            e.Value = img;
        }
        catch (System.Exception ex)
        {
          _log?.Info(System.Reflection.MethodInfo.GetCurrentMethod().Name + "Glyph", ex);
        }
      }
      if (e.PropertyType == AddinExpress.MSO.ADXRibbonControlPropertyType.Enabled ||
          e.PropertyType == AddinExpress.MSO.ADXRibbonControlPropertyType.Visible  )
      {
        try
        {
          var ctx = getTorletraState(null, (Microsoft.Office.Interop.Outlook.Inspector)e.Context);
          e.Value = (ctx.State & Torletra.Forms.RibbonButtonStates.DisableForwardEnabled) > 0;
        }
        catch (System.Exception ex)
        {
          _log?.Info(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
        }
      }
      if (e.PropertyType == AddinExpress.MSO.ADXRibbonControlPropertyType.Pressed)
      {
        try
        {
          var ctx = getTorletraState(null, (Microsoft.Office.Interop.Outlook.Inspector)e.Context);
          e.Value = (ctx.State & Torletra.Forms.RibbonButtonStates.DisableForwardPressed) > 0;
        }
        catch (System.Exception ex)
        {
          _log?.Info(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
        }
      }

      handleAdxButtonScreenTip(e,sender,nameof(Torletra.Properties.Settings.Default.ForwardScreenTip));
    }

    private async void adxExplorerRevoke_OnClick(object sender, IRibbonControl control, bool pressed)
    {
      bool success = false;
      bool enable = false;
      Microsoft.Office.Interop.Outlook.Explorer exp = null;
      var revokeForwardExpireState = Forms.RibbonButtonStates.None;
      try
      {
        exp = control.Context as Microsoft.Office.Interop.Outlook.Explorer;
        var state = Forms.RibbonButtonStates.None;
        if (exp != null)
        {
          state = getTorletraState(exp, null).State;
          revokeForwardExpireState =
              state &
              (Forms.RibbonButtonStates.RevokeEnabled |
              Forms.RibbonButtonStates.ExpireEnabled |
              Forms.RibbonButtonStates.DisableForwardEnabled |
              Forms.RibbonButtonStates.PrintEnabled |
              Forms.RibbonButtonStates.NoAuthEnabled |
              Forms.RibbonButtonStates.WatermarkedPdfEnabled |
              Forms.RibbonButtonStates.ExpandedWatermarkEnabled |
              Forms.RibbonButtonStates.PersistentProtectionEnabled
              );

          updateRibbonButtonStates(exp, null, revokeForwardExpireState, false);
          adxExplorerRevoke.Enabled = false;
          adxExplorerExpire.Enabled = false;
          adxExplorerForward.Enabled = false;
          adxExplorerOneClick.Enabled = false;
        }

        var form = adxOlExplorerFormsCollection?.GetCurrentForm() as Forms.olExplorerForm;
        if (form != null && form.Active)
        {
          if ((((uint)state & (uint)Forms.RibbonButtonStates.IsOwner) > 0) && ((state & Forms.RibbonButtonStates.IsOwner) > 0))
          {
            enable = ((state & Forms.RibbonButtonStates.RevokeImageShown) == 0);
            success = await form.SetPolicyState(enable);
          }
        }
      }
      catch (System.Exception ex)
      {
        _log.Error(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex, "pressed value: {0}, enable value: {1}, was SetPolicyState call successful: {2}",
          pressed, enable, success);
      }
      finally
      {
        UiContext.Send(delegate (object isSuccess)
        {
          try
          {
            if (exp != null)
            {
              adxExplorerRevoke.Enabled = true;
              if ((bool)isSuccess)
              {
                updateRibbonButtonStates(exp, null, Forms.RibbonButtonStates.RevokeImageShown, enable);

              }
              else
              {
                updateRibbonButtonStates(exp, null, revokeForwardExpireState, true);
                adxExplorerExpire.Enabled = true;
                adxExplorerForward.Enabled = true;
                adxExplorerOneClick.Enabled = true;
              }
            }
          }
          catch (Exception ex)
          {
            _log.Error("adxExplorerRevokeOnClick.Finally", ex);
          }
        }, success);
      }
    }

    private void adxExplorerRevokePropertyChanging(object sender, AddinExpress.MSO.ADXRibbonPropertyChangingEventArgs e)
    {
      if (e.PropertyType == AddinExpress.MSO.ADXRibbonControlPropertyType.GlyphBitmap)
      {
        try
        {
          var ctx = getTorletraState((Microsoft.Office.Interop.Outlook.Explorer)e.Context, null);
          var img = ImageManager.GetTorletraImage((TorletraImageNames)((ctx.State & Forms.RibbonButtonStates.RevokeImageShown) > 0 ? 0 : 1), RibbonImageSize.Medium);
          if (img != null)
            e.Value = img;
        }
        catch (System.Exception ex)
        {
          _log?.Info(System.Reflection.MethodInfo.GetCurrentMethod().Name + "Glyph", ex);
        }
      }
      if (e.PropertyType == AddinExpress.MSO.ADXRibbonControlPropertyType.Label)
      {
        try
        {
          var ctx = getTorletraState((Microsoft.Office.Interop.Outlook.Explorer)e.Context, null);
          bool revokeImageShown = (ctx.State & Forms.RibbonButtonStates.RevokeImageShown) > 0;
          e.Value = revokeImageShown ? Torletra.Properties.Resources.RevokeCaption : Torletra.Properties.Resources.RevokeReAuthorizeCaption;
        }
        catch (Exception ex)
        {
          _log?.Info(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
        }
      }
      if (e.PropertyType == AddinExpress.MSO.ADXRibbonControlPropertyType.Enabled ||
          e.PropertyType == AddinExpress.MSO.ADXRibbonControlPropertyType.Visible)
      {
        try
        {
          var ctx = getTorletraState((Microsoft.Office.Interop.Outlook.Explorer)e.Context, null);
          e.Value = (ctx.State & Torletra.Forms.RibbonButtonStates.RevokeEnabled) > 0;
        }
        catch (Exception ex)
        {
          _log?.Info(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
        }
      }

      handleAdxButtonScreenTip(e, sender, nameof(Properties.Settings.Default.RevokeScreenTip));
    }

    private async void adxExplorerExpire_OnClick(object sender, IRibbonControl control, bool pressed)
    {
      bool success = false;
      var revokeForwardExpireState = Forms.RibbonButtonStates.None;
      Microsoft.Office.Interop.Outlook.Explorer exp = control.Context as Microsoft.Office.Interop.Outlook.Explorer;
      try
      {
        if (exp != null)
        {
          revokeForwardExpireState =
              getTorletraState(exp, null).State &
              (Forms.RibbonButtonStates.RevokeEnabled |
              Forms.RibbonButtonStates.ExpireEnabled |
              Forms.RibbonButtonStates.DisableForwardEnabled |
              Forms.RibbonButtonStates.PrintEnabled |
              Forms.RibbonButtonStates.NoAuthEnabled |
              Forms.RibbonButtonStates.WatermarkedPdfEnabled |
              Forms.RibbonButtonStates.ExpandedWatermarkEnabled |
              Forms.RibbonButtonStates.PersistentProtectionEnabled
              );

          updateRibbonButtonStates(exp, null, revokeForwardExpireState, false);
          RefreshExplorerReadUi();
        }

        var form = adxOlExplorerFormsCollection?.GetCurrentForm() as Forms.olExplorerForm;
        if (form != null && form.Active)
        {
          success = await form.SetExpiration();
        }
      }
      catch (System.Exception ex)
      {
        _log.Error(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex, "pressed value: {0}, was SetExpiration success: {1}", pressed, success);
      }
      finally
      {
        if (!success)
        {
          updateRibbonButtonStates(exp, null, revokeForwardExpireState, true);
          RefreshExplorerReadUi();
        }
      }
    }

    private void adxExplorerExpirePropertyChanging(object sender, AddinExpress.MSO.ADXRibbonPropertyChangingEventArgs e)
    {
      if (e.PropertyType == AddinExpress.MSO.ADXRibbonControlPropertyType.GlyphBitmap)
      {
        try
        {
          var img = ImageManager.GetTorletraImage(TorletraImageNames.Expiration, RibbonImageSize.Small);
          if (img != null)
            e.Value = img;
        }
        catch (System.Exception ex)
        {
          _log?.Info(System.Reflection.MethodInfo.GetCurrentMethod().Name + "Glyph", ex);
        }
      }
      if (e.PropertyType == AddinExpress.MSO.ADXRibbonControlPropertyType.Enabled ||
          e.PropertyType == AddinExpress.MSO.ADXRibbonControlPropertyType.Visible)
      {
        try
        {
          var ctx = getTorletraState((Microsoft.Office.Interop.Outlook.Explorer)e.Context, null);
          e.Value = (ctx.State & Torletra.Forms.RibbonButtonStates.ExpireEnabled) > 0;
        }
        catch (System.Exception ex)
        {
          _log?.Info(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
        }
      }
      if (e.PropertyType == AddinExpress.MSO.ADXRibbonControlPropertyType.Pressed)
      {
        try
        {
          var ctx = getTorletraState((Microsoft.Office.Interop.Outlook.Explorer)e.Context, null);
          e.Value = (ctx.State & Torletra.Forms.RibbonButtonStates.ExpirePressed) > 0;
        }
        catch (System.Exception ex)
        {
          _log?.Info(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
        }
      }

      handleAdxButtonScreenTip(e, sender, nameof(Torletra.Properties.Settings.Default.ExpireScreenTip));
    }

    private async void adxExplorerForward_OnClick(object sender, IRibbonControl control, bool pressed)
    {
      bool success = false;
      var revokeForwardExpireState = Forms.RibbonButtonStates.None;
      Microsoft.Office.Interop.Outlook.Explorer exp = control.Context as Microsoft.Office.Interop.Outlook.Explorer;
      try
      {
        if (exp != null)
        {
          revokeForwardExpireState =
              getTorletraState(exp, null).State &
              (Forms.RibbonButtonStates.RevokeEnabled |
              Forms.RibbonButtonStates.ExpireEnabled |
              Forms.RibbonButtonStates.DisableForwardEnabled |
              Forms.RibbonButtonStates.PrintEnabled |
              Forms.RibbonButtonStates.NoAuthEnabled |
              Forms.RibbonButtonStates.WatermarkedPdfEnabled |
              Forms.RibbonButtonStates.ExpandedWatermarkEnabled |
              Forms.RibbonButtonStates.PersistentProtectionEnabled
              );

          updateRibbonButtonStates(exp, null, revokeForwardExpireState, false);
          RefreshExplorerReadUi();
        }

        var form = adxOlExplorerFormsCollection?.GetCurrentForm() as Forms.olExplorerForm;
        if (form != null && form.Active)
        {
          success = await form.SetForwardDisabled(pressed);
        }
      }
      catch (System.Exception ex)
      {
        _log.Error(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex, "pressed value: {0}, was SetForwardDisabled success: {1}", pressed, success);
      }
      finally
      {
        if (!success)
        {
          updateRibbonButtonStates(exp, null, revokeForwardExpireState, true);
          RefreshExplorerReadUi();
        }
      }
    }

    private void adxExplorerForwardPropertyChanging(object sender, AddinExpress.MSO.ADXRibbonPropertyChangingEventArgs e)
    {
      if (e.PropertyType == AddinExpress.MSO.ADXRibbonControlPropertyType.GlyphBitmap)
      {
        try
        {
          var img = ImageManager.GetTorletraImage(TorletraImageNames.DisableForward, RibbonImageSize.Small);
          if (img != null)
            e.Value = img;
        }
        catch (System.Exception ex)
        {
          _log?.Info(System.Reflection.MethodInfo.GetCurrentMethod().Name + "Glyph", ex);
        }
      }
      if (e.PropertyType == AddinExpress.MSO.ADXRibbonControlPropertyType.Enabled ||
          e.PropertyType == AddinExpress.MSO.ADXRibbonControlPropertyType.Visible)
      {
        try
        {
          var ctx = getTorletraState((Microsoft.Office.Interop.Outlook.Explorer)e.Context, null);
          e.Value = (ctx.State & Torletra.Forms.RibbonButtonStates.DisableForwardEnabled) > 0;
        }
        catch (System.Exception ex)
        {
          _log?.Info(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
        }
      }
      if (e.PropertyType == AddinExpress.MSO.ADXRibbonControlPropertyType.Pressed)
      {
        try
        {
          var ctx = getTorletraState((Microsoft.Office.Interop.Outlook.Explorer)e.Context, null);
          e.Value = (ctx.State & Torletra.Forms.RibbonButtonStates.DisableForwardPressed) > 0;
        }
        catch (System.Exception ex)
        {
          _log?.Info(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
        }
      }

      handleAdxButtonScreenTip(e, sender, nameof(Torletra.Properties.Settings.Default.ForwardScreenTip));
    }

    private void adxTorletraInlineSendSecureToggle_OnClick(object sender, IRibbonControl control, bool pressed)
    {
      System.Diagnostics.Debug.WriteLine("adxTorletraInlineSendSecureToggle_OnClick");
      var wrapper = GetExplorerWrapper(control?.Context, true);
      if (wrapper == null)
      {
        _log?.Info("adxTorletraInlineSendSecureToggle_OnClick - Wrapper for Explorer is null. This unexpected as NewExplorer or BeforeRibbonLoad events should create the wrapper.");
        return;
      }
      //if not active do activation wizard
      if (wrapper.UserSettings?.IsActive != true)
      {
        //popup the activationwizard
        var userId = wrapper.UserSettings?.UserId ?? COMHelper.GetSmtpAddress(wrapper.Item);
        var activateWizardCW = GetBrandedActivateWizard();
        activateWizardCW.ShowDialog(Torletra.Forms.Wpf.Activation.ActivateWizardStartAt.ContextualAuthorization, 
            Analytics.Model.ActivationEventType.Explorer,
            false, new List<string> { userId }, false);

        var settings = UserSettingsCollection.LastOrDefault();
        Torletra.Analytics.AnalyticsManager.TrackActivationWizardEvent(settings,
          Analytics.Model.ActivationEventName.Cancelled,
          settings != null, Analytics.Model.ActivationSource.Explorer);
      }
      else
      {
        //if not CanUseTorletra popup domain disabled
        var canUseTorletra = wrapper.UserSettings?.CanUseTorletra ?? false;
        if (!canUseTorletra)
        {
          //Show domain disabled dialog.
          try
          {
            Torletra.Analytics.AnalyticsManager.TrackUseDisabledDomainEvent(
              new Analytics.Model.UseDisabledDomainEvent(wrapper?.UserSettings));

            var hwnd = COMHelper.GetActiveWindowHandle(wrapper);
            Torletra.Forms.Wpf.DomainDisabled.DomainDisabledForm.CreateAndShowDialog(hwnd); // use the active outlook window as an owner for the dialog
          }
          catch (System.Exception ex)
          {
            _log.Error(nameof(adxInspectorComposeSendSecure_OnClick) + "-DomainDisabled", ex);
          }
        }

        //if not CanCreatePolicies popup account not setup
        var canCreatePolicies = wrapper.UserSettings?.CanCreatePolicies ?? false;
        if (!canCreatePolicies)
        {
          //handle account not setup.
          try
          {
            var hwnd = COMHelper.GetActiveWindowHandle(wrapper);
            Torletra.Forms.Wpf.AccountNotProvisioned.AccountNotProvisionedForm.CreateAndShowDialog(hwnd); //use the active outlook window as an owner for the dialog
          }
          catch (System.Exception ex)
          {
            _log.Error(nameof(adxInspectorComposeSendSecure_OnClick) + "-AccountNotProvisioned", ex);
          }
        }

        if (pressed & canUseTorletra & canCreatePolicies)
        {
          wrapper.State.IsTorletraOn = true;
          if (wrapper.UserSettings.NoAuthDefaultValue && wrapper.UserSettings.CanCreateNoAuthPolicies)
          {
            wrapper.State.IsNoAuth = true;
          }

          var cTypeOn = wrapper.State?.ComposeType;
          if (cTypeOn != null)
          {
            var eventType = Analytics.Model.SecureToggleEventType.New;
            if (cTypeOn == ComposeType.Reply || cTypeOn == ComposeType.Replyall || cTypeOn == ComposeType.Forward)
              eventType = Analytics.Model.SecureToggleEventType.Reply;
            if (wrapper.UserSettings != null)
            {
              Analytics.AnalyticsManager.TrackSecureToggleEvent(wrapper.UserSettings,
                eventType, Analytics.Model.SecureToggleEventState.Enabled);
            }
          }
        }
        else
        {
          wrapper.State.Reset();
        }
      }
      RefreshExplorerComposeUi();

    }

    private void adxTorletraInlineSendSecureTogglePropertyChanging(object sender, AddinExpress.MSO.ADXRibbonPropertyChangingEventArgs e)
    {
      try
      {
        Torletra.COMWrappers.ExplorerWrapper wrapper;
        switch (e.PropertyType)
        {
          case AddinExpress.MSO.ADXRibbonControlPropertyType.Enabled:
            wrapper = GetExplorerWrapper(e.Context, true);
            if (wrapper != null)
            {
              e.Value = wrapper.Initialized;
            }
            break;
          case AddinExpress.MSO.ADXRibbonControlPropertyType.GlyphBitmap:
            wrapper = GetExplorerWrapper(e.Context, true);
            if (wrapper != null)
            {
              var needAuthorize = wrapper.Initialized && (wrapper.UserSettings == null || wrapper.UserSettings.IsActive != true);
              var img = needAuthorize ? ImageManager.GetTorletraImage(TorletraImageNames.AuthorizeAccounts, RibbonImageSize.Medium) :
                  ImageManager.GetTorletraImage((TorletraImageNames)(wrapper.State.IsTorletraOn ? TorletraImageNames.ComposeIconOn : TorletraImageNames.ComposeIconOff), RibbonImageSize.Medium);
              if (img != null)
                e.Value = img;
            }
            break;
          case AddinExpress.MSO.ADXRibbonControlPropertyType.Pressed:
            wrapper = GetExplorerWrapper(e.Context, true);
            if (wrapper != null)
            {
              var needAuthorize = wrapper.Initialized && (wrapper.UserSettings == null || wrapper.UserSettings.IsActive != true);
              e.Value = !needAuthorize && wrapper.State.IsTorletraOn && ((wrapper.UserSettings?.CanUseTorletra ?? true) && (wrapper.UserSettings?.CanCreatePolicies ?? true));
            }
            break;
          case AddinExpress.MSO.ADXRibbonControlPropertyType.Label:
            wrapper = GetExplorerWrapper(e.Context, true);
            if (wrapper != null)
            {
              var needAuthorize = wrapper.Initialized && (wrapper.UserSettings == null || wrapper.UserSettings.IsActive != true);
              e.Value = needAuthorize ? Properties.Resources.SendSecureActivateCaption : 
                  (wrapper.State.IsTorletraOn ? Properties.Resources.SendSecureOnCaption : Properties.Resources.SendSecureOffCaption);
            }
            break;
        }
      }
      catch (System.Exception ex)
      {
        _log?.Info(String.Format("{0} - {1}={2:G}", nameof(adxTorletraInlineSendSecureTogglePropertyChanging), nameof(e.PropertyType), e.PropertyType), ex);
      }
    }
  }
}
