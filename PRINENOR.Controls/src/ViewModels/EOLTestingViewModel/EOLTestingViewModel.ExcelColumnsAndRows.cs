/*
 * Writes EOL test results into an Excel report workbook through COM interop. AddColumnHeaders
 * names a worksheet, writes 19 localized captions into row 1, styles that row, and then has
 * AddModifiedObjectDataInExcel write one row per object from row 2 on. It finishes by auto-fitting
 * and bordering the filled block. AppendRowInExcel opens the report file, finds the error and
 * configuration sheets by their localized names, and hands each non-empty list to
 * AppendDataInWorkSheet. It then saves and closes the workbook and releases every COM reference in
 * its finally block.
 */
#region Usings

using DPI;
using DPI.FF;
using DPI.FF.ViewModels;
using DPI.Network;
using Excel = Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Lifetime;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

#endregion Usings

namespace PRINENOR.Controls.ViewModels.EOLTestingViewModel
{
    public partial class EOLTestingViewModel : INotifyPropertyChanged
    {
        #region Private Methods
        /// <summary>
        /// Every data row takes its file, device, order, item and position values from the shared
        /// fields _iniFileName and Uploaderobj, so those must be set before the call. Only the
        /// group object changes from row to row.
        /// </summary>
        private void AddColumnHeaders(Excel.Worksheet worksheet, string workSheetName, List<UPLOADERGROUPOBJECT> objectsToAdd)
        {
            // Excel cells are 1-based, so the header goes into row 1 and columns 1 to 19.
            int rowIndex = 1;
            worksheet.Name = workSheetName;

            // CONNECTION_TYPE
            worksheet.Cells[rowIndex, 1] = _device.ResourceProvider.GetString("res_ConnectionType");
            // INI_FILENAME
            worksheet.Cells[rowIndex, 2] = _device.ResourceProvider.GetString("res_INIFileName");
            // CFG_FILENAME 
            worksheet.Cells[rowIndex, 3] = _device.ResourceProvider.GetString("res_CFGFileName");
            // DEVICE_TYPE
            worksheet.Cells[rowIndex, 4] = _device.ResourceProvider.GetString("res_DeviceType");
            // Date
            worksheet.Cells[rowIndex, 5] = _device.ResourceProvider.GetString("res_Date");
            // res_OperaterId
            worksheet.Cells[rowIndex, 6].EntireColumn.NumberFormat = "@";
            // Columns 6 to 9 are set to text format ("@") before their caption is written. Values
            // entered there later stay as typed, so an ID with leading zeros is not turned into a
            // number.
            worksheet.Cells[rowIndex, 6] = _device.ResourceProvider.GetString("res_OperaterID");
            // res_OrderConfNumber
            worksheet.Cells[rowIndex, 7].EntireColumn.NumberFormat = "@";
            worksheet.Cells[rowIndex, 7] = _device.ResourceProvider.GetString("res_OrderConfNumber");
            // ITEMNUMBER
            worksheet.Cells[rowIndex, 8].EntireColumn.NumberFormat = "@";
            worksheet.Cells[rowIndex, 8] = _device.ResourceProvider.GetString("res_ItemNumber");
            // PIECE_NO
            worksheet.Cells[rowIndex, 9].EntireColumn.NumberFormat = "@";
            worksheet.Cells[rowIndex, 9] = _device.ResourceProvider.GetString("res_PositionOrPieceNumber");
            // OBJECT_ID
            worksheet.Cells[rowIndex, 10] = _device.ResourceProvider.GetString("res_ObjectIDWithoutColon");
            // OBJECT_NAME
            worksheet.Cells[rowIndex, 11] = _device.ResourceProvider.GetString("res_ObjectName");
            // INI_VALUE
            worksheet.Cells[rowIndex, 12] = _device.ResourceProvider.GetString("res_INIValue");
            // CFG_VALUE
            worksheet.Cells[rowIndex, 13] = _device.ResourceProvider.GetString("res_CFGValue");
            // DATASET_VALUE
            worksheet.Cells[rowIndex, 14] = _device.ResourceProvider.GetString("res_DatasetValue");
            // ACTUATOR_VALUE
            worksheet.Cells[rowIndex, 15] = _device.ResourceProvider.GetString("res_ActuatorValue");
            // Background Color
            worksheet.Cells[rowIndex, 16] = _device.ResourceProvider.GetString("res_BackgroundColor");
            // WRITE_OPERATION_RESULT
            worksheet.Cells[rowIndex, 17] = _device.ResourceProvider.GetString("res_WriteOperationResult");
            // EVENT
            worksheet.Cells[rowIndex, 18] = _device.ResourceProvider.GetString("res_Event");
            // NOTES
            worksheet.Cells[rowIndex, 19] = _device.ResourceProvider.GetString("res_NotesWithoutColon");

            //Bold the header
            worksheet.Cells[1, 1].EntireRow.Font.Bold = true;

            //BG Color
            worksheet.Range[worksheet.Cells[1, 1], worksheet.Cells[1, 19]].Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.ColorTranslator.FromHtml("#B6A2Fe"));

