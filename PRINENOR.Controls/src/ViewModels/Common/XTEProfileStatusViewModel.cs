/*
 * Runs a device stroke test and shows its progress in a dialog. The constructor writes the start
 * command, registers the four values to poll, and starts a 2-second DispatcherTimer. Each tick
 * acts on the start and warning status codes stored by the previous read: it sets the progress bar
 * and the Close button, and shows message boxes. If the timer is still running, the tick then
 * starts an asynchronous read, and that read's callback refreshes the stored codes and the display
 * texts. Closing stops the timer and raises Close, and Cancel also disposes the view model.
 */
using DPI;
using DPI.Client;
using DPI.Common;
using DPI.Data;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using System.Linq;
using System;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using DPI.Network;

namespace PRINENOR.Controls.ViewModels.Common
{
    /// <summary>
    /// XTEProfile status view model class
    /// </summary>
    public class XTEProfileStatusViewModel : BaseViewModel
    {
        #region const

        /// <summary>
        /// Polling period in milliseconds, passed to TimeSpan.FromMilliseconds when the timer is
        /// created.
        /// </summary>
        private const double _interval = 2000;
        private DispatcherTimer _dispatcherTimer;
        private DeviceUI _device;
        /// <summary>
        /// Start status codes compared against _statusValue in OnDispatcherTimerTick; _unknown is
        /// also the value written as the communication status in the constructor.
        /// </summary>
        private const int _pass = 4;
        private const int _inProgress = 1;
        private const int _aborted = 2;
        private const int _unknown = 0;
        private const int _hundredPercent = 100;
        private const int _fiftyPercent = 50;
        /// <summary>
        /// Warning codes: the combined values equal the bitwise OR of the single ones (0x04 | 0x01
        /// = 0x05), but each is matched by exact equality, so a code is never tested bit by bit.
        /// </summary>
        private const int PSTErrorMaxT1 = 0x01;
        private const int PSTErrorMaxT2 = 0x02;
        private const int PSTErrorMaxT1AndT2 = 0x03;
        private const int PSTErrorOverTravel = 0x04;
        private const int PSTErrorOverTravelandMaxT1 = 0x05;
        private const int PSTErrorOverTravelandMaxT2 = 0x06;
        /// <summary>
        /// Value written together with the start command in StartProfile.
        /// </summary>
        private const int _PSTValueToWriteInReg3008 = 5;

        #endregion const

        #region variables

        private string _PSTStatus;
        private string _statusLabel;
        private string _torqueLabel;
        private string _positionLabel;
        private int _progressBarValue;
        private string _torque;
        private string _position;
        /// <summary>
        /// Starts green and turns red only when the test is aborted.
        /// </summary>
        private SolidColorBrush _progressBarColor = Brushes.DarkGreen;
        /// <summary>
        /// Filled once by GetItemsToRead and then reused by every ReadValue call.
        /// </summary>
        private ItemCollection _itemCollection = new ItemCollection();
        /// <summary>
        /// Both codes default to 0, which equals _unknown, so a tick that runs before any read has
        /// completed takes the unknown branch.
        /// </summary>
        private int _statusValue { get; set; }
        private int _WarningstatusValue { get; set; }

        /// <summary>
        /// Holds the enumeration used to turn start status codes into display text; warning status
        /// codes are looked up in warningStatus.
        /// </summary>
        private Enumeration strokeTestStatus { get; set; }
        private Enumeration warningStatus { get; set; }
        private bool _IsCloseEnable;

        #endregion variables

        #region PublishProperties

        /// <summary>
        /// Gets or sets a value indicating whether is Close Enable.
        /// </summary>
        /// <value>The IsCloseEnable.</value>
        public bool IsCloseEnable
        {
            get
            {
                return _IsCloseEnable;
            }
            set
            {
                _IsCloseEnable = value;
                OnPropertyChanged("IsCloseEnable");
            }
        }

