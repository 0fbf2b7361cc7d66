/*
 * Backs a dialog that adds one scheduled task to one or more device tags. The constructor loads
 * tag names from the local "Tag" table and the actuator task table from ScheduleAllActuatorTasks.
 * Add and Remove move tags into SelectedTags, and Add admits a tag only if its actuator model and
 * protocol support the chosen task. Save logs environment details, checks the selection, the input
 * data and any clash with existing tasks, then writes one "SchedulerTask" row per tag, publishes
 * an add event for each and raises Close. LoadTags rebuilds TagsFound from either the polled
 * devices or all database tags, filtered by TagsContaining.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SqlServerCe;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Collections;
using System.Text;
using DPI;
using DPI.Common;
using DPI.Localization;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using PRINENOR.Controls.Events;
using PRINENOR.Controls.Views;
using DPI.Common.Devices.Definitions;
using DPI.HART;

namespace PRINENOR.Controls.ViewModels
{
    public class AddScheduledTaskViewModel : TaskSchedulerViewModel
    {
        #region Event

        /// <summary>
        /// Raised by CloseView after a completed Save or a Cancel; Dispose drops every subscriber.
        /// </summary>
        public override event OnClosedDelegate Close;

        #endregion

        #region Members

        /// <summary>
        /// Chooses the source LoadTags reads: polled devices when true, all database tags when
        /// false.
        /// </summary>
        private bool _IsConnectedTagsOnly;
        private string _SelectedDatabaseTag;
        private string _SelectedTag;
        /// <summary>
        /// Tags chosen for the task; Save writes one row per entry, and Add keeps entries unique.
        /// </summary>
        private ObservableCollection<String> _SelectedTags;
        /// <summary>
        /// Every tag name from the "Tag" table, refilled by GetAndUpdateTags.
        /// </summary>
        private ObservableCollection<string> _TagsCollection;
        /// <summary>
        /// The list offered for selection; LoadTags rebuilds it from a source and filter.
        /// </summary>
        private ObservableCollection<string> _TagsFound;
        /// <summary>
        /// Rows built by Save: the fourteen values passed to InsertTable, followed by the tag name.
        /// Set to null at the start of each Save, so it stays null when a save is refused.
        /// </summary>
        private List<List<string>> _TaskListToInsert;
        /// <summary>
        /// The "Tag" table, whose first column is read as the tag key. It is loaded on demand by
        /// ValidateWithExistingTasks or RemoveAll, and Save only reads it after that validation has
        /// run.
        /// </summary>
        private DataTable _TagData;
        /// <summary>
        /// One entry per actuator name, each mapping a task type number to the protocol numbers
        /// that support it; the constructor replaces this initial empty list.
        /// </summary>
        List<ScheduleSingleActuatorTask> taskList = new List<ScheduleSingleActuatorTask>();
        /// <summary>
        /// Filter text that LoadTags matches without regard to case; empty or whitespace means no
        /// filter.
        /// </summary>
        string _TagsContaining = string.Empty;

        #endregion

        #region Properties

        public bool IsConnectedTagsOnly
        {
            get
            {
                return _IsConnectedTagsOnly;
            }
            set
            {
                _IsConnectedTagsOnly = value;
                // Reloads before notifying, so TagsFound already reflects the new source when
                // bindings refresh.
                LoadTags();
                OnPropertyChanged("IsConnectedTagsOnly");
            }
        }

        public String SelectedDatabaseTag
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

        public String SelectedTag
        {
            get
            {
                return _SelectedTag;
            }
            set
            {
                _SelectedTag = value;
                OnPropertyChanged("SelectedTag");
            }
        }

        public ObservableCollection<string> SelectedTags
        {
            get
            {
                return _SelectedTags;
            }
            set
            {
                _SelectedTags = value;
                OnPropertyChanged("SelectedTags");
            }
        }

        public ObservableCollection<string> TagsCollection
        {
            get
            {
                return _TagsCollection;
            }
            set
            {
                _TagsCollection = value;
                OnPropertyChanged("TagsCollection");
            }
        }

        public ObservableCollection<string> TagsFound
        {
            get
            {
                return _TagsFound;
            }
            set
            {
                _TagsFound = value;
                OnPropertyChanged("TagsFound");
            }
        }


        // Property to find the tag and sorting on it
        public string TagsContaining
        {
            get
            {
                return _TagsContaining;
            }
            set
            {
                // Setting the filter does not reload; it takes effect at the next LoadTags, from
                // Browse or an IsConnectedTagsOnly change.
                _TagsContaining = value;
                OnPropertyChanged("TagsContaining");
            }
        }

        public List<List<string>> TaskListToInsert
        {
            get
            {
                return _TaskListToInsert;
            }
            set
            {
                _TaskListToInsert = value;
                OnPropertyChanged("TaskListToInsert");
            }
        }

        public DataTable TagData
        {
            get
            {
                return _TagData;
            }
            set
            {
                _TagData = value;
                OnPropertyChanged("TagData");
            }
        }

        public override string TagOrPartialTag
        {
            get
            {
                return _TagOrPartialTag;
            }
            set
            {
                _TagOrPartialTag = value;
                // Clearing the text, to null or empty, rereads tag names from the database; a
                // non-empty value is only stored.
                if (string.IsNullOrEmpty(_TagOrPartialTag))
                {
                    GetAndUpdateTags();
                }
                OnPropertyChanged("TagOrPartialTag");
            }

        }

        #endregion

        #region Constructors

        /// <summary>
        /// The collections are created first because GetAndUpdateTags clears and fills
        /// _TagsCollection. The repeat interval starts at 1.
        /// </summary>
        public AddScheduledTaskViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, ObservableCollection<SchedulerTask> currentTaskList) : base(unityContainer, eventAggregator, resourceProvider,false)
        {
            _TagsCollection = new ObservableCollection<string>();
            _SelectedTags = new ObservableCollection<string>();
            _TagsFound = new ObservableCollection<string>();
            _CurrentTaskList = currentTaskList;
            LoadSchedulerComboBoxItems();
            GetAndUpdateTags();
            UpdateSchedulerDefaultValues();
            EveryCount = 1;
            taskList = ScheduleAllActuatorTasks.GetTaskList();
        }

        #endregion

       

        #region Methods

        #region Public



        /// <summary>
        /// Rereads the "Tag" table, replaces the names in _TagsCollection, and points _TagsFound at
        /// a new copy of them. It assigns the field directly, so no TagsFound change notification
        /// is raised here.
        /// </summary>
        private void GetAndUpdateTags()
        {
            DataTable _dtTagData = Database.GetDataTable("Tag");
            if (_TagsCollection != null)
            {
                _TagsCollection.Clear();
            }

            foreach (DataRow d in _dtTagData.Rows)
            {
                _TagsCollection.Add(d["Tag"].ToString());
            }

            _TagsFound = new ObservableCollection<string>(TagsCollection);
        }

        /// <summary>
        /// Validation runs in order: empty selection, each tag known to the database, input data,
        /// then conflicts with existing tasks. Any failure shows its own message and returns before
        /// anything is written. Any exception is logged, and the dialog stays open.
        /// </summary>
        public override void Save(object parameter)
        {
            try
            {
                Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "DCMlink Trace server started");

                Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Build: " + Assembly.GetExecutingAssembly().GetName().Version.ToString());

                Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "****************OS Information****************");

                Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, GetOSInfo());

                Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, GetSystemDetails());

               
                Log.Info("Save Operation Step: 1");

                // Cleared first so that a refused or failed save leaves no rows from an earlier
                // attempt.
                _TaskListToInsert = null;
                Log.Info("Save Operation Step: 2");

                if (_SelectedTags.Count() == 0)
                {
                    Log.Info("Save Operation Step: 3");

                    VAMessageBox.Show(ResourceProvider, "res_PleaseSelectTagsMsg", "res_Scheduler", MessageIcon.InformationIcon, true);
                    return;
                }


                // The first tag that fails the check stops the whole save, and its name appears in
                // the message; no rows are written.
                foreach (string tag in _SelectedTags.ToList())
                {
                    if (!Database.CheckDuplicateTag(tag))
                    {
                        VAMessageBox.Show(ResourceProvider, string.Format(ResourceProvider.GetString("res_OpenTagBeforeScheduling"), tag), "res_Scheduler", MessageIcon.InformationIcon, true);
                        return;
                    }
                }


                Log.Info("Save Operation Step: 4");

                if (!ValidateInputData())
                {
                    Log.Info("Save Operation Step: 5");

                    return;
                }

                Log.Info("Save Operation Step: 6");

                // Besides checking conflicts, this call loads _TagData when it is missing, and the
                // key lookup below depends on that.
                if (!ValidateWithExistingTasks())
                {
                    Log.Info("Save Operation Step: 7");

                    return;
                }
                Log.Info("Save Operation Step: 8");

                string hour = GetHourData();
                Log.Info("Save Operation Step: 9");

                string day = GetDayData();
                Log.Info("Save Operation Step: 10");

                // For a Monthly frequency the month field carries the repeat interval, otherwise
                // the selected month. For example, Monthly with EveryCount 3 stores "3".
                var month = (_SelectedFrequency == (int)TaskFrequency.Monthly) ? _EveryCount.ToString() : _SelectedMonth.ToString();
                Log.Info("Save Operation Step: 11");

                // Likewise, a Weekly frequency stores the repeat interval here, otherwise the
                // selected day.
                var weeks = (_SelectedFrequency == (int)TaskFrequency.Weekly) ? _EveryCount.ToString() : _Day.ToString(); ;
                Log.Info("Save Operation Step: 12");

                var minute = _Minute.ToString();
                Log.Info("Save Operation Step: 13");
                _TaskListToInsert = new List<List<string>>();
                // Status and next run time are computed once, so every tag in this save gets
                // identical values. The time is formatted as two-digit day, short month name,
                // four-digit year and 24-hour time with milliseconds.
                var status = GetAddedStatusbyFreq().ToString();
                Log.Info("Save Operation Step: 14");
                var nextTime = String.Format("{0:dd MMM yyyy HH:mm:ss.fff}", GetNextTime(DateTime.Now));
                Log.Info("Save Operation Step: 15");
                // Rows are inserted one tag at a time, so an exception part way through leaves the
                // earlier tags' rows written.
                _SelectedTags.ToList().ForEach(tag =>
                {
                    List<string> taskDetails = new List<string>();
                    // The tag key is the first column of the first "Tag" row whose name matches.
                    // The task type is stored as the zero-based selection plus one, so index 2 is
                    // stored as "3".
                    taskDetails.Add(_TagData.Select().Where(tags => tags["Tag"].ToString() == tag).FirstOrDefault()[0].ToString());
                    taskDetails.Add((_SelectedTask + 1).ToString());
                    taskDetails.Add(status);
                    taskDetails.Add(_SelectedFrequency.ToString());
                    taskDetails.Add(nextTime);
                    taskDetails.Add(false.ToString());
                    // Values are passed to InsertTable as one positional list, so adding or
                    // reordering entries changes which value lands in which field.
                    taskDetails.Add("2");
                    taskDetails.Add(Description);
                    taskDetails.Add(month);
                    taskDetails.Add(weeks);
                    taskDetails.Add(day);
                    taskDetails.Add(hour);
                    taskDetails.Add(_Minute.ToString());
                    taskDetails.Add(Parameters);

                    Log.Info("Save Operation Step: 16");

                    Database.InsertTable("SchedulerTask", taskDetails);
                    // The tag name is appended only after the insert, so it goes into
                    // TaskListToInsert but not into the table.
                    taskDetails.Add(tag);
                    Log.Info("Save Operation Step: 17");

                    // Subscribers receive the tag key and the one-based task type for each new
                    // row.
                    _UpdateControlEvent.Publish(new WidgetInfo()
                    {
                        EventName = "OnAddNewTaskEvent",
                        ObjectInfo = taskDetails[0],
                        ObjectNode = (_SelectedTask + 1)
                    }
                    );
                    Log.Info("Save Operation Step: 18");
                    _TaskListToInsert.Add(taskDetails);
                    Log.Info("Save Operation Step: 19");

                });

                Log.Info("Save Operation Step: 20");
                // Close is raised only after every selected tag has been written and announced.
                CloseView();
                Log.Info("Save Operation Step: 21");
            }
            catch (Exception ex)
            {
                // Rows inserted before the failure remain, and the view is not closed.
                Log.ErrorException("Save::Exception occurred while Saving the Scheduler Task", ex);
            }
            
        }

        /// <summary>
        /// Get the detailed OS version details
        /// </summary>
        /// <returns></returns>
        private string GetOSInfo()
        {
            //Get Operating system information.
            OperatingSystem os = Environment.OSVersion;
            //Get version information about the os.
            Version vs = os.Version;

            //Variable to hold our return value
            string operatingSystem = string.Empty;

            // Other platform values leave the result empty, so the method returns an empty string
            // without a prefix or version.
            if (os.Platform == PlatformID.Win32Windows)
            {
                //This is a pre-NT version of Windows
                switch (vs.Minor)
                {
                    case 0:
                        operatingSystem = "95";
                        break;
                    case 10:
                        if (vs.Revision.ToString().Equals("2222A"))
                            operatingSystem = "98SE";
                        else
                            operatingSystem = "98";
                        break;
                    case 90:
                        operatingSystem = "Me";
                        break;
                    default:
                        break;
                }
            }
            else if (os.Platform == PlatformID.Win32NT)
            {
                // Major version 6 with a minor version of 2 or more is reported as "8"; unmatched
                // major versions give an empty result.
                switch (vs.Major)
                {
                    case 3:
                        operatingSystem = "NT 3.51";
                        break;
                    case 4:
                        operatingSystem = "NT 4.0";
                        break;
                    case 5:
                        if (vs.Minor == 0)
                            operatingSystem = "2000";
                        else
                            operatingSystem = "XP";
                        break;
                    case 6:
                        if (vs.Minor == 0)
                            operatingSystem = "Vista";
                        else if (vs.Minor == 1)
                            operatingSystem = "7";
                        else
                            operatingSystem = "8";
                        break;
                    default:
                        break;
                }
            }
            //Make sure we actually got something in our OS check
            if (operatingSystem != string.Empty)
            {
                //Got something.  Let's prepend "Windows" and get more info.
                operatingSystem = "Windows " + operatingSystem;
                //See if there's a service pack installed.
                if (os.ServicePack != string.Empty)
                {
                    //Append it to the OS name.
                    operatingSystem += " " + os.ServicePack;
                }
                //Append the version number.
                operatingSystem += ", Version " + Environment.OSVersion.Version.ToString();
            }
            return operatingSystem;
        }


        /// <summary>
        /// Retuns the System details
        /// </summary>
        /// <returns></returns>
        private string GetSystemDetails()
        {
            string strSystemDetails = string.Empty;
            try
            {
            // Queries WMI for Win32_OperatingSystem and formats each non-null property as "<Name =
            // value>". A string array is joined with "|" after each item, so ["a","b"] becomes
            // "<Name = a|b|>".
            ManagementObjectSearcher myOperatingSystemObject = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem");

            foreach (ManagementObject obj in myOperatingSystemObject.Get())
            {
                if (obj.Properties == null)
                    break;

                foreach (PropertyData itm in obj.Properties)
                {
                    // A property that throws while being read is skipped, so the rest of the
                    // string is still built.
                    try
                    {
                        object itm_val = obj[itm.Name];
                        if (itm_val != null)
                        {
                            if (itm_val.GetType() == typeof(string[]))
                            {
                                string strObjectValue = string.Empty;
                                string[] itmAry = (string[])itm_val;
                                foreach (string itmItem in itmAry)
                                {
                                    strObjectValue = strObjectValue + itmItem + "|";
                                }
                                strSystemDetails = strSystemDetails + "<" + itm.Name + " = " + strObjectValue + ">";
                            }
                            else
                                strSystemDetails = strSystemDetails + "<" + itm.Name + " = " + Convert.ToString(itm_val) + ">";
                        }
                    }
                    catch { }
                }
                // Only the first returned object is read.
                break;
            }
            }catch(Exception ex)
            {
                // On a query failure, the text gathered so far is returned after logging, and it
                // is empty if nothing was read.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred while reading system details", ex);
            }
            return strSystemDetails;

            
        }

        /// <summary>
        /// Returns the last system shutdown time
        /// </summary>
        /// <returns></returns>
        public static DateTime GetLastSystemShutdown()
        {
            // Reads the binary ShutdownTime value under HKEY_LOCAL_MACHINE, takes its first eight
            // bytes as a Windows file time, and converts it to local time. A missing key or value
            // surfaces as an exception to the caller.
            string keyName = @"System\CurrentControlSet\Control\Windows";
            Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName);
            string valueName = "ShutdownTime";
            return DateTime.FromFileTime(BitConverter.ToInt64((byte[])rk.GetValue(valueName), 0));
        }

        /// <summary>
        /// Returns true when the tag's actuator model supports the selected task over the tag's
        /// protocol. It sets unopenedTag to true when the tag row is missing or lacks a protocol or
        /// model, and never resets it, so callers clear it themselves. For example, task index 0 is
        /// type 1; if that actuator maps 1 to {1, 3} and the tag's protocol is 3, the result is
        /// true.
        /// </summary>
        private bool ValidateTaskToExecute(string tag, ref bool unopenedTag)
        {
            bool taskExecutable = false;
            var deviceData = Database.GetRow("Tag", "Tag", tag, "");
            if (deviceData != null && !deviceData["ProtocolType"].Equals(DBNull.Value) && !deviceData["ActuatorModel"].Equals(DBNull.Value))
            {
                string actuator = GetActuatorModel(deviceData["ActuatorModel"].ToString());
                int protocol = Convert.ToInt32(deviceData["ProtocolType"]);
                // An M2CP model with device revision "361" is looked up under its own entry,
                // "M2CP_361".
                if (actuator.Equals("M2CP") && deviceData["DeviceRevision"].ToString().Equals("361"))
                {
                    actuator = "M2CP_361";
                }
                ScheduleSingleActuatorTask singleActuatorType = taskList.Where(x => x.ActuatorName.Equals(actuator)).FirstOrDefault();
                if (singleActuatorType != null && singleActuatorType.TaskProtocolKeyVaue.ContainsKey(_SelectedTask + 1))
                {
                    List<int> protocolVersionslist = new List<int>();
                    singleActuatorType.TaskProtocolKeyVaue.TryGetValue((_SelectedTask + 1), out protocolVersionslist);
                    if (protocolVersionslist.Count > 0 && protocolVersionslist.Contains(protocol))
                    {
                        taskExecutable = true;
                    }
                }
            }
            else
            {
                unopenedTag = true;
            }
            return taskExecutable;
        }
        public string GetSchedulerTaskName(int taskIndex)
        {
            TaskTypes selTask;
            string selTaskName = string.Empty;
            // Parses the one-based number as a TaskTypes value, and the resource key is "res_"
            // followed by that value's name.
            if (Enum.TryParse(taskIndex.ToString(), out selTask))
            {
                selTaskName = ResourceProvider.GetString("res_" + selTask.ToString());
            }
            return selTaskName;
        }

        /// <summary>
        /// Returns false to block the save. Two configuration-task rules fail without a message
        /// here; applicability and duplicate checks show one. A tag with a started or running task
        /// does not fail the check; the user is instead offered to cancel that task.
        /// </summary>
        private bool ValidateWithExistingTasks()
        {
            bool result = true;
            List<string> error = new List<string>();

            // Both tables are reloaded when either one is missing, so they come from the same
            // moment.
            if(_TaskData==null || _TagData == null)
            {
                _TaskData = Database.GetDataTable("SchedulerTask");
                _TagData = Database.GetDataTable("Tag");
            }
            //Tasks that write to the transmitter's config can only be added once for each transmitter
            if (GetTaskCategory(_SelectedTask + 1).Equals(TaskCategory.Configuration) && FindConflictionOfTask(-1, _SelectedTask + 1))
            {
                return result = false;
            }

            //Configuration tasks can only be added for a single tag at a time
            if (GetTaskCategory(_SelectedTask + 1).Equals(TaskCategory.Configuration) && _SelectedTags.Count() > 1)
            {
                return result = false;
            }

            bool unopenedTag = false;
            // Every selected tag is checked before any message is shown, so one warning lists all
            // failing tags, such as "A, B".
            _SelectedTags.OfType<string>().ToList().ForEach(tag =>
            {
                if (!ValidateTaskToExecute(tag, ref unopenedTag))
                {
                    error.Add(tag);
                }
            });

            if (error.Count > 0)
            {
                var selTaskName = GetSchedulerTaskName(_SelectedTask + 1);
                var tagNames = string.Join(", ", error);
                VAMessageBox.Show(ResourceProvider, string.Format(ResourceProvider.GetString("res_ScheduledTaskNotApplicable"), tagNames, selTaskName), "res_ApplicationTitle", MessageIcon.WarningIcon, true);
                return result = false;
            }

            // Runs for every tag without stopping early, so each duplicate gets its own message.
            _SelectedTags.ToList().ForEach(tag =>
            {
                string tagKey = _TagData.Select().Where(tags => tags["Tag"].ToString() == tag).FirstOrDefault()[0].ToString();
                if (_CurrentTaskList.Any(task => task.TagKey.ToString() == tagKey &&
                (task.Status == GetStatusTextbyStatusID(TaskStatus.Started)
                || task.Status == GetStatusTextbyStatusID(TaskStatus.Running))))
                {

                    string ConfirmationMessage = string.Format(ResourceProvider.GetString("res_TaskStopMsg"), GetTaskTextbyId(_CurrentTaskList.Select(task => task.TaskTypeNO).FirstOrDefault()), tag);

                    //Publish an event and deleted existing tasks to avoid polling schedule conflicts
                    MessageBoxResult OkConfirmationResult = VAMessageBox.Show_YesNo(ResourceProvider, ConfirmationMessage, "res_Scheduler", MessageIcon.None);
                    // Answering Yes publishes a delete with Cancelled status for that tag key.
                    // Answering No leaves result unchanged, so the save can still go ahead.
                    if (_UpdateControlEvent != null && OkConfirmationResult == MessageBoxResult.Yes)
                    {
                        _UpdateControlEvent.Publish(new WidgetInfo()
                        {
                            EventName = "OnDeleteTaskEvent",
                            ObjectInfo = tagKey,
                            ObjectNode = TaskStatus.Cancelled
                        });
                    }

                }
                else if (_TaskData.Select().Any(task => task["TagKey"].ToString() == tagKey &&
                    task["TaskType"].ToString() == (_SelectedTask + 1).ToString()))
                {
                    string taskIsAlreadyAdded = string.Format(ResourceProvider.GetString("res_TaskAlreadyAddedMsg"), GetTaskTextbyId((_SelectedTask + 1)), tag);
                    VAMessageBox.Show_OkHelp(ResourceProvider, taskIsAlreadyAdded, "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                    result = false;
                }
            });
            return result;

        }

        /// <summary>
        /// Closes without writing anything or checking the selection.
        /// </summary>
        public override void Cancel(object parameter)
        {
            CloseView();
        }



        /// <summary>
        /// Takes the list of selected items; null input or input that is not IEnumerable does
        /// nothing, and items that are not strings are skipped. Each tag goes into one of three
        /// groups: supported tags are added once, tags with no usable database record go to
        /// notApplicableModelList, and the rest go to validatedModelList. Each group gets its own
        /// warning after the loop.
        /// </summary>
        public override void Add(object parameter)
        {
            List<string> validatedModelList = new List<string>();
            List<string> notApplicableModelList = new List<string>();
            bool unopenedTag = false;
            if (parameter == null)
                return;
            var _list = parameter as IEnumerable;
            if (_list != null)
            {
                foreach (string item in _list.OfType<string>().ToList())
                {
                    // Reset for every item because ValidateTaskToExecute only ever sets the flag
                    // to true.
                    unopenedTag = false;
                    if (ValidateTaskToExecute(item, ref unopenedTag))
                    {
                        if (SelectedTags.Count > 0)
                        {
                            if (SelectedTags.Any(tag => (tag == item)) == false)
                            {
                                SelectedTags.Add(item);
                            }
                        }
                        else
                        {
                            SelectedTags.Add(item);
                        }
                    }
                    else if(unopenedTag)
                    {
                        notApplicableModelList.Add(item);
                    }
                    else
                    {
                        validatedModelList.Add(item);
                    }
                }
                if (validatedModelList.Count > 0)
                {
                    var selTaskName = GetSchedulerTaskName(_SelectedTask + 1);

                    var tagNames = string.Join(", ", validatedModelList);
                    // This warning names the unsupported tags and the task, while the one below
                    // uses a fixed text.
                    VAMessageBox.Show(ResourceProvider, string.Format(ResourceProvider.GetString("res_ScheduledTaskNotApplicable"), tagNames, selTaskName), "res_ApplicationTitle", MessageIcon.WarningIcon, true);
                }

                if(notApplicableModelList.Count > 0)
                {
                    var selTaskName = GetSchedulerTaskName(_SelectedTask + 1);
                    var tagNames = string.Join(", ", notApplicableModelList);
                    VAMessageBox.Show(ResourceProvider, ResourceProvider.GetString("res_ScheduledTaskNotApplicableForNewTag"), "res_ApplicationTitle", MessageIcon.WarningIcon, true);
                }
            }
        }

        /// <summary>
        /// Removes each given string from SelectedTags; names not in the list are ignored.
        /// </summary>
        public override void Remove(object parameter)
        {
            if (parameter == null)
                return;
            var _list = parameter as IEnumerable;
            if (_list != null)
            {
                foreach (string item in _list.OfType<string>().ToList())
                {
                    SelectedTags.Remove(item);
                }
            }
        }

        /// <summary>
        /// Works on SelectedDatabaseTag and does nothing when it is empty or whitespace. A matching
        /// row's first column is parsed as the id, giving 0 if it does not parse, and a TagInfoView
        /// is built with that id and disposed at once. An unknown tag shows the new-tag warning.
        /// </summary>
        public override void RemoveAll(object parameter)
        {
            int id;
            if (!string.IsNullOrWhiteSpace(_SelectedDatabaseTag))
            {
                if (_TagData == null)
                {
                    _TagData = Database.GetDataTable("Tag");
                }

                var tag = _TagData.Select().Where(tags => tags["Tag"].ToString() == _SelectedDatabaseTag).FirstOrDefault();
                if (tag != null)
                {
                    int.TryParse(tag[0].ToString(), out id);
                    TagInfoView tagInfoView = new TagInfoView(UnityContainer, EventAggregator, ResourceProvider, id);
                    tagInfoView.Dispose();
                }
                else
                {
                    VAMessageBox.Show(ResourceProvider, ResourceProvider.GetString("res_ScheduledTaskNotApplicableForNewTag"), "res_ApplicationTitle", MessageIcon.WarningIcon, true);
                }
            }
        }

        public override void Browse(object parameter)
        {
            // Reruns LoadTags so the current filter text is applied.
            LoadTags();
        }

        #endregion





        #region Private


        /// <summary>
        /// Private method to execute the OnClose event
        /// </summary>
        private void CloseView()
        {
            // Does nothing when no handler is attached, for example after Dispose has cleared
            // Close.
            if (Close != null)
            {
                Close();
            }
        }

        /// <summary>
        /// Public method to load the tags for the task
        /// </summary>
        public void LoadTags()
        {
            // In connected mode TagsFound is cleared in place and filled with the DeviceTag of
            // each polled device; a filter then swaps in a new filtered, sorted collection.
            // Otherwise a new collection is built from TagsCollection. Matching is a lowercase
            // substring test, so "pt" matches both "PT-101" and "Apt2". Results are sorted only
            // when a filter applies.
            if (IsConnectedTagsOnly)
            {
                TagsFound.Clear();
                foreach (DeviceIdentity deviceIdentity in GetPolledDeviceList())
                {
                    TagsFound.Add(deviceIdentity.DeviceTag);
                }

                if (!(string.IsNullOrWhiteSpace(_TagsContaining)))
                {
                    TagsFound = new ObservableCollection<string>(TagsFound.Where(T => T.ToLower().Contains(_TagsContaining.ToLower())).OrderBy(t => t));
                }
            }
            else
            {
                if (!(string.IsNullOrWhiteSpace(_TagsContaining)))
                {
                    TagsFound = new ObservableCollection<string>(TagsCollection.Where(T => T.ToLower().Contains(_TagsContaining.ToLower())).OrderBy(t => t));
                }
                else
                {
                    TagsFound = new ObservableCollection<string>(TagsCollection);
                }
            }
        }
        #endregion
        #endregion

        #region IDisposale Members
        /// <summary>
        /// Clears and releases the tag and task collections, disposes both tables, and detaches
        /// Close handlers before the base class disposes its own state.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (TagsCollection != null)
                {
                    TagsCollection.Clear();
                    TagsCollection = null;
                }

                if (_SelectedTags != null)
                {
                    _SelectedTags.Clear();
                    _SelectedTags = null;
                }
                if (_TaskListToInsert != null)
                {
                    _TaskListToInsert.Clear();
                    _TaskListToInsert = null;
                }

                if (_TaskData != null)
                {
                    _TaskData.Dispose();
                    _TaskData = null;
                }

               
                if (_TagData != null)
                {
                    _TagData.Dispose();
                    _TagData = null;
                }
                Close = null;

            }
            base.Dispose(isDisposable);

        }
        #endregion
    }
}
