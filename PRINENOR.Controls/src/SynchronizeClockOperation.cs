/*
 * Sets the device clock to the PC's local time on a BackgroundWorker while a modal progress window
 * is shown. Execute wires up the worker and window, starts the work and blocks in ShowDialog until
 * SyncClockWorkerCompleted closes the window. SyncClockRun runs on the worker thread: it puts the
 * device into setup mode if needed, writes three packed time registers, sets the sync coil and
 * then restores the mode. It passes its outcome to the completion handler only through the shared
 * _Result field. The completion handler disposes the worker, closes the window and shows a success
 * or failure message.
 */
using System;
using System.Text;
using System.Reflection;
using System.Windows;
using System.Threading;
using System.ComponentModel;
using System.Globalization;

using DPI.DeviceUI;
using DPI.Core;
using DPI.Client;
using DPI.UI;
using DPI.Common;
using DPI.Data;
using DPI.Instruments;
using DPI.Network;

namespace PRINENOR.Controls
{
    public class SynchronizeClockOperation : OperationBase
    {
        #region Fields

        /// <summary>
        /// Never assigned in this class, so the progress window is always constructed with null.
        /// </summary>
        private IDPIContainer _UnityContainer = null;

        #endregion Fields        

        #region Private Fields

        #region BackGroundWorker Fields
        private VAProgressWindow _ProgressWindow;
        private BackgroundWorker _SyncClockThread;
        /// <summary>
        /// Written by SyncClockRun on the worker thread and read afterwards by
        /// SyncClockWorkerCompleted to pick the result message. It is reset to false at the start
        /// of each run, so a declined prompt is also reported as unsuccessful.
        /// </summary>
        bool _Result;
        #endregion

        #endregion Private Fields

        #region Constructor

        public SynchronizeClockOperation(IWidgetController deviceDataConfiguration) : base(deviceDataConfiguration) { }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Always returns true once the progress window closes; the real outcome reaches the user
        /// only through the completion handler's message. Device is cast to DeviceUI without a
        /// check, so it must be of that type.
        /// </summary>
        public bool Execute()
        {
            (Device as DeviceUI).SetCommunicationStatus(WellKnownStatusCodes.Good);

            _SyncClockThread = new BackgroundWorker();
            _SyncClockThread.WorkerSupportsCancellation = true;
            _SyncClockThread.DoWork += new System.ComponentModel.DoWorkEventHandler(SyncClockRun);
            _SyncClockThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(SyncClockWorkerCompleted);
            _ProgressWindow = new VAProgressWindow(_UnityContainer);
            _ProgressWindow.Information = Device.ResourceProvider.GetString("res_SynchronizingClock");
            _ProgressWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            _ProgressWindow.AttachWorker(_SyncClockThread);
            _SyncClockThread.RunWorkerAsync();
            // ShowDialog blocks here until SyncClockWorkerCompleted calls CloseWindow, so Execute
            // does not return while the sync is still running.
            _ProgressWindow.ShowDialog();

            return true;
        }
        #endregion Public Methods

