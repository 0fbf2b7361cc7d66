/*
 * Uploads a torque, pressure or curve profile from the connected device into a tabbed profile
 * widget while a modal progress window is shown. Execute chooses which tab items to show or
 * collapse and which subscription indices to use, based on the device model, protocol, widget set
 * name and the requested ControlDefinition value, then starts a BackgroundWorker and blocks in
 * ShowDialog. The worker runs HandleSubscribeAndRead on the UI thread through the dispatcher,
 * waits a fixed time for data, and reports whether communication is still OK. The completion
 * handler shows a result message, may archive the profile and clear diagnostics, refreshes the
 * graph data set and calls Dispose, which closes the window and lets Execute return. The two index
 * fields carry state from Execute into HandleSubscribeAndRead, so Execute must run first.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DPI.Common;
using DPI.Controls;
using DPI.UI;
using DPI.Data;
using DPI.DeviceUI;
using DPI.Core;
using VA.Database;
using DPI.Network;

namespace PRINENOR.Controls
{
    /// <summary>
    ///Represents operation object to handle data upload(Torque profile).
    /// </summary>
    public class UploadProfileOperation : OperationBase, IOperation, IDisposable
    {
        #region Member variable
        /// <summary>
        /// Hold ProgressWindow object reference.
        /// </summary>
        private VAProgressWindow _ProgressWindow;
        /// <summary>
        /// Hold BackgroundWorker object reference.
        /// </summary>
        private BackgroundWorker _TorqueProfileThread;
        /// <summary>
        /// Tab Control reference.
        /// </summary>
        private TabControlLayout _TabControlLayout;
        /// <summary>
        /// Index passed to the controller's Subscribe in HandleSubscribeAndRead. Execute sets it,
        /// and it stays -1 until a branch picks a value. In the FST and self-calibration loops it
        /// doubles as the loop counter, so after the loop it holds one past the last index
        /// subscribed.
        /// </summary>
        private int _SubscribeIndex = -1;
        /// <summary>
        /// Index passed to the controller's UnSubscribe before any Subscribe call. Branches that
        /// copy _SubscribeIndex into it do so right after Execute resets both fields to -1, so the
        /// copy is -1. The default torque branches set it to 1 instead.
        /// </summary>
        private int _UnSubscribeIndex = -1;
        #endregion

        #region Constructor
        /// <summary>
        ///   Initializes a new instance of the UploadProfileOperation class.
        /// </summary>
        /// <param name="deviceDataConfiguration">An parameter specifies the IDeviceDataConfiguration, that the engine uses to populate the response value to the utility.</param>        
        public UploadProfileOperation(DPI.UI.IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        }

        #endregion

        #region IOperation Members

        /// <summary>
        /// Execute the operation object.
        /// </summary>
        /// <returns>Returns true for successful execution otherwise false.</returns>
        public new bool Execute()
        {
            // Execute hides the base method with new, and this class lists IOperation again. A
            // call through IOperation therefore runs this method, but a call through an
            // OperationBase reference does not.
            DPI.Log.Info("Inside UploadProfileOperation - Execute() - 1");
            try
            {
                // Both indices are reset on every run, so values from an earlier upload cannot
                // reach the subscription calls. Every copy from _SubscribeIndex made below
                // therefore picks up -1.
                _SubscribeIndex = _UnSubscribeIndex = -1;
                // The status is set to OK before any reading starts. A failure left from an
                // earlier operation then cannot decide the value Execute returns at the end.
                Device.SetCommunicationStatus((int)CommunicationStatus.CommunicationOK);
                // Only the first widget in the device's collection is searched. An empty
                // collection throws, which the outer catch turns into false. A widget that is not
                // a WidgetControl, or that has no control list, returns false before any work
                // starts.
                WidgetControl currentView = Device.WidgetCollection[0].Widget as WidgetControl;

                if (currentView == null || currentView.ControlList == null)
                {
                    // Returning here happens before the worker and the window exist, so nothing
                    // needs disposing.
                    return false;
                }
                // The first TabControlLayout in the control list is stored in a field. The tab
                // switching below, HandleSubscribeAndRead and Dispose all use this reference.
                _TabControlLayout = currentView.ControlList.Where(T => T is TabControlLayout).FirstOrDefault() as TabControlLayout;

                if (_TabControlLayout == null || _TabControlLayout.Items == null)
                {
                    return false;
                }
                DPI.Log.Info("Inside UploadProfileOperation - Execute()- _TabControlLayout is not null - 2");
                // Model and widget set names are compared with case-sensitive string Equals.
                // Device is cast to DeviceUI throughout. If it is another type, the cast gives
                // null, and the resulting exception reaches the outer catch, which returns false.
                if (Device.Identity.DeviceModel.Equals("TEC2") || Device.Identity.DeviceModel.Equals("Model500") || (Device.Identity.DeviceModel.Equals("M2CP") && (Device as DeviceUI).WidgetSetName.Equals("PSTFSTTorqueProfileWidget")))
                {
                    // Because of this inner try, a failure while switching PST or FST tabs is only
                    // logged, and Execute still goes on to start the upload.
                    try
                    {
                        if (ControlDefinition != null)
                        {
                            // Only LoadPSTProfile and LoadFSTProfile change anything here. Any
                            // other value leaves tab visibility and the selected tab as they were,
                            // and keeps both indices at -1.
                            switch (ControlDefinition.Value)
                            {
                                case "LoadPSTProfile":
                                    // Each call shows one tab and collapses up to three others.
                                    // After these three calls the live PST data points, graph and
                                    // information tabs are visible, while the FST and archived
                                    // counterparts are collapsed.
                                    HandleTabItemVisibility("PSTTorqueProfileDataPoints", "FSTTorqueProfileDataPoints", "PSTTorqueProfileArchivedDataPoints", "FSTTorqueProfileArchivedDataPoints");
                                    HandleTabItemVisibility("PSTTorqueProfileGraph", "FSTTorqueProfileGraph", "PSTTorqueProfileArchivedGraph", "FSTTorqueProfileArchivedGraph");
                                    HandleTabItemVisibility("PSTProfileInformation", "FSTProfileInformation");

                                    _UnSubscribeIndex = _SubscribeIndex;
                                    // PST uses index 0, and HandleSubscribeAndRead makes a single
                                    // Subscribe call with it.
                                    _SubscribeIndex = 0;
                                    // SelectedIndex counts every item in the layout, including
                                    // collapsed ones. PST selects index 1 and FST selects index 2.
                                    _TabControlLayout.SelectedIndex = 1;
                                    break;
                                case "LoadFSTProfile":
                                    HandleTabItemVisibility("FSTTorqueProfileDataPoints", "PSTTorqueProfileDataPoints", "PSTTorqueProfileArchivedDataPoints", "FSTTorqueProfileArchivedDataPoints");
                                    HandleTabItemVisibility("FSTTorqueProfileGraph", "PSTTorqueProfileGraph", "PSTTorqueProfileArchivedGraph", "FSTTorqueProfileArchivedGraph");
                                    HandleTabItemVisibility("FSTProfileInformation", "PSTProfileInformation");

                                    _UnSubscribeIndex = _SubscribeIndex;
                                    // For FST, HandleSubscribeAndRead replaces this 1 with a loop
                                    // that subscribes indices 1 through 8 in turn.
                                    _SubscribeIndex = 1;
                                    _TabControlLayout.SelectedIndex = 2;
                                    break;
                            }
                        }
                    }
                    catch (Exception Ex)
                    {
                        DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised while Handling Visibilty of LoadPSTProfile, LoadPSTProfile profiles", Ex);
                    }
                }
                else
                {
                    // For the EHO pressure widget, the live pressure tabs are shown and the
                    // archived ones hidden, then tab 1 is selected and index 0 is used for
                    // subscribing.
                    if (Device.Identity.DeviceModel.Equals("EHO") && (Device as DeviceUI).WidgetSetName.Equals("PressureProfileWidget"))
                    {
                        HandleTabItemVisibility("PSTPressureProfileDataPoints", "PSTPressureProfileArchivedDataPoints");
                        HandleTabItemVisibility("PSTPressureProfileGraph", "PSTPressureProfileArchivedGraph");
                        _TabControlLayout.SelectedIndex = 1;
                        _UnSubscribeIndex = _SubscribeIndex;
                        _SubscribeIndex = 0;
                        DPI.Log.Info("Inside UploadProfileOperation - Execute()- EHO- Handled Tab visibility - 3");
                    }
                    // For the self-calibration widget, its tabs replace the PST pressure tabs. The
                    // 0 set here is overwritten by HandleSubscribeAndRead, which subscribes
                    // indices 0 through 7.
                    if (Device.Identity.DeviceModel.Equals("EHO") && (Device as DeviceUI).WidgetSetName.Equals("SelfCalibrationPressureProfileWidget"))
                    {
                        HandleTabItemVisibility("SelfCalibrationPressureProfileDataPoints", "PSTPressureProfileDataPoints");
                        HandleTabItemVisibility("SelfCalibrationPressureProfileGraph", "PSTPressureProfileGraph");
                        _TabControlLayout.SelectedIndex = 1;
                        _UnSubscribeIndex = _SubscribeIndex;
                        _SubscribeIndex = 0;
                        DPI.Log.Info("Inside UploadProfileOperation - Execute()- EHO- Handled Tab visibility - 3");
                    }
                    else
                    {
                        // These five models take the curve or PST path only on the listed
                        // protocols or the Bluetooth serial connection. Every other combination
                        // gets the plain torque profile tabs, with subscribe index 0 and
                        // unsubscribe index 1.
                        if (Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("ICON2000") || Device.Identity.DeviceModel.Equals("EFS") || Device.Identity.DeviceModel.Equals("F01"))
                        {
                            // ProtocolType.DPIENET.ToString() yields the enum member name, so the
                            // device's protocol string must match that name exactly.
                            if (Device.Identity.ProtocolType.Equals(ProtocolType.DPIENET.ToString()) || (Device.Identity.ConnectionType == "dpi.xters232.serial.bluetooth")
                                || Device.Identity.ProtocolType.Equals("HART") || Device.Identity.ProtocolType.Equals("Modbus"))
                            {
                                if (ControlDefinition != null)
                                {
                                    // A ControlDefinition value other than the two curve loads
                                    // changes nothing in this block, so both indices stay -1.
                                    if (ControlDefinition.Value == "LoadPSTProfile")
                                    {
                                        // All four calls collapse the same three reference tabs
                                        // and each shows one live PST curve tab. As a result, all
                                        // four live tabs end up visible and the reference tabs
                                        // hidden.
                                        HandleTabItemVisibility("PSTCurveConfig", "PSTCurveReferenceGraph", "PSTCurveReferenceDataPoints", "PSTCurveReferenceInformation");
                                        HandleTabItemVisibility("PSTCurveGraph", "PSTCurveReferenceGraph", "PSTCurveReferenceDataPoints", "PSTCurveReferenceInformation");
                                        HandleTabItemVisibility("PSTCurveDataPoints", "PSTCurveReferenceGraph", "PSTCurveReferenceDataPoints", "PSTCurveReferenceInformation");
                                        HandleTabItemVisibility("PSTCurveInformation", "PSTCurveReferenceGraph", "PSTCurveReferenceDataPoints", "PSTCurveReferenceInformation");
                                        _UnSubscribeIndex = _SubscribeIndex;
                                        _SubscribeIndex = 0;
                                        _TabControlLayout.SelectedIndex = 1;
                                    }
                                    else if (ControlDefinition.Value == "LoadEFSCurveProfile")
                                    {
                                        HandleTabItemVisibility("EFSCurveConfig", "EFSCurveReferenceGraph", "EFSCurveReferenceDataPoints", "EFSCurveReferenceInformation");
                                        HandleTabItemVisibility("EFSCurveGraph", "EFSCurveReferenceGraph", "EFSCurveReferenceDataPoints", "EFSCurveReferenceInformation");
                                        HandleTabItemVisibility("EFSCurveDataPoints", "EFSCurveReferenceGraph", "EFSCurveReferenceDataPoints", "EFSCurveReferenceInformation");
                                        HandleTabItemVisibility("EFSCurveInformation", "EFSCurveReferenceGraph", "EFSCurveReferenceDataPoints", "EFSCurveReferenceInformation");
                                        _UnSubscribeIndex = _SubscribeIndex;
                                        _SubscribeIndex = 0;
                                        // The EFS curve selects the first tab, whereas the PST
                                        // curve above selects index 1.
                                        _TabControlLayout.SelectedIndex = 0;
                                    }
                                }
                                else
                                {
                                    // With no ControlDefinition, the plain torque tabs are shown.
                                    // Subscribe 0 and unsubscribe 1 are fixed values here rather
                                    // than copies.
                                    HandleTabItemVisibility("TorqueProfileDataPoints", "TorqueProfileArchivedDataPoints");
                                    HandleTabItemVisibility("TorqueProfileGraph", "TorqueProfileArchivedGraph");
                                    _SubscribeIndex = 0;
                                    _UnSubscribeIndex = 1;
                                }
                            }
                            else
                            {
                                // The same torque setup applies to these models on any protocol
                                // outside the list above.
                                HandleTabItemVisibility("TorqueProfileDataPoints", "TorqueProfileArchivedDataPoints");
                                HandleTabItemVisibility("TorqueProfileGraph", "TorqueProfileArchivedGraph");
                                _SubscribeIndex = 0;
                                _UnSubscribeIndex = 1;
                            }
                        }
                        else
                        {
                            // The same torque setup applies to every model not named above,
                            // including the models whose tab is remapped below.
                            HandleTabItemVisibility("TorqueProfileDataPoints", "TorqueProfileArchivedDataPoints");
                            HandleTabItemVisibility("TorqueProfileGraph", "TorqueProfileArchivedGraph");
                            _SubscribeIndex = 0;
                            _UnSubscribeIndex = 1;
                        }
                    }
                }

                // These models reach this point through the default torque branch, which never
                // changes SelectedIndex. The remap therefore acts on whichever tab was selected
                // before the upload: for example, tab 1 becomes 0 and tab 3 becomes 2.
                if (Device.Identity.DeviceModel.Equals("TEC2000") || Device.Identity.DeviceModel.Equals("MPA") || (Device.Identity.DeviceModel.Equals("M2CP") && !(Device as DeviceUI).WidgetSetName.Equals("PSTFSTTorqueProfileWidget"))
                    || Device.Identity.DeviceModel.Equals("HQDCM32") || Device.Identity.DeviceModel.Equals("HQDCM33") || Device.Identity.DeviceModel.Equals("RTS"))
                {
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
                }

                DPI.Log.Info("Inside UploadProfileOperation - Execute()- Start PST background thread - 4");
                // A new worker is created on each run, and Dispose unhooks and releases it at the
                // end of the completion handler.
                _TorqueProfileThread = new BackgroundWorker();
                _TorqueProfileThread.WorkerSupportsCancellation = true;
                // Both handlers are attached before RunWorkerAsync, so neither event can be raised
                // before it has a subscriber.
                _TorqueProfileThread.DoWork += new DoWorkEventHandler(OnTorqueProfileDoWork);
                _TorqueProfileThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnTorqueProfileWorkerCompleted);
                // The window is built from the DeviceUI's UnityContainer. Its text depends only on
                // the widget set name; every set other than the two curve widgets gets the
                // profile-config text.
                _ProgressWindow = new VAProgressWindow((Device as DeviceUI).UnityContainer);
                if ((Device as DeviceUI).WidgetSetName.Equals("PSTCurveWidget"))
                {
                    _ProgressWindow.Information = Device.ResourceProvider.GetString("res_UploadingPSTCurve");
                }
                else if ((Device as DeviceUI).WidgetSetName.Equals("EFSCurveWidget"))
                {
                    _ProgressWindow.Information = Device.ResourceProvider.GetString("res_UploadingEFSCurve");
                }
                else
                {
                    _ProgressWindow.Information = Device.ResourceProvider.GetString("res_UploadingProfileConfig");
                }
                _ProgressWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                // The worker is attached to the window before it starts running.
                _ProgressWindow.AttachWorker(_TorqueProfileThread);
                // RunWorkerAsync must come before ShowDialog, because ShowDialog blocks this
                // thread. The worker's Dispatcher.Invoke and its completion callback both need
                // this UI thread, so they run inside the modal loop that ShowDialog pumps.
                _TorqueProfileThread.RunWorkerAsync();
                DPI.Log.Info("Inside UploadProfileOperation - Execute()- PST Progress bar start - 3");
                // This call returns only when the window closes, which Dispose does from the
                // completion handler.
                _ProgressWindow.ShowDialog();
            }
            catch (Exception Ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + Ex.Message, Ex);
                return false;
            }
            // The return value comes from the device's communication status, not from the worker's
            // result. ShowDialog above blocks until the progress window closes, so by this point
            // the read and the completion handler have normally run. An exception returns false.
            return (Device as DeviceUI).DeviceCommunicationStatus == (int)CommunicationStatus.CommunicationOK;
        }

        /// <summary>
        /// Reads the header time and date items for PST or FST and turns them into a
        /// device-adjusted DateTime; the controller's IsPSTTorqueProfile flag wins if both flags
        /// are set. If neither flag is set, no items are requested. _WidgetController must be a
        /// VATorqueProfileWidgetController, since the cast result is used without a check.
        /// </summary>
        private DateTime GetFormattedDateTimeFromDevice()
        {
            DPI.Data.ItemCollection itemCollection = new DPI.Data.ItemCollection();
            ItemValueResultCollection itemValueResultCollection = new ItemValueResultCollection();
            DiagnosticInfoCollection diagnosticInfo = null;
            StatusCode updateResultCode = StatusCode.Bad;
            if ((_WidgetController as VATorqueProfileWidgetController).IsPSTTorqueProfile)
            {
                itemCollection.Add(new Item { Name = "VA_PSTHeaderTime" });
                itemCollection.Add(new Item { Name = "VA_PSTHeaderDate" });
            }
            else if ((_WidgetController as VATorqueProfileWidgetController).IsFSTTorqueProfile)
            {
                itemCollection.Add(new Item { Name = "VA_FSTHeaderTime" });
                itemCollection.Add(new Item { Name = "VA_FSTHeaderDate" });
            }
            // Whether the header is parsed depends on how many values came back, which is checked
            // next, not on the returned status code.
            updateResultCode = Device.Read(new OperationContext(), itemCollection, out itemValueResultCollection, out diagnosticInfo);

            // Exactly two values are expected, time first and date second, in the order they were
            // requested. Any other count returns the current local time.
            if (itemValueResultCollection.Count == 2)
            {
                // Each value goes through Convert.ToInt16, so anything outside -32768..32767
                // throws an OverflowException that this method does not catch. The time bytes are
                // placed before the date bytes, and then the whole array is reversed.
                byte[] headerTimeBytes = DateTimeConverterUtility.ConvertIntToByteArray(Convert.ToInt16(itemValueResultCollection[0].Value));
                byte[] headerDateBytes = DateTimeConverterUtility.ConvertIntToByteArray(Convert.ToInt16(itemValueResultCollection[1].Value));

                byte[] arraybytesTime = headerTimeBytes.Concat(headerDateBytes).ToArray();
                // This is the fallback: if the reversed array is null or shorter than four bytes,
                // the current time is passed on instead of a parsed header.
                DateTime dev = DateTime.Now;
                arraybytesTime = PRINENOR.Controls.Common.DateParserHelper.ReverseByteArray(arraybytesTime);
                if (arraybytesTime != null && arraybytesTime.Length >= 4)
                {
                    // The reversed bytes go through GetByteForTime, GetBitString and GetTimeFormat
                    // in that order, and the result replaces the current-time fallback.
                    dev = PRINENOR.Controls.Common.DateParserHelper.GetTimeFormat(PRINENOR.Controls.Common.DateParserHelper.GetBitString(PRINENOR.Controls.Common.DateParserHelper.GetByteForTime(arraybytesTime)));
                }                
                // Both the parsed value and the fallback value pass through DeviceUI.GetDateTime
                // before being returned.
                return (Device as DeviceUI).GetDateTime(dev);
            }
            return DateTime.Now;
        }

        /// <summary>
        /// Shows one tab and collapses one other, matching names exactly and case-sensitively.
        /// Every entry in Items must be a TabItem, because the foreach casts each one. The collapse
        /// test runs before the show test on each item, so a name given for both ends up Visible,
        /// and tabs matching neither name keep their visibility.
        /// </summary>
        private void HandleTabItemVisibility(string visibleItemName, string collapseItemName)
        {
            if (_TabControlLayout.Items != null)
            {
                foreach (TabItem item in _TabControlLayout.Items)
                {
                    if (item.Name == collapseItemName)
                    {
                        item.Visibility = Visibility.Collapsed;
                    }

                    if (item.Name == visibleItemName)
                    {
                        item.Visibility = Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Four-name form of the overload above: one tab is shown and up to three are collapsed,
        /// with the same matching rules and test order. Repeating the same collapse names across
        /// calls, as Execute does, has no further effect after the first call.
        /// </summary>
        private void HandleTabItemVisibility(string visibleItemName, string collapseItemName1, string collapseItemName2, string collapseItemName3)
        {
            if (_TabControlLayout.Items != null)
            {
                foreach (TabItem item in _TabControlLayout.Items)
                {
                    if (item.Name == collapseItemName1 || item.Name == collapseItemName2 || item.Name == collapseItemName3)
                    {
                        item.Visibility = Visibility.Collapsed;
                    }

                    if (item.Name == visibleItemName)
                    {
                        item.Visibility = Visibility.Visible;
                    }
                }
            }
        }
        /// <summary>
        /// Does the work of sync the data in backgroung thread.
        /// </summary>
        /// <param name="sender">An parameter specifies the sender object.</param>
        /// <param name="e">An parameter specifies the event instance.</param>
        private void OnTorqueProfileDoWork(object sender, DoWorkEventArgs e)
        {
            DPI.Log.Info("Inside UploadProfileOperation - OnTorqueProfileDoWork()- start - 1");
            try
            {
                // DoWork runs on a thread-pool thread, so the subscription work, which touches the
                // tab layout and its controller, is sent to the UI thread. This thread waits until
                // that work finishes.
                Application.Current.Dispatcher.Invoke(new System.Action(() =>
                {
                    HandleSubscribeAndRead();
                }));
               
                // A fixed delay gives the subscription time to deliver data before the status is
                // checked. It is 15 seconds when the protocol string contains HART and 5 seconds
                // otherwise; no completion signal is awaited.
                if (Device.Identity.ProtocolType.Contains("HART"))
                {
                    Thread.Sleep(15000);
                }
                else
                {
                    Thread.Sleep(5000);
                }
                // The result is true only if the data source still reports CommunicationOK after
                // the wait. The completion handler reads it from e.Result.
                e.Result = (Device as DeviceUI).DataSource.GetCommunicationStatus() == (int)CommunicationStatus.CommunicationOK;
                DPI.Log.Info("Inside UploadProfileOperation - OnTorqueProfileDoWork()- End - 2");
            }
            catch (Exception Ex)
            {
                // Because exceptions are caught here, the worker completes with e.Error unset and
                // e.Result left null. The completion handler treats that as a failed load.
                DPI.Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, Ex.Message);
            }
        }

        /// <summary>
        /// Does the post sync work.
        /// </summary>
        /// <param name="sender">An parameter specifies the sender object.</param>
        /// <param name="e">An parameter specifies the event instance.</param>
        private void OnTorqueProfileWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread once the work ends. It clears data monitoring, picks a failure
            // message for the device and widget set, and swaps in a success message when the
            // worker returned true. On success it may archive the profile before refreshing the
            // graph. Paths that return early call Dispose(true) themselves; the others reach it at
            // the end.
            DPI.Log.Info("Inside UploadProfileOperation - OnTorqueProfileWorkerCompleted()- start - 1");
            if (Device != null)
            {
                (Device as DeviceUI).IsDataMonitoring = false;
            }
            // With an error, no message box is shown, and the handler goes straight to
            // UpdateDataSet and Dispose.
            if (e.Error != null)
            {
                DPI.Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, e.Error.Message);
            }
            else
            {
                if (Device != null && Device.ResourceProvider != null)
                {
                    // The handler starts from the failure message and error icon, and swaps both
                    // only when the worker returned true.
                    MessageIcon messageIcon = MessageIcon.ErrorIcon;
                    string message = string.Empty;
                    // This stays true unless the worker returned true. The check after the message
                    // box reads it.
                    bool isLoadingSuccess = true;

                    if (Device.Identity.DeviceModel.Equals("EHO") && (Device as DeviceUI).WidgetSetName.Equals("PressureProfileWidget"))
                    {
                        message = Device.ResourceProvider.GetString("res_PressureLoadingNotSuccessfully");
                    }
                    else if (Device.Identity.DeviceModel.Equals("EHO") && (Device as DeviceUI).WidgetSetName.Equals("SelfCalibrationPressureProfileWidget"))
                    {
                        message = Device.ResourceProvider.GetString("res_SelfCalibrationPressureLoadingNotSuccessfully");
                    }
                    else
                    {
                        if (Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("ICON2000")
                            || Device.Identity.DeviceModel.Equals("EFS") || Device.Identity.DeviceModel.Equals("F01"))
                        {
                            if ((Device as DeviceUI).WidgetSetName.Equals("PSTCurveWidget") || (Device as DeviceUI).WidgetSetName.Equals("EFSCurveWidget"))
                            {
                                // For the two curve widgets, the failure text is a format string
                                // filled in with the localized EFS or PST curve name. Other
                                // widgets use the text without formatting.
                                message = string.Format(Device.ResourceProvider.GetString("res_TorqueLoadingNotSuccessfully"), (Device as DeviceUI).WidgetSetName.Equals("EFSCurveWidget")
                                           ? Device.ResourceProvider.GetString("res_EFSCurve") : Device.ResourceProvider.GetString("res_PSTCurve"));
                            }
                            else
                            {
                                message = Device.ResourceProvider.GetString("res_TorqueLoadingNotSuccessfully");
                            }
                        }
                        else
                        {
                            message = Device.ResourceProvider.GetString("res_TorqueLoadingNotSuccessfully");
                        }
                    }
                    // When the IsServiceRunning setting is false, the failure text chosen above is
                    // shown whatever the result was. The handler then disposes and returns here,
                    // before the graph update at the end.
                    if (!Convert.ToBoolean(GlobalSetting.GetSetting("IsServiceRunning")))
                    {
                        // A missing setting reaches Convert.ToBoolean as null and counts as false,
                        // so it also takes this path.
                        VAMessageBox.Show(Device.ResourceProvider, message, "res_ApplicationTitle", messageIcon, true);
                        Dispose(true);
                        return;
                    }
                    // Only a boxed bool true counts as success. False, or the null left by a
                    // caught worker exception, keeps the failure text.
                    if (e.Result != null && e.Result is bool && (bool)e.Result)
                    {
                        isLoadingSuccess = false;
                        if (Device.Identity.DeviceModel.Equals("EHO") && (Device as DeviceUI).WidgetSetName.Equals("PressureProfileWidget"))
                        {
                            message = Device.ResourceProvider.GetString("res_PressureLoadingSuccessfully");
                        }
                        else if (Device.Identity.DeviceModel.Equals("EHO") && (Device as DeviceUI).WidgetSetName.Equals("SelfCalibrationPressureProfileWidget"))
                        {
                            message = Device.ResourceProvider.GetString("res_SelfCalibrationPressureLoadingSuccessfully");
                        }
                        else
                        {
                            if (Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("ICON2000")
                                || Device.Identity.DeviceModel.Equals("EFS") || Device.Identity.DeviceModel.Equals("F01"))
                            {
                                if ((Device as DeviceUI).WidgetSetName.Equals("PSTCurveWidget") || (Device as DeviceUI).WidgetSetName.Equals("EFSCurveWidget"))
                                {
                                    // Uses the same curve-name formatting as the failure text,
                                    // with the PST curve success string for both curve widgets.
                                    message = string.Format(Device.ResourceProvider.GetString("res_PSTCurveLoadingSuccessfully"), (Device as DeviceUI).WidgetSetName.Equals("EFSCurveWidget")
                                               ? Device.ResourceProvider.GetString("res_EFSCurve") : Device.ResourceProvider.GetString("res_PSTCurve"));
                                }
                                else
                                {
                                    message = Device.ResourceProvider.GetString("res_TorqueLoadingSuccessfully");
                                }
                            }
                            else
                            {
                                message = Device.ResourceProvider.GetString("res_TorqueLoadingSuccessfully");
                            }
                        }
                        messageIcon = MessageIcon.InformationIcon;
                    }
                    // This box is shown for both success and failure once the IsServiceRunning
                    // setting is true.
                    VAMessageBox.Show(Device.ResourceProvider, message, "res_ApplicationTitle", messageIcon, true);

                    // On this path the method disposes and returns before LoadArchiveProfile and
                    // UpdateDataSet.
                    if (isLoadingSuccess)
                    {
                        Dispose(true);
                        return;
                    }

                    DPI.Log.Info("Inside UploadProfileOperation - OnTorqueProfileWorkerCompleted()- start - 2");
                    // On success, the M2CP PST/FST widget archives only when the matching
                    // start-status item reads 1, while TEC2 and Model500 archive unconditionally.
                    // Other models skip straight to the graph refresh.
                    if (Device.Identity.DeviceModel.Equals("M2CP") && (Device as DeviceUI).WidgetSetName.Equals("PSTFSTTorqueProfileWidget"))
                    {
                        if (ControlDefinition.Value == "LoadPSTProfile" && GetPSTFSTStatusValue("VA_PSTStartStatus") == 1)
                        {
                            LoadArchiveProfile();
                        }
                        if (ControlDefinition.Value == "LoadFSTProfile" && GetPSTFSTStatusValue("VA_FSTStartStatus") == 1)
                        {
                            LoadArchiveProfile();
                        }
                    }
                    else if (Device.Identity.DeviceModel.Equals("TEC2") || Device.Identity.DeviceModel.Equals("Model500"))
                    {
                        LoadArchiveProfile();
                    }
                }
            }
            DPI.Log.Info("Inside UploadProfileOperation - OnTorqueProfileWorkerCompleted()- start - 3");
            // Reached after archiving on success, and also when the worker reported an error or
            // when Device or its ResourceProvider is null.
            UpdateDataSet();
            Dispose(true);
            DPI.Log.Info("Inside UploadProfileOperation - OnTorqueProfileWorkerCompleted()- End - 4");
        }
        /// <summary>
        /// Returns the named bindable item's device value as an int. It returns 0 when the item is
        /// absent, is not a DataItem, or has no device value, and Convert.ToInt32 throws if the
        /// value cannot be converted. It is used with the PST and FST start-status items, where 1
        /// allows archiving.
        /// </summary>
        public int GetPSTFSTStatusValue(string parameterName)
        {
            int pstFstStatus = 0;
            if (_WidgetController.BindableItemCollection.Contains(parameterName))
            {
                var dataItem = _WidgetController.BindableItemCollection[parameterName] as DataItem;
                if (dataItem != null && dataItem.DeviceValue != null)
                {
                    pstFstStatus = Convert.ToInt32(dataItem.DeviceValue);
                }
            }
            return pstFstStatus;
        }

        /// <summary>
        /// Runs on the UI thread from the completion handler. It has the controller run a
        /// ReadAllOperation page read, then stores the header time from
        /// GetFormattedDateTimeFromDevice on the device. The archive write happens only on a Yes
        /// answer, but the clear-diagnostics write and the setup-mode reset run either way.
        /// </summary>
        private void LoadArchiveProfile()
        {
            _WidgetController.ExecuteOperation(new ControlDefinition { Name = "ReadAllOperation", Value = "ReadPage" });
            (Device as DeviceUI).ProfileFormattedDateTime = GetFormattedDateTimeFromDevice();
            // The archive command written depends on whether this was a PST or an FST load.
            if (VAMessageBox.Show_YesNo(Device.ResourceProvider, Device.ResourceProvider.GetString("res_ArchiveProfileConfirmation"), "res_ApplicationTitle", MessageIcon.QuestionIcon, true) == MessageBoxResult.Yes)
            {
                StatusCode updateResultCode = StatusCode.Good;
                if (ControlDefinition.Value == "LoadPSTProfile")
                {
                    updateResultCode = Device.Write("VA_CommandToArchivePSTTorqueProfile", true);
                }
                else if (ControlDefinition.Value == "LoadFSTProfile")
                {
                    updateResultCode = Device.Write("VA_CommandToArchiveFSTTorqueProfile", true);
                }
                // A write that does not return a good status shows no message; only a good status
                // gets the confirmation.
                if (StatusCode.IsGood(updateResultCode))
                {
                    VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_TorqueLogsArchivedSuccessfully"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                }
            }
            // A failure while clearing diagnostics is logged and does not prevent the finally
            // block from running.
            try
            {
                if (ControlDefinition.Value == "LoadPSTProfile")
                {
                    Device.Write("VA_CommandToClearPSTDiagnostics", true);
                }
                else if (ControlDefinition.Value == "LoadFSTProfile")
                {
                    Device.Write("VA_CommandToClearFSTDiagnostics", true);
                }
            }
            catch (Exception Ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + Ex.Message, Ex);
            }
            finally
            {
                // Setup mode is switched off in every case. The thread then sleeps five seconds
                // before reading the actuator mode and passing it to the DeviceUI. Because this
                // sleep runs on the UI thread, the application does not respond during it.
                Device.Write("VA_SetupMode", false);
                Thread.Sleep(5000);
                (Device as DeviceUI).UpdateActuatorMode((Device as DeviceUI).GetActutorMode());
            }
        }

        /// <summary>
        /// Picks the graph layout by model, protocol and widget set name, then asks it to refresh
        /// its data set values. For the five curve-capable models on a listed protocol, only the
        /// PST and EFS curve widgets get a layout; other widget sets there leave it null, and
        /// nothing is refreshed.
        /// </summary>
        private void UpdateDataSet()
        {
            DPI.Log.Info("Inside UploadProfileOperation - UpdateDataSet()- start - 1");
            if (_WidgetController == null)
            {
                return;
            }
            DPI.Log.Info("Inside UploadProfileOperation - UpdateDataSet()- start - 2");
            //Update the Data Structure
            IControl graphLayout = null;
            if ((Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("ICON2000")
                || Device.Identity.DeviceModel.Equals("EFS") || Device.Identity.DeviceModel.Equals("F01"))
                && (Device.Identity.ProtocolType.Equals("HART") || Device.Identity.ProtocolType.Equals("Modbus") || Device.Identity.ProtocolType.Equals(ProtocolType.DPIENET.ToString())
                    || Device.Identity.ConnectionType.Equals("dpi.xters232.serial.bluetooth")))
            {
                if ((Device as DeviceUI).WidgetSetName.Equals("PSTCurveWidget"))
                {
                    graphLayout = _WidgetController.GetControl("PSTCurveGraphLayout");
                }
                else if ((Device as DeviceUI).WidgetSetName.Equals("EFSCurveWidget"))
                {
                    graphLayout = _WidgetController.GetControl("EFSCurveGraphLayout");
                }
            }
            else if (Device.Identity.DeviceModel.Equals("EHO") && (Device as DeviceUI).WidgetSetName.Equals("PressureProfileWidget"))
            {
                graphLayout = _WidgetController.GetControl("PressureProfileGraphLayout");
            }
            else if (Device.Identity.DeviceModel.Equals("EHO") && (Device as DeviceUI).WidgetSetName.Equals("SelfCalibrationPressureProfileWidget"))
            {
                graphLayout = _WidgetController.GetControl("SelfCalibrationProfileGraphLayout");
            }
            else
            {
                // Every other combination, including the TEC2, Model500 and M2CP torque widgets,
                // uses the torque profile graph layout.
                graphLayout = _WidgetController.GetControl("TorqueProfileGraphLayout");
            }
            if (graphLayout != null)
            {
                VAStaticGraphControl staticGraphControl = graphLayout as VAStaticGraphControl;
                // A layout that is not a VAStaticGraphControl, or a DeviceUI with no
                // UpdateControlEvent handler, leaves the data set untouched.
                if (staticGraphControl != null && Device is DeviceUI && (Device as DeviceUI).UpdateControlEvent != null)
                {
                    staticGraphControl.UpdateDataSetValues();
                }
                DPI.Log.Info("Inside UploadProfileOperation - UpdateDataSet()- start - 4");
            }
            DPI.Log.Info("Inside UploadProfileOperation - UpdateDataSet()- end - 5");
        }

        /// <summary>
        /// Must run on the UI thread; DoWork calls it through the dispatcher. It turns on data
        /// monitoring and subscription and asks the controller to stop after one complete read. It
        /// then unsubscribes _UnSubscribeIndex, subscribes the indices chosen by Execute, and sets
        /// the controller's profile-type flags. Last, it copies every bindable item's Value into
        /// its device value and starts a refresh. Nothing happens if Execute found no tab layout.
        /// </summary>
        private void HandleSubscribeAndRead()
        {
            if (_TabControlLayout != null)
            {
                DPI.Log.Info("Inside UploadProfileOperation - HandleSubscribeAndRead()- Start -1");
                (Device as DeviceUI).IsDataMonitoring = true;
                _TabControlLayout.Controller.IsSubscribable = true;
                (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsAutoStopAfterOneCompleRead = true;
                (_TabControlLayout.Controller as VATorqueProfileWidgetController).UnSubscribe(_UnSubscribeIndex);
                // For TEC2, Model500 and the M2CP PST/FST widget, ControlDefinition must not be
                // null, because its Value is read here without a check.
                if (Device.Identity.DeviceModel.Equals("TEC2") || Device.Identity.DeviceModel.Equals("Model500") || (Device.Identity.DeviceModel.Equals("M2CP") && (Device as DeviceUI).WidgetSetName.Equals("PSTFSTTorqueProfileWidget")))
                {
                    // Only LoadFSTProfile subscribes several indices. Any other value makes one
                    // Subscribe call with the index set by Execute.
                    if (ControlDefinition.Value.Equals("LoadFSTProfile"))
                    {
                        //for this operation subsciption data points are 8
                        _SubscribeIndex = 1;
                        _SubscribeIndex = 1;
                        // Subscribes indices 1 through 8, eight calls in all, and leaves
                        // _SubscribeIndex at 9.
                        while (_SubscribeIndex <= 8)
                        {
                            (_TabControlLayout.Controller as VATorqueProfileWidgetController).Subscribe(_SubscribeIndex);
                            _SubscribeIndex = _SubscribeIndex + 1;
                        }
                    }
                    else
                    {
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).Subscribe(_SubscribeIndex);
                    }
                }
                else
                {
                    // HART and Modbus devices of these models do not match this test. They reach
                    // the final else, which makes the same single Subscribe call.
                    if ((Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("ICON2000")
                        || Device.Identity.DeviceModel.Equals("EFS") || Device.Identity.DeviceModel.Equals("F01"))
                        && (Device.Identity.ProtocolType.Equals(ProtocolType.DPIENET.ToString()) || Device.Identity.ConnectionType == "dpi.xters232.serial.bluetooth"))
                    {
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).Subscribe(_SubscribeIndex);
                    }
                    else if (Device.Identity.DeviceModel.Equals("EHO") && (Device as DeviceUI).WidgetSetName.Equals("SelfCalibrationPressureProfileWidget"))
                    {
                        _SubscribeIndex = 0;
                        _SubscribeIndex = 0;
                        // Subscribes indices 0 through 7, eight calls in all, and leaves
                        // _SubscribeIndex at 8.
                        while (_SubscribeIndex <= 7)
                        {
                            (_TabControlLayout.Controller as VATorqueProfileWidgetController).Subscribe(_SubscribeIndex);
                            _SubscribeIndex = _SubscribeIndex + 1;
                        }

                    }
                    else
                    {
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).Subscribe(_SubscribeIndex);
                        DPI.Log.Info("Inside UploadProfileOperation - HandleSubscribeAndRead()- SubscribeIndex set -2");
                    }
                }
                // Each branch sets one combination of controller flags for the chosen profile.
                // ProfileType is stored as the int value of the matching enum member.
                if (Device.Identity.DeviceModel.Equals("TEC2") || Device.Identity.DeviceModel.Equals("Model500") || (Device.Identity.DeviceModel.Equals("M2CP") && (Device as DeviceUI).WidgetSetName.Equals("PSTFSTTorqueProfileWidget")))
                {
                    if (ControlDefinition.Value.Equals("LoadPSTProfile"))
                    {
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTTorqueProfile = true;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsFSTTorqueProfile = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTArchiveTorqueProfile = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsFSTArchiveTorqueProfile = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).ProfileType = Convert.ToInt32(ProfileType.PSTTorqueProfileType);
                    }
                    else if (ControlDefinition.Value.Equals("LoadFSTProfile"))
                    {
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsFSTTorqueProfile = true;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTTorqueProfile = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTArchiveTorqueProfile = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsFSTArchiveTorqueProfile = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).ProfileType = Convert.ToInt32(ProfileType.FSTTorqueProfileType);
                    }
                    else if (ControlDefinition.Value.Equals("LoadMaxTorqueProfile"))
                    {
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsMaxProfileType = true;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsFSTTorqueProfile = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTTorqueProfile = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTArchiveTorqueProfile = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsFSTArchiveTorqueProfile = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).ProfileType = Convert.ToInt32(ProfileType.MaxTorqueProfileType);
                    }
                }
                else if (Device.Identity.DeviceModel.Equals("EHO") && (Device as DeviceUI).WidgetSetName.Equals("PressureProfileWidget"))
                {
                    // For the EHO pressure widget, flags are set only for LoadPSTProfile; any
                    // other value leaves the controller's flags as they were.
                    if (ControlDefinition.Value.Equals("LoadPSTProfile"))
                    {
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTPressureProfile = true;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).ProfileType = Convert.ToInt32(ProfileType.PSTPressureProfileType);
                        DPI.Log.Info("Inside UploadProfileOperation - HandleSubscribeAndRead()- Flags set - 3");
                    }
                }
                else if (Device.Identity.DeviceModel.Equals("EHO") && (Device as DeviceUI).WidgetSetName.Equals("SelfCalibrationPressureProfileWidget"))
                {
                    (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsSelfCalibrationPressureProfile = true;
                    (_TabControlLayout.Controller as VATorqueProfileWidgetController).ProfileType = Convert.ToInt32(ProfileType.SelfCalibrationPressureProfileType);
                    DPI.Log.Info("Inside UploadProfileOperation - HandleSubscribeAndRead()- Flags set - 4");
                }
                else
                {
                    // Unlike the subscribe test above, this test includes HART and Modbus, so
                    // those devices also get the PST or EFS curve flags.
                    if ((Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("ICON2000")
                        || Device.Identity.DeviceModel.Equals("EFS") || Device.Identity.DeviceModel.Equals("F01"))
                        && (Device.Identity.ProtocolType.Equals(ProtocolType.DPIENET.ToString()) || Device.Identity.ConnectionType == "dpi.xters232.serial.bluetooth"
                            || Device.Identity.ProtocolType.Equals("HART") || Device.Identity.ProtocolType.Equals("Modbus")))
                    {
                        // EFSCurveWidget selects the EFS curve type; any other widget set on these
                        // models is flagged as a PST torque profile.
                        if ((Device as DeviceUI).WidgetSetName.Equals("EFSCurveWidget"))
                        {
                            (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsArchiveProfileType = false;
                            (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsProfileType = false;
                            (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTTorqueProfile = false;
                            (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsFSTTorqueProfile = false;
                            (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTArchiveTorqueProfile = false;
                            (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsFSTArchiveTorqueProfile = false;
                            (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTArchivePressureProfile = false;
                            (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTReferenceCurve = false;
                            (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsEFSCurve = true;
                            (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsEFSReferenceCurve = false;
                            (_TabControlLayout.Controller as VATorqueProfileWidgetController).ProfileType = Convert.ToInt32(ProfileType.EFSCurve);
                        }
                        else
                        {
                            (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsArchiveProfileType = false;
                            (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsProfileType = false;
                            (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTTorqueProfile = true;
                            (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsFSTTorqueProfile = false;
                            (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTArchiveTorqueProfile = false;
                            (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsFSTArchiveTorqueProfile = false;
                            (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTArchivePressureProfile = false;
                            (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTReferenceCurve = false;
                            (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsEFSCurve = false;
                            (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsEFSReferenceCurve = false;
                            (_TabControlLayout.Controller as VATorqueProfileWidgetController).ProfileType = Convert.ToInt32(ProfileType.PSTTorqueProfileType);
                        }
                    }
                    else
                    {
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsArchiveProfileType = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsProfileType = true;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTTorqueProfile = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsFSTTorqueProfile = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTArchiveTorqueProfile = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsFSTArchiveTorqueProfile = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTArchivePressureProfile = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsEFSCurve = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsEFSReferenceCurve = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).ProfileType = Convert.ToInt32(ProfileType.TorqueProfileType);
                    }
                }
                //UPDATE UI TOO to add the devicevalue as above.
                foreach (DataItem dataItem in _WidgetController.BindableItemCollection)
                {
                    // Every entry in the bindable collection must be a DataItem, because the
                    // foreach casts each one.
                    dataItem.SetDeviceValueInternal(dataItem.Value);
                }
                DPI.Log.Info("Inside UploadProfileOperation - HandleSubscribeAndRead()- Device value internal set - 4");
                // Starts the controller's refresh without waiting for it; this method returns
                // right after the call.
                _TabControlLayout?.Controller.RefreshAsync();
                DPI.Log.Info("Inside UploadProfileOperation - HandleSubscribeAndRead()- End - 5");
            }
        }
        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <param name="isDisposable">A boolean flag indicating a dispose call.</param>
        protected override void Dispose(bool isDisposable)
        {
            // Releases the worker and the progress window when called with true. The completion
            // handler calls it on each of its returns, so the modal window closes and Execute can
            // continue.
            if (isDisposable)
            {
                if (this._TorqueProfileThread != null)
                {
                    // CancelAsync only records a cancellation request on the worker.
                    if (_TorqueProfileThread.IsBusy)
                    {
                        _TorqueProfileThread.CancelAsync();
                    }
                    // Handlers are removed before disposal, and the field is then set to null, so
                    // a second Dispose call skips this block.
                    _TorqueProfileThread.DoWork -= new DoWorkEventHandler(OnTorqueProfileDoWork);
                    _TorqueProfileThread.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnTorqueProfileWorkerCompleted);
                    _TorqueProfileThread.Dispose();
                    _TorqueProfileThread = null;
                }
                if (_ProgressWindow != null)
                {
                    // Closing the window ends the ShowDialog call in Execute, which then returns
                    // its communication-status result.
                    _ProgressWindow.CloseWindow();
                    _ProgressWindow.Dispose();
                    _ProgressWindow = null;
                }
                // The layout reference is dropped last; once it is null, HandleSubscribeAndRead
                // does nothing.
                _TabControlLayout = null;
            }
        }
        #endregion
    }
}
