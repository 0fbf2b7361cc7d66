/*
 * Exports the open and close profile data-point tables of a torque or pressure profile widget to a
 * tab-separated text file with an .xls name. Execute picks the two table layouts by profile type
 * through GetTableLayoutName and asks for a path with SaveDiaLog. It then runs OnDoWork_Export on
 * a BackgroundWorker while a progress window is shown. The worker builds the text on the controls'
 * dispatcher from GetTableHeader and GetRowLabelAndValue, writes it to _FileName, and records the
 * outcome in both _Result and e.Result. OnWorkCompleted_Export reports success or failure in a
 * message box, and Execute returns _Result after ShowDialog.
 */
using DPI;
using DPI.Client.DTM;
using DPI.Controls;
using DPI.Data;
using DPI.DeviceUI;
using DPI.Hart;
using DPI.UI;
using DPI.XTERS232;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Unity;
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using System.Linq;
using System.Text;
using PRINENOR.Controls;
using PRINENOR.Controls.Events;
using PRINENOR.Controls.Helper;
using PRINENOR.Controls.Properties;
using PRINENOR.Database;
using PRINENOR.FF.DTM;
using PRINENOR.HART.DTM;
using PRINENOR.Modbus.DTM;
using PRINENOR.XTERS232.DTM;
using DPI.FF;
using System.Windows;
using System.Reflection;
using Log = DPI.Log;
using System.Data.SqlServerCe;
using System.Data;
using ItemCollection = System.Windows.Controls.ItemCollection;

namespace PRINENOR.Controls
{
    /// <summary>
    /// For exporting the torque profile data points.
    /// </summary>
    public class WritePSTDataPointsToFileOperation : OperationBase
    {
        #region Private fields
        /// <summary>
        /// To get individual control details
        /// </summary>
        private IWidgetController _CurrentController = null;

        /// <summary>
        /// Event object to refresh the control
        /// </summary>
        private UpdateControlEvent _UpdateControlEvent = null;

        /// <summary>
        /// Event aggregator
        /// </summary>
        private IEventAggregator _EventAggregator = null;

        /// <summary>
        /// Progress window
        /// </summary>
        private VAProgressWindow _ProgressWindow = null;

        /// <summary>
        /// To capture operation result
        /// </summary>
        private bool _Result;

        /// <summary>
        /// Path chosen in SaveDiaLog. Execute sets it before the worker starts, and OnDoWork_Export
        /// creates the file at this path.
        /// </summary>
        private string _FileName = string.Empty;
        #endregion

        #region Constructor
        public WritePSTDataPointsToFileOperation(DPI.UI.IWidgetController controller)
            : base(controller)
        {
            // The controller must be a VATorqueProfileWidgetController, because GetTableLayoutName
            // casts it without a type check.
            _CurrentController = controller;
        }
        #endregion