        #region EventHandler
        /// <summary>
        /// Runs on the worker thread. M2CP devices skip the confirmation prompt and all setup mode
        /// handling; every other model needs a Yes answer and must be in setup mode before the
        /// clock registers are written. Each failed step logs an error, leaves _Result false and
        /// returns. The finally block takes the device back out of setup mode if this method put it
        /// there.
        /// </summary>
        public void SyncClockRun(object sender, DoWorkEventArgs e)
        {
            StatusCode statusCode = StatusCode.Bad;
            ItemValueCollection itemValues = new ItemValueCollection();
            ItemResultCollection itemResults = null;
            DiagnosticInfoCollection diagnosticInfo = null;
            _Result = false;
            bool setupMode = false;
            // True only from a successful switch into setup mode until the start of the normal
            // exit, so the finally block knows whether it still has to restore the mode.
            bool enteredSetupMode = false;

            try
            {
                if (!Device.Identity.DeviceModel.Equals("M2CP"))
                {
                    object value = null;
                    MessageBoxResult messageBoxResult = VAMessageBox.Show_YesNo(Device.ResourceProvider, Device.ResourceProvider.GetString("res_ClockSynchronizationMessage"), "res_ApplicationTitle", MessageIcon.QuestionIcon, true);
                    if (messageBoxResult != MessageBoxResult.Yes)
                    {
                        // Any answer but Yes ends the run with _Result false, so the completion
                        // handler reports the sync as not successful.
                        return;
                    }
                    statusCode = StatusCode.Bad;
                    statusCode = Device.Read("VA_SetupMode", out value);
                    if (StatusCode.IsError(statusCode) || value == null)
                    {
                        DPI.Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                                                     "Error while reading Setup Mode coil");
                        _Result = false;
                        return;
                    }
                    // Setup mode is encoded differently per device: Fieldbus EHO reports it as 3,
                    // while other devices report a value that converts to 1, such as true. Any
                    // other value counts as normal mode.
                    if (Device.Identity.ProtocolType == "Fieldbus" && Device.Identity.DeviceModel == "EHO")
                    {
                        if (Convert.ToInt16(value) == 3)
                        {
                            setupMode = true;
                        }
                    }
                    else if (Convert.ToInt16(value) == 1 || (Device.Identity.ProtocolType == "Fieldbus" && Device.Identity.DeviceModel == "EHO"))
                    {
                        setupMode = true;
                    }
                    else
                    {
                        setupMode = false;
                    }
                    // The device is switched into setup mode here only when it was not already in
                    // it, and only then is it switched back afterwards. A device found in setup
                    // mode is left there.
                    if (!setupMode)
                    {
                        statusCode = StatusCode.Bad;
                        // EHO takes the numeric value 3 and other devices a boolean, matching the
                        // encodings read above.
                        if (Device.Identity.ProtocolType == "Fieldbus" && Device.Identity.DeviceModel == "EHO")
                            statusCode = Device.Write("VA_SetupMode", 3);
                        else
                            statusCode = Device.Write("VA_SetupMode", true);
                        if (StatusCode.IsError(statusCode))
                        {
                            DPI.Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                                                         "Error while writting Setup Mode coil");
                            _Result = false;
                            return;
                        }
                        // Recorded right after the successful write, so any later failure or
                        // exception still restores the mode in the finally block. The actuator
                        // mode shown in the UI is refreshed as well.
                        enteredSetupMode = true;
                        (Device as DeviceUI).UpdateActuatorMode((Device as DeviceUI).GetActutorMode());
                    }
                }
                // Each register packs two fields as high and low bytes: each field is formatted as
                // two hex digits and the four digits are parsed back as one hex number. For minute
                // 45 and second 30, "2D" + "1E" gives 0x2D1E = 11550.
                int Minute_Second = Int32.Parse(DateTime.Now.Minute.ToString("X2") + DateTime.Now.Second.ToString("X2"), NumberStyles.HexNumber);
                // Day goes in the high byte and hour in the low byte: day 9 and hour 14 give "09"
                // + "0E" = 0x090E = 2318.
                int Day_Hours = Int32.Parse(DateTime.Now.Day.ToString("X2") + DateTime.Now.Hour.ToString("X2"), NumberStyles.HexNumber);
                // The year is stored as years since 2000 in the high byte, with the month in the
                // low byte.
                int Year_Month = Int32.Parse((DateTime.Now.Year - 2000).ToString("X2") + DateTime.Now.Month.ToString("X2"), NumberStyles.HexNumber);
                itemValues.Add(new ItemValue { Name = "Reg_1064", Value = Minute_Second.ToString() });
                itemValues.Add(new ItemValue { Name = "Reg_1065", Value = Day_Hours.ToString() });
                itemValues.Add(new ItemValue { Name = "Reg_1066", Value = Year_Month.ToString() });
                statusCode = StatusCode.Bad;
                // All three registers go out in one batch write. Only the overall status is
                // checked, not the per-item results.
                statusCode = Device.Write(new OperationContext(), itemValues, out itemResults, out diagnosticInfo);
                if (StatusCode.IsError(statusCode))
                {
                    DPI.Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                                                 "Error while writting Minute, Second, Hours, Date, month, Year registers");
                    _Result = false;
                    return;
                }


