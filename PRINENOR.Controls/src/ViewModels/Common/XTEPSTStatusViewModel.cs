/*
 * Polls a device every 100 ms through a DispatcherTimer and turns its PST progress, result,
 * position and torque readings into bindable properties for a status view. The constructor marks
 * communication as good and starts the timer. Each tick first acts on the values stored by the
 * previous tick, then reads fresh ones through one of two paths chosen by the device's protocol
 * type: item reads for HART or Modbus, or a packed byte-array status object for any other
 * protocol. When no PST command is running and progress is at 100, the timer stops and Close is
 * enabled; any result other than the passed text also turns the bar red and fills
 * FailureReasonList from a bit field. Closing stops the timer, raises Close, and records whether a
 * PST_Normal run should have its curve uploaded, which the owner reads through GetUploadCurveFlag.
 */
using DPI.UI;
using System;
using System.Collections;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Threading;
using System.Windows.Threading;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using DPI;
using DPI.Common;
using System.Collections.ObjectModel;
using System.Linq;

namespace PRINENOR.Controls.ViewModels.Common
{
    /// <summary>
    /// Test state is carried as localized text: PSTCommandStatus and PSTStatus hold strings from
    /// the device's ResourceProvider, and the tick handler and Cancel decide what to do by
    /// comparing them with freshly fetched resource strings, so the same resource keys must be used
    /// on both the writing and the comparing side.
    /// </summary>
    public class XTEPSTStatusViewModel : BaseViewModel
    {
        #region Private Variables

        /// <summary>
        /// Set only to the in-progress or no-command resource text; it stays null until the first
        /// good read, so neither the tick's completion check nor Cancel's upload check can fire
        /// before then.
        /// </summary>
        private string _pstCommandStatus = null;

        private string _position = null;

        private string _torque = null;

        /// <summary>
        /// Percent complete as read from the device; in the byte-array path it comes from one byte,
        /// so 0 to 255, while the HART path accepts any parsed int.
        /// </summary>
        private int _progressBarValue = 0;

        /// <summary>
        /// Last progress seen while a PST was running and below 100; the tick writes this field
        /// directly, so no change notification is raised for it. Cancel uses it to decide whether
        /// to flag a curve upload.
        /// </summary>
        private int _progressBarValuePrevious = 0;

        private string _progressText;

        private string _pstStatus;

        /// <summary>
        /// Created in StartDiagnostic; stopped either when the tick sees a finished test or in
        /// CloseView.
        /// </summary>
        private DispatcherTimer _dispatcherTimer;

        private DeviceUI _device;

        /// <summary>
        /// Used both as the timer period in milliseconds and as the progress value that means
        /// finished, so changing it changes both: with 100, a progress of exactly 100 ends the
        /// test.
        /// </summary>
        private const int _interval = 100;

        /// <summary>
        /// Starts dark green and is switched to red only when a finished test did not pass.
        /// </summary>
        private SolidColorBrush _progressBarColor = Brushes.DarkGreen;

        /// <summary>
        /// PST type given by the caller; only the value "PST_Normal" lets Cancel set the upload
        /// flag.
        /// </summary>
        private readonly string _pstType;

        /// <summary>
        /// Collapsed until a finished test is seen as not passed.
        /// </summary>
        private Visibility _failureReasonVisisbility;

        /// <summary>
        /// Set only by Cancel and read back by the owner through GetUploadCurveFlag.
        /// </summary>
        private bool _uploadCurveFlag;

        /// <summary>
        /// False while polling; becomes true when the test finishes, when the communication status
        /// is not good, or on any tick after the timer has stopped.
        /// </summary>
        private bool _isCloseEnable;

        #endregion Private Variables

        #region DataBinding

        public string PSTCommandStatus
        {
            get
            {
                return _pstCommandStatus;
            }
            set
            {
                _pstCommandStatus = value;
                OnPropertyChanged("PSTCommandStatus");
            }
        }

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

        public int ProgressBarValuePrevious
        {
            get
            {
                return _progressBarValuePrevious;
            }
            set
            {
                _progressBarValuePrevious = value;
                OnPropertyChanged("ProgressBarValuePrevious");
            }
        }