        #region Public fields
        /// <summary>
        /// Invokes the export functionality
        /// </summary>
        /// <returns>Provides the execution result</returns>
        public new bool Execute()
        {
            //Resolve EventAggregator from Unity
            if (((DeviceUI)Device).UnityContainer != null)
            {
                // Device is cast to DeviceUI here and below, so the operation requires a DeviceUI
                // device. A null container leaves both event fields null.
                _EventAggregator = ((DeviceUI)Device).UnityContainer.Resolve<IEventAggregator>();
            }

            //Get UpdateControl Event
            if (_EventAggregator != null)
            {
                _UpdateControlEvent = _EventAggregator.GetEvent<UpdateControlEvent>();
            }

            string OpenDataPointTableLayoutName = string.Empty;
            string CloseDataPointTableLayoutName = string.Empty;
            // Both names stay empty when the controller matches none of the known profile cases,
            // and the lookups below then receive an empty name.
            GetTableLayoutName(_CurrentController, out OpenDataPointTableLayoutName, out CloseDataPointTableLayoutName);

            TableLayoutControl openProfileDataPointsTableLayout = _CurrentController.GetControl(OpenDataPointTableLayoutName) as TableLayoutControl;
            TableLayoutControl closeProfileDataPointsTableLayout = _CurrentController.GetControl(CloseDataPointTableLayoutName) as TableLayoutControl;
            // The export goes ahead only when both tables exist and the open table has rows. An
            // empty close table is allowed, and the worker pads its side with blank cells.
            if (openProfileDataPointsTableLayout != null && closeProfileDataPointsTableLayout != null &&
                openProfileDataPointsTableLayout.TableRows.Count > 0)
            {
                // Derives the profile text for the file name from the open-table name. For
                // example, PSTOpenPressureProfileDataPointsTableLayout becomes PSTPressure and
                // PSTOpenArchivedTorqueProfileDataPointsTableLayout becomes PSTArchivedTorque. A
                // name without DataPointsTableLayout only loses Open.
                if (OpenDataPointTableLayoutName.Contains("DataPointsTableLayout"))
                {
                    OpenDataPointTableLayoutName = OpenDataPointTableLayoutName.Replace("ProfileDataPointsTableLayout", "").Replace("Open", "");
                }
                else
                {
                    OpenDataPointTableLayoutName = OpenDataPointTableLayoutName.Replace("Open", "");
                }

                // Cancelling the dialog, or an empty path, ends the operation with false before
                // any worker is created.
                if (!SaveDiaLog(OpenDataPointTableLayoutName, out _FileName) || string.IsNullOrEmpty(_FileName))
                {
                    return false;
                }

                var workerThreadFF = new BackgroundWorker();
                workerThreadFF.WorkerReportsProgress = true;
                workerThreadFF.WorkerSupportsCancellation = true;
                workerThreadFF.DoWork += OnDoWork_Export;
                workerThreadFF.RunWorkerCompleted += OnWorkCompleted_Export;

                //Show Progress bar window
                var progressWindow = new VAProgressWindow(((DeviceUI)Device).UnityContainer);
                progressWindow.Information = Device.ResourceProvider.GetString("res_ExportingData");
                progressWindow.AttachWorker(workerThreadFF);
                progressWindow.AutoClose = true;
                //Start the worker thread
                workerThreadFF.RunWorkerAsync(_FileName);
                progressWindow.ShowDialog();
            }
            else
            {
                ShowMessage(false);
                return false;
            }
            // This is the value OnDoWork_Export last stored: true after a completed write, false
            // after an exception, and otherwise its earlier value, which starts as false.
            return _Result;
        }

