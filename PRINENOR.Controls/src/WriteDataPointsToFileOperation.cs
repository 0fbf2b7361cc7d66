/*
 * Exports the data points shown in a profile or curve widget to a tab-separated text file with an
 * .xls extension. Execute works out which table layout holds the data from the device model, the
 * widget set and the controller's profile flags, and SaveDiaLog asks the user for a target file.
 * StartBackGroundWorker then runs one of two DoWork handlers on a BackgroundWorker behind a modal
 * progress window. The two-part handler merges two tables side by side; the general handler writes
 * an optional preset table, the main table, an information table and a reference table one after
 * another. The fields fileName, result and _ProgressWindow carry state from Execute to the worker
 * and completion handlers, and each completion handler shows a message box and closes the progress
 * window.
 */
using System;
using DPI.Common;
using DPI.Core;
using DPI.UI;
using System.Collections.ObjectModel;
using Microsoft.Win32;
using DPI.Configuration.Type;
using VA.DeviceRepo;
using VA.Download;
using VA.Database;
using System.CodeDom;
using DPI.Controls;
using DPI.DeviceUI;
using PRINENOR.Controls.Events;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using System.Threading;
using DPI.Data;
using PRINENOR.Controls;
using Hardcodet.Wpf.GenericTreeView;
using DPI.Configuration;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Windows;
using DPI.Configuration.ObjectModel;
using DPI.Configuration.Definition;
using System.Windows.Controls;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Reflection;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using DPI.Controls.Base;
using ProtocolType = VA.Database.ProtocolType;



namespace PRINENOR.Controls
{
    /// <summary>
    /// Operation bound to one widget controller, with Execute as its entry point. Every table-name
    /// helper casts currentController to VATorqueProfileWidgetController, so the controller passed
    /// in must be of that type for any lookup to work.
    /// </summary>
    public class WriteDataPointsToFileOperation : OperationBase, IOperation
    {
        /// <summary>
        /// The same controller handed to the base class; each GetControl lookup for a table goes
        /// through it.
        /// </summary>
        IWidgetController currentController;
        /// <summary>
        /// Filled by SaveDiaLog in Execute and read directly by both DoWork handlers, so it has to
        /// be set before the worker starts.
        /// </summary>
        string fileName = string.Empty;

        /// <summary>
        /// Resolved in Execute from the event aggregator; it stays null when no aggregator could be
        /// resolved.
        /// </summary>
        private UpdateControlEvent _UpdateControlEvent;
        private IEventAggregator _EventAggregator;
        /// <summary>
        /// Created anew for each export in StartBackGroundWorker; both completion handlers close it
        /// when it is not null.
        /// </summary>
        VAProgressWindow _ProgressWindow;
        /// <summary>
        /// Set to true by a DoWork handler once the file is written and to false when that handler
        /// catches an exception; Execute returns it as its own result.
        /// </summary>
        bool result = false;

        #region constructors

        /// <summary>
        /// Keeps the controller so the name helpers and worker handlers can look up tables on it
        /// later.
        /// </summary>
        public WriteDataPointsToFileOperation(IWidgetController controller)
                : base(controller)
        {
            currentController = controller;

        }
        #endregion

        #region IOperation Member

        /// <summary>
        /// Execute method asks the user for a target file and exports the data points
        /// of the currently shown profile or curve table to it.
        /// </summary>
        public bool Execute()
        {
          
            //Get Event
            if ((this.Device as DeviceUI).UnityContainer != null)
            {
                //Resolve - Unity Resolve Events
                this._EventAggregator = (this.Device as DeviceUI).UnityContainer.Resolve<IEventAggregator>();
            }
            //Unity Resolver
            if (null != this._EventAggregator)
            {
                //Get UI update Event
                this._UpdateControlEvent = this._EventAggregator.GetEvent<UpdateControlEvent>();
            }

            // Two-part curve export applies only when all three nested tests pass: one of the five
            // listed device models, a PST or EFS curve widget set, and an XTERS232, HART or Modbus
            // protocol or the serial-bluetooth connection type. If any test fails, control falls
            // through to the general single-table path below.
            if (this.Device.Identity.DeviceModel.Equals("XTE3000") || this.Device.Identity.DeviceModel.Equals("ICON3000") || this.Device.Identity.DeviceModel.Equals("ICON2000") || this.Device.Identity.DeviceModel.Equals("EFS") || this.Device.Identity.DeviceModel.Equals("F01"))
            {
                // Only the PST and EFS curve widget sets split their data points over two tables.
                if (this.Device.WidgetSetName.Equals("PSTCurveWidget") || this.Device.WidgetSetName.Equals("EFSCurveWidget"))
                {
                    // The same protocol test appears in StartBackGroundWorker; both must agree, or
                    // the two-part tables would be checked here but the general handler would run.
                    if ((this.Device.Identity.ProtocolType.Equals(ProtocolType.XTERS232.ToString())) || (this.Device.Identity.ConnectionType == "dpi.xters232.serial.bluetooth") || (this.Device.Identity.ProtocolType.Equals("HART")) || (this.Device.Identity.ProtocolType.Equals("Modbus")))
                    {
                        // profileType is used only to build the suggested file name in SaveDiaLog.
                        string profileType, part1TableName, part2TableName;
                        // Resolves both part table names from the dataset ProfileType or the live
                        // curve flags; both stay empty when no case matches, and the null checks
                        // below then fail.
                        GetTableLayoutNameForXTE3000(this.currentController, out part1TableName, out part2TableName);

                        // An empty or unknown name leaves part1Table null through the as-cast.
                        TableLayoutControl part1Table = currentController.GetControl(part1TableName)
                       as TableLayoutControl;

                        TableLayoutControl part2Table = currentController.GetControl(part2TableName)
                            as TableLayoutControl;

                        // For EFS curves the reference label applies when the live reference flag
                        // is set, or when a dataset is shown whose ProfileType equals the EFS
                        // reference curve enum value.
                        if (this.Device.WidgetSetName.Equals("EFSCurveWidget"))
                        {
                            // ProfileType is compared with the enum value converted to Int16, so
                            // an EFS reference dataset yields "EFSCurveReference" and any other
                            // EFS content yields "EFSCurve".
                            if ((this.currentController as VATorqueProfileWidgetController).IsEFSReferenceCurve || (((this.currentController as VATorqueProfileWidgetController).IsDataset) && ((this.currentController as VATorqueProfileWidgetController).ProfileType == System.Convert.ToInt16(ProfileType.EFSReferenceCurve))))
                                profileType = "EFSCurveReference";
                            else
                                profileType = "EFSCurve";
                        }
                        else
                        {
                            // Same rule for PST curves: the live PST reference flag or a PST
                            // reference dataset gives "PSTCurveReference", anything else
                            // "PSTCurve".
                            if ((this.currentController as VATorqueProfileWidgetController).IsPSTReferenceCurve ||
                             ((this.currentController as VATorqueProfileWidgetController).IsDataset && (this.currentController as VATorqueProfileWidgetController).ProfileType == System.Convert.ToInt16(ProfileType.PSTReferenceCurveType)))
                                profileType = "PSTCurveReference";
                            else
                                profileType = "PSTCurve";
                        }
                        // Both halves must exist; if either is missing, nothing is exported and
                        // the no-data message is shown.
                        if ((part1Table != null) && (part2Table != null))
                        {
                            // Cancelling the dialog or ending up with an empty path stops the
                            // export before any worker starts.
                            if (SaveDiaLog(profileType, out fileName) == false || string.IsNullOrEmpty(fileName))
                            {
                                return false;
                            }
                            // StartBackGroundWorker repeats the model, widget and protocol tests,
                            // so here it attaches the two-part handler.
                            StartBackGroundWorker(fileName);

                            // Returns the result field that the DoWork handler set, read after the
                            // progress window's ShowDialog call has returned.
                            return result;
                        }
                        else
                        {
                            // Passing false shows the no-data message chosen by device model and
                            // widget set.
                            this.ShowMessage(false);
                            return false;
                        }
                    }
                }
            }
            //For other models
            //Get current user selected tableName.
            string tableName = GetTableLayoutName(this.currentController);

            // The general path needs the name from GetTableLayoutName to resolve to a
            // TableLayoutControl; an empty name or any other control type ends in the no-data
            // message.
            if ((this.currentController.GetControl(tableName)) is TableLayoutControl)
            {

                // Strips layout suffixes so the remaining profile word can be used in the file
                // name built by SaveDiaLog.
                if (this.Device.Identity.DeviceModel.Equals("XTE3000") || this.Device.Identity.DeviceModel.Equals("ICON3000") || this.Device.Identity.DeviceModel.Equals("ICON2000") || this.Device.Identity.DeviceModel.Equals("EFS") || this.Device.Identity.DeviceModel.Equals("F01"))
                {
                    // On the five listed models with TorqueProfileWidget, GetTableLayoutName
                    // returns "TorqueProfileTableLayout", which becomes "TorqueProfile" here.
                    if (this.Device.WidgetSetName.Equals("TorqueProfileWidget") && tableName.Contains("TableLayout"))
                    {
                        // Example: "TorqueProfileTableLayout" turns into "TorqueProfile".
                        tableName = tableName.Replace("TableLayout", "");
                    }
                    else if (this.Device.Identity.DeviceModel == "XTE3000" || this.Device.Identity.DeviceModel == "ICON3000" || this.Device.Identity.DeviceModel == "ICON2000" || this.Device.Identity.DeviceModel == "EFS" || this.Device.Identity.DeviceModel == "F01")
                    {
                        // Example: "PSTCurveDataPointsTableLayout" becomes "PSTCurve", and
                        // "PSTTorqueProfileDataPointsTableLayout" becomes "PSTTorqueProfile".
                        if (tableName.Contains("DataPointsTableLayout"))
                        {
                            // Replace removes every occurrence, but each layout name returned by
                            // GetTableLayoutName contains the suffix at most once, at its end.
                            tableName = tableName.Replace("DataPointsTableLayout", "");
                        }
                        else if (tableName.Contains("ProfileDataPointsTableLayout"))
                        {
                            tableName = tableName.Replace("ProfileDataPointsTableLayout", "");
                        }
                    }
                }
                else if (tableName.Contains("ProfileDataPointsTableLayout"))
                {
                    // Example: "MaxTorqueProfileDataPointsTableLayout" becomes "MaxTorque".
                    tableName = tableName.Replace("ProfileDataPointsTableLayout", "");
                }



                // Same cancel rule as the two-part path: a false return or an empty path aborts
                // without writing.
                if (SaveDiaLog(tableName, out fileName) == false || string.IsNullOrEmpty(fileName))
                {
                    return false;
                }
                // Here StartBackGroundWorker attaches the general handler, OnDoWork_ExportFile,
                // unless the device also passes the two-part tests.
                StartBackGroundWorker(fileName);
            }
            else
            {
                // Reached when the resolved table is missing, so the user is told there is nothing
                // to export.
                this.ShowMessage(false);
                return false;
            }
            // Returns the result field, which is true only if a DoWork handler finished writing
            // the file during this or an earlier run.
            return result;
        }

