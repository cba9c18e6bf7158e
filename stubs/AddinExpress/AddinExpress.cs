// Stand-in for Add-in Express (AddinExpress.MSO / AddinExpress.OL, not served): the add-in module,
// ribbon components, Outlook events component and forms manager the add-in uses. The host side
// (stubs/OutlookHost) drives them through the Raise*/Click/Execute/Query*/CreateForms calls, as
// the real library does from Office's callbacks.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;

namespace AddinExpress.MSO
{
    public delegate void ADXEvents_EventHandler(object sender, EventArgs e);
    public delegate void ADXError_EventHandler(ADXErrorEventArgs e);
    public delegate void ADXSendMessage_EventHandler(object sender, ADXSendMessageEventArgs e);
    public delegate void ADXKeyDown_EventHandler(object sender, ADXKeyDownEventArgs e);
    public delegate void ADXRibbonBeforeLoad_EventHandler(object sender, ADXRibbonBeforeLoadEventArgs e);
    public delegate void ADXRibbonPropertyChanging_EventHandler(object sender, ADXRibbonPropertyChangingEventArgs e);
    public delegate void ADXRibbonOnAction_EventHandler(object sender, IRibbonControl control, bool pressed);
    public delegate void ADXRibbonCommand_EventHandler(object sender, IRibbonControl control, bool pressed, ADXCancelEventArgs e);
    public delegate void ADXBackstage_EventHandler(object sender, object context);
    public delegate void ADXOlExplorer_EventHandler(object sender, object explorer);
    public delegate void ADXOlSyncObjectStart_EventHandler(object sender, object syncObject);
    public delegate void ADXOlSyncObjectEnd_EventHandler(object sender, object syncObject);
    public delegate void ADXOlSyncObjectError_EventHandler(object sender, object syncObject, int code, string description);
    public delegate void ADXOlSyncObjectProgress_EventHandler(object sender, object syncObject, ADXOlSyncState state, string description, int value, int max);

    /// <summary>A window Office hands out as the parent of dialogs.</summary>
    public interface IOLEWindow
    {
        IntPtr GetWindow();
    }

    /// <summary>The ribbon control a callback is about, with the window (Explorer or Inspector) it sits in.</summary>
    public interface IRibbonControl
    {
        string Id { get; }
        object Context { get; }
    }

    public class ADXAddinModule : Component
    {
        private readonly Control _messageWindow;

        public ADXAddinModule()
        {
            CurrentInstance = this;
            // Messages are posted to the thread that built the module, as to Add-in Express's
            // hidden window.
            _messageWindow = new Control();
            _messageWindow.CreateControl();
        }

        public static ADXAddinModule CurrentInstance { get; private set; }

        /// <summary>The Outlook application; setting it connects the module's Outlook events components.</summary>
        public object HostApplication
        {
            get => _hostApplication;
            set
            {
                _hostApplication = value;
                foreach (var events in (GetContainer()?.Components.OfType<ADXOutlookAppEvents>() ?? Enumerable.Empty<ADXOutlookAppEvents>()))
                    events.Connect(value as Microsoft.Office.Interop.Outlook.Application);
            }
        }

        private object _hostApplication;
        public int HostMajorVersion { get; set; }
        public string HostVersion { get; set; }
        public string AddinName { get; set; }
        public bool HandleShortcuts { get; set; }
        public ADXOfficeHostApp SupportedApps { get; set; }
        public bool RegisterForAllUsers { get; set; }

        public virtual IContainer GetContainer() => Container;

        /// <summary>
        /// Empty in this stub, so nothing is registered; Add-in Express's ADXRegister writes the
        /// add-in's registration for Office into the registry.
        /// </summary>
        public static void ADXRegister(Type t)
        {
        }

        /// <summary>
        /// Also empty here, whereas Add-in Express removes that registration.
        /// </summary>
        public static void ADXUnregister(Type t)
        {
        }