        /// <summary>
        /// Maps the controller's profile to the names of its open and close data-point tables.
        /// Dataset views are matched on the integer ProfileType, and live views on the Is flags
        /// checked in order, so the first true flag wins. Pressure and archived pressure profiles
        /// share one table pair. With no match, both names stay empty.
        /// </summary>
        private void GetTableLayoutName(IWidgetController Controller, out string OpenDataPointTableLayoutName, out string CloseDataPointTableLayoutName)
        {
            OpenDataPointTableLayoutName = string.Empty;
            CloseDataPointTableLayoutName = string.Empty;

            // Each of these casts throws InvalidCastException when the controller is not a
            // VATorqueProfileWidgetController.
            if (((VATorqueProfileWidgetController)Controller).IsDataset)
            {
                if (((VATorqueProfileWidgetController)Controller).ProfileType == Convert.ToInt32(ProfileType.PSTPressureProfileType))
                {
                    OpenDataPointTableLayoutName = "PSTOpenPressureProfileDataPointsTableLayout";
                    CloseDataPointTableLayoutName = "PSTClosePressureProfileDataPointsTableLayout";
                }
                else if (((VATorqueProfileWidgetController)Controller).ProfileType == Convert.ToInt32(ProfileType.PSTArchivePressureProfileType))
                {
                    OpenDataPointTableLayoutName = "PSTOpenPressureProfileDataPointsTableLayout";
                    CloseDataPointTableLayoutName = "PSTClosePressureProfileDataPointsTableLayout";
                }

                else if (((VATorqueProfileWidgetController)Controller).ProfileType == Convert.ToInt32(ProfileType.PSTTorqueProfileType))
                {
                    OpenDataPointTableLayoutName = "PSTOpenTorqueProfileDataPointsTableLayout";
                    CloseDataPointTableLayoutName = "PSTCloseTorqueProfileDataPointsTableLayout";
                }

                else if (((VATorqueProfileWidgetController)Controller).ProfileType == Convert.ToInt32(ProfileType.PSTArchiveTorqueProfileType))
                {
                    OpenDataPointTableLayoutName = "PSTOpenArchivedTorqueProfileDataPointsTableLayout";
                    CloseDataPointTableLayoutName = "PSTCloseArchivedTorqueProfileDataPointsTableLayout";
                }

                else if (((VATorqueProfileWidgetController)Controller).ProfileType == Convert.ToInt32(ProfileType.SelfCalibrationPressureProfileType))
                {
                    OpenDataPointTableLayoutName = "SelfCalibrationOpenPressureProfileDataPointsTableLayout";
                    CloseDataPointTableLayoutName = "SelfCalibrationClosePressureProfileDataPointsTableLayout";
                }
            }
            else
            {
                if (((VATorqueProfileWidgetController)Controller).IsPSTPressureProfile)
                {
                    OpenDataPointTableLayoutName = "PSTOpenPressureProfileDataPointsTableLayout";
                    CloseDataPointTableLayoutName = "PSTClosePressureProfileDataPointsTableLayout";
                }
                else if (((VATorqueProfileWidgetController)Controller).IsPSTArchivePressureProfile)
                {
                    OpenDataPointTableLayoutName = "PSTOpenPressureProfileDataPointsTableLayout";
                    CloseDataPointTableLayoutName = "PSTClosePressureProfileDataPointsTableLayout";
                }

                else if (((VATorqueProfileWidgetController)Controller).IsPSTTorqueProfile)
                {
                    OpenDataPointTableLayoutName = "PSTOpenTorqueProfileDataPointsTableLayout";
                    CloseDataPointTableLayoutName = "PSTCloseTorqueProfileDataPointsTableLayout";
                }

                else if (((VATorqueProfileWidgetController)Controller).IsPSTArchiveTorqueProfile)
                {
                    OpenDataPointTableLayoutName = "PSTOpenArchivedTorqueProfileDataPointsTableLayout";
                    CloseDataPointTableLayoutName = "PSTCloseArchivedTorqueProfileDataPointsTableLayout";
                }

                else if (((VATorqueProfileWidgetController)Controller).IsSelfCalibrationPressureProfile)
                {
                    OpenDataPointTableLayoutName = "SelfCalibrationOpenPressureProfileDataPointsTableLayout";
                    CloseDataPointTableLayoutName = "SelfCalibrationClosePressureProfileDataPointsTableLayout";
                }
            }
        }

        /// <summary>
        /// Shows a save dialog filtered to .xls, with a suggested name built from the device tag,
        /// the profile text and the current time. It returns false only when the dialog returns
        /// false. fileName is always replaced by the dialog's FileName, so after a cancel it still
        /// holds the suggested name.
        /// </summary>
        private bool SaveDiaLog(string profileType, out string fileName)
        {
            bool fileCreateSuccessfully = true;
            SaveFileDialog saveFile = new SaveFileDialog();

            // The listed device models get the _DataPoints_ suffix and all other models get
            // _ProfileDataPoints_. For example, tag V1 with profile PSTPressure on another model
            // gives V1_PSTPressure_ProfileDataPoints_, then the dd_MMM_yyyy__HH_mm_ss time stamp
            // and .xls.
            if (Device.Identity.DeviceModel == "XTE3000" || Device.Identity.DeviceModel == "ICON3000" || Device.Identity.DeviceModel == "ICON2000" || Device.Identity.DeviceModel == "EFS" || Device.Identity.DeviceModel=="F01")
                fileName = Device.Identity["DEVICETAG"] + "_" + profileType + "_DataPoints_" + DateTime.Now.ToString("dd_MMM_yyyy__HH_mm_ss") + ".xls";
            else
                fileName = Device.Identity["DEVICETAG"] + "_" + profileType + "_ProfileDataPoints_" + DateTime.Now.ToString("dd_MMM_yyyy__HH_mm_ss") + ".xls";

            // Splitting on the invalid file-name characters and joining the pieces removes those
            // characters. Any remaining characters from 0x01 to 0x1F are then replaced with
            // underscores.
            saveFile.FileName = System.Text.RegularExpressions.Regex.Replace(string.Concat(fileName.Split(System.IO.Path.GetInvalidFileNameChars())), @"[\x01-\x1F]", "_");
            saveFile.DefaultExt = ".xls";
            saveFile.Filter = "Excel document(*.xls)|*.xls";
            // ShowDialog returns a nullable bool, so only an explicit false counts as a cancel.
            if (false == saveFile.ShowDialog())
            {
                fileCreateSuccessfully = false;
            }

            fileName = saveFile.FileName;
            return fileCreateSuccessfully;
        }
        #endregion