        public string ProgressText
        {
            get
            {
                return _progressText;
            }
            set
            {
                _progressText = value;
                OnPropertyChanged("ProgressText");
            }
        }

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
        /// In the HART path this can hold several results joined by commas, or an empty string when
        /// no known result bit is set.
        /// </summary>
        public string PSTStatus
        {
            get
            {
                return _pstStatus;
            }
            set
            {
                _pstStatus = value;
                OnPropertyChanged(nameof(PSTStatus));
            }
        }

        /// <summary>
        /// Filled by the failure-reason readers and not cleared anywhere in this class; its items
        /// are localized alarm names shown by the view.
        /// </summary>
        public ObservableCollection<string> FailureReasonList { get; set; }

        public Visibility FailureReasonVisibility
        {
            get
            {
                return _failureReasonVisisbility;
            }
            set
            {
                _failureReasonVisisbility = value;
                OnPropertyChanged(nameof(FailureReasonVisibility));
            }
        }

        public bool IsCloseEnable
        {
            get
            {
                return _isCloseEnable;
            }
            set
            {
                _isCloseEnable = value;
                OnPropertyChanged(nameof(IsCloseEnable));
            }
        }

        #endregion DataBinding

        #region ICommands

        public DelegateCommand<object> HelpCommand { get; set; }

        /// <summary>
        /// Runs Cancel, which may set the upload flag before closing the view.
        /// </summary>
        public DelegateCommand<object> CloseCommand { get; set; }

        #endregion ICommands

        #region Delegates

        /// <summary>
        /// Raised by CloseView after the timer is stopped; the owner subscribes to learn that the
        /// view is done.
        /// </summary>
        public event OnClosedDelegate Close;

        #endregion Delegates

        #region Constructor

        /// <summary>
        /// Communication status is forced to Good before the timer starts so the first tick's
        /// status check passes and polling begins; the timer is started last so every field a tick
        /// touches is already initialized.
        /// </summary>
        public XTEPSTStatusViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, DeviceUI device, string XTERS232PSTType)
            : base(unityContainer, eventAggregator, device.ResourceProvider)
        {
            _device = device;
            _device.SetCommunicationStatus(Convert.ToInt32(StatusCode.Good));
            CloseCommand = new DelegateCommand<object>(Cancel);
            HelpCommand = new DelegateCommand<object>(Help);
            FailureReasonList = new ObservableCollection<string>();
            _pstType = XTERS232PSTType;
            IsCloseEnable = false;
            _uploadCurveFlag = false;
            FailureReasonVisibility = Visibility.Collapsed;
            StartDiagnostic();
        }

        #endregion Constructor

        #region StartDiagnostic

        /// <summary>
        /// Ticks run on the dispatcher thread that created the timer, so the property setters raise
        /// their change notifications on that thread; the first tick comes one interval after
        /// Start.
        /// </summary>
        private void StartDiagnostic()
        {
            _dispatcherTimer = new DispatcherTimer();
            _dispatcherTimer.Interval = TimeSpan.FromMilliseconds(_interval);
            _dispatcherTimer.Tick += new EventHandler(OnDispatcherTimerTick);
            _dispatcherTimer.Start();
        }

        #endregion StartDiagnostic

        #region DispatchTimer

