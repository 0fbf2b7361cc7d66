/*
 * Loads a device's maximum torque profile into a tabbed widget by subscribing to the profile data
 * on a background worker, then waiting a fixed time for the reads to arrive. Execute prepares the
 * tabs and starts the worker. OnTorqueProfileDoWork runs the subscription setup on the UI
 * dispatcher and then sleeps. OnTorqueProfileWorkerCompleted reports the outcome, may store the
 * header date-time, refreshes the graph and disposes the operation. With a non-empty control
 * definition value, a modal progress window and message boxes are used; otherwise Execute pumps
 * Windows Forms messages until the worker finishes.
 */
using DPI.Common;
using DPI.Configuration;
using DPI.Controls;
using DPI.Core;
using DPI.Data;
using DPI.DeviceUI;
using DPI.UI;
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Application = System.Windows.Forms.Application;
using Log = DPI.Log;
using PRINENOR.Controls.Common;

namespace PRINENOR.Controls
{
    public class UploadMaxTorqueOperation : OperationBase
    {
        #region Declarations

        /// <summary>
        /// Created only in non-scheduled mode; closing it in Dispose is what ends the ShowDialog
        /// call that blocks Execute.
        /// </summary>
        private VAProgressWindow _ProgressWindow = null;
        /// <summary>
        /// Subscription slot on the torque profile controller: -1 until Execute finds the tab
        /// layout, then 0, and left at 9 after the nine-slot loop in HandleSubscribeAndRead.
        /// </summary>
        private int _SubscribeIndex = -1;
        /// <summary>
        /// Slot 1 is unsubscribed before any subscription is made.
        /// </summary>
        private int _UnSubscribeIndex = -1;
        /// <summary>
        /// Execute enables cancellation support because Dispose calls CancelAsync on a busy worker,
        /// and CancelAsync throws without that support.
        /// </summary>
        private BackgroundWorker _TorqueProfileThread = null;
        /// <summary>
        /// First TabControlLayout among the widget's controls; HandleTabItemVisibility dereferences
        /// it, so it must be set before those calls.
        /// </summary>
        private TabControlLayout _TabControlLayout = null;
        /// <summary>
        /// True when ControlDefinition carries a non-empty value; selects the progress dialog and
        /// result message boxes instead of the silent message-pumping wait.
        /// </summary>
        private bool _IsRunningNonSchedulederMode = false;

        #endregion Declarations

        #region Constructor

        public UploadMaxTorqueOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {

        }
        #endregion
        #region Public Method

