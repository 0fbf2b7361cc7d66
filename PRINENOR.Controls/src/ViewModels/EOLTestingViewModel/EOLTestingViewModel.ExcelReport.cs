/*
 * Builds an end-of-line test report in Excel from the uploader parameter lists, running the work
 * on a BackgroundWorker. AppendDataInExcelReport starts the worker. Its DoWork handler first
 * prunes passed "no report changed" parameters from _errorReportParameterList. It then picks a
 * report path, either the saved preference or a fixed default under the roaming application data
 * folder. Finally it creates a new two-sheet workbook or appends to the existing one, and returns
 * a boolean through e.Result. _bgThread and _progressWindow are shared fields that the completion
 * handler tears down, and every Excel COM object is released in finally blocks.
 */
using DPI;
using DPI.Localization;
using DPI.Network;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Excel = Microsoft.Office.Interop.Excel;

namespace PRINENOR.Controls.ViewModels.EOLTestingViewModel
{
    public partial class EOLTestingViewModel : INotifyPropertyChanged
    {
        #region Private Methods
        /// <summary>
        /// Returns the full paths of the chosen .ini files, or null when the dialog is cancelled or
        /// closed without a choice.
        /// </summary>
        private string[] SelectINIFiles()
        {
            // Configure open file dialog box
            var dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Title = _device.ResourceProvider.GetString("res_SelectINIFiles");
            // The view model is constructed only to read its saved preference. The initial folder
            // is set only when the whole preference chain is present and the path is non-empty;
            // otherwise the dialog keeps its own default folder.
            var fileSelectionViewModel = new CFGFileSelectionViewModel(_container, _eventAggregator, _resourceProvider);
            if (fileSelectionViewModel != null && fileSelectionViewModel.Preference != null
                && fileSelectionViewModel.Preference.DefaultFilePathSetting != null
                && !String.IsNullOrEmpty(fileSelectionViewModel.Preference.DefaultFilePathSetting.DefaultExportINIFolderPath))
            {
                dlg.InitialDirectory = fileSelectionViewModel.Preference.DefaultFilePathSetting.DefaultExportINIFolderPath;
            }
            dlg.DefaultExt = ".ini";
            // The filter pairs a display label with a pattern, separated by the bar, so only files
            // ending in .ini are listed.
            dlg.Filter = "Ini File(*.ini) |*.ini";
            // Multiselect lets FileNames carry several paths; with it off, the array would hold
            // one entry.
            dlg.Multiselect = true;          

            // Show open file dialog box
            bool? result = dlg.ShowDialog();
            // ShowDialog returns a nullable bool, so both false and null fall through to the null
            // return.
            if (result == true)
            {
                return dlg.FileNames;
            }
            return null;
        }
       
