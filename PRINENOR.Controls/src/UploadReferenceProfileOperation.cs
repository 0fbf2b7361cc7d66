/*
 * Uploads a reference curve or profile from the device into a tabbed widget while a modal progress
 * window is shown, then reports whether it worked. Execute chooses a label and which reference
 * tabs to show from the widget set name, device model and protocol, selects a tab, starts a
 * BackgroundWorker and blocks on the progress window's ShowDialog. The worker runs the
 * subscribe-and-read setup on the UI dispatcher, waits five seconds and stores whether
 * communication status is zero. The completion handler clears data monitoring, shows a result
 * message, refreshes the archived graph data set and calls Dispose(true), which closes the window
 * so Execute can return its own status check. The index fields, _TorqueText and _TabControlLayout
 * are set by Execute and read later by the handlers.
 */
namespace PRINENOR.Controls
{
    using DPI.Common;
    using DPI.Controls;
    using DPI.DeviceUI;
    using DPI.UI;
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Each Execute call builds a new worker and progress window, and Dispose(true) from the
    /// completion handler releases them again.
    /// </summary>
    public class UploadReferenceProfileOperation : OperationBase, IOperation, IDisposable
    {
        /// <summary>
        /// Index passed to the controller's Subscribe. Execute resets it to -1 and then sets it to
        /// 1, and HandleSubscribeAndRead overwrites it per widget set, for example leaving it at 24
        /// after subscribing 12 through 23.
        /// </summary>
        int _SubscribeIndex = -1;

        /// <summary>
        /// Index passed to UnSubscribe at the start of HandleSubscribeAndRead; Execute sets it to 0
        /// before the worker starts.
        /// </summary>
        int _UnSubscribeIndex = -1;

        /// <summary>
        /// Phrase put into the uploading, success and failure resource strings through
        /// string.Format; it stays empty until Execute picks it.
        /// </summary>
        string _TorqueText = string.Empty;

        /// <summary>
        /// Modal window whose ShowDialog holds Execute until Dispose closes it.
        /// </summary>
        VAProgressWindow _ProgressWindow;

        BackgroundWorker _TorqueProfileThread;

        /// <summary>
        /// First TabControlLayout in the first widget's control list; Dispose sets it to null.
        /// </summary>
        TabControlLayout _TabControlLayout;

        public UploadReferenceProfileOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        }

