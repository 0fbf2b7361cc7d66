/*
 * Exports the device's extracted configuration to a file. It starts the "ExtractDeviceInfoMap"
 * task on the device's data source from a BackgroundWorker, polls the task until it finishes,
 * fetches the produced bytes in chunks and writes them unchanged to disk. Execute picks the output
 * path from ControlDefinition.Value for scheduled runs, or from a save dialog otherwise. It then
 * starts the worker and waits, either on a modal progress window or by pumping messages. The
 * completion handler stops the task, closes the window, shows the outcome to interactive users and
 * stores the result in _Result, which Execute returns. Scheduled runs also publish progress
 * percentages through UpdateControlEvent.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using DPI;
using DPI.Common;
using DPI.Configuration;
using DPI.Controls;
using DPI.FF;
using DPI.HART;
using DPI.Modbus;
using DPI.Network;
using DPI.RTSACP;
using DPI.UI;
using DPI.Util;
using PRINENOR.Controls.Events;
using VA.Core;
using VA.Database;
using Microsoft.Win32;
using DPI.DeviceUI;

namespace PRINENOR.Controls
{
    public class ExtractDeviceInfoOperation : OperationBase, IOperation
    {
        private BackgroundWorker _WorkerThread;
        private VAProgressWindow _ProgressWindow;
        /// <summary>
        /// Reassigned on every polling pass in DoWork. The completion handler reads it to stop the
        /// task.
        /// </summary>
        private DPITask _Task;
        /// <summary>
        /// Starts true and is overwritten by the completion handler only when the worker produced a
        /// non-null result. Execute returns it once the worker has finished.
        /// </summary>
        private bool _Result = true;
        private string _FileName = string.Empty;
        private bool _IsScheduledTask;
        /// <summary>
        /// Percentage of progress that one exported unit represents, scaled so a full export
        /// reaches 90. For example, 45 registers give 2.0 each. It is computed only for scheduled
        /// runs.
        /// </summary>
        private double _SingleRegProgressInterval;
        /// <summary>
        /// Last progress percentage computed while polling. It also decides whether the final 100
        /// is published.
        /// </summary>
        private int _DataProgressInterval;
        
        public ExtractDeviceInfoOperation(IWidgetController deviceDataConfiguration) : base(deviceDataConfiguration) {
            // The worker is created once per instance. Calling Execute again while it is still
            // busy makes RunWorkerAsync throw, which the catch logs before returning false.
            _WorkerThread = new BackgroundWorker();

            // Lets a cancel request end the polling loop in DoWork through CancellationPending.
            _WorkerThread.WorkerSupportsCancellation = true;

            _WorkerThread.DoWork += new DoWorkEventHandler(DoWorkExtractDeviceInfoOperation);

            _WorkerThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerCompletedExtractDeviceInfoOperation); 
        }

        public bool Execute() {
            try {
                // A non-empty ControlDefinition.Value marks a scheduled run and is used directly
                // as the output path. Otherwise the user picks the file.
                _IsScheduledTask = (ControlDefinition != null && ControlDefinition.Value != null && !string.IsNullOrEmpty(ControlDefinition.Value));
                if (_IsScheduledTask) {
                    _FileName = ControlDefinition.Value;
                }
                else if (!SaveDiaLog(out _FileName) || string.IsNullOrEmpty(_FileName))
                {
                    // A cancelled dialog or an empty name ends the operation with false before the
                    // worker is ever started.
                    return false;
                }

                // Only the first widget in the collection is checked. Its container hosts the
                // progress window, and the check applies to scheduled runs as well.
                WidgetControl widget = Device.WidgetCollection[0].Widget as WidgetControl;
                if (widget == null || widget.Content == null || widget.Container == null) {
                    return false;
                }
               
                 if (!_IsScheduledTask) {
                    _ProgressWindow = new VAProgressWindow(widget.Container);
                    _ProgressWindow.Information = Device.ResourceProvider.GetString("res_ExportingModbusContent");
                
                    _ProgressWindow.AttachWorker(_WorkerThread);
                }

                // The output path reaches DoWork as e.Argument.
                _WorkerThread.RunWorkerAsync(_FileName);
               
                if (_IsScheduledTask) {
                    // Scheduled runs have no modal window. IsBusy stays true until the completion
                    // callback is delivered to this thread, so pumping messages here lets the
                    // completion handler run and set _Result before it is returned.
                    while (_WorkerThread.IsBusy) {
                        System.Windows.Forms.Application.DoEvents();
                    };
                }
                else {
                    // Blocks until the completion handler closes the window.
                    _ProgressWindow.ShowDialog();
                }

                // If the completion handler got no result, this is the field's earlier value.
                return _Result;
            }
            catch (Exception ex) {
                Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId,
                                Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                                "Exception occurred while ExtractDeviceInfoOperation", ex);
            }
            // Reached only after an exception, so this path returns false.
            return false;
        }

        /// <summary>
        /// Shows a save dialog that starts on the desktop and suggests a name built from the device
        /// name, the device tag and the current time in the "dd_MMM_yyyy__HH_mm_ss" pattern.
        /// Returns false when the user cancels; fileName is set from the dialog either way.
        /// </summary>
        private bool SaveDiaLog(out string fileName)
        {
            bool result = true;
            SaveFileDialog fileDialog = new SaveFileDialog();
            fileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            // Only RTS devices with a protocol other than None get the .rts extension. RTS without
            // a protocol, and every other model, get .dxf.
            if (Device.Identity.DeviceModel.Equals(DeviceModel.RTS.ToString()))
            {
                if (!Device.Identity.ProtocolType.Equals(ProtocolType.None.ToString()))
                {
                    fileDialog.FileName = Device.Identity["DEVICENAME"] + "_ExtractConfig_" + Device.Identity["DEVICETAG"] + "_" +
                        DateTime.Now.ToString("dd_MMM_yyyy__HH_mm_ss") + ".rts";
                    fileDialog.DefaultExt = ".rts";
                    fileDialog.Filter = "Device Information(*.rts)|*.rts";
                }
                else
                {
                    fileDialog.FileName = Device.Identity["DEVICENAME"] + "_ExtractConfig_" + Device.Identity["DEVICETAG"] + "_" +
                        DateTime.Now.ToString("dd_MMM_yyyy__HH_mm_ss") + ".dxf";
                    fileDialog.DefaultExt = ".dxf";
                    fileDialog.Filter = "Device Information(*.dxf)|*.dxf";
                }
            }
            else
            {
                fileDialog.FileName = Device.Identity["DEVICENAME"] + "_ExtractConfig_" + Device.Identity["DEVICETAG"] + "_" +
                    DateTime.Now.ToString("dd_MMM_yyyy__HH_mm_ss") + ".dxf";
                fileDialog.DefaultExt = ".dxf";
                fileDialog.Filter = "Device Information(*.dxf)|*.dxf";
            }

            // Splitting on invalid file-name characters and joining the pieces drops those
            // characters. For example, a tag "A/B" becomes "AB". Any remaining control characters
            // 0x01 to 0x1F are then replaced with "_".
            fileDialog.FileName = Regex.Replace(string.Concat(fileDialog.FileName.Split(Path.GetInvalidFileNameChars())), @"[\x01-\x1F]", "_");
            // ShowDialog returns a nullable bool here; false means the user cancelled.
            if (!fileDialog.ShowDialog().Value)
            {
                result = false;
            }
            fileName = fileDialog.FileName;
            return result;
        }

        /// <summary>
        /// Loads the protocol-specific configuration file of the device's data source and finds the
        /// ExtractDeviceInfoMap task definition in its "taskSection". From it, works out how much
        /// of the 0 to 90 progress range one exported unit is worth. The remaining step to 100 is
        /// published by DoWork after the data is written.
        /// </summary>
        private void CalculateSingleProgressInterval()
        {
            int totalRegistersToExport = 0;

            DeviceIdentity deviceId = new DeviceIdentity(Device.Identity);
            DataSourceDefinition dsDef = DeviceRegistry.Configuration.GetDeviceDefinition(deviceId).GetDataSource(deviceId.ConnectionType);
            Section taskSection = null;
            // Each branch creates a data source of the configured type only so that its
            // ConfigurationPath can be passed to Load. The branches differ only in the
            // configuration and data source classes used.
            if (Device.Identity.ProtocolType.Equals(ProtocolType.HART.ToString()))
            {
                HartDeviceConfiguration deviceConf = new HartDeviceConfiguration(dsDef.ConfigurationPath);
                HartDataSource dataSource = Activator.CreateInstance(
                    TypeLoader.LoadType(dsDef.Type)) as HartDataSource;
                dataSource.ConfigurationPath = dsDef.ConfigurationPath;
                deviceConf.Load(dataSource.ConfigurationPath);
                taskSection = deviceConf.GetSection("taskSection");
            }
            else
            {
                // Contains checks whether the device's protocol string occurs inside the
                // HART_RTSACP_BLUETOOTH name, so a protocol string that is part of that name also
                // takes this branch.
                if (Device.Identity.DeviceModel.Equals(DeviceModel.RTS.ToString()) &&
                    ProtocolType.HART_RTSACP_BLUETOOTH.ToString().Contains(Device.Identity.ProtocolType))
                {
                    RTSACPDeviceConfiguration deviceConf = new RTSACPDeviceConfiguration(dsDef.ConfigurationPath);
                    RTSACPDataSource dataSource = Activator.CreateInstance(
                        TypeLoader.LoadType(dsDef.Type)) as RTSACPDataSource;
                    dataSource.ConfigurationPath = dsDef.ConfigurationPath;
                    deviceConf.Load(dataSource.ConfigurationPath);
                    taskSection = deviceConf.GetSection("taskSection");
                }
                else if (Device.Identity.ProtocolType.Equals(ProtocolType.FF.ToString()))
                {
                    FFDeviceConfiguration deviceConf = new FFDeviceConfiguration(dsDef.ConfigurationPath);
                    FFDataSource dataSource = Activator.CreateInstance(
                        TypeLoader.LoadType(dsDef.Type)) as FFDataSource;
                    dataSource.ConfigurationPath = dsDef.ConfigurationPath;
                    deviceConf.Load(dataSource.ConfigurationPath);
                    taskSection = deviceConf.GetSection("taskSection");
                }
                else
                {
                    ModbusDeviceConfiguration deviceConf = new ModbusDeviceConfiguration(dsDef.ConfigurationPath);
                    ModbusDataSource dataSource = Activator.CreateInstance(
                         TypeLoader.LoadType(dsDef.Type)) as ModbusDataSource;
                    dataSource.ConfigurationPath = dsDef.ConfigurationPath;
                    deviceConf.Load(dataSource.ConfigurationPath);
                    taskSection = deviceConf.GetSection("taskSection");
                }
            }

            // Uses the first child named ExtractDeviceInfoMap. If it is missing, is not an
            // ExportMapTaskDefinition or has no children, _SingleRegProgressInterval keeps its
            // previous value.
            ExportMapTaskDefinition definition = taskSection.Children.Where(item => item.Name.Equals("ExtractDeviceInfoMap")).
                    FirstOrDefault() as ExportMapTaskDefinition;

            if (definition != null && definition.Children.Count > 0)
            {
                // For these five models on FF, each child counts as one unit; for example, 30
                // children give 3.0 per child. All other devices count register addresses instead.
                if ((Device.Identity.DeviceModel.Equals(DeviceModel.XTE3000.ToString()) || Device.Identity.DeviceModel.Equals(DeviceModel.ICON3000.ToString()) || Device.Identity.DeviceModel.Equals(DeviceModel.ICON2000.ToString()) || Device.Identity.DeviceModel.Equals(DeviceModel.EFS.ToString()) || Device.Identity.DeviceModel.Equals(DeviceModel.F01.ToString()))
                    && Device.Identity.ProtocolType.Equals(ProtocolType.FF.ToString()))
                {
                    totalRegistersToExport = definition.Children.Count;
                    _SingleRegProgressInterval = Convert.ToDouble((90d / Convert.ToDouble(totalRegistersToExport)));
                }
                else
                {
                    totalRegistersToExport = GetTotalNumberOfRegistersToExport(definition);
                    _SingleRegProgressInterval = Convert.ToDouble((90d / Convert.ToDouble(totalRegistersToExport)));
                }
            }
        }

        /// <summary>
        /// Sums inclusive address ranges. For example, 100 to 109 counts 10 and 200 to 204 counts
        /// 5, for a total of 15, so each register is worth 90 / 15 = 6. Every child is cast to
        /// ModbusRegisterRangeDefinition, and a child of any other type throws
        /// InvalidCastException, which reaches DoWork's catch.
        /// </summary>
        private int GetTotalNumberOfRegistersToExport(ExportMapTaskDefinition extractDeviceInfoTask)
        {
            int totalRegistersToExport = 0;
            foreach (IConfigurationElement range in extractDeviceInfoTask.Children)
            {
                ModbusRegisterRangeDefinition dataRange = (ModbusRegisterRangeDefinition)range;
                totalRegistersToExport += dataRange.EndAddress - dataRange.StartAddress + 1;
            }
            return totalRegistersToExport;
        }

        /// <summary>
        /// FileMode.Create replaces an existing file or creates a new one. Errors are logged and
        /// reported as false rather than thrown.
        /// </summary>
        private bool WriteConfigFile(Byte[] data, string filepath)
        {
            bool result = false;

            try
            {
                using (FileStream fstream = new FileStream(filepath, FileMode.Create))
                {
                    fstream.Write(data, 0, data.Length);
                }
                result = true;
                Log.WriteMessage(Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Successfully exported Data to file.");
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Exception occurred while Exporting Data to file.", ex);
            }
            return result;
        }

        #region EventHandler

        private void DoWorkExtractDeviceInfoOperation(object sender, DoWorkEventArgs e)
        {
            bool result = true;
            string filename = e.Argument.ToString();

            try
            {
                // Data monitoring stays on while the export runs. The completion handler switches
                // it back off on every outcome, including the early return below.
                if (Device != null && Device is DeviceUI)
                {
                    (Device as DeviceUI).IsDataMonitoring = true;
                }

                
                // Only scheduled runs publish progress, so only they need the per-unit interval.
                if (_IsScheduledTask)
                {
                    CalculateSingleProgressInterval();
                }
                // The task's Data carries the identifier used to look the task up while polling. A
                // null result, an error status or empty Data ends the work with false.
                DiagnosticInfo diagnosticInfo = Device.DataSource.ExecuteTask("ExtractDeviceInfoMap");
                if (diagnosticInfo == null || StatusCode.IsError(diagnosticInfo.StatusCode) || diagnosticInfo.Data == null || string.IsNullOrEmpty(diagnosticInfo.Data.ToString()))
                {
                    e.Result = false;
                    return;
                }

                DPITaskStatus status = DPITaskStatus.Default;
                DateTime eventTime = DateTime.Now;
                // Each pass looks the task up again by its identifier and reads its current
                // status. The loop ends only on Complete or Aborted.
                while ((status != DPITaskStatus.Complete) && (status != DPITaskStatus.Aborted))
                {
                    _Task = Device.DataSource.GetTask(diagnosticInfo.Data.ToString());
                    status = Device.DataSource.GetTaskStatus(_Task.ID);
                    if (_IsScheduledTask)
                    {
                        if (_SingleRegProgressInterval > 0)
                        {
                            // Progress is the per-unit interval times the units exported so far,
                            // rounded to an integer. For example, 6.0 × 7 gives 42.
                            _DataProgressInterval = Convert.ToInt32(_SingleRegProgressInterval * _Task.ExportedRegisterCount);
                        }
                        else
                        {
                            _DataProgressInterval = 0;
                        }
                        // Values of 100 or more are not published while polling.
                        if (_DataProgressInterval < 100)
                        {
                            (Device as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnUpdateTaskProgressValueEvent", ObjectInfo = _DataProgressInterval.ToString() });
                        }
                    }

                    TimeSpan timespan = DateTime.Now.Subtract(eventTime);
                    // Stops waiting after 120 minutes or on a cancel request. The task itself is
                    // stopped in the completion handler.
                    if (timespan.TotalMinutes > 120 || _WorkerThread.CancellationPending)
                    {
                        status = DPITaskStatus.Aborted;
                    }
                }

                // Only Complete leads to fetching data. Aborted, including a timeout or a cancel,
                // yields false.
                if (status == DPITaskStatus.Complete)
                {
                    int dataLength = Device.DataSource.GetDataLength(_Task.ID);
                    if (dataLength > 0)
                    {
                        Log.WriteMessage(Thread.CurrentThread.ManagedThreadId,
                                  Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Fetching Data - Started");
                        // Data is read in blocks of at most 5000 bytes. For example, 12000 bytes
                        // are read as 5000 at 0, 5000 at 5000 and 2000 at 10000.
                        byte[] buffer = new byte[dataLength];
                        int index = 0;
                        int length = 5000;

                        while (index < dataLength)
                        {
                            if (index + length > dataLength)
                            {
                                length = dataLength - index;
                            }

                            byte[] tempBuffer = Device.DataSource.GetData(_Task.ID, index, length) as byte[];
                            // Copies as many bytes as GetData returned. If GetData returns
                            // anything other than a byte array, the null result throws here and
                            // the catch reports false.
                            Array.Copy(tempBuffer, 0, buffer, index, tempBuffer.Length);

                            index += length;
                        }

                        Log.WriteMessage(Thread.CurrentThread.ManagedThreadId,
                                   Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Fetching Data - Completed.");

                        if (buffer.Length != 0)
                        {
                            result = WriteConfigFile(buffer, filename);
                            // This final publish of 100 is not limited to scheduled runs, and it
                            // happens even when the file write failed.
                            if (_DataProgressInterval < 100)
                            {
                                (Device as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnUpdateTaskProgressValueEvent", ObjectInfo = 100.ToString() });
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
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                                    "Exception occurred while reading values from offline datasource. Message: " + ex.Message, ex);
                // Any exception in the export becomes a false result instead of a worker error.
                result = false;
            }
            e.Result = result;
        }


        /// <summary>
        /// Runs after DoWork returns and ends the wait in Execute, either by closing the progress
        /// window or by letting IsBusy become false. Its steps run even when the export failed.
        /// </summary>
        private void WorkerCompletedExtractDeviceInfoOperation(object sender, RunWorkerCompletedEventArgs e) {
            try {
                
                if (Device != null && Device is DeviceUI)
                {
                    (Device as DeviceUI).IsDataMonitoring = false;
                }
                if (e.Error != null) {
                    Log.Fatal(Thread.CurrentThread.ManagedThreadId,
                                     Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, e.Error.Message);
                }

                if (_Task != null) {
                    Device.DataSource.StopTask(_Task.ID);
                }

                // Closing the window releases the ShowDialog call in Execute.
                if (_ProgressWindow != null) {
                    _ProgressWindow.CloseWindow();
                }

                if (e.Result != null) {
                    if (!_IsScheduledTask) {
                        if ((bool) e.Result) {
                            // The success message appears only if communication is still Good. A
                            // false result always shows the failure message.
                            if (Device.DataSource.GetCommunicationStatus() == CommunicationStatus.Good)
                            {
                                VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_ExportModbusContentIsCompleted"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                            }
                        }
                        else { VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_ExportModbusContentIsUnsuccessful"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true); }
                    }

                    // Execute returns this value.
                    _Result = (bool) e.Result;
                }
            }
            catch (Exception ex) {
                //The following statement writes the exception to log file
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Exception raised:" + ex.Message, ex);
            }
        }
        #endregion EventHandler

    }
}
