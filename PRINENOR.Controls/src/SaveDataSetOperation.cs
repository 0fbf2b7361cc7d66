/*
 * Saves what a device view currently shows as a dataset in the SQL database, keyed by the device's
 * tag key and a dataset timestamp, and for chart views also writes a PNG snapshot. Execute gathers
 * the data items of every controller, then either saves at once for a scheduled run or runs the
 * save through a BackgroundWorker with a progress window, disposing the operation when the worker
 * completes. SaveCurrentViewDataSet settles the dataset timestamp and duplicates, stores notes and
 * description, checks for a duplicate tag, then dispatches on the widget set name to builders that
 * fill one DataRow per table or lists of trend rows. Several values are gathered in string fields
 * while rows are filled and folded into the rows afterwards, so those fields are shared state that
 * Execute mostly clears before each save.
 */
using com.quinncurtis.chart2dwpf;
using DPI.Application;
using DPI.Common;
using DPI.Configuration;
using DPI.Controls;
using DPI.Core;
using DPI.Data;
using DPI.DeviceUI;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using PRINENOR.Controls.Events;
using PRINENOR.Database;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Operation on OperationBase for one device widget; Device, ControlDefinition,
    /// ResourceProvider and _WidgetController come from the base class. One instance holds its
    /// state through one Execute call, and Dispose clears the worker, the progress window and the
    /// cached collections.
    /// </summary>
    public class SaveDataSetOperation : OperationBase
    {
        #region private variable

        /// <summary>
        /// _OpenProfile and _CloseProfile collect profile point values as dash-terminated text
        /// while AddTorqueProfileDataSets walks the items, e.g. values 5 and 7 give "5-7-"; the
        /// trailing dash is trimmed when they are written to the profile row.
        /// </summary>
        private string _OpenProfile = string.Empty;
        private string _CloseProfile = string.Empty;
        /// <summary>
        /// The two curve parts collect "pointIndex,value-" pairs; UpdateTorqueProfileData adds only
        /// values above zero, and AddTorqueProfileDataSets writes them, without the trailing dash,
        /// to the two curve part columns.
        /// </summary>
        private string _PSTCurvePart1 = string.Empty;
        private string _PSTCurvePart2 = string.Empty;
        /// <summary>
        /// Alarm log values gathered by GetDataSetValue as "value-"; UpdateAlaramLogValues writes
        /// them without the trailing dash to the status monitor row and clears the field.
        /// </summary>
        private string _AlarmLogs = string.Empty;
        private string _IO = string.Empty;
        /// <summary>
        /// Revision texts built up by GetRevisionParameterValues while rows are filled;
        /// UpdateFirmwareRevisionValues writes the non-empty ones into the status config row and
        /// then resets all six.
        /// </summary>
        private string _CCMRevision = string.Empty;
        private string _APDRevision = string.Empty;
        private string _LDMRevision = string.Empty;
        private string _ACMRevision = string.Empty;
        private string _RDM1Revision = string.Empty;
        private string _RDM2Revision = string.Empty;
        /// <summary>
        /// Disabled port values gathered by GetDataSetValue as short integers joined by dashes,
        /// e.g. "1-0-1-"; UpdateDisablePortValues stores the text without the trailing dash.
        /// </summary>
        private string _DisablePorts = string.Empty;
        /// <summary>
        /// Dash-joined custom characterization point values, set by SetCustomCharacterizationPoints
        /// on the detailed setup view for two models and read at the end of
        /// AddConfigurationDataSets.
        /// </summary>
        private string _CustomCharacterizationPoints = string.Empty;
        /// <summary>
        /// Text of ControlDefinition.Value for a scheduled save; ReadAndUpdateNotesDescription
        /// prefixes it with "Scheduled - " to form the dataset description.
        /// </summary>
        private string _schedulerDescription = string.Empty;

        /// <summary>
        /// _IsScheduledTask is true when ControlDefinition carries a non-empty value and suppresses
        /// the prompts of the general timestamp and duplicate handling. _IsValidDate limits the
        /// invalid-date warning in GetDataSetValue to once per Execute. _IsArchiveProfileType
        /// selects the archived or reference graph layouts in SaveGraph and is set false by
        /// Execute.
        /// </summary>
        private bool _IsArchiveProfileType = false, _IsScheduledTask, _IsValidDate;

        /// <summary>
        /// Outcome of the last SaveCurrentViewDataSet run; Execute logs and returns it.
        /// </summary>
        private bool _Result = true;

        /// <summary>
        /// Resolved from the device's Unity container in Execute; every read and write of rows goes
        /// through it.
        /// </summary>
        private SQLDatabase _Database = null;

        /// <summary>
        /// Controllers of the device's widgets, fetched in Execute; UpdateBindableCollection reads
        /// their items and GetControl searches them for named controls.
        /// </summary>
        private List<IWidgetController> _Controllers = null;
        /// <summary>
        /// Data items of all controllers, unique by name. AddProfileConfiguration and
        /// AddArchivedProfileConfiguration remove the items they handle, so the profile builder
        /// that runs after them skips those items.
        /// </summary>
        private DataItemCollection _BindableCollection = null;
        /// <summary>
        /// Multi-row output of the trend builders, keyed by table name and written with
        /// AddMultipleRows; each builder replaces it with a new dictionary rather than adding to
        /// the old one.
        /// </summary>
        private Dictionary<string, List<DataRow>> _TableDictionary;

        /// <summary>
        /// Point counts per curve part, read from application properties on the curve path; only
        /// point indices below these counts are checked for negative values.
        /// </summary>
        private int _Part1DataPointCounts;
        private int _Part2DataPointCounts;

        #endregion

        #region Event
        
        private UpdateControlEvent _UpdateControlEvent;
        /// <summary>
        /// The aggregator, and the UpdateControlEvent taken from it, are looked up in Execute only
        /// when the device has a Unity container.
        /// </summary>
        private IEventAggregator _EventAggregator;

        #endregion
        /// <summary>
        /// Worker and progress window exist only for an interactive save; Dispose cancels, unhooks
        /// and releases both.
        /// </summary>
        private BackgroundWorker _WorkerThread = null;
        private VAProgressWindow _ProgressWindow = null;

        #region Constructor

        /// <summary>
        /// Hands the widget controller to OperationBase; all other set-up happens per call in
        /// Execute.
        /// </summary>
        public SaveDataSetOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        }

        #endregion
        #region public function

        /// <summary>
        /// Returns false when the device has no widgets or no controllers, true when there is
        /// nothing to save outside the advanced diagnostics views, and otherwise the save result.
        /// Scheduled runs save on the calling thread; interactive runs start the worker and show a
        /// small progress window.
        /// </summary>
        public bool Execute()
        {
            DPI.Log.Info("Save dataset operation is initiated");
            // Reset per call so the invalid-date warning in GetDataSetValue can appear once during
            // this save.
            _IsValidDate = false;

            // A non-empty ControlDefinition.Value marks a scheduled save; the same value later
            // becomes the description text.
            _IsScheduledTask = ControlDefinition != null && ControlDefinition.Value != null && !string.IsNullOrEmpty(ControlDefinition.Value);

            if ((Device as DeviceUI).UnityContainer != null)
            {
                _EventAggregator = (Device as DeviceUI).UnityContainer.Resolve<IEventAggregator>();
            }
            if (_EventAggregator != null)
            {
                _UpdateControlEvent = _EventAggregator.GetEvent<UpdateControlEvent>();
            }
            _Result = true;
            _IsArchiveProfileType = false;

            // Clears the accumulator strings left over from an earlier save on this instance, so
            // new values are not appended to old text.
            _PSTCurvePart1 = _PSTCurvePart2 = _OpenProfile = _CloseProfile = _AlarmLogs = _IO = _CCMRevision = _APDRevision = _LDMRevision = _ACMRevision = _RDM1Revision = _RDM2Revision = _DisablePorts = string.Empty;

            // Without widgets there is no view to read from, so the operation reports failure
            // before touching the database.
            if (Device == null || Device.WidgetCollection == null || Device.WidgetCollection.Count <= 0)
            {
                return false;
            }

            // An empty name and false are passed to GetControllers; the list feeds
            // UpdateBindableCollection and every later GetControl lookup.
            _Controllers = (Device as DeviceUI).GetControllers("", false);

            if (_Controllers == null || _Controllers.Count <= 0)
            {
                return false;
            }

            // Resolved before the items are gathered because every later step reads or writes rows
            // through it.
            _Database = (Device as DeviceUI).UnityContainer.Resolve<SQLDatabase>();

            UpdateBindableCollection();

            // An empty item collection means nothing to save and counts as success, except on the
            // three advanced diagnostics views, whose data comes from chart datasets instead of
            // data items.
            if (_BindableCollection == null || _BindableCollection.Count <= 0)
            {
                if ((Device as DeviceUI).WidgetSetName != Constants.TimestampAdvancedDiagnosticsWidget && (Device as DeviceUI).WidgetSetName != Constants.PositionAdvancedDiagnosticsWidget && (Device as DeviceUI).WidgetSetName != Constants.ElapsedTimeAdvancedDiagnosticsWidget)
                {
                    return true;
                }
            }

            // A scheduled save runs right here and its result is returned; an interactive one is
            // handed to the BackgroundWorker below.
            if (_IsScheduledTask)
            {
                _schedulerDescription = ControlDefinition.Value;
                _Result = SaveCurrentViewDataSet();
            }
            else
            {
                // OnSaveDataset is the work handler and OnSaveDatasetCompleted disposes this
                // operation; the progress window is attached to the worker before it starts so it
                // can follow the run.
                _WorkerThread = new BackgroundWorker();
                _WorkerThread.WorkerSupportsCancellation = true;
                _WorkerThread.DoWork += OnSaveDataset;
                _WorkerThread.RunWorkerCompleted += OnSaveDatasetCompleted;
                _ProgressWindow = new VAProgressWindow((Device as DeviceUI).UnityContainer);
                _ProgressWindow.Information = ResourceProvider.GetString(Constants.ResSavingDataset);
                _ProgressWindow.AttachWorker(_WorkerThread);
                _WorkerThread.RunWorkerAsync();
                _ProgressWindow.ShowProgress(ProgressType.Small);
            }

            DPI.Log.Info(string.Format("Save dataset operation is {0}", _Result ? "successful" : "unsuccessful"));
            return _Result;
        }
        #endregion

        #region Private Functions

        /// <summary>
        /// SaveCurrentViewDataSet reads WPF controls and shows message boxes, so it runs on the
        /// application dispatcher: directly when already on it, otherwise through
        /// Dispatcher.Invoke.
        /// </summary>
        private void OnSaveDataset(object sender, DoWorkEventArgs e)
        {
            if (Application.Current.Dispatcher.CheckAccess())
            {
                _Result = SaveCurrentViewDataSet();
            }
            else
            {
                // Invoke blocks the worker thread until the dispatcher has run the whole save, so
                // the worker completes only after the save ends.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _Result = SaveCurrentViewDataSet();
                });
            }
        }

        /// <summary>
        /// Called when the worker finishes; releases the worker, the progress window and the cached
        /// collections through Dispose(true).
        /// </summary>
        private void OnSaveDatasetCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Dispose(true);
        }

        /// <summary>
        /// Merges the bindable items of every non-null controller into one collection; an item
        /// whose name is already present is skipped, so the first controller in list order that
        /// supplies a name wins.
        /// </summary>
        private void UpdateBindableCollection()
        {
            _BindableCollection = new DataItemCollection();

            _Controllers.ForEach(C =>
            {
                if (C != null)
                {
                    foreach (DataItem dataItem in C.BindableItemCollection)
                    {
                        if (!_BindableCollection.Contains(dataItem.Name))
                        {
                            _BindableCollection.Add(dataItem);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Returns false when the user cancels, validation fails or any exception occurs, and true
        /// otherwise, including when the device tag has no row or no key. Steps run in a fixed
        /// order: settle the dataset timestamp and handle duplicates, store notes and description,
        /// check for a duplicate tag, then build and write the rows for the current widget set.
        /// </summary>
        private bool SaveCurrentViewDataSet()
        {
            try
            {
                // The tag key ties every saved row to this device; without a tag row nothing is
                // saved, yet the call still reports success.
                DataRow tagRow = _Database.GetRow(TableNames.TagTable, ColumnNames.TagColumn, Device.Identity.DeviceTag);

                if (tagRow == null)
                {
                    return true;
                }

                string tagKey = tagRow[ColumnNames.TagKeyColumn].ToString();

                if (string.IsNullOrEmpty(tagKey))
                {
                    return true;
                }

                // Holds one row per table name; the builders fill the rows and the database writes
                // them in one AddRows call.
                Dictionary<string, DataRow> tableDictionary = new Dictionary<string, DataRow>();

                // Default dataset timestamp, passed through DeviceUI.GetDateTime; profile and
                // curve views replace it below.
                DateTime formattedDateTime = (Device as DeviceUI).GetDateTime(DateTime.Now);
                bool isCurveDateChecked = false;

                // Profile and curve views take their timestamp from the profile or curve itself.
                // The plain torque profile view joins this path only for models outside the
                // five-model group (the five model constants compared together throughout this
                // file).
                if (((Device as DeviceUI).WidgetSetName.Equals(Constants.TorqueProfileWidget) && !Device.Identity.DeviceModel.Equals(Constants.XTE3000) && !Device.Identity.DeviceModel.Equals(Constants.ICON3000) && !Device.Identity.DeviceModel.Equals(Constants.ICON2000) && !Device.Identity.DeviceModel.Equals(Constants.EFS) && !Device.Identity.DeviceModel.Equals(Constants.F01)) ||
                    (Device as DeviceUI).WidgetSetName.Equals(Constants.PSTFSTTorqueProfileWidget) || (Device as DeviceUI).WidgetSetName.Equals(Constants.PressureProfileWidget) ||
                    (Device as DeviceUI).WidgetSetName.Equals(Constants.SelfCalibrationPressureProfileWidget) || (Device as DeviceUI).WidgetSetName.Equals(Constants.MaxTorqueProfileWidget) ||
                    (Device as DeviceUI).WidgetSetName.Equals(Constants.PSTCurveWidget) || (Device as DeviceUI).WidgetSetName.Equals(Constants.EFSCurveWidget))
                {
                    // The timestamp is reworked only when the widget controller reports one of
                    // these profile or curve kinds; otherwise the current time stays.
                    if ((_WidgetController as VATorqueProfileWidgetController).IsPSTTorqueProfile ||
                       (_WidgetController as VATorqueProfileWidgetController).IsPSTArchiveTorqueProfile ||
                       (_WidgetController as VATorqueProfileWidgetController).IsFSTTorqueProfile ||
                       (_WidgetController as VATorqueProfileWidgetController).IsFSTArchiveTorqueProfile ||
                       (_WidgetController as VATorqueProfileWidgetController).IsMaxProfileType ||
                       (_WidgetController as VATorqueProfileWidgetController).IsReferenceTorqueProfile ||
                       (_WidgetController as VATorqueProfileWidgetController).IsPSTReferenceCurve ||
                       (_WidgetController as VATorqueProfileWidgetController).IsEFSCurve ||
                       (_WidgetController as VATorqueProfileWidgetController).IsEFSReferenceCurve)
                    {
                        // For the five-model group over Modbus, HART or the Bluetooth connection
                        // type, PST and EFS curve views check the curve data for negative values
                        // and take their date from application properties.
                        if (Device.Identity.DeviceModel.Equals(Constants.XTE3000) || Device.Identity.DeviceModel.Equals(Constants.ICON3000) || Device.Identity.DeviceModel.Equals(Constants.ICON2000) || Device.Identity.DeviceModel.Equals(Constants.EFS) || Device.Identity.DeviceModel.Equals(Constants.F01))
                        {
                            if (Device.Identity.ProtocolType.Equals(ProtocolType.Modbus.ToString()) || Device.Identity.ConnectionType.Equals(Constants.BLUETOOTHCONNECTIONTYPE) ||
                                Device.Identity.ProtocolType.Equals("HART") || Device.Identity.ProtocolType.Equals("Modbus"))
                            {
                                if ((Device as DeviceUI).WidgetSetName.Equals(Constants.PSTCurveWidget) || (Device as DeviceUI).WidgetSetName.Equals(Constants.EFSCurveWidget))
                                {
                                    bool isDataValid = false;
                                    // The counts are reset and then read from application
                                    // properties; an unreadable value leaves a count at 0, which
                                    // leaves every point of that part out of the negative check.
                                    _Part1DataPointCounts = 0;
                                    _Part2DataPointCounts = 0;
                                    int.TryParse(Convert.ToString(App.Current.Properties[Constants.PsTCurvePart1DataPointCount]), out _Part1DataPointCounts);
                                    int.TryParse(Convert.ToString(App.Current.Properties[Constants.PsTCurvePart2DataPointCount]), out _Part2DataPointCounts);
                                    // The first TabControlLayout on the first widget carries the
                                    // controller whose flags tell whether a reference curve is
                                    // shown; without it the save fails.
                                    var _TabControlLayout = (Device.WidgetCollection[0].Widget as WidgetControl).ControlList.Where(T => T is TabControlLayout).FirstOrDefault() as TabControlLayout;
                                    if (_TabControlLayout == null || _TabControlLayout.Controller == null)
                                    {
                                        return false;
                                    }

                                    // Reference curves check only items whose name contains the
                                    // reference marker; live curves check all other items.
                                    if ((_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTReferenceCurve
                                        || (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsEFSReferenceCurve)
                                    {
                                        List<IDataItem> curveRefDataItems = _BindableCollection.Where(dataItem => dataItem.Name.Contains(Constants.Reference)).ToList();
                                        isDataValid = CheckNegativeTimeEllapsedValue(curveRefDataItems);
                                    }
                                    else
                                    {
                                        List<IDataItem> curveDataItems = _BindableCollection.Where(dataItem => !dataItem.Name.Contains(Constants.Reference)).ToList();
                                        isDataValid = CheckNegativeTimeEllapsedValue(curveDataItems);
                                    }

                                    // isDataValid is true when a negative value was found, so the
                                    // save is refused with a message naming the EFS curve or the
                                    // PST curve.
                                    if (isDataValid)
                                    {
                                        string errorMessage = string.Format(Device.ResourceProvider.GetString("res_NegativeTimeEllapsedNotSave"), (Device as DeviceUI).WidgetSetName.Equals(Constants.EFSCurveWidget) ? Device.ResourceProvider.GetString(Constants.ResEFSCurve) : Device.ResourceProvider.GetString(Constants.ResPSTCurve));
                                        VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, errorMessage, Constants.ResApplicationTitle, MessageIcon.ErrorIcon, false);
                                        return false;
                                    }

                                    bool isProfileValid = false;
                                    // The curve date comes from the SelectedCurveDateTime
                                    // application property and must parse and lie strictly inside
                                    // the two bounds below; a value on either bound, or one that
                                    // does not parse, counts as invalid, and the user is told
                                    // before the current time is used instead.
                                    if (DateTime.TryParse(Convert.ToString(App.Current.Properties[Constants.SelectedCurveDateTime]), out formattedDateTime))
                                    {
                                        var dateFrom = new DateTime(2000, 1, 1);
                                        var dateTo = new DateTime(2099, 12, 31);
                                        if (formattedDateTime > dateFrom && formattedDateTime < dateTo)
                                        {
                                            isProfileValid = true;
                                        }
                                    }
                                    else
                                    {
                                        isProfileValid = false;
                                    }
                                    if (!isProfileValid)
                                    {
                                        VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, Constants.ResInvalidPSTCurveDateConfirmMessage, Constants.ResApplicationTitle, MessageIcon.InformationIcon, false);
                                        formattedDateTime = DateTime.Now;
                                    }

                                    // Pumps pending window messages before the duplicate query
                                    // runs.
                                    System.Windows.Forms.Application.DoEvents();

                                    // Duplicate here means the same dataset ID and the same tag
                                    // key. Yes deletes that dataset's rows from every table in the
                                    // list so the new save replaces them; No cancels the save.
                                    if (_Database.CheckDuplicateWithTwoKeys(TableNames.TagProfile, ColumnNames.DataSetIDColumn, ColumnNames.TagKeyColumn, formattedDateTime, tagKey))
                                    {
                                        if (VAMessageBox.Show_YesNo(AppLocalizationConverter.AppResourceProvider, "res_SaveDuplicateDataSetMessage", Constants.ResApplicationTitle, MessageIcon.QuestionIcon, false) == MessageBoxResult.Yes)
                                        {
                                            string[] tablesList = "TagConfigurationParams,TagIOParams,TagStatusConfigParams,TagSMTrendParams,TagStatusMonitorParams,TagAlarmLogsParams,TagWarningLogsParams,TagProfile,TagDiagnosticsTrendParams,Notes,Description".Split(',');
                                            _Database.DeleteReferencedTag(formattedDateTime.ToString(), ColumnNames.DataSetIDColumn, tagKey, ColumnNames.TagKeyColumn, tablesList.ToList());
                                        }
                                        else
                                        {
                                            return false;
                                        }
                                    }
                                    // Marks the timestamp as settled so the general
                                    // profile-timestamp handling below is skipped.
                                    isCurveDateChecked = true;
                                }
                            }
                        }

                        // Other profile views use the timestamp captured with the profile on
                        // DeviceUI; MinValue or MaxValue means none was captured, so the current
                        // time is used, with a message only for interactive saves.
                        if (!isCurveDateChecked)
                        {
                            formattedDateTime = (Device as DeviceUI).ProfileFormattedDateTime;
                            if (formattedDateTime.Equals(DateTime.MinValue) || formattedDateTime.Equals(DateTime.MaxValue))
                            {
                                if (!_IsScheduledTask)
                                {
                                    VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, Constants.ResSaveInvalidProfileConfirmMessage, Constants.ResApplicationTitle, MessageIcon.InformationIcon, false);
                                }
                                formattedDateTime = DateTime.Now;
                            }
                            else
                            {
                                // Whole days between now and the profile time, truncated toward
                                // zero: 1.9 days gives 1 and keeps the profile time, 2.3 days
                                // gives 2 and asks whether to use now. A future profile time
                                // counts only once it is a full day ahead, since -0.5 truncates to
                                // 0.
                                int days = (int)(DateTime.Now - formattedDateTime).TotalDays;

                                if (days > 1)
                                {
                                    // Interactive saves keep the profile time unless the user
                                    // picks Yes; scheduled saves always switch to the current
                                    // time.
                                    if (!_IsScheduledTask)
                                    {
                                        string message = string.Format(Device.ResourceProvider.GetString(Constants.ResSaveOlderProfileConfirmMessage), days);

                                        if (VAMessageBox.Show_YesNo(AppLocalizationConverter.AppResourceProvider, message, Constants.ResApplicationTitle, MessageIcon.QuestionIcon, false) == MessageBoxResult.Yes)
                                        {
                                            formattedDateTime = DateTime.Now;
                                        }
                                    }
                                    else
                                    {
                                        formattedDateTime = DateTime.Now;
                                    }
                                }
                                else if (days < 0)
                                {
                                    // Profile time at least a day in the future: interactive saves
                                    // show a message, and both kinds switch to the current time.
                                    if (!_IsScheduledTask)
                                    {
                                        VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, Constants.ResSaveInvalidProfileConfirmMessage, Constants.ResApplicationTitle, MessageIcon.QuestionIcon, false);
                                    }
                                    formattedDateTime = DateTime.Now;
                                }
                            }

                            System.Windows.Forms.Application.DoEvents();

                            // Here duplicate means any dataset with this ID, whatever the tag.
                            // Interactive saves ask before deleting the old rows and cancel on No;
                            // scheduled saves delete them without asking.
                            if (_Database.CheckDuplicateDatasetID(TableNames.TagProfile, ColumnNames.DataSetIDColumn, formattedDateTime))
                            {
                                if (!_IsScheduledTask)
                                {
                                    if (VAMessageBox.Show_YesNo(AppLocalizationConverter.AppResourceProvider, "res_SaveDuplicateDataSetMessage", Constants.ResApplicationTitle, MessageIcon.QuestionIcon, false) == MessageBoxResult.Yes)
                                    {
                                        string[] tablesList = "TagConfigurationParams,TagIOParams,TagStatusConfigParams,TagSMTrendParams,TagStatusMonitorParams,TagAlarmLogsParams,TagWarningLogsParams,TagProfile,TagDiagnosticsTrendParams,Notes,Description".Split(',');
                                        _Database.DeleteReferencedTag(formattedDateTime.ToString(), ColumnNames.DataSetIDColumn, tagKey, ColumnNames.TagKeyColumn, tablesList.ToList());
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    string[] tablesList = "TagConfigurationParams,TagIOParams,TagStatusConfigParams,TagSMTrendParams,TagStatusMonitorParams,TagAlarmLogsParams,TagWarningLogsParams,TagProfile,TagDiagnosticsTrendParams,Notes,Description".Split(',');
                                    _Database.DeleteReferencedTag(formattedDateTime.ToString(), ColumnNames.DataSetIDColumn, tagKey, ColumnNames.TagKeyColumn, tablesList.ToList());
                                }
                            }
                        }
                    }
                }

                // Notes are skipped on the factory settings view unless the model is in the
                // five-model group and the link is the serial RS232 connection, the Bluetooth
                // connection, or the RS232 or HART protocol.
                bool skipNotes = false;
                if ((Device as DeviceUI).WidgetSetName == Constants.FactorySettingWidget)
                {
                    if (!(Device.Identity.DeviceModel == Constants.XTE3000 || Device.Identity.DeviceModel == Constants.ICON3000 || Device.Identity.DeviceModel.Equals(Constants.ICON2000) || Device.Identity.DeviceModel.Equals(Constants.EFS) || Device.Identity.DeviceModel.Equals(Constants.F01)))
                    {
                        skipNotes = true;
                    }
                    else if (!Device.Identity.ConnectionType.Equals("dpi.xters232.serial.rs232") && !Device.Identity.ConnectionType.Equals(Constants.BLUETOOTHCONNECTIONTYPE) && !Device.Identity.ProtocolType.Equals(ProtocolType.RS232.ToString()) && !Device.Identity.ProtocolType.Equals(ProtocolType.HART.ToString()))
                    {
                        skipNotes = true;
                    }
                }

                // A notes failure (view missing, or '~' in a text) stops the save, except on the
                // advanced diagnostics views, which go on to save their trend data.
                if (!skipNotes && !ReadAndUpdateNotesDescription(tagKey, formattedDateTime) && (Device as DeviceUI).WidgetSetName != Constants.TimestampAdvancedDiagnosticsWidget && (Device as DeviceUI).WidgetSetName != Constants.ElapsedTimeAdvancedDiagnosticsWidget && (Device as DeviceUI).WidgetSetName != Constants.PositionAdvancedDiagnosticsWidget)
                {
                    return false;
                }

                //For checking duplicate Tag
                if (!(Device as DeviceUI).IsDataBaseNodeSelected && _BindableCollection != null)
                {
                    // Only the setup views edit the tag. The tag item is picked by protocol:
                    // VA_Tag for Modbus and Fieldbus, the HART tag for HART, and the RS232 tag for
                    // RS232 or the Bluetooth connection; any other protocol leaves it null and
                    // skips the check.
                    if ((Device as DeviceUI).WidgetSetName.Equals(Constants.FactorySettingWidget) || (Device as DeviceUI).WidgetSetName.Equals(Constants.DetailedSetUpWidget))
                    {
                        DataItem tagDataItem = null;

                        if (_BindableCollection.Contains(Constants.VA_Tag) || _BindableCollection.Contains(Constants.VA_HartTag) || _BindableCollection.Contains(Constants.VA_XTERS232Tag))
                        {
                            if (Device.Identity.ProtocolType.Equals("Modbus"))
                            {
                                tagDataItem = _BindableCollection.Where(z => z.Name.Equals(Constants.VA_Tag)).FirstOrDefault() as DataItem;
                            }
                            else if (Device.Identity.ProtocolType.Equals("Fieldbus"))
                            {
                                tagDataItem = _BindableCollection.Where(z => z.Name.Equals(Constants.VA_Tag)).FirstOrDefault() as DataItem;
                            }
                            else if (Device.Identity.ProtocolType.Equals("HART"))
                            {
                                tagDataItem = _BindableCollection.Where(z => z.Name.Equals(Constants.VA_HartTag)).FirstOrDefault() as DataItem;
                            }
                            else if (Device.Identity.ProtocolType.Equals("RS232") || Device.Identity.ConnectionType.Equals(Constants.BLUETOOTHCONNECTIONTYPE))
                            {
                                tagDataItem = _BindableCollection.Where(z => z.Name.Equals(Constants.VA_XTERS232Tag)).FirstOrDefault() as DataItem;
                            }

                            // The save is blocked only when the user changed the tag (user value
                            // differs from device value) and the new tag already exists in the
                            // database.
                            if (tagDataItem != null && tagDataItem.UserValue != null && tagDataItem.DeviceValue != null && !tagDataItem.UserValue.Equals(tagDataItem.DeviceValue) &&
                                _Database != null && _Database.CheckDuplicateTag(Convert.ToString(tagDataItem.UserValue)))
                            {
                                VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, string.Format(AppLocalizationConverter.AppResourceProvider.GetString(Constants.ResDuplicateTagFound), Convert.ToString(tagDataItem.UserValue)), Constants.ResApplicationTitle, MessageIcon.WarningIcon, true);
                                return false;
                            }
                        }
                    }
                }

                //For saving diagnostic alarms, when diagnostic alarms is added
                switch ((Device as DeviceUI).WidgetSetName)
                {
                    // Diagnostics views write only multi-row trend data, through the
                    // _TableDictionary filled by the trend builder.
                    case Constants.TimestampAdvancedDiagnosticsWidget:
                    case Constants.PositionAdvancedDiagnosticsWidget:
                    case Constants.ElapsedTimeAdvancedDiagnosticsWidget:
                        AddDiagnosticsTrendDataSets(tagKey, formattedDateTime, tableDictionary);
                        _Database.AddMultipleRows(_TableDictionary);
                        break;
                    // Status monitor writes its configuration rows first, then builds and writes
                    // the trend rows, then saves a chart snapshot.
                    case Constants.StatusMonitorWidget:
                        AddConfigurationDataSets(tagKey, formattedDateTime, tableDictionary);
                        _Database.AddRows(tableDictionary);
                        AddStatusMonitorTrendDataSets(tagKey, formattedDateTime, tableDictionary);
                        _Database.AddMultipleRows(_TableDictionary);
                        SaveGraph(formattedDateTime);
                        break;
                    // Factory settings write configuration rows only, with no snapshot.
                    case Constants.FactorySettingWidget:
                        AddConfigurationDataSets(tagKey, formattedDateTime, tableDictionary);
                        _Database.AddRows(tableDictionary);
                        break;
                    // Custom characterization points must be gathered before
                    // AddConfigurationDataSets, which copies them into the configuration row at
                    // its end.
                    case Constants.DetailedSetUpWidget:
                        if (Device.Identity.DeviceModel.Equals(Constants.TEC2) || Device.Identity.DeviceModel.Equals(Constants.Model500))
                        {
                            _CustomCharacterizationPoints = SetCustomCharacterizationPoints();
                        }
                        AddConfigurationDataSets(tagKey, formattedDateTime, tableDictionary);
                        _Database.AddRows(tableDictionary);
                        break;
                    case Constants.SelfCalibrationPressureProfileWidget:
                    case Constants.TorqueProfileWidget:
                    case Constants.TorqueCurveWidget:
                    case Constants.XTERS232TorqueCurveWidget:
                    case Constants.PSTFSTTorqueProfileWidget:
                    case Constants.PressureProfileWidget:
                    case Constants.PSTCurveWidget:
                        // Profile header rows are built for these model and view combinations.
                        // This must come before AddTorqueProfileDataSets, because it removes the
                        // header items from _BindableCollection so they are not written again as
                        // profile data.
                        if (Device.Identity.DeviceModel.Equals(Constants.TEC2) || Device.Identity.DeviceModel.Equals(Constants.Model500) ||
                            (Device.Identity.DeviceModel.Equals(Constants.M2CP) && (Device as DeviceUI).WidgetSetName.Equals(Constants.PSTFSTTorqueProfileWidget)) ||
                            Device.Identity.DeviceModel.Equals(Constants.EHO) ||
                            ((Device.Identity.DeviceModel.Equals(Constants.XTE3000) || Device.Identity.DeviceModel.Equals(Constants.ICON3000) || Device.Identity.DeviceModel.Equals(Constants.ICON2000) || Device.Identity.DeviceModel.Equals(Constants.EFS) || Device.Identity.DeviceModel.Equals(Constants.F01)) &&
                             (Device.Identity.ProtocolType.Equals(ProtocolType.Modbus.ToString()) || Device.Identity.ConnectionType.Equals(Constants.BLUETOOTHCONNECTIONTYPE) ||
                              Device.Identity.ProtocolType.Equals("HART") || Device.Identity.ProtocolType.Equals("Modbus")) &&
                             (Device as DeviceUI).WidgetSetName.Equals(Constants.PSTCurveWidget)))
                        {
                            // Archived PST torque or pressure profiles take their header values
                            // from application properties; live profiles store the device values
                            // as read.
                            if ((_WidgetController as VATorqueProfileWidgetController).IsPSTArchiveTorqueProfile ||
                                (_WidgetController as VATorqueProfileWidgetController).IsPSTArchivePressureProfile)
                            {
                                AddArchivedProfileConfiguration(tagKey, formattedDateTime, tableDictionary);
                            }
                            else
                            {
                                AddProfileConfiguration(tagKey, formattedDateTime, tableDictionary);
                            }
                        }

                        AddTorqueProfileDataSets(tagKey, formattedDateTime, tableDictionary);
                        _Database.AddRows(tableDictionary);
                        // The accumulators and point counts are cleared after writing so a later
                        // save starts empty; SaveGraph names the snapshot with the same timestamp
                        // as the dataset.
                        _OpenProfile = string.Empty;
                        _CloseProfile = string.Empty;
                        _PSTCurvePart1 = string.Empty;
                        _PSTCurvePart2 = string.Empty;
                        _Part1DataPointCounts = 0;
                        _Part2DataPointCounts = 0;
                        SaveGraph(formattedDateTime);
                        break;
                    // EFS curves skip the profile header step and go straight to the profile data.
                    case Constants.EFSCurveWidget:
                        AddTorqueProfileDataSets(tagKey, formattedDateTime, tableDictionary);
                        _Database.AddRows(tableDictionary);
                        _PSTCurvePart1 = string.Empty;
                        _PSTCurvePart2 = string.Empty;
                        _Part1DataPointCounts = 0;
                        _Part2DataPointCounts = 0;
                        SaveGraph(formattedDateTime);
                        break;
                    // Max torque profiles also skip the header step; only the open and close
                    // profiles need clearing afterwards.
                    case Constants.MaxTorqueProfileWidget:
                        AddTorqueProfileDataSets(tagKey, formattedDateTime, tableDictionary);
                        _Database.AddRows(tableDictionary);
                        _OpenProfile = string.Empty;
                        _CloseProfile = string.Empty;
                        SaveGraph(formattedDateTime);
                        break;
                }
                // The case above has already written its rows, so the shared dictionary is only
                // emptied here.
                tableDictionary.Clear();
            }
            catch (Exception exception)
            {
                // Any exception is logged with the widget set name and stack trace and reported as
                // a failed save.
                DPI.Log.ErrorException("SaveCurrentViewDataSet() :: Exception occurred while saving dataset " + (Device as DeviceUI).WidgetSetName + "\n" + exception.StackTrace, exception);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true as soon as a curve point within the configured point count has a negative
        /// value, and false when none has or the list is empty. Only items mapped to the two PST
        /// curve part columns are examined.
        /// </summary>
        private bool CheckNegativeTimeEllapsedValue(List<IDataItem> _BindableCollectionToCheck)
        {
            bool isDataValid = false;
            int curvePointCnt = 0;
            foreach (DataItem dataItem in _BindableCollectionToCheck)
            {
                curvePointCnt = 0;
                if (dataItem != null && dataItem.Definition != null 
                    && !string.IsNullOrEmpty(dataItem.Definition.Name)
                    && !string.IsNullOrEmpty(dataItem.Definition.TableColumnName))
                {
                    if (dataItem.Definition.TableColumnName == Constants.ColumnNames.PSTCurvePart1
                    || dataItem.Definition.TableColumnName == Constants.ColumnNames.PSTCurvePart2)
                    {
                        // Splits the definition name at every run of non-digits, leaving its
                        // numbers in order: for a name like "A1B2C37" the parts are "", "1", "2",
                        // "37", the leading empty part coming from the leading non-digit.
                        // Reference names carry the point index in part 2, other names in part 3.
                        string[] dataItems = System.Text.RegularExpressions.Regex.Split(dataItem.Definition.Name, @"\D+");
                        if (dataItem.Definition.Name.Contains(Constants.Reference))
                        {
                            if (dataItems.Count() > 2)
                            {
                                int.TryParse(dataItems[2], out curvePointCnt);
                            }
                        }
                        else
                        {
                            if (dataItems.Count() > 3)
                            {
                                int.TryParse(dataItems[3], out curvePointCnt);
                            }
                        }
                        
                        // Points at or beyond the part's count are ignored: with a part 1 count of
                        // 50, points 0 to 49 are checked. A count of 0 checks nothing.
                        if ((dataItem.Definition.TableColumnName == Constants.ColumnNames.PSTCurvePart1 && curvePointCnt < _Part1DataPointCounts)
                            || (dataItem.Definition.TableColumnName == Constants.ColumnNames.PSTCurvePart2 && curvePointCnt < _Part2DataPointCounts))
                        {
                            // The live variable's value is tested, not the item's user value, and
                            // it is parsed with the invariant culture; DBNull or unparsable values
                            // are passed over.
                            var variable = Device.GetOrCreateVariable(dataItem.Name);
                            if (variable != null && variable.Value != DBNull.Value)
                            {
                                double uValue = 0;
                                if (double.TryParse(Convert.ToString(variable.Value), NumberStyles.Any, CultureInfo.InvariantCulture, out uValue))
                                {
                                    if (uValue < 0)
                                    {
                                        isDataValid = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return isDataValid;
        }

        /// <summary>
        /// Joins the values of all items whose name starts with VA_CustomCharPoint, in collection
        /// order, with dashes: values 10, 20, 30 give "10-20-30". Returns an empty string when
        /// there are none, and the text built so far if an exception occurs.
        /// </summary>
        private string SetCustomCharacterizationPoints()
        {
            string CustomCharacterizationPoint = string.Empty;
            try
            {
                if (_BindableCollection != null && _BindableCollection.Count > 0)
                {
                    foreach (DataItem dataItem in _BindableCollection)
                    {
                        if (dataItem.Name.StartsWith("VA_CustomCharPoint"))
                        {
                            CustomCharacterizationPoint += Convert.ToString(dataItem.Value) + "-";
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                DPI.Log.ErrorException("Exception raised while setting Custom Characterization Points in string.", exception);
                return CustomCharacterizationPoint;
            }
            if (CustomCharacterizationPoint.Length == 0)
            {
                return CustomCharacterizationPoint;
            }
            // Drops the trailing dash added after the last value.
            return CustomCharacterizationPoint.Substring(0, CustomCharacterizationPoint.Length - 1);
        }

        /// <summary>
        /// Stores the notes and description typed in the NotesView control as rows of the notes and
        /// description tables for this dataset. Returns false when the control is missing or either
        /// text contains '~'; otherwise true, even when both texts are empty and nothing is
        /// written.
        /// </summary>
        private bool ReadAndUpdateNotesDescription(string tagKey, DateTime formattedDateTime)
        {
            string NotesString = string.Empty;
            string DescriptionString = string.Empty;

            IControl notesControl = Device.WidgetCollection[0].GetControl("NotesView");
            if (notesControl == null)
            {
                return false;
            }

            PRINENOR.Controls.UserControls.NotesView noteView = notesControl as PRINENOR.Controls.UserControls.NotesView;
            if (noteView == null)
            {
                return false;
            }

            NotesString = noteView.txtNote.Text;

            // Description source: scheduled saves use the scheduler text; diagnostics views prefix
            // the widget's last operation and write the combined text back into the box; other
            // views use the box as typed.
            if (_IsScheduledTask)
            {
                DescriptionString = "Scheduled - " + _schedulerDescription;
            }
            else if ((Device as DeviceUI).WidgetSetName == Constants.TimestampAdvancedDiagnosticsWidget ||
                (Device as DeviceUI).WidgetSetName == Constants.ElapsedTimeAdvancedDiagnosticsWidget ||
                (Device as DeviceUI).WidgetSetName == Constants.PositionAdvancedDiagnosticsWidget)
            {
                DescriptionString = (_WidgetController.Widget as PRINENOR.Controls.Views.AdvancedDiagnosticsWidget).LastOperationPerformed + " " + noteView.txtDatasetDescription.Text;
                noteView.txtDatasetDescription.Text = DescriptionString;
            }
            else
            {
                DescriptionString = noteView.txtDatasetDescription.Text;
            }

            // '~' is refused in both texts; the user is told and the caller stops the save.
            if (NotesString.Contains("~") || DescriptionString.Contains("~"))
            {
                VAMessageBox.Show(Device.ResourceProvider, "res_TildeRestrictedMessage", Constants.ResApplicationTitle, MessageIcon.InformationIcon, true);
                return false;
            }

            Dictionary<string, DataRow> tableDictionary = new Dictionary<string, DataRow>();

            if (!string.IsNullOrEmpty(NotesString))
            {
                // The existing row for this dataset is fetched by the timestamp formatted as "dd
                // MMM yyyy HH:mm:ss.fff" in en-US, then filled with the tag key, the dataset ID
                // and the text.
                DataRow row = _Database.GetRowbyDataSetID(TableNames.NotesTable, ColumnNames.DataSetIDColumn, formattedDateTime.ToString("dd MMM yyyy HH:mm:ss.fff", new System.Globalization.CultureInfo("en-US")));
                row[ColumnNames.TagKeyColumn] = tagKey;
                row[ColumnNames.DataSetIDColumn] = formattedDateTime;
                row[TableNames.NotesTable] = NotesString;
                tableDictionary.Add(TableNames.NotesTable, row);
            }

            if (!string.IsNullOrEmpty(DescriptionString))
            {
                DataRow row = _Database.GetRowbyDataSetID(TableNames.DescriptionTable, ColumnNames.DataSetIDColumn, formattedDateTime.ToString("dd MMM yyyy HH:mm:ss.fff", new System.Globalization.CultureInfo("en-US")));
                row[ColumnNames.TagKeyColumn] = tagKey;
                row[ColumnNames.DataSetIDColumn] = formattedDateTime;
                row[TableNames.DescriptionTable] = DescriptionString;
                tableDictionary.Add(TableNames.DescriptionTable, row);
            }

            // Both rows are written in one call, and only when at least one text was present.
            if (tableDictionary.Keys.Count > 0)
            {
                _Database.AddRows(tableDictionary);
            }

            return true;
        }

        /// <summary>
        /// Fills one row per mapped table from the bindable items for configuration views, then
        /// folds in the gathered alarm logs, disabled ports, revisions and custom characterization
        /// points. Tag table items are written at once with UpdateRow instead of going into the
        /// dictionary. Exceptions are logged and swallowed, so the caller still writes whatever
        /// rows were filled.
        /// </summary>
        private void AddConfigurationDataSets(string tagKey, DateTime formattedDateTime, Dictionary<string, DataRow> tableDictionary)
        {
            try
            {
                foreach (DataItem dataItem in _BindableCollection)
                {
                    if (dataItem != null && dataItem.Definition != null && dataItem != null && dataItem.Definition != null)
                    {
                        //Ignore relay 5 function write operation
                        if (dataItem.Definition.Name.Equals(Constants.VA_Relay5FunctionWrite) && (Device as DeviceUI).WidgetSetName != Constants.StatusMonitorWidget)
                        {
                            // The relay 5 function write item is saved only on the status monitor
                            // view.
                            continue;
                        }

                        // Items without a table or column mapping are logged and skipped.
                        if (string.IsNullOrWhiteSpace(dataItem.Definition.TableName) || string.IsNullOrWhiteSpace(dataItem.Definition.TableColumnName))
                        {
                            DPI.Log.Debug(String.Format("SaveDataSetOperation:: AddDataSet() Database item not mapped for {0}", ResourceProvider.GetString(dataItem.Name)));
                        }
                        else
                        {
                            DataRow tableRow = null;
                            // Tag table values update the device's existing tag row at once and
                            // stamp its last-updated column with the dataset time.
                            if (dataItem.Definition.TableName == TableNames.TagTable)
                            {
                                tableRow = _Database.GetRow(dataItem.Definition.TableName, ColumnNames.TagKeyColumn, tagKey);
                                tableRow[ColumnNames.LastUpdatedColumn] = formattedDateTime;
                                tableRow[dataItem.Definition.TableColumnName] = GetDataSetValue(dataItem);
                                _Database.UpdateRow(dataItem.Definition.TableName, TableNames.TagTable, Device.Identity.DeviceTag, tableRow.ItemArray);
                            }
                            else
                            {
                                // The first item for a table creates that table's row, stamped
                                // with the tag key and, where the table has those columns, the
                                // dataset ID and dataset type; later items reuse the cached row.
                                if (!tableDictionary.Keys.Contains(dataItem.Definition.TableName))
                                {
                                    tableRow = _Database.GetRow(dataItem.Definition.TableName, ColumnNames.TagKeyColumn, tagKey);
                                    tableRow[ColumnNames.TagKeyColumn] = tagKey;

                                    if (_Database.GetColumn(dataItem.Definition.TableName, ColumnNames.DataSetIDColumn))
                                    {
                                        tableRow[ColumnNames.DataSetIDColumn] = formattedDateTime;
                                    }

                                    if (_Database.GetColumn(dataItem.Definition.TableName, ColumnNames.DataSetType))
                                    {
                                        tableRow[ColumnNames.DataSetType] = SetDataTypeValue();
                                    }

                                    if (!tableDictionary.Keys.Contains(dataItem.Definition.TableName))
                                    {
                                        tableDictionary.Add(dataItem.Definition.TableName, tableRow);
                                    }
                                    else
                                    {
                                        tableDictionary[dataItem.Definition.TableName] = tableRow;
                                    }
                                }
                                else
                                {
                                    tableRow = tableDictionary[dataItem.Definition.TableName];
                                }

                                /* WA for Firmware DatetIme*/
                                if (dataItem.Name == Constants.VA_FirmwareDate)
                                {
                                    // The firmware date item is split into day, month and year
                                    // columns by UpdateFirmwareDate instead of being written to
                                    // its mapped column.
                                    UpdateFirmwareDate(tableRow, dataItem, tableDictionary);
                                    continue;
                                }

                                // Values for columns the row lacks are logged by CheckColumnExists
                                // and dropped. For accumulated values GetDataSetValue returns
                                // DBNull here, and the real text is written after the loop.
                                if (CheckColumnExists(tableRow, dataItem.Definition.TableColumnName))
                                {
                                    tableRow[dataItem.Definition.TableColumnName] = GetDataSetValue(dataItem);
                                }
                                //Save alert category
                                if (!string.IsNullOrEmpty(dataItem.Definition.AlarmCategory))
                                {
                                    // AlarmCategory has the form "Column_Value": with "Cat_2" the
                                    // row's Cat column is set to "2". Parts after the second are
                                    // ignored, and a category missing either part is logged.
                                    string[] Alert = dataItem.Definition.AlarmCategory.Split('_');
                                    if (Alert != null && Alert.Length > 1 && !string.IsNullOrEmpty(Alert[0]) && !string.IsNullOrEmpty(Alert[1]))
                                    {
                                        tableRow[Alert[0]] = Alert[1];
                                    }
                                    else
                                    {
                                        DPI.Log.Debug(System.Reflection.MethodBase.GetCurrentMethod().Name + string.Format(" -> :: Alert Category for {0} is Null or Incomplete", ResourceProvider.GetString(dataItem.Name)));
                                    }
                                }
                            }
                        }
                    }
                }

                // These run after the loop, once every item has added its part to the
                // accumulators.
                UpdateAlaramLogValues(tableDictionary);

                UpdateDisablePortValues(tableDictionary);

                UpdateFirmwareRevisionValues(tableDictionary);

                if (!string.IsNullOrEmpty(_CustomCharacterizationPoints))
                {
                    SaveCustomCharacterizationPoints(_CustomCharacterizationPoints, tableDictionary);
                }
            }
            catch (Exception exception)
            {
                DPI.Log.ErrorException("AddConfigurationDataSets() :: Exception occurred while saving dataset " + (Device as DeviceUI).WidgetSetName + "\n" + exception.StackTrace, exception);
            }
        }

        /// <summary>
        /// Writes the first N+1 bindable items, the profile header values, as raw device values
        /// into their tables, then removes them from _BindableCollection. N is 7 for EHO pressure
        /// profiles, 4 for EHO self-calibration profiles, 11 for the five-model group over Modbus,
        /// RS232, no interface or Bluetooth, and 10 otherwise. Relies on the header items coming
        /// first; too few items throw, and the exception is logged and swallowed.
        /// </summary>
        private void AddProfileConfiguration(string tagKey, DateTime formattedDateTime, Dictionary<string, DataRow> tableDictionary)
        {
            try
            {
                DataItemCollection dataItemCollection = new DataItemCollection();

                int NoOfItemsToBeAdded = 0;
                if (Device.Identity.DeviceModel.Equals(Constants.EHO) && (Device as DeviceUI).WidgetSetName.Equals(Constants.PressureProfileWidget))
                {
                    NoOfItemsToBeAdded = 7;
                }
                else if (Device.Identity.DeviceModel.Equals(Constants.EHO) && (Device as DeviceUI).WidgetSetName.Equals(Constants.SelfCalibrationPressureProfileWidget))
                {
                    NoOfItemsToBeAdded = 4;
                }
                else if (Device.Identity.DeviceModel.Equals(Constants.XTE3000) || Device.Identity.DeviceModel.Equals(Constants.ICON3000) || Device.Identity.DeviceModel.Equals(Constants.ICON2000) || Device.Identity.DeviceModel.Equals(Constants.EFS) || Device.Identity.DeviceModel.Equals(Constants.F01))
                {
                    if (Device.Identity.ProtocolType.Equals(ProtocolType.Modbus.ToString()) || Device.Identity.ConnectionType.Equals(Constants.BLUETOOTHCONNECTIONTYPE) ||
                        Device.Identity.ProtocolType.Equals(ProtocolType.RS232.ToString()) || Device.Identity.ProtocolType.Equals(ProtocolType.NoInterface.ToString()))
                    {
                        NoOfItemsToBeAdded = 11;
                    }
                    else
                    {
                        NoOfItemsToBeAdded = 10;
                    }
                }
                else
                {
                    NoOfItemsToBeAdded = 10;
                }
                //to consider only profile, profile units, point count, header values
                for (int Index = 0; Index <= NoOfItemsToBeAdded; Index++)
                {
                    // The bound is inclusive: N = 10 takes indices 0 to 10, eleven items.
                    dataItemCollection.Add(_BindableCollection[Index]);
                }

                if (dataItemCollection != null && dataItemCollection.Count > 0)
                {
                    // Removed so that AddTorqueProfileDataSets, which runs next, does not write
                    // these items a second time.
                    dataItemCollection.ToList().ForEach(bindableItem => _BindableCollection.Remove(bindableItem));

                    foreach (DataItem dataItem in dataItemCollection)
                    {
                        if (dataItem != null && dataItem.Definition != null)
                        {
                            if (string.IsNullOrWhiteSpace(dataItem.Definition.TableName) || string.IsNullOrWhiteSpace(dataItem.Definition.TableColumnName))
                            {
                                DPI.Log.Debug(String.Format("AddProfileConfiguration:: AddDataSet() Database item not mapped for {0}", ResourceProvider.GetString(dataItem.Name)));
                            }
                            else
                            {
                                DataRow tableRow = null;

                                // The first header item for a table creates its row with tag key,
                                // dataset ID and dataset type where those columns exist; later
                                // items reuse the row.
                                if (!tableDictionary.Keys.Contains(dataItem.Definition.TableName))
                                {
                                    tableRow = _Database.GetRow(dataItem.Definition.TableName, ColumnNames.TagKeyColumn, tagKey);
                                    tableRow[ColumnNames.TagKeyColumn] = tagKey;

                                    if (_Database.GetColumn(dataItem.Definition.TableName, ColumnNames.DataSetIDColumn))
                                    {
                                        tableRow[ColumnNames.DataSetIDColumn] = formattedDateTime;
                                    }

                                    if (_Database.GetColumn(dataItem.Definition.TableName, ColumnNames.DataSetType))
                                    {
                                        tableRow[ColumnNames.DataSetType] = SetDataTypeValue();
                                    }
                                }
                                else
                                {
                                    tableRow = tableDictionary[dataItem.Definition.TableName];
                                }

                                if (CheckColumnExists(tableRow, dataItem.Definition.TableColumnName))
                                {
                                    // Device values are stored as read, with no conversion through
                                    // GetDataSetValue; a null or DBNull value leaves the column
                                    // untouched.
                                    if (dataItem.DeviceValue != null && dataItem.DeviceValue != DBNull.Value)
                                    {
                                        //Save parameter without conversion
                                        tableRow[dataItem.Definition.TableColumnName] = dataItem.DeviceValue;
                                    }
                                }

                                if (!tableDictionary.Keys.Contains(dataItem.Definition.TableName))
                                {
                                    tableDictionary.Add(dataItem.Definition.TableName, tableRow);
                                }
                                else
                                {
                                    tableDictionary[dataItem.Definition.TableName] = tableRow;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                DPI.Log.ErrorException("AddProfileConfiguration() :: Exception occurred while saving dataset " + (Device as DeviceUI).WidgetSetName + "\n" + exception.StackTrace, exception);
            }
        }

        /// <summary>
        /// Archive counterpart of AddProfileConfiguration: takes items 0 to 7 for EHO and 0 to 10
        /// otherwise, and replaces the PST start position, travel limit, end position and pause
        /// time with the values kept in application properties before storing the device values.
        /// </summary>
        private void AddArchivedProfileConfiguration(string tagKey, DateTime formattedDateTime, Dictionary<string, DataRow> tableDictionary)
        {
            try
            {
                DataItemCollection dataItemCollection = new DataItemCollection();

                int NoOfItemsToBeAdded = 0;

                if (Device.Identity.DeviceModel.Equals(Constants.EHO))
                {
                    NoOfItemsToBeAdded = 7;
                }
                else
                {
                    NoOfItemsToBeAdded = 10;
                }

                //to consider only profile, profile units, point count, header values
                for (int Index = 0; Index <= NoOfItemsToBeAdded; Index++)
                {
                    dataItemCollection.Add(_BindableCollection[Index]);
                }

                if (dataItemCollection != null && dataItemCollection.Count > 0)
                {
                    dataItemCollection.ToList().ForEach(bindableItem => _BindableCollection.Remove(bindableItem));

                    foreach (DataItem dataItem in dataItemCollection)
                    {
                        if (dataItem != null && dataItem.Definition != null)
                        {
                            if (string.IsNullOrWhiteSpace(dataItem.Definition.TableName) || string.IsNullOrWhiteSpace(dataItem.Definition.TableColumnName))
                            {
                                DPI.Log.Debug(String.Format("AddProfileConfiguration:: AddDataSet() Database item not mapped for {0}", ResourceProvider.GetString(dataItem.Name)));
                            }
                            else
                            {
                                DataRow tableRow = null;

                                if (!tableDictionary.Keys.Contains(dataItem.Definition.TableName))
                                {
                                    tableRow = _Database.GetRow(dataItem.Definition.TableName, ColumnNames.TagKeyColumn, tagKey);
                                    tableRow[ColumnNames.TagKeyColumn] = tagKey;

                                    if (_Database.GetColumn(dataItem.Definition.TableName, ColumnNames.DataSetIDColumn))
                                    {
                                        tableRow[ColumnNames.DataSetIDColumn] = formattedDateTime;
                                    }

                                    if (_Database.GetColumn(dataItem.Definition.TableName, ColumnNames.DataSetType))
                                    {
                                        tableRow[ColumnNames.DataSetType] = SetDataTypeValue();
                                    }
                                }
                                else
                                {
                                    tableRow = tableDictionary[dataItem.Definition.TableName];
                                }

                                if (CheckColumnExists(tableRow, dataItem.Definition.TableColumnName))
                                {
                                    //Save PST Pressure profile specific profile parameter in poly

                                    if (dataItem.Definition.Name.Equals(Constants.VA_PSTStartPosition))
                                    {
                                        // These assignments overwrite the data item's own
                                        // DeviceValue, not only the stored column.
                                        dataItem.DeviceValue = Application.Current.Properties[Constants.PSTStartPosition];
                                    }
                                    else if (dataItem.Definition.Name.Equals(Constants.VA_PSTTravelLimit))
                                    {
                                        dataItem.DeviceValue = Application.Current.Properties[Constants.PSTTravelLimit];
                                    }
                                    else if (dataItem.Definition.Name.Equals(Constants.VA_PSTEndPosition))
                                    {
                                        // End position is |start − travel limit| after integer
                                        // conversion: start 100 and limit 30 give 70, start 20 and
                                        // limit 50 give 30.
                                        dataItem.DeviceValue = Math.Abs(Convert.ToInt32(Application.Current.Properties[Constants.PSTStartPosition]) - Convert.ToInt32(Application.Current.Properties[Constants.PSTTravelLimit]));
                                    }
                                    else if (dataItem.Definition.Name.Equals(Constants.VA_PSTPauseTime))
                                    {
                                        dataItem.DeviceValue = Application.Current.Properties[Constants.PSTPauseTime];
                                    }

                                    if (dataItem.DeviceValue != null && dataItem.DeviceValue != DBNull.Value)
                                    {
                                        tableRow[dataItem.Definition.TableColumnName] = dataItem.DeviceValue;
                                    }
                                }

                                if (!tableDictionary.Keys.Contains(dataItem.Definition.TableName))
                                {
                                    tableDictionary.Add(dataItem.Definition.TableName, tableRow);
                                }
                                else
                                {
                                    tableDictionary[dataItem.Definition.TableName] = tableRow;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                DPI.Log.ErrorException("AddProfileConfiguration() :: Exception occurred while saving dataset " + (Device as DeviceUI).WidgetSetName + "\n" + exception.StackTrace, exception);
            }
        }

        /// <summary>
        /// Case-sensitive linear search of the row's table columns by name; a miss is logged at
        /// info level and returns false.
        /// </summary>
        private bool CheckColumnExists(DataRow tableRow, string columnName)
        {
            foreach (DataColumn column in tableRow.Table.Columns)
            {
                if (column.ColumnName.Equals(columnName))
                {
                    return true;
                }
            }
            DPI.Log.Info(String.Format("Column {0} is not available in table {1}", columnName, tableRow.Table.TableName));

            return false;
        }

        /// <summary>
        /// Acts only once the status config row is in the dictionary. HART and Fieldbus values are
        /// rearranged by swapping the first two two-character fields, "AA/BB/CCCC" becoming
        /// "BB-AA-CCCC", then parsed with the invariant culture; other protocols parse with the
        /// current culture. An empty or unparsable value leaves the row unchanged.
        /// </summary>
        private void UpdateFirmwareDate(DataRow tableRow, DataItem dataItem, Dictionary<string, DataRow> tableDictionary)
        {
            if (tableDictionary.Keys.Contains("TagStatusConfigParams"))
            {
                var dataSetValue = GetDataSetValue(dataItem, dataItem.Definition);

                if (tableRow == null || dataSetValue == null || dataSetValue == System.DBNull.Value)
                {
                    return;
                }

                DateTime dt;
                bool isParsed = false;

                if (Device.Identity.ProtocolType == "HART" || Device.Identity.ProtocolType == "Fieldbus")
                {
                    // Needs at least ten characters; a shorter value throws
                    // ArgumentOutOfRangeException, which ends AddConfigurationDataSets through its
                    // catch.
                    dataSetValue = dataSetValue.ToString().Substring(3, 2) + "-" + dataSetValue.ToString().Substring(0, 2) + "-" + dataSetValue.ToString().Substring(6, 4);
                    isParsed = DateTime.TryParse(dataSetValue.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
                }
                else
                {
                    isParsed = DateTime.TryParse(dataSetValue.ToString(), out dt);
                }

                if (!isParsed)
                {
                    return;
                }

                // Day and month are stored as integers and the year as its last two digits from
                // the "yy" format.
                tableRow["FirmwareDate"] = dt.Day;
                tableRow["FirmwareMonth"] = dt.Month;
                tableRow["FirmwareYear"] = dt.ToString("yy");
                tableDictionary["TagStatusConfigParams"] = tableRow;
            }
        }

        /// <summary>
        /// Copies the joined characterization points into the configuration row. The dictionary
        /// indexer throws when no configuration row exists, and AddConfigurationDataSets catches
        /// that.
        /// </summary>
        private void SaveCustomCharacterizationPoints(string _CustomCharacterizationPoints, Dictionary<string, DataRow> tableDictionary)
        {
            if (!string.IsNullOrEmpty(_CustomCharacterizationPoints))
            {
                DataRow tableRow = tableDictionary[TableNames.TagConfigurationParams];
                if (tableRow != null)
                {
                    tableRow[ColumnNames.CustomCharacterizationPointsColumn] = _CustomCharacterizationPoints;
                    tableDictionary[TableNames.TagConfigurationParams] = tableRow;
                }
                _CustomCharacterizationPoints = string.Empty;
            }
        }

        /// <summary>
        /// Writes the gathered alarm log text to the status monitor row without its trailing dash,
        /// "3-7-" becoming "3-7", then clears the accumulator. The status monitor row must be in
        /// the dictionary or the indexer throws.
        /// </summary>
        private void UpdateAlaramLogValues(Dictionary<string, DataRow> tableDictionary)
        {
            if (!string.IsNullOrEmpty(_AlarmLogs))
            {
                DataRow tableRow = tableDictionary["TagStatusMonitorParams"];
                if (tableRow != null)
                {
                    tableRow[ColumnNames.AlarmLogs] = _AlarmLogs.TrimEnd('-');
                    tableDictionary["TagStatusMonitorParams"] = tableRow;
                }
                _AlarmLogs = string.Empty;
            }
        }

        /// <summary>
        /// Checks that the configuration row exists before writing; the accumulator is cleared
        /// whenever it had content, written or not.
        /// </summary>
        private void UpdateDisablePortValues(Dictionary<string, DataRow> tableDictionary)
        {
            if (!string.IsNullOrEmpty(_DisablePorts) && tableDictionary.Keys.Contains(TableNames.TagConfigurationParams))
            {
                DataRow tableRow = tableDictionary[TableNames.TagConfigurationParams];
                if (tableRow != null)
                {
                    //Trim last "-" and UpdateDisable port value.
                    tableRow["DisablePorts"] = _DisablePorts.TrimEnd('-');
                    tableDictionary[TableNames.TagConfigurationParams] = tableRow;
                }
                _DisablePorts = string.Empty;
            }
        }

        /// <summary>
        /// Writes each non-empty revision to its own column of the status config row, then resets
        /// all six so the next save starts empty.
        /// </summary>
        private void UpdateFirmwareRevisionValues(Dictionary<string, DataRow> tableDictionary)
        {
            UpdateFirmwareRevisionField(_CCMRevision, tableDictionary, ColumnNames.CCMRevisionColumn);
            UpdateFirmwareRevisionField(_APDRevision, tableDictionary, ColumnNames.APDRevisionColumn);
            UpdateFirmwareRevisionField(_LDMRevision, tableDictionary, ColumnNames.LDMRevisionColumn);
            UpdateFirmwareRevisionField(_ACMRevision, tableDictionary, ColumnNames.ACMRevisionColumn);
            UpdateFirmwareRevisionField(_RDM1Revision, tableDictionary, ColumnNames.RDM1RevisionColumn);
            UpdateFirmwareRevisionField(_RDM2Revision, tableDictionary, ColumnNames.RDM2RevisionColumn);

            //Reset values
            _CCMRevision = _APDRevision = _LDMRevision = _ACMRevision = _RDM1Revision = _RDM2Revision = string.Empty;
        }

        /// <summary>
        /// Empty revisions are skipped; a non-empty one needs the status config row in the
        /// dictionary, since the indexer throws otherwise.
        /// </summary>
        private void UpdateFirmwareRevisionField(string revisionName, Dictionary<string, DataRow> tableDictionary, string columnName)
        {
            if (!string.IsNullOrEmpty(revisionName))
            {
                DataRow tableRow = tableDictionary["TagStatusConfigParams"];

                if (tableRow != null)
                {
                    if (revisionName.Length > 11)
                    {
                        revisionName = revisionName.Substring(0, 10);
                    }
                    tableRow[columnName] = revisionName;
                    tableDictionary["TagStatusConfigParams"] = tableRow;
                }
            }
        }

        /// <summary>
        /// Builds one status monitor trend row per chart dataset with at least two values, storing
        /// start and end time and an encoded value list, and puts the list under the trend table in
        /// a new _TableDictionary. Returns early, leaving _TableDictionary as it was, when the
        /// graph control or its datasets are missing.
        /// </summary>
        private void AddStatusMonitorTrendDataSets(string tagKey, DateTime formattedDateTime, Dictionary<string, DataRow> tableDictionary)
        {
            IControl control = GetControl(Constants.GraphLayout);

            if (control == null)
            {
                return;
            }

            VAGraphControl statusTrendChart = control as VAGraphControl;
            string parameterValue = string.Empty;

            if (statusTrendChart == null || statusTrendChart.TimeSimpleDataSet == null || statusTrendChart.TimeSimpleDataSet.Count() <= 0)
            {
                return;
            }

            List<DataRow> tableRows = new List<DataRow>();

            //Load table names and dependencies
            _TableDictionary = new Dictionary<string, List<DataRow>>();

            foreach (TimeSimpleDataset simpleDataset in statusTrendChart.TimeSimpleDataSet)
            {
                // A dataset needs two or more values because every value after the first is paired
                // with the time elapsed since the previous point.
                if (simpleDataset == null || simpleDataset.YData == null || simpleDataset.YData.Length <= 1)
                {
                    DPI.Log.Info(string.Format("Required at least two dataset to save {0}", simpleDataset != null ? simpleDataset.DataName : "Status Monitor"));
                    continue;
                }

                DataRow row = _Database.GetRow("TagSMTrendParams", ColumnNames.TagKeyColumn, tagKey);

                row[ColumnNames.TagKeyColumn] = tagKey;
                row[ColumnNames.DataSetIDColumn] = formattedDateTime;
                // Hydraulic pressure and torque percentage share the Torque parameter type; a data
                // name not listed leaves the column unset.
                switch (simpleDataset.DataName)
                {
                    case Constants.VA_SetPointPercentage:
                        row[ColumnNames.ParameterType] = (int)ParameterType.SetpointPercentage;
                        break;
                    case Constants.VA_PositionPercentage:
                        row[ColumnNames.ParameterType] = (int)ParameterType.PositionPercentage;
                        break;
                    case Constants.VA_HydraulicPressureValue:
                        row[ColumnNames.ParameterType] = (int)ParameterType.Torque;
                        break;
                    case Constants.VA_TorquePercentage:
                        row[ColumnNames.ParameterType] = (int)ParameterType.Torque;
                        break;
                }

                ChartCalendar[] chartCalendar = simpleDataset.GetTimeXData();

                // A dataset without time values is skipped with no row.
                if (chartCalendar == null || chartCalendar.Length == 0)
                {
                    continue;
                }
                else
                {
                    // Start and end are the first and last chart times, passed through
                    // DeviceUI.GetDateTime as the dataset timestamp was.
                    row[ColumnNames.StartTimeStamp] = (Device as DeviceUI).GetDateTime(chartCalendar.First().DateTimeValue);
                    row[ColumnNames.EndTimeStamp] = (Device as DeviceUI).GetDateTime(chartCalendar.Last().DateTimeValue);
                    //Time stamp
                    int index = 1;
                    // Encodes the first value alone and each later value as "value,ms since
                    // previous point", joined by dashes: values 10, 20, 30 at 0, 500 and 1500 ms
                    // give "10-20,500-30,1000". The index guard stops after YData.Length entries
                    // of the buffer.
                    foreach (double dDataPoints in simpleDataset.YData.DataBuffer)
                    {
                        if (index <= simpleDataset.YData.Length)
                        {
                            if (index != 1)
                            {
                                parameterValue = parameterValue + dDataPoints.ToString() + "," + GetTimeSlot(chartCalendar, index - 1);
                            }
                            else
                            {
                                parameterValue = parameterValue + dDataPoints.ToString();
                            }
                            parameterValue = parameterValue + "-";
                            index++;
                        }
                    }

                    parameterValue = parameterValue.TrimEnd('-');
                    row[ColumnNames.ParameterValues] = parameterValue;
                    tableRows.Add(row);
                    // Reset so the next dataset's text starts empty.
                    parameterValue = string.Empty;
                }
            }
            // All rows go under one key; Add cannot meet an existing key because the dictionary
            // was created new above.
            _TableDictionary.Add("TagSMTrendParams", tableRows);
        }

        /// <summary>
        /// Chooses the trend encoder for the advanced diagnostics view: time-stamped,
        /// position/setpoint or elapsed time. Each encoder replaces _TableDictionary, which the
        /// caller then writes with AddMultipleRows.
        /// </summary>
        private void AddDiagnosticsTrendDataSets(string tagKey, DateTime formattedDateTime, Dictionary<string, DataRow> tableDictionary)
        {
            if (_WidgetController.Widget == null)
            {
                return;
            }
            // The chart comes from the widget's view model; each branch casts it to the chart type
            // it expects.
            var Chart = (_WidgetController.Widget as PRINENOR.Controls.Views.AdvancedDiagnosticsWidget).ObjDiagnosticWidgetViewModel.BasicChartOperations;

            if ((Device as DeviceUI).WidgetSetName == Constants.TimestampAdvancedDiagnosticsWidget)
            {
                //timestamp dataset
                TimeMultiAxesData(Chart as PRINENOR.Controls.ViewModels.Diagnostic.TimeMultiAxesChart, tagKey, formattedDateTime, tableDictionary);
            }
            else if ((Device as DeviceUI).WidgetSetName == Constants.PositionAdvancedDiagnosticsWidget)
            {
                //position/setpoint dataset
                PositionMultiAxesData(Chart as PRINENOR.Controls.ViewModels.Diagnostic.PositionMultiAxesChart, tagKey, formattedDateTime, tableDictionary);
            }
            else if ((Device as DeviceUI).WidgetSetName == Constants.ElapsedTimeAdvancedDiagnosticsWidget)
            {
                //elapsed time dataset
                ElapsedTimeMultiAxesData(Chart as PRINENOR.Controls.ViewModels.Diagnostic.ElapsedMultiAxesChart, tagKey, formattedDateTime, tableDictionary);

            }
        }

        /// <summary>
        /// Applies the status monitor encoding to each named dataset of the time chart: the first
        /// value alone, then "value,ms since previous". Datasets with fewer than two values,
        /// without time values, or with a name GetParameterType does not know are skipped; each row
        /// carries the time dataset type and the parameter type.
        /// </summary>
        private void TimeMultiAxesData(PRINENOR.Controls.ViewModels.Diagnostic.TimeMultiAxesChart objTimeMultiAxesChart, string tagKey, DateTime formattedDateTime, Dictionary<string, DataRow> tableDictionary)
        {
            string parameterValue = string.Empty;
            List<DataRow> tableRows = new List<DataRow>();

            //Load table names and dependencies
            _TableDictionary = new Dictionary<string, List<DataRow>>();

            foreach (var SingleDataPath in objTimeMultiAxesChart.GetDataset())
            {
                string paraName = SingleDataPath.Key;
                TimeSimpleDataset ChartTimeSimpleDataSet = SingleDataPath.Value;

                if (ChartTimeSimpleDataSet == null || ChartTimeSimpleDataSet.YData == null || ChartTimeSimpleDataSet.YData.Length <= 1)
                {
                    DPI.Log.Info(string.Format("Required at least two dataset to save {0}", ChartTimeSimpleDataSet != null ? ChartTimeSimpleDataSet.DataName : "Status Monitor"));
                    continue;
                }
                // Unknown parameter names are skipped so no row is stored with type -1.
                int parameterType = GetParameterType(paraName);
                if (parameterType == -1)
                {
                    DPI.Log.Info(string.Format("Parameter Type not found for Parameter Name: {0}", paraName != null ? ChartTimeSimpleDataSet.DataName : "Diagnostics Database save operation"));
                    continue;
                }
                DataRow row = _Database.GetRow(TableNames.TagDiagnosticsTrendParams, ColumnNames.TagKeyColumn, tagKey);

                row[ColumnNames.TagKeyColumn] = tagKey;
                row[ColumnNames.DataSetIDColumn] = formattedDateTime;
                row[ColumnNames.DataSetTypeColumn] = DatasetType.TimeMultiAxesDataSet;
                row[ColumnNames.ParameterType] = parameterType;

                ChartCalendar[] chartCalendar = ChartTimeSimpleDataSet.GetTimeXData();

                if (chartCalendar == null || chartCalendar.Length == 0)
                {
                    continue;
                }
                else
                {
                    row[ColumnNames.StartTimeStamp] = (Device as DeviceUI).GetDateTime(chartCalendar.First().DateTimeValue);
                    row[ColumnNames.EndTimeStamp] = (Device as DeviceUI).GetDateTime(chartCalendar.Last().DateTimeValue);
                    //Time stamp
                    int index = 1;
                    foreach (double dDataPoints in ChartTimeSimpleDataSet.YData.DataBuffer)
                    {
                        if (index <= ChartTimeSimpleDataSet.YData.Length)
                        {
                            if (index != 1)
                            {
                                parameterValue = parameterValue + dDataPoints.ToString() + "," + GetTimeSlot(chartCalendar, index - 1);
                            }
                            else
                            {
                                parameterValue = parameterValue + dDataPoints.ToString();
                            }
                            parameterValue = parameterValue + "-";
                            index++;
                        }
                    }

                    parameterValue = parameterValue.TrimEnd('-');
                    row[ColumnNames.ParameterValues] = parameterValue;
                    tableRows.Add(row);
                    parameterValue = string.Empty;
                }
            }
            _TableDictionary.Add(TableNames.TagDiagnosticsTrendParams, tableRows);
        }

        /// <summary>
        /// Encodes each dataset of the position chart as x,y pairs in en-US format joined by
        /// dashes: x 10 and 20 with y 1.5 and 2 give "10,1.5-20,2". Skipping follows the time
        /// chart, plus datasets with no data points.
        /// </summary>
        private void PositionMultiAxesData(PRINENOR.Controls.ViewModels.Diagnostic.PositionMultiAxesChart objPositionMultiAxesChart, string tagKey, DateTime formattedDateTime, Dictionary<string, DataRow> tableDictionary)
        {
            string parameterValue = string.Empty;
            List<DataRow> tableRows = new List<DataRow>();

            //Load table names and dependencies
            _TableDictionary = new Dictionary<string, List<DataRow>>();
            foreach (var SingleDataPath in objPositionMultiAxesChart.GetDataset())
            {
                string paraName = SingleDataPath.Key;
                SimpleDataset ChartTimeSimpleDataSet = SingleDataPath.Value;

                if (ChartTimeSimpleDataSet == null || ChartTimeSimpleDataSet.YData == null || ChartTimeSimpleDataSet.YData.Length <= 1)
                {
                    DPI.Log.Info(string.Format("Required at least two dataset to save {0}", ChartTimeSimpleDataSet != null ? ChartTimeSimpleDataSet.DataName : "Position Multi Axes"));
                    continue;
                }
                int parameterType = GetParameterType(paraName);
                if (parameterType == -1)
                {
                    DPI.Log.Info(string.Format("Parameter Type not found for Parameter Name: {0}", paraName != null ? ChartTimeSimpleDataSet.DataName : "Diagnostics Database save operation"));
                    continue;
                }
                DataRow row = _Database.GetRow(TableNames.TagDiagnosticsTrendParams, ColumnNames.TagKeyColumn, tagKey);

                row[ColumnNames.TagKeyColumn] = tagKey;
                row[ColumnNames.DataSetIDColumn] = formattedDateTime;
                row[ColumnNames.DataSetTypeColumn] = DatasetType.PositionMultiAxesDataSet;
                row[ColumnNames.ParameterType] = parameterType;

                if (ChartTimeSimpleDataSet != null && ChartTimeSimpleDataSet.NumberDatapoints > 0)
                {
                    double[] xDataPoints = ChartTimeSimpleDataSet.GetXData();
                    double[] yDataPoints = ChartTimeSimpleDataSet.GetYData();

                    for (int i = 0; i < ChartTimeSimpleDataSet.NumberDatapoints; i++)
                    {
                        // en-US formatting keeps '.' as the decimal separator, so a comma inside a
                        // number cannot appear under a culture that writes decimal commas.
                        parameterValue = parameterValue + Convert.ToString(xDataPoints[i], new CultureInfo("en-US")) + "," + Convert.ToString(yDataPoints[i], new CultureInfo("en-US")) + "-";
                    }

                    parameterValue = parameterValue.TrimEnd('-');
                    row[ColumnNames.ParameterValues] = parameterValue;
                    tableRows.Add(row);
                    parameterValue = string.Empty;
                }
            }
            _TableDictionary.Add(TableNames.TagDiagnosticsTrendParams, tableRows);
        }

        /// <summary>
        /// Same x,y encoding as the position chart, applied to the elapsed time chart and tagged
        /// with the elapsed time dataset type.
        /// </summary>
        private void ElapsedTimeMultiAxesData(PRINENOR.Controls.ViewModels.Diagnostic.ElapsedMultiAxesChart objElapsedTimeMultiAxesChart, string tagKey, DateTime formattedDateTime, Dictionary<string, DataRow> tableDictionary)
        {
            string parameterValue = string.Empty;
            List<DataRow> tableRows = new List<DataRow>();

            //Load table names and dependencies
            _TableDictionary = new Dictionary<string, List<DataRow>>();

            foreach (var SingleDataPath in objElapsedTimeMultiAxesChart.GetDataset())
            {
                string paraName = SingleDataPath.Key;
                SimpleDataset ChartTimeSimpleDataSet = SingleDataPath.Value;

                if (ChartTimeSimpleDataSet == null || ChartTimeSimpleDataSet.YData == null || ChartTimeSimpleDataSet.YData.Length <= 1)
                {
                    DPI.Log.Info(string.Format("Required at least two dataset to save {0}", ChartTimeSimpleDataSet != null ? ChartTimeSimpleDataSet.DataName : "Elapsed time Multi Axes"));
                    continue;
                }
                int parameterType = GetParameterType(paraName);
                if (parameterType == -1)
                {
                    DPI.Log.Info(string.Format("Parameter Type not found for Parameter Name: {0}", paraName != null ? ChartTimeSimpleDataSet.DataName : "Diagnostics Database save operation"));
                    continue;
                }
                DataRow row = _Database.GetRow(TableNames.TagDiagnosticsTrendParams, ColumnNames.TagKeyColumn, tagKey);

                row[ColumnNames.TagKeyColumn] = tagKey;
                row[ColumnNames.DataSetIDColumn] = formattedDateTime;
                row[ColumnNames.DataSetTypeColumn] = DatasetType.ElapsedTimeMultiAxesDataSet;
                row[ColumnNames.ParameterType] = parameterType;

                if (ChartTimeSimpleDataSet != null && ChartTimeSimpleDataSet.NumberDatapoints > 0)
                {
                    double[] xDataPoints = ChartTimeSimpleDataSet.GetXData();
                    double[] yDataPoints = ChartTimeSimpleDataSet.GetYData();

                    for (int i = 0; i < ChartTimeSimpleDataSet.NumberDatapoints; i++)
                    {
                        parameterValue = parameterValue + Convert.ToString(xDataPoints[i], new CultureInfo("en-US")) + "," + Convert.ToString(yDataPoints[i], new CultureInfo("en-US")) + "-";
                    }

                    parameterValue = parameterValue.TrimEnd('-');
                    row[ColumnNames.ParameterValues] = parameterValue;
                    tableRows.Add(row);
                    parameterValue = string.Empty;
                }
            }
            _TableDictionary.Add(TableNames.TagDiagnosticsTrendParams, tableRows);
        }

        /// <summary>
        /// Maps a parameter name to the ParameterType number stored in trend rows; paired names
        /// (standard and HART variants, hydraulic pressure and torque) share a type. Any other name
        /// gives -1, which the encoders treat as skip.
        /// </summary>
        private int GetParameterType(string parameterName)
        {
            int ColumnNumber = 0;

            switch (parameterName)
            {
                case Constants.VA_PositionPercentage:
                    ColumnNumber = (int)ParameterType.PositionPercentage;
                    break;
                case Constants.VA_SetPointPercentage:
                    ColumnNumber = (int)ParameterType.SetpointPercentage;
                    break;
                case Constants.VA_HydraulicPressureValue:
                case Constants.VA_TorquePercentage:
                    ColumnNumber = (int)ParameterType.Torque;
                    break;
                case Constants.VA_Current:
                case Constants.VA_XTEHARTCurrent:
                    ColumnNumber = (int)ParameterType.Current;
                    break;
                case Constants.VA_PowerSupplyVoltage:
                    ColumnNumber = (int)ParameterType.PowerSupplyVoltage;
                    break;
                case Constants.VA_XTEHARTMainVoltage:
                case Constants.VA_MainVoltage:
                    ColumnNumber = (int)ParameterType.MainVoltage;
                    break;
                case Constants.VA_MotorSpeed:
                case Constants.VA_XTEHARTMotorSpeed:
                    ColumnNumber = (int)ParameterType.MotorSpeed;
                    break;
                case Constants.VA_MotorTemperature:
                case Constants.VA_XTEHARTMotorTemperature:
                    ColumnNumber = (int)ParameterType.MotorTemperature;
                    break;
                case Constants.VA_TerminalBoardTemperature:
                case Constants.VA_XTEHARTTerminalBoardTemperature:
                    ColumnNumber = (int)ParameterType.TerminalBoardTemperature;
                    break;
                case Constants.VA_XTEHartTemperature:
                case Constants.VA_Temperature:
                    ColumnNumber = (int)ParameterType.Temperature;
                    break;
                default:
                    ColumnNumber = -1;
                    break;
            }

            return ColumnNumber;
        }

        /// <summary>
        /// Milliseconds from point count−1 to point count, as text; count must be at least 1, which
        /// the callers ensure by using it only from the second point on. Times 500 ms and 1500 ms
        /// give "1000".
        /// </summary>
        private string GetTimeSlot(ChartCalendar[] timeStamp, int count)
        {
            DateTime predecessorTimeStamp = timeStamp[count - 1].DateTimeValue;
            TimeSpan slot = timeStamp[count].DateTimeValue.Subtract(predecessorTimeStamp);
            return slot.TotalMilliseconds.ToString();
        }

        /// <summary>
        /// Fills rows for the profile and curve views from the bindable items. The flags of the
        /// first TabControlLayout's controller decide the stored profile type and which items, by
        /// TorqueType, go to UpdateTorqueProfileData. After the loop the gathered open, close and
        /// curve part texts are written to the profile row and cleared. Exceptions are logged and
        /// end the method, leaving the dictionary as filled so far.
        /// </summary>
        private void AddTorqueProfileDataSets(string tagKey, DateTime formattedDateTime, Dictionary<string, DataRow> tableDictionary)
        {
            {
                bool checkCurveID = false;

                var _TabControlLayout = (Device.WidgetCollection[0].Widget as WidgetControl).ControlList.Where(T => T is TabControlLayout).FirstOrDefault() as TabControlLayout;

                // Without the layout or its controller nothing is added, and the caller writes
                // whatever the dictionary already holds.
                if (_TabControlLayout == null || _TabControlLayout.Controller == null)
                {
                    return;
                }
                try
                {
                    //Save Dataset
                    foreach (DataItem dataItem in _BindableCollection)
                    {
                        if (dataItem != null && dataItem.Definition != null)
                        {
                            if (string.IsNullOrWhiteSpace(dataItem.Definition.TableName) || string.IsNullOrWhiteSpace(dataItem.Definition.TableColumnName))
                            {
                                DPI.Log.Debug(String.Format("SaveDataSetOperation:: AddTorqueProfileDataSets() Database item not mapped for {0}", ResourceProvider.GetString(dataItem.Name)));
                            }
                            else
                            {
                                DataRow tableRow = null;

                                if (!tableDictionary.Keys.Contains(dataItem.Definition.TableName))
                                {
                                    tableRow = _Database.GetRow(dataItem.Definition.TableName, ColumnNames.TagKeyColumn, tagKey);
                                    tableRow[ColumnNames.TagKeyColumn] = tagKey;

                                    if (_Database.GetColumn(dataItem.Definition.TableName, ColumnNames.DataSetIDColumn))
                                    {
                                        tableRow[ColumnNames.DataSetIDColumn] = formattedDateTime;
                                    }

                                    if (_Database.GetColumn(dataItem.Definition.TableName, ColumnNames.DataSetType))
                                    {
                                        tableRow[ColumnNames.DataSetType] = SetDataTypeValue();
                                    }

                                    // The profile type is first set to 1 or 0 from the reference
                                    // curve or archive flag; the chain below then overwrites it
                                    // with a specific type whenever a flag matches.
                                    if (_Database.GetColumn(dataItem.Definition.TableName, ColumnNames.ProfileTypeColumn))
                                    {
                                        if ((Device as DeviceUI).WidgetSetName.Equals(Constants.PSTCurveWidget))
                                        {
                                            //Handled call for EHO device
                                            tableRow[ColumnNames.ProfileTypeColumn] = (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTReferenceCurve ? 1 : 0;
                                        }
                                        else
                                        {
                                            tableRow[ColumnNames.ProfileTypeColumn] = (_TabControlLayout.Controller as VATorqueProfileWidgetController).IsArchiveProfileType ? 1 : 0;
                                        }
                                    }

                                    // isCurveData tests the same profile type column, so the chain
                                    // runs for every table that has that column.
                                    bool isCurveData = _Database.GetColumn(dataItem.Definition.TableName, ColumnNames.ProfileTypeColumn);
                                    bool isCurveID = _Database.GetColumn(dataItem.Definition.TableName, "CurveID");

                                    // The CurveID of the item that creates the row is stored;
                                    // later items share the row.
                                    if (isCurveID)
                                    {
                                        //set CurveID For Profile And Curve
                                        tableRow["CurveID"] = dataItem.Definition.CurveID;
                                    }

                                    // The first matching controller flag wins, so order matters: a
                                    // controller with both the archive and profile flags is stored
                                    // as an archive torque profile.
                                    if (isCurveData)
                                    {
                                        //Save profile type
                                        if ((_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTPressureProfile)
                                        {
                                            tableRow[ColumnNames.ProfileTypeColumn] = ProfileType.PSTPressureProfileType;
                                        }
                                        else if ((_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTArchivePressureProfile)
                                        {
                                            tableRow[ColumnNames.ProfileTypeColumn] = ProfileType.PSTArchivePressureProfileType;
                                        }
                                        else if ((_TabControlLayout.Controller as VATorqueProfileWidgetController).IsArchiveProfileType)
                                        {
                                            tableRow[ColumnNames.ProfileTypeColumn] = ProfileType.ArchiveTorqueProfileType;
                                        }
                                        else if ((_TabControlLayout.Controller as VATorqueProfileWidgetController).IsProfileType)
                                        {
                                            tableRow[ColumnNames.ProfileTypeColumn] = ProfileType.TorqueProfileType;
                                        }
                                        else if ((_TabControlLayout.Controller as VATorqueProfileWidgetController).IsMaxProfileType)
                                        {
                                            tableRow[ColumnNames.ProfileTypeColumn] = ProfileType.MaxTorqueProfileType;
                                        }
                                        else if ((_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTTorqueProfile)
                                        {
                                            tableRow[ColumnNames.ProfileTypeColumn] = ProfileType.PSTTorqueProfileType;
                                        }
                                        else if ((_TabControlLayout.Controller as VATorqueProfileWidgetController).IsFSTTorqueProfile)
                                        {
                                            tableRow[ColumnNames.ProfileTypeColumn] = ProfileType.FSTTorqueProfileType;
                                        }
                                        else if ((_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTArchiveTorqueProfile)
                                        {
                                            tableRow[ColumnNames.ProfileTypeColumn] = ProfileType.PSTArchiveTorqueProfileType;
                                        }
                                        else if ((_TabControlLayout.Controller as VATorqueProfileWidgetController).IsFSTArchiveTorqueProfile)
                                        {
                                            tableRow[ColumnNames.ProfileTypeColumn] = ProfileType.FSTArchiveTorqueProfileType;
                                        }
                                        else if ((_TabControlLayout.Controller as VATorqueProfileWidgetController).IsTorqueProfile)
                                        {
                                            tableRow[ColumnNames.ProfileTypeColumn] = ProfileType.TorqueProfileType;
                                        }
                                        else if ((_TabControlLayout.Controller as VATorqueProfileWidgetController).IsTorqueCurve)
                                        {
                                            tableRow[ColumnNames.ProfileTypeColumn] = ProfileType.TorqueCurveType;
                                            // For torque curves, a non-reference item sets CurveID
                                            // at most once.
                                            if (isCurveID && !checkCurveID && !dataItem.Definition.Name.Contains(Constants.Reference))
                                            {
                                                tableRow["CurveID"] = dataItem.Definition.CurveID;
                                                checkCurveID = true;
                                            }
                                        }
                                        else if ((_TabControlLayout.Controller as VATorqueProfileWidgetController).IsReferenceTorqueCurve)
                                        {
                                            tableRow[ColumnNames.ProfileTypeColumn] = ProfileType.ReferenceTorqueCurveType;
                                        }
                                        else if ((_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTReferenceCurve)
                                        {
                                            tableRow[ColumnNames.ProfileTypeColumn] = ProfileType.PSTReferenceCurveType;
                                        }
                                        else if ((_TabControlLayout.Controller as VATorqueProfileWidgetController).IsSelfCalibrationPressureProfile)
                                        {
                                            tableRow[ColumnNames.ProfileTypeColumn] = ProfileType.SelfCalibrationPressureProfileType;
                                        }

                                        else if ((_TabControlLayout.Controller as VATorqueProfileWidgetController).IsEFSCurve)
                                        {
                                            tableRow[ColumnNames.ProfileTypeColumn] = ProfileType.EFSCurve;
                                        }
                                        else if ((_TabControlLayout.Controller as VATorqueProfileWidgetController).IsEFSReferenceCurve)
                                        {
                                            tableRow[ColumnNames.ProfileTypeColumn] = ProfileType.EFSReferenceCurve;
                                        }
                                    }
                                }
                                else
                                {
                                    tableRow = tableDictionary[dataItem.Definition.TableName];
                                }

                                //PST Pressure Profile datasetsave
                                if ((_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTPressureProfile)
                                {
                                    // Each profile kind takes only items whose TorqueType matches
                                    // it; other items add nothing to their table.
                                    if (dataItem.Definition.TorqueType == Convert.ToInt16(ProfileTorqueType.PSTPressureProfileType))
                                    {
                                        UpdateTorqueProfileData(dataItem, tableRow, tableDictionary);
                                    }
                                }
                                //PST Archived Pressure Profile datasetsave
                                else if ((_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTArchivePressureProfile)
                                {
                                    if (dataItem.Definition.TorqueType == Convert.ToInt16(ProfileTorqueType.PSTArchivePressureProfileType))
                                    {
                                        UpdateTorqueProfileData(dataItem, tableRow, tableDictionary);
                                    }
                                }
                                else if ((_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTTorqueProfile)
                                {
                                    if (dataItem.Definition.TorqueType == Convert.ToInt16(ProfileTorqueType.PSTTorqueProfileType))
                                    {
                                        UpdateTorqueProfileData(dataItem, tableRow, tableDictionary);
                                    }
                                }
                                else if ((_TabControlLayout.Controller as VATorqueProfileWidgetController).IsEFSCurve)
                                {
                                    if (dataItem.Definition.TorqueType == Convert.ToInt16(ProfileType.EFSCurve))
                                    {
                                        UpdateTorqueProfileData(dataItem, tableRow, tableDictionary);
                                    }
                                }
                                else if ((_TabControlLayout.Controller as VATorqueProfileWidgetController).IsEFSReferenceCurve)
                                {
                                    if (dataItem.Definition.TorqueType == Convert.ToInt16(ProfileType.EFSReferenceCurve))
                                    {
                                        UpdateTorqueProfileData(dataItem, tableRow, tableDictionary);
                                    }
                                }
                                else if ((_TabControlLayout.Controller as VATorqueProfileWidgetController).IsFSTTorqueProfile)
                                {
                                    if (dataItem.Definition.TorqueType == Convert.ToInt16(ProfileTorqueType.FSTTorqueProfileType))
                                    {
                                        UpdateTorqueProfileData(dataItem, tableRow, tableDictionary);
                                    }
                                }
                                else if ((_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTArchiveTorqueProfile)
                                {
                                    if (dataItem.Definition.TorqueType == Convert.ToInt16(ProfileTorqueType.PSTArchiveTorqueProfileType))
                                    {
                                        UpdateTorqueProfileData(dataItem, tableRow, tableDictionary);
                                    }
                                    continue;
                                }
                                else if ((_TabControlLayout.Controller as VATorqueProfileWidgetController).IsFSTArchiveTorqueProfile)
                                {
                                    if (dataItem.Definition.TorqueType == Convert.ToInt16(ProfileTorqueType.FSTArchiveTorqueProfileType))
                                    {
                                        UpdateTorqueProfileData(dataItem, tableRow, tableDictionary);
                                    }
                                }
                                else if ((_TabControlLayout.Controller as VATorqueProfileWidgetController).IsArchiveProfileType)
                                {
                                    if (dataItem.Definition.TorqueType == Convert.ToInt16(ProfileTorqueType.ArchiveTorqueProfileType))
                                    {
                                        UpdateTorqueProfileData(dataItem, tableRow, tableDictionary);
                                    }
                                }
                                else if ((_TabControlLayout.Controller as VATorqueProfileWidgetController).IsProfileType)
                                {
                                    if (dataItem.Definition.TorqueType == Convert.ToInt16(ProfileTorqueType.TorqueProfileType))
                                    {
                                        UpdateTorqueProfileData(dataItem, tableRow, tableDictionary);
                                    }
                                }
                                else if ((_TabControlLayout.Controller as VATorqueProfileWidgetController).IsMaxProfileType)
                                {
                                    if (dataItem.Definition.TorqueType == Convert.ToInt16(ProfileTorqueType.MaxTorqueProfileType))
                                    {
                                        UpdateTorqueProfileData(dataItem, tableRow, tableDictionary);
                                    }
                                }
                                else
                                {
                                    // Remaining kinds: for the five-model group an item must match
                                    // the kind's TorqueType; for other models the live torque
                                    // profile, torque curve and reference flags fall through, and
                                    // self-calibration pressure profiles take matching items only
                                    // on EHO.
                                    if ((_TabControlLayout.Controller as VATorqueProfileWidgetController).IsTorqueProfile)
                                    {
                                        if (Device.Identity.DeviceModel.Equals(Constants.XTE3000) || Device.Identity.DeviceModel.Equals(Constants.ICON3000) || Device.Identity.DeviceModel.Equals(Constants.ICON2000) || Device.Identity.DeviceModel.Equals(Constants.EFS) || Device.Identity.DeviceModel.Equals(Constants.F01))
                                        {
                                            if (dataItem.Definition.TorqueType != Convert.ToInt16(ProfileTorqueType.TorqueProfileType))
                                            {
                                                continue;
                                            }
                                            UpdateTorqueProfileData(dataItem, tableRow, tableDictionary);
                                            continue;
                                        }
                                    }

                                    if ((_TabControlLayout.Controller as VATorqueProfileWidgetController).IsTorqueCurve)
                                    {
                                        if (Device.Identity.DeviceModel.Equals(Constants.XTE3000) || Device.Identity.DeviceModel.Equals(Constants.ICON3000) || Device.Identity.DeviceModel.Equals(Constants.ICON2000) || Device.Identity.DeviceModel.Equals(Constants.EFS) || Device.Identity.DeviceModel.Equals(Constants.F01))
                                        {
                                            if (dataItem.Definition.TorqueType != Convert.ToInt16(ProfileTorqueType.TorqueCurveType))
                                            {
                                                continue;
                                            }
                                            UpdateTorqueProfileData(dataItem, tableRow, tableDictionary);
                                            continue;
                                        }
                                    }

                                    if ((_TabControlLayout.Controller as VATorqueProfileWidgetController).IsReferenceTorqueCurve)
                                    {
                                        if (Device.Identity.DeviceModel.Equals(Constants.XTE3000) || Device.Identity.DeviceModel.Equals(Constants.ICON3000) || Device.Identity.DeviceModel.Equals(Constants.ICON2000) || Device.Identity.DeviceModel.Equals(Constants.EFS) || Device.Identity.DeviceModel.Equals(Constants.F01))
                                        {
                                            if (dataItem.Definition.TorqueType != Convert.ToInt16(ProfileTorqueType.ReferenceTorqueCurveType))
                                            {
                                                continue;
                                            }
                                            UpdateTorqueProfileData(dataItem, tableRow, tableDictionary);
                                            continue;
                                        }
                                    }

                                    if ((_TabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTReferenceCurve)
                                    {
                                        if (Device.Identity.DeviceModel.Equals(Constants.XTE3000) || Device.Identity.DeviceModel.Equals(Constants.ICON3000) || Device.Identity.DeviceModel.Equals(Constants.ICON2000) || Device.Identity.DeviceModel.Equals(Constants.EFS) || Device.Identity.DeviceModel.Equals(Constants.F01))
                                        {
                                            if (dataItem.Definition.TorqueType != Convert.ToInt16(ProfileTorqueType.PSTReferenceCurveProfile))
                                            {
                                                continue;
                                            }
                                            UpdateTorqueProfileData(dataItem, tableRow, tableDictionary);
                                            continue;
                                        }
                                    }

                                    if ((_TabControlLayout.Controller as VATorqueProfileWidgetController).IsSelfCalibrationPressureProfile)
                                    {
                                        if (Device.Identity.DeviceModel.Equals(Constants.EHO) && dataItem.Definition.TorqueType ==
                                            Convert.ToInt16(ProfileTorqueType.SelfCalibrationPressureProfileType))
                                        {
                                            UpdateTorqueProfileData(dataItem, tableRow, tableDictionary);
                                        }
                                    }
                                }

                            }
                        }
                    }

                    // The profile row must exist by now; if no item mapped to it, the indexer
                    // throws and the catch below ends the method.
                    DataRow row = tableDictionary[TableNames.TagProfile];
                    if (row != null)
                    {
                        if (!string.IsNullOrEmpty(_OpenProfile))
                        {
                            _OpenProfile = _OpenProfile.TrimEnd('-');
                            // For these model and view combinations the open profile points are
                            // reversed: "1-2-3" becomes "3-2-1".
                            if (Device.Identity.DeviceModel.Equals(Constants.EHO) || Device.Identity.DeviceModel.Equals(Constants.Model500) || Device.Identity.DeviceModel.Equals(Constants.TEC2) ||
                                (Device.Identity.DeviceModel.Equals(Constants.M2CP) && (Device as DeviceUI).WidgetSetName.Equals(Constants.PSTFSTTorqueProfileWidget)) ||
                                (Device.Identity.DeviceModel.Equals(Constants.M2CP) && (Device as DeviceUI).WidgetSetName.Equals(Constants.MaxTorqueProfileWidget)) ||
                                (Device.Identity.DeviceModel.Equals(Constants.XTE3000) || Device.Identity.DeviceModel.Equals(Constants.ICON3000) || Device.Identity.DeviceModel.Equals(Constants.ICON2000) || Device.Identity.DeviceModel.Equals(Constants.EFS) || Device.Identity.DeviceModel.Equals(Constants.F01)) &&
                                ((Device as DeviceUI).WidgetSetName.Equals(Constants.TorqueCurveWidget) || (Device as DeviceUI).WidgetSetName.Equals(Constants.XTERS232TorqueCurveWidget)))
                            {
                                string[] openValues = _OpenProfile.Split('-');
                                Array.Reverse(openValues);
                                _OpenProfile = string.Empty;
                                foreach (string openValue in openValues)
                                {
                                    _OpenProfile += openValue;
                                    _OpenProfile += "-";
                                }
                                _OpenProfile = _OpenProfile.TrimEnd('-');
                            }
                            row[ColumnNames.OpenProfileColumn] = _OpenProfile;
                        }
                        else
                        {
                            row[ColumnNames.OpenProfileColumn] = string.Empty;
                        }

                        if (!string.IsNullOrEmpty(_CloseProfile))
                        {
                            _CloseProfile = _CloseProfile.TrimEnd('-');
                            if (Device.Identity.DeviceModel.Equals(Constants.EHO) || Device.Identity.DeviceModel.Equals(Constants.Model500) || Device.Identity.DeviceModel.Equals(Constants.TEC2) ||
                                (Device.Identity.DeviceModel.Equals(Constants.M2CP) && (Device as DeviceUI).WidgetSetName.Equals(Constants.PSTFSTTorqueProfileWidget)) ||
                                (Device.Identity.DeviceModel.Equals(Constants.M2CP) && (Device as DeviceUI).WidgetSetName.Equals(Constants.MaxTorqueProfileWidget)))
                            {
                                string[] closeValues = _CloseProfile.Split('-');
                                _CloseProfile = string.Empty;
                                foreach (string closeValue in closeValues)
                                {
                                    _CloseProfile += closeValue;
                                    _CloseProfile += "-";
                                }
                                _CloseProfile = _CloseProfile.TrimEnd('-');
                            }
                            row[ColumnNames.CloseProfileColumn] = _CloseProfile;
                        }
                        else
                        {
                            row[ColumnNames.CloseProfileColumn] = string.Empty;
                        }

                        // Each curve part loses its trailing dash; an empty part is stored as an
                        // empty string.
                        if (!string.IsNullOrEmpty(_PSTCurvePart1))
                        {
                            _PSTCurvePart1 = _PSTCurvePart1.TrimEnd('-');
                            row[ColumnNames.PSTCurvePart1] = _PSTCurvePart1;
                        }
                        else
                        {
                            row[ColumnNames.PSTCurvePart1] = string.Empty;
                        }

                        if (!string.IsNullOrEmpty(_PSTCurvePart2))
                        {
                            _PSTCurvePart2 = _PSTCurvePart2.TrimEnd('-');
                            row[ColumnNames.PSTCurvePart2] = _PSTCurvePart2;
                        }
                        else
                        {
                            row[ColumnNames.PSTCurvePart2] = string.Empty;
                        }
                        tableDictionary[TableNames.TagProfile] = row;
                    }
                    // Writes the open and close profiles again from the final field values, then
                    // all four accumulators are cleared for the next save.
                    UpdateProfileValues(tableDictionary);
                    _OpenProfile = _CloseProfile = string.Empty;
                    _PSTCurvePart1 = _PSTCurvePart2 = string.Empty;
                }
                catch (Exception exception)
                {
                    DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Error in AddTorqueProfileDataset", exception);
                    return;
                }
            }
        }

        /// <summary>
        /// Copies the open and close profile text into the profile row, trimming a trailing dash;
        /// empty texts leave those columns as they are. Throws when the profile row is absent.
        /// </summary>
        private void UpdateProfileValues(Dictionary<string, DataRow> tableDictionary)
        {
            DataRow tableRow = tableDictionary[TableNames.TagProfile];
            if (tableRow != null)
            {
                if (!string.IsNullOrEmpty(_OpenProfile))
                {
                    tableRow[ColumnNames.OpenProfileColumn] = _OpenProfile.TrimEnd('-');
                }
                if (!string.IsNullOrEmpty(_CloseProfile))
                {
                    tableRow[ColumnNames.CloseProfileColumn] = _CloseProfile.TrimEnd('-');
                }
                tableDictionary[TableNames.TagProfile] = tableRow;
            }
        }

        /// <summary>
        /// Routes one item's live variable value: open and close profile values and positive curve
        /// part points go to the accumulators, and anything else is written to its column through
        /// GetDataSetValue. The row is then stored back under the item's table. A missing variable
        /// or a null value does nothing.
        /// </summary>
        private void UpdateTorqueProfileData(DataItem dataItem, DataRow tableRow, Dictionary<string, DataRow> tableDictionary)
        {
            var dataItemvariable = Device.GetOrCreateVariable(dataItem.Name);
            if (dataItemvariable == null || dataItemvariable.Value == null)
            {
                return;
            }
            if (dataItem.Definition.TableColumnName == Constants.ColumnNames.OpenProfile)
            {
                if (dataItemvariable.Value != DBNull.Value)
                {
                    //Formatting open and close profile
                    _OpenProfile += dataItemvariable.Value?.ToString();
                    _OpenProfile += "-";
                }
            }
            else if (dataItem.Definition.TableColumnName == Constants.ColumnNames.CloseProfile)
            {
                if (dataItemvariable.Value != DBNull.Value)
                {
                    // The close profile column also gets the partial text at once;
                    // AddTorqueProfileDataSets replaces it with the finished text after the loop.
                    _CloseProfile += dataItemvariable.Value?.ToString();
                    _CloseProfile += "-";
                    tableRow[dataItem.Definition.TableColumnName] = _CloseProfile;
                }
            }
            else if (dataItem.Definition.TableColumnName == Constants.ColumnNames.PSTCurvePart1)
            {
                if (dataItemvariable.Value != DBNull.Value)
                {
                    string curvePointCounts = string.Empty;
                    int dataPointCount = 0;
                    // The point index is the fourth number in a non-reference curve name and the
                    // third otherwise, as split by the \D+ pattern.
                    if (dataItem.Definition.Name.Contains(Constants.Curve) && !dataItem.Definition.Name.Contains(Constants.Reference))
                    {
                        string[] dataItems = System.Text.RegularExpressions.Regex.Split(dataItem.Definition.Name, @"\D+");
                        if (dataItems.Count() > 3)
                        {
                            curvePointCounts = dataItems[3];
                        }
                    }
                    else
                    {
                        string[] dataItems = System.Text.RegularExpressions.Regex.Split(dataItem.Definition.Name, @"\D+");
                        if (dataItems.Count() > 2)
                        {
                            curvePointCounts = dataItems[2];
                        }
                    }

                    double uValue;
                    if (int.TryParse(curvePointCounts, out dataPointCount) && int.TryParse(curvePointCounts, out dataPointCount))
                    {
                        // Only values above zero are kept, each as "index,value-" with an
                        // invariant decimal point: point 7 at 12.5 adds "7,12.5-".
                        if (double.TryParse(Convert.ToString(dataItemvariable.Value), out uValue) && uValue > 0)
                        {
                            _PSTCurvePart1 = _PSTCurvePart1 + curvePointCounts + "," + uValue.ToString(CultureInfo.InvariantCulture) + "-";
                        }
                    }
                }
            }
            else if (dataItem.Definition.TableColumnName == Constants.ColumnNames.PSTCurvePart2)
            {
                // Part 2 points also need a device value on the item.
                if (dataItemvariable.Value != DBNull.Value && dataItem.DeviceValue !=null)
                {
                    string curvePointCounts = string.Empty;
                    int dataPointCount = 0;
                    
                    if (dataItem.Definition.Name.Contains(Constants.Curve) && !dataItem.Definition.Name.Contains(Constants.Reference))
                    {
                        string[] dataItems = System.Text.RegularExpressions.Regex.Split(dataItem.Definition.Name, @"\D+");
                        if (dataItems.Count() > 3)
                        {
                            curvePointCounts = dataItems[3];
                        }
                    }
                    else
                    {
                        string[] dataItems = System.Text.RegularExpressions.Regex.Split(dataItem.Definition.Name, @"\D+");
                        if (dataItems.Count() > 2)
                        {
                            curvePointCounts = dataItems[2];
                        }
                    }

                    double uValue;
                    if (int.TryParse(curvePointCounts, out dataPointCount) && int.TryParse(curvePointCounts, out dataPointCount))
                    {
                        if (double.TryParse(Convert.ToString(dataItemvariable.Value), out uValue) && uValue > 0)
                        {
                            _PSTCurvePart2 = _PSTCurvePart2 + curvePointCounts + "," + uValue.ToString(CultureInfo.InvariantCulture) + "-";
                        }
                    }
                }
            }
            else
            {
                // Any other column is written only if the row's table has it.
                if (CheckColumnExists(tableRow, dataItem.Definition.TableColumnName))
                {
                    tableRow[dataItem.Definition.TableColumnName] = GetDataSetValue(dataItem);
                }
            }

            if (!tableDictionary.Keys.Contains(dataItem.Definition.TableName))
            {
                tableDictionary.Add(dataItem.Definition.TableName, tableRow);
            }
            else
            {
                tableDictionary[dataItem.Definition.TableName] = tableRow;
            }
        }

        /// <summary>
        /// Picks the value to save for an item. With datasets available: the user value when set
        /// (disabled ports only accumulate and yield DBNull), else the protocol default, else the
        /// converted device value. Otherwise temperature items on PST and EFS curve views of the
        /// five-model group use their displayed value, then the device value, then the value, each
        /// converted. DBNull when nothing applies.
        /// </summary>
        private object GetDataSetValue(DataItem dataItem)
        {
            if (dataItem.Definition.IsDataSetAvailable)
            {
                if (dataItem.UserValue != null)
                {
                    //Save value 
                    if (dataItem.Definition.TableColumnName == "DisablePorts")
                    {
                        // Save DisablePorts as number format
                        object DisablePorts = dataItem.Value;
                        // Each port value is stored as a short integer followed by a dash; DBNull
                        // ports add nothing.
                        if (DisablePorts != DBNull.Value)
                        {
                            _DisablePorts += Convert.ToInt16(DisablePorts).ToString();
                            _DisablePorts += "-";
                        }
                    }
                    else
                    {
                        return dataItem.UserValue;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(dataItem.Definition.DefaultValue))
                    {
                        return GetDefaultValue(dataItem);
                    }
                    else if (dataItem.DeviceValue != null)
                    {
                        return GetDataSetValue(dataItem.DeviceValue, dataItem.Definition);
                    }
                }
            }
            else
            {
                // Temperature items on those curve views save the value shown instead of the
                // device value.
                if (dataItem != null && dataItem.Name.Contains(Constants.Temperature))
                {
                    if (Device.Identity.DeviceModel.Equals(Constants.XTE3000) || Device.Identity.DeviceModel.Equals(Constants.ICON3000) || Device.Identity.DeviceModel.Equals(Constants.ICON2000) || Device.Identity.DeviceModel.Equals(Constants.EFS) || Device.Identity.DeviceModel.Equals(Constants.F01))
                    {
                        if (Device.WidgetSetName.Equals(Constants.PSTCurveWidget) || (Device as DeviceUI).WidgetSetName.Equals(Constants.EFSCurveWidget))
                        {
                            if (!string.IsNullOrEmpty(Convert.ToString(dataItem.Value)))
                            {
                                return GetDataSetValue(dataItem.Value, dataItem.Definition);
                            }
                        }
                    }
                }

                if (dataItem.DeviceValue != null)
                {
                    return GetDataSetValue(dataItem.DeviceValue, dataItem.Definition);
                }
                else if (dataItem.Value != null)
                {
                    return GetDataSetValue(dataItem.Value, dataItem.Definition);
                }
            }
            return DBNull.Value;
        }

        /// <summary>
        /// Converts a raw value to its stored form, keyed first by the value text and then by the
        /// definition. Branches that only accumulate (alarm logs, revisions) or cannot convert
        /// return DBNull. The value must not be null, since Equals is called on it.
        /// </summary>
        private object GetDataSetValue(object value, VariableDefinition variableDefinition)
        {
            DateTime date;
            // Alarm states: DependentAlarmItem "Yes" gives 1 for Active and 0 for Inactive or
            // Disable; "No" gives DBNull; any other text names a data item whose boolean value
            // gates the result, 1 only when it is true and the state is Active. A missing or
            // non-boolean gate gives DBNull.
            if (value.Equals(Constants.Active) || value.Equals("Inactive") || value.Equals(Constants.Disable))
            {
                //Convert alarm state to number
                if (!string.IsNullOrEmpty(variableDefinition.DependentAlarmItem))
                {
                    if (variableDefinition.DependentAlarmItem.Equals("Yes"))
                    {
                        return value.Equals(Constants.Active) ? 1 : 0;
                    }
                    else if (variableDefinition.DependentAlarmItem.Equals("No"))
                    {
                        return System.DBNull.Value;
                    }
                    else
                    {
                        var alarmStatus = GetDataItem(variableDefinition.DependentAlarmItem);

                        if (alarmStatus == null || alarmStatus.Value == null)
                        {
                            DPI.Log.Error("SaveDataSetOperation::GetDataSetValue(): data item is null");
                            return DBNull.Value;
                        }

                        bool isParsed;
                        if (bool.TryParse(alarmStatus.Value.ToString(), out isParsed))
                        {
                            return ((isParsed && value.Equals(Constants.Active)) ? 1 : 0);
                        }
                    }
                }
                return System.DBNull.Value;
            }
            else if (value.Equals(Constants.Degraded) || value.Equals(Constants.Good) || value.Equals(Constants.Bad))
            {
                // Health states are stored as numbers: Good 1, Degraded 2, Bad 3.
                if (value.Equals(Constants.Good))
                {
                    return 1;
                }
                else if (value.Equals(Constants.Degraded))
                {
                    return 2;
                }
                else if (value.Equals(Constants.Bad))
                {
                    return 3;
                }
            }
            else if (variableDefinition.Name == Constants.VA_ActuatorModeState || variableDefinition.Name == Constants.VA_XTERS232ActuatorModeState)
            {
                // The mode table follows the link: Modbus on a model other than RTS, or the
                // Bluetooth Modbus connection, use the Modbus table; RS232 or the Bluetooth
                // connection the RS232 table; RTS over its own protocol, its Bluetooth link or
                // Modbus the RTS table; anything else the general table.
                int actModeValue = (Device.Identity.ProtocolType == "Modbus" && Device.Identity.DeviceModel != Constants.RTS) || Device.Identity.ConnectionType == Constants.BLUETOOTHMODBUSCONNECTIONTYPE ? GetModbusActuatorModeValue(value) :
                    ((Device.Identity.ProtocolType == "RS232" || Device.Identity.ConnectionType == Constants.BLUETOOTHCONNECTIONTYPE) ? GetXTERS232ActuatorModeValue(value) :
                    ((Device.Identity.DeviceModel == Constants.RTS) && (Device.Identity.ProtocolType == "RTSACP" || Device.Identity.ConnectionType == Constants.BLUETOOTHRTSACPCONNECTIONTYPE || Device.Identity.ProtocolType == "Modbus") ? GetRTSActuatorModeValue(value) : GetActuatorModeValue(value)));
                return actModeValue;
            }
            else if (variableDefinition.TableColumnName == Constants.ColumnNames.AlarmLogs)
            {
                // Alarm log values are appended as "value-" and the column gets DBNull;
                // UpdateAlaramLogValues writes the text later.
                if (value != DBNull.Value)
                {
                    _AlarmLogs += value != null ? value.ToString() : null;
                    //Append seperator
                    _AlarmLogs += "-";
                }
            }
            else if (variableDefinition.IsRevisionVariable)
            {
                // Revision parts are handed to the accumulators and the column gets DBNull;
                // UpdateFirmwareRevisionValues writes them later.
                GetRevisionParameterValues(value, variableDefinition);
            }
            else if (variableDefinition.Name == Constants.VA_FirmwareDate)
            {
                // The firmware date returns the matching item's own device value; with none found
                // it falls through to DBNull.
                var dataitem = GetDataItem(variableDefinition.Name);
                if (dataitem != null && dataitem.DeviceValue != null)
                {
                    return dataitem.DeviceValue;
                }
            }
            else if (variableDefinition.Name.EndsWith(Constants.Date) && !(Device as DeviceUI).WidgetSetName.Equals(Constants.XTERS232TorqueCurveWidget))
            {
                // Outside the RS232 torque curve view, a date that does not parse with the
                // invariant culture is logged and saved as DBNull.
                if (DateTime.TryParse(Convert.ToString(value), CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                {
                    return value;
                }
                else
                {
                    DPI.Log.Error("SaveDataSetOperation::GetDataSetValue(): Invalid DateTime format for " + variableDefinition.Name);
                }
            }
            else if (variableDefinition.Name.EndsWith(Constants.Date) && (Device as DeviceUI).WidgetSetName.Equals(Constants.XTERS232TorqueCurveWidget))
            {
                // On the RS232 torque curve view an unparsable date becomes today's date as
                // "M/d/yyyy", and _IsValidDate makes the warning appear once per save.
                if (DateTime.TryParse(Convert.ToString(value), CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                {
                    return value;
                }
                else if (!_IsValidDate)
                {
                    _IsValidDate = true;
                    VAMessageBox.Show_OkHelp(Device.ResourceProvider, "res_SaveInvaliddateTimeConfirmMessage", Constants.ResApplicationTitle, MessageIcon.WarningIcon, false);
                }
                return DateTime.Now.ToString("M/d/yyyy");
            }
            else if (variableDefinition.Name.EndsWith(Constants.Time) && (Device as DeviceUI).WidgetSetName.Equals(Constants.XTERS232TorqueCurveWidget))
            {
                if (DateTime.TryParse(Convert.ToString(value), CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                {
                    return value;
                }
                // Unparsable times on that view become the current time as "hh:mm:ss tt".
                return DateTime.Now.ToString("hh:mm:ss tt");
            }
            else
            {
                return value;
            }
            return System.DBNull.Value;
        }

        /// <summary>
        /// Modbus mode numbers: Local 1, Stop 2, Remote 4, Setup 8; any other text gives 0.
        /// </summary>
        private int GetModbusActuatorModeValue(object value)
        {
            int actuatorModeValue = 0;
            switch (value.ToString())
            {
                case "Local":
                    actuatorModeValue = 1;
                    break;
                case "Stop":
                    actuatorModeValue = 2;
                    break;
                case "Remote":
                    actuatorModeValue = 4;
                    break;
                case "Setup":
                    actuatorModeValue = 8;
                    break;
            }
            return actuatorModeValue;
        }

        /// <summary>
        /// RTS mode numbers: Stop 0, Local 1, Remote 2, Error 7; unknown text also gives 0, the
        /// same as Stop.
        /// </summary>
        private int GetRTSActuatorModeValue(object value)
        {
            int actuatorModeValue = 0;
            switch (value.ToString())
            {
                case "Local":
                    actuatorModeValue = 1;
                    break;
                case "Stop":
                    actuatorModeValue = 0;
                    break;
                case "Remote":
                    actuatorModeValue = 2;
                    break;
                case "Error":
                    actuatorModeValue = 7;
                    break;
            }
            return actuatorModeValue;
        }

        /// <summary>
        /// General mode numbers: Local 1, Stop 2, Remote 4, Error 7, Setup 8; unknown text gives 0.
        /// </summary>
        private int GetActuatorModeValue(object value)
        {
            int actuatorModeValue = 0;
            switch (value.ToString())
            {
                case "Local":
                    actuatorModeValue = 1;
                    break;
                case "Stop":
                    actuatorModeValue = 2;
                    break;
                case "Remote":
                    actuatorModeValue = 4;
                    break;
                case "Error":
                    actuatorModeValue = 7;
                    break;
                case "Setup":
                    actuatorModeValue = 8;
                    break;
            }
            return actuatorModeValue;
        }

        /// <summary>
        /// RS232 mode numbers swap Local and Stop against the Modbus table: Local 2, Stop 1, Remote
        /// 4; unknown text gives 0.
        /// </summary>
        private int GetXTERS232ActuatorModeValue(object value)
        {
            int actuatorModeValue = 0;
            switch (value.ToString())
            {
                case "Local":
                    actuatorModeValue = 2;
                    break;
                case "Stop":
                    actuatorModeValue = 1;
                    break;
                case "Remote":
                    actuatorModeValue = 4;
                    break;
            }
            return actuatorModeValue;
        }

        /// <summary>
        /// Adds one value to the revision text for its column. CCM, APD and ACM parts are
        /// concatenated directly; LDM, RDM1 and RDM2 parts are joined with dots, so parts 1, 4, 2
        /// give "1.4.2". DBNull adds an empty part.
        /// </summary>
        private void GetRevisionParameterValues(object value, VariableDefinition variableDefinition)
        {
            switch (variableDefinition.TableColumnName)
            {
                case ColumnNames.CCMRevisionColumn:
                    _CCMRevision += value == DBNull.Value ? string.Empty : value;
                    break;
                case ColumnNames.APDRevisionColumn:
                    _APDRevision += value == DBNull.Value ? string.Empty : value;
                    break;
                case ColumnNames.LDMRevisionColumn:
                    if (!string.IsNullOrEmpty(_LDMRevision))
                    {
                        _LDMRevision = _LDMRevision + "." + (value == DBNull.Value ? string.Empty : value);
                    }
                    else
                    {
                        _LDMRevision = value == DBNull.Value ? string.Empty : Convert.ToString(value);
                    }
                    break;
                case ColumnNames.ACMRevisionColumn:
                    _ACMRevision += value == DBNull.Value ? string.Empty : value;
                    break;
                case ColumnNames.RDM1RevisionColumn:
                    if (!string.IsNullOrEmpty(_RDM1Revision))
                    {
                        _RDM1Revision = _RDM1Revision + "." + (value == DBNull.Value ? string.Empty : value);
                    }
                    else
                    {
                        _RDM1Revision = value == DBNull.Value ? string.Empty : Convert.ToString(value);
                    }
                    break;
                case ColumnNames.RDM2RevisionColumn:
                    if (!string.IsNullOrEmpty(_RDM2Revision))
                    {
                        _RDM2Revision = _RDM2Revision + "." + (value == DBNull.Value ? string.Empty : value);
                    }
                    else
                    {
                        _RDM2Revision = value == DBNull.Value ? string.Empty : Convert.ToString(value);
                    }
                    break;
            }
        }

        /// <summary>
        /// Default value for the current protocol; bool-typed items must parse as a short or DBNull
        /// is returned, and other types return the text unchanged.
        /// </summary>
        private object GetDefaultValue(DataItem dataItem)
        {
            object defaultDataItemValue = DBNull.Value;
            string protocolDefaultValue = GetProtocolDefaultValue(dataItem.Definition.DefaultValue);

            if (dataItem.Definition.DataType.ToLower() == Constants.DataTypes.BoolType)
            {
                short boolValue;
                defaultDataItemValue = short.TryParse(protocolDefaultValue, out boolValue) ? boolValue : defaultDataItemValue;
            }
            else
            {
                defaultDataItemValue = protocolDefaultValue;
            }
            return defaultDataItemValue;
        }

        /// <summary>
        /// A default may list per-protocol values separated by commas. With "a,b,c": Modbus or
        /// Bluetooth protocols take "a", HART takes "b", Fieldbus takes "c" when a third entry
        /// exists. Any other protocol, or an empty chosen entry, gives an empty string; a default
        /// without a comma applies to every protocol.
        /// </summary>
        private string GetProtocolDefaultValue(string defaultValue)
        {
            string protocoldefaultValue = string.Empty;
            //check comma present or not in the default
            if (!defaultValue.Contains(','))
            {
                protocoldefaultValue = defaultValue;
            }
            else
            {
                //split by comma
                string[] defaultValues = defaultValue.Split(',');

                if (defaultValues.Count() == 1)
                {
                    if (!string.IsNullOrEmpty(defaultValues[0]))
                    {
                        protocoldefaultValue = defaultValues[0];
                    }
                }
                else if (defaultValues.Count() > 1)
                {
                    if (Device.Identity.ProtocolType.Contains("Modbus") || Device.Identity.ProtocolType.Contains(Constants.Bluetooth))
                    {
                        if (!string.IsNullOrEmpty(defaultValues[0]))
                        {
                            protocoldefaultValue = defaultValues[0];
                        }
                    }
                    else if (Device.Identity.ProtocolType.Contains("HART"))
                    {
                        if (!string.IsNullOrEmpty(defaultValues[1]))
                        {
                            protocoldefaultValue = defaultValues[1];
                        }
                    }
                    else if (defaultValues.Count() > 2 && Device.Identity.ProtocolType.Contains("Fieldbus"))
                    {
                        if (!string.IsNullOrEmpty(defaultValues[2]))
                        {
                            protocoldefaultValue = defaultValues[2];
                        }
                    }
                }
            }
            return protocoldefaultValue;
        }

        /// <summary>
        /// Dataset type number for the current view; views not listed, such as the EFS curve, max
        /// torque and diagnostics views, give -1.
        /// </summary>
        private int SetDataTypeValue()
        {
            int dataType = -1;

            switch ((Device as DeviceUI).WidgetSetName)
            {
                case Constants.StatusMonitorWidget:
                    dataType = (int)DatasetType.DedicatedStatusMonitor;
                    break;
                case Constants.DetailedSetUpWidget:
                    dataType = (int)DatasetType.DedicatedDetailSetup;
                    break;
                case Constants.FactorySettingWidget:
                    dataType = (int)DatasetType.DedicatedFacotrySetting;
                    break;
                case Constants.TorqueProfileWidget:
                case Constants.PressureProfileWidget:
                case Constants.SelfCalibrationPressureProfileWidget:
                case Constants.TorqueCurveWidget:
                case Constants.XTERS232TorqueCurveWidget:
                case Constants.PSTFSTTorqueProfileWidget:
                case Constants.PSTCurveWidget:
                    dataType = (int)DatasetType.DedicatedProfile;
                    break;
            }

            return dataType;
        }

        /// <summary>
        /// First non-null control with that name across the controllers, in list order; null when
        /// none has it.
        /// </summary>
        private IControl GetControl(string name)
        {
            foreach (WidgetController controller in _Controllers)
            {
                if (controller != null)
                {
                    IControl control = controller.GetControl(name);

                    if (control != null)
                    {
                        return control;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Exact, case-sensitive name match among the bindable items; null when absent.
        /// </summary>
        private DataItem GetDataItem(string name)
        {
            foreach (DataItem dataItem in _BindableCollection)
            {
                if (dataItem.Name.Equals(name))
                {
                    return dataItem;
                }
            }
            return null;
        }

        //Method to save the grapah as PNG image
        private void SaveGraph(DateTime formattedDateTime)
        {
            //Create the directy if not exists
            if (!(Directory.Exists(App.GetAbsoultePath("\\Report Images\\"))))
            {
                // Snapshots go into the Report Images folder, which is created on first use.
                Directory.CreateDirectory(App.GetAbsoultePath("\\Report Images\\"));
            }

            // Picks the chart for the current view: the status monitor uses its live graph and the
            // profile and curve views their static graph, with the archive flag switching to the
            // archived or reference layout. Views not listed, or a missing control, save no image.
            IControl control = null;
            BufferedImage bfImage = null;

            if ((Device as DeviceUI).WidgetSetName == Constants.StatusMonitorWidget)
            {
                control = GetControl(Constants.GraphLayout);
                if (control != null)
                {
                    bfImage = new BufferedImage((control as VAGraphControl).chartView, BufferedImage.ImageFormats.Png);
                }
            }
            // The torque profile view takes a snapshot only for models outside the five-model
            // group, and the PST/FST view always does.
            if (((Device as DeviceUI).WidgetSetName == Constants.TorqueProfileWidget &&
                !Device.Identity.DeviceModel.Equals(Constants.XTE3000) && !Device.Identity.DeviceModel.Equals(Constants.ICON3000) && !Device.Identity.DeviceModel.Equals(Constants.ICON2000) && !Device.Identity.DeviceModel.Equals(Constants.EFS) && !Device.Identity.DeviceModel.Equals(Constants.F01)) ||
                ((Device as DeviceUI).WidgetSetName == Constants.PSTFSTTorqueProfileWidget))
            {
                control = GetControl(_IsArchiveProfileType ? Constants.ArchivedProfileGraphLayout : Constants.TorqueProfileGraphLayout);
                if (control != null)
                {
                    bfImage = new BufferedImage((control as VAStaticGraphControl).chartView, BufferedImage.ImageFormats.Png);
                }
            }
            else if ((Device as DeviceUI).WidgetSetName == Constants.TorqueCurveWidget)
            {
                control = GetControl(_IsArchiveProfileType ? Constants.ArchivedProfileGraphLayout : Constants.TorqueCurveGraphLayout);
                if (control != null)
                {
                    bfImage = new BufferedImage((control as VAStaticGraphControl).chartView, BufferedImage.ImageFormats.Png);
                }
            }
            else if ((Device as DeviceUI).WidgetSetName == Constants.XTERS232TorqueCurveWidget)
            {
                control = GetControl(_IsArchiveProfileType ? Constants.ReferenceCurveGraphLayout : Constants.XTERS232TorqueCurveGraphLayout);
                if (control != null)
                {
                    bfImage = new BufferedImage((control as VAStaticGraphControl).chartView, BufferedImage.ImageFormats.Png);
                }
            }
            else if ((Device as DeviceUI).WidgetSetName == Constants.PSTCurveWidget)
            {
                control = GetControl(_IsArchiveProfileType ? Constants.PSTCurveReferenceGraphLayout : Constants.PSTCurveGraphLayout);
                if (control != null)
                {
                    bfImage = new BufferedImage((control as VAStaticGraphControl).chartView, BufferedImage.ImageFormats.Png);
                }
            }
            else if ((Device as DeviceUI).WidgetSetName == Constants.EFSCurveWidget)
            {
                control = GetControl(_IsArchiveProfileType ? Constants.EFSCurveReferenceGraphLayout : Constants.EFSCurveGraphLayout);
                if (control != null)
                {
                    bfImage = new BufferedImage((control as VAStaticGraphControl).chartView, BufferedImage.ImageFormats.Png);
                }
            }
            else if ((Device as DeviceUI).WidgetSetName == Constants.MaxTorqueProfileWidget)
            {
                control = GetControl(Constants.MaxTorqueProfileGraphLayout);
                if (control != null)
                {
                    bfImage = new BufferedImage((control as VAStaticGraphControl).chartView, BufferedImage.ImageFormats.Png);
                }
            }
            else if ((Device as DeviceUI).WidgetSetName == Constants.PressureProfileWidget)
            {
                control = GetControl(_IsArchiveProfileType ? Constants.ArchivedProfileGraphLayout : Constants.PressureProfileGraphLayout);
                if (control != null)
                {
                    bfImage = new BufferedImage((control as VAStaticGraphControl).chartView, BufferedImage.ImageFormats.Png);
                }
            }
            else if ((Device as DeviceUI).WidgetSetName == Constants.SelfCalibrationPressureProfileWidget)
            {
                control = GetControl(_IsArchiveProfileType ? Constants.ArchivedProfileGraphLayout : Constants.SelfCalibrationProfileGraphLayout);
                if (control != null)
                {
                    bfImage = new BufferedImage((control as VAStaticGraphControl).chartView, BufferedImage.ImageFormats.Png);
                }
            }
            if (bfImage != null)
            {
                bfImage.Render();
                // The file name is the dataset timestamp as "dd MMM yyyy HH:mm:ss" with colons,
                // which Windows file names cannot contain, replaced by underscores, plus ".Png",
                // so the image matches its dataset to the second.
                string snapshotImagePath = string.Format("{0:dd MMM yyyy HH:mm:ss}", Convert.ToDateTime(formattedDateTime));
                snapshotImagePath = snapshotImagePath.Replace(':', '_');
                snapshotImagePath = snapshotImagePath + ".Png";
                bfImage.SaveImage(App.Path + "\\Report Images\\" + snapshotImagePath);
                GC.Collect();
            }
        }

        /// <summary>
        /// Cancels the worker if it is still busy, unhooks and disposes it, closes and disposes the
        /// progress window, and clears the controller, trend and item collections. The database
        /// reference is dropped but the database itself is not disposed here.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (_WorkerThread != null)
                {
                    if (_WorkerThread.IsBusy)
                    {
                        _WorkerThread.CancelAsync();
                    }

                    _WorkerThread.DoWork -= OnSaveDataset;
                    _WorkerThread.RunWorkerCompleted -= OnSaveDatasetCompleted;

                    _WorkerThread.Dispose();
                    _WorkerThread = null;
                }

                if (_ProgressWindow != null)
                {
                    _ProgressWindow.CloseWindow();
                    _ProgressWindow.Dispose();
                    _ProgressWindow = null;
                }

                if (_Controllers != null)
                {
                    _Controllers.Clear();
                    _Controllers = null;
                }
                if(_TableDictionary != null)
                {
                    _TableDictionary.Clear();
                    _TableDictionary = null;
                }
                if (_BindableCollection != null)
                {
                    _BindableCollection.Clear();
                    _BindableCollection = null;
                }
                _Database = null;
            }
        }
        #endregion
    }
}