                statusCode = StatusCode.Bad;
                // The sync coil is set only after all three registers were written successfully.
                statusCode = Device.Write("VA_SyncClock", true);
                if (StatusCode.IsError(statusCode))
                {
                    DPI.Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                                                 "Error while writting Sync clock coil");
                    _Result = false;
                    return;
                }
                // Here !setupMode means this method switched the device into setup mode itself, so
                // only that case is exited. M2CP devices never entered it.
                if (!Device.Identity.DeviceModel.Equals("M2CP") && !setupMode)
                {
                    // Cleared before the exit write so the finally block does not send the exit a
                    // second time, even if this write fails.
                    enteredSetupMode = false;
                    statusCode = StatusCode.Bad;
                    if (Device.Identity.ProtocolType == "Fieldbus" && Device.Identity.DeviceModel == "EHO")
                        statusCode = Device.Write("VA_SetupMode", 0);
                    else
                        statusCode = Device.Write("VA_SetupMode", false);

                    if (StatusCode.IsError(statusCode))
                    {
                        DPI.Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                                                   "Error while exiting setup mode");
                        _Result = false;
                        return;
                    }
                    // Waits five seconds after leaving setup mode before re-reading the actuator
                    // mode for the UI. This blocks only the worker thread.
                    Thread.Sleep(5000);
                    (Device as DeviceUI).UpdateActuatorMode((Device as DeviceUI).GetActutorMode());
                }
                _Result = true;
                return;
            }
            catch (Exception ex)
            {
                // Exceptions are logged here instead of being rethrown, so _Result stays false and
                // e.Error stays null for them in the completion handler.
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                                           "Error occurred while clock synchronization: " + ex.Message, ex);
            }
            finally
            {
                // Runs on every exit path, including early returns and exceptions. It restores
                // normal mode only if this method entered setup mode and did not reach the normal
                // exit.
                if (enteredSetupMode)
                {
                    // Errors here are logged and swallowed, so a failed restore cannot escape the
                    // worker.
                    try
                    {
                        if (Device.Identity.ProtocolType == "Fieldbus" && Device.Identity.DeviceModel == "EHO")
                            Device.Write("VA_SetupMode", 0);
                        else
                            Device.Write("VA_SetupMode", false);
                        (Device as DeviceUI).UpdateActuatorMode((Device as DeviceUI).GetActutorMode());
                    }
                    catch (Exception ex)
                    {
                        DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                                                   "Error while exiting setup mode: " + ex.Message, ex);
                    }
                }
                itemValues = null;
                itemResults = null;
                diagnosticInfo = null;
            }
        }


        /// <summary>
        /// This event handler will get executed when the backgroud worker has completed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SyncClockWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the thread that started the worker, which is the one that called Execute.
            // That is where it closes the window and shows message boxes.
            try
            {
                if (e.Error != null)
                {
                    DPI.Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                                               (e.Error.Message));
                }

                if (_SyncClockThread != null)
                {
                    // A new delegate for the same method and instance compares equal, so these
                    // lines remove the handlers added in Execute. The worker is then disposed and
                    // cleared so the next Execute builds a fresh one.
                    _SyncClockThread.DoWork -= new DoWorkEventHandler(SyncClockRun);
                    _SyncClockThread.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(SyncClockWorkerCompleted);
                    _SyncClockThread.Dispose();
                    _SyncClockThread = null;
                }
                if (_ProgressWindow != null)
                {
                    // Closing the window ends the ShowDialog call in Execute, which then returns
                    // true.
                    _ProgressWindow.CloseWindow();
                    _ProgressWindow = null;
                }
                // No result message appears for M2CP devices, or when the data source does not
                // report Good communication status.
                if (Device.DataSource.GetCommunicationStatus() == WellKnownStatusCodes.Good && !Device.Identity.DeviceModel.Equals("M2CP"))
                {
                    if (_Result)
                    {
                        VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_ClockSyncSuccessful"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                    }
                    else
                    {
                        VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_ClockSyncNotSuccessful"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    }
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                                           "Exception raised:" + ex.Message, ex);
            }
        }
        #endregion

    }
}
