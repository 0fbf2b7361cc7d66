/*
 * Drives the status bar. It keeps bindable properties for the background service state, actuator
 * connection, actuator type and mode icons, control mode, protocol mode, scheduler flag, task
 * popup and an informational message, and most of them raise a change notification. The
 * constructor subscribes UpdateEvent and UpdateStatusEvent to aggregated events, hooks network
 * traffic notifications, loads localized texts and starts a background thread that polls a Windows
 * service through CheckServiceExist. UpdateStatusEvent stores mode enumerations from ActuatorMode
 * and ControlMode events and later looks up state values in them, so those events must arrive
 * before the matching state events can have an effect. Setters chain: IsServiceRunning refreshes
 * NetworkServiceInfo and clears IsNetworkConnected, which rewrites NetworkConnectionInfo.
 */
using System;
using System.Linq;
using System.Timers;

namespace PRINENOR.Controls.ViewModels
{
    using DPI.Client;
    using DPI.Common;
    using DPI.DataAccess;
    using DPI.Localization;
    using DPI.Network;
    using DPI.Settings;
    using DPI.UI;

    using Microsoft.Practices.Composite.Events;

    using System.IO;
    using System.Management;
    using System.Management.Automation;
    using System.Reflection;
    using System.ServiceProcess;
    using System.Threading;

    using PRINENOR.Controls.Events;

    public class StatusBarViewModel : BaseViewModel
    {
        #region Private Members
        /// <summary>
        /// Flipped by UpdateEvents before each publish; it starts true, so the first call publishes
        /// false.
        /// </summary>
        private bool _IsTaskBarHide = true;

        /// <summary>
        /// Service status thread
        /// </summary>
        private Thread _ServiceThread;
        private string _NetworkServiceInfo = string.Empty;
        private string _NetworkConnectionInfo = string.Empty;
        private string _ActuatorTypeInfo = string.Empty;
        /// <summary>
        /// Held as object so it can be null or one of the strings that the ActuatorType setter
        /// matches; the initial empty string maps to no icon.
        /// </summary>
        private object _ActuatorType = string.Empty;
        private string _ActuatorTypeSource = string.Empty;
        private string _ActuatorModeToolTip = string.Empty;
        private string _ActuatorModeSource = string.Empty;

        /// <summary>
        /// Filled by ActuatorMode status events and searched by the actuator mode state cases;
        /// until the first such event it is null and those cases change nothing.
        /// </summary>
        private Enumeration _ActuatorModeEnumeration;
        /// <summary>
        /// Filled by ControlMode status events and searched by the VA_ControlMode case, which
        /// changes nothing while this is null.
        /// </summary>
        private Enumeration _ControlModeEnumeration;
        /// <summary>
        /// Single-shot timer created on first use by AutoStopPopup and released in Dispose.
        /// </summary>
        private System.Timers.Timer _Timer;
        private string _ControlModeIcon = string.Empty;
        private string _ControlModeInfo = string.Empty;
        private string _InformationalMessage = string.Empty;
        /// <summary>
        /// Written both from the service polling thread and from event handlers.
        /// </summary>
        bool _IsServiceRunning;
        bool _IsNetworkConnected;
        private bool _CommunicationStatus;
        /// <summary>
        /// Null means no protocol mode is known; a closed tag resets it to null.
        /// </summary>
        bool? _IsAutoProtocolMode;
        string _ProtocolModeInfo;
        bool _IsSchedulerEnabled;
        private string _TaskTitle;
        private string _TaskInfo;
        private bool _IsOpenPopup;
        private string _TaskToolTip;

        #endregion Private Members

        #region Public Properties

