/*
 * Exports the rows of the DataLoggerTableLayout event table to a tab-separated text file with an
 * .xls name. Execute checks that the table has rows, gets a path from SaveDiaLog, then starts
 * OnDoWork_ExportFile on _WorkerThread while _ProgressWindow is shown. The worker writes a header
 * of column labels and one line per row, shows the success message itself, and sets result, which
 * Execute returns. OnWorkCompleted_ExportFile logs any worker error and closes the progress
 * window.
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

namespace PRINENOR.Controls
{
    /// <summary>
    /// For exporting the event log
    /// </summary>
    public class XTE3000ExportEventOperation : OperationBase
    {
        #region Private fields

        /// <summary>
        /// To get individual control details
        /// </summary>
        private IWidgetController currentController = null;

        /// <summary>
        /// Event object to refresh the control
        /// </summary>
        private UpdateControlEvent _UpdateControlEvent = null;

        /// <summary>
        /// Event aggregator
        /// </summary>
        private IEventAggregator _EventAggregator = null;

        /// <summary>
        /// Typically allows to run a heavy process asynchronously
        /// and provides options for progress reporting and cancellation.
        /// BackgroundWorkerclass is ideal for this and is easy to setup:
        /// </summary>
        private BackgroundWorker _WorkerThread = null;

        /// <summary>
        /// Progress window
        /// </summary>
        private VAProgressWindow _ProgressWindow = null;

        /// <summary>
        /// To capture operation result
        /// </summary>
        private bool result;

        /// <summary>
        /// Path chosen in SaveDiaLog. Execute fills it through the out argument before the worker
        /// runs, and OnDoWork_ExportFile creates the file at this path.
        /// </summary>
        private string fileName = string.Empty;
        #endregion

        #region Constructor
        public XTE3000ExportEventOperation(DPI.UI.IWidgetController controller)
            : base(controller)
        {
            currentController = controller;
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
                // Device is cast to DeviceUI, so the operation requires a DeviceUI device. The
                // aggregator and UpdateControlEvent are only cached here.
                _EventAggregator = ((DeviceUI)Device).UnityContainer.Resolve<IEventAggregator>();
            }

            //Get UpdateControl Event
            if (_EventAggregator != null)
            {
                _UpdateControlEvent = _EventAggregator.GetEvent<UpdateControlEvent>();
            }

            string EventDataTableLayoutName = "DataLoggerTableLayout";
            TableLayoutControl eventDataTableLayout = currentController.GetControl(EventDataTableLayoutName) as TableLayoutControl;
            // A missing table, or one without rows, shows the no-event-log notice and returns
            // false without opening a dialog.
            if (eventDataTableLayout != null && eventDataTableLayout.TableRows.Count > 0)
            {
                // A cancel or an empty path returns false before any worker or window is created.
                if (!SaveDiaLog(out fileName) || string.IsNullOrEmpty(fileName))
                {
                    return false;
                }

                _WorkerThread = new BackgroundWorker();
                _WorkerThread.WorkerReportsProgress = true;
                _WorkerThread.WorkerSupportsCancellation = true;
                _WorkerThread.DoWork += OnDoWork_ExportFile;
                _WorkerThread.RunWorkerCompleted += OnWorkCompleted_ExportFile;

                //Show Progress bar window
                _ProgressWindow = new VAProgressWindow(((DeviceUI)Device).UnityContainer);
                // The window is kept in _ProgressWindow so OnWorkCompleted_ExportFile can close
                // it. Unlike the profile export, AutoClose is not set here.
                _ProgressWindow.Information = Device.ResourceProvider.GetString("res_ExportingData");
                _ProgressWindow.AttachWorker(_WorkerThread);
                // The worker takes the path from the fileName field, not from this argument.
                _WorkerThread.RunWorkerAsync(fileName);
                _ProgressWindow.ShowDialog();
            }
            else
            {
                VAMessageBox.Show(Device.ResourceProvider, string.Format("res_NoEventLogToExport"), "res_ApplicationTitle", MessageIcon.InformationIcon);
                return false;
            }
            // result is set to true by the worker after a completed write; an exception in the
            // worker leaves it unchanged.
            return result;
        }

        #endregion

        #region Event handlers       

        /// <summary>
        /// Event log export
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDoWork_ExportFile(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (currentController != null)
                {
                    // The same layout name is looked up twice. The header loop tests column types
                    // in the first lookup's ControlList and reads the labels from the second's.
                    TableLayoutControl dataLoggerTableLayout = currentController.GetControl("DataLoggerTableLayout") as TableLayoutControl;
                    var tableRows = new ObservableCollection<ObservableCollection<UIElement>>();
                    var dataLoggerTableLayoutItems = dataLoggerTableLayout.Items;
                    tableRows = dataLoggerTableLayout.TableRows;
                    string fileText = string.Empty;
                    string TableRowText = string.Empty;
                    var ColumnControls = dataLoggerTableLayout.ControlList;
                    TableLayoutControl eventDataTableLayout = currentController.GetControl("DataLoggerTableLayout") as TableLayoutControl;
                    var tableLayoutItems = eventDataTableLayout.Items;
                    ObservableCollection<ObservableCollection<UIElement>> tableRows1 = new ObservableCollection<ObservableCollection<UIElement>>();
                    tableRows1 = eventDataTableLayout.TableRows;
                    var controlList = eventDataTableLayout.ControlList;

                    // Only static text columns add a tab-terminated label, and the header line
                    // then ends with a CRLF.
                    for (int i = 0; i < eventDataTableLayout.Columns.Count; i++)
                    {
                        if (ColumnControls[i] is VAStaticTextBlock)
                        {
                            TableRowText = TableRowText + (controlList[i] as VAStaticTextBlock).LabelText + "\t";
                        }
                    }

                    TableRowText = TableRowText + "\r\n";

                    // Write file content
                    if (tableRows != null)
                    {
                        foreach (var item in tableLayoutItems)
                        {
                            string rowValue = string.Empty;

                            // Items are expected to be ObservableCollection<UIElement>. Any other
                            // item leaves row null, so reading Count throws and the catch logs the
                            // failure.
                            ObservableCollection<UIElement> row = item as ObservableCollection<UIElement>;

                            for (int i = 0; i < row.Count; i++)
                            {
                                var cell = row[i];
                                if (cell is VAStaticTextBlock)
                                {
                                    rowValue = rowValue + (cell as VAStaticTextBlock).LabelText + "\t";
                                }
                                else if (cell is VAValueTextControl || cell is VAEnumLable)
                                {
                                    // When a database node is selected, every value and enum cell
                                    // writes its item's Text. Otherwise, enum labels write
                                    // GetDeviceEnumText and value controls write DeviceValue. A
                                    // non-empty UnitText is added after a space, so DeviceValue
                                    // 12.5 with unit Nm gives 12.5 Nm and a tab.
                                    if (((DeviceUI)Device).IsDataBaseNodeSelected)
                                    {
                                        rowValue = rowValue + Convert.ToString((cell as DPI.Controls.DataControl).DataItem.Text) + ((!string.IsNullOrEmpty((cell as DPI.Controls.DataControl).UnitText)) ? (" " + (cell as DPI.Controls.DataControl).UnitText) : string.Empty) + "\t";
                                    }
                                    else if (cell is VAEnumLable)
                                    {
                                        rowValue = rowValue + Convert.ToString((cell as DPI.Controls.DataControl).DataItem.GetDeviceEnumText()) + ((!string.IsNullOrEmpty((cell as DPI.Controls.DataControl).UnitText)) ? (" " + (cell as DPI.Controls.DataControl).UnitText) : string.Empty) + "\t";
                                    }
                                    else
                                    {
                                        rowValue = rowValue + Convert.ToString(((cell as DPI.Controls.DataControl).DataItem).DeviceValue) + ((!string.IsNullOrEmpty((cell as DPI.Controls.DataControl).UnitText)) ? (" " + (cell as DPI.Controls.DataControl).UnitText) : string.Empty) + "\t";
                                    }

                                }
                            }
                            TableRowText = TableRowText + rowValue + "\r\n";
                        }
                        fileText += TableRowText;
                    }

                    // The text is encoded with code page 1254, and FileMode.Create overwrites any
                    // existing file at the path.
                    byte[] bytearray = Encoding.GetEncoding(1254).GetBytes(fileText);
                    using (System.IO.FileStream fs = new System.IO.FileStream(fileName, System.IO.FileMode.Create))
                    {
                        System.IO.BinaryWriter bw = new System.IO.BinaryWriter(fs);
                        bw.Write(bytearray, 0, bytearray.Length);
                        // The success notice is shown from here, on the worker, before the writer
                        // is flushed. The completion handler shows no message.
                        VAMessageBox.Show(Device.ResourceProvider, string.Format("res_EventLogExportedSuccessfully"), "res_ApplicationTitle", MessageIcon.InformationIcon);
                        bw.Flush();
                        bw.Close();
                        fs.Close();
                        fs.Dispose();
                    }
                    result = true;
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged: no failure message is shown and result keeps its
                // earlier value.
                Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name +
                    "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception occurred while reading values", ex);
            }
        }

        /// <summary>
        /// When file export is completed 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWorkCompleted_ExportFile(object sender, RunWorkerCompletedEventArgs e)
        {
            // The progress window will get disposed if user cancel or changes device
            if (e.Error != null)
            {
                // The worker catches its own exceptions, so this only logs errors raised outside
                // that try block. The window is closed either way.
                Log.Fatal(System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name +
                    "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Error.Message);
            }

            if (_ProgressWindow != null)
            {
                _ProgressWindow.CloseWindow();
            }
        }

        /// <summary>
        /// Suggests a name made of the device name, _EventLog_, the device tag, the
        /// dd_MMM_yyyy__HH_mm_ss time stamp and .xls. Invalid file-name characters are removed, and
        /// remaining characters from 0x01 to 0x1F become underscores. It returns false only when
        /// the dialog returns false, and the out name is always the dialog's FileName.
        /// </summary>
        private bool SaveDiaLog(out string fileName)
        {
            bool fileCreateSuccessfully = true;
            SaveFileDialog saveFile = new SaveFileDialog();
            fileName = Device.Identity["DEVICENAME"] + "_EventLog_" + Device.Identity["DEVICETAG"] + "_" + DateTime.Now.ToString("dd_MMM_yyyy__HH_mm_ss") + ".xls";
            saveFile.FileName = System.Text.RegularExpressions.Regex.Replace(string.Concat(fileName.Split(System.IO.Path.GetInvalidFileNameChars())), @"[\x01-\x1F]", "_");
            saveFile.DefaultExt = ".xls";
            saveFile.Filter = "Excel document(*.xls)|*.xls";
            if (false == saveFile.ShowDialog())
            {
                fileCreateSuccessfully = false;
            }

            fileName = saveFile.FileName;
            return fileCreateSuccessfully;

        }
        #endregion

    }
}
