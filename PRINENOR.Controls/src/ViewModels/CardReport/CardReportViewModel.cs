/*
 * Builds the set of card reports for a connected device and moves each one to and from a fixed
 * 64-byte device record. The constructor fills CardReportList with five cards plus a sixth bus
 * card unless the device's protocol and software revision exclude it. ReadCardsReport first calls
 * EnableDisableCards, which queries the device and sets IsReportInfoEditable on the bus, bus 2,
 * 4-20 mA and EFS cards. Only cards left editable are then read on a BackgroundWorker behind a
 * modal progress window, or written back by WriteCardsReport. The software revision also decides
 * whether bytes 22 to 31 hold hardware and firmware revisions or belong to the free text.
 */
namespace PRINENOR.Controls.ViewModels.CardReport
{
    using System;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using DPI;
    using DPI.Common;
    using DPI.Data;
    using DPI.DeviceTypes;
    using DPI.DeviceTypes.Actuators;
    using DPI.Localization;
    using DPI.UI;
    using Microsoft.Practices.Composite.Events;
    using Microsoft.Practices.Composite.Presentation.Commands;
    using DPI.Network;
    using System.ComponentModel;
    using System.Reflection;
    using System.Threading;

    /// <summary>
    /// Card Report ViewModel
    /// </summary>
    public class CardReportViewModel : BaseViewModel
    {
        #region Private Fields

        /// <summary>
        /// Device
        /// </summary>
        private DeviceUI _deviceUI;

        /// <summary>
        /// Background worker for reading cards information
        /// </summary>
        private BackgroundWorker _workerThread;

        /// <summary>
        /// Processing Window
        /// </summary>
        private VAProgressWindow _progressWindow;
        #endregion

        #region Public Events

        /// <summary>
        /// Close event
        /// </summary>
        public new event BaseViewModel.OnClosedDelegate Close;
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets close command
        /// </summary>
        public DelegateCommand<object> CloseCommand { get; set; }

        /// <summary>
        /// Backing field for CardReportList; InitilizeCardReportCollection assigns it directly, so
        /// that first assignment raises no change notification.
        /// </summary>
        private ObservableCollection<CardReport> _cardReportList;