        /// <summary>
        /// Picks the DoWork and RunWorkerCompleted handlers with the same model, widget set and
        /// protocol tests Execute used, then runs the worker while a modal progress window is
        /// shown.
        /// </summary>
        private void StartBackGroundWorker(string fileName)
        {
            // A new worker is built on every call, so handlers from an earlier export are never
            // attached to it.
            BackgroundWorker bgWorker = null;
            bgWorker = new BackgroundWorker();
            // Progress reporting and cancellation are enabled for the progress window the worker
            // is attached to; the shown DoWork handlers neither report progress nor check for
            // cancellation.
            bgWorker.WorkerReportsProgress = true;
            bgWorker.WorkerSupportsCancellation = true;

            // Mirrors the three nested tests in Execute so that the handler matches the tables
            // Execute already checked.
            if (this.Device.Identity.DeviceModel.Equals("XTE3000") || this.Device.Identity.DeviceModel.Equals("ICON3000") || this.Device.Identity.DeviceModel.Equals("ICON2000") || this.Device.Identity.DeviceModel.Equals("EFS") || this.Device.Identity.DeviceModel.Equals("F01"))
            {
                if (this.Device.WidgetSetName.Equals("PSTCurveWidget") || this.Device.WidgetSetName.Equals("EFSCurveWidget"))
                {
                    if ((this.Device.Identity.ProtocolType.Equals(ProtocolType.XTERS232.ToString())) || (this.Device.Identity.ConnectionType == "dpi.xters232.serial.bluetooth") || (this.Device.Identity.ProtocolType.Equals("HART")) || (this.Device.Identity.ProtocolType.Equals("Modbus")))
                    {
                        // The two-part handler reads both part tables and the information table
                        // itself.
                        bgWorker.DoWork += new DoWorkEventHandler(OnDoWork_Export_PST_CurveDataForXTE3000);
                        // The completion handler pairs with this DoWork handler and shows the
                        // success or failure message.
                        bgWorker.RunWorkerCompleted +=
                    new RunWorkerCompletedEventHandler(OnWorkCompleted_Export_PST_CurveDataForXTE3000);

                    }
                    else
                    {
                        //For other models
                        bgWorker.DoWork += new DoWorkEventHandler(OnDoWork_ExportFile);
                        // A PST or EFS curve widget on another protocol uses the general
                        // single-table export.
                        bgWorker.RunWorkerCompleted +=
                    new RunWorkerCompletedEventHandler(OnWorkCompleted_ExportFile);
                    }
                }
                else
                {
                    // Listed models with any other widget set, such as TorqueProfileWidget, also
                    // use the general export.
                    bgWorker.DoWork += new DoWorkEventHandler(OnDoWork_ExportFile);
                    bgWorker.RunWorkerCompleted +=
                            new RunWorkerCompletedEventHandler(OnWorkCompleted_ExportFile);
                }
            }
            else
            {
                //For other models
                bgWorker.DoWork += new DoWorkEventHandler(OnDoWork_ExportFile);
                // All other device models use the general export.
                bgWorker.RunWorkerCompleted +=
                        new RunWorkerCompletedEventHandler(OnWorkCompleted_ExportFile);
            }
            // The progress window is built from the same Unity container that Execute used to
            // resolve the event aggregator.
            System.Diagnostics.Debug.Assert((this.Device as DeviceUI).UnityContainer != null);
            _ProgressWindow = new VAProgressWindow((this.Device as DeviceUI).UnityContainer);
            // The progress text comes from the device's resource provider under
            // "res_ExportingData".
            _ProgressWindow.Information = this.Device.ResourceProvider.GetString("res_ExportingData");

            // The worker is attached before it starts, so the window is already tracking it when
            // DoWork begins.
            _ProgressWindow.AttachWorker(bgWorker);
            // AutoClose is set so the window can close when the worker finishes; the completion
            // handlers also close it explicitly.
            _ProgressWindow.AutoClose = true;
            // The file name goes in as the worker argument, but both DoWork handlers read the
            // fileName field instead.
            bgWorker.RunWorkerAsync(fileName);
            // ShowDialog is called after RunWorkerAsync, so the export runs while the modal window
            // is shown.
            _ProgressWindow.ShowDialog();
        }