            // rowIndex is now 2, the first data row.
            rowIndex++;

            // Append the rows in the file
            if (objectsToAdd != null)
            {
                // With three objects, rows 2, 3 and 4 are written and rowIndex ends at 5. With a
                // null list only the header is written.
                foreach (UPLOADERGROUPOBJECT objectToAdd in objectsToAdd)
                {
                    // The row number is passed in, and rowIndex is advanced here after each call
                    // rather than inside the callee.
                    AddModifiedObjectDataInExcel(worksheet, _iniFileName, Uploaderobj.CFG_FILENAME, Uploaderobj.DEVICE_TYPE, Uploaderobj.CONFIRMATION_NO, Uploaderobj.ITEMNUMBER, Uploaderobj.POSITION_NO, objectToAdd, rowIndex);
                    rowIndex++;
                }
            }

            // rowIndex already points one past the last row handed to
            // AddModifiedObjectDataInExcel, so with three objects this range is A1:S5. With a null
            // list it is A1:S2.
            Excel.Range range = worksheet.Range[worksheet.Cells[1, 1], worksheet.Cells[rowIndex, 19]];
            range.EntireColumn.AutoFit();


            // Optional formatting (e.g., border style and weight)

            var border = range.Borders;
            // The line style and weight apply to all cell borders in the range, header row
            // included.
            border.LineStyle = Excel.XlLineStyle.xlContinuous;
            border.Weight = Excel.XlBorderWeight.xlThin;
        }

        /// <summary>
        /// Returns true only if the workbook was saved and closed without an exception. Any failure
        /// is logged and returns false. A missing sheet or an empty list is skipped, and the file
        /// is still saved.
        /// </summary>
        private bool AppendRowInExcel(string reportFilePath, List<UPLOADERGROUPOBJECT> errorReportObjectList, List<UPLOADERGROUPOBJECT> configurationReportObjectList)
        {
            bool result = false;
            Excel.Application excelInstance = null;
            Excel.Workbook workbook = null;

            Excel.Worksheet errorReport = null;
            Excel.Worksheet configurationReport = null;

            try
            {
                // Check for if the file is already opened.
                excelInstance = GetExcelInstanceIfOpen(reportFilePath);
                if (excelInstance != null)
                {
                    // Not reached: GetExcelInstanceIfOpen always returns null (it only kills an
                    // Excel process showing the report), so a new instance is always started below.
                    workbook = excelInstance.ActiveWorkbook;
                }
                else
                {
                    // Get new excel instance
                    excelInstance = (Excel.Application)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));

                    // The application object comes from its COM class id on the line above. Every
                    // optional Open parameter is passed as Missing.Value so that Excel uses its
                    // own default for it.
                    workbook = excelInstance.Workbooks.Open(reportFilePath, Missing.Value, Missing.Value,
                            Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);
                }

                // OfType keeps only worksheets, so chart sheets are ignored. The name must equal
                // the localized string exactly. If no sheet matches, the result is null and that
                // list is not appended.
                errorReport = workbook.Sheets.OfType<Excel.Worksheet>()
                                            .Where(sheetObj => sheetObj.Name.Equals(_device.ResourceProvider.GetString("res_EOLErrorReport")))
                                            .FirstOrDefault();

                if (errorReportObjectList != null && errorReportObjectList.Count > 0 && errorReport != null)
                {
                    AppendDataInWorkSheet(errorReport, errorReportObjectList);
                }


                configurationReport = workbook.Sheets.OfType<Excel.Worksheet>()
                                                    .Where(sheetObj => sheetObj.Name.Equals(_device.ResourceProvider.GetString("res_EOLConfigurationReport")))
                                                    .FirstOrDefault();

                // The configuration list is appended on the same terms as the error list, to its
                // own sheet.
                if (configurationReportObjectList != null && configurationReportObjectList.Count > 0 && configurationReport != null)
                {
                    AppendDataInWorkSheet(configurationReport, configurationReportObjectList);
                }

                // Close is called through _Workbook because the interop Workbook type exposes both
                // a Close method and a Close event. The cast picks the method.
                workbook.Save();
                ((Excel._Workbook)workbook).Close();

                result = true;
            }
            catch (Exception e)
            {
                result = false;
                // The log entry records the thread id and the assembly, class and method name,
                // along with the exception message.
                Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Error while appending row in the excel. Error Message: " + e.Message);
            }
            finally
            {
                // The sheet, workbook and application references are released so that the COM
                // wrappers do not keep the Excel process alive. The worksheets are released first
                // and the application last.
                if (errorReport != null)
                    Marshal.ReleaseComObject(errorReport);

                if (configurationReport != null)
                    Marshal.ReleaseComObject(configurationReport);

                if (workbook != null)
                    Marshal.ReleaseComObject(workbook);

                if (excelInstance != null)
                {
                    // The instance is always the one started above, so quitting it closes no
                    // user session.
                    excelInstance.Quit();
                    Marshal.ReleaseComObject(excelInstance);
                }
            }

            // result is set only on the last step of the try block, so any exception before that
            // leaves it false.
            return result;
        }

        #endregion Private Methods
    }
}
