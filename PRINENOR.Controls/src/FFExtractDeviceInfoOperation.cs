/*
 * Runs a device data-source task that extracts the device configuration, polls it until it
 * finishes, pulls the result in blocks of up to 5000 bytes and writes those bytes to a .xff file.
 * Execute takes the output path either from the control definition's value (a scheduled run) or
 * from a save dialog, and then starts the background worker. A scheduled run pumps the message
 * loop until the worker is no longer busy, while an interactive run shows a modal progress window.
 * The worker puts a bool in its event result, the completion handler copies it into _Result, and
 * Execute returns that field once the wait ends. Progress percentages go out through the device's
 * update control event.
 */
using System;
using System.IO;
using DPI;
using DPI.Common;
using System.ComponentModel;
using DPI.DeviceUI;
using DPI.UI;
using DPI.FF;
using System.Windows;
using System.Windows.Forms;
using PRINENOR.Controls.Events;
using DPI.Configuration;
using DPI.Util;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Threading;
using Microsoft.Win32;
using System.Linq;

namespace PRINENOR.Controls
{
    public class FFExtractDeviceInfoOperation : OperationBase, IOperation, IDisposable
    {
        #region Fields
        /// <summary>
        /// One worker per instance, with handlers attached once in the constructor; the polling
        /// loop in DoWork checks its CancellationPending flag to abort.
        /// </summary>
        private BackgroundWorker _WorkerThread;
        /// <summary>
        /// Created only for interactive runs and left null on scheduled runs, so the completion
        /// handler checks it before closing.
        /// </summary>
        private VAProgressWindow _ProgressWindow;
        private StreamWriter _Exportfile;
        /// <summary>
        /// Starts true and is overwritten only by the completion handler, and only when the worker
        /// result is non-null.
        /// </summary>
        private bool _Result = true;
        private string _FileName = string.Empty;
        /// <summary>
        /// The task most recently fetched by the polling loop; its ID is used afterwards for the
        /// length and block reads.
        /// </summary>
        private DPITask _Task = null;

        /// <summary>
        /// Set by Execute; it selects where the path comes from, whether per-command progress is
        /// computed and whether message boxes are shown.
        /// </summary>
        private bool _IsScheduledTask = false;
        /// <summary>
        /// Percent of progress per distinct command, with 90 percent spread over all counted
        /// commands; it stays 0 when none are counted.
        /// </summary>
        private double _SingleTransactionProgressInterval = 0.0;
        /// <summary>
        /// Last computed progress percent; at 100 or above the worker stops publishing and the
        /// completion handler publishes 100 instead.
        /// </summary>
        private int _DataProgressInterval = 0;
        /// <summary>
        /// Task name passed to ExecuteTask; interactive runs switch it to "ExportMap" when the
        /// device has no widget named FFExtractDeviceInfo.
        /// </summary>
        private string _taskName = "ExtractDeviceInfoMap";
        #endregion

        #region constructor
        public FFExtractDeviceInfoOperation(IWidgetController deviceDataConfiguration) : base(deviceDataConfiguration)
        {
            _WorkerThread = new BackgroundWorker();
            _WorkerThread.WorkerSupportsCancellation = true;
            _WorkerThread.DoWork += DoWorkExtractDeviceInfoOperation;
            _WorkerThread.RunWorkerCompleted += WorkerCompletedExtractDeviceInfoOperation;
        }
        #endregion

