/*
 * Backs the scheduler window, which shows the current scheduled tasks on tab 0 and the run history
 * on tab 1, and lets the user add, inspect, edit and delete tasks. Tasks are kept both in
 * _CurrentTaskList and in the SchedulerTask database table. Deletes and parameter edits update
 * both and publish a WidgetInfo on _UpdateControlEvent, while UpdateEvent applies status and time
 * changes that arrive on that event. The scheduler on/off flag is stored in the preference
 * SchedulerSetting and announced through StatusUpdateEvent. Only an instance built with
 * isLoadingofTaskRequired loads the lists and the flag. The protected validation, conflict and
 * hour/day encoding helpers work on schedule fields such as _Hour, _Minute, _Day and
 * _SelectedFrequency.
 */
#region USING DIRECTIVES

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;

using Microsoft.Practices.Composite.Events;
using Microsoft.Win32;

using PRINENOR.Controls.Events;
using PRINENOR.Controls.Properties;
using PRINENOR.Controls.Reports;
using PRINENOR.Controls.Views;
using System.Data;
using System.Linq;
using PRINENOR.Controls.Models;
using SOLRELIO.Localization;
using System.ComponentModel;
using SOLRELIO.UI;
using SOLRELIO.Data;

#endregion
namespace PRINENOR.Controls.ViewModels
{
    #region TaskSchedulerViewModel
    /// <summary>
    /// ViewModel class for the task scheduler view.
    /// </summary>
    public class TaskSchedulerViewModel : BaseViewModel
    {
        #region Variables
        protected DataTable _TaskData;
        /// <summary>
        /// Set from the constructor flag. Dispose reads it to decide whether to clear and drop
        /// _CurrentTaskList, so only an instance that loaded the tasks releases them.
        /// </summary>
        protected bool _IsLoadingRequired;
        /// <summary>
        /// 0 selects the current-tasks tab and 1 the history tab, which is how Browse and
        /// HandleAddTaskButtonVisibility read it.
        /// </summary>
        int _SelectedTabIndex;
        ObservableCollection<SchedulerTask> _HistoryTaskList;
        SchedulerTask _SelectedCurrentTask;
        protected SchedulerTask _SelectedHistoryTask;
        /// <summary>
        /// Backing field that Add and SaveSchedulerSetting read directly. Assigning the field
        /// bypasses the preference save that the property setter performs.
        /// </summary>
        bool _IsSchedulerEnabled;
        bool _IsAddButtonEnabled;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the Selected Tab Index.
        /// </summary>
        public int SelectedTabIndex
        {
            get
            {
                return _SelectedTabIndex;
            }
            set
            {
                // The Add button depends on the tab, so it is recomputed on every tab change;
                // moving to the history tab (1) disables it.
                _SelectedTabIndex = value;
                HandleAddTaskButtonVisibility();
                OnPropertyChanged("SelectedTabIndex");
            }
        }
        /// <summary>
        /// Gets or sets the History Task List.
        /// </summary>
        public ObservableCollection<SchedulerTask> HistoryTaskList
        {
            get
            {
                return _HistoryTaskList;
            }
            set
            {
                _HistoryTaskList = value;
                OnPropertyChanged("HistoryTaskList");
            }
        }
        /// <summary>
        /// Gets or sets the selected Current TaskSchedulerItem.
        /// </summary>
        public SchedulerTask SelectedCurrentTask
        {
            get
            {
                return _SelectedCurrentTask;
            }
            set
            {
                _SelectedCurrentTask = value;
                OnPropertyChanged("SelectedCurrentTask");
            }
        }

        /// <summary>
        /// Gets or sets the selected History SchedulerItem.
        /// </summary>
        public SchedulerTask SelectedHistoryTask
        {
            get
            {
                return _SelectedHistoryTask;
            }
            set
            {
                _SelectedHistoryTask = value;
                OnPropertyChanged("SelectedHistoryTask");
            }
        }

        /// <summary>
        /// Gets or sets the property value that enables schduler.
        /// </summary>
        public bool IsSchedulerEnabled
        {
            get { return _IsSchedulerEnabled; }
            // Every assignment, even of an unchanged value and including the one in the
            // constructor, saves the preference and publishes the scheduler status through
            // SaveSchedulerSetting.
            set { _IsSchedulerEnabled = value; SaveSchedulerSetting(); OnPropertyChanged("IsSchedulerEnabled"); }
        }

