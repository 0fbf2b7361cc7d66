/*
 * Backs a scheduler task properties dialog that works in one of two modes, chosen when it is
 * built. For a history entry it reads one SchedulerHistory row into read-only detail strings.
 * Otherwise it loads the task's SchedulerTask row into the schedule and retry fields. Saving in
 * edit mode validates the input, checks configuration conflicts, writes the row back with a
 * computed next run time and status, and then publishes OnUpdateTaskEvent on the shared update
 * event. Status refresh events arriving on that same event turn editing on or off, and closing
 * raises Close before disposing, which clears Close's handlers.
 */
using DPI.Common;
using DPI.Data;
using DPI.Hart.Properties;
using DPI.Localization;
using DPI.MySql.DALModels;
using DPI.UI;
using DPI.UIMessageManager.VAMessageBoxManager;
using Microsoft.Practices.Composite.Events;
using System;
using System.Data;
using System.Collections.ObjectModel;
using System.Windows;
using PRINENOR.Controls.Events;
using VA.DPIEnums;

namespace PRINENOR.Controls.ViewModels
{
    public class PropertiesViewModel : TaskSchedulerViewModel
    {
        private int _TagKey;
        private int _TaskType;
        /// <summary>
        /// Numeric task status: in history mode it holds the run's stored status, and in edit mode
        /// SaveChanges computes it and writes it to the database.
        /// </summary>
        private int _StatusId;
        /// <summary>
        /// Frequency as loaded from the task row; SaveChanges compares it with the selected
        /// frequency to choose between an edited status and an added status.
        /// </summary>
        private int _OldFrequency;
        private bool _IsHistory;
        private bool _IsRetryForever;
        private bool _IsTaskEnabled;
        private byte _SelectedIndex;
        private DateTime _TaskDateTime = DateTime.Now;
        /// <summary>
        /// Starts at 2 and keeps that value when UpdateScheduleAndRetryTab finds no task row to
        /// load.
        /// </summary>
        private byte _MinutesToRetry = 2;
        private string _TaskDescription = string.Empty;
        private string _TaskParameters = string.Empty;
        private bool _IsEnabled = true;
        private string _Date = string.Empty;
        private string _Source = string.Empty;
        private string _Time = string.Empty;
        private string _Category = string.Empty;
        private string _Type = string.Empty;
        private string _EventId = string.Empty;
        private string _User = string.Empty;
        private string _Status = string.Empty;
        private bool _IsRefreshTask;

        public override event OnClosedDelegate Close;

        public bool IsHistory
        {
            get
            {
                return _IsHistory;
            }
            set
            {
                _IsHistory = value;
                OnPropertyChanged("IsHistory");
            }
        }

        public bool IsRetryForever
        {
            get
            {
                return _IsRetryForever;
            }
            set
            {
                _IsRetryForever = value;
                OnPropertyChanged("IsRetryForever");
            }
        }

        public bool IsTaskEnabled
        {
            get
            {
                return _IsTaskEnabled;
            }
            set
            {
                _IsTaskEnabled = value;
                OnPropertyChanged("IsTaskEnabled");
            }
        }

        public byte MinutesToRetry
        {
            get
            {
                return _MinutesToRetry;
            }
            set
            {
                _MinutesToRetry = value;
                // Values above 20 are clamped by setting the property again: for 35 the field
                // briefly holds 35, the nested set stores 20 and shows the range message, and
                // PropertyChanged fires twice.
                if (value > 20)
                {
                    MinutesToRetry = 20;
                    VAMessageBox.Show(ResourceProvider, "res_PleaseEnterValueBetween0and20", "res_Scheduler");
                }
                OnPropertyChanged("MinutesToRetry");
            }
        }

        public byte SelectedIndex
        {
            get
            {
                return _SelectedIndex;
            }
            set
            {
                _SelectedIndex = value;
                OnPropertyChanged("SelectedIndex");
            }
        }

        public string TaskDescription
        {
            get
            {
                return _TaskDescription;
            }
            set
            {
                _TaskDescription = value;
                OnPropertyChanged("TaskDescription");
            }
        }

        public string TaskParameters
        {
            get
            {
                return _TaskParameters;
            }
            set
            {
                _TaskParameters = value;
                OnPropertyChanged("TaskParameters");
            }
        }