        /// <summary>
        /// This function add row in excel report file.
        /// </summary>
        private void AddRowInExcel(UPLOADERGROUPOBJECT uploaderObject, Excel.Worksheet worKsheeT,string iniFileName , string deviceType, string dateTime, string orderCfgNumber, string lineNumber, string PositionNumber, int rowNumber)
        {
            // Excel cells are 1-based. Columns 1–7 hold the run context, 8–12 the parameter
            // fields, and 13 only a fill colour with no text.
            worKsheeT.Cells[rowNumber, 1] = iniFileName;
            worKsheeT.Cells[rowNumber, 2] = deviceType;
            worKsheeT.Cells[rowNumber, 3] = dateTime;
            // The operator ID is read from the device identity for every row; it is empty when the
            // device or its identity is null.
            worKsheeT.Cells[rowNumber, 4] = _device != null && _device.Identity != null ? _device.Identity.GetValueAsString("OPERATOR_ID") : string.Empty;
            worKsheeT.Cells[rowNumber, 5] = orderCfgNumber;
            worKsheeT.Cells[rowNumber, 6] = lineNumber;
            worKsheeT.Cells[rowNumber, 7] = PositionNumber;
            worKsheeT.Cells[rowNumber, 8] = uploaderObject.ID;
            worKsheeT.Cells[rowNumber, 9] = uploaderObject.NAME;
            worKsheeT.Cells[rowNumber, 10] = uploaderObject.DEFAULT_VALUE;
            worKsheeT.Cells[rowNumber, 11] = uploaderObject.CONFIGFILEVALUE;
            worKsheeT.Cells[rowNumber, 12] = uploaderObject.VALUE;            
            // BGCOLOR is parsed as an HTML colour and converted to the OLE value that
            // Interior.Color takes, which is in BGR order. For example, "#FF0000" becomes 255.
            worKsheeT.Cells[rowNumber, 13].Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.ColorTranslator.FromHtml(uploaderObject.BGCOLOR));
        }
        /// <summary>
        /// Handles completion of the export worker. An error is only logged as fatal, with no
        /// message box. Otherwise e.Result is converted to bool, and a null result converts to
        /// false, so the failure box is shown.
        /// </summary>
        private void OnWorkCompleted_ExportExcelFile(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, e.Error.Message);
            }
            else if (Convert.ToBoolean(e.Result))
            {
                VAMessageBox.Show(_device.ResourceProvider, "res_ReportGeneratedSuccess", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
            }
            else
            {
                VAMessageBox.Show(_device.ResourceProvider, "res_ReportGeneratedFailure", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
            }
            // The progress window is closed, disposed and cleared in every branch, so a later
            // export can open a fresh one.
            if (_progressWindow != null)
            {
                _progressWindow.CloseWindow();
                _progressWindow.Dispose();
                _progressWindow = null;
            }
            if (_bgThread != null)
            {
                if (_bgThread.IsBusy)
                {
                    _bgThread.CancelAsync();
                }
                // Handlers are detached before disposing so the worker holds no delegates pointing
                // back at this view model. Nulling the field means the next export builds a new
                // worker.
                _bgThread.DoWork -= new DoWorkEventHandler(OnDoWork_ExportExcelFile);
                _bgThread.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnWorkCompleted_ExportExcelFile);
                _bgThread.Dispose();
                _bgThread = null;
            }
        }

        /// <summary>
        /// Append row in excel sheet.
        /// </summary>
        public void AppendDataInExcelReport()
        {
            // A new worker is created on each call and stored in the shared _bgThread field. Its
            // outcome is reported through OnWorkCompleted_AppendDataInExcelReport.
            _bgThread = new BackgroundWorker();
            _bgThread.WorkerSupportsCancellation = true;
            _bgThread.DoWork += new DoWorkEventHandler(OnDoWork_AppendDataInExcelReport);
            _bgThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnWorkCompleted_AppendDataInExcelReport);
            _bgThread.RunWorkerAsync();
        }
        private void OnDoWork_AppendDataInExcelReport(object sender, DoWorkEventArgs e)
        {
            bool result = false;
            // Pruning runs on the worker thread before any writing, so parameters that passed and
            // are listed under NO_REPORT_CHANGED never reach the error sheet.
            RemoveNoReportChangedObject();
            var fileSelectionViewModel = new CFGFileSelectionViewModel(_container, _eventAggregator, _resourceProvider);
            if (fileSelectionViewModel != null && fileSelectionViewModel.Preference != null
                && fileSelectionViewModel.Preference.DefaultFilePathSetting != null
                && !String.IsNullOrEmpty(fileSelectionViewModel.Preference.DefaultFilePathSetting.DefaultExportINIFolderPath))
            {                
                // Despite its name, the preference holds the report file path chosen in a save
                // dialog: an existing workbook at that path is appended to and any other path
                // gets a new workbook.
                if (new FileInfo(fileSelectionViewModel.Preference.DefaultFilePathSetting.DefaultExportINIFolderPath).Exists)
                {
                    result = AppendRowInExcel(fileSelectionViewModel.Preference.DefaultFilePathSetting.DefaultExportINIFolderPath, _errorReportParameterList, _configurationReportParameterList);
                }
                else
                {
                    result = CreateExcelAndAppendData(fileSelectionViewModel.Preference.DefaultFilePathSetting.DefaultExportINIFolderPath, _errorReportParameterList, _configurationReportParameterList);
                }
            }
            else
            {
                // The fallback report is DCMlinkEOL_ExcelReport_DEFAULT.xlsx in DCMlink_EOL\Report
                // under the roaming application data folder.
                bool createNewFile = false;
                string defaultFileName = string.Format("DCMlinkEOL_ExcelReport_{0}.xlsx", "DEFAULT");
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\DCMlink_EOL\Report", defaultFileName);
                FileInfo fileInfo = new FileInfo(path);
                // A freshly created directory cannot contain the report, so a new workbook is
                // forced. Otherwise the directory is scanned for an exact, case-sensitive match of
                // the file name.
                if (fileInfo != null && !fileInfo.Directory.Exists)
                {
                    Directory.CreateDirectory(fileInfo.Directory.FullName);
                    createNewFile = true;                    
                }
                else if (fileInfo.Directory.GetFiles().Where(item => item.Name.Equals(defaultFileName)).Count() == 0)
                {
                    createNewFile = true;
                }
                if (createNewFile)
                {
                    result = CreateExcelAndAppendData(path, _errorReportParameterList, _configurationReportParameterList);
                }
                else
                {
                    result = AppendRowInExcel(path, _errorReportParameterList, _configurationReportParameterList);
                }
            }            
            // The boolean is handed to the completion handler through e.Result.
            e.Result = result;
        }

        /// <summary>
        /// Removes object from List where "After Check Value" are equal to "No Report Changes value".
        /// </summary>
        public void RemoveNoReportChangedObject()
        {
            // Nothing is pruned unless the error list and the whole NO_REPORT_CHANGED parameter
            // chain are present.
            if(_errorReportParameterList != null && Uploaderobj!=null && Uploaderobj.NO_REPORT_CHANGED!=null && Uploaderobj.NO_REPORT_CHANGED != null && Uploaderobj.NO_REPORT_CHANGED.PARAMETERLIST!=null)
            {
                foreach (var parameter in Uploaderobj.NO_REPORT_CHANGED.PARAMETERLIST)
                {
                    // A match needs equal NAME and ID and a WriteOperationResult equal to the
                    // localized "res_Passed" text. Only the first match is removed per listed
                    // parameter, so if two passed entries share a name and ID, one stays in the
                    // list.
                    UPLOADERGROUPOBJECT vaParam = _errorReportParameterList.Where(param => (param.NAME.Equals(parameter.NAME)) ? (param.ID.Equals(parameter.ID) ? param.WriteOperationResult.Equals(_device.ResourceProvider.GetString("res_Passed")) : false) : false).FirstOrDefault<UPLOADERGROUPOBJECT>();
                    if (vaParam != null)
                    {
                        _errorReportParameterList.Remove(vaParam);
                    }
                }
            }            
        }

        /// <summary>
        /// Creates a workbook with the error sheet first and the configuration sheet second, saves
        /// it at reportFilePath and closes it. It returns true only if every step through Close
        /// succeeds; any exception is logged and gives false.
        /// </summary>
        private bool CreateExcelAndAppendData(string reportFilePath, List<UPLOADERGROUPOBJECT> errorReportObjectList, List<UPLOADERGROUPOBJECT> configurationReportObjectList)
        {
            bool result = false;
            Excel.Application excel = null;
            Excel.Workbook workBook = null;
            Excel.Worksheet errorReport = null;
            Excel.Worksheet configurationReport = null;
            try
            {
                excel = new Excel.Application();
                // Passing Type.Missing creates a workbook with Excel's default sheets. The active
                // sheet becomes the error report.
                workBook = excel.Workbooks.Add(Type.Missing);
                errorReport = (Excel.Worksheet)workBook.ActiveSheet;
                AddColumnHeaders(errorReport, _device.ResourceProvider.GetString("res_EOLErrorReport"), errorReportObjectList);

                // Worksheets.Add inserts the new sheet before the active one, so the following
                // Move, with errorReport as its After argument, places it second.
                configurationReport= (Excel.Worksheet)workBook.Worksheets.Add(Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                ((Excel._Worksheet)configurationReport).Move(Type.Missing, errorReport);
                AddColumnHeaders(configurationReport, _device.ResourceProvider.GetString("res_EOLConfigurationReport"), configurationReportObjectList);
                ((Excel._Workbook)workBook).SaveAs(reportFilePath, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                ((Excel._Workbook)workBook).Close(Type.Missing, Type.Missing, Type.Missing);
                result = true;
            }
            catch (Exception er)
            {
                result = false;
                Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Error while creating excel report file. Error Message: " + er.Message);

            }
            finally
            {
                // Each COM object is released only if it was assigned, so a failure partway
                // through still frees what was created. Sheets are released before the workbook,
                // and Quit comes before the application release so the Excel process can exit.
                if (errorReport != null)
                {
                    Marshal.ReleaseComObject(errorReport);
                }
                if (configurationReport != null)
                {
                    Marshal.ReleaseComObject(configurationReport);
                }
                if (workBook != null)
                {
                    Marshal.ReleaseComObject(workBook);
                }
                if (excel != null)
                {
                    excel.Quit();
                    Marshal.ReleaseComObject(excel);
                }
            }
            return result;
        }
        #endregion Private Methods

    }
}
