/*
 * Drives one connected device's screen in a WPF desktop client. It finds or creates the device's
 * work-area view in the main region, loads widgets and their controllers into that view, and
 * relays device data into those controllers and out to the rest of the UI through two
 * event-aggregator events. Device values arrive through three connection-service callbacks
 * attached in the constructor and pass through UpdateDataItemValue onto the UI thread, which also
 * refreshes identity fields and status-bar state. Many helpers do synchronous single-item reads
 * and turn raw numbers into mode strings such as VA_<name>Mode, which the Update...ActuatorMode
 * methods cut back to the bare name before publishing. The view field, WidgetSetName and
 * Controller are shared by launching, reading and status code, and InitializeUI must run before
 * any LaunchWidget call can load content.
 */
using DPI;
using DPI.Client;
using DPI.Common;
using DPI.Configuration;
using DPI.Controls;
using DPI.Core;
using DPI.Data;
using DPI.DTM;
using DPI.Localization;
using DPI.Network;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using PRINENOR.Controls.Events;
using PRINENOR.Controls.UserControls;
using PRINENOR.Controls.Views;
using VA.Database;
using ItemCollection = DPI.Data.ItemCollection;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Summary description for DeviceUI
    /// </summary>
    public class DeviceUI : ClientFDADevice, IDisposable
    {
        #region Fields

        /// <summary>
        /// Set by the first communication status that arrives while the detailed setup widget is
        /// current. From the second status on that widget, the status is passed through.
        /// SetCommunicationStatus clears the flag again once another widget set is current.
        /// </summary>
        private bool _IsSpecialRead = false;

        private IRegionManager _RegionManager = null;
        /// <summary>
        /// View that hosts this device's widgets. InitializeUI finds or creates it under the key
        /// UID + "DeviceBasePanel". Every launch and data-set helper does nothing while it is null.
        /// </summary>
        private DeviceWorkAreaView _DeviceWorkArea = null;
        /// <summary>
        /// Controller looked up for the current widget set by the two-argument LaunchWidget. The
        /// public Controller property receives the same lookup, and that property is what data
        /// updates use.
        /// </summary>
        private IWidgetController _Controller = null;

        private BackgroundWorker _WorkerThread = null;
        private VAProgressWindow _ProgressWindow = null;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Set by SetCommunicationStatus. It is false only after a BadCommunicationError status and
        /// true after any other status.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// When true, OnItemValueResultNotification goes on past its first guard even though no
        /// controller is set.
        /// </summary>
        public bool IsStopped { get; set; }

        /// <summary>
        /// Selects the branch in OnItemValueResultNotification that writes values straight into the
        /// controller's items on the calling thread. The other branch goes through
        /// UpdateDataItemValue instead.
        /// </summary>
        public bool IsBackgroundTask { get; set; }

        /// <summary>
        /// Cleared by Disconnect and whenever the monitor or valve control widget set is launched.
        /// </summary>
        public bool IsDataMonitoring { get; set; }

        public bool IsOperationCompleted { get; set; }

        public bool IsDataSetValueLoaded { get; set; }

        /// <summary>
        /// Set by OnDataReceivedEvent when the connection service reports the name
        /// IsOneTimeReadCompleted. It is cleared again when the monitor or valve control set is
        /// launched.
        /// </summary>
        public bool IsOneTimeReadCompleted { get; set; }

        /// <summary>
        /// True while the device is shown from a stored record rather than online. It suppresses
        /// the write-protect and user-level warnings, the setup-mode prompt on close and the
        /// status-bar refresh. It also makes GetPressureUnit use the cached value without a device
        /// read.
        /// </summary>
        public bool IsDataBaseNodeSelected { get; set; }

        public bool IsSaveDatasetButtonEnabled { get; set; }

        public bool IsCopyFromTag { get; set; }

        public bool IsDataSetSelected { get; set; }

        public bool IsProfileChartInitialized { get; set; }

        /// <summary>
        /// Set by OnDataReceivedEvent when the reported name is IsAutoStopAfterOneCompleRead. No
        /// code in this class clears it.
        /// </summary>
        public bool IsAutoStopAfterOneCompleRead { get; set; }

        /// <summary>
        /// Published with the ControlMode status on launch, but only for models outside the
        /// five-model exclusion list. Disposed and set to null by both dispose paths.
        /// </summary>
        public Enumeration ControlMode { get; set; }

        /// <summary>
        /// Enumeration whose items map raw actuator mode numbers to names in
        /// GetActuatorModeEnumItemName. Every launch publishes it with the ActuatorMode status, and
        /// both dispose paths dispose it.
        /// </summary>
        public Enumeration ActuatorMode { get; set; }

        public Enumeration DCMlinkRDMMode { get; set; }

        public IWidgetController Controller { get; set; }

        /// <summary>
        /// Event for widget-level notices such as tag, tree icon and identity updates. It is
        /// resolved in the constructor and set to null by both dispose paths, after which
        /// publishing through it fails.
        /// </summary>
        public UpdateControlEvent UpdateControlEvent { get; set; }

        public DateTime ProfileFormattedDateTime { get; set; }

        protected IEventAggregator _EventAggregator { get; set; }

        /// <summary>
        /// Status-bar event used for mode, type and communication notices. UpdateStatusValue and
        /// UpdateStatusUpdateEvent check it for null before publishing, but several other methods
        /// publish through it directly.
        /// </summary>
        protected StatusUpdateEvent _StatusUpdateEvent { get; set; }

        private DataSetValue _PreviousSelectedDataSetItem = null;
        /// <summary>
        /// Holds the data set that was selected before the current one. The setter only stores a
        /// reference that differs from the current one and raises no change notification.
        /// </summary>
        public DataSetValue PreviousSelectedDataSetItem
        {
            get
            {
                return _PreviousSelectedDataSetItem;
            }

            set
            {
                if (_PreviousSelectedDataSetItem != value)
                {
                    _PreviousSelectedDataSetItem = value;
                }
            }
        }

        #endregion Properties

        #region Constructor

        public DeviceUI(IDPIContainer unityContainer, IDataSource dataSource) : base(dataSource)
        {
            IsOperationCompleted = true;

            // The container must be assigned before the Resolve calls below, which read it through
            // this property. Without it, the region manager, event aggregator and network service
            // cannot be obtained.
            this.UnityContainer = unityContainer;
            this.ControlFactory = new DPI.Controls.DeviceControlFactory();

            _RegionManager = this.UnityContainer.Resolve<IRegionManager>();
            _EventAggregator = this.UnityContainer.Resolve<IEventAggregator>();

            // Both events are fetched once here and kept. Later code publishes through these
            // stored references instead of asking the aggregator again.
            UpdateControlEvent = _EventAggregator.GetEvent<UpdateControlEvent>();
            _StatusUpdateEvent = _EventAggregator.GetEvent<StatusUpdateEvent>();

            this.ConnectionService = this.UnityContainer.Resolve<INetworkService>();

            // Without a network service the three push callbacks below are never attached. Values
            // then reach this object only through explicit reads on the data source.
            if (this.ConnectionService != null)
            {
                // Subscribing ties this object to the service's lifetime until DisposeDeviceUI or
                // Dispose removes the handlers. Those removals rebuild the same delegate types
                // around the same methods.
                this.ConnectionService.OnValueChangeNotification += new ValueChangeDelegate(OnDataReceivedEvent);
                this.ConnectionService.OnClientNotification += new ClientNotificationDelegate(OnClientNotification);
                this.ConnectionService.OnItemValueResultNotification += new ItemValueResultUpdateDelegate(OnItemValueResultNotification);
            }

            // Lets the view's labels follow language changes. DisposeDeviceUI removes this
            // handler.
            this.ResourceProvider.LanguageChanged += new LanguageChangedDelegate(OnLanguageChanged);
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Finds or creates the device's work-area view in the main work area region and activates
        /// it. The view is keyed by the device UID, so each device has one view that survives
        /// widget changes. When that view last loaded a set other than WidgetSetName, it is closed,
        /// removed, disposed and replaced with a fresh one from the container. Any exception is
        /// logged and swallowed, and _DeviceWorkArea keeps whatever state the method reached.
        /// </summary>
        protected void InitializeUI()
        {
            try
            {
                if (_RegionManager == null)
                {
                    return;
                }

                // CloseWidget uses the same region name, so both methods look for the view in the
                // same place.
                IRegion deviceRegion = _RegionManager.Regions["MainWorkAreaRegion"];

                if (deviceRegion == null || DataSource == null || DataSource.Identity == null)
                {
                    return;
                }

                // The UID text plus "DeviceBasePanel" is the view key, and RemoveContentFromRegion
                // builds it the same way. Changing the key in one place only would make the other
                // miss the view.
                string deviceUID = DataSource.Identity.UID.ToString();

                _DeviceWorkArea = deviceRegion.GetView(deviceUID + "DeviceBasePanel") as DeviceWorkAreaView;

                if (_DeviceWorkArea != null)
                {
                    // A view built for another widget set is not reused. RemoveContentFromRegion
                    // removes and disposes it, the second lookup then finds nothing, and control
                    // passes to the creation step below.
                    if (WidgetSetName != _DeviceWorkArea.LoadedWidgetSetName)
                    {
                        //This code is to resolve the popup window runtime crash while host window was closed.
                        _DeviceWorkArea.CloseOpenedWindows();
                        RemoveContentFromRegion(deviceRegion);
                        _DeviceWorkArea = deviceRegion.GetView(deviceUID + "DeviceBasePanel") as DeviceWorkAreaView;
                    }
                }

                // Reached on first use, or after the old view was removed above. Resolving through
                // the container lets the view receive its own dependencies.
                if (_DeviceWorkArea == null)
                {
                    _DeviceWorkArea = UnityContainer.Resolve<PRINENOR.Controls.Views.DeviceWorkAreaView>();
                    deviceRegion.Add(_DeviceWorkArea, deviceUID + "DeviceBasePanel");
                }

                // Activation brings this device's view to the front of the shared region, whether
                // it was just created or only found.
                deviceRegion.Activate(_DeviceWorkArea);
            }
            catch (Exception exception)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + exception.Message, exception);
            }
        }

        /// <summary>
        /// Replaces the work-area content with the widget named widgetName, unless that name is
        /// already loaded, in which case it only logs. The advanced diagnostics and end-of-line
        /// tool widgets are built by hand with their own controller; all other names go through the
        /// control factory. It then applies labels, records the loaded name and publishes icon, UI
        /// and mode events. After that it looks up the controller for WidgetSetName and, for
        /// setup-type sets shown online, may show a write-protect or user-level warning. The result
        /// is true on every path, including the logged ones.
        /// </summary>
        public bool LaunchWidget(string widgetName, bool IsConfigOperation)
        {
            try
            {
                WidgetDefinition definition = DeviceConfiguration.GetWidgetDefinition(widgetName) as WidgetDefinition;

                // The name check makes a repeated launch of the same widget cheap. Disconnect
                // clears LoadedWidgetSetName so the same widget can load again after a reconnect.
                // A missing definition, or a view that InitializeUI has not created yet, also ends
                // in the log branch.
                if (definition != null && _DeviceWorkArea != null && !_DeviceWorkArea.LoadedWidgetSetName.Equals(widgetName))
                {
                    RemoveAllWidgets();
                    if (widgetName.Equals("TimestampAdvancedDiagnosticsWidget") || widgetName.Equals("PositionAdvancedDiagnosticsWidget") || widgetName.Equals("ElapsedTimeAdvancedDiagnosticsWidget"))
                    {
                        // These three diagnostics names share one widget class. Its controller is
                        // built here rather than by the factory, attached to the hosted
                        // WidgetControl, and then registered with the device through AddWidget.
                        var widget = new AdvancedDiagnosticsWidget(this.UnityContainer, _EventAggregator, this, definition, _DeviceWorkArea);
                        _DeviceWorkArea.WidgetHolder.Content = widget;

                        widget.Definition = definition;
                        widget.Device = this;
                        IWidgetController controller = new WidgetController(this);
                        controller.Definition = definition;
                        controller.Device = this;
                        controller.Widget = widget;
                        // Initialize is called only after Definition, Device and Widget have all
                        // been set on the new controller.
                        controller.Initialize();

                        (_DeviceWorkArea.WidgetHolder.Content as DPI.Controls.WidgetControl).Controller = controller;
                        AddWidget(controller);

                        // Only the definition's child at index 1 is added here as an extra tab.
                        // With one child no tab is added, and with three children only the second
                        // is added.
                        if (definition.Children.Count > 1)
                        {
                            widget.AddTabItem(definition.Children[1] as TabItemDefinition);
                        }
                    }
                    else if (widgetName.Equals("EOLToolWidget"))
                    {
                        // The end-of-line tool widget also receives the resource provider and,
                        // like the diagnostics widgets, gets a hand-built controller. This branch
                        // exists only in this overload.
                        var widget = new EOLToolWidget(this.UnityContainer, _EventAggregator, _ResourceProvider, this, definition, _DeviceWorkArea);
                        _DeviceWorkArea.WidgetHolder.Content = widget;

                        widget.Definition = definition;
                        widget.Device = this;
                        IWidgetController controller = new WidgetController(this);
                        controller.Definition = definition;
                        controller.Device = this;
                        controller.Widget = widget;
                        controller.Initialize();

                        (_DeviceWorkArea.WidgetHolder.Content as DPI.Controls.WidgetControl).Controller = controller;
                        AddWidget(controller);
                    }
                    else
                    {
                        // For every other name the factory builds the content. This method creates
                        // and registers no controller for it.
                        _DeviceWorkArea.WidgetHolder.Content = ControlFactory.CreateWidget(this.UnityContainer, this, null, definition);
                    }

                    // Device is set on the view before the first ApplyLables call. Labels are
                    // applied again at the end, once the controller for WidgetSetName has been
                    // looked up.
                    _DeviceWorkArea.Device = this;
                    _DeviceWorkArea.ApplyLables();

                    // The already-launched check at the top compares against the name recorded
                    // here.
                    _DeviceWorkArea.LoadedWidgetSetName = widgetName;
                    _DeviceWorkArea.OnContentChanged(widgetName);

                    // Asks listeners to change the icon of this device's node, which is identified
                    // by the identity UID.
                    UpdateControlEvent.Publish(new WidgetInfo()
                    {
                        EventName = "OnSelectedNodeIconUpdateEvent",
                        ObjectNode = this.Identity["UID"],
                        ObjectInfo = "MagnifireTagIcon"
                    });

                    // Broadcasts the device configuration path, marked for multiple receivers, so
                    // every subscriber refreshes its UI.
                    UpdateControlEvent.Publish(new WidgetInfo()
                    {
                        EventName = "OnUpdateUIEvent",
                        WidgetName = "OnUpdateUIEvent",
                        ObjectInfo = this.DeviceConfigurationPath,
                        PublishOwner = PublishType.Multiple
                    });

                    // A configuration operation forces WidgetSetName to the detailed setup widget
                    // before the controller lookup. The lookups and checks below then use that
                    // name rather than widgetName.
                    if (IsConfigOperation)
                    {
                        this.WidgetSetName = "DetailedSetUpWidget";
                    }

                    // The private field and the public Controller both receive the controller for
                    // WidgetSetName. That is the device's current set name and need not equal
                    // widgetName.
                    _Controller = GetWidget(WidgetSetName);

                    // The actuator mode enumeration is published for every model. The control mode
                    // one below goes out only for models outside the five-model list.
                    _StatusUpdateEvent.Publish(new StatusInfo()
                    {
                        Type = EventType.ActuatorMode,
                        ObjectValue = this.ActuatorMode,
                    });

                    if ((Identity.DeviceModel != "XTE3000") &&
                        (Identity.DeviceModel != "ICON3000") &&
                    (Identity.DeviceModel != "ICON2000") &&
                    (Identity.DeviceModel != "EFS") &&
                    (Identity.DeviceModel != "F01"))
                    {
                        _StatusUpdateEvent.Publish(new StatusInfo()
                        {
                            Type = EventType.ControlMode,
                            ObjectValue = this.ControlMode,
                        });
                    }

                    Controller = this.GetWidget(WidgetSetName);

                    // Entering the monitor or valve control set resets data monitoring and the
                    // one-time-read flag, so that a new read cycle can set them again.
                    if (WidgetSetName == "StatusMonitorWidget" || WidgetSetName == "ValveControlWidget")
                    {
                        IsDataMonitoring = IsOneTimeReadCompleted = false;
                    }

                    // For these two sets the cached software version is written into the
                    // controller's item right after the controller lookup. UpdateCacheValues does
                    // nothing while Controller is null.
                    if (WidgetSetName == "StatusMonitorWidget"
                        || WidgetSetName == "FactorySettingWidget")
                    {

                        UpdateCacheValues();
                    }
                    _DeviceWorkArea.ApplyLables();

                    // Warnings apply only online and only to the two sets that write parameters.
                    // IsFdtDpiWriteWarningDisplayed keeps the user from seeing both messages: once
                    // the write-protect message is shown, the user-level message is skipped.
                    if (!IsDataBaseNodeSelected && (WidgetSetName == "DetailedSetUpWidget"
                    || WidgetSetName == "FactorySettingWidget"))
                    {
                        bool IsFdtDpiWriteWarningDisplayed = false;
                        // One model is excluded from the write-protect check entirely. Two others
                        // are excluded only when their protocol type is the end-of-line test
                        // Modbus protocol.
                        if (Identity.DeviceModel != "RTS")
                        {
                            //This method shows a warning message if the write protection is enabled
                            //Specific check is added to not list EOL Test devices
                            if (!((Identity.DeviceModel.Equals("ICON3000") ||
                                    Identity.DeviceModel.Equals("XTE3000")) &&
                                    Identity.ProtocolType.Equals(PRINENOR.Database.ProtocolType.ModbusEOLTest.ToString())))
                            {
                                // WriteProtect is initialized with this device before its state is
                                // queried.
                                WriteProtect.Initialize(this);

                                if (WriteProtect.IsWriteEnabled())
                                {
                                    IsFdtDpiWriteWarningDisplayed = true;
                                    VAMessageBox.Show_OkHelp(ResourceProvider, "res_WriteProtectEnableMessage", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                                }
                            }
                        }

                        //Display FDT/DPI-DTM mode message
                        //Check if launched mode is a FDT/DPI-DTM and if any warning is already displayed
                        if (CurrentApplicationType.ISDTM && IsFdtDpiWriteWarningDisplayed == false &&
                            (Identity.COMDTMUserLevel == (int)FDTUserLevel.Undefined || Identity.COMDTMUserLevel == (int)FDTUserLevel.AllUsersOperator))
                        {
                            // The enum name of the current user level is inserted into the
                            // localized warning text. For example, the all-users operator level
                            // shows its enum member name.
                            string warningMessage = string.Format(ResourceProvider.GetString("res_WarningFDTUserLevelParameterWrite"), Enum.GetName(typeof(FDTUserLevel), Identity.COMDTMUserLevel));
                            VAMessageBox.Show_OkHelp(ResourceProvider, warningMessage, "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                        }
                    }
                }
                else
                {
                    // Reached when the name is already loaded, and also when the definition or the
                    // view is missing.
                    Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, string.Format("{0} widget is already launched", widgetName));
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }

            return true;
        }

        /// <summary>
        /// Loads widgetName into the work area like the two-argument overload, but without the
        /// already-loaded check, so it rebuilds the content even for the same name. It has no
        /// end-of-line tool branch and does not change WidgetSetName. It also skips the
        /// software-version cache and both warnings. Errors are logged and true is returned.
        /// </summary>
        public bool LaunchWidget(string widgetName)
        {
            try
            {
                WidgetDefinition definition = DeviceConfiguration.GetWidgetDefinition(widgetName) as WidgetDefinition;

                // Here the log branch is reached only when the definition or the view is missing.
                if (definition != null && _DeviceWorkArea != null)
                {
                    RemoveAllWidgets();
                    if (widgetName.Equals("TimestampAdvancedDiagnosticsWidget") || widgetName.Equals("PositionAdvancedDiagnosticsWidget") || widgetName.Equals("ElapsedTimeAdvancedDiagnosticsWidget"))
                    {
                        var widget = new AdvancedDiagnosticsWidget(this.UnityContainer, _EventAggregator, this, definition, _DeviceWorkArea);
                        _DeviceWorkArea.WidgetHolder.Content = widget;

                        widget.Definition = definition;
                        widget.Device = this;
                        IWidgetController controller = new WidgetController(this);
                        controller.Definition = definition;
                        controller.Device = this;
                        controller.Widget = widget;
                        controller.Initialize();

                        (_DeviceWorkArea.WidgetHolder.Content as DPI.Controls.WidgetControl).Controller = controller;
                        AddWidget(controller);

                        // Same tab handling as the other overload: only the definition's second
                        // child, if present, becomes an extra tab.
                        if (definition.Children.Count > 1)
                        {
                            widget.AddTabItem(definition.Children[1] as TabItemDefinition);
                        }
                    }
                    else
                    {
                        _DeviceWorkArea.WidgetHolder.Content = ControlFactory.CreateWidget(this.UnityContainer, this, null, definition);
                    }

                    _DeviceWorkArea.Device = this;
                    _DeviceWorkArea.ApplyLables();

                    _DeviceWorkArea.LoadedWidgetSetName = widgetName;
                    _DeviceWorkArea.OnContentChanged(widgetName);

                    UpdateControlEvent.Publish(new WidgetInfo()
                    {
                        EventName = "OnSelectedNodeIconUpdateEvent",
                        ObjectNode = this.Identity["UID"],
                        ObjectInfo = "MagnifireTagIcon"
                    });

                    UpdateControlEvent.Publish(new WidgetInfo()
                    {
                        EventName = "OnUpdateUIEvent",
                        WidgetName = "OnUpdateUIEvent",
                        ObjectInfo = this.DeviceConfigurationPath,
                        PublishOwner = PublishType.Multiple
                    });

                    _StatusUpdateEvent.Publish(new StatusInfo()
                    {
                        Type = EventType.ActuatorMode,
                        ObjectValue = this.ActuatorMode,
                    });

                    if ((Identity.DeviceModel != "XTE3000") &&
                         (Identity.DeviceModel != "ICON3000") &&
                     (Identity.DeviceModel != "ICON2000") &&
                     (Identity.DeviceModel != "EFS") &&
                     (Identity.DeviceModel != "F01"))
                    {
                        _StatusUpdateEvent.Publish(new StatusInfo()
                        {
                            Type = EventType.ControlMode,
                            ObjectValue = this.ControlMode,
                        });
                    }

                    // Controller is looked up by WidgetSetName, not by widgetName, so it follows
                    // the device's current set name.
                    Controller = this.GetWidget(WidgetSetName);

                    if (WidgetSetName == "StatusMonitorWidget" || WidgetSetName == "ValveControlWidget")
                    {
                        IsDataMonitoring = IsOneTimeReadCompleted = false;
                    }
                    _DeviceWorkArea.ApplyLables();
                }
                else
                {
                    Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, string.Format("{0} widget is already launched", widgetName));
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }

            return true;
        }

        /// <summary>
        /// Loads a widget like the one-argument LaunchWidget, with three differences. It first
        /// clears the variable collection, keeping only the communication status variable. It
        /// always builds content through the control factory. It notifies the view through
        /// OnPartialContentChanged instead of OnContentChanged. The monitoring flags are left
        /// untouched, and true is returned on every path.
        /// </summary>
        public bool LaunchPartialWidget(string widgetName)
        {
            try
            {
                // The clearing happens before the definition lookup, so the variables are dropped
                // even when the widget then fails to load.
                ClearVariableCollection();
                WidgetDefinition definition = DeviceConfiguration.GetWidgetDefinition(widgetName) as WidgetDefinition;

                if (definition != null && _DeviceWorkArea != null)
                {
                    RemoveAllWidgets();
                    // Partial content always comes from the factory, including the diagnostics
                    // names that the full launch builds by hand.
                    _DeviceWorkArea.WidgetHolder.Content = ControlFactory.CreateWidget(this.UnityContainer, this, null, definition);
                    _DeviceWorkArea.Device = this;
                    _DeviceWorkArea.ApplyLables();

                    _DeviceWorkArea.LoadedWidgetSetName = widgetName;

                    _DeviceWorkArea.OnPartialContentChanged(widgetName);

                    UpdateControlEvent.Publish(new WidgetInfo()
                    {
                        EventName = "OnSelectedNodeIconUpdateEvent",
                        ObjectNode = this.Identity["UID"],
                        ObjectInfo = "MagnifireTagIcon"
                    });

                    UpdateControlEvent.Publish(new WidgetInfo()
                    {
                        EventName = "OnUpdateUIEvent",
                        WidgetName = "OnUpdateUIEvent",
                        ObjectInfo = this.DeviceConfigurationPath,
                        PublishOwner = PublishType.Multiple
                    });

                    _StatusUpdateEvent.Publish(new StatusInfo()
                    {
                        Type = EventType.ActuatorMode,
                        ObjectValue = this.ActuatorMode,
                    });

                    if ((Identity.DeviceModel != "XTE3000") &&
                       (Identity.DeviceModel != "ICON3000") &&
                     (Identity.DeviceModel != "ICON2000") &&
                     (Identity.DeviceModel != "EFS") &&
                     (Identity.DeviceModel != "F01"))
                    {
                        _StatusUpdateEvent.Publish(new StatusInfo()
                        {
                            Type = EventType.ControlMode,
                            ObjectValue = this.ControlMode,
                        });
                    }

                    Controller = this.GetWidget(WidgetSetName);
                    _DeviceWorkArea.ApplyLables();
                }
                else
                {
                    Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, string.Format("{0} widget is already launched", widgetName));
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }

            return true;
        }

        /// <summary>
        /// Pushes a communication status into the data source and the DeviceCommunicationStatus
        /// variable, then updates IsActive. With the detailed setup widget current and no window
        /// open, the first status is skipped and only sets _IsSpecialRead; later ones pass until
        /// another set becomes current. Example on that widget with no window: status A is dropped
        /// and sets the flag, then status B is applied. After a switch to the monitor set, the next
        /// status is applied and the flag is cleared.
        /// </summary>
        public override void SetCommunicationStatus(int status)
        {
            // This is the one variable that ClearVariableCollection keeps, so listeners bound to
            // it survive a variable reset.
            IVariable comStatusVariable = GetOrCreateVariable("DeviceCommunicationStatus");

            if (comStatusVariable != null)
            {
                //Skip communication status for the detailed setup widget without an open window, unless it is a special read
                if (!WidgetSetName.Equals("DetailedSetUpWidget") || !string.IsNullOrEmpty(WindowName) || _IsSpecialRead)
                {
                    _DataSource.SetCommunicationStatus(status);

                    comStatusVariable.UpdateValue(status);
                    comStatusVariable.FireValueChanged();
                }
            }

            //Mark the special read while the detailed setup widget is selected
            if (WidgetSetName.Equals("DetailedSetUpWidget") && !_IsSpecialRead)
            {
                _IsSpecialRead = true;
            }

            else if (!WidgetSetName.Equals("DetailedSetUpWidget") && _IsSpecialRead)
            {
                _IsSpecialRead = false;
            }

            // Runs for every status, including skipped ones, so IsActive tracks the latest status
            // even when the variable was not updated.
            this.IsActive = status != (int)DeviceCommunicationStatus.BadCommunicationError;
        }

        // Cache the software version of the model only for M2CP, MPA or HQDCM
        private void UpdateCacheValues()
        {
            // Without a controller there is no item to write to, so this returns silently until a
            // widget set has been launched. For any model outside the four listed, it does
            // nothing.
            if (Controller != null && DataSource != null && DataSource.Identity != null)
            {
                if(DataSource.Identity.DeviceModel == "M2CP" ||
                    DataSource.Identity.DeviceModel == "MPA" ||
                    DataSource.Identity.DeviceModel == "HQDCM33" ||
                    DataSource.Identity.DeviceModel == "HQDCM32")
                {
                    // When the current controller has no software version item, nothing is cached.
                    DataItem softwareVersionItem = Controller.GetItem("VA_SoftwareVersionID");

                    if (softwareVersionItem != null)
                    {
                        // The identity's SOFTWAREVERSIONID entry is written as a device value
                        // under the item's own name, so bound controls show it without a device
                        // read.
                        softwareVersionItem.SetDeviceValue(new ItemValueResult()
                        {
                            Name = softwareVersionItem.Name,
                            Value = DataSource.Identity["SOFTWAREVERSIONID"]
                        });
                    }
                }                
            }
        }

        public override void Close()
        {
            // Closes and then disposes each controller in the widget collection, skipping null
            // entries. The collection itself is not emptied here.
            if (WidgetCollection != null)
            {
                if (WidgetCollection != null && WidgetCollection.Count > 0)
                {
                    foreach (IWidgetController controller in WidgetCollection)
                    {
                        if (controller != null)
                        {
                            controller.Close();
                            controller.Dispose();
                        }
                    }
                }
            }
        }

        public override void Disconnect()
        {
            // The base disconnect runs first. Clearing LoadedWidgetSetName afterwards lets the
            // next two-argument LaunchWidget with the same name rebuild the content instead of
            // logging it as already launched.
            base.Disconnect();

            if (_DeviceWorkArea != null && !String.IsNullOrEmpty(_DeviceWorkArea.LoadedWidgetSetName))
            {
                _DeviceWorkArea.LoadedWidgetSetName = String.Empty;
            }

            IsDataMonitoring = false;
        }

        public override void ClearVariableCollection()
        {
            // Closes every variable except DeviceCommunicationStatus, empties the collection and
            // puts that one variable back, so communication state survives a widget change. If
            // several variables share that name, only the first is kept. The feature manager is
            // also cleared and set to null, so it has to be set again before its next use.
            if (_VariableCollection != null)
            {
                foreach (IVariable variable in _VariableCollection)
                {
                    // This variable is not closed because it is re-added below and must stay live.
                    if (variable.Name != "DeviceCommunicationStatus")
                    {
                        variable.Close();
                    }
                }

                // The reference is taken before Clear so that it survives the reset.
                IVariable deviceCommunicationVariable = _VariableCollection.Where(V => V.Name.Equals("DeviceCommunicationStatus")).FirstOrDefault();

                _VariableCollection.Clear();

                if (deviceCommunicationVariable != null)
                {
                    _VariableCollection.Add(deviceCommunicationVariable);
                }
            }

            if (FeatureManager != null)
            {
                FeatureManager.Clear();
                FeatureManager = null;
            }
        }

        /// <summary>
        /// Clear Variables in VariableCollection based on the part of variable name
        /// </summary>
        /// <param name="KeyWordToSerach">Part of variable name</param>
        public override void ClearSelectiveVariables(String KeyWordToSerach)
        {
            // Closes and removes every variable whose name contains the keyword, using an ordinal,
            // case-sensitive match. Example: the keyword "Mode" removes VA_SetupMode and
            // VA_ControlMode, but not a name spelled with a lowercase "mode". An empty keyword
            // matches every name, and a null keyword makes Contains throw.
            if (_VariableCollection != null)
            {
                List<IVariable> removeVarList = new List<IVariable>();

                // Matches are collected first and removed in a second loop, because standard .NET
                // collections do not allow removal while they are being enumerated.
                foreach (IVariable varItem in _VariableCollection)
                {
                    if (varItem.Name.Contains(KeyWordToSerach))
                    {
                        varItem.Close();
                        removeVarList.Add(varItem);
                    }
                }

                //Remove found variables from VariableCollection
                foreach (IVariable varItem in removeVarList)
                {
                    if (_VariableCollection.Contains(varItem))
                    {
                        _VariableCollection.Remove(varItem);
                    }
                }
            }
        }

        // Prompt to user in case user forget to exit setup mode and close widget externally
        // This method should be called every time when widget change or widget close
        public bool PromptAndExitSetupMode()
        {
            // Handles two model groups. For the first group it reads VA_SetupMode and only logs if
            // the read fails. On two of those models over Fieldbus, a backup-and-restore mode is
            // left by writing 0; elsewhere a setup mode is left by writing false. A warning
            // precedes each write, and the published mode is refreshed only after a good write.
            // For the second group over RS232 or serial Bluetooth, a mode read back as VA_StopMode
            // causes a write of the setup-mode value and a one-second pause.
            bool IsSkipped = false;

            if (Identity.DeviceModel == "TEC2000"
                || Identity.DeviceModel == "TEC2"
                || Identity.DeviceModel == "Model500"
                || Identity.DeviceModel == "EHO"
                || Identity.DeviceModel == "M2CP"
                || Identity.DeviceModel == "HQDCM33"
                || Identity.DeviceModel == "HQDCM32")
            {
                object modeValue = null;

                // A failed read means nothing is prompted or written, since the current mode is
                // unknown.
                if (!StatusCode.IsGood(Read("VA_SetupMode", out modeValue)))
                {
                    Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Error while reading Setup Mode");
                }
                else
                {
                    //First check if actuator mode is in backup restore then show prompt message
                    if ((Identity.DeviceModel == "EHO" || Identity.DeviceModel == "M2CP") && Identity.ProtocolType == "Fieldbus"
                        && Convert.ToInt16(modeValue) == (int)ActuatorModesEnum.BackupAndRestore)
                    {
                        VAMessageBox.Show(_ResourceProvider, _ResourceProvider.GetString("res_ExitSetupOnCloseTag"), "res_ApplicationTitle", MessageIcon.WarningIcon, true);

                        // Write the ExitSetup value
                        if (!StatusCode.IsGood(Write("VA_SetupMode", 0)))
                        {
                            Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Error while exiting Setup Mode");
                        }
                        else
                        {
                            // If success update the actuator mode
                            UpdateFFActuatorMode(GetActutorMode());
                        }
                    }
                    else if (Convert.ToInt16(modeValue) == (int)ActuatorModesEnum.Setup && (!(Identity.DeviceModel == "EHO") &&
                        !(Identity.DeviceModel == "M2CP") || !(Identity.ProtocolType=="Fieldbus")))
                    {
                        VAMessageBox.Show(_ResourceProvider, _ResourceProvider.GetString("res_ExitSetupOnCloseTag"), "res_ApplicationTitle", MessageIcon.WarningIcon, true);

                        // Write the ExitSetup value
                        StatusCode statusCode = Write("VA_SetupMode", false);

                        // TEC have a issue with setup and go switch mode so, giving a time to release mode lock variable.
                        if(Identity.DeviceModel == "TEC2000")
                        {
                            Thread.Sleep(2000);
                        }

                        // The status is checked after the pause, so the pause happens whether or
                        // not the write succeeded.
                        if (!StatusCode.IsGood(statusCode))
                        {
                            Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Error while exiting Setup Mode");
                        }
                        else
                        {
                            // If success update the actuator mode
                            UpdateActuatorMode(GetActutorMode());
                        }
                    }
                }
            }
            else if (Identity.DeviceModel == "XTE3000"
                || Identity.DeviceModel == "ICON3000"
             || Identity.DeviceModel == "ICON2000"
             || Identity.DeviceModel == "EFS"
             || Identity.DeviceModel == "F01")
            {
                // For this group only RS232 or the serial Bluetooth connection is handled. Other
                // connections of these models are left alone.
                if (Identity.ProtocolType == "RS232" || Identity.ConnectionType.Equals("dpi.xters232.serial.bluetooth"))
                {
                    // GetXTERS232ActuatorMode builds "VA_" + value + "Mode", so this matches only
                    // when the read value's text is Stop.
                    if (GetXTERS232ActuatorMode().Equals("VA_StopMode"))
                    {
                        StatusCode statusCode = Write("VA_XTERS232NewActuatorMode", (int)XTERS232ActuatorMode.SetupMode);
                        // The pause comes before the status check, so it also happens after a
                        // failed write.
                        Thread.Sleep(1000);
                        if (!StatusCode.IsGood(statusCode))
                        {
                            Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Error while exiting Setup Mode");
                        }
                        else
                        {
                            // If success update the actuator mode
                            UpdateXTERS232ActuatorMode(GetXTERS232ActuatorMode());
                        }
                    }
                }
            }

            return IsSkipped;
        }

        /// <summary>
        /// Decides whether the connected firmware fits this application, showing upgrade messages
        /// along the way. Several connection types skip the check and return true. Serial
        /// connections of one family compare the PARAMETERSETVERSION identity entry with
        /// per-variant minimums. One model reads VA_ParameterSetVersion and rejects a major
        /// revision above 2. Every other case reads VA_CompatibilityNumber and expects 1. False
        /// comes back only from that model's failed read or too-new revision; exceptions are logged
        /// and give true.
        /// </summary>
        public bool CompatibilityNumberCheck()
        {
            StatusCode statusCode = StatusCode.Bad;
            bool isCompatibilityNumberCheckPassed = true;

            try
            {
                //Check if application is running in rdmslave or XTERS232 modes.
                //Skipping compatibitity check for this modes.
                if ((Identity["CONNECTIONTYPE"].Equals("dpi.modbus.serial.rtuSlave")))
                {
                    Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Skipping compatibility check for RDM-Salve and XTERS232 mode.");
                    return true;
                }

                // For these two serial connection types the version check only warns: true is
                // returned whether or not the upgrade message is shown. A missing
                // PARAMETERSETVERSION entry skips the comparison.
                if (Identity["CONNECTIONTYPE"].Equals("dpi.xters232.serial.bluetooth") || Identity["CONNECTIONTYPE"].Equals("dpi.xters232.serial.rs232"))
                {
                    if (Identity.ContainsKey("PARAMETERSETVERSION"))
                    {
                        // System.Version compares each dot-separated field as a number, so "7.03"
                        // means major 7, minor 3. Example: a stored 7.2 has minor 2, compares
                        // below 7.03 and asks for an upgrade, while 7.10 compares above it. Text
                        // that is not a version string makes the constructor throw; the catch
                        // below logs it and true is returned.
                        Version parameterSetVersion = new Version(Convert.ToString(Identity["PARAMETERSETVERSION"]));

                        bool isUpdateFirmware = false;
                        // Each block runs only while no earlier block has asked for an upgrade.
                        // Models are matched by DeviceModel or by the starter variant's
                        // SOFTWAREVERSIONID, compared as the decimal text of the enum value.
                        if (Identity.DeviceModel == "ICON2000" || Identity["SOFTWAREVERSIONID"].Equals(Convert.ToString((int)SoftwareVersionId.ICON2000Starter)) ||
                            Identity.DeviceModel == "EFS" || Identity["SOFTWAREVERSIONID"].Equals(Convert.ToString((int)SoftwareVersionId.EFSStarter)) ||
                            Identity.DeviceModel == "F01" || Identity["SOFTWAREVERSIONID"].Equals(Convert.ToString((int)SoftwareVersionId.F01Starter)))
                        {
                            if (parameterSetVersion.CompareTo(new Version("7.03")) < 0)
                            {
                                isUpdateFirmware = true;
                            }
                        }
                        if (!isUpdateFirmware && (Identity.DeviceModel == "ICON2000" || Identity["SOFTWAREVERSIONID"].Equals(Convert.ToString((int)SoftwareVersionId.ICON2000Starter))))
                        {
                            if (parameterSetVersion.CompareTo(new Version("7.03")) < 0)
                            {
                                isUpdateFirmware = true;
                            }
                        }
                        // Starter variants of these two families need parameter set 9.04 or later.
                        if (!isUpdateFirmware && (Identity["SOFTWAREVERSIONID"].Equals(Convert.ToString((int)SoftwareVersionId.XTERS232Starter)) || Identity["SOFTWAREVERSIONID"].Equals(Convert.ToString((int)SoftwareVersionId.ICON3000Starter))))
                        {
                            if (parameterSetVersion.CompareTo(new Version("9.04")) < 0)
                            {
                                isUpdateFirmware = true;
                            }
                        }
                        // Pro variants of these four families need parameter set 9.44 or later.
                        if (!isUpdateFirmware && (Identity["SOFTWAREVERSIONID"].Equals(Convert.ToString((int)SoftwareVersionId.XTERS232Pro)) || Identity["SOFTWAREVERSIONID"].Equals(Convert.ToString((int)SoftwareVersionId.ICON3000Pro)) ||
                            Identity["SOFTWAREVERSIONID"].Equals(Convert.ToString((int)SoftwareVersionId.EFSPro)) || Identity["SOFTWAREVERSIONID"].Equals(Convert.ToString((int)SoftwareVersionId.F01Pro))))
                        {
                            if (parameterSetVersion.CompareTo(new Version("9.44")) < 0)
                            {
                                isUpdateFirmware = true;
                            }
                        }

                        if (isUpdateFirmware)
                        {
                            VAMessageBox.Show(ResourceProvider, AppLocalizationConverter.AppResourceProvider.GetString("res_UpgradeActuatorFirmware"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                        }
                    }

                    Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Skipping compatibility check for RDM-Salve and XTERS232 mode.");
                    return true;
                }
                
                // For these two models a HART-style connection returns true at once. The next
                // block does the same for Fieldbus connections.
                if (Identity.DeviceModel == "XTE3000" || Identity.DeviceModel == "ICON3000")
                {
                    if (Identity["CONNECTIONTYPE"].Equals("dpi.hart.serial.bel202") ||
                        Identity["CONNECTIONTYPE"].Equals("dpi.multiplexer.rs485") ||
                        Identity["CONNECTIONTYPE"].Equals("dpi.SnapOn.Hart")||
                        Identity["CONNECTIONTYPE"].Equals("dpi.dtm.hart"))
                    {
                        Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Skipping compatibility check for XTE3K with HART mode.");
                        return true;
                    }                    
                }

                if (Identity.DeviceModel == "XTE3000" || Identity.DeviceModel == "ICON3000")
                {
                    if (Identity["CONNECTIONTYPE"].Equals("dpi.emerson.ff") ||
                        Identity["CONNECTIONTYPE"].Equals("dpi.ni.ff") ||
                        Identity["CONNECTIONTYPE"].Equals("dpi.SnapOn.Fieldbus")||
                        Identity["CONNECTIONTYPE"].Equals("dpi.dtm.ff"))
                    {
                        Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Skipping compatibility check for XTE3K with FF mode.");
                        return true;
                    }
                }
                // One model uses its own rule. HART-style, multiplexer and TCP Modbus connections
                // return true at once; otherwise the parameter set version is read from the device
                // and only its major revision matters.
                if (Identity.DeviceModel == "RTS")
                {
                    // Skip the above logic for DPI-DTM, Hart and RDM_Mastar Mode. To launch Parameter widget
                    if (Identity["CONNECTIONTYPE"].Equals("dpi.hart.serial.bel202") ||
                        Identity["CONNECTIONTYPE"].Equals("dpi.multiplexer.rs485") ||
                        Identity["CONNECTIONTYPE"].Equals("dpi.SnapOn.Hart") ||
                        Identity["CONNECTIONTYPE"].Equals("dpi.dtm.hart") ||
                        Identity["CONNECTIONTYPE"].Equals("dpi.modbus.serial.tcp"))
                    {
                        return true;
                    }

                    object iCompatibilityNumber = 0;
                    statusCode = Read("VA_ParameterSetVersion", out iCompatibilityNumber);

                    // A read error or a null value fails the check with false after logging.
                    if (StatusCode.IsError(statusCode) || iCompatibilityNumber == null)
                    {
                        Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Error while reading Variable CompatibilityNumber from device.");

                        return false;
                    }

                    if (StatusCode.IsGood(statusCode))
                    {
                        // The text before the first dot is parsed as the major revision. Example:
                        // "2.15" gives 2 and passes silently. "1.9" gives 1, shows the firmware
                        // upgrade message and still passes. "3.0" gives 3, shows the stop message
                        // and returns false. A value without a dot is parsed whole.
                        int compatibilityNumberMajorRevision = int.Parse(iCompatibilityNumber.ToString().Split(new char[] { '.' })[0]);

                        if (compatibilityNumberMajorRevision < 2)
                        {
                            VAMessageBox.Show(ResourceProvider, AppLocalizationConverter.AppResourceProvider.GetString("res_UpgradeActuatorFirmware"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                        }
                        else if (compatibilityNumberMajorRevision > 2)
                        {
                            VAMessageBox.Show(ResourceProvider, AppLocalizationConverter.AppResourceProvider.GetString("res_UpgradeDCMlink"), "res_ApplicationTitle", MessageIcon.StopIcon, true);
                            return false;
                        }
                    }

                    return true;
                }

                // All remaining models read VA_CompatibilityNumber. A failed read only logs; a
                // null value then converts to 0 below and shows the firmware upgrade message.
                object compatibilityNumber = 0;
                statusCode = Read("VA_CompatibilityNumber", out compatibilityNumber);

                if (StatusCode.IsError(statusCode) || compatibilityNumber == null)
                {
                    Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Error while reading Variable CompatibilityNumber from device.");
                }

                // The expected value is exactly 1. Zero asks for an actuator firmware upgrade, and
                // 2 or more shows the stop-icon upgrade message. A value of 1 passes, except that
                // one model with software revision below 404 also gets the firmware message.
                // Negative values, or values over 65535, make the conversion throw; the exception
                // is logged and true is returned.
                ushort usCompatibilityNumber = Convert.ToUInt16(compatibilityNumber);

                if (usCompatibilityNumber < 1)
                {
                    VAMessageBox.Show(ResourceProvider, AppLocalizationConverter.AppResourceProvider.GetString("res_UpgradeActuatorFirmware"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                }
                else if (usCompatibilityNumber > 1)
                {
                    VAMessageBox.Show(ResourceProvider, AppLocalizationConverter.AppResourceProvider.GetString("res_UpgradeDCMlink"), "res_ApplicationTitle", MessageIcon.StopIcon, true);
                }
                else if (Identity.DeviceModel == "HQDCM32" && Identity.SoftwareRevision < 404)
                {
                    //All HQ Actuators prior to version 404, get message to upgrade firmware when mode selection is given
                    VAMessageBox.Show(ResourceProvider, AppLocalizationConverter.AppResourceProvider.GetString("res_UpgradeActuatorFirmware"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                }
            }
            catch (Exception exception)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Error while Compatibility Number Check ", exception);
            }

            return isCompatibilityNumberCheckPassed;
        }

        public void CloseWidget()
        {
            // Check if connection type is not RDM slave and user is not viewing DataBase record.
            // If only if user is online.
            if (!Identity["CONNECTIONTYPE"].Equals("dpi.modbus.serial.rtuSlave") && !IsDataBaseNodeSelected)
            {
                PromptAndExitSetupMode();
            }

            IRegion deviceRegion = null;

            if (_RegionManager != null)
            {
                deviceRegion = _RegionManager.Regions["MainWorkAreaRegion"];
            }

            if (deviceRegion == null)
            {
                return;
            }

            RemoveContentFromRegion(deviceRegion);
        }

        private void RemoveContentFromRegion(IRegion deviceRegion)
        {
            // Looks up the view under the same UID-based key that InitializeUI uses, removes it
            // from the region and disposes it. A missing view is ignored. After this,
            // InitializeUI's second lookup finds nothing and creates a new view.
            DeviceWorkAreaView deviceWorkArea = deviceRegion.GetView(Identity.UID.ToString() + "DeviceBasePanel") as DeviceWorkAreaView;

            if (deviceWorkArea == null)
            {
                return;
            }

            Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, string.Format("{0} widget is closed", WidgetSetName));

            deviceRegion.Remove(deviceWorkArea);

            deviceWorkArea.Dispose();
            deviceWorkArea = null;
        }

        public string GetCurrentActutorMode()
        {
            // Reads VA_ActuatorMode synchronously with a default operation context and names the
            // value as VA_<name> through the ActuatorMode enumeration. A failed read or an
            // unmatched value gives an empty string. Unlike GetActutorMode, it never uses the
            // Fieldbus item and sets no priority.
            string actuatorMode = string.Empty;
            ItemValueResult itemValue = null;
            DiagnosticInfo diagnosticInfo = null;
            OperationContext context = new OperationContext();
            Item item = new Item("VA_ActuatorMode");

            if (StatusCode.IsGood(_DataSource.Read(context, item, out itemValue, out diagnosticInfo)))
            {
                actuatorMode = GetActuatorModeEnumItemName(itemValue.Value);
            }

            return actuatorMode;
        }

        public override void AddSubscription(IDeviceDataSubscription subscription)
        {
            // Adds a subscription only once, holding the subscription lock so concurrent callers
            // do not race on the shared list. Exceptional subscriptions go to the front, so a
            // later exceptional one is placed ahead of all earlier ones; others are appended. A
            // subscription already in the list is left where it is.
            lock (_SubscriptionLock)
            {
                if (!_SubscriptionCollection.Contains(subscription))
                {
                    if (subscription.IsExceptional)
                    {
                        _SubscriptionCollection.Insert(0, subscription);
                    }
                    else
                    {
                        _SubscriptionCollection.Add(subscription);
                    }
                }
            }
        }

        public override IAsyncResult ReadAsync(OperationContext context, ItemCollection itemsToRead, DeviceReadCallback deviceReadcallback)
        {
            //This is done to avoid UI crash. Some communication values is being updated around same time causing the UI to crash.
            //Enclosed for this one time read
            if (!string.IsNullOrEmpty(WindowName) && WindowName == "ActuatorModeWindow")
            {
                context.Source = Source.Device;
                Thread.Sleep(1);
            }

            // On a null or error response the caller's callback is never invoked. A device-busy
            // status is only logged; anything else marks communication as bad, which also sets
            // IsActive to false.
            return _DataSource.ReadAsync(context, itemsToRead, delegate (ReadResponse readResponse)
            {
                if (readResponse == null || StatusCode.IsError(readResponse.Status))
                {
                    if(readResponse != null && StatusCode.IsDeviceBusy(readResponse.Status))
                    {
                        Log.Info("Device Busy");
                    }
                    else
                    {
                        // #1 - For connection lost, reset all value to empty.
                        // #2 - Manually able to reset value also (DES845) so, this method should be called here only.
                        SetCommunicationStatus((int)DeviceCommunicationStatus.BadCommunicationError);
                    }                   

                    return;
                }

                if (readResponse != null && readResponse.ResultCollection != null)
                {
                    // Variables are refreshed before the callback, so code inside the callback
                    // that reads them sees this response's values.
                    UpdateVariableCollection(readResponse.ResultCollection);

                    deviceReadcallback(readResponse);

                    // The else-if chain republishes only the first mode state found, in this
                    // order. A response holding two of them publishes only the earlier one. The
                    // value comes from the variable just updated, not directly from the response.
                    if (readResponse.ResultCollection.Contains(EventType.VA_ActuatorModeState.ToString()))
                    {
                        IVariable actuatorModeStateVariable = GetOrCreateVariable(EventType.VA_ActuatorModeState.ToString());

                        if (actuatorModeStateVariable != null)
                        {
                            UpdateStatusValue(GetEventType(actuatorModeStateVariable.Name.ToString()), null, actuatorModeStateVariable.Value);
                        }
                    }
                    else if (readResponse.ResultCollection.Contains(EventType.VA_FFActuatorModeState.ToString()))
                    {
                        IVariable ffActuatorModeStateVariable = GetOrCreateVariable(EventType.VA_FFActuatorModeState.ToString());

                        if (ffActuatorModeStateVariable != null)
                        {
                            UpdateStatusValue(GetEventType(ffActuatorModeStateVariable.Name.ToString()), null, ffActuatorModeStateVariable.Value);
                        }
                    }
                    else if (readResponse.ResultCollection.Contains(EventType.VA_XTERS232ActuatorMode.ToString()))
                    {
                        IVariable xters232ActuatorModeStateVariable = GetOrCreateVariable(EventType.VA_XTERS232ActuatorMode.ToString());

                        if (xters232ActuatorModeStateVariable != null)
                        {
                            UpdateStatusValue(GetEventType(xters232ActuatorModeStateVariable.Name.ToString()), null, xters232ActuatorModeStateVariable.Value);
                        }
                    }
                    else if (readResponse.ResultCollection.Contains(EventType.VA_XTEHartActuatorModeState.ToString()))
                    {
                        IVariable xtehartActuatorModeStateVariable = GetOrCreateVariable(EventType.VA_XTEHartActuatorModeState.ToString());

                        if (xtehartActuatorModeStateVariable != null )
                        {
                            UpdateStatusValue(GetEventType(xtehartActuatorModeStateVariable.Name.ToString()), null, xtehartActuatorModeStateVariable.Value);
                        }
                    }
                    else if (readResponse.ResultCollection.Contains(EventType.VA_RTSHARTActuatorModeState.ToString()))
                    {
                        IVariable rtshartActuatorModeStateVariable = GetOrCreateVariable(EventType.VA_RTSHARTActuatorModeState.ToString());

                        if ((rtshartActuatorModeStateVariable != null))
                        {
                            UpdateStatusValue(GetEventType(rtshartActuatorModeStateVariable.Name.ToString()), null, rtshartActuatorModeStateVariable.Value);
                        }
                    }
                }
            });
        }

        private void OnDataReceivedEvent(string name, object value)
        {
            // Handles one pushed name/value pair from the connection service. The tag item for the
            // current protocol is published and stored as DEVICETAG. Two special names set
            // completion flags and raise their own events, and every other name goes to
            // UpdateDataItemValue. The software version cache is refreshed after each
            // notification. Exceptions are logged here rather than passed back to the connection
            // service.
            try
            {                
                if(DataSource != null && DataSource.ConnectionProperties != null)
                {
                    // Tag handling comes on top of the general update below: a matching tag value
                    // is published here and then still passes to UpdateDataItemValue. A tag name
                    // for another protocol gets only the general update.
                    if (DataSource.ConnectionProperties["PROTOCOLTYPE"].Equals("Modbus"))
                    {
                        if (name.Equals("VA_Tag"))
                        {
                            UpdateControlEvent.Publish(new WidgetInfo()
                            {
                                EventName = "OnTagUpdateEvent",
                                ObjectInfo = value.ToString(),
                                ObjectNode = DataSource.ConnectionProperties
                            });

                            DataSource.ConnectionProperties["DEVICETAG"] = value.ToString();
                        }
                    }
                    else if (DataSource.ConnectionProperties["PROTOCOLTYPE"].Equals("HART"))
                    {
                        if (name.Equals("VA_HartTag"))
                        {
                            // HART and RS232 tags are published in upper case, while DEVICETAG
                            // keeps the text as received. Example: a HART tag "valve7" appears as
                            // VALVE7 in the event but is stored as valve7. Modbus tags keep their
                            // case in both places.
                            UpdateControlEvent.Publish(new WidgetInfo()
                            {
                                EventName = "OnTagUpdateEvent",
                                ObjectInfo = value.ToString().ToUpper(),
                                ObjectNode = DataSource.ConnectionProperties
                            });
                            DataSource.ConnectionProperties["DEVICETAG"] = value.ToString();
                        }
                    }
                    else if (DataSource.ConnectionProperties["PROTOCOLTYPE"].Equals("RS232") || DataSource.ConnectionProperties["CONNECTIONTYPE"].Equals("dpi.xters232.serial.bluetooth"))
                    {
                        if (name.Equals("VA_XTERS232Tag"))
                        {
                            UpdateControlEvent.Publish(new WidgetInfo()
                            {
                                EventName = "OnTagUpdateEvent",
                                ObjectInfo = value.ToString().ToUpper(),
                                ObjectNode = DataSource.ConnectionProperties
                            });
                            DataSource.ConnectionProperties["DEVICETAG"] = value.ToString();
                        }
                    }
                }

                // These two names are control signals rather than data items. Each sets its flag
                // and raises its own event instead of updating an item.
                if (name.Equals("IsAutoStopAfterOneCompleRead"))
                {
                    IsAutoStopAfterOneCompleRead = true;
                    UpdateControlEvent.Publish(new WidgetInfo()
                    {
                        EventName = "OnAutoStopAfterOneCompleteReadEvent"
                    });
                }
                else if (name.Equals("IsOneTimeReadCompleted"))
                {
                    IsOneTimeReadCompleted = true;
                    UpdateControlEvent.Publish(new WidgetInfo()
                    {
                        EventName = "OnOneTimeReadCompleted"
                    });
                }
                else
                {
                    UpdateDataItemValue(name, value);
                }

                // Runs after every notification, so a newly set controller receives the cached
                // software version with the first value that arrives after it.
                UpdateCacheValues();
            }
            catch (Exception exception)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + exception.Message, exception);
            }
        }

        private void OnItemValueResultNotification(ItemValueResult[] itemValueResults)
        {
            // Without a controller the batch is dropped, unless IsStopped is set.
            if (Controller == null && IsStopped == false)
            {
                return;
            }

            // Background mode writes each good, non-null value straight into the matching item on
            // the calling thread, with no status or identity updates. Otherwise every good result
            // goes through UpdateDataItemValue. Results whose status is not good are skipped in
            // both modes.
            if (IsBackgroundTask)
            {
                foreach (ItemValueResult valueResult in itemValueResults)
                {
                    if (StatusCode.IsGood(valueResult.StatusCode) && Controller != null)
                    {
                        DataItem dataItem = Controller.GetItem(valueResult.Name);

                        if(dataItem != null)
                        {
                            if(valueResult.Value != null)
                            {
                                // The assignment stores the value in Value and passes the same
                                // value to SetDeviceValueInternal.
                                dataItem.SetDeviceValueInternal(dataItem.Value = valueResult.Value);
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (ItemValueResult valueResult in itemValueResults)
                {
                    if (StatusCode.IsGood(valueResult.StatusCode))
                    {
                        UpdateDataItemValue(valueResult.Name, valueResult.Value);
                    }
                }
            }
        }

        private void UpdateDataItemValue(string name, object value)
        {
            // Routes one value to the controller item of the same name and, for a set of known
            // names, to the status bar and the device identity. The item write is queued on the UI
            // thread with BeginInvoke and runs later, so the checks on dataItem.Value below can
            // still see the previous value, while checks on value use the new one. Most identity
            // fields are announced through OnDeviceParamsUpdateEvent only while still empty, but
            // are overwritten on every update.
            if (Controller == null)
            {
                return;
            }

            DataItem dataItem = Controller.GetItem(name);

            // A null value, or a name with no item, skips every identity and status update below.
            if (dataItem != null && value != null)
            {         
                Application.Current.Dispatcher.BeginInvoke(new Action(() => { dataItem.SetDeviceValueInternal(dataItem.Value = value); }));

                if (dataItem.Value != null)
                {
                    // One model skips the actuator type identity handling. For the others, the
                    // type is announced while the identity field is empty and then copied into the
                    // identity each time. The status update at the end of this block runs for all
                    // models.
                    if (dataItem.Name.Equals(EventType.VA_ActuatorType.ToString()))
                    {
                        if (!Identity.DeviceModel.Equals("MPA"))
                        {
                            if(string.IsNullOrEmpty(Identity.ActuatorType))
                            {
                                UpdateControlEvent.Publish(new WidgetInfo()
                                {
                                    EventName = "OnDeviceParamsUpdateEvent",
                                    ObjectNode = Convert.ToString(dataItem.Value),
                                    ObjectInfo = EventType.VA_ActuatorType.ToString()
                                });
                            }

                            Identity.ActuatorType = dataItem.Name.Equals(EventType.VA_ActuatorType.ToString()) ? Convert.ToString(dataItem.Value) : Identity.ActuatorType;
                        }

                        UpdateStatusValue(GetEventType(name), null, dataItem.Value);
                    }
                }

                // Control mode is the only status here that is taken from the incoming value
                // rather than from the item's Value.
                if (name.Equals(EventType.VA_ControlMode.ToString()) && value != null)
                {
                    UpdateStatusValue(GetEventType(name), null, value);
                }

                // Each of these mode states is republished whenever the item's Value is non-null.
                // UpdateStatusValue always publishes it, because every caller in this class passes
                // null as the old value.
                if (dataItem.Value != null)
                {
                    if (dataItem.Name.Equals(EventType.VA_ActuatorModeState.ToString()))
                    {
                        UpdateStatusValue(GetEventType(name), null, dataItem.Value);
                    }
                }

                if (dataItem.Value != null)
                {
                    if (dataItem.Name.Equals(EventType.VA_FFActuatorModeState.ToString()))
                    {
                        UpdateStatusValue(GetEventType(name), null, dataItem.Value);
                    }
                }

                if (dataItem.Value != null)
                {
                    if (dataItem.Name.Equals(EventType.VA_XTERS232ActuatorMode.ToString()))
                    {
                        UpdateStatusValue(GetEventType(name), null, dataItem.Value);
                    }
                }

                if (dataItem.Value != null)
                {
                    if (dataItem.Name.Equals(EventType.VA_XTEHartActuatorModeState.ToString()))
                    {
                        UpdateStatusValue(GetEventType(name), null, dataItem.Value);
                    }
                }

                if (dataItem.Value != null)
                {
                    if (dataItem.Name.Equals(EventType.VA_RTSHARTActuatorModeState.ToString()))
                    {
                        UpdateStatusValue(GetEventType(name), null, dataItem.Value);
                    }
                }

                if (value != null)
                {
                    // The serial number is announced only while the identity has none yet, but the
                    // identity copy is refreshed on every update.
                    if (dataItem.Name.Equals(EventType.VA_Serial_Number.ToString()))
                    {
                        if(string.IsNullOrEmpty(Identity.SerialNumber))
                        {
                            UpdateControlEvent.Publish(new WidgetInfo()
                            {
                                EventName = "OnDeviceParamsUpdateEvent",
                                ObjectNode = value.ToString(),
                                ObjectInfo = EventType.VA_Serial_Number.ToString()
                            });
                        }

                        Identity.SerialNumber = value.ToString();
                    }
                }

                if (value != null)
                {
                    if (dataItem.Name.Equals(EventType.VA_XTEActuatorType.ToString()))
                    {
                        // This actuator type is taken only for the five listed models and only
                        // while the identity has no actuator type, so later values do not replace
                        // it.
                        if (((Identity.DeviceModel.Equals("XTE3000")) ||
                            (Identity.DeviceModel.Equals("ICON3000")) ||
                    (Identity.DeviceModel.Equals("ICON2000")) ||
                    (Identity.DeviceModel.Equals("EFS")) ||
                    (Identity.DeviceModel.Equals("F01"))) && string.IsNullOrEmpty(Identity.ActuatorType))
                        {
                            UpdateControlEvent.Publish(new WidgetInfo()
                            {
                                EventName = "OnDeviceParamsUpdateEvent",
                                ObjectNode = value.ToString(),
                                ObjectInfo = EventType.VA_XTEActuatorType.ToString()
                            });
                            Identity.ActuatorType = value.ToString();
                        }
                    }
                }

                if (value != null)
                {
                    // Actuator number, control number and the two display fields below all follow
                    // the same pattern: announce while the identity field is empty, then store on
                    // every update.
                    if (dataItem.Name.Equals(EventType.VA_ActuatorNumber.ToString()))
                    {
                        if (string.IsNullOrEmpty(Identity.ActuatorNumber))
                        {
                            UpdateControlEvent.Publish(new WidgetInfo()
                            {
                                EventName = "OnDeviceParamsUpdateEvent",
                                ObjectNode = value.ToString(),
                                ObjectInfo = EventType.VA_ActuatorNumber.ToString()
                            });
                        }

                        Identity.ActuatorNumber = value.ToString();
                    }
                }

                if (value != null)
                {
                    if (dataItem.Name.Equals(EventType.VA_ControlNumber.ToString()))
                    {
                        if (string.IsNullOrEmpty(Identity.ControlNumber))
                        {
                            UpdateControlEvent.Publish(new WidgetInfo()
                            {
                                EventName = "OnDeviceParamsUpdateEvent",
                                ObjectNode = value.ToString(),
                                ObjectInfo = EventType.VA_ControlNumber.ToString()
                            });
                        }

                        Identity.ControlNumber = value.ToString();
                    }
                }

                if (value != null)
                {
                    if (dataItem.Name.Equals(EventType.VA_DeviceDisplaySerialNumber.ToString()))
                    {
                        if (string.IsNullOrEmpty(Identity.DisplaySerialNumber))
                        {
                            UpdateControlEvent.Publish(new WidgetInfo()
                            {
                                EventName = "OnDeviceParamsUpdateEvent",
                                ObjectNode = value.ToString(),
                                ObjectInfo = EventType.VA_DeviceDisplaySerialNumber.ToString()
                            });
                        }

                        Identity.DisplaySerialNumber = value.ToString();
                    }
                }

                if (value != null)
                {
                    if (dataItem.Name.Equals(EventType.VA_DisplayLogikBasisFirmwareNumber.ToString()))
                    {
                        if (string.IsNullOrEmpty(Identity.DisplayLogikBasisFirmwareNumber))
                        {
                            UpdateControlEvent.Publish(new WidgetInfo()
                            {
                                EventName = "OnDeviceParamsUpdateEvent",
                                ObjectNode = value.ToString(),
                                ObjectInfo = EventType.VA_DisplayLogikBasisFirmwareNumber.ToString()
                            });
                        }

                        Identity.DisplayLogikBasisFirmwareNumber = value.ToString();
                    }
                }
            }
        }

        public void OnLanguageChanged(string culture)
        {
            // Reapplies the view's labels after a language change. Nothing happens before
            // InitializeUI has created the view.
            if (_DeviceWorkArea != null)
            {
                _DeviceWorkArea.ApplyLables();
            }
        }

        private void UpdateStatusValue(EventType eventType, object oldValue, object value)
        {
            // Publishes when the new value is non-null and either no old value is given or the old
            // value differs. Since every caller here passes null as oldValue, any non-null value
            // is published and a null value never is.
            if (_StatusUpdateEvent == null)
            {
                return;
            }

            if (oldValue != null && value != null && !oldValue.Equals(value))
            {
                _StatusUpdateEvent.Publish(new StatusInfo() { Type = eventType, Value = value.ToString() });
            }
            else if (oldValue == null && value != null)
            {
                _StatusUpdateEvent.Publish(new StatusInfo() { Type = eventType, Value = value.ToString() });
            }
        }

        public Enumeration GetEnumList(string name)
        {
            // Builds a temporary enum data item from the named variable definition only to return
            // its enumeration. A name without such a definition returns null.
            FDAVariableDefinition variableDefinition = FDADeviceConfiguration.GetDataItemTag(name) as FDAVariableDefinition;
            if (variableDefinition != null)
            {
                Item item = new EnumDataItem(variableDefinition, this, this.ResourceProvider);
                return ((EnumDataItem)item).Enumeration;
            }
            return null;
        }

        public bool IsHotScreen(bool isEntireConfig)
        {
            // Only the first widget is checked, as HART pressure and temperature readings change the hot status of other widgets.
            WidgetControl tabHolder = WidgetCollection[0].Widget as WidgetControl;

            if (tabHolder == null || tabHolder.Content == null)
            {
                return false;
            }

            if (tabHolder.Content is TabControlLayout)
            {
                if (isEntireConfig)
                {
                    foreach (VATabItemControl tab in (tabHolder.Content as TabControlLayout).Items)
                    {
                        // Inside this branch isEntireConfig is true, so the condition holds for
                        // every tab.
                        if (tab.IsSelected || isEntireConfig)
                        {
                            WidgetController controller = GetController(tab.Content);

                            if (controller != null && controller.GetHotItems().Count > 0)
                            {
                                return controller.IsHot;
                            }
                        }
                    }
                }
                else
                {
                    foreach (VATabItemControl tab in (tabHolder.Content as TabControlLayout).Items)
                    {
                        if (tab.IsSelected)
                        {
                            WidgetController controller = GetController(tab.Content);

                            if (controller != null && controller.GetHotItems().Count > 0)
                            {
                                return controller.IsHot;
                            }
                        }
                    }
                }
            }
            else
            {
                // Content that is neither a tab layout nor a dynamic widget gives a null cast, so
                // GetController returns null and the result is false.
                WidgetController controller = GetController((tabHolder as DynamicWidget));

                if (controller != null && controller.GetHotItems().Count > 0)
                {
                    return controller.IsHot;
                }
            }
            return false;
        }

        public WidgetController GetController(object tabContent)
        {
            // Returns the concrete WidgetController behind a WidgetControl. It gives null for any
            // other content, for a control with no controller, and for a controller of another
            // IWidgetController type.
            WidgetControl control = tabContent as WidgetControl;

            if (control == null || control.Controller == null || !(control.Controller is WidgetController))
            {
                return null;
            }

            return control.Controller as WidgetController;
        }

        public void UpdateSelectedDataSet(string description)
        {
            // This and the next two helpers forward to the view and do nothing before InitializeUI
            // has created it.
            if(_DeviceWorkArea != null)
            {
                _DeviceWorkArea.UpdateSelectedDataSet(description);
            }            
        }

        public void EnableSaveDataSetButton()
        {
            if (_DeviceWorkArea != null)
            {
                _DeviceWorkArea.EnableSaveDataSetButton();
            }
        }

        public DataSetValue GetSelectedDataSet()
        {
            // Returns null when no view exists, which GetFormattedDateTime treats as no data set
            // selected.
            if (_DeviceWorkArea != null)
            {
                return _DeviceWorkArea.GetSelectedDataSet();
            }
            return null;
        }

        public void UpdateStatusBarIcons()
        {
            //In a database selected node no need to update the status bar icons
            if (IsDataBaseNodeSelected)
            {
                return;
            }

            // One model gets a null actuator type and two others get the text false. This happens
            // before any read, so their icons are reset even if no read follows.
            if (Identity.DeviceModel.Equals("MPA"))
            {
                _StatusUpdateEvent.Publish(new StatusInfo()
                {
                    Type = EventType.VA_ActuatorType,
                    Value = null
                });
            }
            //Update the status bar when newly opened as doesn't have the stored value in the actuator
            else if (Identity.DeviceModel.Equals("HQDCM32") ||
                     Identity.DeviceModel.Equals("HQDCM33"))
            {
                _StatusUpdateEvent.Publish(new StatusInfo()
                {
                    Type = EventType.VA_ActuatorType,
                    Value = "false"
                });
            }

            //status bar is having issue where the icon corresponding to actuator mode is not displaying after hot cold validation,
            //So added code to read Actuator mode and update icon if not resolved. Not resolving status bar which has been cached.
            ItemCollection itemsToRead = new ItemCollection();

            if ((WidgetSetName == "ValveControlWidget")
            && !Identity.DeviceModel.Equals("MPA")
            && !Identity.DeviceModel.Equals("XTE3000")
            && !Identity.DeviceModel.Equals("ICON3000")
                    && !Identity.DeviceModel.Equals("ICON2000")
                    && !Identity.DeviceModel.Equals("EFS")
                    && !Identity.DeviceModel.Equals("F01")
            && !Identity.DeviceModel.Equals("RTS"))
            {
                itemsToRead.Add(new Item() { Name = EventType.VA_ControlMode.ToString() });
            }
            //Below logic is to update icon corresponding to actuator mode while opening factory setting widget
            else if ((WidgetSetName == "DetailedSetUpWidget")
               || (WidgetSetName == "TimestampAdvancedDiagnosticsWidget")
               || (WidgetSetName == "PositionAdvancedDiagnosticsWidget")
               || (WidgetSetName == "ElapsedTimeAdvancedDiagnosticsWidget")
            )
            {

                // The mode item depends on the connection: RS232 or serial Bluetooth, HART on two
                // models, Fieldbus on four models, or the generic state item for everything else.
                if (Identity.ProtocolType.Equals("RS232") || Identity.ConnectionType.Equals("dpi.xters232.serial.bluetooth"))
                {
                    itemsToRead.Add(new Item() { Name = EventType.VA_XTERS232ActuatorMode.ToString() });
                }
                else if (Identity.ProtocolType.Equals("HART") &&
                    ((Identity.DeviceModel.Equals("XTE3000")) ||
                        (Identity.DeviceModel.Equals("ICON3000"))))
                {
                    itemsToRead.Add(new Item() { Name = EventType.VA_XTEHartActuatorModeState.ToString() });
                }
                else if(Identity.ProtocolType.Equals("Fieldbus") &&
                    (Identity.DeviceModel.Equals("EHO") || 
                        Identity.DeviceModel.Equals("M2CP") || 
                        Identity.DeviceModel.Equals("XTE3000") || 
                        Identity.DeviceModel.Equals("ICON3000")))
                {
                    itemsToRead.Add(new Item() { Name = EventType.VA_FFActuatorModeState.ToString() });
                }
                else
                {
                    itemsToRead.Add(new Item() { Name = EventType.VA_ActuatorModeState.ToString() });
                }

                // Reads only control mode not updated. Icon are updated into status bar automatically by the updated value in Channel
                if (Controller != null && !Identity.DeviceModel.Equals("MPA")
                    && !Identity.DeviceModel.Equals("XTE3000")
                    && !Identity.DeviceModel.Equals("ICON3000")
                    && !Identity.DeviceModel.Equals("ICON2000")
                    && !Identity.DeviceModel.Equals("EFS")
                    && !Identity.DeviceModel.Equals("F01")
                    && !Identity.DeviceModel.Equals("RTS"))
                {
                    // Control mode comes from the controller's cached device value here rather
                    // than from a read, so nothing is published while the controller has no value
                    // for it.
                    DataItem dataItem = Controller.GetItem(EventType.VA_ControlMode.ToString());

                    if (dataItem != null && dataItem.DeviceValue != null)
                    {
                        _StatusUpdateEvent.Publish(new StatusInfo() { Type = EventType.VA_ControlMode, Value = dataItem.DeviceValue.ToString() });
                    }
                }
            }

            //Below logic is to update icon corresponding to actuator mode while opening job setting or history logger widget (Any widget maintaining a logged in user)
            //Logged in related logic is mentioned here instead opening credential window and close credential window on job setting so
            //that logged in user will be updated to other windows which uses another controller)
            else if (WidgetSetName == "MaxTorqueProfileWidget" ||
                WidgetSetName == "TorqueProfileWidget" ||
                WidgetSetName == "TorqueCurveWidget" ||
                WidgetSetName == "XTERS232TorqueCurveWidget" ||
                WidgetSetName == "PSTFSTTorqueProfileWidget" ||
                WidgetSetName == "DataLoggerWidget" ||
                WidgetSetName == "FactorySettingWidget" ||
                WidgetSetName == "PSTCurveWidget"||
                WidgetSetName == "EFSCurveWidget")
            {
                // Same mode selection as above, except that Fieldbus has no item of its own here
                // and one model gets no generic state item.
                if (Identity.ProtocolType.Equals("RS232") || Identity.ConnectionType.Equals("dpi.xters232.serial.bluetooth"))
                {
                    itemsToRead.Add(new Item() { Name = EventType.VA_XTERS232ActuatorMode.ToString() });
                }
                else if (Identity.ProtocolType.Equals("HART")
                    && (Identity.DeviceModel.Equals("XTE3000")
                    || Identity.DeviceModel.Equals("ICON3000")))
                {
                    itemsToRead.Add(new Item() { Name = EventType.VA_XTEHartActuatorModeState.ToString() });
                }
                else if (!Identity.DeviceModel.Equals("RTS"))
                {
                    itemsToRead.Add(new Item() { Name = EventType.VA_ActuatorModeState.ToString() });
                }

                if (!Identity.DeviceModel.Equals("MPA")
                        && !Identity.DeviceModel.Equals("XTE3000")
                        && !Identity.DeviceModel.Equals("ICON3000")
                        && !Identity.DeviceModel.Equals("ICON2000")
                        && !Identity.DeviceModel.Equals("EFS")
                        && !Identity.DeviceModel.Equals("F01")
                        && !Identity.DeviceModel.Equals("RTS"))
                {
                    itemsToRead.Add(new Item() { Name = EventType.VA_ControlMode.ToString() });
                }

                // The serial number is announced from the cached controller value only while the
                // identity has none. The identity itself is not changed here.
                if (string.IsNullOrEmpty(Identity.SerialNumber) && Controller != null)
                {
                    DataItem dataItem = Controller.GetItem(EventType.VA_Serial_Number.ToString());

                    if (dataItem != null && dataItem.DeviceValue != null)
                    {
                        UpdateControlEvent.Publish(new WidgetInfo()
                        {
                            EventName = "OnDeviceParamsUpdateEvent",
                            ObjectNode = dataItem.DeviceValue.ToString(),
                            ObjectInfo = EventType.VA_Serial_Number.ToString()
                        });
                    }
                }
            }

            //Below logic is to update icon corresponding to actuator type while opening windows other than monitor windows as above profile related logic is applicable for it, this will be executed
            if (WidgetSetName != "StatusMonitorWidget" &&
                !Identity.DeviceModel.Equals("MPA") &&
                !Identity.DeviceModel.Equals("M2CP") &&
                !Identity.DeviceModel.Equals("XTE3000") &&
                !Identity.DeviceModel.Equals("ICON3000") &&
                !Identity.DeviceModel.Equals("ICON2000") &&
                    !Identity.DeviceModel.Equals("EFS") &&
                !Identity.DeviceModel.Equals("F01") &&
                !Identity.DeviceModel.Equals("RTS") &&
                string.IsNullOrEmpty(Identity.ActuatorType))
            {
                if (Identity.DeviceModel.Equals("EHO") &&
                    Identity.ProtocolType.Equals("Fieldbus"))
                {
                    itemsToRead.Add(new Item() { Name = EventType.VA_FFActuatorType.ToString() });
                }
                else
                {
                    itemsToRead.Add(new Item() { Name = EventType.VA_ActuatorType.ToString() });
                }
            }

            // HART-style connections add protocol mode, but only for models outside this list.
            if (Identity.ConnectionType.Equals("dpi.hart.serial.bel202")
                || Identity.ConnectionType.Equals("dpi.multiplexer.rs485")
                || Identity.ConnectionType.Equals("dpi.SnapOn.Hart")
                || Identity.ConnectionType.Equals("dpi.dtm.hart"))
            {
                // Output mode read in montir window of all widget wdnws then it is not required here.
                if (!Identity.DeviceModel.Equals("XTE3000")
                  && !Identity.DeviceModel.Equals("ICON3000")
                    && !Identity.DeviceModel.Equals("ICON2000")
                    && !Identity.DeviceModel.Equals("EFS")
                    && !Identity.DeviceModel.Equals("F01")
                    && !Identity.DeviceModel.Equals("RTS"))
                {
                    itemsToRead.Add(new Item() { Name = EventType.VA_ProtocolMode.ToString() });
                }
            }

            // Nothing is read when the list stayed empty or no data source is set.
            if (itemsToRead.Count > 0 && _DataSource != null)
            {
                ReadAndUpdateValues(itemsToRead);
            }
        }

        private void ReadAndUpdateValues(ItemCollection itemsToRead)
        {
            // Reads the items asynchronously at priority 1. A response whose overall status is not
            // good publishes nothing, even for items that read well. Otherwise each result with a
            // non-null value and a non-error status is published, with the protocol type in
            // ObjectValue. An actuator type result, generic or Fieldbus, is announced while the
            // identity has none and then copied into the identity.
            _DataSource.ReadAsync(new OperationContext() { Priority = 1 }, itemsToRead, delegate (ReadResponse readResponse)
            {
                if (readResponse != null && readResponse.ResultCollection != null && StatusCode.IsGood(readResponse.Status))
                {
                    foreach (ItemValueResult itemValueResult in readResponse.ResultCollection)
                    {
                        if (itemValueResult.Value != null && !StatusCode.IsError(itemValueResult.StatusCode))
                        {
                            _StatusUpdateEvent.Publish(new StatusInfo() { Type = GetEventType(itemValueResult.Name.ToString()), Value = itemValueResult.Value.ToString(), ObjectValue = Identity.ProtocolType });
                            //Update device actuator type on reading at connection
                            if (itemValueResult.Name.Equals(EventType.VA_ActuatorType.ToString()) || itemValueResult.Name.Equals(EventType.VA_FFActuatorType.ToString()))
                            {
                                if(string.IsNullOrEmpty(Identity.ActuatorType))
                                {
                                    UpdateControlEvent.Publish(new WidgetInfo()
                                    {
                                        EventName = "OnDeviceParamsUpdateEvent",
                                        ObjectNode = itemValueResult.Value.ToString(),
                                        ObjectInfo = EventType.VA_ActuatorType.ToString()
                                    });
                                }

                                Identity.ActuatorType = itemValueResult.Value.ToString();
                            }
                        }
                    }
                }
            });
        }

        public EventType GetEventType(string name)
        {
            // Maps an item name to the EventType member with the same name, which is how item
            // names double as status event types. Enum.TryParse is case-sensitive here. On failure
            // it writes the enum's zero value over the initial None. Example: "VA_ControlMode"
            // gives EventType.VA_ControlMode, while "va_controlmode" does not match.
            EventType eventType = EventType.None;

            Enum.TryParse(name, out eventType);

            return eventType;
        }

        public string GetXTE3000PSTMode()
        {
            // Reads VA_PSTMode synchronously at priority 1 and returns the localized label of the
            // matching enumeration item. A failed read, a null value or a missing resource
            // provider gives null.
            ItemValueResult itemValueResult = null;
            DiagnosticInfo diagnosticInfo = null;
            Item item = new Item("VA_PSTMode");

            if (StatusCode.IsGood(this._DataSource.Read(new OperationContext() { Priority = 1 }, item, out itemValueResult, out diagnosticInfo))
                && itemValueResult != null && itemValueResult.Value != null && this._ResourceProvider != null)
            {
                EnumItemDefinition definition = GetEnumItem("VA_PSTMode_Enumeration", Convert.ToInt32(itemValueResult.Value));

                return this._ResourceProvider.GetString(definition.Label);
            }

            return null;
        }

        public string GetXTE3000RemoteStop()
        {
            // Returns the text form of the matching relay contact enumeration item rather than a
            // localized label, and does not use the resource provider.
            ItemValueResult itemValueResult = null;
            DiagnosticInfo diagnosticInfo = null;
            Item item = new Item("VA_RemoteStop");

            if (StatusCode.IsGood(this._DataSource.Read(new OperationContext() { Priority = 1 }, item, out itemValueResult, out diagnosticInfo))
                && itemValueResult != null && itemValueResult.Value != null)
            {
                return Convert.ToString(GetEnumItem("RelayContact_Enumeration", Convert.ToInt32(itemValueResult.Value)));
            }

            return null;
        }

        public string GetXTE3000InterlockMode()
        {
            // Reads the serial-protocol interlock item and returns the localized label from the
            // interlock status enumeration. It returns null when the read fails, the value is null
            // or no resource provider is set.
            ItemValueResult itemValueResult = null;
            DiagnosticInfo diagnosticInfo = null;
            Item item = new Item("VA_XTERS232InterlockMode");

            if (StatusCode.IsGood(this._DataSource.Read(new OperationContext() { Priority = 1 }, item, out itemValueResult, out diagnosticInfo))
                && itemValueResult != null && itemValueResult.Value != null & this._ResourceProvider != null)
            {
                EnumItemDefinition definition = GetEnumItem("VA_Inerlock_Status_Enumeration", Convert.ToInt32(itemValueResult.Value));

                return this._ResourceProvider.GetString(definition.Label);
            }

            return null;
        }

        public string GetXTE3000HARTInterlockMode()
        {
            // Same as the serial variant, but reads the HART interlock item.
            ItemValueResult itemValueResult = null;
            DiagnosticInfo diagnosticInfo = null;
            Item item = new Item("VA_XTEHartInterlockMode");

            if (StatusCode.IsGood(this._DataSource.Read(new OperationContext() { Priority = 1 }, item, out itemValueResult, out diagnosticInfo))
                && itemValueResult != null && itemValueResult.Value != null & this._ResourceProvider != null)
            {
                EnumItemDefinition definition = GetEnumItem("VA_Inerlock_Status_Enumeration", Convert.ToInt32(itemValueResult.Value));
                return this._ResourceProvider.GetString(definition.Label);
            }

            return null;
        }

        public string GetXTE3000ModbusInterlockMode()
        {
            {
                // Same as the serial variant, but reads the generic interlock item.
                ItemValueResult itemValueResult = null;
                DiagnosticInfo diagnosticInfo = null;
                Item item = new Item("VA_InterlockMode");

                if (StatusCode.IsGood(this._DataSource.Read(new OperationContext() { Priority = 1 }, item, out itemValueResult, out diagnosticInfo))
                    && itemValueResult != null && itemValueResult.Value != null & this._ResourceProvider != null)
                {
                    EnumItemDefinition definition = GetEnumItem("VA_Inerlock_Status_Enumeration", Convert.ToInt32(itemValueResult.Value));

                    return this._ResourceProvider.GetString(definition.Label);
                }

                return null;
            }
        }

        public object GetXTE3000ActuatorPosition()
        {
            // Returns the position percentage exactly as read, without conversion, or null when
            // the read fails.
            ItemValueResult itemValueResult = null;
            DiagnosticInfo diagnosticInfo = null;
            Item item = new Item("VA_PositionPercentage");

            if (StatusCode.IsGood(this._DataSource.Read(new OperationContext() { Priority = 1 }, item, out itemValueResult, out diagnosticInfo))
                && itemValueResult != null && itemValueResult.Value != null)
            {
                return itemValueResult.Value;
            }

            return null;
        }

        public string GetXTE3000ActuatorStatus()
        {
            // Maps the serial actuator status number to its localized label, or returns null when
            // the read fails.
            string actuatorStatus = string.Empty;
            ItemValueResult itemValueResult = null;
            DiagnosticInfo diagnosticInfo = null;
            Item item = new Item("VA_XTERS232ActuatorStatus");

            if (StatusCode.IsGood(this._DataSource.Read(new OperationContext() { Priority = 1 }, item, out itemValueResult, out diagnosticInfo))
                && itemValueResult != null && itemValueResult.Value != null)
            {
                EnumItemDefinition definition = GetEnumItem("VA_ActuatorStatus_Enumeration", Convert.ToInt32(itemValueResult.Value));

                return this._ResourceProvider.GetString(definition.Label);
            }

            return null;
        }

        public bool GetXTE3000HARTActuatorStatus()
        {
            // Reads alarms, ESD and PST state in one request and reports ready only when all three
            // show an idle actuator. Each value starts at -1 and is replaced by the parsed value
            // of its result when present. A value that does not parse becomes 0, because
            // int.TryParse writes zero on failure.
            bool isReady = false;
            int alarams = -1;
            int esd = -1;
            int pst = -1;

            ItemValueResultCollection itemValues = null;
            DiagnosticInfoCollection diagnosticInfos = null;
            ItemCollection itemsToRead = new ItemCollection();

            itemsToRead.Add(new Item("VA_Alarms"));
            itemsToRead.Add(new Item("VA_ESDInProgress"));
            itemsToRead.Add(new Item("VA_PSTInProgress"));

            // The values are used only when exactly three results come back.
            if (StatusCode.IsGood(this._DataSource.Read(new OperationContext() { Priority = 1 }, itemsToRead, out itemValues, out diagnosticInfos)) && itemValues != null && itemValues.Count() == 3)
            {
                var alarms = itemValues.Where(itemRes => itemRes.Name.Equals("VA_Alarms")).FirstOrDefault();

                if (alarms != null)
                {
                    int.TryParse(Convert.ToString(alarms.Value), out alarams);
                }

                var esdInprogress = itemValues.Where(itemRes => itemRes.Name.Equals("VA_ESDInProgress")).FirstOrDefault();

                if (esdInprogress != null)
                {
                    int.TryParse(Convert.ToString(esdInprogress.Value), out esd);
                }

                var pstInprogress = itemValues.Where(itemRes => itemRes.Name.Equals("VA_PSTInProgress")).FirstOrDefault();

                if (pstInprogress != null)
                {
                    int.TryParse(Convert.ToString(pstInprogress.Value), out pst);
                }

                // Equality comparisons are used, so any extra bit set in the alarm word makes the
                // result false.
                if (alarams == (int)AlarmBitMask.ActuatorStatusReady 
                    && esd == (int)EsdStatusBitMask.EsdInprogrssNone
                    && pst == (int)PstStatusBitMask.None)
                {
                    isReady = true;
                }
            }

            return isReady;
        }

        private EnumItemDefinition GetEnumItem(string EnumerationName, int EnumValue)
        {
            // Finds the item of the named enumeration whose Value text equals the decimal text of
            // EnumValue. Example: 3 matches an item with Value "3" but not one with "03". It
            // returns null for an unknown or empty enumeration, or when nothing matches.
            EnumerationDefinition definition = GetEnumeration(EnumerationName);

            if (definition == null || definition.Children == null || definition.Children.Count <= 0)
            {
                return null;
            }

            foreach (IConfigurationElement item in definition.Children)
            {
                EnumItemDefinition enumDefinition = item as EnumItemDefinition;

                if (enumDefinition.Value == EnumValue.ToString())
                {
                    return enumDefinition;
                }
            }
            return null;
        }

        public string GetXTERS232ActuatorMode()
        {
            // Builds "VA_" + raw value + "Mode" from the serial mode state item without checking
            // it against an enumeration. A failed read gives an empty string. Example: a value of
            // Stop gives VA_StopMode, which PromptAndExitSetupMode checks for.
            string actuatorMode = string.Empty;
            ItemValueResult itemValueResult = null;
            DiagnosticInfo diagnosticInfo = null;
            Item item = new Item("VA_XTERS232ActuatorModeState");

            if (StatusCode.IsGood(this._DataSource.Read(new OperationContext() { Priority = 1 }, item, out itemValueResult, out diagnosticInfo))
                && itemValueResult != null && itemValueResult.Value != null)
            {
                actuatorMode = string.Format("VA_{0}Mode", itemValueResult.Value);
            }

            return actuatorMode;
        }

        public string GetRTSACPActuatorMode()
        {
            // On HART the raw value is matched by text against the HART mode enumeration and
            // returned as "VA_" + the item's ToString. A missing enumeration gives null and no
            // match gives an empty string. Other protocols build "VA_" + value + "Mode" from
            // VA_ActuatorModeState.
            string actuatorMode = string.Empty;
            ItemValueResult itemValueResult = null;
            DiagnosticInfo diagnosticInfo = null;

            Item item = null;

            if (this.Identity["PROTOCOLTYPE"].Equals("HART"))
            {
                item = new Item("VA_RTSHARTActuatorModeState");

                if (StatusCode.IsGood(this._DataSource.Read(new OperationContext() { Priority = 1 }, item, out itemValueResult, out diagnosticInfo))
                    && itemValueResult != null && itemValueResult.Value != null)
                {
                    EnumerationDefinition rtshartEnumerationDefinition = this.FDADeviceConfiguration.GetEnumeration("VA_RTSHARTActuatorMode_Enumeration");

                    if (rtshartEnumerationDefinition == null || rtshartEnumerationDefinition.Children == null || rtshartEnumerationDefinition.Children.Count <= 0)
                    {
                        return null;
                    }

                    foreach (IConfigurationElement modeElement in rtshartEnumerationDefinition.Children)
                    {
                        EnumItemDefinition definition = modeElement as EnumItemDefinition;

                        // Both sides are compared as text, so an enumeration value "1" matches a
                        // read value of 1 whatever its numeric type.
                        if (definition.Value.ToString() == itemValueResult.Value.ToString())
                        {
                            return actuatorMode = string.Format("VA_{0}", definition.ToString());
                        }
                    }
                }
            }
            else
            {
                item = new Item("VA_ActuatorModeState");

                if (StatusCode.IsGood(this._DataSource.Read(new OperationContext() { Priority = 1 }, item, out itemValueResult, out diagnosticInfo))
                    && itemValueResult != null && itemValueResult.Value != null)
                {
                    actuatorMode = string.Format("VA_{0}Mode", itemValueResult.Value);
                }
            }

            return actuatorMode;
        }

        public string GetRTSACPGlobalStatus()
        {
            // Same text lookup as the HART mode, here against the global status enumeration.
            string actuatorMode = string.Empty;
            ItemValueResult itemValueResult = null;
            DiagnosticInfo diagnosticInfo = null;

            Item item = new Item("VA_GlobalStatus");

            if (StatusCode.IsGood(this._DataSource.Read(new OperationContext() { Priority = 1 }, item, out itemValueResult, out diagnosticInfo))
                && itemValueResult != null && itemValueResult.Value != null)
            {
                EnumerationDefinition rtshartEnumerationDefinition = this.FDADeviceConfiguration.GetEnumeration("VA_GlobalStatus_Enumeration");

                if (rtshartEnumerationDefinition == null || rtshartEnumerationDefinition.Children == null || rtshartEnumerationDefinition.Children.Count <= 0)
                {
                    return null;
                }

                foreach (IConfigurationElement modeElement in rtshartEnumerationDefinition.Children)
                {
                    EnumItemDefinition definition = modeElement as EnumItemDefinition;

                    if (definition.Value.ToString() == itemValueResult.Value.ToString())
                    {
                        return actuatorMode = string.Format("VA_{0}", definition.ToString());
                    }
                }
            }

            return actuatorMode;
        }

        public int GetXTEHARTLoggedInUser()
        {
            // Returns -1 when the read fails, the value is null, or it does not parse as an
            // integer.
            ItemValueResult itemValueResult = null;
            DiagnosticInfo diagnosticInfo = null;
            Item item = new Item("VA_UserLevelLogged");
            int XTEHartLoggedInUser;

            if (StatusCode.IsGood(this._DataSource.Read(new OperationContext() { Priority = 1 }, item, out itemValueResult, out diagnosticInfo))
                && itemValueResult != null && itemValueResult.Value != null && int.TryParse(Convert.ToString(itemValueResult.Value), out XTEHartLoggedInUser))
            {
                return XTEHartLoggedInUser;
            }

            return -1;
        }

        public string GetXTEHARTActuatorMode()
        {
            // Same text lookup as the HART branch of GetRTSACPActuatorMode, here against the HART
            // mode enumeration of this model family.
            string actuatorMode = string.Empty;
            ItemValueResult itemValueResult = null;
            DiagnosticInfo diagnosticInfo = null;

            Item item = new Item("VA_XTEHartActuatorModeState");

            if (StatusCode.IsGood(this._DataSource.Read(new OperationContext() { Priority = 1 }, item, out itemValueResult, out diagnosticInfo))
                && itemValueResult != null && itemValueResult.Value != null)
            {
                EnumerationDefinition rtshartEnumerationDefinition = this.FDADeviceConfiguration.GetEnumeration("VA_XTEHartActuatorMode_Enumeration");

                if (rtshartEnumerationDefinition == null || rtshartEnumerationDefinition.Children == null || rtshartEnumerationDefinition.Children.Count <= 0)
                {
                    return null;
                }

                foreach (IConfigurationElement modeElement in rtshartEnumerationDefinition.Children)
                {
                    EnumItemDefinition definition = modeElement as EnumItemDefinition;

                    if (definition.Value.ToString() == itemValueResult.Value.ToString())
                    {
                        return actuatorMode = string.Format("VA_{0}", definition.ToString());
                    }
                }
            }

            return actuatorMode;
        }

        public string GetActutorMode()
        {
            // Reads the Fieldbus mode item for one model on Fieldbus and VA_ActuatorMode
            // otherwise. The value is named as VA_<name> through the ActuatorMode enumeration, and
            // the result is empty when the read fails or nothing matches.
            string actuatorMode = string.Empty;
            ItemValueResult itemValueResult = null;
            DiagnosticInfo diagnosticInfo = null;
            Item item = null;

            if(Identity.DeviceModel == "EHO" && Identity.ProtocolType == "Fieldbus")
            {
                item = new Item("VA_FFActuatorMode");
            }
            else
            {
                item = new Item("VA_ActuatorMode");
            }

            if (StatusCode.IsGood(this._DataSource.Read(new OperationContext() { Priority = 1 }, item, out itemValueResult, out diagnosticInfo))
                && itemValueResult != null && itemValueResult.Value != null)
            {
                actuatorMode = GetActuatorModeEnumItemName(itemValueResult.Value);
            }

            return actuatorMode;
        }

        public string GetDCMlinkRDMSlaveMode()
        {
            // Maps the slave mode number to a mode string: 1 is setup, 2 stop, 3 local, and 4 or
            // any other number remote. A failed read returns an empty string. A non-numeric value
            // makes Convert.ToInt32 throw to the caller.
            string actuatorMode = string.Empty;
            ItemValueResult itemValueResult = null;
            DiagnosticInfo diagnosticInfo = null;
            Item item = new Item("VA_RDMSlaveActuatorMode");

            if (StatusCode.IsGood(this._DataSource.Read(new OperationContext() { Priority = 1 }, item, out itemValueResult, out diagnosticInfo))
                && itemValueResult != null && itemValueResult.Value != null)
            {
                switch (Convert.ToInt32(itemValueResult.Value))
                { 
                    case 1: actuatorMode = "VA_SetupMode";
                        break;
                    case 2: actuatorMode = "VA_StopMode";
                        break;
                    case 3: actuatorMode = "VA_LocalMode";
                        break;
                    case 4:
                    default: actuatorMode = "VA_RemoteMode";
                        break;
                }
            }
            return actuatorMode;
        }

        private string GetActuatorModeEnumItemName(object value)
        {
            // Finds the ActuatorMode item whose value text equals the given value's text and
            // returns "VA_" + its name. The result is empty when the enumeration is not set or
            // nothing matches. The value must not be null.
            string actuatorModeName = string.Empty;

            if (ActuatorMode != null)
            {
                EnumItem enumItem = ActuatorMode.Where(E => E.Value.ToString() == value.ToString()).FirstOrDefault();

                if (enumItem != null)
                {
                    actuatorModeName = string.Format("VA_{0}", enumItem.Name);
                }
            }
            return actuatorModeName;
        }

        public StatusCode SetActuatorMode(OperationContext context, ItemValue itemValue)
        {
            // Writes itemValue through the data source. When the write is good and the value is
            // true, it publishes Setup as the actuator mode state. itemValue.Value must be a boxed
            // bool, otherwise the cast throws after a good write.
            DiagnosticInfo diagnosticInfo = null;
            ItemResult itemResult = null;

            StatusCode code = this._DataSource.Write(context, itemValue, out itemResult, out diagnosticInfo);

            if (StatusCode.IsGood(code) && (Boolean)itemValue.Value)
            {
                _StatusUpdateEvent.Publish(new StatusInfo()
                {
                    Type = EventType.VA_ActuatorModeState,
                    Value = "Setup"
                });
            }

            return code;
        }

        public StatusCode SetHartActuatorMode(string actuatorMode)
        {
            // Reads, rather than writes, the item named by actuatorMode at priority 1. It
            // publishes Setup when that read is good and returns the read status.
            ItemValueResult itemValueResult = null;
            DiagnosticInfo diagnosticInfo = null;
            Item item = new Item(actuatorMode);
            OperationContext context = new OperationContext() { Priority = 1 };

            StatusCode code = this._DataSource.Read(context, item, out itemValueResult, out diagnosticInfo);

            if (StatusCode.IsGood(code))
            {
                _StatusUpdateEvent.Publish(new StatusInfo()
                {
                    Type = EventType.VA_ActuatorModeState,
                    Value = "Setup"
                });
            }

            return code;
        }

        public void UpdateFFActuatorMode(string actuatorMode)
        {
            // Strips the first three and the last four characters before publishing, turning
            // VA_<name>Mode into <name>. Example: VA_SetupMode becomes Setup. A null or empty
            // string publishes nothing. A non-empty string shorter than seven characters makes
            // Remove throw.
            if (!string.IsNullOrEmpty(actuatorMode))
            {
                actuatorMode = actuatorMode.Remove(0, 3);
                actuatorMode = actuatorMode.Remove(actuatorMode.Length - 4, 4);
                _StatusUpdateEvent.Publish(new StatusInfo()
                {
                    Type = EventType.VA_FFActuatorModeState,
                    Value = actuatorMode
                });
            }
        }

        public void UpdateActuatorMode(string actuatorMode)
        {
            // Same trimming as UpdateFFActuatorMode, published as the generic actuator mode state.
            if (!string.IsNullOrEmpty(actuatorMode))
            {
                actuatorMode = actuatorMode.Remove(0, 3);
                actuatorMode = actuatorMode.Remove(actuatorMode.Length - 4, 4);
                _StatusUpdateEvent.Publish(new StatusInfo()
                {
                    Type = EventType.VA_ActuatorModeState,
                    Value = actuatorMode
                });
            }
        }

        public void UpdateXTERS232ActuatorMode(string actuatorMode)
        {
            // Same trimming, published as the serial actuator mode.
            if (!string.IsNullOrEmpty(actuatorMode))
            {
                actuatorMode = actuatorMode.Remove(0, 3);
                actuatorMode = actuatorMode.Remove(actuatorMode.Length - 4, 4);
                _StatusUpdateEvent.Publish(new StatusInfo()
                {
                    Type = EventType.VA_XTERS232ActuatorMode,
                    Value = actuatorMode
                });
            }
        }

        internal void UpdateEventChanges(WidgetInfo widgetInfo)
        {
            // Forwards the event to the view when one exists.
            if(_DeviceWorkArea != null)
            {
                _DeviceWorkArea.UpdateEvent(widgetInfo);
            }            
        }

        public string GetWidgetName(IConfigurationElement Definition)
        {
            // Walks up the configuration tree from Definition. It returns the name of the nearest
            // parent that is a tab item, or a widget whose type is not StaticWidget; static
            // widgets are passed through. An element with no parent, or a walk that reaches the
            // root without a match, gives an empty string.
            if (Definition == null || Definition.Parent == null)
            {
                return string.Empty;
            }

            if (Definition.Parent is TabItemDefinition)
            {
                return Definition.Parent.Name;
            }
            else if (Definition.Parent is WidgetDefinition)
            {
                if (!Definition.Parent.TypeOf.Equals("StaticWidget"))
                {
                    return Definition.Parent.Name;
                }
            }

            return GetWidgetName(Definition.Parent);
        }

        internal void GetAndUpdateTabItemHeaderColor(IConfigurationElement definition)
        {
            // Finds the owning tab or widget name and, when the view hosts a static tab layout,
            // recolours that tab's header. OnControlValueChangeEvent goes to the view whenever a
            // name was found and a view exists.
            string widgetName = GetWidgetName(definition);

            if (!string.IsNullOrEmpty(widgetName) && _DeviceWorkArea != null)
            {
                if(_DeviceWorkArea.WidgetHolder.Content is UserControl)
                {
                    UserControl userControl = _DeviceWorkArea.WidgetHolder.Content as UserControl;

                    if(userControl.Content is VAStaticTabControlLayout)
                    {
                        (userControl.Content as VAStaticTabControlLayout).GetAndUpdateTabItemHeaderColor(widgetName);
                    }
                }                

                _DeviceWorkArea.UpdateEvent(new WidgetInfo() { EventName = "OnControlValueChangeEvent" });
            }
        }

        internal void SetAllTabItemHeaderColor(bool onlySelectedTab = false)
        {
            // Header colours change on the UI thread through BeginInvoke, so after this method
            // returns. OnControlValueChangeEvent is sent to the view at once.
            if (_DeviceWorkArea != null && _DeviceWorkArea.WidgetHolder.Content is UserControl)
            {
                UserControl userControl = _DeviceWorkArea.WidgetHolder.Content as UserControl;

                if (userControl != null && userControl.Content is VAStaticTabControlLayout)
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        (userControl.Content as VAStaticTabControlLayout).SetAllTabItemHeaderColor(onlySelectedTab);
                    }));
                }

                _DeviceWorkArea.UpdateEvent(new WidgetInfo() { EventName = "OnControlValueChangeEvent" });
            }
        }

        public List<IWidgetController> GetControllers(string itemToRead = "", bool isNext = false)
        {
            // Collects the controllers a read should cover, from the first widget, or from the
            // second when isNext is set and at least two exist. Monitor, diagnostics, profile and
            // logger widgets add their own controller, preceded on nine models by their tab
            // controllers. A dynamic widget adds its own controller, and any other widget adds its
            // tab controllers. For itemToRead, empty or ReadEntireConfiguration means all tabs,
            // ReadPage means the selected tab plus profile config tabs, and any other text means
            // no tab controllers.
            List<IWidgetController> controllers = new List<IWidgetController>();

            if (this.WidgetCollection == null || this.WidgetCollection.Count <= 0)
            {
                return controllers;
            }

            WidgetControl tabHolder = this.WidgetCollection[0].Widget as WidgetControl;

            if (isNext && this.WidgetCollection.Count > 1)
            {
                tabHolder = this.WidgetCollection[1].Widget as WidgetControl;
            }

            if (tabHolder == null)
            {
                return controllers;
            }

            if (tabHolder.Definition.Name.Equals("StatusMonitorWidget")
                || tabHolder.Definition.Name.Equals("TimestampAdvancedDiagnosticsWidget")
                || tabHolder.Definition.Name.Equals("PositionAdvancedDiagnosticsWidget")
                || tabHolder.Definition.Name.Equals("ElapsedTimeAdvancedDiagnosticsWidget")
                || tabHolder.Definition.Name.Equals("ValveControlWidget")
                || tabHolder.Definition.Name.Equals("MaxTorqueProfileWidget")
                || tabHolder.Definition.Name.Equals("TorqueProfileWidget")
                || tabHolder.Definition.Name.Equals("TorqueCurveWidget")
                || tabHolder.Definition.Name.Equals("XTERS232TorqueCurveWidget")
                || tabHolder.Definition.Name.Equals("PressureProfileWidget")
                || tabHolder.Definition.Name.Equals("SelfCalibrationPressureProfileWidget")
                || tabHolder.Definition.Name.Equals("PSTFSTTorqueProfileWidget")
                || tabHolder.Definition.Name.Equals("DataLoggerWidget")
                || tabHolder.Definition.Name.Equals("ConnectionLoggerWidget")
                || tabHolder.Definition.Name.Equals("HistoryLogWidget")
                || tabHolder.Definition.Name.Equals("PSTCurveWidget")
                || tabHolder.Definition.Name.Equals("EFSCurveWidget"))
            {
                if (Identity.DeviceModel.Equals("TEC2")
                  || Identity.DeviceModel.Equals("Model500")
                  || Identity.DeviceModel.Equals("EHO")
                  || Identity.DeviceModel.Equals("M2CP")
                  || Identity.DeviceModel.Equals("XTE3000")
                    || Identity.DeviceModel.Equals("ICON3000")
                    || Identity.DeviceModel.Equals("ICON2000")
                    || Identity.DeviceModel.Equals("EFS")
                    || Identity.DeviceModel.Equals("F01"))
                {
                    controllers.AddRange(UpdateControllerList(tabHolder, itemToRead));
                }

                // The holder's own controller is always added, after any tab controllers.
                controllers.Add(tabHolder.Controller);
            }
            else if (tabHolder as DynamicWidget != null)
            {
                // Only a controller of type WidgetController comes back; otherwise null is added
                // to the list.
                controllers.Add(UpdateControllerList(tabHolder as DynamicWidget));
            }
            else
            {
                controllers = UpdateControllerList(tabHolder, itemToRead);
            }

            return controllers;
        }

        private IWidgetController UpdateControllerList(WidgetControl dynamicWidget)
        {
            return dynamicWidget.Controller as WidgetController;
        }

        private List<IWidgetController> UpdateControllerList(WidgetControl widgetControl, string itemToRead)
        {
            // Reads the tabs on the UI thread: directly when already on it, otherwise through a
            // synchronous Dispatcher.Invoke, so the list is complete when this returns. An
            // exception inside the invoke is logged and leaves an empty list. An itemToRead other
            // than the three recognized values also gives an empty list.
            List<IWidgetController> controllers = new List<IWidgetController>();

            if (widgetControl.Dispatcher.CheckAccess())
            {
                if (string.IsNullOrEmpty(itemToRead) || itemToRead == "ReadEntireConfiguration")
                {
                    controllers = GetControllerFromTab(widgetControl.Content as TabControlLayout);
                }
                else if (itemToRead == "ReadPage")
                {
                    controllers = GetControllerFromTab(widgetControl.Content as TabControlLayout, true);
                }
            }
            else
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    try
                    {
                        if (string.IsNullOrEmpty(itemToRead) || itemToRead == "ReadEntireConfiguration")
                        {
                            controllers = GetControllerFromTab(widgetControl.Content as TabControlLayout);
                        }
                        else if (itemToRead == "ReadPage")
                        {
                            controllers = GetControllerFromTab(widgetControl.Content as TabControlLayout, true);
                        }
                    }
                    catch (InvalidOperationException ex)
                    {
                        Log.ErrorException("InvalidOperationException::: DeviceUI:: UpdateControllerList :: Exception is raised. :: " + ex.StackTrace, ex);
                    }
                    catch (Exception exception)
                    {
                        Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised" + exception.StackTrace, exception);
                    }
                }));
            }

            return controllers;
        }

        private List<IWidgetController> GetControllerFromTab(TabControlLayout tabControlLayout, bool onlySelectedTab = false)
        {
            // Returns the WidgetController of each tab that has one. With onlySelectedTab, only
            // the selected tab and tabs named TorqueProfileConfig or PressureProfileConfig are
            // included. A null layout gives an empty list. Example: with three tabs, the second
            // selected and the third a profile config tab, only the second and third controllers
            // are returned.
            List<IWidgetController> controllers = new List<IWidgetController>();

            if (tabControlLayout == null)
            {
                return controllers;
            }

            foreach (VATabItemControl tabItem in tabControlLayout.Items)
            {
                WidgetController controller = null;

                // Profile config tabs match the first condition whatever the selection, so they
                // are included in both modes.
                if((onlySelectedTab && tabItem.IsSelected) || (tabItem.Definition.Name.Equals("TorqueProfileConfig") ||
                    tabItem.Definition.Name.Equals("PressureProfileConfig")))
                {
                     controller = GetController(tabItem.Content);
                }                
                else if(!onlySelectedTab)
                {
                    controller = GetController(tabItem.Content);
                }

                if (controller != null)
                {
                    controllers.Add(controller);
                }
            }

            return controllers;
        }

        internal void UpdateStatusUpdateEvent(StatusInfo statusInfo)
        {
            // Lets other classes publish a status through this device's event when it exists.
            if (_StatusUpdateEvent != null)
            {
                _StatusUpdateEvent.Publish(statusInfo);
            }
        }

        internal DateTime GetDateTime(DateTime dateTime)
        {
            // Formats dateTime with a fixed pattern and parses it back in the current culture.
            // This drops everything below a millisecond and gives an Unspecified kind. Example:
            // 10:15:30.1234567 comes back as 10:15:30.123. If the round trip fails or throws, the
            // current local time is returned instead.
            try
            {
                
                if (DateTime.TryParseExact(string.Format("{0:dd MMM yyyy HH:mm:ss.fff}", dateTime), "dd MMM yyyy HH:mm:ss.fff", CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime timeStamp))
                {
                    return timeStamp;
                }
            }
            catch(Exception ex)
            {
                Log.ErrorException("DeviceUI:: GetDateTime() Error occurred while type casting datatime ", ex);
            }
            return DateTime.Now;
        }

        /// <summary>
        /// This method return formatted datatime to store in database.
        /// </summary>
        /// <returns>formatted datatime returns based on culture "dd MMM yyyy HH:mm:ss.fff"</returns>
        internal DateTime GetFormattedDateTime()
        {
            try
            {
                // With a data set selected, its ActualValue is converted to a date; otherwise the
                // current time is used. Both go through GetDateTime. A value that cannot be
                // converted is logged and gives the current time.
                DataSetValue selectedDataSet = GetSelectedDataSet();
                if (selectedDataSet != null)
                {
                    return GetDateTime(Convert.ToDateTime(selectedDataSet.ActualValue));
                }
                else
                {
                    return GetDateTime(DateTime.Now);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException("DeviceUI:: GetFormattedDateTime() Error occurred while type casting datatime ", ex);
            }
            return DateTime.Now;
        }

        /// <summary>
        /// This method gets the control mode from the actuator.
        /// </summary>
        /// <returns>integer value of the control mode.</returns>
        public int GetControlMode()
        {
            // Returns -1 when the read fails or gives null. Otherwise the value is narrowed with
            // Convert.ToInt16, so values outside the Int16 range throw to the caller.
            int currentControlMode = -1;

            ItemValueResult itemValueResult = null;
            DiagnosticInfo diagnosticInfo = null;
            Item item = new Item("VA_ControlMode");
            OperationContext context = new OperationContext() { Priority = 1 };

            StatusCode code = this._DataSource.Read(context, item, out itemValueResult, out diagnosticInfo);

            if (StatusCode.IsGood(code) && itemValueResult != null &&
                itemValueResult.Value != null)
            {
                currentControlMode = Convert.ToInt16(itemValueResult.Value);
            }

            return currentControlMode;
        }

        /// <summary>
        /// This method retruns dataset Id of the selected data set.
        /// </summary>
        /// <returns></returns>
        public string GetSelectedDataSetId()
        {
            if(_DeviceWorkArea != null)
            {
                return _DeviceWorkArea.GetSelectedDataSetActualValue();
            }            
            return string.Empty;
        }

        private void OnClientNotification(string message)
        {
            // Shows any non-empty message from the connection service as an information box.
            if (!string.IsNullOrEmpty(message))
            {
                VAMessageBox.Show(ResourceProvider, message, "res_ApplicationTitle", MessageIcon.InformationIcon, true);
            }
        }

        /// <summary>
        /// This method retruns the pressure unit of the actuator.
        /// </summary>
        /// <returns>Integer value of the pressure unit.</returns>
        public int GetPressureUnit()
        {
            // Uses the controller's cached pressure unit when there is one. Online with an empty
            // cache, it reads the unit from the device at priority 1 and stores it in the item, so
            // the next call takes the cached branch. Controller must be set. For a database node
            // the cache is used as is, and a null cache converts to 0. A failed online read leaves
            // -1.
            int currentPressureUnit = -1;
            DataItem dataItem = Controller.GetOrCreateBindableDataItem("VA_PressureUnit");

            if (!IsDataBaseNodeSelected)
            {
                if ((dataItem == null || dataItem.DeviceValue == null))
                {
                    ItemValueResult itemValueResult = null;
                    DiagnosticInfo diagnosticInfo = null;
                    Item item = new Item("VA_PressureUnit");
                    OperationContext context = new OperationContext() { Priority = 1 };

                    StatusCode code = this._DataSource.Read(context, item, out itemValueResult, out diagnosticInfo);

                    if (StatusCode.IsGood(code) && itemValueResult != null &&
                        itemValueResult.Value != null)
                    {
                        currentPressureUnit = Convert.ToInt16(itemValueResult.Value);
                        dataItem.SetDeviceValueInternal(itemValueResult.Value);
                    }
                }
                else
                {
                    currentPressureUnit = Convert.ToInt16(dataItem.DeviceValue);
                }
            }
            else
            {
                currentPressureUnit = Convert.ToInt16(dataItem.DeviceValue);
            }
            return currentPressureUnit;
        }
        /// <summary>
        /// This method gets the widget type used for the permissions of a widget or window.
        /// </summary>
        /// <param name="widgetType">Name of the widget or window</param>
        /// <returns></returns>
        public DPI.Common.WidgetType GetWidgetType(string widgetType)
        {
            // Maps a widget or window name to its permission category. Unknown names give OTHERS,
            // and the actuator mode window depends on the model.
            switch (widgetType)
            {
                case "StatusMonitorWidget":
                case "EventLogViewerWindow":
                    return DPI.Common.WidgetType.MONITOR;
                case "DetailedSetUpWidget":
                case "FactorySettingWidget":
                case "DataLoggerWidget":
                case "HistoryLogWidget":
                case "CardReportViewer":
                case "RestartProcessor":
                case "ConnectionLoggerWidget":
                case "AdvancedBlockMode":
                case "ProtocolMode":
                case "WriteProtect":
                case "SetUserLevel":
                case "SetpointRevolutionSpeedView":
                case "SetLocalDisplayPassword":
                case "ActivateFaultState":
                case "RestartDefaults":
                case "RestartResource":
                    return DPI.Common.WidgetType.PARAMETER;
                case "AnalogInput1CalibrationWindow":
                case "AnalogInput2CalibrationWindow":
                case "AnalogOutputCalibrationWindow":
                case "AnalogOutput1CalibrationWindow":
                case "AnalogOutput2CalibrationWindow":
                case "AnalogTorquePotInputCalibrationWindow":
                    return DPI.Common.WidgetType.CALIBRATION;
                case "TorqueProfileWidget":
                case "MaxTorqueProfileWidget":
                case "TorqueCurveWidget":
                case "PressureProfileWidget":
                case "SelfCalibrationPressureProfileWidget":
                case "XTERS232TorqueCurveWidget":
                case "PSTFSTTorqueProfileWidget":
                case "PSTCurveWidget":
                case "EFSCurveWidget":
                    return DPI.Common.WidgetType.PROFILE;
                case "ValveControlWidget":
                    return DPI.Common.WidgetType.CONTROL;
                case "ActuatorModeWindow":
                    //M2CP or MPA doesn't have Setup mode.
                    if (Identity.DeviceModel == "M2CP" 
                        || Identity.DeviceModel == "MPA")
                    {
                        return DPI.Common.WidgetType.MONITOR;
                    }
                    return DPI.Common.WidgetType.PARAMETER;
                default:
                    return DPI.Common.WidgetType.OTHERS;
            }
        }


        /// <summary>
        /// Updates the Widget information and accesing user.
        /// </summary>
        /// <param name="widgetName">Name of the wigdet </param>
        public void UpdateWidgetInfo(string widgetName)
        {
            // Reports the logged-in user name, the category from GetWidgetType and the widget name
            // to the data source.
            DataSource.UpdateWidgetInfo(ViewModels.UserGroupModel.UserInfo.UserName, GetWidgetType(widgetName), widgetName);
        }

        /// <summary>
        /// Gets Current Fieldbus Ouput Block Mode
        /// <returns>true/false or Instantiate/Propagate</returns>
        /// <returns>-1 if not found</returns>
        /// </summary>
        internal int GetProtocolMode()
        {
            // Reads VA_ProtocolMode at priority 1. A boolean maps true to 0 and false to 1; any
            // other value is parsed as an integer. A failed read keeps -1, while a value that is
            // neither boolean nor integer gives 0, because int.TryParse writes zero on failure.
            // Example: "True" gives 0 and "2" gives 2.
            int mode = -1;
            bool modeAsBool = false;

            ItemValueResult itemValueResult = null;
            DiagnosticInfo diagnosticInfo = null;
            Item item = new Item("VA_ProtocolMode");
            OperationContext context = new OperationContext() { Priority = 1 };

            StatusCode code = this._DataSource.Read(context, item, out itemValueResult, out diagnosticInfo);

            if (StatusCode.IsGood(code) && itemValueResult != null &&
                itemValueResult.Value != null)
            {
                if (bool.TryParse(Convert.ToString(itemValueResult.Value), out modeAsBool))
                {
                    mode = modeAsBool ? 0 : 1;
                }
                else
                {
                    int.TryParse(Convert.ToString(itemValueResult.Value), out mode);
                }
            }

            return mode;
        }

        #region IDisposbale Memebers

        public void DisposeDeviceUI()
        {
            // Detaches all three connection-service handlers and the language handler, disposes
            // both mode enumerations and drops the region manager, view, event aggregator and UI
            // event. Removing freshly created delegates works because delegate equality compares
            // target and method. Afterwards the launch methods find no view, and publishing
            // through UpdateControlEvent fails.
            if (this.ConnectionService != null)
            {
                this.ConnectionService.OnClientNotification -= new ClientNotificationDelegate(OnClientNotification);
                this.ConnectionService.OnValueChangeNotification -= new ValueChangeDelegate(OnDataReceivedEvent);
                this.ConnectionService.OnItemValueResultNotification -= new ItemValueResultUpdateDelegate(OnItemValueResultNotification);
            }

            if (ActuatorMode != null)
            {
                ActuatorMode.Dispose();
                ActuatorMode = null;
            }

            if (ControlMode != null)
            {
                ControlMode.Dispose();
                ControlMode = null;
            }

            if (ResourceProvider != null)
            {
                this.ResourceProvider.LanguageChanged -= new LanguageChangedDelegate(OnLanguageChanged);
            }

            _RegionManager = null;
            _DeviceWorkArea = null;
            _EventAggregator = null;
            UpdateControlEvent = null;
        }

        /// <summary>
        /// Main Dispose Method
        /// </summary>
        /// <param name="isDisposable">If True, managed resources are released as well</param>
        protected override void Dispose(bool isDisposable)
        {
            // Managed cleanup runs only when isDisposable is true. It detaches the value-change
            // and item-result handlers, disposes the mode enumerations and drops the shared
            // references. base.Dispose runs last in both cases.
            if (isDisposable)
            {
                if (this.ConnectionService != null)
                {
                    this.ConnectionService.OnValueChangeNotification -= new ValueChangeDelegate(OnDataReceivedEvent);
                    this.ConnectionService.OnItemValueResultNotification -= new ItemValueResultUpdateDelegate(OnItemValueResultNotification);
                }

                if (ActuatorMode != null)
                {
                    ActuatorMode.Dispose();
                    ActuatorMode = null;
                }

                if (ControlMode != null)
                {
                    ControlMode.Dispose();
                    ControlMode = null;
                }

                _DeviceWorkArea = null;
                UpdateControlEvent = null;
                _EventAggregator = null;
                _RegionManager = null;
            }

            base.Dispose(isDisposable);
        }

        #endregion IDisposbale Memebers

        #endregion Methods
    }
}
