/*
 * Declares the state of a COM-visible Outlook add-in module built on Add-in Express, registered
 * under a fixed GUID and ProgId. It holds the forms manager and its form collections, and the
 * ribbon tabs, groups, buttons and commands for explorer, inspector and inline-response windows.
 * It also keeps image lists, a Redemption session and a static object tied to the main thread, a
 * timer and a cancellation source. Several volatile flags let background threads and the Outlook
 * UI thread see each other's progress. Only fields are declared here.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Reflection;
using System.Threading;
using System.Windows;

using AddinExpress.MSO;
using AddinExpress.OL;

using Outlook = Microsoft.Office.Interop.Outlook;
using Office = Microsoft.Office.Interop.Outlook.Application;

using Office2010 = Microsoft.Office.Core;
//Office 2013 UI components namespace
using Office2013 = Microsoft.Office.Core;

using GoogleCustom.Apis.Util;
using GoogleCustom.Apis.Logging;
using Torletra.Exceptions;
using Torletra.Util;

namespace Torletra {
  /// <summary>
  /// Add-in Express Outlook Add-in Module
  /// 
  /// NOTE: COM registration is required for this type
  /// 
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(true)]
  [System.Runtime.InteropServices.Guid("97A77F96-A432-4DC8-8135-F3316067215A")]
  [System.Runtime.InteropServices.ProgId("Outlook.AddinModule")]
  public sealed partial class AddinModule : ADXAddinModule {
    #region Fields

    // Required by Add-in Express - do not remove
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Add-in Express uses the forms manager to embed custom forms in Outlook windows, and each
    /// collection item describes one such form and where it appears.
    /// </summary>
    private AddinExpress.OL.ADXOlFormsManager adxOlFormsManager;
    internal AddinExpress.OL.ADXOlFormsCollectionItem adxOlExplorerFormsCollection;

    /// <summary>
    /// These explorer-level tab and group are public, while most buttons below are private, so
    /// other classes can reach the tab and group but not the individual controls.
    /// </summary>
    public ADXRibbonTab adxExplorerTorletraTab;
    public ADXRibbonGroup adxExplorerTorletraGroupSettings;

    private ADXRibbonButton adxAuthorizeAccounts;
    private ADXRibbonButton adxDebugLog;

    private AddinExpress.OL.ADXOlFormsCollectionItem adxInspectorFormsCollection;

    /// <summary>
    /// Compose and read views get separate tabs for both inspector and explorer windows, so similar
    /// buttons appear several times, once for each tab where they show.
    /// </summary>
    internal ADXRibbonTab adxInspectorComposeTab;
    private ADXRibbonGroup adxSendSecureGroup;
    private ADXRibbonButton adxInspectorComposeSendSecure;

    private ADXRibbonButton adxInspectorComposeForward;
    private ADXRibbonButton adxInspectorComposeExpiration;

    public ADXRibbonButton adxTutorial;

    private ADXRibbonButton adxAbout;
    private ADXBackstageView adxBackstageView1;
    private ADXBackstageView adxBackstageView2;
    private ADXRibbonCommand adxReplyButton;
    private ADXRibbonCommand adxReplyAllButton;
    private ADXRibbonCommand adxForwardButton;
    private ADXRibbonButton adxDashboardButton;
    private ADXRibbonButton adxInspectorComposePersonalIntro;
    private ADXRibbonCommand adxNewItemButton;

    internal ADXRibbonTab adxExplorerReadTab;
    private ADXRibbonGroup adxExplorerReadGroup;
    private ADXRibbonButton adxExplorerRevoke;
    private ADXRibbonButton adxExplorerExpire;
    private ADXRibbonButton adxExplorerForward;    

    internal ADXRibbonTab adxInspectorReadTab;
    private ADXRibbonGroup adxInspectorReadGroup;
    private ADXRibbonButton adxInspectorRevoke;
    private ADXRibbonButton adxInspectorExpire;
    private ADXRibbonButton adxInspectorForward;    

    internal ADXRibbonTab adxExplorerInlineResponseTab;
    private ADXRibbonGroup  adxRibbonGroupTorletra;
    private ADXRibbonButton adxTorletraInlineSendSecureToggle;
    private ADXRibbonButton adxPersonalIntroInlineRibbonButton;
    private ADXRibbonButton adxExplorerComposeForwardInlineToggle;
    private ADXRibbonButton adxExplorerComposeExpirationToggle;
    private ADXRibbonButton adxOptions;

    /// <summary>
    /// The four image lists are named by Office UI generation and size.
    /// </summary>
    private System.Windows.Forms.ImageList imageListForO2013_32;
    private System.Windows.Forms.ImageList imageListForO2013_16;
    private System.Windows.Forms.ImageList imageListForO2010_32;
    private System.Windows.Forms.ImageList imageListForO2010_16;
    private ADXRibbonButton adxInspectorComposeOneClick;
    private ADXRibbonButton adxInspectorOneClick;
    private ADXRibbonButton adxExplorerOneClick;
    private ADXRibbonButton adxExplorerComposeOneClick;
    private AddinExpress.OL.ADXOlFormsCollectionItem adxExplorerSearchFormsCollection;
    private ADXRibbonButton adxInspectorComposeWatermarkedPdfs;
    private ADXRibbonButton adxInspectorWatermarkedPdfs;
    private ADXRibbonButton adxExplorerWatermarkedPdfs;
    private ADXRibbonButton adxExplorerComposeWatermarkedPdfs;
    private ADXRibbonButton adxInspectorComposeExpandedWatermark;
    private ADXRibbonButton adxInspectorExpandedWatermark;
    private ADXRibbonButton adxExplorerExpandedWatermark;
    private ADXRibbonButton adxExplorerComposeExpandedWatermark;
    private ADXRibbonButton adxInspectorComposePfp;
    private ADXRibbonButton adxInspectorPfp;
    private ADXRibbonButton adxExplorerComposePfp;
    private ADXRibbonButton adxExplorerPfp;
    private ADXOutlookAppEvents adxOutlookEvents;

    /// <summary>
    /// Unlike the instance-level RDO session on the next line, this object is static, so every
    /// instance of the module in the process shares it.
    /// </summary>
    private static object MainThreadMapiobject;
    private Redemption.RDOSession mainThreadRdoSession;

    /// <summary>
    /// Singleton LargeAttachmentForm
    /// </summary>
    public Forms.LargeAttachment.TorletraLargeAttachmentForm LargeAttachmentForm = null;

    /// <summary>
    /// A System.Threading.Timer runs its callback on a thread-pool thread, not on Outlook's UI
    /// thread.
    /// </summary>
    private System.Threading.Timer selectionChangeDelayTimer;
    private Forms.LogMonitor.LogMonitorForm _logMonitorForm;
    /// <summary>
    /// Cancelling this source signals every token taken from it at once.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource;

    private ILogger _log;
    private Outlook.Inspectors _inspectors;
    private Outlook.Explorers _explorers;
    private float _dpi;
    /// <summary>
    /// Volatile makes each write visible to other threads' next read, but a separate check-then-set
    /// on these flags is not atomic.
    /// </summary>
    public volatile bool IsAddinInitializeRunning = false;
    public volatile bool IsInitializeTorletraRunning = false;
    private volatile bool showingUpdatesDialog;
    /// <summary>
    /// This counter is a plain long, not volatile.
    /// </summary>
    private long _updateExplorerFormsCallCount = 0;
    private volatile bool _olExplorerFormVisible = false;
    public volatile bool IsSyncing = false;
    /// <summary>
    /// This field has no initializer, so until assigned it holds the enum's zero value.
    /// </summary>
    public ComposeType NextComposeType;
    #endregion
  }
}