        /// <summary>
        /// Shows a message only when IsSuccess is false; the message is chosen by device model and
        /// widget set.
        /// </summary>
        private void ShowMessage(bool IsSuccess)
        {
            if (!IsSuccess)
            {
                // On the five listed models the text depends on the widget set; every other model
                // gets the profile message.
                if (this.Device.Identity.DeviceModel == "XTE3000" || this.Device.Identity.DeviceModel == "ICON3000" ||
                    this.Device.Identity.DeviceModel == "ICON2000" || this.Device.Identity.DeviceModel == "EFS" || this.Device.Identity.DeviceModel == "F01")
                {
                    // Both torque curve widget sets get the curve text key; every other widget set
                    // gets the profile text key.
                    if (this.Device.WidgetSetName.Equals("TorqueCurveWidget") || this.Device.WidgetSetName.Equals("XTERS232TorqueCurveWidget"))
                        VAMessageBox.Show(this.Device.ResourceProvider, string.Format("res_NoCurveDataToExport"), 
                            "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                    else
                        VAMessageBox.Show(this.Device.ResourceProvider, string.Format("res_NoProfileDataToExport"),
                            "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                }
                else
                   VAMessageBox.Show(this.Device.ResourceProvider, string.Format("res_NoProfileDataToExport"),
                        "res_ApplicationTitle", MessageIcon.InformationIcon, true);
            }

        }
        /// <summary>
        /// Method reads all the values and exports them to a tab separated file
        /// </summary>
        private void OnDoWork_ExportFile(object sender, DoWorkEventArgs e)
        {
            // Any exception thrown while building or writing the output is caught below, so the
            // worker finishes with Result false instead of an Error.
            try
            {
                // Result starts at false and becomes true only after the file has been written.
                e.Result = false;
                // With no controller nothing is written, and the completion handler reports a
                // failure.
                if (currentController != null)
                {
                    // outputString collects the whole file content in memory and is encoded in a
                    // single step at the end.
                    string outputString = string.Empty;
                    string rowString = string.Empty;

                    // GetPresetTableLayoutName gives a name only for XTERS232 torque curve
                    // widgets; for every other case the as-cast yields null or a control with no
                    // rows, and the preset block is skipped.
                    TableLayoutControl PresetTable = this.currentController.GetControl(GetPresetTableLayoutName(this.currentController))
                                      as TableLayoutControl;
                    //Write XTERS232 preset limit to the file.
                    if ((null != PresetTable) && (PresetTable.TableRows.Count() > 0))
                    {

                        // TableRows is held here for the row-count check further down; the rows
                        // themselves are read from Items.
                        ObservableCollection<ObservableCollection<UIElement>> tableRow = PresetTable.TableRows;
                        // Definition and Parent are read through the application dispatcher, so
                        // the UI thread evaluates them while this worker thread waits for Invoke
                        // to return.
                        Application.Current.Dispatcher.Invoke(() =>
                        {

                            if (null != PresetTable.Definition)
                            {
                                // Only the two XTERS232 preset layouts put their expander header
                                // on a line of its own above the preset rows.
                                if (PresetTable.Definition.Name.Equals("XTERS232TorqueCurvePresetLimitLayout") ||
                                    PresetTable.Definition.Name.Equals("ReferenceXTERS232TorqueCurvePresetLimitLayout"))
                                {
                                    // Expander header goes into the first line.
                                    if (PresetTable.Parent is ExpanderLayout)
                                        outputString = Convert.ToString(((System.Windows.Controls.HeaderedContentControl)(PresetTable.Parent as ExpanderLayout)).Header) + Constants.LineBreakText;
                                }
                            }
                        });
                        // The worker waits one second before reading the preset header labels.
                        System.Threading.Thread.Sleep(1000);
                        // Each static text block in ControlList adds a header cell followed by a
                        // tab; other control types add nothing.
                        foreach (IControl control in PresetTable.ControlList)
                        {
                            if (control is VAStaticTextBlock)
                                outputString = outputString + (control as VAStaticTextBlock).LabelText + Constants.Tab;
                        }
                        // Ends the preset header line.
                        outputString += Constants.LineBreakText;

                        // With no table rows the preset block is just the header line followed by
                        // the blank-line separator.
                        if ((tableRow != null) && (tableRow.Count() > 0))
                        {
                            // Each item is expected to be an ObservableCollection of UIElement;
                            // the cast below yields null for anything else.
                            foreach (dynamic item in PresetTable.Items)
                            {
                                string value = string.Empty;
                                // Labels and values are written in the order the elements appear
                                // in the row.
                                foreach (UIElement element in item as ObservableCollection<UIElement>)
                                {
                                    // Static text becomes a label cell ending in a tab.
                                    if (element is VAStaticTextBlock)
                                    {
                                        // Label cells take LabelText as it is, with no quoting.
                                        value = value + (element as VAStaticTextBlock).LabelText + Constants.Tab;
                                    }
                                    else if ((element is VAValueTextControl) && (element as DataControl).DataItem != null)
                                    {
                                        // A null DeviceValue still writes a tab, so the cells that
                                        // follow stay in their columns.
                                        if ((element as DataControl).DataItem.DeviceValue != null)
                                        {
                                            // The unit is appended straight after the value with
                                            // no space; for example, value 12.5 with unit "%"
                                            // becomes "12.5%" followed by a tab.
                                            value += Convert.ToString((element as DataControl).DataItem.DeviceValue);
                                            if (!String.IsNullOrEmpty((element as DataControl).UnitText))
                                            {
                                                // Only a non-empty UnitText is appended.
                                                value += (element as DataControl).UnitText;
                                            }
                                            // The tab is written after the value and any unit.
                                            value += Constants.Tab;
                                        }
                                        else
                                            value = value + string.Empty + Constants.Tab;
                                    }
                                }
                                // Each preset row ends with the shared line-break text.
                                outputString = outputString + value + Constants.LineBreakText;
                            }
                        }
                        // Closes the preset block with an extra line break and a newline, leaving
                        // a gap before the main table header.
                        outputString += Constants.LineBreakText + "\n";

                    }

                    // The main table comes from the same GetTableLayoutName call that Execute
                    // already checked, so it is expected to be a TableLayoutControl here.
                    TableLayoutControl table = this.currentController.GetControl(GetTableLayoutName(this.currentController))
                                  as TableLayoutControl;

                    // The new collection is replaced by TableRows two lines below; it is only
                    // tested for null later on.
                    ObservableCollection<ObservableCollection<UIElement>> dataTableRow = new ObservableCollection<ObservableCollection<UIElement>>();
                    // Items holds the row collections that are enumerated to produce the data
                    // lines.
                    System.Windows.Controls.ItemCollection dataTableItems = table.Items;
                    //get data items from the container
                    dataTableRow = table.TableRows;

                    // The first Columns.Count entries of ControlList are treated as header
                    // candidates; only static text blocks among them produce a header cell.
                    ControlCollection tableControlList = table.ControlList;
                    // ControlList must hold at least as many entries as there are columns for this
                    // indexing to stay in range.
                    for (int index = 0; index < table.Columns.Count; index++)
                    {
                        if ((tableControlList[index] is VAStaticTextBlock))
                        {
                            outputString = outputString + (tableControlList[index] as VAStaticTextBlock).LabelText + Constants.Tab;
                        }
                    }
                    // Ends the header line of the main table.
                    outputString += Constants.LineBreakText;

                    // TableRows is the only guard here; each row is then read from Items.
                    if ((dataTableRow != null))
                    {
                        // Each row produces one output line, in display order.
                        foreach (dynamic item in dataTableItems)
                        {
                            rowString = string.Empty;
                            // The cast assumes each item is a row collection; Count is read from
                            // it right away.
                            var eachRow = item as ObservableCollection<UIElement>;
                            for (int i = 0; i < eachRow.Count; i++)

                            {
                                // Cells are taken in the row's own element order.
                                UIElement element = eachRow[i];
                                // Static text cells are labels.
                                if (element is VAStaticTextBlock)
                                {
                                    // Label text is followed by a tab.
                                    rowString = rowString + (element as VAStaticTextBlock).LabelText + Constants.Tab;
                                }
                                else if ((element is VAValueTextControl) || (element is VADataPointTextControl))
                                {
                                    {
                                        // Value and data-point controls write DeviceValue with no
                                        // unit; a null value writes an empty cell.
                                        if ((element as DataControl).DataItem.DeviceValue != null)
                                        {
                                            // Convert.ToString gives the value's default string
                                            // form for the current culture.
                                            rowString = rowString + Convert.ToString((element as DataControl).DataItem.DeviceValue) + Constants.Tab;
                                        }
                                        else
                                            rowString = rowString + string.Empty + Constants.Tab;
                                    }
                                }
                            }
                            // Completes one data line of the main table.
                            outputString = outputString + rowString + Constants.LineBreakText;
                        }
                    }

                    // The information block is added for the five listed models and for M2CP with
                    // the PST/FST torque profile widget set, the same combination
                    // GetInformationTableLayoutName checks for FST profiles.
                    if (this.Device.Identity.DeviceModel == "XTE3000" || this.Device.Identity.DeviceModel == "ICON3000" ||
                        this.Device.Identity.DeviceModel == "ICON2000" || this.Device.Identity.DeviceModel == "EFS" || this.Device.Identity.DeviceModel == "F01" ||
                        (this.Device.Identity.DeviceModel.Equals("M2CP") && this.Device.WidgetSetName.Equals("PSTFSTTorqueProfileWidget")))
                    {
                        // The information block is built separately and appended only when its
                        // rows are present.
                        string informationDataTableRow = string.Empty;
                        // An empty name from GetInformationTableLayoutName leaves informationTable
                        // null, and the block is skipped.
                        TableLayoutControl informationTable = this.currentController.GetControl(GetInformationTableLayoutName(this.currentController))
                                                                                       as TableLayoutControl;

                        // Without an information table the output ends after the main table, apart
                        // from the reference block.
                        if (informationTable != null)
                        {
                            // Items supplies the information rows in display order.
                            System.Windows.Controls.ItemCollection informationDataTableItems = informationTable.Items;

                            ObservableCollection<ObservableCollection<UIElement>> informationTableRows = new ObservableCollection<ObservableCollection<UIElement>>();

                            //get data items from the container for table information
                            informationTableRows = informationTable.TableRows;

                            // The header is built the same way as for the main table: static text
                            // blocks among the first Columns.Count controls.
                            ControlCollection informationTableControlList = informationTable.ControlList;
                            for (int index = 0; index < informationTable.Columns.Count; index++)
                            {
                                if ((informationTableControlList[index] is VAStaticTextBlock))
                                {
                                    informationDataTableRow = informationDataTableRow + (informationTableControlList[index] as VAStaticTextBlock).LabelText + Constants.Tab;
                                }
                            }
                            // Ends the information header line.
                            informationDataTableRow += Constants.LineBreakText;

                            if ((informationTableRows != null))
                            {
                                // Each information row becomes one line of tab-separated label and
                                // value cells.
                                foreach (dynamic item in informationDataTableItems)
                                {
                                    rowString = string.Empty;
                                    var eachRow = item as ObservableCollection<UIElement>;
                                    for (int i = 0; i < eachRow.Count; i++)

                                    {
                                        UIElement element = eachRow[i];
                                        // Label cells are written as in the main table.
                                        if (element is VAStaticTextBlock)
                                        {
                                            rowString = rowString + (element as VAStaticTextBlock).LabelText + Constants.Tab;
                                        }
                                        else if ((element is VAValueTextControl) || (element is VATemperatureControl) || (element is VAEnumLable))
                                        {
                                            // Value, temperature and enum controls write an empty
                                            // cell when DeviceValue is null.
                                            if ((element as DataControl).DataItem.DeviceValue != null)
                                            {

                                                // Temperature items defined as Int8 get sign
                                                // handling: the test checks both the definition name
                                                // and the data type text.
                                                if (((element as DataControl).DataItem.Definition.Name.Contains("Temperature")) && ((element as DataControl).DataItem.Definition.DataType.ToString().Equals("Int8")))
                                                {
                                                    // A value that already converts to a negative Int32
                                                    // is written as it is, followed by the unit.
                                                    if (Math.Sign(Convert.ToInt32((element as DataControl).DataItem.DeviceValue)) == -1)
                                                    {
                                                        rowString = rowString + Convert.ToString((element as DataControl).DataItem.DeviceValue) + (string.IsNullOrEmpty((element as DataControl).UnitText) ? string.Empty : " " + (element as DataControl).UnitText) + Constants.Tab;
                                                    }
                                                    else
                                                    {
                                                        // A non-negative value is parsed as a byte and
                                                        // reinterpreted as sbyte, so raw bytes above 127
                                                        // come out negative; for example, 200 becomes -56,
                                                        // while 25 stays 25.
                                                        System.SByte RawTemperature = (sbyte)Convert.ToByte(Convert.ToString((element as DataControl).DataItem.DeviceValue));
                                                        // Here the unit follows a space, unlike the preset
                                                        // table, which appends it directly; for example,
                                                        // "-56 °C".
                                                        rowString = rowString + RawTemperature.ToString() + (string.IsNullOrEmpty((element as DataControl).UnitText) ? string.Empty : " " + (element as DataControl).UnitText) + Constants.Tab;

                                                    }
                                                }
                                                else if (element is VAEnumLable)
                                                    rowString = rowString + Convert.ToString((element as DataControl).DataItem.GetDeviceEnumText()) + (string.IsNullOrEmpty((element as DataControl).UnitText) ? string.Empty : " " + (element as DataControl).UnitText) + Constants.Tab;
                                                else
                                                    rowString = rowString + Convert.ToString((element as DataControl).DataItem.DeviceValue) + (string.IsNullOrEmpty((element as DataControl).UnitText) ? string.Empty : " " + (element as DataControl).UnitText) + Constants.Tab;

                                            }
                                            else
                                                rowString = rowString + string.Empty + Constants.Tab;
                                        }
                                    }
                                    // Each information row ends with the line-break text.
                                    informationDataTableRow = informationDataTableRow + rowString + Constants.LineBreakText;
                                }
                                // The information block is separated from the main table by one
                                // line break.
                                outputString = outputString + Constants.LineBreakText + informationDataTableRow;
                            }
                        }
                    }


                    // The reference block is added only for TorqueProfileWidget on the five listed
                    // models.
                    if (this.Device.Identity.DeviceModel.Equals("XTE3000") || this.Device.Identity.DeviceModel.Equals("ICON3000") ||
                       this.Device.Identity.DeviceModel.Equals("ICON2000") || this.Device.Identity.DeviceModel.Equals("EFS") || this.Device.Identity.DeviceModel.Equals("F01"))
                    {
                        if (this.Device.WidgetSetName.Equals("TorqueProfileWidget"))
                        {
                            if (this.currentController != null)
                            {
                                // The reference table name is fixed and does not depend on the
                                // profile flags.
                                TableLayoutControl refTable = this.currentController.GetControl("ReferenceTorqueProfileTableLayout")
                                                as TableLayoutControl;

                                // ReftableRow collects the reference header and rows before they
                                // are appended.
                                string ReftableRow = string.Empty;
                                // Reference rows come from the reference table's Items.
                                System.Windows.Controls.ItemCollection Refitems = refTable.Items;

                                //get data items from the container
                                dataTableRow = table.TableRows;

                                // The header loop takes the main table's column count and indexes
                                // the reference table's control list with it.
                                ControlCollection refTableControlList = refTable.ControlList;
                                for (int index = 0; index < table.Columns.Count; index++)
                                {
                                    if ((refTableControlList[index] is VAStaticTextBlock))
                                    {
                                        ReftableRow = ReftableRow + (refTableControlList[index] as VAStaticTextBlock).LabelText + Constants.Tab;
                                    }
                                }
                                // Ends the reference header line.
                                ReftableRow += Constants.LineBreakText;

                                // This guard tests the main table's TableRows, which were read
                                // again just above.
                                if ((dataTableRow != null))
                                {
                                    // Each reference row becomes one tab-separated line.
                                    foreach (dynamic item in Refitems)
                                    {
                                        rowString = string.Empty;
                                        var eachRow = item as ObservableCollection<UIElement>;
                                        for (int i = 0; i < eachRow.Count; i++)

                                        {
                                            UIElement element = eachRow[i];
                                            // Reference labels are written the same way as
                                            // main-table labels.
                                            if (element is VAStaticTextBlock)
                                            {
                                                rowString = rowString + (element as VAStaticTextBlock).LabelText + Constants.Tab;
                                            }
                                            else if ((element is VAValueTextControl))
                                            {
                                                // Only VAValueTextControl values are written in the
                                                // reference block, without a unit; a null value
                                                // leaves an empty cell.
                                                if ((element as VAValueTextControl).DataItem.DeviceValue != null)
                                                {
                                                    rowString = rowString + Convert.ToString((element as VAValueTextControl).DataItem.DeviceValue) + Constants.Tab;
                                                }
                                                else
                                                    rowString = rowString + string.Empty + Constants.Tab;
                                            }
                                        }
                                        // Completes one reference line.
                                        ReftableRow = ReftableRow + rowString + Constants.LineBreakText;
                                    }
                                    // The reference block follows the earlier content after one
                                    // line break.
                                    outputString = outputString + Constants.LineBreakText + ReftableRow;
                                }
                            }
                        }
                    }

                    // The text is encoded with code page 1254 and no byte-order mark; characters
                    // that code page cannot represent go through the encoding's default fallback.
                    byte[] outputBytes = Encoding.GetEncoding(1254).GetBytes(outputString);

                    //Make file
                    using (FileStream file = new FileStream(fileName, FileMode.Create))
                    {
                        // BinaryWriter.Write with a byte array and range writes the bytes as they
                        // are, with no length prefix, so the file holds plain text.
                        BinaryWriter binaryWriter = new BinaryWriter(file);
                        binaryWriter.Write(outputBytes, 0, outputBytes.Length);
                        // FileMode.Create above replaces any existing file at the chosen path.
                        binaryWriter.Flush();
                        binaryWriter.Close();
                        file.Close();
                        file.Dispose();

                        // Result becomes true only after the write and close have completed
                        // without an exception.
                        e.Result = true;
                    }
                    // Execute returns this shared flag.
                    result = true;

                }
            }
            catch (Exception err)
            {
                // The exception is logged and swallowed, so the completion handler sees no Error
                // and reports a failure through Result false.
                e.Result = false;
                result = false;
                // The log source is built as assembly name, declaring type and method name joined
                // by dots.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                "Exception occurred while reading values", err);
            }
        }
        /// <summary>
        /// Completion handler for the general export; it logs any worker error, shows a success or
        /// failure box based on Result, then closes the progress window.
        /// </summary>
        private void OnWorkCompleted_ExportFile(object sender,
                                              RunWorkerCompletedEventArgs e)
        {
            // Error is set only when an exception escapes DoWork, which the catch block there
            // prevents for exceptions of type Exception.
            if (e.Error != null)
            {
                Log.Fatal(Thread.CurrentThread.ManagedThreadId,
                Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                e.Error.Message);
            }
            // Result holds the boolean set by DoWork; anything else converts to false here and
            // shows the failure box.
            if (Convert.ToBoolean(e.Result))
            {
                // The message key is passed through the device's resource provider to get the
                // shown text.
                VAMessageBox.Show(this.Device.ResourceProvider, string.Format("res_DataExportedSuccessfully"),
                        "res_ApplicationTitle", MessageIcon.InformationIcon, true);
            }
            else
            {
                // Failure uses the error icon and covers a missing controller, any caught
                // exception and a false Result.
                VAMessageBox.Show(this.Device.ResourceProvider, string.Format("res_DataExportFailure"),
                   "res_ApplicationTitle", MessageIcon.ErrorIcon, true);

            }
            // The window is closed after the message box is dismissed.
            if (_ProgressWindow != null)
                _ProgressWindow.CloseWindow();
        }

        /// <summary>
        /// Builds one combined table from the two part tables by placing part 1 and part 2 cells on
        /// the same line, then appends the information table and writes the file.
        /// </summary>
        private void OnDoWork_Export_PST_CurveDataForXTE3000(object sender, DoWorkEventArgs e)
        {
            try
            {
                // As in the general export, Result stays false unless the file write completes.
                e.Result = false;
                if (currentController != null)
                {
                    string part1TableName, part2TableName;
                    // The part table names are resolved again on this thread with the same rules
                    // Execute used, so both are expected to resolve here as well.
                    GetTableLayoutNameForXTE3000(this.currentController, out part1TableName, out part2TableName);

                    // Execute already confirmed both parts were TableLayoutControl before starting
                    // this worker.
                    TableLayoutControl part1Table = currentController.GetControl(part1TableName)
                                              as TableLayoutControl;

                    TableLayoutControl part2Table = currentController.GetControl(part2TableName)
                                     as TableLayoutControl;

                    // The header line is part 1's labels followed by part 2's labels, then a line
                    // break.
                    string outputString = string.Empty;
                    //Column Name
                    outputString = GetTableHeader(part1Table);
                    // Part 2's header cells follow part 1's on the same line.
                    outputString += GetTableHeader(part2Table);
                    // Ends the combined header line.
                    outputString += Constants.LineBreakText;

                    //Get collections form two tables.
                    var part1Items = part1Table.Items;
                    // Both Items collections are indexed by row number below.
                    var part2Items = part2Table.Items;

                    // maxRow is the longer of the two tables; for example, 12 part-1 rows and 9
                    // part-2 rows give 12 lines.
                    int maxRow = part1Items.Count > part2Items.Count ? part1Items.Count : part2Items.Count;
                    // With both tables empty only the header is written.
                    if (maxRow > 0)
                    {

                        for (int i = 0; i < maxRow; i++)
                        {
                            string rowItem = string.Empty;
                            // Rows missing from part 1 are padded so part 2's cells stay in their
                            // columns.
                            if (i < part1Items.Count)
                            {

                                // GetRowLabelAndValue returns label and value cells, each followed
                                // by a tab.
                                rowItem = GetRowLabelAndValue(part1Items[i]);
                            }
                            else
                            {
                                rowItem = Constants.Tab + Constants.Tab;
                            }
                            // Part 2 cells follow part 1 cells on the same line.
                            if (i < part2Items.Count)
                            {
                                rowItem = rowItem + GetRowLabelAndValue(part2Items[i]);
                            }
                            else
                            {
                                // Padding for a missing part-2 row keeps every line the same
                                // width.
                                rowItem = rowItem + Constants.Tab + Constants.Tab;
                            }
                            // One line per row index.
                            outputString = outputString + rowItem + Constants.LineBreakText;
                        }
                    }

                    // This handler only runs on the five listed models, so this test always passes
                    // here.
                    if (this.Device.Identity.DeviceModel == "XTE3000" || this.Device.Identity.DeviceModel == "ICON3000" ||
                        this.Device.Identity.DeviceModel == "ICON2000" || this.Device.Identity.DeviceModel == "EFS" || this.Device.Identity.DeviceModel == "F01")
                    {
                        // The information block is built the same way as in the general export.
                        string informationDataTableRow = string.Empty;
                        // Found through GetInformationTableLayoutName, which gives the PST or EFS
                        // curve information layouts for these widget sets.
                        TableLayoutControl informationTable = this.currentController.GetControl(GetInformationTableLayoutName(this.currentController))
                                                                                       as TableLayoutControl;

                        // Items supplies the information rows.
                        System.Windows.Controls.ItemCollection informationDataTableItems = informationTable.Items;

                        ObservableCollection<ObservableCollection<UIElement>> informationTableRows = new ObservableCollection<ObservableCollection<UIElement>>();

                        //get data items from the container for table information
                        informationTableRows = informationTable.TableRows;

                        // Header cells come from static text blocks among the first Columns.Count
                        // controls.
                        ControlCollection informationTableControlList = informationTable.ControlList;
                        for (int index = 0; index < informationTable.Columns.Count; index++)
                        {
                            // The type test runs before the bounds test, so the index is used
                            // before it is checked against Count.
                            if ((informationTableControlList[index] is VAStaticTextBlock) && (index < informationTableControlList.Count))
                            {
                                informationDataTableRow = informationDataTableRow + (informationTableControlList[index] as VAStaticTextBlock).LabelText + Constants.Tab;
                            }
                        }
                        // Ends the information header line.
                        informationDataTableRow += Constants.LineBreakText;

                        // Each information row follows with tab-separated cells.
                        if ((informationTableRows != null))
                        {
                            foreach (dynamic item in informationDataTableItems)
                            {
                                string rowString = string.Empty;
                                // The cast assumes each item is a row collection.
                                var eachRow = item as ObservableCollection<UIElement>;
                                for (int i = 0; i < eachRow.Count; i++)

                                {
                                    UIElement element = eachRow[i];
                                    // Static text becomes a label cell.
                                    if (element is VAStaticTextBlock)
                                    {
                                        rowString = rowString + (element as VAStaticTextBlock).LabelText + Constants.Tab;
                                    }
                                    else if ((element is VAValueTextControl) || (element is VATemperatureControl) || (element is VAEnumLable))
                                    {
                                        // A null DeviceValue leaves an empty cell and the column
                                        // alignment is kept.
                                        if ((element as DataControl).DataItem.DeviceValue != null)
                                        {

                                            // Int8 temperature items are written with the same
                                            // sign handling as in the general export.
                                            if (((element as DataControl).DataItem.Definition.Name.Contains("Temperature")) && ((element as DataControl).DataItem.Definition.DataType.ToString().Equals("Int8")))
                                            {
                                                // Values that are already negative are written
                                                // unchanged with their unit.
                                                if (Math.Sign(Convert.ToInt32((element as DataControl).DataItem.DeviceValue)) == -1)
                                                {
                                                    rowString = rowString + Convert.ToString((element as DataControl).DataItem.DeviceValue) + (string.IsNullOrEmpty((element as DataControl).UnitText) ? string.Empty : " " + (element as DataControl).UnitText) + Constants.Tab;
                                                }
                                                else
                                                {
                                                    // A byte value is reinterpreted as signed; for
                                                    // example, 250 becomes -6 and 30 stays 30.
                                                    System.SByte RawTemperature = (sbyte)Convert.ToByte(Convert.ToString((element as DataControl).DataItem.DeviceValue));
                                                    rowString = rowString + RawTemperature.ToString() + (string.IsNullOrEmpty((element as DataControl).UnitText) ? string.Empty : " " + (element as DataControl).UnitText) + Constants.Tab;
                                                }
                                            }
                                            else if (element is VAEnumLable)
                                                rowString = rowString + Convert.ToString((element as DataControl).DataItem.GetDeviceEnumText()) + (string.IsNullOrEmpty((element as DataControl).UnitText) ? string.Empty : " " + (element as DataControl).UnitText) + Constants.Tab;
                                            else
                                                rowString = rowString + Convert.ToString((element as DataControl).DataItem.DeviceValue) + (string.IsNullOrEmpty((element as DataControl).UnitText) ? string.Empty : " " + (element as DataControl).UnitText) + Constants.Tab;

                                        }
                                        else
                                            rowString = rowString + string.Empty + Constants.Tab;
                                    }
                                }
                                // Each information row ends with the line-break text.
                                informationDataTableRow = informationDataTableRow + rowString + Constants.LineBreakText;
                            }
                            // One line break separates the information block from the merged data.
                            outputString = outputString + Constants.LineBreakText + informationDataTableRow;
                        }
                    }

                    // Same code page 1254 encoding as the general export.
                    byte[] outputBytes = Encoding.GetEncoding(1254).GetBytes(outputString);

                    //Make file
                    using (FileStream file = new FileStream(fileName, FileMode.Create))
                    {
                        // The bytes are written raw to a file created or replaced at fileName.
                        BinaryWriter binaryWriter = new BinaryWriter(file);
                        binaryWriter.Write(outputBytes, 0, outputBytes.Length);
                        binaryWriter.Flush();
                        binaryWriter.Close();
                        file.Close();
                        file.Dispose();

                        // Result becomes true only after the bytes are written.
                        e.Result = true;
                    }
                    // The shared flag that Execute returns.
                    result = true;
                }
            }
            catch (Exception err)
            {
                // Exceptions are logged and swallowed; Result false leads the completion handler
                // to show the failure message.
                e.Result = false;
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                "Exception occurred while reading values", err);
                result = false;
            }
        }

        /// <summary>
        /// Completion handler for the two-part export; it behaves like OnWorkCompleted_ExportFile:
        /// log any error, show a message chosen from Result, close the window.
        /// </summary>
        private void OnWorkCompleted_Export_PST_CurveDataForXTE3000(object sender,
                                              RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                Log.Fatal(Thread.CurrentThread.ManagedThreadId,
                Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                e.Error.Message);
            }
            // A true Result means the file was written.
            if (Convert.ToBoolean(e.Result))
            {
                VAMessageBox.Show(this.Device.ResourceProvider, string.Format("res_DataExportedSuccessfully"),
                        "res_ApplicationTitle", MessageIcon.InformationIcon, true);
            }
            else
            {
                VAMessageBox.Show(this.Device.ResourceProvider, string.Format("res_DataExportFailure"),
                   "res_ApplicationTitle", MessageIcon.ErrorIcon, true);

            }
            // The progress window is closed after the message box.
            if (_ProgressWindow != null)
                _ProgressWindow.CloseWindow();
        }

        /// <summary>
        /// Returns the two part table names for PST or EFS curves, or two empty strings when no
        /// case matches. For datasets the choice comes from ProfileType compared with Int16 enum
        /// values; for live data it comes from the controller's flags.
        /// </summary>
        private void GetTableLayoutNameForXTE3000(IWidgetController Controller, out string Part1TableName, out string Part2TableName)
        {
            // Both out values start empty, so a caller sees empty names instead of leftovers when
            // no branch matches.
            Part1TableName = string.Empty;
            Part2TableName = string.Empty;
            //Getting profile type
            if ((this.currentController as VATorqueProfileWidgetController).IsDataset)
            {
                //Getting profile type
                if ((this.currentController as VATorqueProfileWidgetController).ProfileType == System.Convert.ToInt16(ProfileType.PSTTorqueProfileType))
                {
                    // A PST torque profile dataset maps to the PST curve part tables.
                    Part1TableName = "PSTCurvePart1DataPointsTableLayout";
                    Part2TableName = "PSTCurvePart2DataPointsTableLayout";
                }
                else if ((this.currentController as VATorqueProfileWidgetController).ProfileType == System.Convert.ToInt16(ProfileType.PSTReferenceCurveType))
                {

                    // A PST reference curve dataset maps to the PST reference part tables.
                    Part1TableName = "PSTCurveRefPart1DataPointsTableLayout";
                    Part2TableName = "PSTCurveRefPart2DataPointsTableLayout";
                }
                else if ((this.currentController as VATorqueProfileWidgetController).ProfileType == System.Convert.ToInt16(ProfileType.EFSCurve))
                {
                    // An EFS curve dataset maps to the EFS part tables.
                    Part1TableName = "EFSCurvePart1DataPointsTableLayout";
                    Part2TableName = "EFSCurvePart2DataPointsTableLayout";
                }
                else if ((this.currentController as VATorqueProfileWidgetController).ProfileType == System.Convert.ToInt16(ProfileType.EFSReferenceCurve))
                {
                    // An EFS reference dataset maps to the EFS reference part tables.
                    Part1TableName = "EFSCurveRefPart1DataPointsTableLayout";
                    Part2TableName = "EFSCurveRefPart2DataPointsTableLayout";
                }
            }
            else if (this.Device.Identity.DeviceModel.Equals("XTE3000") || this.Device.Identity.DeviceModel.Equals("ICON3000") || this.Device.Identity.DeviceModel.Equals("ICON2000") || this.Device.Identity.DeviceModel.Equals("EFS") || this.Device.Identity.DeviceModel.Equals("F01"))
            {
                // Live data needs the same protocol and widget-set tests that Execute applies.
                if ((this.Device.Identity.ProtocolType.Equals(ProtocolType.XTERS232.ToString())) || (this.Device.Identity.ConnectionType == "dpi.xters232.serial.bluetooth") || (this.Device.Identity.ProtocolType.Equals("HART")) || (this.Device.Identity.ProtocolType.Equals("Modbus")))
                {
                    // Only the PST and EFS curve widget sets have part tables.
                    if (this.Device.WidgetSetName.Equals("PSTCurveWidget") || this.Device.WidgetSetName.Equals("EFSCurveWidget"))
                    {
                        // The live PST torque profile flag is checked first, so it wins over the
                        // reference flag and the EFS ProfileType tests.
                        if ((this.currentController as VATorqueProfileWidgetController).IsPSTTorqueProfile)
                        {
                            Part1TableName = "PSTCurvePart1DataPointsTableLayout";
                            Part2TableName = "PSTCurvePart2DataPointsTableLayout";
                        }
                        else if ((this.currentController as VATorqueProfileWidgetController).IsPSTReferenceCurve)
                        {

                            // The live PST reference flag is checked next.
                            Part1TableName = "PSTCurveRefPart1DataPointsTableLayout";
                            Part2TableName = "PSTCurveRefPart2DataPointsTableLayout";
                        }
                        else if ((this.currentController as VATorqueProfileWidgetController).ProfileType == System.Convert.ToInt16(ProfileType.EFSCurve))
                        {
                            // EFS cases in live mode are chosen by ProfileType, not by a flag.
                            Part1TableName = "EFSCurvePart1DataPointsTableLayout";
                            Part2TableName = "EFSCurvePart2DataPointsTableLayout";
                        }
                        else if ((this.currentController as VATorqueProfileWidgetController).ProfileType == System.Convert.ToInt16(ProfileType.EFSReferenceCurve))
                        {
                            // EFS reference live data uses the EFS reference part tables.
                            Part1TableName = "EFSCurveRefPart1DataPointsTableLayout";
                            Part2TableName = "EFSCurveRefPart2DataPointsTableLayout";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a suggested file name from the device tag, the profile word and the current time,
        /// shows a save dialog filtered to .xls, and returns false when the user cancels. The out
        /// fileName always receives the dialog's FileName.
        /// </summary>
        private bool SaveDiaLog(string profileType, out string fileName)
        {
            // true unless the dialog is cancelled.
            bool result = true;
            // A new dialog is created for each export.
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();

            // The suffix after the profile word depends on the model, the widget set and the
            // protocol.
            if (this.Device.Identity.DeviceModel.Equals("XTE3000") || this.Device.Identity.DeviceModel.Equals("ICON3000") || this.Device.Identity.DeviceModel.Equals("ICON2000") || this.Device.Identity.DeviceModel.Equals("EFS") || this.Device.Identity.DeviceModel.Equals("F01"))
            {
                // TorqueProfileWidget names follow the form tag_profileData_timestamp.xls; the
                // timestamp pattern is day, short month name and year, two underscores, then
                // hours, minutes and seconds.
                if (this.Device.WidgetSetName.Equals("TorqueProfileWidget"))
                    fileName = this.Device.Identity["DEVICETAG"] + "_" + profileType + "Data_" + DateTime.Now.ToString("dd_MMM_yyyy__HH_mm_ss") + ".xls";
                else if (this.Device.Identity.DeviceModel == "XTE3000" || this.Device.Identity.DeviceModel == "ICON3000" ||
                   this.Device.Identity.DeviceModel == "ICON2000" || this.Device.Identity.DeviceModel == "EFS" || this.Device.Identity.DeviceModel == "F01")
                {
                    // On the listed models, non-HART protocols get "_DataPoints_" and HART gets
                    // "_ProfileDataPoints_".
                    if (!this.Device.Identity.ProtocolType.Equals(ProtocolType.HART.ToString()))
                        fileName = this.Device.Identity["DEVICETAG"] + "_" + profileType + "_DataPoints_" + DateTime.Now.ToString("dd_MMM_yyyy__HH_mm_ss") + ".xls";
                    else
                        fileName = this.Device.Identity["DEVICETAG"] + "_" + profileType + "_ProfileDataPoints_" + DateTime.Now.ToString("dd_MMM_yyyy__HH_mm_ss") + ".xls";
                }
                else
                    fileName = this.Device.Identity["DEVICETAG"] + "_" + profileType + "_ProfileDataPoints_" + DateTime.Now.ToString("dd_MMM_yyyy__HH_mm_ss") + ".xls";
            }
            else
            {
                // Every other model uses the "_ProfileDataPoints_" suffix.
                fileName = this.Device.Identity["DEVICETAG"] + "_" + profileType + "_ProfileDataPoints_" + DateTime.Now.ToString("dd_MMM_yyyy__HH_mm_ss") + ".xls";
            }
            // Splitting on the characters Path reports as invalid for file names and joining the
            // pieces drops those characters; any control characters 0x01 to 0x1F left over are
            // then replaced by underscores.
            saveFileDialog.FileName = Regex.Replace(String.Concat(fileName.Split(Path.GetInvalidFileNameChars())), @"[\x01-\x1f]", "_");
            // The default extension is added when the user types a name without one.
            saveFileDialog.DefaultExt = ".xls";
            // Only the .xls filter is offered.
            saveFileDialog.Filter = "Excel document(*.xls)|*.xls"; // Filter files by extension
            // ShowDialog returns a nullable bool; the cast treats true as OK and false as cancel.
            if (!(bool)saveFileDialog.ShowDialog())
            {
                // A cancel only clears result; the code below still runs.
                result = false; ;
            }
            // On cancel this holds the suggested name, so callers must look at the return value
            // and not only at fileName.
            fileName = saveFileDialog.FileName;
            return result;
        }

        /// <summary>
        /// Return table column header as string concatenated with Tab.
        /// </summary>
        private string GetTableHeader(TableLayoutControl objTable)
        {
            // Builds one header line fragment of labels, each followed by a tab, without a
            // trailing line break.
            string tableHeader = string.Empty;
            ObservableCollection<ObservableCollection<UIElement>> tableRow = new ObservableCollection<ObservableCollection<UIElement>>();
            //get data items from the container
            tableRow = objTable.TableRows;

            ControlCollection tableControlList = objTable.ControlList;
            // Only static text blocks among the first Columns.Count controls give header cells,
            // the same rule the DoWork handlers use inline.
            for (int index = 0; index < objTable.Columns.Count; index++)
            {
                if ((tableControlList[index] is VAStaticTextBlock))
                {
                    tableHeader = tableHeader + (tableControlList[index] as VAStaticTextBlock).LabelText + Constants.Tab;
                }
            }
            // The caller appends the line break after joining both part headers.
            return tableHeader;
        }

        /// <summary>
        /// Turns one row into tab-terminated cells: label text for static text blocks and
        /// DeviceValue for value controls. A row that is not an ObservableCollection of UIElement
        /// yields an empty string, and an exception returns whatever was built before it.
        /// </summary>
        private string GetRowLabelAndValue(object item)
        {
            string value = string.Empty;
            try
            {
                // The as-cast keeps a row of another type from throwing; such a row writes no
                // cells.
                var rowWithData = item as ObservableCollection<UIElement>;
                // An empty string here leaves the line short by the part's cells; only a missing
                // row is padded in the caller.
                if (rowWithData != null)
                {
                    for (int count = 0; count < rowWithData.Count; count++)
                    {
                        UIElement element = rowWithData[count];
                        if ((element) is VAStaticTextBlock)
                        {
                            // Convert.ToString turns a null label into an empty string, so the
                            // cell is still written.
                            value = value + Convert.ToString((element as VAStaticTextBlock).LabelText) + Constants.Tab;
                        }
                        else if ((element) is VAValueTextControl)
                        {
                            // A value control with no DataItem still writes an empty cell with its
                            // tab.
                            if ((element as VAValueTextControl).DataItem != null)
                            {
                                if ((element as VAValueTextControl).DataItem.DeviceValue != null)
                                    value = value + Convert.ToString((element as VAValueTextControl).DataItem.DeviceValue) + Constants.Tab;
                                else
                                    value = value + string.Empty + Constants.Tab;
                            }
                            else
                            {
                                // Empty cell for a value control without a data item.
                                value = value + string.Empty + Constants.Tab;
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // The exception is logged with the method's qualified name and the partial text is
                // returned, so the export goes on.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                "Exception occurred while reading Label and its values", ex);
            }

            // Each label and value pair adds two tab-terminated cells, the width the caller's
            // two-tab padding matches.
            return value;

        }

        /// <summary>
        /// Maps the controller's current content to its data-point table layout name. Datasets are
        /// matched on ProfileType compared with Int32 enum values; live data goes through the flags
        /// in a fixed order where the first true flag wins. No match returns an empty string, which
        /// Execute treats as no data.
        /// </summary>
        private string GetTableLayoutName(IWidgetController Controller)
        {
            // Stays empty when no branch matches.
            string tableName = string.Empty;

            //Getting profile type
            if ((this.currentController as VATorqueProfileWidgetController).IsDataset)
            {
                //Getting profile type
                if ((this.currentController as VATorqueProfileWidgetController).ProfileType == System.Convert.ToInt32(ProfileType.PSTPressureProfileType))
                {
                    // A PST pressure profile dataset uses the PST pressure table.
                    tableName = "PSTPressureProfileDataPointsTableLayout";
                }
                else if ((this.currentController as VATorqueProfileWidgetController).ProfileType == System.Convert.ToInt32(ProfileType.PSTArchivePressureProfileType))
                {
                    tableName = "PSTArchivedPressureProfileDataPointsTableLayout";
                }
                else if ((this.currentController as VATorqueProfileWidgetController).ProfileType == System.Convert.ToInt32(ProfileType.ArchiveTorqueProfileType))
                {
                    // Archived torque profile datasets use the archived torque table.
                    tableName = "ArchivedTorqueProfileDataPointsTableLayout";
                }
                else if ((this.currentController as VATorqueProfileWidgetController).ProfileType == System.Convert.ToInt32(ProfileType.TorqueProfileType))
                {
                    // A plain torque profile dataset uses "TorqueProfileTableLayout" only on the
                    // listed models with TorqueProfileWidget; every other case uses the DataPoints
                    // table.
                    if (this.Device.Identity.DeviceModel.Equals("XTE3000") || this.Device.Identity.DeviceModel.Equals("ICON3000") || this.Device.Identity.DeviceModel.Equals("ICON2000") || this.Device.Identity.DeviceModel.Equals("EFS") || this.Device.Identity.DeviceModel.Equals("F01"))
                    {
                        if (this.Device.WidgetSetName.Equals("TorqueProfileWidget"))
                        {
                            // This name has no "DataPoints" part; Execute shortens it to
                            // "TorqueProfile" for the file name.
                            tableName = "TorqueProfileTableLayout";
                        }
                        else
                            tableName = "TorqueProfileDataPointsTableLayout";
                    }
                    else
                        tableName = "TorqueProfileDataPointsTableLayout";
                }
                else if ((this.currentController as VATorqueProfileWidgetController).ProfileType == System.Convert.ToInt32(ProfileType.PSTTorqueProfileType))
                {
                    // PST torque profile dataset.
                    tableName = "PSTTorqueProfileDataPointsTableLayout";
                }
                else if ((this.currentController as VATorqueProfileWidgetController).ProfileType == System.Convert.ToInt32(ProfileType.FSTTorqueProfileType))
                {
                    // FST torque profile dataset.
                    tableName = "FSTTorqueProfileDataPointsTableLayout";
                }
                else if ((this.currentController as VATorqueProfileWidgetController).ProfileType == System.Convert.ToInt32(ProfileType.PSTArchiveTorqueProfileType))
                {
                    tableName = "PSTArchivedTorqueProfileDataPointsTableLayout";
                }
                else if ((this.currentController as VATorqueProfileWidgetController).ProfileType == System.Convert.ToInt32(ProfileType.FSTArchiveTorqueProfileType))
                {
                    // FST archived torque profile dataset.
                    tableName = "FSTArchivedTorqueProfileDataPointsTableLayout";
                }
                else if ((this.currentController as VATorqueProfileWidgetController).ProfileType == System.Convert.ToInt32(ProfileType.MaxTorqueProfileType))
                {
                    // Maximum torque profile dataset.
                    tableName = "MaxTorqueProfileDataPointsTableLayout";
                }
                else if ((this.currentController as VATorqueProfileWidgetController).ProfileType == System.Convert.ToInt32(ProfileType.TorqueCurveType))
                {
                    // Torque curve datasets pick the XTERS232 table only for the XTERS232 torque
                    // curve widget set.
                    if ((this.Device as DeviceUI).WidgetSetName == "XTERS232TorqueCurveWidget")
                    {
                        tableName = "XTERS232TorqueCurveDataPointsTableLayout";
                    }
                    else
                    {
                        tableName = "TorqueCurveDataPointsTableLayout";
                    }
                }
                else if ((this.currentController as VATorqueProfileWidgetController).ProfileType == System.Convert.ToInt32(ProfileType.ReferenceTorqueCurveType))
                {
                    // Reference torque curve datasets always use this table.
                    tableName = "ReferenceTorqueCurveDataPointsTableLayout";
                }
            }
            else if ((this.currentController as VATorqueProfileWidgetController).IsPSTPressureProfile)
            {
                // Live flags start here; the order of the checks decides which table wins when
                // more than one flag is set.
                tableName = "PSTPressureProfileDataPointsTableLayout";
            }
            else if ((this.currentController as VATorqueProfileWidgetController).IsPSTArchivePressureProfile)
            {
                tableName = "PSTArchivedPressureProfileDataPointsTableLayout";
            }
            else if ((this.currentController as VATorqueProfileWidgetController).IsArchiveProfileType)
            {
                // Archived live profile.
                tableName = "ArchivedTorqueProfileDataPointsTableLayout";
            }
            else if ((this.currentController as VATorqueProfileWidgetController).IsProfileType)
            {
                // For a live profile on the listed models, an XTERS232 protocol or the
                // serial-bluetooth connection selects the PST curve table.
                if (this.Device.Identity.DeviceModel.Equals("XTE3000") || this.Device.Identity.DeviceModel.Equals("ICON3000") || this.Device.Identity.DeviceModel.Equals("ICON2000") || this.Device.Identity.DeviceModel.Equals("EFS") || this.Device.Identity.DeviceModel.Equals("F01"))
                {
                    if ((this.Device.Identity.ProtocolType.Equals(ProtocolType.XTERS232.ToString())) || (this.Device.Identity.ConnectionType == "dpi.xters232.serial.bluetooth"))
                    {
                        // Note that HART and Modbus are not part of this test, unlike the PST
                        // torque profile branch below.
                        tableName = "PSTCurveDataPointsTableLayout";
                    }
                    else
                        tableName = "TorqueProfileDataPointsTableLayout";
                }
                else
                    tableName = "TorqueProfileDataPointsTableLayout";
            }
            else if ((this.currentController as VATorqueProfileWidgetController).IsMaxProfileType)
            {
                // Maximum torque profile in live mode.
                tableName = "MaxTorqueProfileDataPointsTableLayout";
            }
            else if ((this.currentController as VATorqueProfileWidgetController).IsPSTTorqueProfile)
            {
                // A live PST torque profile uses the PST curve table only on the listed models
                // with one of the four protocol or connection matches and PSTCurveWidget.
                if (this.Device.Identity.DeviceModel.Equals("XTE3000") || this.Device.Identity.DeviceModel.Equals("ICON3000") || this.Device.Identity.DeviceModel.Equals("ICON2000") || this.Device.Identity.DeviceModel.Equals("EFS") || this.Device.Identity.DeviceModel.Equals("F01"))
                {
                    if ((this.Device.Identity.ProtocolType.Equals(ProtocolType.XTERS232.ToString())) || (this.Device.Identity.ConnectionType == "dpi.xters232.serial.bluetooth") || (this.Device.Identity.ProtocolType.Equals("HART")) || (this.Device.Identity.ProtocolType.Equals("Modbus")))
                    {
                        if (this.Device.WidgetSetName.Equals("PSTCurveWidget"))
                        {
                            // Gets shortened to "PSTCurve" in Execute.
                            tableName = "PSTCurveDataPointsTableLayout";
                        }
                        else
                            tableName = "PSTTorqueProfileDataPointsTableLayout";
                    }
                    else
                        tableName = "PSTTorqueProfileDataPointsTableLayout";
                }
                else
                    tableName = "PSTTorqueProfileDataPointsTableLayout";
            }
            else if ((this.currentController as VATorqueProfileWidgetController).IsFSTTorqueProfile)
            {
                // Live FST torque profile.
                tableName = "FSTTorqueProfileDataPointsTableLayout";
            }
            else if ((this.currentController as VATorqueProfileWidgetController).IsPSTArchiveTorqueProfile)
            {
                // Live PST archived torque profile.
                tableName = "PSTArchivedTorqueProfileDataPointsTableLayout";
            }
            else if ((this.currentController as VATorqueProfileWidgetController).IsFSTArchiveTorqueProfile)
            {
                // Live FST archived torque profile.
                tableName = "FSTArchivedTorqueProfileDataPointsTableLayout";
            }
            else if ((this.currentController as VATorqueProfileWidgetController).IsTorqueCurve)
            {
                // The widget set decides between the XTERS232 and standard torque curve tables.
                if ((this.Device as DeviceUI).WidgetSetName == "XTERS232TorqueCurveWidget")
                {
                    tableName = "XTERS232TorqueCurveDataPointsTableLayout";
                }
                else
                {
                    tableName = "TorqueCurveDataPointsTableLayout";
                }
            }
            else if ((this.currentController as VATorqueProfileWidgetController).IsTorqueProfile)
            {
                // Same TorqueProfileWidget special case as the dataset branch.
                if (this.Device.Identity.DeviceModel.Equals("XTE3000") || this.Device.Identity.DeviceModel.Equals("ICON3000") || this.Device.Identity.DeviceModel.Equals("ICON2000") || this.Device.Identity.DeviceModel.Equals("EFS") || this.Device.Identity.DeviceModel.Equals("F01"))
                {
                    if (this.Device.WidgetSetName.Equals("TorqueProfileWidget"))
                    {
                        // Shortened to "TorqueProfile" in Execute.
                        tableName = "TorqueProfileTableLayout";
                    }
                    else
                        tableName = "TorqueProfileDataPointsTableLayout";
                }
                else
                    tableName = "TorqueProfileDataPointsTableLayout";

            }
            else if ((this.currentController as VATorqueProfileWidgetController).IsReferenceTorqueCurve)
            {
                // Live reference torque curve.
                tableName = "ReferenceTorqueCurveDataPointsTableLayout";
            }
            else if ((this.currentController as VATorqueProfileWidgetController).IsReferenceTorqueProfile)
            {
                // A live reference torque profile uses the PST curve reference table only on the
                // listed models with a matching protocol and PSTCurveWidget.
                if (this.Device.Identity.DeviceModel.Equals("XTE3000") || this.Device.Identity.DeviceModel.Equals("ICON3000") || this.Device.Identity.DeviceModel.Equals("ICON2000") || this.Device.Identity.DeviceModel.Equals("EFS") || this.Device.Identity.DeviceModel.Equals("F01"))
                {
                    if ((this.Device.Identity.ProtocolType.Equals(ProtocolType.XTERS232.ToString())) || (this.Device.Identity.ConnectionType == "dpi.xters232.serial.bluetooth") || (this.Device.Identity.ProtocolType.Equals("HART")) || (this.Device.Identity.ProtocolType.Equals("Modbus")))
                    {
                        if (this.Device.WidgetSetName.Equals("PSTCurveWidget"))
                        {
                            // Execute's DataPointsTableLayout rule reduces this to
                            // "PSTCurveReference".
                            tableName = "PSTCurveReferenceDataPointsTableLayout";
                        }
                        else
                            tableName = "ReferenceTorqueProfileDataPointsTableLayout";
                    }
                    else
                        tableName = "ReferenceTorqueProfileDataPointsTableLayout";
                }
                else
                    tableName = "ReferenceTorqueProfileDataPointsTableLayout";
            }
            // An empty return makes GetControl find no table, so Execute shows the no-data
            // message.
            return tableName;
        }

        /// <summary>
        /// Returns the preset limit table name only for the XTERS232 torque curve widget set, for
        /// either the normal or the reference curve; any other case returns an empty string and
        /// OnDoWork_ExportFile skips the preset block.
        /// </summary>
        private string GetPresetTableLayoutName(IWidgetController Controller)
        {
            // Empty by default.
            string tableName = string.Empty;

            if ((this.currentController as VATorqueProfileWidgetController).IsDataset)
            {
                //Getting profile type
                if ((this.currentController as VATorqueProfileWidgetController).ProfileType == System.Convert.ToInt32(ProfileType.TorqueCurveType))
                {
                    // Datasets use the widget set name from Device directly.
                    if (this.Device.WidgetSetName.Equals("XTERS232TorqueCurveWidget"))
                    {
                        tableName = "XTERS232TorqueCurvePresetLimitLayout";
                    }
                }
                else if ((this.currentController as VATorqueProfileWidgetController).ProfileType == System.Convert.ToInt32(ProfileType.ReferenceTorqueCurveType))
                {
                    if (this.Device.WidgetSetName.Equals("XTERS232TorqueCurveWidget"))
                    {
                        tableName = "ReferenceXTERS232TorqueCurvePresetLimitLayout";
                    }
                }

            }
            else if ((this.currentController as VATorqueProfileWidgetController).IsTorqueCurve)
            {
                // Live torque curve with the XTERS232 widget set.
                if ((this.Device as DeviceUI).WidgetSetName == "XTERS232TorqueCurveWidget")
                {
                    tableName = "XTERS232TorqueCurvePresetLimitLayout";
                }
            }
            else if ((this.currentController as VATorqueProfileWidgetController).IsReferenceTorqueCurve)
            {
                if ((this.Device as DeviceUI).WidgetSetName == "XTERS232TorqueCurveWidget")
                {
                    tableName = "ReferenceXTERS232TorqueCurvePresetLimitLayout";
                }
            }
            // Only the two XTERS232 preset layouts can be returned.
            return tableName;
        }

        /// <summary>
        /// Maps the current content to its information table layout name, using dataset ProfileType
        /// first and then live flags in a fixed order. Many branches add a widget-set or model
        /// test, and any case that fails them returns an empty string, so no information block is
        /// written.
        /// </summary>
        private string GetInformationTableLayoutName(IWidgetController Controller)
        {
            // Empty when nothing matches.
            string tableName = string.Empty;

            if ((this.currentController as VATorqueProfileWidgetController).IsDataset)
            {
                //Getting profile type
                if ((this.currentController as VATorqueProfileWidgetController).ProfileType == System.Convert.ToInt32(ProfileType.TorqueProfileType))
                {
                    // Torque profile datasets always have an information table.
                    tableName = "TorqueProfileInformationTableLayout";
                }
                else if ((this.currentController as VATorqueProfileWidgetController).ProfileType == System.Convert.ToInt32(ProfileType.TorqueCurveType))
                {
                    if ((this.Device as DeviceUI).WidgetSetName == "XTERS232TorqueCurveWidget")
                    {
                        // XTERS232 torque curve widget set.
                        tableName = "XTERS232TorqueCurveInformationTableLayout";
                    }
                    else
                    {
                        tableName = "TorqueCurveInformationTableLayout";
                    }
                }
                else if ((this.currentController as VATorqueProfileWidgetController).ProfileType == System.Convert.ToInt32(ProfileType.PSTTorqueProfileType))
                {
                    // PST torque profile datasets have an information table only under
                    // PSTCurveWidget.
                    if ((this.Device as DeviceUI).WidgetSetName == "PSTCurveWidget")
                    {
                        tableName = "PSTCurveInformationTableLayout";
                    }
                }
                else if ((this.currentController as VATorqueProfileWidgetController).ProfileType == System.Convert.ToInt32(ProfileType.EFSCurve))
                {
                    // EFS curve datasets need the EFS curve widget set.
                    if ((this.Device as DeviceUI).WidgetSetName == "EFSCurveWidget")
                    {
                        tableName = "EFSCurveInformationTableLayout";
                    }
                }
                else if ((this.currentController as VATorqueProfileWidgetController).ProfileType == System.Convert.ToInt32(ProfileType.EFSReferenceCurve))
                {
                    // EFS reference datasets need the EFS curve widget set too.
                    if ((this.Device as DeviceUI).WidgetSetName == "EFSCurveWidget")
                    {
                        tableName = "EFSCurveReferenceInformationTableLayout";
                    }
                }
                else if ((this.currentController as VATorqueProfileWidgetController).ProfileType == System.Convert.ToInt32(ProfileType.PSTReferenceCurveType))
                {
                    // PST reference curve datasets have no widget-set test.
                    tableName = "PSTCurveReferenceInformationTableLayout";
                }
                else if ((this.currentController as VATorqueProfileWidgetController).ProfileType == System.Convert.ToInt32(ProfileType.ReferenceTorqueCurveType))
                {
                    // Reference torque curve datasets.
                    tableName = "TorqueCurveReferenceInformationTableLayout";
                }
                else if ((this.currentController as VATorqueProfileWidgetController).ProfileType == System.Convert.ToInt32(ProfileType.FSTTorqueProfileType))
                {
                    // FST datasets have an information table only on M2CP with the PST/FST widget
                    // set, matching the extra condition in OnDoWork_ExportFile.
                    if (this.Device.Identity.DeviceModel.Equals("M2CP") && this.Device.WidgetSetName.Equals("PSTFSTTorqueProfileWidget"))
                    {
                        // FST information layout.
                        tableName = "FSTTorqueProfileInformationTableLayout";
                    }
                }
            }
            else if ((this.currentController as VATorqueProfileWidgetController).IsTorqueCurve)
            {
                // Live torque curve: the widget set picks the XTERS232 or standard information
                // table.
                if ((this.Device as DeviceUI).WidgetSetName == "XTERS232TorqueCurveWidget")
                {
                    tableName = "XTERS232TorqueCurveInformationTableLayout";
                }
                else
                {
                    tableName = "TorqueCurveInformationTableLayout";
                }
            }
            else if ((this.currentController as VATorqueProfileWidgetController).IsTorqueProfile)
            {
                // Live torque profile.
                tableName = "TorqueProfileInformationTableLayout";

            }
            else if ((this.currentController as VATorqueProfileWidgetController).IsPSTTorqueProfile)
            {
                // Live PST torque profile needs the listed models, a matching protocol or
                // connection, and PSTCurveWidget; otherwise the name stays empty.
                if (this.Device.Identity.DeviceModel.Equals("XTE3000") || this.Device.Identity.DeviceModel.Equals("ICON3000") || this.Device.Identity.DeviceModel.Equals("ICON2000") || this.Device.Identity.DeviceModel.Equals("EFS") || this.Device.Identity.DeviceModel.Equals("F01"))
                {
                    if ((this.Device.Identity.ProtocolType.Equals(ProtocolType.XTERS232.ToString())) || (this.Device.Identity.ConnectionType == "dpi.xters232.serial.bluetooth") || (this.Device.Identity.ProtocolType.Equals("HART")) || (this.Device.Identity.ProtocolType.Equals("Modbus")))
                    {
                        if (this.Device.WidgetSetName.Equals("PSTCurveWidget"))
                        {
                            tableName = "PSTCurveInformationTableLayout";
                        }
                    }
                }
            }
            else if ((this.currentController as VATorqueProfileWidgetController).IsEFSCurve && this.Device.WidgetSetName.Equals("EFSCurveWidget"))
            {
                // Live EFS curves need the EFS curve widget set.
                tableName = "EFSCurveInformationTableLayout";
            }
            else if ((this.currentController as VATorqueProfileWidgetController).IsEFSReferenceCurve && this.Device.WidgetSetName.Equals("EFSCurveWidget"))
            {
                // Live EFS reference curves need the same widget set.
                tableName = "EFSCurveReferenceInformationTableLayout";
            }
            else if ((this.currentController as VATorqueProfileWidgetController).IsReferenceTorqueCurve)
            {
                // Live reference torque curve.
                tableName = "TorqueCurveReferenceInformationTableLayout";
            }
            else if ((this.currentController as VATorqueProfileWidgetController).IsPSTReferenceCurve)
            {
                // Live PST reference curve follows the same model, protocol and widget-set tests
                // as the live PST torque profile.
                if (this.Device.Identity.DeviceModel.Equals("XTE3000") || this.Device.Identity.DeviceModel.Equals("ICON3000") || this.Device.Identity.DeviceModel.Equals("ICON2000") || this.Device.Identity.DeviceModel.Equals("EFS") || this.Device.Identity.DeviceModel.Equals("F01"))
                {
                    if ((this.Device.Identity.ProtocolType.Equals(ProtocolType.XTERS232.ToString())) || (this.Device.Identity.ConnectionType == "dpi.xters232.serial.bluetooth") || (this.Device.Identity.ProtocolType.Equals("HART")) || (this.Device.Identity.ProtocolType.Equals("Modbus")))
                    {
                        if (this.Device.WidgetSetName.Equals("PSTCurveWidget"))
                        {
                            tableName = "PSTCurveReferenceInformationTableLayout";
                        }
                    }
                }
            }
            else if ((this.currentController as VATorqueProfileWidgetController).IsReferenceTorqueProfile)
            {
                // Live reference torque profile.
                tableName = "TorqueProfileReferenceInformationTableLayout";
            }
            else if ((this.currentController as VATorqueProfileWidgetController).IsFSTTorqueProfile)
            {
                // Live FST torque profile on M2CP with the PST/FST widget set.
                if (this.Device.Identity.DeviceModel.Equals("M2CP") && this.Device.WidgetSetName.Equals("PSTFSTTorqueProfileWidget"))
                {
                    tableName = "FSTTorqueProfileInformationTableLayout";
                }
            }
            // The general export skips an empty name through its null check, while the two-part
            // export passes the lookup result on without such a check.
            return tableName;
        }
        #endregion
    }
}
