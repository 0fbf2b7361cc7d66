/*
 * Runs the port 1 calibration. After one confirmation that shows the current VA_PositionRaw text,
 * it starts a BackgroundWorker that writes 2 to the device tag VA_CalibratePort. There is no
 * warning prompt or password step. A progress window with a Stop button sits in the container of
 * the device's second widget. OnWorkCompleted reports the outcome, and a good write disables all
 * eight CalibratePort buttons. The worker and window fields are created by Execute and released by
 * the Stop handler or Dispose.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using VA.Database.RepoServices;
using DPI;
using DPI.Common;
using DPI.DeviceControl;
using DPI.DeviceUI;
using DPI.UI;
using DPI.Hart;
using DPI.Modbus;
using DPI.RTSACP;
using DPI.SnapOn;
using DPI.Controls;

namespace PRINENOR.Controls
{
    public class CalibratePort1Operation : OperationBase
    {
        /// <summary>
        /// Replaced on each successful Execute. OnDoWork uses it for ReportProgress. OnStopClick
        /// and Dispose dispose it and set it to null.
        /// </summary>
        private BackgroundWorker _WorkerThread = null;
        /// <summary>
        /// Shown by OnWorkProgress and closed by OnWorkCompleted. Stop and Dispose dispose it and
        /// set it to null.
        /// </summary>
        private VAProgressWindow _ProgressWindow = null;
        public CalibratePort1Operation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        }
        /// <summary>
        /// Returns true once the worker is started, and false if the user declines or the second
        /// widget lacks content or a container. The write's success is reported later by
        /// OnWorkCompleted.
        /// </summary>
        public bool Execute()
        {
            // Left empty when the controller or the VA_PositionRaw text control is absent, so the
            // prompt shows a blank value.
            string _raw_values = string.Empty;
            if (_WidgetController != null)
            {
                VATextControl _vAPositionRaw = _WidgetController.GetControl("VA_PositionRaw") as VATextControl;
                if (_vAPositionRaw != null)
                {
                    _raw_values = _vAPositionRaw.Text;
                }
            }
            if (VAMessageBox.Show_YesNo(Device.ResourceProvider, string.Format(Device.ResourceProvider.GetString("res_CalibratePort1Message"), _raw_values), "res_ApplicationTitle", MessageIcon.QuestionIcon, true) == MessageBoxResult.Yes)
            {
                // Index 1 of the widget collection provides the progress window's host container.
                // Without it, nothing is started.
                WidgetControl widget = Device.WidgetCollection[1].Widget as WidgetControl;
                if (widget == null || widget.Content == null || widget.Container == null)
                {
                    return false;
                }
                _WorkerThread = new BackgroundWorker();
                // Required for the ReportProgress call in OnDoWork, which would otherwise throw
                // InvalidOperationException.
                _WorkerThread.WorkerReportsProgress = true;
                // Required for CancelAsync in OnStopClick and Dispose, which would otherwise throw
                // InvalidOperationException.
                _WorkerThread.WorkerSupportsCancellation = true;
                _WorkerThread.DoWork += new DoWorkEventHandler(OnDoWork);
                _WorkerThread.ProgressChanged += new ProgressChangedEventHandler(OnWorkProgress);
                _WorkerThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnWorkCompleted);
                _ProgressWindow = new VAProgressWindow(widget.Container);
                _ProgressWindow.Information = Device.ResourceProvider.GetString("res_LoadingDataIsInProgress");
                _ProgressWindow.AttachWorker(_WorkerThread);
                _ProgressWindow.StopButon.Click += new RoutedEventHandler(OnStopClick);
                // Handlers and the Stop hook are attached before this, so the first progress event
                // finds its window.
                _WorkerThread.RunWorkerAsync();
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// CancelAsync only flags cancellation, and OnDoWork does not check the flag, so the write
        /// completes anyway. The completion handler stays attached and may still show a result box
        /// after the window field has been set to null.
        /// </summary>
        private void OnStopClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_WorkerThread != null)
                {
                    _WorkerThread.CancelAsync();
                    _WorkerThread.DoWork -= new DoWorkEventHandler(OnDoWork);
                    _WorkerThread.ProgressChanged -= new ProgressChangedEventHandler(OnWorkProgress);
                    _WorkerThread.Dispose();
                    _WorkerThread = null;
                }
                if (_ProgressWindow != null)
                {
                    // The click handler is removed before the window is closed and disposed, then
                    // the field is set to null.
                    _ProgressWindow.StopButon.Click -= new RoutedEventHandler(OnStopClick);
                    _ProgressWindow.CloseWindow();
                    _ProgressWindow.Dispose();
                    _ProgressWindow = null;
                }
            }
            catch (Exception ex)
            {
                // Logged with an Assembly.Class.Method source and swallowed.
                Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Exception raised:" + ex.Message, ex);
            }
        }
        /// <summary>
        /// Triggered once by ReportProgress(5). The value is not used; the call only shows the
        /// small progress style with a Stop button.
        /// </summary>
        private void OnWorkProgress(object sender, ProgressChangedEventArgs e)
        {
            _ProgressWindow.ShowProgress(ProgressType.SmallWithStop);
        }
        /// <summary>
        /// Closes the progress window before showing the result box. If DoWork threw, the
        /// failure message is shown.
        /// </summary>
        private void OnWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Error != null)
                {
                    // Only the error message is logged, and execution continues to close the
                    // window and pick a message.
                    Log.Fatal(System.Threading.Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    e.Error.Message);
                }
                if (_ProgressWindow != null)
                {
                    _ProgressWindow.CloseWindow();
                }
                // A true bool result from OnDoWork selects the success box; anything else selects
                // the failure box.
                if (e.Error == null && Convert.ToBoolean(e.Result))
                {
                    VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_Port1CalibrationSuccess"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                }
                else
                {
                    VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_Port1CalibrationNotSuccess"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Exception raised:" + ex.Message, ex);
            }
        }
        /// <summary>
        /// Runs on the worker thread and always leaves a bool in the result, false unless the write
        /// status is good.
        /// </summary>
        public void OnDoWork(object sender, DoWorkEventArgs e)
        {
            // Raises OnWorkProgress, which displays the progress window.
            _WorkerThread.ReportProgress(5);
            bool bIsCalibrated = false;
            e.Result = bIsCalibrated;
            // The value written to VA_CalibratePort for port 1.
            const int _value = 2;
            StatusCode resultValue = StatusCode.Bad;
            // The returned StatusCode is tested with IsGood. Anything it rejects keeps the result
            // false.
            resultValue = Device.Write("VA_CalibratePort", _value);
            if (StatusCode.IsGood(resultValue))
            {
                bIsCalibrated = true;
                // Only a good write disables the calibrate buttons.
                EnableDisableButtons(false);
            }
            e.Result = bIsCalibrated;
        }
        /// <summary>
        /// Sets IsEnabled on each of CalibratePort0 to CalibratePort7 to the same value. It is only
        /// called here with false.
        /// </summary>
        public void EnableDisableButtons(bool enableStatus)
        {
            try
            {
                // The lookups run on the calling thread. A control that is missing or not a
                // VAButtonControl is null and skipped.
                VAButtonControl btnPort0 = _WidgetController.GetControl("CalibratePort0") as VAButtonControl;
                VAButtonControl btnPort1 = _WidgetController.GetControl("CalibratePort1") as VAButtonControl;
                VAButtonControl btnPort2 = _WidgetController.GetControl("CalibratePort2") as VAButtonControl;
                VAButtonControl btnPort3 = _WidgetController.GetControl("CalibratePort3") as VAButtonControl;
                VAButtonControl btnPort4 = _WidgetController.GetControl("CalibratePort4") as VAButtonControl;
                VAButtonControl btnPort5 = _WidgetController.GetControl("CalibratePort5") as VAButtonControl;
                VAButtonControl btnPort6 = _WidgetController.GetControl("CalibratePort6") as VAButtonControl;
                VAButtonControl btnPort7 = _WidgetController.GetControl("CalibratePort7") as VAButtonControl;

                // A synchronous dispatch to the UI thread. The worker waits until every button is
                // updated.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    if (btnPort0 != null)
                        btnPort0.IsEnabled = enableStatus;
                    if (btnPort1 != null)
                        btnPort1.IsEnabled = enableStatus;
                    if (btnPort2 != null)
                        btnPort2.IsEnabled = enableStatus;
                    if (btnPort3 != null)
                        btnPort3.IsEnabled = enableStatus;
                    if (btnPort4 != null)
                        btnPort4.IsEnabled = enableStatus;
                    if (btnPort5 != null)
                        btnPort5.IsEnabled = enableStatus;
                    if (btnPort6 != null)
                        btnPort6.IsEnabled = enableStatus;
                    if (btnPort7 != null)
                        btnPort7.IsEnabled = enableStatus;
                });
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so a failed button update does not
                // change the calibration result.
                Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Exception occurred while Port-1 Calibration", ex);
            }
        }
        /// <summary>
        /// Both fields may already be null if Stop was clicked.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (_WorkerThread != null)
                {
                    // Cancellation is requested only while the worker runs, and it does not
                    // interrupt the write.
                    if (_WorkerThread.IsBusy)
                    {
                        _WorkerThread.CancelAsync();
                    }
                    // Removing all three handlers stops a running worker from calling back into
                    // this object.
                    _WorkerThread.DoWork -= new DoWorkEventHandler(OnDoWork);
                    _WorkerThread.ProgressChanged -= new ProgressChangedEventHandler(OnWorkProgress);
                    _WorkerThread.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnWorkCompleted);
                    _WorkerThread.Dispose();
                    _WorkerThread = null;
                }
                if (_ProgressWindow != null)
                {
                    // Disposed without calling CloseWindow first.
                    _ProgressWindow.Dispose();
                    _ProgressWindow = null;
                }
            }
            base.Dispose(isDisposable);
        }
    }
}