        /// <summary>
        /// Gets or sets Position Value.
        /// </summary>
        /// <value>The Position.</value>
        public string Position
        {
            get
            {
                return _position;
            }
            set
            {
                _position = value;
                OnPropertyChanged("Position");
            }
        }

        /// <summary>
        /// Gets or sets Torque Value.
        /// </summary>
        /// <value>The Torque.</value>
        public string Torque
        {
            get
            {
                return _torque;
            }
            set
            {
                _torque = value;
                OnPropertyChanged("Torque");
            }
        }

        /// <summary>
        /// Gets or sets ProgressBarColor.
        /// </summary>
        /// <value>The ProgressBarColor.</value>
        public SolidColorBrush ProgressBarColor
        {
            get
            {
                return _progressBarColor;
            }
            set
            {
                _progressBarColor = value;
                OnPropertyChanged("ProgressBarColor");
            }
        }

        /// <summary>
        /// Gets or sets ProgressBarValue.
        /// </summary>
        /// <value>The ProgressBarValue.</value>
        public int ProgressBarValue
        {
            get
            {
                return _progressBarValue;
            }
            set
            {
                _progressBarValue = value;
                OnPropertyChanged("ProgressBarValue");
            }
        }

        /// <summary>
        /// Gets or sets Position Label.
        /// </summary>
        /// <value>The Position Label.</value>
        public string PositionLabel
        {
            get
            {
                return _positionLabel;
            }
            set
            {
                _positionLabel = value;
                OnPropertyChanged("PositionLabel");
            }
        }

        /// <summary>
        /// Gets or sets Torque Label.
        /// </summary>
        /// <value>The Torque Label.</value>
        public string TorqueLabel
        {
            get
            {
                return _torqueLabel;
            }
            set
            {
                _torqueLabel = value;
                OnPropertyChanged("TorqueLabel");
            }
        }

        /// <summary>
        /// Gets or sets StatusLabel.
        /// </summary>
        /// <value>The StatusLabel.</value>
        public string StatusLabel
        {
            get
            {
                return _statusLabel;
            }
            set
            {
                _statusLabel = value;
                OnPropertyChanged("StatusLabel");
            }
        }

        /// <summary>
        /// Gets or sets Torque Profile Status.
        /// </summary>
        /// <value>The Torque Profile Status.</value>
        public string ProfileStatus
        {
            get
            {
                return _PSTStatus;
            }
            set
            {
                _PSTStatus = value;
                OnPropertyChanged("ProfileStatus");
            }
        }

        #endregion PublishProperties

        #region DelegateCommands

        /// <summary>
        /// Gets or sets the help command.
        /// </summary>
        /// <value>The help command.</value>
        public DelegateCommand<object> HelpCommand { get; set; }

        /// <summary>
        /// Gets or sets the cancel command.
        /// </summary>
        /// <value>The close command.</value>
        public DelegateCommand<object> CloseCommand { get; set; }

        #endregion DelegateCommands

        /// <summary>
        /// Raised by CloseView after polling stops; CloseView checks it for null, so no handler is
        /// required.
        /// </summary>
        public event OnClosedDelegate Close;

        #region constructor

        /// <summary>
        /// Initializes a new instance of the class <see cref="XTEProfileStatusViewModel" />.
        /// </summary>
        /// <param name="unityContainer">Parameter to hold an instance of UnityContainer</param>
        /// <param name="eventAggregator">Parameter to hold an instance of EventAggregator</param>
        /// <param name="device">Parameter to hold an instance of Device</param>
        public XTEProfileStatusViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, DeviceUI device)
            : base(unityContainer, eventAggregator, device.ResourceProvider)
        {
            _device = device;
            // Sets the communication status to 0; the tick enables Close as soon as this status
            // reads as anything else.
            _device.SetCommunicationStatus(_unknown);

            //Command Define
            CloseCommand = new DelegateCommand<object>(Cancel);
            HelpCommand = new DelegateCommand<object>(Help);

            // Close stays disabled until the test reaches a reported state or the communication
            // status changes.
            IsCloseEnable = false;
            // Called from the constructor, so the test starts as soon as the view model is
            // created.
            StartDiagnostic();
        }