        #region Methods
        public bool Execute()
        {
            try
            {
                // A non-empty control value marks a scheduled run and is used directly as the
                // output path, so no dialog is shown.
                _IsScheduledTask = ControlDefinition != null && ControlDefinition.Value != null && !string.IsNullOrEmpty(ControlDefinition.Value);
                if (_IsScheduledTask)
                {
                    _FileName = ControlDefinition.Value;
                }
                else
                {
                    // A cancelled dialog or an empty path ends the call before the worker is
                    // started.
                    if (!SaveDiaLog() || string.IsNullOrEmpty(_FileName))
                    {
                        return false;
                    }
                    if (Device != null && Device.WidgetCollection != null)
                    {
                        IWidgetController extractWidget = Device.WidgetCollection.Where(widget => widget.Name.Equals("FFExtractDeviceInfo")).FirstOrDefault();
                        // Without the FFExtractDeviceInfo widget the export task runs instead of
                        // the extract task, which matches the ExportConfig file name suggested by
                        // SaveDiaLog.
                        if (extractWidget == null) _taskName = "ExportMap";
                    }
                }

                // Both kinds of run need the first widget's control; a missing content or
                // container returns false before anything starts.
                DPI.Controls.WidgetControl widgetControl = Device.WidgetCollection[0].Widget as DPI.Controls.WidgetControl;
                if (widgetControl == null || widgetControl.Content == null || widgetControl.Container == null)
                {
                    return false;
                }
                if (!_IsScheduledTask)
                {
                    _ProgressWindow = new VAProgressWindow(widgetControl.Container);
                    _ProgressWindow.Information = Device.ResourceProvider.GetString("res_ExportingModbusContent");
                    _ProgressWindow.AttachWorker(_WorkerThread);
                }
                // The path travels as the worker argument and DoWork reads it back from
                // e.Argument.
                _WorkerThread.RunWorkerAsync(_FileName);
                if (_IsScheduledTask)
                {
                    // With no modal dialog to keep messages flowing, the loop pumps Windows Forms
                    // messages so the worker's completion callback can run on this thread,
                    // spinning without delay until IsBusy clears.
                    while (_WorkerThread.IsBusy)
                    {
                        System.Windows.Forms.Application.DoEvents();
                    }
                }
                else
                {
                    // Blocks until the completion handler calls CloseWindow.
                    _ProgressWindow.ShowDialog();
                }
                return _Result;
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred while ExtractDeviceInfoOperation", ex);
            }
            // Reached only after an exception, so this path returns false.
            return false;
        }

        /// <summary>
        /// Offers a desktop save dialog with a suggested .xff name and stores whatever name the
        /// dialog holds in _FileName even on cancel, returning false only when the dialog does not
        /// report true.
        /// </summary>
        private bool SaveDiaLog()
        {
            bool isSuccess = true;
            Microsoft.Win32.SaveFileDialog oSaveDialog = new Microsoft.Win32.SaveFileDialog();
            oSaveDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            string deviceName = string.Empty;
            if (Device != null && Device.WidgetCollection != null)
            {
                IWidgetController extractWidget = Device.WidgetCollection.Where(widget => widget.Name.Equals("FFExtractDeviceInfo")).FirstOrDefault();
                // The name is DEVICENAME_ExportConfig_DEVICETAG_<timestamp>.xff when the
                // FFExtractDeviceInfo widget is absent, or uses ExtractConfig when it exists; the
                // timestamp follows the dd_MMM_yyyy__HH_mm_ss pattern.
                if (extractWidget == null) deviceName = Device.Identity["DEVICENAME"] + "_ExportConfig_" + Device.Identity["DEVICETAG"] + "_" + DateTime.Now.ToString("dd_MMM_yyyy__HH_mm_ss") + ".xff"; else deviceName = Device.Identity["DEVICENAME"] + "_ExtractConfig_" + Device.Identity["DEVICETAG"] + "_" + DateTime.Now.ToString("dd_MMM_yyyy__HH_mm_ss") + ".xff";
            }
            else
            {
                deviceName = Device.Identity["DEVICENAME"] + "_ExtractConfig_" + Device.Identity["DEVICETAG"] + "_" + DateTime.Now.ToString("dd_MMM_yyyy__HH_mm_ss") + ".xff";
            }

            oSaveDialog.DefaultExt = ".xff";
            // Splitting on invalid file-name characters and joining with "_" turns each such
            // character into an underscore, so "A/B" becomes "A_B"; the regex then does the same
            // for characters U+0001 to U+001F.
            oSaveDialog.FileName = Regex.Replace(string.Join("_", deviceName.Split(Path.GetInvalidFileNameChars())), @"[\u0001-\u001F]", "_");
            oSaveDialog.Filter = "FF configuration file (*.xff)|*.xff";

            if (!(bool)oSaveDialog.ShowDialog())
            {
                isSuccess = false;
            }
            _FileName = oSaveDialog.FileName;
            return isSuccess;
        }