        /// <summary>
        /// Returns false when the widget or tab layout is missing or an exception is thrown.
        /// Otherwise it returns whether the device communication status, reset to Good at the
        /// start, is still Good after the run; the worker's own result only selects the message
        /// text.
        /// </summary>
        public bool Execute()
        {
            try
            {
                _IsRunningNonSchedulederMode = (ControlDefinition != null && ControlDefinition.Value != null && !string.IsNullOrEmpty(ControlDefinition.Value) ? true : false);
                _SubscribeIndex = -1;
                _UnSubscribeIndex = -1;
                // Resetting to Good here means the final return reflects only status changes made
                // during this run.
                Device.SetCommunicationStatus(StatusCode.Good);
                // Only the first widget in the collection is used, and it must be a WidgetControl
                // for the operation to proceed.
                WidgetControl widgeControl = this.Device.WidgetCollection[0].Widget as WidgetControl;

                if (widgeControl == null || widgeControl.ControlList == null) { return false; }
                _TabControlLayout = widgeControl.ControlList.Where(T => (T is TabControlLayout)).FirstOrDefault() as TabControlLayout;

                if (_TabControlLayout == null || _TabControlLayout.Items == null)
                {
                    return false;
                }
                // Shows the data point and graph tabs and collapses their archived counterparts.
                HandleTabItemVisibility("MaxTorqueProfileDataPoints", "MaxTorqueProfileArchivedDataPoints");
                HandleTabItemVisibility("MaxTorqueProfileGraph", "MaxTorqueProfileArchivedGraph");
                _SubscribeIndex = 0;
                _UnSubscribeIndex = 1;
                // Remaps the selected tab: index 1 becomes 0 and index 3 becomes 2; index 4 is
                // assigned to itself, and any other index is left unchanged.
                if (_TabControlLayout.SelectedIndex == 1)
                {
                    _TabControlLayout.SelectedIndex = 0;
                }
                else if (_TabControlLayout.SelectedIndex == 3)
                {
                    _TabControlLayout.SelectedIndex = 2;
                }
                else if (_TabControlLayout.SelectedIndex == 4)
                {
                    _TabControlLayout.SelectedIndex = 4;
                }
                // A fresh worker is created on each run; Dispose removes both handlers again.
                _TorqueProfileThread = new BackgroundWorker();
                _TorqueProfileThread.WorkerSupportsCancellation = true;
                _TorqueProfileThread.DoWork += new DoWorkEventHandler(OnTorqueProfileDoWork);
                _TorqueProfileThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnTorqueProfileWorkerCompleted);
                if (_IsRunningNonSchedulederMode)
                {
                    _ProgressWindow = new VAProgressWindow(widgeControl.Container);
                    _ProgressWindow.Information = Device.ResourceProvider.GetString("res_UploadingProfileConfig");
                    _ProgressWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    _ProgressWindow.AttachWorker(_TorqueProfileThread);
                }
                // A freshly created worker is never busy, so RunWorkerAsync cannot throw for a run
                // already in progress.
                _TorqueProfileThread.RunWorkerAsync(widgeControl);
                if (!_IsRunningNonSchedulederMode)
                {
                    // Blocking here without pumping would stall the Dispatcher.Invoke in
                    // OnTorqueProfileDoWork when Execute runs on the UI thread. Processing
                    // messages also lets the completion callback run, and IsBusy clears only as
                    // that callback is processed.
                    while (_TorqueProfileThread.IsBusy)
                        Application.DoEvents();
                }
                else
                {
                    // ShowDialog blocks until Dispose, called from the completed handler, closes
                    // the window.
                    _ProgressWindow.ShowDialog();
                }
            }
            catch (Exception exception)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "."
                    + MethodBase.GetCurrentMethod().DeclaringType.Name + "."
                    + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception raised:" + exception.Message, exception);
                return false;
            }
            // The direct cast requires Device to be a DeviceUI.
            return (((DeviceUI)this.Device as DeviceUI).DeviceCommunicationStatus == StatusCode.Good);
        }

        /// <summary>
        /// thread which will load the controls
        /// </summary>        
        private void OnTorqueProfileDoWork(object sender, DoWorkEventArgs e)
        {
            try
            {

                // Subscription setup touches WPF controls, so it runs synchronously on the
                // application dispatcher while this worker thread waits.
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    HandleSubscribeAndRead();
                }));
                // Fixed wait for subscribed reads to arrive: 15 seconds when the protocol type
                // contains HART, 5 seconds otherwise. No completion signal is checked.
                if (Device.Identity.ProtocolType.Contains("HART"))
                {
                    Thread.Sleep(15000);
                }
                else
                {
                    Thread.Sleep(5000);
                }

                // Result is a bool. If an exception is caught here, Result stays null, and the
                // completed handler shows the failure text.
                e.Result = (((DeviceUI)this.Device as DeviceUI).DataSource.GetCommunicationStatus() == StatusCode.Good);
            }
            catch (Exception exception)
            {
                Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name
                    + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                    exception.Message);
            }
        }

        /// <summary>
        /// thread which will handle the load operation after completion
        /// </summary>        
        private void OnTorqueProfileWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Clears the monitoring flag that HandleSubscribeAndRead set.
            if (Device != null)
            {
                ((DeviceUI)this.Device as DeviceUI).IsDataMonitoring = false;
            }
            // DoWork catches its own exceptions, so a failed load normally arrives as a null or
            // false Result rather than as e.Error.
            if (e.Error != null)
            {
                Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "."
                  + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Error.Message);
            }
            else
            {
                // Message boxes and the header timestamp apply only to non-scheduled runs;
                // scheduled runs go straight to the graph refresh and dispose.
                if (_IsRunningNonSchedulederMode && Device != null && Device.ResourceProvider != null)
                {
                    MessageIcon iconType = MessageIcon.ErrorIcon;
                    string Message = Device.ResourceProvider.GetString("res_MaxTorqueLoadingNotSuccessfully");
                    // When the service setting is off, the failure text is always shown and the
                    // method returns, skipping the header read and UpdateDataSet; the operation is
                    // still disposed, which closes the progress window.
                    if (!Convert.ToBoolean(GlobalSetting.GetSetting("IsServiceRunning")))
                    {
                        VAMessageBox.Show(Device.ResourceProvider, Message, "res_ApplicationTitle", iconType, true);
                        Dispose(true);
                        return;
                    }

                    // Only a boxed true switches to the success text and information icon.
                    if (e.Result != null && e.Result is bool && ((bool)e.Result == true))
                    {
                        Message = Device.ResourceProvider.GetString("res_MaxTorqueLoadingSuccessfully");
                        iconType = MessageIcon.InformationIcon;
                    }
                    VAMessageBox.Show(Device.ResourceProvider, Message, "res_ApplicationTitle", iconType, true);

                    // For these three device models, the close header time and date are read back
                    // and stored as the profile's formatted date-time.
                    if ((Device.Identity.DeviceModel.Equals("TEC2")) || (Device.Identity.DeviceModel.Equals("Model500")) || (Device.Identity.DeviceModel.Equals("M2CP")))
                    {
                        ((DeviceUI)this.Device as DeviceUI).ProfileFormattedDateTime = GetFormattedDateTimeFromDevice();
                    }
                }

                if (Device != null && Device.ResourceProvider != null && e.Result != null && e.Result is StatusCode)
                {
                    StatusCode.IsGood(e.Result as StatusCode);
                }
            }
            // Runs in both modes, even after an error; Dispose then closes any progress window.
            UpdateDataSet();
            Dispose(true);
        }

        /// <summary>
        /// Reads four header items in one call but decodes only the first two, the close time and
        /// the close date. Returns DateTime.MinValue when the read status is not good. When the
        /// reversed array has fewer than four bytes, the current time is passed to the device's
        /// GetDateTime instead of a decoded value.
        /// </summary>
        private DateTime GetFormattedDateTimeFromDevice()
        {
            DPI.Data.ItemCollection items = new DPI.Data.ItemCollection();
            DPI.Data.ItemValueResultCollection results = new DPI.Data.ItemValueResultCollection();
            DPI.Common.DiagnosticInfoCollection diagnosticsResult = null;
            items.Add(new DPI.Data.Item() { Name = "VA_MaxTorqueCloseHeaderTime" });
            items.Add(new DPI.Data.Item() { Name = "VA_MaxTorqueCloseHeaderDate" });
            items.Add(new DPI.Data.Item() { Name = "VA_MaxTorqueOpenHeaderTime" });
            items.Add(new DPI.Data.Item() { Name = "VA_MaxTorqueOpenHeaderDate" });

            if (StatusCode.IsGood(Device.Read(new OperationContext(), items, out results, out diagnosticsResult)))
            {
                // Each value is narrowed to Int16 before byte conversion, so it must fit that
                // range. Time bytes come first and date bytes after, and the whole array is then
                // reversed before the helper parse.
                byte[] timeArray = DateTimeConverterUtility.ConvertIntToByteArray(Convert.ToInt16(results[0].Value));
                byte[] dateArray = DateTimeConverterUtility.ConvertIntToByteArray(Convert.ToInt16(results[1].Value));
                byte[] datetimeArray = timeArray.Concat(dateArray).ToArray();

                DateTime datetime = DateTime.Now;
                datetimeArray = PRINENOR.Controls.Common.DateParserHelper.ReverseByteArray(datetimeArray);

                if (datetimeArray != null && datetimeArray.Length >= 4)
                {
                    datetime = PRINENOR.Controls.Common.DateParserHelper.GetTimeFormat(PRINENOR.Controls.Common.DateParserHelper.GetBitString(PRINENOR.Controls.Common.DateParserHelper.GetByteForTime(datetimeArray)));
                }
                return (this.Device as DeviceUI).GetDateTime(datetime);
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// this method will handle the tab item visibility
        /// </summary>        
        private void HandleTabItemVisibility(string visibleItemName, string collapseItemName)
        {
            // Every entry in Items must be a TabItem, since foreach casts each one. If a tab's
            // name matches both arguments, it ends up visible because that check runs last; tabs
            // matching neither keep their visibility.
            if (_TabControlLayout.Items != null)
            {
                foreach (TabItem item in _TabControlLayout.Items)
                {
                    if (item.Name == collapseItemName)
                    {
                        item.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    if (item.Name == visibleItemName)
                    {
                        item.Visibility = System.Windows.Visibility.Visible;
                    }
                }
            }
        }

        private void HandleTabItemVisibility(string visibleItemName, string collapseItemName1, string collapseItemName2, string collapseItemName3)
        {
            // Works like the two-name overload but collapses up to three tabs; a tab whose name
            // equals visibleItemName still ends up visible.
            if (_TabControlLayout.Items != null)
            {
                foreach (TabItem item in _TabControlLayout.Items)
                {
                    if (item.Name == collapseItemName1 || item.Name == collapseItemName2 || item.Name == collapseItemName3)
                    {
                        item.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    if (item.Name == visibleItemName)
                    {
                        item.Visibility = System.Windows.Visibility.Visible;
                    }
                }
            }
        }
        private void UpdateDataSet()
        {
            // Refreshes the static graph only when the named layout is a VAStaticGraphControl and
            // the device is a DeviceUI with an UpdateControlEvent subscriber; otherwise it does
            // nothing.
            if (this._WidgetController == null)
            {
                return;
            }

            var dtGraphLayout = _WidgetController.GetControl("MaxTorqueProfileGraphLayout");
            if (dtGraphLayout != null)
            {
                VAStaticGraphControl vaStaticGraphControl = dtGraphLayout as VAStaticGraphControl;
                if (vaStaticGraphControl != null && this.Device is DeviceUI && ((DeviceUI)this.Device as DeviceUI).UpdateControlEvent != null)
                {
                    vaStaticGraphControl.UpdateDataSetValues();
                }
            }
        }
        /// <summary>
        /// this method will subscribe and read the values from the device for the max torque profile
        /// </summary>        
        private void HandleSubscribeAndRead()
        {
            // Runs on the UI dispatcher. The tab controller must be a
            // VATorqueProfileWidgetController, since each as-cast result is dereferenced without a
            // check.
            if (_TabControlLayout != null)
            {
                ((DeviceUI)this.Device as DeviceUI).IsDataMonitoring = true;
                _TabControlLayout.Controller.IsSubscribable = true;
                (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsAutoStopAfterOneCompleRead = true;
                (_TabControlLayout.Controller as VATorqueProfileWidgetController).UnSubscribe(_UnSubscribeIndex);
                // A control value of exactly LoadMaxTorqueProfile subscribes slots 0 through 8,
                // nine in all. Any other value subscribes only slot 0, as set by Execute.
                if ((ControlDefinition != null) && @"LoadMaxTorqueProfile".Equals(ControlDefinition.Value))
                {
                    _SubscribeIndex = 0;
                    _SubscribeIndex = 0;
                    while (_SubscribeIndex <= 8)
                    {
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).Subscribe(_SubscribeIndex);
                        _SubscribeIndex++;
                    }
                }
                else
                {
                    (_TabControlLayout.Controller as VATorqueProfileWidgetController).Subscribe(_SubscribeIndex);
                }
                (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsMaxProfileType = true;
                (_TabControlLayout.Controller as VATorqueProfileWidgetController).ProfileType = Convert.ToInt32(ProfileType.MaxTorqueProfileType);

                // Pushes each bindable item's current Value back as its device value before the
                // asynchronous refresh.
                foreach (DataItem dataitem in _WidgetController.BindableItemCollection)
                {
                    dataitem.SetDeviceValueInternal(dataitem.Value);
                }

                if (_TabControlLayout != null)
                {
                    _TabControlLayout.Controller.RefreshAsync();
                }
            }
        }

        /// <summary>
        /// this method will dispose the data members values
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            // When called from the completed handler, the worker is no longer busy, so CancelAsync
            // applies only if Dispose runs during a load. Fields are set to null, so a repeated
            // call does nothing further.
            if (isDisposable)
            {
                if (_TorqueProfileThread != null)
                {
                    if (_TorqueProfileThread.IsBusy)
                    {
                        _TorqueProfileThread.CancelAsync();
                    }
                    // Removing a newly created delegate still detaches the handler, because
                    // delegate equality compares the target and the method.
                    _TorqueProfileThread.DoWork -= new DoWorkEventHandler(OnTorqueProfileDoWork);
                    _TorqueProfileThread.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnTorqueProfileWorkerCompleted);
                    _TorqueProfileThread.Dispose();
                    _TorqueProfileThread = null;
                }
                if (_ProgressWindow != null)
                {
                    // In non-scheduled mode, closing the window lets the ShowDialog call in
                    // Execute return.
                    _ProgressWindow.CloseWindow();
                    _ProgressWindow.Dispose();
                    _ProgressWindow = null;
                }
                _TabControlLayout = null;
            }
        }

        #endregion
    }
}
