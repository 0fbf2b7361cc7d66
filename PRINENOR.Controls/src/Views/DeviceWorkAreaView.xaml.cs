/*
 * Hosts a device's work area as a WPF user control that acts as its own binding source, exposing a
 * data-set list and selected item through a privately stored PropertyChanged handler. The
 * injecting constructor subscribes to an aggregated update event, resolves the SQL database from
 * the container, and keeps the widget holder's width matched to the dock panel whenever display
 * settings change while the control is loaded. CreateContextMenuForProfileButtons builds the
 * upload and diagnostic context menus from the device model, protocol and connection type. It
 * consults CheckFSTImplementation, which reads revision values from the device at most once per
 * control and caches whether FST is supported.
 */
#region

using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using DPI;
using DPI.Controls;
using DPI.Data;
using DPI.Network;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using Microsoft.Win32;
using PRINENOR.Controls.Events;
using VA.Database;

#endregion

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for DeviceWorkAreaView.xaml
    /// </summary>
    public partial class DeviceWorkAreaView : UserControl, IDisposable, INotifyPropertyChanged
    {
        #region Member Variables

        /// <summary>
        /// Backing value for SelectedDataSetItem, mirrored into the cmbDataSets combo box whenever
        /// it changes.
        /// </summary>
        private DataSetValue _SelectedDataSetItem;
        private ObservableCollection<DataSetValue> _DataSetCollection;
        /// <summary>
        /// Holds every PropertyChanged subscriber; the event's custom add and remove accessors
        /// combine into and remove from this delegate.
        /// </summary>
        private PropertyChangedEventHandler _Handler;
        private bool _HandleSelection = true;
        private bool _IsFirstTimeLoaded = true;

        private SQLDatabase _Database;
        private IDPIContainer _UnityContainer;
        private IEventAggregator _EventAggregator;
        private WidgetController _WidgetController;
        private UpdateControlEvent _UpdateControlEvent;
        private BackgroundWorker _WorkerThread;

        MenuItem ClickedMenu = new MenuItem();
        private bool _IsNewDataSet;
        private bool _IsLastSavedDataSet;
        private bool IsResetOperation;
        private VAStaticGraphControl _GraphControl;
        private TableLayoutControl _DataPointsTable;
        private TableLayoutControl _OpenDataPointsTable;
        private TableLayoutControl _CloseDataPointsTable;
        private TableLayoutControl _InformationTable;
        private VAProgressWindow _ProgressWindow;
        /// <summary>
        /// Only ever set to true, by CheckFSTImplementation; it starts false and nothing here
        /// clears it.
        /// </summary>
        private bool _isFSTImplementedInTEC2Model500;
        /// <summary>
        /// Guards CheckFSTImplementation so the device revision is read once; this is a separate
        /// field from _IsFirstTimeLoaded.
        /// </summary>
        private bool isFirstTimeLoaded = false;
        private string _BeforeCurveNumberString = string.Empty;
        private string _AfterCurveNumberString = string.Empty;        
        private bool IsDiagnosePSTClicked;
        private bool IsDiagnoseFSTClicked;
        private bool _IsSelfCalibrationConditionMet = false;
        private DataItemCollection _BindableCollection;
        private int _IndexOfAt;
        private int _IndexOfCurve;
        /// <summary>
        /// Kept in a field so the same delegate instance can be detached from the static
        /// SystemEvents event on reload and unload.
        /// </summary>
        private EventHandler _DisplaySettingsChangedHandler;
        #endregion

        #region Constructor

        public DeviceWorkAreaView()
        {
            InitializeComponent();
            // Starts as an empty string so the property is never null right after construction.
            LoadedWidgetSetName = string.Empty;
            KeyboardNavigation.SetTabNavigation(this, KeyboardNavigationMode.Continue);
            // Makes XAML bindings resolve against this control's own properties, such as
            // DataSetCollection and SelectedDataSetItem.
            DataContext = this;
        }

        /// <summary>
        /// Chained to the parameterless constructor so InitializeComponent has created the named
        /// elements before any handlers are wired.
        /// </summary>
        public DeviceWorkAreaView(IDPIContainer unityContainer, IEventAggregator eventAggregator)
            : this()
        {
            _UnityContainer = unityContainer;
            _EventAggregator = eventAggregator;
            _UpdateControlEvent = _EventAggregator.GetEvent<UpdateControlEvent>();
            // GetEvent may yield null, and subscribing is skipped in that case.
            if (_UpdateControlEvent != null)
            {
                _UpdateControlEvent.Subscribe(UpdateEvent);
            }

            _Database = unityContainer.Resolve<SQLDatabase>();
            // Effects devices when their resolution changes:

            _DisplaySettingsChangedHandler = (o, e) =>
            {
                // When ActualWidth is 0 (for example, not yet laid out), the widget holder width
                // is left as it is.
                if (ActualWidth > 0)
                {
                    WidgetHolder.Width = dckPanel.ActualWidth;
                }
            };
            Loaded += (o, e) =>
            {
                // Removing the handler before adding it keeps repeated Loaded events from
                // registering it twice; SystemEvents is static and keeps a reference to its
                // handlers, so Unloaded detaches it as well.
                SystemEvents.DisplaySettingsChanged -= _DisplaySettingsChangedHandler;
                SystemEvents.DisplaySettingsChanged += _DisplaySettingsChangedHandler;
            };
            Unloaded += (o, e) => SystemEvents.DisplaySettingsChanged -= _DisplaySettingsChangedHandler;
        }

        #endregion Constructor

        #region Properties

        public DeviceUI Device { get; set; }
        public string LoadedWidgetSetName { get; set; }

        public DataSetValue SelectedDataSetItem
        {
            get { return _SelectedDataSetItem; }
            set
            {
                // The combo box is updated only on a real change, but PropertyChanged is raised on
                // every set, even when the same value is assigned.
                if (_SelectedDataSetItem != value)
                {
                    _SelectedDataSetItem = value;
                    cmbDataSets.SelectedItem = value;
                }

                OnPropertyChanged("SelectedDataSetItem");
            }
        }

        public int PSTExecutionStatus { get; set; }

        #endregion Properties

        #region List

        public ObservableCollection<DataSetValue> DataSetCollection
        {
            get { return _DataSetCollection; }
            set
            {
                _DataSetCollection = value;
                OnPropertyChanged("DataSetCollection");
            }
        }

        #endregion List

        #region INotifyPropertyChanged

        /// <summary>
        /// Explicit accessors store subscribers in _Handler, which OnPropertyChanged invokes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                _Handler += value;
            }
            remove
            {
                _Handler -= value;
            }
        }

        protected void OnPropertyChanged(String info)
        {
            if (_Handler != null)
            {
                _Handler(this, new PropertyChangedEventArgs(info));
            }
        }

        protected LaunchDeviceViewEvent _LaunchDeviceViewEvent { get; set; }

        /// <summary>
        /// Picks menus by model. The models XTE3000, ICON3000, ICON2000, EFS and F01 get diagnostic
        /// menus only. All other models also get an archive-upload menu on UploadArchiveButton. For
        /// example, an ICON3000 using HART gets the two PST entries (baseline, normal) on
        /// StartDiagnosticsXTERS232Button and returns early. An M2CP outside the
        /// PressureProfileWidget set, with no database node selected, gets PST and FST upload
        /// entries plus DiagnosePST and DiagnoseFST.
        /// </summary>
        void CreateContextMenuForProfileButtons()
        {
            try
            {
                // Device is cast to the Device type to reach Identity and ResourceProvider; any
                // exception in this method is logged and not rethrown, so a partly built menu can
                // remain.
                if (!((Device)Device).Identity.DeviceModel.Equals("XTE3000") && !((Device)Device).Identity.DeviceModel.Equals("ICON3000") && !((Device)Device).Identity.DeviceModel.Equals("ICON2000")
                    && !((Device)Device).Identity.DeviceModel.Equals("EFS") && !((Device)Device).Identity.DeviceModel.Equals("F01"))
                {
                    UploadArchiveButton.ContextMenu = new System.Windows.Controls.ContextMenu();
                    MenuItem archiveItems = new MenuItem();
                    archiveItems.Name = "LoadArchievedPSTProfile";
                    archiveItems.Header = ((Device)Device).ResourceProvider.GetString("res_UploadPSTArchiveProfile");
                    archiveItems.Click += LoadArchievedPSTMenu_Click;
                    UploadArchiveButton.ContextMenu.Items.Add(archiveItems);
                    // The FST upload entry is offered only outside the PressureProfileWidget set
                    // and when no database node is selected, since only then is FST support
                    // checked here.
                    if (!Device.WidgetSetName.Equals("PressureProfileWidget") && !(Device.IsDataBaseNodeSelected))
                    {
                        CheckFSTImplementation();
                        if (_isFSTImplementedInTEC2Model500)
                        {
                            MenuItem fstItem = new MenuItem();
                            fstItem.Name = "LoadArchievedFSTProfile";
                            fstItem.Header = ((Device)Device).ResourceProvider.GetString("res_UploadFSTArchiveProfile");
                            fstItem.Click += LoadArchievedFSTMenu_Click;
                            UploadArchiveButton.ContextMenu.Items.Add(fstItem);
                        }
                    }
                }
                if (((Device)Device).Identity.DeviceModel.Equals("XTE3000") || ((Device)Device).Identity.DeviceModel.Equals("ICON3000") || ((Device)Device).Identity.DeviceModel.Equals("ICON2000")
                    || ((Device)Device).Identity.DeviceModel.Equals("EFS") || ((Device)Device).Identity.DeviceModel.Equals("F01"))
                {
                    // Among the listed models, RTSACP, HART and Modbus protocols and the Bluetooth
                    // serial connection use the separate XTERS232 button with baseline and normal
                    // PST choices.
                    if (((Device)Device).Identity.ProtocolType.Equals(ProtocolType.RTSACP.ToString()) || ((Device)Device).Identity.ConnectionType == "dpi.xters232.serial.bluetooth"
                    || ((Device)Device).Identity.ProtocolType.Equals("HART") || ((Device)Device).Identity.ProtocolType.Equals("Modbus"))
                    {
                        StartDiagnosticsXTERS232Button.ContextMenu = new System.Windows.Controls.ContextMenu();
                        MenuItem baseLinePST = new MenuItem();
                        baseLinePST.Name = "PST_BaseLine";
                        baseLinePST.Header = ((Device)Device).ResourceProvider.GetString("res_DiagnosePSTBaseline");
                        baseLinePST.Click += XTERS232DiagnosePST_Click;
                        StartDiagnosticsXTERS232Button.ContextMenu.Items.Add(baseLinePST);
                        MenuItem normalPST = new MenuItem();
                        normalPST.Name = "PST_Normal";
                        normalPST.Header = ((Device)Device).ResourceProvider.GetString("res_DiagnosePSTNormal");
                        normalPST.Click += XTERS232DiagnosePST_Click;
                        StartDiagnosticsXTERS232Button.ContextMenu.Items.Add(normalPST);
                        // Returning here skips the FST diagnostic entry added below.
                        return;
                    }
                    else
                    {
                        // Other protocols on the listed models fall back to the single DiagnosePST
                        // entry on the standard button.
                        StartDiagnosticsButton.ContextMenu = new System.Windows.Controls.ContextMenu();
                        MenuItem pstItem = new MenuItem();
                        pstItem.Name = "DiagnosePST";
                        pstItem.Header = ((Device)Device).ResourceProvider.GetString("res_DiagnosePST");
                        pstItem.Click += DiagnosePSTProfile_Click;
                        StartDiagnosticsButton.ContextMenu.Items.Add(pstItem);
                    }
                }
                else
                {
                    StartDiagnosticsButton.ContextMenu = new System.Windows.Controls.ContextMenu();
                    MenuItem pstItem = new MenuItem();
                    pstItem.Name = "DiagnosePST";
                    pstItem.Header = ((Device)Device).ResourceProvider.GetString("res_DiagnosePST");
                    pstItem.Click += DiagnosePSTProfile_Click;
                    StartDiagnosticsButton.ContextMenu.Items.Add(pstItem);
                }
                // Reads the cached flag as currently set; for the listed models
                // CheckFSTImplementation is not called in this method, so it holds whatever an
                // earlier call left (false by default).
                if (!Device.WidgetSetName.Equals("PressureProfileWidget") && _isFSTImplementedInTEC2Model500)
                {
                    MenuItem fstItem = new MenuItem();
                    fstItem.Name = "DiagnoseFST";
                    fstItem.Header = ((Device)Device).ResourceProvider.GetString("res_DiagnoseFST");
                    fstItem.Click += DiagnoseFSTProfile_Click;
                    StartDiagnosticsButton.ContextMenu.Items.Add(fstItem);
                }
            }
            catch (Exception ex)
            {
                // The log source is built as assembly name, declaring type and method name,
                // together with the current thread id.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised while creating context menu for profile buttons.", ex);
            }
        }

        /// <summary>
        /// Decides FST support from the device's revision values, read as major, minor and patch.
        /// M2CP is always supported. Otherwise 1.0.5 and above, 1.1 and above, or major 2 and above
        /// count as supported. So 1.0.4 and 0.9 leave the flag false, and the patch value is read
        /// only when the major is 1 and the minor is 0.
        /// </summary>
        void CheckFSTImplementation()
        {
            if (!isFirstTimeLoaded)
            {
                object ccmMajorRevision = null;
                if (((Device)Device).Identity.DeviceModel.Equals("M2CP"))
                {
                    _isFSTImplementedInTEC2Model500 = true;
                    // This path returns before isFirstTimeLoaded is set, so later calls for M2CP
                    // re-enter and simply set the flag true again.
                    return;
                }
                else
                {
                    // Values come back as objects; Convert.ToInt32 turns a null result into 0,
                    // which counts as not supported.
                    Device.Read("VA_CCMRevision1", out ccmMajorRevision);
                    if (Convert.ToInt32(ccmMajorRevision) == 1)
                    {
                        object ccmMinorRevision = null;
                        Device.Read("VA_CCMRevision2", out ccmMinorRevision);
                        if (Convert.ToInt32(ccmMinorRevision) == 0)
                        {
                            object ccmPatchRevision = null;
                            Device.Read("VA_CCMRevision3", out ccmPatchRevision);
                            if (Convert.ToInt32(ccmPatchRevision) >= 5)
                            {
                                _isFSTImplementedInTEC2Model500 = true;
                            }
                        }
                        else if (Convert.ToInt32(ccmMinorRevision) > 0)
                        {
                            _isFSTImplementedInTEC2Model500 = true;
                        }
                    }
                    else if (Convert.ToInt32(ccmMajorRevision) > 1)
                    {
                        _isFSTImplementedInTEC2Model500 = true;
                    }
                }
                // Marks the check done so later calls reuse the cached flag, even when it stayed
                // false.
                isFirstTimeLoaded = true;
            }
        }
        #endregion INotifyPropertyChanged
    }
}