        /// <summary>
        /// Resolves the data-source definition for the device identity and connection type, loads
        /// its FF configuration and counts the distinct commands under the second child of
        /// taskSection to size each command's share of progress.
        /// </summary>
        private void CalculateSingleProgressInterval()
        {
            int numberOfTransactions = 0;
            DeviceIdentity _Identity = new DeviceIdentity(Device.Identity);
            DataSourceDefinition dsDefinition = DeviceRegistry.Configuration.GetDeviceDefinition(_Identity).GetDataSource(_Identity.ConnectionType);

            Type dsType = TypeLoader.LoadType(dsDefinition.Type);
            FFDeviceConfiguration fdaConfigurator = new FFDeviceConfiguration(dsDefinition.ConfigurationPath);
            FFDataSource dsInstance = Activator.CreateInstance(dsType) as FFDataSource;
            dsInstance.ConfigurationPath = dsDefinition.ConfigurationPath;

            fdaConfigurator.Load(dsInstance.ConfigurationPath);
            Section TaskSection = fdaConfigurator.GetSection("taskSection");
            // Count() > 1 ensures a second child exists before Children[1] is read.
            if (TaskSection != null && TaskSection.Children.Count() > 1 && TaskSection.Children[1].Children.Count > 0)
            {
                numberOfTransactions = GetNumberOfTransactions(TaskSection);
                if (numberOfTransactions > 0)
                {
                    // With 45 distinct commands each command is worth 90 / 45 = 2.0 percent; with
                    // none counted the field keeps its previous value.
                    _SingleTransactionProgressInterval = Convert.ToDouble(90.0 / Convert.ToDouble(numberOfTransactions));
                }
            }
        }

        /// <summary>
        /// Counts distinct CommandName values among the children of the section's second child; for
        /// commands A, B, A it returns 2, and every child is cast to ParameterInfoDefinition.
        /// </summary>
        private int GetNumberOfTransactions(Section TaskSection)
        {
            System.Collections.Generic.List<string> elements = new System.Collections.Generic.List<string>();
            foreach (IConfigurationElement element in TaskSection.Children[1].Children)
            {
                ParameterInfoDefinition item = (ParameterInfoDefinition)element;
                if (!elements.Contains(item.CommandName))
                {
                    elements.Add(item.CommandName);
                }
            }
            return elements.Count();
        }