        public event ADXEvents_EventHandler AddinInitialize;
        public event ADXEvents_EventHandler AddinStartupComplete;
        public event ADXEvents_EventHandler AddinBeginShutdown;
        public event ADXError_EventHandler OnError;
        public event ADXSendMessage_EventHandler OnSendMessage;
        public event ADXKeyDown_EventHandler OnKeyDown;
        public event ADXRibbonBeforeLoad_EventHandler OnRibbonBeforeLoad;

        /// <summary>Posts a message to the module's thread, where it raises OnSendMessage.</summary>
        public void SendMessage(int message) => SendMessage(message, IntPtr.Zero, IntPtr.Zero);

        public void SendMessage(int message, IntPtr wParam, IntPtr lParam)
        {
            _messageWindow.BeginInvoke(new System.Action(() =>
                OnSendMessage?.Invoke(this, new ADXSendMessageEventArgs(message, wParam, lParam))));
        }

        // Raised by the host, as Office raises them.
        public void RaiseAddinInitialize() => AddinInitialize?.Invoke(this, EventArgs.Empty);
        public void RaiseAddinStartupComplete() => AddinStartupComplete?.Invoke(this, EventArgs.Empty);
        public void RaiseAddinBeginShutdown() => AddinBeginShutdown?.Invoke(this, EventArgs.Empty);

        public bool RaiseError(System.Exception error)
        {
            var e = new ADXErrorEventArgs(error);
            OnError?.Invoke(e);
            return e.Handled;
        }

        /// <summary>
        /// This stub raises OnKeyDown whether or not HandleShortcuts is set; Add-in Express fires
        /// OnKeyDown only when HandleShortcuts is true.
        /// </summary>
        public bool RaiseKeyDown(int virtualKey)
        {
            var e = new ADXKeyDownEventArgs(virtualKey);
            OnKeyDown?.Invoke(this, e);
            return e.Handled;
        }

        public string RaiseRibbonBeforeLoad(string ribbonId, string xml)
        {
            var e = new ADXRibbonBeforeLoadEventArgs(ribbonId) { Xml = xml };
            OnRibbonBeforeLoad?.Invoke(this, e);
            return e.Xml;
        }
    }

    public class ADXErrorEventArgs : EventArgs
    {
        public ADXErrorEventArgs(System.Exception error) { ADXError = error; }
        public System.Exception ADXError { get; }
        public bool Handled { get; set; }
    }

    public class ADXSendMessageEventArgs : EventArgs
    {
        public ADXSendMessageEventArgs(int message, IntPtr wParam, IntPtr lParam)
        {
            Message = message;
            WParam = wParam;
            LParam = lParam;
        }

        public int Message { get; }
        public IntPtr WParam { get; }
        public IntPtr LParam { get; }
    }

    public class ADXKeyDownEventArgs : EventArgs
    {
        public ADXKeyDownEventArgs(int virtualKey) { VirtualKey = virtualKey; }
        public int VirtualKey { get; }
        public bool Handled { get; set; }
    }

    public class ADXRibbonBeforeLoadEventArgs : EventArgs
    {
        public ADXRibbonBeforeLoadEventArgs(string ribbonId) { RibbonId = ribbonId; }
        public string RibbonId { get; }
        public string Xml { get; set; }
    }

    public class ADXCancelEventArgs : CancelEventArgs
    {
    }

    public class ADXRibbonPropertyChangingEventArgs : EventArgs
    {
        public ADXRibbonPropertyChangingEventArgs(ADXRibbonControlPropertyType propertyType, object value, object context)
        {
            PropertyType = propertyType;
            Value = value;
            Context = context;
        }

        public ADXRibbonControlPropertyType PropertyType { get; }
        public object Value { get; set; }
        public object Context { get; }
    }

    /// <summary>A control as Office's callbacks see it.</summary>
    public class RibbonControlContext : IRibbonControl
    {
        public RibbonControlContext(string id, object context)
        {
            Id = id;
            Context = context;
        }

        public string Id { get; }
        public object Context { get; }
    }

    public class ADXRibbonCustomControl : Component
    {
        public ADXRibbonCustomControl() { }
        public ADXRibbonCustomControl(IContainer container) { container?.Add(this); }

