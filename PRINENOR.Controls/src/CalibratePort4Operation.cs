/*
 * Runs a port-4 calibration on a background worker, after the user confirms a yes/no prompt that
 * shows the current raw position text. Execute creates the worker and a progress window hosted in
 * the second widget's container, then starts the worker. OnDoWork writes 16 to VA_CalibratePort,
 * and when the status is good it disables the eight calibrate buttons through the UI dispatcher.
 * OnWorkCompleted closes the window and reports success or failure from the worker's boolean
 * result. OnStopClick and Dispose tear down the shared worker and window fields and set them to
 * null.
 */
using System.Reflection;
using System.Threading;
using DPI;
using DPI.Common;
using DPI.Controls;
using DPI.DeviceUI;
using DPI.UI;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using PRINENOR.Controls;

namespace PRINENOR.Controls
{
    public class CalibratePort4Operation : OperationBase, IOperation
    {
        /// <summary>
        /// A new worker is created on each confirmed Execute, and OnDoWork reports progress through
        /// this field.
        /// </summary>
        private BackgroundWorker _WorkerThread;
        /// <summary>
        /// Closed by OnWorkCompleted; OnStopClick and Dispose dispose it and set the field to null.
        /// </summary>
        private VAProgressWindow _ProgressWindow;
        public CalibratePort4Operation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {

        }
        /// <summary>
        /// Returns true as soon as the worker starts, not when calibration succeeds; the outcome is
        /// only shown later by OnWorkCompleted. Returns false if the user answers No or the page
        /// pane cannot host the progress window.
        /// </summary>
        public bool Execute()
        {
            // Stays empty when there is no controller or no VA_PositionRaw text control, so the
            // prompt is formatted with an empty position.
            string positionValue = string.Empty;
            if (_WidgetController != null)
            {
                VATextControl tb = _WidgetController.GetControl("VA_PositionRaw") as VATextControl;
                if (tb != null)
                {
                    positionValue = tb.Text;
                }
            }

            if (VAMessageBox.Show_YesNo(Device.ResourceProvider, string.Format(Device.ResourceProvider.GetString("res_CalibratePort4Message"), positionValue), "res_ApplicationTitle", MessageIcon.QuestionIcon, true) == MessageBoxResult.Yes)
            {
                WidgetControl pagePane = Device.WidgetCollection[1].Widget as WidgetControl;
                // The progress window is built on the pane's container, so no calibration starts
                // without a pane that has both content and a container.
                if (pagePane == null || pagePane.Content == null || pagePane.Container == null)
                {
                    return false;
                }
                // Progress reporting must be on because OnDoWork calls ReportProgress, which
                // throws when it is off. Cancellation support lets OnStopClick call CancelAsync
                // without an exception.
                this._WorkerThread = new BackgroundWorker();
                this._WorkerThread.WorkerReportsProgress = true;
                this._WorkerThread.WorkerSupportsCancellation = true;

                this._WorkerThread.DoWork += OnDoWork;
                this._WorkerThread.ProgressChanged += OnWorkProgress;
                this._WorkerThread.RunWorkerCompleted += OnWorkCompleted;

                this._ProgressWindow = new VAProgressWindow(pagePane.Container);
                _ProgressWindow.Information = Device.ResourceProvider.GetString("res_LoadingDataIsInProgress");
                this._ProgressWindow.AttachWorker(_WorkerThread);
                this._ProgressWindow.StopButon.Click += OnStopClick;
                // OnDoWork runs on a thread-pool thread, while ProgressChanged and
                // RunWorkerCompleted come back on the calling UI thread's synchronization context.
                this._WorkerThread.RunWorkerAsync();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Handles the stop button: it requests cancellation, detaches DoWork and ProgressChanged,
        /// and disposes the worker and window and sets both to null. RunWorkerCompleted stays
        /// attached, so OnWorkCompleted still runs when the worker ends, and its null check on the
        /// window covers this path.
        /// </summary>
        private void OnStopClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this._WorkerThread != null)
                {
                    // CancelAsync only sets CancellationPending, and OnDoWork does not read it, so
                    // a device write already under way runs to its end.
                    this._WorkerThread.CancelAsync();
                    this._WorkerThread.DoWork -= OnDoWork;
                    this._WorkerThread.ProgressChanged -= OnWorkProgress;
                    this._WorkerThread.Dispose();
                    this._WorkerThread = null;
                }
                if (this._ProgressWindow != null)
                {
                    this._ProgressWindow.StopButon.Click -= OnStopClick;
                    this._ProgressWindow.CloseWindow();
                    this._ProgressWindow.Dispose();
                    this._ProgressWindow = null;
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }
        /// <summary>
        /// Raised once by ReportProgress(5) in OnDoWork. The percentage is ignored; the event only
        /// brings up the small progress display with its stop button.
        /// </summary>
        private void OnWorkProgress(object sender, ProgressChangedEventArgs e)
        {
            _ProgressWindow.ShowProgress(ProgressType.SmallWithStop);
        }
        /// <summary>
        /// Any exception from OnDoWork arrives here as e.Error, is logged as fatal, and leads to
        /// the failure message.
        /// </summary>
        private void OnWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Error != null)
                {
                    DPI.Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, e.Error.Message);
                }
                if (this._ProgressWindow != null)
                {
                    this._ProgressWindow.CloseWindow();
                }