        #endregion constructor

        #region methods
        /// <summary>
        /// Order matters: the start command is written first, then the items are registered, then
        /// the timer starts, so the first tick comes 2000 ms after the start command and finds the
        /// item list already filled.
        /// </summary>
        private void StartDiagnostic()
        {
            //Start diagnostics
            StartProfile();
            GetItemsToRead();

            // Timer initialization
            _dispatcherTimer = new DispatcherTimer();
            _dispatcherTimer.Interval = TimeSpan.FromMilliseconds(_interval);
            _dispatcherTimer.Tick += OnDispatcherTimerTick;
            _dispatcherTimer.Start();
        }


        /// <summary>
        /// Starts the profile.
        /// </summary>
        private void StartProfile()
        {
            // A failing Write is only logged, so the timer still starts and the dialog keeps
            // polling even if the start command did not go through.
            try
            {
                //Start Profile
                _device.Write(Constants.VA_CommandToStartPSTDiagnostics, _PSTValueToWriteInReg3008);

            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, $"{Assembly.GetExecutingAssembly().GetName().Name}.{MethodBase.GetCurrentMethod().DeclaringType.Name}.{MethodBase.GetCurrentMethod().Name}", "Exception raised while starting profile", ex);
            }
        }

        /// <summary>
        /// Gets the items to read.
        /// </summary>
        private void GetItemsToRead()
        {
            // Each status enumeration is fetched as its item is added, so ReadValue can turn raw
            // codes into display text without fetching it again.
            _itemCollection.Add(new Item(Constants.VA_PSTStartStatus));
            strokeTestStatus = _device.GetEnumList(Constants.VA_PSTStartStatus);

            _itemCollection.Add(new Item(Constants.VA_PSTWarningStatus));
            warningStatus = _device.GetEnumList(Constants.VA_PSTWarningStatus);

            _itemCollection.Add(new Item(Constants.VA_TorquePercentage));
            _itemCollection.Add(new Item(Constants.VA_PositionPercentage));
        }

        /// <summary>
        /// Timer tick event to perform timer operations of profile in progress status.
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event data</param>
        private void OnDispatcherTimerTick(object sender, EventArgs e)
        {
            // Stays None when no box is shown, which the unknown branch treats the same as
            // declining the message.
            var status = MessageBoxResult.None;

            // Start status 1, 3 or 5 counts as running: Close is enabled and the bar sits at 50
            // while polling continues.
            if (_statusValue == _inProgress || _statusValue == PSTErrorMaxT1AndT2 || _statusValue == PSTErrorOverTravelandMaxT1)
            {
                IsCloseEnable = true;
                ProgressBarValue = _fiftyPercent;
            }
            else if (_statusValue == _unknown)
            {
                // With the start status unknown, the warning flags decide the outcome; if the user
                // confirms the error with OK, the dialog closes. Polling pauses while a box is
                // open, so the box is not opened again on every tick.
                bool wasPolling = _dispatcherTimer != null && _dispatcherTimer.IsEnabled;
                if (wasPolling)
                {
                    _dispatcherTimer.Stop();
                }
                // Warnings 1, 2 and 4 each have their own message, while 3, 5 and 6 share the
                // failed-warning text. Any other warning, including the initial 0, shows no box.
                if (_WarningstatusValue == PSTErrorMaxT1)
                {
                    status = VAMessageBox.Show(_device.ResourceProvider, "res_PSTErrorMaxT1", Constants.Res_ApplicationTitle, MessageIcon.ErrorIcon);
                }
                else if (_WarningstatusValue == PSTErrorMaxT2)
                {
                    status = VAMessageBox.Show(_device.ResourceProvider, "res_PSTErrorMaxT2", Constants.Res_ApplicationTitle, MessageIcon.ErrorIcon);
                }
                else if (_WarningstatusValue == PSTErrorOverTravel)
                {
                    status = VAMessageBox.Show(_device.ResourceProvider, "res_PSTErrorOverTravel", Constants.Res_ApplicationTitle, MessageIcon.ErrorIcon);
                }
                else if (_WarningstatusValue == PSTErrorMaxT1AndT2)
                {
                    status = VAMessageBox.Show(_device.ResourceProvider, "res_PSTFailedWarning", Constants.Res_ApplicationTitle, MessageIcon.ErrorIcon);
                }
                else if (_WarningstatusValue == PSTErrorOverTravelandMaxT2)
                {
                    status = VAMessageBox.Show(_device.ResourceProvider, "res_PSTFailedWarning", Constants.Res_ApplicationTitle, MessageIcon.ErrorIcon);
                }
                else if (_WarningstatusValue == PSTErrorOverTravelandMaxT1)
                {
                    status = VAMessageBox.Show(_device.ResourceProvider, "res_PSTFailedWarning", Constants.Res_ApplicationTitle, MessageIcon.ErrorIcon);
                }
                // Example: on the first tick both codes are 0, no box appears, status is None, so
                // the text becomes the please-wait string and the timer restarts.
                if (status == MessageBoxResult.OK)
                {
                    CloseView();
                }
                else
                {
                    ProfileStatus = _device.ResourceProvider.GetString("res_PleaseWait");
                    if (wasPolling)
                    {
                        _dispatcherTimer.Start();
                    }
                }
            }
            else
            {
                // Any start status other than in progress, unknown, 3 or 5 ends the test: polling
                // stops before the message, and Close is enabled.
                IsCloseEnable = true;
                // Polling stops before the message is shown and is not restarted in this branch,
                // so a final state is reported only once. A start status of 6 or more ends polling
                // with no message.
                if (_dispatcherTimer != null && _dispatcherTimer.IsEnabled)
                {
                    _dispatcherTimer.Stop();
                }

                if (_statusValue == _pass)
                {
                    // On pass the bar is filled and the dialog closes only if the user answers OK.
                    ProgressBarValue = _hundredPercent;
                    status = VAMessageBox.Show(_device.ResourceProvider, "res_TestPassedMessage", Constants.Res_ApplicationTitle, MessageIcon.InformationIcon);
                    if (status == MessageBoxResult.OK)
                    {
                        CloseView();
                    }
                }
                else if (_statusValue == _aborted)
                {
                    // Abort fills the bar in red; the message result is ignored, so the dialog
                    // stays open with Close enabled.
                    ProgressBarColor = Brushes.Red;
                    ProgressBarValue = _hundredPercent;
                    VAMessageBox.Show(_device.ResourceProvider, "res_TestAbortedMessage", Constants.Res_ApplicationTitle, MessageIcon.InformationIcon);
                }
            }

            // Enables Close whatever the test state, once the device reports a communication
            // status other than 0.
            if (_device.GetCommunicationStatus() != _unknown)
            {
                IsCloseEnable = true;
            }

            // Once a branch above has stopped the timer, no new read is started, so a closed or
            // finished dialog stops reading.
            if (_dispatcherTimer.IsEnabled)
            {
                ReadValue();
            }
        }

        /// <summary>
        /// Reads the value.
        /// </summary>
        private void ReadValue()
        {
            try
            {
                // The item list is never empty after GetItemsToRead, so this only guards against a
                // read before registration.
                if (_itemCollection.Count > 0)
                {
                    // The tick does not wait for this read; the callback stores new codes that the
                    // next tick acts on, so each reaction lags one read behind.
                    _device.ReadAsync(new OperationContext() { Priority = 1 }, _itemCollection, readResponse =>
                    {
                        // A failed or empty read shows the disconnected message. Polling pauses
                        // while the message is open and resumes once it is closed.
                        if (readResponse == null || readResponse.ResultCollection == null || StatusCode.IsError(readResponse.Status))
                        {
                            bool wasPolling = _dispatcherTimer != null && _dispatcherTimer.IsEnabled;
                            if (wasPolling)
                            {
                                _dispatcherTimer.Stop();
                            }
                            VAMessageBox.Show(_device.ResourceProvider, "res_DeviceDisconnected", Constants.Res_ApplicationTitle, MessageIcon.InformationIcon);
                            if (wasPolling)
                            {
                                _dispatcherTimer.Start();
                            }
                            // Leaves every stored code and text unchanged after a failed read, so
                            // the next tick repeats the last known state.
                            return;
                        }

                        // Fields are updated only for a good status with at least one result; any
                        // other status leaves them as they were.
                        if (StatusCode.IsGood(readResponse.Status.Code) && readResponse.ResultCollection.Count > 0)
                        {
                            foreach (Item item in _itemCollection)
                            {
                                if (item != null)
                                {
                                    // Items are told apart by their string form compared with the
                                    // item name constants, and an item whose string matches none
                                    // is skipped.
                                    switch (item.ToString())
                                    {
                                        case Constants.VA_PSTStartStatus:

                                            _statusValue = Convert.ToInt32(readResponse.ResultCollection[Constants.VA_PSTStartStatus].Value);
                                            // The code is matched to an enumeration entry by
                                            // comparing string forms. If no entry matches,
                                            // ProfileStatus keeps its previous text while
                                            // _statusValue still takes the new code.
                                            EnumItem enumValue = strokeTestStatus.Where(E => E.Value.ToString() == _statusValue.ToString()).FirstOrDefault();
                                            if (enumValue != null)
                                            {
                                                ProfileStatus = enumValue.ToString();
                                            }
                                            break;

                                        case Constants.VA_PSTWarningStatus:

                                            _WarningstatusValue = Convert.ToInt32(readResponse.ResultCollection[Constants.VA_PSTWarningStatus].Value);
                                            enumValue = warningStatus.Where(E => E.Value.ToString() == _WarningstatusValue.ToString()).FirstOrDefault();
                                            if (enumValue != null)
                                            {
                                                // Both status cases write ProfileStatus, so
                                                // whichever of the two items the loop handles later
                                                // decides the text shown.
                                                ProfileStatus = enumValue.ToString();
                                            }
                                            break;

                                        case Constants.VA_TorquePercentage:
                                            // Example: a torque value of 42 becomes "42" followed
                                            // by the localized percentage suffix.
                                            Torque = Convert.ToInt32(readResponse.ResultCollection[Constants.VA_TorquePercentage].Value).ToString() + _device.ResourceProvider.GetString("res_Percentage");
                                            break;

                                        case Constants.VA_PositionPercentage:
                                            Position = Convert.ToInt32(readResponse.ResultCollection[Constants.VA_PositionPercentage].Value).ToString() + _device.ResourceProvider.GetString("res_Percentage");
                                            break;
                                    }
                                }
                            }
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                // Exceptions thrown while starting the read are logged and swallowed, so the timer
                // keeps ticking.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, $"{Assembly.GetExecutingAssembly().GetName().Name}.{MethodBase.GetCurrentMethod().DeclaringType.Name}.{MethodBase.GetCurrentMethod().Name}", "Exception raised while Reading values from actuator", ex);
            }
        }

        /// <summary>
        /// Cancel method.
        /// </summary>
        /// <param name="parameter">The command parameter</param>
        public override void Cancel(object parameter)
        {
            // The timer is stopped and Close is raised before the view model is disposed.
            CloseView();
            Dispose(true);
        }

        /// <summary>
        /// Stroke test close  the view.
        /// </summary>
        private void CloseView()
        {
            // Guarded so that a second call, such as Cancel after the pass message closed the
            // view, does nothing to the stopped timer.
            if (_dispatcherTimer != null && _dispatcherTimer.IsEnabled)
            {
                _dispatcherTimer.Stop();
            }

            if (Close != null)
            {
                Close();
            }
        }

        /// <summary>
        /// Remove method.
        /// </summary>
        /// <param name="parameter">The command parameter</param>
        public override void Remove(object parameter)
        {
            // Shuts down the whole application rather than closing only this dialog.
            System.Windows.Application.Current.Shutdown();
        }
        #endregion methods
    }
}