        /// <summary>
        /// FileMode.Create replaces any existing file; it returns true only after the whole buffer
        /// is written, and logs any exception and returns false.
        /// </summary>
        private bool WriteConfigFile(byte[] data, string filepath)
        {
            bool isSuccess = false;
            try
            {
                using (FileStream oWriter = new FileStream(filepath, FileMode.Create))
                {
                    oWriter.Write(data, 0, data.Length);
                }
                isSuccess = true;
                Log.WriteMessage(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Successfully exported Data to file.");
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred while Exporting Data to file.", ex);
            }
            return isSuccess;
        }

        #endregion

        #region Thread Events

        /// <summary>
        /// Runs on the worker thread: it starts the task, polls its status, fetches the data in
        /// blocks and writes the file, always leaving a bool in e.Result.
        /// </summary>
        private void DoWorkExtractDeviceInfoOperation(object sender, DoWorkEventArgs e)
        {
            bool result = true;
            string outputFilePath = e.Argument.ToString();
            try
            {
                // Only scheduled runs compute the per-command interval, so interactive runs keep
                // _DataProgressInterval at 0.
                if (_IsScheduledTask)
                {
                    CalculateSingleProgressInterval();
                }
                // The response data holds the task identifier passed to GetTask; an error status
                // or empty data yields false without polling.
                DiagnosticInfo response = Device.DataSource.ExecuteTask(_taskName, true);
                if (response == null || StatusCode.IsError(response.StatusCode) || response.Data == null || string.IsNullOrEmpty(response.Data.ToString()))
                {
                    // Set here because the early return skips the assignment at the end of the
                    // method.
                    e.Result = false;
                    return;
                }
                DPITaskStatus status = 0;
                DateTime executionStartedTime = DateTime.Now;
                // Busy-polls without delay until the task completes or aborts. It gives up after
                // 120 minutes or on a cancel request by forcing Aborted, which produces a false result.
                while (status != DPITaskStatus.Completed && status != DPITaskStatus.Aborted)
                {
                    // The task is fetched again on each pass so that ExportedRegisterCount
                    // reflects the current count.
                    _Task = Device.DataSource.GetTask(response.Data.ToString());
                    status = Device.DataSource.GetTaskStatus(_Task.ID);
                    if (_IsScheduledTask)
                    {
                        if (_SingleTransactionProgressInterval > 0)
                        {
                            // Percent equals the per-command interval times the exported register
                            // count, so 2.0 × 30 gives 60.
                            _DataProgressInterval = Convert.ToInt32(_SingleTransactionProgressInterval * _Task.ExportedRegisterCount);
                        }
                        else
                        {
                            _DataProgressInterval = 0;
                        }
                        if (_DataProgressInterval < 100)
                        {
                            (Device as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo() { EventName = "OnUpdateTaskProgressValueEvent", ObjectInfo = _DataProgressInterval.ToString() });
                        }
                    }
                    TimeSpan diff = DateTime.Now.Subtract(executionStartedTime);
                    if (diff.TotalMinutes > 120 || _WorkerThread.CancellationPending)
                    {
                        status = DPITaskStatus.Aborted;
                    }
                }
                if (status == DPITaskStatus.Completed)
                {
                    // Data is read in blocks of at most 5000 bytes; for 12000 bytes the reads
                    // start at 0, 5000 and 10000, and the last one is trimmed to 2000.
                    int dataLength = Device.DataSource.GetDataLength(_Task.ID);
                    if (dataLength > 0)
                    {
                        Log.WriteMessage(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Fetching Data - Started");
                        byte[] totalBlockofData = new byte[dataLength];
                        int i = 0;
                        int maxLength = (dataLength > 5000) ? 5000 : dataLength;
                        while (i < dataLength)
                        {
                            if (i + maxLength > dataLength)
                            {
                                maxLength = dataLength - i;
                            }
                            byte[] data = Device.DataSource.GetData(_Task.ID, i, maxLength) as byte[];
                            // Copies the bytes actually returned, while the offset advances by the
                            // requested block size.
                            Array.Copy(data, 0, totalBlockofData, i, data.Length);
                            i += maxLength;
                        }
                        Log.WriteMessage(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Fetching Data - Completed.");
                        if (totalBlockofData.Length != 0)
                        {
                            result = WriteConfigFile(totalBlockofData, outputFilePath);
                            // Publishes 100 after the write attempt whether or not it succeeded;
                            // because interactive runs keep the interval at 0, they publish it
                            // too.
                            if (_DataProgressInterval < 100)
                            {
                                (Device as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo() { EventName = "OnUpdateTaskProgressValueEvent", ObjectInfo = 100.ToString() });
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
                }
            }
            catch (Exception ex)
            {
                result = false;
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred while reading values from offline datasource", ex);
            }
            e.Result = result;
        }

        /// <summary>
        /// Runs after DoWork on the thread that started the worker: it logs any worker error,
        /// publishes the final progress, closes the progress window, reports the outcome and stores
        /// it in _Result.
        /// </summary>
        private void WorkerCompletedExtractDeviceInfoOperation(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Error != null)
                {
                    Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, e.Error.Message);
                }
                // Complements the worker, which stops publishing once the computed percent reaches
                // 100.
                if (Device != null && _DataProgressInterval >= 100)
                {
                    (Device as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo() { EventName = "OnUpdateTaskProgressValueEvent", ObjectInfo = 100.ToString() });
                }
                if (_ProgressWindow != null)
                {
                    // Closing the window ends the modal ShowDialog in Execute, which then returns
                    // _Result.
                    _ProgressWindow.CloseWindow();
                }
                if (_Exportfile != null)
                {
                    _Exportfile.WriteLine("99999,99999");
                    _Exportfile.Flush();
                    _Exportfile.Close();
                    _Exportfile.Dispose();
                    _Exportfile = null;
                }
                // Reading Result rethrows when the worker ended with an error, and that case falls
                // to the catch below, leaving _Result unchanged.
                if (e.Result != null)
                {
                    if (!_IsScheduledTask)
                    {
                        if ((bool)e.Result)
                        {
                            // The success message is shown only when the data source reports
                            // communication status 0.
                            if (Device.DataSource.GetCommunicationStatus() == 0)
                            {
                                VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_ExportModbusContentIsCompleted"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                            }
                        }
                        else
                        {
                            VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_ExportModbusContentIsUnsuccessful"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                        }
                    }
                    // Scheduled runs skip the message boxes but still record the outcome that
                    // Execute returns.
                    _Result = (bool)e.Result;
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }
        #endregion
    }
}
