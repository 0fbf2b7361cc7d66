/*
 * Builds printable reports from stored device datasets for one or more tags and renders them
 * through a ReportViewer local report. Initialize picks the mode: passing a custom collection
 * selects a custom report, otherwise a standard one. It then runs LoadReport either on a
 * BackgroundWorker behind a modal progress dialog or directly on the caller's thread. LoadReport
 * resolves each tag's connection properties from the database, sets up the device and template
 * paths, and hands the tag's report list to GenerateReportForTag, which loads every dataset into a
 * freshly created widget and gathers the tables named by GetWidgetTables. Standard reports bind
 * those tables straight away, while custom ones keep them until LoadReport renders a single report
 * after all tags. Two shared flags are checked between steps: one pauses the work and the other
 * ends it with a Cancelled status.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Threading;
using Microsoft.Reporting.WinForms;
using System.Windows.Threading;
using System.ComponentModel;
using DPI.Common;
using DPI.Configuration;
using DPI.Device;
using DPI.FF;
using DPI.Graphics.Controls.UI;
using DPI.Graphics.Data;
using DPI.HART;
using DPI.Hart;
using DPI.Localization;
using DPI.Mathematics;
using DPI.Network;
using DPI.RTSACP;
using DPI.UI;
using DPI.Variable;
using DPI.XTERS232;
using Microsoft.Practices.Composite.Events;
using PRINENOR.Database;
using PRINENOR.Licensing;
using PRINENOR.Protocols.ASME;
using DPI.DTMCore;
using DPI.Modbus;
using DPI.Communication;

#endregion

namespace PRINENOR.Controls.Reports
{
    public partial class CurrentDataSetViewModel : BaseViewModel
    {
        #region Fields

        #region Private Member Variables

        /// <summary>
        /// When set, the loops in LoadReport and GenerateReportForTag return the Cancelled status
        /// at their next check instead of continuing with the remaining tags or datasets.
        /// </summary>
        private bool _IsCancelled;
        /// <summary>
        /// While set, the work loops sleep in 20 ms steps and carry on once it is cleared, so it
        /// pauses the run without ending it.
        /// </summary>
        private bool _IsCancelClicked;
        private DeviceUI _Device;
        private ProgressView _ProgressView;
        private ReportViewer _ReportViewer;
        private BackgroundWorker _ProgressWorker;
        private List<IWidgetController> _Controllers;
        /// <summary>
        /// Maps a table name to its rows for the dataset being processed. GenerateReportForTag
        /// replaces it with a new dictionary for each dataset, so rows never carry over from one
        /// dataset to the next.
        /// </summary>
        private Dictionary<string, List<CurrentDatasetData>> _DatasetValueDictionary;
        private bool _IsCustomReport;
        /// <summary>
        /// For custom reports, maps a dataset ID, or the tag name for a tag header entry, to that
        /// dataset's table dictionary. Only the first dictionary seen for a key is kept, so a
        /// repeated dataset ID does not overwrite earlier data.
        /// </summary>
        private Dictionary<string, Dictionary<string, List<CurrentDatasetData>>> _DataSetDataSourceCollection;
        /// <summary>
        /// Custom report rows collected across every tag in processing order. LoadReport reorders
        /// them to follow the custom collection before binding them as the "DataSetList" source.
        /// </summary>
        private List<CustomReportData> _DataSetList;
        private ObservableCollection<DataSetValue> _CustomReportCollection;
        private List<string> _WidgetList;

        #endregion

        /// <summary>
        /// Module revision and date fields. GenerateReportForTag clears the LDM and RDM ones before
        /// each report entry, so values from one entry do not show up in the next.
        /// </summary>
        private string _CCMRevision = string.Empty;
        private string _APDRevision = string.Empty;
        private string _LDMRevision = string.Empty;
        private string _EHOVarient = string.Empty;
        private string _ACMRevision = string.Empty;
        private string _RDM1Revision = string.Empty;
        private string _RDM2Revision = string.Empty;
        private string _DisablePorts = string.Empty;
        private string _DeviceRevision = string.Empty;
        /// <summary>
        /// The standard report paths are built from a pattern with a {0} language slot that
        /// LoadReport fills, e.g. "\\ReportTemplates\\MainReport\\Report_en-US.rdlc".
        /// </summary>
        private string _reportFilePath = string.Empty;
        private string _reportFileTemplatePath = string.Empty;
        private string _customreportFilePath = string.Empty;
        private string _subreportFilePath = string.Empty;
        private string _CCMDate = string.Empty;
        private string _APDDate = string.Empty;
        private string _LDMDate = string.Empty;
        private string _ACMDate = string.Empty;
        private string _RDM1Date = string.Empty;
        private string _RDM2Date = string.Empty;
        private string _FirmwareDate = string.Empty;
        /// <summary>
        /// Status string handed back by Initialize. On the background path it receives LoadReport's
        /// comma-separated result.
        /// </summary>
        private string _Result = string.Empty;
        private bool isFWInfoAlreadyLoaded;

        #endregion

        #region #CTor

        /// <summary>
        /// The ReportViewer is created once here and reused for every tag and dataset in the run,
        /// so data sources are added to the same LocalReport throughout.
        /// </summary>
        public CurrentDataSetViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider) : base(unityContainer, eventAggregator, resourceProvider)
        {
            _ReportViewer = new ReportViewer();
            _DatasetValueDictionary = new Dictionary<string, List<CurrentDatasetData>>();
            _DataSetDataSourceCollection = new Dictionary<string, Dictionary<string, List<CurrentDatasetData>>>();
            _DataSetList = new List<CustomReportData>();
            _WidgetList = new List<string>() { "StatusMonitorWidget", "DetailedSetUpWidget", "TorqueProfileWidget", "MaxTorqueProfileWidget", "TorqueCurveWidget", "XTERS232TorqueCurveWidget",
                                                "PSTCurveWidget", "PSTFSTTorqueProfileWidget", "PressureProfileWidget", "SelfCalibrationPressureProfileWidget", "FactorySettingWidget" };
        }

        #endregion

        #region #Methods

        #region #Public Methods

        /// <summary>
        /// Returns a status string. A null configuration or an empty tag collection gives the
        /// Failed status before any worker, dialog or device is created. The mode and the device
        /// chosen here are read by every later step.
        /// </summary>
        public string Initialize(DeviceUI device, PrintConfigData printConfigData, ObservableCollection<DataSetValue> customReportCollection = null)
        {
            _IsCustomReport = customReportCollection != null;
            _Device = device;
            _CustomReportCollection = customReportCollection;
            if (_IsCustomReport)
            {
                // Custom templates come in two languages. Any default language other than "zh-CHS"
                // falls back to "en-US", so "de-DE", for example, gives CustomReport_en-US.rdlc
                // and SubReport_en-US.rdlc.
                _customreportFilePath = string.Format("\\ReportTemplates\\CustomReports\\CustomReport_{0}.rdlc", (Preference.LanguageSetting.DefaultLanguage.Equals("zh-CHS") ? "zh-CHS" : "en-US"));
                _subreportFilePath = string.Format("\\ReportTemplates\\CustomReports\\SubReport_{0}.rdlc", (Preference.LanguageSetting.DefaultLanguage.Equals("zh-CHS") ? "zh-CHS" : "en-US"));
            }
            if (printConfigData == null || printConfigData.TagViewCollection.Count <= 0)
            {
                DPI.Log.Info("PrintConfigData values are not available");
                return TaskStatus.Failed.ToString();
            }
            if (!printConfigData.IsBackgroundTask)
            {
                // Interactive path. The worker gets printConfigData as its argument and runs on a
                // pool thread, while ShowDialog blocks this thread until the progress dialog
                // closes. The return below therefore happens only after the dialog is gone.
                _ProgressWorker = new BackgroundWorker() { WorkerSupportsCancellation = true };
                _ProgressWorker.WorkerReportsProgress = true;
                _ProgressWorker.DoWork += new DoWorkEventHandler(OnProgressDoWork);
                _ProgressWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnProgressWorkCompleted);
                _ProgressWorker.RunWorkerAsync(printConfigData);

                _ProgressView = new ProgressView(UnityContainer, EventAggregator, ResourceProvider);
                // The Cancel button is wired before ShowDialog, because ShowDialog does not return
                // until the dialog is closed.
                _ProgressView.btnCancel.Click += new RoutedEventHandler(OnCancelClick);
                _ProgressView.ViewModel = new ProgressViewModel();
                _ProgressView.ShowDialog();
            }
            else
            {
                // Background path: the report is built synchronously on the caller's thread with
                // no progress dialog, and its result becomes the return value.
                _Result = LoadReport(printConfigData);
            }
            return _Result;
        }

        #endregion

        #region #Private Methods

        /// <summary>
        /// Processes every tag key and returns one status per tag, each followed by ", ", plus a
        /// final status for custom reports. For example, if the first of two tags has a blank key
        /// and the second yields X, the result is "FailedSavingReports, X, ". A failing tag is
        /// recorded and the loop moves on to the next tag.
        /// </summary>
        private string LoadReport(PrintConfigData printConfigData)
        {
            UpdateProgressValue(1);
            string result = string.Empty;
            foreach (var tagKey in printConfigData.TagViewCollection.Keys)
            {
                // A blank or whitespace-only key counts as a failure, and the next tag is tried.
                if (string.IsNullOrEmpty(tagKey.Trim()))
                {
                    result += TaskStatus.FailedSavingReports.ToString() + ", ";
                    continue;
                }
                NamedProperties properties = GetConnectionProperties(tagKey.Trim());
                if (properties == null)
                {
                    result += TaskStatus.FailedSavingReports.ToString() + ", ";
                    DPI.Log.Info(string.Format("ConnectionProperty is not available for tag {0}", tagKey));
                    continue;
                }
                // The label comes from the first entry of the first tag's list, so the progress
                // text shows the same label for every tag.
                string reportLabel = printConfigData.TagViewCollection.Values.First().First().Label;
                // The file extension depends on the exact FileType text. Only "PDF Document
                // (*.pdf)" gives ".pdf"; any other value gives ".doc".
                UpdateProgressInfo(printConfigData.FileName + (printConfigData.FileType == "PDF Document (*.pdf)" ? ".pdf" : ".doc"), ResourceProvider.GetString("res_Adding") + " " + reportLabel + "...");
                // Pauses here while the pause flag is set, before any device work for this tag
                // begins.
                while (_IsCancelClicked)
                {
                    System.Threading.Thread.Sleep(20);
                }
                // A device passed to Initialize is reused for standard reports. Custom reports,
                // and runs without a device, set up a new one for each tag from the database
                // properties.
                if (_Device == null || _IsCustomReport)
                {
                    _Device = SetupDevice(properties) as DeviceUI;
                    if (_Device != null)
                    {
                        _Device.IsDataBaseNodeSelected = true;
                    }
                }
                // Cancellation is checked after device setup, so a cancel during setup ends the
                // run before any report work for this tag.
                if (_IsCancelled)
                {
                    return TaskStatus.Cancelled.ToString();
                }
                if (_Device != null)
                {
                    if (!_IsCustomReport)
                    {
                        // A device-specific template folder takes precedence over the default
                        // MainReport folder. Either pattern keeps the {0} slot that the two lines
                        // below fill with the language.
                        if (_Device != null && !string.IsNullOrEmpty(_Device.ReportTemplateFilePath))
                        {
                            _reportFilePath = _Device.ReportTemplateFilePath + "Report_{0}.rdlc";
                            _reportFileTemplatePath = _Device.ReportTemplateFilePath + "ReportTemplate_{0}.txt";
                        }
                        else
                        {
                            _reportFilePath = "\\ReportTemplates\\MainReport\\Report_{0}.rdlc";
                            _reportFileTemplatePath = "\\ReportTemplates\\MainReport\\ReportTemplate_{0}.txt";
                        }
                        _reportFilePath = string.Format(_reportFilePath, (Preference.LanguageSetting.DefaultLanguage.Equals("zh-CHS") ? "zh-CHS" : "en-US"));
                        _reportFileTemplatePath = string.Format(_reportFileTemplatePath, (Preference.LanguageSetting.DefaultLanguage.Equals("zh-CHS") ? "zh-CHS" : "en-US"));
                    }
                    // Each tag gets an equal share of a 100-point progress range through integer
                    // division. For example, 3 tags give 33 each, and more than 100 tags give 0,
                    // which GenerateReportForTag raises to 1.
                    result += GenerateReportForTag(tagKey.Trim(), printConfigData, printConfigData.TagViewCollection[tagKey], 100 / printConfigData.TagViewCollection.Keys.Count()) + ", ";
                    // Called once for each processed tag, after its report entries are handled.
                    DisconnectAndDisposeDevice();
                }
                else
                {
                    // A failed device setup is recorded as FailedSavingReports for the tag.
                    result += TaskStatus.FailedSavingReports.ToString() + ", ";
                    DPI.Log.Info(string.Format("Device is null for tag {0}", tagKey));
                    continue;
                }
            }

            // After all tags, custom mode renders one report from the rows collected across every
            // tag.
            if (_IsCustomReport)
            {
                // Without a custom collection there is nothing to order, so only the per-tag
                // results are returned.
                if (_CustomReportCollection == null)
                {
                    return result;
                }
                // Sorting the Custom Report dataset in the order of the custom report collection
                List<CustomReportData> sortedCollection = new List<CustomReportData>();
                // Entries are matched by DisplayValue, or by ActualValue when DisplayValue is
                // "N/A". Collection items without a matching collected dataset are dropped, and
                // the result follows the collection's order rather than the order in which tags
                // were processed.
                foreach (DataSetValue dataSet in _CustomReportCollection)
                {
                    var temData = _DataSetList.Where(ds => ds.DatasetID.Equals(dataSet.DisplayValue == "N/A" ? dataSet.ActualValue : dataSet.DisplayValue)).FirstOrDefault();
                    if (temData != null)
                    {
                        CustomReportData customData = _DataSetList.Where(ds => ds.DatasetID.Equals(dataSet.DisplayValue == "N/A" ? dataSet.ActualValue : dataSet.DisplayValue)).First();
                        sortedCollection.Add(customData);
                    };
                }
                _ReportViewer.LocalReport.DataSources.Add(new ReportDataSource("DataSetList", sortedCollection));
                string datasetResult = Convert.ToString(GenerateReportForDataset(printConfigData, _customreportFilePath));
                // Releases the local report's sandbox application domain after rendering, as is
                // also done after each standard tag report.
                _ReportViewer.LocalReport.ReleaseSandboxAppDomain();
                // GenerateReportForDataset's result is converted to a string and compared with
                // "False". The status is appended to the per-tag results.
                result += datasetResult.Equals(false.ToString()) ? TaskStatus.Failed.ToString() : TaskStatus.Successful.ToString();
            }
            // Runs once after the tag loop finishes. The Cancelled return inside the loop does not
            // reach it.
            DeleteSavedImages();
            return result;
        }

        /// <summary>
        /// Returns the connection properties.
        /// </summary>
        private NamedProperties GetConnectionProperties(string tag)
        {
            // Builds a DeviceIdentity from the columns of the tag's database row. A DBNull TagKey
            // returns null, which LoadReport records as a failed tag. ProtocolType is stored as a
            // number and converted through its string form to a byte.
            DataRow row = Database.GetRow("Tag", "Tag", tag, "");
            if (row["TagKey"] == DBNull.Value)
            {
                return null;
            }
            DeviceIdentity identity = new DeviceIdentity();
            identity.ProtocolType = GetProtocolType(Convert.ToByte(row["ProtocolType"].ToString()));
            identity.UserName = row["Creator"].ToString();
            identity.DeviceModel = GetActuatorModel(row["ActuatorModel"].ToString());
            // A missing polling address or device revision becomes -1.
            identity.Address = row["ActuatorPollingAddress"] != DBNull.Value ? Convert.ToInt32(row["ActuatorPollingAddress"]) : -1;
            identity.DeviceTag = row["Tag"].ToString();
            identity.SoftwareRevision = row["DeviceRevision"] != DBNull.Value ? Convert.ToInt32(row["DeviceRevision"]) : -1;
            // For M2CP, the device code comes from the stored revision. Values of 361 and above
            // map to 361, exactly 354 or 352 keep their value, and any other number or an
            // unparsable value gives 300. For example, revision 355 gives 300 and 400 gives 361.
            if (identity.DeviceModel.Equals("M2CP"))
            {
                int rev;
                if (int.TryParse(Convert.ToString(row["DeviceRevision"]), out rev))
                {
                    if (rev >= 361)
                    {
                        identity.DeviceCode = 361;
                    }
                    else if (rev == 354)
                    {
                        identity.DeviceCode = 354;
                    }
                    else if(rev == 352)
                    {
                        identity.DeviceCode = 352;
                    }
                    else
                    {
                        identity.DeviceCode = 300;
                    }
                }
                else
                {
                    identity.DeviceCode = 300;
                }
            }
            else
            {
                // Every other model derives its code from the model name alone.
                identity.DeviceCode = GetDeviceCode(identity.DeviceModel);
            }
            // The connection type is derived from the protocol type through its protocol mode, so
            // ProtocolType must be set first.
            identity.ConnectionType = GetConnectionType(GetProtocolMode(identity.ProtocolType));
            if (identity.DeviceModel.Equals("EHO"))
            {
                // Only EHO devices read the parameter set version column.
                identity.ParameterSetVersion = row["ParameterSetVersion"].ToString();
            }
            return new NamedProperties(identity);
        }

        /// <summary>
        /// Generates report for a tag based on the reports selected.
        /// </summary>
        private string GenerateReportForTag(string tagName, PrintConfigData printConfigData, List<ReportData> reportDataCollection, int incrementalValue)
        {
            // Walks each report entry for the tag and each comma-separated dataset ID within it.
            // Each dataset is loaded into a widget and its tables are collected. Standard reports
            // render one document for the whole tag at the end; custom reports only collect rows
            // for LoadReport. Returns Cancelled as soon as a cancel is seen.
            string tagResult = string.Empty;
            int reportsToSkip = 0;

            // Guards against a zero share. For example, 150 tags give 100 / 150 = 0, which becomes
            // 1 here.
            if (incrementalValue == 0)
            {
                incrementalValue = 1;
            }
            foreach (var reportData in reportDataCollection)
            {
                _LDMRevision = _RDM1Revision = _RDM2Revision = _LDMDate = _RDM1Date = _RDM2Date = string.Empty;
                // Standard reports skip tag header entries at this point.
                if (reportData.WidgetName == "TagHeader" && !_IsCustomReport)
                {
                    continue;
                }

                if (_ReportViewer == null)
                {
                    return tagResult;
                }

                // An entry with no dataset ID, or whose widget the device configuration does not
                // define, gets empty, hidden tables instead of data. It is skipped unless every
                // entry so far has been skipped and this is the last one. For example, with three
                // such entries the first two continue and the third goes on to the dataset loop.
                if (string.IsNullOrEmpty(reportData.DatasetID) || _Device.DeviceConfiguration.GetWidgetDefinition(reportData.WidgetName) == null)
                {
                    LoadDummyData(GetWidgetTables(reportData.WidgetName));
                    HideTableVisibility(reportData.WidgetName, _IsCustomReport ? _customreportFilePath : _reportFilePath);
                    reportsToSkip++;
                    if (reportsToSkip != reportDataCollection.Count())
                    {
                        continue;
                    }
                }
                // One pass is made for each ID, e.g. "12,15" gives passes for "12" and "15".
                string[] datasetIDString = reportData.DatasetID.Split(',');

                for (int i = 0; i < datasetIDString.Length; i++)
                {
                    #region Init Data for each Dataset

                    string dataSetID = datasetIDString[i];
                    CustomReportData customReportData = null;
                    // In custom mode, each widget flag is "false" only for the entry's own widget
                    // and "True" for all others. For "TorqueCurveWidget", for example, only
                    // TorqueCurve is "false". HeaderTemplate works the other way round and is
                    // "false" only for tag header entries, whose DatasetID is the tag name.
                    if (_IsCustomReport)
                    {
                        customReportData = new CustomReportData();
                        customReportData.DatasetID = reportData.WidgetName == "TagHeader" ? tagName : dataSetID;
                        customReportData.WidgetName = reportData.WidgetName;
                        customReportData.Label = reportData.Label;
                        customReportData.StatusMonitor = !reportData.WidgetName.Equals("StatusMonitorWidget") ? "True" : "false";
                        customReportData.DetailedSetup = !reportData.WidgetName.Equals("DetailedSetUpWidget") ? "True" : "false";
                        customReportData.FactorySetting = !reportData.WidgetName.Equals("FactorySettingWidget") ? "True" : "false";
                        customReportData.TorqueProfile = !reportData.WidgetName.Equals("TorqueProfileWidget") ? "True" : "false";
                        customReportData.MaxTorqueProfile = !reportData.WidgetName.Equals("MaxTorqueProfileWidget") ? "True" : "false";
                        customReportData.PSTFSTTorqueProfile = !reportData.WidgetName.Equals("PSTFSTTorqueProfileWidget") ? "True" : "false";
                        customReportData.TorqueCurve = !reportData.WidgetName.Equals("TorqueCurveWidget") ? "True" : "false";
                        customReportData.XTERS232TorqueCurve = !reportData.WidgetName.Equals("XTERS232TorqueCurveWidget") ? "True" : "false";
                        customReportData.PSTCurve = !reportData.WidgetName.Equals("PSTCurveWidget") ? "True" : "false";
                        customReportData.EFSCurve = !reportData.WidgetName.Equals("EFSCurveWidget") ? "True" : "false";
                        customReportData.PressureProfile = !reportData.WidgetName.Equals("PressureProfileWidget") ? "True" : "false";
                        customReportData.SelfCalibration = !reportData.WidgetName.Equals("SelfCalibrationPressureProfileWidget") ? "True" : "false";
                        customReportData.HeaderTemplate = reportData.WidgetName == "TagHeader" ? "false" : "True";
                    }

                    UpdateProgressInfo(string.Empty, _Device.ResourceProvider.GetString("res_Adding") + " " + reportData.Label + "...");
                    while (_IsCancelClicked)
                    {
                        System.Threading.Thread.Sleep(20);
                    }
                    #endregion

                    if("TagHeader" == reportData.WidgetName && !_IsCustomReport)
                    {
                        printConfigData.IsTagHeaderRequired = true;
                        continue;
                    }

                    // The widget is rebuilt when the entry's widget differs from the one currently
                    // set on the device, and every time in custom mode. An empty ID, such as the
                    // second part of "12,", loads nothing.
                    if (reportData.WidgetName != "TagHeader" && (!_Device.WidgetSetName.Equals(reportData.WidgetName) || _IsCustomReport))
                    {
                        if (!string.IsNullOrEmpty(dataSetID))
                        {
                            // Runs synchronously on the application dispatcher. The steps keep
                            // this order: the new widget becomes the Controller, and
                            // LoadDataSetOperation with the dataset ID is executed on that
                            // controller before the graph is saved.
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                                                            new Action(() =>
                                            {
                                                _Device.IsBackgroundTask = printConfigData.IsBackgroundTask;
                                                _Device.WidgetSetName = reportData.WidgetName;
                                                _Device.ClearVariableCollection();
                                                _Device.ControlFactory.CreateWidget(UnityContainer, _Device, null, _Device.DeviceConfiguration.GetWidgetDefinition(reportData.WidgetName));
                                                _Device.Controller = _Device.GetWidget(reportData.WidgetName);
                                                _Device.Controller.ExecuteOperation(new ControlDefinition() { Name = "LoadDataSetOperation", Value = dataSetID, DefaultValue = "1" });
                                                SaveGraph(dataSetID, _Device);
                                            }));
                        }
                    }

                    if (_IsCancelled)
                    {
                        return TaskStatus.Cancelled.ToString();
                    }

                    #region Fetch DataSet Collection

                    // Entries other than the tag header need at least one controller. Without one,
                    // the dataset is logged as unavailable and skipped.
                    _Controllers = _Device.GetControllers(string.Empty, true);
                    if (reportData.WidgetName != "TagHeader" && (_Controllers == null || _Controllers.Count <= 0))
                    {
                        DPI.Log.Info(string.Format("{0} dataset is not available for tag {1}", reportData, tagName));
                        continue;
                    }

                    #endregion

                    // The result can be null for widget names that GetWidgetTables does not cover.
                    string[] tableCollection = LoadDataToTables(reportData, printConfigData);

                    // Header information is loaded only when the print configuration asks for a
                    // tag header.
                    if (printConfigData.IsTagHeaderRequired)
                    {
                        LoadHeaderInformation(tagName, reportData.WidgetName, dataSetID, _reportFileTemplatePath, _IsCustomReport ? _customreportFilePath : _reportFilePath, printConfigData.IsQuickReport, customReportData);
                    }
                    // A fresh dictionary for each dataset, so a custom entry stored below keeps
                    // its own tables rather than sharing one that is later refilled.
                    _DatasetValueDictionary = new Dictionary<string, List<CurrentDatasetData>>();
                    if (!string.IsNullOrEmpty(reportData.DatasetID) && reportData.WidgetName != "TagHeader")
                    {
                        // The progress step is the tag's share divided by the entry count. For
                        // example, 33 with 4 entries gives 8, and 1 with 4 entries gives 0.
                        UpdateDatasetDictionary(tagName, reportData.WidgetName, dataSetID, incrementalValue / reportDataCollection.Count(), customReportData);
                    }
                    UpdateDatasetDictionaryWithKeys(tableCollection);
                    // The widget is removed once its data has been captured, before the next
                    // dataset creates another.
                    _Device.RemoveWidget(reportData.WidgetName);

                    // Generate report for each dataset if it's a **standard Report**
                    if (!_IsCustomReport && _DatasetValueDictionary != null)
                    {
                        foreach (string key in _DatasetValueDictionary.Keys)
                        {
                            // Skipping keys that contain a comma
                            if (key.Contains(','))
                            {
                                continue;
                            }
                            while (_IsCancelClicked)
                            {
                                System.Threading.Thread.Sleep(20);
                            }
                            if (_IsCancelled)
                            {
                                return TaskStatus.Cancelled.ToString();
                            }
                            // Every key that passes the checks above becomes a data source named
                            // after its table. All of them accumulate on the shared LocalReport
                            // until the tag's single render below.
                            List<CurrentDatasetData> dataSetList = _DatasetValueDictionary[key];
                            if (dataSetList != null)
                            {
                                _ReportViewer.LocalReport.DataSources.Add(new ReportDataSource(key, dataSetList));
                            }
                        }
                        continue;
                    }
                    // Adding dataset for custom reports
                    if (_DataSetList != null)
                    {
                        // Custom entries are appended in processing order. Tag header entries also
                        // get a "Monitor" table holding one empty row.
                        _DataSetList.Add(customReportData);
                        if (customReportData.WidgetName == "TagHeader")
                        {
                            _DatasetValueDictionary.Add("Monitor", new List<CurrentDatasetData>() { new CurrentDatasetData() });
                        }
                        // Tag header data is keyed by the tag name and dataset data by its ID,
                        // matching the DatasetID set on customReportData.
                        string key = reportData.WidgetName == "TagHeader" ? tagName : dataSetID;
                        if (!_DataSetDataSourceCollection.ContainsKey(key))
                        {
                            _DataSetDataSourceCollection.Add(key, _DatasetValueDictionary);
                        }
                    }
                }
            }
            // Generate report for each report template if it's a standalone Report
            if (!_IsCustomReport && _ReportViewer != null)
            {
                // Standard mode renders every source added for this tag in one call. A "False"
                // result maps to FailedSavingReports and anything else to Successful, and the
                // trailing comma is trimmed, giving e.g. "Successful".
                string reportResult = Convert.ToString(GenerateReportForDataset(printConfigData, _reportFilePath));
                _ReportViewer.LocalReport.ReleaseSandboxAppDomain();
                tagResult = tagResult + (reportResult.Equals(false.ToString()) ? TaskStatus.FailedSavingReports.ToString() : TaskStatus.Successful.ToString()) + ",";
                tagResult = tagResult.Trim(',');
            }
            return ReturnResult(tagResult);
        }

        /// <summary>
        /// Loads the data to the tables.
        /// </summary>
        private string[] LoadDataToTables(ReportData reportData, PrintConfigData printConfigData)
        {
            // Returns the table names for the entry's widget. In a full report, every other listed
            // widget also gets empty data sources and hidden tables; quick reports handle only the
            // entry's own widget. In full mode, a widget name missing from the list leaves the
            // result null.
            string[] tableCollection = null;

            if (!printConfigData.IsQuickReport)
            {
                foreach (string widget in new List<string>() { "StatusMonitorWidget", "DetailedSetUpWidget", "TorqueProfileWidget", "MaxTorqueProfileWidget", "PSTFSTTorqueProfileWidget",
                                                                "TorqueCurveWidget", "XTERS232TorqueCurveWidget", "PSTCurveWidget", "EFSCurveWidget", "PressureProfileWidget",
                                                                "SelfCalibrationPressureProfileWidget", "FactorySettingWidget" })
                {
                    if (reportData.WidgetName == widget)
                    {
                        tableCollection = GetWidgetTables(reportData.WidgetName);
                    }
                    else
                    {
                        LoadDummyData(GetWidgetTables(widget));
                        HideTableVisibility(widget, _IsCustomReport ? _customreportFilePath : _reportFilePath);
                    }
                }
            }
            else
            {
                tableCollection = GetWidgetTables(reportData.WidgetName);
            }
            return tableCollection;
        }

        /// <summary>
        /// Loads the dummy data.
        /// </summary>
        private void LoadDummyData(string[] tableCollection)
        {
            // Adds an empty data source under each table name. Custom reports add nothing here,
            // since their data is collected in _DataSetDataSourceCollection instead.
            if (_IsCustomReport)
            {
                return;
            }
            foreach (string table in tableCollection)
            {
                _ReportViewer.LocalReport.DataSources.Add(new ReportDataSource(table, new List<CurrentDatasetData>() { }));
            }
        }

        /// <summary>
        /// Gets the table names based on widget name.
        /// </summary>
        private string[] GetWidgetTables(string widgetName)
        {
            // Maps a widget name to the report dataset names its data fills. Names not matched by
            // any case, including "TagHeader", return null.
            string[] tableCollection = null;
            switch (widgetName)
            {
                case "StatusMonitorWidget":
                    tableCollection = new string[] { "Monitor", "MonitorExpander", "Alarms", "FailedAlarms", "MaintenanceAlarms", "OffSpecAlarms", "FunctionCheckAlarms", "AlertPoint", "IODiscreteInput", "IOAnalogInput", 
                                                    "IOAnalogOutput", "IOESDInhibits", "ESDInhibits", "IOESDOverride", "RTSWarnings", "Device", "DeviceTabLayoutHart", "Menu_FirmwareDetails", "OperationalLog", "AlarmLog", "FirmwareDetails",
                                                    "IORelays", "IOESDParameter", "CurrentUserLevel", "RTSActuatorStatus", "PVSTStatus", "BackupStatus", "Logs", "Warnings", "OtherInformationLayout", "PowerParameter", "MotorAndPowerSupply", "OptionMask",
                                                    "Menu_StandardBinaryInputs", "Menu_ExtendedBinaryInputs", "Menu_VirtualBinaryInputs", "Menu_StandardBinaryOutputs", "Menu_RelayOutputs", "SMFailSafeParameter", "Menu_AnalogInputs", "Menu_AnalogOutputs",
                                                     "XTE3000IODiscreteInput", "XTE3000IORelays", "IOMonitorRelay", "GeneralLog", "RecentLog", "WarningLog", "Menu_DiscreteOutput", "Menu_DiscreteInput", "HartInterfaceStatus",
                                                     "ActuatorStatus", "ModbusInterfaceStatus", "OtherInformationLayoutModbus", "PSTParameter" };
                    break;
                case "DetailedSetUpWidget":
                    tableCollection = new string[] {"Control", "LimitSwitchA", "LimitSwitchB", "Modulation","Bluetooth", "PSTParameterDS", "FFPSTParameter", "MaxTorqueParameters", "FSTParameterDS", "Maintenance", "DiscreteInput", 
                                                    "Relays", "AnalogInput", "AnalogOutput", "LostAnalog", "OpenSpeedControl", "InputOutput", "BinaryInput", "BinaryOutput", "PIDController", "PIDControllerGroup", "Bus", "XTEBusGeneral", "ModbusBus", "Prof_V0_V1_V1r",
                                                    "Prof_V1r", "HARTBus", "AntiWaterHammer", "ESDParameter", "ESDOverride", "ESDInhibits","ESDInhibitsDS", "EndLimit", "Torque", "Ramp", "ControlGroup", "UserLevel", "Positions", "HART", "ModbusBoardV2",
                                                    "ProfibusDPV1", "ModbusRepeater", "Profibus", "ProfibusRedCom", "FoundationFieldbus", "ModbusBoardV1", "ModbusTCP", "EtherNetIP", "Profinet", "Stroketest", "StroketestGroup", "Characteristic",
                                                    "CharacteristicGroup", "System", "SystemGroup", "Miscellaneous", "Identification", "MiscellaneousGroup", "DataLogger", "TorqueStroke", "StrokeLimits", "TorqueSetup", "MonitorRelay",
                                                    "FailSafeParameter", "DSFailSafeParameter", "CloseSpeedControl", "COM1", "COM2", "NetworkAdress", "Network", "General", "SOVParameter", "ValveData", "EFSParameterDS", "FoundationFieldbusBus" };
                    break;
                case "FactorySettingWidget":
                    tableCollection = new string[] { "Hardware", "Software", "Firmware", "FirmwareTable", "FactoryFirmwareTable", "Valvedata", "Actuatordata", "Revision",
                                                    "TorqueSensorI24", "Opening", "Closing", "TorqueSensorF01", "TorqueSensorF01Opening", "TorqueSensorF01Closing",
                                                    "Motor", "Power", "Restricted1", "Restricted2", "Restricted3", "PICWord", "Bytes", "Bits", "Words","EFSParameterFS"};
                    break;
                case "TorqueProfileWidget":
                    tableCollection = new string[] { "TorqueLogs", "ArchivedTorqueLogs", "OpenTorqueProfileTableLayout", "CloseTorqueProfileTableLayout", "ReferenceOpenTorqueProfileTableLayout",
                                                     "ReferenceCloseTorqueProfileTableLayout" };
                    break;
                case "MaxTorqueProfileWidget":
                    tableCollection = new string[] { "MaxOpenTorqueProfileDataPointsTableLayout", "MaxCloseTorqueProfileDataPointsTableLayout" };
                    break;
                case "PSTFSTTorqueProfileWidget":
                    tableCollection = new string[] { "ProfileConfigPSTParameter", "FSTParameter",  "PSTOpenTorqueProfileDataPointsTableLayout", "PSTCloseTorqueProfileDataPointsTableLayout",
                                                     "PSTOpenArchivedTorqueProfileDataPointsTableLayout", "PSTCloseArchivedTorqueProfileDataPointsTableLayout",
                                                     "FSTOpenTorqueProfileDataPointsTableLayout", "FSTCloseTorqueProfileDataPointsTableLayout",
                                                     "FSTOpenArchivedTorqueProfileDataPointsTableLayout", "FSTCloseArchivedTorqueProfileDataPointsTableLayout" };
                    break;
                case "TorqueCurveWidget":
                    tableCollection = new string[] {"OpenTorqueCurveDataPointsLayout", "ReferenceOpenTorqueCurveDataPointsLayout", "CloseTorqueCurveDataPointsLayout",
                                                    "ReferenceCloseTorqueCurveDataPointsLayout" ,"TorqueOpenCurveInformationTableLayout","TorqueCloseCurveInformationTableLayout",
                                                    "TorqueOpenCurveReferenceInformationTableLayout","TorqueCloseCurveReferenceInformationTableLayout",
                                                    "ReferenceTorqueCurveDataPointsTableLayout","XTERS232TorqueCurveDataPointsTableLayout"};
                    break;
                case "XTERS232TorqueCurveWidget":
                    tableCollection = new string[] { "XTERS232TorqueCurveOpenDataPointsTableLayout", "XTERS232TorqueCurveCloseDataPointsTableLayout",
                                                    "XTERS232ReferenceTorqueCurveOpenDataPointsTableLayout", "XTERS232ReferenceTorqueCurveCloseDataPointsTableLayout" , "XTERS232ReferenceTorqueCurveOpenInformationTableLayout",
                                                    "XTERS232ReferenceTorqueCurveCloseInformationTableLayout","XTERS232TorqueCurveOpenInformationTableLayout","XTERS232TorqueCurveCloseInformationTableLayout",
                                                    "XTERS232TorqueCurvePresetLimitLayout","ReferenceXTERS232TorqueCurvePresetLimitLayout","XTERS232TorqueCurveInformationTableLayout","TorqueCurveReferenceInformationTableLayout" };
                    break;
                case "PSTCurveWidget":
                    tableCollection = new string[] { "ProfilePSTParameter","PSTCurvePart1DataPointsTableLayout", "PSTCurvePart2DataPointsTableLayout","PSTCurveRefPart1DataPointsTableLayout",
                                                    "PSTCurveRefPart2DataPointsTableLayout","PSTCurveInformationTableLayout","PSTCurveReferenceInformationTableLayout"};
                    break;
                case "EFSCurveWidget":
                    tableCollection = new string[] { "EFSCurvePart1DataPointsTableLayout", "EFSCurvePart2DataPointsTableLayout","EFSCurveRefPart1DataPointsTableLayout",
                                                    "EFSCurveRefPart2DataPointsTableLayout","EFSCurveInformationTableLayout","EFSCurveReferenceInformationTableLayout" };
                    break;
                case "PressureProfileWidget":
                    tableCollection = new string[] { "PSTOpenPressureProfileDataPointsTableLayout", "PSTClosePressureProfileDataPointsTableLayout", "ConfigPSTParameter", "PSTPressureProfileInformationTableLayout" };
                    break;
                case "SelfCalibrationPressureProfileWidget":
                    tableCollection = new string[] { "SelfCalibrationOpenPressureProfileDataPointsTableLayout", "SelfCalibrationClosePressureProfileDataPointsTableLayout", "SelfCalibrationParameter" };
                    break;
            }
            return tableCollection;
        }

        #endregion
        #endregion
    }
}