        public string Id { get; set; }
        public string IdMso { get; set; }
        public string Caption { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public ADXRibbons Ribbons { get; set; }
        public string KeyTip { get; set; }

        public event ADXRibbonPropertyChanging_EventHandler PropertyChanging;

        /// <summary>Raised when the add-in asks for its properties to be queried again.</summary>
        public event EventHandler Invalidated;

        public void Invalidate() => Invalidated?.Invoke(this, EventArgs.Empty);

        /// <summary>Asks the add-in for a property in a window, as an Office get* callback does.</summary>
        public object QueryProperty(ADXRibbonControlPropertyType propertyType, object value, object context)
        {
            var e = new ADXRibbonPropertyChangingEventArgs(propertyType, value, context);
            PropertyChanging?.Invoke(this, e);
            return e.Value;
        }
    }

    public class ADXRibbonControlCollection : Collection<ADXRibbonCustomControl>
    {
    }

    public class ADXRibbonTab : ADXRibbonCustomControl
    {
        public ADXRibbonTab(IContainer container) : base(container) { }
        public string Context { get; set; }
        public ADXRibbonControlCollection Controls { get; } = new ADXRibbonControlCollection();
    }

    public class ADXRibbonGroup : ADXRibbonCustomControl
    {
        public ADXRibbonGroup(IContainer container) : base(container) { }
        public ADXRibbonControlCollection Controls { get; } = new ADXRibbonControlCollection();
        public Color ImageTransparentColor { get; set; }
        public string InsertBeforeIdMso { get; set; }
    }

    public class ADXRibbonButton : ADXRibbonCustomControl
    {
        public ADXRibbonButton(IContainer container) : base(container) { }
        public int Image { get; set; } = -1;
        public ImageList ImageList { get; set; }
        public Color ImageTransparentColor { get; set; }
        public string ScreenTip { get; set; }
        public string SuperTip { get; set; }
        public bool ShowCaption { get; set; } = true;
        public ADXRibbonXControlSize Size { get; set; }
        public bool ToggleButton { get; set; }
        public bool Pressed { get; set; }

        public event ADXRibbonOnAction_EventHandler OnClick;

        /// <summary>A click in a window; a toggle button flips its pressed state first.</summary>
        public void Click(object context)
        {
            if (ToggleButton) Pressed = !Pressed;
            OnClick?.Invoke(this, new RibbonControlContext(Id, context), Pressed);
        }
    }

    public class ADXRibbonCommand : ADXRibbonCustomControl
    {
        public ADXRibbonCommand(IContainer container) : base(container) { }
        public object Tag { get; set; }

        public event ADXRibbonCommand_EventHandler OnAction;

        /// <summary>Runs the built-in command in a window; returns true when the add-in cancelled it.</summary>
        public bool Execute(object context, bool pressed = false)
        {
            var e = new ADXCancelEventArgs();
            OnAction?.Invoke(this, new RibbonControlContext(IdMso, context), pressed, e);
            return e.Cancel;
        }
    }

    public class ADXBackstageView : ADXRibbonCustomControl
    {
        public ADXBackstageView(IContainer container) : base(container) { }

        public event ADXBackstage_EventHandler OnHide;

        public void Hide(object context) => OnHide?.Invoke(this, context);
    }

    /// <summary>Outlook application events as Add-in Express relays them.</summary>
    public class ADXOutlookAppEvents : Component
    {
        public ADXOutlookAppEvents(IContainer container) { container?.Add(this); }

        public HandledOutlookEvents HandleEvents { get; set; }

        public event ADXOlExplorer_EventHandler ExplorerSelectionChange;
        public event ADXOlSyncObjectStart_EventHandler SyncStart;
        public event ADXOlSyncObjectEnd_EventHandler SyncEnd;
        public event ADXOlSyncObjectError_EventHandler SyncError;
        public event ADXOlSyncObjectProgress_EventHandler SyncProgress;