        #region Event handlers

        /// <summary>
        /// Profile data points export
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDoWork_Export(object sender, DoWorkEventArgs e)
        {
            // This runs on the worker thread and reads WPF controls and their items through the
            // controls' dispatcher.
            // Any exception is logged and reported as a failed export through e.Result.
            try
            {
                // Starts as failure, so a null controller, which skips the export, is reported as
                // a failed export.
                e.Result = false;
                if (_CurrentController != null)
                {
                    string OpenDataPointTableLayoutName = string.Empty;
                    string CloseDataPointTableLayoutName = string.Empty;
                    // The layout names are worked out again here rather than passed from Execute,
                    // so the controller's profile state must still match what Execute saw.
                    GetTableLayoutName(_CurrentController, out OpenDataPointTableLayoutName, out CloseDataPointTableLayoutName);

                    TableLayoutControl openProfileDataPointsTableLayout = _CurrentController.GetControl(OpenDataPointTableLayoutName) as TableLayoutControl;
                    TableLayoutControl closeProfileDataPointsTableLayout = _CurrentController.GetControl(CloseDataPointTableLayoutName) as TableLayoutControl;

                    string fileText = string.Empty;
                    // The delegate runs synchronously through the open table's dispatcher, so
                    // fileText is complete when Invoke returns. Both tables are read through that
                    // one dispatcher.
                    openProfileDataPointsTableLayout.Dispatcher.Invoke(new Action(() =>
                    {
                    // The header line holds the open table's column labels followed by the close
                    // table's, each ending in a tab, and then a CRLF.
                    fileText = GetTableHeader(openProfileDataPointsTableLayout);
                    fileText += GetTableHeader(closeProfileDataPointsTableLayout);

                    fileText += "\r\n";

                    ItemCollection openTableLayoutItems = openProfileDataPointsTableLayout.Items;
                    ItemCollection closeTableLayoutItems = closeProfileDataPointsTableLayout.Items;

                    // The line count is the larger table's row count. For example, 5 open rows and
                    // 3 close rows give 5 lines, and the last two carry two empty cells for the
                    // close side.
                    int maxTableReportRow = openTableLayoutItems.Count > closeTableLayoutItems.Count ? openTableLayoutItems.Count : closeTableLayoutItems.Count;
                    if (maxTableReportRow > 0)
                    {
                        for (int i = 0; i < maxTableReportRow; i++)
                        {
                            string rowValue = string.Empty;

                            if (i < openTableLayoutItems.Count)
                            {
                                rowValue = GetRowLabelAndValue(openTableLayoutItems[i]);
                            }
                            else
                            {
                                // The two tabs stand for one label cell and one value cell,
                                // matching the two-column layout of each side.
                                rowValue = "\t\t"; //As one row have two columns
                            }

                            if (i < closeTableLayoutItems.Count)
                            {
                                rowValue += GetRowLabelAndValue(closeTableLayoutItems[i]);

                            }
                            else
                            {
                                rowValue += "\t\t"; //As one row have two columns
                            }

                            fileText += rowValue + "\r\n";
                        }
                    }

                    // Only EHO devices on PressureProfileWidget and M2CP devices on
                    // PSTFSTTorqueProfileWidget get an extra information table, appended after an
                    // empty line.
                    if ((Device.Identity.DeviceModel.Equals("EHO") && Device.WidgetSetName.Equals("PressureProfileWidget")) ||
                        (Device.Identity.DeviceModel.Equals("M2CP") && Device.WidgetSetName.Equals("PSTFSTTorqueProfileWidget")))
                    {
                        if (_CurrentController != null)
                        {
                            TableLayoutControl PSTProfileDataPointsTableLayout = null;
                            // For M2CP, the information table is used only with the PST torque
                            // profile type. For any other type the layout stays null and nothing
                            // is appended.
                            if (Device.Identity.DeviceModel.Equals("EHO"))
                            {
                                PSTProfileDataPointsTableLayout = _CurrentController.GetControl("PSTPressureProfileInformationTableLayout") as TableLayoutControl;
                            }
                            else if ((Device.Identity.DeviceModel.Equals("M2CP")) && (((VATorqueProfileWidgetController)_CurrentController).ProfileType == Convert.ToInt32(ProfileType.PSTTorqueProfileType)))

                            {
                                PSTProfileDataPointsTableLayout = _CurrentController.GetControl("PSTTorqueProfileInformationTableLayout") as TableLayoutControl;

                            }

                            ObservableCollection<ObservableCollection<UIElement>> tableRows = new ObservableCollection<ObservableCollection<UIElement>>();
                            string TableRowText = string.Empty;

                            if (PSTProfileDataPointsTableLayout != null)
                            {
                                ItemCollection PSTProfileTableLayoutItems = PSTProfileDataPointsTableLayout.Items;
                                tableRows = PSTProfileDataPointsTableLayout.TableRows;
                                ControlCollection ColumnControls = PSTProfileDataPointsTableLayout.ControlList;
                                // Column headers are read from ControlList by column index, and
                                // only static text columns add a label.
                                for (int i = 0; i < PSTProfileDataPointsTableLayout.Columns.Count; i++)
                                {
                                    if (ColumnControls[i] is VAStaticTextBlock)
                                    {
                                        TableRowText = TableRowText + (ColumnControls[i] as VAStaticTextBlock).LabelText + "\t";
                                    }
                                }
                                TableRowText = TableRowText + "\r\n";

                                // Write file content
                                if (tableRows != null)
                                {
                                    // foreach casts each item to ObservableCollection<UIElement>,
                                    // so an item of another type throws and the whole export fails
                                    // through the catch below.
                                    foreach (ObservableCollection<UIElement> row in PSTProfileTableLayoutItems)
                                    {
                                        string rowValue = string.Empty;

                                        for (int i = 0; i < row.Count; i++)
                                        {
                                            var item = row[i];
                                            if (item is VAStaticTextBlock)
                                            {
                                                rowValue = rowValue + (item as VAStaticTextBlock).LabelText + "\t";
                                            }
                                            else if (item is VAEnumLable)
                                            {
                                                // An enum label adds its item's Text, or an empty
                                                // cell when Text is null. Cells of any other type
                                                // add nothing, not even a tab.
                                                if ((item as VAEnumLable).DataItem.Text != null)

                                                {
                                                    rowValue = rowValue + Convert.ToString((item as VAEnumLable).DataItem.Text) + "\t";
                                                }
                                                else
                                                    rowValue = rowValue + string.Empty + "\t";
                                            }
                                        }
                                        TableRowText = TableRowText + rowValue + "\r\n";
                                    }
                                    // An empty line separates the information table from the
                                    // data-point rows.
                                    fileText = fileText + "\r\n" + TableRowText;
                                }
                            }
                        }
                    }

                    }));

                    // The text is encoded with code page 1254 and written as raw bytes.
                    // FileMode.Create replaces any existing file at the chosen path.
                    byte[] bytearray = Encoding.GetEncoding(1254).GetBytes(fileText);

                    using (System.IO.FileStream fs = new System.IO.FileStream(_FileName, System.IO.FileMode.Create))
                    {
                        System.IO.BinaryWriter bw = new System.IO.BinaryWriter(fs);
                        bw.Write(bytearray, 0, bytearray.Length);
                        bw.Flush();
                        bw.Close();
                        fs.Close();
                        fs.Dispose();
                        // e.Result decides which message OnWorkCompleted_Export shows, while
                        // _Result is the value Execute returns.
                        e.Result = true;
                    }
                    _Result = true;
                }
            }
            catch (Exception ex)
            {
                // _Result is cleared as well, so Execute cannot return true left over from an
                // earlier run.
                e.Result = false;

                Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name +
                    "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception occurred while reading values", ex);
                _Result = false;
            }
        }