        /// <summary>
        /// Returns true only when the data source reports communication status 0 after the dialog
        /// closes, and returns false early when there is no widget control or tab layout. An
        /// exception is logged and then falls through to the same status check.
        /// </summary>
        public bool Execute()
        {
            try
            {
                _SubscribeIndex = _UnSubscribeIndex = -1;
                // Marks communication as -1 before the upload, since the final check counts only 0
                // as success.
                Device.SetCommunicationStatus(-1);
                // Only the first widget is used; an empty collection throws, and the catch below
                // logs it.
                WidgetControl widgetControl = Device.WidgetCollection[0].Widget as WidgetControl;
                if (widgetControl == null || widgetControl.ControlList == null)
                {
                    return false;
                }

                _TabControlLayout = widgetControl.ControlList.Where(T => T is TabControlLayout).FirstOrDefault() as TabControlLayout;
                if (_TabControlLayout == null || _TabControlLayout.Items == null)
                {
                    return false;
                }

                // Picks the label from the widget set: "EFSCurveWidget" gives "reference curve",
                // and any widget set not named here gives "reference torque profile".
                if ((Device as DeviceUI).WidgetSetName.Equals("TorqueCurveWidget") || (Device as DeviceUI).WidgetSetName.Equals("XTERS232TorqueCurveWidget"))
                {
                    _TorqueText = "reference torque curve";
                }
                else if ((Device as DeviceUI).WidgetSetName.Equals("PSTCurveWidget") || (Device as DeviceUI).WidgetSetName.Equals("EFSCurveWidget"))
                {
                    _TorqueText = "reference curve";
                }
                else
                {
                    _TorqueText = "reference torque profile";
                }

                // Each HandleTabItemVisibility call shows one reference tab and collapses the
                // matching live tab, so the user sees only the reference view.
                if ((Device as DeviceUI).WidgetSetName.Equals("TorqueCurveWidget"))
                {
                    HandleTabItemVisibility("TorqueCurveReferenceDataPoints", "TorqueCurveDataPoints");
                    HandleTabItemVisibility("TorqueCurveReferenceGraph", "TorqueCurveGraph");
                    HandleTabItemVisibility("TorqueCurveReferenceInformation", "TorqueCurveInformation");
                }
                else if ((Device as DeviceUI).WidgetSetName.Equals("XTERS232TorqueCurveWidget"))
                {
                    HandleTabItemVisibility("TorqueCurveReferenceDataPoints", "XTERS232TorqueCurveDataPoints");
                    HandleTabItemVisibility("TorqueCurveReferenceGraph", "XTERS232TorqueCurveGraph");
                    HandleTabItemVisibility("TorqueCurveReferenceInformation", "XTERS232TorqueCurveInformation");
                }
                else if ((Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("ICON2000") || Device.Identity.DeviceModel.Equals("EFS") || Device.Identity.DeviceModel.Equals("F01"))
                    && (((Device as DeviceUI).WidgetSetName.Equals("PSTCurveWidget") || (Device as DeviceUI).WidgetSetName.Equals("EFSCurveWidget")) && (Device.Identity.ProtocolType.Equals(PRINENOR.Database.ProtocolType.Serial_ACP.ToString()) || Device.Identity.ConnectionType == "dpi.xters232.serial.bluetooth"))
                    || Device.Identity.ProtocolType.Equals("HART") || Device.Identity.ProtocolType.Equals("Modbus"))
                {
                    // The condition above is reached for a listed model with a PST or EFS widget
                    // set over Serial_ACP or the bluetooth connection, or for any HART or Modbus
                    // device, because && binds tighter than ||. In the HART or Modbus case, a
                    // widget set other than EFSCurveWidget gets the PST tabs.
                    if ((Device as DeviceUI).WidgetSetName.Equals("EFSCurveWidget"))
                    {
                        HandleTabItemVisibility("EFSCurveReferenceGraph", "EFSCurveGraph");
                        HandleTabItemVisibility("EFSCurveReferenceDataPoints", "EFSCurveDataPoints");
                        HandleTabItemVisibility("EFSCurveReferenceInformation", "EFSCurveInformation");
                    }
                    else
                    {
                        HandleTabItemVisibility("PSTCurveReferenceGraph", "PSTCurveGraph");
                        HandleTabItemVisibility("PSTCurveReferenceDataPoints", "PSTCurveDataPoints");
                        HandleTabItemVisibility("PSTCurveReferenceInformation", "PSTCurveInformation");
                    }
                }
                else
                {
                    // Any other device and widget set combination shows the torque profile
                    // reference tabs.
                    HandleTabItemVisibility("TorqueProfileReferenceDataPoints", "TorqueProfileDataPoints");
                    HandleTabItemVisibility("TorqueProfileReferenceGraph", "TorqueProfileGraph");
                    HandleTabItemVisibility("TorqueProfileReferenceInformation", "TorqueProfileInformation");
                }

                // Both indices are set before the worker starts because HandleSubscribeAndRead
                // reads them on the UI thread.
                _SubscribeIndex = 1;
                _UnSubscribeIndex = 0;
                _TabControlLayout.SelectedIndex = 2; //To display the graph tab header in reference_torque_profile.

                // For the listed models the tab index moves down by one. SelectedIndex was just
                // set to 2, so the first branch applies and selects tab 1.
                if (Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("ICON2000") || Device.Identity.DeviceModel.Equals("EFS") || Device.Identity.DeviceModel.Equals("F01"))
                {
                    if (_TabControlLayout.SelectedIndex == 2)
                    {
                        _TabControlLayout.SelectedIndex = 1;
                    }
                    else if (_TabControlLayout.SelectedIndex == 3)
                    {
                        _TabControlLayout.SelectedIndex = 2;
                    }
                    else if (_TabControlLayout.SelectedIndex == 4)
                    {
                        _TabControlLayout.SelectedIndex = 4;
                    }
                }

                // For PST or EFS widget sets on a listed model over the named protocols, this
                // overrides the choice above: PST selects tab 2 and EFS tab 1.
                if (Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("ICON2000") || Device.Identity.DeviceModel.Equals("EFS") || Device.Identity.DeviceModel.Equals("F01"))
                {
                    if (Device.Identity.ProtocolType.Equals(PRINENOR.Database.ProtocolType.Serial_ACP.ToString()) || Device.Identity.ProtocolType.Equals("Modbus") 
                        || Device.Identity.ConnectionType.Equals("dpi.xters232.serial.bluetooth") || Device.Identity.ProtocolType.Equals("HART"))
                    {
                        if ((Device as DeviceUI).WidgetSetName.Equals("PSTCurveWidget") || (Device as DeviceUI).WidgetSetName.Equals("EFSCurveWidget"))
                        {
                            if (_TabControlLayout != null)
                            {
                                _TabControlLayout.SelectedIndex = (Device as DeviceUI).WidgetSetName.Equals("PSTCurveWidget") ? 2 : 1; // This is to display the graph tab header in reference_curve.
                            }
                        }
                    }
                }

                // Cancellation support lets Dispose call CancelAsync if the worker is still busy.
                _TorqueProfileThread = new BackgroundWorker();
                _TorqueProfileThread.WorkerSupportsCancellation = true;
                _TorqueProfileThread.DoWork += OnTorqueProfileDoWork;
                _TorqueProfileThread.RunWorkerCompleted += OnTorqueProfileWorkerCompleted;

                _ProgressWindow = new VAProgressWindow((Device as DeviceUI).UnityContainer);
                // The "res_Uploading" resource string gets _TorqueText, for example "reference
                // curve" for an EFS widget set.
                _ProgressWindow.Information = string.Format(Device.ResourceProvider.GetString("res_Uploading"), _TorqueText);
                _ProgressWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                _ProgressWindow.AttachWorker(_TorqueProfileThread);
                // The worker must start before ShowDialog, since ShowDialog blocks this thread
                // until the window closes.
                _TorqueProfileThread.RunWorkerAsync(widgetControl);
                _ProgressWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                // The log tag is built as assembly name, type name and method name joined by dots,
                // together with the thread id.
                DPI.Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name
                    + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }

            return (Device as DeviceUI).DataSource.GetCommunicationStatus() == 0 ? true : false;
        }

