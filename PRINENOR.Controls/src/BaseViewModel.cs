/*
 * Holds the shared state and helpers that the derived view models build on. The constructor
 * resolves the network service, a preference snapshot, the static user data and the SQL database,
 * wires nine commands to overridable handlers, and creates the four group lists. Lookup tables
 * convert between stored ids, mode numbers, protocol bytes, connection type strings, icon keys and
 * model names, so these tables must agree with each other. Tag rows become tree nodes and filtered
 * search lists. Scheduler fields filled by UpdateScheduleTab feed GetNextTime. ReportRender must
 * run before printing, because OnPrintPage reads the page streams it produces.
 */
using DPI.Client;
using DPI.Common;
using DPI.Configuration;
using DPI.Controls;
using DPI.Core;
using DPI.Data;
using DPI.Localization;
using DPI.Network;
using DPI.UI;
using DPI.Util;
using DPI.Windows;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Unity;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using PRINENOR.Controls.Events;
using PRINENOR.Controls.Help;
using PRINENOR.Controls.Reports;
using PRINENOR.Controls.ViewModels;
using PRINENOR.Controls.Views;
using VA.Database;
using Log = DPI.Log;

namespace PRINENOR.Controls
{
    /// <summary>
    /// This view model class is used as a common base class for all the other view models.
    /// </summary>
    public class BaseViewModel : DPIBase
    {
        #region Members Declaration

        /// <summary>
        /// Backing fields for the bindable tag and actuator properties below. They start as empty
        /// strings. LoadTagInformation fills most of them from one Tag row. Because they are
        /// protected, derived classes can write them directly, and a direct write skips the change
        /// notification that the matching property setter raises.
        /// </summary>
        protected string _ProtocolTypeTag = string.Empty;
        protected string _ActuatorSerialNumber = string.Empty;
        protected string _ActuatorType = string.Empty;
        protected string _ActuatorModel = string.Empty;
        protected string _TagName = string.Empty;
        protected string _ProtocolName = string.Empty;
        protected string _DeviceTagName = string.Empty;
        protected string _SubGroup1 = string.Empty;
        protected string _SubGroup2 = string.Empty;
        protected string _SubGroup3 = string.Empty;
        protected string _SubGroup4 = string.Empty;
        protected string _Description = string.Empty;
        /// <summary>
        /// Holds the scheduler parameter text. UpdateScheduleTab loads it from the Parameters
        /// column of a SchedulerTask row, and the Parameters property exposes it for binding.
        /// </summary>
        private string _Parameters = string.Empty;
        /// <summary>
        /// Zero-based index of the next rendered page to print. Each PrintReportDocument overload
        /// resets it to 0 before printing. OnPrintPage reads the stream at this index, advances the
        /// index by one per page, and stops asking for pages once the index reaches the count of
        /// _Streams.
        /// </summary>
        private int _CurrentPageIndex;
        /// <summary>
        /// Holds one memory stream per rendered report page. ReportRender replaces the list,
        /// CreateStream appends to it while the report renders, OnPrintPage reads it by page index,
        /// and Dispose closes every stream in it.
        /// </summary>
        private IList<Stream> _Streams;
        /// <summary>
        /// Set only while GenerateReport runs, and cleared in that method's finally block.
        /// CancelReportGeneration therefore has something to cancel only while a report is being
        /// generated.
        /// </summary>
        private CurrentDataSetViewModel _CurrentDataSetViewModel;
        /// <summary>
        /// Serial port names offered to the user. LoadComPorts rebuilds this list for the chosen
        /// protocol and, for a new connection, removes the ports already in use.
        /// </summary>
        private ObservableCollection<string> _ComPorts;
        private string _SelectedCom;
        /// <summary>
        /// Default collection view of the current tag list. UpdateSearchCollection sets it and
        /// attaches the name search filter, and Dispose drops the reference.
        /// </summary>
        protected ICollectionView _CollectionView { get; set; }
        /// <summary>
        /// Choices for the four group filter lists. GetAndUpdateGroup puts "(all)" at index 0 of
        /// each list, and ReadFromDatabase then appends the subgroup labels whose GroupNum is 1, 2,
        /// 3 or 4 to the matching list.
        /// </summary>
        protected ObservableCollection<string> _Group1;
        protected ObservableCollection<string> _Group2;
        protected ObservableCollection<string> _Group3;
        protected ObservableCollection<string> _Group4;
        /// <summary>
        /// Selected value of each group filter. UpdateDatabaseTags reads these values through
        /// UpdateSearchResult, and an empty value applies no filter for that group.
        /// LoadTagInformation reuses the same fields as group captions that end in a colon.
        /// </summary>
        protected string _TagGroup1 = string.Empty;
        protected string _TagGroup2 = string.Empty;
        protected string _TagGroup3 = string.Empty;
        protected string _TagGroup4 = string.Empty;
        /// <summary>
        /// Tags shown in the tag list. GetTagCollection and UpdateDatabaseTags replace the whole
        /// collection through the property setter, so bindings are notified on each rebuild.
        /// </summary>
        protected ObservableCollection<DatabaseData> _TagCollection;
        /// <summary>
        /// Search text for tag names. UpdateDatabaseTags and the view filter set in
        /// UpdateSearchCollection both match it as a substring and ignore case.
        /// </summary>
        protected string _TagOrPartialTag = string.Empty;
        /// <summary>
        /// Created in the parameterized constructor. IsFeatureEnabled and IsFeatureSetMatch create
        /// a new manager whenever this field is null, which is the case after the parameterless
        /// constructor.
        /// </summary>
        protected IFeatureManager _FeatureManager;
        /// <summary>
        /// Scheduler selection fields. _SelectedTask and _SelectedFrequency are indexes into
        /// TaskList and FrequencyList. _SelectedFrequency is also compared with TaskFrequency
        /// values, so the order of the frequency list must follow that enum.
        /// </summary>
        protected ObservableCollection<string> _TaskList;
        protected int _SelectedTask;
        protected ObservableCollection<string> _FrequencyList;
        protected int _SelectedFrequency;
        /// <summary>
        /// Holds twelve month names, with January at index 0. This matches the zero-based
        /// _SelectedMonth that GetNextTime and UpdateScheduleTab use.
        /// </summary>
        protected ObservableCollection<string> _MonthList;
        /// <summary>
        /// _DayItems holds seven entries named "1" to "7", with Monday first. _HourItems holds 24
        /// entries named "0" to "23". Their IsChecked flags carry the selected days and hours:
        /// GetNextTime reads them, and UpdateScheduleTab writes them from bit masks.
        /// </summary>
        protected ObservableCollection<TagReportData> _DayItems;
        protected ObservableCollection<TagReportData> _HourItems;
        /// <summary>
        /// _Hour and _Minute give the time of day for a run. _EveryCount is the interval in days,
        /// weeks or months, depending on the frequency. _Day is the day of the month, and
        /// _SelectedMonth is the zero-based month used for yearly runs.
        /// </summary>
        protected int _Hour;
        protected int _Minute;
        protected int _EveryCount;
        protected int _Day;
        protected int _SelectedMonth;
        /// <summary>
        /// Scheduled tasks, each with its tag name. LoadCurrentSchedulerTasks rebuilds this list
        /// from the database.
        /// </summary>
        protected ObservableCollection<SchedulerTask> _CurrentTaskList;
        /// <summary>
        /// The selected tags. GetAndUpdateTags sets _SelectedDatabaseTag to the first tag of the
        /// list. Dispose calls Dispose on both single selected tags.
        /// </summary>
        protected DatabaseData _SelectedDatabaseTag;
        private DatabaseData _SelectedUserTag;
        protected ObservableCollection<DatabaseData> _SelectedUserTags;
        private const int _Base10 = 10;
        /// <summary>
        /// Character code of '0'. Subtracting it from a digit character gives the value of that
        /// digit, so in BaseToDecimal '7' becomes 7.
        /// </summary>
        private const int _AsciiDiff = 48;
        /// <summary>
        /// Letter digits for the values 10 to 15, in order. DecimalToBase picks a letter at
        /// position value % 10, so 12 gives 'C'. BaseToDecimal maps a letter back through
        /// _HexaNumeric at the same position.
        /// </summary>
        private char[] _CHexa = new char[] { 'A', 'B', 'C', 'D', 'E', 'F' };
        private int[] _HexaNumeric = new int[] { 10, 11, 12, 13, 14, 15 };
        private int[] _HexaIndices = new int[] { 0, 1, 2, 3, 4, 5 };
        /// <summary>
        /// Snapshot of the full tag list, taken by GetAndUpdateTags. UpdateDatabaseTags and
        /// UpdateSearchResult filter from this snapshot, not from the database, so GetAndUpdateTags
        /// must have run before they are called.
        /// </summary>
        protected ObservableCollection<DatabaseData> _FilterTagCollection { get; set; }
        /// <summary>
        /// Aggregator events fetched in the constructor. HandlePollingWindow publishes through
        /// _UpdateControlEvent. Dispose unsubscribes UpdateEvent and LaunchEvent from the update
        /// and launch events and then drops both references.
        /// </summary>
        protected StatusUpdateEvent _StatusUpdateEvent { get; set; }
        protected UpdateControlEvent _UpdateControlEvent { get; set; }
        protected LaunchDeviceViewEvent _LaunchDeviceViewEvent { get; set; }
        #endregion

        #region Public Members
        public bool LogConnectionDetails { get; set; }
        public bool IsSaved { get; set; }
        public bool IsExpand { get; set; }
        /// <summary>
        /// Static, so every view model shares one value. Each construction reassigns it from
        /// UserGroupModelData and falls back to a new User when none is stored. GetSubGroup and
        /// ValidateGroupName read its DefaultGroup.
        /// </summary>
        public static User UserData { get; set; }
        /// <summary>
        /// Resolved from the container in the parameterized constructor. Most data methods here
        /// query it directly, so it must be set before any of them runs.
        /// </summary>
        public PRINENOR.Database.SQLDatabase Database { get; set; }
        /// <summary>
        /// Fetched once in the constructor from PreferenceSettingModel. LoadComPorts,
        /// GetEmersonFieldbusPorts, GetNICardPorts, LoadSchedulerComboBoxItems and the
        /// PrintConfigData overload of PrintReportDocument all read this snapshot.
        /// </summary>
        public Preference Preference { get; set; }
        /// <summary>
        /// Set in the constructor from the ShowOnlyVendorSupportedDevices setting, through
        /// GetNonVADeviceSupportInfo.
        /// </summary>
        public bool SupportOnlyVADevices { get; set; }
        public INetworkService NetworkService { get; set; }
        public IEventAggregator EventAggregator { get; set; }
        /// <summary>
        /// Static. It is created only by the first constructor run that finds it null. Every later
        /// view model reuses it, and UpdateUserInfo reads and adds users through it.
        /// </summary>
        public static IUserGroupModel UserGroupModelData { get; set; }
        public IPreferenceSettingModel PreferenceSettingModel { get; set; }
        /// <summary>
        /// LoadComPorts replaces the whole collection through this setter, which notifies bindings.
        /// Dispose clears the collection and drops the backing field.
        /// </summary>
        public ObservableCollection<string> ComPorts
        {
            get
            {
                return _ComPorts;
            }
            set
            {
                _ComPorts = value;
                OnPropertyChanged("ComPorts");
            }
        }
        /// <summary>
        /// LoadComPorts sets this to the first free port for a new connection, or to the stored
        /// port when that port is still listed.
        /// </summary>
        public string SelectedCom
        {
            get
            {
                return _SelectedCom;
            }
            set
            {
                _SelectedCom = value;
                OnPropertyChanged("SelectedCom");
            }
        }
        /// <summary>
        /// Bound to the first group filter list. The four group collections are created in the
        /// constructor and filled by GetAndUpdateGroup. Replacing one of them raises the change
        /// notification for that group only.
        /// </summary>
        public ObservableCollection<string> Group1
        {
            get
            {
                return _Group1;
            }
            set
            {
                _Group1 = value;
                OnPropertyChanged("Group1");
            }
        }
        public ObservableCollection<string> Group2
        {
            get
            {
                return _Group2;
            }
            set
            {
                _Group2 = value;
                OnPropertyChanged("Group2");
            }
        }
        public ObservableCollection<string> Group3
        {
            get
            {
                return _Group3;
            }
            set
            {
                _Group3 = value;
                OnPropertyChanged("Group3");
            }
        }
        public ObservableCollection<string> Group4
        {
            get
            {
                return _Group4;
            }
            set
            {
                _Group4 = value;
                OnPropertyChanged("Group4");
            }
        }
        /// <summary>
        /// Replaced as a whole by GetTagCollection and UpdateDatabaseTags. UpdateSearchCollection
        /// attaches its filter to the default view of the collection it receives, so after a
        /// replacement the filter must be attached again, as UpdateDatabaseTags does at its end.
        /// </summary>
        public ObservableCollection<DatabaseData> TagCollection
        {
            get
            {
                return _TagCollection;
            }
            set
            {
                _TagCollection = value;
                OnPropertyChanged("TagCollection");
            }
        }
        public string ProtocolTypeTag
        {
            get
            {
                return _ProtocolTypeTag;
            }
            set
            {
                _ProtocolTypeTag = value;
                OnPropertyChanged("ProtocolTypeTag");
            }
        }
        public string ActuatorSerialNumber
        {
            get
            {
                return _ActuatorSerialNumber;
            }
            set
            {
                _ActuatorSerialNumber = value;
                OnPropertyChanged("ActuatorSerialNumber");
            }
        }
        public string ActuatorType
        {
            get
            {
                return _ActuatorType;
            }
            set
            {
                _ActuatorType = value;
                OnPropertyChanged("ActuatorType");
            }
        }
        public string ActuatorModel
        {
            get
            {
                return _ActuatorModel;
            }
            set
            {
                _ActuatorModel = value;
                OnPropertyChanged("ActuatorModel");
            }
        }

        /// <summary>
        /// Virtual, so a derived view model may supply another manager. The setter raises no change
        /// notification.
        /// </summary>
        public virtual IFeatureManager FeatureManager
        {
            get
            {
                return _FeatureManager;
            }
            set
            {
                _FeatureManager = value;
            }
        }

        /// <summary>
        /// LoadTagInformation sets TagName first and then copies its backing field into
        /// DeviceTagName.
        /// </summary>
        public string TagName
        {
            get
            {
                return _TagName;
            }
            set
            {
                _TagName = value;
                OnPropertyChanged("TagName");
            }
        }
        public string ProtocolName
        {
            get
            {
                return _ProtocolName;
            }
            set
            {
                _ProtocolName = value;
                OnPropertyChanged("ProtocolName");
            }
        }
        public string DeviceTagName
        {
            get
            {
                return _DeviceTagName;
            }
            set
            {
                _DeviceTagName = value;
                // The property name raised here is "DeviceTag", so bindings to DeviceTagName get
                // no update.
                OnPropertyChanged("DeviceTag");
            }
        }
        public string SubGroup1
        {
            get
            {
                return _SubGroup1;
            }
            set
            {
                _SubGroup1 = value;
                OnPropertyChanged("SubGroup1");
            }
        }
        public string SubGroup2
        {
            get
            {
                return _SubGroup2;
            }
            set
            {
                _SubGroup2 = value;
                OnPropertyChanged("SubGroup2");
            }
        }
        public string SubGroup3
        {
            get
            {
                return _SubGroup3;
            }
            set
            {
                _SubGroup3 = value;
                OnPropertyChanged("SubGroup3");
            }
        }
        public string SubGroup4
        {
            get
            {
                return _SubGroup4;
            }
            set
            {
                _SubGroup4 = value;
                OnPropertyChanged("SubGroup4");
            }
        }
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                _Description = value;
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// LoadSchedulerComboBoxItems fills the backing field directly, so only an assignment to
        /// this setter raises a TaskList change.
        /// </summary>
        public ObservableCollection<string> TaskList
        {
            get
            {
                return _TaskList;
            }
            set
            {
                _TaskList = value;
                OnPropertyChanged("TaskList");
            }
        }
        public int SelectedTask
        {
            get
            {
                return _SelectedTask;
            }
            set
            {
                _SelectedTask = value;
                OnPropertyChanged("SelectedTask");
            }
        }
        public ObservableCollection<string> FrequencyList
        {
            get
            {
                return _FrequencyList;
            }
            set
            {
                _FrequencyList = value;
                OnPropertyChanged("FrequencyList");
            }
        }
        /// <summary>
        /// The field is written before UpdateSchedulerDefaultValues runs, because that method reads
        /// _SelectedFrequency to choose which items to reset. Any assignment, even of the same
        /// value, resets Hour, Minute, EveryCount and the checked defaults.
        /// </summary>
        public int SelectedFrequency
        {
            get
            {
                return _SelectedFrequency;
            }
            set
            {
                _SelectedFrequency = value;
                // Changing the frequency resets the time fields and the checked defaults.
                UpdateSchedulerDefaultValues();
                OnPropertyChanged("SelectedFrequency");
            }
        }

        public string Parameters
        {
            get
            {
                return _Parameters;
            }
            set
            {
                _Parameters = value;
                OnPropertyChanged("Parameters");
            }
        }

