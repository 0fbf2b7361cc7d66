/*
 * Loads a stored data set into the device's widgets. Execute chooses the data set ID and
 * normalizes it, then reads the matching TagProfile row and gathers the bindable items of the
 * device's controllers. It then calls UpdateDataSetValueToCurrentView, which branches on the
 * widget set name and device model to refresh values, headers and the selected profile tab. For
 * the RS232 torque curve widget on some models, item and data point names are first rebuilt around
 * a CurveID. Execute must run first, because it fills _SelectedDataSetID, _Database, _Controllers,
 * _TableRow and _BindableCollection, which the other methods read.
 */
using DPI;
using DPI.Common;
using DPI.Core;
using DPI.Controls;
using DPI.Data;
using DPI.DeviceUI;
using DPI.UI;
using System.Collections.Generic;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PRINENOR.Database;
using Microsoft.Practices.Unity;
using DPI.Configuration;
using Microsoft.Practices.Composite.Events;
using PRINENOR.Controls.Events;
using System.ComponentModel;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Load data set operation
    /// </summary>
    public partial class LoadDataSetOperation : OperationBase
    {
        #region Private Variables
        /// <summary>
        /// Reset to 0 by each Execute call, along with the alarm log and IO counters and strings
        /// below.
        /// </summary>
        private int _CustomCharindex = 0;
        /// <summary>
        /// To get Alarm logs count
        /// </summary>
        private int _AlarmLogsCount = 0;
        /// <summary>
        /// To get IO's count
        /// </summary>
        private int _IOCount = 0;
        /// <summary>
        /// These four counters are reset to 0 just before the status monitor values are reloaded.
        /// </summary>
        private int ActiveAlarmsCount = 0;
        private int ActiveDIstatusCount = 0;
        private int ActiveRelayStatusCount = 0;
        private int ActiveESDInhibitStatusCount = 0;
        private string _AlarmLogs = string.Empty;
        private string _IO = string.Empty;
        private string _DisablePorts = string.Empty;
        /// <summary>
        /// Key used for every TagProfile lookup; after Execute it holds the normalized form
        /// produced by the culture round trip.
        /// </summary>
        private string _SelectedDataSetID = string.Empty;
        /// <summary>
        /// Resolved from the Unity container in Execute; every database read in this class goes
        /// through it.
        /// </summary>
        private SQLDatabase _Database;
        private List<IWidgetController> _Controllers;
        /// <summary>
        /// Rebuilt on each Execute by UpdateBindableCollection; the torque curve pass then adds to
        /// it or replaces entries in it.
        /// </summary>
        private DataItemCollection _BindableCollection;
        private bool IsPSTFirstTimeLoaded = true;
        private VAStaticGraphControl OriginalgraphControl = new VAStaticGraphControl();
        private DPI.Controls.TableLayoutControl OriginalDataPointsTable = new DPI.Controls.TableLayoutControl();
        /// <summary>
        /// Replaced in Execute only when ControlDefinition supplies no ID; SetProfileGraphTabIndex
        /// prefers its ActualValue when that is set.
        /// </summary>
        private DataSetValue selectedDataSetItem = new DataSetValue();
        /// <summary>
        /// Starts as true and gates the SetProfileGraphTabIndex call in
        /// UpdateDataSetValueToCurrentView.
        /// </summary>
        private bool IsApplicableToSelectTabIndex = true;
        private UpdateControlEvent _UpdateControlEvent;
        private IEventAggregator _EventAggregator;
        private BackgroundWorker _WorkerThread;
        private VAProgressWindow _ProgressWindow;
        private StatusCode statusCode = new StatusCode();
        private int PSTStartPosition;
        private int PSTTravelLimit;

        /// <summary>
        /// Returns the field's own dictionary instance, so callers see later changes to it.
        /// </summary>
        public Dictionary<int, double> PSTCurvePart1DataPoints
        {
            get { return PositionWiseTimeLapsedPart1; }
        }
        public Dictionary<int, double> PSTCurvePart2DataPoints
        {
            get { return PositionWiseTimeLapsedPart2; }
        }
        /// <summary>
        /// TagProfile row of the selected data set, set in Execute and used for the curve ID and
        /// header information.
        /// </summary>
        private DataRow _TableRow;
        /// <summary>
        /// This field and the three below are scratch state for the name rewrite;
        /// GetUpdatedDataItem and RegisterTorqueCurveToDataChangedEvent both overwrite them on each
        /// call.
        /// </summary>
        private int _IndexOfAt;
        private int _IndexOfCurve;
        private string _BeforeCurveNumberString = string.Empty;
        private string _AfterCurveNumberString = string.Empty;
        private Dictionary<int, double> PositionWiseTimeLapsedPart1;
        private Dictionary<int, double> PositionWiseTimeLapsedPart2;
        #endregion

        #region Constructor
        /// <summary>
        /// Intiatialies a new instance of <see cref="LoadDataSetOperation"/> class.
        /// </summary>
        /// <param name="deviceDataConfiguration">DPI Device Data Configuration object</param>
        public LoadDataSetOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        }
        #endregion

        #region Override Methods
        /// <summary>
        /// Executes this instance.
        /// </summary>
        public bool Execute()
        {
            Log.Info("Load dataset operation is initiated");
            // The event aggregator is taken from the container only when one exists; otherwise
            // _UpdateControlEvent stays unset.
            if ((Device as DeviceUI).UnityContainer != null)
            {
                this._EventAggregator = (Device as DeviceUI).UnityContainer.Resolve<IEventAggregator>();
                
            }
            if (this._EventAggregator != null)
            {
                this._UpdateControlEvent = this._EventAggregator.GetEvent<UpdateControlEvent>();
            }
            _AlarmLogsCount = 0;
            _IOCount = 0;
            _AlarmLogs = _DisablePorts = _IO = string.Empty;
            _CustomCharindex = 0;
            // With no device or no widgets there is nothing to load into, so the operation reports
            // false.
            if ((Device == null) || (Device.WidgetCollection == null) || Device.WidgetCollection.Count <= 0)
            {
                return false;
            }
            // An ID given in the control definition takes priority over the device's current
            // selection.
            if (ControlDefinition != null && ControlDefinition.Value != null)
            {
                _SelectedDataSetID = ControlDefinition.Value;
            }

            // Fallback: the device's selected data set supplies the ID. A missing selection or an
            // empty ActualValue ends the operation with false.
            if (string.IsNullOrEmpty(_SelectedDataSetID))
            {
          
                selectedDataSetItem = (Device as DeviceUI).GetSelectedDataSet();
                
                if (selectedDataSetItem == null || string.IsNullOrEmpty(selectedDataSetItem.ActualValue))
                {
                    return false;
                }
                _SelectedDataSetID = selectedDataSetItem.ActualValue;
            }
            (Device as DeviceUI).IsDataSetSelected = true;
            // A DefaultValue of exactly "1" passes true as the second argument to GetControllers;
            // any other value, or none, passes false.
            if (ControlDefinition != null && (!string.IsNullOrEmpty(ControlDefinition.DefaultValue) && (ControlDefinition.DefaultValue.Equals("1"))))
            {
               
                _Controllers = (Device as DeviceUI).GetControllers(string.Empty, true);
                
            }
            else
            {
                _Controllers = (Device as DeviceUI).GetControllers(string.Empty, false);
            }
            if (_Controllers == null || _Controllers.Count <= 0)
            {
                return false;
            }
            // Resolved here rather than in the constructor, so it is only available after Execute
            // has reached this point.
            _Database = (Device as DeviceUI).UnityContainer.Resolve<SQLDatabase>();
            DateTime result;
            // If the ID parses as a timestamp in the current culture, it is rewritten with en-US
            // formatting. The lookup key then uses English month abbreviations whatever the
            // machine culture. An ID that does not parse is used as it is.
            if (DateTime.TryParseExact(_SelectedDataSetID, "dd MMM yyyy HH:mm:ss.fff", System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out result))
            {
                _SelectedDataSetID = result.ToString("dd MMM yyyy HH:mm:ss.fff", new System.Globalization.CultureInfo("en-US")); 
            }
            // One TagProfile row is fetched here and kept; later steps read CurveID and header
            // data from it.
            _TableRow = _Database.GetRowbyDataSetID("TagProfile", "DatasetID", _SelectedDataSetID);
            UpdateBindableCollection();
            
            // Only these five models with the XTERS232TorqueCurveWidget set get curve-specific
            // renaming. The order matters: the rename needs _BindableCollection to exist already,
            // and registration edits the graph's data point names.
            if (Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("ICON2000") || Device.Identity.DeviceModel.Equals("EFS") || Device.Identity.DeviceModel.Equals("F01"))
            {
                if ((Device as DeviceUI).WidgetSetName.Equals("XTERS232TorqueCurveWidget"))
                {
                    
                    UpdateBindableCollectionforTorqueCurve();
                    
                    RegisterTorqueCurveToDataChangedEvent(_TableRow);
                }
            }
            // An empty collection means nothing to bind, and the method returns true without
            // updating the view. The three advanced diagnostics widget sets skip this exit because
            // their graphs load anyway.
            if (_BindableCollection == null || _BindableCollection.Count <= 0)
            {
                if (!((Device as DeviceUI).WidgetSetName == "TimestampAdvancedDiagnosticsWidget" || (Device as DeviceUI).WidgetSetName == "PositionAdvancedDiagnosticsWidget" || (Device as DeviceUI).WidgetSetName == "ElapsedTimeAdvancedDiagnosticsWidget"))
                {
                    return true;
                }
            }
            // The view is updated synchronously and the operation disposed, after which Execute
            // returns false.
            UpdateDataSetValueToCurrentView();
            Dispose(true);
            return false;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Fits a BackgroundWorker DoWork handler. The view update touches WPF controls, so it runs
        /// directly when already on the UI thread and otherwise blocks on Dispatcher.Invoke until
        /// the update finishes.
        /// </summary>
        private void OnLoadDataset(object sender, DoWorkEventArgs e)
        {
            if (System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
               
                UpdateDataSetValueToCurrentView();
                
            }
            else
            {
                System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    
                    UpdateDataSetValueToCurrentView();
                    
                }));
            }
        }

        /// <summary>
        /// Fits a RunWorkerCompleted handler: it logs success and disposes the operation whatever
        /// the worker's result was.
        /// </summary>
        private void OnLoadDatasetCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Log.Info("Load dataset operation is successful");
            Dispose(true);
        }

        /// <summary>
        /// Merges the bindable items of all non-null controllers into a new collection, keyed by
        /// name. When two controllers expose the same name, the first controller's item is kept and
        /// later ones are skipped.
        /// </summary>
        private void UpdateBindableCollection()
        {
            _BindableCollection = new DataItemCollection();
            _Controllers.ForEach(delegate (IWidgetController C)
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
        /// Rebuilds an item's definition name around the CurveID from the item's own table. The
        /// text up to and including "Curve" is kept, the CurveID is inserted, and everything from
        /// the first "At" onward is kept. Example: "TorqueCurve2At50" gives prefix "TorqueCurve"
        /// (index 6 + 5 = 11) and suffix "At50" (index 12); with CurveID 7 the result is
        /// "TorqueCurve7At50". The item is changed in place and returned.
        /// </summary>
        public DataItem GetUpdatedDataItem(DataItem dataItem)
        {
            // The row comes from this item's own table; the shared _TableRow (the TagProfile row)
            // is left unchanged.
            DataRow itemRow = _Database.GetRow(dataItem.Definition.TableName, "DatasetID", _SelectedDataSetID, "");
            // A name with no "At" makes IndexOf return -1, and the Substring call below then
            // throws ArgumentOutOfRangeException.
            _IndexOfAt = dataItem.Name.IndexOf("At");
            _IndexOfCurve = (dataItem.Name.IndexOf("Curve")) + 5;
            _BeforeCurveNumberString = dataItem.Name.Substring(0, _IndexOfCurve);
            _AfterCurveNumberString = dataItem.Name.Substring(_IndexOfAt);
            // A DBNull CurveID converts to an empty string, which drops the number and joins
            // prefix and suffix directly.
            dataItem.Definition.Name = _BeforeCurveNumberString + itemRow["CurveID"]?.ToString() + _AfterCurveNumberString;
            return dataItem;

        }
        /// <summary>
        /// Updates the bindable collection.
        /// </summary>
        private void UpdateBindableCollectionforTorqueCurve()
        {
            // Covers every controller rather than the deduplicated collection, so items dropped as
            // duplicate names are still renamed here. Reference curves and items without a table
            // name are left alone.
            _Controllers.ForEach(delegate (IWidgetController C)
            {
                if (C != null)
                {
                    foreach (DataItem dataItem in C.BindableItemCollection)
                    {
                        if ((dataItem.Definition.TableName != null) && dataItem != null && (dataItem.Name.Contains("Curve")) && (!dataItem.Name.Contains("Reference")))
                        {
                            
                                var updatedDataItem = this.GetUpdatedDataItem(dataItem);
                            if (_BindableCollection != null)
                            {
                                // A contained item is removed and added again, which moves it to
                                // the end of the collection. A new item is appended.
                                if (_BindableCollection.Contains(updatedDataItem))
                                {
                                    _BindableCollection.Remove(updatedDataItem);
                                    _BindableCollection.Add(updatedDataItem);
                                }
                                else
                                {
                                    _BindableCollection.Add(updatedDataItem);
                                }
                            }
                            


                        }
                    }
                }
            });
        }

        /// <summary>
        /// Registers the torque curve to data changed event.
        /// </summary>
        /// <param name="tableRow">Table row.</param>
        private void RegisterTorqueCurveToDataChangedEvent(DataRow tableRow)
        {
            // Holds the new names of one chart item's data points; it is cleared after each chart
            // item.
            List<string> listOfUpdatedParamtere;

            DPI.UI.IControl control = null;
            try
            {
                // Looks up the RS232 torque curve graph by layout name; if it is absent, nothing
                // is renamed or registered.
                control = GetControl("XTERS232TorqueCurveGraphLayout");
                if (control != null)
                {
                    VAStaticGraphControl graphControl = control as VAStaticGraphControl;
                    listOfUpdatedParamtere = new List<string>();

                    foreach (VAStaticChartItemControl chartItem in graphControl.ChartItems)
                    {
                        chartItem.DataPoints.ForEach(delegate (DataPoint datapoints)
                        {
                            if ((datapoints.Name.Contains("Curve")) && (!datapoints.Name.Contains("Reference")))
                            {
                                _IndexOfAt = datapoints.Name.IndexOf("At");
                                _IndexOfCurve = (datapoints.Name.IndexOf("Curve")) + 5;
                                _BeforeCurveNumberString = datapoints.Name.Substring(0, _IndexOfCurve);
                                _AfterCurveNumberString = datapoints.Name.Substring(_IndexOfAt);
                                // Same rewrite as GetUpdatedDataItem, but the CurveID comes from
                                // the given TagProfile row rather than from each item's own table.
                                datapoints.Name = _BeforeCurveNumberString + tableRow["CurveID"]?.ToString() + _AfterCurveNumberString;

                                listOfUpdatedParamtere.Add(datapoints.Name);
                            }

                        });
                        if (listOfUpdatedParamtere.Count > 0)
                        {
                            // Pairs new names with data points by position, so entry i goes to the
                            // i-th data point, which is then registered for data-changed
                            // notifications.
                            for (int i = 0; i < chartItem.DataPoints.Count; i++)
                            {
                                chartItem.DataPoints[i].Name = listOfUpdatedParamtere[i];
                                chartItem.RegisterDataChangedEvent(chartItem.DataPoints[i]);
                            }
                            listOfUpdatedParamtere.Clear();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception here, including a failed cast or index, is logged with the widget
                // set name and stack trace and is not rethrown, so Execute continues.
                Log.ErrorException("RegisterTorqueCurveToDataChangedEvent() :: Exception occurred while registering torque curve data to data changed event" + (Device as DeviceUI).WidgetSetName + "\n" + ex.StackTrace, ex);
            }
        }

        /// <summary>
        /// Updates the data set value to current view.
        /// </summary>
        private void UpdateDataSetValueToCurrentView()
        {
           
            // Notes and description are cleared before the branch and reloaded after it, so every
            // widget set gets both steps.
            ResetNotesAndDescription();
            switch ((Device as DeviceUI).WidgetSetName)
            {
                case "PositionAdvancedDiagnosticsWidget":
                case "TimestampAdvancedDiagnosticsWidget":
                case "ElapsedTimeAdvancedDiagnosticsWidget":
                    UpdateGraphValues();
                    break;
                // The status monitor resets its active counters first, so the updates that follow
                // count from zero for this data set.
                case "StatusMonitorWidget":
                    ActiveAlarmsCount = 0;
                    ActiveDIstatusCount = 0;
                    ActiveRelayStatusCount = 0;
                    ActiveESDInhibitStatusCount = 0;
                    UpdateStatusMonitorValues();
                    UpdateTabHeaderBrushes();
                    UpdateStatusMonitorGraphValues();
                    // Firmware revision values are loaded for every model except the eight listed
                    // here.
                    if (Device.Identity.DeviceModel != "M2CP"
                        && Device.Identity.DeviceModel != "MPA"
                        && Device.Identity.DeviceModel != "XTE3000"
                        && Device.Identity.DeviceModel != "ICON3000"
                        && Device.Identity.DeviceModel != "ICON2000"
                        && Device.Identity.DeviceModel != "EFS"
                        && Device.Identity.DeviceModel != "F01"
                        && Device.Identity.DeviceModel != "RTS")
                        UpdateFirmwareRevisionValues();
                    break;
                case "MaxTorqueProfileWidget":
                    UpdateTorqueProfileValues();
                    // The first TabControlLayout of the first widget holds the profile tabs. When
                    // the stored ProfileType is the max torque type, its controller is switched to
                    // max mode and tab 0 is selected.
                    var maxWidget = (Device.WidgetCollection[0].Widget as DPI.Controls.WidgetControl);
                    if (maxWidget != null && maxWidget.ControlList != null)
                    {
                        TabControlLayout maxProfileWidget = null;
                        maxProfileWidget = maxWidget.ControlList.Where(T => T is TabControlLayout).FirstOrDefault() as TabControlLayout;
                        // This lookup uses the normalized _SelectedDataSetID. If ProfileType is
                        // missing, Convert.ToInt32 of null gives 0.
                        if (maxProfileWidget != null && maxProfileWidget.Items != null && Convert.ToInt32(_Database.ReadColumnbyValue("TagProfile", "ProfileType", "DatasetID", _SelectedDataSetID).FirstOrDefault()) == Convert.ToInt16(ProfileType.MaxTorqueProfileType))
                        {
                            ((maxProfileWidget as TabControlLayout).Controller as VATorqueProfileWidgetController).IsMaxProfileType = true;
                            ((maxProfileWidget as TabControlLayout).Controller as VATorqueProfileWidgetController).IsArchiveProfileType = false;
                            maxProfileWidget.SelectedIndex = 0;
                        }
                    }
                    break;

                case "SelfCalibrationPressureProfileWidget":
                case "TorqueProfileWidget":
                case "PressureProfileWidget":
                case "TorqueCurveWidget":
                case "PSTCurveWidget":
                case "EFSCurveWidget":
                case "XTERS232TorqueCurveWidget":
                case "PSTFSTTorqueProfileWidget":
                    // Because && binds tighter than ||, M2CP qualifies only with
                    // PSTFSTTorqueProfileWidget, and the five XTE-family models only with
                    // PSTCurveWidget. TEC2, Model500 and EHO always qualify. For example, M2CP
                    // with TorqueProfileWidget skips UpdateConfigurationValues.
                    if (Device.Identity.DeviceModel.Equals("TEC2")
                        || Device.Identity.DeviceModel.Equals("M2CP") && (Device as DeviceUI).WidgetSetName.Equals("PSTFSTTorqueProfileWidget")
                        || Device.Identity.DeviceModel.Equals("Model500")
                        || Device.Identity.DeviceModel.Equals("EHO")
                        || (Device.Identity.DeviceModel.Equals("XTE3000")
                            || Device.Identity.DeviceModel.Equals("ICON3000")
                            || Device.Identity.DeviceModel.Equals("ICON2000")
                            || Device.Identity.DeviceModel.Equals("EFS")
                            || Device.Identity.DeviceModel.Equals("F01")) && ((Device as DeviceUI).WidgetSetName.Equals("PSTCurveWidget")))
                        UpdateConfigurationValues();
                    UpdateTorqueProfileValues();
                    if (Device.Identity.DeviceModel.Equals("XTE3000")
                        || Device.Identity.DeviceModel.Equals("ICON3000")
                        || Device.Identity.DeviceModel.Equals("ICON2000")
                        || Device.Identity.DeviceModel.Equals("EFS")
                        || Device.Identity.DeviceModel.Equals("F01"))
                    {
                        if ((Device as DeviceUI).WidgetSetName.Equals("XTERS232TorqueCurveWidget"))
                        {
                            // Header fields are filled from the TagProfile row kept by Execute.
                            UpdateHeaderInformation(_TableRow);
                        }
                    }
                    // These models pick the tab through SetProfileGraphTabIndex. M2CP counts only
                    // with PSTFSTTorqueProfileWidget, again because of operator precedence.
                    if (Device.Identity.DeviceModel.Equals("TEC2") || Device.Identity.DeviceModel.Equals("Model500") || Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("F01") || Device.Identity.DeviceModel.Equals("ICON2000") || Device.Identity.DeviceModel.Equals("EFS") || Device.Identity.DeviceModel.Equals("M2CP") && (Device as DeviceUI).WidgetSetName.Equals("PSTFSTTorqueProfileWidget") || Device.Identity.DeviceModel.Equals("EHO"))
                    {
                        if (IsApplicableToSelectTabIndex)
                        {
                            SetProfileGraphTabIndex();
                        }
                    }
                    else if (Device.Identity.DeviceModel.Equals("M2CP") && !((Device as DeviceUI).WidgetSetName.Equals("PSTFSTTorqueProfileWidget")) || Device.Identity.DeviceModel.Equals("TEC2000"))
                    {
                        var m2cpWidget = (Device.WidgetCollection[0].Widget as DPI.Controls.WidgetControl);
                        if (m2cpWidget != null && m2cpWidget.ControlList != null)
                        {
                            TabControlLayout m2cpProfileWidget = null;
                            m2cpProfileWidget = m2cpWidget.ControlList.Where(T => T is TabControlLayout).FirstOrDefault() as TabControlLayout;
                            if (m2cpProfileWidget != null && m2cpProfileWidget.Items != null)
                            {
                                // A missing ProfileType reads as null, which Convert.ToInt32 turns
                                // into 0.
                                int m2cpProfileType = Convert.ToInt32(_Database.ReadColumnbyValue("TagProfile", "ProfileType", "DatasetID", _SelectedDataSetID).FirstOrDefault());
                                if (m2cpProfileType == Convert.ToInt16(ProfileType.ArchiveTorqueProfileType))
                                {
                                    (m2cpProfileWidget.Controller as VATorqueProfileWidgetController).IsArchiveProfileType = true;
                                    (m2cpProfileWidget.Controller as VATorqueProfileWidgetController).IsProfileType = false;
                                    m2cpProfileWidget.SelectedIndex = 1;
                                }
                                else if (m2cpProfileType == Convert.ToInt16(ProfileType.TorqueProfileType))
                                {
                                    (m2cpProfileWidget.Controller as VATorqueProfileWidgetController).IsProfileType = true;
                                    (m2cpProfileWidget.Controller as VATorqueProfileWidgetController).IsArchiveProfileType = false;
                                    m2cpProfileWidget.SelectedIndex = 0;
                                }
                            }
                        }
                    }
                    break;
                default:
                    // Every widget set not named above reloads configuration values and resets all
                    // tab header colors.
                    UpdateConfigurationValues();
                    (Device as DeviceUI).SetAllTabItemHeaderColor(false);
                    break;
            }

            LoadNotesAndDescription();
        }

        private void SetProfileGraphTabIndex()
        {
            // Chooses the tab of the first TabControlLayout in the first widget according to the
            // stored ProfileType. If no such layout exists or it has no tabs, nothing happens.
            var profileWidget = (((Device.WidgetCollection[0].Widget as DPI.Controls.WidgetControl).ControlList.Where(T => T is TabControlLayout)).FirstOrDefault()) as TabControlLayout;
            if (profileWidget != null && profileWidget.Items.Count > 0)
            {
                string dataSetValue = string.Empty;
                // The ID given by the control definition is used only when the selected data set
                // has no ActualValue.
                if (string.IsNullOrEmpty(selectedDataSetItem.ActualValue))
                {
                    dataSetValue = _SelectedDataSetID;
                }
                else
                {
                    dataSetValue = selectedDataSetItem.ActualValue;
                }
                DateTime result;
                // Same culture normalization as in Execute; it is repeated because ActualValue is
                // the raw, unnormalized value.
                if (DateTime.TryParseExact(dataSetValue, "dd MMM yyyy HH:mm:ss.fff", System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out result))
                {
                    dataSetValue = result.ToString("dd MMM yyyy HH:mm:ss.fff", new System.Globalization.CultureInfo("en-US"));
                }
                int profileType = Convert.ToInt32(_Database.ReadColumnbyValue("TagProfile", "ProfileType", "DatasetID", dataSetValue).FirstOrDefault());
                // The first matching branch wins, and a type with no branch leaves the current tab
                // selected. For example, PSTArchiveTorqueProfileType selects tab 3 and EFSCurve
                // selects tab 0. Several types map to the same index because each widget set has
                // its own tab layout.
                if (profileType == Convert.ToInt16(ProfileType.PSTTorqueProfileType))
                    profileWidget.SelectedIndex = 1;
                else if (profileType == Convert.ToInt16(ProfileType.FSTTorqueProfileType))
                    profileWidget.SelectedIndex = 2;
                else if (profileType == Convert.ToInt16(ProfileType.PSTArchiveTorqueProfileType))
                    profileWidget.SelectedIndex = 3;
                else if (profileType == Convert.ToInt16(ProfileType.FSTArchiveTorqueProfileType))
                    profileWidget.SelectedIndex = 4;
                else if (profileType == Convert.ToInt16(ProfileType.PSTPressureProfileType))
                    profileWidget.SelectedIndex = 1;
                else if (profileType == Convert.ToInt16(ProfileType.PSTArchivePressureProfileType))
                    profileWidget.SelectedIndex = 2;
                else if (profileType == Convert.ToInt16(ProfileType.MaxTorqueProfileType))
                    profileWidget.SelectedIndex = 1;
                else if (profileType == Convert.ToInt16(ProfileType.TorqueCurveType)
                    || profileType == Convert.ToInt16(ProfileType.TorqueProfileType))
                    profileWidget.SelectedIndex = 0;
                else if (profileType == Convert.ToInt16(ProfileType.ReferenceTorqueCurveType))
                    profileWidget.SelectedIndex = 1;
                else if (profileType == Convert.ToInt16(ProfileType.PSTReferenceCurveType))
                    profileWidget.SelectedIndex = 2;
                else if (profileType == Convert.ToInt16(ProfileType.EFSReferenceCurve))
                    profileWidget.SelectedIndex = 1;
                else if (profileType == Convert.ToInt16(ProfileType.EFSCurve))
                    profileWidget.SelectedIndex = 0;
            }
        }

        #endregion
    }
}
