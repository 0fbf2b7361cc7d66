/*
 * Runs a queue of read and write jobs that move program images between files and a connected
 * device, and shows progress, status logs and results in the bound view. The UI builds the job
 * list through AddDetailsToFileList and RemoveItemFromFileList. StartReadOrWriteFirmware then
 * starts a BackgroundWorker whose OnDoWork passes each job to ReadFirmwareData or
 * WriteFirmwareData, which move data in 128-byte blocks. Those methods report
 * FirmwareProgressDetails that OnWorkProgress turns into bar value, color, text and timestamped
 * log lines on the UI thread. When every job succeeds and one of them writes Firmware, a check, a
 * licensing-state write and a transfer command follow in that order before OnWorkCompleted shows
 * the outcome. The per-job methods call ReportProgress on the shared workerThread field, so they
 * work only while a run started by StartReadOrWriteFirmware is active.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Media;
using DPI;
using DPI.Common;
using DPI.Data;
using DPI.Localization;
using DPI.Network;
using DPI.UI;
using DPI.Windows;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using PRINENOR.Controls.Events;

namespace PRINENOR.Controls.ViewModels.XTERS232FirmwareUpgrade
{
    public class XTERS232FirmwareUpgradeViewModel : BaseViewModel
    {
        #region Constants for Program memory allocation
        /// <summary>
        /// Number of bytes ReadFirmwareData requests for each program. Each is a multiple of 128,
        /// so the block loop covers it exactly; for example 2048 / 128 gives 16 reads. Writes do
        /// not use these values: they send the whole length of the chosen file.
        /// </summary>
        public const int BYTES_KERNEL_PROGRAM = 2048;
        public const int BYTES_ERASE_PROGRAM = 1024;
        public const int BYTES_UPDATE_PROGRAM = 2048;
        public const int BYTES_FIRMWARE_PROGRAM = 262144;
        public const int BYTES_LANGUAGE = 96256;
        #endregion

        #region Declaration Section

        /// <summary>
        /// Created anew for each run in StartReadOrWriteFirmware and shared with the read, write,
        /// check and transfer helpers, which report progress through it. ClearWorkerThread sets it
        /// back to null after a successful run.
        /// </summary>
        private BackgroundWorker workerThread;
        /// <summary>
        /// Starts true and is set false by CloseView just before the close event is raised.
        /// </summary>
        private bool _IsShowDialog = true;

        /// <summary>
        /// Every device read and write in this class goes through this object. It is cast to
        /// DeviceUI in several places, so it must hold a DeviceUI, as the constructor assigns.
        /// </summary>
        private IDevice _Device;
        /// <summary>
        /// Queued jobs, run in list order. AddDetailsToFileList allows at most one entry for each
        /// program and operation pair.
        /// </summary>
        private ObservableCollection<ProgramFilesData> _ProgramFileList;
        /// <summary>
        /// Choices offered to the view. "Language" has no case in ReadFirmwareData, so a Language
        /// Read job returns false from its default branch and stops the run.
        /// </summary>
        private List<string> _ProgramList;
        private List<string> _OperationList;

        /// <summary>
        /// Appended to from two places: OnWorkProgress, which runs on the UI thread, and ShowLog,
        /// which UpdateEvent calls through the dispatcher.
        /// </summary>
        private ObservableCollection<string> _StatusLogs;
        private SolidColorBrush _PrograssBarColor = Brushes.LimeGreen;
        private int _ProgressBarValue = 0;
        private string _ProgressText = string.Empty;
        private bool _IsControlEnable = true;

        private string _CurrentBaseBoardVersionString = string.Empty;
        private string _CurrentPICVersionString = string.Empty;

        #endregion

        #region Properties

        public IDevice DeviceObject { get; set; }

        /// <summary>
        /// Raised by CloseView with no arguments. Nothing happens if no handler is attached.
        /// </summary>
        public event OnClosedDelegate close;//Implement this for CloseView event

        public bool IsShowDialog
        {
            get { return _IsShowDialog; }
            set { _IsShowDialog = value; }
        }

        public IResourceProvider _ResourceProvider { get; set; }

        public IDevice Device
        {
            get { return _Device; }
            set { _Device = value; }
        }

        public DelegateCommand<Object> CloseCommand { get; set; }

        public ObservableCollection<ProgramFilesData> ProgramFileList
        {
            get { return _ProgramFileList; }
            set { _ProgramFileList = value; }
        }

        public List<string> DefaultProgramFileList { get; set; }

        public List<string> ProgramList
        {
            get { return _ProgramList; }
            set { _ProgramList = value; }
        }

        public List<string> OperationList
        {
            get { return _OperationList; }
            set { _OperationList = value; }
        }

        public ObservableCollection<string> StatusLogs
        {
            get { return _StatusLogs; }
            set
            {
                _StatusLogs = value;
                OnPropertyChanged("StatusLogs");
            }
        }

        public SolidColorBrush PrograssBarColor
        {
            get { return _PrograssBarColor; }
            set
            {
                _PrograssBarColor = value;
                OnPropertyChanged("PrograssBarColor");
            }
        }

        public int ProgressBarValue
        {
            get { return _ProgressBarValue; }
            set
            {
                _ProgressBarValue = value;
                OnPropertyChanged("ProgressBarValue");
            }
        }

        /// <summary>
        /// Unlike the other setters here, this one raises PropertyChanged only when the new text
        /// differs from the current text.
        /// </summary>
        public string ProgressText
        {
            get { return _ProgressText; }
            set
            {
                if (_ProgressText != value)
                {
                    _ProgressText = value;
                    OnPropertyChanged("ProgressText");
                }
            }
        }

        public bool IsControlEnable
        {
            get { return _IsControlEnable; }
            set
            {
                _IsControlEnable = value;
                OnPropertyChanged("IsControlEnable");
            }
        }

        public string CurrentBaseBoardVersionString
        {
            get { return _CurrentBaseBoardVersionString; }
            set
            {
                _CurrentBaseBoardVersionString = value;
                OnPropertyChanged("CurrentBaseBoardVersionString");
            }
        }

        public string CurrentPICVersionString
        {
            get { return _CurrentPICVersionString; }
            set
            {
                _CurrentPICVersionString = value;
                OnPropertyChanged("CurrentPICVersionString");
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Returns early when any argument, or the device's own resource provider, is null. In that
        /// case the lists, the collections and the commands stay unset. The resource provider used
        /// afterwards is the device's, not the one passed to the base constructor.
        /// </summary>
        public XTERS232FirmwareUpgradeViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, DeviceUI device)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            if (unityContainer == null || eventAggregator == null || resourceProvider == null || device == null)
                return;

            _Device = device;
            _Device.SetCommunicationStatus(0);
            _ResourceProvider = _Device.ResourceProvider;
            if (_ResourceProvider == null)
                return;

            // The subscription lets the log event that ReadCurrentVersions publishes come back
            // through UpdateEvent into the status log.
            if (_UpdateControlEvent != null)
                _UpdateControlEvent.Subscribe(UpdateEvent);

            _ProgramFileList = new ObservableCollection<ProgramFilesData>();
            _StatusLogs = new ObservableCollection<string>();
            // These exact, case-sensitive strings, and those in ProgramList, are matched by the
            // switch statements in ReadFirmwareData and WriteFirmwareData.
            DefaultProgramFileList = new List<string> { "Kernel", "Erase", "Update" };
            _ProgramList = new List<string> { "Firmware", "Language" };
            // OnDoWork treats only the exact string "Read" as a read. Any other operation value
            // goes to the write branch.
            _OperationList = new List<string> { "Read", "Write" };

            CloseCommand = new DelegateCommand<Object>(Cancel);
            HelpCommand = new DelegateCommand<object>(Help);
        }

        #endregion
                
        #region Command Methods

        /// <summary>
        /// Raises the close event before disposing, so close handlers still see a live view model.
        /// </summary>
        public override void Cancel(object parameter)
        {
            CloseView();
            Dispose(true);
        }

        #endregion

        #region Private Methods

        private void CloseView()
        {
            IsShowDialog = false;
            if (close != null)
                close();
        }

        /// <summary>
        /// Reads the actuator mode state at priority 1. The method returns true only when that
        /// value, formatted into "VA_{0}Mode", gives "VA_StopMode". isDeviceConnected turns false
        /// only when the read status is not good. A good read with a null value counts as connected
        /// but not in stop mode.
        /// </summary>
        public bool IsStopMode(out bool isDeviceConnected)
        {
            bool retVal = false;
            isDeviceConnected = true;
            ItemValueResult itemValue;
            DiagnosticInfo diagnosticInfo;

            //Check whether it is connected.
            var itemTobeRead = new DPI.Data.Item("VA_XTERS232ActuatorModeState");
            var result = _Device.Read(new DPI.Common.OperationContext() { Priority = 1 }, itemTobeRead, out itemValue, out diagnosticInfo);

            if (StatusCode.IsGood(result) && itemValue != null && itemValue.Value != null)
            {
                // For example, a value of "Stop" gives "VA_StopMode" and yields true. A value of
                // "Run" gives "VA_RunMode" and yields false. The comparison is case-sensitive.
                if (string.Format("VA_{0}Mode", itemValue.Value).Equals("VA_StopMode"))
                    retVal = true;
            }
            else if (!StatusCode.IsGood(result))
            {
                isDeviceConnected = false;
            }

            return retVal;
        }

        /// <summary>
        /// To check whether Upload New FirmWare enable is enabled.
        /// </summary>
        /// <returns></returns>
        public bool IsUploadNewFirmwareEnable()
        {
            ItemValueResult itemValue;
            DiagnosticInfo diagnosticInfo;

            var itemTobeRead = new DPI.Data.Item("VA_UploadNewFirmware");
            var result = _Device.Read(new DPI.Common.OperationContext() { Priority = 1 }, itemTobeRead, out itemValue, out diagnosticInfo);

            // Convert.ToBoolean accepts booleans, numbers and "True"/"False" strings, and it
            // throws for text it cannot parse. A failed read or a null value yields false.
            if (StatusCode.IsGood(result) && itemValue != null && itemValue.Value != null)
            {
                return Convert.ToBoolean(itemValue.Value);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// This method is to start the thread to read/write firmware at the background.
        /// This thread will read/write the files in the ProgramFileList one by one.
        /// </summary>
        public void StartReadOrWriteFirmware()
        {
            ((DeviceUI)_Device).IsDataMonitoring = true;
            // Controls are disabled before the list is checked. They are enabled again either in
            // the else branch below or in the finally block of OnWorkCompleted.
            IsControlEnable = false;

            if (ProgramFileList.Count > 0)
            {
                // WorkerReportsProgress must be true, because every helper calls ReportProgress,
                // which throws otherwise. ProgressChanged and RunWorkerCompleted are raised on the
                // thread that called RunWorkerAsync, here the UI thread, so the bound properties
                // are updated there.
                workerThread = new BackgroundWorker();
                workerThread.WorkerReportsProgress = true;
                workerThread.WorkerSupportsCancellation = true;
                workerThread.DoWork += OnDoWork;
                workerThread.ProgressChanged += OnWorkProgress;
                workerThread.RunWorkerCompleted += OnWorkCompleted;
                workerThread.RunWorkerAsync();
            }
            else
            {
                IsControlEnable = true;
            }
        }

        private void OnDoWork(object sender, DoWorkEventArgs e)
        {
            bool commandStatus = false;

            // Jobs run in list order. The first failed job stops the loop and leaves
            // commandStatus false, so later jobs cannot hide it.
            foreach (ProgramFilesData programFile in ProgramFileList)
            {
                // Equals is an ordinal, case-sensitive comparison, so "read" would be handled as a
                // write.
                if (programFile.Operation.Equals("Read"))
                {
                    if (ReadFirmwareData(programFile.Program, programFile.Operation, programFile.FilePath))
                        commandStatus = true;
                    else
                    {
                        commandStatus = false;
                        break;
                    }
                }
                else
                {
                    if (WriteFirmwareData(programFile.Program, programFile.Operation, programFile.FilePath))
                        commandStatus = true;
                    else
                    {
                        commandStatus = false;
                        break;
                    }
                }
            }

            // The follow-up sequence runs only when every job succeeded and at least one job is a
            // Firmware Write. The steps go in a fixed order: WriteCheckFirmware, then the
            // VA_SetToManufacturer write, then WriteTransferFirmware. If any step fails, the later
            // steps are skipped and the result is false.
            if (commandStatus)
            {
                //Check if Firmware file is written
                if (ProgramFileList.Where(ProgramFile => ProgramFile.Program.Equals("Firmware") && ProgramFile.Operation.Equals("Write")).Count() > 0)
                {
                    //Check the written firmware
                    if (WriteCheckFirmware())
                    {
                        //Set the Licensing state to manufacurer
                        if (StatusCode.IsGood(_Device?.Write("VA_SetToManufacturer", (object)true)))
                        {
                            //transfer the firmware
                            if (WriteTransferFirmware())
                                e.Result = true;
                            else
                                e.Result = false;
                        }
                        else
                            e.Result = false;
                    }
                    else
                        e.Result = false;
                    // Returning here keeps the sequence result from being overwritten at the end
                    // of the method.
                    return;
                }
            }

            // Reached when a job failed, or when no Firmware Write job was queued; the job loop's
            // status is then the result.
            e.Result = commandStatus;
        }

        /// <summary>
        /// Runs on the UI thread. A details object with ProgressText "37" shows "37%". Per-block
        /// reports carry an empty status, so only the start, completed and failed messages are
        /// added to the log.
        /// </summary>
        private void OnWorkProgress(object sender, ProgressChangedEventArgs e)
        {
            if (e != null)
            {
                ProgressBarValue = e.ProgressPercentage;
                if (e.UserState != null)
                {
                    FirmwareProgressDetails progressDetails = e.UserState as FirmwareProgressDetails;
                    if (progressDetails != null)
                    {
                        ProgressText = string.Format("{0}%", progressDetails.ProgressText);
                        PrograssBarColor = progressDetails.ProgressForeGroundColor;

                        if (!string.IsNullOrEmpty(progressDetails.ProgressStatus))
                            StatusLogs.Add(DateTime.Now.ToString("dd-MMM-yyyy h:mm:ss tt") + ": " + progressDetails.ProgressStatus);
                    }
                }
                else
                {
                    // Used only when ReportProgress is called without user state. The text is then
                    // built from the bar value.
                    ProgressText = string.Format("{0}%", ProgressBarValue);
                }
            }
        }

        private void OnWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Error != null)
                {
                    // An exception escaping DoWork, such as a missing file in WriteFirmwareData,
                    // ends here. The result is a full red bar with "0%" and the failure key added
                    // to the log.
                    ProgressBarValue = 100;
                    ProgressText = string.Format("{0}%", 0);
                    PrograssBarColor = Brushes.Red;

                    StatusLogs.Add("res_FWDReadWriteOperationFailed");
                }

                // Reading e.Result rethrows when e.Error is set, so it is only read when there
                // is no error. The finally block re-enables the controls in either case.
                if (e.Error == null && e.Result != null)
                {
                    if ((bool)e.Result)
                    {
                        // On success the worker's handlers are detached and it is disposed before
                        // the message box is shown.
                        ClearWorkerThread();

                        // The message depends on whether the queue held a Firmware Write job,
                        // which means the check and transfer sequence also passed.
                        if (ProgramFileList != null && ProgramFileList.Where(ProgramFile => ProgramFile.Program.Equals("Firmware") && ProgramFile.Operation.Equals("Write")).Count() > 0)
                        {
                            VAMessageBox.Show(_ResourceProvider, "res_FWDWriteOperationPassed", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                        }
                        else
                        {
                            VAMessageBox.Show(_ResourceProvider, "res_FWDReadWriteOperationPassed", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                        }
                    }
                    else
                    {
                        VAMessageBox.Show(_ResourceProvider, "res_FWDReadWriteOperationFailed", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    }
                }
            }
            finally
            {
                ((DeviceUI)_Device).IsDataMonitoring = false;
                // This runs on every outcome, including an error, so the view becomes usable again
                // after each run.
                IsControlEnable = true;
                Thread.Sleep(2000);
            }
        }

        /// <summary>
        /// CancelAsync only sets CancellationPending on the worker. The handlers are then detached
        /// and the worker is disposed, and the field is set to null, so the next run builds a fresh
        /// worker.
        /// </summary>
        private void ClearWorkerThread()
        {
            if (workerThread != null)
            {
                if (workerThread != null)
                {
                    if (workerThread.IsBusy)
                    {
                        workerThread.CancelAsync();
                    }
                    workerThread.DoWork -= OnDoWork;
                    workerThread.ProgressChanged -= OnWorkProgress;
                    workerThread.RunWorkerCompleted -= OnWorkCompleted;
                    workerThread.Dispose();
                    workerThread = null;
                }
            }
        }

        /// <summary>
        /// Writes 0 to the check item with a 5000 ms special delay. On success it reports a full
        /// green bar and the completed message. A failure status or an exception reports a full red
        /// bar with "0" text and the failure message, and then returns false.
        /// </summary>
        private bool WriteCheckFirmware()
        {
            bool retVal = false;
            string progressStatus = _ResourceProvider.GetString("res_CheckFirmwareWriteFailed");


            try
            {
                ItemResultCollection itemResult = null;
                DiagnosticInfoCollection diagnosticDetails = null;

                #region Firmware Write needs extra time delay (5000 mSec)
                var result = _Device.Write(new OperationContext() { SpecialRequiredDelay = 5000 },
                    new ItemValueCollection { new ItemValue { Name = "VA_CheckFirmware", Value = 0 } }, out itemResult, out diagnosticDetails);
                #endregion

                // Success means the code equals StatusCode.Good.Code exactly, rather than passing
                // a StatusCode.IsGood test.
                if (result.Code.Equals(StatusCode.Good.Code))
                {
                    progressStatus = _ResourceProvider.GetString("res_CheckFirmwareWriteCompleted");
                    workerThread.ReportProgress(100, LogFirmwareProgress(100, Convert.ToString(100), Brushes.LimeGreen, progressStatus));
                    return true;
                }

                workerThread.ReportProgress(100, LogFirmwareProgress(100, Convert.ToString(0), Brushes.Red, progressStatus));

            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, ex.Message, ex);
                workerThread.ReportProgress(100, LogFirmwareProgress(100, Convert.ToString(0), Brushes.Red, progressStatus));
            }

            return retVal;
        }

        /// <summary>
        /// Follows the same pattern as WriteCheckFirmware but writes a fixed byte array to the
        /// transfer item. It runs only after the check write and the manufacturer-state write have
        /// succeeded.
        /// </summary>
        private bool WriteTransferFirmware()
        {
            bool retVal = false;
            string progressStatus = _ResourceProvider.GetString("res_TransferFirmwareWriteFailed");

            try
            {
                ItemResultCollection itemResult = null;
                DiagnosticInfoCollection diagnosticDetails = null;

                // These eight bytes are sent as the item value exactly as they appear here.
                var TransferFirmware = new byte[] { 0x49, 0xB6, 0x43, 0xBC, 0x4F, 0xB0, 0x4E, 0xB1 };
                #region Firmware Write needs extra time delay (5000 mSec)
                var result = _Device.Write(new OperationContext() { SpecialRequiredDelay = 5000 },
                    new ItemValueCollection { new ItemValue { Name = "VA_TransferFirmware", Value = TransferFirmware } }, out itemResult, out diagnosticDetails);
                #endregion

                if (result.Code.Equals(StatusCode.Good.Code))
                {
                    progressStatus = _ResourceProvider.GetString("res_TransferFirmwareWriteCompleted");
                    workerThread.ReportProgress(100, LogFirmwareProgress(100, Convert.ToString(100), Brushes.LimeGreen, progressStatus));
                    return true;
                }

                workerThread.ReportProgress(100, LogFirmwareProgress(100, Convert.ToString(0), Brushes.Red, progressStatus));

            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, ex.Message, ex);
                workerThread.ReportProgress(100, LogFirmwareProgress(100, Convert.ToString(0), Brushes.Red, progressStatus));
            }

            return retVal;
        }

        /// <summary>
        /// This method reads the firmware file from the device and saves it to the file path provided.
        /// This method is executed in the background worker thread.
        /// </summary>
        /// <param name="ProgramName"></param>
        /// <param name="OperationName"></param>
        /// <param name="FilePath"></param>
        /// <returns></returns>
        private bool ReadFirmwareData(string ProgramName, string OperationName, string FilePath)
        {
            bool retVal = false;

            ItemCollection itemCollection = new ItemCollection();
            int BytesToRead = 0;
            string progressStatus = string.Empty;
            string readSuccessMessage = string.Empty;
            string readFailMessage = string.Empty;

            // The switch picks the item tag, the byte count and the localized messages. Unknown
            // names, including Language, return false before any progress is reported.
            switch (ProgramName)
            {
                case "Kernel":
                    itemCollection.Add(new Item { Name = "VA_KernelReadWrite" });
                    BytesToRead = BYTES_KERNEL_PROGRAM;
                    progressStatus = _ResourceProvider.GetString("res_KernelProgramReadStart");
                    readSuccessMessage = _ResourceProvider.GetString("res_KernelProgramReadCompleted");
                    readFailMessage = _ResourceProvider.GetString("res_KernelProgramReadFailed");
                    break;

                case "Erase":
                    itemCollection.Add(new Item { Name = "VA_EraseReadWrite" });
                    BytesToRead = BYTES_ERASE_PROGRAM;
                    progressStatus = _ResourceProvider.GetString("res_EraseProgramReadStart");
                    readSuccessMessage = _ResourceProvider.GetString("res_EraseProgramReadCompleted");
                    readFailMessage = _ResourceProvider.GetString("res_EraseProgramReadFailed");
                    break;

                case "Update":
                    itemCollection.Add(new Item { Name = "VA_UpdateReadWrite" });
                    BytesToRead = BYTES_UPDATE_PROGRAM;
                    progressStatus = _ResourceProvider.GetString("res_UpdateProgramReadStart");
                    readSuccessMessage = _ResourceProvider.GetString("res_UpdateProgramReadCompleted");
                    readFailMessage = _ResourceProvider.GetString("res_UpdateProgramReadFailed");
                    break;

                case "Firmware":
                    itemCollection.Add(new Item { Name = "VA_FirmwareReadWrite" });
                    BytesToRead = BYTES_FIRMWARE_PROGRAM;
                    progressStatus = _ResourceProvider.GetString("res_FirmwareProgramReadStart");
                    readSuccessMessage = _ResourceProvider.GetString("res_FirmwareProgramReadCompleted");
                    readFailMessage = _ResourceProvider.GetString("res_FirmwareProgramReadFailed");
                    break;

                default:
                    //No files are read other than the above.
                    return retVal;
            }

            workerThread.ReportProgress(0, LogFirmwareProgress(0, "0", Brushes.LimeGreen, progressStatus));

            using (MemoryStream memStream = new MemoryStream())
            {
                OperationContext txrxoption = new OperationContext();
                txrxoption.NumberOfRetry = 1;
                try
                {
                    ItemValueResultCollection readResult = new ItemValueResultCollection();
                    DiagnosticInfoCollection diagnostics = null;

                    // Gives the percentage added per 128-byte block. For Kernel this is 100 / 16 =
                    // 6.25, and the truncated progress reads 6, 12, 18, 25 and so on. For Firmware
                    // it is 100 / 2048 per block.
                    double timeToCompletetion = 100d / (BytesToRead / 128);
                    double percentageCompleted = 0;
                    int progressPercentage = 0;

                    // i is the byte offset, passed as the last argument of Read, so block n is
                    // requested at offset n * 128.
                    for (int i = 0; i < BytesToRead; i = i + 128)
                    {
                        var result = _Device.Read(new OperationContext(), itemCollection, out readResult, out diagnostics, i);
                        var readStatus = result.Code;
                        if (readStatus.Equals(StatusCode.Good.Code))
                        {
                            byte[] progData = readResult[0].Value != null ? readResult[0].Value as byte[] : null;
                            // Each response is copied starting at index 4, so the first four bytes
                            // are left out. The payload must therefore hold at least 132 bytes, or
                            // MemoryStream.Write throws and the catch below reports failure.
                            if (progData != null) memStream.Write(progData, 4, 128);

                            percentageCompleted = percentageCompleted + timeToCompletetion;
                            progressPercentage = Convert.ToInt32(Math.Truncate(percentageCompleted));
                            workerThread.ReportProgress(progressPercentage, LogFirmwareProgress(progressPercentage, Convert.ToString(progressPercentage), Brushes.LimeGreen, string.Empty));
                        }
                        else
                        {
                            // The first block that fails ends the read. The file is created only
                            // after the loop, so no output file is written in this case.
                            workerThread.ReportProgress(100, LogFirmwareProgress(100, Convert.ToString(0), Brushes.Red, readFailMessage));
                            return false;
                        }
                    }

                    // FileMode.Create replaces an existing file. The stream is rewound so that
                    // WriteTo copies every buffered block.
                    using (FileStream _FileStream = new FileStream(FilePath, FileMode.Create))
                    {
                        memStream.Seek(0, SeekOrigin.Begin);
                        memStream.WriteTo(_FileStream);
                        _FileStream.Close();

                        retVal = true;
                    }
                    workerThread.ReportProgress(100, LogFirmwareProgress(100, Convert.ToString(100), Brushes.LimeGreen, readSuccessMessage));

                }
                catch (Exception ex)
                {
                    // This catches block errors and file I/O errors alike. It logs them, shows a
                    // full red bar with the failure message, and returns false.
                    Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, ex.Message, ex);
                    workerThread.ReportProgress(100, LogFirmwareProgress(100, Convert.ToString(0), Brushes.Red, readFailMessage));
                }
                finally
                {
                    memStream.Close();
                }
            }
            return retVal;
        }

        /// <summary>
        /// This method writes to the device with the firmware file provided.
        /// This method is executed in the background worker thread.
        /// </summary>
        /// <param name="ProgramName"></param>
        /// <param name="OperationName"></param>
        /// <param name="FilePath"></param>
        /// <returns></returns>
        private bool WriteFirmwareData(string ProgramName, string OperationName, string FilePath)
        {
            // Starts true and is set false only by the exception path. A failed block returns
            // false directly.
            bool retVal = true;

            ItemResultCollection itemResult = null;
            DiagnosticInfoCollection diagnosticDetails = null;

            string tagToUse = string.Empty;
            string progressStatus = string.Empty;
            string writeSuccessMessage = string.Empty;
            string writeFailMessage = string.Empty;
            string fileEemptyMessage = string.Empty;

            switch (ProgramName)
            {
                case "Kernel":
                    tagToUse = "VA_KernelReadWrite";
                    progressStatus = _ResourceProvider.GetString("res_KernelProgramWriteStart");
                    writeSuccessMessage = _ResourceProvider.GetString("res_KernelProgramWriteCompleted");
                    writeFailMessage = _ResourceProvider.GetString("res_KernelProgramWriteFailed");
                    fileEemptyMessage = _ResourceProvider.GetString("res_KernelProgramFileEmpty");
                    break;

                case "Erase":
                    tagToUse = "VA_EraseReadWrite";
                    progressStatus = _ResourceProvider.GetString("res_EraseProgramWriteStart");
                    writeSuccessMessage = _ResourceProvider.GetString("res_EraseProgramWriteCompleted");
                    writeFailMessage = _ResourceProvider.GetString("res_EraseProgramWriteFailed");
                    fileEemptyMessage = _ResourceProvider.GetString("res_EraseProgramFileEmpty");
                    break;

                case "Update":
                    tagToUse = "VA_UpdateReadWrite";
                    progressStatus = _ResourceProvider.GetString("res_UpdateProgramWriteStart");
                    writeSuccessMessage = _ResourceProvider.GetString("res_UpdateProgramWriteCompleted");
                    writeFailMessage = _ResourceProvider.GetString("res_UpdateProgramWriteFailed");
                    fileEemptyMessage = _ResourceProvider.GetString("res_UpdateProgramFileEmpty");
                    break;

                case "Firmware":
                    tagToUse = "VA_FirmwareReadWrite";
                    progressStatus = _ResourceProvider.GetString("res_FirmwareProgramWriteStart");
                    writeSuccessMessage = _ResourceProvider.GetString("res_FirmwareProgramWriteCompleted");
                    writeFailMessage = _ResourceProvider.GetString("res_FirmwareProgramWriteFailed");
                    fileEemptyMessage = _ResourceProvider.GetString("res_FirmwareProgramFileEmpty");
                    break;

                case "Language":
                    tagToUse = "VA_LanguageWrite";
                    progressStatus = _ResourceProvider.GetString("res_LanguageWriteStart");
                    writeSuccessMessage = _ResourceProvider.GetString("res_LanguageWriteCompleted");
                    writeFailMessage = _ResourceProvider.GetString("res_LanguageWriteFailed");
                    fileEemptyMessage = _ResourceProvider.GetString("res_LanguageWriteFileEmpty");
                    break;

                default:
                    //No files are written other than the above.
                    return retVal;
            }

            workerThread.ReportProgress(0, LogFirmwareProgress(0, "0", Brushes.LimeGreen, progressStatus));

            // FileMode.Open throws when the file is missing. That happens outside the try below,
            // so the exception leaves DoWork and reaches OnWorkCompleted as e.Error.
            using (FileStream objFileStream = new FileStream(FilePath, FileMode.Open))
            {
                //Create the byte array to read the data from file stream
                byte[] programBytes = new byte[objFileStream.Length];
                // A zero-length file skips sending and reports the file-empty message.
                if (programBytes != null && programBytes.Length > 0)
                {
                    objFileStream.Read(programBytes, 0, Convert.ToInt32(objFileStream.Length));
                    objFileStream.Close();

                    using (MemoryStream stream = new MemoryStream(programBytes))
                    {
                        try
                        {
                            byte[] arrData = new byte[128];
                            int addressOffset = 0;
                            long count = programBytes.Length;  //count = 96256, count = 1024, count= 2048

                            // Gives the percentage added per block. For a 1024-byte file there are
                            // 8 blocks at 12.5 each, and progress shows 12, 25, 37, 50 and so on.
                            double timeToCompletetion = 100d / (count / 128);
                            double percentageCompleted = 0;
                            int progressPercentage = 0;

                            stream.Seek(0, SeekOrigin.Begin);
                            // byteCount counts the remaining bytes down by 128 while addressOffset
                            // counts up. For example, a 300-byte file runs with 300, 172 and 44
                            // remaining, at offsets 0, 128 and 256.
                            for (long byteCount = stream.Length; byteCount > 0; byteCount -= 128)
                            {
                                var itemValue = new ItemValueCollection();

                                //Read the stream and write it to byte array
                                stream.Read(arrData, 0, 128);
                                // The item value holds a reference to arrData, not a copy of it.
                                // The clearing below therefore still changes what Write sends.
                                itemValue.Add(new ItemValue { Name = tagToUse, Value = arrData });

                                // On the last partial block, stream.Read fills only the first
                                // byteCount bytes, and the rest still holds the previous block.
                                // With 44 bytes left, indices 44 to 127 (84 bytes) are set to
                                // zero. A final full block clears nothing.
                                if (byteCount <= 128 && byteCount >= 0)
                                {
                                    Array.Clear(arrData, Convert.ToInt32(byteCount), Convert.ToInt32(128 - byteCount));
                                }

                                // addressOffset, passed as the last argument, tells the device
                                // where each 128-byte block belongs.
                                var result = _Device.Write(new OperationContext(), itemValue, out itemResult, out diagnosticDetails, addressOffset);

                                if (result.Code.Equals(StatusCode.Good.Code))
                                {
                                    percentageCompleted = percentageCompleted + timeToCompletetion;
                                    progressPercentage = Convert.ToInt32(Math.Truncate(percentageCompleted));
                                    workerThread.ReportProgress(progressPercentage, LogFirmwareProgress(progressPercentage, Convert.ToString(progressPercentage), Brushes.LimeGreen, string.Empty));
                                }
                                else
                                {
                                    // A single failed block ends the write. The remaining blocks
                                    // are not sent.
                                    workerThread.ReportProgress(100, LogFirmwareProgress(100, Convert.ToString(0), Brushes.Red, writeFailMessage));
                                    return false;
                                }

                                //Address offset will increment by 128 bytes at a time. And write upto count
                                addressOffset = addressOffset + 128;
                            }

                            workerThread.ReportProgress(100, LogFirmwareProgress(100, Convert.ToString(100), Brushes.LimeGreen, writeSuccessMessage));
                        }
                        catch (Exception ex)
                        {
                            Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, ex.Message, ex);
                            workerThread.ReportProgress(100, LogFirmwareProgress(100, Convert.ToString(0), Brushes.Red, writeFailMessage));
                            retVal = false;
                        }
                        finally
                        {
                            stream.Close();
                        }
                    }
                }
                else
                {
                    workerThread.ReportProgress(100, LogFirmwareProgress(100, Convert.ToString(0), Brushes.Red, fileEemptyMessage));
                }
            }
            return retVal;
        }

        /// <summary>
        /// Packs one progress update for ReportProgress. ProgressText carries only the number, and
        /// OnWorkProgress adds the "%" sign.
        /// </summary>
        private FirmwareProgressDetails LogFirmwareProgress(int ProgressPercent, string ProgressText, SolidColorBrush ProgressForegroundColor, string ProgressStatus)
        {
            FirmwareProgressDetails percentageDetails = new FirmwareProgressDetails();

            percentageDetails.ProgressPercent = ProgressPercent;
            percentageDetails.ProgressText = ProgressText;
            percentageDetails.ProgressForeGroundColor = ProgressForegroundColor;
            percentageDetails.ProgressStatus = ProgressStatus;

            return percentageDetails;
        }

        /// <summary>
        /// Reads both revision items in one call and relies on the results coming back in request
        /// order. The read status is not checked; only a count of exactly two counts. On success it
        /// publishes a log event that UpdateEvent, subscribed in the constructor, adds to the
        /// status log. A null value makes ToString throw, which the catch below logs, and the
        /// method then returns false.
        /// </summary>
        public bool ReadCurrentVersions()
        {
            bool retVal = false;
            try
            {
                ItemCollection itemCollection = new ItemCollection();
                ItemValueResultCollection itemResult = new ItemValueResultCollection();
                DiagnosticInfoCollection diagnostics = null;

                if (itemCollection != null)
                {
                    itemCollection.Add(new DPI.Data.Item { Name = "VA_BaseBoardRevision" });
                    itemCollection.Add(new DPI.Data.Item { Name = "VA_SoftwarePICRevision" });

                    _Device.Read(new OperationContext(), itemCollection, out itemResult, out diagnostics);

                    if (itemResult != null && itemResult.Count == 2)
                    {
                        CurrentBaseBoardVersionString = itemResult[0].Value.ToString();
                        CurrentPICVersionString = itemResult[1].Value.ToString();

                        retVal = true;

                        ((DeviceUI)_Device).UpdateControlEvent.Publish(new WidgetInfo
                        {
                            EventName = "OnUpdateFWDStatusLogEvent",
                            ObjectInfo = "res_FWVersionReadSuccess"
                        });
                    }
                    else
                    {
                        VAMessageBox.Show(_ResourceProvider, "res_FWVersionReadFail", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    }
                }
            }
            catch (Exception e)
            {
                Log.ErrorException("Exception raised while reading current firmware versions", e);
            }

            return retVal;
        }

        /// <summary>
        /// Handles only the firmware status-log event when ObjectInfo is set. Invoke runs ShowLog
        /// synchronously on the UI dispatcher, so the publisher waits until the line has been
        /// added.
        /// </summary>
        public override void UpdateEvent(WidgetInfo widgetInfo)
        {
            if (widgetInfo != null && widgetInfo.EventName == "OnUpdateFWDStatusLogEvent" && widgetInfo.ObjectInfo != null)
            {
                System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    ShowLog(widgetInfo.ObjectInfo.ToString());

                    //consume the event.
                    widgetInfo.ObjectInfo = null;
                }));
            }
        }

        /// <summary>
        /// OperationLog is a resource key. It is localized through the resource provider and then
        /// prefixed with a day-month-year, 12-hour timestamp in the same format OnWorkProgress
        /// uses.
        /// </summary>
        private void ShowLog(string OperationLog)
        {
            if (StatusLogs != null)
            {
                if (!string.IsNullOrEmpty(OperationLog))
                {
                    StatusLogs.Add(DateTime.Now.ToString("dd-MMM-yyyy h:mm:ss tt") + ": " + _ResourceProvider.GetString(OperationLog));
                }
            }
        }

        /// <summary>
        /// Returns null when the node or its DeviceInfo is null, when SetupDevice throws (the
        /// exception is logged), or when the result is not a DeviceUI.
        /// </summary>
        private DeviceUI CreateDeviceObject(DeviceNode _DeviceNode)
        {
            DeviceUI deviceObject = null;

            if (_DeviceNode != null)
            {
                try
                {
                    if (_DeviceNode != null && _DeviceNode.DeviceInfo != null)
                    {
                        deviceObject = SetupDevice(new NamedProperties(_DeviceNode.DeviceInfo)) as DeviceUI;
                    }
                }
                catch (Exception ex)
                {
                    Log.ErrorException("Exception raised while creating device object.", ex);
                }
            }

            return deviceObject;
        }

        /// <summary>
        /// Ignores the call when any argument is null or empty. A second job with the same program
        /// and operation is rejected with a stop message even if its path differs. The existing
        /// entry and its path stay as they were.
        /// </summary>
        public void AddDetailsToFileList(string ProgramName, string OperationName, string FilePath)
        {
            if (!string.IsNullOrEmpty(ProgramName) && !string.IsNullOrEmpty(OperationName) && !string.IsNullOrEmpty(FilePath))
            {
                bool isDuplicate = false;
                ProgramFilesData programFile = new ProgramFilesData()
                {
                    Program = ProgramName,
                    Operation = OperationName,
                    FilePath = FilePath
                };

                foreach (ProgramFilesData file in _ProgramFileList)
                {
                    if (file.Program.Equals(programFile.Program) && file.Operation.Equals(programFile.Operation))
                    {
                        isDuplicate = true;
                        break;
                    }
                }

                if (isDuplicate)
                {
                    VAMessageBox.Show(_ResourceProvider, "res_ConfirmRepeatedOperation", "res_ApplicationTitle", MessageIcon.StopIcon, true);
                    return;
                }
                else
                {
                    _ProgramFileList.Add(programFile);
                }
            }
        }

        /// <summary>
        /// Returns false for an empty list or an object the list does not contain. Matching uses
        /// the collection's equality check on ProgramFilesData.
        /// </summary>
        public bool RemoveItemFromFileList(ProgramFilesData ObjToRemove)
        {
            bool retVal = false;
            if (_ProgramFileList.Count > 0)
            {
                if (_ProgramFileList.Contains(ObjToRemove))
                    retVal = _ProgramFileList.Remove(ObjToRemove);
            }
            return retVal;
        }

        #endregion
    }
}
