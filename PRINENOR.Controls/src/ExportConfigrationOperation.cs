using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using Microsoft.Win32;
using DPI;
using DPI.Common;
using DPI.DeviceUI;
using DPI.UI;
using VA.Database;
using DPI.Controls;
using System.ComponentModel;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Export Configration Operation
    /// Operation to export the device setup.
    /// </summary>
    public class ExportConfigrationOperation : OperationBase
    {
        /// <summary>
        /// Worker Thread for fetching data from the device
        /// </summary>
        private BackgroundWorker _WorkerThread;        
        /// <summary>
        /// Progress Window
        /// </summary>
        private VAProgressWindow _ProgressWindow;
        /// <summary>
        /// DPI Data Collection Task
        /// </summary>
        private DPITask _Task;
        /// <summary>
        /// execution status.
        /// </summary>
        private Boolean _Result = true;
        WidgetControl widgetControl;
        private string _taskName = "ExportMap";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="deviceDataConfiguration">widget window</param>
        public ExportConfigrationOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
            // Initialize the worker.
            _WorkerThread = new BackgroundWorker();
            _WorkerThread.WorkerSupportsCancellation = true;
            _WorkerThread.DoWork += new DoWorkEventHandler(DoWork);
            _WorkerThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerCompleted);            
        }

        /// <summary>
        /// Execute the Export Device Configuration Operation
        /// </summary>
        /// <returns>Flag specifying whether operation execution is successful or not.</returns>
        public Boolean Execute()
        {
            string fileName= string.Empty;
            
            // SaveDiaLog reads widgetControl.Controller, so this field has to be set before the
            // dialog is opened. By default the first widget in the collection is used.
            widgetControl = (Device.WidgetCollection[0].Widget as WidgetControl);
            // MPA devices export from the port calibration widget when it exists. That widget's
            // subscription is released first, and a different task is then run. If no widget has
            // that name, the first widget and the default task are kept.
            if (this.Device.Identity.DeviceModel.Equals("MPA"))
            {
                foreach (WidgetController wc in Device.WidgetCollection)
                {
                    if (wc.Name.Equals("PortCalibrationWindow"))
                    {
                        widgetControl = wc.Widget as WidgetControl;
                        widgetControl.Controller.UnSubscribe();
                        _taskName = "MPAPortExportMap";
                        break;
                    }                    
                }
            }
            // Configure save file dialog box

            if (!this.SaveDiaLog(out fileName) || string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            // The progress window needs the widget's container as its owner, so a widget without
            // content or a container aborts the operation with false.
            if (widgetControl == null || widgetControl.Content == null || widgetControl.Container == null)
            {
                return false;
            }
            else
            {
                // The worker is started before ShowDialog because ShowDialog blocks this thread
                // until WorkerCompleted calls CloseWindow.
                _ProgressWindow = new VAProgressWindow(widgetControl.Container);
                _ProgressWindow.Information = base.Device.ResourceProvider.GetString("res_ExportingConfiguration");
                _ProgressWindow.AttachWorker(_WorkerThread);
                _WorkerThread.RunWorkerAsync(fileName);
                _ProgressWindow.ShowDialog();
            }
            // This holds the value WorkerCompleted stored, because the modal window only returns
            // after the worker has finished. If the worker left no result, the initial true is
            // returned.
            return _Result;
        }
        /// <summary>
        /// Every character that is invalid in a file name is replaced with an underscore, one at a
        /// time.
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
            // The extension and filter depend on the device. MPA port calibration uses .mpa, RTS
            // over any protocol other than Serial uses .rts, and everything else uses .cfg. The
            // suggested name is "<DEVICENAME>_ExportConfig_<DEVICETAG>_<timestamp><ext>".
            if (base.Device.Identity.DeviceModel.Equals("MPA") && widgetControl.Controller.Name.Equals("PortCalibrationWindow"))
            {
                fileName = base.Device.Identity["DEVICENAME"] + @"_ExportConfig_" + base.Device.Identity["DEVICETAG"] + "_" + DateTime.Now.ToString("dd_MMM_yyyy__HH_mm_ss") + ".mpa";
                objSaveFileDialog.DefaultExt = ".mpa";
                objSaveFileDialog.Filter = "MPA Documents(*.mpa) |*.mpa";
            }
            else if (base.Device.Identity.DeviceModel.Equals("RTS") && !base.Device.Identity.ProtocolType.Equals(PRINENOR.Database.ProtocolType.Serial.ToString()))
            {
                fileName = base.Device.Identity["DEVICENAME"] + @"_ExportConfig_" + base.Device.Identity["DEVICETAG"] + "_" + DateTime.Now.ToString("dd_MMM_yyyy__HH_mm_ss") + ".rts";
                objSaveFileDialog.DefaultExt = ".rts";
                objSaveFileDialog.Filter = "Device Information(*.rts)|*.rts";
            }
            else
            {
                fileName = base.Device.Identity["DEVICENAME"] + @"_ExportConfig_" + base.Device.Identity["DEVICETAG"] + "_" + DateTime.Now.ToString("dd_MMM_yyyy__HH_mm_ss") + ".cfg";
                objSaveFileDialog.DefaultExt = ".cfg";
                objSaveFileDialog.Filter = "Config document(*.cfg)|*.cfg";
            }


            // Invalid file name characters are removed outright by the split and concat. Any
            // control characters from 0x01 to 0x1F that remain become underscores. For example,
            // "Valve/1" becomes "Valve1".
            fileName = System.Text.RegularExpressions.Regex.Replace(string.Concat(fileName.Split(Path.GetInvalidFileNameChars())), "[\x01-\x1F]", "_");
            // Runs the underscore replacement again on the name that was already stripped, so the
            // suggested name never holds an invalid character.
            objSaveFileDialog.FileName = CleanFileName(fileName);

            // ShowDialog returns a nullable bool. Only an explicit OK counts as a selection.
            if (!objSaveFileDialog.ShowDialog().Value)
            {
                result = false;
            }
            // The out value is always taken from the dialog, even after a cancel, so callers have
            // to check the return value as well as the name.
            fileName = objSaveFileDialog.FileName;
            return result;
        }

        /// <summary>
        /// This is the main routine for the background worker.
        /// Starts the export task and collects its data.
        /// </summary>
        /// <param name="sender">Parameter is not used</param>
        /// <param name="e">Argument holds the target file path.</param>
        private void DoWork(object sender, DoWorkEventArgs e)
        {
            // If the task cannot be started, this method returns early with e.Result set to false.
            // WorkerCompleted then shows the failure message, and Execute returns false.
            Boolean result = true;
            try
            {
                // Sets the device to data-monitoring mode while the export runs. WorkerCompleted
                // clears it again.
                if (Device != null && Device is DeviceUI)
                {
                   (this.Device as DeviceUI).IsDataMonitoring = true;
                }
                string filePath = e.Argument as string;             
                // The task's Data holds the identifier that GetTask takes. A null or empty
                // identifier means the task did not start.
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
                    // This runs on the worker thread, so the message box is shown on the UI thread.
                    result = false;
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                        VAMessageBox.Show(base.Device.ResourceProvider, diagInfo.AdditionalInfo, "res_ApplicationTitle", MessageIcon.ErrorIcon, true)));
                }
            }
            catch (System.Exception exception)
            {
                // Exceptions are logged instead of rethrown, so e.Error stays null and the worker
                // reports the current result.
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
        /// <param name="FilePath">Path of the file to be written.</param>
        /// <returns>True if reading from the device is successful, otherwise false.</returns>
        private Boolean ProcessCollectionData(string FilePath)
        {
            // Polls the task until it reports Success or Error, then reads the result in chunks
            // and writes it to the file.
            Boolean result = true;
            try
            {
                DPITaskStatus eStatus = DPITaskStatus.None;
                int pollInterval = 350; //350ms               
                DateTime startTime = DateTime.Now;
                // DPITaskStatus.None only seeds the loop. The status is always read at least once.
                while ((eStatus != DPITaskStatus.Success) && eStatus != DPITaskStatus.Error)
                {
                    eStatus = base.Device.DataSource.GetTaskStatus(_Task.ID);
                    Thread.Sleep(pollInterval);
                    TimeSpan span = DateTime.Now - startTime;
                    // TimeSpan.Minutes is the minutes component, so the loop gives up once 21
                    // whole minutes have passed within the first hour.
                    if (span.Minutes > 20)
                    {
                        eStatus = DPITaskStatus.Error;
                    }
                }
                if (eStatus == DPITaskStatus.Success)
                {
                    // Get the data length
                    int dataLength = base.Device.DataSource.GetDataLength(_Task.ID);
                    // A length of zero or less counts as a failed export, and no file is created.
                    if (dataLength > 0)
                    {
                        DPI.Log.WriteMessage(Thread.CurrentThread.ManagedThreadId, 
                        Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                            "Fetching Data to be exported - Started");
                        byte[] DownloadInfo = new byte[dataLength];                        

                        // Read 5K data from Device at a time.
                        int offset = 0;
                        // Reads at most 5000 bytes per request. For example, 12000 bytes are read
                        // as 5000, 5000 and then 2000.
                        int packetLength = (dataLength > 5000) ? 5000 : dataLength;
                        while (offset < dataLength)
                        {
                            // The last chunk is shortened so the read never goes past dataLength.
                            if (offset + packetLength > dataLength)
                            {
                                packetLength = dataLength - offset;
                            }
                            byte[] readPacket = base.Device.DataSource.GetData(_Task.ID, offset, packetLength) as byte[];
                            // Copies only as many bytes as the device returned. The offset still
                            // advances by the full requested length.
                            System.Array.Copy(readPacket, 0, DownloadInfo, offset, readPacket.Length);
                            offset = offset + packetLength;                            
                        }
                        DPI.Log.WriteMessage(Thread.CurrentThread.ManagedThreadId, 
                                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                                    "Fetching Data to be exported - Completed.");
                        //Write the byte array to Data Source File
                        if (DownloadInfo.Length > 0)
                        {
                            result = WriteConfigFile(DownloadInfo, FilePath);                         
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
                // FileMode.Create overwrites any existing file at the chosen path.
                using (FileStream outputStream = new FileStream(filepath, FileMode.Create))
                {
                    outputStream.Write(data, 0, data.Length);
                }
                // Set only once the stream has been written and disposed without an exception.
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
        private void WorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (Device != null && Device is DeviceUI)
            {
                (this.Device as DeviceUI).IsDataMonitoring = false;
            }
            if (e.Error != null)
            {
                DPI.Log.Fatal(Thread.CurrentThread.ManagedThreadId, 
                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                e.Error.Message);
            }
            if (_Task != null)
            {
                // Stops the device task whether the export succeeded or failed, after the data has
                // been read.
                base.Device.DataSource.StopTask(_Task.ID);
            }
            if (_ProgressWindow != null)
            {
                // Closing the window releases the ShowDialog call in Execute.
                _ProgressWindow.CloseWindow();
            }
            // A null result means the worker left no result. No message is shown in that case, and
            // _Result is left unchanged.
            if (e.Result != null)
            {
                if ((Boolean)e.Result)
                {
                    VAMessageBox.Show(base.Device.ResourceProvider, base.Device.ResourceProvider.GetString("res_ExportConfigIsCompleted"), "res_ApplicationTitle",
                        MessageIcon.InformationIcon, true);
                }
                else
                {
                    VAMessageBox.Show(base.Device.ResourceProvider, base.Device.ResourceProvider.GetString("res_ExportConfigIsUnsuccessful"), "res_ApplicationTitle",
                      MessageIcon.ErrorIcon, true);
                }
                _Result = (Boolean)e.Result;
            }
        }
    }
}
