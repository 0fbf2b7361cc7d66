/*
 * Runs the port 0 calibration from the UI: it shows the current VA_PositionRaw text in a
 * confirmation, then asks for a warning confirmation and a password, and only then starts a
 * BackgroundWorker. The worker writes 2048 to the device tag VA_CalibratePort. A progress window
 * with a Stop button is hosted in the container of the device's second widget. When the worker
 * finishes, OnWorkCompleted closes that window and shows a success or failure box. A good write
 * also disables all eight CalibratePort buttons. The two fields live only from Execute until Stop
 * or Dispose.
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
    public class CalibratePort0Operation : OperationBase
    {
        /// <summary>
        /// Created anew by each Execute that passes every check. OnDoWork reads it to report
        /// progress. OnStopClick and Dispose tear it down and set it to null.
        /// </summary>
        private BackgroundWorker _WorkerThread = null;
        /// <summary>
        /// Hosted in the widget container chosen in Execute. OnWorkProgress shows it,
        /// OnWorkCompleted closes it, and OnStopClick or Dispose dispose it and set it to null.
        /// </summary>
        private VAProgressWindow _ProgressWindow = null;
        public CalibratePort0Operation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        }
        /// <summary>
        /// Returns true only when the worker has been started. The calibration outcome arrives
        /// later through OnWorkCompleted, not through this return value. It returns false if the
        /// user answers No to either prompt, the password does not match, or the second widget is
        /// missing its content or container.
        /// </summary>
        public bool Execute()
        {
            // Stays empty when there is no controller or no VA_PositionRaw text control, so the
            // prompt is formatted with a blank value.
            string _raw_values = string.Empty;
            if (_WidgetController != null)
            {
                VATextControl _vAPositionRaw = _WidgetController.GetControl("VA_PositionRaw") as VATextControl;
                if (_vAPositionRaw != null)
                {
                    _raw_values = _vAPositionRaw.Text;
                }
            }
            if (VAMessageBox.Show_YesNo(Device.ResourceProvider, string.Format(Device.ResourceProvider.GetString("res_CalibratePort0Message"), _raw_values), "res_ApplicationTitle", MessageIcon.QuestionIcon, true) == MessageBoxResult.Yes)
            {
                // The second prompt uses a warning icon. Declining it ends the operation before
                // any password is asked for.
                if (VAMessageBox.Show_YesNo(Device.ResourceProvider, Device.ResourceProvider.GetString("res_HomePortCalibrationInfo"), 
                    "res_ApplicationTitle", MessageIcon.WarningIcon, true) == MessageBoxResult.Yes)
                {
                    // The fixed code the password dialog compares the user's entry against. The
                    // match flag is read straight after the dialog is constructed, with no
                    // separate show call here.
                    const string c_sPassword = "43";
                    VAPasswordDialog passwordWindow = new VAPasswordDialog(AppLocalizationConverter.AppResourceProvider, c_sPassword, Device.ResourceProvider.GetString("res_EnterHomePortCalibrationPassword"));
                    if (passwordWindow.PwdMatchStatus)
                    {
                        // Uses index 1 of the widget collection. Its Container is needed as the
                        // progress window's host, so a null widget, content or container aborts
                        // before any worker is created.
                        WidgetControl widget = Device.WidgetCollection[1].Widget as WidgetControl;
                        if (widget == null || widget.Content == null || widget.Container == null)
                        {
                            return false;
                        }
                        _WorkerThread = new BackgroundWorker();
                        // Must be true, or the ReportProgress call in OnDoWork throws
                        // InvalidOperationException.
                        _WorkerThread.WorkerReportsProgress = true;
                        // Must be true, or the CancelAsync calls in OnStopClick and Dispose throw
                        // InvalidOperationException.
                        _WorkerThread.WorkerSupportsCancellation = true;
                        _WorkerThread.DoWork += new DoWorkEventHandler(OnDoWork);
                        _WorkerThread.ProgressChanged += new ProgressChangedEventHandler(OnWorkProgress);
                        _WorkerThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnWorkCompleted);
                        _ProgressWindow = new VAProgressWindow(widget.Container);
                        _ProgressWindow.Information = Device.ResourceProvider.GetString("res_LoadingDataIsInProgress");
                        // The window is attached to the worker before the worker starts.
                        _ProgressWindow.AttachWorker(_WorkerThread);
                        _ProgressWindow.StopButon.Click += new RoutedEventHandler(OnStopClick);
                        // All handlers and the Stop hook are in place before the worker starts, so
                        // the first progress report has a window to show.
                        _WorkerThread.RunWorkerAsync();
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// CancelAsync only sets CancellationPending. OnDoWork never reads it, so a device write
        /// already under way runs to its end. RunWorkerCompleted stays attached, so OnWorkCompleted
        /// can still run; it then finds the window field null and shows only the result box.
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
                    // Unhooks itself before closing, so the disposed window holds no reference
                    // back to this operation.
                    _ProgressWindow.StopButon.Click -= new RoutedEventHandler(OnStopClick);
                    _ProgressWindow.CloseWindow();
                    _ProgressWindow.Dispose();
                    _ProgressWindow = null;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged with the thread id and an Assembly.Class.Method source
                // string, and are not rethrown.
                Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Exception raised:" + ex.Message, ex);
            }
        }
        /// <summary>
        /// Raised by the single ReportProgress(5) call. The percentage is ignored; the call only
        /// makes the window visible in its small style with a Stop button.
        /// </summary>
        private void OnWorkProgress(object sender, ProgressChangedEventArgs e)
        {
            _ProgressWindow.ShowProgress(ProgressType.SmallWithStop);
        }
        private void OnWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // The error is logged with its message only, then handling carries on so the
                // window still closes and a failure box is shown.
                if (e.Error != null)
                {
                    Log.Fatal(System.Threading.Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    e.Error.Message);
                }
                // The window is closed before the modal result box opens, so the two are never on
                // screen together.
                if (_ProgressWindow != null)
                {
                    _ProgressWindow.CloseWindow();
                }
                // If DoWork threw, e.Result is not read and the failure message is shown.
                if (e.Error == null && Convert.ToBoolean(e.Result))
                {
                    VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_Port0CalibrationSuccess"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                }
                else
                {
                    VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_Port0CalibrationNotSuccess"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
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
        /// Runs on a worker thread. The result is always a bool, and OnWorkCompleted turns it into
        /// the success or failure message.
        /// </summary>
        public void OnDoWork(object sender, DoWorkEventArgs e)
        {
            _WorkerThread.ReportProgress(5);
            bool bIsCalibrated = false;
            // Sets the result to false before the write, so it stays false unless the status check
            // below passes.
            e.Result = bIsCalibrated;
            // The value written to VA_CalibratePort for port 0.
            const int _value = 2048;
            StatusCode resultValue = StatusCode.Bad;
            // The returned StatusCode decides success. Any code that IsGood rejects leaves the
            // result false.
            resultValue = Device.Write("VA_CalibratePort", _value);
            if (StatusCode.IsGood(resultValue))
            {
                bIsCalibrated = true;
                // Runs only after a good write and disables the calibrate buttons. A failed write
                // leaves them as they were.
                EnableDisableButtons(false);
            }
            e.Result = bIsCalibrated;
        }
        /// <summary>
        /// Sets IsEnabled on every button named CalibratePort0 to CalibratePort7 to the same value.
        /// In this class it is only called with false.
        /// </summary>
        public void EnableDisableButtons(bool enableStatus)
        {
            try
            {
                // Controls are looked up on the calling thread. A missing control, or one that is
                // not a VAButtonControl, becomes null and is skipped below.
                VAButtonControl btnPort0 = _WidgetController.GetControl("CalibratePort0") as VAButtonControl;
                VAButtonControl btnPort1 = _WidgetController.GetControl("CalibratePort1") as VAButtonControl;
                VAButtonControl btnPort2 = _WidgetController.GetControl("CalibratePort2") as VAButtonControl;
                VAButtonControl btnPort3 = _WidgetController.GetControl("CalibratePort3") as VAButtonControl;
                VAButtonControl btnPort4 = _WidgetController.GetControl("CalibratePort4") as VAButtonControl;
                VAButtonControl btnPort5 = _WidgetController.GetControl("CalibratePort5") as VAButtonControl;
                VAButtonControl btnPort6 = _WidgetController.GetControl("CalibratePort6") as VAButtonControl;
                VAButtonControl btnPort7 = _WidgetController.GetControl("CalibratePort7") as VAButtonControl;

                // Dispatcher.Invoke is synchronous, so the worker thread waits until the UI thread
                // has set every button.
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
                // A failure, for example no current Application, is logged and swallowed, so
                // OnDoWork still reports success.
                Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Exception occurred while Port-0 Calibration", ex);
            }
        }
        /// <summary>
        /// Tears down whatever Execute left. Both fields may already be null after a Stop click.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (_WorkerThread != null)
                {
                    // CancelAsync is requested only while the worker runs, and it does not stop a
                    // write already under way.
                    if (_WorkerThread.IsBusy)
                    {
                        _WorkerThread.CancelAsync();
                    }
                    // All three handlers are removed, so a worker that is still running no longer
                    // calls back into this disposed object.
                    _WorkerThread.DoWork -= new DoWorkEventHandler(OnDoWork);
                    _WorkerThread.ProgressChanged -= new ProgressChangedEventHandler(OnWorkProgress);
                    _WorkerThread.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnWorkCompleted);
                    _WorkerThread.Dispose();
                    _WorkerThread = null;
                }
                if (_ProgressWindow != null)
                {
                    // The window is disposed without CloseWindow, unlike the Stop path.
                    _ProgressWindow.Dispose();
                    _ProgressWindow = null;
                }
            }
            // Called last, after this class's resources are released.
            base.Dispose(isDisposable);
        }
    }
}
