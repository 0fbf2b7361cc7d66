using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using DPI;
using DPI.Common;
using DPI.Configuration;
using DPI.Controls;
using DPI.DeviceUI;
using DPI.UI;
using DPI.Util;
using Microsoft.Win32;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Export Configration Operation
    /// Operation to export the device setup.
    /// </summary>
    public class XTERS232ExportConfigrationOperation : OperationBase
    {
        /// <summary>
        /// Worker Thread for fetching data from the device
        /// </summary>
        private System.ComponentModel.BackgroundWorker _WorkerThread;

        /// <summary>
        /// Progress Window
        /// </summary>
        private VAProgressWindow _ProgressWindow;

        /// <summary>
        /// DPI Data Collection Task
        /// </summary>
        private DPITask _Task;

        /// <summary>
        /// Export File StreamWriter
        /// </summary>
        private StreamWriter _Exportfile = null;

        /// <summary>
        /// execution status.
        /// </summary>
        private Boolean _Result = true;
        /// <summary>
        /// Always the first widget of the device. This class has no MPA-specific widget selection.
        /// </summary>
        WidgetControl widgetControl;
        private string _taskName = "ExportMap";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="deviceDataConfiguration">widget window</param>
        public XTERS232ExportConfigrationOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
            // Initialize the worker.
            _WorkerThread = new System.ComponentModel.BackgroundWorker();
            _WorkerThread.WorkerSupportsCancellation = true;
            _WorkerThread.DoWork += new System.ComponentModel.DoWorkEventHandler(DoWork);
            _WorkerThread.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(WorkerCompleted);            
        }

        /// <summary>
        /// Execute the Export Device Configuration Operation
        /// </summary>
        /// <returns>Flag specifying whether operation execution is successful or not.</returns>
        public Boolean Execute()
        {
            // Same flow as the generic export, with different extensions and timeouts, and with
            // the success message depending on the communication status.
            string fileName= string.Empty;           
            
            // SaveDiaLog only reads Device.Identity here, but widgetControl has to be set before
            // the null checks that follow.
            widgetControl = (Device.WidgetCollection[0].Widget as WidgetControl);

            // Configure save file dialog box

            if (!this.SaveDiaLog(out fileName) || string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            if (widgetControl == null || widgetControl.Content == null || widgetControl.Container == null)
            {
                return false;
            }
            
            // Monitoring mode is switched on here and off in WorkerCompleted under the same condition.
            if (MonitorsOverBluetooth)
            {
                if (Device is DeviceUI)
                {
                    (this.Device as DeviceUI).IsDataMonitoring = true;
                }
            }
            // The worker is started before the blocking ShowDialog. CloseWindow in WorkerCompleted
            // ends the modal loop.
            _ProgressWindow = new VAProgressWindow(widgetControl.Container);
            _ProgressWindow.Information = base.Device.ResourceProvider.GetString("res_ExportingConfiguration");
            _ProgressWindow.AttachWorker(_WorkerThread);
            _WorkerThread.RunWorkerAsync(fileName);
            _ProgressWindow.ShowDialog();
            // This holds the value WorkerCompleted stored. It stays true if the worker left no
            // result.
            return _Result;
        }
        /// <summary>
        /// True for the monitored device names on a Bluetooth connection (or a Bluetooth COM port).
        /// </summary>
        private bool MonitorsOverBluetooth
        {
            get
            {
                return Device != null && Device.Identity != null && (Device.Identity.DeviceName.Equals("XTE3000")
                    || Device.Identity.DeviceName.Equals("ICON3000") || Device.Identity.DeviceName.Equals("ICON2000")
                    || Device.Identity.DeviceName.Equals("EFS") || Device.Identity.DeviceName.Equals("F01"))
                    && (Device.Identity.ConnectionType.Equals("dpi.xters232.serial.bluetooth") || (Device.Identity.ConnectionType.Equals("dpi.xters232.serial.rs232") && Device.Identity.BluetoothCOMPort));
            }
        }

        /// <summary>
        /// Every character that is invalid in a file name is replaced with an underscore.
        /// </summary>
        private static string CleanFileName(string fileName)
        {
            return Path.GetInvalidFileNameChars().Aggregate(fileName, (current, c) => current.Replace(c.ToString(), "_"));
        }
        /// <summary>
        /// Save File Dialog to Receive file path with name
        /// </summary>
        /// <param name="fileName">File name.</param>
        /// <returns>true if file name is selected by the user, else false.</returns>
        private Boolean SaveDiaLog(out string fileName)
        {
            Boolean result = true;
            SaveFileDialog objSaveFileDialog = new SaveFileDialog();
            objSaveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            // XTE3000 and ICON3000 use .hart under Modbus and .xff under FF. Every other case
            // falls through to .xte, or to .icon3 for the ICON and EFS/F01 models.
            if ((base.Device.Identity.DeviceModel.Equals("XTE3000") || base.Device.Identity.DeviceModel.Equals("ICON3000")) && base.Device.Identity.ProtocolType.Equals(PRINENOR.Database.ProtocolType.Modbus.ToString()))
            {
                fileName = base.Device.Identity["DEVICENAME"] + @"_ExportConfig_" + base.Device.Identity["DEVICETAG"] + "_" + DateTime.Now.ToString("dd_MMM_yyyy__HH_mm_ss") + ".hart";
                objSaveFileDialog.DefaultExt = ".hart";
                objSaveFileDialog.Filter = "HART configuration file (*.hart)|*.hart";
            }
            else if ((base.Device.Identity.DeviceModel.Equals("XTE3000") || base.Device.Identity.DeviceModel.Equals("ICON3000")) && base.Device.Identity.ProtocolType.Equals(PRINENOR.Database.ProtocolType.FF.ToString()))
            {
                fileName = base.Device.Identity["DEVICENAME"] + @"_ExportConfig_" + base.Device.Identity["DEVICETAG"] + "_" + DateTime.Now.ToString("dd_MMM_yyyy__HH_mm_ss") + ".xff";
                objSaveFileDialog.DefaultExt = ".xff";
                objSaveFileDialog.Filter = "FF configuration file (*.xff)|*.xff";
            }
            else
            {
                string ext = ".xte";
                string filter = "XTE actuator configuration file (*.xte)|*.xte";
                // The XTE3000 model keeps the .xte default. The models listed here switch to
                // .icon3.
                if (base.Device.Identity.DeviceModel.Equals("ICON3000") || base.Device.Identity.DeviceModel.Equals("ICON2000") || base.Device.Identity.DeviceModel.Equals("EFS") || base.Device.Identity.DeviceModel.Equals("F01"))
                {
                    ext = ".icon3";
                    filter = "ICON actuator configuration file (*.icon3)|*.icon3";
                }
                fileName = base.Device.Identity["DEVICENAME"] + @"_ExportConfig_" + base.Device.Identity["DEVICETAG"] + "_" + DateTime.Now.ToString("dd_MMM_yyyy__HH_mm_ss") + ext;
                objSaveFileDialog.DefaultExt = ext;
                objSaveFileDialog.Filter = filter;
            }

            // Unlike the generic export, control characters are not removed separately here.
            // Invalid characters become underscores.
            objSaveFileDialog.FileName = CleanFileName(fileName);

            // Only an explicit OK from the nullable dialog result counts as a selection.
            if (!objSaveFileDialog.ShowDialog().Value)
            {
                result = false;
            }
            // The dialog's FileName is returned even when the user cancels, so callers check the
            // return value too.
            fileName = objSaveFileDialog.FileName;
            return result;
        }

        /// <summary>
        /// This is the main routine for the background worker.
        /// Starts the export task and collects its data.
        /// </summary>
        /// <param name="sender">Parameter is not used</param>
        /// <param name="e">Argument holds the target file path.</param>
        private void DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // The result stays true unless a step fails. An early return sets e.Result to false.
            Boolean result = true;
            try
            {               
                string filePath = e.Argument as string;             
                // The task's Data holds the identifier used to look up the running task.
                DiagnosticInfo diagInfo = base.Device.DataSource.ExecuteTask(_taskName);                
                if (diagInfo == null || StatusCode.IsError(diagInfo.StatusCode) || diagInfo.Data == null ||
                    string.IsNullOrEmpty(diagInfo.Data.ToString()))
                {
                    e.Result = false;
                    return;
                }

                _Task = base.Device.DataSource.GetTask(diagInfo.Data.ToString());
                if (_Task != null && !string.IsNullOrEmpty(_Task.ID))
                {
                    // Read the Collected Values.
                    result = this.ProcessCollectionData(filePath);
                }
                else
                {                    
                    // Shown on the UI thread when the task lookup returns nothing usable.
                    result = false;
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                        VAMessageBox.Show(base.Device.ResourceProvider, diagInfo.AdditionalInfo, "res_ApplicationTitle", MessageIcon.ErrorIcon, true)));
                }
            }
            catch (System.Exception exception)
            {
                // Logged and swallowed, so RunWorkerCompletedEventArgs.Error stays null.
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, 
                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Exception occurred while reading values from offline datasource", exception);
                result = false;
            }
            // Return value of the Thread.
            e.Result = result;
        }

        /// <summary>
        /// Wait for the export task to complete, read its data and write it to the file.
        /// </summary>
        /// <param name="filePath">Path of the file to be written.</param>
        /// <returns>True if reading from the device is successful, otherwise false.</returns>
        private Boolean ProcessCollectionData(string filePath)
        {
            Boolean result = true;
            try
            {
                DPITaskStatus eStatus = DPITaskStatus.None;
                // The device definition and data source type are looked up from a copy of the
                // identity. If the lookup fails, it throws into the catch below and the method
                // returns false.
                DeviceIdentity identity = new DeviceIdentity(base.Device.Identity);
                DeviceDefinition deviceDef = DeviceRegistry.Configuration.GetDeviceDefinition(identity);
                DataSourceDefinition dataSourceDef = deviceDef.GetDataSource(identity.ConnectionType);

                Type dataSourceType = TypeLoader.LoadType(dataSourceDef.Type);
                int pollInterval = 350; //350ms               
                DateTime startTime = DateTime.Now;
                while ((eStatus != DPITaskStatus.Success) && eStatus != DPITaskStatus.Error)
                {
                    eStatus = base.Device.DataSource.GetTaskStatus(_Task.ID);
                    Thread.Sleep(pollInterval);
                    TimeSpan span = DateTime.Now - startTime;
                    // The limit is 10 minutes here. TimeSpan.Minutes is a component, so the loop
                    // stops once 11 whole minutes have passed.
                    if (span.Minutes > 10)
                    {
                        eStatus = DPITaskStatus.Error;
                    }
                }
                if (eStatus == DPITaskStatus.Success)
                {
                    // Get the data length
                    int dataLength = base.Device.DataSource.GetDataLength(_Task.ID);
                    // A length of zero or less is treated as a failure, and no file is written.
                    if (dataLength > 0)
                    {
                        DPI.Log.WriteMessage(Thread.CurrentThread.ManagedThreadId, 
                        Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                            "Fetching Data to be exported - Started");
                        byte[] DownloadInfo = new byte[dataLength];                        

                        // Read 5K data from Device at a time.
                        int offset = 0;
                        // Reads at most 5000 bytes per request. For example, 7300 bytes are read
                        // as 5000 and then 2300.
                        int packetLength = (dataLength > 5000) ? 5000 : dataLength;
                        while (offset < dataLength)
                        {
                            // The last chunk is shortened so the read stops exactly at dataLength.
                            if (offset + packetLength > dataLength)
                            {
                                packetLength = dataLength - offset;
                            }
                            byte[] readPacket = base.Device.DataSource.GetData(_Task.ID, offset, packetLength) as byte[];
                            // Copies only as many bytes as the device returned. The offset moves
                            // by the requested length.
                            System.Array.Copy(readPacket, 0, DownloadInfo, offset, readPacket.Length);
                            offset = offset + packetLength;                            
                        }
                        DPI.Log.WriteMessage(Thread.CurrentThread.ManagedThreadId, 
                                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                                    "Fetching Data to be exported - Completed.");
                        //Write the byte array to Data Source File
                        if (DownloadInfo.Length > 0)
                        {
                            result = WriteConfigFile(DownloadInfo, filePath);                         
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
                }
            }
            catch (System.Exception exception)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Exception occurred while reading data from task", exception);
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Write a byte array to a file.
        /// </summary>
        /// <param name="data">data to be exported</param>
        /// <param name="filepath">path of file to be created</param>
        private Boolean WriteConfigFile(byte[] data, string filepath)
        {
            Boolean result = false;
            try
            {                
                // Any existing file at the path is replaced.
                using (FileStream outputStream = new FileStream(filepath, FileMode.Create))
                {
                    outputStream.Write(data, 0, data.Length);
                }
                // Reached only after every byte has been written and the stream has been closed.
                result = true;
                DPI.Log.WriteMessage(Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Successfully exported Data to file.");
            }
            catch (System.Exception exception)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Exception occurred while reading data from task", exception);
            }
            return result;
        }
        
        /// <summary>
        /// This is the method that handles the completion of th worker thread
        /// </summary>
        /// <param name="sender">Not Used</param>
        /// <param name="e">Result of the worker.</param>
        private void WorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (MonitorsOverBluetooth)
            {
                if (Device is DeviceUI)
                {
                    (this.Device as DeviceUI).IsDataMonitoring = false;
                }
            }
            if (e.Error != null)
            {
                DPI.Log.Fatal(Thread.CurrentThread.ManagedThreadId, 
                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                e.Error.Message);
            }
            // Closing the window ends the blocking ShowDialog in Execute.
            if (_ProgressWindow != null)
            {
                _ProgressWindow.CloseWindow();
            }
            // The writer is flushed, closed and cleared so that a later run starts with no open
            // writer.
            if (_Exportfile != null)
            {
                _Exportfile.Flush();
                _Exportfile.Close();
                _Exportfile.Dispose();
                _Exportfile = null;
            }
            if (e.Result != null && this.Device != null)
            {
                // A true result is still reported as unsuccessful if the data source is gone or
                // communication is not Good at completion.
                if ((Boolean)e.Result && this.Device != null &&
                   this.Device.DataSource != null && Device.DataSource.GetCommunicationStatus() == StatusCode.Good)
                {
                    VAMessageBox.Show(base.Device.ResourceProvider, base.Device.ResourceProvider.GetString("res_ExportConfigIsCompleted"), "res_ApplicationTitle",
                        MessageIcon.InformationIcon, true);
                }
                else
                {
                    VAMessageBox.Show(base.Device.ResourceProvider, base.Device.ResourceProvider.GetString("res_ExportConfigIsUnsuccessful"), "res_ApplicationTitle",
                      MessageIcon.ErrorIcon, true);
                }
                // Stores the raw worker result, even when the message shown was the failure
                // message because of the communication status.
                _Result = (Boolean)e.Result;
            }
        }
    }
}
