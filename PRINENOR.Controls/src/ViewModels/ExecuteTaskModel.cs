/*
 * Runs one scheduled or batch task against a single field device found by tag, on its own
 * background thread, and reports the outcome through the Status property. The caller builds the
 * model for a tag, checks the tag with ValidateTag, builds the device connection with
 * CreateDeviceInstance, then picks the task by number with StartTask. Every task body follows the
 * same shape: set up a widget or controller on the UI thread through the dispatcher, wait out a
 * lost connection if retry is configured, perform the read, write or operation, and turn the
 * result and the final communication status into a TaskStatus. CancelTask,
 * DisconnectAndDisposeDevice and Dispose tear down the thread, the retry timer and the device, and
 * they share the retry flag and the device field with the running task.
 */
using System;
using System.Collections.Generic;
using DPI;
using DPI.Common;
using DPI.Data;
using DPI.Network;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using DPI.Localization;
using System.Data;
using DPI.Common.Components;
using DPI.Controls;
using PRINENOR.Database;
using PRINENOR.Controls.Components;
using System.Threading;
using System.Data.SqlServerCe;
using System.Reflection;
using DPI.Converters;
using DPI.Implementor.Handlers;
using DPI.Database;
using DPI.UI.Dialogs.DeviceConfigurationWizard;
using DPI.Implementor.Modbus;
using System.Management;
using System.Windows.Controls;
using System.Windows.Documents;
using System.IO.Compression;
using DPI.Notification.Api;
using PRINENOR.Api;
using System.Net.NetworkInformation;
using System.Xml.Serialization;

namespace PRINENOR.Controls.ViewModels
{
    /// <summary>
    /// View model for one background task on one tag. The task thread, the retry timer callback and
    /// UI-thread dispatcher calls all read and write the fields below, so any of them may see a
    /// device that another has just disconnected and set to null.
    /// </summary>
    public class ExecuteTaskModel : BaseViewModel
    {
        #region Instance Variables
        /// <summary>
        /// Connection built by CreateDeviceInstance. Every task body except the report task reads
        /// it, and DisconnectAndDisposeDevice sets it to null on the UI thread.
        /// </summary>
        DeviceUI _Device = null;
        Thread _TaskThread = null;
        /// <summary>
        /// Retry window in minutes. The -1 default means no timed retry, and a task body then only
        /// waits for the connection when _IsRetryForEver is set.
        /// </summary>
        int _MinutesToRetry = -1;
        string _Tag = string.Empty;
        /// <summary>
        /// Ends the wait loop in HandleRetry. The retry timer sets it, and so does
        /// DisconnectAndDisposeDevice, so a cancel or teardown releases a task that is waiting for
        /// the device.
        /// </summary>
        bool _TimerExpired = false;
        /// <summary>
        /// Starts as InProgress. PollAndReadData keeps polling only while the status is InProgress
        /// or ProblemRetryingTask, so setting the public Status to any other value, such as
        /// Cancelled, stops polling and retrying early.
        /// </summary>
        TaskStatus _Status = TaskStatus.InProgress;
        /// <summary>
        /// When true, HandleRetry starts no timer and waits until the connection is good, the task
        /// is cancelled or _TimerExpired is set by a teardown.
        /// </summary>
        bool _IsRetryForEver = false;
        IDevice _CurrentDevice;
        /// <summary>
        /// Exists only while a timed HandleRetry is running. Dispose also stops and disposes it if
        /// a retry is still in progress.
        /// </summary>
        System.Timers.Timer _Timer;
        /// <summary>
        /// Snapshot of the polled devices, taken once in the constructor. ValidateTag searches it
        /// for the tag, and the non-report branch of GetConnectionProperties takes its connection
        /// properties from it.
        /// </summary>
        DeviceIdentifierList _PolledDeviceList;
        /// <summary>
        /// Scheduler entry whose Parameters, Description and report settings the task bodies read.
        /// StartTask stores it for most task numbers, and Dispose disposes it, so this model owns
        /// it once it has been passed in.
        /// </summary>
        SchedulerTask _SchedulerTask;
        #endregion

        #region Public variables

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value does not change. It is set both
        /// from the task thread and from code run on the UI thread through the dispatcher.
        /// </summary>
        public TaskStatus Status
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
        #endregion

        #region Constructor
        /// <summary>
        /// Stores the target tag and the device that is currently open, then takes the polled
        /// device list at once. Tags that appear after construction are therefore not seen by
        /// ValidateTag or GetConnectionProperties.
        /// </summary>
        public ExecuteTaskModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, IDevice device, string tag) : base(unityContainer, eventAggregator, resourceProvider)
        {
            this._Tag = tag;
            this._CurrentDevice = device;
            this._PolledDeviceList = GetPolledDeviceList();
        }
        #endregion Constructor

        #region Private methods