        /// <summary>
        /// Each tick acts on what the previous tick read, then reads again, so completion is acted
        /// on one tick (about 100 ms) after the device reports it. Example: a read stores
        /// no-command, progress 100 and a failed result; on the next tick the first block stops the
        /// timer, turns the bar red and reads the failure reasons, and the second block, seeing the
        /// timer disabled, only enables Close.
        /// </summary>
        private void OnDispatcherTimerTick(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(PSTCommandStatus))
            {
                // While a PST runs below 100%, keep the latest progress so Cancel can tell how far
                // the run got; once progress reaches 100 the value stops updating.
                if (PSTCommandStatus.Equals(_device.ResourceProvider.GetString("res_PSTInProgress")) && ProgressBarValue < _interval)
                {
                    _progressBarValuePrevious = ProgressBarValue;
                }
                else if (PSTCommandStatus.Equals(_device.ResourceProvider.GetString("res_NoPSTCommand")) && ProgressBarValue == _interval)
                {
                    // Finished means no command is running and progress is at 100. Any PSTStatus
                    // other than the exact passed text counts as failed, including an empty string
                    // or a HART list such as the passed text joined with the reset text.
                    if (string.Equals(PSTStatus, _device.ResourceProvider.GetString("res_PSTPassed")))
                    {
                        if (_dispatcherTimer != null && _dispatcherTimer.IsEnabled)
                        {
                            // Stopping here makes the second block below take its else branch, so
                            // no further reads follow.
                            _dispatcherTimer.Stop();
                        }

                        IsCloseEnable = true;
                    }
                    else
                    {
                        ProgressBarColor = Brushes.Red;
                        FailureReasonVisibility = Visibility.Visible;
                        IsCloseEnable = true;
                        if (_dispatcherTimer != null && _dispatcherTimer.IsEnabled)
                        {
                            _dispatcherTimer.Stop();
                        }
                        // The failure reasons are read after the timer stops, so this tick is the
                        // only one that reaches here. Only "HART" and "Modbus" use the item-based
                        // reader; every other protocol value reads the packed byte-array object,
                        // and the two readers map bits to alarms differently.
                        if (_device.Identity.ProtocolType.Equals("HART") || _device.Identity.ProtocolType.Equals("Modbus"))
                        {
                            ReadPSTFailureReasonForHART();
                        }
                        else
                        {
                            ReadPSTFailureReason();
                        }
                        
                    }
                }
            }