        /// <summary>
        /// Runs on a worker thread. Dispatcher.Invoke runs HandleSubscribeAndRead on the UI thread
        /// and waits for it to finish, because it touches tab controls and the controller. The
        /// fixed 5000 ms sleep then gives the device time to respond before the status is sampled.
        /// An exception caught here leaves e.Result null, so the completion handler shows the
        /// failure message.
        /// </summary>
        void OnTorqueProfileDoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                Application.Current.Dispatcher.Invoke((() => { HandleSubscribeAndRead(); }));
                System.Threading.Thread.Sleep(5000);
                e.Result = (Device as DeviceUI).DataSource.GetCommunicationStatus() == 0 ? true : false;
            }
            catch (Exception ex)
            {
                DPI.Log.Fatal(System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name
                    + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Clears data monitoring first, so the flag set in HandleSubscribeAndRead is dropped on
        /// every path, including the error path.
        /// </summary>
        void OnTorqueProfileWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (Device != null)
            {
                (Device as DeviceUI).IsDataMonitoring = false;
            }

            // e.Error is set only by an exception that escapes DoWork. Exceptions caught inside
            // DoWork reach the else branch instead, with a null result.
            if (e.Error != null)
            {
                DPI.Log.Fatal(System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name
                    + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Error.Message);
            }
            else if (Device != null && Device.ResourceProvider != null)
            {
                // Starts from the failure message and error icon, which are replaced only when the
                // result is a boolean true.
                MessageIcon messageIcon = MessageIcon.ErrorIcon;
                StringBuilder messageText = new StringBuilder(string.Format(Device.ResourceProvider.GetString("res_ReferenceTorqueLoadingNotSuccessfully"), _TorqueText));
                // When the "IsServiceRunning" setting converts to false, the failure message is
                // shown whatever the result was, and cleanup runs before the early return.
                if (!Convert.ToBoolean(DPI.Core.GlobalSetting.GetSetting("IsServiceRunning")))
                {
                    VAMessageBox.Show(Device.ResourceProvider, messageText.ToString(), "res_ApplicationTitle", messageIcon, true);
                    UpdateDataSet();
                    Dispose(true);
                    return;
                }

                // The type test guards the unboxing cast, so a null or non-boolean result keeps
                // the failure message.
                if (e.Result != null && e.Result is bool && (bool)e.Result)
                {
                    messageText = new StringBuilder(string.Format(Device.ResourceProvider.GetString("res_ReferenceTorqueLoadingSuccessfully"), _TorqueText));
                    messageIcon = MessageIcon.InformationIcon;
                }

                VAMessageBox.Show(Device.ResourceProvider, messageText.ToString(), "res_ApplicationTitle", messageIcon, true);
            }

            // Also reached after an error log, or when Device or its ResourceProvider is null, so
            // the graph refresh and disposal happen on every path.
            UpdateDataSet();
            Dispose(true);
        }

        /// <summary>
        /// Compares each tab's Name with both arguments. The collapse check runs first, so if both
        /// names are equal the tab ends up visible. Names that match no tab change nothing.
        /// </summary>
        private void HandleTabItemVisibility(string visibleItemName, string collapseItemName)
        {
            if (_TabControlLayout.Items != null)
            {
                foreach (TabItem tabItem in _TabControlLayout.Items)
                {
                    if (tabItem.Name == collapseItemName)
                    {
                        tabItem.Visibility = Visibility.Collapsed;
                    }

                    if (tabItem.Name == visibleItemName)
                    {
                        tabItem.Visibility = Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when the tab layout is null. Otherwise it turns on monitoring and
        /// subscription, asks the controller to stop after one complete read, drops the
        /// _UnSubscribeIndex subscription and subscribes the indices for the current widget set.
        /// </summary>
        private void HandleSubscribeAndRead()
        {
            if (_TabControlLayout != null)
            {
                (Device as DeviceUI).IsDataMonitoring = true;
                _TabControlLayout.Controller.IsSubscribable = true;
                (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsAutoStopAfterOneCompleRead = true;
                (_TabControlLayout.Controller as VATorqueProfileWidgetController).UnSubscribe(_UnSubscribeIndex);

                // Only the listed models subscribe new indices and set reference flags; other
                // devices only unsubscribe, push values and refresh.
                if (Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("ICON2000") || Device.Identity.DeviceModel.Equals("EFS") || Device.Identity.DeviceModel.Equals("F01"))
                {
                    if ((Device as DeviceUI).WidgetSetName.Equals("TorqueCurveWidget"))
                    {
                        _SubscribeIndex = 12;
                        _SubscribeIndex = 12;
                        // Subscribes the 12 indices from 12 to 23 inclusive, leaving
                        // _SubscribeIndex at 24.
                        while (_SubscribeIndex <= 23)
                        {
                            (_TabControlLayout.Controller as VATorqueProfileWidgetController).Subscribe(_SubscribeIndex);
                            _SubscribeIndex++;
                        }

                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsTorqueCurve = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsTorqueProfile = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsReferenceTorqueCurve = true;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsReferenceTorqueProfile = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).ProfileType = Convert.ToInt32(ProfileType.ReferenceTorqueCurveType);
                    }
                    else if ((Device as DeviceUI).WidgetSetName.Equals("XTERS232TorqueCurveWidget"))
                    {
                        _SubscribeIndex = 2;
                        // Subscribes indices 2 and 3, leaving _SubscribeIndex at 4.
                        while (_SubscribeIndex <= 3)
                        {
                            (_TabControlLayout.Controller as VATorqueProfileWidgetController).Subscribe(_SubscribeIndex);
                            _SubscribeIndex++;
                        }

                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsTorqueCurve = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsReferenceTorqueCurve = true;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).ProfileType = Convert.ToInt32(ProfileType.ReferenceTorqueCurveType);
                    }
                    else if ((Device as DeviceUI).WidgetSetName.Equals("PSTCurveWidget"))
                    {
                        // Subscribes only index 1 and marks the PST reference curve. ProfileType
                        // is not assigned here, so the controller keeps its current value.
                        _SubscribeIndex = 1;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).Subscribe(_SubscribeIndex);
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsTorqueCurve = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsTorqueProfile = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTTorqueProfile = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsReferenceTorqueCurve = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsReferenceTorqueProfile = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTReferenceCurve = true;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsEFSCurve = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsEFSReferenceCurve = false;
                    }
                    else if ((Device as DeviceUI).WidgetSetName.Equals("EFSCurveWidget"))
                    {
                        // Same single subscription as PST, but it marks the EFS reference curve
                        // and sets ProfileType to EFSReferenceCurve.
                        _SubscribeIndex = 1;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).Subscribe(_SubscribeIndex);
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsTorqueCurve = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsTorqueProfile = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTTorqueProfile = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsReferenceTorqueCurve = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsReferenceTorqueProfile = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTReferenceCurve = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsEFSCurve = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsEFSReferenceCurve = true;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).ProfileType = Convert.ToInt32(ProfileType.EFSReferenceCurve);
                    }
                }

                // Writes each bindable item's current Value back as its device value before the
                // refresh.
                foreach (DPI.Data.DataItem dataItem in _WidgetController.BindableItemCollection)
                {
                    dataItem.SetDeviceValueInternal(dataItem.Value);
                }

                // RefreshAsync is not awaited, so control returns to the worker, which then sleeps
                // before checking status.
                _TabControlLayout?.Controller.RefreshAsync();
            }
        }

        /// <summary>
        /// Refreshes the archived profile graph's data set only when the named control exists, is a
        /// VAStaticGraphControl, and the device's UpdateControlEvent has handlers.
        /// </summary>
        private void UpdateDataSet()
        {
            if (_WidgetController == null)
            {
                return;
            }

            IControl control = _WidgetController.GetControl("ArchivedProfileGraphLayout");
            if (control != null)
            {
                VAStaticGraphControl graphControl = control as VAStaticGraphControl;
                if (graphControl != null && Device is DeviceUI && (Device as DeviceUI).UpdateControlEvent != null)
                {
                    // This has been done to Update the chart data set values as per the changes
                    graphControl.UpdateDataSetValues();
                }
            }
        }

        /// <summary>
        /// Cancels a busy worker, detaches both handlers and disposes it, then closes and disposes
        /// the progress window so the ShowDialog call in Execute returns. Nulling the fields means
        /// a second call skips these steps.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (_TorqueProfileThread != null)
                {
                    if (_TorqueProfileThread.IsBusy)
                    {
                        _TorqueProfileThread.CancelAsync();
                    }

                    ////To Unsubscrbe DoWork event
                    _TorqueProfileThread.DoWork -= OnTorqueProfileDoWork;
                    _TorqueProfileThread.RunWorkerCompleted -= OnTorqueProfileWorkerCompleted;
                    _TorqueProfileThread.Dispose();
                    _TorqueProfileThread = null;
                }

                if (_ProgressWindow != null)
                {
                    _ProgressWindow.CloseWindow();
                    _ProgressWindow.Dispose();
                    _ProgressWindow = null;
                }

                _TabControlLayout = null;
            }
        }
    }
}