        /// <summary>Relays the selection changes of every explorer, present and to come.</summary>
        internal void Connect(Microsoft.Office.Interop.Outlook.Application application)
        {
            if (application == null) return;
            foreach (Explorer explorer in application.Explorers) Watch(explorer);
            application.Explorers.NewExplorer += Watch;
        }

        private void Watch(Explorer explorer)
        {
            ((ExplorerEvents_10_Event)explorer).SelectionChange += () => ExplorerSelectionChange?.Invoke(this, explorer);
        }

        public void RaiseSyncStart(object syncObject) => SyncStart?.Invoke(this, syncObject);
        public void RaiseSyncEnd(object syncObject) => SyncEnd?.Invoke(this, syncObject);
        public void RaiseSyncError(object syncObject, int code, string description) => SyncError?.Invoke(this, syncObject, code, description);
        public void RaiseSyncProgress(object syncObject, ADXOlSyncState state, string description, int value, int max) => SyncProgress?.Invoke(this, syncObject, state, description, value, max);

        public class HandledOutlookEvents
        {
            public HandledOutlookEvents(bool applicationEvents, bool explorerEvents)
            {
                ApplicationEvents = applicationEvents;
                ExplorerEvents = explorerEvents;
            }

            public bool ApplicationEvents { get; }
            public bool ExplorerEvents { get; }
        }
    }

    [Flags]
    public enum ADXRibbons
    {
        msrOutlookMailRead = 1,
        msrOutlookMailCompose = 2,
        msrOutlookExplorer = 4
    }

    public enum ADXRibbonXControlSize { ADXRibbonXControlSizeRegular, ADXRibbonXControlSizeLarge }
    public enum ADXOfficeHostApp { ohaOutlook = 16 }
    public enum ADXOlSyncState { Started, InProgress, Finished }

    /// <summary>Every member is distinct: handlers switch on both names of a property.</summary>
    public enum ADXRibbonControlPropertyType
    {
        Caption, Label, Image, GlyphBitmap, ImageResource, Enabled, Visible, Pressed, Checked, ScreenTip, SuperTip,
        rcpChecked, rcpEnabled, rcpImage, rcpLabel, rcpScreenTip, rcpSuperTip, rcpVisible,
        rcptEnabled, rcptImage, rcptLabel, rcptPressed, rcptScreenTip, rcptSuperTip, rcptVisible
    }
}

namespace AddinExpress.OL
{
    using AddinExpress.MSO;

    public class BeforeFormInstanceCreateEventArgs : EventArgs
    {
        public BeforeFormInstanceCreateEventArgs(Type formClassType) { FormClassType = formClassType; }
        public Type FormClassType { get; }
        public bool Cancel { get; set; }
    }

    /// <summary>Creates the add-in's panes (ADXOlForm subclasses named by FormClassName) in Outlook windows.</summary>
    public class ADXOlFormsManager : Component
    {
        private ADXAddinModule _owner;

        public ADXOlFormsManager(IContainer container) { container?.Add(this); }

        public delegate void BeforeFormInstanceCreate_EventHandler(object sender, BeforeFormInstanceCreateEventArgs e);

        public event BeforeFormInstanceCreate_EventHandler ADXBeforeFormInstanceCreate;

        public ADXOlFormsCollection Items { get; } = new ADXOlFormsCollection();

        /// <summary>The panes that could not be created, with why.</summary>
        public List<string> Failures { get; } = new List<string>();

        public void SetOwner(ADXAddinModule owner) => _owner = owner;