        public ObservableCollection<CardReport> CardReportList
        {
            get { return _cardReportList; }
            set
            {
                // Compares references, so a change is raised only when a different collection
                // instance is assigned, not when items inside it change.
                if (this._cardReportList != value)
                {
                    this._cardReportList = value;
                    OnPropertyChanged("CardReportList");
                }
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the CardReportViewModel class
        /// </summary>
        /// <param name="unityContainer">Unity container instance</param>
        /// <param name="eventAggregator">EventAggregator instance</param>
        /// <param name="device">Device reference</param>
        public CardReportViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, DeviceUI device)
            : base(unityContainer, eventAggregator, device.ResourceProvider)
        {
            // Kept for the lifetime of the view model; every read, write, identity check and
            // resource string below goes through this device.
            this._deviceUI = device;
            this._deviceUI.SetCommunicationStatus(BadStatusCheckV2.CommDisabled);
            this.CloseCommand = new DelegateCommand<object>(this.Cancel);
            this.HelpCommand = new DelegateCommand<object>(this.Help);
            // Must run after _deviceUI is set, because building the cards needs its resource
            // provider and identity.
            this.InitilizeCardReportCollection();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Initilizes Card Report collection
        /// </summary>
        private void InitilizeCardReportCollection()
        {
            // Five cards are always created, each pointing at the device variable that holds its
            // 64-byte record; all start editable until EnableDisableCards narrows them down.
            this._cardReportList = new ObservableCollection<CardReport>()
            {
                new CardReport(this._deviceUI.ResourceProvider)
                {
                    // The display name is localized here, while ReportFDAVariableName stays a
                    // fixed key used both for device access and for lookups in EnableDisableCards.
                    ReportName = _deviceUI.ResourceProvider.GetString("res_BaseCard"),
                    ReportFDAVariableName = "VA_BaseCardReport",
                    IsReportInfoEditable = true
                },
                new CardReport(this._deviceUI.ResourceProvider)
                {
                    ReportName = _deviceUI.ResourceProvider.GetString("res_FourToTwentyCard"),
                    ReportFDAVariableName = "VA_Four20mACardReport",
                    IsReportInfoEditable = true
                },
                new CardReport(this._deviceUI.ResourceProvider)
                {
                    ReportName = _deviceUI.ResourceProvider.GetString("res_TerminalBoardCard"),
                    ReportFDAVariableName = "VA_TerminalBoardCardReport",
                    IsReportInfoEditable = true
                },
                new CardReport(this._deviceUI.ResourceProvider)
                {
                    ReportName = _deviceUI.ResourceProvider.GetString("res_BusCard"),
                    ReportFDAVariableName = "VA_BusCardReport",
                    IsReportInfoEditable = true
                },
                new CardReport(this._deviceUI.ResourceProvider)
                {
                    ReportName = _deviceUI.ResourceProvider.GetString("res_EFS"),
                    ReportFDAVariableName = "VA_EFSCardReport",
                    IsReportInfoEditable = true
                },
            };

            //Bus 2 card is not offered for HART and Modbus 438 and 439 Firmware
            if (!((this._deviceUI.Identity.ProtocolType.Equals("HART") || this._deviceUI.Identity.ProtocolType.Equals("Modbus")) &&
                (this._deviceUI.Identity.SoftwareRevision.Equals(36866) ||
                this._deviceUI.Identity.SoftwareRevision.Equals(36867))))
            {
                // Added only when the device is neither HART nor Modbus on software revision 36866
                // or 36867, so for those devices the list holds five cards and EnableDisableCards
                // finds no bus 2 card.
                this._cardReportList.Add(new CardReport(this._deviceUI.ResourceProvider)
                {
                    ReportName = _deviceUI.ResourceProvider.GetString("res_Bus2Card"),
                    ReportFDAVariableName = "VA_Bus2CardReport",
                    IsReportInfoEditable = true
                });
            }
        }

        /// <summary>
        /// Is device in stop mode
        /// </summary>
        /// <param name="isDeviceConnected">Is device connected</param>
        /// <returns>Stop mode status</returns>
        public bool IsStopMode(out bool isDeviceConnected)
        {
            // Defaults to not stopped and connected; only a read with a bad status clears
            // isDeviceConnected.
            bool isStopMode = false;
            isDeviceConnected = true;
            ItemValueResult item = null;
            DiagnosticInfo diagInfo = null;
            Item requestItem = null;

            //For Hart and Modbus 438, 439
            if ((this._deviceUI.Identity.ProtocolType.Equals("HART") || this._deviceUI.Identity.ProtocolType.Equals("Modbus")) &&
                (this._deviceUI.Identity.SoftwareRevision.Equals(36866) ||
                this._deviceUI.Identity.SoftwareRevision.Equals(36867)))
            {
                // Devices matching the same protocol and revision test used for the bus 2 card
                // read a different mode-state variable and use a different stop value from all
                // other devices.
                requestItem = new Item("VA_XTEHartActuatorModeState");
                StatusCode res = this._deviceUI.Read(new OperationContext() { Priority = OperationPriority.TwoPass }, requestItem, out item, out diagInfo);

                // A good status with a null item or value falls through both branches, leaving the
                // result as not stopped and still connected.
                if (StatusCode.IsGood(res) && item != null && item.Value != null)
                {
                    // The value is wrapped as VA_{value}Mode before comparing, so a value of 2
                    // gives VA_2Mode and counts as stop mode; any other value does not.
                    if (string.Format("VA_{0}Mode", item.Value).Equals("VA_2Mode"))
                    {
                        isStopMode = true;
                    }
                }
                else if (!StatusCode.IsGood(res))
                {
                    isDeviceConnected = false;
                }
            }
            //For all other devices
            else
            {
                // All other protocol and revision combinations use this variable instead.
                requestItem = new Item("VA_XTERS232ActuatorModeState");
                StatusCode res = this._deviceUI.Read(new OperationContext() { Priority = OperationPriority.TwoPass }, requestItem, out item, out diagInfo);

                // A null item or value with a good status again leaves isStopMode false and
                // isDeviceConnected true.
                if (StatusCode.IsGood(res) && item != null && item.Value != null)
                {
                    // Here a value of Stop formats to VA_StopMode and marks stop mode.
                    if (string.Format("VA_{0}Mode", item.Value).Equals("VA_StopMode"))
                    {
                        isStopMode = true;
                    }
                }
                else if (!StatusCode.IsGood(res))
                {
                    isDeviceConnected = false;
                }
            }

            // Callers should check isDeviceConnected as well, because false here can mean either
            // not stopped or not readable.
            return isStopMode;
        }

        /// <summary>
        /// Read cards report
        /// </summary>
        public void ReadCardsReport()
        {
            //Reads report parameters when all cards present in device or else disables them
            if (this.EnableDisableCards())
            {
                // A new worker is created on each call and released again in
                // OnReadCardReportCompleted, so calls must not overlap.
                this._workerThread = new BackgroundWorker();
                this._workerThread.WorkerSupportsCancellation = true;
                this._workerThread.DoWork += this.OnReadCardReportParameters;
                this._workerThread.RunWorkerCompleted += this.OnReadCardReportCompleted;

                // Invoke runs the block synchronously on the UI thread, which is needed to create
                // and show the WPF progress window from any calling thread.
                Application.Current.Dispatcher.Invoke(new System.Action(() =>
                {
                    _progressWindow = new VAProgressWindow(UnityContainer);
                    _progressWindow.Information = this._deviceUI.ResourceProvider.GetString("res_ReadingCardReport");
                    // The worker is attached before it starts so the window can follow it from the
                    // beginning.
                    _progressWindow.AttachWorker(this._workerThread);
                    // The worker starts before ShowDialog because ShowDialog blocks until the
                    // window is closed, which OnReadCardReportCompleted does when the work ends.
                    this._workerThread.RunWorkerAsync();
                    _progressWindow.ShowDialog();
                }));
            }
            //Otherwise disable all controls
            else
            {
                // When the presence check ends with a bad status, no card is read and every card,
                // editable or not, shows the localized failure note with its own name filled in.
                foreach (CardReport report in this._cardReportList)
                {
                    report.NotesVisibility = Visibility.Visible;
                    report.Note = string.Format(this._deviceUI.ResourceProvider.GetString("res_CardReportFailureNote"), report.ReportName);
                }
            }
        }

        /// <summary>
        /// Read Card report parameters
        /// </summary>
        private void OnReadCardReportParameters(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread and handles cards in list order; each card is read on its
            // own, so one failure does not stop the rest.
            foreach (CardReport report in this._cardReportList)
            {
                object record = null;
                // Cards marked not editable by EnableDisableCards are never read; their note is
                // hidden instead.
                if (report.IsReportInfoEditable)
                {
                    // The record is expected as a 64-byte array; anything else fails the cast
                    // below and gives null.
                    StatusCode res = this._deviceUI.Read(report.ReportFDAVariableName, out record);
                    //set info as per protocol version

                    var recordData = record as byte[];

                    // A good read of any length other than 64 matches neither branch, so the
                    // card's fields and note stay as they were.
                    if (StatusCode.IsGood(res) && recordData != null && recordData.Length == 64)
                    {
                        // Each field is a fixed slice of ASCII bytes with null padding removed;
                        // bytes 10 and 11 are never read.
                        byte[] code = new byte[10];
                        Array.Copy(recordData, 0, code, 0, 10);
                        report.Code = System.Text.Encoding.ASCII.GetString(code).Replace("\0", string.Empty);

                        // For example, a week stored as the bytes of 0 and 7 at offsets 12 and 13
                        // becomes "07".
                        byte[] prodWeek = new byte[2];
                        Array.Copy(recordData, 12, prodWeek, 0, 2);
                        report.ProdWeek = System.Text.Encoding.ASCII.GetString(prodWeek).Replace("\0", string.Empty);

                        byte[] prodYear = new byte[2];
                        Array.Copy(recordData, 14, prodYear, 0, 2);
                        report.ProdYear = System.Text.Encoding.ASCII.GetString(prodYear).Replace("\0", string.Empty);

                        // The serial number takes offsets 16 to 21; everything after offset 21
                        // depends on the software revision below.
                        byte[] serialNumber = new byte[6];
                        Array.Copy(recordData, 16, serialNumber, 0, 6);
                        report.SerialNumber = System.Text.Encoding.ASCII.GetString(serialNumber).Replace("\0", string.Empty);

                        // For software revisions 36866, 36867, 36869 and 36871, bytes 22-26 are
                        // the hardware revision, 27-31 the firmware revision and 32-63 the text; 5
                        // + 5 + 32 = 42 bytes, the same span the other layout gives to text alone.
                        if (this._deviceUI.Identity.SoftwareRevision.Equals(36866) ||
                            this._deviceUI.Identity.SoftwareRevision.Equals(36867) ||
                            this._deviceUI.Identity.SoftwareRevision.Equals(36869) ||
                            this._deviceUI.Identity.SoftwareRevision.Equals(36871))
                        {
                            byte[] hardwareRevision = new byte[5];
                            Array.Copy(recordData, 22, hardwareRevision, 0, 5);
                            report.HardwareRev = System.Text.Encoding.ASCII.GetString(hardwareRevision).Replace("\0", string.Empty);

                            byte[] firmwareRevision = new byte[5];
                            Array.Copy(recordData, 27, firmwareRevision, 0, 5);
                            report.FirmwareRev = System.Text.Encoding.ASCII.GetString(firmwareRevision).Replace("\0", string.Empty);

                            byte[] textFirmwarePlus = new byte[32];
                            Array.Copy(recordData, 32, textFirmwarePlus, 0, 32);
                            report.Text = System.Text.Encoding.ASCII.GetString(textFirmwarePlus).Replace("\0", string.Empty);
                        }
                        else
                        {
                            // On other revisions the 42 bytes from offset 22 to 63 are all text,
                            // and the hardware and firmware fields are left unset.
                            byte[] textBytes = new byte[42];
                            Array.Copy(recordData, 22, textBytes, 0, 42);
                            report.Text = System.Text.Encoding.ASCII.GetString(textBytes).Replace("\0", string.Empty);
                        }

                        report.NotesVisibility = Visibility.Collapsed;
                    }
                    else if (!StatusCode.IsGood(res))
                    {
                        // A bad read shows the same failure note used when the presence check
                        // fails, with this card's name.
                        report.NotesVisibility = Visibility.Visible;
                        report.Note = string.Format(this._deviceUI.ResourceProvider.GetString("res_CardReportFailureNote"), report.ReportName);
                    }

                    // Called after every read, matching the constructor, so a failed read of one
                    // card leaves the same communication status as a good one before the next card
                    // is read.
                    this._deviceUI.SetCommunicationStatus(BadStatusCheckV2.CommDisabled);
                }
                else
                {
                    report.NotesVisibility = Visibility.Collapsed;
                }

                // Applied to every card, including ones that were skipped, so the revision fields
                // are shown only on revisions whose record layout contains them.
                if (this._deviceUI.Identity.SoftwareRevision.Equals(36866) ||
                                this._deviceUI.Identity.SoftwareRevision.Equals(36867) ||
                                this._deviceUI.Identity.SoftwareRevision.Equals(36869) ||
                                this._deviceUI.Identity.SoftwareRevision.Equals(36871))
                {
                    report.IsHarwareRevVisible = Visibility.Visible;
                    report.IsFirmwareRevVisible = Visibility.Visible;
                }
                else
                {
                    report.IsHarwareRevVisible = Visibility.Collapsed;
                    report.IsFirmwareRevVisible = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Operation when thread completes task
        /// </summary>
        /// <param name="sender">The object that invoked this event</param>
        /// <param name="e">Run work completed params</param>
        private void OnReadCardReportCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Exceptions thrown inside OnReadCardReportParameters arrive here as e.Error; they are
            // only logged, and the cards keep whatever was set before the throw.
            if (e.Error != null)
            {
                Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, e.Error.Message);
            }

            // The completion event has fired, so IsBusy is normally false; the handlers are
            // detached and the worker released so the next ReadCardsReport starts from a fresh
            // instance.
            if (this._workerThread != null)
            {
                if (this._workerThread.IsBusy)
                {
                    this._workerThread.CancelAsync();
                }

                this._workerThread.DoWork -= this.OnReadCardReportParameters;
                this._workerThread.RunWorkerCompleted -= this.OnReadCardReportCompleted;
                this._workerThread.Dispose();
                this._workerThread = null;
            }

            // Closing the window ends the ShowDialog call in ReadCardsReport, which lets that
            // method return.
            if (this._progressWindow != null)
            {
                this._progressWindow.CloseWindow();
                this._progressWindow.Dispose();
                this._progressWindow = null;
            }
        }

        /// <summary>
        /// Write Cards report
        /// </summary>
        public void WriteCardsReport()
        {
            // Holds the status of the last write made; if no card is editable it stays Bad and
            // neither message box is shown.
            StatusCode res = StatusCode.Bad;
            string failedCardName = string.Empty;
            try
            {
                byte[] recordData = null;
                // Only editable cards are written, in list order; a failed write is recorded and
                // the loop moves on to the next card.
                foreach (CardReport report in this._cardReportList)
                {
                    if (report.IsReportInfoEditable)
                    {
                        // A fresh zeroed buffer per card, so unused bytes (10-11) and short values
                        // are padded with zeros, mirroring the null padding that the read removes.
                        recordData = new byte[64];
                        // ConvertStringToByteArray returns exactly the requested length, so each
                        // copy fills its slot; a value longer than its slot throws, the catch
                        // below logs it, and later cards are not written.
                        Array.Copy(this.ConvertStringToByteArray(report.Code, 10), 0, recordData, 0, 10);
                        Array.Copy(this.ConvertStringToByteArray(report.ProdWeek, 2), 0, recordData, 12, 2);
                        Array.Copy(this.ConvertStringToByteArray(report.ProdYear, 2), 0, recordData, 14, 2);
                        Array.Copy(this.ConvertStringToByteArray(report.SerialNumber, 6), 0, recordData, 16, 6);

                        // Uses the same revision test as the read path so the record is laid out
                        // the way OnReadCardReportParameters will parse it.
                        if (this._deviceUI.Identity.SoftwareRevision.Equals(36866) ||
                                this._deviceUI.Identity.SoftwareRevision.Equals(36867) ||
                                this._deviceUI.Identity.SoftwareRevision.Equals(36869) ||
                                this._deviceUI.Identity.SoftwareRevision.Equals(36871))
                        {
                            Array.Copy(this.ConvertStringToByteArray(report.HardwareRev, 5), 0, recordData, 22, 5);
                            Array.Copy(this.ConvertStringToByteArray(report.FirmwareRev, 5), 0, recordData, 27, 5);
                            Array.Copy(this.ConvertStringToByteArray(report.Text, 32), 0, recordData, 32, 32);
                        }
                        else
                        {
                            Array.Copy(this.ConvertStringToByteArray(report.Text, 42), 0, recordData, 22, 42);
                        }

                        // The whole 64-byte record is written in one call to the card's own device
                        // variable.
                        res = this._deviceUI.Write(report.ReportFDAVariableName, recordData);
                        if (!StatusCode.IsGood(res))
                        {
                            // Builds a comma-separated list of failed card names; for example,
                            // failures on two cards give "Name1, Name2" for the error message.
                            if (!string.IsNullOrEmpty(failedCardName))
                            {
                                failedCardName = failedCardName + ", " + report.ReportName;
                            }
                            else
                            {
                                failedCardName += report.ReportName;
                            }
                        }

                        // Called after each write, whatever its result, as on the read path.
                        this._deviceUI.SetCommunicationStatus(BadStatusCheckV2.CommDisabled);
                    }
                }

                // Any failure takes priority over success, so a single error message lists every
                // failed card even if the last write succeeded.
                if (!string.IsNullOrEmpty(failedCardName))
                {
                    VAMessageBox.Show(this._deviceUI.ResourceProvider, string.Format(this._deviceUI.ResourceProvider.GetString("res_FailedToWriteCardReport"), failedCardName),
                    CommonStringID.res_ApplicationTitle, MessageIcon.ErrorIcon, true);
                }
                else if (StatusCode.IsGood(res))
                {
                    VAMessageBox.Show(this._deviceUI.ResourceProvider, string.Format(this._deviceUI.ResourceProvider.GetString("res_CardReportWriteSuccessful"), failedCardName), CommonStringID.res_ApplicationTitle, MessageIcon.InformationIcon, true);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred while writing Card report parameters", ex);
            }
        }

        /// <summary>
        /// Convert String To ByteArray
        /// </summary>
        /// <param name="value">value which needs convertion</param>
        /// <param name="length">Length to be array</param>
        /// <returns>Byte array</returns>
        private byte[] ConvertStringToByteArray(string value, int length)
        {
            // A null or empty value gives an all-zero array of the requested length, for example
            // 10 zero bytes for an empty code.
            if (string.IsNullOrEmpty(Convert.ToString(value)))
            {
                return new byte[length];
            }
            else
            {
                // Each char is cast straight to a byte, so only its low 8 bits are kept;
                // characters beyond ASCII do not round-trip through the ASCII decoding used on
                // read.
                Char[] characters = Convert.ToString(value).ToCharArray();
                byte[] finalValue = new byte[length];

                // The loop runs over the string's length, not the buffer's, so a string longer
                // than length throws IndexOutOfRangeException, and a shorter one leaves the rest
                // as zeros.
                for (int i = 0; i < characters.Length; i++)
                {
                    finalValue[i] = (byte)characters[i];
                }

                return finalValue;
            }
        }

        /// <summary>
        /// Enables and disables cards
        /// </summary>
        /// <returns>Is Report can be read or not</returns>
        public bool EnableDisableCards()
        {
            // Reads device state to decide which optional cards are present; the return value is
            // the status of the last read made, not of all reads taken together.
            object isBusCardPresent = null;
            object on4To20Card = null;
            object efsCardPresent = null;
            StatusCode res = StatusCode.Bad;
            try
            {
                // Cards are found by their fixed variable names; a card missing from the list,
                // such as bus 2 on some devices, simply gives null.
                var busCard = this._cardReportList.FirstOrDefault(x => x.ReportFDAVariableName.Equals("VA_BusCardReport"));
                var bus2Card = this._cardReportList.FirstOrDefault(x => x.ReportFDAVariableName.Equals("VA_Bus2CardReport"));
                var card4To20 = this._cardReportList.FirstOrDefault(x => x.ReportFDAVariableName.Equals("VA_Four20mACardReport"));
                var efsCard = this._cardReportList.FirstOrDefault(x => x.ReportFDAVariableName.Equals("VA_EFSCardReport"));

                // With none of the optional cards in the list nothing is read, and reading is
                // allowed.
                if (busCard == null && bus2Card == null && card4To20 == null && efsCard == null)
                {
                    return true;
                }

                // Both bus cards must be in the list for the hardware configuration read; if bus 2
                // is absent, the first bus card keeps its current editability.
                if (busCard != null && bus2Card != null)
                {
                    // The status is not checked here; only whether the returned value parses as an
                    // int decides the outcome, and a value that does not parse leaves both cards
                    // unchanged.
                    res = this._deviceUI.Read("VA_HardwareConfiguration", out isBusCardPresent);
                    int hardwareConfiguration;

                    //VA_HardwareConfiguration
                    //- Contains 0 if Card is not present
                    //- Contains the hardware configuration code if Card is present

                    if (int.TryParse(Convert.ToString(isBusCardPresent, CultureInfo.InvariantCulture), out hardwareConfiguration))
                    {
                        //When Card is not present
                        if (hardwareConfiguration == 0)
                        {
                            // A configuration of 0 disables both bus cards so they are skipped by
                            // the read and write loops.
                            busCard.IsReportInfoEditable = false;
                            bus2Card.IsReportInfoEditable = false;
                        }
                        //When Card is  present
                        else
                        {
                            // Any nonzero configuration enables the first bus card; only 11 also
                            // enables bus 2, so for example a value of 5 gives one bus card.
                            busCard.IsReportInfoEditable = true;

                            //if hardware configuration code is 11 then Bus2card is present or else only busCard is present
                            if (hardwareConfiguration == 11)
                            {
                                bus2Card.IsReportInfoEditable = true;
                            }
                            else
                            {
                                bus2Card.IsReportInfoEditable = false;
                            }
                        }
                    }
                }

                if (card4To20 != null)
                {
                    // The value must parse as the boolean true; a bad status, a null value or text
                    // that is not a boolean all disable the 4-20 mA card.
                    res = this._deviceUI.Read("VA_4To20mACard", out on4To20Card);
                    bool is4To20CardPresent = false;

                    if (StatusCode.IsGood(res) && on4To20Card != null &&
                        bool.TryParse(Convert.ToString(on4To20Card, CultureInfo.InvariantCulture), out is4To20CardPresent) &&
                        is4To20CardPresent)
                    {
                        card4To20.IsReportInfoEditable = true;
                    }
                    else
                    {
                        card4To20.IsReportInfoEditable = false;
                    }
                }

                if (efsCard != null)
                {
                    // The EFS card is enabled only when the software type parses as the integer 3;
                    // any other value, a bad status or a null value disables it.
                    res = this._deviceUI.Read("VA_SoftwareType", out efsCardPresent);
                    int protocol;

                    if (StatusCode.IsGood(res) && efsCardPresent != null &&
                        int.TryParse(Convert.ToString(efsCardPresent, CultureInfo.InvariantCulture), out protocol) &&
                        protocol == 0x03)
                    {
                        efsCard.IsReportInfoEditable = true;
                    }
                    else
                    {
                        efsCard.IsReportInfoEditable = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception is logged and the method still returns based on the status of the
                // last read that finished before it.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred while reading Card report parameters", ex);
            }

            return StatusCode.IsGood(res);
        }
        #endregion

        #region Command Handlers

        /// <summary>
        /// Handles cancel command
        /// </summary>
        /// <param name="parameter">Parameter which is passed during execution</param>
        public override void Cancel(object parameter)
        {
            // The view is closed before this object is disposed, so Close handlers run while the
            // view model is still intact.
            this.CloseView();
            this.Dispose(true);
        }
        #endregion
        #region Events

        /// <summary>
        /// Handle close event and close edit screen
        /// </summary>
        private void CloseView()
        {
            // Close is declared with new, so only handlers attached through a CardReportViewModel
            // reference are raised here; with no subscribers nothing happens.
            if (this.Close != null)
            {
                this.Close();
            }
        }
        #endregion
    }
}