        /// <summary>
        /// Returns true when the task may run for _Tag, and otherwise sets a failure Status that
        /// says why. Report tasks skip all checks.
        /// </summary>
        internal bool ValidateTag(int taskNo)
        {
            if (taskNo == (int)Tasks.PrintDiagnosticReport) //report task
            {
                return true;
            }

            // A tag that is already open as the current device is refused with FailedTagOpen. A
            // missing device or a missing identity skips this check.
            if (this._CurrentDevice != null && this._CurrentDevice.Identity != null)
            {
                if (this._CurrentDevice.Identity.DeviceTag == this._Tag)
                {
                    this.Status = TaskStatus.FailedTagOpen;
                    return false;
                }
            }

            // The tag must match the DeviceTag of at least one polled device. A null list counts
            // as no match.
            if (this._PolledDeviceList == null || !this._PolledDeviceList.Any(device => device.DeviceTag == this._Tag))
            {
                this.Status = TaskStatus.CouldnotFindMatchingDeviceforTag;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stores the retry settings that the task bodies read later, and then builds the device. A
        /// false result means Status is already Failed and no task should be started.
        /// </summary>
        internal bool CreateDeviceInstance(bool isReport,bool isRetryForever = false, int minutesToRetry = -1)
        {
            this._IsRetryForEver = isRetryForever;
            this._MinutesToRetry = minutesToRetry;

            // A null result means either that the tag row has no key (report) or that no polled
            // device carries the tag.
            var connProperties = GetConnectionProperties(isReport);
            if (connProperties == null)
            {
                this.Status = TaskStatus.Failed;
                return false;
            }
            // The `as` cast gives null when SetupDevice returns something other than a DeviceUI,
            // and that case fails in the same way as a missing connection.
            this._Device = SetupDevice(connProperties) as DeviceUI;

            if (this._Device == null)
            {
                this.Status = TaskStatus.Failed;
                return false;
            }
            // Marks the device for background use before any task thread runs. Several task bodies
            // set this flag again on the UI thread.
            this._Device.IsBackgroundTask = true;
            return true;
        }

        /// <summary>
        /// For reports, builds a DeviceIdentity from the stored row of the Tag table. In all other
        /// cases, returns the first polled entry whose DeviceTag equals _Tag, or null when there is
        /// none.
        /// </summary>
        private NamedProperties GetConnectionProperties(bool isReport)
        {
            if (isReport)
            {
                var tagInfo = this.Database.GetRow("Tag", "Tag", this._Tag);
                // A row without a TagKey is treated as an unknown tag, and the caller then fails
                // the task.
                if (tagInfo["TagKey"] == DBNull.Value)
                {
                    return null;
                }
                var identity = new DeviceIdentity();
                identity.ProtocolType = this.GetProtocolType(Convert.ToByte(tagInfo["ProtocolType"].ToString()));
                identity.UserName = tagInfo["Creator"].ToString();
                identity.DeviceModel = this.GetActuatorModel(tagInfo["ActuatorModel"].ToString());
                // A database null for the polling address or for the revision becomes -1 rather
                // than throwing in Convert.
                identity.Address = tagInfo["ActuatorPollingAddress"] != DBNull.Value ? Convert.ToInt32(tagInfo["ActuatorPollingAddress"]) : -1;
                identity.DeviceTag = tagInfo["Tag"].ToString();
                identity.SoftwareRevision = tagInfo["DeviceRevision"] != DBNull.Value ? Convert.ToInt32(tagInfo["DeviceRevision"]) : -1;
                identity.DeviceCode = this.GetDeviceCode(identity.DeviceModel);
                // The connection type is worked out in two steps: protocol type, then protocol
                // mode, then connection type. So ProtocolType must be set before this line.
                identity.ConnectionType = this.GetConnectionType(this.GetProtocolMode(identity.ProtocolType));
                return new NamedProperties(identity);
            }
            // Identical tags are not checked for, so if two polled devices share a tag the first
            // one in list order wins.
            return _PolledDeviceList.Where(device => device.DeviceTag == this._Tag).FirstOrDefault();
        }

        /// <summary>
        /// Maps a task number from 1 to 10 to its worker method and runs it on a new background STA
        /// thread. An unknown number starts nothing and leaves Status unchanged. Storing a thread
        /// for a second call replaces the first without stopping it.
        /// </summary>
        internal void StartTask(int taskID, SchedulerTask task = null)
        {
            switch (taskID)
            {
                case 1: //Extract device info
                    this._SchedulerTask = task;
                    this._TaskThread = new Thread(RunExtractDeviceInfoTask) { IsBackground = true };
                    // STA is set because the workers create WPF widgets and controllers through
                    // the dispatcher.
                    this._TaskThread.SetApartmentState(ApartmentState.STA);
                    this._TaskThread.Start();
                    break;
                case 2: //Read Max Torque data
                    this._SchedulerTask = task;
                    this._TaskThread = new Thread(RunReadMaxTorqueTask) { IsBackground = true };
                    this._TaskThread.SetApartmentState(ApartmentState.STA);
                    this._TaskThread.Start();
                    break;
                case 3: //Partial stroke test
                    this._SchedulerTask = task;
                    this._TaskThread = new Thread(RunPSTTask) { IsBackground = true };
                    this._TaskThread.SetApartmentState(ApartmentState.STA);
                    this._TaskThread.Start();
                    break;
                case 4: //Full stroke test
                    this._SchedulerTask = task;
                    this._TaskThread = new Thread(RunFSTTask) { IsBackground = true };
                    this._TaskThread.SetApartmentState(ApartmentState.STA);
                    this._TaskThread.Start();
                    break;
                case 5: //Partial stroke test (Baseline)
                    this._SchedulerTask = task;
                    this._TaskThread = new Thread(RunPSTBaselineTask) { IsBackground = true };
                    this._TaskThread.SetApartmentState(ApartmentState.STA);
                    this._TaskThread.Start();
                    break;
                case 6: //Partial stroke test (Normal)
                    this._SchedulerTask = task;
                    this._TaskThread = new Thread(RunPSTNormalTask) { IsBackground = true };
                    this._TaskThread.SetApartmentState(ApartmentState.STA);
                    this._TaskThread.Start();
                    break;
                case 7: //Status Monitor
                    this._SchedulerTask = task;
                    this._TaskThread = new Thread(RunStatusMonitorTask) { IsBackground = true };
                    this._TaskThread.SetApartmentState(ApartmentState.STA);
                    this._TaskThread.Start();
                    break;
                // Tasks 8 and 10 do not store the scheduler task, because their workers never read
                // it.
                case 8: //Exit from setup mode
                    this._TaskThread = new Thread(RunExitFromSetupModeTask) { IsBackground = true };
                    this._TaskThread.SetApartmentState(ApartmentState.STA);
                    this._TaskThread.Start();
                    break;
                // A report needs its scheduler entry. When task is null nothing is started and
                // Status stays as it was.
                case 9: //Scheduler report
                    if (task != null)
                    {
                        this._SchedulerTask = task;
                        this._TaskThread = new Thread(ExecuteReportTask) { IsBackground = true };
                        this._TaskThread.SetApartmentState(ApartmentState.STA);
                        this._TaskThread.Start();
                    }
                    break;
                case 10: // Clear ESD request
                    this._TaskThread = new Thread(RunClearESDTask) { IsBackground = true };
                    this._TaskThread.SetApartmentState(ApartmentState.STA);
                    this._TaskThread.Start();
                    break;
            }
        }

        /// <summary>
        /// Builds the device-info widget on the UI thread, waits for the connection if retry is
        /// configured, and then runs a device-info operation chosen by protocol and model. It
        /// passes the scheduler Parameters as the operation value.
        /// </summary>
        internal void RunExtractDeviceInfoTask()
        {
            try
            {
                if (this._Device != null)
                {
                    // Invoke is synchronous, so the task thread blocks until the widget and the
                    // Controller exist before it reads them below.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                    {
                        if (this._Device != null)
                        {
                            this._Device.IsBackgroundTask = true;
                            this._Device.WidgetSetName = "ExtractDeviceInfo";
                            this._Device.ControlFactory.CreateWidget(this.UnityContainer, this._Device, null, this._Device.DeviceConfiguration.GetWidgetDefinition(this._Device.WidgetSetName));

                            this._Device.Controller = this._Device.GetWidget(this._Device.WidgetSetName);
                        }
                    }));

                    {
                        if (this._Device.GetCommunicationStatus() != (int)CommunicationStatusValues.Good)
                        {
                            // Without retry settings a bad connection does not stop the task here.
                            // The operation still runs, and the check at the end then reports
                            // DeviceNotConnected.
                            if (this._MinutesToRetry != -1 || this._IsRetryForEver)
                            {
                                // Passing StatusMonitor makes HandleRetry poll the device once
                                // more after the connection comes back.
                                var success = this.HandleRetry(TaskTypes.StatusMonitor);
                                if (!success)
                                {
                                    this.Status = TaskStatus.DeviceNotConnected;
                                    this.DisconnectAndDisposeDevice();
                                    return;
                                }
                            }
                        }

                        // Empty or missing Parameters cannot run an extract operation, so the task
                        // fails without touching the device.
                        if (this._SchedulerTask != null && this._SchedulerTask.Parameters != null && !string.IsNullOrEmpty(this._SchedulerTask.Parameters))
                        {
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                            {
                                // The operation name is chosen in this order: serial or Bluetooth
                                // connection first, then HART for two model groups, then fieldbus,
                                // and otherwise the generic operation. Each runs with the
                                // "Scheduler" precondition.
                                if (this._Device.Identity.ProtocolType == "RS232" || this._Device.Identity.ConnectionType == "dpi.xters232.serial.bluetooth")
                                {
                                    this.Status = this._Device != null && this._Device.Controller.ExecuteOperation(new ControlDefinition { Name = "XTERS232ExtractDeviceInfoOperation", Value = this._SchedulerTask.Parameters, PreCondition = "Scheduler" }) ? TaskStatus.Successful : TaskStatus.Failed;
                                }
                                else if ((this._Device.Identity.DeviceModel.Equals("XTE3000") || this._Device.Identity.DeviceModel.Equals("ICON3000")) && this._Device.Identity.ProtocolType == "HART")
                                {
                                    this.Status = this._Device != null && this._Device.Controller.ExecuteOperation(new ControlDefinition { Name = "HartExtractDeviceInfoOperation", Value = this._SchedulerTask.Parameters, PreCondition = "Scheduler" }) ? TaskStatus.Successful : TaskStatus.Failed;
                                }
                                else if (this._Device.Identity.DeviceModel.Equals("RTS") && this._Device.Identity.ProtocolType == "HART")
                                {
                                    this.Status = this._Device != null && this._Device.Controller.ExecuteOperation(new ControlDefinition { Name = "HartExtractDeviceInfoOperation", Value = this._SchedulerTask.Parameters, PreCondition = "Scheduler" }) ? TaskStatus.Successful : TaskStatus.Failed;
                                }
                                else if ((this._Device.Identity.DeviceModel.Equals("XTE3000") || this._Device.Identity.DeviceModel.Equals("ICON3000")) && this._Device.Identity.ProtocolType == "Fieldbus")
                                {
                                    this.Status = this._Device != null && this._Device.Controller.ExecuteOperation(new ControlDefinition { Name = "FFExtractDeviceInfoOperation", Value = this._SchedulerTask.Parameters, PreCondition = "Scheduler" }) ? TaskStatus.Successful : TaskStatus.Failed;
                                }
                                else
                                {
                                    this.Status = this._Device != null && this._Device.Controller.ExecuteOperation(new ControlDefinition { Name = "ExtractDeviceInfoOperation", Value = this._SchedulerTask.Parameters, PreCondition = "Scheduler" }) ? TaskStatus.Successful : TaskStatus.Failed;
                                }
                            }));
                        }
                        else
                        {
                            // Reached when there is no scheduler entry or no parameters. A bad
                            // connection below still replaces Failed with DeviceNotConnected.
                            this.Status = TaskStatus.Failed;
                        }

                        // Checked after the operation, so a link lost during the operation is
                        // reported as DeviceNotConnected even when the operation returned true.
                        if (this._Device.GetCommunicationStatus() != (int)CommunicationStatusValues.Good)
                        {
                            Status = TaskStatus.DeviceNotConnected;
                        }
                    }
                }
            }
            catch (Exception)
            {
                this.Status = TaskStatus.Failed;
            }
        }

        /// <summary>
        /// Reads the maximum-torque profile through a widget controller and saves it as a data set
        /// named after the scheduler description. Only two device names may go past the first
        /// check.
        /// </summary>
        internal void RunReadMaxTorqueTask()
        {
            try
            {
                // With a non-null device whose name is neither of the two supported names, the
                // task fails at once. With a null device the check falls through, and the later
                // dereference throws, which the catch turns into Failed.
                if ((this._Device != null && !this._Device.Identity.DeviceName.Equals("TEC2")) && !this._Device.Identity.DeviceName.Equals("M2CP"))
                {
                    this.Status = TaskStatus.Failed;
                    return;
                }
                // The torque profile widget and its Controller are created on the UI thread before
                // the connection is checked.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                    {
                        if (this._Device != null)
                        {
                            this._Device.IsBackgroundTask = true;
                            this._Device.WidgetSetName = "MaxTorqueProfileWidget";
                            this._Device.ControlFactory.CreateWidget(this.UnityContainer, this._Device, null, this._Device.DeviceConfiguration.GetWidgetDefinition(this._Device.WidgetSetName));

                            this._Device.Controller = this._Device.GetWidget(this._Device.WidgetSetName);
                        }
                    }));

                // The status is captured before any retry and read again after a successful
                // retry. The DeviceNotConnected override at the end uses this value.
                int status = this._Device.GetCommunicationStatus();
                if (status != (int)CommunicationStatusValues.Good)
                {
                    if (this._MinutesToRetry != -1 || this._IsRetryForEver)
                    {
                        // ReadMaxTorque is passed so that HandleRetry does not run
                        // PollAndReadData. Data for this task comes from the subscriptions below.
                        var success = this.HandleRetry(TaskTypes.ReadMaxTorque);
                        if (!success)
                        {
                            this.Status = TaskStatus.DeviceNotConnected;
                            this.DisconnectAndDisposeDevice();
                            return;
                        }
                        status = this._Device.GetCommunicationStatus();
                    }
                }
                if (this._SchedulerTask != null)
                {
                    // Subscriptions and the refresh must be set up on the UI thread, where the
                    // controller lives.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                    {
                        this.HandleSubscribleAndRead();
                    }));

                    // Waits in 500 ms steps until the controller reports that it has executed as
                    // many subscriptions as it holds, which means the profile reads have finished.
                    while ((this._Device.Controller as WidgetController).NumberOfSubscriptionExecuted != this._Device.Controller.WidgetSubscriptions.Count)
                    {
                        Thread.Sleep(500);
                    }

                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                   {
                       // A blank description is replaced by "Scheduled." so that the saved data
                       // set always has a name.
                       if (string.IsNullOrEmpty(this._SchedulerTask.Description))
                       {
                           this._SchedulerTask.Description = "Scheduled.";
                       }
                       // The save runs on the UI thread and gives Successful only when the device
                       // still exists and the operation returns true.
                       this.Status = this._Device != null && this._Device.Controller.ExecuteOperation(new ControlDefinition { Name = "SaveDataSetOperation", Value = this._SchedulerTask.Description}) ? TaskStatus.Successful : TaskStatus.Failed;
                   }));
                }
                else
                {
                    // Without a scheduler entry there is no description or dataset to save, so the
                    // task fails.
                    this.Status = TaskStatus.Failed;
                }

                // This uses the status read before the operation, refreshed after any successful
                // retry.
                if (status != (int)CommunicationStatusValues.Good)
                {
                    this.Status = TaskStatus.DeviceNotConnected;
                }
            }
            catch (Exception ex)
            {
                this.Status = TaskStatus.Failed;
                Log.Info("RunReadMaxTorqueTask:: Exception occurred while running batchrunner task " + ex.ToString());
            }
        }

        /// <summary>
        /// Polls the status monitor widget for one full read and saves the result as a data set.
        /// Unlike the other tasks, it polls before checking whether retry is needed.
        /// </summary>
        internal void RunStatusMonitorTask()
        {
            try
            {
                // There is no null check on _Device here. A missing device throws inside the
                // dispatcher call and ends up in the catch as Failed.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                    {
                        this._Device.IsBackgroundTask = true;
                        this._Device.WidgetSetName = "StatusMonitorWidget";
                        this._Device.ControlFactory.CreateWidget(this.UnityContainer, this._Device, null, this._Device.DeviceConfiguration.GetWidgetDefinition(this._Device.WidgetSetName));

                        this._Device.Controller = this._Device.GetWidget(this._Device.WidgetSetName);
                    }));

                // Polling returns the last communication status it saw, so this single call both
                // reads the data and detects a lost link.
                var status = this.PollAndReadData();
                if (status != (int)CommunicationStatusValues.Good)
                {
                    if (this._MinutesToRetry != -1 || this._IsRetryForEver)
                    {
                        // After a good reconnect, HandleRetry polls again because the type is
                        // StatusMonitor, and the status is then read fresh.
                        var success = this.HandleRetry(TaskTypes.StatusMonitor);
                        if (!success)
                        {
                            this.Status = TaskStatus.DeviceNotConnected;
                            this.DisconnectAndDisposeDevice();
                            return;
                        }
                        status = this._Device.GetCommunicationStatus();
                    }
                }

                // This tests the poll result, or the status read after a successful HandleRetry,
                // which polls again.
                if (status != (int)CommunicationStatusValues.Good)
                {
                    this.Status = TaskStatus.DeviceNotConnected;
                    return;
                }
                // Reads _SchedulerTask.Description without a null check, and any exception in the
                // save lands in the catch as Failed.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                {
                    this.Status = this._Device != null && this._Device.Controller.ExecuteOperation(new ControlDefinition { Name = "SaveDataSetOperation", Value = this._SchedulerTask.Description }) ? TaskStatus.Successful : TaskStatus.Failed;
                }));
            }
            catch (Exception ex)
            {
                this.Status = TaskStatus.Failed;
                Log.Info("RunStatusMonitorTask:: Exception occurred while running batchrunner task " + ex.ToString());
            }
        }

        /// <summary>
        /// Writes false to the VA_ClearESD item with a single retry at priority 1. It reports
        /// Successful only when the write status is good and the connection is still good
        /// afterwards.
        /// </summary>
        internal void RunClearESDTask()
        {
            try
            {
                // As in the other write tasks, a bad link without retry settings does not stop the
                // write. The check after the write reports it instead.
                if (this._Device.GetCommunicationStatus() != (int)CommunicationStatusValues.Good)
                {
                    if (this._MinutesToRetry != -1 || this._IsRetryForEver)
                    {
                        var success = this.HandleRetry(TaskTypes.StatusMonitor);
                        if (!success)
                        {
                            this.Status = TaskStatus.DeviceNotConnected;
                            this.DisconnectAndDisposeDevice();
                            return;
                        }
                    }
                }
                DiagnosticInfo diagnosticInfo = null;
                ItemResult itemResult = null;
                var stausCode = this._Device.Write(new OperationContext { NumberOfRetry = 1,Priority=1 }, new ItemValue("VA_ClearESD", false), out itemResult, out diagnosticInfo);

                // A lost connection takes priority over the write result, so a good status code
                // with a dropped link still gives DeviceNotConnected.
                if (this._Device.GetCommunicationStatus() != (int)CommunicationStatusValues.Good)
                {
                    this.Status = TaskStatus.DeviceNotConnected;
                    return;
                }

                this.Status = StatusCode.IsGood(stausCode) ? TaskStatus.Successful : TaskStatus.Failed;
            }
            catch (Exception)
            {
                this.Status = TaskStatus.Failed;
            }
        }
        /// <summary>
        /// Clears setup mode on the device by writing to VA_SetupMode. Two device names are refused
        /// as NotSupported before any connection check.
        /// </summary>
        internal void RunExitFromSetupModeTask()
        {
            try
            {
                // A null identity skips the refusal, and the identity reads further down then
                // throw and give Failed.
                if(this._Device.Identity != null)
                {
                    if (this._Device.Identity.DeviceName == "M2CP" || this._Device.Identity.DeviceName == "MPA")
                    {
                        this.Status = TaskStatus.NotSupported;
                        return;
                    }
                }
                if (this._Device.GetCommunicationStatus() != (int)CommunicationStatusValues.Good)
                {
                    if (this._MinutesToRetry != -1 || this._IsRetryForEver)
                    {
                        var success = this.HandleRetry(TaskTypes.StatusMonitor);
                        if (!success)
                        {
                            this.Status = TaskStatus.DeviceNotConnected;
                            this.DisconnectAndDisposeDevice();
                            return;
                        }
                    }
                }
                DiagnosticInfo diagnosticInfo = null;
                ItemResult itemResult = null;
                StatusCode statusCode = StatusCode.Bad;
                // The fieldbus variant of one model takes the value as the integer 0, while every
                // other device takes boolean false.
                if (this._Device.Identity.ProtocolType == "Fieldbus" && this._Device.Identity.DeviceModel == "EHO")
                {
                    statusCode = this._Device.Write(new OperationContext { NumberOfRetry = 1, Priority = 1 }, new ItemValue("VA_SetupMode", 0), out itemResult, out diagnosticInfo);
                }
                else
                {
                    statusCode = this._Device.Write(new OperationContext { NumberOfRetry = 1, Priority = 1 }, new ItemValue("VA_SetupMode", false), out itemResult, out diagnosticInfo);
                }

                if (this._Device.GetCommunicationStatus() != (int)CommunicationStatusValues.Good)
                {
                    this.Status = TaskStatus.DeviceNotConnected;
                    return;
                }

                // Only a good write status with a good connection counts as success.
                this.Status = StatusCode.IsGood(statusCode) ? TaskStatus.Successful : TaskStatus.Failed;
            }
            catch (Exception)
            {
                this.Status = TaskStatus.Failed;
            }
        }

        /// <summary>
        /// Starts a partial stroke test. It first decides whether the test is enabled, then picks
        /// the value to write and the item to write it to from the device name and protocol.
        /// </summary>
        internal void RunPSTTask()
        {
            ItemResult itemResult;
            DiagnosticInfo diagnosticInfo;
            // Starts as Good and is overwritten by the enable read and then by the write. Only the
            // write result decides success.
            var statusCode = StatusCode.Good;
            // Default command value for most devices. A Modbus connection to the first model group
            // sends 5, and the last model sends 1.
            var value = (object)true;
            try
            {
                if (this._Device.GetCommunicationStatus() != (int)CommunicationStatusValues.Good)
                {
                    if (this._MinutesToRetry != -1 || this._IsRetryForEver)
                    {
                        var success = this.HandleRetry(TaskTypes.StatusMonitor);
                        if (!success)
                        {
                            this.Status = TaskStatus.DeviceNotConnected;
                            this.DisconnectAndDisposeDevice();
                            return;
                        }
                    }
                }
                //Check if pst mode is enable
                bool isPstEnabled = false;
                // For this first group, the device's own enable flag is read. Both a failed read
                // and a false value leave the test disabled.
                if (this._Device.Identity.DeviceName == "EHO" || this._Device.Identity.DeviceName == "TEC2" || this._Device.Identity.DeviceName == "Model500"|| this._Device.Identity.DeviceName == "M2CP")
                {
                    object pstMode = null;
                    statusCode = this._Device.Read("VA_EnablePST", out pstMode);
                    if (StatusCode.IsGood(statusCode) && Convert.ToBoolean(pstMode))
                    {
                        isPstEnabled = true;
                    }
                }
                else if (this._Device.Identity.DeviceName == "XTE3000" || this._Device.Identity.DeviceName == "ICON3000" || this._Device.Identity.DeviceName == "ICON2000" ||
                        this._Device.Identity.DeviceName == "EFS" || this._Device.Identity.DeviceName == "F01" || this._Device.Identity.DeviceName == "RTS")
                {
                    // This second group has no enable flag to read, so the test is taken as
                    // enabled.
                    isPstEnabled = true;
                }
                // Any device name in neither group ends up here as PSTDisabled.
                if (!isPstEnabled)
                {
                    this.Status = TaskStatus.PSTDisabled;
                    return;
                }
                if (this._Device.Identity.DeviceName == "XTE3000" || this._Device.Identity.DeviceName == "ICON3000" || this._Device.Identity.DeviceName == "ICON2000")
                {
                    if (this._Device.Identity.ProtocolType.Equals("Modbus"))
                    {
                        value = 5;
                    }
                }
                else if (this._Device.Identity.DeviceName == "RTS") 
                {
                    value = 1;
                }
                diagnosticInfo = null;
                itemResult = null;
                // One model starts the test through VA_StartPVST, and all others through
                // VA_CommandToStartPSTDiagnostics. Both writes run on the UI thread.
                if (this._Device.Identity.DeviceName == "RTS")
                {
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                    {
                        statusCode = this._Device.Write(new OperationContext { NumberOfRetry = 1, Priority = 1 }, new ItemValue("VA_StartPVST", value), out itemResult, out diagnosticInfo);
                    }));
                }
                else 
                {
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                    {
                        statusCode = this._Device.Write(new OperationContext { NumberOfRetry = 1, Priority = 1 }, new ItemValue("VA_CommandToStartPSTDiagnostics", value), out itemResult, out diagnosticInfo);
                    }));
                }
                
                if (this._Device.GetCommunicationStatus() != (int)CommunicationStatusValues.Good)
                {
                    this.Status = TaskStatus.DeviceNotConnected;
                    return;
                }

                // Success uses the code of the write status captured by the dispatcher lambda. The
                // connection check above has already returned for a lost link.
                this.Status = StatusCode.IsGood(statusCode.Code) ? TaskStatus.Successful : TaskStatus.Failed;
            }
            catch (Exception ex)
            {
                // Logs the thread id and the assembly, type and method name with the exception
                // before the task is marked Failed.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                   System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." +
                   System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                   System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message, ex);
                this.Status = TaskStatus.Failed;
            }
        }

        /// <summary>
        /// Starts a full stroke test. Only three device names are checked for an enabled
        /// full-stroke flag, and every other device returns FSTDisabled.
        /// </summary>
        internal void RunFSTTask()
        {
            ItemResult itemResult;
            DiagnosticInfo diagnosticInfo;
            var statusCode = StatusCode.Good;

            try
            {
                if (this._Device.GetCommunicationStatus() != (int)CommunicationStatusValues.Good)
                {
                    if (this._MinutesToRetry != -1 || this._IsRetryForEver)
                    {
                        var success = this.HandleRetry(TaskTypes.StatusMonitor);
                        if (!success)
                        {
                            this.Status = TaskStatus.DeviceNotConnected;
                            this.DisconnectAndDisposeDevice();
                            return;
                        }
                    }
                }
                //Check if fst mode is enable
                bool isFstEnabled = false;
                if (this._Device.Identity.DeviceName == "TEC2" || this._Device.Identity.DeviceName == "Model500"|| this._Device.Identity.DeviceName == "M2CP")
                {
                    object fstMode = null;
                    statusCode = this._Device.Read("VA_EnableFST", out fstMode);
                    // Both a failed read and a false flag leave the test disabled.
                    if (StatusCode.IsGood(statusCode) && Convert.ToBoolean(fstMode))
                    {
                        isFstEnabled = true;
                    }
                }
                if (!isFstEnabled)
                {
                    this.Status = TaskStatus.FSTDisabled;
                    return;
                }

                diagnosticInfo = null;
                itemResult = null;
                // The start command is always boolean true and is written on the UI thread.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                {
                    statusCode = this._Device.Write(new OperationContext { NumberOfRetry = 1, Priority = 1 }, new ItemValue("VA_CommandToStartFSTDiagnostics", true), out itemResult, out diagnosticInfo);
                }));

                if (this._Device.GetCommunicationStatus() != (int)CommunicationStatusValues.Good)
                {
                    this.Status = TaskStatus.DeviceNotConnected;
                    return;
                }

                // A good write status on a still-connected device gives Successful.
                this.Status = StatusCode.IsGood(statusCode.Code) ? TaskStatus.Successful : TaskStatus.Failed;
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                   System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." +
                   System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                   System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message, ex);
                this.Status = TaskStatus.Failed;
            }
        }

        /// <summary>
        /// Starts a baseline partial stroke test by writing "B" to VA_StartPST. The test is enabled
        /// only for the listed models when their PST mode is set.
        /// </summary>
        internal void RunPSTBaselineTask()
        {
            ItemResult itemResult;
            DiagnosticInfo diagnosticInfo;
            var statusCode = StatusCode.Good;
            try
            {
                if (this._Device.GetCommunicationStatus() != (int)CommunicationStatusValues.Good)
                {
                    if (this._MinutesToRetry != -1 || this._IsRetryForEver)
                    {
                        var success = this.HandleRetry(TaskTypes.StatusMonitor);
                        if (!success)
                        {
                            this.Status = TaskStatus.DeviceNotConnected;
                            this.DisconnectAndDisposeDevice();
                            return;
                        }
                    }
                }
                //Check if pst mode is enable
                bool isPstEnabled = false;
                if (this._Device.Identity.DeviceName == "XTE3000" || this._Device.Identity.DeviceName == "ICON3000" || this._Device.Identity.DeviceName == "ICON2000" || this._Device.Identity.DeviceName == "EFS" || this._Device.Identity.DeviceName == "F01")
                {
                    var pstMode = this._Device.GetXTE3000PSTMode();
                    // The mode is treated as enabled when it is non-empty and not equal, ignoring
                    // case, to the localized "res_Off" text. The comparison therefore follows the
                    // current language resources.
                    if (!string.IsNullOrEmpty(pstMode) && !pstMode.Equals(this._Device.ResourceProvider.GetString("res_Off"), StringComparison.InvariantCultureIgnoreCase))
                    {
                        isPstEnabled = true;
                    }
                }
                if (!isPstEnabled)
                {
                    this.Status = TaskStatus.PSTDisabled;
                    return;
                }

                diagnosticInfo = null;
                itemResult = null;
                
                // The command is written on the UI thread, and the status code it returns is
                // picked up by the lambda.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                {
                    statusCode = this._Device.Write(new OperationContext { NumberOfRetry = 1, Priority = 1 }, new ItemValue("VA_StartPST", "B"), out itemResult, out diagnosticInfo);
                }));

                if (this._Device.GetCommunicationStatus() != (int)CommunicationStatusValues.Good)
                {
                    this.Status = TaskStatus.DeviceNotConnected;
                    return;
                }
                this.Status = StatusCode.IsGood(statusCode.Code) ? TaskStatus.Successful : TaskStatus.Failed;
            }
            catch (Exception ex)
            {
                Log.ErrorException("Exception occurred while executing RunPSTBaseline task" , ex);
                this.Status = TaskStatus.Failed;
            }
        }

        /// <summary>
        /// Same flow as RunPSTBaselineTask, but writes "N" to VA_StartPST to start a normal partial
        /// stroke test.
        /// </summary>
        internal void RunPSTNormalTask()
        {
            ItemResult itemResult;
            DiagnosticInfo diagnosticInfo;
            var statusCode = StatusCode.Good;
            try
            {
                if (this._Device.GetCommunicationStatus() != (int)CommunicationStatusValues.Good)
                {
                    if (this._MinutesToRetry != -1 || this._IsRetryForEver)
                    {
                        var success = this.HandleRetry(TaskTypes.StatusMonitor);
                        if (!success)
                        {
                            this.Status = TaskStatus.DeviceNotConnected;
                            this.DisconnectAndDisposeDevice();
                            return;
                        }
                    }
                }
                //Check if pst mode is enable
                bool isPstEnabled = false;
                if (this._Device.Identity.DeviceName == "XTE3000" || this._Device.Identity.DeviceName == "ICON3000" || this._Device.Identity.DeviceName == "ICON2000" || this._Device.Identity.DeviceName == "EFS" || this._Device.Identity.DeviceName == "F01")
                {
                    // Uses the same enabled test as the baseline task: a non-empty PST mode that
                    // is not the localized off text.
                    var pstMode = this._Device.GetXTE3000PSTMode();
                    if (!string.IsNullOrEmpty(pstMode) && !pstMode.Equals(this._Device.ResourceProvider.GetString("res_Off"), StringComparison.InvariantCultureIgnoreCase))
                    {
                        isPstEnabled = true;
                    }
                }
                if (!isPstEnabled)
                {
                    this.Status = TaskStatus.PSTDisabled;
                    return;
                }

                diagnosticInfo = null;
                itemResult = null;
                // This is the only point where the two PST variants differ: the value written is
                // "N" instead of "B".
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                {
                    statusCode = this._Device.Write(new OperationContext { NumberOfRetry = 1, Priority = 1 }, new ItemValue("VA_StartPST", "N"), out itemResult, out diagnosticInfo);
                }));
                if (this._Device.GetCommunicationStatus() != (int)CommunicationStatusValues.Good)
                {
                    this.Status = TaskStatus.DeviceNotConnected;
                    return;
                }

                this.Status = StatusCode.IsGood(statusCode.Code) ? TaskStatus.Successful : TaskStatus.Failed;
            }
            catch (Exception ex)
            {
                Log.ErrorException("Exception occurred while executing RunPSTNormal task", ex);
                this.Status = TaskStatus.Failed;
            }
        }

        /// <summary>
        /// Stops the current task by disconnecting the device first, then interrupting and aborting
        /// the task thread if it is still running.
        /// </summary>
        internal void CancelTask()
        {
            // Disconnecting first sets _TimerExpired, which releases a HandleRetry loop, and
            // clears _Device on the UI thread before the thread is stopped.
            this.DisconnectAndDisposeDevice();
            if (this._TaskThread != null)
            {
                if (this._TaskThread.IsAlive)
                {
                    // Interrupt wakes the thread if it is blocked in one of the Thread.Sleep calls
                    // in the wait loops, before Abort is raised.
                    this._TaskThread.Interrupt();
                    this._TaskThread.Abort();
                }
                this._TaskThread = null;
            }
        }

        /// <summary>
        /// Waits for the device connection to come back. It polls once a second until the link is
        /// good, the task is cancelled or _TimerExpired is set. It returns true only when the last
        /// status read was good.
        /// </summary>
        private bool HandleRetry(TaskTypes taskType)
        {
            // This status also keeps PollAndReadData polling, because polling continues while the
            // status is InProgress or ProblemRetryingTask.
            this.Status = TaskStatus.ProblemRetryingTask;
            if (!this._IsRetryForEver)
            {
                this._Timer = new System.Timers.Timer() { Enabled = true };
                // Minutes are converted to milliseconds. For example, 5 minutes gives 5 * 1000 *
                // 60 = 300000 ms before the flag is set.
                this._Timer.Interval = this._MinutesToRetry * 1000 * 60;
                this._Timer.Start();
                // When the timer fires it sets the flag checked by the loop below, and the loop
                // ends within about one second after that.
                this._Timer.Elapsed += (object e, System.Timers.ElapsedEventArgs o) =>
                    {
                        this._TimerExpired = true;
                    };
            }

            // If _TimerExpired is already true on entry, the loop is skipped and this starting
            // value alone decides the return value.
            int communicationStatus = 1;
            while (!this._TimerExpired)
            {
                Thread.Sleep(1000);
                communicationStatus = this._Device.GetCommunicationStatus();
                // Setting Status to Cancelled from outside ends the wait at the next one-second
                // check.
                if (communicationStatus == (int)CommunicationStatusValues.Good || this.Status == TaskStatus.Cancelled)
                {
                    break;
                }
            }
            // For StatusMonitor retries, a reconnect is followed by one more poll so that fresh
            // data is read before the caller continues.
            if (communicationStatus == (int)CommunicationStatusValues.Good && taskType == TaskTypes.StatusMonitor && Status != TaskStatus.Cancelled)
            {
                this.PollAndReadData();
            }
            // The timer is stopped and dropped here but not disposed. Dispose handles a timer that
            // is still present.
            if (this._Timer != null)
            {
                this._Timer.Stop();
                this._Timer = null;
            }

            return communicationStatus == (int)CommunicationStatusValues.Good;
        }

        /// <summary>
        /// Polls the device's current widget set until one complete read is done, the link drops or
        /// the task leaves the running states. It then stops polling and returns the last
        /// communication status.
        /// </summary>
        private int PollAndReadData()
        {
            int status = (int)CommunicationStatusValues.Good;
            // Widget information has to match WidgetSetName before polling starts, so the task
            // body must set the widget set first.
            this._Device.UpdateWidgetInfo(this._Device.WidgetSetName);
            // Polling runs under the name of the logged-in user from UserGroupModel.
            this._Device.DataSource.StartPolling(UserGroupModel.UserInfo.UserName);
            // Auto-stop makes the device flag IsAutoStopAfterOneCompleRead once a full read
            // completes, and that flag ends the loop below.
            this._Device.DataSource.UpdateAutoStopStatus(true);

            // Checks about every 50 ms. If the status becomes something other than InProgress or
            // ProblemRetryingTask, for example Cancelled, the loop ends with the last status it
            // read.
            while (!this._Device.IsAutoStopAfterOneCompleRead && status == (int)CommunicationStatusValues.Good && (this.Status == TaskStatus.InProgress || this.Status == TaskStatus.ProblemRetryingTask))
            {
                status = this._Device.GetCommunicationStatus();
                Thread.Sleep(50);
            }

            // This assignment sets IsDataMonitoring to false and IsStopped to true in one step.
            this._Device.IsStopped = !(this._Device.IsDataMonitoring = false);
            // Polling is stopped in every exit case, so the data source never keeps running after
            // this method returns.
            this._Device.DataSource.StopPolling();
            return status;
        }

        /// <summary>
        /// Runs on the UI thread. It marks the link as good, finds the first tab layout in the
        /// first widget, and subscribes its torque profile controller to tabs 0 to 8 with auto-stop
        /// after one complete read.
        /// </summary>
        private void HandleSubscribleAndRead()
        {
            TabControlLayout tabControlLayout = null;
            ((DPI.Network.Device)this._Device).SetCommunicationStatus((int)CommunicationStatusValues.Good);
            // Only the first widget in the collection is used, and it must be a WidgetControl for
            // the cast to give a value.
            WidgetControl widget =  this._Device.WidgetCollection[0].Widget as WidgetControl;
            if(widget == null && widget.ControlList == null)
            {
                this.Status = TaskStatus.Failed;
            }
            // Takes the first control that is a TabControlLayout, and its Controller is then cast
            // to VATorqueProfileWidgetController.
            tabControlLayout = widget.ControlList.Where(T => T is TabControlLayout).FirstOrDefault() as TabControlLayout;
            if(tabControlLayout == null || tabControlLayout.Items == null)
            {
                this.Status = TaskStatus.Failed;
            }

            // Data monitoring and subscription are turned on before the tab subscriptions, so each
            // Subscribe call is accepted.
            this._Device.IsDataMonitoring = true;
            tabControlLayout.Controller.IsSubscribable = true;
            (tabControlLayout.Controller as VATorqueProfileWidgetController).IsAutoStopAfterOneCompleRead = true;
            // The loop bound is inclusive, so nine tabs (0 through 8) are subscribed.
            // RunReadMaxTorqueTask waits for their executed count to reach the subscription count.
            for (int tabIndex = 0; tabIndex <= 8; tabIndex++)
            {
                (tabControlLayout.Controller as VATorqueProfileWidgetController).Subscribe(tabIndex);
            }
            (tabControlLayout.Controller as VATorqueProfileWidgetController).IsMaxProfileType =true;
            // The refresh starts the subscribed reads asynchronously, and this method returns at
            // once.
            tabControlLayout.Controller.RefreshAsync();
        }

        /// <summary>
        /// Builds the report content for one tag and generates a quick report from it. The
        /// diagnostic report collects four widget views, and the status monitor report collects one
        /// view as a full (non-quick) report.
        /// </summary>
        internal string ExecuteReportTask(PrintConfigData printConfigData, string tag, int taskNo, bool isBatchReport=false)
        {
            printConfigData.IsBackgroundTask = true;
            printConfigData.IsTagHeaderRequired = true;
            // A fresh collection is made on every call, so this method never adds to content from
            // an earlier report.
            printConfigData.TagViewCollection = new Dictionary<string, List<ReportData>>();
            printConfigData.IsQuickReport = true;
            if(taskNo == (int)Tasks.PrintDiagnosticReport)
            {
                var selectedWidgetViewNames = new List<string>
                {
                     "StatusMonitorWidget", "DetailedSetUpWidget",
                     "TorqueProfileWidget", "FactorySettingWidget"
                };

                // Tags whose views give no report data are left out, so the report may be
                // generated with an empty collection.
                var reportData = this.GetReportDataCollection(tag, selectedWidgetViewNames);
                if (reportData.Count > 0)
                {
                    printConfigData.TagViewCollection.Add(tag, reportData);
                }
            }
            else if(taskNo == (int)Tasks.StatusMonitor)
            {
                printConfigData.IsQuickReport = false;
                var selectedWidgetViewNames = new List<string>
                {
                    "StatusMonitorWidget"
                };

                var reportData = this.GetReportDataCollection(tag, selectedWidgetViewNames);
                if (reportData.Count > 0)
                {
                    printConfigData.TagViewCollection.Add(tag, reportData);
                }
            }
            // The return value is the string from GenerateReport. The scheduler path compares it
            // with TaskStatus.Failed.ToString() to detect failure.
            return this.GenerateReport(printConfigData);
        }

        /// <summary>
        /// Builds one report for several tags. The tag string is split on commas, and each tag's
        /// views are added to the existing TagViewCollection under that tag as the key.
        /// </summary>
        internal string ExecuteConcurrentReportTask(PrintConfigData printConfigData, string tag, int taskNo, bool isBatchReport=false)
        {
            // The file name is updated from the whole tag string and the batch flag before the
            // individual tags are processed.
            printConfigData.UpdateFileName(tag, isBatchReport);
            printConfigData.IsConcurrentTag = true;
            printConfigData.IsBackgroundTask = true;
            // Parts are not trimmed. For example, "A,B" gives the keys "A" and "B", while "A, B"
            // gives "A" and " B".
            foreach (string SingleTag in tag.Split(new char[]
			{
				','
			}))
            {
                if (taskNo == (int)Tasks.PrintDiagnosticReport)
                {
                    // Unlike the single-tag path, the diagnostic report for several tags also
                    // includes a TagHeader view for each tag.
                    var selectedWidgetViewNames = new List<string>
                    {
                        "TagHeader", "StatusMonitorWidget", "DetailedSetUpWidget",
                        "TorqueProfileWidget", "FactorySettingWidget"
                    };

                    var reportData = this.GetReportDataCollection(SingleTag, selectedWidgetViewNames);
                    if (reportData.Count > 0)
                    {
                        printConfigData.TagViewCollection.Add(SingleTag, reportData);
                    }
                }
                else if (taskNo == (int)Tasks.StatusMonitor)
                {
                    var selectedWidgetViewNames = new List<string>
                    {
                        "StatusMonitorWidget"
                    };

                    var reportData = this.GetReportDataCollection(SingleTag, selectedWidgetViewNames);
                    if (reportData.Count > 0)
                    {
                        printConfigData.TagViewCollection.Add(SingleTag, reportData);
                    }
                }

            }
            return this.GenerateReport(printConfigData);
        }

        /// <summary>
        /// Always generates a quick report using the current _Device, which may be null once the
        /// device has been disconnected.
        /// </summary>
        internal string GenerateReport(PrintConfigData printConfigData)
        {
            return this.GenerateReport(printConfigData, ReportGenerationType.Quick, this._Device);
        }

        /// <summary>
        /// Worker method for task 9. It runs the report for the stored scheduler entry and turns
        /// the returned string into a Status.
        /// </summary>
        private void ExecuteReportTask()
        {
            if (this._SchedulerTask != null)
            {
                // Failure is detected only when GenerateReport returns exactly the text of
                // TaskStatus.Failed. Any other string counts as success.
                if (TaskStatus.Failed.ToString() == this.ExecuteReportTask(this._SchedulerTask.PrintConfigData, this._SchedulerTask.Tag, this._SchedulerTask.TaskTypeNO))
                {
                    this.Status = TaskStatus.FailedSavingReports;
                    return;
                }
                this.Status = TaskStatus.Successful;
            }
            else
            {
                // With no scheduler entry there is nothing to report, so the task is marked as a
                // failed save.
                this.Status = TaskStatus.FailedSavingReports;
            }
        }

        /// <summary>
        /// Returns true when the IDevice resolved from the container has a data source. A resolve
        /// error or any other exception gives false.
        /// </summary>
        private bool FindTagOpenorNot()
        {
            try
            {
                var device = UnityContainer.Resolve<IDevice>();
                return device.DataSource != null;
            }
            catch
            {
                return false;
            }
        }
        #endregion Private methods

        #region IDisposable Support
        /// <summary>
        /// On disposal, stops the retry timer, stops the task thread, disposes the scheduler task,
        /// disconnects the device and forces a garbage collection before the base class disposes.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // The timer is turned off before it is disposed, so it stops firing Elapsed during
                // teardown.
                if (this._Timer != null)
                {
                    this._Timer.Enabled = false;
                    this._Timer.Stop();
                    this._Timer.Dispose();
                    this._Timer = null;
                }
                // The thread is stopped in the same way as in CancelTask, with Interrupt and then
                // Abort.
                if (this._TaskThread != null)
                {
                    if (this._TaskThread.IsAlive)
                    {
                        this._TaskThread.Interrupt();
                        this._TaskThread.Abort();
                    }
                    this._TaskThread = null;
                }
                if (this._PolledDeviceList != null)
                {
                    this._PolledDeviceList = null;
                }
                // The model owns the scheduler task it was given and disposes it here.
                if (_SchedulerTask != null)
                {
                    this._SchedulerTask.Dispose();
                    this._SchedulerTask = null;
                }
                // Disconnecting also sets _TimerExpired, which releases any retry loop that is
                // still running.
                DisconnectAndDisposeDevice();
                GC.Collect();
            }
            // The base class disposes after this model's own resources have been released.
            base.Dispose(isDisposable);
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Releases the device. It sets the retry-stop flag, then on the UI thread disconnects the
        /// device unless the container's device has a data source, resets the device flags,
        /// disposes the controller and clears _Device.
        /// </summary>
        public void DisconnectAndDisposeDevice()
        {
            // Set before the dispatcher call, so a retry loop on the task thread can exit even
            // while the UI thread is busy.
            this._TimerExpired = true;

            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                {
                    if (this._Device != null)
                    {
                        // When the IDevice resolved from the container has a data source, the
                        // connection is left open and only the flags and controller below are
                        // reset.
                        if (!FindTagOpenorNot())
                        {
                            this._Device.Disconnect();
                        }
                        // Marks the device as inactive, not monitoring, stopped and finished with
                        // its one-time read, so that no polling logic keeps using it.
                        this._Device.IsActive = this._Device.IsDataMonitoring = false;
                        this._Device.IsStopped = this._Device.IsOneTimeReadCompleted = true;

                        // The controller created by a task body is disposed here, and the device
                        // is then dropped, so task code that runs afterwards finds _Device null.
                        if (this._Device.Controller != null)
                        {
                            this._Device.Controller.Dispose();
                            this._Device.Controller = null;
                        }
                        this._Device = null;
                    }
                }));
        }
        #endregion
    }
}