                // e.Error is tested first because reading e.Result after the worker threw raises
                // an exception, and the short-circuit keeps Result unread. For example, a good
                // write gives true and the success message.
                if (e.Error == null && Convert.ToBoolean(e.Result))
                {
                    VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_Port4CalibrationSuccess"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                }
                else
                {
                    VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_Port4CalibrationNotSuccess"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }
        /// <summary>
        /// Runs on the worker thread and stores in e.Result whether the device write returned a
        /// good status.
        /// </summary>
        public void OnDoWork(object sender, DoWorkEventArgs e)
        {
            this._WorkerThread.ReportProgress(5);

            bool percentCalibrationStatus = false;
            e.Result = percentCalibrationStatus;

            object percentOtherValue = 16;
            object percentGoodStatus = StatusCode.Bad;

            // Writes the value 16 to the VA_CalibratePort item; the sibling operations write other
            // values to the same item.
            percentCalibrationStatus = (StatusCode.IsGood(Device.Write("VA_CalibratePort", percentOtherValue))) ? true : false;

            if (percentCalibrationStatus)
            {
                // Only a good write disables the buttons; a failed write leaves them as they were.
                EnableDisableButtons(false);
            }

            e.Result = percentCalibrationStatus;
        }

        /// <summary>
        /// Controls are looked up on the calling thread, but their IsEnabled writes run on the UI
        /// thread through Dispatcher.Invoke, which blocks the worker until they finish.
        /// </summary>
        public void EnableDisableButtons(bool enableStatus)
        {
            VAButtonControl btnPort0, btnPort1, btnPort2, btnPort3, btnPort4, btnPort5, btnPort6, btnPort7;
            try
            {
                btnPort0 = _WidgetController.GetControl("CalibratePort0") as VAButtonControl;
                btnPort1 = _WidgetController.GetControl("CalibratePort1") as VAButtonControl;
                btnPort2 = _WidgetController.GetControl("CalibratePort2") as VAButtonControl;
                btnPort3 = _WidgetController.GetControl("CalibratePort3") as VAButtonControl;
                btnPort4 = _WidgetController.GetControl("CalibratePort4") as VAButtonControl;
                btnPort5 = _WidgetController.GetControl("CalibratePort5") as VAButtonControl;
                btnPort6 = _WidgetController.GetControl("CalibratePort6") as VAButtonControl;
                btnPort7 = _WidgetController.GetControl("CalibratePort7") as VAButtonControl;


                // Needed because OnDoWork calls this method off the UI thread, and WPF controls
                // may only be changed on their owning thread. The null checks skip any missing
                // button.
                System.Windows.Application.Current.Dispatcher.Invoke(() => {
                    if (btnPort0 != null)
                    {
                        btnPort0.IsEnabled = enableStatus;
                    }
                    if (btnPort1 != null)
                    {
                        btnPort1.IsEnabled = enableStatus;
                    }
                    if (btnPort2 != null)
                    {
                        btnPort2.IsEnabled = enableStatus;
                    }
                    if (btnPort3 != null)
                    {
                        btnPort3.IsEnabled = enableStatus;
                    }
                    if (btnPort4 != null)
                    {
                        btnPort4.IsEnabled = enableStatus;
                    }
                    if (btnPort5 != null)
                    {
                        btnPort5.IsEnabled = enableStatus;
                    }
                    if (btnPort6 != null)
                    {
                        btnPort6.IsEnabled = enableStatus;
                    }
                    if (btnPort7 != null)
                    {
                        btnPort7.IsEnabled = enableStatus;
                    }
                });
            }
            catch (Exception ex)
            {
                // The exception is swallowed here, so a calibration whose write succeeded still
                // reports success even when the button update fails.
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred while Port-4 Calibration", ex);
            }
        }

        /// <summary>
        /// Detaches all three worker handlers, including RunWorkerCompleted, so a disposed
        /// operation shows no completion message. Cancellation is only requested while the worker
        /// is busy.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (this._WorkerThread != null)
                {
                    if (this._WorkerThread.IsBusy)
                    {
                        this._WorkerThread.CancelAsync();
                    }
                    this._WorkerThread.DoWork -= OnDoWork;
                    this._WorkerThread.ProgressChanged -= OnWorkProgress;
                    this._WorkerThread.RunWorkerCompleted -= OnWorkCompleted;
                    this._WorkerThread.Dispose();
                    this._WorkerThread = null;
                }
                if (this._ProgressWindow != null)
                {
                    this._ProgressWindow.Dispose();
                    this._ProgressWindow = null;
                }
            }
            base.Dispose(isDisposable);
        }
    }
}