        /// <summary>
        /// Returns one tab-terminated label for each static text column, with no line break.
        /// Columns are used as indexes into ControlList, so ControlList needs at least
        /// Columns.Count entries. Columns of other control types are skipped without a tab.
        /// </summary>
        private string GetTableHeader(TableLayoutControl objTable)
        {
            string TableRowText = string.Empty;
            ObservableCollection<ObservableCollection<UIElement>> tableRows = new ObservableCollection<ObservableCollection<UIElement>>();
            tableRows = objTable.TableRows;
            ControlCollection ColumnControls = objTable.ControlList;
            for (int i = 0; i < objTable.Columns.Count; i++)
            {
                if (ColumnControls[i] is VAStaticTextBlock)
                {
                    TableRowText = TableRowText + (ColumnControls[i] as VAStaticTextBlock).LabelText + "\t";
                }
            }

            return TableRowText;
        }

        /// <summary>
        /// Turns one table row into tab-terminated cells. Static text gives its label, and value
        /// and data-point text controls give their DeviceValue as a string, or an empty cell when
        /// the item or its value is null. Other cell types add nothing. An item that is not an
        /// ObservableCollection&lt;UIElement&gt; gives an empty string.
        /// </summary>
        private string GetRowLabelAndValue(object item)
        {
            string rowValue = string.Empty;

            try
            {
                ObservableCollection<UIElement> row = item as ObservableCollection<UIElement>;
                if (row != null)
                {
                    for (int i = 0; i < row.Count; i++)
                    {
                        var cell = row[i];
                        if (cell is VAStaticTextBlock)
                        {
                            rowValue = rowValue + Convert.ToString((cell as VAStaticTextBlock).LabelText) + "\t";
                        }
                        else if (cell is VAValueTextControl)
                        {
                            VAValueTextControl valueTextControl = cell as VAValueTextControl;
                            if (valueTextControl.DataItem != null && valueTextControl.DataItem.DeviceValue != null)
                            {
                                rowValue = rowValue + Convert.ToString(valueTextControl.DataItem.DeviceValue) + "\t";
                            }
                            else
                            {
                                rowValue = rowValue + string.Empty + "\t";
                            }
                        }
                        else if (cell is VADataPointTextControl)
                        {
                            VADataPointTextControl dataPointTextControl = cell as VADataPointTextControl;
                            if (dataPointTextControl.DataItem != null && dataPointTextControl.DataItem.DeviceValue != null)
                            {
                                rowValue = rowValue + Convert.ToString(dataPointTextControl.DataItem.DeviceValue) + "\t";
                            }
                            else
                            {
                                rowValue = rowValue + string.Empty + "\t";
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and the text built so far is returned, so a failing cell cuts
                // that row short instead of failing the export.
                Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId,
                   Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name +
                   "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception occurred while reading Label and its values", ex);
            }

            return rowValue;
        }

        /// <summary>
        /// Runs when the worker finishes. It logs any worker error and then picks the success or
        /// failure message from the worker's result.
        /// </summary>
        private void OnWorkCompleted_Export(object sender, RunWorkerCompletedEventArgs e)
        {
            // The progress window will get disposed if user cancel or changes device
            if (e.Error != null)
            {
                Log.Fatal(System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name +
                    "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Error.Message);
            }

            // The result is true only after the file was fully written. Convert.ToBoolean treats a
            // null result as false.
            if (Convert.ToBoolean(e.Result))
            {
                VAMessageBox.Show(Device.ResourceProvider, string.Format("res_DataExportedSuccessfully"), "res_ApplicationTitle", MessageIcon.InformationIcon);
            }
            else
            {
                VAMessageBox.Show(Device.ResourceProvider, string.Format("res_DataExportFailure"), "res_ApplicationTitle", MessageIcon.ErrorIcon);

            }

            if (_ProgressWindow != null)
            {
                _ProgressWindow.CloseWindow();
            }
        }
        #endregion

        /// <summary>
        /// Shows the no-data notice Execute uses when there is nothing to export; a true argument
        /// shows nothing. On the listed models, the two torque curve widget sets get the no-curve
        /// message. Every other case gets the no-profile message.
        /// </summary>
        private void ShowMessage(bool IsSuccess)
        {
            if (IsSuccess == false)
            {
                if (Device.Identity.DeviceModel == "XTE3000" || Device.Identity.DeviceModel == "ICON3000" || Device.Identity.DeviceModel == "ICON2000" || Device.Identity.DeviceModel == "EFS" || Device.Identity.DeviceModel == "F01")
                {
                    if (Device.WidgetSetName.Equals("TorqueCurveWidget") || Device.WidgetSetName.Equals("XTERS232TorqueCurveWidget"))
                    {
                        VAMessageBox.Show(Device.ResourceProvider, string.Format("res_NoCurveDataToExport"), "res_ApplicationTitle", MessageIcon.InformationIcon);
                    }
                    else
                    {
                        VAMessageBox.Show(Device.ResourceProvider, string.Format("res_NoProfileDataToExport"), "res_ApplicationTitle", MessageIcon.InformationIcon);
                    }
                }
                else
                {
                    VAMessageBox.Show(Device.ResourceProvider, string.Format("res_NoProfileDataToExport"), "res_ApplicationTitle", MessageIcon.InformationIcon);
                }
            }
        }

        /// <summary>
        /// Maps the controller to the Part1 and Part2 curve table names. Dataset views compare
        /// ProfileType with the enum's 16-bit value. Live views need one of the listed models, a
        /// Serial2, HART or Modbus protocol or the Bluetooth serial connection, and the
        /// PSTCurveWidget set. Anything else leaves both names empty.
        /// </summary>
        private void GetTableLayoutNameForXTE3000(IWidgetController Controller, out string Part1TableName, out string Part2TableName)
        {
            Part1TableName = string.Empty;
            Part2TableName = string.Empty;

            if (((VATorqueProfileWidgetController)Controller).IsDataset)
            {
                if (((VATorqueProfileWidgetController)Controller).ProfileType == Convert.ToInt16(ProfileType.PSTTorqueProfileType))
                {
                    Part1TableName = "PSTCurvePart1DataPointsTableLayout";
                    Part2TableName = "PSTCurvePart2DataPointsTableLayout";
                }

                else if (((VATorqueProfileWidgetController)Controller).ProfileType == Convert.ToInt16(ProfileType.PSTReferenceCurveType))
                {
                    Part1TableName = "PSTCurveRefPart1DataPointsTableLayout";
                    Part2TableName = "PSTCurveRefPart2DataPointsTableLayout";
                }
            }
            else
            {
                if (Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("ICON2000") || Device.Identity.DeviceModel.Equals("EFS") || Device.Identity.DeviceModel == "F01")
                {
                    if (Device.Identity.ProtocolType.Equals(PRINENOR.Database.ProtocolType.Serial2.ToString()) ||
                        Device.Identity.ConnectionType == "dpi.xters232.serial.bluetooth" ||
                        Device.Identity.ProtocolType.Equals("HART") ||
                        Device.Identity.ProtocolType.Equals("Modbus"))
                    {
                        if (Device.WidgetSetName.Equals("PSTCurveWidget"))
                        {
                            if (((VATorqueProfileWidgetController)Controller).IsPSTTorqueProfile)
                            {
                                Part1TableName = "PSTCurvePart1DataPointsTableLayout";
                                Part2TableName = "PSTCurvePart2DataPointsTableLayout";
                            }

                            else if (((VATorqueProfileWidgetController)Controller).IsPSTReferenceCurve)
                            {
                                Part1TableName = "PSTCurveRefPart1DataPointsTableLayout";
                                Part2TableName = "PSTCurveRefPart2DataPointsTableLayout";
                            }
                        }
                    }
                }
            }
        }
    }
}
