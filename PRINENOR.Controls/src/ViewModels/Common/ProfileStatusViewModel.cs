/*
 * Runs a partial or full stroke test on a device and shows its progress until the test ends. The
 * constructor picks the items to poll from the profile type and the device model, writes the start
 * command, then starts a two-second timer. Each tick first turns the last read status and failure
 * code into progress, labels and message boxes. While the timer is still running, the tick then
 * issues an asynchronous read whose callback stores fresh values for the next tick. A final status
 * stops the timer, which ends polling; the close command and an acknowledged pass both go through
 * CloseView.
 */
using DPI;
using DPI.Client;
using DPI.Common;
using DPI.Controls;
using DPI.Core;
using DPI.Data;
using DPI.Network;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace PRINENOR.Controls.ViewModels.Common
{
    /// <summary>
    /// Each public property raises a change notification under its own name, so bindings refresh
    /// whenever ReadCallback or the timer tick sets it.
    /// </summary>
    public class ProfileStatusViewModel : BaseViewModel
    {
        #region Private Property

        private string _ProfileType;
        private string _PSTStatus;
        private string _FailureCode;

        private string _StatusLabel;
        private string _FailureCodeLabel;
        private string _ProfileLabel;
        private string _PositionLabel;
        private string _PressureUnit;
        private int _ProgressBarValue;
        private bool _IsAbortEnable;
        private string _ProcessVariable;
        private string _Position;

        /// <summary>
        /// Milliseconds between ticks. Each tick acts on the previous read and then starts the next
        /// one, so the screen trails the device by up to one interval.
        /// </summary>
        private const double _Interval = 2000; //Timmer Inerval 2sec
        private DispatcherTimer _DispatcherTimer;
        private DeviceUI _Device;

        /// <summary>
        /// The bar moves through 25, 50 and 75 with the stroke phases below; 100 marks a finished
        /// pass or fail.
        /// </summary>
        private const int TwentyFivePercent = 25;
        private const int FiftyPercent = 50;
        private const int SeventyFivePercent = 75;
        private const int HundredPercent = 100;

        /// <summary>
        /// While the status is InProgress, the failure code value carries the stroke phase instead
        /// of a failure: 11, 12 and 13 move the bar to 25, 50 and 75 percent.
        /// </summary>
        private const int FirstStroke = 11;
        private const int MidStroke = 12;
        private const int SecondStroke = 13;

        /// <summary>
        /// Raw status values compared with _StatusValue. Unknown (0) is also the starting value
        /// before any read arrives.
        /// </summary>
        private const int Pass = 1;
        private const int Fail = 2;
        private const int InProgress = 3;
        private const int Aborted = 4;
        private const int Unknown = 0;
        private bool _IsCloseEnable;
        #endregion

        #region Public Property

        /// <summary>
        /// Latest raw status and failure code stored by ReadCallback; the timer tick and
        /// GetFailureCodeStatus act on them.
        /// </summary>
        private int _StatusValue { get; set; }
        private int _FailurecodeValue { get; set; }

        /// <summary>
        /// Value-to-name lists for the chosen profile, loaded once in GetItemsToRead. Lookups
        /// compare Value.ToString() with the integer's text and take the first match.
        /// </summary>
        private DPI.Client.Enumeration StrokeTestStatus { get; set; }

        private DPI.Client.Enumeration StrokeTestFailureCode { get; set; }

        /// <summary>
        /// Unit list loaded only for the EHO model.
        /// </summary>
        private Enumeration PressureUnitEnum { get; set; }
        public DelegateCommand<object> AbortCommand { get; set; }
        public DelegateCommand<object> HelpCommand { get; set; }

        public DelegateCommand<object> CloseCommand { get; set; }

        /// <summary>
        /// Raised by CloseView, only when a handler is attached.
        /// </summary>
        public event OnClosedDelegate Close;

        public bool IsCloseEnable
        {
            get { return _IsCloseEnable; }
            set
            {
                _IsCloseEnable = value;
                base.OnPropertyChanged("IsCloseEnable");
            }
        }

        public bool IsAbortEnable
        {
            get { return _IsAbortEnable; }
            set
            {
                _IsAbortEnable = value;
                base.OnPropertyChanged("IsAbortEnable");
            }
        }

        public string Position
        {
            get { return _Position; }
            set
            {
                _Position = value;
                base.OnPropertyChanged("Position");
            }
        }

        public string ProcessVariable
        {
            get { return _ProcessVariable; }
            set
            {
                _ProcessVariable = value;
                base.OnPropertyChanged("ProcessVariable");
            }
        }
        /// <summary>
        /// Starts dark green and turns red only on a failed result; nothing sets it back.
        /// </summary>
        private SolidColorBrush _PrograssBarColor = Brushes.DarkGreen;

        public SolidColorBrush PrograssBarColor
        {
            get { return _PrograssBarColor; }
            set
            {
                _PrograssBarColor = value;
                base.OnPropertyChanged("PrograssBarColor");
            }
        }
        public int ProgressBarValue
        {
            get { return _ProgressBarValue; }
            set
            {
                _ProgressBarValue = value;
                base.OnPropertyChanged("ProgressBarValue");
            }
        }



        public string PositionLabel
        {
            get { return _PositionLabel; }
            set
            {
                _PositionLabel = value;
                base.OnPropertyChanged("PositionLabel");
            }
        }

        public string ProfileLabel
        {
            get { return _ProfileLabel; }
            set
            {
                _ProfileLabel = value;
                base.OnPropertyChanged("ProfileLabel");
            }
        }

        public string FailureCodeLabel
        {
            get { return _FailureCodeLabel; }
            set
            {
                _FailureCodeLabel = value;
                base.OnPropertyChanged("FailureCodeLabel");
            }
        }

        public string StatusLabel
        {
            get { return _StatusLabel; }
            set
            {
                _StatusLabel = value;
                base.OnPropertyChanged("StatusLabel");
            }
        }


        public string FailureCode
        {
            get { return _FailureCode; }
            set
            {
                _FailureCode = value;
                base.OnPropertyChanged("FailureCode");
            }
        }

        public string ProfileStatus
        {
            get { return _PSTStatus; }
            set
            {
                _PSTStatus = value;
                base.OnPropertyChanged("ProfileStatus");
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Items read on every poll, filled once by GetItemsToRead before the first read.
        /// ReadCallback walks them in insertion order.
        /// </summary>
        DPI.Data.ItemCollection itemCollection = new DPI.Data.ItemCollection();

        public ProfileStatusViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, DeviceUI device, string profileType)
            : base(unityContainer, eventAggregator, device.ResourceProvider)
        {
            _Device = device;
            // Undefined is not ApplicationLocked, so unless the status is changed elsewhere, the
            // first tick enables Close.
            _Device.SetCommunicationStatus(DevicePortCommunicationStatus.Undefined);
            _ProfileType = profileType;
            // Abort is enabled from the start because the start command is written during this
            // constructor. Close stays disabled until the first tick.
            IsAbortEnable = true;
            AbortCommand = new DelegateCommand<object>(Abort);

            CloseCommand = new DelegateCommand<object>(Cancel);
            HelpCommand = new DelegateCommand<object>(Help);
            IsCloseEnable = false;
            // Must run before StartDiagnostic, because the first tick polls these items and
            // ReadCallback looks values up in the lists loaded here.
            GetItemsToRead();
            StartDiagnostic();
        }
        #endregion


        #region Public Methods

        private void StartDiagnostic()
        {
            // The start command is written before the timer exists, so the first tick, and with it
            // the first read, comes one interval after the test starts.
            StartProfile();
            _DispatcherTimer = new System.Windows.Threading.DispatcherTimer();
            _DispatcherTimer.Interval = TimeSpan.FromMilliseconds(_Interval);
            _DispatcherTimer.Tick += OnDispatcherTimerTick;
            _DispatcherTimer.Start();
        }

        private void StartProfile()
        {
            try
            {
                // The profile type is matched against localized resource text, so the caller must
                // pass exactly that text. A type matching neither writes no command and logs
                // nothing.
                if (this._ProfileType == _Device.ResourceProvider.GetString("res_PST"))
                {
                    _Device.Write("VA_CommandToStartPSTDiagnostics", true);
                }
                else if (_ProfileType == _Device.ResourceProvider.GetString("res_FST"))
                {
                    _Device.Write("VA_CommandToStartFSTDiagnostics", true);
                }
            }
            catch (Exception ex)
            {
                // A failed write is only logged; StartDiagnostic still starts the timer and
                // polling goes on.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised while starting profile", ex);
            }
        }

        /// <summary>
        /// Writes the abort command for the current profile and leaves the dialog open. Any Aborted
        /// status read back afterwards is handled by a later tick.
        /// </summary>
        public void Abort(object parameter)
        {
            StatusCode WriteStatus = StatusCode.Bad;

            if (this._ProfileType == _Device.ResourceProvider.GetString("res_PST"))
            {
                _Device.Write("VA_CommandToAbortPSTDiagnostics", true);
            }
            else if (_ProfileType == _Device.ResourceProvider.GetString("res_FST"))
            {
                _Device.Write("VA_CommandToAbortFSTDiagnostics", true);
            }
        }

        #endregion

        #region Private 

        private void GetItemsToRead()
        {
            // The status item is added before the failure code, so in each read the callback sets
            // ProfileStatus before GetFailureCodeStatus compares against it.
            if (this._ProfileType == _Device.ResourceProvider.GetString("res_PST"))
            {
                itemCollection.Add(new DPI.Data.Item("VA_PSTStartStatus"));
                itemCollection.Add(new DPI.Data.Item("VA_PSTFailureCode"));
                StrokeTestFailureCode = _Device.GetEnumList("VA_PSTFailureCode");
                StrokeTestStatus = _Device.GetEnumList("VA_PSTStartStatus");

            }
            else if (this._ProfileType == _Device.ResourceProvider.GetString("res_FST"))
            {
                itemCollection.Add(new DPI.Data.Item("VA_FSTStartStatus"));
                itemCollection.Add(new DPI.Data.Item("VA_FSTFailureCode"));
                StrokeTestStatus = _Device.GetEnumList("VA_FSTStartStatus");
                StrokeTestFailureCode = _Device.GetEnumList("VA_FSTFailureCode");

            }
            // For the EHO model the process variable is hydraulic pressure with a unit name; any
            // other model polls torque percentage instead. Both end up in ProcessVariable.
            if (this._Device.Identity.DeviceModel.Equals("EHO"))
            {
                Log.Info("Inside ProfileStatusViewModel-GetItemsToRead()- going to read Pressure unit - 1");
                itemCollection.Add(new DPI.Data.Item("VA_HydraulicPressureValue"));
                int pressureUnitValue = _Device.GetPressureUnit();
                PressureUnitEnum = _Device.GetEnumList("VA_PressureUnit");
                // The device's unit number is matched by text. With no match _PressureUnit stays
                // null, and a pressure of 120 displays as "120 " with only a trailing space.
                var Pressure = (from E in PressureUnitEnum where E.Value.ToString() == pressureUnitValue.ToString() select E).FirstOrDefault();
                if (Pressure != null)
                {
                    _PressureUnit = Pressure.ToString();
                }
                Log.Info("Inside ProfileStatusViewModel-GetItemsToRead()- Reading Pressure unit -" + _PressureUnit + " - 2");
            }
			else
            {
				itemCollection.Add(new DPI.Data.Item("VA_TorquePercentage"));
			}
            // Position is polled for every profile and model.
            itemCollection.Add(new DPI.Data.Item("VA_PositionPercentage"));

        }

        /// <summary>
        /// A small state machine over the last read values. For example, status 3 with failure code
        /// 12 sets the bar to 50 percent, status 0 shows the first stroke at 25 percent, and status
        /// 1 finishes at 100 percent.
        /// </summary>
        private void OnDispatcherTimerTick(object sender, EventArgs e)
        {
            string retVal = string.Empty;

            if (_StatusValue == InProgress)
            {
                IsAbortEnable = true;
                // A zero code while in progress only sets the text; the bar keeps whatever value
                // it had.
                if (_FailurecodeValue == Unknown)
                {
                    FailureCode = _Device.ResourceProvider.GetString("res_TestInProgress");
                }
                else if (_FailurecodeValue == FirstStroke)
                {
                    ProgressBarValue = TwentyFivePercent;

                }
                else if (_FailurecodeValue == MidStroke)
                {
                    ProgressBarValue = FiftyPercent;
                }
                else if (_FailurecodeValue == SecondStroke)
                {
                    ProgressBarValue = SeventyFivePercent;
                }
            }

            else
            {
                // Unknown is the state before the first read, so the first tick always lands here.
                if (_StatusValue == Unknown)
                {
                    ProfileStatus = _Device.ResourceProvider.GetString("res_TestInProgress");
                    FailureCode = _Device.ResourceProvider.GetString("res_TESTINFIRSTSTROKE");
                    ProgressBarValue = TwentyFivePercent;
                }
                else
                {
                    // Any final status (pass, fail, aborted or an unlisted value) ends the run.
                    // The timer is stopped before any message box, so the message box for that
                    // status appears only once.
                    IsCloseEnable = true;
                    if (_DispatcherTimer != null && _DispatcherTimer.IsEnabled)
                    {
                        this._DispatcherTimer.Stop();
                    }

                    if (_StatusValue == Fail)
                    {
                        // A zero failure code gets the generic failed text; otherwise FailureCode
                        // keeps the name set by GetFailureCodeStatus.
                        if (_FailurecodeValue == 0)
                        {
                            FailureCode = _Device.ResourceProvider.GetString("res_TestFailed");
                        }
                        PrograssBarColor = Brushes.Red;
                        ProgressBarValue = HundredPercent;
                        // If the failure code has no entry in the enumeration, the raw code is
                        // shown instead.
                        var failureEntry = (from E in StrokeTestFailureCode where E.Value.ToString() == _FailurecodeValue.ToString() select E).FirstOrDefault();
                        string value = failureEntry != null ? failureEntry.ToString() : _FailurecodeValue.ToString();
                        // Example: code 7 with no entry shows the failed message, a blank line,
                        // then "7".
                        value = String.Format("{0} \n\n{1}", ResourceProvider.GetString("res_TestFailedMessage"), value);
                        VAMessageBox.Show(_Device.ResourceProvider, value, "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    }
                    else if (_StatusValue == Pass)
                    {
                        if (_FailurecodeValue == 0)
                        {
                            this.FailureCode = _Device.ResourceProvider.GetString("res_TestPassed");
                        }
                        ProgressBarValue = HundredPercent;
                        // Only an OK result closes the view. Any other result leaves the dialog
                        // open with Close enabled.
                        MessageBoxResult showWindow = VAMessageBox.Show(_Device.ResourceProvider, "res_TestPassedMessage", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                        if (showWindow == MessageBoxResult.OK)
                        {
                            CloseView();
                        }
                    }
                    else if (_StatusValue == Aborted)
                    {
                        this.FailureCode = _Device.ResourceProvider.GetString("res_TestUserAborted");
                        VAMessageBox.Show(_Device.ResourceProvider, "res_TestAbortedMessage", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                    }



                }
                // This also runs for Unknown, so Abort stays disabled until a read reports
                // InProgress.
                IsAbortEnable = false;
            }
            // Close is enabled on every tick unless the device reports ApplicationLocked, even
            // while a test runs.
            if (this._Device.GetCommunicationStatus() != DevicePortCommunicationStatus.ApplicationLocked)
            {
                IsCloseEnable = true;
            }
            // A final status stopped the timer above, so no further read is made; this is what
            // ends polling. Ticks only come from this timer, so it is never null here.
            if (_DispatcherTimer.IsEnabled)
            {
                ReadValueAsync();
            }
        }

        private void ReadValueAsync()
        {

            try
            {
                // An empty collection sends nothing, but the tick still fires every interval.
                if (this.itemCollection.Count > 0)
                {

                    // Labels and readings update when ReadCallback runs. The bar, buttons and
                    // message boxes follow on the next tick.
                    this._Device.ReadAsync(new OperationContext { Priority = 1 }, this.itemCollection, ReadCallback);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised while Reading values from actuator", ex);
            }

        }

        /// <summary>
        /// Turns the failure code into text once the status is known. When the entry's name equals
        /// the "none" text, FailureCode is copied from the pass, fail or user-aborted text that
        /// ProfileStatus holds; otherwise the entry's name is used. With no matching entry or an
        /// Unknown status, the current FailureCode comes back unchanged and the caller assigns it
        /// to itself.
        /// </summary>
        private string GetFailureCodeStatus()
        {

            var value = (from E in StrokeTestFailureCode where E.Value.ToString() == _FailurecodeValue.ToString() select E).FirstOrDefault();

            if (value != null && this._StatusValue != Unknown)
            {

                if (value.ToString() == _Device.ResourceProvider.GetString("res_None"))
                {
                    if (ProfileStatus.Equals(_Device.ResourceProvider.GetString("res_TestPassed")))
                    {
                        FailureCode = _Device.ResourceProvider.GetString("res_TestPassed");
                    }
                    else if (ProfileStatus.Equals(_Device.ResourceProvider.GetString("res_TestFailed")))
                    {
                        FailureCode = _Device.ResourceProvider.GetString("res_TestFailed");
                    }
                    else if (ProfileStatus.Equals(_Device.ResourceProvider.GetString("res_TestUserAborted")))
                    {
                        FailureCode = _Device.ResourceProvider.GetString("res_TestUserAborted");
                    }
                }
                else
                {
                    FailureCode = value.ToString();
                }

            }



            return FailureCode;
        }

        /// <summary>
        /// Handler for the close command: stops polling, raises Close, then disposes this view
        /// model.
        /// </summary>
        public override void Cancel(object parameter)
        {
            CloseView();
            Dispose(true);
        }

        /// <summary>
        /// Stopping the timer first means no further tick runs and no new read starts once the
        /// handlers close the view.
        /// </summary>
        private void CloseView()
        {
            if (_DispatcherTimer != null && _DispatcherTimer.IsEnabled)
            {
                this._DispatcherTimer.Stop();
            }
            if (this.Close != null)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Shuts down the whole application, not only this view.
        /// </summary>
        public override void Remove(object parameter)
        {
            Application.Current.Shutdown();
        }

        #endregion

        /// <summary>
        /// Receives each read result. It copies raw values into fields and display properties and
        /// leaves state changes to the next tick.
        /// </summary>
        void ReadCallback(ReadResponse readResponse)
        {
            // A missing or error response shows a disconnect message. Polling pauses while the
            // message is open and resumes once it is closed.
            if (readResponse == null || null == readResponse.ResultCollection || DPI.Common.StatusCode.IsError(readResponse.Status))
            {
                bool wasPolling = _DispatcherTimer != null && _DispatcherTimer.IsEnabled;
                if (wasPolling)
                {
                    _DispatcherTimer.Stop();
                }
                VAMessageBox.Show(_Device.ResourceProvider, "res_DeviceDisconnected", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                if (wasPolling)
                {
                    _DispatcherTimer.Start();
                }
                return;
            }
            // A good status with no results changes nothing. Items are visited in insertion order,
            // so the status case runs before the failure code case.
            if (StatusCode.IsGood(readResponse.Status.Code) && (readResponse.ResultCollection.Count > 0))
            {
                foreach (DPI.Data.Item item in itemCollection)
                {
                    if (item != null)
                    {
                        int readValue;
                        switch (item.ToString())
                        {
                            case "VA_PSTStartStatus":
                                // A status with no entry in the list keeps the previous
                                // ProfileStatus text.
                                this._StatusValue = Convert.ToInt32(readResponse.ResultCollection["VA_PSTStartStatus"].Value);
                                var status = (from E in StrokeTestStatus where E.Value.ToString() == _StatusValue.ToString() select E).FirstOrDefault();

                                if (status != null)
                                {
                                    ProfileStatus = status.ToString();
                                }
                                break;
                            case "VA_PSTFailureCode":
                                this._FailurecodeValue = Convert.ToInt32(readResponse.ResultCollection["VA_PSTFailureCode"].Value);
                                // Relies on _StatusValue and ProfileStatus already set by the
                                // status case earlier in this same loop.
                                this.FailureCode = GetFailureCodeStatus();
                                break;
                            case "VA_FSTStartStatus":
                                this._StatusValue = Convert.ToInt32(readResponse.ResultCollection["VA_FSTStartStatus"].Value);
                                var fststatus = (from E in StrokeTestStatus where E.Value.ToString() == _StatusValue.ToString() select E).FirstOrDefault();

                                if (fststatus != null)
                                {
                                    ProfileStatus = fststatus.ToString();
                                }
                                break;
                            case "VA_FSTFailureCode":
                                this._FailurecodeValue = Convert.ToInt32(readResponse.ResultCollection["VA_FSTFailureCode"].Value);
                                this.FailureCode = GetFailureCodeStatus();
                                break;
                            case "VA_HydraulicPressureValue":
                                readValue = Convert.ToInt32(readResponse.ResultCollection["VA_HydraulicPressureValue"].Value);
                                // Shown as a whole number followed by the unit name, which is
                                // looked up once when the view model is built.
                                ProcessVariable = readValue.ToString() + " " + _PressureUnit;
                                break;
                            case "VA_TorquePercentage":
                                readValue = Convert.ToInt32(readResponse.ResultCollection["VA_TorquePercentage"].Value);
                                // Torque and position are shown as whole numbers with the
                                // localized percentage suffix.
                                ProcessVariable = readValue.ToString() + _Device.ResourceProvider.GetString("res_Percentage");
                                break;
                            case "VA_PositionPercentage":
                                readValue = Convert.ToInt32(readResponse.ResultCollection["VA_PositionPercentage"].Value);
                                Position = readValue.ToString() + _Device.ResourceProvider.GetString("res_Percentage");
                                break;

                        }

                    }

                }

            }
        }
    }
}
