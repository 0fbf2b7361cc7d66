/*
 * Uploads the latest torque curve or torque profile from a device into a tabbed widget while a
 * modal progress window is shown. Execute finds the tab layout in the device's first widget, shows
 * the live tabs and hides the reference tabs, then starts a BackgroundWorker and blocks in
 * ShowDialog. The worker sets up subscriptions on the UI thread, waits five seconds and records
 * whether communication is still good. The completion handler reports the outcome, archives the
 * profile for some models, refreshes the graph and disposes the operation. Dispose calls
 * CloseWindow on the window Execute is waiting on, and the worker, window and layout fields are
 * shared across all of these steps.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using DPI.Common;
using DPI.Configuration;
using DPI.Controls;
using DPI.Core;
using DPI.Data;
using DPI.DeviceUI;
using DPI.Network;
using PRINENOR.Controls.Common;
using DPI.UI;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Operation built from a widget controller and run once through Execute; Device,
    /// _WidgetController and ControlDefinition come from OperationBase.
    /// </summary>
    public class UploadLastProfileOperation : OperationBase, IOperation
    {
        #region Private Members

        /// <summary>
        /// Modal window created in Execute and tied to the worker through AttachWorker; Dispose
        /// closes and releases it.
        /// </summary>
        private VAProgressWindow _ProgressWindow;
        /// <summary>
        /// Worker whose DoWork and RunWorkerCompleted handlers drive the upload; Dispose unhooks
        /// both handlers and nulls the field.
        /// </summary>
        private BackgroundWorker _TorqueProfileThread;
        /// <summary>
        /// First TabControlLayout found in the device's first widget; every tab and subscription
        /// step reads it.
        /// </summary>
        private TabControlLayout _TabControlLayout;
        /// <summary>
        /// -1 means unset. Execute sets it to 1, and HandleSubscribeAndRead reuses it as a counter
        /// for the listed models, leaving 12 after the curve loop or 0 after the single profile
        /// subscription.
        /// </summary>
        private int _SubscribeIndex = -1;
        /// <summary>
        /// Execute sets it to 0, and HandleSubscribeAndRead unsubscribes that index before adding
        /// new subscriptions.
        /// </summary>
        private int _UnSubscribeIndex = -1;
        private string _TorqueText = string.Empty;

        #endregion

        #region Constructor

        /// <summary>
        /// Once constructed, DataConfiguration configuration can be read
        /// </summary>
        /// <param name="deviceDataConfiguration"></param>
        public UploadLastProfileOperation(DPI.UI.IWidgetController deviceDataConfiguration) : base(deviceDataConfiguration)
        {
        }

        #endregion
        
        #region IOperation

        /// <summary>
        /// Read from device
        /// </summary>
        public bool Execute()
        {
            // Any exception thrown before or during the dialog is logged under
            // Assembly.Type.Method and becomes a false return. An empty WidgetCollection is
            // handled the same way.
            try
            {

                // Both indices are reset first, so an early return below leaves them at -1.
                _SubscribeIndex = _UnSubscribeIndex = -1;
                // Status is set to good up front; DoWork and the final return both read the
                // communication status again after the upload.
                Device.SetCommunicationStatus((int)DeviceCommunicationStatus.IsGood);
                // Only the first widget is searched; a missing WidgetControl or control list
                // returns false before any worker exists.
                var widgetControl = Device.WidgetCollection[0].Widget as WidgetControl;
                if ((widgetControl == null) || (widgetControl.ControlList == null)) return false;
                _TabControlLayout = widgetControl.ControlList.Where(item => item as TabControlLayout != null).FirstOrDefault() as TabControlLayout;
                if ((_TabControlLayout == null) || (_TabControlLayout.Items == null)) return false;

                // The two curve widget sets are matched by exact, case-sensitive Equals and get
                // "torque curve"; every other set gets "torque profile".
                if ((Device as DeviceUI).WidgetSetName.Equals("TorqueCurveWidget") || (Device as DeviceUI).WidgetSetName.Equals("XTERS232TorqueCurveWidget"))
                    _TorqueText = "torque curve";
                else
                    _TorqueText = "torque profile";

                if ((Device as DeviceUI).WidgetSetName.Equals("TorqueCurveWidget") || (Device as DeviceUI).WidgetSetName.Equals("XTERS232TorqueCurveWidget"))
                {
                    // For each of the data points, graph and information tabs, the live tab is
                    // shown and its reference counterpart is collapsed by name.
                    HandleTabItemVisibility("TorqueCurveDataPoints", "TorqueCurveReferenceDataPoints");
                    HandleTabItemVisibility("TorqueCurveGraph", "TorqueCurveReferenceGraph");
                    HandleTabItemVisibility("TorqueCurveInformation", "TorqueCurveReferenceInformation");
                }
                else
                {
                    HandleTabItemVisibility("TorqueProfileDataPoints", "TorqueProfileReferenceDataPoints");
                    HandleTabItemVisibility("TorqueProfileGraph", "TorqueProfileReferenceGraph");
                    HandleTabItemVisibility("TorqueProfileInformation", "TorqueProfileReferenceInformation");
                }
                // The unsubscribe index 0 is used as is. The subscribe index 1 is overwritten in
                // HandleSubscribeAndRead for the listed models.
                _SubscribeIndex = 1;
                _UnSubscribeIndex = 0;
                _TabControlLayout.SelectedIndex = 1;


                // SelectedIndex was set to 1 just above, so for these models the first branch
                // normally runs and the first tab (index 0) ends up selected. The other branches
                // apply only if the layout stored a different value.
                if (Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("ICON2000") || Device.Identity.DeviceModel.Equals("EFS") || Device.Identity.DeviceModel.Equals("F01"))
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
                
                
                // WorkerSupportsCancellation is what allows Dispose to call CancelAsync on this
                // worker.
                _TorqueProfileThread = new BackgroundWorker();
                _TorqueProfileThread.WorkerSupportsCancellation = true;
                _TorqueProfileThread.DoWork += new DoWorkEventHandler(OnTorqueProfileDoWork);
                _TorqueProfileThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnTorqueProfileWorkerCompleted);
                // The window is built from the device's UnityContainer. Its text is the resource
                // format string filled with _TorqueText.
                _ProgressWindow = new VAProgressWindow(((DPIBase)(Device as DeviceUI)).UnityContainer);
                _ProgressWindow.Information = string.Format(Device.ResourceProvider.GetString("res_UploadingTorqueConfig"), _TorqueText);
                _ProgressWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                _ProgressWindow.AttachWorker(_TorqueProfileThread);
                // The worker starts before ShowDialog because ShowDialog blocks this call.
                // RunWorkerCompleted fires while the dialog is open, and its Dispose call closes
                // the window.
                _TorqueProfileThread.RunWorkerAsync();
                _ProgressWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, String.Concat(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, ".", MethodBase.GetCurrentMethod().DeclaringType.Name, ".", MethodBase.GetCurrentMethod().Name), "Exception raised:" + ex.Message, ex);
                return false;
            }
            // This is read after the dialog returns, so it reflects the status after the upload
            // and any archive writes.
            return ((Device as DeviceUI).DeviceCommunicationStatus == (int)DeviceCommunicationStatus.IsGood) ? true : false;
        }

        /// <summary>
        /// Reads the two header words of the PST or FST profile and turns them into a DateTime. It
        /// falls back to DateTime.Now when the read does not return exactly two values, which can
        /// happen when neither flag is set and the request is empty.
        /// </summary>
        private DateTime GetFormattedDateTimeFromDevice()
        {
            DPI.Data.ItemCollection itemCollection = new DPI.Data.ItemCollection();
            ItemValueResultCollection itemValueResultCollection = new ItemValueResultCollection();
            DiagnosticInfoCollection statusResult = null;

            // PST is checked first, so if both flags are true only the PST items are requested.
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

            var readresult = Device.Read(new OperationContext(), itemCollection, out itemValueResultCollection, out statusResult);
            if (itemValueResultCollection.Count == 2)
            {
                // Each value is narrowed to Int16 before conversion, so a value outside
                // -32768..32767 throws OverflowException, which is not caught here. The first
                // result goes into day and the second into time.
                byte[] day = DateTimeConverterUtility.ConvertIntToByteArray((Convert.ToInt16(itemValueResultCollection[0].Value)));
                byte[] time = DateTimeConverterUtility.ConvertIntToByteArray(Convert.ToInt16(itemValueResultCollection[1].Value));
                byte[] data = day.Concat(time).ToArray();
                DateTime date = DateTime.Now;
                data = DateParserHelper.ReverseByteArray(data);
                // If the reversed array is null or shorter than four bytes, date stays
                // DateTime.Now and still passes through GetDateTime.
                if (data != null && data.Length >= 4)
                {                    
                    date = DateParserHelper.GetTimeFormat(DateParserHelper.GetBitString(DateParserHelper.GetByteForTime(data)));
                }
                return (Device as DeviceUI).GetDateTime(date);
            }
            return DateTime.Now;
        }

        /// <summary>
        /// Every item must be a TabItem or the foreach cast throws. The visible check runs second,
        /// so if both names are equal the tab ends Visible.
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
        /// Works like the two-name form but collapses any of three names; a name that is also
        /// visibleItemName still ends Visible.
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
        /// Runs on the worker thread. Dispatcher.Invoke is synchronous, so the subscription setup
        /// finishes on the UI thread before the five-second wait begins. The result is true only
        /// when the status read after the wait is good.
        /// </summary>
        private void OnTorqueProfileDoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    HandleSubscribeAndRead();

                });
                Thread.Sleep(5000); // Subscribe sleep
                e.Result = ((Device as DeviceUI).DataSource.GetCommunicationStatus() == (int)DeviceCommunicationStatus.IsGood);
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, leaving e.Error and e.Result null. The
                // completion handler therefore shows the failure message.
                DPI.Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }




        /// <summary>
        /// Runs on the UI thread. It reports the result and, for the listed models, handles
        /// archiving. Then it always disposes the operation.
        /// </summary>
        private void OnTorqueProfileWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {           
            // The monitoring flag set in HandleSubscribeAndRead is cleared before any branch, as
            // long as Device is present.
            if (Device != null) (Device as DeviceUI).IsDataMonitoring = false;
            if (e.Error != null)
            {
                DPI.Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, e.Error.Message);
            }
            else if (Device != null && Device.ResourceProvider != null)
            {
                var iconStatus = MessageIcon.ErrorIcon;
                string msg = string.Empty;
                msg = string.Format(Device.ResourceProvider.GetString("res_TorqueLoadingNotSuccessfully"), _TorqueText);
                // With the service not running, only the failure message is shown and the method
                // disposes the operation and returns without UpdateDataSet.
                if (!Convert.ToBoolean(GlobalSetting.GetSetting("IsServiceRunning")))
                {
                    VAMessageBox.Show(Device.ResourceProvider, msg, "res_ApplicationTitle", iconStatus, true);
                    Dispose(true);
                    return;
                }
                else
                {
                    // Only a boxed true switches to the success message and information icon; a
                    // null result keeps the error icon.
                    if ((e.Result != null && e.Result is bool && (bool)e.Result))
                    {
                        msg = string.Format(Device.ResourceProvider.GetString("res_TorqueLoadingSuccessfully"), _TorqueText);
                        iconStatus = MessageIcon.InformationIcon;
                    }
                    VAMessageBox.Show(Device.ResourceProvider, msg, "res_ApplicationTitle", iconStatus, true);

                    // archive the profile in PST and FST.
                    if (Device.Identity.DeviceModel.Equals("TEC2") || (Device.Identity.DeviceModel.Equals("Model500")) || (Device.Identity.DeviceModel.Equals("M2CP")) && ((Device as DeviceUI).WidgetSetName.Equals("PSTFSTTorqueProfileWidget")))
                    {
                        // The enclosing condition groups as TEC2, or Model500, or (M2CP and
                        // PSTFSTTorqueProfileWidget), because && binds tighter than ||.
                        // ReadAllOperation with ReadPage runs before the header date and time are
                        // read.
                        _WidgetController.ExecuteOperation(new ControlDefinition { Name = "ReadAllOperation", Value = "ReadPage" });

                        (Device as DeviceUI).ProfileFormattedDateTime = GetFormattedDateTimeFromDevice();

                        // Only a Yes answer writes an archive command. Clearing diagnostics and
                        // resetting setup mode below happen whatever the answer.
                        if (VAMessageBox.Show_YesNo(Device.ResourceProvider, Device.ResourceProvider.GetString("res_ArchiveProfileConfirmation"), "res_ApplicationTitle", MessageIcon.QuestionIcon, true) == MessageBoxResult.Yes)
                        {
                            // statusSent starts as Good. If ControlDefinition.Value is neither
                            // load value, no command is written and the archived message is still
                            // shown.
                            StatusCode statusSent = StatusCode.Good;
                            if (ControlDefinition.Value == "LoadPSTProfile")
                            {
                                statusSent = Device.Write("VA_CommandToArchivePSTTorqueProfile", true);
                            }
                            else if (ControlDefinition.Value == "LoadFSTProfile")
                            {
                                statusSent = Device.Write("VA_CommandToArchiveFSTTorqueProfile", true);
                            }

                            if (StatusCode.IsGood(statusSent))
                            {
                                VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_TorqueLogsArchivedSuccessfully"), "res_ApplicationTitle", MessageIcon.InformationIcon, true); 
                            }
                        }
                        // Uses the same PST or FST choice as the archive step. A write failure
                        // here is logged and does not stop the finally block.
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
                        catch (Exception ex)
                        {
                            DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);

                        }
                        finally
                        {
                            // Setup mode is switched off even when clearing failed. The
                            // five-second sleep blocks the UI thread before the actuator mode is
                            // read back and applied.
                            Device.Write("VA_SetupMode", false);
                            Thread.Sleep(5000);
                            (Device as DeviceUI).UpdateActuatorMode((Device as DeviceUI).GetActutorMode());

                        }
                    }
                }
            }

            UpdateDataSet();

            // Unhooks the worker handlers and calls CloseWindow on the progress window, releasing
            // Execute from ShowDialog.
            Dispose(true);
        }


        /// <summary>
        /// Refreshes the graph only when a control named TorqueProfileGraphLayout exists, is a
        /// VAStaticGraphControl, and the device has an UpdateControlEvent handler; otherwise it
        /// does nothing.
        /// </summary>
        private void UpdateDataSet()
        {
            if (_WidgetController == null) return;
            var control = _WidgetController.GetControl("TorqueProfileGraphLayout");
            if (control != null)
            {
                var widget = control as VAStaticGraphControl;
                if (widget != null && Device is DeviceUI && (Device as DeviceUI).UpdateControlEvent != null)
                {
                    widget.UpdateDataSetValues();
                }
            }
        }


        /// <summary>
        /// used to handle the subscribe and call read function
        /// </summary>
        private void HandleSubscribeAndRead()
        {
            // Runs on the UI thread through Dispatcher.Invoke from DoWork. Once Dispose has nulled
            // the layout, it does nothing.
            if (_TabControlLayout != null)
            {
                (Device as DeviceUI).IsDataMonitoring = true;
                // Makes the controller subscribable and set to stop after one complete read, then
                // drops the old subscription before new ones are added.
                _TabControlLayout.Controller.IsSubscribable = true;
                (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsAutoStopAfterOneCompleRead = true;
                (_TabControlLayout.Controller as VATorqueProfileWidgetController).UnSubscribe(_UnSubscribeIndex);

                // Models outside this list get no new subscription and keep their previous curve
                // or profile flags; they only get the value push and refresh below.
                if (Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("ICON2000") || Device.Identity.DeviceModel.Equals("EFS") || Device.Identity.DeviceModel.Equals("F01"))
                {
                    // Only TorqueCurveWidget takes the curve branch. On these models
                    // XTERS232TorqueCurveWidget takes the profile branch with its single
                    // subscription.
                    if ((Device as DeviceUI).WidgetSetName.Equals("TorqueCurveWidget"))
                    {
                        _SubscribeIndex = 0;
                        _SubscribeIndex = 0;
                        // Subscribes indices 0 through 11, twelve calls in all, leaving
                        // _SubscribeIndex at 12.
                        while (_SubscribeIndex <= 11)
                        {
                            (_TabControlLayout.Controller as VATorqueProfileWidgetController).Subscribe(_SubscribeIndex);
                            _SubscribeIndex++;
                        }
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsTorqueCurve = true;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsTorqueProfile = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsReferenceTorqueCurve = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsReferenceTorqueProfile = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).ProfileType = Convert.ToInt32(ProfileType.TorqueCurveType);
                    }
                    else
                    {

                        // A profile uses a single subscription at index 0.
                        _SubscribeIndex = 0;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).Subscribe(_SubscribeIndex);
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsTorqueCurve = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsTorqueProfile = true;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsReferenceTorqueCurve = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsReferenceTorqueProfile = false;
                        (_TabControlLayout.Controller as VATorqueProfileWidgetController).ProfileType = Convert.ToInt32(ProfileType.TorqueProfileType);
                    }
                }

                // Each bindable item's current Value is written back as its device value before
                // the refresh. A non-DataItem entry would throw on the foreach cast.
                foreach (DataItem item in _WidgetController.BindableItemCollection)
                {
                    item.SetDeviceValueInternal(item.Value);
                }
                // RefreshAsync is started and not awaited; DoWork's five-second sleep follows on
                // the worker thread.
                _TabControlLayout?.Controller.RefreshAsync();
            }
        }


        #endregion

        #region Protected Member

        /// <summary>
        /// Called with true from the completion handler. The new delegates over the same methods
        /// compare equal, so the -= lines remove the handlers added in Execute. Nulled fields make
        /// a repeat call skip each block.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (_TorqueProfileThread != null)
                {
                    if (_TorqueProfileThread.IsBusy)
                    {
                        // CancelAsync only sets CancellationPending; it does not stop DoWork.
                        _TorqueProfileThread.CancelAsync();
                    }
                    _TorqueProfileThread.DoWork -= new DoWorkEventHandler(OnTorqueProfileDoWork);
                    _TorqueProfileThread.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnTorqueProfileWorkerCompleted);
                    _TorqueProfileThread.Dispose();
                    _TorqueProfileThread = null;
                }
                if (_ProgressWindow != null)
                {
                    // CloseWindow runs before the window is disposed. Execute's ShowDialog is
                    // waiting on this window.
                    _ProgressWindow.CloseWindow();
                    _ProgressWindow.Dispose();
                    _ProgressWindow = null;
                }
                // With the layout cleared, a later HandleSubscribeAndRead does nothing.
                _TabControlLayout = null;
            }
        } 
        #endregion
    }
}
