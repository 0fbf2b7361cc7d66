/*
 * Exports a device's configuration to a file by running a device-side extraction task on a
 * background worker and saving the bytes it returns. Execute picks the target path, either from
 * the control definition for a scheduled run or from a save dialog, then starts the worker. The
 * worker polls the task until it ends, fetches the data in chunks and writes it to the file. The
 * completion handler closes the progress window, shows the outcome and stores it in _Result, which
 * Execute returns once its modal window closes or its wait loop ends. Progress events are
 * published only on scheduled runs.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using DPI;
using DPI.Common;
using DPI.Configuration;
using DPI.DeviceUI;
using DPI.Network;
using DPI.UI;
using DPI.Util;
using DPI.XTERS232;
using DPI.Controls;
using Microsoft.Win32;
using PRINENOR.Controls.Events;

namespace PRINENOR.Controls
{
    /// <summary>
    /// This class performs all the operations related to ExtractDeviceInfo operation
    /// </summary>
    public class XTERS232ExtractDeviceInfoOperation : OperationBase
    {
        #region === Private Variables ===

        /// <summary>
        /// Outcome returned by Execute; starts true and is overwritten by the completion handler
        /// with the worker's boolean result.
        /// </summary>
        private bool _Result = true;
        private BackgroundWorker _WorkerThread;
        /// <summary>
        /// Created only for interactive runs; the completion handler closes it, which ends the
        /// modal ShowDialog in Execute.
        /// </summary>
        private VAProgressWindow _ProgressWindow;
        /// <summary>
        /// Re-fetched on every polling pass so ExportedRegisterCount reflects the task's latest
        /// progress.
        /// </summary>
        private DPITask _Task;
        /// <summary>
        /// When set, the completion handler writes a final line to it, then flushes, closes and
        /// clears it.
        /// </summary>
        private StreamWriter _Exportfile;
        /// <summary>
        /// True when the control definition supplies a file name; such runs skip the dialog,
        /// progress window and message boxes.
        /// </summary>
        private bool _IsScheduledTask;
        private string _FileName = string.Empty;
        /// <summary>
        /// Percentage points per register, out of a 90-point budget, set by
        /// CalculateSingleProgressInterval.
        /// </summary>
        private double _SingleRegProgressInterval;
        /// <summary>
        /// Last progress percentage computed during polling; 100 or more means the final 100 is
        /// published by the completion handler rather than by the worker.
        /// </summary>
        private int _DataProgressInterval;

        #endregion

        #region === Constructors ===

        /// <summary>
        /// This constructor initializes all variables in the class.
        /// It receives IDeviceDataConfiguration as input and initializes
        /// corresponding device specific variables
        /// </summary>
        public XTERS232ExtractDeviceInfoOperation(IWidgetController deviceDataConfiguration) : base(deviceDataConfiguration)
        {
            // One worker per instance, with handlers wired once here, so each Execute call reuses
            // the same worker.
            this._WorkerThread = new BackgroundWorker();

            // Support  async cancell
            this._WorkerThread.WorkerSupportsCancellation = true;

            // Assign the method to handle DoWork and Completed events, which will be executed in the background thread
            this._WorkerThread.DoWork += this.DoWorkExtractDeviceInfoOperation;
            // The completion handler runs after DoWork returns and is what sets _Result and tears
            // down the UI.
            this._WorkerThread.RunWorkerCompleted += this.WorkerCompletedExtractDeviceInfoOperation;
        }
        #endregion

        #region === Public Methods ===

        /// <summary>
        /// This method executes Extracting Modbus Content by saving as .xte file
        /// </summary>
        public bool Execute()
        {
            try
            {
                // A non-empty control definition value marks a scheduled run and is used directly
                // as the output path.
                this._IsScheduledTask = this.ControlDefinition != null && this.ControlDefinition.Value != null && !string.IsNullOrEmpty(this.ControlDefinition.Value);

                if (this._IsScheduledTask)
                {
                    this._FileName = this.ControlDefinition.Value;
                }
                else
                {
                    // Returns false without starting work if the user cancels the dialog or the
                    // chosen name is empty.
                    if(!this.SaveDiaLog(out _FileName) || string.IsNullOrEmpty(_FileName))
                    {
                       
                        return false;
                   }
                }

                
               

                // Requires at least one widget; the as cast yields null for a widget that is not a
                // WidgetControl, and that also aborts with false.
                var container = (this.Device.WidgetCollection[0].Widget as WidgetControl);
                if (container == null || container.Content == null || container.Container == null)
                {
                    return false;
                }

                if (!this._IsScheduledTask)
                {
                    // Data monitoring is switched on for the interactive export and switched off
                    // again in the completion handler under the same conditions.
                    if (MonitorsOverBluetooth && this.Device is DeviceUI)
                    {
                        (this.Device as DeviceUI).IsDataMonitoring = true;
                    }
                    this._ProgressWindow = new VAProgressWindow(container.Container);
                    this._ProgressWindow.Information = this.Device.ResourceProvider.GetString("res_ExportingModbusContent");
                    // The progress window is linked to the worker before it starts, so it is in
                    // place for the whole run.
                    this._ProgressWindow.AttachWorker(this._WorkerThread);
                }

                // The file path travels to DoWork as the worker argument; BackgroundWorker throws
                // InvalidOperationException if a previous run is still busy, which the catch below
                // logs.
                this._WorkerThread.RunWorkerAsync(_FileName);

                if (this._IsScheduledTask)
                {
                    // IsBusy clears only when the completion callback runs on this thread, so the
                    // loop pumps pending messages to let that callback through and end the wait.
                    while (this._WorkerThread.IsBusy)
                    {
                        System.Windows.Forms.Application.DoEvents();
                    }
                }
                else
                {
                    // Blocks until the completion handler closes the window, so _Result is already
                    // set when it returns.
                    this._ProgressWindow.ShowDialog();
                }

                return this._Result;
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Exception occurred while ExtractDeviceInfoOperation", ex);
            }
            // Reached only after an exception, so this path returns false.
            return false;
        }

        /// <summary>
        /// Offers a desktop save dialog with a default name built from device name, tag and current
        /// time; the out name is set even when the dialog is cancelled, and the return value says
        /// whether a file was chosen.
        /// </summary>
        private bool SaveDiaLog(out string fileName)
        {
            var fileChosen = true;
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            string fileExtension = ".xte";
            string fileFilter = "XTE actuator configuration file (*.xte)|*.xte";

            // These four models save with the .icon3 extension and filter; every other model uses
            // .xte.
            if (this.Device.Identity.DeviceModel.Equals("ICON3000") || this.Device.Identity.DeviceModel.Equals("ICON2000") || this.Device.Identity.DeviceModel.Equals("EFS") || this.Device.Identity.DeviceModel.Equals("F01"))
            {
                fileExtension = ".icon3";
                fileFilter = "ICON actuator configuration file (*.icon3)|*.icon3";
            }
            saveFileDialog1.FileName = this.Device.Identity["DEVICENAME"] + "_ExtractConfig_" + this.Device.Identity["DEVICETAG"] + "_" + DateTime.Now.ToString("dd_MMM_yyyy__HH_mm_ss") + fileExtension;
            saveFileDialog1.DefaultExt = fileExtension;
            saveFileDialog1.Filter = fileFilter;
            // Splitting on invalid file name characters and concatenating the pieces removes them
            // from the suggested name; any control characters left are then replaced with
            // underscores.
            saveFileDialog1.FileName = Regex.Replace(string.Concat(saveFileDialog1.FileName.Split(Path.GetInvalidFileNameChars())), "[\x01-\x1F]", "_");

            
            // ShowDialog returns a nullable bool; a false result counts as no file chosen.
            if (!saveFileDialog1.ShowDialog().Value)
            {
                fileChosen = false;
            }
            fileName = saveFileDialog1.FileName;
            return fileChosen;
        }

        /// <summary>
        /// Reads the device's data source configuration and counts the entries under the first
        /// child of the taskSection section to spread 90 progress points across them; e.g. 45
        /// entries give 2.0 points each. If the section is missing or empty the interval keeps its
        /// previous value.
        /// </summary>
        private void CalculateSingleProgressInterval()
        {
            var count = 0;
            var deviceIdentity = new DeviceIdentity(this.Device.Identity);
            var serverideviceDefinition = DeviceRegistry.Configuration.GetDeviceDefinition(deviceIdentity);
            DataSourceDefinition serverDataSource = serverideviceDefinition.GetDataSource(deviceIdentity.ConnectionType);
            Type type = TypeLoader.LoadType(serverDataSource.Type);
            XTERS232DeviceConfiguration _taskSectionConfiguration = new XTERS232DeviceConfiguration(serverDataSource.ConfigurationPath);
            // The data source is created from the type named in the device definition only to
            // carry the configuration path that is loaded next.
            XTERS232DataSource _XTERS232DataSource = Activator.CreateInstance(type) as XTERS232DataSource;
            _XTERS232DataSource.ConfigurationPath = serverDataSource.ConfigurationPath;
            _taskSectionConfiguration.Load(_XTERS232DataSource.ConfigurationPath);
            var section = _taskSectionConfiguration.GetSection("taskSection");
            if (section != null)
            {
                if (section.Children.Count() > 0)
                {
                    if (section.Children[0].Children.Count > 0)
                    {
                        count = section.Children[0].Children.Count;
                        this._SingleRegProgressInterval = Convert.ToDouble(90 / Convert.ToDouble(count));
                    }

                }
            }
        }

        /// <summary>
        /// Writes the whole buffer to the path, creating or overwriting the file; returns false and
        /// logs when any exception occurs.
        /// </summary>
        private bool WriteConfigFile(byte[] data, string filepath)
        {
            var result = false;

            try
            {
                using (var fs = new FileStream(filepath, FileMode.Create))
                {
                    fs.Write(data, 0, data.Length);
                }
                result = true;

                Log.WriteMessage(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Successfully exported Data to file.");
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Exception occurred while Exporting Data to file.", ex);
            }
            return result;
        }

        #endregion

        #region === Private Methods ===


        /// <summary>
        /// Method which executes in the background thread
        /// </summary>
        private void DoWorkExtractDeviceInfoOperation(object sender, DoWorkEventArgs e)
        {
            var result = true;
            // The argument is the file path passed by RunWorkerAsync in Execute.
            var filePath = e.Argument.ToString();

            try
            {
                CalculateSingleProgressInterval();

                // Starts the extraction task on the device; on success its Data holds the task
                // identifier used for all later polling and fetching.
                var mapTaskResult = this.Device.DataSource.ExecuteTask("ExtractDeviceInfoMap", true);

                // A null result, an error status or an empty task identifier ends the work with
                // false before any polling.
                if (mapTaskResult == null || StatusCode.IsError(mapTaskResult.StatusCode) || mapTaskResult.Data == null || string.IsNullOrEmpty(mapTaskResult.Data.ToString()))
                {
                    e.Result = false;
                    return;
                }

                // Starting from New guarantees at least one polling pass.
                var completeStatus = DPITaskStatus.New;
                var startTime = DateTime.Now;
                

                while (completeStatus != DPITaskStatus.Completed && completeStatus != DPITaskStatus.Aborted)
                {
                   
                    this._Task = this.Device.DataSource.GetTask(mapTaskResult.Data.ToString());

                    completeStatus = this.Device.DataSource.GetTaskStatus(this._Task.ID);
                    
                    
                    if (this._IsScheduledTask)
                    {
                        if (_SingleRegProgressInterval > 0)
                        {
                            // Progress equals the per-register interval times registers exported
                            // so far; e.g. 2.0 points and 30 registers give 60. Convert.ToInt32
                            // rounds to the nearest integer, ties to even.
                            _DataProgressInterval = Convert.ToInt32(_SingleRegProgressInterval * this._Task.ExportedRegisterCount);
                        }
                        else
                        {
                            _DataProgressInterval = 0;
                        }
                        // Values of 100 or more are not published here; the final 100 is sent once
                        // after the write or in the completion handler.
                        if (_DataProgressInterval < 100)
                        {
                            (this.Device as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnUpdateTaskProgressValueEvent", ObjectInfo = _DataProgressInterval.ToString() });
                        }
                      
                    }
                    var elpasedTime = DateTime.Now.Subtract(startTime);
                    // Minutes is the minutes component of the elapsed span, so polling is treated
                    // as aborted once it reaches 11.
                    if (elpasedTime.Minutes > 10)
                    {
                        completeStatus = DPITaskStatus.Aborted;
                    }
                }
               
                // Only a completed task is fetched; an aborted or timed-out one yields false.
                if (completeStatus == DPITaskStatus.Completed)
                {
                    // A zero or negative length means there is nothing to export, so the result is
                    // false.
                    var dataSize = this.Device.DataSource.GetDataLength(this._Task.ID);
                    
                    if (dataSize > 0)
                    {
                        Log.WriteMessage(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        "Fetching Data - Started");
                        var buffer = new byte[dataSize];
                        var offset = 0;
                        // Data is read in pieces of at most 5000 bytes; e.g. 12000 bytes are
                        // fetched at offsets 0, 5000 and 10000 with sizes 5000, 5000 and 2000.
                        var chunkSize = 5000;
                        while (offset < dataSize)
                        {
                            // Calculate the size of the next chunk
                            if (offset + chunkSize > dataSize)
                            {
                                // Shrinks the last chunk so the read never runs past dataSize.
                                chunkSize = dataSize - offset;
                            }
                            // Invoke the GetData operation
                            var tempBuffer = this.Device.DataSource.GetData(this._Task.ID, offset, chunkSize) as byte[];

                            // Copy the data to the overall buffer
                            Array.Copy(tempBuffer, 0, buffer, offset, tempBuffer.Length);

                            // Update the offset
                            offset += chunkSize;
                        }
                        Log.WriteMessage(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        "Fetching Data - Completed.");

                        if (buffer.Length != 0)
                        {
                            // The outcome of the file write becomes the worker's result.
                            result = this.WriteConfigFile(buffer, filePath);

                            // Publishes 100 here only if polling never reached 100, so the final
                            // value is sent exactly once.
                            if (_DataProgressInterval < 100)
                            {
                                (this.Device as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnUpdateTaskProgressValueEvent", ObjectInfo = (100).ToString() });
                            }
                        }
                    }
                    else
                    {
                        result = false;
                    }
                    
                }
                else
                {
                    result = false;
                };
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Exception occurred while reading values from offline datasource", ex);
                // Any exception in the work turns the result into false rather than leaving it to
                // the worker's Error property.
                result = false;
            }
            // Always a bool here, which the completion handler casts and copies into _Result.
            e.Result = result;
        }


        /// <summary>
        /// True for the monitored device names on a Bluetooth connection (or a Bluetooth COM port).
        /// </summary>
        private bool MonitorsOverBluetooth
        {
            get
            {
                // Matches three devices by DeviceName and two by DeviceModel, and requires either
                // the Bluetooth serial connection or the RS232 connection flagged as a Bluetooth
                // COM port.
                return this.Device != null && this.Device.Identity != null && (this.Device.Identity.DeviceName.Equals("XTE3000") || this.Device.Identity.DeviceName.Equals("ICON3000") || this.Device.Identity.DeviceName.Equals("ICON2000") || this.Device.Identity.DeviceModel.Equals("EFS") || this.Device.Identity.DeviceModel.Equals("F01"))
                    && (this.Device.Identity.ConnectionType.Equals("dpi.xters232.serial.bluetooth") || (this.Device.Identity.ConnectionType.Equals("dpi.xters232.serial.rs232") && this.Device.Identity.BluetoothCOMPort));
            }
        }

        /// <summary>
        /// Method which executes once the worker thread completes execution
        /// </summary>
        private void WorkerCompletedExtractDeviceInfoOperation(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Mirrors the condition in Execute so monitoring is switched off only when it was
                // switched on.
                if (MonitorsOverBluetooth && this.Device is DeviceUI && !this._IsScheduledTask)
                {
                    (this.Device as DeviceUI).IsDataMonitoring = false;
                }
                // An exception escaping DoWork is logged here as fatal.
                if (e.Error != null)
                {
                    Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, e.Error.Message);
                }
                // Covers the case where polling reached 100 and the worker therefore skipped
                // publishing the final value.
                if (_DataProgressInterval >= 100)
                {
                    (this.Device as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnUpdateTaskProgressValueEvent", ObjectInfo = (100).ToString() });
                }
                if (this._ProgressWindow != null)
                {
                    // Close the progress window
                    this._ProgressWindow.CloseWindow();
                }
                // Appends a final line before closing the export stream and clears the field so a
                // later run starts without it.
                if (this._Exportfile != null)
                {
                    this._Exportfile.WriteLine("99999,99999");
                    this._Exportfile.Flush();
                    this._Exportfile.Close();
                    this._Exportfile.Dispose();
                    this._Exportfile = null;
                }
                // Message boxes appear only for interactive runs; scheduled runs just record the
                // result.
                if (e.Result != null)
                {
                    if (!this._IsScheduledTask)
                    {
                        if ((bool)e.Result)
                        {
                            // The success message is shown only while the device still reports an
                            // online connection; a failure message is always shown.
                            if (this.Device.DataSource.GetCommunicationStatus() == CommunicationStatus.Online)
                            {
                                VAMessageBox.Show(this.Device.ResourceProvider, this.Device.ResourceProvider.GetString("res_ExportModbusContentIsCompleted"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                            }
                        }
                        else
                        {
                            VAMessageBox.Show(this.Device.ResourceProvider, this.Device.ResourceProvider.GetString("res_ExportModbusContentIsUnsuccessful"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                        }
                    }
                    // Execute returns this value after the modal window closes or the wait loop
                    // ends.
                    this._Result = (bool)e.Result;
                }
            }
            catch (Exception ex)
            {
                // Errors in this handler are logged and not rethrown, leaving _Result unchanged.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                   "Exception raised:" + ex.Message, ex);
            }

        }

        #endregion
    }
}