        /// <summary>
        /// Gets or sets the property value that enables ADD button.
        /// </summary>
        public bool IsAddButtonEnabled
        {
            get { return _IsAddButtonEnabled; }
            set { _IsAddButtonEnabled = value; OnPropertyChanged("IsAddButtonEnabled"); }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the TaskSchedulerViewModel class.
        /// </summary>
        /// <param name="unityContainer">The container.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="resourceProvider">The resource provider.</param>
        /// <param name="isLoadingofTaskRequired">Whether the tasks are loaded.</param>
        public TaskSchedulerViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, bool isLoadingofTaskRequired = false)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            // Subscribed so UpdateEvent receives the WidgetInfo messages on this event, including
            // the ones this class publishes itself.
            if (_UpdateControlEvent != null)
            {
                _UpdateControlEvent.Subscribe(UpdateEvent);
            }
            _StatusUpdateEvent = EventAggregator.GetEvent<StatusUpdateEvent>();
            _HistoryTaskList = new ObservableCollection<SchedulerTask>();
            _IsLoadingRequired = isLoadingofTaskRequired;
            // Current tasks are loaded before IsSchedulerEnabled is assigned, because its setter
            // calls SaveSchedulerSetting, which reads _CurrentTaskList to choose the published
            // status and to reschedule overdue tasks. With no preference or no SchedulerSetting
            // the scheduler starts disabled.
            if (isLoadingofTaskRequired)
            {
                LoadCurrentSchedulerTasks();
                LoadHistoryTask();
                IsSchedulerEnabled = Preference != null && Preference.SchedulerSetting != null ? Preference.SchedulerSetting.EnableScheduler : false;
                HandleAddTaskButtonVisibility();
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Opens the properties view for the selected task.
        /// </summary>
        /// <param name="parameter">Object (View model)</param>
        public override void Browse(object parameter)
        {
            // On tab 0 the current selection is used, and on any other tab the history selection.
            // The third argument is true only on the history tab. The last is true for history
            // tasks, and for current tasks whose status text equals that of Running or
            // RetryRunning.
            PropertiesView propertiesView = new PropertiesView(this.UnityContainer, EventAggregator, ResourceProvider,
                SelectedTabIndex == 0 ? SelectedCurrentTask.TagKey : SelectedHistoryTask.TagKey, SelectedTabIndex == 0 ? SelectedCurrentTask.TaskTypeNO : SelectedHistoryTask.TaskTypeNO,
                SelectedTabIndex == 1, SelectedTabIndex == 0 ? SelectedCurrentTask.TaskDateTime : SelectedHistoryTask.TaskDateTime, _CurrentTaskList,
                SelectedTabIndex == 0 ? (SelectedCurrentTask.Status == GetStatusTextbyStatusID(TaskStatus.Running) || SelectedCurrentTask.Status == GetStatusTextbyStatusID(TaskStatus.RetryRunning)) : true);
            // Only for a current task whose properties view model reports IsRefreshTask is the row
            // re-read from SchedulerTask by TagKey and TaskType. Its description, parameters,
            // frequency, next time and status are then copied onto the same SchedulerTask object.
            if (SelectedTabIndex == 0 && propertiesView.ViewModel.IsRefreshTask && _SelectedCurrentTask != null)
            {
                DataRow updatedRecord = this.Database.GetRow(TaskClass.SchedulerTask.ToString(), "TagKey", _SelectedCurrentTask.TagKey, string.Format("{0} ='{1}'", "TaskType", _SelectedCurrentTask.TaskTypeNO));
                SelectedCurrentTask.Description = Convert.ToString(updatedRecord["Description"]) ?? string.Empty;
                SelectedCurrentTask.Parameters = Convert.ToString(updatedRecord["Parameters"]) ?? string.Empty;
                SelectedCurrentTask.Frequency = GetFrequencyTextbyID(updatedRecord["SchedulerFrequency"]);
                SelectedCurrentTask.TaskDateTime = Convert.ToDateTime(updatedRecord["NextTime"]);
                SelectedCurrentTask.Status = GetStatusTextbyStatusID(updatedRecord["Status"], SelectedCurrentTask.Tag);
            }
            // The view is disposed in every case, after IsRefreshTask has been read.
            propertiesView.Dispose();
            propertiesView = null;
        }

        /// <summary>
        /// Adds new scheduled tasks.
        /// </summary>
        /// <param name="parameter">Object (View model)</param>
        public override void Add(object parameter)
        {
            // Holds the Parameters UPDATE built for each ExtractDeviceInfo task below.
            string script = string.Empty;
            AddScheduledTaskView addScheduledTaskView = new AddScheduledTaskView(this.UnityContainer, EventAggregator, ResourceProvider, this._CurrentTaskList);
            // Nothing changes unless the add dialog returned at least one row. Each row is read by
            // index: 0 TagKey, 1 task type, 2 status, 3 frequency, 4 next time, 7 description and
            // 14 the tag text.
            if (addScheduledTaskView.ViewModel != null && addScheduledTaskView.ViewModel.TaskListToInsert != null && addScheduledTaskView.ViewModel.TaskListToInsert.Count > 0)
            {
                // Adding to a disabled scheduler asks once whether to enable it. Answering No
                // still adds the tasks.
                if (!_IsSchedulerEnabled)
                {
                    if ((VAMessageBox.Show_YesNo(ResourceProvider, "res_EnableScheduledTaskConfirmMsg", "res_ApplicationTitle", PRINENOR.Controls.MessageIcon.StopIcon) == System.Windows.MessageBoxResult.Yes))
                    {
                        IsSchedulerEnabled = true;
                    }
                }
                // The count is checked before the new tasks are appended, so the enable status is
                // published only when the list goes from empty to non-empty with the scheduler on.
                // If the user has just enabled it above, SaveSchedulerSetting already published
                // false because the list was still empty, and this publish follows it.
                if (_IsSchedulerEnabled && _CurrentTaskList.Count == 0 && addScheduledTaskView.ViewModel.TaskListToInsert.Count > 0)
                {
                    _StatusUpdateEvent.Publish(new StatusInfo() { Type = EventType.EnableScheduler, Value = true.ToString() });
                }
                addScheduledTaskView.ViewModel.TaskListToInsert.ForEach(task =>
                {
                    string location = string.Empty;
                    bool isDeviceInfo = false;
                    bool isDeviceInfodotHART = false;
                    bool isDeviceInfoRTSACP = false;
                    // Only ExtractDeviceInfo tasks get an output file path. For every other type
                    // location stays empty and becomes the task's Parameters.
                    if (Convert.ToInt16(task[1]) == Convert.ToInt16(TaskTypes.ExtractDeviceInfo))
                    {

                        DateTime nextTime = Convert.ToDateTime(task[4]);
                        // The time stamp uses only underscores and letters as separators, so it
                        // can go into a file name and keeps repeated exports of the same tag
                        // apart.
                        string dateTime = DateTime.Now.ToString("dd_MMM_yyyy__HH_mm_ss");
                        SaveFileDialog saveFileDialog = new SaveFileDialog();
                        saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

                        // The tag row is found in the dialog's TagData by TagKey. Its
                        // ActuatorModel and ProtocolType codes pick the file extension.
                        DataRow[] tagrow = addScheduledTaskView.ViewModel.TagData.Select("TagKey =" + task[0]);

                        // The first matching branch wins. Model 9 on either EtherNetIP protocol
                        // gives .xte, models 10 to 13 on EtherNetIP give .icon3, models 9 to 11 on
                        // HART give .hart, and model 8 on any protocol other than None gives .rts.
                        // For example, model 10 on HART skips the .icon3 branch and gets .hart.
                        if (tagrow != null && tagrow.Count() > 0)
                        {
                            if (Convert.ToInt32(tagrow[0]["ActuatorModel"]) == 9 && ((Convert.ToInt32(tagrow[0]["ProtocolType"]) == (int)ProtocolTypes.EtherNetIP24) || Convert.ToInt32(tagrow[0]["ProtocolType"]) == (int)ProtocolTypes.EtherNetIP40)) // Logix Sentry2
                            {
                                saveFileDialog.FileName = (CleanFileName(Convert.ToString(task[14]) + "_ExtractConfig_" + dateTime + ".xte"));
                                saveFileDialog.DefaultExt = ".xte";
                                saveFileDialog.Title = "File name for the Tag: " + Convert.ToString(task[14]);
                                saveFileDialog.Filter = "Device Information" + "(*.xte)|*.xte";
                                isDeviceInfo = true;
                            }
                            else if ((Convert.ToInt32(tagrow[0]["ActuatorModel"]) == 10 || Convert.ToInt32(tagrow[0]["ActuatorModel"]) == 11 || Convert.ToInt32(tagrow[0]["ActuatorModel"]) == 12 || Convert.ToInt32(tagrow[0]["ActuatorModel"]) == 13)
                                && ((Convert.ToInt32(tagrow[0]["ProtocolType"]) == (int)ProtocolTypes.EtherNetIP24) || Convert.ToInt32(tagrow[0]["ProtocolType"]) == (int)ProtocolTypes.EtherNetIP40)) //MVG-1,3,v2,4
                            {
                                saveFileDialog.FileName = (CleanFileName(Convert.ToString(task[14]) + "_ExtractConfig_" + dateTime + ".icon3"));
                                saveFileDialog.DefaultExt = ".icon3";
                                saveFileDialog.Title = "File name for the Tag: " + Convert.ToString(task[14]);
                                saveFileDialog.Filter = "Device Information" + "(*.icon3)|*.icon3";
                                isDeviceInfo = true;
                            }
                            else if ((Convert.ToInt32(tagrow[0]["ActuatorModel"]) == 9 || Convert.ToInt32(tagrow[0]["ActuatorModel"]) == 10 || Convert.ToInt32(tagrow[0]["ActuatorModel"]) == 11) && Convert.ToInt32(tagrow[0]["ProtocolType"]) == (int)ProtocolTypes.HART) //Logix Sentry /MVG/MPR
                            {
                                saveFileDialog.FileName = (CleanFileName(Convert.ToString(task[14]) + "_ExtractConfig_" + dateTime + ".hart"));
                                saveFileDialog.DefaultExt = ".hart";
                                saveFileDialog.Title = "File name for the Tag: " + Convert.ToString(task[14]);
                                saveFileDialog.Filter = "Device Information" + "(*.hart)|*.hart";
                                isDeviceInfodotHART = true;
                            }
                            else if ((Convert.ToInt32(tagrow[0]["ActuatorModel"]) == 8) && Convert.ToInt32(tagrow[0]["ProtocolType"]) != (int)ProtocolTypes.None) //RTS-ACP
                            {
                                saveFileDialog.FileName = (CleanFileName(Convert.ToString(task[14]) + "_ExtractConfig_" + dateTime + ".rts"));
                                saveFileDialog.DefaultExt = ".rts";
                                saveFileDialog.Title = "File name for the Tag: " + Convert.ToString(task[14]);
                                saveFileDialog.Filter = "Device Information" + "(*.rts)|*.rts";
                                isDeviceInfoRTSACP = true;
                            }

                        }

                        // With no matching tag row, or no matching model and protocol, the file
                        // type falls back to .dxf.
                        if (isDeviceInfo == false && isDeviceInfodotHART == false && isDeviceInfoRTSACP == false)
                        {
                            saveFileDialog.FileName = (CleanFileName(Convert.ToString(task[14]) + "_ExtractConfig_" + dateTime + ".dxf"));
                            saveFileDialog.DefaultExt = ".dxf";
                            saveFileDialog.Title = "File name for the Tag: " + Convert.ToString(task[14]);
                            saveFileDialog.Filter = "Device Information" + "(*.dxf)|*.dxf";
                        }

                        // A confirmed dialog supplies the path. On cancel the path is App.Path
                        // plus the dialog's SelectedDatabaseTag and the time stamp, always with a
                        // .dxf extension, whatever extension was offered.
                        if (((bool)saveFileDialog.ShowDialog()))
                        {
                            location = saveFileDialog.FileName;
                        }
                        else
                        {
                            location = SOLRELIO.Application.App.Path + "\\" + CleanFileName(addScheduledTaskView.ViewModel.SelectedDatabaseTag + "_" + dateTime + ".dxf");
                        }
                    }
                    // The tag text is looked up in TagData by comparing the first column's text
                    // with task[0].
                    CurrentTaskList.Add(new SchedulerTask()
                    {
                        TagKey = Convert.ToInt32(task[0]),
                        Tag = addScheduledTaskView.ViewModel.TagData.Select().Where(row => row[0].ToString() == task[0]).FirstOrDefault()["Tag"].ToString(),
                        TaskTypeNO = Convert.ToInt32(task[1]),
                        TaskType = GetTaskTextbyId(task[1]),
                        Description = task[7],
                        Parameters = location,
                        Status = GetStatusTextbyStatusID(task[2], string.Empty),
                        Frequency = GetFrequencyTextbyID(task[3]),
                        TaskDateTime = Convert.ToDateTime(task[4])
                    });

                    // For extract tasks the just-added entry is found again by type and tag text
                    // and announced with ObjectInfo "True". Its chosen path is then written to the
                    // Parameters column, with single quotes doubled so the path fits inside the
                    // SQL string literal; a'b becomes a''b.
                    if (Convert.ToInt32(task[1]) == Convert.ToInt16(TaskTypes.ExtractDeviceInfo))
                    {
                        SchedulerTask schedulerTask = CurrentTaskList.Where(tasks => tasks.TaskTypeNO == Convert.ToInt16(TaskTypes.ExtractDeviceInfo) && tasks.Tag.Equals(task[14])).FirstOrDefault();
                        _UpdateControlEvent.Publish(new WidgetInfo() { EventName = "OnUpdateTaskEvent", ObjectNode = schedulerTask, ObjectInfo = true.ToString() });
                        script = string.Format("UPDATE {0} SET {1}='{2}' WHERE {3}='{4}' and {5}={6}", TaskClass.SchedulerTask, "Parameters", (schedulerTask.Parameters ?? string.Empty).Replace("'", "''"), DataBaseSchema.TagKey, task[0], DataBaseSchema.TaskType, task[1]);
                        this.Database.ExecuteQuery(script, "~");
                    }

                });
            }

            // The dialog is disposed and the Add button recomputed whether or not anything was
            // added, since the task count may now have reached MaximumNumOfTasks.
            addScheduledTaskView.Dispose();
            addScheduledTaskView = null;
            HandleAddTaskButtonVisibility();
        }


        /// <summary>
        /// Remove the selected tags in the grid
        /// </summary>
        /// <param name="parameter">Object</param>
        public override void Remove(object parameter)
        {
            // A null parameter means nothing is selected, so no confirmation is shown.
            if (parameter == null)
                return;
            // dialog box will pop up if user is trying to delete the current task
            if (VAMessageBox.Show_OkCancel(ResourceProvider, "res_DeleteScheduledTaskConfirmMsg", "res_ApplicationTitle", PRINENOR.Controls.MessageIcon.WarningIcon) == System.Windows.MessageBoxResult.OK)
            {

                // Items that are not SchedulerTask are skipped. A parameter that is not enumerable
                // deletes nothing but still runs the empty-list and button checks below.
                if ((parameter as System.Collections.IEnumerable) != null)
                {

                    #region Generating query
                    // ToList takes a snapshot, so removing entries from CurrentTaskList inside the
                    // loop cannot disturb the enumeration if parameter reflects that list.
                    foreach (SchedulerTask task in (parameter as System.Collections.IEnumerable).OfType<SchedulerTask>().ToList())
                    {
                        MessageBoxResult messageBoxResult = MessageBoxResult.Yes;
                        // Tasks that are not running are deleted without a second question. A
                        // Running or RetryRunning task needs a further Yes, and No keeps only that
                        // task.
                        if (task.Status == GetStatusTextbyStatusID(TaskStatus.Running) || task.Status == GetStatusTextbyStatusID(TaskStatus.RetryRunning))
                        {
                            string localizedMessage = string.Format(ResourceProvider.GetString("res_TaskStopMsg"), task.TaskType, task.Tag);
                            messageBoxResult = VAMessageBox.Show_YesNo(ResourceProvider, localizedMessage, "res_Scheduler", MessageIcon.None, false);
                        }
                        if (messageBoxResult == MessageBoxResult.Yes)
                        {
                            // Listeners are told first. Then the row keyed by TagKey and TaskType
                            // is deleted and the list entry matching the same pair is removed, and
                            // Refresh is raised per deleted task.
                            _UpdateControlEvent.Publish(new WidgetInfo() { EventName = "OnDeleteTaskEvent", ObjectNode = task });
                            string query = string.Format("DELETE FROM {0} WHERE {1}={2} and {3}={4}", TaskClass.SchedulerTask, DataBaseSchema.TagKey, task.TagKey, DataBaseSchema.TaskType, task.TaskTypeNO);
                            this.Database.ExecuteQuery(query, "~");
                            SchedulerTask selectedTaskSchedulerItem = _CurrentTaskList.Where(tasks => tasks.TagKey == task.TagKey && tasks.TaskTypeNO == task.TaskTypeNO).FirstOrDefault();
                            if (selectedTaskSchedulerItem != null)
                            {
                                CurrentTaskList.Remove(selectedTaskSchedulerItem);
                            }
                            if (Refresh != null)
                            {
                                Refresh();
                            }
                        }
                    }
                    #endregion

                }
                // Emptying the list publishes the scheduler as disabled in the status; the stored
                // preference flag is not changed here.
                if (_CurrentTaskList.Count == 0)
                {
                    _StatusUpdateEvent.Publish(new StatusInfo() { Type = EventType.EnableScheduler, Value = false.ToString() });
                }
                HandleAddTaskButtonVisibility();
            }
        }

        /// <summary>
        /// Closes the window.
        /// </summary>
        /// <param name="parameter">Object (View model)</param>
        public override void Cancel(object parameter)
        {
            // Close handlers run before base.Dispose releases the view model's resources.
            if (Close != null)
                Close();
            base.Dispose();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Loads the history task.
        /// </summary>
        void LoadHistoryTask()
        {
            // History rows are joined with the tag table to get the tag text, and ordered newest
            // first, matching the insert at index 0 in UpdateEvent.
            string query = string.Format("select T.Tag,H.* from {0} H join {1} T on T.TagKey=H.TagKey order by {2} desc", TaskClass.SchedulerHistory.ToString(), TaskClass.Tag.ToString(), DataBaseSchema.TimeStamp);
            var schedulerHistory = this.Database.GetDataTablebyQuery(query);

            if (schedulerHistory != null)
            {
                if (schedulerHistory.Rows.Count > 0)
                {
                    foreach (DataRow row in schedulerHistory.Rows)
                    {
                        // Rows are appended to whatever the list already holds; the constructor
                        // calls this once, on a new empty list.
                        _HistoryTaskList.Add(GetHistoryTask(row));
                    }
                }
            }
        }

        void SaveSchedulerSetting()
        {
            if (Preference != null)
            {
                // PurgeLog and EnableAllTaskType are read from the old setting before it is
                // replaced. When there is no old setting, the defaults of a new setting are used.
                SchedulerSetting oldSetting = Preference.SchedulerSetting ?? new SchedulerSetting();
                Preference.SchedulerSetting = new SchedulerSetting() { PurgeLog = oldSetting.PurgeLog, EnableScheduler = this._IsSchedulerEnabled, EnableAllTaskType = oldSetting.EnableAllTaskType };
                // Only PurgeLog, EnableScheduler and EnableAllTaskType are set on the new object;
                // any other members keep the values of a new SchedulerSetting.
                PreferenceSettingModel.SavePreferenceSetting(Preference);
                // The published status is true only when the scheduler is enabled and at least one
                // task exists, so enabling with an empty list publishes false.
                _StatusUpdateEvent.Publish(new StatusInfo() { Type = EventType.EnableScheduler, Value = _IsSchedulerEnabled && _CurrentTaskList.Count > 0 ? true.ToString() : false.ToString() });
                // When enabling, each task whose next time is now or earlier is passed to
                // UpdateNextTime with -1 and announced with ObjectInfo "True". Disabling leaves
                // times untouched.
                if (_IsSchedulerEnabled)
                {
                    foreach (SchedulerTask task in CurrentTaskList)
                    {
                        if (task.TaskDateTime <= DateTime.Now)
                        {
                            UpdateNextTime(task, -1);
                            _UpdateControlEvent.Publish(new WidgetInfo() { EventName = "OnUpdateTaskEvent", ObjectNode = task, ObjectInfo = true.ToString() });
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Messages without a WidgetInfo or an ObjectNode, and event names other than the two
        /// below, are ignored.
        /// </summary>
        public override void UpdateEvent(WidgetInfo widgetInfo)
        {
            if (!(widgetInfo == null || widgetInfo.ObjectNode == null))
            {
                switch (widgetInfo.EventName)
                {
                    case "OnTaskStatusRefreshEvent":
                        var taskToRefresh = (widgetInfo.ObjectNode as SchedulerTask);
                        // Matching is by TagKey and TaskTypeNO. A task no longer in the list is
                        // ignored, and no history row is added for it.
                        var taskToUpdate = CurrentTaskList.Where(task => task.TagKey == taskToRefresh.TagKey && task.TaskTypeNO == taskToRefresh.TaskTypeNO).FirstOrDefault();
                        if (taskToUpdate == null)
                            break;
                        // Running, RetryRunning and Disconnect only copy status and time and stop
                        // here, so no history row is added while a task is still in progress.
                        if (taskToRefresh.Status == GetStatusTextbyStatusID(TaskStatus.Running) || taskToRefresh.Status == GetStatusTextbyStatusID(TaskStatus.RetryRunning) || taskToRefresh.Status == GetStatusTextbyStatusID(TaskStatus.Disconnect))
                        {
                            taskToUpdate.Status = taskToRefresh.Status;
                            taskToUpdate.TaskDateTime = taskToRefresh.TaskDateTime;
                            break;
                        }
                        // A task whose frequency text equals res_Once is removed, queued
                        // asynchronously on the application dispatcher. Other frequencies take the
                        // new time, parameters and status.
                        if (taskToRefresh.Frequency == ResourceProvider.GetString("res_Once"))
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke((System.Action)(() =>
                            {
                                CurrentTaskList.Remove(taskToUpdate);
                                if (Refresh != null)
                                {
                                    Refresh();
                                }
                            }));
                        }
                        else
                        {
                            taskToUpdate.TaskDateTime = taskToRefresh.TaskDateTime;
                            taskToUpdate.Parameters = taskToRefresh.Parameters;
                            taskToUpdate.Status = taskToRefresh.Status;
                        }

                        //Refresh History
                        DataTable _TaskHistoryData = Database.GetDataTablebyQuery(string.Format("select Top 1 T.Tag,H.* from {0} H join {1} T on T.TagKey=H.TagKey order by {2} desc", TaskClass.SchedulerHistory.ToString(), TaskClass.Tag.ToString(), DataBaseSchema.TimeStamp));
                        System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Action)delegate ()
                        {
                            if (_TaskHistoryData.Rows.Count > 0)
                            {
                                HistoryTaskList.Insert(0, GetHistoryTask(_TaskHistoryData.Rows[0]));
                            }
                        });

                        break;
                    case "OnUpdateTaskEvent":
                        // Only messages with an empty ObjectInfo are applied. Every
                        // OnUpdateTaskEvent this class publishes sets ObjectInfo to "True", so its
                        // own announcements are not applied back here.
                        if (string.IsNullOrEmpty(widgetInfo.ObjectInfo))
                        {
                            SchedulerTask currentTask = widgetInfo.ObjectNode as SchedulerTask;
                            SchedulerTask selectedTasks = CurrentTaskList.Where(tasks => tasks.TagKey == currentTask.TagKey && tasks.TaskTypeNO == currentTask.TaskTypeNO).FirstOrDefault();
                            if (selectedTasks != null)
                            {
                                selectedTasks.TaskDateTime = currentTask.TaskDateTime;
                                selectedTasks.IsRetryForever = currentTask.IsRetryForever;
                                selectedTasks.MinutesToRetry = currentTask.MinutesToRetry;
                                selectedTasks.Description = currentTask.Description;
                                // The status is converted through GetStatusTextbyStatusID with an
                                // empty tag, as Add does.
                                selectedTasks.Status = this.GetStatusTextbyStatusID(currentTask.Status, "");
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Builds a history entry from a row of the joined query. Description comes from
        /// EventDescription, and Time is TimeStamp in a long display form, or empty when the column
        /// is DBNull.
        /// </summary>
        SchedulerTask GetHistoryTask(DataRow dataRow)
        {
            return new SchedulerTask()
            {
                TagKey = Convert.ToInt32(dataRow["TagKey"]),
                Tag = dataRow["Tag"].ToString(),
                TaskTypeNO = Convert.ToInt32(dataRow["TaskType"]),
                TaskType = GetTaskTextbyId(dataRow["TaskType"]),
                Description = Convert.ToString(dataRow["EventDescription"]) ?? string.Empty,
                Status = this.GetStatusTextbyStatusID(dataRow["Status"], dataRow["Tag"].ToString()),
                TaskDateTime = Convert.ToDateTime(dataRow["TimeStamp"]),
                Time = dataRow["TimeStamp"] == DBNull.Value ? string.Empty : Convert.ToDateTime(dataRow["TimeStamp"]).ToString("ddd, MMM dd, yyyy HH:mm:ss")
            };
        }
        /// <summary>
        /// Handles the Add button Enable State
        /// </summary>
        void HandleAddTaskButtonVisibility()
        {
            // Enabled only off the history tab, and only when no limit applies or the count is
            // below it. No preference, no setting, a negative MaximumNumOfTasks or no list all
            // mean unlimited. With a maximum of 5, four tasks keep it enabled and five disable it.
            IsAddButtonEnabled = SelectedTabIndex != 1 && (Preference == null || Preference.SchedulerSetting == null || Preference.SchedulerSetting.MaximumNumOfTasks < 0 || _CurrentTaskList == null || Preference.SchedulerSetting.MaximumNumOfTasks > _CurrentTaskList.Count);
        }
        /// <summary>
        /// Finds the confliction of task.
        /// </summary>
        /// <param name="tagkey">The tagkey of tag.</param>
        /// <param name="taskType">The task type.</param>
        /// <returns>confliction true or false.</returns>
        protected bool FindConflictionOfTask(int tagkey, int taskType)
        {
            bool confliction = false;
            // Only Configuration-category tasks can conflict. The task with the same TagKey and
            // type is skipped, so a task never conflicts with itself.
            var configurationTasks = _CurrentTaskList.Where(task => task.Category == TaskCategory.Configuration).ToList();
            if (configurationTasks.Count() > 0)
            {
                foreach (SchedulerTask task in configurationTasks)
                {
                    if (task.TagKey != tagkey || task.TaskTypeNO != taskType)
                    {
                        // When the minutes match and either side is daily, hours decide. Two daily
                        // tasks conflict if any checked hour item is set in the other task's
                        // stored hour bits. A new daily schedule conflicts with a non-daily task
                        // at one of its checked hours. A new non-daily schedule conflicts with a
                        // daily task whose bit at _Hour is set. Without such an overlap the task
                        // is passed over.
                        if (task.TaskDateTime.Minute == _Minute)
                        {
                            if (_SelectedFrequency == (int)TaskFrequency.Daily || task.Frequency == ResourceProvider.GetString("res_Daily"))
                            {
                                if (_SelectedFrequency == (int)TaskFrequency.Daily && task.Frequency == ResourceProvider.GetString("res_Daily"))
                                {
                                    var hourBinaryData = GetHourBinaryData(task.TagKey, task.TaskTypeNO);
                                    if (!_HourItems.Any(houritem => houritem.IsChecked && hourBinaryData[Convert.ToInt32(houritem.Name)] == '1'))
                                    {
                                        continue;
                                    }
                                    confliction = true;
                                    break;
                                }
                                else if (_SelectedFrequency == (int)TaskFrequency.Daily)
                                {
                                    if (!HourItems.Any(houritem => houritem.IsChecked && Convert.ToInt32(houritem.Name) == task.TaskDateTime.Hour))
                                    {
                                        continue;
                                    }
                                    confliction = true;
                                    break;
                                }
                                else
                                {
                                    var hourBinaryData = GetHourBinaryData(task.TagKey, task.TaskTypeNO);
                                    if (hourBinaryData[_Hour] != '1')
                                    {
                                        continue;
                                    }
                                    confliction = true;
                                    break;
                                }
                            }
                        }
                        // Otherwise a task at the same hour and minute conflicts; for example, a
                        // task at 14:30 against _Hour 14 and _Minute 30.
                        if (task.TaskDateTime.Hour == _Hour)
                        {
                            if (task.TaskDateTime.Minute == _Minute)
                            {
                                confliction = true;
                                break;
                            }
                        }
                    }
                }
                // The first conflicting task ends the search, and a single message naming the
                // current user is shown.
                if (confliction)
                {
                    VAMessageBox.Show(ResourceProvider, string.Format(ResourceProvider.GetString("res_AlreadyTaskIsRunningbyUserMsg"), PRINENOR.Controls.ViewModels.UserGroupModel.UserInfo.UserName), "res_Scheduler", MessageIcon.InformationIcon);
                }
            }
            return confliction;
        }

        /// <summary>
        /// Validates the input data.
        /// </summary>
        /// <returns>true or false</returns>
        protected bool ValidateInputData()
        {
            SOLRELIO.Log.Info("Save Operation Step: 4-1");
            // A tilde in the description is replaced with a space through the Description
            // property, and validation fails. The tilde is also the character this class passes as
            // the second argument to ExecuteQuery.
            if (_Description.Contains('~'))
            {
                SOLRELIO.Log.Info("Save Operation Step: 4-2");
                VAMessageBox.Show(ResourceProvider, "res_TildeRestrictedMessage", "res_ApplicationTitle", MessageIcon.WarningIcon);
                Description = _Description.Replace('~', ' ');
                SOLRELIO.Log.Info("Save Operation Step: 4-3");
                return false;
            }
            SOLRELIO.Log.Info("Save Operation Step: 4-4");
            // Hour must be 0 to 23, except for daily schedules, which use hour check boxes
            // instead. Minute must be 0 to 59 and Day 0 to 31.
            if ((_SelectedFrequency != (int)TaskFrequency.Daily && (_Hour < 0 || _Hour > 23)) || _Minute < 0 || _Minute > 59 || Day < 0 || Day > 31)
            {
                SOLRELIO.Log.Info("Save Operation Step: 4-5");
                VAMessageBox.Show(ResourceProvider, "res_MandatoryFields", "res_ApplicationTitle", MessageIcon.WarningIcon);
                return false;
            }
            SOLRELIO.Log.Info("Save Operation Step: 4-6");
            // Rules per frequency: daily allows an interval up to 31 and needs a checked hour;
            // weekly allows up to 52 and needs a checked day; monthly allows up to 12; yearly and
            // once need _Day within the month. Month length comes from leap year 2016 with
            // _SelectedMonth taken as zero-based, so 1 allows day 29 and 3 allows 30.
            if ((_SelectedFrequency == (int)TaskFrequency.Daily && (_EveryCount > 31 || (!_HourItems.Any(item => item.IsChecked)))) ||
                (_SelectedFrequency == (int)TaskFrequency.Weekly && (_EveryCount > 52 || (!_DayItems.Any(item => item.IsChecked)))) ||
                (_SelectedFrequency == (int)TaskFrequency.Monthly && _EveryCount > 12) ||
                ((_SelectedFrequency == (int)TaskFrequency.Yearly || _SelectedFrequency == (int)TaskFrequency.Once) && _Day > DateTime.DaysInMonth(2016, _SelectedMonth + 1)))
            {
                SOLRELIO.Log.Info("Save Operation Step: 4-7");
                VAMessageBox.Show(ResourceProvider, "res_MandatoryFields", "res_ApplicationTitle", MessageIcon.WarningIcon);
                SOLRELIO.Log.Info("Save Operation Step: 4-8");
                return false;
            }
            SOLRELIO.Log.Info("Save Operation Step: 4-9");
            return true;
        }

        /// <summary>
        /// Gets the Day data to save.
        /// </summary>
        /// <returns>Day data</returns>
        protected string GetDayData()
        {
            string day = string.Empty;
            // Weekly stores one bit per day item in list order, the first item being the most
            // significant, converted from base 2. For example, seven items with only the first and
            // last checked give 1000001, stored as 65.
            if (_SelectedFrequency == (int)TaskFrequency.Weekly)
            {
                _DayItems.ToList().ForEach(item =>
                {
                    day += item.IsChecked ? "1" : "0";
                });
                day = BaseToDecimal(day, 2).ToString();
            }
            else if (_SelectedFrequency == (int)TaskFrequency.Daily)
            {
                // Daily stores the every-N count here, since its hours go through GetHourData.
                // Other frequencies store the day number.
                day = _EveryCount.ToString();
            }
            else
            {
                day = _Day.ToString();
            }
            return day;
        }

        /// <summary>
        /// Gets the hour data to save.
        /// </summary>
        /// <returns>Hour data</returns>
        protected string GetHourData()
        {
            string hour = string.Empty;
            // Daily stores the checked hour items as a bit string, first item most significant,
            // converted from base 2. With 24 items, GetHourBinaryData turns it back so index N
            // matches the Nth item. Other frequencies store the single _Hour.
            if (_SelectedFrequency == (int)TaskFrequency.Daily)
            {
                _HourItems.ToList().ForEach(item =>
                {
                    hour += item.IsChecked ? "1" : "0";
                });
                hour = BaseToDecimal(hour, 2).ToString();
            }
            else
            {
                hour = _Hour.ToString();
            }
            return hour;
        }

        /// <summary>
        /// Gets the task category.
        /// </summary>
        /// <param name="taskID">The task ID.</param>
        /// <returns>Task Category</returns>
        protected TaskCategory GetTaskCategory(int taskID)
        {
            // Only ExitFromSetupMode counts as Configuration; every other task type is Diagnostic.
            return taskID == (int)TaskTypes.ExitFromSetupMode ? TaskCategory.Configuration : TaskCategory.Diagnostic;
        }

        /// <summary>
        /// Gets the hour binary data.
        /// </summary>
        /// <param name="tagKey">Tag key</param>
        /// <param name="taskType">The task type.</param>
        /// <returns>hour binary data</returns>
        private char[] GetHourBinaryData(int tagKey, int taskType)
        {
            // Reads the task's stored Hours value and returns it as 24 characters of '0' and '1'.
            // Shorter base-2 strings are left-padded: a value of 5 gives 101 after 21 zeros, so
            // indexes 21 and 23 are '1'.
            DataRow dataRow = this.Database.GetRow(TaskClass.SchedulerTask.ToString(), "TagKey", tagKey, "TaskType = " + taskType);
            string hour = DecimalToBase(Convert.ToInt32(dataRow[DataBaseSchema.Hours]), 2);
            string prefix = string.Empty;
            if (hour.Length < 24)
            {
                for (int count = 0; count < 24 - hour.Length; count++)
                {
                    prefix += "0";
                }
                hour = prefix + hour;
            }
            return hour.ToCharArray();
        }
        #endregion

        #region Help Methods
        internal void HandleParameter(int schedulerItemTaskTypeNO)
        {
            // Edits the selected current task's Parameters for the two types that carry one. The
            // UPDATE at the end runs for every type, so Parameters is written back even when
            // nothing changed.
            if (schedulerItemTaskTypeNO == (int)TaskTypes.ExtractDeviceInfo)
            {
                _SelectedCurrentTask.Parameters = SaveDiaLog();

                _UpdateControlEvent.Publish(new WidgetInfo() { EventName = "OnUpdateTaskEvent", ObjectNode = _SelectedCurrentTask, ObjectInfo = true.ToString() });
            }
            else if (schedulerItemTaskTypeNO == (int)TaskTypes.GenerateReport)
            {
                // Report settings are parsed from the existing Parameters before the dialog opens.
                // Only a saved dialog produces new Parameters.
                _SelectedCurrentTask.PrintConfigData.InitilizeData(_SelectedCurrentTask.Parameters);
                PrintConfigurationDialog printConfigurationDialog = new PrintConfigurationDialog(UnityContainer, EventAggregator, ResourceProvider, _SelectedCurrentTask.PrintConfigData);
                if (_SelectedCurrentTask.PrintConfigData != null && printConfigurationDialog.ViewModel != null && printConfigurationDialog.ViewModel.IsSaved)
                {
                    string taskParameters = string.Empty;

                    // Parameters become "Print" and/or ", Save, name, path, printer". Printing and
                    // saving file R in folder D with printer P gives "Print, Save, R, D, P". A
                    // Word file type adds a trailing dot, and any other type strips trailing dots.
                    if (_SelectedCurrentTask.PrintConfigData.IsPrintTo)
                    {
                        taskParameters = "Print";
                    }
                    if (_SelectedCurrentTask.PrintConfigData.IsSaveAs)
                    {
                        taskParameters += string.Format(", Save, {0}, {1}, {2}", _SelectedCurrentTask.PrintConfigData.FileName, _SelectedCurrentTask.PrintConfigData.FilePath, _SelectedCurrentTask.PrintConfigData.Printer); ;
                        taskParameters = taskParameters.Trim();
                    }
                   
                    taskParameters = printConfigurationDialog.ViewModel.SelectedFileType.Equals("Word Document (*.doc;*.docx)") ? taskParameters + "." : taskParameters.TrimEnd('.');
                    _SelectedCurrentTask.Parameters = taskParameters;
                    _UpdateControlEvent.Publish(new WidgetInfo() { EventName = "OnUpdateTaskEvent", ObjectNode = _SelectedCurrentTask, ObjectInfo = true.ToString() });
                }

                printConfigurationDialog.Dispose();
                printConfigurationDialog = null;
            }

            // Single quotes are doubled so the value fits the SQL string literal; the row is
            // matched by TagKey and TaskType.
            string script = string.Format("UPDATE {0} SET {1}='{2}' WHERE {3}='{4}' and {5}={6}", TaskClass.SchedulerTask, "Parameters", (_SelectedCurrentTask.Parameters ?? string.Empty).Replace("'", "''"), DataBaseSchema.TagKey, _SelectedCurrentTask.TagKey, DataBaseSchema.TaskType, _SelectedCurrentTask.TaskTypeNO);
            this.Database.ExecuteQuery(script, "~");
        }

        /// <summary>
        /// CleanFileName
        /// </summary>
        /// <param name="fileName">string</param>
        /// <returns>string</returns>
        private static string CleanFileName(string fileName)
        {
            // Each character the platform forbids in file names is replaced with an underscore; on
            // Windows "A/B:1" becomes "A_B_1".
            return Path.GetInvalidFileNameChars().Aggregate(fileName, (current, c) => current.Replace(c.ToString(), "_"));
        }

        private string SaveDiaLog()
        {
            string location = string.Empty;
            DateTime nextTime = _SelectedCurrentTask.TaskDateTime;
            string dateTime = DateTime.Now.ToString("dd_MMM_yyyy__HH_mm_ss");
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            // The extension offered follows the one already found in Parameters, tested in the
            // order .xte, .icon3, .hart, .rts, with .dxf as the fallback.
            if (_SelectedCurrentTask != null && _SelectedCurrentTask.Parameters.Contains(".xte"))
            {
                saveFileDialog.FileName = (CleanFileName(_SelectedCurrentTask.Tag + "_ExtractConfig_" + dateTime + ".xte"));
                saveFileDialog.DefaultExt = ".xte";
                saveFileDialog.Title = "File name for the Tag: " + Convert.ToString(_SelectedCurrentTask.Tag);
                saveFileDialog.Filter = "Device Information" + "(*.xte)|*.xte";
            }
            else if (_SelectedCurrentTask != null && _SelectedCurrentTask.Parameters.Contains(".icon3"))
            {
                saveFileDialog.FileName = (CleanFileName(_SelectedCurrentTask.Tag + "_ExtractConfig_" + dateTime + ".icon3"));
                saveFileDialog.DefaultExt = ".icon3";
                saveFileDialog.Title = "File name for the Tag: " + Convert.ToString(_SelectedCurrentTask.Tag);
                saveFileDialog.Filter = "Device Information" + "(*.icon3)|*.icon3";
            }
            else if (_SelectedCurrentTask != null && _SelectedCurrentTask.Parameters.Contains(".hart"))
            {
                saveFileDialog.FileName = (CleanFileName(_SelectedCurrentTask.Tag + "_ExtractConfig_" + dateTime + ".hart"));
                saveFileDialog.DefaultExt = ".hart";
                saveFileDialog.Title = "File name for the Tag: " + Convert.ToString(_SelectedCurrentTask.Tag);
                saveFileDialog.Filter = "Device Information" + "(*.hart)|*.hart";
            }
            else if (_SelectedCurrentTask != null && _SelectedCurrentTask.Parameters.Contains(".rts")) //RTS-ACP
            {
                saveFileDialog.FileName = (CleanFileName(_SelectedCurrentTask.Tag + "_ExtractConfig_" + dateTime + ".rts"));
                saveFileDialog.DefaultExt = ".rts";
                saveFileDialog.Title = "File name for the Tag: " + Convert.ToString(_SelectedCurrentTask.Tag);
                saveFileDialog.Filter = "Device Information" + "(*.rts)|*.rts";
            }
            else
            {
                saveFileDialog.FileName = (CleanFileName(_SelectedCurrentTask.Tag + "_ExtractConfig_" + dateTime + ".dxf"));
                saveFileDialog.DefaultExt = ".dxf";
                saveFileDialog.Title = "File name for the Tag: " + Convert.ToString(_SelectedCurrentTask.Tag);
                saveFileDialog.Filter = "Device Information" + "(*.dxf)|*.dxf";
            }

            // Cancelling keeps the previous Parameters, so HandleParameter writes the same value
            // back.
            if (((bool)saveFileDialog.ShowDialog()))
            {
                location = saveFileDialog.FileName;
            }
            else
            {
                location = _SelectedCurrentTask.Parameters;
            }
            return location;
        }
        #endregion

        #region DisposeablePattern
        /// <summary>
        /// Dispose the TaskSchedulerViewModel's resources.
        /// </summary>
        /// <param name="isDisposable">boolean Disposing Argument</param>
        protected override void Dispose(bool isDisposable)
        {
            // _CurrentTaskList is cleared and dropped only when this instance loaded it
            // (_IsLoadingRequired); otherwise it is left as is.
            if (isDisposable)
            {
                Close = null;
                if (_CurrentTaskList != null)
                {
                    if (_IsLoadingRequired)
                    {
                        _CurrentTaskList.Clear();
                        _CurrentTaskList = null;
                    }
                }
                if (_HistoryTaskList != null)
                {
                    _HistoryTaskList.Clear();
                    _HistoryTaskList = null;
                }
                if (_StatusUpdateEvent != null)
                {
                    _StatusUpdateEvent = null;
                }
                if (_TaskData != null)
                {
                    _TaskData.Dispose();
                    _TaskData = null;
                }
                if (Refresh != null)
                    Refresh = null;
            }
            // Base disposal runs last, after this class has released its own lists, table and
            // handlers.
            base.Dispose(isDisposable);
        }

        #endregion Disposeable Pattern

        #region EventHandler
        /// <summary>
        /// Raised by Cancel and set to null in Dispose.
        /// </summary>
        public virtual event OnClosedDelegate Close;
        /// <summary>
        /// Raised after Remove deletes a task and after a finished one-time task is removed in
        /// UpdateEvent; set to null in Dispose.
        /// </summary>
        public virtual event OnRefreshDelegate Refresh;
        #endregion
    }
    #endregion
}