            // Reads continue only while communication is good and the timer is still running;
            // otherwise Close is enabled. A non-good status does not stop the timer, so later
            // ticks check again and resume reading if the status reads good.
            if (_device.GetCommunicationStatus() == Convert.ToInt32(StatusCode.Good) && _dispatcherTimer.IsEnabled && _device != null)
            {
                if (_device.Identity.ProtocolType.Equals("HART") || _device.Identity.ProtocolType.Equals("Modbus"))
                {
                    SetPSTStatusVariablesForHART();
                }
                else
                {
                    SetPSTStatusVariables();
                }
            }
            else
            {
                IsCloseEnable = true;
            }
        }

        #endregion DispatchTimer

        #region SetPSTStatusVariables

        /// <summary>
        /// Reads three objects one at a time by name: VA_PSTStatus as a byte array where byte 0 is
        /// the command state, byte 1 the progress and byte 2 the result code, then position and
        /// torque. Each failed read is logged and the method moves on to the next, so one bad read
        /// does not block the others; properties keep their old values when their read fails.
        /// </summary>
        private void SetPSTStatusVariables()
        {
            StatusCode _statusCode = new StatusCode();

            try
            {
                object readResult;

                _statusCode = _device.Read("VA_PSTStatus", out readResult);
                byte[] pstStatusArray = readResult as byte[];

                // A length above 2 guarantees indexes 0 to 2 exist; a shorter array or a
                // non-byte-array result is logged and no PST field changes this tick.
                if (StatusCode.IsGood(_statusCode) && pstStatusArray != null && pstStatusArray.Length > 2)
                {
                    // Check for PST Command Status
                    if (pstStatusArray[0] == 1)
                    {
                        PSTCommandStatus = _device.ResourceProvider.GetString("res_PSTInProgress");
                    }
                    else if (pstStatusArray[0] == 0)
                    {
                        PSTCommandStatus = _device.ResourceProvider.GetString("res_NoPSTCommand");
                    }
                    else
                    {
                        // Values other than 0 and 1 leave PSTCommandStatus at its previous value.
                        Log.Error(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                            "Error while reading PST Command status object");
                    }

                    // Check for progress bar and progress text
                    ProgressBarValue = Convert.ToInt32(pstStatusArray[1]);
                    // Example: byte 1 = 37 gives ProgressBarValue 37 and ProgressText "37"
                    // followed by the localized percent suffix.
                    ProgressText = ProgressBarValue.ToString() + _device.ResourceProvider.GetString("res_Percentage");

                    // The result byte is decoded only once progress equals 100; below that the
                    // status shows the in-progress text.
                    if (ProgressBarValue == _interval)
                    {
                        // Check for PST status
                        switch (pstStatusArray[2])
                        {
                            // Byte 2 is matched as a whole value, not as bits: only 1, 2, 4, 8 or
                            // 16 map to text, so a value such as 0 or 6 leaves PSTStatus as it
                            // was, which the tick then treats as not passed.
                            case 1:
                                PSTStatus = _device.ResourceProvider.GetString("res_PSTPassed");
                                break;

                            case 2:
                                PSTStatus = _device.ResourceProvider.GetString("res_PSTFailedTPST");
                                break;

                            case 4:
                                PSTStatus = _device.ResourceProvider.GetString("res_PSTFailedTRET");
                                break;

                            case 8:
                                PSTStatus = _device.ResourceProvider.GetString("res_PSTFailedOVTR");
                                break;

                            case 16:
                                PSTStatus = _device.ResourceProvider.GetString("res_PSTReset");
                                break;
                        }
                    }
                    else
                    {
                        PSTStatus = _device.ResourceProvider.GetString("res_TestInProgress");
                    }
                }
                else
                {
                    // Only the PST fields are skipped on this failure; position and torque are
                    // still read below.
                    Log.Error(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        "Error while reading PST Status object");
                }

                // Read Actuator Position percentage
                _statusCode = _device.Read("VA_PositionPercentage", out readResult);

                // A good read with a null value and a failed read are logged separately; both
                // leave Position unchanged.
                if (StatusCode.IsGood(_statusCode))
                {
                    if (readResult != null)
                    {
                        // The raw value is shown through its own ToString, with no parsing or
                        // rounding.
                        Position = readResult.ToString() + _device.ResourceProvider.GetString("res_Percentage");
                    }
                    else
                    {
                        Log.Error(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                            "Error while reading Position %");
                    }
                }
                else
                {
                    Log.Error(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                            "Error while reading Position %");
                }

                // Read Actuator Torque percentage
                _statusCode = _device.Read("VA_TorquePercentage", out readResult);

                // Same handling as position: a failed or null read is logged and leaves Torque
                // unchanged.
                if (StatusCode.IsGood(_statusCode))
                {
                    if (readResult != null)
                    {
                        Torque = readResult.ToString() + _device.ResourceProvider.GetString("res_Percentage");
                    }
                    else
                    {
                        Log.Error(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                            "Error while reading Torque %");
                    }
                }
                else
                {
                    Log.Error(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                            "Error while reading Torque %");
                }
            }
            catch (Exception exception)
            {
                // Any exception from the device or resource reads is logged and swallowed, so the
                // tick completes and the next tick tries again.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Exception raised while Reading values from actuator for Last PST reset conditions", exception);
            }
        }

        #endregion SetPSTStatusVariables


        #region SetPSTStatusVariables for HART/Modbus device

        /// <summary>
        /// Reads the command state as a single item, then progress and result as one batch of items
        /// and position and torque as a second batch, each batch at priority 1. Unlike the
        /// byte-array path, the result is a bit field, and several set bits are joined into one
        /// comma-separated text.
        /// </summary>
        private void SetPSTStatusVariablesForHART()
        {
            StatusCode _statusCode = new StatusCode();

            try
            {
                object pstCmdStatus;

                _statusCode = _device.Read("VA_PSTInProgress", out pstCmdStatus);

                if (StatusCode.IsGood(_statusCode))
                {
                    if (pstCmdStatus != null)
                    {
                        // The value is compared through its string form ignoring case, so a
                        // boolean true and a text "true" both count; anything else is logged and
                        // leaves the command status unchanged.
                        if (Convert.ToString(pstCmdStatus).Equals(Boolean.TrueString, StringComparison.InvariantCultureIgnoreCase))
                        {
                            PSTCommandStatus = _device.ResourceProvider.GetString("res_PSTInProgress");
                        }
                        else if (Convert.ToString(pstCmdStatus).Equals(Boolean.FalseString, StringComparison.InvariantCultureIgnoreCase))
                        {
                            PSTCommandStatus = _device.ResourceProvider.GetString("res_NoPSTCommand");
                        }
                        else
                        {
                            Log.Error(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                                "Error while reading PST Command status object");
                        }
                    }
                    else
                    {
                        Log.Error(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                            "Error while reading PST Command status object");
                    }

                    // Getting PST Progress, Status params
                    DPI.Data.ItemCollection collection = new DPI.Data.ItemCollection();
                    collection.Add(new DPI.Data.Item("VA_PSTProgressCounter"));
                    collection.Add(new DPI.Data.Item("VA_LastPSTStatus"));
                    collection.Add(new DPI.Data.Item("VA_PSTResetCondition"));

                    // Results are picked by item name below, so the order of the Add calls does
                    // not matter for this batch.
                    _statusCode = _device.Read(new DPI.Common.OperationContext { Priority = 1 }, collection, out DPI.Data.ItemValueResultCollection results,
                                            out DPI.Common.DiagnosticInfoCollection diagnostics);
                    if (StatusCode.IsGood(_statusCode) && results != null)
                    {
                        var pstProgressResult = results.Where(ItemRes => ItemRes.Name.Equals("VA_PSTProgressCounter")).FirstOrDefault();
                        int provalue;
                        // Progress must parse as an int; otherwise progress, progress text and
                        // result all keep their previous values.
                        if ((pstProgressResult != null) && int.TryParse(Convert.ToString(pstProgressResult.Value), out provalue))
                        {
                            ProgressBarValue = provalue;
                            ProgressText = ProgressBarValue.ToString() + _device.ResourceProvider.GetString("res_Percentage");
                            if (ProgressBarValue == _interval)
                            {
                                var pstStstusResult = results.Where(ItemRes => ItemRes.Name.Equals("VA_LastPSTStatus")).FirstOrDefault();
                                byte pstSts;

                                // The result must parse as a byte (0 to 255); a larger or
                                // non-numeric value leaves PSTStatus as it was.
                                if ((pstStstusResult != null) && byte.TryParse(Convert.ToString(pstStstusResult.Value), out pstSts))
                                {
                                    // Cleared first so each completed read rebuilds the text; if
                                    // none of bits 0 to 4 is set it stays empty, which the tick
                                    // treats as not passed.
                                    PSTStatus = string.Empty;
                                    // BitArray numbers a byte's bits from the least significant,
                                    // so index 0 has value 1 and index 4 has value 16; bits 5 to 7
                                    // have no case and are ignored.
                                    BitArray pstStsBits = new BitArray(new[] { pstSts });
                                    for (int i = 0; i < pstStsBits.Length; i++)
                                    {
                                        if (pstStsBits[i])
                                        {
                                            switch (i)
                                            {
                                                case 0:
                                                    PSTStatus += _device.ResourceProvider.GetString("res_PSTPassed") + ", ";
                                                    break;
                                                case 1:
                                                    PSTStatus += _device.ResourceProvider.GetString("res_PSTFailedTPST") + ", ";
                                                    break;
                                                case 2:
                                                    PSTStatus += _device.ResourceProvider.GetString("res_PSTFailedTRET") + ", ";
                                                    break;
                                                case 3:
                                                    PSTStatus += _device.ResourceProvider.GetString("res_PSTFailedOVTR") + ", ";
                                                    break;
                                                case 4:
                                                    PSTStatus += _device.ResourceProvider.GetString("res_PSTReset") + ", ";
                                                    break;
                                            }
                                        }
                                    }

                                    // Drops the trailing separator. Example: a result of 6 sets
                                    // bits 1 and 2, giving the failed-TPST text, a comma and a
                                    // space, then the failed-TRET text.
                                    if (PSTStatus.EndsWith(", "))
                                    {
                                        PSTStatus = PSTStatus.Remove(PSTStatus.Count() - 2, 2);
                                    }
                                }

                            }
                            else
                            {
                                PSTStatus = _device.ResourceProvider.GetString("res_TestInProgress");
                            }
                        }

                    }
                    else
                    {
                        // Logged when the batch read fails or returns nothing; position and torque
                        // are still read.
                        Log.Error(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Error while reading PST Status object");
                    }
                }
                else
                {
                    // Reached when the command-state read fails; progress and result are not read
                    // this tick, but position and torque still are.
                    Log.Error(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                            "Error while reading PST Progress Status object");
                }

                // Read Actuator Position and Torque Value percentage params
                var positionTorqueItems = new DPI.Data.ItemCollection();
                positionTorqueItems.Add(new DPI.Data.Item("VA_PositionPercentage"));
                positionTorqueItems.Add(new DPI.Data.Item("VA_TorquePercentage"));

                _statusCode = _device.Read(new DPI.Common.OperationContext { Priority = 1 }, positionTorqueItems, out DPI.Data.ItemValueResultCollection positionTorqueResults, out DPI.Common.DiagnosticInfoCollection positionTorqueDiagnostics);

                // Results are taken by index, so index 0 must stay position and index 1 torque,
                // matching the Add order above; any other count is logged and both values keep
                // their old text.
                if (StatusCode.IsGood(_statusCode) && positionTorqueResults != null && positionTorqueResults.Count == 2)
                {
                    var positionResult = positionTorqueResults[0];
                    double positionValue;
                    if ((positionResult != null) && double.TryParse(Convert.ToString(positionResult.Value), out positionValue))
                    {
                        // Parsed to double and printed back with the current culture's formatting,
                        // so a value of 12.5 shows as "12.5" or "12,5" depending on the culture.
                        Position = positionValue.ToString() + _device.ResourceProvider.GetString("res_Percentage");
                    }

                    var torqueResult = positionTorqueResults[1];
                    double torqueValue;
                    if ((torqueResult != null) && double.TryParse(Convert.ToString(torqueResult.Value), out torqueValue))
                    {
                        Torque = torqueValue.ToString() + _device.ResourceProvider.GetString("res_Percentage");
                    }
                }
                else
                {
                    Log.Error(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                            "Error while reading Position and Torque %");
                }
            }
            catch (Exception exception)
            {
                // Exceptions are logged and swallowed so the tick completes; the next tick reads
                // again.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Exception raised while Reading values from actuator for Last PST reset conditions", exception);
            }
        }

        #endregion SetPSTStatusVariables for HART/Modbus device

        #region ReadPSTFailureReason

        /// <summary>
        /// Reads VA_PSTFailureReason as exactly three bytes and adds one localized alarm name per
        /// mapped set bit. The three bytes give 24 bits: byte 0 supplies bits 0 to 7, byte 1 bits 8
        /// to 15 and byte 2 bits 16 to 23, each starting from the least significant bit; bits 1 to
        /// 7 have no mapping.
        /// </summary>
        private void ReadPSTFailureReason()
        {
            StatusCode _statusCode = StatusCode.Bad;

            try
            {
                object failureReason;

                _statusCode = _device.Read("VA_PSTFailureReason", out failureReason);

                if (StatusCode.IsGood(_statusCode))
                {
                    if (failureReason != null)
                    {
                        byte[] failureValues = failureReason as byte[];
                        if (failureValues != null && failureValues.Length == 3)
                        {
                            BitArray pstReasonBits = new BitArray(failureValues);

                            // Example: bytes 0x00, 0x01, 0x80 set bits 8 and 23, adding the
                            // main-supply alarm and then the thermostat alarm. If only unmapped
                            // bits are set, the list stays empty, since this reader adds no
                            // unknown entry.
                            for (int i = 0; i < pstReasonBits.Length; i++)
                            {
                                if (pstReasonBits[i])
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            FailureReasonList.Add(_device.ResourceProvider.GetString("res_PSTHardware1Alarm"));
                                            break;
                                        case 8:
                                            FailureReasonList.Add(_device.ResourceProvider.GetString("res_PSTMainSupplyAlarm"));
                                            break;
                                        case 9:
                                            FailureReasonList.Add(_device.ResourceProvider.GetString("res_PSTLostPhaseAlarm"));
                                            break;
                                        case 10:
                                            FailureReasonList.Add(_device.ResourceProvider.GetString("res_PSTHiTemperatureAlarm"));
                                            break;
                                        case 11:
                                            FailureReasonList.Add(_device.ResourceProvider.GetString("res_PSTJammedValveAlarm"));
                                            break;
                                        case 12:
                                            FailureReasonList.Add(_device.ResourceProvider.GetString("res_PSTHiTorqueAlarm"));
                                            break;
                                        case 13:
                                            FailureReasonList.Add(_device.ResourceProvider.GetString("res_PSTSpeedSensorAlarm"));
                                            break;
                                        case 14:
                                            FailureReasonList.Add(_device.ResourceProvider.GetString("res_PSTK1ContactorAlarm"));
                                            break;
                                        case 15:
                                            FailureReasonList.Add(_device.ResourceProvider.GetString("res_PSTK2ContactorAlarm"));
                                            break;
                                        case 16:
                                            FailureReasonList.Add(_device.ResourceProvider.GetString("res_PSTSelectorInOff"));
                                            break;
                                        case 17:
                                            FailureReasonList.Add(_device.ResourceProvider.GetString("res_PSTLocalStop"));
                                            break;
                                        case 18:
                                            FailureReasonList.Add(_device.ResourceProvider.GetString("res_PSTRemoteStop"));
                                            break;
                                        case 19:
                                            FailureReasonList.Add(_device.ResourceProvider.GetString("res_PSTESD"));
                                            break;
                                        case 20:
                                            FailureReasonList.Add(_device.ResourceProvider.GetString("res_PSTFailSafe"));
                                            break;
                                        case 21:
                                            FailureReasonList.Add(_device.ResourceProvider.GetString("res_PSTConfigurationAlarm"));
                                            break;
                                        case 22:
                                            FailureReasonList.Add(_device.ResourceProvider.GetString("res_PSTPositionSensorAlarm"));
                                            break;
                                        case 23:
                                            FailureReasonList.Add(_device.ResourceProvider.GetString("res_PSTThermostatAlarm"));
                                            break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Any other length or type is logged and nothing is added to the list.
                            Log.Error(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                                "PST Status object array is not of byte type or PST status array length is less than 5");

                            return;
                        }
                    }
                    else
                    {
                        Log.Error(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                            "Error while reading PST Status");
                    }
                }
                else
                {
                    Log.Error(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        "Error while reading PST Status");
                }
            }
            catch (Exception exception)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Exception raised while Reading values from actuator for Last PST reset conditions", exception);
            }
        }

        #endregion ReadPSTFailureReason


        #region ReadPSTFailureReasonForHART

        /// <summary>
        /// Reads VA_PSTResetCondition and accepts either three bytes or a ushort; both become a
        /// BitArray, and bits 0 to 15 map to alarm names in an order different from the byte-array
        /// reader, starting with selector-in-off at bit 0.
        /// </summary>
        private void ReadPSTFailureReasonForHART()
        {
            StatusCode _statusCode = StatusCode.Bad;

            try
            {
                DPI.Data.Item pstResetCondition = new DPI.Data.Item("VA_PSTResetCondition");
                _statusCode = _device.Read(new DPI.Common.OperationContext { Priority = 1 }, pstResetCondition, out DPI.Data.ItemValueResult results, out DPI.Common.DiagnosticInfo diagnostics);

                if (StatusCode.IsGood(_statusCode) && results != null && results.Value != null)
                {
                    BitArray pstReasonBits = null;
                    byte[] failureValues = results.Value as byte[];
                    // A three-byte value gives 24 bits, of which only bits 0 to 15 have a case, so
                    // the third byte is ignored.
                    if (failureValues != null && failureValues.Length == 3)
                    {
                        pstReasonBits = new BitArray(failureValues);
                    }
                    else
                    {
                        object result = results.Value;
                        // A ushort is widened to an int, giving 32 bits with the top 16 clear. Any
                        // other value type leaves pstReasonBits null: nothing is added and nothing
                        // is logged.
                        if (result is ushort val)
                        {
                            pstReasonBits = new BitArray(new int[] { val });
                        }
                        
                    }

                    if(pstReasonBits != null)
                    {
                        // Example: a ushort of 0x0101 sets bits 0 and 8, adding the
                        // selector-in-off alarm and then the main-supply alarm.
                        for (int i = 0; i < pstReasonBits.Length; i++)
                        {
                            if (pstReasonBits[i])
                            {
                                switch (i)
                                {
                                    case 0:
                                        FailureReasonList.Add(_device.ResourceProvider.GetString("res_PSTSelectorInOff"));
                                        break;
                                    case 1:
                                        FailureReasonList.Add(_device.ResourceProvider.GetString("res_PSTLocalStop"));
                                        break;
                                    case 2:
                                        FailureReasonList.Add(_device.ResourceProvider.GetString("res_PSTRemoteStop"));
                                        break;
                                    case 3:
                                        FailureReasonList.Add(_device.ResourceProvider.GetString("res_PSTESD"));
                                        break;
                                    case 4:
                                        FailureReasonList.Add(_device.ResourceProvider.GetString("res_PSTFailSafe"));
                                        break;
                                    case 5:
                                        FailureReasonList.Add(_device.ResourceProvider.GetString("res_PSTConfigurationAlarm"));
                                        break;
                                    case 6:
                                        FailureReasonList.Add(_device.ResourceProvider.GetString("res_PSTPositionSensorAlarm"));
                                        break;
                                    case 7:
                                        FailureReasonList.Add(_device.ResourceProvider.GetString("res_PSTThermostatAlarm"));
                                        break;
                                    case 8:
                                        FailureReasonList.Add(_device.ResourceProvider.GetString("res_PSTMainSupplyAlarm"));
                                        break;
                                    case 9:
                                        FailureReasonList.Add(_device.ResourceProvider.GetString("res_PSTLostPhaseAlarm"));
                                        break;
                                    case 10:
                                        FailureReasonList.Add(_device.ResourceProvider.GetString("res_PSTHiTemperatureAlarm"));
                                        break;
                                    case 11:
                                        FailureReasonList.Add(_device.ResourceProvider.GetString("res_PSTJammedValveAlarm"));
                                        break;
                                    case 12:
                                        FailureReasonList.Add(_device.ResourceProvider.GetString("res_PSTHiTorqueAlarm"));
                                        break;
                                    case 13:
                                        FailureReasonList.Add(_device.ResourceProvider.GetString("res_PSTSpeedSensorAlarm"));
                                        break;
                                    case 14:
                                        FailureReasonList.Add(_device.ResourceProvider.GetString("res_PSTK1ContactorAlarm"));
                                        break;
                                    case 15:
                                        FailureReasonList.Add(_device.ResourceProvider.GetString("res_PSTK2ContactorAlarm"));
                                        break;
                                }
                            }
                        }

                        // When bits were decoded but none mapped to an alarm, an unknown entry is
                        // added so the failure list made visible by the tick is not empty.
                        if (FailureReasonList.Count() == 0)
                        {
                            FailureReasonList.Add(_device.ResourceProvider.GetString("res_Unknown"));
                        }
                    }

                    
                }
                else
                {
                    // Covers both a failed read and a read that returned no value; the list is
                    // left as it was.
                    Log.Error(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                            "Failed to read PST Reset Condition.");
                }
            }
            catch (Exception exception)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Exception raised while Reading values from actuator for Last PST reset conditions", exception);
            }
        }

        #endregion ReadPSTFailureReasonForHART

        #region Cancel

        /// <summary>
        /// The upload flag is set only for a "PST_Normal" run whose last read command state is
        /// no-command and whose last recorded in-progress value is at least 50. Example: a run
        /// stopped at 60% leaves ProgressBarValuePrevious at 60, so closing sets the flag, while
        /// one stopped at 40% does not. A run that reached 100 qualifies too whenever the last
        /// in-progress value recorded before 100 was 50 or more.
        /// </summary>
        public override void Cancel(object parameter)
        {
            if (_pstType.Equals("PST_Normal"))
            {
                if (PSTCommandStatus != null && PSTCommandStatus.Equals(_device.ResourceProvider.GetString("res_NoPSTCommand")))
                {
                    if (ProgressBarValuePrevious >= 50)
                    {
                        _uploadCurveFlag = true;
                    }
                }
            }
            CloseView();
        }

        #endregion Cancel

        #region CloseView

        /// <summary>
        /// Stops the timer before raising Close so no further tick reads the device once the owner
        /// handles the close; Close is raised only when it has subscribers.
        /// </summary>
        private void CloseView()
        {
            if (_dispatcherTimer != null && _dispatcherTimer.IsEnabled)
            {
                _dispatcherTimer.Stop();
            }

            if (Close != null)
            {
                Close();
            }
        }

        #endregion CloseView


        #region GetUploadCurveFlag

        /// <summary>
        /// Returns false unless Cancel set the flag during this view's lifetime; the owner reads it
        /// after Close to learn whether to upload the curve.
        /// </summary>
        public bool GetUploadCurveFlag()
        {
            return _uploadCurveFlag;
        }

        #endregion GetUploadCurveFlag
    }
}
