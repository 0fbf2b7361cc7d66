/*
 * Writes EOL test results into an Excel worksheet, opens a saved Excel report, and loads actuator
 * configuration values from an XML file into the objects of Uploaderobj. OpenExcelReport and
 * LoadConfiguration each create a BackgroundWorker in the shared _bgThread field and a progress
 * window in _progressWindow; their completion handlers unhook, dispose and null both, so the field
 * holds one worker at a time. Loading runs BrowseConfigurationFile, then ParseLoadConfigFile
 * builds a map of object ID to bytes, ParseObjectValue cuts each object's bytes out, and each
 * value is converted by enum, scaling factor or date before objects not found are listed in a
 * WriteOpeartionWindow. For Excel output, AppendDataInWorkSheet picks the first free row and
 * AddModifiedObjectDataInExcel fills 19 columns per object, using the localized strings from
 * GetReportEventEnumString, which returns empty text when there is no device.
 */
using DPI;
using DPI.Localization;
using DPI.Network;
using Microsoft.Practices.Composite.Events;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Xml.Serialization;
using PRINENOR;
using PRINENOR.Controls.Views;
using Excel = Microsoft.Office.Interop.Excel;

namespace PRINENOR.Controls.ViewModels.EOLTestingViewModel
{

    public partial class EOLTestingViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Append rows in worksheet from screen data, if ini file is already exist in first column
        /// </summary>
        /// <param name="worksheet">Worksheet, Excel file worksheet to which data is to b append</param>
        /// <param name="reportObjectList">List Single Wire report object, List to append into exel report</param>
        private void AppendDataInWorkSheet(Microsoft.Office.Interop.Excel.Worksheet worksheet, List<UPLOADERGROUPOBJECT> reportObjectList)
        {
            //If first cell is already filled move cursor for next row
            int row = worksheet.Cells.SpecialCells(Microsoft.Office.Interop.Excel.XlCellType.xlCellTypeLastCell).Row; // get number of rows      
            // The last used cell gives the last used row; if column A of that row holds data,
            // writing starts on the next row, otherwise that row is reused. On a blank sheet the
            // last cell is A1, which is empty, so writing starts at row 1.
            if (worksheet.Range["A" + row.ToString()].Value != null) // get to advance row from number of rows
            {
                row++;
            }
            //Add object object data for given row in excel report
            foreach (UPLOADERGROUPOBJECT reportObj in reportObjectList)
            {
                // Every row gets the same file, device, order, line and position values from
                // _iniFileName and Uploaderobj; only reportObj changes per row, so Uploaderobj
                // must be set before this runs.
                AddModifiedObjectDataInExcel(worksheet, _iniFileName, Uploaderobj.CFG_FILENAME, Uploaderobj.DEVICE_TYPE, Uploaderobj.CONFIRMATION_NO, Uploaderobj.ITEMNUMBER, Uploaderobj.POSITION_NO, reportObj, row);
                // Each object takes exactly one row, so after the loop row is one past the last
                // written row.
                row++;
            }

            //Add border to cell
            Excel.Range XLrange = worksheet.Range[worksheet.Cells[1, 1], worksheet.Cells[row, 19]];
            // Columns 1 to 19 match the 19 columns written by AddModifiedObjectDataInExcel;
            // AutoFit resizes the whole columns, not just this range.
            XLrange.EntireColumn.AutoFit();
            Excel.Borders border = XLrange.Borders;
            border.LineStyle = Excel.XlLineStyle.xlContinuous;
            // A weight of 2 is Excel's thin border weight.
            border.Weight = 2d;
        }
        /// <summary>
        /// Gets excel instance if excel report is already open.
        /// </summary>
        /// <returns>Returns instance of excel application, if excel report is already open.</returns>
        private Excel.Application GetExcelInstanceIfOpen(string reportFilePath)
        {
            // exlApp is never assigned, so this always returns null; its effect is to end the
            // first Excel process whose window title contains the report file name.
            Excel.Application exlApp = null;
            try
            {
                // FileInfo is used only for Name, the file name without its folder, because Excel
                // shows that name in its window title.
                FileInfo fileInfo = new FileInfo(reportFilePath);

                // Process names are given without the .exe extension.
                Process[] excelProcesses = Process.GetProcessesByName("EXCEL");
                if (excelProcesses.Length > 0)
                {
                    foreach (Process proc in excelProcesses)
                    {
                        // A plain substring match on the title; the first matching process is
                        // killed and the loop stops, so at most one Excel process ends per call.
                        if (proc.MainWindowTitle.Contains(fileInfo.Name))
                        {
                            proc.Kill();
                            // Kill does not wait for the process to exit; the fixed three-second
                            // pause gives it time to end before the caller goes on.
                            Thread.Sleep(3000);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as being denied access to a process, is only logged; the
                // method still returns null.
                Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Error while checking excel report is open : " + ex.Message);
            }

            return exlApp;
        }

        /// <summary>
        /// occur when write is compeleted
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWorkCompleted_AppendDataInExcelReport(object sender, RunWorkerCompletedEventArgs e)
        {
            // Handlers are removed before disposing so the old worker keeps no reference to this
            // view model, and the field is nulled for the next operation.
            if (_bgThread != null)
            {
                _bgThread.DoWork -= OnDoWork_AppendDataInExcelReport;
                _bgThread.RunWorkerCompleted -= OnWorkCompleted_AppendDataInExcelReport;
                _bgThread.Dispose();
                _bgThread = null;
            }
            // A worker exception is logged as fatal and the result is not read.
            if (e.Error != null)
            {
                Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, e.Error.Message);
                return;
            }

            if (e.Result != null)
            {
                // The result must be a bool or the text "True" or "False"; Boolean.Parse throws on
                // any other text. A null result logs nothing.
                if (!Boolean.Parse(Convert.ToString(e.Result)))
                {
                    Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Failed to add modified object data in excel report.");
                }
            }
        }
        /// <summary>
        /// add modified object worksheet range
        /// </summary>
        /// <param name="worKsheeT">Worksheet</param>
        /// <param name="iniFileName">string iniFileName for new added rule</param>
        /// <param name="cfgFileName">string cfgFileName for new added rule</param>
        /// <param name="deviceType">string deviceType for new added rule</param>
        /// <param name="orderCfgNumber">string orderCfgNumber</param>
        /// <param name="lineNumber">Line number of script</param>
        /// <param name="parameterInfo">parameter Info for new added rule</param>
        /// <param name="rowNumber">Row Number</param>
        private void AddModifiedObjectDataInExcel(Microsoft.Office.Interop.Excel.Worksheet worKsheeT, string iniFileName, string cfgFileName, string deviceType, string orderCfgNumber, string lineNumber, string PositionNumber, UPLOADERGROUPOBJECT parameterInfo, int rowNumber)
        {
            //Add data in excel report
            int xtersconn = 0;
            // With no device, xtersconn stays 0 and the row reads "Bluetooth".
            if (_device != null)
            {
                // Only this exact connection type string counts as Bluetooth; any other value is
                // written as RS232.
                if (_device.Identity.ConnectionType == "dpi.xters232.serial.bluetooth")
                {
                    xtersconn = 0;
                }
                else
                {
                    xtersconn = 1;
                }
            }
            worKsheeT.Cells[rowNumber, 1] = xtersconn == 0 ? "Bluetooth" : "RS232"; //Connection type
            worKsheeT.Cells[rowNumber, 2] = iniFileName; //.uploader filename
            worKsheeT.Cells[rowNumber, 3] = cfgFileName; //cfg filename
            worKsheeT.Cells[rowNumber, 4] = deviceType;  //devicetype: varies by device(icon,icon3,xte,xta)
            // Day, abbreviated month and four-digit year, then a 12-hour clock with the AM/PM
            // designator; month name and designator follow the current culture.
            worKsheeT.Cells[rowNumber, 5] = DateTime.Now.ToString("dd-MMM-yyyy hh:mm:ss tt"); // datetime
            // The operator ID cell is left empty when there is no device or identity.
            worKsheeT.Cells[rowNumber, 6] = _device != null && _device.Identity != null ? _device.Identity.GetValueAsString("OPERATOR_ID") : string.Empty; //operatorid
            worKsheeT.Cells[rowNumber, 7] = orderCfgNumber;  //order number
            worKsheeT.Cells[rowNumber, 8] = lineNumber;              //line numer
            worKsheeT.Cells[rowNumber, 9] = PositionNumber;
            // Rows for the two summary events, configuration failed and successfully configured,
            // get a blank parameter number. The comparison is with localized text, so with no
            // device both strings are empty and any row whose ReportEvent is empty is blanked too.
            worKsheeT.Cells[rowNumber, 10] = (parameterInfo.ReportEvent.Equals(GetReportEventEnumString(ReportEventsEnums.CONFIGURATION_FAILURE))
                || parameterInfo.ReportEvent.Equals(GetReportEventEnumString(ReportEventsEnums.SUCCESSFULLY_CONFIGURED))) ? "" : Convert.ToString(parameterInfo.ID); //Param number
            // In columns 12 to 15, when EnumDictionary holds the value, the cell shows the key
            // that maps to it instead of the raw value. If several keys share that value, the
            // first pair in enumeration order wins; values not in the dictionary are written as
            // they are.
            worKsheeT.Cells[rowNumber, 11] = parameterInfo.NAME;            //Parameter name

            // Default
            #region 12
            worKsheeT.Cells[rowNumber, 12] = parameterInfo.EnumDictionary != null && parameterInfo.EnumDictionary.Values.Contains(parameterInfo.DEFAULT_VALUE) ?
                                        parameterInfo.EnumDictionary.FirstOrDefault(item => item.Value.Equals(parameterInfo.DEFAULT_VALUE)).Key :
                                        parameterInfo.DEFAULT_VALUE;
            #endregion

            // CFG_VALUE
            #region 13
            worKsheeT.Cells[rowNumber, 13] = parameterInfo.EnumDictionary != null && parameterInfo.EnumDictionary.Values.Contains(parameterInfo.CONFIGFILEVALUE) ?
                                        parameterInfo.EnumDictionary.FirstOrDefault(item => item.Value.Equals(parameterInfo.CONFIGFILEVALUE)).Key :
                                        parameterInfo.CONFIGFILEVALUE;
            #endregion

            // VALUE
            #region 14
            worKsheeT.Cells[rowNumber, 14] = parameterInfo.EnumDictionary != null && parameterInfo.EnumDictionary.Values.Contains(parameterInfo.VALUE) ?
                                         parameterInfo.EnumDictionary.FirstOrDefault(item => item.Value.Equals(parameterInfo.VALUE)).Key :
                                         parameterInfo.VALUE;
            #endregion

            // Actuator_Value
            #region 15
            worKsheeT.Cells[rowNumber, 15] = parameterInfo.EnumDictionary != null && parameterInfo.EnumDictionary.Values.Contains(parameterInfo.ActuatorValue) ?
                                        parameterInfo.EnumDictionary.FirstOrDefault(item => item.Value.Equals(parameterInfo.ActuatorValue)).Key :
                                        parameterInfo.ActuatorValue;
            #endregion

            // Column 16 gets only a fill color, no value; BGCOLOR is an HTML color text such as
            // the "#E8F0FF" set while loading, and ToOle turns it into the integer color Excel
            // expects.
            worKsheeT.Cells[rowNumber, 16].Interior.Color = ColorTranslator.ToOle(ColorTranslator.FromHtml(parameterInfo.BGCOLOR)); //Cell highlight color
            // Result, event and notes text are copied as they are stored on the object.
            worKsheeT.Cells[rowNumber, 17] = parameterInfo.WriteOperationResult;       //Pass or Fail
            worKsheeT.Cells[rowNumber, 18] = parameterInfo.ReportEvent;                          //Report event
            worKsheeT.Cells[rowNumber, 19] = parameterInfo.ReportNotes;                        //Report notes

        }
        /// <summary>
        /// Get report events enumeration string.
        /// </summary>
        /// <param name="enumValue">Report event enumeration.</param>
        /// <returns>Returns report event enumeration string.</returns>
        private string GetReportEventEnumString(ReportEventsEnums enumValue)
        {
            // Empty text is returned when there is no device or resource provider and for any enum
            // value not listed, so comparisons against this result then match only empty text.
            if (_device != null && _device.ResourceProvider != null)
            {
                switch (enumValue)
                {
                    case ReportEventsEnums.OUT_OF_RANGE:
                        return _device.ResourceProvider.GetString("res_OutOfRange");
                    case ReportEventsEnums.SUCCESSFULLY_CONFIGURED:
                        return _device.ResourceProvider.GetString("res_SuccessfullyConfigured");
                    case ReportEventsEnums.CONFIGURATION_FAILURE:
                        return _device.ResourceProvider.GetString("res_ConfigurationFailed");
                    case ReportEventsEnums.MANUAL_EDIT:
                        return _device.ResourceProvider.GetString("res_ManualEdit");
                    default:
                        return string.Empty;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Get write operation result enumeration string.
        /// </summary>
        /// <param name="enumValue">Write operation result enumeration.</param>
        /// <returns>Returns write operation result enumeration string</returns>
        private string GetWriteOperationResultEnumString(WriteOperationResultEnums enumValue)
        {
            // Same pattern as the report event lookup: localized text for PASSED and FAILED, empty
            // text otherwise or without a device.
            if (_device != null && _device.ResourceProvider != null)
            {
                switch (enumValue)
                {
                    case WriteOperationResultEnums.PASSED:
                        return _device.ResourceProvider.GetString("res_Passed");
                    case WriteOperationResultEnums.FAILED:
                        return _device.ResourceProvider.GetString("res_Failed");
                    default:
                        return string.Empty;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Get report notes enumeration string.
        /// </summary>
        /// <param name="enumValue">Report notes enumeration.</param>
        /// <returns>Returns report notes enumeration string.</returns>
        private string GetReportNotesEnumString(ReportNotesEnums enumValue, string objectListString = "")
        {
            if (_device != null && _device.ResourceProvider != null)
            {
                switch (enumValue)
                {
                    case ReportNotesEnums.OBJ_FAILED:
                        // The resource text is a format string whose {0} is filled with
                        // objectListString, which defaults to empty text.
                        return string.Format(_device.ResourceProvider.GetString("res_ObjectFailedNotes"), objectListString);
                    case ReportNotesEnums.CFG_ERROR:
                        return _device.ResourceProvider.GetString("res_CFGError");
                    case ReportNotesEnums.INI_ERROR:
                        return _device.ResourceProvider.GetString("res_INIERROR");
                    case ReportNotesEnums.INI_ERROR_OR_CUSTOMER_RESQUEST:
                        return _device.ResourceProvider.GetString("res_INIErrorOrCustomerRequest");
                    default:
                        return string.Empty;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Starts a worker that finds the report file and opens it in its associated program; all
        /// UI work runs through Dispatcher.Invoke, so this can be called from a thread other than
        /// the UI thread.
        /// </summary>
        public void OpenExcelReport()
        {
            // This replaces whatever worker the shared _bgThread field held.
            _bgThread = new BackgroundWorker();
            _bgThread.DoWork += OnDoWork_OpenExcelReport;
            _bgThread.RunWorkerCompleted += OnWorkCompleted_OpenExcelReport;
            //Show progress window
            Application.Current.Dispatcher.Invoke(() =>
            {
                _progressWindow = new VAProgressWindow(_container);
                _progressWindow.AutoClose = true;
                _progressWindow.AttachWorker(_bgThread);
                // Reads _device.ResourceProvider, so a device must be set.
                _progressWindow.Information = _device.ResourceProvider.GetString("res_OpeningExcelReport");
                // The worker starts only after AttachWorker, so the progress window is hooked to
                // it before it can finish.
                _bgThread.RunWorkerAsync();
                _progressWindow.ShowProgress(ProgressType.Small);
            });
        }

        private void OnDoWork_OpenExcelReport(object sender, DoWorkEventArgs e)
        {
            // A fixed three-second delay runs before the path lookup.
            Thread.Sleep(3000);
            string excelReportFilePath = string.Empty;
            // The selection view model is created only to read the user's default path preference.
            var cfg = new CFGFileSelectionViewModel(_container, _eventAggregator, _resourceProvider);
            // The preference value is used directly as the full report path; FileInfo.Exists is
            // false for a folder, so the value must name the report file itself.
            if (cfg != null && cfg.Preference != null && cfg.Preference.DefaultFilePathSetting != null && !string.IsNullOrEmpty(cfg.Preference.DefaultFilePathSetting.DefaultExportINIFolderPath))
            {
                excelReportFilePath = cfg.Preference.DefaultFilePathSetting.DefaultExportINIFolderPath;
            }
            else
            {
                // Without that preference the path falls back to
                // DCMlinkEOL_ExcelReport_DEFAULT.xlsx under the DCMlink_EOL\Report folder in the
                // roaming application data folder.
                string fileName = string.Format("DCMlinkEOL_ExcelReport_{0}.xlsx", "DEFAULT");
                excelReportFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\DCMlink_EOL\Report", fileName);
            }
            FileInfo reportInfo = new FileInfo(excelReportFilePath);
            if (reportInfo.Exists)
            {
                // Starting a file path opens it with its associated program; empty text as the
                // result means the report was opened.
                Process.Start(excelReportFilePath);
                e.Result = string.Empty;
            }
            else
            {
                // A non-empty result carries the missing path to the completion handler, which
                // shows it to the user.
                e.Result = excelReportFilePath;
            }
        }

        private void OnWorkCompleted_OpenExcelReport(object sender, RunWorkerCompletedEventArgs e)
        {
            // Errors are only logged; a non-empty result means the file was not found and its path
            // is put into the localized message.
            if (e.Error != null)
            {
                Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, e.Error.Message);
            }
            else if (!string.IsNullOrEmpty(Convert.ToString(e.Result)))
            {
                VAMessageBox.Show(_device.ResourceProvider, string.Format(_device.ResourceProvider.GetString("res_ReportDoesNotExist"), Convert.ToString(e.Result)), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
            }
            // Same cleanup as the other handlers: unhook, dispose and null the shared worker so a
            // later operation can create a new one.
            if (_bgThread != null)
            {
                if (_bgThread.IsBusy)
                {
                    _bgThread.CancelAsync();
                }
                _bgThread.DoWork -= OnDoWork_OpenExcelReport;
                _bgThread.RunWorkerCompleted -= OnWorkCompleted_OpenExcelReport;
                _bgThread.Dispose();
                _bgThread = null;
            }
            // The progress window is closed and released here, after any message box has been
            // shown.
            if (_progressWindow != null)
            {
                _progressWindow.CloseWindow();
                _progressWindow.Dispose();
                _progressWindow = null;
            }
        }

        /// <summary>
        /// Load configuration
        /// </summary>
        public void LoadConfiguration()
        {
            // Cancelling the dialog gives empty text, and nothing is started.
            string configFilename = BrowseConfigurationFile();
            if (string.IsNullOrEmpty(configFilename)) { return; }
            // Unlike OpenExcelReport, the dialog and progress window are created here directly, so
            // this has to be called on the UI thread.
            _bgThread = new BackgroundWorker();
            _bgThread.WorkerSupportsCancellation = true;
            _bgThread.DoWork += DoWork_LoadConfigration;
            _bgThread.RunWorkerCompleted += WorkCompleted_LoadConfigration;
            _progressWindow = new VAProgressWindow(_container);
            _progressWindow.AutoClose = true;
            _progressWindow.AttachWorker(_bgThread);
            // The chosen file path goes to the worker as its argument.
            _bgThread.RunWorkerAsync(configFilename);
            _progressWindow.ShowProgress(ProgressType.Small);
        }

        /// <summary>
        /// Do Work Load Configration
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DoWork_LoadConfigration(object sender, DoWorkEventArgs e)
        {
            string filePath = e.Argument as string;
            List<ObjectInfo> writeFailObjectList = new List<ObjectInfo>();

            // A null or empty map, or a null Uploaderobj, gives a false result and leaves every
            // object unchanged.
            Dictionary<int, byte[]> configObjDict = ParseLoadConfigFile(filePath);

            if (configObjDict != null && configObjDict.Count > 0 && Uploaderobj != null)
            {
                foreach (UPLOADERGROUP group in Uploaderobj.GROUP_LIST)
                {
                    foreach (UPLOADERGROUPOBJECT objInfo in group.OBJECT_LIST)
                    {
                        bool isObjPresentInLoadCfg = false;
                        // Objects whose RW is exactly "W" are skipped: they are neither loaded nor
                        // reported as missing.
                        if (!objInfo.RW.Equals("W"))
                        {
                            if (configObjDict.ContainsKey((int)objInfo.ID)
                                && configObjDict[(int)objInfo.ID] != null)
                            {
                                byte[] byteArray = configObjDict[(int)objInfo.ID];
                                object configFileValue = ParseObjectValue(objInfo, byteArray);
                                // A null value means the object's bytes lie outside the stored
                                // array, so the object is reported as missing.
                                if (configFileValue != null)
                                {
                                    isObjPresentInLoadCfg = true;
                                    // For enum objects the raw value text is looked up as a key;
                                    // if the key is absent VALUE is left unchanged, yet the object
                                    // still counts as loaded.
                                    if (!string.IsNullOrEmpty(objInfo.ENUM_LIST) && objInfo.EnumDictionary != null)
                                    {
                                        if (objInfo.EnumDictionary.ContainsKey(Convert.ToString(configFileValue)))
                                        {
                                            objInfo.VALUE = objInfo.EnumDictionary[Convert.ToString(configFileValue)];
                                        }
                                    }
                                    else
                                    {
                                        int scalingFactor;
                                        double dblCofigFile;
                                        //Value conversion as per client side subscaling requirement
                                        if (int.TryParse(objInfo.SCALING_FACTOR, out scalingFactor) && scalingFactor > 0 &&
                                            double.TryParse(Convert.ToString(configFileValue), out dblCofigFile))
                                        {
                                            objInfo.VALUE = Convert.ToString(dblCofigFile / scalingFactor);
                                        }
                                        else if (objInfo.TYPE.Equals(EOL_SupportedDataTypes.DATE.ToString(), StringComparison.InvariantCultureIgnoreCase)
                                            && !string.IsNullOrEmpty(Convert.ToString(configFileValue)))
                                        {
                                            // DATE values must come back as "MM/dd/yyyy" text;
                                            // ParseExact throws on anything else, which ends the
                                            // worker with an error and a "not completed" message.
                                            DateTime configDate = DateTime.ParseExact(Convert.ToString(configFileValue), "MM/dd/yyyy", CultureInfo.InvariantCulture);
                                            // The en-US culture keeps the month abbreviation in
                                            // English whatever the machine culture is.
                                            objInfo.VALUE = configDate.ToString("dd-MMM-yyyy", CultureInfo.GetCultureInfo("en-US"));
                                        }
                                        else
                                        {
                                            objInfo.VALUE = Convert.ToString(configFileValue);
                                        }
                                    }
                                    // The loaded value is also kept as the configuration file
                                    // value, which the Excel report shows in column 13.
                                    objInfo.CONFIGFILEVALUE = objInfo.VALUE;
                                    // This highlight color marks loaded objects and later fills
                                    // column 16 of the report.
                                    objInfo.BGCOLOR = "#E8F0FF";
                                }
                            }
                            if (!isObjPresentInLoadCfg)
                            {
                                // Missing objects are recorded by group name, ID and parameter
                                // name for the failure window.
                                writeFailObjectList.Add(new ObjectInfo()
                                {
                                    GroupName = group.NAME,
                                    ObjectID = objInfo.ID,
                                    ParameterName = objInfo.NAME
                                });
                            }

                        }
                    }
                }
                // The result is the list when any object was missing, otherwise true; the
                // completion handler tells the two apart by type.
                if (writeFailObjectList.Count > 0)
                {
                    e.Result = writeFailObjectList;
                }
                else
                {
                    e.Result = true;
                }
            }
            else
            {
                e.Result = false;
            }
        }

        /// <summary>
		/// Parse load configration file
		/// </summary>
		/// <param name="filePath">Congiguration filepath</param>
		/// <returns>Dictionary of object id and data byte array</returns>
        private Dictionary<int, byte[]> ParseLoadConfigFile(string filePath)
        {
            // Any exception is swallowed, so a file that cannot be read or parsed gives an empty
            // map or one holding only the entries added before the failure; null is returned only
            // when deserialization yields null.
            Dictionary<int, byte[]> configObjDict = new Dictionary<int, byte[]>();
            try
            {
                PRINENOR.XTERS232.CONFIG configFile;

                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    // The file is read as XML into the CONFIG type, so its structure must match
                    // that type.
                    XmlSerializer serializer = new XmlSerializer(typeof(PRINENOR.XTERS232.CONFIG));
                    configFile = (PRINENOR.XTERS232.CONFIG)serializer.Deserialize(fs);
                    fs.Close();
                }
                if (configFile == null)
                {
                    return null;
                }

                // SUBSET_S is read before SUBSET_M, and a repeated ID overwrites the earlier
                // entry, so SUBSET_M and later entries win.
                foreach (PRINENOR.XTERS232.CONFIGOBJLISTOBJ objects in configFile.OBJLIST.SUBSET_S)
                {
                    if (!string.IsNullOrEmpty(objects.VALUE))
                    {
                        // VALUE holds decimal byte values separated by semicolons; "12;0;255"
                        // becomes {12, 0, 255}. A part outside 0 to 255 or not a number throws and
                        // stops the parse through the outer catch.
                        byte[] dataByteArray = objects.VALUE.Split(';').Select(s => Convert.ToByte(s, 10)).ToArray();
                        if (configObjDict.ContainsKey((int)objects.ID))
                        {
                            configObjDict[(int)objects.ID] = dataByteArray;
                        }
                        else
                        {
                            configObjDict.Add((int)objects.ID, dataByteArray);
                        }
                    }
                }

                foreach (PRINENOR.XTERS232.CONFIGOBJLISTOBJ1 objects in configFile.OBJLIST.SUBSET_M)
                {
                    if (!string.IsNullOrEmpty(objects.VALUE))
                    {
                        byte[] dataByteArray = objects.VALUE.Split(';').Select(s => Convert.ToByte(s, 10)).ToArray();
                        if (configObjDict.ContainsKey((int)objects.ID))
                        {
                            configObjDict[(int)objects.ID] = dataByteArray;
                        }
                        else
                        {
                            configObjDict.Add((int)objects.ID, dataByteArray);
                        }
                    }
                }

            }
            catch (Exception)
            { }

            return configObjDict;
        }

        /// <summary>
        /// Parse the object data
        /// </summary>
        /// <param name="objInfo">Group object info</param>
        /// <param name="dataByteArray">Data byte array</param>
        /// <returns>Object value</returns>
        private object ParseObjectValue(UPLOADERGROUPOBJECT objInfo, byte[] dataByteArray)
        {
            // The object's bytes must fit inside the array; BYTEINDEX 2 with SIZE 2 needs at least
            // 4 bytes, otherwise null is returned.
            if (dataByteArray.Length >= objInfo.BYTEINDEX + objInfo.SIZE)
            {
                byte[] registerData = new byte[objInfo.SIZE];
                Array.Copy(dataByteArray, objInfo.BYTEINDEX, registerData, 0, objInfo.SIZE);
                // The slice is converted by the device data source according to TYPE, so _device
                // must be set.
                var convertedValue = _device.DataSource.GetRegisterValue(registerData, objInfo.TYPE);

                int value = 0, mask;
                // BIT objects with an integer MASK are reduced to the bits the mask selects.
                if (objInfo.TYPE.Equals(EOL_SupportedDataTypes.BIT.ToString()) &&
                    int.TryParse(Convert.ToString(convertedValue), out value) &&
                    int.TryParse(objInfo.MASK, out mask))
                {
                    // mask & -mask keeps only the lowest set bit and the logarithm gives its
                    // position; mask 48 keeps 16, so the shift is 4.
                    double shiftCount = Math.Log10(mask & (-mask)) / Math.Log10(2);
                    // SIZE serves here as the field width in bits, though it was also the byte
                    // count copied above; SIZE 2 gives 3.
                    int maskValueCount = (1 << objInfo.SIZE) - 1;
                    // With value 42, shift 4 and width mask 3: 42 >> 4 is 2, and 2 & 3 is 2.
                    return (maskValueCount) & (value >> (int)shiftCount);
                }

                return convertedValue;
            }

            return null;
        }

        /// <summary>
        /// Work Completed Load Configration
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WorkCompleted_LoadConfigration(object sender, RunWorkerCompletedEventArgs e)
        {
            // The progress window is closed before any message or window appears.
            if (_progressWindow != null)
            {
                _progressWindow.CloseWindow();
                _progressWindow.Dispose();
                _progressWindow = null;
            }

            if (e.Error != null)
            {
                // Any exception in the worker, such as a bad date, shows the same message as a
                // false result.
                VAMessageBox.Show(_device.ResourceProvider, "res_LoadConfigIsNotCompleted", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
            }
            else
            {
                List<ObjectInfo> writeFailList = e.Result as List<ObjectInfo>;
                if (writeFailList != null && writeFailList != null && writeFailList.Count > 0)
                {
                    // A previous failure window is closed and released first, so only one is open
                    // at a time.
                    if (showWriteFailObjects != null)
                    {
                        showWriteFailObjects.Owner = null;
                        showWriteFailObjects.Close();
                        showWriteFailObjects.Dispose();
                        showWriteFailObjects = null;
                    }
                    showWriteFailObjects = new WriteOpeartionWindow(_device, writeFailList, _device.ResourceProvider.GetString("res_ListObjectFailedToImport"));
                    // Show makes the window modeless, so the user can keep working while it is
                    // open.
                    showWriteFailObjects.Show();
                }
                else
                {
                    bool isSuccess;
                    // Only a false result shows the message; true means every object loaded, and
                    // nothing is shown.
                    if (Boolean.TryParse(Convert.ToString(e.Result), out isSuccess) && !isSuccess)
                    {
                        VAMessageBox.Show(_device.ResourceProvider, "res_LoadConfigIsNotCompleted", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                    }
                }
            }

            // The worker is unhooked, disposed and nulled so the next load or report starts with a
            // new one.
            if (_bgThread != null)
            {
                if (_bgThread.IsBusy)
                {
                    _bgThread.CancelAsync();
                }
                _bgThread.DoWork -= DoWork_LoadConfigration;
                _bgThread.RunWorkerCompleted -= WorkCompleted_LoadConfigration;
                _bgThread.Dispose();
                _bgThread = null;
            }
        }

        /// <summary>
        /// Browse configuration file for load configuration
        /// </summary>
        private string BrowseConfigurationFile()
        {
            string filePath = string.Empty;
            OpenFileDialog configFileBrowseDialog = new OpenFileDialog();
            // Browsing starts at the user's desktop, and the filter limits the choice to .icon,
            // .icon3 and .xte files.
            configFileBrowseDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            configFileBrowseDialog.Filter = "ICON, XTE actuator configuration file (*.icon, *.icon3, *.xte)|*.icon;*.icon3;*.xte";
            configFileBrowseDialog.Multiselect = false;
            // ShowDialog returns false on cancel, so empty text is returned, which
            // LoadConfiguration treats as a request to stop.
            if (configFileBrowseDialog.ShowDialog().Value)
            {
                if (!string.IsNullOrEmpty(configFileBrowseDialog.FileName))
                {
                    filePath = configFileBrowseDialog.FileName;
                }
            }

            return filePath;
        }
    }
}
