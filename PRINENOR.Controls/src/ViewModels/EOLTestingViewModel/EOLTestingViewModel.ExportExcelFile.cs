/*
 * Builds an Excel report from a set of XML files and saves it, running as a background worker's
 * DoWork handler. The argument list carries the input paths at index 0 and the output path at
 * index 1. Each file that passes schema validation is deserialized into an UPLOADER, and each
 * object in its groups becomes one worksheet row written by AddRowInExcel. The worker result is
 * true after a successful save and false after any logged exception, and the finally block closes
 * and releases the Excel COM objects in both cases.
 */
using SOLRELIO;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using OfficeExecelNR = Microsoft.Office.Interop.Excel;
using System.Xml.Serialization;
using WindowsFormsIntegration = System.Windows.Forms.Integration;

namespace PRINENOR.Controls.ViewModels.EOLTestingViewModel
{
   public partial class EOLTestingViewModel : INotifyPropertyChanged
   {
      #region events

      /// <summary>
      /// Handles the DoWork event of the ExcelExport control.
      /// </summary>
      /// <param name="sender">
      /// The source of the event.
      /// </param>
      /// <param name="e">
      /// The <see cref="System.ComponentModel.DoWorkEventArgs" /> instance containing the event data.
      /// </param>
      void OnDoWork_ExportExcelFile(object sender, DoWorkEventArgs e)
      {
         // The argument must be a List<object>; any other type yields null here, so the index
         // access below throws and the handler reports false.
         var argList = e.Argument as List<object>;
         OfficeExecelNR.Application excel = null;
         OfficeExecelNR.Workbook excelWorkBook = null;
         OfficeExecelNR.Worksheet excelWorkSheet = null;
         try
         {
            // Creating the Application starts Excel through COM interop; if Excel cannot be
            // started, the COM exception goes to the catch block.
            excel = new OfficeExecelNR.Application();
            excelWorkBook = excel.Workbooks.Add(Type.Missing);
            excelWorkSheet = (OfficeExecelNR.Worksheet)excelWorkBook.ActiveSheet;
            if (excel == null)
            {
               VAMessageBox.Show(_device.ResourceProvider, "res_ExcelNotInstalled", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
               return;
            }

            // The as casts give null for mismatched types; a null file array makes the foreach
            // throw, which is reported as false.
            string[] _iniFilesToProcess = argList[0] as string[];
            string _excelFileToSave = argList[1] as string;
            excelWorkSheet.Name = _device.ResourceProvider.GetString("res_EOLReportName");

            // Prepare headers
            excelWorkSheet.Cells[1, 1] = _device.ResourceProvider.GetString("res_INIFileName");
            excelWorkSheet.Cells[1, 2] = _device.ResourceProvider.GetString("res_ActuatorName");
            excelWorkSheet.Cells[1, 3] = _device.ResourceProvider.GetString("res_Date");

            // Columns 4 to 7 get the text format "@" before any data is written, so identifiers
            // and numbers placed there keep leading zeros instead of being converted to numeric
            // values.
            excelWorkSheet.Cells[1, 4].EntireColumn.NumberFormat = "@";
            excelWorkSheet.Cells[1, 4] = _device.ResourceProvider.GetString("res_OperaterID");
            excelWorkSheet.Cells[1, 5].EntireColumn.NumberFormat = "@";
            excelWorkSheet.Cells[1, 5] = _device.ResourceProvider.GetString("res_OrderConfNumber");
            excelWorkSheet.Cells[1, 6].EntireColumn.NumberFormat = "@";
            excelWorkSheet.Cells[1, 6] = _device.ResourceProvider.GetString("res_ItemNumber");
            excelWorkSheet.Cells[1, 7].EntireColumn.NumberFormat = "@";
            excelWorkSheet.Cells[1, 7] = _device.ResourceProvider.GetString("res_PositionOrPieceNumber");
            excelWorkSheet.Cells[1, 8] = _device.ResourceProvider.GetString("res_ObjectID");
            excelWorkSheet.Cells[1, 9] = _device.ResourceProvider.GetString("res_ObjectName");
            excelWorkSheet.Cells[1, 10] = _device.ResourceProvider.GetString("res_ValueFromCFG");
            excelWorkSheet.Cells[1, 11] = _device.ResourceProvider.GetString("res_ValueWrittenInActuator");
            excelWorkSheet.Cells[1, 12] = _device.ResourceProvider.GetString("res_BackgroundColor");

            excelWorkSheet.Cells[1, 1].EntireRow.Font.Bold = true;
            // The HTML hex colour is converted to the OLE colour value that Excel's Interior.Color
            // expects, and only header columns 1 to 12 are filled.
            excelWorkSheet.Range[excelWorkSheet.Cells[1, 1], excelWorkSheet.Cells[1, 12]].Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.ColorTranslator.FromHtml("#B6A2Fe"));
            // The row counter starts below the header and is shared across all files, so rows
            // follow on from file to file; a first file with 3 objects fills rows 2 to 4, and the
            // next file starts at row 5.
            int row = 2;
            foreach (string fileToProcess in _iniFilesToProcess)
            {
               UPLOADER uploader = null;
               // A file that fails validation is skipped without a message, and row does not
               // advance for it.
               if (ValidateSchema(fileToProcess, Path.Combine(Directory.GetCurrentDirectory(), "INIFileSchema.xsd")))
               {
                  using (FileStream fs = new FileStream(fileToProcess, FileMode.Open, FileAccess.Read))
                  {
                     XmlSerializer serializer = new XmlSerializer(typeof(UPLOADER));
                     uploader = (UPLOADER)serializer.Deserialize(fs);
                     fs.Close();
                  }
                  string fileName = Path.GetFileName(fileToProcess);
                  if (uploader != null)
                  {
                     foreach (UPLOADERGROUP group in uploader.GROUP_LIST)
                     {
                        foreach (UPLOADERGROUPOBJECT group_object in group.OBJECT_LIST)
                        {
                           // File-level fields (file name, device type, date, confirmation, item
                           // and position numbers) are repeated on every object's row.
                           AddRowInExcel(group_object, excelWorkSheet, fileName, uploader.DEVICE_TYPE, uploader.DATE, uploader.CONFIRMATION_NO, uploader.ITEMNUMBER, uploader.POSITION_NO, row);
                           row++;
                        }
                     }
                  }
               }
            }
            // After the loop, row is the next unused row, so with 3 data rows this range spans
            // rows 1 to 5.
            OfficeExecelNR.Range rng = excelWorkSheet.Range[excelWorkSheet.Cells[1, 1], excelWorkSheet.Cells[row, 12]];
            rng.EntireColumn.AutoFit();
            var border = rng.Borders;
            border.LineStyle = OfficeExecelNR.XlLineStyle.xlContinuous;
            border.Weight = 2d;
            // With the format left as Type.Missing, Excel uses its default workbook format; an
            // existing or locked target path can raise a COM error that ends in the catch block.
            excelWorkBook.SaveAs(_excelFileToSave, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, OfficeExecelNR.XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            e.Result = true;
         }
         catch (Exception ex)
         {
            // The logged source is built as assembly name, declaring type and method name, joined
            // by dots.
            Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Error while preparing the excel file. Error Message: " + ex.Message);
            e.Result = false;
         }
         finally
         {
            // The workbook is closed and Excel quit before the wrappers are released; the null
            // checks cover a failure partway through creating the Excel objects.
            if (excelWorkBook != null)
               excelWorkBook.Close(Type.Missing, Type.Missing, Type.Missing);
            if (excel != null)
               excel.Quit();
            if (excelWorkSheet != null)
               Marshal.ReleaseComObject(excelWorkSheet);
            if (excelWorkBook != null)
               Marshal.ReleaseComObject(excelWorkBook);
            if (excel != null)
               Marshal.ReleaseComObject(excel);
         }
      }

      #endregion
   }
}