        /// <summary>
        /// Gets or sets to indicate service running bit
        /// </summary>
        public bool IsServiceRunning
        {
            get
            {
                return this._IsServiceRunning;
            }

            // Refreshes the service text first and then forces the connection flag off when the
            // service is down, so a stopped service also clears the connection display; the change
            // notification is raised last.
            set
            {
                this._IsServiceRunning = value;
                UpdateConnectionInfo();

                if (!this._IsServiceRunning)
                {
                    this.IsNetworkConnected = false;
                } 

                base.OnPropertyChanged("IsServiceRunning");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether NetworkServiceInfo
        /// </summary>
        public string NetworkServiceInfo
        {
            get
            {
                return this._NetworkServiceInfo;
            }

            set
            {
                this._NetworkServiceInfo = value;
                base.OnPropertyChanged("NetworkServiceInfo");
            }
        }

        /// <summary>
        /// Gets or sets to indicate Actuator connected or not
        /// </summary>
        public bool IsNetworkConnected
        {
            get
            {
                return this._IsNetworkConnected;
            }

            set
            {
                // Each assignment also replaces NetworkConnectionInfo with the localized ON or OFF
                // text, so both properties change together.
                this._IsNetworkConnected = value;
                this.NetworkConnectionInfo = this._IsNetworkConnected ? this.ResourceProvider.GetString("res_TagConnectionStatusON") : this.ResourceProvider.GetString("res_TagConnectionStatusOFF");
                base.OnPropertyChanged("IsNetworkConnected");
            }
        }

        /// <summary>
        /// Gets or sets Actuator network connection information
        /// </summary>
        public string NetworkConnectionInfo
        {
            get
            {
                return this._NetworkConnectionInfo;
            }

            set
            {
                this._NetworkConnectionInfo = value;
                base.OnPropertyChanged("NetworkConnectionInfo");
            }
        }

        /// <summary>
        /// Gets or sets Actuator type information
        /// </summary>
        public string ActuatorTypeInfo
        {
            get
            {
                return this._ActuatorTypeInfo;
            }

            // Raises no change notification; the constructor assigns it once from the localized
            // resources.
            set
            {
                this._ActuatorTypeInfo = value;
            }
        }

        /// <summary>
        /// Gets or sets Actuator type
        /// </summary>
        public object ActuatorType
        {
            get
            {
                return this._ActuatorType;
            }

            set
            {
                this._ActuatorType = value;

                // Picks an icon by value. Null, or anything whose string form is "1", gives the
                // multiport icon; the string "true" gives the multiturn icon; "false" gives the
                // quarterturn icon; any other value, including an empty string, clears the icon.
                // Example: a VA_FFActuatorType value of "0" arrives here as "false" and selects
                // the quarterturn image.
                if (this._ActuatorType == null || Convert.ToString(this._ActuatorType).Equals("1"))
                {
                    this.ActuatorTypeSource = "/VA.Controls;component/Images/Multiport.ico";
                }
                else if (this._ActuatorType.Equals("true"))
                {
                    this.ActuatorTypeSource = "/VA.Controls;component/Images/Multiturn.ico";
                }
                else if (this._ActuatorType.Equals("false"))
                {
                    this.ActuatorTypeSource = "/VA.Controls;component/Images/Quarterturn.ico";
                }
                else
                {
                    this.ActuatorTypeSource = string.Empty;
                }

                base.OnPropertyChanged("ActuatorType");
            }
        }

        /// <summary>
        /// Gets or sets Actuator Type Source
        /// </summary>
        public string ActuatorTypeSource
        {
            get
            {
                return this._ActuatorTypeSource;
            }

            set
            {
                this._ActuatorTypeSource = value;
                base.OnPropertyChanged("ActuatorTypeSource");
            }
        }

        /// <summary>
        /// Gets or sets Actuator mode tooltip
        /// </summary>
        public string ActuatorModeToolTip
        {
            get
            {
                return _ActuatorModeToolTip;
            }

            set
            {
                this._ActuatorModeToolTip = value;
                base.OnPropertyChanged("ActuatorModeToolTip");
            }
        }

        /// <summary>
        /// Gets or sets Actuator mode source
        /// </summary>
        public string ActuatorModeSource
        {
            get
            {
                return this._ActuatorModeSource;
            }

            set
            {
                this._ActuatorModeSource = value;
                base.OnPropertyChanged("ActuatorModeSource");
            }
        }

        /// <summary>
        /// Gets or sets Control mode
        /// </summary>
        public string ControlModeIcon
        {
            get
            {
                return this._ControlModeIcon;
            }

            set
            {
                this._ControlModeIcon = value;
                base.OnPropertyChanged("ControlModeIcon");
            }
        }

        /// <summary>
        /// Gets or sets Control mode info
        /// </summary>
        public string ControlModeInfo
        {
            get
            {
                return this._ControlModeInfo;
            }

            set
            {
                this._ControlModeInfo = value;
                base.OnPropertyChanged("ControlModeInfo");
            }
        }

        /// <summary>
        /// Gets or sets Informational Message
        /// </summary>
        public string InformationalMessage
        {
            get
            {
                return this._InformationalMessage;
            }

            set
            {
                this._InformationalMessage = value;
                base.OnPropertyChanged("InformationalMessage");
            }
        }

        /// <summary>
        /// Gets or sets communication status
        /// </summary>
        public bool CommunicationStatus
        {
            get
            {
                return _CommunicationStatus;
            }
            // OnTrafficUpdatedEvent sets this true for about 300 ms for each valid request and
            // response pair.
            set
            {
                this._CommunicationStatus = value;
                base.OnPropertyChanged("CommunicationStatus");
            }
        }

        /// <summary>
        /// Fallback text for InformationalMessage. It starts as the localized default and
        /// InfoMessage events can replace it.
        /// </summary>
        public string DefaultInfoMessage { get; set; }
        /// <summary>
        /// These three texts are loaded once in the constructor; as auto-properties they raise no
        /// change notification.
        /// </summary>
        public string CommunicationStatusTooltip { get; set; }
        public string CommunicationActive { get; set; }
        public string CommunicationInActive { get; set; }

        /// <summary>
        /// Gets or sets protocol mode
        /// </summary>
        public bool? IsAutoProtocolMode
        {
            get { return _IsAutoProtocolMode; }
            set
            {
                _IsAutoProtocolMode = value;
                base.OnPropertyChanged("IsAutoProtocolMode");
            }
        }

        /// <summary>
        /// Gets or sets protocol mode info
        /// </summary>
        public string ProtocolModeInfo
        {
            get { return _ProtocolModeInfo; }
            set
            {
                _ProtocolModeInfo = value;
                base.OnPropertyChanged("ProtocolModeInfo");
            }
        }

        /// <summary>
        /// Gets or sets IsSchedulerEnabled
        /// </summary>
        public bool IsSchedulerEnabled
        {
            get { return _IsSchedulerEnabled; }
            set
            {
                _IsSchedulerEnabled = value;
                base.OnPropertyChanged("IsSchedulerEnabled");
            }
        }

        /// <summary>
        /// Gets or sets TaskTitle
        /// </summary>
        public string TaskTitle
        {
            get
            {
                return _TaskTitle;
            }
            set
            {
                _TaskTitle = value;
                base.OnPropertyChanged("TaskTitle");
            }
        }

        /// <summary>
        /// Gets or sets TaskInfo
        /// </summary>
        public string TaskInfo
        {
            get
            {
                return _TaskInfo;
            }
            set
            {
                _TaskInfo = value;
                base.OnPropertyChanged("TaskInfo");
            }
        }

        /// <summary>
        /// Gets or sets IsOpenPopup
        /// </summary>
        public bool IsOpenPopup
        {
            get
            {
                return _IsOpenPopup;
            }
            // AutoStopPopup sets this true, and its timer sets it back to false about ten seconds
            // later.
            set
            {
                _IsOpenPopup = value;
                base.OnPropertyChanged("IsOpenPopup");
            }
        }

        /// <summary>
        /// Gets or sets TaskToolTip
        /// </summary>
        public string TaskToolTip
        {
            get
            {
                return _TaskToolTip;
            }
            set
            {
                _TaskToolTip = value;
                base.OnPropertyChanged("TaskToolTip");
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="StatusBarViewModel"/> class
        /// </summary>
        /// <param name="unityContainer">Unity Container instance</param>
        /// <param name="eventAggregator">Event Aggregator instance</param>
        public StatusBarViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            // Initiate the status update event
            this._StatusUpdateEvent = this.EventAggregator.GetEvent<StatusUpdateEvent>();

            // Subscribe to get the events
            if (this._UpdateControlEvent != null)
            {
                // Widget notifications go to UpdateEvent; Dispose removes this subscription.
                this._UpdateControlEvent.Subscribe(this.UpdateEvent);
            }

            // Subscribe to get the status events
            if (this._StatusUpdateEvent != null)
            {
                // Status events feed UpdateStatusEvent, which drives most of the status bar
                // properties; Dispose removes this subscription.
                this._StatusUpdateEvent.Subscribe(this.UpdateStatusEvent);
            }

            // Creating and starting service status thread
            this._ServiceThread = new Thread(new ThreadStart(this.CheckServiceExist));
            // As a background thread it does not keep the process alive on exit, although
            // CheckServiceExist keeps looping while the service runs.
            this._ServiceThread.IsBackground = true;
            // Started once here; a ServiceStatus event starts a replacement after this thread has
            // ended.
            this._ServiceThread.Start();

            // Register network traffic update event to identify network update
            NetworkService.OnTrafficUpdatedEvent += this.OnTrafficUpdatedEvent;

            // The display starts disconnected until a connection event or valid traffic arrives.
            NetworkConnectionInfo = ResourceProvider.GetString("res_TagConnectionStatusOFF");
            ActuatorTypeInfo = ResourceProvider.GetString("res_ActuatorType");
            // The default and the shown message start as the same localized text. InfoMessage
            // events fall back to DefaultInfoMessage when they carry no text.
            DefaultInfoMessage = InformationalMessage = ResourceProvider.GetString("res_InformationalMessage");
            CommunicationStatusTooltip = ResourceProvider.GetString("res_ActuatorCommunications");
            CommunicationActive = ResourceProvider.GetString("res_CommunicationActive");
            CommunicationInActive = ResourceProvider.GetString("res_CommunicationInActive");
            TaskToolTip = ResourceProvider.GetString("res_TaskStatusDoubleClicktoShow");

            // Enable scheduler when it is switched on and tasks exist
            if (Preference != null && Preference.SchedulerSetting != null && Preference.SchedulerSetting.EnableScheduler && Database.GetDataTable("SchedulerTask").Rows.Count > 0)
            {
                // If Preference or its scheduler setting is null, the table is not queried and the
                // flag stays false until an EnableScheduler status event sets it.
                IsSchedulerEnabled = true;
            }
        }

        #region change connection status and update service status 
        /// <summary>
        /// Change connection status tooltip
        /// </summary>
        void UpdateConnectionInfo()
        {
            // Without a resource provider the service text is left unchanged.
            if (this.ResourceProvider == null)
            {
                return;
            }

            // Chooses the disconnected or connected text from the current field. It is called from
            // the IsServiceRunning setter and after a language change, so the text follows both.
            this.NetworkServiceInfo = !this._IsServiceRunning ? this.NetworkServiceInfo = this.ResourceProvider.GetString("res_NetworkServiceDisconnected") : this.ResourceProvider.GetString("res_NetworkServiceConnected");
        }

        /// <summary>
        /// Checks service is running/exist
        /// </summary>
        private void CheckServiceExist()
        {
            // An exception from the WMI lookup or the service controller is logged by the catch
            // below and ends the thread without a message box. _ServiceThread then still refers to
            // a dead thread, which the next ServiceStatus event replaces.
            try
            {
                ServiceController sc = new ServiceController("DCMlinkService");

                // Reads the service's registered executable path through WMI before polling
                // starts, so the location check runs on every start of this method.
                using (ManagementObject wmiService = new ManagementObject("Win32_Service.Name='DCMlinkService'"))
                {
                    wmiService.Get();
                    // Quotes are stripped so that Path.GetDirectoryName gets a plain path; for
                    // example "C:\App\svc.exe" in quotes becomes C:\App\svc.exe, whose folder
                    // C:\App is compared below.
                    string serviceApplicationPath = wmiService["PathName"].ToString().Replace("\"", "");
                    DPI.Log.Info("Current service ExePath: " + serviceApplicationPath);

                    // The folder of this assembly is compared with the service's folder, ignoring
                    // case, so C:\App and c:\app match. Any other folder shows an error and ends
                    // the process with exit code 1.
                    if (!GetDirectoryPath(Assembly.GetExecutingAssembly()).Equals(Path.GetDirectoryName(serviceApplicationPath), StringComparison.OrdinalIgnoreCase))
                    {
                        DPI.Log.Info("Application execution path: " + GetDirectoryPath(Assembly.GetExecutingAssembly()));
                        VAMessageBox.Show(this.ResourceProvider, "res_ServiceIsNotRunningFromRightLocation", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);

                        //Application cannot runs further more because service doesn't run from the required path.
                        Environment.Exit(1);
                    }
                }

                // Polls every 20 ms. Refresh is needed because ServiceController caches Status;
                // without it the loop would not see the service stop.
                while (sc.Status == ServiceControllerStatus.Running)
                {
                    // Assigned on each pass, so the setter's text refresh and change notification
                    // repeat up to about fifty times a second while the service runs.
                    this.IsServiceRunning = true;
                    Thread.Sleep(20);
                    sc.Refresh();
                }

                // Reached when the service stops or was not running at start; the user is told
                // once, and a later ServiceStatus event starts a new polling thread. The field is
                // cleared before the message, so an event raised while it shows is not skipped.
                this.IsServiceRunning = false;
                // The identity check leaves the field alone when a newer polling thread has
                // already replaced this one.
                if (this._ServiceThread == Thread.CurrentThread)
                {
                    this._ServiceThread = null;
                }
                VAMessageBox.Show(this.ResourceProvider, "res_ServiceIsNotRunning", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
            }
            catch (System.Exception ex)
            {
                // The log source is built from the assembly name, the declaring type and the
                // method name, joined with dots.
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// To get Directory Path
        /// </summary>
        /// <param name="assembly">Assembly type field</param>
        /// <returns>Returns Directory Path as string</returns>
        public static string GetDirectoryPath(Assembly assembly)
        {
            return Path.GetDirectoryName(new Uri(assembly.CodeBase).LocalPath);
        }
        #endregion
        #region fill data in status Controls
        /// <summary>
        /// Updates the status view based on update events
        /// </summary>
        /// <param name="widgetInfo">WidgetInfo instance</param>
        public override void UpdateEvent(WidgetInfo widgetInfo)
        {
            // Events are matched by their EventName string; names with no branch below leave the
            // state unchanged.
            if (widgetInfo == null)
            {
                return;
            }

            // A node icon event whose WidgetName is the string "true" or "false" only sets the
            // connection flag and returns before the clearing branch below.
            if (widgetInfo.EventName == "OnSelectedNodeIconUpdateEvent" && !string.IsNullOrEmpty(widgetInfo.WidgetName) && widgetInfo.WidgetName.Equals("true"))
            {
                this.IsNetworkConnected = true;
                return;
            }
            else if (widgetInfo.EventName == "OnSelectedNodeIconUpdateEvent" && !string.IsNullOrEmpty(widgetInfo.WidgetName) && widgetInfo.WidgetName.Equals("false"))
            {
                this.IsNetworkConnected = false;
                return;
            }
            else if (widgetInfo.EventName == "CloseTag" || (widgetInfo.EventName == "OnSelectedNodeIconUpdateEvent" && !widgetInfo.ObjectInfo.Equals("MagnifireTagIcon")))
            {
                // A closed tag, or a node icon event with any other WidgetName (empty included)
                // whose ObjectInfo is not MagnifireTagIcon, clears the connection, the protocol
                // mode, the actuator type and the mode displays.
                this.IsNetworkConnected = false;
                this.IsAutoProtocolMode = null;
                // Because ActuatorType becomes an empty string, its setter also clears
                // ActuatorTypeSource.
                this.ActuatorType = this.ActuatorModeSource = this.ControlModeIcon = this.ControlModeInfo = string.Empty;
            }
            else if (widgetInfo.EventName == "OnDeviceConnectedEvent")
            {
                this.IsNetworkConnected = true;
            }
            else if (widgetInfo.EventName == "OnTaskStatusRefreshEvent")
            {
                if (widgetInfo.ObjectNode != null)
                {
                    SchedulerTask objectValue = widgetInfo.ObjectNode as SchedulerTask;
                    // The task counts as connected when its Status equals the status text that
                    // GetStatusTextbyStatusID returns for ID 2 or ID 10; any other status clears
                    // the flag.
                    this.IsNetworkConnected = (objectValue.Status == GetStatusTextbyStatusID(2, string.Empty) || objectValue.Status == GetStatusTextbyStatusID(10, string.Empty)) ? true : false;
                }
            }
            else if (widgetInfo.EventName == "OnNetworkScanWindowClosedEvent")
            {
                // Closing the network scan window turns the connection display off.
                this.IsNetworkConnected = false;
            }
        }

        /// <summary>
        /// Updates the Status bar view based on status events
        /// </summary>
        /// <param name="statusInfo">StatusInfo instance</param>
        public void UpdateStatusEvent(StatusInfo statusInfo)
        {
            if (statusInfo == null)
            {
                return;
            }

            // Dispatches on statusInfo.Type; types with no case are ignored.
            switch (statusInfo.Type)
            {
                case EventType.ActuatorMode:
                    if (statusInfo.ObjectValue != null)
                    {
                        // Stored for the actuator mode state cases below; a null value keeps the
                        // previous enumeration.
                        this._ActuatorModeEnumeration = statusInfo.ObjectValue;
                    }

                    break;

                case EventType.ControlMode:
                    if (statusInfo.ObjectValue != null)
                    {
                        // Stored for the VA_ControlMode case; a null value with a non-empty or
                        // null actuator type clears both control mode fields in the else branch.
                        this._ControlModeEnumeration = statusInfo.ObjectValue;
                    }
                    else if (this._ActuatorType != null && string.IsNullOrEmpty(this._ActuatorType.ToString()))
                    {
                        // Example: a ControlMode event with no enumeration while ActuatorType is
                        // "" (as after a closed tag) shows the network icon and its localized text
                        // instead of clearing them.
                        this.ControlModeIcon = "/VA.Controls;component/Images/Network.png";
                        this.ControlModeInfo = this.ResourceProvider.GetString("res_Network");
                        return;
                    }
                    else
                    {
                        this.ControlModeIcon = this.ControlModeInfo = string.Empty;
                    }

                    break;

                case EventType.VA_ActuatorType:
                    // Lower-casing lets the ActuatorType checks match "True" or "FALSE". A null or
                    // empty value passes through unchanged: null selects the multiport icon and
                    // empty clears the icon.
                    this.ActuatorType = string.IsNullOrEmpty(statusInfo.Value) ? statusInfo.Value : statusInfo.Value.ToLower();
                    break;

                case EventType.VA_FFActuatorType:
                    string ffActType = string.IsNullOrEmpty(statusInfo.Value) ? statusInfo.Value : statusInfo.Value.ToLower();
                    // Maps "0" to "false" (quarterturn icon) and every other value, including null
                    // or empty, to "true" (multiturn icon).
                    this.ActuatorType = "0".Equals(ffActType) ? "false" : "true";
                    break;

                case EventType.VA_ActuatorModeState:
                    if (!string.IsNullOrEmpty(statusInfo.Value) && this._ActuatorModeEnumeration != null)
                    {
                        // Takes the first item, in enumeration order, whose Name contains the
                        // value or whose Value prints exactly as the value. If nothing matches,
                        // the icon and tooltip are unchanged.
                        EnumItem actuatorModeItem = this._ActuatorModeEnumeration.Where(AM => AM.Name.Contains(statusInfo.Value) || AM.Value.ToString().Equals(statusInfo.Value)).FirstOrDefault();

                        if (actuatorModeItem != null)
                        {
                            // ImagePath is used directly as the icon, while ToolTip is a resource
                            // key that is localized here.
                            this.ActuatorModeSource = actuatorModeItem.EnumItemDefinition.ImagePath;
                            this.ActuatorModeToolTip = this.ResourceProvider.GetString(actuatorModeItem.EnumItemDefinition.ToolTip);
                        }
                    }

                    break;

                case EventType.VA_FFActuatorModeState:
                    // Same lookup as VA_ActuatorModeState. All five actuator mode state types
                    // search the one stored enumeration and update the same icon and tooltip.
                    if (!string.IsNullOrEmpty(statusInfo.Value) && this._ActuatorModeEnumeration != null)
                    {
                        EnumItem actuatorModeItem = this._ActuatorModeEnumeration.Where(AM => AM.Name.Contains(statusInfo.Value) || AM.Value.ToString().Equals(statusInfo.Value)).FirstOrDefault();

                        if (actuatorModeItem != null)
                        {
                            this.ActuatorModeSource = actuatorModeItem.EnumItemDefinition.ImagePath;
                            this.ActuatorModeToolTip = this.ResourceProvider.GetString(actuatorModeItem.EnumItemDefinition.ToolTip);
                        }
                    }

                    break;
                case EventType.VA_XTERS232ActuatorMode:
                    if (!string.IsNullOrEmpty(statusInfo.Value) && this._ActuatorModeEnumeration != null)
                    {
                        EnumItem actuatorModeItem = this._ActuatorModeEnumeration.Where(AM => AM.Name.Contains(statusInfo.Value) || AM.Value.ToString().Equals(statusInfo.Value)).FirstOrDefault();

                        if (actuatorModeItem != null)
                        {
                            this.ActuatorModeSource = actuatorModeItem.EnumItemDefinition.ImagePath;
                            this.ActuatorModeToolTip = this.ResourceProvider.GetString(actuatorModeItem.EnumItemDefinition.ToolTip);
                        }
                    }

                    break;

                case EventType.VA_XTEHartActuatorModeState:
                    if (!string.IsNullOrEmpty(statusInfo.Value) && this._ActuatorModeEnumeration != null)
                    {
                        EnumItem actuatorModeItem = this._ActuatorModeEnumeration.Where(AM => AM.Name.Contains(statusInfo.Value) || AM.Value.ToString().Equals(statusInfo.Value)).FirstOrDefault();

                        if (actuatorModeItem != null)
                        {
                            this.ActuatorModeSource = actuatorModeItem.EnumItemDefinition.ImagePath;
                            this.ActuatorModeToolTip = this.ResourceProvider.GetString(actuatorModeItem.EnumItemDefinition.ToolTip);
                        }
                    }

                    break;
                case EventType.VA_RTSHARTActuatorModeState:
                    if (!string.IsNullOrEmpty(statusInfo.Value) && this._ActuatorModeEnumeration != null)
                    {
                        EnumItem actuatorModeItem = this._ActuatorModeEnumeration.Where(AM => AM.Name.Contains(statusInfo.Value) || AM.Value.ToString().Equals(statusInfo.Value)).FirstOrDefault();

                        if (actuatorModeItem != null)
                        {
                            this.ActuatorModeSource = actuatorModeItem.EnumItemDefinition.ImagePath;
                            this.ActuatorModeToolTip = this.ResourceProvider.GetString(actuatorModeItem.EnumItemDefinition.ToolTip);
                        }
                    }

                    break;

                case EventType.VA_ControlMode:
                    if (!string.IsNullOrEmpty(statusInfo.Value) && this._ControlModeEnumeration != null)
                    {
                        // Matches when the item's Value text contains the incoming value, so "2"
                        // also matches an item whose Value prints as "12". Names are not searched
                        // here, unlike in the actuator mode cases.
                        EnumItem controlModeItem = this._ControlModeEnumeration.Where(CM => CM.Value.ToString().Contains(statusInfo.Value)).FirstOrDefault();
                        if (controlModeItem != null)
                        {
                            // ImagePath is used as the icon as is, and the ToolTip key is
                            // localized for the info text.
                            this.ControlModeIcon = controlModeItem.EnumItemDefinition.ImagePath;
                            this.ControlModeInfo = this.ResourceProvider.GetString(controlModeItem.EnumItemDefinition.ToolTip);
                        }
                    }

                    break;

                case EventType.InfoMessage:
                    if (statusInfo.ObjectValue != null)
                    {
                        // When ObjectValue is present, an empty ObjectValue restores the localized
                        // default; otherwise DefaultInfoMessage takes statusInfo.Value.
                        this.DefaultInfoMessage = string.IsNullOrEmpty(statusInfo.ObjectValue) ? this.ResourceProvider.GetString("res_InformationalMessage") : statusInfo.Value;
                    }
                    else
                    {
                        this.DefaultInfoMessage = this.DefaultInfoMessage;
                    }

                    // The shown message is Value when it has text and DefaultInfoMessage
                    // otherwise, so an event with an empty Value restores the default.
                    this.InformationalMessage = string.IsNullOrEmpty(statusInfo.Value) ? this.DefaultInfoMessage : statusInfo.Value;
                    break;

                case EventType.VA_ProtocolMode:
                    if (!string.IsNullOrEmpty(statusInfo.Value) && statusInfo.ObjectValue != null && statusInfo.ObjectValue == "Fieldbus")
                    {
                        // For Fieldbus, a Value of 16 or 128 sets the flag true and any other
                        // number sets it false; non-numeric text makes Convert.ToInt16 throw out
                        // of this handler.
                        this.IsAutoProtocolMode = Convert.ToInt16(statusInfo.Value) == 16 || Convert.ToInt16(statusInfo.Value) == 128 ? true : false;
                        // Example: Value "16" gives true and the res_CurrentlyOOS_MAN text, while
                        // "4" gives false and the res_CurrentlyAUTO text.
                        ProtocolModeInfo = IsAutoProtocolMode == false ? this.ResourceProvider.GetString("res_CurrentlyAUTO") : this.ResourceProvider.GetString("res_CurrentlyOOS_MAN");
                    }
                    else if (!string.IsNullOrEmpty(statusInfo.Value) && statusInfo.ObjectValue != null && statusInfo.ObjectValue == "HART")
                    {
                        // For HART, Value must parse as a boolean, case-insensitive. True selects
                        // the res_SetOutOfService text and false selects res_SetInService. Any
                        // other ObjectValue, or an empty Value, leaves the mode untouched.
                        this.IsAutoProtocolMode = Convert.ToBoolean(statusInfo.Value);
                        ProtocolModeInfo = IsAutoProtocolMode == false ? this.ResourceProvider.GetString("res_SetInService") : this.ResourceProvider.GetString("res_SetOutOfService");
                    }
                    break;

                case EventType.EnableScheduler:
                    // Convert.ToBoolean turns a null string into false; any other text must be a
                    // boolean literal, or the call throws.
                    this.IsSchedulerEnabled = Convert.ToBoolean(statusInfo.Value);
                    break;

                case EventType.TaskStatus:
                    this.TaskTitle = statusInfo.Value;
                    this.TaskInfo = statusInfo.ObjectValue;
                    // Shows the task popup and restarts its ten-second close countdown.
                    AutoStopPopup();
                    break;
                case EventType.ServiceStatus:
                    // A ServiceStatus event starts a new polling thread only when no previous
                    // polling thread is still running.
                    IsServiceRunning = Convert.ToBoolean(statusInfo.ObjectValue);
                    if (this._ServiceThread == null || !this._ServiceThread.IsAlive)
                    {
                        // The new thread repeats the location check and the polling; if the
                        // service is still down, it shows the not-running message again.
                        this._ServiceThread = new Thread(new ThreadStart(this.CheckServiceExist));
                        this._ServiceThread.IsBackground = true;
                        this._ServiceThread.Start();
                    }
                    break;
            }
        }

        /// <summary>
        /// Updates view based on language changed
        /// </summary>
        /// <param name="culture">Culture info</param>
        public override void OnLanguageChanged(string culture)
        {
            // Only NetworkServiceInfo is re-localized here; the other texts change language on
            // their next assignment.
            this.UpdateConnectionInfo();
        }
        #endregion

        #region monitoring actuator communication status  
        /// <summary>
        /// Traffic update event
        /// </summary>
        /// <param name="connectionProperties">Connection Properties</param>
        /// <param name="ioBuffer">IO buffer</param>
        private void OnTrafficUpdatedEvent(NamedProperties connectionProperties, IOBuffer ioBuffer)
        {
            // Only an exchange whose request and response are both present and valid counts as
            // communication; anything else is ignored.
            if (ioBuffer == null || ioBuffer.RequestData == null || !ioBuffer.RequestData.IsValid || ioBuffer.ResponseData == null || !ioBuffer.ResponseData.IsValid)
            {
                return;
            }

            // Valid traffic implies an actuator link, so the connection flag is set even without a
            // connect event.
            this.IsNetworkConnected = true;
            //To able to notice when communication is much
            this.CommunicationStatus = true;
            // The pause keeps the indicator on for 300 ms and blocks the thread that raised the
            // traffic event for that time.
            System.Threading.Thread.Sleep(300);
            this.CommunicationStatus = false;
        }
        #endregion

        #region popup auto close after 10 sec
        /// <summary>
        /// Auto close popup after 10 sec
        /// </summary>
        void AutoStopPopup()
        {
            // Opens the popup at once; the timer below closes it.
            this.IsOpenPopup = true;
            if (this._Timer == null)
            {
                // Created on first use and reused afterwards.
                this._Timer = new System.Timers.Timer();
            }
            // Stopping before the interval is set and restarting means each new task status resets
            // the countdown to a full ten seconds.
            this._Timer.Enabled = false;
            this._Timer.Stop();
            // With AutoReset false the timer fires once per start.
            this._Timer.AutoReset = false;
            this._Timer.Interval = 10000;
            this._Timer.Start();
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so IsOpenPopup changes
            // there rather than on the thread that called this method.
            this._Timer.Elapsed += (e, o) =>
            {
                IsOpenPopup = false;
                this._Timer.Enabled = false;
                this._Timer.Stop();
            };
        }
        #endregion

        internal void UpdateEvents()
        {
            // Toggles the stored flag before publishing, so calls alternate between publishing
            // false and publishing true.
            _IsTaskBarHide = !_IsTaskBarHide;
            // ObjectNode carries the new flag as a boxed bool; this class's own UpdateEvent has no
            // branch for OnTaskBarEvent.
            this._UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnTaskBarEvent", ObjectNode = _IsTaskBarHide });
        }
        /// <summary>
        /// Dispose all objects
        /// </summary>
        /// <param name="isDisposable">whether this object is disposable or not</param>
        protected override void Dispose(bool isDisposable)
        {
            // Managed cleanup runs only for a true argument; the base Dispose is called in either
            // case.
            if (isDisposable)
            {
                if (this._UpdateControlEvent != null)
                {
                    this._UpdateControlEvent.Unsubscribe(this.UpdateEvent);
                    // The field is nulled after unsubscribing, so a repeated Dispose skips this
                    // block.
                    this._UpdateControlEvent = null;
                }

                if (this._StatusUpdateEvent != null)
                {
                    this._StatusUpdateEvent.Unsubscribe(this.UpdateStatusEvent);
                    this._StatusUpdateEvent = null;
                }

                if (this._Timer != null)
                {
                    // The timer is disabled and stopped before it is released; the nulled field
                    // would make a later AutoStopPopup create a fresh timer.
                    this._Timer.Enabled = false;
                    this._Timer.Stop();
                    this._Timer.Dispose();
                    this._Timer = null;
                }
            }

            base.Dispose(isDisposable);
        }

        #endregion Public Methods
    }
}