        public bool IsEnabled
        {
            get
            {
                return _IsEnabled;
            }
            set
            {
                _IsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        public string Date
        {
            get
            {
                return _Date;
            }
            set
            {
                _Date = value;
                OnPropertyChanged("Date");
            }
        }

        public string Source
        {
            get
            {
                return _Source;
            }
            set
            {
                _Source = value;
                OnPropertyChanged("Source");
            }
        }

        public string Time
        {
            get
            {
                return _Time;
            }
            set
            {
                _Time = value;
                OnPropertyChanged("Time");
            }
        }

        public string Category
        {
            get
            {
                return _Category;
            }
            set
            {
                _Category = value;
                OnPropertyChanged("Category");
            }
        }

        public string Type
        {
            get
            {
                return _Type;
            }
            set
            {
                _Type = value;
                OnPropertyChanged("Type");
            }
        }

        public string EventId
        {
            get
            {
                return _EventId;
            }
            set
            {
                _EventId = value;
                // A stored event id of "0" is shown as blank; the nested set raises its own change
                // notification before the outer one.
                if(value == "0")
                {
                    EventId = string.Empty;
                }
                OnPropertyChanged("EventId");
            }
        }

        public string User
        {
            get
            {
                return _User;
            }
            set
            {
                _User = value;
                OnPropertyChanged("User");
            }
        }

        public string Status
        {
            get
            {
                return _Status;
            }
            set
            {
                _Status = value;
                OnPropertyChanged("Status");
            }
        }

        public bool IsRefreshTask
        {
            get
            {
                return _IsRefreshTask;
            }
            set
            {
                _IsRefreshTask = value;
                OnPropertyChanged("IsRefreshTask");
            }
        }
        /// <summary>
        /// Loads the tag first, then fills either the history details or the scheduler combo items,
        /// their defaults and the stored task values, in that order, so the stored values override
        /// the defaults.
        /// </summary>
        public PropertiesViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, int tagKey,
            int taskType , bool isHistory, DateTime taskDateTime, ObservableCollection<SchedulerTask> currentTaskList, 
            bool isTaskRunning = false):
            base(unityContainer, eventAggregator, resourceProvider, false)
        {
            // Subscribes to the base class's update event so that status refreshes for this task
            // reach UpdateEvent.
            if (_UpdateControlEvent != null)
            {
                _UpdateControlEvent.Subscribe(UpdateEvent);
            }
            _IsHistory = isHistory;
            // A task that is already running opens with both the dialog and the task fields turned
            // off.
            _IsEnabled = _IsTaskEnabled = !isTaskRunning;
             _TagKey = tagKey;
            _TaskType = taskType;
            _TaskDateTime = taskDateTime;
            LoadTagInformation(tagKey);
            _CurrentTaskList = currentTaskList;
            if (_IsHistory)
            {
                UpdateDetailsTab();
            }
            else
            {
                LoadSchedulerComboBoxItems();
                UpdateSchedulerDefaultValues();
                UpdateScheduleAndRetryTab();
            }
        }

        public override void Cancel(object parameter)
        {
            CloseView();
        }

        /// <summary>
        /// Saves but keeps the dialog open; a failed validation or a conflict simply leaves the
        /// data as it is.
        /// </summary>
        public override void Add(object parameter)
        {
           SaveChanges();
        }

        public override void Save(object parameter)
        {
            // In edit mode the dialog closes only after a successful save. A history view has
            // nothing to write, so it just marks itself saved and closes.
            if (!_IsHistory)
            {
                if (SaveChanges())
                {
                    CloseView();
                }
            }
            else
            {
                IsSaved = true;
                CloseView();
            }
        }

        /// <summary>
        /// Close is raised before Dispose because Dispose sets Close to null, which would drop the
        /// handlers.
        /// </summary>
        private void CloseView()
        {
            if (Close != null)
            {
                Close();
            }
            Dispose();
        }

        private void UpdateDetailsTab()
        {
            try
            {
                // Matches the history row by task type and by a timestamp formatted to the
                // millisecond, so _TaskDateTime must equal the stored TimeStamp exactly.
                string query = string.Format("select T.Tag,H.* from {0} H join {1} T on T.TagKey=H.TagKey where {2} ='{3}' and {4}='{5}'",
                        "SchedulerHistory", "Tag", "TaskType", _TaskType, "TimeStamp",
                        string.Format("{0:dd MMM yyyy HH:mm:ss.fff}", _TaskDateTime));
                // When no row matches, Rows[0] throws; the catch logs the error and the detail
                // fields keep their empty defaults.
                DataRow dRow = Database.GetDataTablebyQuery(query).Rows[0];
                Date = Convert.ToDateTime(dRow["TimeStamp"]).ToString("dd/MM/yyyy");
                Time = Convert.ToDateTime(dRow["TimeStamp"]).ToString("HH:mm:ss");
                Source = GetSourceName(dRow["EventSource"]);
                Category = GetCategoryTextbyID(dRow["EventCategory"]);
                // The result text comes from the run's Status: Successful (0) is shown as passed,
                // as the history entry's success column records it, and any other status as failed.
                Type = Convert.ToInt32(dRow["Status"]) != (int)TaskStatus.Successful ? ResourceProvider.GetString("res_Failed") : ResourceProvider.GetString("res_Passed");
                EventId = dRow["EventId"].ToString();
                User = dRow["UserId"].ToString();
                TaskDescription = dRow["EventDescription"].ToString();
                _StatusId = Convert.ToInt32(dRow["Status"]);
                // The status text also needs the tag name, which this row supplies through the
                // join with Tag.
                Status = GetStatusTextbyStatusID(dRow["Status"], dRow["Tag"].ToString());
            }
            catch (Exception ex)
            {
                DPI.Log.Error("PropertiesViewModel:: UpdateDetailsTab() : Error while updating details tab : " + ex.Message);
            }
        }

        /// <summary>
        /// Maps category 0 to Diagnostic, 1 to Configuration and 2 to System. Any other number, and
        /// any value that does not parse as an integer, gives an empty string.
        /// </summary>
        private string GetCategoryTextbyID(object category)
        {
            int i;
            string result = string.Empty;
            if (!int.TryParse(Convert.ToString(category), out i))
                return result;
            switch (i)
            {
                case 1:
                    result = ResourceProvider.GetString("res_Configuration");
                    break;
                case 0:
                    result = ResourceProvider.GetString("res_Diagnostic");
                    break;
                case 2:
                    result = ResourceProvider.GetString("res_System");
                    break;
                default:
                    result = string.Empty;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Doubles single quotes so the text fits inside a quoted SQL literal, for example "it's"
        /// becomes "it''s"; null is passed through unchanged.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns false only when validation fails or a configuration task conflicts with another
        /// one; otherwise it writes the row, publishes the update and returns true.
        /// </summary>
        private bool SaveChanges()
        {
            bool isSave = true;
            if (!ValidateInputData())
                return false;

            // The conflict check runs only for tasks in the Configuration category.
            if (GetTaskCategory(_TaskType) == TaskCategory.Configuration)
                if (FindConflictionOfTask(_TagKey, _TaskType))
                    return false;

            string hour = GetHourData();
            string day = GetDayData();
            // The Month and Week columns are shared: Monthly stores the every-count in Month and
            // Weekly stores it in Week, while every other frequency stores the selected month and
            // day.
            string month = _SelectedFrequency == (int)TaskFrequency.Monthly ? _EveryCount.ToString() : _SelectedMonth.ToString();
            string weekDay = _SelectedFrequency == (int)TaskFrequency.Weekly ? _EveryCount.ToString() : _Day.ToString();
            string minute = _Minute.ToString();

            // When the frequency is unchanged the edited status is used, and the added status
            // otherwise.
            _StatusId = _OldFrequency == _SelectedFrequency ? GetEditedStatusbyFreq() : GetAddedStatusbyFreq();

            // The next run time is computed from the current time when saving, not from the time
            // the dialog was opened.
            DateTime nextTime = GetNextTime(DateTime.Now);

            // Placeholders 27 and 28 place Parameters after the other SET columns, before the
            // WHERE clause, which selects the single task by TagKey and TaskType.
            string query = string.Format("UPDATE {0} SET {1}='{2}',{3}='{4}',{5}='{6}',{7}='{8}',{9}='{10}',{11}='{12}',{13}='{14}',{15}='{16}'," +
                "{17}='{18}',{19}='{20}',{21}='{22}',{27}='{28}' where {23}={24} and {25}={26}",
                "SchedulerTask", "Day", day, "Description", EscapeSqlText(_TaskDescription), "Hours", hour,
                "Minutes", minute, "Month", month, "NextTime",
                string.Format("{0:dd MMM yyyy HH:mm:ss.fff}", nextTime),
                "NumberOfMinutesToRetry", _MinutesToRetry, "RetryForever", _IsRetryForever,
                "SchedulerFrequency", _SelectedFrequency, "Status", _StatusId,
                "Week", weekDay, "TagKey", _TagKey, "TaskType", _TaskType,
                "Parameters", EscapeSqlText(_TaskParameters));
            Database.ExecuteQuery(query, "~");

            // Listeners receive the values just saved, with the status and frequency already
            // turned into display text.
            _UpdateControlEvent.Publish(new WidgetInfo()
            {
                EventName = "OnUpdateTaskEvent",
                ObjectNode = new SchedulerTask()
                {
                    TagKey = _TagKey,
                    TaskTypeNO = _TaskType,
                    TaskDateTime = nextTime,
                    Description = TaskDescription,
                    IsRetryForever = _IsRetryForever,
                    MinutesToRetry = _MinutesToRetry,
                    Status = GetStatusTextbyStatusID(_StatusId, TagName),
                    Frequency = GetFrequencyTextbyID(_SelectedFrequency)
                }
            });
            IsSaved = true;
            AuditLogEntry("Scheduler changes saved successfully", EventCategories.Configuration);
            IsRefreshTask = true;
            return isSave;
        }

        /// <summary>
        /// Maps the selected frequency to a TaskStatus: Daily gives WaitingToRunOnceTime, Weekly
        /// gives WaitingToRunDaily, Monthly gives WaitingButToRunWeekly and Yearly gives
        /// WaitingButToRunMonthly. Any other frequency falls through to WaitingButToRunAnnualy.
        /// </summary>
        private int GetEditedStatusbyFreq()
        {
            if (_SelectedFrequency == (int)TaskFrequency.Daily)
            {
                return (int)TaskStatus.WaitingToRunOnceTime;
            }
            else if (_SelectedFrequency == (int)TaskFrequency.Weekly)
            {
                return (int)TaskStatus.WaitingToRunDaily;
            }
            else if (_SelectedFrequency == (int)TaskFrequency.Monthly)
            {
                return (int)TaskStatus.WaitingButToRunWeekly;
            }
            else if (_SelectedFrequency == (int)TaskFrequency.Yearly)
            {
                return (int)TaskStatus.WaitingButToRunMonthly;
            }
            return (int)TaskStatus.WaitingButToRunAnnualy;
        }

        private void UpdateScheduleAndRetryTab()
        {
            DataRow dRow = Database.GetRow("SchedulerTask", "TagKey", _TagKey,
                 string.Format("{0} ='{1}'", "TaskType", _TaskType));

            // An empty first column means no task row was found, so the defaults from
            // UpdateSchedulerDefaultValues remain.
            if (dRow[0] == DBNull.Value)
            {
                return;
            }
            IsRetryForever = Convert.ToBoolean(dRow["RetryForever"]);
            // Goes through the property setter, so a stored value above 20 is clamped and triggers
            // the range message.
            MinutesToRetry = Convert.ToByte(dRow["NumberOfMinutesToRetry"]);
            TaskDescription = dRow["Description"].ToString();
            TaskParameters = dRow["Parameters"] == null ? string.Empty : dRow["Parameters"].ToString();
            // Kept so that SaveChanges can tell whether the user changed the frequency.
            _OldFrequency = Convert.ToInt16(dRow["SchedulerFrequency"]);
            UpdateScheduleTab(dRow);
        }

        private string GetSourceName(object sourceId)
        {
            int i;
            string result = string.Empty;
            if (!int.TryParse(Convert.ToString(sourceId), out i))
                return result;

            // Only the DCMLinkExecutable source has a display name; every other source id shows as
            // empty.
            if(i == (int)TaskEventSource.DCMLinkExecutable)
            {
                result = ResourceProvider.GetString("res_DCMlinkEXE");
            }
            else
            {
                result = string.Empty;
            }
            return result;
        }

        /// <summary>
        /// Reacts only to OnTaskStatusRefreshEvent whose payload is a SchedulerTask, and only while
        /// a ResourceProvider is available.
        /// </summary>
        public override void UpdateEvent(WidgetInfo widgetInfo)
        {
            if (widgetInfo == null)
                return;

            if (widgetInfo.EventName == "OnTaskStatusRefreshEvent")
            {
                if (ResourceProvider != null)
                {
                    SchedulerTask task = widgetInfo.ObjectNode as SchedulerTask;
                    if (task != null)
                    {
                        // The Started test applies only to this tag and task type, but a Queued
                        // status on any task also turns editing off; any other status turns it
                        // back on.
                        if ((task.TagKey == _TagKey && task.TaskTypeNO == _TaskType && task.Status == GetStatusTextbyStatusID((int)TaskStatus.Started)) ||
                            task.Status == GetStatusTextbyStatusID((int)TaskStatus.Queued))
                        {
                            IsTaskEnabled = false;
                            return;
                        }
                        IsTaskEnabled = true;
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clearing Close drops the handler references held by this view model before the
                // base class disposes.
                Close = null;
            }
            base.Dispose(disposing);
        }
    }
}
