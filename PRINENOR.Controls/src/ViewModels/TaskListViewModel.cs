/*
 * Runs stored scheduler tasks against devices once a minute, shows the running ones on a task bar
 * and writes each outcome to the scheduler and history tables. Turning the scheduler on starts a
 * background STA thread that builds a timer aligned to the next whole minute. Each tick selects
 * the tasks in the shared current-task list whose day, hour and minute match, adds them to
 * TaskBarTasks on the UI dispatcher and queues each one to the thread pool. RunTask serialises
 * execution with a lock and exposes the running task and its ExecuteTaskModel through fields,
 * which UpdateEvent reads to apply progress. Finished tasks are either retried or moved to their
 * next time, logged, announced through the status event and removed from the task bar, and one-off
 * tasks are deleted from the scheduler table.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using System.Data;
using System.IO;
using System.Timers;
using Microsoft.Practices.Composite.Events;
using SOLRELIO.UI;
using SOLRELIO.Network;
using SOLRELIO.Localization;
using PRINENOR.Controls.Helpers;
using PRINENOR.Controls.Events;

namespace PRINENOR.Controls.ViewModels
{
    /// <summary>
    /// Uses CurrentTaskList, _CurrentTaskList, Database, Preference, UnityContainer,
    /// _UpdateControlEvent, _StatusUpdateEvent and helpers such as GetStatusTextbyStatusID and
    /// UpdateNextTime, none of which this class declares, so they come from BaseViewModel.
    /// </summary>
    public class TaskListViewModel : BaseViewModel
    {
        #region Fields

        /// <summary>
        /// Raised only when an "OnTaskBarEvent" arrives through UpdateEvent, and only if a handler
        /// is attached.
        /// </summary>
        public event OnRefreshDelegate Refresh;
        /// <summary>
        /// Every RunTask call holds this lock for the whole run, so thread-pool items queued for
        /// the same minute execute one at a time. Dispose sets it to null.
        /// </summary>
        object _TaskLock = new object();
        /// <summary>
        /// Handed to each new ExecuteTaskModel. Dispose disposes it and clears it.
        /// </summary>
        IDevice _Device;
        /// <summary>
        /// Thread started by EnableScheduler. Its body only builds and starts the timer and then
        /// returns, so the thread is normally finished soon after it starts.
        /// </summary>
        Thread _SchedulerThread;
        /// <summary>
        /// Created on the scheduler thread and fired on thread-pool threads. EnableScheduler(false)
        /// and Dispose stop it, dispose it and set it to null.
        /// </summary>
        System.Timers.Timer _Timer;
        /// <summary>
        /// True when more than one task is due in the same minute. HandleTaskNotification then
        /// publishes running and ended counts instead of a message for each task.
        /// </summary>
        bool _IsMultipleTask;
        int _TaskEndedCount;
        /// <summary>
        /// Rises on an InProgress notification and falls on any other status, while _TaskEndedCount
        /// rises. For example, with two tasks that succeed one after the other, the counts go
        /// started 1/ended 0, then 0/1, then 1/1, then 0/2. Both counts reset to zero each minute
        /// that has several tasks due.
        /// </summary>
        int _TaskStartedCount;
        string _Header = string.Empty;
        /// <summary>
        /// Created for each run inside RunTask, disposed and set to null when that run ends. While
        /// it is non-null, UpdateEvent uses its Status to decide whether a progress value is
        /// accepted.
        /// </summary>
        ExecuteTaskModel _ExecuteTaskModel;
        /// <summary>
        /// Result of the current run. HandleRetryForFailedTask and UpdateNextStatus read it after
        /// RunTask sets it.
        /// </summary>
        TaskStatus _Status;
        /// <summary>
        /// The task that currently holds _TaskLock. UpdateEvent, RetryScheduledTask and
        /// HandleRetryForFailedTask all act on this field rather than on a parameter, and it is set
        /// to null once a run is finalised.
        /// </summary>
        SchedulerTask _Task;        

        #endregion

        #region Events

        private bool _IsSchedulerEnabled;
        private ObservableCollection<SchedulerTask> _TaskBarTasks;
        public string Header
        {
            get
            {
                return _Header;
            }
            set
            {
                _Header = value;
                OnPropertyChanged("Header");
            }
        }
        /// <summary>
        /// The setter calls EnableScheduler on every assignment. Assigning true while already true
        /// therefore starts another scheduler thread and timer. UpdateStatusEvent assigns true only
        /// when the value is currently false.
        /// </summary>
        public bool IsSchedulerEnabled
        {
            get
            {
                return _IsSchedulerEnabled;
            }
            set
            {
                _IsSchedulerEnabled = value;
                EnableScheduler();

                OnPropertyChanged("IsSchedulerEnabled");
            }
        }
        /// <summary>
        /// Source of the count shown in Header. Items are added and removed through
        /// Dispatcher.Invoke because this collection is bound to the UI.
        /// </summary>
        public ObservableCollection<SchedulerTask> TaskBarTasks
        {
            get
            {
                return _TaskBarTasks;
            }
            set
            {
                _TaskBarTasks = value;
                OnPropertyChanged("TaskBarTasks");
            }
        }
        /// <summary>
        /// Subscribes to control and status events, builds the header, loads the stored tasks and
        /// reconciles them with the current time. It then purges old history and turns the
        /// scheduler on from preferences. Tasks due in the current minute run at once, because the
        /// timer's first tick only comes at the next whole minute.
        /// </summary>
        public TaskListViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            if (_UpdateControlEvent != null)
            {
                _UpdateControlEvent.Subscribe(UpdateEvent);
            }
            _StatusUpdateEvent = EventAggregator.GetEvent<StatusUpdateEvent>();
            if (_StatusUpdateEvent != null)
            {
                _StatusUpdateEvent.Subscribe(UpdateStatusEvent);
            }

            // Must be created before OnLanguageChanged, because UpdateHeader reads
            // TaskBarTasks.Count and would throw on null.
            _TaskBarTasks = new ObservableCollection<SchedulerTask>();

            OnLanguageChanged(string.Empty);
            // Tasks must be loaded before UpdateNextTimeandHistoryLogs, which walks
            // CurrentTaskList.
            LoadCurrentSchedulerTasks();
            UpdateNextTimeandHistoryLogs();
            PurgeLogEntries();

            // Assigning the property rather than the field runs EnableScheduler. When preferences
            // or SchedulerSetting are null the value is false, and the stop branch runs with no
            // timer or thread to release.
            IsSchedulerEnabled = Preference != null && Preference.SchedulerSetting != null && Preference.SchedulerSetting.EnableScheduler ? true : false;

            if (_IsSchedulerEnabled)
            {
                FindandExecuteCurrentTasks();
            }
        }


        #endregion

        #region private functions

        /// <summary>
        /// The true branch drops any previous thread reference and starts a new background thread,
        /// so it does not keep the process alive. The false branch disables and disposes the timer,
        /// then interrupts and aborts the thread if one is referenced.
        /// </summary>
        private void EnableScheduler()
        {
            if (_IsSchedulerEnabled)
            {
                _SchedulerThread = null;
                _SchedulerThread = new Thread(IntializeScheduler)
                {
                    IsBackground = true
                };
                // The apartment state can only be set before Start. Calling it after Start throws.
                _SchedulerThread.SetApartmentState(ApartmentState.STA);
                _SchedulerThread.Start();
            }
            else
            {
                if (_Timer != null)
                {
                    _Timer.Enabled = false;
                    _Timer.Stop();
                    _Timer.Dispose();
                    _Timer = null;
                }
                if (_SchedulerThread != null)
                {
                    _SchedulerThread.Interrupt();
                    _SchedulerThread.Abort();
                    _SchedulerThread = null;
                }


            }
        }
        /// <summary>
        /// The culture argument is ignored. Only the header is rebuilt from the current resource
        /// strings.
        /// </summary>
        public override void OnLanguageChanged(string culture)
        {
            UpdateHeader();
        }
        /// <summary>
        /// The "OnWindowCloseEvent" name has no case in this class's UpdateEvent, so only other
        /// subscribers of the control event act on it.
        /// </summary>
        internal void OnWindowClose()
        {
            _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnWindowCloseEvent" });
        }
        /// <summary>
        /// Dispatches on EventName. A null WidgetInfo and any name not listed here are ignored.
        /// </summary>
        public override void UpdateEvent(WidgetInfo widgetInfo)
        {
            if (widgetInfo != null)
            {
                switch (widgetInfo.EventName)
                {
                    case "OnTaskBarEvent":
                        {
                            if (Refresh != null)
                            {
                                Refresh();
                            }
                        }
                        break;


                    case "OnAddNewTaskEvent":
                        {
                            // ObjectInfo supplies the tag key and ObjectNode the task-type number.
                            // The join with the Tag table supplies the tag name. Rows[0] assumes
                            // the task row already exists in the table; an empty result throws an
                            // index exception.
                            string criteria = string.Format("select T.Tag,ST.* from {0} ST join Tag T on T.TagKey=ST.TagKey where ST.TagKey={1} and ST.TaskType={2}", TableConstants.SchedulerTask, widgetInfo.ObjectInfo, widgetInfo.ObjectNode);
                            DataRow sTask = Database.GetDataTablebyQuery(criteria).Rows[0];
                            CurrentTaskList.Add(GetSchedulerTaskFromDataRow(sTask));

                        }
                        break;

                    case "OnUpdateTaskEvent":
                        {
                            // Copies the editable fields onto the existing list entry matched by
                            // TagKey and task type. The entry keeps its identity, so any task-bar
                            // reference to the same object sees the change. Nothing happens when
                            // no entry matches.
                            if (widgetInfo.ObjectNode != null)
                            {
                                var currentTask = widgetInfo.ObjectNode as SchedulerTask;
                                var taskFind = CurrentTaskList.Where(tasks => tasks.TagKey == currentTask.TagKey && tasks.TaskTypeNO == currentTask.TaskTypeNO).FirstOrDefault();
                                if (taskFind != null)
                                {
                                    taskFind.TaskDateTime = currentTask.TaskDateTime;
                                    taskFind.IsRetryForever = currentTask.IsRetryForever;
                                    taskFind.MinutesToRetry = currentTask.MinutesToRetry;
                                    taskFind.Description = currentTask.Description;
                                    taskFind.Status = currentTask.Status;
                                    taskFind.Frequency = currentTask.Frequency;

                                    // A trailing dot in Parameters marks Word output and is
                                    // stripped before storing. For example, "D:\r\out." gives the
                                    // Word file type and Parameters "D:\r\out". "D:\r\out" gives
                                    // the PDF type and stays unchanged. An empty Parameters leaves
                                    // both the file type and Parameters as they were.
                                    if (!string.IsNullOrEmpty(currentTask.Parameters))
                                    {
                                        if (taskFind.PrintConfigData != null)
                                            taskFind.PrintConfigData.FileType = currentTask.Parameters.EndsWith(".") ? "Word Document (*.doc;*.docx)" : "PDF Document (*.pdf)";

                                        taskFind.Parameters = currentTask.Parameters.TrimEnd('.');
                                    }
                                }

                            }
                        }
                        break;

                    case "OnDeleteTaskEvent":
                        {
                            if (widgetInfo.ObjectNode != null)
                            {
                                // A TaskStatus in ObjectNode means "cancel everything pending for
                                // the tag key in ObjectInfo". Those tasks are cancelled but stay
                                // on the task bar. A SchedulerTask means "cancel and remove this
                                // one task".
                                if (widgetInfo.ObjectNode is TaskStatus)
                                {
                                    // Statuses are held as display text, so they are compared with
                                    // the text produced for each enum value with an empty tag.
                                    // Only tasks showing completed-with-errors, retrying or
                                    // problem-retrying text are cancelled.
                                    var pendingTasks = TaskBarTasks.Where(TaskScheduler => TaskScheduler.TagKey == Convert.ToInt32(widgetInfo.ObjectInfo)
                                                                          && (TaskScheduler.Status == GetStatusTextbyStatusID((int)TaskStatus.CmpleteswithErrors, "")
                                                                              || TaskScheduler.Status == GetStatusTextbyStatusID((int)TaskStatus.Retrying, "")
                                                                              || TaskScheduler.Status == GetStatusTextbyStatusID((int)TaskStatus.ProblemRetryingTask, "")));
                                    foreach (var pendingTask in pendingTasks)
                                    {
                                        pendingTask.StopProgress();
                                        pendingTask.CancelTask();
                                    }
                                }
                                else
                                {
                                    var task = widgetInfo.ObjectNode as SchedulerTask;

                                    var taskbarTask = TaskBarTasks.Where(tasks => tasks.TagKey == task.TagKey && tasks.TaskTypeNO == task.TaskTypeNO).FirstOrDefault();
                                    if (taskbarTask != null)
                                    {
                                        taskbarTask.StopProgress();
                                        taskbarTask.CancelTask();
                                        // The refresh event is published before removal, so
                                        // listeners receive the cancelled task object while it is
                                        // still on the bar.
                                        _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnTaskStatusRefreshEvent", ObjectNode = taskbarTask });
                                        TaskBarTasks.Remove(taskbarTask);
                                        UpdateHeader();
                                    }

                                    // The matching scheduled entry is also cancelled and removed
                                    // from CurrentTaskList, so the minute timer no longer picks it
                                    // up.
                                    var scheduledTask = CurrentTaskList.Where(TaskScheduler => TaskScheduler.TagKey == task.TagKey && TaskScheduler.TaskTypeNO == task.TaskTypeNO).FirstOrDefault();
                                    if (scheduledTask != null)
                                    {
                                        scheduledTask.StopProgress();
                                        scheduledTask.CancelTask();
                                        CurrentTaskList.Remove(scheduledTask);
                                    }
                                }
                            }
                        }
                        break;
                    // A progress value is accepted only while a run is active: the model is
                    // InProgress, the task is not cancelled and the current progress is at most
                    // 100. Reaching exactly 100 switches the model to Successful, which ends the
                    // wait loop in RunTask.
                    case "OnUpdateTaskProgressValueEvent":
                        {
                            if (widgetInfo.ObjectInfo != null)
                            {
                                if (CurrentTaskList != null)
                                {
                                    if (_Task != null)
                                    {
                                        if (_ExecuteTaskModel != null)
                                        {
                                            if (_ExecuteTaskModel.Status == TaskStatus.InProgress
                                                  && !_Task.IsCancelled && _Task.ProgressValue <= 100)
                                            {
                                                    _Task.ProgressValue = Convert.ToInt32(widgetInfo.ObjectInfo);

                                                    if (_Task.ProgressValue == 100)
                                                    {
                                                        _ExecuteTaskModel.Status = TaskStatus.Successful;
                                                    }

                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Reacts only to EnableScheduler status events. Value is converted with Convert.ToBoolean,
        /// so a value that does not convert throws here.
        /// </summary>
        public void UpdateStatusEvent(StatusInfo statusInfo)
        {
            if (statusInfo != null && statusInfo.Type == EventType.EnableScheduler)
            {
                if (Convert.ToBoolean(statusInfo.Value))
                {
                    if (!IsSchedulerEnabled)
                        IsSchedulerEnabled = true;
                }
                else
                    IsSchedulerEnabled = false;
            }
        }

        /// <summary>
        /// The first interval is the time left to the next whole minute. For example, at
        /// 10:15:42.300 it is (60-42)*1000-300 = 17700 ms, so the tick lands at 10:16:00. The
        /// result always lies between 1 and 60000 ms. The handler then sets 60000 ms, so later
        /// ticks follow one minute apart. The Elapsed handler runs on a thread-pool thread.
        /// </summary>
        private void IntializeScheduler()
        {
            _Timer = new System.Timers.Timer();
            _Timer.Interval = ((60 - DateTime.Now.Second) * 1000) - DateTime.Now.Millisecond;
            _Timer.AutoReset = true;
            _Timer.Enabled = true;
            _Timer.Start();
            _Timer.Elapsed += new ElapsedEventHandler((e, o) =>
            {
                _Timer.Interval = 60 * 1000;
                FindandExecuteCurrentTasks();
            });
        }

        private void FindandExecuteCurrentTasks()
        {

            // Two seconds are added so a tick that fires just before the minute boundary still
            // matches the coming minute. For example, a tick at 10:15:59.100 is treated as
            // 10:16:01.100 and selects tasks set for 10:16. Only day of month, hour and minute are
            // compared; month and year are not.
            var dateTimeNow = DateTime.Now.AddSeconds(2);
            var taskAvailable = _CurrentTaskList.Any(task =>
                                                     task.TaskDateTime.Day == dateTimeNow.Day
                                                     && task.TaskDateTime.Hour == dateTimeNow.Hour
                                                     && task.TaskDateTime.Minute == dateTimeNow.Minute);

            if (taskAvailable)
            {
                // A deferred query. Count() evaluates it once here and the foreach evaluates it
                // again on the UI thread. Tasks run in ascending TaskTypeNO order of queuing.
                var executableTasks = _CurrentTaskList.Where(
                                                     task =>
                                                     task.TaskDateTime.Day == dateTimeNow.Day
                                                     && task.TaskDateTime.Hour == dateTimeNow.Hour
                                                     && task.TaskDateTime.Minute == dateTimeNow.Minute)
                                                     .OrderBy(t => t.TaskTypeNO);

                // Several tasks due together switch notifications to count mode and restart both
                // counters from zero.
                if (executableTasks.Count() > 1)
                {
                    _IsMultipleTask = true;
                    _TaskEndedCount = 0;
                    _TaskStartedCount = 0;

                }
                else
                {
                    _IsMultipleTask = false;
                }
                // Runs synchronously on the UI thread, because TaskBarTasks is UI-bound and the
                // tasks' displayed Status and ProgressValue change here.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(() =>
                {
                    foreach (SchedulerTask task in executableTasks)
                    {
                        task.ProgressValue = 0;
                        task.Status = GetStatusTextbyStatusID((int)TaskStatus.WaitingforTagConnection, task.Tag);

                        if (task != null)
                        {
                            // Any earlier task-bar entry with the same tag key, tag and type is
                            // removed before the task is added, so a task appears once per run.
                            if (TaskBarTasks.Where(taskItem => taskItem.TagKey == task.TagKey && taskItem.Tag.Equals(task.Tag) && taskItem.TaskTypeNO == task.TaskTypeNO).ToList().Count > 0)
                            {
                                TaskBarTasks.Remove(TaskBarTasks.Where(taskItem => taskItem.TagKey == task.TagKey && taskItem.TaskTypeNO == task.TaskTypeNO).FirstOrDefault());
                            }

                            TaskBarTasks.Add(task);
                            // The queued object is the first task-bar entry matching tag key and
                            // type. Each work item then blocks on _TaskLock until the previous run
                            // releases it.
                            ThreadPool.QueueUserWorkItem(RunTask, TaskBarTasks.Where(tasks => tasks.TagKey == task.TagKey && tasks.TaskTypeNO == task.TaskTypeNO).FirstOrDefault());
                        }
                    }
                }));
            }
        }

        private void RunTask(object taskToRun)
        {
            lock (_TaskLock)
            {
                // Publishing the task in a shared field lets UpdateEvent direct incoming progress
                // to whichever task holds the lock.
                _Task = taskToRun as SchedulerTask;

                try
                {
                    _Status = TaskStatus.InProgress;

                    // Only these ten task types are executed. Any other type sets NotSupported
                    // without touching the device and goes straight to the retry handling below.
                    if (_Task.TaskTypeNO.Equals(((int)TaskTypes.ConfigureDevice)) ||
                       _Task.TaskTypeNO.Equals(((int)TaskTypes.PrintConfig)) ||
                       _Task.TaskTypeNO.Equals(((int)TaskTypes.Relays)) ||
                       _Task.TaskTypeNO.Equals(((int)TaskTypes.RelaysHistogram)) ||
                       _Task.TaskTypeNO.Equals(((int)TaskTypes.CalibrationHistory)) ||
                       _Task.TaskTypeNO.Equals(((int)TaskTypes.Histogram)) ||
                       _Task.TaskTypeNO.Equals(((int)TaskTypes.Memory)) ||
                       _Task.TaskTypeNO.Equals(((int)TaskTypes.OperationalInfo)) ||
                       _Task.TaskTypeNO.Equals(((int)TaskTypes.Calibrate)) ||
                       _Task.TaskTypeNO.Equals(((int)TaskTypes.ExtractDeviceInfo)))
                    {
                        UpdateIntialStatus(_Task, _Status);
                        // If the resolved device already has a DataSource, the task fails with
                        // FailedTagOpen and no ExecuteTaskModel is created.
                        if (FindTagOpenorNot())
                        {
                            _Status = TaskStatus.FailedTagOpen;
                            _Task.Status = GetStatusTextbyStatusID((int)_Status, _Task.Tag);
                        }
                        else
                        {
                            _ExecuteTaskModel = new ExecuteTaskModel(UnityContainer, EventAggregator, ResourceProvider, _Device, _Task.Tag);
                            // The tag must validate and a device instance must be created before
                            // anything starts. The ExtractDeviceInfo flag and the task's retry
                            // settings are passed through. If either call fails, the model's
                            // current Status is still used below as the result.
                            if (_ExecuteTaskModel.ValidateTag(_Task.TaskTypeNO) && _ExecuteTaskModel.CreateDeviceInstance(_Task.TaskTypeNO == ((int)TaskTypes.ExtractDeviceInfo),_Task.IsRetryForever,_Task.MinutesToRetry))
                            {
                                if (_Task.TaskTypeNO == ((int)TaskTypes.ExtractDeviceInfo))
                                {
                                    _Task.Status = GetStatusTextbyStatusID((int)TaskStatus.ExtractingReports,"");
                                    // An extract task with no output path in Parameters is marked
                                    // FailedSavingReports before StartTask is called.
                                    if(string.IsNullOrEmpty(_Task.Parameters))
                                    { _ExecuteTaskModel.Status = TaskStatus.FailedSavingReports; }

                                }
                                _ExecuteTaskModel.StartTask(_Task.TaskTypeNO, _Task);
                                // Polls every 20 ms until the model leaves InProgress, the task is
                                // cancelled or progress reaches 100. The progress value itself
                                // arrives through UpdateEvent.
                                while (_ExecuteTaskModel != null && _ExecuteTaskModel.Status == TaskStatus.InProgress &&
                                     !_Task.IsCancelled && _Task.ProgressValue != 100)
                                {
                                    Thread.Sleep(20);
                                }

                                _Status = _ExecuteTaskModel.Status;

                                // While the model reports a retry problem, the task shows that
                                // status and the loop waits in 50 ms steps. The wait ends when the
                                // status changes or the task is cancelled.
                                if (_ExecuteTaskModel.Status == TaskStatus.ProblemRetryingTask)
                                {
                                    _Task.Status = GetStatusTextbyStatusID((int)TaskStatus.ProblemRetryingTask, "");
                                    _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnTaskStatusRefreshEvent", ObjectNode = _Task });

                                    while (_ExecuteTaskModel != null && _ExecuteTaskModel.Status == TaskStatus.ProblemRetryingTask &&
                                      !_Task.IsCancelled)
                                    {
                                        Thread.Sleep(50);
                                    }
                                }

                                // Progress at 100 while the model is still InProgress is recorded
                                // as FailedToRunInRequiredTime.
                                if (_ExecuteTaskModel.Status == TaskStatus.InProgress
                                    && _Task.ProgressValue >= 100)
                                {
                                    _ExecuteTaskModel.Status = TaskStatus.FailedToRunInRequiredTime;
                                }

                                if (_Task.IsCancelled)
                                {
                                    _ExecuteTaskModel.CancelTask();
                                }

                            }

                            // Cancellation overrides the model's own result. The model is then
                            // disposed and cleared, so UpdateEvent stops applying progress for
                            // this run.
                            _Status = _Task.IsCancelled == false ? _ExecuteTaskModel.Status : TaskStatus.Cancelled;
                            _Task.Status = GetStatusTextbyStatusID((int)_Status, _Task.Tag);
                            _ExecuteTaskModel.Dispose();
                            _ExecuteTaskModel = null;
                        }

                    }
                    else
                    {
                        _Status = TaskStatus.NotSupported;
                    }
                    // Any status text other than the enum name "Successful" takes the retry path
                    // on the UI thread. Otherwise the next time and file name are computed, the
                    // run is logged and announced, and the task leaves the task bar.
                    if (!_Task.Status.Equals(TaskStatus.Successful.ToString()))
                    {
                        System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            HandleRetryForFailedTask();
                        }));

                    }
                    else
                    {
                        UpdateNextTime(_Task, (int)_Status);
                        UpdateNextParameter(_Task);
                        LogHistoryEntry(_Task, _Status);
                        HandleTaskNotification(_Task, _Status);
                        _Task.StopProgress();
                        System.Threading.Thread.Sleep(50);

                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            // The frequency is compared with the localized "res_Once" text.
                            // One-off tasks are deleted from the scheduler table and from
                            // CurrentTaskList. Recurring ones stay listed with their advanced
                            // time.
                            if (_Task.Frequency == ResourceProvider.GetString("res_Once"))
                            {
                                string criteria = string.Format("DELETE FROM {0} WHERE {1}={2} and {3}={4}", TableConstants.SchedulerTask, TableConstants.TagKey, _Task.TagKey, TableConstants.TaskType, _Task.TaskTypeNO);
                                Database.ExecuteQuery(criteria, "~");
                                CurrentTaskList.Remove(_CurrentTaskList.Where(taskItem => taskItem.TagKey == _Task.TagKey && taskItem.TaskTypeNO == _Task.TaskTypeNO).FirstOrDefault());
                            }

                            TaskBarTasks.Remove(TaskBarTasks.Where(taskItem => taskItem.TagKey == _Task.TagKey && taskItem.TaskTypeNO == _Task.TaskTypeNO).FirstOrDefault());
                            // Dispatcher.Invoke is synchronous, so _Task is disposed and cleared
                            // while this thread still holds _TaskLock.
                            _Task.Dispose();
                            _Task = null;
                            UpdateHeader();
                        }));

                    }
                }
                catch (Exception ex)
                {
                    // Any exception cancels the task and removes it from the task bar on the UI
                    // thread. The closure captures the local copy rather than the field. The error
                    // is logged and not rethrown, so the thread-pool item ends normally and
                    // releases the lock.
                    if (_Task != null)
                    {
                        _Task.CancelTask();
                        var failedTask = _Task;
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => TaskBarTasks.Remove(failedTask)));
                    }
                    SOLRELIO.Log.Error("TaskListViewModel:: RunTask() Exception occurred while executing task " + ex.Message);
                }
            }
        }
        /// <summary>
        /// Only recurring ExtractDeviceInfo tasks change. The new output path keeps the folder and
        /// becomes Tag_ExtractConfig_yyyyMMdd_HHmm plus an extension, built from TaskDateTime as it
        /// stands after UpdateNextTime. For example, tag T1 at 08:05 with a ".hart" path becomes
        /// folder\T1_ExtractConfig_&lt;yyyyMMdd&gt;_0805.hart.
        /// </summary>
        private void UpdateNextParameter(SchedulerTask task)
        {
            if (task.Frequency == ResourceProvider.GetString("res_Once"))
                return;
            if (task.TaskTypeNO == Convert.ToInt16(TaskTypes.ExtractDeviceInfo))
            {
                var folderPath = Path.GetDirectoryName(task.Parameters);
                var dateTimeStamp = task.TaskDateTime.Date.Year + (task.TaskDateTime.Date.ToString("MM")) + task.TaskDateTime.Date.ToString("dd") + "_"
                                    + task.TaskDateTime.ToString("HH") + task.TaskDateTime.ToString("mm");
                // Extensions are tested with Contains in this order: .xte, .icon3, .hart, .rts.
                // Any other path gets ".dxf".
                if (task.Parameters.Contains(".xte"))
                {
                    task.Parameters = folderPath + "\\" + task.Tag + "_ExtractConfig_" + dateTimeStamp + ".xte";
                }
                else if (task.Parameters.Contains(".icon3"))
                {
                    task.Parameters = folderPath + "\\" + task.Tag + "_ExtractConfig_" + dateTimeStamp + ".icon3";
                }
                else if (task.Parameters.Contains(".hart"))
                {
                    task.Parameters = folderPath + "\\" + task.Tag + "_ExtractConfig_" + dateTimeStamp + ".hart";
                }
                else if (task.Parameters.Contains(".rts"))
                {
                    task.Parameters = folderPath + "\\" + task.Tag + "_ExtractConfig_" + dateTimeStamp + ".rts";
                }
                else
                {
                    task.Parameters = folderPath + "\\" + task.Tag + "_ExtractConfig_" + dateTimeStamp + ".dxf";
                }

                // Single quotes in the path are doubled so the value stays one SQL string literal.
                // The new path is then stored against the task's row.
                var criteria = string.Format("UPDATE {0} SET {1}='{2}' WHERE {3}='{4}' and {5}={6}", TableConstants.SchedulerTask, HistoryTableConstants.Parameters, task.Parameters.Replace("'", "''"), TableConstants.TagKey, task.TagKey, TableConstants.TaskType, task.TaskTypeNO);
                Database.ExecuteQuery(criteria, "~");
            }
        }
        /// <summary>
        /// For recurring tasks only, sets _Task to Scheduled both in memory and in the scheduler
        /// table. Errors are logged and swallowed.
        /// </summary>
        private void UpdateNextStatus()
        {
            try
            {
                if (_Task.Frequency.Equals(ResourceProvider.GetString("res_Once")))
                    return;

                _Status = TaskStatus.Scheduled;
                _Task.Status = GetStatusTextbyStatusID((int)_Status, _Task.Tag);
                var nextTask = CurrentTaskList.Where(tasks => tasks.TaskTypeNO == Convert.ToInt16(TaskTypes.ExtractDeviceInfo) && tasks.Tag.Equals(_Task.Tag) && tasks.TagKey == _Task.TagKey).FirstOrDefault();

                string criteria = string.Format("UPDATE {0} SET {1}={2} WHERE {3}='{4}' and {5}={6}", TableConstants.SchedulerTask, HistoryTableConstants.Status, (int)TaskStatus.Scheduled, TableConstants.TagKey, _Task.TagKey, TableConstants.TaskType, _Task.TaskTypeNO);
                Database.ExecuteQuery(criteria, "~");
            }
            catch (Exception ex)
            {
                SOLRELIO.Log.Error("UpdateNextStatus(): error occurred while updating next status of task. " + ex.Message);
            }
        }

        private void UpdateHeader()
        {
            // For example, with res_Tasks "Tasks", res_Active "Active" and three entries on the
            // bar, Header reads "Tasks [ 3 Active]".
            Header = string.Format("{0} [ {1} {2}]", ResourceProvider.GetString("res_Tasks"), TaskBarTasks.Count, ResourceProvider.GetString("res_Active"));
        }
        private void PurgeLogEntries()
        {
            // Deletes history rows whose TimeStamp is older than PurgeLog days before the database
            // server's current time. For example, PurgeLog 30 removes everything older than 30
            // days. Nothing is purged without scheduler settings.
            if (Preference != null && Preference.SchedulerSetting != null)
            {
                var query = string.Format("DELETE FROM {0}  where {1} < DATEADD(day, -{2}, GETDATE())", TableConstants.SchedulerHistory, "TimeStamp", Preference.SchedulerSetting.PurgeLog);
                Database.ExecuteQuery(query, "~");
            }
        }
        private void LogHistoryEntry(SchedulerTask task, TaskStatus status)
        {
            try
            {
                var eventId = GetEventId(status, task.TaskTypeNO);
                string query;

                // Values follow the table's column order: tag key, three copies of the current
                // time, task type, a constant 0, the category derived from the event id, a flag
                // that is "1" only when the status value is 0, the event id, the escaped user
                // name, the literal "@value" and the numeric status. task.Description is passed to
                // ExecuteQuery alongside the query.
                query = string.Format("INSERT into {0} Values ('{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}',{11},'{12}')"
                                                                         , TableConstants.SchedulerHistory
                                                                         , task.TagKey
                                                                         , string.Format("{0:dd MMM yyyy HH:mm:ss.fff}", DateTime.Now)
                                                                         , task.TaskTypeNO
                                                                         , string.Format("{0:dd MMM yyyy HH:mm:ss.fff}", DateTime.Now)
                                                                         , string.Format("{0:dd MMM yyyy HH:mm:ss.fff}", DateTime.Now)
                                                                         , 0
                                                                         , (int)GetTaskCategorybyEventId(eventId)
                                                                         , (int)status == 0 ? "1" : "0"
                                                                         , eventId
                                                                         , (UserGroupModel.UserInfo.UserName ?? string.Empty).Replace("'", "''")
                                                                         , "@value"
                                                                         , (int)status
                                                                         );
                Database.ExecuteQuery(query, task.Description);
            }
            catch (Exception ex)
            {
                // Failures are only logged, so a history error never interrupts the completion
                // steps that follow.
                SOLRELIO.Log.Error("LogHistoryEntry(): error occurred while inserting history log " + ex.Message);
            }
        }
        /// <summary>
        /// Maps a final status and task type to an event id. Statuses not listed give 0.
        /// </summary>
        private int GetEventId(TaskStatus status, int tasktypeNo)
        {
            int eventId = 0;
            switch (status)
            {
                case TaskStatus.FailedToRunInRequiredTime:
                    eventId = ((int)VAEvents.FailedtoRunDownloadTask);
                    break;
                case TaskStatus.ProblemRetryingTask:
                    eventId = ((int)VAEvents.FailedtoRunDownloadTask);
                    break;
                case TaskStatus.CouldnotFindMatchingDeviceforTag:
                    eventId = ((int)VAEvents.NoDeviceFound);
                    break;
                case TaskStatus.NotSupported:
                    eventId = ((int)VAEvents.TaskNotSupported);
                    break;
                case TaskStatus.SchedulerStarted:
                    eventId = ((int)VAEvents.ScheduledJobStarted);
                    break;
                case TaskStatus.SchedulerStopped:
                    eventId = ((int)VAEvents.ScheduledJobStopped);
                    break;
                case TaskStatus.Successful:
                    {
                        // ConfigureDevice and PrintConfig map to RetrievedDeviceConfig. Relays and
                        // RelaysHistogram map to diagnostic data, Histogram maps to the histogram
                        // event, and every other successful type maps to ScheduledJobStopped.
                        if ((tasktypeNo == (Int16)TaskTypes.ConfigureDevice || tasktypeNo == (Int16)TaskTypes.PrintConfig))
                            eventId = ((int)VAEvents.RetrievedDeviceConfig);
                        else if ((tasktypeNo == (Int16)TaskTypes.PrintConfig || tasktypeNo == (Int16)TaskTypes.Relays || tasktypeNo == (Int16)TaskTypes.RelaysHistogram))
                            eventId = ((int)VAEvents.RetreivedDiagnosticData);
                        else if (tasktypeNo == (Int16)TaskTypes.Histogram)
                            eventId = ((int)VAEvents.RetrievedDeviceHistogram);
                        else
                            eventId = ((int)VAEvents.ScheduledJobStopped);
                    }
                    break;

                default:
                    break;
            }

            return eventId;
        }
        /// <summary>
        /// Event ids below 9 are Configuration, 9 to 11 are Diagnostic and 12 or more are System.
        /// An unmapped status gives id 0 and so Configuration.
        /// </summary>
        private TaskCategory GetTaskCategorybyEventId(int eventId)
        {
            if (eventId < 9)
                return TaskCategory.Configuration;
            else if (eventId < 12)
                return TaskCategory.Diagnostic;
            else
                return TaskCategory.System;
        }
        private void UpdateNextTimeandHistoryLogs()
        {
            try
            {
                string freqOnceText = ResourceProvider.GetString("res_Once");
                // The loop walks a ToList copy so entries can be removed from CurrentTaskList
                // during it.
                CurrentTaskList.ToList().ForEach(task =>
                {
                    // A one-off task on today's day of month whose time has passed is treated as
                    // missed. The current minute also counts as passed: at 14:30, a task set for
                    // 14:30 is deleted, logged as FailedToRunInRequiredTime and dropped from the
                    // list, while one set for 14:31 stays. Because this runs before the first
                    // FindandExecuteCurrentTasks, such a task does not run at start-up.
                    if (task.Frequency == freqOnceText && task.TaskDateTime.Day == DateTime.Now.Day
                      && (task.TaskDateTime.Hour < DateTime.Now.Hour || ((task.TaskDateTime.Hour == DateTime.Now.Hour) && (task.TaskDateTime.Minute <= DateTime.Now.Minute))))
                    {
                        string criteria = string.Format("DELETE FROM {0} WHERE {1}={2} and {3}={4}", TableConstants.SchedulerTask, TableConstants.TagKey, task.TagKey, TableConstants.TaskType, task.TaskTypeNO);
                        Database.ExecuteQuery(criteria, "~");
                        LogHistoryEntry(task, TaskStatus.FailedToRunInRequiredTime);
                        CurrentTaskList.Remove(task);
                    }
                    else
                    {
                        // Tasks that last ended with errors or a retry problem are rescheduled
                        // with the Rescheduled status. Others pass -1.
                        var status = task.Status == GetStatusTextbyStatusID((int)TaskStatus.CmpleteswithErrors, "") || task.Status == GetStatusTextbyStatusID((int)TaskStatus.ProblemRetryingTask, "") ? (int)TaskStatus.Rescheduled : -1;
                        UpdateNextTime(task, status);
                    }
                });

            }
            catch (Exception ex)
            {
                SOLRELIO.Log.Error("TaskListViewModel: Error occurred while updating next time and history log" + ex.Message);
            }
        }

        /// <summary>
        /// Returns true when the IDevice resolved from the container has a non-null DataSource. Any
        /// exception during resolution counts as false.
        /// </summary>
        private bool FindTagOpenorNot()
        {
            try
            {
                var device = UnityContainer.Resolve<IDevice>();
                return device.DataSource == null ? false : true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Refreshes the header and shows the waiting text. It then starts the progress display and
        /// replaces the text with the given status. The numeric status is written to the task's row
        /// and the start is announced.
        /// </summary>
        private void UpdateIntialStatus(SchedulerTask task, TaskStatus status)
        {
            UpdateHeader();
            task.Status = GetStatusTextbyStatusID((int)TaskStatus.WaitingforTagConnection, task.Tag);

            task.StartProgress();
            task.Status = GetStatusTextbyStatusID((int)status, task.Tag);
            string criteria = string.Format("update {0} set {1}='{2}' WHERE {3}={4} and {5}={6}", TableConstants.SchedulerTask, HistoryTableConstants.Status, (int)status, TableConstants.TagKey, task.TagKey, TableConstants.TaskType, task.TaskTypeNO);
            Database.ExecuteQuery(criteria, "~");
            HandleTaskNotification(task, status);
            
        }
        private void HandleTaskNotification(SchedulerTask task, TaskStatus status)
        {
        
            // Every call first publishes a status refresh for the task. The status-bar message
            // below depends on whether several tasks share this minute.
            _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnTaskStatusRefreshEvent", ObjectNode = task });
            if (_IsMultipleTask)
            {
                if (status == TaskStatus.InProgress)
                {
                    _TaskStartedCount++;
                }
                else
                {
                    _TaskStartedCount--;
                    _TaskEndedCount++;
                }
                var numOfTaskStarted = string.Format(ResourceProvider.GetString("res_NumOfTaskStarted"), _TaskStartedCount);
                var numOfTaskEnded = string.Format(ResourceProvider.GetString("res_NumOfTaskEnded"), _TaskEndedCount);
                _StatusUpdateEvent.Publish(
                    new StatusInfo
                    {
                        Type = EventType.TaskStatus,
                        ObjectValue = numOfTaskStarted + Environment.NewLine + numOfTaskEnded,
                        Value = ResourceProvider.GetString("res_TaskActivity")
                    });
            }
            else
            {

                if (status == TaskStatus.InProgress)
                {
                    _StatusUpdateEvent.Publish(
                       new StatusInfo
                       {
                           Type = EventType.TaskStatus,
                           ObjectValue = string.Format(ResourceProvider.GetString("res_TaskStartedMsg"), task.TaskType, task.Tag),
                           Value = ResourceProvider.GetString("res_TaskStarted")
                       });
                }
                else
                {
                    _StatusUpdateEvent.Publish(
                      new StatusInfo
                      {
                          Type = EventType.TaskStatus,
                          ObjectValue = string.Format(ResourceProvider.GetString("res_TaskEndedMsg"), task.TaskType, task.Tag, Environment.NewLine, ResourceProvider.GetString(status == TaskStatus.Failed ? "res_Failed" : "res_Completed")),                         
                          Value = ResourceProvider.GetString("res_TaskEnded")
                      });

                }
            }
        }
       
        /// <summary>
        /// Moves the task forward by MinutesToRetry, so the minute timer selects it again. For
        /// example, a task due at 10:00 with 15 minutes to retry is picked up at 10:15. Status
        /// becomes Retrying and the flag records whether this retry counts toward the single
        /// allowed retry.
        /// </summary>
        private void RetryScheduledTask(bool isTaskRetried)
        {
            try
            {
                if (_Task != null)
                {
                    _Task.TaskDateTime = _Task.TaskDateTime.AddMinutes(_Task.MinutesToRetry);
                    _Status = TaskStatus.Retrying;
                    _Task.Status = GetStatusTextbyStatusID((int)_Status, _Task.Tag);
                    _Task.IsTaskRetried = isTaskRetried;

                    // The list entry is matched on Tag, TagKey and task type and replaced with the
                    // running instance, which carries the new time.
                    var taskFind = CurrentTaskList.Where(_task => _task.Tag.Equals(_Task.Tag) && _task.TagKey == _Task.TagKey && _task.TaskTypeNO == _Task.TaskTypeNO).FirstOrDefault();
                   
                    CurrentTaskList.Remove(taskFind);
                    CurrentTaskList.Add(_Task);

                    // The running instance is already on the task bar. When more than one entry
                    // matches, the first match is removed.
                    if (TaskBarTasks.Where(taskItem => taskItem.TagKey == _Task.TagKey && taskItem.Tag.Equals(_Task.Tag) && taskItem.TaskTypeNO == _Task.TaskTypeNO).ToList().Count > 1)
                    {
                        TaskBarTasks.Remove(TaskBarTasks.Where(taskItem => taskItem.TagKey == _Task.TagKey && taskItem.TaskTypeNO == _Task.TaskTypeNO).FirstOrDefault());
                    }

                    var schdeuleTask = CurrentTaskList.Where(tasks => tasks.TaskTypeNO == _Task.TaskTypeNO && tasks.Tag.Equals(_Task.Tag) && tasks.TagKey == _Task.TagKey).FirstOrDefault();
                    // After the replacement, the list entry found here is normally _Task itself.
                    // The update event therefore copies the task's fields onto the same object
                    // before the refresh is published.
                    _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnUpdateTaskEvent", ObjectNode = schdeuleTask, ObjectInfo = true.ToString() });
                    _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnTaskStatusRefreshEvent", ObjectNode = _Task });
                    // The new time and the Retrying status are written to the task's row, so the
                    // retry survives a restart.
                    string criteria = string.Format("UPDATE {0} SET {1}='{2}',{3}={4} WHERE {5}='{6}' and {7}={8}", TableConstants.SchedulerTask, HistoryTableConstants.NextTime, schdeuleTask.TaskDateTime, HistoryTableConstants.Status, (int)TaskStatus.Retrying, TableConstants.TagKey, _Task.TagKey, TableConstants.TaskType, _Task.TaskTypeNO);

                    Database.ExecuteQuery(criteria, "~");

                }
            }
            catch (Exception ex)
            {
                // On failure the task is cancelled and removed from the task bar. The error is
                // logged, not rethrown.
                if (_Task != null)
                {
                    _Task.CancelTask();
                    TaskBarTasks.Remove(_Task);
                }
                SOLRELIO.Log.Error("TaskListViewModel:: RetryScheduledTask() Exception occurred while executing task " + ex.Message);
            }
        }
        /// <summary>
        /// Decides what follows an unsuccessful run. Retry-forever tasks are retried without being
        /// marked. Other tasks get one marked retry. A task that fails again after its marked retry
        /// is finalised: next time, next file name, history, Scheduled status and an end
        /// notification. Example: a run fails at 08:00 with 10 minutes to retry, so it retries at
        /// 08:10. If that run fails too, the task moves to its next scheduled time.
        /// </summary>
        private void HandleRetryForFailedTask()
        {
            try
            {
                if (_Task != null)
                {
                    if (_Task.IsRetryForever)
                    {
                        RetryScheduledTask(false);
                    }
                    else if (!_Task.IsTaskRetried)
                    {
                        RetryScheduledTask(true);
                    }
                    else if (_Task.IsTaskRetried)
                    {
                        UpdateNextTime(_Task, (int)_Status);
                        UpdateNextParameter(_Task);
                        LogHistoryEntry(_Task, _Status);
                        UpdateNextStatus();
                        HandleTaskNotification(_Task, _Status);
                        _Task.StopProgress();
                        System.Threading.Thread.Sleep(50);

                        // This method already runs on the UI thread through RunTask's Invoke, so
                        // this nested Invoke executes immediately on the same thread.
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            if (_Task.Frequency == ResourceProvider.GetString("res_Once"))
                            {
                                string criteria = string.Format("DELETE FROM {0} WHERE {1}={2} and {3}={4}", TableConstants.SchedulerTask, TableConstants.TagKey, _Task.TagKey, TableConstants.TaskType, _Task.TaskTypeNO);
                                Database.ExecuteQuery(criteria, "~");
                                CurrentTaskList.Remove(_CurrentTaskList.Where(taskItem => taskItem.TagKey == _Task.TagKey && taskItem.TaskTypeNO == _Task.TaskTypeNO).FirstOrDefault());
                            }

                            TaskBarTasks.Remove(TaskBarTasks.Where(taskItem => taskItem.TagKey == _Task.TagKey && taskItem.TaskTypeNO == _Task.TaskTypeNO).FirstOrDefault());
                            _Task.Dispose();
                            _Task = null;
                            UpdateHeader();
                        }));
                    }
                }
            }
            catch (Exception ex)
            {
                if (_Task != null)
                {
                    _Task.CancelTask();
                    TaskBarTasks.Remove(_Task);
                }
                SOLRELIO.Log.Error("TaskListViewModel:: HandleRetryForFailedTask() Exception occurred while executing task " + ex.Message);
            }
        }
        #endregion

        #region IDisposable

        /// <summary>
        /// When disposing, the timer is stopped and released, a still-running scheduler thread is
        /// interrupted and aborted, and the device is disposed. _TaskLock is then set to null
        /// before the base class disposes.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (_Timer != null)
                {
                    _Timer.Enabled = false;
                    _Timer.Stop();
                    _Timer.Dispose();
                    _Timer = null;
                }

                if (_SchedulerThread != null)
                {
                    if (_SchedulerThread.IsAlive)
                    {
                        _SchedulerThread.Interrupt();
                        _SchedulerThread.Abort();
                    }
                }
                _SchedulerThread = null;
                if (_Device != null)
                {
                    _Device.Dispose();
                    _Device = null;
                }
                _TaskLock = null;
            }
            base.Dispose(isDisposable);

        }
        #endregion
    }

}