        public ObservableCollection<string> MonthList
        {
            get
            {
                return _MonthList;
            }
            set
            {
                _MonthList = value;
                OnPropertyChanged("MonthList");
            }
        }
        public ObservableCollection<TagReportData> DayItems
        {
            get
            {
                return _DayItems;
            }
            set
            {
                _DayItems = value;
                OnPropertyChanged("DayItems");
            }
        }
        public ObservableCollection<TagReportData> HourItems
        {
            get
            {
                return _HourItems;
            }
            set
            {
                _HourItems = value;
                OnPropertyChanged("HourItems");
            }
        }
        /// <summary>
        /// Hour, Minute, EveryCount, Day and SelectedMonth are written by
        /// UpdateSchedulerDefaultValues and UpdateScheduleTab. GetNextTime reads their backing
        /// fields directly, so direct field writes by a derived class also take effect there.
        /// </summary>
        public int Hour
        {
            get
            {
                return _Hour;
            }
            set
            {
                _Hour = value;
                OnPropertyChanged("Hour");
            }
        }
        public int Minute
        {
            get
            {
                return _Minute;
            }
            set
            {
                _Minute = value;
                OnPropertyChanged("Minute");
            }
        }
        public int EveryCount
        {
            get
            {
                return _EveryCount;
            }
            set
            {
                _EveryCount = value;
                OnPropertyChanged("EveryCount");
            }
        }
        public int Day
        {
            get
            {
                return _Day;
            }
            set
            {
                _Day = value;
                OnPropertyChanged("Day");
            }
        }
        public int SelectedMonth
        {
            get
            {
                return _SelectedMonth;
            }
            set
            {
                _SelectedMonth = value;
                OnPropertyChanged("SelectedMonth");
            }
        }
        public virtual string TagGroup1
        {
            get
            {
                return _TagGroup1;
            }
            set
            {
                _TagGroup1 = value;
                OnPropertyChanged("TagGroup1");
            }
        }
        public virtual string TagGroup2
        {
            get
            {
                return _TagGroup2;
            }
            set
            {
                _TagGroup2 = value;
                OnPropertyChanged("TagGroup2");
            }
        }
        public virtual string TagGroup3
        {
            get
            {
                return _TagGroup3;
            }
            set
            {
                _TagGroup3 = value;
                OnPropertyChanged("TagGroup3");
            }
        }
        public virtual string TagGroup4
        {
            get
            {
                return _TagGroup4;
            }
            set
            {
                _TagGroup4 = value;
                OnPropertyChanged("TagGroup4");
            }
        }
        public ObservableCollection<SchedulerTask> CurrentTaskList
        {
            get
            {
                return _CurrentTaskList;
            }
            set
            {
                _CurrentTaskList = value;
                OnPropertyChanged("CurrentTaskList");
            }
        }
        /// <summary>
        /// Virtual, so derived classes can react to a change of selection. GetAndUpdateTags sets it
        /// to the first tag, and Dispose calls Dispose on the selected object.
        /// </summary>
        public virtual DatabaseData SelectedDatabaseTag
        {
            get
            {
                return _SelectedDatabaseTag;
            }
            set
            {
                _SelectedDatabaseTag = value;
                OnPropertyChanged("SelectedDatabaseTag");
            }
        }
        public DatabaseData SelectedUserTag
        {
            get
            {
                return _SelectedUserTag;
            }
            set
            {
                _SelectedUserTag = value;
                OnPropertyChanged("SelectedUserTag");
            }
        }
        public virtual string TagOrPartialTag
        {
            get
            {
                return _TagOrPartialTag;
            }
            set
            {
                _TagOrPartialTag = value;
                // Clearing the search text rebuilds the tag list immediately. Non-empty text is
                // applied by the caller.
                if (string.IsNullOrEmpty(_TagOrPartialTag))
                {
                    UpdateDatabaseTags();
                }
                OnPropertyChanged("TagOrPartialTag");
            }
        }
        /// <summary>
        /// Dispose clears this collection and then drops it.
        /// </summary>
        public ObservableCollection<DatabaseData> SelectedUserTags
        {
            get
            {
                return _SelectedUserTags;
            }
            set
            {
                _SelectedUserTags = value;
                OnPropertyChanged("SelectedUserTags");
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// The parameterized constructor creates every command, and each command forwards its
        /// parameter to the virtual handler of the same name. With the parameterless constructor,
        /// all of them stay null.
        /// </summary>
        public DelegateCommand<object> SaveCommand { get; set; }
        public DelegateCommand<object> CancelCommand { get; set; }
        public DelegateCommand<object> BrowseCommand { get; set; }
        public DelegateCommand<object> AddCommand { get; set; }
        public DelegateCommand<object> AddAllCommand { get; set; }
        public DelegateCommand<object> RemoveCommand { get; set; }
        public DelegateCommand<object> RemoveAllCommand { get; set; }
        public DelegateCommand<object> UpdateCommand { get; set; }
        public DelegateCommand<object> HelpCommand { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Creates nothing. Services, commands, collections and the database all stay null, so code
        /// using such an instance may only call members that do not touch them.
        /// </summary>
        public BaseViewModel()
        {
        }

        /// <summary>
        /// Base view model parameterized constructor which creates different commands.
        /// </summary>
        /// <param name="unityContainer"></param>
        /// <param name="eventAggregator"></param>
        /// <param name="resourceProvider"></param>
        public BaseViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider)
            : base(unityContainer, resourceProvider)
        {
            // The steps below run in dependency order. The network service is resolved before its
            // PreferenceSettingModel is read, and that model is read before the preference
            // snapshot is taken.
            UnityContainer = unityContainer;
            EventAggregator = eventAggregator;
            ResourceProvider = resourceProvider;
            NetworkService = UnityContainer.Resolve<INetworkService>();
            PreferenceSettingModel = NetworkService.PreferenceSettingModel;
            Preference = PreferenceSettingModel.GetPreferenceSetting();
            // The user model is static, so it is shared by all view models and created only once.
            if (UserGroupModelData == null)
            {
                UserGroupModelData = new UserGroupModel();
            }
            FeatureManager = new ApplicationFeatureManager();
            // The shared user data is read again on every construction, so a new view model picks
            // up any change made through UserGroupModelData since the last view model was built.
            UserData = UserGroupModelData.GetUserData();
            Database = UnityContainer.Resolve<SQLDatabase>();
            if (UserData == null)
            {
                UserData = new User();
            }
            // Dispose removes this handler by passing a new delegate for the same method on the
            // same instance. Delegate removal matches on target and method, so that detaches this
            // subscription.
            ResourceProvider.LanguageChanged += new LanguageChangedDelegate(OnLanguageChanged);
            // The event objects are kept so that HandlePollingWindow can publish through them and
            // Dispose can unsubscribe the UpdateEvent and LaunchEvent handlers.
            _UpdateControlEvent = EventAggregator.GetEvent<UpdateControlEvent>();
            _LaunchDeviceViewEvent = EventAggregator.GetEvent<LaunchDeviceViewEvent>();
            _StatusUpdateEvent = eventAggregator.GetEvent<StatusUpdateEvent>();
            // The base handlers are empty, except Help. A derived class therefore supplies
            // behaviour by overriding Save, Browse and the others, not by replacing these
            // commands.
            SaveCommand = new DelegateCommand<object>(Save);
            BrowseCommand = new DelegateCommand<object>(Browse);
            CancelCommand = new DelegateCommand<object>(Cancel);
            AddCommand = new DelegateCommand<object>(Add);
            AddAllCommand = new DelegateCommand<object>(AddAll);
            RemoveCommand = new DelegateCommand<object>(Remove);
            RemoveAllCommand = new DelegateCommand<object>(RemoveAll);
            UpdateCommand = new DelegateCommand<object>(Update);
            HelpCommand = new DelegateCommand<object>(Help);
            // These collections must exist before GetAndUpdateGroup or ReadFromDatabase runs,
            // because both methods append to them without checking for null.
            Group1 = new ObservableCollection<string>();
            Group2 = new ObservableCollection<string>();
            Group3 = new ObservableCollection<string>();
            Group4 = new ObservableCollection<string>();
            // The property is set from the vendor-only setting.
            SupportOnlyVADevices = GetNonVADeviceSupportInfo();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// The base command handlers do nothing until a derived class overrides them.
        /// </summary>
        public virtual void Save(object parameter)
        {
        }

        public virtual void Browse(object parameter)
        {
        }

        public virtual void Cancel(object parameter)
        {
        }

        public virtual void Add(object parameter)
        {
        }

        public virtual void AddAll(object parameter)
        {
        }

        public virtual void Remove(object parameter)
        {
        }

        public virtual void RemoveAll(object parameter)
        {
        }

        public virtual void Update(object parameter)
        {
        }

        /// <summary>
        /// The parameter is passed on as text. Convert.ToString turns a null parameter into an
        /// empty string instead of throwing.
        /// </summary>
        public virtual void Help(object parameter)
        {
            HelpProvider.ShowHelp(Convert.ToString(parameter));
        }

        /// <summary>
        /// Empty hooks. Dispose unsubscribes these method groups from the update and launch events,
        /// so a derived class that subscribes them gets them detached when it is disposed.
        /// </summary>
        public virtual void UpdateEvent(WidgetInfo widgetInfo)
        {
        }

        public virtual void LaunchEvent(string viewName)
        {
        }

        /// <summary>
        /// Returns the inverse of the stored NetworkTreeState. Convert.ToBoolean turns a null
        /// setting into false, so a missing value makes this method return true.
        /// </summary>
        public bool GetExpandValue()
        {
            return !Convert.ToBoolean(GlobalSetting.GetSetting("NetworkTreeState"));
        }
        /// <summary>
        /// This methods gets the baud rate name using the baud rate id.
        /// </summary>
        /// <param name="baudRateID">Baud rate id</param>
        /// <returns>Baud rate name</returns>
        public string GetBaudRate(string baudRateID)
        {
            // A null or empty id returns the empty string without building the list. Otherwise
            // BaudRates() is called twice, once to test for a match and once to read its Name. For
            // example, the id "3" returns the Name of the entry whose ID is 3.
            if (!string.IsNullOrEmpty(baudRateID))
            {
                // Unknown ids give an empty string. A non-numeric id makes Convert.ToInt16 throw,
                // since there is no catch here.
                if (BaudRate.BaudRates().Where(BR => BR.ID == Convert.ToInt16(baudRateID)).FirstOrDefault() != null)
                {
                    return BaudRate.BaudRates().Where(BR => BR.ID == Convert.ToInt16(baudRateID)).FirstOrDefault().Name;
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// This methods gets the baud rate name using the baud rate id.
        /// </summary>
        /// <param name="baudRateID">Baud rate id</param>
        /// <returns>Baud rate name</returns>
        public string GetXTERS232BaudRate(string baudRateID)
        {
            // Works like GetBaudRate but searches the XTERS232 baud rate table, so the same id can
            // give a different name here.
            if (!string.IsNullOrEmpty(baudRateID))
            {
                if (BaudRate.XTERS232BaudRates().Where(BR => BR.ID == Convert.ToInt16(baudRateID)).FirstOrDefault() != null)
                {
                    return BaudRate.XTERS232BaudRates().Where(BR => BR.ID == Convert.ToInt16(baudRateID)).FirstOrDefault().Name;
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Checks whether the COM port is mapped to a Bluetooth device.
        /// </summary>
        /// <param name="selectedCOMPort">COM port name</param>
        /// <returns>true if the COM port belongs to a Bluetooth device</returns>
        public bool IsCOMPortMappedToBluetoothDevice(string selectedCOMPort)
        {
            bool isMapped = false;
            try
            {
                if (!string.IsNullOrEmpty(selectedCOMPort))
                {
                    // The WMI query selects Bluetooth-enumerated serial ports and Bluetooth
                    // devices. A port counts as mapped when a device name contains the port in
                    // parentheses, such as "(COM5)".
                    ManagementObjectCollection portCollection = new ManagementObjectSearcher("SELECT PNPClass, PNPDeviceID, Name FROM Win32_PnPEntity WHERE (Name LIKE '%COM%' AND PNPDeviceID LIKE '%BTHENUM%' AND PNPClass = 'Ports') OR (PNPClass = 'Bluetooth' AND PNPDeviceID LIKE '%BTHENUM\\\\DEV%')").Get();
                    if (portCollection != null)
                    {
                        // Visits each device in turn and tests its Name property against the port
                        // text. For "COM5", any device name that contains "(COM5)" counts as a
                        // match.
                        foreach (ManagementObject port in portCollection)
                        {
                            foreach (PropertyData property in port.Properties)
                            {
                                if (property.Name == "Name" && port["Name"].ToString().Contains("(" + selectedCOMPort + ")"))
                                {
                                    isMapped = true;
                                    // The break leaves only the property loop, so the scan goes on
                                    // through the remaining devices after a match.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any WMI failure is logged, and the method then returns isMapped as it stood.
                // That value is false unless a match was found before the exception.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred while getting COM Port Mapped To Bluetooth Device", ex);
            }
            return isMapped;
        }
        /// <summary>
        /// This method gets the Parity using the Parity id.
        /// </summary>
        /// <param name="parityID">Parity Id</param>
        /// <returns>Parity name</returns>
        public string GetParity(string parityID)
        {
            // The parity table is built from ResourceProvider on each call and, as for baud rates,
            // searched twice. An unknown or empty id gives the empty string.
            if (!string.IsNullOrEmpty(parityID))
            {
                if (Parity.Parities(ResourceProvider).Where(BR => BR.ID == Convert.ToInt16(parityID)).FirstOrDefault() != null)
                {
                    return Parity.Parities(ResourceProvider).Where(BR => BR.ID == Convert.ToInt16(parityID)).FirstOrDefault().Name;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Looks up a Modbus mode name in the ModbusModes table, which is built from
        /// ResourceProvider. An empty or unknown id gives the empty string, as in the other
        /// lookups.
        /// </summary>
        public string GetMode(string modeID)
        {
            if (!string.IsNullOrEmpty(modeID))
            {
                if (ModbusMode.ModbusModes(ResourceProvider).Where(BR => BR.ID == Convert.ToInt16(modeID)).FirstOrDefault() != null)
                {
                    return ModbusMode.ModbusModes(ResourceProvider).Where(BR => BR.ID == Convert.ToInt16(modeID)).FirstOrDefault().Name;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Called through the LanguageChanged subscription made in the constructor. Derived classes
        /// override it to refresh text that depends on the language.
        /// </summary>
        public virtual void OnLanguageChanged(string culture)
        {
        }

        /// <summary>
        /// Appends to the group lists, so running it twice repeats every label. Rows whose GroupNum
        /// is outside 1 to 4 are skipped.
        /// </summary>
        public void ReadFromDatabase()
        {
            DataTable subGroup = Database.GetDataTable("SubGroup");
            foreach (DataRow dr in subGroup.Rows)
            {
                // GroupNum chooses the target list. For example, a row with GroupNum 3 adds its
                // label only to Group3.
                switch (Convert.ToInt32(dr["GroupNum"]))
                {
                    case 1:
                        Group1.Add(dr["SubgroupLabel"].ToString());
                        break;
                    case 2:
                        Group2.Add(dr["SubgroupLabel"].ToString());
                        break;
                    case 3:
                        Group3.Add(dr["SubgroupLabel"].ToString());
                        break;
                    case 4:
                        Group4.Add(dr["SubgroupLabel"].ToString());
                        break;
                }
            }
        }
        /// <summary>
        /// This method gets the Hartmode using the Mode id.
        /// </summary>
        /// <param name="modeID">Mode Id</param>
        /// <returns>Mode name</returns>
        public string GetHartMode(string modeID)
        {
            // Looks up a HART mode name. An empty id, or an id with no matching ID, gives the
            // empty string. The table is built from ResourceProvider on each call.
            if (!string.IsNullOrEmpty(modeID))
            {
                if (HartMode.HartModes(ResourceProvider).Where(BR => BR.ID == Convert.ToInt16(modeID)).FirstOrDefault() != null)
                {
                    return HartMode.HartModes(ResourceProvider).Where(BR => BR.ID == Convert.ToInt16(modeID)).FirstOrDefault().Name;
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// This method gets the MasterType  using Master Type id.
        /// </summary>
        /// <param name="typeID">TypeId</param>
        /// <returns>Master Type Name</returns>
        public string GetMasterType(string typeID)
        {
            // Uses the same lookup pattern as the methods above, against the MasterTypes table.
            if (!string.IsNullOrEmpty(typeID))
            {
                if (MasterType.MasterTypes(ResourceProvider).Where(BR => BR.ID == Convert.ToInt16(typeID)).FirstOrDefault() != null)
                {
                    return MasterType.MasterTypes(ResourceProvider).Where(BR => BR.ID == Convert.ToInt16(typeID)).FirstOrDefault().Name;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Uses the same lookup pattern against the Accelerations table. typeID is the numeric id
        /// written as text.
        /// </summary>
        public string GetAcceleration(string typeID)
        {
            if (!string.IsNullOrEmpty(typeID))
            {
                if (Acceleration.Accelerations(ResourceProvider).Where(BR => BR.ID == Convert.ToInt16(typeID)).FirstOrDefault() != null)
                {
                    return Acceleration.Accelerations(ResourceProvider).Where(BR => BR.ID == Convert.ToInt16(typeID)).FirstOrDefault().Name;
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// This method gets the Baud Rate using the Baud Rate id.
        /// </summary>
        /// <param name="baudRateID">Baud Rate id</param>
        /// <returns>Baud Rate name</returns>
        public string GetHartBaudRate(string baudRateID)
        {
            // Uses the same lookup pattern against the HART multiplexer baud rate table. That
            // table can name an id differently from GetBaudRate.
            if (!string.IsNullOrEmpty(baudRateID))
            {
                if (BaudRate.HartMuxBaudRates().Where(BR => BR.ID == Convert.ToInt16(baudRateID)).FirstOrDefault() != null)
                {
                    return BaudRate.HartMuxBaudRates().Where(BR => BR.ID == Convert.ToInt16(baudRateID)).FirstOrDefault().Name;
                }
            }
            return string.Empty;
        }
        //Get the EmersonFieldbusInterface
        internal ObservableCollectionEx<EmersonFieldbusInterfaceSetting> GetEmersonFieldbusPorts()
        {
            // Returns a new collection holding the entries of the configured list. A null
            // preference, section or list, or an empty list, gives an empty collection, so callers
            // need no null check.
            ObservableCollectionEx<EmersonFieldbusInterfaceSetting> modems = new ObservableCollectionEx<EmersonFieldbusInterfaceSetting>();

            if (Preference != null && Preference.CommunicationSetting != null && Preference.CommunicationSetting.EmersonFieldbusInterfacesettings != null && Preference.CommunicationSetting.EmersonFieldbusInterfacesettings.Count > 0)
            {
                Preference.CommunicationSetting.EmersonFieldbusInterfacesettings.ToList().ForEach(M =>
                {
                    modems.Add(M);
                });
            }
            return modems;
        }

        internal ObservableCollectionEx<FieldBusNICardSetting> GetNICardPorts()
        {
            // Same as GetEmersonFieldbusPorts, but for the NI card entries of the communication
            // settings.
            ObservableCollectionEx<FieldBusNICardSetting> modems = new ObservableCollectionEx<FieldBusNICardSetting>();

            if (Preference != null && Preference.CommunicationSetting != null && Preference.CommunicationSetting.FieldBusNIcardSettings != null && Preference.CommunicationSetting.FieldBusNIcardSettings.Count > 0)
            {
                Preference.CommunicationSetting.FieldBusNIcardSettings.ToList().ForEach(M =>
                {
                    modems.Add(M);
                });
            }
            return modems;
        }

        /// <summary>
        /// Empties each of the four serial setting lists and then sets it to null, then sets seven
        /// preference sections to null. RTSACPSettings and the fieldbus lists are left as they are.
        /// preference must not be null, because its members are accessed without a check.
        /// </summary>
        public void ClerePreferenceValue(Preference preference)
        {
            if (preference.CommunicationSetting != null)
            {
                if (preference.CommunicationSetting.HartModemSettings != null)
                {
                    preference.CommunicationSetting.HartModemSettings.Clear();
                    preference.CommunicationSetting.HartModemSettings = null;
                }
                if (preference.CommunicationSetting.HartMuxSettings != null)
                {
                    preference.CommunicationSetting.HartMuxSettings.Clear();
                    preference.CommunicationSetting.HartMuxSettings = null;
                }
                if (preference.CommunicationSetting.ModbusSettings != null)
                {
                    preference.CommunicationSetting.ModbusSettings.Clear();
                    preference.CommunicationSetting.ModbusSettings = null;
                }
                if (preference.CommunicationSetting.XTERS232Settings != null)
                {
                    preference.CommunicationSetting.XTERS232Settings.Clear();
                    preference.CommunicationSetting.XTERS232Settings = null;
                }
            }
            preference.LanguageSetting = null;
            preference.ReportSetting = null;
            preference.SchedulerSetting = null;
            preference.AuditLogSetting = null;
            preference.EMailSetting = null;
            preference.GeneralSetting = null;
            preference.UpdateSetting = null;
        }

        public void LoadComPorts(string comPort, string protocol)
        {
            // Protocols other than the four listed keep the empty collection created above, so
            // only the selection step below runs on it.
            ComPorts = new ObservableCollection<string>();
            switch (protocol)
            {
                case "HART":
                    ComPorts = ComPortHelper.GetHartPorts();
                    break;
                case "Modbus":
                    ComPorts = ComPortHelper.GetModbusPorts();
                    break;
                case "RS232":
                    ComPorts = ComPortHelper.GetXTERS232Ports();
                    break;
                case "RTSACP":
                    ComPorts = ComPortHelper.GetRTSACPPorts();
                    break;
            }
            // An empty port means a new connection. Ports already set up under any protocol, and
            // Fieldbus ports, are removed so that the list offers only free ports.
            if (string.IsNullOrEmpty(comPort))
            {
                //Remove existing com ports
                if (Preference.CommunicationSetting.HartModemSettings != null)
                    Preference.CommunicationSetting.HartModemSettings.ToList().ForEach(M => { if (M.ComPort != null) ComPorts.Remove(M.ComPort); });
                if (Preference.CommunicationSetting.HartMuxSettings != null)
                    Preference.CommunicationSetting.HartMuxSettings.ToList().ForEach(M => { if (M.ComPort != null) ComPorts.Remove(M.ComPort); });
                if (Preference.CommunicationSetting.ModbusSettings != null)
                    Preference.CommunicationSetting.ModbusSettings.ToList().ForEach(M => { if (M.ComPort != null) ComPorts.Remove(M.ComPort); });
                if (Preference.CommunicationSetting.XTERS232Settings != null)
                    Preference.CommunicationSetting.XTERS232Settings.ToList().ForEach(M => { if (M.ComPort != null) ComPorts.Remove(M.ComPort); });
                if (Preference.CommunicationSetting.RTSACPSettings != null)
                    Preference.CommunicationSetting.RTSACPSettings.ToList().ForEach(M => { if (M.ComPort != null) ComPorts.Remove(M.ComPort); });
                // Ports that COMPortInfo reports with a name containing "Fieldbus" are removed
                // from the offered list as well.
                var ports = COMPortInfo.GetCOMPortsInfo().ToList();
                ports.ForEach(port =>
                {
                    if (port.Name.Contains("Fieldbus"))
                        ComPorts.Remove(port.Comport);
                });
                // The first remaining port becomes the default selection. If every port is already
                // taken, SelectedCom keeps its previous value.
                if (ComPorts != null && ComPorts.Count > 0)
                {
                    SelectedCom = ComPorts.FirstOrDefault();
                }
            }
            else
            {
                if (ComPorts != null && !string.IsNullOrEmpty(comPort))
                {
                    // An existing port is reselected by exact name. If it no longer exists, the
                    // selection becomes null.
                    SelectedCom = ComPorts.Where(CP => CP == comPort).FirstOrDefault();
                }
                else
                    SelectedCom = ComPorts.FirstOrDefault();
            }
        }

        /// <summary>
        /// The byte ids of models here must stay in step with GetModelFromActuatorModel and
        /// GetActuatorModel. A null byte converts to 0, which gives TEC2000.
        /// </summary>
        public void SetActuatorModel(DeviceNode deviceNode, byte? actuatorModel)
        {
            // Values not listed leave DeviceModel unchanged. This includes 0x64, the value
            // GetModelFromActuatorModel returns for unknown names. For example, 0x09 sets
            // "XTE3000".
            switch (Convert.ToByte(actuatorModel))
            {
                case 0x00:
                    deviceNode.DeviceInfo.DeviceModel = ActuatorModelType.TEC2000.ToString();
                    break;
                case 0x01:
                    deviceNode.DeviceInfo.DeviceModel = ActuatorModelType.TEC2.ToString();
                    break;
                case 0x02:
                    deviceNode.DeviceInfo.DeviceModel = ActuatorModelType.Model500.ToString();
                    break;
                case 0x08:
                    deviceNode.DeviceInfo.DeviceModel = ActuatorModelType.RTS.ToString();
                    break;
                case 0x03:
                    deviceNode.DeviceInfo.DeviceModel = ActuatorModelType.EHO.ToString();
                    break;
                case 0x04:
                    deviceNode.DeviceInfo.DeviceModel = ActuatorModelType.M2CP.ToString();
                    break;
                case 0x07:
                    deviceNode.DeviceInfo.DeviceModel = ActuatorModelType.MPA.ToString();
                    break;
                case 0x05:
                    deviceNode.DeviceInfo.DeviceModel = ActuatorModelType.HQDCM32.ToString();
                    break;
                case 0x06:
                    deviceNode.DeviceInfo.DeviceModel = ActuatorModelType.HQDCM33.ToString();
                    break;
                case 0x09:
                    deviceNode.DeviceInfo.DeviceModel = ActuatorModelType.XTE3000.ToString();
                    break;
                case 0x0A:
                    deviceNode.DeviceInfo.DeviceModel = ActuatorModelType.ICON3000.ToString();
                    break;
                case 0x0B:
                    deviceNode.DeviceInfo.DeviceModel = ActuatorModelType.ICON2000.ToString();
                    break;
                case 0x0C:
                    deviceNode.DeviceInfo.DeviceModel = ActuatorModelType.EFS.ToString();
                    break;
                case 0x0D:
                    deviceNode.DeviceInfo.DeviceModel = ActuatorModelType.F01.ToString();
                    break;

            }
        }

        /// <summary>
        /// imageData must be a byte array or DBNull. DBNull.Value.ToString() is empty, so a null
        /// database column returns null here. A non-null byte array always reaches the decoder.
        /// </summary>
        public ImageSource GetIconFromByteArray(object imageData)
        {
            // The image is decoded and frozen before the stream is disposed. OnLoad caching keeps
            // the pixels after the stream closes, and freezing lets other threads use the image.
            if (imageData == null || string.IsNullOrEmpty(imageData.ToString()))
                return null;

            BitmapImage image = new BitmapImage();
            using (MemoryStream stream = new MemoryStream(imageData as byte[]))
            {
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
                image.Freeze();
            }

            return image;
        }

        /// <summary>
        /// Compares against enum names, so matching is exact and case-sensitive. Modbus over
        /// Bluetooth, RTSACP over Bluetooth and plain Bluetooth all share one icon. RTSTCP and any
        /// other unlisted name give the empty string.
        /// </summary>
        public string GetIconNameByProtocol(string protocolType)
        {
            if (protocolType == ProtocolType.Fieldbus.ToString())
            {
                return "FieldBusIcon";
            }
            else if (protocolType == ProtocolType.HART.ToString())
            {
                return "HartIcon";
            }
            else if (protocolType == ProtocolType.Modbus.ToString())
            {
                return "ModbusIcon";
            }
            else if (protocolType == ProtocolType.RS232.ToString())
            {
                return "XTERS232ProtcolIcon";
            }
            else if (protocolType == ProtocolType.ModbusOverBluetooth.ToString() || protocolType == ProtocolType.Bluetooth.ToString())
            {
                return "BluetoothIcon";
            }
            else if (protocolType == ProtocolType.RTSACPOverBluetooth.ToString())
            {
                return "BluetoothIcon";
            }
            else if (protocolType == ProtocolType.RTSACP.ToString())
            {
                return "IrdaProtcolIcon";
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Gets Icon by connection type
        /// </summary>
        /// <param name="connectionType"></param>
        /// <returns></returns>
        public string GetIconByConnectionType(string connectionType)
        {
            // connectionType must not be null, because Equals is called on it. Anything not
            // listed, including the Modbus RTU and TCP types and an empty string, gets the Modbus
            // icon. For example, mode 5 from GetConnectionType gives "dpi.multiplexer.rs485",
            // which gets the HART icon.
            if (connectionType.Equals("dpi.hart.serial.bel202") || connectionType.Equals("dpi.multiplexer.rs485") || connectionType.Equals("dpi.SnapOn.Hart") || connectionType.Equals("dpi.dtm.hart"))
            {
                return "HartIcon";
            }
            else if (connectionType.Equals("dpi.ni.ff") || connectionType.Equals("dpi.emerson.ff") || connectionType.Equals("dpi.SnapOn.Fieldbus") || connectionType.Equals("dpi.dtm.ff"))
            {
                return "FieldBusIcon";
            }
            else if (connectionType.Equals("dpi.xters232.serial.rs232"))
            {
                return "XTERS232ProtcolIcon";
            }
            else if (connectionType.Equals("dpi.xters232.serial.bluetooth") || connectionType.Equals("dpi.modbus.serial.bluetooth") || connectionType.Equals("dpi.rtsacp.serial.bluetooth"))
            {
                return "BluetoothIcon";
            }
            else if (connectionType.Equals("dpi.rtsacp.serial.rtsacp"))
            {
                return "IrdaProtcolIcon";
            }
            else
                return "ModbusIcon";
        }

        /// <summary>
        /// Maps a protocol name to a Mode value. Names not listed, such as "Bluetooth", keep the
        /// ModbusMaster default. "RTSTCP" maps to ModbusTCP.
        /// </summary>
        public int GetProtocolMode(string protocol)
        {
            int mode = (int)Mode.ModbusMaster;
            switch (protocol)
            {
                case "Modbus":
                    mode = (int)Mode.ModbusMaster;
                    break;
                case "HART":
                    mode = (int)Mode.Hart375;
                    break;
                case "Fieldbus":
                    mode = (int)Mode.NIFFCard;
                    break;
                case "RS232":
                    mode = (int)Mode.XTERS232Protocol;
                    break;
                case "XTERS232OverBluetooth":
                    mode = (int)Mode.XTERS232OverBluetooth;
                    break;
                case "RTSACPOverBluetooth":
                    mode = (int)Mode.RTSACPOverBluetooth;
                    break;
                case "RTSACP":
                    mode = (int)Mode.RTSACP;
                    break;
                case "ModbusOverBluetooth":
                    mode = (int)Mode.ModbusOverBluetooth;
                    break;
                case "RTSTCP":
                    mode = (int)Mode.ModbusTCP;
                    break;
            }
            return mode;
        }

        /// <summary>
        /// Mode numbers follow GetConnectionType. Unlisted modes give an empty string, and callers
        /// then set no protocol tag.
        /// </summary>
        public string GetProtocolType(int mode)
        {
            // Example: mode 8 gives HART, mode 16 gives Fieldbus and mode 12 gives Bluetooth. Mode
            // 0 or 17 gives the empty string.
            string protocolText = string.Empty;
            switch (mode)
            {
                case 1:
                case 2:
                case 3:
                    protocolText = ProtocolType.Modbus.ToString();
                    break;

                case 10:
                case 12:
                case 13:
                    protocolText = ProtocolType.Bluetooth.ToString();
                    break;

                case 4:
                case 5:
                case 8:
                case 15:
                    protocolText = ProtocolType.HART.ToString();
                    break;

                case 6:
                case 7:
                case 9:
                case 16:
                    protocolText = ProtocolType.Fieldbus.ToString();
                    break;

                case 11:
                    protocolText = ProtocolType.RS232.ToString();
                    break;
                case 14:
                    protocolText = ProtocolType.RTSACP.ToString();
                    break;
            }
            return protocolText;
        }

        /// <summary>
        /// Returns a short name for each mode. Several modes share a name; for example, 4, 8 and 15
        /// all give "HART". Unlisted modes give the empty string.
        /// </summary>
        public string GetProtocolName(int mode)
        {
            string protocolName = string.Empty;
            switch (mode)
            {
                case 1:
                    protocolName = "ModbusMaster";
                    break;
                case 2:
                    protocolName = "RDMSlave";
                    break;
                case 3:
                    protocolName = "ModbusTCP";
                    break;
                case 4:
                    protocolName = "HART";
                    break;
                case 5:
                    protocolName = "Multiplexer";
                    break;
                case 6:
                    protocolName = "NIFFCard";
                    break;
                case 7:
                    protocolName = "EmersonFieldbus";
                    break;
                case 10:
                case 12:
                case 13:
                    protocolName = "Bluetooth";
                    break;
                case 14:
                    protocolName = "RTSACP";
                    break;
                case 11:
                    protocolName = "RS232";
                    break;
                case 9:
                case 16:
                    protocolName = "Fieldbus";
                    break;
                case 8:
                case 15:
                    protocolName = "HART";
                    break;
            }
            return protocolName;
        }

        /// <summary>
        /// This method gets the protocl name using byte
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>protocol Type</returns>
        public string GetProtocolType(byte value)
        {
            // Any byte not listed falls to Fieldbus, which the stored value 2 uses.
            if (value.Equals((byte)1))
            {
                // This byte is the stored protocol code, not the mode number that the int overload
                // takes. Here 1 means HART, while mode 1 means Modbus. Callers reach this overload
                // only with a byte argument, which is why they wrap the column value in
                // Convert.ToByte.
                return ProtocolType.HART.ToString();
            }
            else if (value.Equals((byte)0))
            {
                return ProtocolType.Modbus.ToString();
            }
            else if (value.Equals((byte)4))
            {
                return ProtocolType.RS232.ToString();

            }
            else if (value.Equals((byte)3))
            {
                return ProtocolType.Bluetooth.ToString();

            }
            else if (value.Equals((byte)5))
            {
                return ProtocolType.ModbusOverBluetooth.ToString();
            }
            else if (value.Equals((byte)6))
            {
                return ProtocolType.RTSACPOverBluetooth.ToString();
            }
            else if (value.Equals((byte)7))
            {
                return ProtocolType.RTSACP.ToString();
            }
            else if (value.Equals((byte)8))
            {
                return ProtocolType.RTSTCP.ToString();
            }
            else
                return ProtocolType.Fieldbus.ToString();
        }

        /// <summary>
        /// Settings types not listed here are treated as Fieldbus.
        /// </summary>
        public string GetProtocolAndIcon(object value, out string icon)
        {
            // Types are checked in order, and the first test that passes wins. A null value fails
            // every is test, so it gets the Fieldbus result.
            if (value is HartModemSetting)
            {
                icon = "HartModemComportIcon";
                return ProtocolType.HART.ToString();
            }
            else if (value is XTERS232Setting)
            {
                icon = "ModbusComPortIcon";
                return ProtocolType.RS232.ToString();
            }
            else if (value is RTSACPSetting)
            {
                icon = "ModbusComPortIcon";
                return ProtocolType.RTSACP.ToString();
            }
            else if (value is HartMuxSetting)
            {
                icon = "HartMuxComportIcon";
                return ProtocolType.HART.ToString();
            }
            else if (value is ModbusSetting)
            {
                icon = "ModbusComPortIcon";
                return ProtocolType.Modbus.ToString();
            }
            else if (value is BluetoothSetting)
            {
                icon = "BluetoothIcon";
                return ProtocolType.Bluetooth.ToString();
            }
            else
            {
                icon = "FieldBusIcon";
                return ProtocolType.Fieldbus.ToString();
            }
        }
        /// <summary>
        /// This method gets the protcl icon name using byte
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>Icon Name</returns>
        public string GetProtocolIcon(byte value)
        {
            // Uses the same byte codes as GetProtocolType(byte). Code 8 shares the Modbus icon,
            // and codes 3, 5 and 6 share the Bluetooth icon. Code 2 and any unlisted byte get the
            // fieldbus icon.
            if (value.Equals((byte)1))
            {
                return "HartIcon";
            }
            else if (value.Equals((byte)0) || value.Equals((byte)8))
            {
                return "ModbusIcon";
            }
            else if (value.Equals((byte)4))
            {
                return "XTERS232ProtcolIcon";

            }
            else if (value.Equals((byte)5) || value.Equals((byte)3))
            {
                return "BluetoothIcon";

            }
            else if (value.Equals((byte)6))
            {
                return "BluetoothIcon";
            }
            else if (value.Equals((byte)7))
            {
                return "IrdaProtcolIcon";
            }
            else
                return "FieldBusIcon";

        }
        /// <summary>
        /// Gets the actuator model using actuator name.
        /// </summary>
        /// <param name="modelName">model Name</param>
        /// <returns>Actuator model type</returns>
        public byte GetModelFromActuatorModel(string modelName)
        {
            // The inverse of SetActuatorModel, with the same name and byte pairs. Names must match
            // exactly, including case, so "icon3000" falls to the default.
            switch (modelName)
            {
                case "TEC2000":
                    return 0x00;
                case "TEC2":
                    return 0x01;
                case "Model500":
                    return 0x02;
                case "M2CP":
                    return 0x04;
                case "MPA":
                    return 0x07;
                case "EHO":
                    return 0x03;
                case "HQDCM32":
                    return 0x05;
                case "HQDCM33":
                    return 0x06;
                case "RTS":
                    return 0x08;
                case "XTE3000":
                    return 0x09;
                case "ICON3000":
                    return 0x0A;
                case "ICON2000":
                    return 0x0B;
                case "EFS":
                    return 0x0C;
                case "F01":
                    return 0x0D;
                default:
                    // Unknown names return 0x64. GetActuatorModel turns that value back into
                    // "AMSUNKNOWN".
                    return 0x64;
            }
        }

        /// <summary>
        /// Maps a connection type to the stored protocol byte, the same byte that
        /// GetProtocolType(byte) and GetProtocolIcon decode. Modbus over TCP counts as 8 only for
        /// an RTS model, and anything unmatched is 0 (Modbus).
        /// </summary>
        public virtual byte GetProtocolIDByConnectionType(string connectionType, string deviceModel = null)
        {
            // The fieldbus and HART checks come first, then the RTS TCP case, so a non-RTS model
            // on "dpi.modbus.serial.tcp" falls through to 0. connectionType must not be null.
            // Example: "dpi.rtsacp.serial.bluetooth" gives 6, which GetProtocolType(byte) reads
            // back as RTSACPOverBluetooth.
            if (connectionType.Equals("dpi.emerson.ff") || connectionType.Equals("dpi.ni.ff") || connectionType.Equals("dpi.SnapOn.Fieldbus") || connectionType.Equals("dpi.dtm.ff"))
            {
                return 2;
            }
            else if (connectionType.Equals("dpi.hart.serial.bel202") || connectionType.Equals("dpi.multiplexer.rs485") || connectionType.Equals("dpi.SnapOn.Hart") || connectionType.Equals("dpi.dtm.hart"))
            {
                return 1;
            }
            else if (!string.IsNullOrEmpty(deviceModel) && deviceModel.Equals(ActuatorModelType.RTS.ToString()) && connectionType.Equals("dpi.modbus.serial.tcp"))
            {
                return 8;
            }
            else if (connectionType.Equals("dpi.modbus.serial.bluetooth"))
            {
                return 3;
            }
            else if (connectionType.Equals("dpi.xters232.serial.rs232"))
            {
                return 4;
            }
            else if (connectionType.Equals("dpi.xters232.serial.bluetooth"))
            {
                return 5;
            }
            else if (connectionType.Equals("dpi.rtsacp.serial.bluetooth"))
            {
                return 6;
            }
            else if (connectionType.Equals("dpi.rtsacp.serial.rtsacp"))
            {
                return 7;
            }
            else
                return 0;
        }
        /// <summary>
        /// This method Gets the Actuator model name using the actuator model id.
        /// </summary>
        /// <param name="modelName">model Name</param>
        /// <returns>Actuator model name</returns>
        public string GetActuatorModel(string modelName)
        {
            // Takes the stored numeric model id as text, the form that ToString produces from the
            // ActuatorModel column. "100" is the decimal form of 0x64, the unknown code. For
            // example, "10" gives "ICON3000", and SetActuatorModel maps 0x0A to the same name.
            switch (modelName)
            {
                case "0":
                    return "TEC2000";
                case "1":
                    return "TEC2";
                case "2":
                    return "Model500";
                case "3":
                    return "EHO";
                case "4":
                    return "M2CP";
                case "5":
                    return "HQDCM32";
                case "6":
                    return "HQDCM33";
                case "7":
                    return "MPA";
                case "8":
                    return "RTS";
                case "9":
                    return "XTE3000";
                case "10":
                    return "ICON3000";
                case "11":
                    return "ICON2000";
                case "12":
                    return "EFS";
                case "13":
                    return "F01";
                case "100":
                    return "AMSUNKNOWN";
                default:
                    // Ids that are not listed are returned unchanged.
                    return modelName;
            }
        }
        /// <summary>
        /// Get Database node from data row
        /// </summary>
        /// <param name="dataRow"></param>
        /// <param name="computerNode"></param>
        /// <returns></returns>
        public virtual DeviceNode CreateDataBaseNode(DataRow dataRow, ComputerNode computerNode = null)
        {
            // Builds a tree node for a tag row of the database. The ProtocolType column chooses
            // the protocol text and icon, the Mode column chooses the connection type, and the
            // protocol family of Mode chooses which protocol tag column to read.
            DeviceNode deviceNode = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(DeviceNode), "3", dataRow["Tag"].ToString(), dataRow["Tag"].ToString(), "DeviceTagIcon", DeviceTag.DeviceTag) as DeviceNode;
            deviceNode.DeviceInfo = new DeviceIdentity();
            // The ProtocolType column must hold a value from 0 to 255. The same byte selects both
            // the protocol text here and the icon key further down.
            deviceNode.DeviceInfo.ProtocolType = GetProtocolType(Convert.ToByte(dataRow["ProtocolType"].ToString()));
            deviceNode.DeviceInfo.UserName = dataRow["Creator"].ToString();
            // Whitespace around the stored serial number is removed before it reaches the node.
            deviceNode.DeviceInfo.SerialNumber = dataRow["ActuatorSerialNumber"].ToString().Trim();
            // ActuatorType receives the localized quarter-turn or multi-turn text from
            // GetActuatorType, or the empty string.
            deviceNode.DeviceInfo.ActuatorType = GetActuatorType(dataRow);
            // DeviceModel must be set before GetDeviceCode runs further down, because that lookup
            // uses this model name.
            deviceNode.DeviceInfo.DeviceModel = GetActuatorModel(dataRow["ActuatorModel"].ToString());
            // Missing address, mux address and revision values are stored as -1.
            deviceNode.DeviceInfo.Address = (dataRow["ActuatorPollingAddress"] != System.DBNull.Value) ? Convert.ToInt32(dataRow["ActuatorPollingAddress"]) : -1;
            deviceNode.DeviceInfo.MuxAddress = (dataRow["MuxAddress"] != System.DBNull.Value) ? Convert.ToInt32(dataRow["MuxAddress"]) : -1;
            deviceNode.DeviceInfo.DeviceTag = dataRow["Tag"].ToString();
            deviceNode.DeviceInfo.SoftwareRevision = (dataRow["DeviceRevision"] != System.DBNull.Value) ? Convert.ToInt32(dataRow["DeviceRevision"]) : -1;
            //Set Protocol Type Icon
            string imgSource = GetProtocolIcon(Convert.ToByte(dataRow["ProtocolType"].ToString()));
            // FindResource throws when the key is missing, so every icon key that GetProtocolIcon
            // returns must exist in the application resources.
            deviceNode.Icon2 = Application.Current.FindResource(imgSource) as ImageSource;
            deviceNode.DisplayString = dataRow["Tag"].ToString();
            // TagKey is converted without a null check, so every tag row must carry a key. The key
            // becomes the primary key of the node.
            deviceNode.PrimaryKey = Convert.ToInt32(dataRow["TagKey"]);
            deviceNode.DeviceTag = DeviceTag.DeviceTag;
            // The ParameterSetVersion column is optional here; when it is absent or null the value
            // is empty.
            deviceNode.DeviceInfo.ParameterSetVersion = dataRow.Table.Columns.Contains("ParameterSetVersion") ? (dataRow["ParameterSetVersion"] != System.DBNull.Value ? Convert.ToString(dataRow["ParameterSetVersion"]) : string.Empty) : string.Empty;
            // A custom icon is loaded only when the UseDefaultActuatorIcon flag is true.
            if (dataRow["UseDefaultActuatorIcon"] != System.DBNull.Value && Convert.ToBoolean(dataRow["UseDefaultActuatorIcon"]))
            {
                deviceNode.CustomIcon = GetIconFromByteArray(dataRow["CustomIconNumber"]);
            }
            // Gives -1 when no device definition exists for the model name.
            deviceNode.DeviceInfo.DeviceCode = GetDeviceCode(deviceNode.DeviceInfo.DeviceModel);
            if (!string.IsNullOrEmpty(dataRow["Mode"].ToString()))
            {
                // Mode is read only when the column has text, and the connection type string
                // follows from it through GetConnectionType. For example, mode 11 gives
                // "dpi.xters232.serial.rs232".
                deviceNode.Mode = Convert.ToInt16(dataRow["Mode"]);
                deviceNode.DeviceInfo.ConnectionType = GetConnectionType(deviceNode.Mode);
            }

            // The HART unique id is copied only when the column holds text. Otherwise the new
            // DeviceIdentity keeps its own value.
            if (!string.IsNullOrEmpty(dataRow["HARTUniqueID"].ToString()))
            {
                deviceNode.DeviceInfo.HARTUNIQUEID = dataRow["HARTUniqueID"].ToString();
            }
            // When Mode is empty, deviceNode.Mode keeps its default value and maps to no protocol,
            // so no protocol tag is set.
            var protocolType = GetProtocolType(deviceNode.Mode);
            if (protocolType == "HART")
            {
                deviceNode.ProtocolTag = dataRow["HARTTag"].ToString();
            }
            else if (protocolType == "Fieldbus")
            {
                deviceNode.ProtocolTag = dataRow["FFTag"].ToString();
            }
            else if (protocolType == "Modbus")
            {
                deviceNode.ProtocolTag = dataRow["ModbusTag"].ToString();
            }
            else if (protocolType == "RS232")
            {
                deviceNode.ProtocolTag = dataRow["XTERS232Tag"].ToString();
            }
            else if (protocolType == "RTSACP")
            {
                deviceNode.ProtocolTag = dataRow["RTSACPTag"].ToString();
            }
            // Every node built here is marked as supported. The subgroup name comes from
            // GetSubGroup, so it depends on the user's default group and on the application type.
            deviceNode.IsSupported = true;
            deviceNode.SubGroupName = GetSubGroup(dataRow);
            return deviceNode;
        }
        /// <summary>
        /// Gets the SnapOn Node from the Network Model
        /// </summary>
        /// <param name="computerNode">Parent ComputerNode</param>
        /// <param name="deviceTag">Device Tag</param>
        /// <returns>returns SnapOn Actuator Node</returns>
        private DeviceNode GetSnapOnNode(ComputerNode computerNode, string deviceTag)
        {
            DeviceNode deviceNode = null;
            if (computerNode.Childrens != null && computerNode.Childrens.Count > 0)
            {
                foreach (var childNode in computerNode.Childrens)
                {
                    if (!(childNode is DataBaseNode))
                    {
                        foreach (var item in childNode.Childrens)
                        {
                            if (item is IOPeriPheralNode)
                            {
                                var protocolNode = item as IOPeriPheralNode;
                                if (protocolNode != null)
                                {
                                    foreach (var childItem in protocolNode.Childrens)
                                    {
                                        if (childItem is IOPeriPheralNode)
                                        {
                                            IOPeriPheralNode muxNode = childItem as IOPeriPheralNode;
                                            if (muxNode != null)
                                            {
                                                foreach (DeviceNode node in muxNode.Childrens)
                                                {
                                                    if (!string.IsNullOrEmpty(node.DisplayString) && node.DisplayString.Equals(deviceTag))
                                                    {
                                                        deviceNode = node;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            foreach (DeviceNode node in item.Childrens)
                                            {
                                                if (!string.IsNullOrEmpty(node.DisplayString) && node.DisplayString.Equals(deviceTag))
                                                {
                                                    deviceNode = node;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                foreach (var subNode in item.Childrens)
                                {
                                    if (subNode is IOPeriPheralNode)
                                    {
                                        var protocolNode = subNode as IOPeriPheralNode;
                                        if (protocolNode != null)
                                        {
                                            foreach (var childItem in protocolNode.Childrens)
                                            {
                                                if (childItem is IOPeriPheralNode)
                                                {
                                                    IOPeriPheralNode muxNode = childItem as IOPeriPheralNode;
                                                    if (muxNode != null)
                                                    {
                                                        foreach (DeviceNode node in muxNode.Childrens)
                                                        {
                                                            if (!string.IsNullOrEmpty(node.DisplayString) && node.DisplayString.Equals(deviceTag))
                                                            {
                                                                deviceNode = node;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    var node = childItem as DeviceNode;
                                                    if (node != null)
                                                    {
                                                        if (!string.IsNullOrEmpty(node.DisplayString) && node.DisplayString.Equals(deviceTag))
                                                        {
                                                            deviceNode = node;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        var node = subNode as DeviceNode;
                                        if (node != null)
                                        {
                                            if (!string.IsNullOrEmpty(node.DisplayString) && node.DisplayString.Equals(deviceTag))
                                            {
                                                deviceNode = node;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return deviceNode;
        }
        /// <summary>
        /// Creates the Database Node
        /// </summary>
        /// <param name="liveDeviceNode">Live Device Node</param>
        /// <returns>Returns Database Device Node</returns>
        public DeviceNode CreateDataBaseNode(DeviceNode liveDeviceNode)
        {
            // Builds a database node from a live node and shares the same DeviceInfo object, so
            // the connection type change below also affects the live node.
            DeviceNode deviceNode = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(DeviceNode), "3", liveDeviceNode.DisplayString,
                liveDeviceNode.DisplayString, "DeviceTagIcon", DeviceTag.DeviceTag) as DeviceNode;
            deviceNode.DeviceInfo = liveDeviceNode.DeviceInfo;
            // The icon is chosen from the connection type of the live node before that type is
            // recomputed from Mode further down.
            var sourceIcon = GetIconByConnectionType(liveDeviceNode.DeviceInfo.ConnectionType);
            deviceNode.Icon2 = Application.Current.FindResource(sourceIcon) as ImageSource;
            // Mode is copied here because GetConnectionType uses it further down.
            deviceNode.Mode = liveDeviceNode.Mode;
            deviceNode.IsSupported = true;
            // A new database node starts in the "Unassigned" subgroup, and the user's groups are
            // not looked up.
            deviceNode.SubGroupName = "Unassigned";
            deviceNode.DisplayString = liveDeviceNode.DisplayString;
            deviceNode.Label = liveDeviceNode.Label;
            deviceNode.Name = liveDeviceNode.DisplayString;
            deviceNode.Address = liveDeviceNode.Address;
            deviceNode.ProtocolTag = liveDeviceNode.ProtocolTag;
            // The connection type is recomputed from Mode. The HART check below reads the same
            // object, so it sees the recomputed value.
            deviceNode.DeviceInfo.ConnectionType = GetConnectionType(deviceNode.Mode);
            deviceNode.CustomIcon = liveDeviceNode.CustomIcon;

            if (liveDeviceNode.DeviceInfo.ConnectionType.Equals("dpi.SnapOn.Hart") || liveDeviceNode.DeviceInfo.ConnectionType.Equals("dpi.hart.serial.bel202") || liveDeviceNode.DeviceInfo.ConnectionType.Equals("dpi.multiplexer.rs485"))
            {
                deviceNode.DeviceInfo.HARTUNIQUEID = liveDeviceNode.DeviceInfo.HARTUNIQUEID;
            }
            // The primary key is set only when a matching tag row exists.
            DataRow dataRow = Database.GetRow("Tag", "Tag", liveDeviceNode.DisplayString, string.Empty);
            if (dataRow != null && dataRow["TagKey"] != System.DBNull.Value)
            {
                deviceNode.PrimaryKey = Convert.ToInt32(dataRow["TagKey"]);
            }
            return deviceNode;
        }

        /// <summary>
        /// Converts Mode to Connection type
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        public string GetConnectionType(int mode)
        {
            // This table must agree with GetProtocolType(int), GetProtocolName,
            // GetIconByConnectionType and GetProtocolIDByConnectionType. Trace for mode 5:
            // "dpi.multiplexer.rs485" here, HART from GetProtocolType, the HART icon, and protocol
            // byte 1. An unlisted mode returns the empty string, which the icon lookup treats as
            // Modbus and the byte lookup as 0.
            string connectionType = string.Empty;
            switch (mode)
            {
                case 1:
                    connectionType = "dpi.modbus.serial.rtu";
                    break;
                case 2:
                    connectionType = "dpi.modbus.serial.rtuSlave";
                    break;
                case 3:
                    connectionType = "dpi.modbus.serial.tcp";
                    break;
                case 10:
                    connectionType = "dpi.modbus.serial.bluetooth";
                    break;
                case 11:
                    connectionType = "dpi.xters232.serial.rs232";
                    break;
                case 12:
                    connectionType = "dpi.xters232.serial.bluetooth";
                    break;
                case 4:
                    connectionType = "dpi.hart.serial.bel202";
                    break;
                case 5:
                    connectionType = "dpi.multiplexer.rs485";
                    break;
                case 6:
                    connectionType = "dpi.ni.ff";
                    break;
                case 7:
                    connectionType = "dpi.emerson.ff";
                    break;
                case 8:
                    connectionType = "dpi.SnapOn.Hart";
                    break;
                case 9:
                    connectionType = "dpi.SnapOn.Fieldbus";
                    break;
                case 13:
                    connectionType = "dpi.rtsacp.serial.bluetooth";
                    break;
                case 14:
                    connectionType = "dpi.rtsacp.serial.rtsacp";
                    break;
                case 15:
                    connectionType = "dpi.dtm.hart";
                    break;
                case 16:
                    connectionType = "dpi.dtm.ff";
                    break;
            }
            return connectionType;
        }

        /// <summary>
        /// Gets Subgroup based on Label
        /// </summary>
        /// <param name="dataRow"></param>
        /// <returns></returns>
        public string GetSubGroup(DataRow dataRow)
        {
            // Users with no default group, and the SnapOn application type, see every tag as
            // "Unassigned". Otherwise the first non-null subgroup label is used, taking slots 1 to
            // 4 in order.
            if (UserData != null)
            {
                // When UserData is null, this check is skipped and the method goes on to read the
                // labels.
                if (string.IsNullOrEmpty(UserData.DefaultGroup) || CurrentApplicationType.ISSNAPON)
                {
                    return "Unassigned";
                }
            }
            // Only DBNull counts as missing here, so an empty label is returned as it is.
            // GetGroupNumber uses IsNullOrEmpty instead. With SubgroupLabel1 empty and
            // SubgroupLabel2 set to "North", this returns the empty string while GetGroupNumber
            // returns 2.
            if (dataRow["SubgroupLabel1"] != DBNull.Value)
            {
                return dataRow["SubgroupLabel1"].ToString();
            }
            else if (dataRow["SubgroupLabel2"] != DBNull.Value)
            {
                return dataRow["SubgroupLabel2"].ToString();
            }
            else if (dataRow["SubgroupLabel3"] != DBNull.Value)
            {
                return dataRow["SubgroupLabel3"].ToString();
            }
            else if (dataRow["SubgroupLabel4"] != DBNull.Value)
            {
                return dataRow["SubgroupLabel4"].ToString();
            }
            return "Unassigned";
        }
        /// <summary>
        /// This method gets the descriptive text for an enum field.
        /// Returns Enum fields name and the enum value if the Description attribute is not specified.
        /// </summary>
        /// <param name="enum value">an enum value</param>
        /// <returns>enum field name corresponding to the enum value</returns>		
        public string GetEnumDescription(Enum enumValue)
        {
            // enumValue must be a named member. GetField finds no field for an undefined numeric
            // value or a combination of flags, and the next line then fails. A member without a
            // Description attribute returns its name.
            if (enumValue == null)
            {
                return string.Empty;
            }
            var getField = enumValue.GetType().GetField(enumValue.ToString()); // get the field information
            DescriptionAttribute[] attributes = (DescriptionAttribute[])getField.GetCustomAttributes((typeof(DescriptionAttribute)), false); // get the attributes which as type description	
            if ((attributes != null) && (attributes.Length > 0)) // return the first if there was a match.
            {
                return attributes[0].Description;
            }
            else
                return enumValue.ToString();
        }
        /// <summary>
        /// Gets the list of avaialble local SQL Server
        /// </summary>
        /// <returns>returns the list of available local SQL Server</returns>
        public List<string> GetLocalServerList()
        {
            List<string> servers = new List<string>();

            try
            {
                //TO Get SQL Server in 32 bit mode on 32 bit system
                //TO Get SQL Server in 32 bit mode on 64 bit system
                RegistryKey localMachine32Key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                // SQL Server instance names are read from both the 32-bit and the native registry
                // views. On a 32-bit OS both reads hit the same key, and the duplicates are
                // removed below.
                localMachine32Key = localMachine32Key.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server");
                Object localMachine32 = null;
                if (localMachine32Key != null)
                {
                    localMachine32 = localMachine32Key.GetValue("InstalledInstances");
                }
                List<string> sqlServer32Instances = null;
                if (localMachine32 != null)
                {
                    // InstalledInstances is a multi-string registry value, which is read here as a
                    // string array.
                    sqlServer32Instances = ((string[])localMachine32).ToList();
                }

                //TO Get SQL Server in 64 bit mode on 64 bit system
                localMachine32Key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32);
                localMachine32Key = localMachine32Key.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server");
                localMachine32 = null;
                if (localMachine32Key != null)
                {
                    localMachine32 = localMachine32Key.GetValue("InstalledInstances");
                }
                string[] sqlServer64Instances = null;
                if (localMachine32 != null)
                {
                    // The instance names from the native view are appended to the 32-bit list, or
                    // become the list when the 32-bit view had none.
                    sqlServer64Instances = (string[])localMachine32;
                    if (sqlServer32Instances == null)
                    {
                        sqlServer32Instances = sqlServer64Instances.ToList();
                    }
                    else
                        sqlServer32Instances.AddRange(sqlServer64Instances);
                }

                //IF None of the above SQL Server is avaiable then return empty list
                if (sqlServer32Instances == null)
                {
                    Log.Info("SQL Sever instance is not found");
                    return servers;
                }
                foreach (string instance in sqlServer32Instances)
                {
                    string serverName = Environment.MachineName;
                    // The default instance is addressed by the machine name alone, and named
                    // instances as machine\instance. Names are upper-cased so that duplicates
                    // compare equal.
                    if (instance != "MSSQLSERVER")
                    {
                        serverName = serverName + "\\" + instance;
                    }
                    if (!servers.Contains(serverName.ToUpper()))
                    {
                        servers.Add(serverName.ToUpper());
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, and the servers collected before the failure are still
                // returned.
                Log.ErrorException("Exception occurred in BaseViewModel::GetLocalServerList()", ex);
            }
            return servers;
        }
        /// <summary>
        /// Gets group number based on the system database order.
        /// </summary>
        /// <param name="dataRow"></param>
        /// <returns></returns>
        public int GetGroupNumber(DataRow dataRow)
        {
            // Returns the first subgroup slot that is filled, from 1 to 4, or 0 when none is. The
            // "(all)" filter depends on this value.
            if (!string.IsNullOrEmpty(dataRow["SubgroupLabel1"].ToString()))
            {
                return 1;
            }
            else if (!string.IsNullOrEmpty(dataRow["SubgroupLabel2"].ToString()))
            {
                return 2;
            }
            else if (!string.IsNullOrEmpty(dataRow["SubgroupLabel3"].ToString()))
            {
                return 3;
            }
            else if (!string.IsNullOrEmpty(dataRow["SubgroupLabel4"].ToString()))
            {
                return 4;
            }

            return 0; //UnAssigned
        }
        /// <summary>
        /// Write Audit Log Entry
        /// </summary>
        /// <param name="eventInfo"></param>
        /// <param name="eventCategory"></param>
        /// <param name="tag"></param>
        /// <param name="userName"></param>
        public void AuditLogEntry(string eventInfo, EventCategories eventCategory, string tag = "", string userName = "")
        {
            // An empty userName falls back to the name of the user running the process.
            Log.AuditLog(string.IsNullOrEmpty(userName) ? Environment.UserName : userName, tag, eventInfo, eventCategory);
        }
        /// <summary>
        /// This method gets the SubGroup Name
        /// </summary>
        /// <param name="dataRow">Data Row</param>
        /// <returns>returns SubGroup Name/unasssigned if no groups are assigned to datarow/ unasssigned if the user is not having the Group Access</returns>
        public string GetSubGroupName(DataRow dataRow)
        {
            // Returns the first subgroup label that resolves to the default group of the user.
            // Otherwise it returns the unassigned resource key.
            string subGroupName = "res_Unassigned";
            if (CurrentApplicationType.ISSNAPON)
            {
                return subGroupName;
            }
            // Each non-empty label is resolved through Database.GetGroupName and compared with
            // UserData.DefaultGroup, so one query runs per label until a match is found. When
            // nothing matches, the result is the resource key "res_Unassigned", while GetSubGroup
            // returns the plain text "Unassigned".
            if (GetDefaultSubGroup(dataRow["SubgroupLabel1"].ToString()))
            {
                return subGroupName = dataRow["SubgroupLabel1"].ToString();
            }
            else if (GetDefaultSubGroup(dataRow["SubgroupLabel2"].ToString()))
            {
                return subGroupName = dataRow["SubgroupLabel2"].ToString();
            }
            else if (GetDefaultSubGroup(dataRow["SubgroupLabel3"].ToString()))
            {
                return subGroupName = dataRow["SubgroupLabel3"].ToString();
            }
            else if (GetDefaultSubGroup(dataRow["SubgroupLabel4"].ToString()))
            {
                return subGroupName = dataRow["SubgroupLabel4"].ToString();
            }
            return subGroupName;
        }

        /// <summary>
        /// This methods validates the polling range range.
        /// </summary>
        /// <param name="pollingRange"></param>
        /// <param name="minValue"></param>
        /// <param name="maxLength"></param>
        /// <param name="maxValue"></param>
        /// <returns></returns>
        public bool ValidatePollingRange(string pollingRange, int minValue, int maxLength, int maxValue)
        {
            // Checks a polling address list such as "1-5,8,10-12". Each number has to lie within
            // [minValue, maxValue] and be no longer than maxLength digits, and each range has to
            // ascend. Empty input, or input that starts or ends with "-" or ",", is rejected.
            bool valid = true;
            if (string.IsNullOrEmpty(pollingRange))
                return false;
            if (pollingRange.StartsWith("-") || pollingRange.StartsWith(",") || pollingRange.EndsWith("-") || pollingRange.EndsWith(","))
                return false;
            if (pollingRange.Length == 1)
            {
                if (pollingRange.Contains("-") || pollingRange.Contains(","))
                    return false;
            }
            if (!pollingRange.Contains("-") && !pollingRange.Contains(","))
            {
                // A single number of one or two digits inside the open interval (minValue,
                // maxValue) is accepted here straight away. Other values fall through to the
                // general length and range check.
                if (pollingRange.Length == 1 || pollingRange.Length == 2)
                {
                    short shortPollingValue;
                    if (short.TryParse(pollingRange, out shortPollingValue) && shortPollingValue > minValue && shortPollingValue < maxValue)
                        return true;
                }
            }
            if (!pollingRange.Contains("-") && !pollingRange.Contains(",") && pollingRange.Length > maxLength)
                return false;
            if (!pollingRange.Contains("-") && !pollingRange.Contains(",") && pollingRange.Length > maxLength)
            {
                if (!pollingRange.StartsWith("0") && Convert.ToInt32(pollingRange) > maxValue)
                    return false;
            }

            // Trace for "1-5,8" with minValue 0 and maxValue 247: each part has fewer than two
            // dashes, and CheckLength then checks 1, 5 and 8 against the bounds and checks that 1
            // < 5. The value "0" skips the shortcut above, because 0 is not greater than minValue,
            // but it passes CheckLength, whose bounds are inclusive.
            string[] contentArray = pollingRange.Split(',');
            if (contentArray.Length >= 1)
            {
                for (int i = 0; i < contentArray.Length; i++)
                {
                    // Within one comma-separated part, two dashes would make a chain like "1-2-3",
                    // so the part is rejected.
                    if (contentArray[i].Count(c => c == '-') >= 2)
                        return false;
                }
            }

            if (pollingRange.Split('-').Length > 2 && !pollingRange.Contains(","))
            {
                return false;
            }
            // Non-numeric parts make Convert or long.Parse throw. The exception is turned into an
            // invalid result here.
            try
            {
                // valid is still true at this point, so CheckLength decides the result, splitting
                // the input on commas.
                if (valid)
                {
                    valid = CheckLength(pollingRange, ",", maxLength, minValue, maxValue);
                }
            }
            catch (Exception)
            {
                valid = false;
            }
            return valid;
        }

        /// <summary>
        /// This method check the length with valid min and max allowed value
        /// </summary>
        /// <param name="value"></param>
        /// <param name="character"></param>
        /// <param name="maxLength"></param>
        /// <param name="minValue"></param>
        /// <param name="maxValue"></param>
        /// <returns></returns>
        public bool CheckLength(string value, string character, int maxLength, int minValue, int maxValue)
        {
            bool valid = true;
            // Splits the input on each character of character. A "-" part is checked on both ends
            // and must be strictly ascending, so "5-5" and "7-3" both fail.
            string[] polingRange = value.Split(character.ToCharArray());
            // Trace for "1-5,8": the part "1-5" splits into "1" and "5", both pass ValidateLength,
            // and because 1 < 5 the loop continues to "8", which is checked on its own. An empty
            // part, as in "1,,2", reaches ValidateLength as "", where Convert throws;
            // ValidatePollingRange turns that into false.
            if (polingRange != null && polingRange.Count() > 0)
            {
                foreach (string subString in polingRange)
                {
                    if (!string.IsNullOrEmpty(subString) && subString.Length > 0 && subString.Contains("-"))
                    {
                        string[] suborange = subString.Split('-');
                        foreach (string s in suborange)
                        {
                            if (ValidateLength(s, maxLength, minValue, maxValue) == false)
                            {
                                valid = false;
                                break;
                            }
                        }
                        // This check repeats the one above for a range whose bounds already passed
                        // the length and value checks.
                        if (valid && suborange != null && suborange.Count() > 1)
                        {
                            // The two bounds are compared as long values. Both already passed
                            // ValidateLength, so they fit in an int.
                            if (long.Parse(suborange[0]) < long.Parse(suborange[1]))
                            {
                                valid = true;
                                continue;
                            }
                            else
                            {
                                valid = false;
                                break;
                            }
                        }
                        else if (valid && ValidateLength(subString, maxLength, minValue, maxValue) == false)
                        {
                            valid = false;
                            break;
                        }
                        continue;
                    }
                    if (ValidateLength(subString, maxLength, minValue, maxValue) == false)
                    {
                        valid = false;
                        break;
                    }
                }
            }
            else
            {
                valid = false;
            }
            return valid;
        }

        /// <summary>
        /// This method check the legth of the string with the allowd minlength
        /// </summary>
        /// <param name="subString"></param>
        /// <param name="maxLength"></param>
        /// <param name="minValue"></param>
        /// <param name="maxValue"></param>
        /// <returns></returns>
        public bool ValidateLength(string subString, int maxLength, int minValue, int maxValue)
        {
            bool valid = true;
            // maxLength counts characters, so leading zeros count too. "007" fails a maxLength of
            // 2 even though 7 is in range.
            if (subString.Length > maxLength)
            {
                valid = false;
            }
            if (valid)
            {
                // Value bounds are inclusive here, unlike the shortcut in ValidatePollingRange.
                int value = Convert.ToInt32(subString);
                if (value > maxValue || value < minValue)
                {
                    valid = false;
                }
            }
            return valid;
        }

        /// <summary>
        /// This method gets the protocol type for the device node
        /// </summary>
        /// <param name="deviceNode">Device Node</param>
        /// <returns>returns protocol type for the device node</returns>
        public string GetProtocolType(DeviceNode deviceNode)
        {
            // Returns "None" for a null node. Otherwise DeviceInfo and its ConnectionType must be
            // set, because Equals is called on the connection type. This also accepts
            // "dpi.modbus.serial.offline" as Modbus, which GetConnectionType never produces. The
            // Bluetooth variants of RS232 and RTSACP map to the same protocol as their wired
            // forms.
            string protocolType = "None";
            if (deviceNode == null)
            {
                return protocolType;
            }

            if (deviceNode.DeviceInfo.ConnectionType.Equals("dpi.modbus.serial.rtu") || deviceNode.DeviceInfo.ConnectionType.Equals("dpi.modbus.serial.rtuSlave") || deviceNode.DeviceInfo.ConnectionType.Equals("dpi.modbus.serial.tcp") ||
                    deviceNode.DeviceInfo.ConnectionType.Equals("dpi.modbus.serial.offline") || deviceNode.DeviceInfo.ConnectionType.Equals("dpi.modbus.serial.bluetooth"))
            {
                protocolType = "Modbus";
            }
            else if (deviceNode.DeviceInfo.ConnectionType.Equals("dpi.hart.serial.bel202") || deviceNode.DeviceInfo.ConnectionType.Equals("dpi.multiplexer.rs485") || deviceNode.DeviceInfo.ConnectionType.Equals("dpi.SnapOn.Hart") || deviceNode.DeviceInfo.ConnectionType.Equals("dpi.dtm.hart"))
            {
                protocolType = "HART";
            }
            else if (deviceNode.DeviceInfo.ConnectionType.Equals("dpi.ni.ff") || deviceNode.DeviceInfo.ConnectionType.Equals("dpi.emerson.ff") || deviceNode.DeviceInfo.ConnectionType.Equals("dpi.SnapOn.Fieldbus") || deviceNode.DeviceInfo.ConnectionType.Equals("dpi.dtm.ff"))
            {
                protocolType = "Fieldbus";
            }
            else if (deviceNode.DeviceInfo.ConnectionType.Equals("dpi.xters232.serial.rs232") || deviceNode.DeviceInfo.ConnectionType.Equals("dpi.xters232.serial.bluetooth"))
            {
                protocolType = "RS232";
            }
            else if (deviceNode.DeviceInfo.ConnectionType.Equals("dpi.rtsacp.serial.rtsacp") || deviceNode.DeviceInfo.ConnectionType.Equals("dpi.rtsacp.serial.bluetooth"))
            {
                protocolType = "RTSACP";
            }
            else if (deviceNode.DeviceTag.Equals(DeviceTag.DeviceTag))
            {
                // A node whose connection type matches none of the types above, but whose
                // DeviceTag is DeviceTag.DeviceTag, returns that enum name instead of "None".
                return DeviceTag.DeviceTag.ToString();
            }
            return protocolType;
        }

        /// <summary>
        /// This method Checks whether Sub Group Is Default or not
        /// </summary>
        /// <param name="subGroupLabel">subGroup Label</param>
        /// <returns>returns true if the subGroup Label is the User's DefaultGroup</returns>
        private bool GetDefaultSubGroup(string subGroupLabel)
        {
            bool valid = false;
            // An empty label is rejected before any database lookup runs.
            if (!string.IsNullOrEmpty(subGroupLabel) && ValidateGroupName(subGroupLabel))
            {
                valid = true;
            }
            return valid;
        }

        /// <summary>
        /// This method Checks whether subgroup Name is user's default group or not
        /// </summary>
        /// <param name="subgroupName">subGroup Name</param>
        /// <returns>returns true if the subGroup name is user's default group</returns>
        private bool ValidateGroupName(string subgroupName)
        {
            bool valid = false;
            //Get actual subGroup Name, ignoring the Display name
            string actualSubGroupName = Database.GetGroupName(subgroupName);
            // Matching is an exact, case-sensitive comparison with the user's DefaultGroup. A null
            // user or a null default group gives false.
            if (UserData != null && UserData.DefaultGroup != null && UserData.DefaultGroup.Equals(actualSubGroupName))
            {
                valid = true;
            }
            return valid;
        }

        /// <summary>
        /// Gets the device code for the device model
        /// </summary>
        /// <param name="deviceModel">device model</param>
        /// <returns>returns the device code for the device model</returns>
        public int GetDeviceCode(string deviceModel)
        {
            int deviceCode = -1;
            var deviceDefinition = DeviceRegistry.Configuration.GetDeviceDefinition(deviceModel);
            if (deviceDefinition == null)
            {
                return deviceCode;
            }
            // If DeviceCode is not a number, TryParse sets deviceCode to 0, so the result is 0
            // rather than -1. Only a missing definition gives -1.
            int.TryParse(deviceDefinition.DeviceCode, out deviceCode);
            return deviceCode;
        }

        /// <summary>
        /// This method gets the subgroup name
        /// </summary>
        /// <param name="dataRow">Data row</param>
        /// <param name="subgroupLabel">sub group label</param>
        /// <returns>SubGroup Name</returns>
        public string GetSubGroupName(DataRow dataRow, string subgroupLabel)
        {
            string subGroupName = "res_Unassigned";
            if (CurrentApplicationType.ISSNAPON)
            {
                return subGroupName;
            }
            // subgroupLabel is a column name. A DBNull value gives the resource key
            // "res_Unassigned". An empty string is returned as it is, and GetGroupNumber then
            // treats that slot as unassigned.
            if (dataRow[subgroupLabel] != DBNull.Value)
            {
                subGroupName = dataRow[subgroupLabel].ToString();
            }
            return subGroupName;
        }

        protected string GetActuatorType(DataRow dataRow)
        {
            string actuatorType = string.Empty;
            if (dataRow["ActuatorType"] == DBNull.Value)
            {
                return actuatorType;
            }
            // The column holds "1" for multi-turn and "0" for quarter-turn. Any other value leaves
            // the result as the empty string.
            if (dataRow["ActuatorType"].ToString() == "1")
            {
                actuatorType = ResourceProvider.GetString("res_MultiTurn");
            }
            else if (dataRow["ActuatorType"].ToString() == "0")
            {
                actuatorType = ResourceProvider.GetString("res_QuarterTurn");
            }
            return actuatorType;
        }
        public void KillMessageBox()
        {
            // Runs on the UI thread, because the windows of the application may only be touched
            // there.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (new Action(() =>
            {
                if (Application.Current == null || Application.Current.Windows == null)
                {
                    return;
                }

                // Each open window is tested, and every VACustomMessageBox among them is disposed
                // and then closed. Other windows are left open.
                foreach (Window oneWin in Application.Current.Windows)
                {
                    if (oneWin != null && oneWin is VACustomMessageBox)
                    {
                        (oneWin as VACustomMessageBox).Dispose();
                        (oneWin as VACustomMessageBox).Close();
                    }
                }
            })));
        }
        public void GetTagCollection()
        {
            // TagCollection must already exist, because it is cleared before the rows are read.
            // The ActuatorModel and TagKey columns are converted without null checks, so every row
            // must have both.
            TagCollection.Clear();
            foreach (DataRow row in this.Database.GetDataTable("Tag").Rows)
            {
                // Each subgroup name comes from GetSubGroupName, so a null label becomes
                // "res_Unassigned". GroupNumber is the first filled slot. A null ProtocolType is
                // stored as 0, the Modbus code.
                var tag = new DatabaseData
                {
                    FieldName = row["Tag"].ToString(),
                    PrimaryKey = Convert.ToInt32(row["TagKey"]),
                    ActuatorModel = Convert.ToInt32(row["ActuatorModel"]),
                    SubGroupName1 = GetSubGroupName(row, "SubgroupLabel1"),
                    SubGroupName2 = GetSubGroupName(row, "SubgroupLabel2"),
                    SubGroupName3 = GetSubGroupName(row, "SubgroupLabel3"),
                    SubGroupName4 = GetSubGroupName(row, "SubgroupLabel4"),
                    GroupNumber = GetGroupNumber(row),
                    ProtocolType = row["ProtocolType"] != System.DBNull.Value ? Convert.ToInt16(row["ProtocolType"]) : 0
                };
                TagCollection.Add(tag);
            }

            // The collection is replaced with a sorted copy, so the sort always applies and
            // bindings receive a change notification.
            TagCollection = new ObservableCollection<DatabaseData>(_TagCollection.OrderBy(t => t.FieldName).ToList());
        }
        /// <summary>
        /// Returns the version of the assembly that contains this class, which need not be the
        /// version of the running executable.
        /// </summary>
        public string GetVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
        /// <summary>
        /// Renders the report as one EMF image per page into memory streams gathered by
        /// CreateStream. The streams are rewound so that OnPrintPage can read them from the start.
        /// </summary>
        public void ReportRender(Microsoft.Reporting.WinForms.LocalReport report)
        {
            Microsoft.Reporting.WinForms.Warning[] warnings;
            // Requests EMF output on a letter-size page of 8.5 by 11 inches with quarter-inch
            // margins. OnPrintPage later draws each EMF page scaled to the printer page bounds.
            string deviceInfo = @"<DeviceInfo>
                <OutputFormat>EMF</OutputFormat>
                <PageWidth>8.5in</PageWidth>
                <PageHeight>11in</PageHeight>
                <MarginTop>0.25in</MarginTop>
                <MarginLeft>0.25in</MarginLeft>
                <MarginRight>0.25in</MarginRight>
                <MarginBottom>0.25in</MarginBottom>
            </DeviceInfo>";
            _Streams = new List<Stream>();

            // Render calls CreateStream once for each page, so _Streams must be reset before
            // rendering.
            report.Render("Image", deviceInfo, CreateStream, out warnings);

            foreach (Stream stream in _Streams)
                stream.Position = 0;
        }
        /// <summary>
        /// Matches the stream callback that LocalReport.Render expects. The name, extension,
        /// encoding, MIME type and seek flag are ignored, and each page gets a fresh memory stream
        /// that is kept in _Streams.
        /// </summary>
        public Stream CreateStream(string name, string fileNameExtension, Encoding encoding, string mimeType, bool willSeek)
        {
            Stream _Stream = new MemoryStream();
            _Streams.Add(_Stream);
            return _Stream;
        }
        /// <summary>
        /// The flag is named for portrait, but setting it turns on landscape page settings.
        /// </summary>
        public bool PrintReportDocument(bool isForcePortraitChecked)
        {
            // Returns false without printing when no page has been rendered.
            if (_Streams == null || _Streams.Count == 0)
                return false;

            PrintDocument pd = new PrintDocument();
            // Returns false without printing when the settings of the default printer are not
            // valid.
            if (!pd.PrinterSettings.IsValid)
            {
                return false;
            }
            pd.DefaultPageSettings.Landscape = isForcePortraitChecked ? true : false;
            pd.PrintPage += new PrintPageEventHandler(OnPrintPage);
            // The page index restarts, so printing the same rendered report again begins at page
            // one.
            _CurrentPageIndex = 0;

            // PrintDocument.Print raises PrintPage once per page until OnPrintPage reports that no
            // pages remain.
            pd.Print();
            return true;
        }
        /// <summary>
        /// This overload does not check _Streams. It relies on a prior render.
        /// </summary>
        public bool PrintReportDocument(PrintConfigData printConfigData)
        {
            PrintDocument pd = new PrintDocument();
            // Returns false when no printer is valid, when there is no report setting, or when
            // PaperSize is negative.
            if (!pd.PrinterSettings.IsValid || Preference.ReportSetting == null || Preference.ReportSetting.PaperSize < 0)
            {
                return false;
            }
            // GetPrinterSetting picks the paper size from the list of the default printer. Only
            // after that is the printer named in printConfigData selected.
            pd.DefaultPageSettings.PaperSize = GetPrinterSetting(Preference.ReportSetting.PaperSize);
            pd.PrinterSettings.PrinterName = printConfigData.Printer;
            pd.PrintPage += new PrintPageEventHandler(OnPrintPage);
            _CurrentPageIndex = 0;

            pd.Print();
            return true;
        }
        private PaperSize GetPrinterSetting(int paperValue)
        {
            PrinterSettings settings = new PrinterSettings();
            // A paperValue of 1 selects Letter and any other value selects A4. First throws if the
            // default printer has no paper of that kind.
            return settings.PaperSizes.Cast<PaperSize>().First(ps => ps.Kind == (paperValue == 1 ? PaperKind.Letter : PaperKind.A4));
        }
        /// <summary>
        /// Prints one rendered page per call. The rectangle is moved back by the hard printer
        /// margins, so the image fills the physical page rather than the printable area.
        /// </summary>
        private void OnPrintPage(object sender, PrintPageEventArgs ev)
        {
            // Reads the stream at _CurrentPageIndex as a metafile. Page bounds and hard margins
            // are in hundredths of an inch, so a hard margin of 25 moves the rectangle 25 units
            // left and 25 units up. The white fill clears the area before the page is drawn.
            Metafile _Metafile = new Metafile(_Streams[_CurrentPageIndex]);
            Rectangle rectangle = new Rectangle(ev.PageBounds.Left - (int)ev.PageSettings.HardMarginX, ev.PageBounds.Top - (int)ev.PageSettings.HardMarginY, ev.PageBounds.Width, ev.PageBounds.Height);
            ev.Graphics.FillRectangle(System.Drawing.Brushes.White, rectangle);
            ev.Graphics.DrawImage(_Metafile, rectangle);
            _CurrentPageIndex++;
            // The next page is requested only while rendered streams remain.
            ev.HasMorePages = _CurrentPageIndex < _Streams.Count;
        }

        protected void UpdateUserInfo(string userName, string securityGroup)
        {
            // A user with no stored data is added once, with access to a single new Subgroup.
            if (UserGroupModelData.GetUserData() == null)
            {
                var groups = this.Database.ReadSingleColumnValues("TagGroup", "GroupLabel");
                // A first-time user is created with the first group label as the default group.
                // This requires at least one TagGroup row.
                UserGroupModelData.AddUser(new User { Name = userName, DefaultGroup = groups[0], HasAccessToSubgroups = new ObservableCollectionEx<Subgroup>() { new Subgroup() } });
            }
            // The results go to the static UserGroupModel.UserInfo, which the whole application
            // shares. The access list is cleared and rebuilt from the stored subgroups on each
            // call.
            UserGroupModel.UserInfo.SecurityGroup = securityGroup;
            UserGroupModel.UserInfo.DefaultGroup = UserGroupModelData.GetUserData().DefaultGroup;
            UserGroupModel.UserInfo.AccessRestrictedList.Clear();
            foreach (var group in UserGroupModelData.GetUserData().HasAccessToSubgroups)
            {
                UserGroupModel.UserInfo.AccessRestrictedList.Add(group.Name);
            }
            // The SecurityGroups row for securityGroup must exist, because its columns are read
            // without a null check. PrivilegeChangeProtocolMode is read from the
            // PrivilegeChangeDeviceMode column.
            DataRow dataRow = this.Database.GetRow("SecurityGroups", "SecurityGroup", securityGroup, string.Empty);
            // A privilege column that is null counts as not granted.
            UserGroupModel.UserInfo.PrivilegeAddDeleteModifyDatabaseTags = (dataRow["PrivilegeAddDeleteModifyDatabaseTags"] != System.DBNull.Value) && Convert.ToBoolean(dataRow["PrivilegeAddDeleteModifyDatabaseTags"]);
            UserGroupModel.UserInfo.PrivilegeApplicationSetup = (dataRow["PrivilegeApplicationSetup"] != System.DBNull.Value) && Convert.ToBoolean(dataRow["PrivilegeApplicationSetup"]);
            UserGroupModel.UserInfo.PrivilegeCalibrateDevice = (dataRow["PrivilegeCalibrateDevice"] != System.DBNull.Value) && Convert.ToBoolean(dataRow["PrivilegeCalibrateDevice"]);
            UserGroupModel.UserInfo.PrivilegeChangeProtocolMode = (dataRow["PrivilegeChangeDeviceMode"] != System.DBNull.Value) && Convert.ToBoolean(dataRow["PrivilegeChangeDeviceMode"]);
            UserGroupModel.UserInfo.PrivilegeChangeDeviceProtection = (dataRow["PrivilegeChangeDeviceProtection"] != System.DBNull.Value) && Convert.ToBoolean(dataRow["PrivilegeChangeDeviceProtection"]);
            UserGroupModel.UserInfo.PrivilegeConfigurationSelection = (dataRow["PrivilegeConfigurationSelection"] != System.DBNull.Value) && Convert.ToBoolean(dataRow["PrivilegeConfigurationSelection"]);
            UserGroupModel.UserInfo.PrivilegeConfigureDevice = (dataRow["PrivilegeConfigureDevice"] != System.DBNull.Value) && Convert.ToBoolean(dataRow["PrivilegeConfigureDevice"]);
            UserGroupModel.UserInfo.PrivilegeRunValveSignatureTest = (dataRow["PrivilegeRunValveSignatureTest"] != System.DBNull.Value) && Convert.ToBoolean(dataRow["PrivilegeRunValveSignatureTest"]);
            UserGroupModel.UserInfo.PrivilegeUserAndSystemAdministration = (dataRow["PrivilegeUserAndSystemAdministration"] != System.DBNull.Value) && Convert.ToBoolean(dataRow["PrivilegeUserAndSystemAdministration"]);
        }
        protected void UpdateFeatureBasedMenuItems(List<ControlDefinitionData> menuItems)
        {
            // Every item must have a non-null Children list, because its Count is read for each
            // item. Items without a feature expression keep their Enabled value.
            foreach (ControlDefinitionData item in menuItems)
            {
                // Recurses into menu children. The feature expression decides the enabled state
                // only for items that have one.
                if (!string.IsNullOrEmpty(item.PrivilegeIf) || item.Children.Count > 0)
                {
                    if (!string.IsNullOrEmpty(item.PrivilegeIf))
                    {
                        item.Enabled = FeatureManager.IsFeatureSetMatch(item.PrivilegeIf);
                    }
                    if (item.Children.Count > 0)
                    {
                        UpdateFeatureBasedMenuItems(item.Children);
                    }
                }
            }
        }

        protected void LoadSchedulerComboBoxItems()
        {
            int i = 0;
            // The field is assigned directly, so no change notification is raised for TaskList
            // until the property is set again.
            _TaskList = new ObservableCollection<string>();
            //Load Task list from enum, enum taskDropdown list should contains only task test available in editor, like export, read stroke time etc.
            if (Preference != null && Preference.SchedulerSetting != null && Preference.SchedulerSetting.EnableAllTaskType)
            {
                // Index 0 of TaskTypes is skipped. Every other value is shown as the resource
                // string "res_" plus its name.
                foreach (var item in Enum.GetValues(typeof(TaskTypes)))
                {
                    if (i != 0)
                    {
                        string taskName = ResourceProvider.GetString("res_" + item);
                        TaskList.Add(taskName);
                    }
                    i++;
                }
            }
            else
            {

                // Without EnableAllTaskType, the list holds these six tasks in this order. An
                // index stored in SelectedTask therefore points to a different task than it does
                // with the full list.
                string taskName = ResourceProvider.GetString("res_" + TaskTypes.ExtractDeviceInfo);
                TaskList.Add(taskName);
                taskName = ResourceProvider.GetString("res_" + TaskTypes.ReadMaxTorque);
                TaskList.Add(taskName);
                taskName = ResourceProvider.GetString("res_" + TaskTypes.PST);
                TaskList.Add(taskName);

                taskName = ResourceProvider.GetString("res_" + TaskTypes.FST);
                TaskList.Add(taskName);

                taskName = ResourceProvider.GetString("res_" + TaskTypes.PST_Baseline);
                TaskList.Add(taskName);

                taskName = ResourceProvider.GetString("res_" + TaskTypes.PST_Normal);
                TaskList.Add(taskName);
            }
            //Load frequency list from enum,  enum frequency should in proper order based on UI dropdown
            _FrequencyList = new ObservableCollection<string>() { ResourceProvider.GetString("res_Daily"), ResourceProvider.GetString("res_Weekly"), ResourceProvider.GetString("res_Monthly"), ResourceProvider.GetString("res_Yearly"), ResourceProvider.GetString("res_Once") };

            //Load Month List
            _MonthList = new ObservableCollection<string>() { ResourceProvider.GetString("res_January"), ResourceProvider.GetString("res_February"), ResourceProvider.GetString("res_March"), ResourceProvider.GetString("res_April"), ResourceProvider.GetString("res_May"), ResourceProvider.GetString("res_June"), ResourceProvider.GetString("res_July"), ResourceProvider.GetString("res_August"), ResourceProvider.GetString("res_September"), ResourceProvider.GetString("res_October"), ResourceProvider.GetString("res_November"), ResourceProvider.GetString("res_December") };

            //Load hours of the day
            _HourItems = new ObservableCollection<TagReportData>();
            // The Name of each hour item is the hour as a number, and Content is the same hour
            // padded to two digits, such as "07".
            for (int hour = 0; hour <= 23; hour++)
            {
                _HourItems.Add(new TagReportData() { Name = hour.ToString(), Content = string.Format("{0:00}", hour) });
            }

            //Load days of week
            _DayItems = new ObservableCollection<TagReportData>() { new TagReportData() {Name="1",Content= ResourceProvider.GetString("res_Monday")},
                                                                 new TagReportData() {Name="2",Content=ResourceProvider.GetString("res_Tuesday")},
                                                                 new TagReportData() {Name="3",Content=ResourceProvider.GetString("res_Wednesday")},
                                                                 new TagReportData() {Name="4",Content=ResourceProvider.GetString("res_Thursday")},
                                                                 new TagReportData() {Name="5",Content=ResourceProvider.GetString("res_Friday")},
                                                                 new TagReportData() {Name="6",Content=ResourceProvider.GetString("res_Saturday")},
                                                                 new TagReportData() {Name="7",Content=  ResourceProvider.GetString("res_Sunday")} };
        }

        protected void UpdateSchedulerDefaultValues()
        {
            // The default schedule time is one minute from now. Hour and minute are read from two
            // separate DateTime.Now calls, so near a minute boundary they can belong to different
            // minutes.
            Hour = Convert.ToInt32(DateTime.Now.AddMinutes(1).Hour);
            // Example: at 14:59:30 the defaults become Hour 15 and Minute 0.
            Minute = DateTime.Now.AddMinutes(1).Minute;

            // The interval is reset to one day, week or month, whatever the frequency.
            EveryCount = 1;
            if (_SelectedFrequency == (int)TaskFrequency.Daily)
            {
                foreach (TagReportData item in _HourItems)
                {
                    if (item.IsChecked) item.IsChecked = false;
                }
                // Only the current hour is checked as the default. First throws if the hour items
                // have not been loaded.
                HourItems.Where(item => item.Name == Hour.ToString()).FirstOrDefault().IsChecked = true;
            }
            else
                if (_SelectedFrequency == (int)TaskFrequency.Weekly)
            {
                foreach (TagReportData item in _DayItems)
                {
                    if (item.IsChecked) item.IsChecked = false;
                }
                // DayOfWeek + 1 gives Sunday as 1, but the day items number Monday as 1. The
                // default checked day is therefore one item later than today, and on Saturday no
                // item matches and this throws.
                DayItems.Where(item => (Convert.ToInt16(item.Name)) == ((int)DateTime.Now.DayOfWeek + 1)).FirstOrDefault().IsChecked = true;
            }
            else
            {
                // The month list is zero-based, so January is 0.
                SelectedMonth = DateTime.Now.Month - 1;
                // For monthly, yearly and one-off runs, the defaults become today's month and
                // today's day.
                Day = DateTime.Now.Day;
            }
        }

        protected string GetTaskTextbyId(object task)
        {
            int id = 0;
            string taskName = string.Empty;
            // Returns the empty string when the task id is not numeric text, and also for ids
            // outside the ten task types listed.
            if (!int.TryParse(Convert.ToString(task), out id))
                return taskName;
            switch (id)
            {
                case (int)TaskTypes.StatusMonitor:
                    taskName = ResourceProvider.GetString("res_" + TaskTypes.StatusMonitor);
                    break;
                case (int)TaskTypes.Reports:
                    taskName = ResourceProvider.GetString("res_" + TaskTypes.Reports);
                    break;
                case (int)TaskTypes.ClearESD:
                    taskName = ResourceProvider.GetString("res_" + TaskTypes.ClearESD);
                    break;
                case (int)TaskTypes.ExitFromSetupMode:
                    taskName = ResourceProvider.GetString("res_" + TaskTypes.ExitFromSetupMode);
                    break;
                case (int)TaskTypes.ExtractDeviceInfo:
                    taskName = ResourceProvider.GetString("res_" + TaskTypes.ExtractDeviceInfo);
                    break;
                case (int)TaskTypes.ReadMaxTorque:
                    taskName = ResourceProvider.GetString("res_" + TaskTypes.ReadMaxTorque);
                    break;
                case (int)TaskTypes.PST:
                    taskName = ResourceProvider.GetString("res_" + TaskTypes.PST);
                    break;
                case (int)TaskTypes.FST:
                    taskName = ResourceProvider.GetString("res_" + TaskTypes.FST);
                    break;
                case (int)TaskTypes.PST_Baseline:
                    taskName = ResourceProvider.GetString("res_" + TaskTypes.PST_Baseline);
                    break;
                case (int)TaskTypes.PST_Normal:
                    taskName = ResourceProvider.GetString("res_" + TaskTypes.PST_Normal);
                    break;
                default:
                    taskName = string.Empty;
                    break;
            }
            return taskName;
        }

        public void GetAndUpdateGroup()
        {
            // "(all)" is added first so that index 0 is the unfiltered choice. A second call adds
            // another "(all)" and repeats the labels.
            Group1.Add("(all)");
            Group2.Add("(all)");
            Group3.Add("(all)");
            Group4.Add("(all)");
            ReadFromDatabase();

            // Each filter starts at "(all)". The assignments go through the virtual TagGroup
            // setters, so a derived class that overrides them reacts here.
            TagGroup1 = Group1[0];
            TagGroup2 = Group2[0];
            TagGroup3 = Group3[0];
            TagGroup4 = Group4[0];
        }

        /// <summary>
        /// Handles the polling window dialog
        /// </summary>
        /// <param name="comportNode"></param>
        public void HandlePollingWindow(IOPeriPheralNode comportNode)
        {
            if (comportNode != null && NetworkService != null)
            {
                // A polling dialog opens only when the port is free. The modes not listed fall
                // through to the Bluetooth scan.
                DiagnosticInfo diagInfo = NetworkService.IsComPortFree(comportNode.ConnectionProperties.ToString());
                if (StatusCode.IsGood(diagInfo.StatusCode))
                {
                    // The Mode of the port node chooses the polling view. Each view receives the
                    // same container, aggregator, resources and node.
                    if (comportNode.Mode == (int)Mode.XTERS232Protocol)
                    {
                        Log.Info("XTERS232Polling window is launched.");
                        new XTERS232PollingView(UnityContainer, EventAggregator, ResourceProvider, comportNode);
                        Log.Info("XTERS232Polling window is closed.");
                    }
                    else if (comportNode.Mode == (int)Mode.NIFFCard || comportNode.Mode == (int)Mode.EmersonFieldbus)
                    {
                        Log.Info("FFPolling window is launched.");
                        new FFPollingView(UnityContainer, EventAggregator, ResourceProvider, comportNode);
                        Log.Info("FFPolling window is closed.");
                    }
                    else if (comportNode.Mode == (int)Mode.Hart375 || comportNode.Mode == (int)Mode.Multiplexer)
                    {
                        Log.Info("HartPolling window is launched.");
                        new HartPollingView(UnityContainer, EventAggregator, ResourceProvider, comportNode);
                        Log.Info("HartPolling window is closed.");
                    }
                    else if (comportNode.Mode == (int)Mode.RDMSlave || comportNode.Mode == (int)Mode.ModbusMaster || comportNode.Mode == (int)Mode.ModbusTCP)
                    {
                        Log.Info("ModbusPolling window is launched.");
                        new ModbusPollingView(UnityContainer, EventAggregator, ResourceProvider, comportNode);
                        Log.Info("ModbusPolling window is closed.");
                    }
                    else if(comportNode.Mode == (int)Mode.RTSACP)
                    {
                        Log.Info("RTSACPPolling window is launched.");
                        new RTSACPPollingView(UnityContainer, EventAggregator, ResourceProvider, comportNode);
                        Log.Info("RTSACPPolling window is closed.");
                    }
                    else
                    {
                        new ScanBluetoothView(UnityContainer, EventAggregator, ResourceProvider, comportNode);
                        GC.Collect();
                    }
                    GC.Collect();
                    // Listeners are told that the scan window closed so that they can refresh the
                    // tree.
                    _UpdateControlEvent?.Publish(new WidgetInfo
                    {
                        EventName = "OnNetworkScanWindowClosedEvent",
                        ObjectNode = null
                    });
                }
                else
                {
                    // When the port is busy, the AdditionalInfo text of the diagnostic is shown as
                    // an error and no view opens.
                    VAMessageBox.Show(ResourceProvider, diagInfo.AdditionalInfo, "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                }
            }
        }

        /// <summary>
        /// Generates the report
        /// </summary>
        /// <param name="printConfigData">Print configuration</param>
        /// <param name="reportType">Report Type</param>
        /// <param name="device">Device object</param>
        /// <param name="customReportCollection">Custom report data sets</param>
        public string GenerateReport(PrintConfigData printConfigData, ReportGenerationType reportType, DeviceUI device = null, ObservableCollection<DataSetValue> customReportCollection = null)
        {
            // The result starts as the Failed status name, so an exception during Initialize
            // returns "Failed".
            string result = TaskStatus.Failed.ToString();
            // The field holds the data set view model while Initialize runs, so
            // CancelReportGeneration can reach it. The finally block disposes and clears it
            // whether or not Initialize succeeds.
            _CurrentDataSetViewModel = new CurrentDataSetViewModel(UnityContainer, EventAggregator, ResourceProvider);
            try
            {
                // The success message appears only for interactive runs, whose result text
                // contains "Successful".
                result = _CurrentDataSetViewModel.Initialize(device, printConfigData, customReportCollection);
                if (!string.IsNullOrEmpty(result) && result.Contains("Successful") && !printConfigData.IsBackgroundTask)
                {
                    VAMessageBox.Show(ResourceProvider, GetReportResultMessage(result.Contains("Successful") ? true : false, reportType), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException("BaseViewModel: GenerateReport() - Exception occured while executing report task", ex);
            }
            finally
            {
                _CurrentDataSetViewModel.Dispose();
                _CurrentDataSetViewModel = null;
            }
            // The tag list of the caller is cleared even when generation fails.
            printConfigData.TagViewCollection.Clear();
            return result;
        }

        protected bool GenerateReportViewer(Microsoft.Reporting.WinForms.ReportViewer reportViewer, string reportType, string path)
        {
            try
            {
                // reportType is the render format name passed to LocalReport.Render. The rendered
                // bytes are written to path, replacing any existing file. Any error is logged and
                // returns false.
                byte[] Bytes = reportViewer.LocalReport.Render(reportType);
                using (FileStream Stream = File.Create(path))
                    Stream.Write(Bytes, 0, Bytes.Length);
            }
            catch (Exception ex)
            {
                Log.ErrorException("BaseViewModel:GenerateReportViewer()- Exception occurred while generating report", ex);
                return false;
            }
            return true;
        }
        protected string GetStatusTextbyStatusID(object status, string tagname = "")
        {
            // tagname is used only for CouldnotFindMatchingDeviceforTag, where it fills the
            // placeholder of the format string. Non-numeric or unlisted ids return the empty
            // string.
            int id = 0;
            string statusName = string.Empty;
            if (!int.TryParse(Convert.ToString(status), out id))
                return statusName;
            switch (id)
            {
                case (int)TaskStatus.Successful:
                    statusName = ResourceProvider.GetString("res_Successful");
                    break;
                case (int)TaskStatus.Failed:
                    statusName = ResourceProvider.GetString("res_Failed");
                    break;
                case (int)TaskStatus.InProgress:
                    statusName = ResourceProvider.GetString("res_InProgress");
                    break;
                case (int)TaskStatus.DeviceNotConnected:
                    statusName = ResourceProvider.GetString("res_DeviceNotconnected");
                    break;
                case (int)TaskStatus.NotSupported:
                    statusName = ResourceProvider.GetString("res_NotSupported");
                    break;
                case (int)TaskStatus.Cancelled:
                    statusName = ResourceProvider.GetString("res_Cancelled");
                    break;
                case (int)TaskStatus.FailedTagOpen:
                    statusName = ResourceProvider.GetString("res_FailedTagOpentoView");
                    break;
                case (int)TaskStatus.SavingReports:
                    statusName = ResourceProvider.GetString("res_SavingReports");
                    break;
                case (int)TaskStatus.FailedSavingReports:
                    statusName = ResourceProvider.GetString("res_FailedSavingReports");
                    break;

                // Each frequency status joins an action text with a frequency name, for example
                // the added-frequency text, a colon and the daily text.
                case (int)TaskStatus.AddedFreqDaily:
                    statusName = ResourceProvider.GetString("res_AddedFrequency") + ": " + ResourceProvider.GetString("res_Daily");
                    break;
                case (int)TaskStatus.AddedFreqMonthly:
                    statusName = ResourceProvider.GetString("res_AddedFrequency") + ": " + ResourceProvider.GetString("res_Monthly");
                    break;
                case (int)TaskStatus.AddedFreqWeekly:
                    statusName = ResourceProvider.GetString("res_AddedFrequency") + ": " + ResourceProvider.GetString("res_Weekly");
                    break;
                case (int)TaskStatus.AddedFreqYearly:
                    statusName = ResourceProvider.GetString("res_AddedFrequency") + ": " + ResourceProvider.GetString("res_Yearly");
                    break;
                case (int)TaskStatus.AddedFreqOnce:
                    statusName = ResourceProvider.GetString("res_AddedFrequency") + ": " + ResourceProvider.GetString("res_Once");
                    break;
                case (int)TaskStatus.EditedFreqDaily:
                    statusName = ResourceProvider.GetString("res_EditedFrequency") + ": " + ResourceProvider.GetString("res_Daily");
                    break;
                case (int)TaskStatus.EditedFreqMonthly:
                    statusName = ResourceProvider.GetString("res_EditedFrequency") + ": " + ResourceProvider.GetString("res_Monthly");
                    break;
                case (int)TaskStatus.EditedFreqWeekly:
                    statusName = ResourceProvider.GetString("res_EditedFrequency") + ": " + ResourceProvider.GetString("res_Weekly");
                    break;
                case (int)TaskStatus.EditedFreqYearly:
                    statusName = ResourceProvider.GetString("res_EditedFrequency") + ": " + ResourceProvider.GetString("res_Yearly");
                    break;
                case (int)TaskStatus.EditedFreqOnce:
                    statusName = ResourceProvider.GetString("res_EditedFrequency") + ": " + ResourceProvider.GetString("res_Once");
                    break;
                case (int)TaskStatus.DeletedFreqDaily:
                    statusName = ResourceProvider.GetString("res_DeletedFrequency") + ": " + ResourceProvider.GetString("res_Daily");
                    break;
                case (int)TaskStatus.DeletedFreqMonthly:
                    statusName = ResourceProvider.GetString("res_DeletedFrequency") + ": " + ResourceProvider.GetString("res_Monthly");
                    break;
                case (int)TaskStatus.DeletedFreqWeekly:
                    statusName = ResourceProvider.GetString("res_DeletedFrequency") + ": " + ResourceProvider.GetString("res_Weekly");
                    break;
                case (int)TaskStatus.DeletedFreqYearly:
                    statusName = ResourceProvider.GetString("res_DeletedFrequency") + ": " + ResourceProvider.GetString("res_Yearly");
                    break;
                case (int)TaskStatus.DeletedFreqOnce:
                    statusName = ResourceProvider.GetString("res_DeletedFrequency") + ": " + ResourceProvider.GetString("res_Once");
                    break;
                case (int)TaskStatus.CouldnotFindMatchingDeviceforTag:
                    statusName = string.Format(ResourceProvider.GetString("res_CouldNotFindMatchingDevice"), tagname);
                    break;
                case (int)TaskStatus.ProblemRetryingTask:
                    statusName = ResourceProvider.GetString("res_ProblemRetryingTask");
                    break;
                case (int)TaskStatus.FailedToRunInRequiredTime:
                    statusName = ResourceProvider.GetString("res_FialedtoRunTask");
                    break;
                case (int)TaskStatus.SchedulerStarted:
                    statusName = ResourceProvider.GetString("res_SchedulerStarted");
                    break;
                case (int)TaskStatus.SchedulerStopped:
                    statusName = ResourceProvider.GetString("res_SchedulerStopped");
                    break;
                case (int)TaskStatus.Retrying:
                    statusName = ResourceProvider.GetString("res_Retrying");
                    break;
                case (int)TaskStatus.Scheduled:
                    statusName = ResourceProvider.GetString("res_Scheduled");
                    break;
                case (int)TaskStatus.PSTDisabled:
                    statusName = ResourceProvider.GetString("res_PSTDisabled");
                    break;
                case (int)TaskStatus.FSTDisabled:
                    statusName = ResourceProvider.GetString("res_FSTDisabled");
                    break;
                default:
                    statusName = string.Empty;
                    break;
            }
            return statusName;
        }
        /// <summary>
        /// Maps the selected frequency index to its "Added" status, following the same 0–3 order as
        /// the frequency list. Anything else counts as Once.
        /// </summary>
        protected int GetAddedStatusbyFreq()
        {
            if (_SelectedFrequency == (int)TaskFrequency.Daily)
            {
                return (int)TaskStatus.AddedFreqDaily;
            }
            else
                if (_SelectedFrequency == (int)TaskFrequency.Weekly)
            {
                return (int)TaskStatus.AddedFreqWeekly;
            }
            else
                if (_SelectedFrequency == (int)TaskFrequency.Monthly)
            {
                return (int)TaskStatus.AddedFreqMonthly;
            }
            else
                if (_SelectedFrequency == (int)TaskFrequency.Yearly)
            {
                return (int)TaskStatus.AddedFreqYearly;
            }
            else
                return (int)TaskStatus.AddedFreqOnce;
        }
        /// <summary>
        /// Computes the next run time of a scheduled task from the current scheduler fields
        /// (_SelectedFrequency, _HourItems, _DayItems, _Day, _SelectedMonth, _Hour, _Minute,
        /// _EveryCount). Only the hour and minute of currentDateTime are used; the date is always
        /// taken from DateTime.Now. Any exception makes the result DateTime.Now.
        /// </summary>
        protected DateTime GetNextTime(DateTime currentDateTime)
        {
            int year, month, day, hour, minute, second, millisec;
            DateTime nextTime;
            try
            {
                // Year, month and day come from the clock, not from currentDateTime, so a
                // reference time from another date is moved to today.
                year = DateTime.Now.Year;
                month = DateTime.Now.Month;
                day = DateTime.Now.Day;
                hour = currentDateTime.Hour;
                minute = currentDateTime.Minute;
                second = 0;
                millisec = 0;
                // Seconds and milliseconds are zeroed so that comparisons only look at the minute.
                // For example, 14:37:52 becomes 14:37:00 today.
                currentDateTime = new DateTime(year, month, day, hour, minute, second, millisec, DateTimeKind.Local);
                // Daily frequency. The hour items are the checked hours of the day, and _Minute
                // applies to every one of them.
                if (_SelectedFrequency == (int)TaskFrequency.Daily)
                {
                    // A checked hour still ahead of the reference time today wins. If the
                    // reference is 09:30 with hours 8 and 15 checked and _Minute 0, the run is
                    // today at 15:00.
                    if (_HourItems.Any(item => item.IsChecked && ((Convert.ToInt16(item.Name) > currentDateTime.Hour) || (Convert.ToInt16(item.Name) == currentDateTime.Hour && _Minute > currentDateTime.Minute))))
                    {
                        // FirstOrDefault takes the earliest checked hour in list order, which is
                        // also hour order, because the items run from 0 to 23.
                        var task = _HourItems.Where(item => item.IsChecked && ((Convert.ToInt16(item.Name) > currentDateTime.Hour) || (Convert.ToInt16(item.Name) == currentDateTime.Hour && _Minute > currentDateTime.Minute))).FirstOrDefault();
                        year = currentDateTime.Year;
                        month = currentDateTime.Month;
                        day = currentDateTime.Day;
                        hour = Convert.ToInt16(task.Name);
                        minute = _Minute;
                    }
                    else
                    {
                        // When no checked hour remains today, the run moves _EveryCount days
                        // ahead, at the first checked hour. This throws, and so falls back to now,
                        // if no hour is checked.
                        year = currentDateTime.AddDays(_EveryCount).Year;
                        month = currentDateTime.AddDays(_EveryCount).Month;
                        day = currentDateTime.AddDays(_EveryCount).Day;
                        // Example: for a reference time of 16:10, with hours 8 and 15 checked,
                        // _Minute 0 and _EveryCount 2, the result is 08:00 two days later.
                        hour = Convert.ToInt16(_HourItems.Where(item => item.IsChecked).FirstOrDefault().Name);
                        minute = _Minute;
                    }
                }
                else if (_SelectedFrequency == (int)TaskFrequency.Weekly)
                {
                    // DayOfWeek has Sunday as 0, but the day items number Monday 1 to Sunday 7.
                    // Sunday is therefore mapped to 7 before it is compared.
                    int currentDayOfweek = currentDateTime.DayOfWeek == 0 ? 7 : (int)currentDateTime.DayOfWeek;
                    // A checked day later this week qualifies. So does today, if the time of day
                    // is still ahead.
                    var upcomingDays = _DayItems.Where(item => item.IsChecked && ((currentDayOfweek < Convert.ToInt16(item.Name)) || (currentDayOfweek == Convert.ToInt16(item.Name) && (_Hour > currentDateTime.Hour || (_Hour == currentDateTime.Hour && _Minute > currentDateTime.Minute))))).ToList();
                    if (upcomingDays.Count > 0)
                    {
                        // The first match in list order is used, so the day items must stay
                        // ordered Monday to Sunday.
                        int expectedDay = Convert.ToInt16(upcomingDays[0].Name);
                        // Example: on Wednesday (3) with Friday (5) checked, expectedDay -
                        // currentDayOfweek is 2, so the run is two days later at _Hour:_Minute. If
                        // Wednesday itself is checked and the time is still ahead, the run is
                        // today.
                        year = currentDayOfweek == expectedDay ? currentDateTime.Year : currentDateTime.AddDays(expectedDay - currentDayOfweek).Year;
                        day = currentDayOfweek == expectedDay ? currentDateTime.Day : currentDateTime.AddDays(expectedDay - currentDayOfweek).Day;
                        month = currentDayOfweek == expectedDay ? currentDateTime.Month : currentDateTime.AddDays(expectedDay - currentDayOfweek).Month;
                        hour = _Hour;
                        minute = _Minute;
                    }
                    else
                    {
                        // When nothing qualifies this week, the run skips _EveryCount weeks and
                        // then aligns to the first checked day.
                        int addDays = (_EveryCount) * 7;
                        int expectedDay = Convert.ToInt16(_DayItems.Where(item => item.IsChecked).FirstOrDefault().Name);
                        // This converts back to DayOfWeek numbering with Sunday as 0. The
                        // difference can be negative; for example, from Friday (5) to Monday (1)
                        // it is -4, which lands on a Monday inside the skipped span.
                        expectedDay = expectedDay == 7 ? 0 : expectedDay;
                        // When the first checked day falls on today's weekday, the difference is
                        // 0, so the run lands exactly _EveryCount weeks from today.
                        int diffDays = (int)currentDateTime.DayOfWeek == expectedDay ? 0 : expectedDay - (int)currentDateTime.DayOfWeek;
                        currentDateTime = currentDateTime.AddDays(addDays).AddDays(diffDays);
                        year = currentDateTime.Year;
                        month = currentDateTime.Month;
                        day = currentDateTime.Day;
                        hour = _Hour;
                        minute = _Minute;
                    }
                }
                else if (_SelectedFrequency == (int)TaskFrequency.Monthly)
                {
                    // Monthly frequency. The run stays in this month only if _Day exists in it and
                    // has not passed yet, or if _Day is today and the time is still ahead.
                    if ((_Day <= DateTime.DaysInMonth(currentDateTime.Year, currentDateTime.Month) && currentDateTime.Day < _Day) || (currentDateTime.Day == _Day && (_Hour > currentDateTime.Hour || (_Hour == currentDateTime.Hour && _Minute > currentDateTime.Minute))))
                    {
                        // Example: on 10 January with _Day 15, the run is 15 January at
                        // _Hour:_Minute.
                        year = currentDateTime.Year;
                        month = currentDateTime.Month;
                        day = _Day;
                        hour = _Hour;
                        minute = _Minute;
                    }
                    else
                    {
                        int addMonth = _EveryCount;
                        // Months too short for _Day are skipped. For example, with _Day 31
                        // starting from January, an interval of 1 tries February, then moves on to
                        // March.
                        while (_Day > DateTime.DaysInMonth(currentDateTime.AddMonths(addMonth).Year, currentDateTime.AddMonths(addMonth).Month))
                        {
                            addMonth++;
                        }

                        // Example: on 20 January with _Day 15 and _EveryCount 2, March has enough
                        // days, so addMonth stays 2 and the run is 15 March.
                        year = currentDateTime.AddMonths(addMonth).Year;
                        month = currentDateTime.AddMonths(addMonth).Month;
                        day = _Day;
                        hour = _Hour;
                        minute = _Minute;
                    }
                }
                else
                {
                    // Yearly frequency. _SelectedMonth is zero-based, so it is compared as
                    // _SelectedMonth + 1. This year is kept only if the target date has not passed
                    // and the day exists in that month.
                    if ((currentDateTime.Month < _SelectedMonth + 1) || (currentDateTime.Month == _SelectedMonth + 1 && (currentDateTime.Day < _Day || (_Day == currentDateTime.Day && (_Hour > currentDateTime.Hour || (_Hour == currentDateTime.Hour && _Minute > currentDateTime.Minute)))) && _Day <= DateTime.DaysInMonth(currentDateTime.Year, _SelectedMonth + 1)))
                    {
                        // Example: on 5 March with _SelectedMonth 6 and _Day 1, July is still
                        // ahead, so the run is 1 July this year. The one-off frequency, and any
                        // index past the monthly one, also takes this yearly branch.
                        year = currentDateTime.Year;
                        month = _SelectedMonth + 1;
                        day = _Day;
                        hour = _Hour;
                        minute = _Minute;
                    }
                    else
                    {
                        // The reference is re-anchored to the first day of the target month, so
                        // that only years in which _Day fits are counted. For example, 29 February
                        // advances to the next leap year.
                        currentDateTime = new DateTime(year, _SelectedMonth + 1, 1, hour, minute, second, millisec, DateTimeKind.Local);
                        // Example: on 5 March 2024 with _SelectedMonth 1 and _Day 10, February has
                        // passed. The anchor becomes 1 February 2024, addYear stays 1, and the run
                        // is 10 February 2025.
                        int addYear = 1;
                        while (_Day > DateTime.DaysInMonth(currentDateTime.AddYears(addYear).Year, currentDateTime.Month))
                        {
                            addYear++;
                        }

                        year = currentDateTime.Year + addYear;
                        month = _SelectedMonth + 1;
                        day = _Day;
                        hour = _Hour;
                        minute = _Minute;
                    }
                }
                // Seconds and milliseconds stay zero, so the result falls on a whole minute. A
                // date that does not exist, such as day 31 in a 30-day month, throws here and is
                // handled below.
                nextTime = new DateTime(year, month, day, hour, minute, second, millisec, DateTimeKind.Local);
            }
            catch (Exception ex)
            {
                Log.Error("GetNextTime() :Error occurred while calculating next time " + ex.Message);
                // On any failure the current time is returned, so a caller that stores it records
                // a time that is already due.
                nextTime = DateTime.Now;
            }
            return nextTime;
        }
        protected void LoadCurrentSchedulerTasks()
        {
            // The field is replaced directly, so no change notification is raised for
            // CurrentTaskList. The rows are added through the property getter, which returns the
            // new collection.
            _CurrentTaskList = new ObservableCollection<SchedulerTask>();
            // The join puts the tag name beside all SchedulerTask columns in each row. A task
            // whose TagKey has no Tag row is left out.
            string query = string.Format("select T.Tag,ST.* from {0} ST join {1} T on T.TagKey=ST.TagKey", "SchedulerTask", "Tag");
            DataTable dataTable = Database.GetDataTablebyQuery(query);

            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                foreach (DataRow taskRow in dataTable.Rows)
                {
                    CurrentTaskList.Add(GetSchedulerTaskFromDataRow(taskRow));
                }
            }
        }
        protected string GetFrequencyTextbyID(object frequency)
        {
            int id = 0;
            string frequencyName = string.Empty;
            if (!int.TryParse(Convert.ToString(frequency), out id))
                return frequencyName;
            // Uses the Frequency enum, not TaskFrequency. Its Current value is shown as the
            // one-off text.
            switch (id)
            {
                case (int)Frequency.Daily:
                    frequencyName = ResourceProvider.GetString("res_Daily");
                    break;
                case (int)Frequency.Weekly:
                    frequencyName = ResourceProvider.GetString("res_Weekly");
                    break;
                case (int)Frequency.Monthly:
                    frequencyName = ResourceProvider.GetString("res_Monthly");
                    break;
                case (int)Frequency.Yearly:
                    frequencyName = ResourceProvider.GetString("res_Yearly");
                    break;
                case (int)Frequency.Current:
                    frequencyName = ResourceProvider.GetString("res_Once");
                    break;
                default:
                    frequencyName = string.Empty;
                    break;
            }
            return frequencyName;
        }

        protected SchedulerTask GetSchedulerTaskFromDataRow(DataRow dataRow)
        {
            // A DBNull NextTime becomes the current time, so UpdateNextTime treats such a task as
            // due. RetryForever and NumberOfMinutesToRetry must be set, and the minutes must fit
            // in a byte, 0 to 255.
            return new SchedulerTask
            {
                TagKey = Convert.ToInt32(dataRow["TagKey"]),
                Tag = dataRow["Tag"].ToString(),
                TaskTypeNO = Convert.ToInt32(dataRow["TaskType"]),
                TaskType = GetTaskTextbyId(dataRow["TaskType"]),
                Description = Convert.ToString(dataRow["Description"]) ?? string.Empty,
                Parameters = Convert.ToString(dataRow["Parameters"]) ?? string.Empty,
                Status = GetStatusTextbyStatusID(dataRow["Status"], dataRow["Tag"].ToString()),
                Frequency = GetFrequencyTextbyID(dataRow["SchedulerFrequency"]),
                TaskDateTime = dataRow["NextTime"] == DBNull.Value ? System.DateTime.Now : Convert.ToDateTime(dataRow["NextTime"]),
                IsRetryForever = Convert.ToBoolean(dataRow["RetryForever"]),
                MinutesToRetry = Convert.ToByte(dataRow["NumberOfMinutesToRetry"])
            };
        }
        protected void UpdateScheduleTab(DataRow dataRow)
        {
            try
            {
                Parameters = Convert.ToString(dataRow["Parameters"]) ?? string.Empty;
                // Setting SelectedFrequency runs UpdateSchedulerDefaultValues, which resets Hour,
                // Minute and EveryCount. That is why those values are assigned after this line.
                SelectedFrequency = Convert.ToInt16(dataRow["SchedulerFrequency"]);
                // Hour and Minute are set for every frequency. For daily runs, the Hours column is
                // then read again below as a mask.
                Hour = Convert.ToInt32(dataRow["Hours"]);
                Minute = Convert.ToInt32(dataRow["Minutes"]);
                if (_SelectedFrequency == (int)TaskFrequency.Daily)
                {
                    // For the daily frequency the Hours column holds a 24-bit mask rather than an
                    // hour. The mask is converted to binary and left-padded to 24 digits, and
                    // digit i maps to HourItems[i]. The first digit is the most significant bit
                    // and corresponds to hour 0.
                    string decimalToBase = DecimalToBase(Convert.ToInt32(dataRow["Hours"]), 2);
                    string tempDecimalToBase = string.Empty;
                    // DecimalToBase trims leading zeros, so the padding puts them back. For
                    // example, the value 1 becomes "000…001", which sets only hour 23.
                    if (decimalToBase.Length < 24)
                    {
                        for (int k = 0; k < (24 - decimalToBase.Length); k++)
                        {
                            tempDecimalToBase += "0";
                        }
                        decimalToBase = tempDecimalToBase + decimalToBase;
                    }
                    // Example: hours 0 and 23 are stored as 8388609, which is 2 to the power 23
                    // plus 1. Its binary form is a 1, twenty-two zeros and a 1, so only the first
                    // and last hour items are checked.
                    char[] hourBits = decimalToBase.ToCharArray();
                    for (int i = 0; i < hourBits.Length; i++)
                    {
                        // A mask wider than 24 bits would index past the 24 hour items and throw.
                        // The catch below then logs the failure.
                        HourItems[i].IsChecked = hourBits[i] == '0' ? false : true;
                    }
                    // For the daily frequency the Day column carries the interval in days, not a
                    // day of the month.
                    EveryCount = Convert.ToInt32(dataRow["Day"]);
                }
                else if (_SelectedFrequency == (int)TaskFrequency.Weekly)
                {
                    // For the weekly frequency the Day column is a 7-bit mask. The binary string
                    // is parsed as a number only so that "{0:0000000}" can pad it to seven digits.
                    // Digit i maps to DayItems[i], Monday first; for example, 1 becomes "0000001",
                    // which is Sunday.
                    char[] dayBits = string.Format("{0:0000000}", Convert.ToInt64(DecimalToBase(Convert.ToInt32(dataRow["Day"]), 2))).ToCharArray();
                    // Example: Monday alone is stored as 64, binary 1000000, which checks only the
                    // first day item.
                    for (int i = 0; i < dayBits.Length; i++)
                    {
                        DayItems[i].IsChecked = dayBits[i] == '0' ? false : true;
                    }
                    EveryCount = Convert.ToInt16(dataRow["Week"]);
                }
                else if (_SelectedFrequency == (int)TaskFrequency.Monthly)
                {
                    // For monthly runs, the Day column is the day of the month and the Month
                    // column is the interval in months.
                    Day = Convert.ToInt32(dataRow["Day"]);
                    EveryCount = Convert.ToInt16(dataRow["Month"]);
                }
                else
                {
                    // For yearly runs, the Month column is the zero-based month index that
                    // MonthList uses, and Day is the day within that month.
                    SelectedMonth = Convert.ToInt16(dataRow["Month"]);
                    Day = Convert.ToInt32(dataRow["Day"]);
                }
            }
            catch (Exception ex)
            {
                // An error stops the update part way, and the fields already assigned keep their
                // new values.
                Log.Error("PropertiesViewModel:: UpdateScheduleTab() : Error while updating details: " + ex.Message);
            }

        }

        public void UpdateActuatorTagInDatabase(string OldDeviceTag, string UpdatedDeviceTag, string protocolType)
        {
            try
            {
                string queryString = string.Empty;
                string tagKeyValue = string.Empty;
                DataRow dataRow = null;
                // Single quotes are doubled so that the tag values can be placed inside SQL string
                // literals.
                string updatedTag = (UpdatedDeviceTag ?? string.Empty).Replace("'", "''");
                string oldTag = (OldDeviceTag ?? string.Empty).Replace("'", "''");
                dataRow = this.Database.GetRow("Tag", "Tag", OldDeviceTag, string.Empty);
                // This reads the row before the null check below, so a missing tag throws here and
                // ends up in the catch.
                ActuatorModel = GetActuatorModel(dataRow["ActuatorModel"].ToString());
                if (dataRow != null)
                    tagKeyValue = dataRow["TagKey"].ToString();

                // The protocol chooses the protocol-specific tag column, and the same statement
                // renames Tag itself, limited to the row with the old tag and its key. A Bluetooth
                // device uses the XTERS232 column for the five models listed and the RTSACP column
                // for RTS.
                if (protocolType.Equals("HART"))
                {
                    queryString = "Update Tag SET HartTag = '" + updatedTag + "', Tag= '" + updatedTag + "' where Tag = '" + oldTag + "' AND TagKey = " + tagKeyValue;
                }
                else if (protocolType.Equals("Modbus"))
                {
                    queryString = "Update Tag SET ModbusTag = '" + updatedTag + "', Tag= '" + updatedTag + "' where Tag = '" + oldTag + "' AND TagKey = " + tagKeyValue;
                }
                else if (protocolType.Equals("RS232") || (protocolType.Equals("Bluetooth") && (ActuatorModel.Equals(ActuatorModelType.XTE3000.ToString()) || ActuatorModel.Equals(ActuatorModelType.ICON3000.ToString()) || ActuatorModel.Equals(ActuatorModelType.ICON2000.ToString()) || ActuatorModel.Equals(ActuatorModelType.EFS.ToString()) || ActuatorModel.Equals(ActuatorModelType.F01.ToString()))))
                {
                    queryString = "Update Tag SET XTERS232Tag = '" + updatedTag + "', Tag= '" + updatedTag + "' where Tag = '" + oldTag + "' AND TagKey = " + tagKeyValue;
                }
                else if (protocolType.Equals("RTSACP") || (protocolType.Equals("Bluetooth") && ActuatorModel.Equals(ActuatorModelType.RTS.ToString())))
                {
                    queryString = "Update Tag SET RTSACPTag = '" + updatedTag + "', Tag= '" + updatedTag + "' where Tag = '" + oldTag + "' AND TagKey = " + tagKeyValue;
                }
                // The update runs only for a real TagKey. An empty key makes Convert throw, and
                // the exception is logged.
                if (Convert.ToInt64(tagKeyValue) != 0)
                {
                    this.Database.ExecuteQuery(queryString, "~");
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException("UpdateActuatorTagInDatabase():: Error occurred while updating Actuator Tag.", ex);
            }

        }

        #region Report Task

        /// <summary>
        /// Gets all tags in the database with the filter condition applied as either raw content or Tag name with wildcard
        /// </summary>
        public virtual void UpdateDatabaseTags()
        {
            // Starts from the full filter list. For each group filter, the tags of that group
            // number and of the named subgroup are removed, and then the selected ones are added
            // back.
            var tempTagCollection = new ObservableCollection<DatabaseData>(_FilterTagCollection);
            // Example: with TagGroup1 "(all)" and TagGroup2 "North", the group 1 tags are removed
            // and added back. Then the group 2 tags and the tags labelled North are removed, and
            // only the tags labelled North return.
            UpdateSearchResult(_TagGroup1, 1, tempTagCollection);
            UpdateSearchResult(_TagGroup2, 2, tempTagCollection);
            UpdateSearchResult(_TagGroup3, 3, tempTagCollection);
            UpdateSearchResult(_TagGroup4, 4, tempTagCollection);
            if (!string.IsNullOrEmpty(_TagOrPartialTag))
            {
                // The name filter is a case-insensitive substring match.
                TagCollection = new ObservableCollection<DatabaseData>(tempTagCollection.Where(T => T.FieldName.ToLower().Contains(_TagOrPartialTag.ToLower())).OrderBy(t => t.FieldName).ToList());
            }
            else
                TagCollection = new ObservableCollection<DatabaseData>(tempTagCollection.OrderBy(t => t.FieldName).ToList());

            // The view filter is attached to the new collection, because the previous view
            // belonged to the collection that was replaced.
            UpdateSearchCollection(TagCollection);
        }
        /// <summary>
        /// This method searches the tag according to group
        /// </summary>
        /// <param name="tagGroup">Tag Group</param>
        /// <param name="groupNumber">Group number</param>
        /// <param name="dataBaseCollection">data base collection</param>
        public virtual void UpdateSearchResult(string tagGroup, int groupNumber, ObservableCollection<DatabaseData> dataBaseCollection)
        {
            // An empty tagGroup leaves the collection unchanged. Subgroup names must not be null;
            // GetTagCollection ensures this through GetSubGroupName.
            if (!string.IsNullOrEmpty(tagGroup))
            {
                foreach (DatabaseData database in _FilterTagCollection.Where(T => T.GroupNumber.Equals(groupNumber) || T.SubGroupName1.Equals(tagGroup) || T.SubGroupName2.Equals(tagGroup) || T.SubGroupName3.Equals(tagGroup) || T.SubGroupName4.Equals(tagGroup)))
                {
                    dataBaseCollection.Remove(database);
                }

                // "(all)" re-adds every tag whose first assigned group is this group number. A
                // named subgroup re-adds the tags carrying that label in any of the four slots.
                if (tagGroup.Equals("(all)"))
                {
                    foreach (DatabaseData database in _FilterTagCollection.Where(T => T.GroupNumber.Equals(groupNumber)))
                    {
                        // Tags are compared by primary key, which keeps a tag from appearing
                        // twice.
                        if (dataBaseCollection.Where(T => T.PrimaryKey.Equals(database.PrimaryKey)).FirstOrDefault() == null)
                        {
                            dataBaseCollection.Add(database);
                        }
                    }
                }
                else
                {
                    foreach (DatabaseData database in _FilterTagCollection.Where(T => T.SubGroupName1.Equals(tagGroup) || T.SubGroupName2.Equals(tagGroup) || T.SubGroupName3.Equals(tagGroup) || T.SubGroupName4.Equals(tagGroup)))
                    {
                        if (dataBaseCollection.Where(T => T.PrimaryKey.Equals(database.PrimaryKey)).FirstOrDefault() == null)
                        {
                            dataBaseCollection.Add(database);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// This method update the search result
        /// </summary>
        /// <param name="filterTagCollection">filter tag collection</param>
        public void UpdateSearchCollection(ObservableCollection<DatabaseData> filterTagCollection)
        {
            // GetDefaultView returns the single default view that WPF keeps for this collection.
            // Every binding to the same collection sees this filter, and a later call replaces the
            // filter rather than adding a second one.
            _CollectionView = CollectionViewSource.GetDefaultView(filterTagCollection);
            // The view filter hides items whose name lacks the search text, ignoring case. A null
            // search or a non-DatabaseData item passes.
            _CollectionView.Filter = delegate (object obj)
            {
                if (string.IsNullOrEmpty(_TagOrPartialTag))
                    return true;
                var item = obj as DatabaseData;
                if (item == null)
                    return true;
                int index = item.FieldName.IndexOf(_TagOrPartialTag, 0, StringComparison.InvariantCultureIgnoreCase);
                if (index < 0)
                {
                    index = item.FieldName.ToString().IndexOf(_TagOrPartialTag, 0, StringComparison.InvariantCultureIgnoreCase);
                }
                return (index > -1);
            };
        }

        /// <summary>
        /// This method updates the tag collection based on search string
        /// </summary>
        public void GetAndUpdateTags()
        {
            // GetTagCollection must run first, so that the snapshot below holds the fresh rows
            // sorted by name.
            GetTagCollection();
            // The filter list is a snapshot of the full tag set. Later searches take their results
            // from it, not from the database.
            _FilterTagCollection = new ObservableCollection<DatabaseData>(TagCollection);
            UpdateSearchCollection(_FilterTagCollection);
            // The first tag by name becomes the selection, or null when the database has no tags.
            if (_TagCollection != null)
                SelectedDatabaseTag = _TagCollection.FirstOrDefault();
        }
        internal void CancelReportGeneration()
        {
            // Does nothing when no report is being generated.
            if (_CurrentDataSetViewModel != null)
            {
                _CurrentDataSetViewModel.CancelCurrentReportGeneration();
            }
        }
        public void UpdateSetting(string key, string value)
        {
            // Opens the configuration file of the running executable. ConfigurationSaveMode.Full
            // writes every setting back to that file.
            System.Configuration.Configuration config = ConfigurationManager.OpenExeConfiguration(System.Windows.Forms.Application.ExecutablePath);
            // The key must already exist in the settings, or this throws.
            config.AppSettings.Settings[key].Value = value;
            config.Save(ConfigurationSaveMode.Full);
        }
        public string GetSettingValue(string key)
        {
            System.Configuration.Configuration config = ConfigurationManager.OpenExeConfiguration(System.Windows.Forms.Application.ExecutablePath);
            // A missing or empty key returns the default report folder, whichever key was
            // requested, and creates that folder the first time.
            if (config.AppSettings.Settings[key] != null && !string.IsNullOrEmpty(config.AppSettings.Settings[key].Value))
            {
                return config.AppSettings.Settings[key].Value;
            }
            else
            {
                // When no path is configured, the default is a Reports folder under the
                // application path, created if needed.
                string path = DPI.Application.App.Path + "\\Reports";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }

        }
        private string GetReportResultMessage(bool result, ReportGenerationType reportType)
        {
            // Unknown report types fall back to the generic success text. Failure uses one text
            // for every report type.
            switch (reportType)
            {
                case ReportGenerationType.Quick:
                    return ResourceProvider.GetString(result ? "res_QuickReportGeneratedSuccessfully" : "res_ReportGenerationUnsuccessful");
                case ReportGenerationType.Custom:
                    return ResourceProvider.GetString(result ? "res_ReportGeneratedSuccessfully" : "res_ReportGenerationUnsuccessful");
                case ReportGenerationType.Current:
                    return ResourceProvider.GetString(result ? "res_CurrentReportGeneratedSuccessfully" : "res_ReportGenerationUnsuccessful");
                default:
                    return ResourceProvider.GetString(result ? "res_ReportGeneratedSuccessfully" : "res_ReportGenerationUnsuccessful");
            }
        }
        #endregion
        /// <summary>
        /// Load Tag Information
        /// </summary>
        /// <param name="tagKey"></param>
        protected void LoadTagInformation(int tagKey)
        {
            // The TagGroup table must hold at least four labels.
            var groups = this.Database.ReadSingleColumnValues("TagGroup", "GroupLabel");
            TagGroup1 = groups[0] + ":";
            TagGroup2 = groups[1] + ":";
            TagGroup3 = groups[2] + ":";
            TagGroup4 = groups[3] + ":";
            // The Tag row for tagKey must exist, because its columns are read without a check.
            // ProtocolName uses the byte overload, so a stored code of 1 shows as HART.
            DataRow dataRow = this.Database.GetRow("Tag", "TagKey", tagKey, string.Empty);
            TagName = dataRow["Tag"].ToString();
            ProtocolName = this.GetProtocolType(Convert.ToByte(dataRow["ProtocolType"].ToString()));
            DeviceTagName = _TagName;
            SubGroup1 = Convert.ToString(dataRow["SubgroupLabel1"]);
            SubGroup2 = Convert.ToString(dataRow["SubgroupLabel2"]);
            SubGroup3 = Convert.ToString(dataRow["SubgroupLabel3"]);
            SubGroup4 = Convert.ToString(dataRow["SubgroupLabel4"]);
            ActuatorModel = GetActuatorModel(dataRow["ActuatorModel"].ToString());
            // For the five models listed, the actuator type is the text stored in XTEActuatorType,
            // or the localized Unknown text when that column is empty. Other models use the
            // numeric code through GetActuatorType.
            if (ActuatorModel.Equals(ActuatorModelType.XTE3000.ToString()) || ActuatorModel.Equals(ActuatorModelType.ICON3000.ToString()) || ActuatorModel.Equals(ActuatorModelType.ICON2000.ToString()) || ActuatorModel.Equals(ActuatorModelType.EFS.ToString()) || ActuatorModel.Equals(ActuatorModelType.F01.ToString()))
            {
                ActuatorType = string.IsNullOrEmpty(dataRow["XTEActuatorType"].ToString()) ? ResourceProvider.GetString("res_Unknown") : dataRow["XTEActuatorType"].ToString();
            }
            else
                ActuatorType = GetActuatorType(dataRow);
            Description = dataRow["TagDescription"].ToString();
            ActuatorSerialNumber = dataRow["ActuatorSerialNumber"].ToString();
        }

        /// <summary>
        /// Checks whether the string contains the given value
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool CheckContains(string parameter, string value, bool isEquals = false)
        {
            // In equals mode only the whole string is compared. Otherwise any space-separated word
            // must match value exactly.
            if (string.IsNullOrWhiteSpace(parameter))
            {
                return false;
            }
            // If it is equal then there is no need to go for each loop
            if (isEquals && parameter.Equals(value))
            {
                return true;
            }
            // Example: parameter "North South" with value "South" gives true. With isEquals set,
            // the same call gives false, because only the whole string is compared.
            var defaultGroupList = parameter.Split(' ');
            foreach (var item in defaultGroupList)
            {
                if (!isEquals && item.Equals(value))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Updates the next time to execute the task
        /// </summary>
        /// <param name="task"></param>
        /// <param name="status"></param>
        protected void UpdateNextTime(SchedulerTask task, int status = -1)
        {
            // One-off tasks are never rescheduled. The check compares localized text, so it
            // depends on the current language matching the stored frequency text.
            if (task.Frequency == ResourceProvider.GetString("res_Once"))
            {
                return;
            }
            string updateQuery = string.Empty;
            // Find the next schedule time and assign the current time
            if (task.TaskDateTime <= DateTime.Now)
            {
                // The row is found by TagKey and TaskType together, because one tag can carry
                // several tasks.
                DataRow row = this.Database.GetRow("SchedulerTask", "TagKey", task.TagKey, string.Format("{0} ='{1}'", "TaskType", task.TaskTypeNO));
                // UpdateScheduleTab writes into the hour and day items, so they have to exist
                // before the row is applied.
                if (_HourItems == null || _DayItems == null)
                {
                    LoadSchedulerComboBoxItems();
                }
                // Get scheduler value to calculated exact next date
                UpdateScheduleTab(row);
                // The scheduler fields of this view model are overwritten with the values of the
                // task, so any values being edited on screen are replaced.
                var nextTime = GetNextTime(task.TaskDateTime);
                // A status of -1 means the status is left unchanged and only NextTime is updated.
                if (status == -1)
                {
                    // nextTime is written with its default ToString, so the stored text follows
                    // the date format of the current culture.
                    updateQuery = string.Format("update {0} set {1}='{2}' WHERE {3}={4} and {5}={6}", "SchedulerTask", "NextTime", nextTime.ToString(), "TagKey", task.TagKey, "TaskType", task.TaskTypeNO);
                }
                else
                {
                    updateQuery = string.Format("update {0} set {1}='{2}',{3}='{4}' WHERE {5}={6} and {7}={8}", "SchedulerTask", "NextTime", nextTime.ToString(), "Status", status, "TagKey", task.TagKey, "TaskType", task.TaskTypeNO);
                }

                this.Database.ExecuteQuery(updateQuery, "~");
                // The task in memory is updated after the database write, so both hold the same
                // next time.
                task.TaskDateTime = nextTime;
            }
            else
            {
                if (status != -1)
                {
                    updateQuery = string.Format("update {0} set  {1}='{2}' WHERE {3}={4} and {5}={6}", "SchedulerTask", "Status", status, "TagKey", task.TagKey, "TaskType", task.TaskTypeNO);
                    this.Database.ExecuteQuery(updateQuery, "~");
                }
            }
        }
        public IDevice SetupDevice(NamedProperties connectionProperties)
        {
            IDevice device = null;
            DeviceDefinition deviceDefinition = null;
            // The port check fails on a null result, an error status, or any additional info text.
            // The method then returns null without connecting.
            DiagnosticInfo diagInfo = NetworkService.IsComPortFree(connectionProperties.ToString());
            if (diagInfo == null || StatusCode.IsError(diagInfo.StatusCode) || !string.IsNullOrWhiteSpace(diagInfo.AdditionalInfo))
            {
                return device;
            }
            IDataSourceConnector dataSource = null;
            // ConnectDevice fills dataSource by reference. A missing result, connector or data
            // source also returns null.
            diagInfo = NetworkService.ConnectDevice(connectionProperties.ToString(), ref dataSource);
            if (diagInfo == null || dataSource == null || dataSource.DataSource == null)
            {
                return device;
            }
            // These software revisions select a device definition by revision. All others select
            // one by device code.
            if (dataSource.DataSource.Identity.SoftwareRevision == 354 || dataSource.DataSource.Identity.SoftwareRevision == 352 || dataSource.DataSource.Identity.SoftwareRevision == 361 || dataSource.DataSource.Identity.SoftwareRevision == 36867 || dataSource.DataSource.Identity.SoftwareRevision == 36866 || dataSource.DataSource.Identity.SoftwareRevision == 36869 || dataSource.DataSource.Identity.SoftwareRevision == 36871)
            {
                deviceDefinition = DeviceRegistry.Configuration.GetDeviceDefinition(dataSource.DataSource.Identity.SoftwareRevision);
            }
            else
            {
                deviceDefinition = DeviceRegistry.Configuration.GetDeviceDefinition(dataSource.DataSource.Identity.DeviceCode);
            }
            // A definition needs both its UI part and its client part to build a device, so
            // otherwise null is returned.
            if (deviceDefinition == null || deviceDefinition.UIDeviceDefinition == null || deviceDefinition.ClientDeviceDefinition == null)
            {
                return device;
            }
            string clientType = deviceDefinition.ClientDeviceDefinition.Type;
            string confType = deviceDefinition.UIDeviceDefinition.ConfigurationType;
            string confPath = deviceDefinition.UIDeviceDefinition.ConfigurationPath;
            string clientConfType = deviceDefinition.ClientDeviceDefinition.ConfigurationType;
            string fdaConfigPath = deviceDefinition.ClientDeviceDefinition.ConfigurationPath;
            string reportPath = string.Empty;
            // The report template is chosen by the CONNECTIONTYPE property when that property is
            // present. Otherwise the report path stays empty.
            if (connectionProperties.ContainsKey("CONNECTIONTYPE"))
            {
                ReportTemplateDefinition reportTemplateDefinition = deviceDefinition.GetReportTemplate(connectionProperties["CONNECTIONTYPE"]);
                if (reportTemplateDefinition != null)
                {
                    reportPath = reportTemplateDefinition.ReportTemplatePath;
                }
            }
            Type clientTypeInfo = null;
            Type confTypeInfo = null;
            Assembly assembly = null;
            try
            {
                // A type that cannot be loaded is logged here, and the method goes on to the next
                // block with whatever types were loaded.
                TypeLoader.Load(clientType, out clientTypeInfo, out assembly);
                TypeLoader.Load(confType, out confTypeInfo, out assembly);
            }
            catch (Exception ex)
            {
                Log.ErrorException("BaseViewModel:: SetupDevice : Error while loading types ", ex);
            }
            try
            {
                // A child container is created per device, so the data source and the singleton
                // IDevice stay local to this connection.
                IUnityContainer childContainer = UnityContainer.CreateChildContainer();
                childContainer.RegisterInstance<IDataSource>(dataSource.DataSource);
                // The device type is registered with a container-controlled lifetime in the child
                // container, so resolving IDevice there again returns the same instance. The
                // resolved device must be a ClientFDADevice, which receives the configuration and
                // report paths before Initialize runs.
                childContainer.RegisterType(typeof(IDevice), clientTypeInfo, new ContainerControlledLifetimeManager());
                device = childContainer.Resolve<IDevice>();
                if (device != null)
                {
                    (device as ClientFDADevice).DeviceConfigurationPath = confPath;
                    (device as ClientFDADevice).FDADeviceConfigurationPath = fdaConfigPath;
                    (device as ClientFDADevice).ReportTemplateFilePath = reportPath;
                    (device as ClientFDADevice).Initialize();
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException("BaseViewModel:: SetupDevice : Error while creating device object ", ex);
            }
            return device;
        }
        public string GetSelectedDataSetID(string tagName, string widgetName, string deviceModel)
        {
            string selectedDatasetID = string.Empty;
            var tagData = Database.GetDatasetCollection(widgetName, tagName, false, deviceModel);
            if (tagData != null && tagData.Count > 0)
            {
                // The last dataset returned is used as the selected one.
                selectedDatasetID = tagData[tagData.Count - 1].ActualValue;
            }
            // Returns the empty string when the tag has no data sets for the widget.
            return selectedDatasetID;
        }

        public List<ReportData> GetReportDataCollection(string tag, List<string> widgetCollection, string deviceModel = "")
        {
            List<ReportData> reportDataList = new List<ReportData>();
            widgetCollection.ForEach(widget =>
            {
                // Runs one data set query per widget.
                string id = this.GetSelectedDataSetID(tag, widget, deviceModel);
                // Known widget names map to label resource keys, and the two torque curve widgets
                // share one label. An unknown widget passes an empty key to GetString.
                string label = widget == "StatusMonitorWidget" ? "res_StatusMonitor" : widget == "DetailedSetUpWidget" ? "res_DetailedSetup" : widget == "FactorySettingWidget" ? "res_FactorySettings" : widget == "TorqueProfileWidget" ? "res_TorqueProfile" : widget == "MaxTorqueProfileWidget" ? "res_MaxTorqueProfile" : widget == "PSTFSTTorqueProfileWidget" ? "res_PSTFSTTorqueProfile" : widget == "TorqueCurveWidget" ? "res_TorqueCurve" : widget == "XTERS232TorqueCurveWidget" ? "res_TorqueCurve" : widget == "PSTCurveWidget" ? "res_PSTCurve" : widget == "PressureProfileWidget" ? "res_PressureProfile" : widget == "SelfCalibrationPressureProfileWidget" ? "res_SelfCalibration" : widget == "EFSCurveWidget" ? "res_EFSCurve" : string.Empty;
                reportDataList.Add(new ReportData { WidgetName = widget, DatasetID = id, Label = ResourceProvider.GetString(label) });
            });
            return reportDataList;
        }

        public PrintConfigData GetPrintConfigData(string tagName = "")
        {
            PrintConfigData printConfigData = new PrintConfigData(tagName);
            // The file name is set from the tag before the dialog receives the data.
            printConfigData.UpdateFileName(tagName, false);
            PRINENOR.Controls.Reports.PrintConfigurationDialog printconfigurationView = new PRINENOR.Controls.Reports.PrintConfigurationDialog(UnityContainer, EventAggregator, ResourceProvider, printConfigData, false);
            // The dialog is disposed on both paths. A missing view model or missing data returns
            // null; otherwise the method returns the data held by the dialog's view model.
            if (printconfigurationView.ViewModel == null || printconfigurationView.ViewModel.PrintConfigData == null)
            {
                printconfigurationView.Dispose();
                printconfigurationView = null;
                return null;
            }
            printConfigData = printconfigurationView.ViewModel.PrintConfigData;
            printconfigurationView.Dispose();
            printconfigurationView = null;
            return printConfigData;
        }

        public DeviceIdentifierList GetPolledDeviceList()
        {
            DeviceIdentifierList polledDevices = new DeviceIdentifierList();
            try
            {
                // For these application types, the list is taken as registered in the container,
                // and no tree is walked.
                if (CurrentApplicationType.ISSNAPON || CurrentApplicationType.ISDTM)
                {
                    return UnityContainer.Resolve<DeviceIdentifierList>();
                }
                else
                {
                    INode computerNode = UnityContainer.Resolve<INode>();
                    if (computerNode != null)
                    {
                        // Only ProtocolNode children of the root node are walked. Other children
                        // are skipped.
                        foreach (INode node in computerNode.Childrens)
                        {
                            if (node is ProtocolNode)
                                TraverseAndUpdateDeviceInfo(node, polledDevices);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, and the devices gathered before the failure are returned.
                Log.Error("BaseViewModel::GetPolledDeviceList(): Error occurred while fetching polled device list" + ex.Message);
            }
            return polledDevices;
        }

        private void TraverseAndUpdateDeviceInfo(INode protocolNode, DeviceIdentifierList polledDevices)
        {
            if (protocolNode is DeviceNode)
            {
                polledDevices.Add((protocolNode as DeviceNode).DeviceInfo);
                // The device tag entry is overwritten with the display name of the node.
                // DeviceInfo is shared, so the node's own identity changes as well.
                if (polledDevices[polledDevices.Count - 1].ContainsKey("DEVICETAG"))
                {
                    polledDevices[polledDevices.Count - 1]["DEVICETAG"] = protocolNode.DisplayString;
                }
            }
            else
            {
                foreach (INode node in protocolNode.Childrens)
                {
                    TraverseAndUpdateDeviceInfo(node, polledDevices);
                }
            }
        }

        public string GetComportIcon(int mode)
        {
            // Only the two DTM modes have their own icons. Every other mode gets the placeholder
            // icon.
            switch (mode)
            {
                case (int)Mode.DTMHart:
                    return "HartModemComportIcon";
                case (int)Mode.DTMFieldbus:
                    return "FieldBusIcon";
                default:
                    return "PlaceHolderIcon";
            }
        }

        public void UpdateDataBaseNode(DeviceNode deviceNode)
        {
            try
            {
                // May be there is a chance the device may added offline
                DataRow dataRow = this.Database.GetRow("Tag", "Tag", deviceNode.DisplayString, string.Empty);
                // A tag with no database row leaves the node unchanged.
                if (dataRow == null)
                {
                    return;
                }
                // The node gets a new DeviceIdentity, so any other object holding the old identity
                // no longer shares it with this node.
                deviceNode.DeviceInfo = new DeviceIdentity();
                deviceNode.DeviceInfo.ProtocolType = GetProtocolType(Convert.ToByte(dataRow["ProtocolType"].ToString()));
                deviceNode.DeviceInfo.UserName = dataRow["Creator"].ToString();
                deviceNode.DeviceInfo.SerialNumber = dataRow["ActuatorSerialNumber"].ToString().Trim();
                deviceNode.DeviceInfo.ActuatorType = GetActuatorType(dataRow);
                deviceNode.DeviceInfo.DeviceModel = GetActuatorModel(dataRow["ActuatorModel"].ToString());
                deviceNode.DeviceInfo.Address = (dataRow["ActuatorPollingAddress"] != System.DBNull.Value) ? Convert.ToInt32(dataRow["ActuatorPollingAddress"]) : -1;
                deviceNode.DeviceInfo.MuxAddress = (dataRow["MuxAddress"] != System.DBNull.Value) ? Convert.ToInt32(dataRow["MuxAddress"]) : -1;
                deviceNode.DeviceInfo.DeviceTag = dataRow["Tag"].ToString();
                deviceNode.DeviceInfo.SoftwareRevision = (dataRow["DeviceRevision"] != System.DBNull.Value) ? Convert.ToInt32(dataRow["DeviceRevision"]) : -1;
                deviceNode.DeviceInfo.ParameterSetVersion = (dataRow["ParameterSetVersion"] != System.DBNull.Value) ? Convert.ToString(dataRow["ParameterSetVersion"]) : string.Empty;
                //Set Protocol Type Icon
                string imgSource = GetProtocolIcon(Convert.ToByte(dataRow["ProtocolType"].ToString()));
                deviceNode.Icon2 = Application.Current.FindResource(imgSource) as ImageSource;
                deviceNode.DisplayString = dataRow["Tag"].ToString();
                deviceNode.PrimaryKey = Convert.ToInt32(dataRow["TagKey"]);
                deviceNode.DeviceTag = DeviceTag.DeviceTag;
                if (dataRow["UseDefaultActuatorIcon"] != System.DBNull.Value && Convert.ToBoolean(dataRow["UseDefaultActuatorIcon"]))
                {
                    deviceNode.CustomIcon = GetIconFromByteArray(dataRow["CustomIconNumber"]);
                }
                deviceNode.DeviceInfo.DeviceCode = GetDeviceCode(deviceNode.DeviceInfo.DeviceModel);
                if (!string.IsNullOrEmpty(dataRow["Mode"].ToString()))
                {
                    deviceNode.Mode = Convert.ToInt16(dataRow["Mode"]);
                    deviceNode.DeviceInfo.ConnectionType = GetConnectionType(deviceNode.Mode);
                }

                if (!string.IsNullOrEmpty(dataRow["HARTUniqueID"].ToString()))
                {
                    deviceNode.DeviceInfo.HARTUNIQUEID = dataRow["HARTUniqueID"].ToString();
                }
                // The protocol of Mode chooses the protocol tag column. The Bluetooth modes take
                // the XTERS232 or the RTSACP column depending on the connection type, so mode 12
                // reads XTERS232Tag, mode 13 reads RTSACPTag, and mode 10 sets no tag.
                if (GetProtocolType(deviceNode.Mode) == "HART")
                {
                    deviceNode.ProtocolTag = dataRow["HARTTag"].ToString();
                }
                else
              if (GetProtocolType(deviceNode.Mode) == "Fieldbus")
                {
                    deviceNode.ProtocolTag = dataRow["FFTag"].ToString();
                }
                else
              if (GetProtocolType(deviceNode.Mode) == "Modbus")
                {
                    deviceNode.ProtocolTag = dataRow["ModbusTag"].ToString();
                }
                else
              if (GetProtocolType(deviceNode.Mode) == "RS232")
                {
                    deviceNode.ProtocolTag = dataRow["XTERS232Tag"].ToString();
                }
                else
              if (GetProtocolType(deviceNode.Mode) == "Bluetooth" && deviceNode.DeviceInfo.ConnectionType.Equals("dpi.xters232.serial.bluetooth"))
                {
                    deviceNode.ProtocolTag = dataRow["XTERS232Tag"].ToString();
                }
                else
              if (GetProtocolType(deviceNode.Mode) == "RTSACP" && deviceNode.DeviceInfo.ConnectionType.Equals("dpi.rtsacp.serial.rtsacp"))
                {
                    deviceNode.ProtocolTag = dataRow["RTSACPTag"].ToString();
                }
                else
              if (GetProtocolType(deviceNode.Mode) == "Bluetooth" && deviceNode.DeviceInfo.ConnectionType.Equals("dpi.rtsacp.serial.bluetooth"))
                {
                    deviceNode.ProtocolTag = dataRow["RTSACPTag"].ToString();
                }
                deviceNode.IsSupported = true;
                deviceNode.SubGroupName = GetSubGroup(dataRow);
            }
            catch (Exception ex)
            {
                // Any failure is logged, and the node keeps whatever values were assigned before
                // it.
                Log.ErrorException("UpdateDataBaseNode():: Error occurred while updating database node.", ex);
            }
        }

        private bool GetNonVADeviceSupportInfo()
        {
            // ToString runs before the null check, so a missing setting throws rather than
            // returning false.
            object setting = GlobalSetting.GetSetting("ShowOnlyVendorSupportedDevices").ToString();

            // Convert.ToBoolean accepts "True" or "False" here in any letter case. Other text
            // throws, and because this runs in the constructor, that exception reaches whoever
            // creates the view model.
            if (setting != null)
                return Convert.ToBoolean(setting);

            return false;
        }

        /// <summary>
        /// Converts a non-negative int into digits of numbase, using at most 32 digit slots.
        /// Leading zeros are trimmed, so 0 and negative input give an empty string; for example, 5
        /// in base 2 gives "101".
        /// </summary>
        public string DecimalToBase(int dec, int numbase = 2)
        {
            string result = string.Empty;
            int[] digitValues = new int[32];
            int i = 32;
            // Trace for 6 in base 2: the remainders 0, 1 and 1 fill the last three slots from the
            // right, the other slots stay 0, and trimming gives "110".
            while (dec > 0)
            {
                int rem = dec % numbase;
                digitValues[--i] = rem;
                dec = dec / numbase;
            }
            for (int k = 0; k < digitValues.Length; k++)
            {
                if (((int)digitValues.GetValue(k)) >= 10)
                {
                    // Digit values from 10 to 15 map through _CHexa to letters, so 10 becomes 'A'.
                    // Any base above 16 would index past the array.
                    result = result + _CHexa[((int)digitValues.GetValue(k)) % 10].ToString();
                }
                else
                {
                    result = result + digitValues.GetValue(k);
                }
            }
            result = result.TrimStart(new char[] { '0' });
            return result;
        }

        /// <summary>
        /// Reverses DecimalToBase. Letter digits are looked up in letterDigits, which is only filled
        /// when numbase is above 10. Digits are read from the right, and each multiplier is numbase
        /// times the previous one; for example, "101" in base 2 is 1 + 0 + 4 = 5.
        /// </summary>
        public int BaseToDecimal(string sBase, int numbase = 2)
        {
            int decimalValue = 0;
            int digitValue;
            int placeValue = 1;
            string letterDigits = string.Empty;
            if (numbase > 10)
            {
                for (int l = 0; l < _CHexa.Length; l++)
                {
                    letterDigits = letterDigits + _CHexa.GetValue(l).ToString();
                }
            }

            // Example in base 16: "1F" reads F as 15 at place value 1 and 1 at place value 16,
            // which gives 31. Letters are accepted only when numbase is above 10, because
            // letterDigits is empty otherwise.
            for (int i = sBase.Length - 1; i >= 0; --i)
            {
                if (sBase[i].ToString().IndexOfAny(_CHexa) >= 0)
                {
                    digitValue = _HexaNumeric[letterDigits.IndexOf(sBase[i])];
                }
                else
                    digitValue = sBase[i] - _AsciiDiff;

                //add the decimal value
                decimalValue = decimalValue + digitValue * placeValue;

                //update the base multiplier
                placeValue *= numbase;
            }
            return decimalValue;
        }
        public bool IsFeatureEnabled(string name)
        {
            // The manager is created on first use when the constructor that sets it did not run.
            if (_FeatureManager == null)
                FeatureManager = new ApplicationFeatureManager();
            return _FeatureManager.IsFeatureEnabled(name);
        }

        public bool IsFeatureSetMatch(string expressionString)
        {
            // Uses the same lazy creation as IsFeatureEnabled, then evaluates the feature
            // expression string.
            if (_FeatureManager == null)
                FeatureManager = new ApplicationFeatureManager();
            return _FeatureManager.IsFeatureSetMatch(expressionString);
        }
        /// <summary>
        /// Unsubscribes the aggregator events and the language handler, then releases owned
        /// collections and the rendered report streams.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // Unsubscribe all events
                if (_UpdateControlEvent != null)
                {
                    // Unsubscribing by method group removes any handler that a derived class
                    // subscribed with the same method on this instance.
                    _UpdateControlEvent.Unsubscribe(UpdateEvent);
                    _UpdateControlEvent = null;
                }

                if (_LaunchDeviceViewEvent != null)
                {
                    _LaunchDeviceViewEvent.Unsubscribe(LaunchEvent);
                    _LaunchDeviceViewEvent = null;
                }

                if (ResourceProvider != null)
                {
                    // Dispose Event handling for language update
                    ResourceProvider.LanguageChanged -= new LanguageChangedDelegate(OnLanguageChanged);
                }
                // Owned collections are cleared before the fields are dropped, so bindings that
                // still hold them see empty lists.
                if (_ComPorts != null)
                {
                    _ComPorts.Clear();
                    _ComPorts = null;
                }

                if (_Streams != null)
                {
                    // Each rendered page stream is closed, so after disposal a report must be
                    // rendered again before it can be printed.
                    foreach (Stream stream in _Streams)
                        stream.Close();
                    _Streams = null;
                }

                if (_TaskList != null)
                {
                    _TaskList.Clear();
                    _TaskList = null;
                }

                if (_FrequencyList != null)
                {
                    _FrequencyList.Clear();
                    _FrequencyList = null;
                }

                if (_MonthList != null)
                {
                    _MonthList.Clear();
                    _MonthList = null;
                }

                if (_DayItems != null)
                {
                    _DayItems.Clear();
                    _DayItems = null;
                }

                if (_HourItems != null)
                {
                    _HourItems.Clear();
                    _HourItems = null;
                }

                if (_SelectedUserTags != null)
                {
                    _SelectedUserTags.Clear();
                    _SelectedUserTags = null;
                }

                if (_SelectedDatabaseTag != null)
                {
                    // After GetAndUpdateTags, the selected database tag is the first item of
                    // TagCollection, so this call disposes an object that the tag list also holds.
                    _SelectedDatabaseTag.Dispose();
                    _SelectedDatabaseTag = null;
                }

                if (_SelectedUserTag != null)
                {
                    _SelectedUserTag.Dispose();
                    _SelectedUserTag = null;
                }

                if (_TagCollection != null)
                {
                    _TagCollection.Clear();
                    _TagCollection = null;
                }

                if (_FilterTagCollection != null)
                {
                    _FilterTagCollection.Clear();
                    _FilterTagCollection = null;
                }

                // The commands are dropped, so the view can no longer invoke handlers on this
                // instance through them.
                _CollectionView = null;
                SaveCommand = null;
                CancelCommand = null;
                BrowseCommand = null;
                AddCommand = null;
                RemoveCommand = null;
                UpdateCommand = null;
                HelpCommand = null;

                EventAggregator = null;
                NetworkService = null;
            }
            // The base class is disposed in both cases, after this class has done its own cleanup.
            base.Dispose(isDisposable);
        }
        #endregion

        #region Delegates
        /// <summary>
        /// Parameterless delegate types for the Close and Refresh events below.
        /// </summary>
        public delegate void OnClosedDelegate();
        public delegate void OnRefreshDelegate();
        // 派生视图模型重写的关闭、刷新事件
        public virtual event OnClosedDelegate Close;
        public virtual event OnRefreshDelegate Refresh;

        #endregion
    }
}