        /// <summary>Creates each item's form for an explorer or inspector, unless the add-in cancels it.</summary>
        public IList<ADXOlForm> CreateForms(object explorerOrInspector)
        {
            var created = new List<ADXOlForm>();
            foreach (var item in Items)
            {
                var inspector = explorerOrInspector is Inspector;
                // Only the item-type fields and FormClassName decide which panes are built in this
                // stub. Add-in Express also uses InspectorMode to choose read or compose
                // inspectors, and ExplorerLayout or InspectorLayout to place the pane. This stub
                // stores those properties but never reads them.
                if (inspector ? item.InspectorItemTypes == 0 : item.ExplorerItemTypes == 0) continue;
                var type = _owner?.GetType().Assembly.GetType(item.FormClassName) ?? Type.GetType(item.FormClassName);
                if (type == null) continue;
                var e = new BeforeFormInstanceCreateEventArgs(type);
                ADXBeforeFormInstanceCreate?.Invoke(this, e);
                if (e.Cancel) continue;
                ADXOlForm form;
                try
                {
                    form = (ADXOlForm)Activator.CreateInstance(type);
                }
                catch (System.Exception ex) when (ex is System.Reflection.TargetInvocationException || ex is TypeLoadException)
                {
                    // A pane whose class can't be built is left out, as Add-in Express does.
                    Failures.Add(item.FormClassName + ": " + (ex.InnerException ?? ex).Message);
                    continue;
                }
                if (inspector) form.InspectorObj = explorerOrInspector; else form.ExplorerObj = explorerOrInspector;
                item.Add(form);
                created.Add(form);
            }
            return created;
        }
    }

    public class ADXOlFormsCollection : Collection<ADXOlFormsCollectionItem>
    {
    }

    public class ADXOlFormsCollectionItem : Component
    {
        private readonly List<ADXOlForm> _forms = new List<ADXOlForm>();

        public ADXOlFormsCollectionItem() { }
        public ADXOlFormsCollectionItem(IContainer container) { container?.Add(this); }

        public ADXOlCachingStrategy Cached { get; set; }
        public ADXOlExplorerAllowedDropRegions ExplorerAllowedDropRegions { get; set; }
        public ADXOlExplorerItemTypes ExplorerItemTypes { get; set; }
        public ADXOlExplorerLayout ExplorerLayout { get; set; }
        public string FormClassName { get; set; }
        public ADXOlInspectorItemTypes InspectorItemTypes { get; set; }
        public ADXOlInspectorLayout InspectorLayout { get; set; }
        public ADXOlInspectorMode InspectorMode { get; set; }
        public bool IsHiddenStateAllowed { get; set; }
        public bool IsMinimizedStateAllowed { get; set; }
        public ADXRegionBorderStyle RegionBorder { get; set; }
        public ADXOlSplitterBehavior Splitter { get; set; }

        public int FormInstanceCount => _forms.Count(f => !f.IsDisposed);
        public ADXOlForm FormInstances(int index) => _forms.Where(f => !f.IsDisposed).ElementAt(index);

        /// <summary>The form of the active window: the last one shown that is still open.</summary>
        public ADXOlForm GetCurrentForm() => _forms.LastOrDefault(f => !f.IsDisposed && f.Active) ?? _forms.LastOrDefault(f => !f.IsDisposed);

        internal void Add(ADXOlForm form) => _forms.Add(form);
    }

    /// <summary>A pane docked in an Outlook window.</summary>
    public class ADXOlForm : Form, IOLEWindow
    {
        public object ExplorerObj { get; set; }
        public object InspectorObj { get; set; }
        public bool Active => Visible && (ContainsFocus || Form.ActiveForm == this || Form.ActiveForm == Owner);

        public IntPtr GetWindow() => Handle;

        /// <summary>Hands the region back to Outlook's own pane.</summary>
        public void ActivateStandardPane() => Hide();

        protected virtual bool IsSubstRegion() => false;
    }

    public enum ADXOlCachingStrategy { None, OneInstanceForAllFolders, NewInstanceForEachFolder }
    public enum ADXOlExplorerItemTypes { olMailItem = 1 }
    public enum ADXOlExplorerLayout { Unknown, DockRight, TopSubpane }
    [Flags] public enum ADXOlExplorerAllowedDropRegions { TopSubpane = 1, BottomSubpane = 2 }
    public enum ADXRegionBorderStyle { None, Single }
    public enum ADXOlInspectorItemTypes { olMail = 1 }
    public enum ADXOlInspectorLayout { Unknown, DockTop }
    public enum ADXOlInspectorMode { Read = 1, Compose = 2 }
    public enum ADXOlSplitterBehavior { None, Standard }
}
