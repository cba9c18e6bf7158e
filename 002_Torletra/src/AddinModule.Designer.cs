namespace Torletra
{
    using System;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Drawing;
    using AddinExpress;
    using AddinExpress.MSO;
    using AddinExpress.OL;
    
    
    /// <summary>
    ///     Represents the Add-in Express Add-in Module class.
    /// </summary>
    /// <remarks>Please do not change the name of this class.</remarks>
    public sealed partial class AddinModule : ADXAddinModule
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddinModule));
            this.adxOutlookEvents = new AddinExpress.MSO.ADXOutlookAppEvents(this.components);
            this.imageListForO2013_32 = new System.Windows.Forms.ImageList(this.components);
            this.imageListForO2010_32 = new System.Windows.Forms.ImageList(this.components);
            this.adxInspectorComposeTab = new AddinExpress.MSO.ADXRibbonTab(this.components);
            this.adxSendSecureGroup = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.adxInspectorComposeSendSecure = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxInspectorComposePersonalIntro = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxInspectorComposeExpiration = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.imageListForO2013_16 = new System.Windows.Forms.ImageList(this.components);
            this.adxInspectorComposeForward = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxInspectorComposeOneClick = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxInspectorComposeWatermarkedPdfs = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxInspectorComposeExpandedWatermark = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxInspectorComposePfp = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxInspectorPfp = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxExplorerComposePfp = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxExplorerPfp = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxInspectorExpandedWatermark = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxExplorerExpandedWatermark = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxExplorerComposeExpandedWatermark = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxBackstageView1 = new AddinExpress.MSO.ADXBackstageView(this.components);
            this.adxBackstageView2 = new AddinExpress.MSO.ADXBackstageView(this.components);
            this.adxReplyButton = new AddinExpress.MSO.ADXRibbonCommand(this.components);
            this.adxReplyAllButton = new AddinExpress.MSO.ADXRibbonCommand(this.components);
            this.adxForwardButton = new AddinExpress.MSO.ADXRibbonCommand(this.components);
            this.adxNewItemButton = new AddinExpress.MSO.ADXRibbonCommand(this.components);
            this.adxExplorerReadTab = new AddinExpress.MSO.ADXRibbonTab(this.components);
            this.adxExplorerReadGroup = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.adxExplorerRevoke = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxExplorerExpire = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxExplorerForward = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxExplorerOneClick = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxExplorerWatermarkedPdfs = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxInspectorReadTab = new AddinExpress.MSO.ADXRibbonTab(this.components);
            this.adxInspectorReadGroup = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.adxInspectorRevoke = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxInspectorExpire = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxInspectorForward = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxInspectorOneClick = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxInspectorWatermarkedPdfs = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxExplorerInlineResponseTab = new AddinExpress.MSO.ADXRibbonTab(this.components);
            this.adxRibbonGroupTorletra = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.adxTorletraInlineSendSecureToggle = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxPersonalIntroInlineRibbonButton = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxExplorerComposeExpirationToggle = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxExplorerComposeForwardInlineToggle = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxExplorerComposeOneClick = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxExplorerComposeWatermarkedPdfs = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxOlFormsManager = new AddinExpress.OL.ADXOlFormsManager(this.components);
            this.adxOlExplorerFormsCollection = new AddinExpress.OL.ADXOlFormsCollectionItem(this.components);
            this.adxInspectorFormsCollection = new AddinExpress.OL.ADXOlFormsCollectionItem(this.components);
            this.adxExplorerSearchFormsCollection = new AddinExpress.OL.ADXOlFormsCollectionItem(this.components);
            this.imageListForO2010_16 = new System.Windows.Forms.ImageList(this.components);
            this.adxDashboardButton = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxAuthorizeAccounts = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxTutorial = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxAbout = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxOptions = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxDebugLog = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxExplorerTorletraGroupSettings = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.adxExplorerTorletraTab = new AddinExpress.MSO.ADXRibbonTab(this.components);
            // 
            // adxOutlookEvents
            // 
            this.adxOutlookEvents.HandleEvents = new AddinExpress.MSO.ADXOutlookAppEvents.HandledOutlookEvents(true, false);
            this.adxOutlookEvents.ExplorerSelectionChange += new AddinExpress.MSO.ADXOlExplorer_EventHandler(this.adxOutlookEventsExplorerSelectionChange);
            this.adxOutlookEvents.SyncError += new AddinExpress.MSO.ADXOlSyncObjectError_EventHandler(this.adxOutlookEventsSyncError);
            this.adxOutlookEvents.SyncProgress += new AddinExpress.MSO.ADXOlSyncObjectProgress_EventHandler(this.adxOutlookEventsSyncProgress);
            this.adxOutlookEvents.SyncEnd += new AddinExpress.MSO.ADXOlSyncObjectEnd_EventHandler(this.adxOutlookEventsSyncEnd);
            this.adxOutlookEvents.SyncStart += new AddinExpress.MSO.ADXOlSyncObjectStart_EventHandler(this.adxOutlookEventsSyncStart);
            // 
            // imageListForO2013_32
            // 
            this.imageListForO2013_32.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListForO2013_32.ImageStream")));
            this.imageListForO2013_32.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListForO2013_32.Images.SetKeyName(0, "ribbon_aboutvirtru_32.png");
            this.imageListForO2013_32.Images.SetKeyName(1, "ribbon_authorizeaccounts_32.png");
            this.imageListForO2013_32.Images.SetKeyName(2, "ribbon_dashboard_32.png");
            this.imageListForO2013_32.Images.SetKeyName(3, "ribbon_personalintro_32.png");
            this.imageListForO2013_32.Images.SetKeyName(4, "ribbon_revoke_32.png");
            this.imageListForO2013_32.Images.SetKeyName(5, "ribbon_tutorials_32.png");
            this.imageListForO2013_32.Images.SetKeyName(6, "ribbon_version_32.png");
            this.imageListForO2013_32.Images.SetKeyName(7, "ribbon_torletra_off_32.png");
            this.imageListForO2013_32.Images.SetKeyName(8, "ribbon_torletra_on_32.png");
            this.imageListForO2013_32.Images.SetKeyName(9, "ribbon_enable_32.png");
            this.imageListForO2013_32.Images.SetKeyName(10, "ribbon_watermarked_pdf_32.png");
            this.imageListForO2013_32.Images.SetKeyName(11, "ribbon_expanded_watermark_32.png");
            this.imageListForO2013_32.Images.SetKeyName(12, "ribbon_persistent_protection_32.png");
            // 
            // imageListForO2010_32
            // 
            this.imageListForO2010_32.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListForO2010_32.ImageStream")));
            this.imageListForO2010_32.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListForO2010_32.Images.SetKeyName(0, "debuglog_32.png");
            this.imageListForO2010_32.Images.SetKeyName(1, "ribbon_aboutvirtru_32.png");
            this.imageListForO2010_32.Images.SetKeyName(2, "ribbon_authorizeaccounts_32.png");
            this.imageListForO2010_32.Images.SetKeyName(3, "ribbon_dashboard_32.png");
            this.imageListForO2010_32.Images.SetKeyName(4, "ribbon_enable_32.png");
            this.imageListForO2010_32.Images.SetKeyName(5, "ribbon_personalintro_32.png");
            this.imageListForO2010_32.Images.SetKeyName(6, "ribbon_revoke_32.png");
            this.imageListForO2010_32.Images.SetKeyName(7, "ribbon_tutorials_32.png");
            this.imageListForO2010_32.Images.SetKeyName(8, "ribbon_version_32.png");
            this.imageListForO2010_32.Images.SetKeyName(9, "ribbon_torletra_off_32.png");
            this.imageListForO2010_32.Images.SetKeyName(10, "ribbon_torletra_on_32.png");
            this.imageListForO2010_32.Images.SetKeyName(11, "ribbon_watermarked_pdf_32.png");
            this.imageListForO2010_32.Images.SetKeyName(12, "ribbon_expanded_watermark_32.png");
            this.imageListForO2010_32.Images.SetKeyName(13, "ribbon_persistent_protection_32.png");
            // 
            // adxInspectorComposeTab
            // 
            this.adxInspectorComposeTab.Caption = "Torletra";
            this.adxInspectorComposeTab.Controls.Add(this.adxSendSecureGroup);
            this.adxInspectorComposeTab.Id = "adxRibbonTab_e02612f440dc4164a50f93092b760a26";
            this.adxInspectorComposeTab.IdMso = "TabNewMailMessage";
            this.adxInspectorComposeTab.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxInspectorComposeTabPropertyChanging);
            this.adxInspectorComposeTab.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            // 
            // adxSendSecureGroup
            // 
            this.adxSendSecureGroup.Controls.Add(this.adxInspectorComposeSendSecure);
            this.adxSendSecureGroup.Controls.Add(this.adxInspectorComposePersonalIntro);
            this.adxSendSecureGroup.Controls.Add(this.adxInspectorComposeExpiration);
            this.adxSendSecureGroup.Controls.Add(this.adxInspectorComposeForward);
            this.adxSendSecureGroup.Controls.Add(this.adxInspectorComposeOneClick);
            this.adxSendSecureGroup.Controls.Add(this.adxInspectorComposeWatermarkedPdfs);
            this.adxSendSecureGroup.Controls.Add(this.adxInspectorComposeExpandedWatermark);
            this.adxSendSecureGroup.Controls.Add(this.adxInspectorComposePfp);
            this.adxSendSecureGroup.Id = "adxRibbonGroup_ee40c95da186494c83d58a8cd2bc7863";
            this.adxSendSecureGroup.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxSendSecureGroup.InsertBeforeIdMso = "GroupClipboard";
            this.adxSendSecureGroup.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxSendSecureGroupPropertyChanging);
            this.adxSendSecureGroup.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            // 
            // adxInspectorComposeSendSecure
            // 
            this.adxInspectorComposeSendSecure.Caption = global::Torletra.Properties.Resources.SendSecureOffCaption;
            this.adxInspectorComposeSendSecure.Id = "adxTorletraSendSecureToggle_64f6f9f726fb4477be9b7bb0e92bd4bb";
            this.adxInspectorComposeSendSecure.Image = 7;
            this.adxInspectorComposeSendSecure.ImageList = this.imageListForO2013_32;
            this.adxInspectorComposeSendSecure.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxInspectorComposeSendSecure.KeyTip = "TT";
            this.adxInspectorComposeSendSecure.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxInspectorComposeSendSecure_OnClick);
            this.adxInspectorComposeSendSecure.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxInspectorComposeSendSecurePropertyChanging);
            this.adxInspectorComposeSendSecure.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.adxInspectorComposeSendSecure.ScreenTip = global::Torletra.Properties.Resources.SendSecureScreenTip;
            this.adxInspectorComposeSendSecure.Size = AddinExpress.MSO.ADXRibbonXControlSize.ADXRibbonXControlSizeLarge;
            this.adxInspectorComposeSendSecure.ToggleButton = true;
            // 
            // adxInspectorComposePersonalIntro
            // 
            this.adxInspectorComposePersonalIntro.Caption = global::Torletra.Properties.Resources.PersonalIntroCaption;
            this.adxInspectorComposePersonalIntro.Id = "adxRibbonButton_f88cff30d0b84193b232dad70ff017e4";
            this.adxInspectorComposePersonalIntro.Image = 3;
            this.adxInspectorComposePersonalIntro.ImageList = this.imageListForO2013_32;
            this.adxInspectorComposePersonalIntro.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxInspectorComposePersonalIntro.KeyTip = "TP";
            this.adxInspectorComposePersonalIntro.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxInspectorComposePersonalIntro_OnClick);
            this.adxInspectorComposePersonalIntro.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxInspectorComposePersonalIntroPropertyChanging);
            this.adxInspectorComposePersonalIntro.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.adxInspectorComposePersonalIntro.ScreenTip = global::Torletra.Properties.Resources.PersonalIntroScreenTip;
            this.adxInspectorComposePersonalIntro.Size = AddinExpress.MSO.ADXRibbonXControlSize.ADXRibbonXControlSizeLarge;
            this.adxInspectorComposePersonalIntro.SuperTip = global::Torletra.Properties.Resources.PersonalIntroSuperTip;
            this.adxInspectorComposePersonalIntro.ToggleButton = true;
            // 
            // adxInspectorComposeExpiration
            // 
            this.adxInspectorComposeExpiration.Caption = global::Torletra.Properties.Resources.ExpireCaption;
            this.adxInspectorComposeExpiration.Id = "adxRibbonButton_b1fef6de93204f8e99936708d17086d5";
            this.adxInspectorComposeExpiration.Image = 1;
            this.adxInspectorComposeExpiration.ImageList = this.imageListForO2013_16;
            this.adxInspectorComposeExpiration.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxInspectorComposeExpiration.KeyTip = "TE";
            this.adxInspectorComposeExpiration.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxInspectorComposeExpiration_OnClick);
            this.adxInspectorComposeExpiration.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxInspectorComposeExpirationPropertyChanging);
            this.adxInspectorComposeExpiration.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.adxInspectorComposeExpiration.ScreenTip = global::Torletra.Properties.Resources.ExpireScreenTip;
            this.adxInspectorComposeExpiration.ToggleButton = true;
            // 
            // imageListForO2013_16
            // 
            this.imageListForO2013_16.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListForO2013_16.ImageStream")));
            this.imageListForO2013_16.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListForO2013_16.Images.SetKeyName(0, "ribbon_disable_forward_16.png");
            this.imageListForO2013_16.Images.SetKeyName(1, "ribbon_expiration_16.png");
            this.imageListForO2013_16.Images.SetKeyName(2, "ribbon_no_authkey_16.png");
            this.imageListForO2013_16.Images.SetKeyName(3, "ribbon_watermarked_pdf_16.png");
            this.imageListForO2013_16.Images.SetKeyName(4, "ribbon_expanded_watermark_16.png");
            this.imageListForO2013_16.Images.SetKeyName(5, "ribbon_persistent_protection_16.png");
            // 
            // adxInspectorComposeForward
            // 
            this.adxInspectorComposeForward.Caption = global::Torletra.Properties.Resources.ForwardCaption;
            this.adxInspectorComposeForward.Id = "adxRibbonButton_2ef09237cb364062975cf58a06c628a4";
            this.adxInspectorComposeForward.Image = 0;
            this.adxInspectorComposeForward.ImageList = this.imageListForO2013_16;
            this.adxInspectorComposeForward.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxInspectorComposeForward.KeyTip = "TF";
            this.adxInspectorComposeForward.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxInspectorComposeForward_OnClick);
            this.adxInspectorComposeForward.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxInspectorComposeForwardPropertyChanging);
            this.adxInspectorComposeForward.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.adxInspectorComposeForward.ScreenTip = global::Torletra.Properties.Resources.ForwardScreenTip;
            this.adxInspectorComposeForward.ToggleButton = true;
            // 
            // adxInspectorComposeOneClick
            // 
            this.adxInspectorComposeOneClick.Caption = global::Torletra.Properties.Resources.OneClickCaption;
            this.adxInspectorComposeOneClick.Id = "adxRibbonButton_71ad0f5471e741a59564722f8b183c13";
            this.adxInspectorComposeOneClick.Image = 2;
            this.adxInspectorComposeOneClick.ImageList = this.imageListForO2013_16;
            this.adxInspectorComposeOneClick.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxInspectorComposeOneClick.KeyTip = "TA";
            this.adxInspectorComposeOneClick.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxInspectorComposeOneClick_OnClick);
            this.adxInspectorComposeOneClick.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxInspectorComposeNoAuthPropertyChanging);
            this.adxInspectorComposeOneClick.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.adxInspectorComposeOneClick.ScreenTip = global::Torletra.Properties.Resources.OneClickScreenTip;
            this.adxInspectorComposeOneClick.ToggleButton = true;
            // 
            // adxInspectorComposeWatermarkedPdfs
            // 
            this.adxInspectorComposeWatermarkedPdfs.Caption = global::Torletra.Properties.Resources.WatermarkedCaption;
            this.adxInspectorComposeWatermarkedPdfs.Id = "adxRibbonButton_be6a9f612a5846f4a7cd58734bf9d0c5";
            this.adxInspectorComposeWatermarkedPdfs.Image = 3;
            this.adxInspectorComposeWatermarkedPdfs.ImageList = this.imageListForO2013_16;
            this.adxInspectorComposeWatermarkedPdfs.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxInspectorComposeWatermarkedPdfs.KeyTip = "TW";
            this.adxInspectorComposeWatermarkedPdfs.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxInspectorComposeWatermarkedPdfs_OnClick);
            this.adxInspectorComposeWatermarkedPdfs.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxInspectorComposeWatermarkedPdfsPropertyChanging);
            this.adxInspectorComposeWatermarkedPdfs.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.adxInspectorComposeWatermarkedPdfs.ScreenTip = global::Torletra.Properties.Resources.WatermarkedScreenTip;
            this.adxInspectorComposeWatermarkedPdfs.ToggleButton = true;
            // 
            // adxInspectorComposeExpandedWatermark
            // 
            this.adxInspectorComposeExpandedWatermark.Caption = global::Torletra.Properties.Resources.ExpandedWatermarkedCaption;
            this.adxInspectorComposeExpandedWatermark.Id = "adxRibbonButton_dd6a9f612a5846f4a7cd58734bf9d0dd";
            this.adxInspectorComposeExpandedWatermark.Image = 4;
            this.adxInspectorComposeExpandedWatermark.ImageList = this.imageListForO2013_16;
            this.adxInspectorComposeExpandedWatermark.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxInspectorComposeExpandedWatermark.KeyTip = "TW";
            this.adxInspectorComposeExpandedWatermark.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxInspectorComposeExpandedWatermark_OnClick);
            this.adxInspectorComposeExpandedWatermark.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxInspectorComposeExpandedWatermarkPropertyChanging);
            this.adxInspectorComposeExpandedWatermark.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.adxInspectorComposeExpandedWatermark.ScreenTip = global::Torletra.Properties.Resources.ExpandedWatermarkedScreenTip;
            this.adxInspectorComposeExpandedWatermark.ToggleButton = true;
            // 
            // adxInspectorComposePfp
            // 
            this.adxInspectorComposePfp.Caption = global::Torletra.Properties.Resources.PFPCaption;
            this.adxInspectorComposePfp.Id = "adxRibbonButton_4af3eaeb4c864f65ab73058ecdb13a92";
            this.adxInspectorComposePfp.Image = 5;
            this.adxInspectorComposePfp.ImageList = this.imageListForO2013_16;
            this.adxInspectorComposePfp.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxInspectorComposePfp.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxInspectorComposePfp_OnClick);
            this.adxInspectorComposePfp.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxInspectorComposePfp_PropertyChanging);
            this.adxInspectorComposePfp.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.adxInspectorComposePfp.ScreenTip = global::Torletra.Properties.Resources.PFPScreenTip;
            this.adxInspectorComposePfp.ToggleButton = true;
            // 
            // adxInspectorPfp
            // 
            this.adxInspectorPfp.Caption = global::Torletra.Properties.Resources.PFPCaption;
            this.adxInspectorPfp.Enabled = false;
            this.adxInspectorPfp.Id = "adxRibbonButton_cc82367a121a4255a36ab3a3f94d3bbb";
            this.adxInspectorPfp.Image = 5;
            this.adxInspectorPfp.ImageList = this.imageListForO2013_16;
            this.adxInspectorPfp.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxInspectorPfp.KeyTip = "TP";
            this.adxInspectorPfp.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxInspectorPfp_OnClick);
            this.adxInspectorPfp.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxInspectorPfp_PropertyChanging);
            this.adxInspectorPfp.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailRead;
            this.adxInspectorPfp.ScreenTip = global::Torletra.Properties.Resources.PFPScreenTip;
            this.adxInspectorPfp.ShowCaption = false;
            this.adxInspectorPfp.ToggleButton = true;
            // 
            // adxExplorerComposePfp
            // 
            this.adxExplorerComposePfp.Caption = global::Torletra.Properties.Resources.PFPCaption;
            this.adxExplorerComposePfp.Id = "adxRibbonButton_bb135926a4ed4f98a16e6a56ad0e49dd";
            this.adxExplorerComposePfp.Image = 5;
            this.adxExplorerComposePfp.ImageList = this.imageListForO2013_16;
            this.adxExplorerComposePfp.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxExplorerComposePfp.KeyTip = "TP";
            this.adxExplorerComposePfp.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxExplorerComposePfp_OnClick);
            this.adxExplorerComposePfp.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxExplorerComposePfp_PropertyChanging);
            this.adxExplorerComposePfp.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxExplorerComposePfp.ScreenTip = global::Torletra.Properties.Resources.PFPScreenTip;
            this.adxExplorerComposePfp.ToggleButton = true;
            // 
            // adxExplorerPfp
            // 
            this.adxExplorerPfp.Caption = global::Torletra.Properties.Resources.PFPCaption;
            this.adxExplorerPfp.Enabled = false;
            this.adxExplorerPfp.Id = "adxRibbonButton_bb2dbf0ab3d84b48bb1e3af2c11cbbcc";
            this.adxExplorerPfp.Image = 5;
            this.adxExplorerPfp.ImageList = this.imageListForO2013_16;
            this.adxExplorerPfp.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxExplorerPfp.KeyTip = "TP";
            this.adxExplorerPfp.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxExplorerPfp_OnClick);
            this.adxExplorerPfp.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxExplorerPfp_PropertyChanging);
            this.adxExplorerPfp.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxExplorerPfp.ScreenTip = global::Torletra.Properties.Resources.PFPScreenTip;
            this.adxExplorerPfp.ShowCaption = false;
            this.adxExplorerPfp.ToggleButton = true;
            // 
            // adxInspectorExpandedWatermark
            // 
            this.adxInspectorExpandedWatermark.Caption = global::Torletra.Properties.Resources.ExpandedWatermarkedCaption;
            this.adxInspectorExpandedWatermark.Enabled = false;
            this.adxInspectorExpandedWatermark.Id = "adxRibbonButton_aa82367a121a4255a36ab3a3f94d3bbb";
            this.adxInspectorExpandedWatermark.Image = 4;
            this.adxInspectorExpandedWatermark.ImageList = this.imageListForO2013_16;
            this.adxInspectorExpandedWatermark.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxInspectorExpandedWatermark.KeyTip = "TW";
            this.adxInspectorExpandedWatermark.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxInspectorExpandedWatermark_OnClick);
            this.adxInspectorExpandedWatermark.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxInspectorExpandedWatermarkPropertyChanging);
            this.adxInspectorExpandedWatermark.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailRead;
            this.adxInspectorExpandedWatermark.ScreenTip = global::Torletra.Properties.Resources.ExpandedWatermarkedScreenTip;
            this.adxInspectorExpandedWatermark.ShowCaption = false;
            this.adxInspectorExpandedWatermark.ToggleButton = true;
            // 
            // adxExplorerExpandedWatermark
            // 
            this.adxExplorerExpandedWatermark.Caption = global::Torletra.Properties.Resources.ExpandedWatermarkedCaption;
            this.adxExplorerExpandedWatermark.Enabled = false;
            this.adxExplorerExpandedWatermark.Id = "adxRibbonButton_aa1dbf0ab3d84b48bb1e3af2c11cbbcc";
            this.adxExplorerExpandedWatermark.Image = 4;
            this.adxExplorerExpandedWatermark.ImageList = this.imageListForO2013_16;
            this.adxExplorerExpandedWatermark.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxExplorerExpandedWatermark.KeyTip = "TW";
            this.adxExplorerExpandedWatermark.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxExplorerExpandedWatermark_OnClick);
            this.adxExplorerExpandedWatermark.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxExplorerExpandedWatermarkPropertyChanging);
            this.adxExplorerExpandedWatermark.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxExplorerExpandedWatermark.ScreenTip = global::Torletra.Properties.Resources.ExpandedWatermarkedScreenTip;
            this.adxExplorerExpandedWatermark.ShowCaption = false;
            this.adxExplorerExpandedWatermark.ToggleButton = true;
            // 
            // adxExplorerComposeExpandedWatermark
            // 
            this.adxExplorerComposeExpandedWatermark.Caption = global::Torletra.Properties.Resources.ExpandedWatermarkedCaption;
            this.adxExplorerComposeExpandedWatermark.Id = "adxRibbonButton_aa135926a4ed4f98a16e6a56ad0e49dd";
            this.adxExplorerComposeExpandedWatermark.Image = 4;
            this.adxExplorerComposeExpandedWatermark.ImageList = this.imageListForO2013_16;
            this.adxExplorerComposeExpandedWatermark.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxExplorerComposeExpandedWatermark.KeyTip = "TW";
            this.adxExplorerComposeExpandedWatermark.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxExplorerComposeExpandedWatermark_OnClick);
            this.adxExplorerComposeExpandedWatermark.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxExplorerComposeExpandedWatermarkPropertyChanging);
            this.adxExplorerComposeExpandedWatermark.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxExplorerComposeExpandedWatermark.ScreenTip = global::Torletra.Properties.Resources.ExpandedWatermarkedScreenTip;
            this.adxExplorerComposeExpandedWatermark.ToggleButton = true;
            // 
            // adxBackstageView1
            // 
            this.adxBackstageView1.Id = "adxBackstageView_e5995d070acf4285a660921b0445ed26";
            this.adxBackstageView1.OnHide += new AddinExpress.MSO.ADXBackstage_EventHandler(this.adxBackstageView1_OnHide);
            this.adxBackstageView1.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            // 
            // adxBackstageView2
            // 
            this.adxBackstageView2.Id = "adxBackstageView_980be212481b4e0f9a461e62e0bf7fe5";
            this.adxBackstageView2.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            // 
            // adxReplyButton
            // 
            this.adxReplyButton.Id = "adxReplyButton_cae2aa340fc14445ba83d32d6c95a593";
            this.adxReplyButton.IdMso = "Reply";
            this.adxReplyButton.OnAction += new AddinExpress.MSO.ADXRibbonCommand_EventHandler(this.adxReplyButton_OnAction);
            this.adxReplyButton.Ribbons = ((AddinExpress.MSO.ADXRibbons)(((AddinExpress.MSO.ADXRibbons.msrOutlookMailRead | AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose) | AddinExpress.MSO.ADXRibbons.msrOutlookExplorer)));
            // 
            // adxReplyAllButton
            // 
            this.adxReplyAllButton.Id = "adxReplyAllButton_dae2aa340fc14445ba83d32d6c95a593";
            this.adxReplyAllButton.IdMso = "ReplyAll";
            this.adxReplyAllButton.OnAction += new AddinExpress.MSO.ADXRibbonCommand_EventHandler(this.adxReplyAllButton_OnAction);
            this.adxReplyAllButton.Ribbons = ((AddinExpress.MSO.ADXRibbons)(((AddinExpress.MSO.ADXRibbons.msrOutlookMailRead | AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose) | AddinExpress.MSO.ADXRibbons.msrOutlookExplorer)));
            this.adxReplyAllButton.Tag = 1;
            // 
            // adxForwardButton
            // 
            this.adxForwardButton.Id = "adxForwardButton_eae2aa340fc14445ba83d32d6c95a593";
            this.adxForwardButton.IdMso = "Forward";
            this.adxForwardButton.OnAction += new AddinExpress.MSO.ADXRibbonCommand_EventHandler(this.adxForwardButton_OnAction);
            this.adxForwardButton.Ribbons = ((AddinExpress.MSO.ADXRibbons)(((AddinExpress.MSO.ADXRibbons.msrOutlookMailRead | AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose) | AddinExpress.MSO.ADXRibbons.msrOutlookExplorer)));
            // 
            // adxNewItemButton
            // 
            this.adxNewItemButton.Id = "adxNewItemButton_14b48ea9259e43bd898ba2aaf2f45cb1";
            this.adxNewItemButton.IdMso = "NewItem";
            this.adxNewItemButton.OnAction += new AddinExpress.MSO.ADXRibbonCommand_EventHandler(this.adxNewItemButton_OnAction);
            this.adxNewItemButton.Ribbons = ((AddinExpress.MSO.ADXRibbons)(((AddinExpress.MSO.ADXRibbons.msrOutlookMailRead | AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose) | AddinExpress.MSO.ADXRibbons.msrOutlookExplorer)));
            // 
            // adxExplorerReadTab
            // 
            this.adxExplorerReadTab.Caption = "Torletra";
            this.adxExplorerReadTab.Controls.Add(this.adxExplorerReadGroup);
            this.adxExplorerReadTab.Id = "adxRibbonTab_aa5d4098e3544aab8593b43936c658e7";
            this.adxExplorerReadTab.IdMso = "TabMail";
            this.adxExplorerReadTab.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            // 
            // adxExplorerReadGroup
            // 
            this.adxExplorerReadGroup.Caption = "Torletra";
            this.adxExplorerReadGroup.Controls.Add(this.adxExplorerRevoke);
            this.adxExplorerReadGroup.Controls.Add(this.adxExplorerExpire);
            this.adxExplorerReadGroup.Controls.Add(this.adxExplorerForward);
            this.adxExplorerReadGroup.Controls.Add(this.adxExplorerOneClick);
            this.adxExplorerReadGroup.Controls.Add(this.adxExplorerWatermarkedPdfs);
            this.adxExplorerReadGroup.Controls.Add(this.adxExplorerExpandedWatermark);
            this.adxExplorerReadGroup.Controls.Add(this.adxExplorerPfp);
            this.adxExplorerReadGroup.Id = "adxRibbonGroup_f1f35a1bae2749daa8655c7f4704adf2";
            this.adxExplorerReadGroup.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxExplorerReadGroup.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            // 
            // adxExplorerRevoke
            // 
            this.adxExplorerRevoke.Caption = global::Torletra.Properties.Resources.RevokeCaption;
            this.adxExplorerRevoke.Enabled = false;
            this.adxExplorerRevoke.Id = "adxRibbonButton_742be53c4f514c5f8143095302bb43e6";
            this.adxExplorerRevoke.Image = 4;
            this.adxExplorerRevoke.ImageList = this.imageListForO2013_32;
            this.adxExplorerRevoke.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxExplorerRevoke.KeyTip = "TT";
            this.adxExplorerRevoke.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxExplorerRevoke_OnClick);
            this.adxExplorerRevoke.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxExplorerRevokePropertyChanging);
            this.adxExplorerRevoke.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxExplorerRevoke.ScreenTip = global::Torletra.Properties.Resources.RevokeScreenTip;
            this.adxExplorerRevoke.Size = AddinExpress.MSO.ADXRibbonXControlSize.ADXRibbonXControlSizeLarge;
            // 
            // adxExplorerExpire
            // 
            this.adxExplorerExpire.Caption = global::Torletra.Properties.Resources.ExpireCaption;
            this.adxExplorerExpire.Enabled = false;
            this.adxExplorerExpire.Id = "adxRibbonButton_041c2e122ca045ceaeeb9fc51f4a9d72";
            this.adxExplorerExpire.Image = 1;
            this.adxExplorerExpire.ImageList = this.imageListForO2013_16;
            this.adxExplorerExpire.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxExplorerExpire.KeyTip = "TE";
            this.adxExplorerExpire.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxExplorerExpire_OnClick);
            this.adxExplorerExpire.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxExplorerExpirePropertyChanging);
            this.adxExplorerExpire.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxExplorerExpire.ScreenTip = global::Torletra.Properties.Resources.ExpireScreenTip;
            this.adxExplorerExpire.ShowCaption = false;
            this.adxExplorerExpire.ToggleButton = true;
            // 
            // adxExplorerForward
            // 
            this.adxExplorerForward.Caption = global::Torletra.Properties.Resources.ForwardCaption;
            this.adxExplorerForward.Enabled = false;
            this.adxExplorerForward.Id = "adxRibbonButton_4241ab7901a540fb82248c0c2bac14d4";
            this.adxExplorerForward.Image = 0;
            this.adxExplorerForward.ImageList = this.imageListForO2013_16;
            this.adxExplorerForward.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxExplorerForward.KeyTip = "TF";
            this.adxExplorerForward.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxExplorerForward_OnClick);
            this.adxExplorerForward.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxExplorerForwardPropertyChanging);
            this.adxExplorerForward.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxExplorerForward.ScreenTip = global::Torletra.Properties.Resources.ForwardScreenTip;
            this.adxExplorerForward.ShowCaption = false;
            this.adxExplorerForward.ToggleButton = true;
            // 
            // adxExplorerOneClick
            // 
            this.adxExplorerOneClick.Caption = global::Torletra.Properties.Resources.OneClickCaption;
            this.adxExplorerOneClick.Enabled = false;
            this.adxExplorerOneClick.Id = "adxRibbonButton_cb53ee8516b2408fa41178a73f66d50b";
            this.adxExplorerOneClick.Image = 2;
            this.adxExplorerOneClick.ImageList = this.imageListForO2013_16;
            this.adxExplorerOneClick.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxExplorerOneClick.KeyTip = "TA";
            this.adxExplorerOneClick.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxExplorerOneClick_OnClick);
            this.adxExplorerOneClick.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxExplorerOneClickPropertyChanging);
            this.adxExplorerOneClick.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxExplorerOneClick.ScreenTip = global::Torletra.Properties.Resources.OneClickScreenTip;
            this.adxExplorerOneClick.ShowCaption = false;
            this.adxExplorerOneClick.ToggleButton = true;
            // 
            // adxExplorerWatermarkedPdfs
            // 
            this.adxExplorerWatermarkedPdfs.Caption = global::Torletra.Properties.Resources.WatermarkedCaption;
            this.adxExplorerWatermarkedPdfs.Enabled = false;
            this.adxExplorerWatermarkedPdfs.Id = "adxRibbonButton_b81dbf0ab3d84b48bb1e3af2c11cbbcf";
            this.adxExplorerWatermarkedPdfs.Image = 3;
            this.adxExplorerWatermarkedPdfs.ImageList = this.imageListForO2013_16;
            this.adxExplorerWatermarkedPdfs.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxExplorerWatermarkedPdfs.KeyTip = "TW";
            this.adxExplorerWatermarkedPdfs.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxExplorerWatermarkedPdfs_OnClick);
            this.adxExplorerWatermarkedPdfs.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxExplorerWatermarkedPdfsPropertyChanging);
            this.adxExplorerWatermarkedPdfs.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxExplorerWatermarkedPdfs.ScreenTip = global::Torletra.Properties.Resources.WatermarkedScreenTip;
            this.adxExplorerWatermarkedPdfs.ShowCaption = false;
            this.adxExplorerWatermarkedPdfs.ToggleButton = true;
            // 
            // adxInspectorReadTab
            // 
            this.adxInspectorReadTab.Caption = "Torletra";
            this.adxInspectorReadTab.Controls.Add(this.adxInspectorReadGroup);
            this.adxInspectorReadTab.Id = "adxRibbonTab_bb5d4098e3544aab8593b43936c658e7";
            this.adxInspectorReadTab.IdMso = "TabReadMessage";
            this.adxInspectorReadTab.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxTorletraTabPropertyChanging);
            this.adxInspectorReadTab.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailRead;
            // 
            // adxInspectorReadGroup
            // 
            this.adxInspectorReadGroup.Caption = "Torletra";
            this.adxInspectorReadGroup.Controls.Add(this.adxInspectorRevoke);
            this.adxInspectorReadGroup.Controls.Add(this.adxInspectorExpire);
            this.adxInspectorReadGroup.Controls.Add(this.adxInspectorForward);
            this.adxInspectorReadGroup.Controls.Add(this.adxInspectorOneClick);
            this.adxInspectorReadGroup.Controls.Add(this.adxInspectorWatermarkedPdfs);
            this.adxInspectorReadGroup.Controls.Add(this.adxInspectorExpandedWatermark);
            this.adxInspectorReadGroup.Controls.Add(this.adxInspectorPfp);
            this.adxInspectorReadGroup.Id = "adxRibbonGroup_bbf35a1bae2749daa8655c7f4704adf2";
            this.adxInspectorReadGroup.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxInspectorReadGroup.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailRead;
            // 
            // adxInspectorRevoke
            // 
            this.adxInspectorRevoke.Caption = global::Torletra.Properties.Resources.RevokeCaption;
            this.adxInspectorRevoke.Enabled = false;
            this.adxInspectorRevoke.Id = "adxRibbonButton_bb2be53c4f514c5f8143095302bb43e6";
            this.adxInspectorRevoke.Image = 4;
            this.adxInspectorRevoke.ImageList = this.imageListForO2013_32;
            this.adxInspectorRevoke.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxInspectorRevoke.KeyTip = "TT";
            this.adxInspectorRevoke.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxInspectorRevoke_OnClick);
            this.adxInspectorRevoke.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxInspectorRevokePropertyChanging);
            this.adxInspectorRevoke.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailRead;
            this.adxInspectorRevoke.ScreenTip = global::Torletra.Properties.Resources.RevokeScreenTip;
            this.adxInspectorRevoke.Size = AddinExpress.MSO.ADXRibbonXControlSize.ADXRibbonXControlSizeLarge;
            // 
            // adxInspectorExpire
            // 
            this.adxInspectorExpire.Caption = global::Torletra.Properties.Resources.ExpireCaption;
            this.adxInspectorExpire.Enabled = false;
            this.adxInspectorExpire.Id = "adxRibbonButton_bb1c2e122ca045ceaeeb9fc51f4a9d72";
            this.adxInspectorExpire.Image = 1;
            this.adxInspectorExpire.ImageList = this.imageListForO2013_16;
            this.adxInspectorExpire.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxInspectorExpire.KeyTip = "TE";
            this.adxInspectorExpire.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxInspectorExpire_OnClick);
            this.adxInspectorExpire.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxInspectorExpirePropertyChanging);
            this.adxInspectorExpire.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailRead;
            this.adxInspectorExpire.ScreenTip = global::Torletra.Properties.Resources.ExpireScreenTip;
            this.adxInspectorExpire.ShowCaption = false;
            this.adxInspectorExpire.ToggleButton = true;
            // 
            // adxInspectorForward
            // 
            this.adxInspectorForward.Caption = global::Torletra.Properties.Resources.ForwardCaption;
            this.adxInspectorForward.Enabled = false;
            this.adxInspectorForward.Id = "adxRibbonButton_bb41ab7901a540fb82248c0c2bac14d4";
            this.adxInspectorForward.Image = 0;
            this.adxInspectorForward.ImageList = this.imageListForO2013_16;
            this.adxInspectorForward.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxInspectorForward.KeyTip = "TF";
            this.adxInspectorForward.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxInspectorForward_OnClick);
            this.adxInspectorForward.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxInspectorForwardPropertyChanging);
            this.adxInspectorForward.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailRead;
            this.adxInspectorForward.ScreenTip = global::Torletra.Properties.Resources.ForwardScreenTip;
            this.adxInspectorForward.ShowCaption = false;
            this.adxInspectorForward.ToggleButton = true;
            // 
            // adxInspectorOneClick
            // 
            this.adxInspectorOneClick.Caption = global::Torletra.Properties.Resources.OneClickCaption;
            this.adxInspectorOneClick.Enabled = false;
            this.adxInspectorOneClick.Id = "adxRibbonButton_3d107fd8e0cc48cab15fb20b3f902ee7";
            this.adxInspectorOneClick.Image = 2;
            this.adxInspectorOneClick.ImageList = this.imageListForO2013_16;
            this.adxInspectorOneClick.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxInspectorOneClick.KeyTip = "TA";
            this.adxInspectorOneClick.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxInspectorNoAuth_OnClick);
            this.adxInspectorOneClick.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxInspectorNoAuthPropertyChanging);
            this.adxInspectorOneClick.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailRead;
            this.adxInspectorOneClick.ScreenTip = global::Torletra.Properties.Resources.OneClickScreenTip;
            this.adxInspectorOneClick.ShowCaption = false;
            this.adxInspectorOneClick.ToggleButton = true;
            // 
            // adxInspectorWatermarkedPdfs
            // 
            this.adxInspectorWatermarkedPdfs.Caption = global::Torletra.Properties.Resources.WatermarkedCaption;
            this.adxInspectorWatermarkedPdfs.Enabled = false;
            this.adxInspectorWatermarkedPdfs.Id = "adxRibbonButton_a582367a121a4255a36ab3a3f94d3b83";
            this.adxInspectorWatermarkedPdfs.Image = 3;
            this.adxInspectorWatermarkedPdfs.ImageList = this.imageListForO2013_16;
            this.adxInspectorWatermarkedPdfs.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxInspectorWatermarkedPdfs.KeyTip = "TW";
            this.adxInspectorWatermarkedPdfs.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxInspectorWatermarkedPdfs_OnClick);
            this.adxInspectorWatermarkedPdfs.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxInspectorWatermarkedPdfsPropertyChanging);
            this.adxInspectorWatermarkedPdfs.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailRead;
            this.adxInspectorWatermarkedPdfs.ScreenTip = global::Torletra.Properties.Resources.WatermarkedScreenTip;
            this.adxInspectorWatermarkedPdfs.ShowCaption = false;
            this.adxInspectorWatermarkedPdfs.ToggleButton = true;
            // 
            // adxExplorerInlineResponseTab
            // 
            this.adxExplorerInlineResponseTab.Caption = "Torletra";
            this.adxExplorerInlineResponseTab.Context = "Outlook.TabComposeTools";
            this.adxExplorerInlineResponseTab.Controls.Add(this.adxRibbonGroupTorletra);
            this.adxExplorerInlineResponseTab.Id = "adxRibbonTab_e02612f440dc4164a50f93092b760a26";
            this.adxExplorerInlineResponseTab.IdMso = "TabMessage";
            this.adxExplorerInlineResponseTab.KeyTip = "V";
            this.adxExplorerInlineResponseTab.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxExplorerInlineResponseTabPropertyChanging);
            this.adxExplorerInlineResponseTab.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            // 
            // adxRibbonGroupTorletra
            // 
            this.adxRibbonGroupTorletra.Controls.Add(this.adxTorletraInlineSendSecureToggle);
            this.adxRibbonGroupTorletra.Controls.Add(this.adxPersonalIntroInlineRibbonButton);
            this.adxRibbonGroupTorletra.Controls.Add(this.adxExplorerComposeExpirationToggle);
            this.adxRibbonGroupTorletra.Controls.Add(this.adxExplorerComposeForwardInlineToggle);
            this.adxRibbonGroupTorletra.Controls.Add(this.adxExplorerComposeOneClick);
            this.adxRibbonGroupTorletra.Controls.Add(this.adxExplorerComposeWatermarkedPdfs);
            this.adxRibbonGroupTorletra.Controls.Add(this.adxExplorerComposeExpandedWatermark);
            this.adxRibbonGroupTorletra.Controls.Add(this.adxExplorerComposePfp);
            this.adxRibbonGroupTorletra.Id = "adxRibbonGroup_e140c95da186494c83d58a8cd2be7863";
            this.adxRibbonGroupTorletra.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonGroupTorletra.InsertBeforeIdMso = "GroupClipboard";
            this.adxRibbonGroupTorletra.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxRibbonGroupTorletraPropertyChanging);
            this.adxRibbonGroupTorletra.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            // 
            // adxTorletraInlineSendSecureToggle
            // 
            this.adxTorletraInlineSendSecureToggle.Caption = global::Torletra.Properties.Resources.SendSecureOffCaption;
            this.adxTorletraInlineSendSecureToggle.Id = "adxTorletraSendSecureToggle_64f6f9f726fb4477be9b7bb0e32cd4bb";
            this.adxTorletraInlineSendSecureToggle.Image = 7;
            this.adxTorletraInlineSendSecureToggle.ImageList = this.imageListForO2013_32;
            this.adxTorletraInlineSendSecureToggle.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxTorletraInlineSendSecureToggle.KeyTip = "TT";
            this.adxTorletraInlineSendSecureToggle.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxTorletraInlineSendSecureToggle_OnClick);
            this.adxTorletraInlineSendSecureToggle.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxTorletraInlineSendSecureTogglePropertyChanging);
            this.adxTorletraInlineSendSecureToggle.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxTorletraInlineSendSecureToggle.ScreenTip = global::Torletra.Properties.Resources.SendSecureScreenTip;
            this.adxTorletraInlineSendSecureToggle.Size = AddinExpress.MSO.ADXRibbonXControlSize.ADXRibbonXControlSizeLarge;
            this.adxTorletraInlineSendSecureToggle.ToggleButton = true;
            // 
            // adxPersonalIntroInlineRibbonButton
            // 
            this.adxPersonalIntroInlineRibbonButton.Caption = global::Torletra.Properties.Resources.PersonalIntroCaption;
            this.adxPersonalIntroInlineRibbonButton.Id = "adxRibbonButton_f88cff30d0b84193b232dcd70ff117e4";
            this.adxPersonalIntroInlineRibbonButton.Image = 3;
            this.adxPersonalIntroInlineRibbonButton.ImageList = this.imageListForO2013_32;
            this.adxPersonalIntroInlineRibbonButton.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxPersonalIntroInlineRibbonButton.KeyTip = "TP";
            this.adxPersonalIntroInlineRibbonButton.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxPersonalIntroInlineRibbonButton_OnClick);
            this.adxPersonalIntroInlineRibbonButton.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxPersonalIntroInlineRibbonButtonPropertyChanging);
            this.adxPersonalIntroInlineRibbonButton.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxPersonalIntroInlineRibbonButton.ScreenTip = global::Torletra.Properties.Resources.PersonalIntroScreenTip;
            this.adxPersonalIntroInlineRibbonButton.Size = AddinExpress.MSO.ADXRibbonXControlSize.ADXRibbonXControlSizeLarge;
            this.adxPersonalIntroInlineRibbonButton.SuperTip = global::Torletra.Properties.Resources.PersonalIntroSuperTip;
            // 
            // adxExplorerComposeExpirationToggle
            // 
            this.adxExplorerComposeExpirationToggle.Caption = global::Torletra.Properties.Resources.ExpireCaption;
            this.adxExplorerComposeExpirationToggle.Id = "adxRibbonButton_b1fef5de93204f8e99936708d17086d5";
            this.adxExplorerComposeExpirationToggle.Image = 1;
            this.adxExplorerComposeExpirationToggle.ImageList = this.imageListForO2013_16;
            this.adxExplorerComposeExpirationToggle.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxExplorerComposeExpirationToggle.KeyTip = "TE";
            this.adxExplorerComposeExpirationToggle.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxExplorerComposeExpirationToggle_OnClick);
            this.adxExplorerComposeExpirationToggle.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxExplorerComposeExpirationTogglePropertyChanging);
            this.adxExplorerComposeExpirationToggle.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxExplorerComposeExpirationToggle.ScreenTip = global::Torletra.Properties.Resources.ExpireScreenTip;
            this.adxExplorerComposeExpirationToggle.ToggleButton = true;
            // 
            // adxExplorerComposeForwardInlineToggle
            // 
            this.adxExplorerComposeForwardInlineToggle.Caption = global::Torletra.Properties.Resources.ForwardCaption;
            this.adxExplorerComposeForwardInlineToggle.Id = "adxRibbonButton_2ef19233cb364062975cf58a06c628a4";
            this.adxExplorerComposeForwardInlineToggle.Image = 0;
            this.adxExplorerComposeForwardInlineToggle.ImageList = this.imageListForO2013_16;
            this.adxExplorerComposeForwardInlineToggle.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxExplorerComposeForwardInlineToggle.KeyTip = "TF";
            this.adxExplorerComposeForwardInlineToggle.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxExplorerComposeForwardInlineToggle_OnClick);
            this.adxExplorerComposeForwardInlineToggle.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxExplorerComposeForwardInlineTogglePropertyChanging);
            this.adxExplorerComposeForwardInlineToggle.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxExplorerComposeForwardInlineToggle.ScreenTip = global::Torletra.Properties.Resources.ForwardScreenTip;
            this.adxExplorerComposeForwardInlineToggle.ToggleButton = true;
            // 
            // adxExplorerComposeOneClick
            // 
            this.adxExplorerComposeOneClick.Caption = global::Torletra.Properties.Resources.OneClickCaption;
            this.adxExplorerComposeOneClick.Id = "adxRibbonButton_d149971c3514436286d5a5959aca3905";
            this.adxExplorerComposeOneClick.Image = 2;
            this.adxExplorerComposeOneClick.ImageList = this.imageListForO2013_16;
            this.adxExplorerComposeOneClick.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxExplorerComposeOneClick.KeyTip = "TA";
            this.adxExplorerComposeOneClick.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxExplorerComposeNoAuth_OnClick);
            this.adxExplorerComposeOneClick.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxExplorerComposeNoAuthPropertyChanging);
            this.adxExplorerComposeOneClick.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxExplorerComposeOneClick.ScreenTip = global::Torletra.Properties.Resources.OneClickScreenTip;
            this.adxExplorerComposeOneClick.ToggleButton = true;
            // 
            // adxExplorerComposeWatermarkedPdfs
            // 
            this.adxExplorerComposeWatermarkedPdfs.Caption = global::Torletra.Properties.Resources.WatermarkedCaption;
            this.adxExplorerComposeWatermarkedPdfs.Id = "adxRibbonButton_e4135926a4ed4f98a16e6a56ad0e4971";
            this.adxExplorerComposeWatermarkedPdfs.Image = 3;
            this.adxExplorerComposeWatermarkedPdfs.ImageList = this.imageListForO2013_16;
            this.adxExplorerComposeWatermarkedPdfs.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxExplorerComposeWatermarkedPdfs.KeyTip = "TW";
            this.adxExplorerComposeWatermarkedPdfs.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxExplorerComposeWatermarkedPdfs_OnClick);
            this.adxExplorerComposeWatermarkedPdfs.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxExplorerComposeWatermarkedPdfsPropertyChanging);
            this.adxExplorerComposeWatermarkedPdfs.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxExplorerComposeWatermarkedPdfs.ScreenTip = global::Torletra.Properties.Resources.WatermarkedScreenTip;
            this.adxExplorerComposeWatermarkedPdfs.ToggleButton = true;
            // 
            // adxOlFormsManager
            // 
            this.adxOlFormsManager.Items.Add(this.adxOlExplorerFormsCollection);
            this.adxOlFormsManager.Items.Add(this.adxInspectorFormsCollection);
            this.adxOlFormsManager.Items.Add(this.adxExplorerSearchFormsCollection);
            this.adxOlFormsManager.ADXBeforeFormInstanceCreate += new AddinExpress.OL.ADXOlFormsManager.BeforeFormInstanceCreate_EventHandler(this.adxOlFormsManagerAdxBeforeFormInstanceCreate);
            this.adxOlFormsManager.SetOwner(this);
            // 
            // adxOlExplorerFormsCollection
            // 
            this.adxOlExplorerFormsCollection.Cached = AddinExpress.OL.ADXOlCachingStrategy.NewInstanceForEachFolder;
            this.adxOlExplorerFormsCollection.ExplorerItemTypes = AddinExpress.OL.ADXOlExplorerItemTypes.olMailItem;
            this.adxOlExplorerFormsCollection.ExplorerLayout = AddinExpress.OL.ADXOlExplorerLayout.DockRight;
            this.adxOlExplorerFormsCollection.FormClassName = "Torletra.Forms.olExplorerForm";
            this.adxOlExplorerFormsCollection.IsHiddenStateAllowed = false;
            this.adxOlExplorerFormsCollection.IsMinimizedStateAllowed = false;
            this.adxOlExplorerFormsCollection.RegionBorder = AddinExpress.OL.ADXRegionBorderStyle.None;
            // 
            // adxInspectorFormsCollection
            // 
            this.adxInspectorFormsCollection.Cached = AddinExpress.OL.ADXOlCachingStrategy.None;
            this.adxInspectorFormsCollection.FormClassName = "Torletra.Forms.olInspectorForm";
            this.adxInspectorFormsCollection.InspectorItemTypes = AddinExpress.OL.ADXOlInspectorItemTypes.olMail;
            this.adxInspectorFormsCollection.InspectorLayout = AddinExpress.OL.ADXOlInspectorLayout.DockTop;
            this.adxInspectorFormsCollection.InspectorMode = AddinExpress.OL.ADXOlInspectorMode.Compose;
            // 
            // adxExplorerSearchFormsCollection
            // 
            this.adxExplorerSearchFormsCollection.Cached = AddinExpress.OL.ADXOlCachingStrategy.NewInstanceForEachFolder;
            this.adxExplorerSearchFormsCollection.ExplorerAllowedDropRegions = AddinExpress.OL.ADXOlExplorerAllowedDropRegions.TopSubpane | AddinExpress.OL.ADXOlExplorerAllowedDropRegions.BottomSubpane;
            this.adxExplorerSearchFormsCollection.ExplorerItemTypes = AddinExpress.OL.ADXOlExplorerItemTypes.olMailItem;
            this.adxExplorerSearchFormsCollection.ExplorerLayout = AddinExpress.OL.ADXOlExplorerLayout.TopSubpane;
            this.adxExplorerSearchFormsCollection.FormClassName = "Torletra.Forms.ExplorerSearchForm";
            this.adxExplorerSearchFormsCollection.RegionBorder = AddinExpress.OL.ADXRegionBorderStyle.None;
            this.adxExplorerSearchFormsCollection.Splitter = AddinExpress.OL.ADXOlSplitterBehavior.None;
            // 
            // imageListForO2010_16
            // 
            this.imageListForO2010_16.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListForO2010_16.ImageStream")));
            this.imageListForO2010_16.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListForO2010_16.Images.SetKeyName(0, "ribbon_disable_forward_16.png");
            this.imageListForO2010_16.Images.SetKeyName(1, "ribbon_expiration_16.png");
            this.imageListForO2010_16.Images.SetKeyName(2, "ribbon_no_authkey_16.png");
            this.imageListForO2010_16.Images.SetKeyName(3, "ribbon_watermarked_pdf_16.png");
            this.imageListForO2010_16.Images.SetKeyName(4, "ribbon_expanded_watermark_16.png");
            this.imageListForO2010_16.Images.SetKeyName(5, "ribbon_persistent_protection_16.png");
            // 
            // adxDashboardButton
            // 
            this.adxDashboardButton.Caption = global::Torletra.Properties.Resources.DashboardCaption;
            this.adxDashboardButton.Id = "adxDashboardButton_f25b09ba6c18436bb2dd30c760e5b345";
            this.adxDashboardButton.Image = 2;
            this.adxDashboardButton.ImageList = this.imageListForO2013_32;
            this.adxDashboardButton.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxDashboardButton.KeyTip = "D";
            this.adxDashboardButton.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxDashboardLogBtn_OnClick);
            this.adxDashboardButton.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxDashboardButtonPropertyChanging);
            this.adxDashboardButton.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxDashboardButton.Size = AddinExpress.MSO.ADXRibbonXControlSize.ADXRibbonXControlSizeLarge;
            // 
            // adxAuthorizeAccounts
            // 
            this.adxAuthorizeAccounts.Caption = global::Torletra.Properties.Resources.AuthorizeAccountsCaption;
            this.adxAuthorizeAccounts.Id = "adxRibbonButton_64f6f9f726fb4477be9b7bb0e92bd4ba";
            this.adxAuthorizeAccounts.Image = 1;
            this.adxAuthorizeAccounts.ImageList = this.imageListForO2013_32;
            this.adxAuthorizeAccounts.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxAuthorizeAccounts.KeyTip = "A";
            this.adxAuthorizeAccounts.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxAuthorizeAccounts_OnClick);
            this.adxAuthorizeAccounts.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxAuthorizeAccountsPropertyChanging);
            this.adxAuthorizeAccounts.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxAuthorizeAccounts.ScreenTip = global::Torletra.Properties.Resources.AuthorizeAccountsScreenTip;
            this.adxAuthorizeAccounts.Size = AddinExpress.MSO.ADXRibbonXControlSize.ADXRibbonXControlSizeLarge;
            // 
            // adxTutorial
            // 
            this.adxTutorial.Caption = global::Torletra.Properties.Resources.TutorialCaption;
            this.adxTutorial.Id = "adxRibbonButton_64664adf953145a2b60c2ff19f15b70f";
            this.adxTutorial.Image = 5;
            this.adxTutorial.ImageList = this.imageListForO2013_32;
            this.adxTutorial.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxTutorial.KeyTip = "H";
            this.adxTutorial.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxTutorialBtn_OnClick);
            this.adxTutorial.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxTutorialPropertyChanging);
            this.adxTutorial.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxTutorial.Size = AddinExpress.MSO.ADXRibbonXControlSize.ADXRibbonXControlSizeLarge;
            // 
            // adxAbout
            // 
            this.adxAbout.Caption = global::Torletra.Properties.Resources.AboutCaption;
            this.adxAbout.Id = "adxRibbonButton_0df932ea5b3749d9870133a73f5da455";
            this.adxAbout.Image = 0;
            this.adxAbout.ImageList = this.imageListForO2013_32;
            this.adxAbout.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxAbout.KeyTip = "V";
            this.adxAbout.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxAboutBtn_OnClick);
            this.adxAbout.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxAboutPropertyChanging);
            this.adxAbout.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxAbout.Size = AddinExpress.MSO.ADXRibbonXControlSize.ADXRibbonXControlSizeLarge;
            // 
            // adxOptions
            // 
            this.adxOptions.Caption = global::Torletra.Properties.Resources.OptionsCaption;
            this.adxOptions.Id = "adxRibbonButton_a13a35fce1c54f8c8f52628d087ddd06";
            this.adxOptions.Image = 6;
            this.adxOptions.ImageList = this.imageListForO2013_32;
            this.adxOptions.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxOptions.KeyTip = "O";
            this.adxOptions.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxSettings_OnClick);
            this.adxOptions.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxOptionsPropertyChanging);
            this.adxOptions.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxOptions.Size = AddinExpress.MSO.ADXRibbonXControlSize.ADXRibbonXControlSizeLarge;
            // 
            // adxDebugLog
            // 
            this.adxDebugLog.Caption = global::Torletra.Properties.Resources.DebugLogCaption;
            this.adxDebugLog.Id = "adxRibbonButton_07da2c6d317844d4a8655c493da4b1fa";
            this.adxDebugLog.Image = 0;
            this.adxDebugLog.ImageList = this.imageListForO2010_32;
            this.adxDebugLog.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxDebugLog.KeyTip = "G";
            this.adxDebugLog.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxDebugLogBtn_OnClick);
            this.adxDebugLog.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxDebugLogPropertyChanging);
            this.adxDebugLog.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxDebugLog.Size = AddinExpress.MSO.ADXRibbonXControlSize.ADXRibbonXControlSizeLarge;
            // 
            // adxExplorerTorletraGroupSettings
            // 
            this.adxExplorerTorletraGroupSettings.Caption = global::Torletra.Properties.Resources.SettingsCaption;
            this.adxExplorerTorletraGroupSettings.Controls.Add(this.adxAuthorizeAccounts);
            this.adxExplorerTorletraGroupSettings.Controls.Add(this.adxTutorial);
            this.adxExplorerTorletraGroupSettings.Controls.Add(this.adxAbout);
            this.adxExplorerTorletraGroupSettings.Controls.Add(this.adxDashboardButton);
            this.adxExplorerTorletraGroupSettings.Controls.Add(this.adxOptions);
            this.adxExplorerTorletraGroupSettings.Controls.Add(this.adxDebugLog);
            this.adxExplorerTorletraGroupSettings.Id = "adxRibbonGroup_de40c95da186494c83d58a8cd2bc7864";
            this.adxExplorerTorletraGroupSettings.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxExplorerTorletraGroupSettings.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            // 
            // adxExplorerTorletraTab
            // 
            this.adxExplorerTorletraTab.Caption = "Torletra";
            this.adxExplorerTorletraTab.Controls.Add(this.adxExplorerTorletraGroupSettings);
            this.adxExplorerTorletraTab.Id = "adxRibbonTab_e02612f440dc4164a50f93092b760a25";
            this.adxExplorerTorletraTab.KeyTip = "T";
            this.adxExplorerTorletraTab.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.adxTorletraTabPropertyChanging);
            this.adxExplorerTorletraTab.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            // 
            // AddinModule
            // 
            this.AddinName = "Torletra For Outlook";
            this.HandleShortcuts = true;
            this.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaOutlook;
            this.AddinInitialize += new AddinExpress.MSO.ADXEvents_EventHandler(this.addinModuleAddinInitialize);
            this.AddinStartupComplete += new AddinExpress.MSO.ADXEvents_EventHandler(this.addinModuleAddinStartupComplete);
            this.AddinBeginShutdown += new AddinExpress.MSO.ADXEvents_EventHandler(this.addinModuleAddinBeginShutdown);
            this.OnError += new AddinExpress.MSO.ADXError_EventHandler(this.AddinModule_OnError);
            this.OnSendMessage += new AddinExpress.MSO.ADXSendMessage_EventHandler(this.AddinModule_OnSendMessage);
            this.OnKeyDown += new AddinExpress.MSO.ADXKeyDown_EventHandler(this.AddinModule_OnKeyDown);
            this.OnRibbonBeforeLoad += new AddinExpress.MSO.ADXRibbonBeforeLoad_EventHandler(this.AddinModule_OnRibbonBeforeLoad);
        }
    }
}
