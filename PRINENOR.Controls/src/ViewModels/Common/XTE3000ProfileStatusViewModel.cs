/*
 * Runs a stroke test through DeviceUI and records its outcome in PSTStatus. The constructor reads
 * the mode and sends a start command whose argument depends on the type. Only in Manual mode does
 * it start a two-second DispatcherTimer and block on a modal progress window. Each tick reads the
 * actuator status text. While that text matches the localized "PST on" string the test stays in
 * progress; otherwise four flag reads decide Passed, Failed or Aborted. StopTimmer stops the timer
 * and closes the window, which lets the constructor return so callers can read PSTStatus and
 * GetPSTMode.
 */
using DPI;
using DPI.Common;
using DPI.Controls;
using DPI.Core;
using DPI.Network;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using System;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace PRINENOR.Controls.ViewModels.Common
{
    /// <summary>
    /// Runs the stroke test for the second model. In Manual mode it polls for the result behind a
    /// modal progress window; in any other mode it only sends the start command.
    /// </summary>
    internal class XTE3000ProfileStatusViewModel : BaseViewModel
    {
        private const double _Interval = 2000; //Timmer Inerval 2sec
        private DispatcherTimer _DispatcherTimer;
        private DeviceUI _Device;
        public XTE3000PSTStatus PSTStatus { get; set; }
        private string _PST_Type;
        private string PSTMode;
        /// <summary>
        /// Counts failed polls, whether empty statuses or bad reads; it starts at zero and is only
        /// ever incremented.
        /// </summary>
        private int RetryCounter;
        /// <summary>
        /// Stays null unless the mode is Manual, and StopTimmer sets it back to null after closing
        /// it.
        /// </summary>
        VAProgressWindow _ProgressWindow;
        

        public XTE3000ProfileStatusViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, DeviceUI device, string PST_Type)
            : base(unityContainer, eventAggregator, device.ResourceProvider)
        {
            _Device = device;
            _Device.SetCommunicationStatus(DevicePortCommunicationStatus.Undefined);
            _PST_Type = PST_Type;
            // The whole test, including the modal wait in Manual mode, runs inside this call, so
            // the object is fully settled when construction ends.
            StartPSTDiagnostic();
        }

        private void StartPSTDiagnostic()
        {
            // PSTStatus starts as Progress and ends as Passed, Failed, Aborted or
            // NoNeedToShowGraph, which callers read after the constructor returns.
            PSTStatus = XTE3000PSTStatus.Progress;
            // WritePSTCommand sets PSTMode, so the mode check on the next line must stay after
            // this call.
            if (WritePSTCommand())
            {
                // The Manual match ignores case here, the same as in WritePSTCommand, so both
                // places agree on which mode polls.
                if (!string.IsNullOrEmpty(PSTMode) && PSTMode.Equals(_Device.ResourceProvider.GetString("res_Manual"), StringComparison.InvariantCultureIgnoreCase))
                {
                    _DispatcherTimer = new System.Windows.Threading.DispatcherTimer();
                    // The period is two seconds, equal to the 2000 milliseconds in _Interval.
                    _DispatcherTimer.Interval = TimeSpan.FromSeconds(2);
                    _DispatcherTimer.Tick += OnDispatcherTimerTick;
                    _DispatcherTimer.Start();
                    // The timer ticks on this same dispatcher, so no tick can run before
                    // ShowDialog starts pumping messages. That means _ProgressWindow is already
                    // set when a tick first calls StopTimmer.
                    _ProgressWindow = new VAProgressWindow(this._Device.UnityContainer);
                    _ProgressWindow.Information = this._Device.ResourceProvider.GetString("res_PSTInProgress");;
                    // ShowDialog blocks here while the timer ticks keep running on the dispatcher.
                    // StopTimmer closes this window, so the constructor returns only after a final
                    // status or a failure.
                    _ProgressWindow.ShowDialog();
                }
                else
                {
                    PSTStatus = XTE3000PSTStatus.NoNeedToShowGraph;
                }
                
               
            }
            else
            {
                // This branch runs when WritePSTCommand returned false, that is, for an empty
                // mode, a failed write or an exception.
                VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, this._Device.ResourceProvider.GetString("res_PSTExecutionFail"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                PSTStatus = XTE3000PSTStatus.NoNeedToShowGraph;
            }
        }

        private void OnDispatcherTimerTick(object sender, EventArgs e)
        {
            string status = string.Empty;
            object IsPSTFinished = null;
            object IsPSTUndertravelOccurs = null;
            object IsPSTUndertravelOccursCWAborted = null;
            object IsPSTUndertravelOccursCCWAborted = null;
            try
            {
                // Whatever status text is returned is compared with the localized "PST on" string;
                // any other non-empty text is taken to mean the test has finished.
                status = _Device.GetXTE3000ActuatorStatus();

                // An empty status counts as a failed poll. Three failed polls in total, whether
                // empty statuses or bad reads, end the test as Failed.
                if (string.IsNullOrEmpty(status))
                {
                    RetryCounter = RetryCounter + 1;
                }
                else if (!string.IsNullOrEmpty(status) && status.Equals(_Device.ResourceProvider.GetString("res_PSTON")))
                {
                    PSTStatus = XTE3000PSTStatus.Progress;
                }
                else
                {
                    StatusCode finishedStatus = StatusCode.Bad;
                    finishedStatus = this._Device.Read("VA_PSTOverTravel", out IsPSTFinished);
                    // The four reads are spaced 100 milliseconds apart on the UI thread, so each
                    // tick blocks the interface for about 0.4 seconds.
                    System.Threading.Thread.Sleep(100);
                    StatusCode underTravelStatus = StatusCode.Bad;
                    underTravelStatus = this._Device.Read("VA_PSTOverTravel", out IsPSTUndertravelOccurs);
                    System.Threading.Thread.Sleep(100);
                    StatusCode cwAbortedStatus = StatusCode.Bad;
                    cwAbortedStatus = this._Device.Read("VA_PSTOverTravel", out IsPSTUndertravelOccursCWAborted);
                    System.Threading.Thread.Sleep(100);
                    StatusCode ccwAbortedStatus = StatusCode.Bad;
                    ccwAbortedStatus = this._Device.Read("VA_PSTOverTravel", out IsPSTUndertravelOccursCCWAborted);
                    System.Threading.Thread.Sleep(100);

                    // If any one of the four reads is not good, the tick counts as a single failed
                    // poll, just like an empty status.
                    if (StatusCode.IsGood(finishedStatus) && StatusCode.IsGood(underTravelStatus) && StatusCode.IsGood(cwAbortedStatus) && StatusCode.IsGood(ccwAbortedStatus))
                    {
                        // All four flags false means Passed. The first flag true means Failed. Any
                        // other flag true means Aborted.
                        if (!Convert.ToBoolean(IsPSTFinished) && !Convert.ToBoolean(IsPSTUndertravelOccurs)
                            && !Convert.ToBoolean(IsPSTUndertravelOccursCWAborted) && !Convert.ToBoolean(IsPSTUndertravelOccursCCWAborted))
                        {

                            PSTStatus = XTE3000PSTStatus.Passed;
                            // Each final branch calls StopTimmer, which closes the progress window
                            // and so lets the blocked constructor continue.
                            StopTimmer();
                        }
                        else if (Convert.ToBoolean(IsPSTFinished))
                        {
                            PSTStatus = XTE3000PSTStatus.Failed;
                            StopTimmer();
                        }
                        else
                        {
                            PSTStatus = XTE3000PSTStatus.Aborted;
                            StopTimmer();
                        }
                    }
                    else
                    {
                        RetryCounter = RetryCounter + 1;
                    }

                }
                // The counter is never reset, so failed polls add up across ticks even when good
                // polls fall in between.
                if (RetryCounter == 3)
                {
                    StopTimmer();
                    PSTStatus = XTE3000PSTStatus.Failed;
                }
            }
            catch (Exception ex)
            {
                // An exception from any device call or conversion ends the test as Failed at once,
                // whatever the counter holds.
                StopTimmer();
                PSTStatus = XTE3000PSTStatus.Failed;
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, ex.Message, ex);
            }

        }

        /// <summary>
        /// A second call does nothing, because the timer is already stopped and the window
        /// reference is null.
        /// </summary>
        private void StopTimmer()
        {
            if (_DispatcherTimer != null && _DispatcherTimer.IsEnabled)
            {
                this._DispatcherTimer.Stop();
            }
            if (_ProgressWindow != null)
            {
                _ProgressWindow.CloseWindow();
                _ProgressWindow.Dispose();
                _ProgressWindow = null;
            }
        }

        /// <summary>
        /// Returns true when the start command was written or the mode is Off. Returns false for an
        /// empty mode, a failed write or an exception.
        /// </summary>
        private bool WritePSTCommand()
        {

            StatusCode WriteStatus = StatusCode.Bad;
            try
            {
                // The mode is stored in the field that StartPSTDiagnostic checks and GetPSTMode
                // returns.
                PSTMode = _Device.GetXTE3000PSTMode();
                if (string.IsNullOrEmpty(PSTMode))
                {
                    return false;
                }
                else if (!string.IsNullOrEmpty(PSTMode) && PSTMode.Equals(_Device.ResourceProvider.GetString("res_Off")))
                {
                    VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, this._Device.ResourceProvider.GetString("res_PSTModeOffExecutionFail"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                    // Off mode shows a message and returns true. The caller therefore sets
                    // NoNeedToShowGraph without starting a timer.
                    return true;
                }
                else if (!string.IsNullOrEmpty(PSTMode) && PSTMode.Equals(_Device.ResourceProvider.GetString("res_Manual"), StringComparison.InvariantCultureIgnoreCase))
                {
                    bool checkStatus = SendPSTCommand();
                    if (checkStatus)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }

                }
                else
                {
                    // Any mode other than empty, Off or Manual sends the command and shows a
                    // success message, and StartPSTDiagnostic then starts no polling.
                    bool result = SendPSTCommand();
                    if (result)
                    {
                        // The type is compared with the literal "PST_BaseLine", case-sensitively.
                        // Any other value sends the "N" start command.
                        if (_PST_Type.Equals("PST_BaseLine"))
                        {
                            VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, this._Device.ResourceProvider.GetString("res_PSTBaselineSuccessMsg"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                        }
                        else
                        {
                            VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, this._Device.ResourceProvider.GetString("res_PSTNormalSuccessMsg"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                        }
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }

            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, ex.Message, ex);
                return false;
            }

        }

        /// <summary>
        /// Writes "B" to VA_StartPST when the type is exactly "PST_BaseLine", and "N" otherwise.
        /// The result is true only when the write status is good.
        /// </summary>
        private bool SendPSTCommand()
        {

            StatusCode WriteStatus = StatusCode.Bad;
            if (_PST_Type.Equals("PST_BaseLine"))
            {
                WriteStatus = _Device.Write("VA_StartPST", "B");
            }
            else
            {
                WriteStatus = _Device.Write("VA_StartPST", "N");
            }

            if (StatusCode.IsGood(WriteStatus))
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Returns the mode read during construction, or null if reading it threw before the field
        /// was set.
        /// </summary>
        public string GetPSTMode()
        {
            return PSTMode;
        }

    }
}
