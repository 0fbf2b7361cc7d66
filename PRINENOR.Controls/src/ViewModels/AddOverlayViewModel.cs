/*
 * Lets a user pick stored data sets from database tags, stack them as overlays, and on save load
 * each chosen data set's curve data from the database. Tags come from the Tag table through
 * UpdateCollection into a filtered collection view, and choosing a tag fills its data set list and
 * protocol labels. Add moves a data set from the tag's list into the overlay list, and Remove or
 * RemoveAll move it back to its parent tag. Save picks a loader from the device model, protocol
 * and widget set, fills TorqueProfileData or TrendAnalysisData, clears IsCancelled and raises
 * Close; Cancel sets IsCancelled and raises Close.
 */
using DPI.Hart;
using DPI.Hart.Forms;
using DPI.Modbus;
using DPI.Network;
using DPI.UI;
using DPI.XTERS232;
using Microsoft.Practices.Composite.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using DPI.Localization;
using PRINENOR.Database;
using System.Linq.Expressions;
using static PRINENOR.Controls.ViewModels.TrendAnalysisViewModel;
using DPI.Plugin.CommonInterface.Forms;

namespace PRINENOR.Controls.ViewModels
{
    /// <summary>
    /// The dialog's owner subscribes to Close and, once it fires, reads IsCancelled and the two
    /// result lists.
    /// </summary>
    public class AddOverlayViewModel : BaseViewModel
    {
        /// <summary>
        /// Starts collapsed; SetDeviceProtocol shows it only for HART or FF tags, when the protocol
        /// label and tag values are filled.
        /// </summary>
        private System.Windows.Visibility _Visibility = System.Windows.Visibility.Collapsed;
        private string _ProtocolTag = string.Empty;
        private string _TagType = string.Empty;
        private bool _IsRemoveEnabled;
        /// <summary>
        /// Actuator model of the profile being overlaid; Add accepts a data set only when its
        /// ActuatorModel equals this text exactly, using case-sensitive string Equals.
        /// </summary>
        private string OriginalProfileActuatorType = string.Empty;
        /// <summary>
        /// Data sets chosen as overlays. Save reads from this list, and UpdateDatasetItems checks
        /// it so a data set already moved here is not offered again under its tag.
        /// </summary>
        private ObservableCollection<DataSetValue> _OverlayDataSetCollection;
        private DataSetValue _SelectedOverlayDataSet;
        /// <summary>
        /// Backing field compared by reference in the setter, so assigning the same instance again
        /// triggers no reload.
        /// </summary>
        private DatabaseData selectedDatabaseTag;

        /// <summary>
        /// Raised through CloseView after Save or Cancel, with IsCancelled already set so the
        /// subscriber can tell the two apart.
        /// </summary>
        public event OnClosedDelegate Close;

        public AddOverlayViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, string originalProfileActuatorType, IDevice device) : base(unityContainer, eventAggregator, resourceProvider)
        {
            OriginalProfileActuatorType = originalProfileActuatorType;
            Device = device;
            TorqueProfileData = new List<TorqueProfileData>();
            TrendAnalysisData = new List<TrendAnalysisData>();
            _TagCollection = new ObservableCollection<DatabaseData>();
            _OverlayDataSetCollection = new ObservableCollection<DataSetValue>();
            // Attaches the search filter to the default view of the still-empty tag collection;
            // tags are added later by UpdateCollection to the same collection instance the view
            // wraps.
            GetAndUpdateTags();
            IsRemoveEnabled = false;
        }

        public override string TagOrPartialTag
        {
            get
            {
                return _TagOrPartialTag;
            }
            set
            {
                _TagOrPartialTag = value;
                // Only clearing the search text refreshes the view here; non-empty text takes
                // effect when SearchTags refreshes it.
                if (string.IsNullOrEmpty(_TagOrPartialTag))
                {
                    if (_CollectionView != null)
                    {
                        _CollectionView.Refresh();
                    }
                }
                OnPropertyChanged(nameof(TagOrPartialTag));
            }
        }

        public override DatabaseData SelectedDatabaseTag
        {
            get
            {
                return selectedDatabaseTag;
            }
            set
            {
                // Reassigning the current tag is ignored, so its data set selection and protocol
                // labels are not reset.
                if (!ReferenceEquals(selectedDatabaseTag, value))
                {
                    selectedDatabaseTag = value;

                    if (selectedDatabaseTag != null)
                    {
                        // ProtocolTypeTag starts as the tag name; SetDeviceProtocol below
                        // overwrites it with the HART or FF tag when the row's protocol is one of
                        // those.
                        ProtocolTypeTag = selectedDatabaseTag.FieldName;
                        // Reattaches the same filter to the default view of the tag collection.
                        GetAndUpdateTags();
                        // Preselects the tag's first data set, or null when the tag has none.
                        SelectedDatabaseTag.SelectedDataSetID = SelectedDatabaseTag.DataSetCollection.FirstOrDefault();
                        SetDeviceProtocol(selectedDatabaseTag);
                    }
                    OnPropertyChanged(nameof(SelectedDatabaseTag));
                }
            }
        }

        public ObservableCollection<DataSetValue> OverlayDataSetCollection
        {
            get
            {
                return _OverlayDataSetCollection;
            }
            set
            {
                _OverlayDataSetCollection = value;
                OnPropertyChanged(nameof(OverlayDataSetCollection));
            }
        }
        public DataSetValue SelectedOverlayDataSet
        {
            get
            {
                return _SelectedOverlayDataSet;
            }
            set
            {
                // Any assignment, including null from a cleared selection, enables Remove; Remove
                // itself checks for null before acting.
                _SelectedOverlayDataSet = value;
                IsRemoveEnabled = true;
                OnPropertyChanged(nameof(SelectedOverlayDataSet));
            }
        }
        public bool IsRemoveEnabled
        {
            get
            {
                return _IsRemoveEnabled;
            }
            set
            {
                _IsRemoveEnabled = value;
                OnPropertyChanged(nameof(IsRemoveEnabled));
            }
        }
        public Visibility Visibility
        {
            get
            {
                return _Visibility;
            }
            set
            {
                _Visibility = value;
                OnPropertyChanged(nameof(Visibility));
            }
        }
        /// <summary>
        /// Localized caption for the protocol tag, set for HART or FF tags only.
        /// </summary>
        public string ProtocolTag
        {
            get
            {
                return _ProtocolTag;
            }
            set
            {
                _ProtocolTag = value;
                OnPropertyChanged(nameof(ProtocolTag));
            }
        }
        /// <summary>
        /// Holds the same HART or FF tag value that SetDeviceProtocol writes to ProtocolTypeTag.
        /// </summary>
        public string TagType
        {
            get
            {
                return _TagType;
            }

            set
            {
                _TagType = value;
                OnPropertyChanged(nameof(TagType));
            }
        }

        /// <summary>
        /// Set to false by Save and to true by Cancel, just before Close is raised.
        /// </summary>
        public bool IsCancelled
        {
            get;
            set;
        }
        /// <summary>
        /// Result list for torque and PST curve widgets, emptied at the start of each Save.
        /// </summary>
        public List<TorqueProfileData> TorqueProfileData { get; set; }
        /// <summary>
        /// Result list for the three advanced diagnostics widgets, emptied at the start of each
        /// Save.
        /// </summary>
        public List<TrendAnalysisData> TrendAnalysisData { get; set; }
        public IDevice Device { get; set; }

        /// <summary>
        /// The filter reads TagOrPartialTag every time it runs, so after the search text changes a
        /// refresh of the view is enough to reapply it.
        /// </summary>
        private void GetAndUpdateTags()
        {
            _CollectionView = CollectionViewSource.GetDefaultView(_TagCollection);
            _CollectionView.Filter = item =>
            {
                // Empty search text shows every tag; items that are not DatabaseData are never
                // hidden.
                if (string.IsNullOrEmpty(TagOrPartialTag))
                {
                    return true;
                }
                var databaseData = item as DatabaseData;
                if (databaseData == null)
                {
                    return true;
                }
                // Case-insensitive substring match on the tag name: searching "pump" keeps
                // "Main-PUMP-01" because IndexOf returns 5, while a name without the text returns
                // -1 and is hidden.
                int index = databaseData.FieldName.IndexOf(TagOrPartialTag, 0, StringComparison.InvariantCultureIgnoreCase);
                if (index < 0)
                {
                    index = databaseData.FieldName.ToString().IndexOf(_TagOrPartialTag, 0, StringComparison.InvariantCultureIgnoreCase);
                }
                return index > -1;
            };
        }

        #region Interface Methods

        /// <summary>
        /// Moves the selected data set of the selected tag into the overlay list, subject to an
        /// overlay count limit and a match with the original profile's actuator model.
        /// </summary>
        public override void Add(object parameter)
        {
            var overlayLimit = 0;
            // The three advanced diagnostics widgets allow 3 overlays; every other widget set
            // allows 10.
            if (Device.WidgetSetName.Equals(PRINENOR.Database.DeviceWidgetSetName.TimestampAdvancedDiagnosticsWidget.ToString())
                || Device.WidgetSetName.Equals(PRINENOR.Database.DeviceWidgetSetName.PositionAdvancedDiagnosticsWidget.ToString())
                || Device.WidgetSetName.Equals(PRINENOR.Database.DeviceWidgetSetName.ElapsedTimeAdvancedDiagnosticsWidget.ToString()))
            {
                overlayLimit = 3;
            }
            else
            {
                overlayLimit = 10;
            }
            // The count must be below the limit: with 10 overlays and a limit of 10, 10 < 10 fails
            // and the message reports 10. A null parameter also leads to this message.
            if (parameter != null && _OverlayDataSetCollection.Count < overlayLimit)
            {
                // SelectedDatabaseTag is dereferenced here, so a tag must be selected; a null data
                // set selection adds nothing.
                if (SelectedDatabaseTag.SelectedDataSetID != null)
                {
                    if (SelectedDatabaseTag.SelectedDataSetID.ActuatorModel.Equals(OriginalProfileActuatorType))
                    {
                        // A move, not a copy: the data set leaves the tag's list so it cannot be
                        // added twice, and Remove returns it through its Parent.
                        OverlayDataSetCollection.Add(this.SelectedDatabaseTag.SelectedDataSetID);
                        SelectedDatabaseTag.DataSetCollection.Remove(this.SelectedDatabaseTag.SelectedDataSetID);
                    }
                    else
                    {
                        VAMessageBox.Show(ResourceProvider, ResourceProvider.GetString(ViewResources.res_ActuatorModelDoesNotMatch), ViewResources.res_ApplicationTitle, MessageIcon.WarningIcon);
                    }
                }
            }
            else
            {
                VAMessageBox.Show(ResourceProvider, string.Format(ResourceProvider.GetString(ViewResources.res_OverlayMessage), overlayLimit), ViewResources.res_ApplicationTitle, MessageIcon.InformationIcon);
            }
            // Runs on every path, reselecting the first remaining data set or null so the picker
            // never points at one just moved into the overlay list.
            SelectedDatabaseTag.SelectedDataSetID = SelectedDatabaseTag.DataSetCollection.FirstOrDefault();
        }

        /// <summary>
        /// SetDeviceProtocol runs first because it sets ActuatorModel, which is then stamped on
        /// each loaded data set and later checked by Add.
        /// </summary>
        private void GetDatasetItems(DatabaseData selectedTag)
        {
            SetDeviceProtocol(selectedTag);
            ObservableCollection<DataSetValue> dataSetValues;
            // Trend data sets for the three advanced diagnostics widgets, profile data sets
            // otherwise; Save uses the same widget test to pick its loader.
            if (Device.WidgetSetName.Equals(PRINENOR.Database.DeviceWidgetSetName.TimestampAdvancedDiagnosticsWidget.ToString())
                || Device.WidgetSetName.Equals(PRINENOR.Database.DeviceWidgetSetName.PositionAdvancedDiagnosticsWidget.ToString())
                || Device.WidgetSetName.Equals(PRINENOR.Database.DeviceWidgetSetName.ElapsedTimeAdvancedDiagnosticsWidget.ToString()))
            {
                dataSetValues = Database.GetTrendAnalysisDataSetCollection(selectedTag.FieldName, Device);
            }
            else
            {
                dataSetValues = Database.GetProfileDataSetCollection(selectedTag.FieldName, Device);
            }
            foreach (var dataSetValue in dataSetValues)
            {
                // Parent is what Remove and RemoveAll use to return the data set to this tag.
                dataSetValue.Parent = selectedTag;
                dataSetValue.ActuatorModel = this.ActuatorModel;
                // Inserting at index 0 reverses the fetched order: data sets A, B, C end up listed
                // as C, B, A.
                selectedTag.DataSetCollection.Insert(0, dataSetValue);
            }
        }

        /// <summary>
        /// Reads the tag's row from the Tag table by name and derives the serial number, actuator
        /// model, actuator type and protocol labels from its columns.
        /// </summary>
        private void SetDeviceProtocol(DatabaseData selectedTag)
        {
            var row = Database.GetRow("Tag", "Tag", selectedTag.FieldName, string.Empty);
            var tagKey = row["TagKey"].ToString();
            var protocolType = row["ProtocolType"].ToString();
            // Collapsed first so a tag that is neither HART nor FF leaves the protocol fields
            // hidden.
            Visibility = Visibility.Collapsed;
            ActuatorSerialNumber = row["ActuatorSerialNumber"].ToString().Trim();
            // When the model column is null, ActuatorModel keeps whatever value the previously
            // handled tag left.
            if (row["ActuatorModel"] != DBNull.Value)
            {
                // The stored byte is cast to ActuatorModelType and kept as the enum name, which
                // all later model comparisons use as text.
                ActuatorModel = ((ActuatorModelType)Convert.ToByte(row["ActuatorModel"])).ToString();
            }

            // These five models take their type text from XTEActuatorType, falling back to the
            // localized unknown text when that column is empty.
            if (ActuatorModel.Equals(ActuatorModelType.XTE3000.ToString()) || ActuatorModel.Equals(ActuatorModelType.ICON3000.ToString())
                || ActuatorModel.Equals(ActuatorModelType.ICON2000.ToString()) || ActuatorModel.Equals(ActuatorModelType.EFS.ToString()) || ActuatorModel.Equals(ActuatorModelType.F01.ToString()))
            {
                if (string.IsNullOrEmpty(row["XTEActuatorType"].ToString()))
                    ActuatorType = ResourceProvider.GetString(PRINENOR.Database.ViewResources.res_Unknown);
                else
                    ActuatorType = row["XTEActuatorType"].ToString();
            }
            else if (ActuatorModel.Equals(ActuatorModelType.MPA.ToString()))
            {
                ActuatorType = ResourceProvider.GetString(PRINENOR.Database.ViewResources.res_MultiPort);
            }
            else if (row["ActuatorType"] != DBNull.Value)
            {
                // A stored actuator type of 0 shows as Valve; any other value shows as Damper.
                ActuatorType = GetEnumDescription(Convert.ToInt32(row["ActuatorType"]) == 0 ? ActuatorTypeEnum.Valve : ActuatorTypeEnum.Damper);
            }

            // The protocol column text is converted to int and compared with ProtocolType; without
            // a resource provider neither label branch runs.
            if (Convert.ToInt32(protocolType) == (int)ProtocolType.Hart && ResourceProvider != null)
            {
                ProtocolTag = ResourceProvider.GetString(PRINENOR.Database.ViewResources.res_HartTag);
                // For HART and FF the protocol-specific tag replaces the tag name set by the
                // SelectedDatabaseTag setter.
                ProtocolTypeTag = row["HARTTag"].ToString();
                TagType = row["HARTTag"].ToString();
                Visibility = Visibility.Visible;
            }
            else if (Convert.ToInt32(protocolType) == (int)ProtocolType.FF && ResourceProvider != null)
            {
                ProtocolTag = ResourceProvider.GetString(PRINENOR.Database.ViewResources.res_FFTag);
                ProtocolTypeTag = row["FFTag"].ToString();
                TagType = row["FFTag"].ToString();
                Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Checks that the overlaid profiles are of one kind: if any is OpenOnly, OpenAndClose or
        /// FullStroke under either enum, every one must be that same kind. Zero or one data set
        /// returns true. Example: types OpenOnly and FullStroke return false in the first loop.
        /// </summary>
        private Boolean CheckForValidProfileTypes(ObservableCollection<DataSetValue> _OverlayDataSetCollection)
        {
            Boolean validProfile = true;
            if (_OverlayDataSetCollection.Count > 1)
            {
                // Get the profile types of selected profiles to validate profiles against.
                int[] ProfileTypeArray = new int[_OverlayDataSetCollection.Count];
                for (int count = 0; count < _OverlayDataSetCollection.Count; count++)
                {
                    // The displayed time is parsed with the current culture and rewritten in the
                    // en-US pattern used to look up TagProfile by DatasetID; text that does not
                    // parse is looked up as it is.
                    var DateFormat = _OverlayDataSetCollection[count].ActualValue;
                    if (DateTime.TryParse(DateFormat, out DateTime DSTime))
                    {
                        DateFormat = DSTime.ToString("dd MMM yyyy HH:mm:ss.fff", new CultureInfo("en-US"));
                    }
                    var row = Database.GetRowbyDataSetID(PRINENOR.Database.TableNames.TagProfile.ToString(), PRINENOR.Database.ColumnNames.DatasetID.ToString(), DateFormat);
                    ProfileTypeArray[count] = Convert.ToInt16(row[PRINENOR.Database.ColumnNames.ProfileType.ToString()]);
                }

                if (ProfileTypeArray.Contains((int)XTEProfileType.OpenOnly) || ProfileTypeArray.Contains((int)ProfileTypes.OpenOnly))
                {
                    foreach (int profileType in ProfileTypeArray)
                    {
                        if (profileType != (int)XTEProfileType.OpenOnly && profileType != (int)ProfileTypes.OpenOnly)
                        {
                            return false;
                        }
                    }
                }

                if (ProfileTypeArray.Contains((int)XTEProfileType.OpenAndClose) || ProfileTypeArray.Contains((int)ProfileTypes.OpenAndClose))
                {
                    foreach (int profileType in ProfileTypeArray)
                    {
                        if (profileType != (int)XTEProfileType.OpenAndClose && profileType != (int)ProfileTypes.OpenAndClose)
                        {
                            return false;
                        }
                    }
                }

                if (ProfileTypeArray.Contains((int)XTEProfileType.FullStroke) || ProfileTypeArray.Contains((int)ProfileTypes.FullStroke))
                {
                    foreach (int profileType in ProfileTypeArray)
                    {
                        if (profileType != (int)XTEProfileType.FullStroke && profileType != (int)ProfileTypes.FullStroke)
                        {
                            return false;
                        }
                    }
                }
            }
            // Reached when every profile is within one of the three kinds, or none of them is one
            // of these kinds.
            return validProfile;
        }

        /// <summary>
        /// Builds the overlay results for the current widget and closes the dialog.
        /// </summary>
        public override void Save(object parameter)
        {
            // Both result lists are emptied so a repeated Save does not append to earlier results.
            if (TorqueProfileData.Count > 0)
            {
                TorqueProfileData.Clear();
            }
            if (TrendAnalysisData.Count > 0)
            {
                TrendAnalysisData.Clear();
            }
            // The PST curve path applies only when the device is one of these five models,
            // connects over RTSACP, Bluetooth serial, HART or Modbus, and shows a PST or EFS curve
            // widget; any other combination falls through to the general loaders.
            if (Device.Identity.DeviceModel.Equals(PRINENOR.Database.ActuatorModelType.XTE3000.ToString()) || Device.Identity.DeviceModel.Equals(PRINENOR.Database.ActuatorModelType.ICON3000.ToString())
                || Device.Identity.DeviceModel.Equals(PRINENOR.Database.ActuatorModelType.ICON2000.ToString()) || Device.Identity.DeviceModel.Equals(PRINENOR.Database.ActuatorModelType.EFS.ToString()) || Device.Identity.DeviceModel.Equals(PRINENOR.Database.ActuatorModelType.F01.ToString()))
            {
                if (Device.Identity.ProtocolType.Equals(PRINENOR.Database.ProtocolType.RTSACP.ToString())
                    || Device.Identity.ConnectionType.Equals("dpi.xters232.serial.bluetooth")
                    || Device.Identity.ProtocolType.Equals("HART")
                    || Device.Identity.ProtocolType.Equals("Modbus"))
                {
                    if ((Device as DeviceUI).WidgetSetName.Equals(PRINENOR.Database.DeviceWidgetSetName.PSTCurveWidget.ToString()) ||
                        (Device as DeviceUI).WidgetSetName.Equals(PRINENOR.Database.DeviceWidgetSetName.EFSCurveWidget.ToString()))
                    {
                        FetchXTE3000TorqueProfileData();
                        IsCancelled = false;
                        CloseView();
                        // Returns early so the general loaders below do not also run for these
                        // widgets.
                        return;
                    }
                }
            }
            if (Device.WidgetSetName.Equals(PRINENOR.Database.DeviceWidgetSetName.TimestampAdvancedDiagnosticsWidget.ToString())
                || Device.WidgetSetName.Equals(PRINENOR.Database.DeviceWidgetSetName.PositionAdvancedDiagnosticsWidget.ToString())
                || Device.WidgetSetName.Equals(PRINENOR.Database.DeviceWidgetSetName.ElapsedTimeAdvancedDiagnosticsWidget.ToString()))
            {
                LoadTrendAnalysisData();
            }
            else
            {
                FetchTorqueProfileData();
            }
            IsCancelled = false;
            CloseView();
        }

        /// <summary>
        /// Builds one TorqueProfileData per overlay from the PSTCurvePart1 and PSTCurvePart2
        /// columns of its TagProfile row; data sets with no row or a null part 1 are skipped.
        /// </summary>
        private void FetchXTE3000TorqueProfileData()
        {
            foreach (var item in _OverlayDataSetCollection)
            {
                var DateFormat = item.ActualValue;
                // Text in the current culture is rewritten with en-US month names so it matches
                // the DatasetID key; text not in this pattern is used unchanged.
                if (DateTime.TryParseExact(DateFormat, "dd MMM yyyy HH:mm:ss.fff", CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime DSTime))
                {
                    DateFormat = DSTime.ToString("dd MMM yyyy HH:mm:ss.fff", new CultureInfo("en-US"));
                }
                var row = Database.GetRowbyDataSetID(TableNames.TagProfile.ToString(), ColumnNames.DatasetID.ToString(), DateFormat);
                if (row != null && row[PRINENOR.Database.ColumnNames.PSTCurvePart1.ToString()] != DBNull.Value)
                {
                    // This local shadows the TorqueProfileData property, which is why the final
                    // add goes through this.
                    var TorqueProfileData = new TorqueProfileData();
                    TorqueProfileData.ActuatorModel = item.ActuatorModel;
                    TorqueProfileData.DataSetName = item.OverlayDataSetValue;
                    TorqueProfileData.ProfileType = Convert.ToInt32(row[ColumnNames.ProfileType.ToString()]);
                    TorqueProfileData.IsCloseToOpen = Convert.ToBoolean(row[ColumnNames.PSTTorqueCurveActuatorClosed.ToString()]);
                    string Part1DataPoints = row[PRINENOR.Database.ColumnNames.PSTCurvePart1.ToString()].ToString();
                    // A part is parsed only if it holds a pair separator ',' or an entry separator
                    // '-'; otherwise it gets an empty dictionary rather than null.
                    if (!string.IsNullOrEmpty(Part1DataPoints) && (Part1DataPoints.Contains('-') || Part1DataPoints.Contains(',')))
                    {
                        TorqueProfileData.Part1DataBytes = GetTimeLapsed(Part1DataPoints);
                    }
                    else
                    {
                        TorqueProfileData.Part1DataBytes = new SortedDictionary<int, string>();
                    }
                    string Part2DataPoints = row[PRINENOR.Database.ColumnNames.PSTCurvePart2.ToString()].ToString();
                    if (!string.IsNullOrEmpty(Part2DataPoints) && (Part2DataPoints.Contains('-') || Part2DataPoints.Contains(',')))
                    {
                        TorqueProfileData.Part2DataBytes = GetTimeLapsed(Part2DataPoints);
                    }
                    else
                    {
                        TorqueProfileData.Part2DataBytes = new SortedDictionary<int, string>();
                    }
                    this.TorqueProfileData.Add(TorqueProfileData);
                }
            }
        }

        /// <summary>
        /// Loads trend parameter curves for each overlay from TagDiagnosticsTrendParams, adding one
        /// TrendAnalysisData per matching row.
        /// </summary>
        private void LoadTrendAnalysisData()
        {
            DatasetType datasetType;
            // Any widget set other than Timestamp or Position maps to ElapsedTime; Save reaches
            // this method only for the three diagnostics widgets.
            if (Device.WidgetSetName.Equals(PRINENOR.Database.DeviceWidgetSetName.TimestampAdvancedDiagnosticsWidget.ToString()))
            {
                datasetType = DatasetType.Timestamp;
            }
            else if (Device.WidgetSetName.Equals(PRINENOR.Database.DeviceWidgetSetName.PositionAdvancedDiagnosticsWidget.ToString()))
            {
                datasetType = DatasetType.Position;
            }
            else
            {
                datasetType = DatasetType.ElapsedTime;
            }
            foreach (var item in _OverlayDataSetCollection)
            {
                // Unlike the profile loaders, this rewrites the overlay item's own ActualValue to
                // the en-US text.
                if (DateTime.TryParseExact(item.ActualValue, "dd MMM yyyy HH:mm:ss.fff", CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime DSTime))
                {
                    item.ActualValue = DSTime.ToString("dd MMM yyyy HH:mm:ss.fff", new CultureInfo("en-US"));
                }
                // Filter text matching tag key, data set ID and dataset type number, for example
                // TagKey='12' and DatasetID='...' and DatasetType='1'; the quoted values pass
                // through EscapeFilterValue.
                var filter = string.Format("{0}='{1}' and {2}='{3}' and {4}='{5}'", ColumnNames.TagKey.ToString(), EscapeFilterValue(item.TagKey)
                    , ColumnNames.DatasetID.ToString(), EscapeFilterValue(item.ActualValue), ColumnNames.DatasetType.ToString(), (int)datasetType);
                foreach (var row in Database.GetRows(PRINENOR.Database.TableNames.TagDiagnosticsTrendParams.ToString(), ColumnNames.DatasetID.ToString(), filter))
                {
                    TrendAnalysisData trendAnalysisData = new TrendAnalysisData();
                    trendAnalysisData.ActuatorModel = item.ActuatorModel;
                    trendAnalysisData.DataSetName = item.OverlayDataSetValue;
                    trendAnalysisData.ParameterType = Convert.ToString(row[ColumnNames.ParameterType.ToString()]);
                    // ParameterValues holds "x,y" pairs joined by '-': "0.5,10-1,12" gives X =
                    // [0.5, 1] and Y = [10, 12], parsed with the invariant culture so '.' is the
                    // decimal point.
                    var parameterValues = row[ColumnNames.ParameterValues.ToString()].ToString().Split('-');
                    double[] XValues = new double[parameterValues.Length];
                    double[] YValues = new double[parameterValues.Length];
                    for (int dataCount = 0; dataCount < parameterValues.Length; dataCount++)
                    {
                        // Every entry must contain a comma, since index 1 of the split is read
                        // without a length check.
                        var XYDataPoints = parameterValues[dataCount].Split(',');
                        XValues[dataCount] = Convert.ToDouble(XYDataPoints[0], CultureInfo.InvariantCulture);
                        YValues[dataCount] = Convert.ToDouble(XYDataPoints[1], CultureInfo.InvariantCulture);
                    }
                    trendAnalysisData.XValues = XValues;
                    trendAnalysisData.YValues = YValues;
                    TrendAnalysisData.Add(trendAnalysisData);
                }
            }
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted filter literal: a'b becomes
        /// a''b. A null value becomes an empty string through Convert.ToString.
        /// </summary>
        private static string EscapeFilterValue(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Parses "position,time" entries joined by '-' into a dictionary sorted by position.
        /// Entries without exactly two parts or with time "0" are dropped: "10,5-20,0-30,7" gives
        /// {10:"5", 30:"7"}. A repeated position makes Add throw, as does a position that is not an
        /// integer.
        /// </summary>
        private SortedDictionary<int, string> GetTimeLapsed(string PositionTimeDataPoints)
        {
            var timeDataPointDictionary = new SortedDictionary<int, string>();
            foreach (var timeDataPoint in PositionTimeDataPoints.Split('-'))
            {
                var PositionTimePoints = timeDataPoint.Split(',');
                if (PositionTimePoints.Count() == 2 && !PositionTimePoints[1].Equals("0"))
                {
                    timeDataPointDictionary.Add(Convert.ToInt32(PositionTimePoints[0]), PositionTimePoints[1]);
                }
            }
            return timeDataPointDictionary;
        }

        /// <summary>
        /// Builds one TorqueProfileData per overlay from the OpenProfile and CloseProfile columns
        /// of its TagProfile row, laying the values out according to actuator model, widget set and
        /// profile type.
        /// </summary>
        private void FetchTorqueProfileData()
        {
            foreach (var overlayDataSet in _OverlayDataSetCollection)
            {
                // Offset into the 101-slot arrays built below, reset to 0 for each data set.
                var startIndex = 0;
                var DateFormat = overlayDataSet.ActualValue;
                if (DateTime.TryParseExact(DateFormat, "dd MMM yyyy HH:mm:ss.fff", CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime DSTime))
                {
                    DateFormat = DSTime.ToString("dd MMM yyyy HH:mm:ss.fff", new CultureInfo("en-US"));
                }
                var row = Database.GetRowbyDataSetID(TableNames.TagProfile.ToString(), ColumnNames.DatasetID.ToString(), DateFormat);
                // Rows without an OpenProfile value are skipped entirely, close profile included.
                if (row != null && row[PRINENOR.Database.ColumnNames.OpenProfile.ToString()] != DBNull.Value)
                {
                    var torqueProfileData = new TorqueProfileData();
                    torqueProfileData.ActuatorModel = overlayDataSet.ActuatorModel;
                    torqueProfileData.DataSetName = overlayDataSet.OverlayDataSetValue;
                    // Only these models, and M2CP only on the PST/FST or max torque widgets, read
                    // the profile type and, for PST types, the stroke positions.
                    if (torqueProfileData.ActuatorModel.Equals(PRINENOR.Database.ActuatorModelType.EHO.ToString())
                        || torqueProfileData.ActuatorModel.Equals(PRINENOR.Database.ActuatorModelType.TEC2.ToString())
                        || torqueProfileData.ActuatorModel.Equals(PRINENOR.Database.ActuatorModelType.Model500.ToString())
                        || torqueProfileData.ActuatorModel.Equals(PRINENOR.Database.ActuatorModelType.XTE3000.ToString())
                        || torqueProfileData.ActuatorModel.Equals(PRINENOR.Database.ActuatorModelType.ICON3000.ToString())
                        || torqueProfileData.ActuatorModel.Equals(PRINENOR.Database.ActuatorModelType.ICON2000.ToString())
                        || torqueProfileData.ActuatorModel.Equals(PRINENOR.Database.ActuatorModelType.EFS.ToString())
                        || torqueProfileData.ActuatorModel.Equals(PRINENOR.Database.ActuatorModelType.F01.ToString())
                        || (torqueProfileData.ActuatorModel.Equals(PRINENOR.Database.ActuatorModelType.M2CP.ToString()) && (Device as DeviceUI).WidgetSetName.Equals(PRINENOR.Database.DeviceWidgetSetName.PSTFSTTorqueProfileWidget.ToString()))
                        || (torqueProfileData.ActuatorModel.Equals(PRINENOR.Database.ActuatorModelType.M2CP.ToString()) && (Device as DeviceUI).WidgetSetName.Equals(PRINENOR.Database.DeviceWidgetSetName.MaxTorqueProfileWidget.ToString())))
                    {
                        torqueProfileData.ProfileType = Convert.ToInt32(row[ColumnNames.ProfileType.ToString()]);
                        // Profile types 2, 4, 8 and 9 need the PST start and end positions from
                        // the data set's TagConfigurationParams row.
                        if (torqueProfileData.ProfileType == 2 || torqueProfileData.ProfileType == 8
                            || torqueProfileData.ProfileType == 4 || torqueProfileData.ProfileType == 9)
                        {
                            var configRow = Database.GetRowbyDataSetID(TableNames.TagConfigurationParams.ToString(), ColumnNames.DatasetID.ToString(), DateFormat);
                            if (configRow == null || configRow[ColumnNames.PSTStartPosition.ToString()] == DBNull.Value)
                            {
                                // Without a PST start position the whole data set is left out of
                                // the results.
                                continue;
                            }
                            torqueProfileData.PSTStartPosition = Convert.ToInt32(configRow[ColumnNames.PSTStartPosition.ToString()]);
                            torqueProfileData.PSTEndPosition = Convert.ToInt32(configRow[ColumnNames.PSTEndPosition.ToString()]);
                            torqueProfileData.ProfileType = Convert.ToInt32(row[ColumnNames.ProfileType.ToString()]);
                            if (torqueProfileData.ProfileType == 2 || torqueProfileData.ProfileType == 8
                                || torqueProfileData.ProfileType == 4 || torqueProfileData.ProfileType == 9)
                            {
                                // A start position of 100 shifts the data to begin at slot 70, so
                                // 31 values fill slots 70 through 100.
                                if (torqueProfileData.PSTStartPosition == 100)
                                {
                                    startIndex = 70;
                                }
                            }
                        }
                    }
                    // This local string shadows the TorqueProfileData property; the final add goes
                    // through this.
                    var TorqueProfileData = row[PRINENOR.Database.ColumnNames.OpenProfile.ToString()].ToString();
                    if (!string.IsNullOrEmpty(TorqueProfileData) && TorqueProfileData.Contains('-'))
                    {
                        // These model and widget combinations copy the open values into 101 slots
                        // from startIndex and then reverse them. With startIndex 70 and 31 values,
                        // slots 70 to 100 fill, and after reversing they occupy slots 0 to 30 in
                        // reverse order with the rest null. Model500 matches on any widget.
                        if (torqueProfileData.ActuatorModel.Equals(PRINENOR.Database.ActuatorModelType.EHO.ToString()) && ((Device as DeviceUI).WidgetSetName.Equals(PRINENOR.Database.DeviceWidgetSetName.PressureProfileWidget.ToString()) || (Device as DeviceUI).WidgetSetName.Equals(PRINENOR.Database.DeviceWidgetSetName.SelfCalibrationPressureProfileWidget.ToString()))
                            || (torqueProfileData.ActuatorModel.Equals(PRINENOR.Database.ActuatorModelType.TEC2.ToString()) && ((Device as DeviceUI).WidgetSetName.Equals(PRINENOR.Database.DeviceWidgetSetName.TorqueProfileWidget.ToString()))
                            || (torqueProfileData.ActuatorModel.Equals(PRINENOR.Database.ActuatorModelType.Model500.ToString())
                            || (torqueProfileData.ActuatorModel.Equals(PRINENOR.Database.ActuatorModelType.M2CP.ToString()) && ((Device as DeviceUI).WidgetSetName.Equals(PRINENOR.Database.DeviceWidgetSetName.PSTFSTTorqueProfileWidget.ToString())))
                            || (torqueProfileData.ActuatorModel.Equals(PRINENOR.Database.ActuatorModelType.M2CP.ToString()) && ((Device as DeviceUI).WidgetSetName.Equals(PRINENOR.Database.DeviceWidgetSetName.MaxTorqueProfileWidget.ToString())))
                            || ((torqueProfileData.ActuatorModel.Equals(PRINENOR.Database.ActuatorModelType.TEC2.ToString()) && ((Device as DeviceUI).WidgetSetName.Equals(PRINENOR.Database.DeviceWidgetSetName.MaxTorqueProfileWidget.ToString())))))))
                        {
                            var openTorque = TorqueProfileData.Split('-');
                            // The split must yield at most 101 minus startIndex values, since each
                            // goes to index i + startIndex.
                            String[] result = new String[101];
                            for (int i = 0; i < openTorque.Count(); i++)
                            {
                                result[i + startIndex] = openTorque[i];
                            }
                            torqueProfileData.OpenTorque = result.Reverse().ToArray();
                        }
                        else if (torqueProfileData.ActuatorModel.Equals(PRINENOR.Database.ActuatorModelType.XTE3000.ToString())
                            || torqueProfileData.ActuatorModel.Equals(PRINENOR.Database.ActuatorModelType.ICON3000.ToString())
                            || torqueProfileData.ActuatorModel.Equals(PRINENOR.Database.ActuatorModelType.ICON2000.ToString())
                            || torqueProfileData.ActuatorModel.Equals(PRINENOR.Database.ActuatorModelType.EFS.ToString())
                            || torqueProfileData.ActuatorModel.Equals(PRINENOR.Database.ActuatorModelType.F01.ToString()))
                        {
                            // XTE-family torque curve widgets get the same padded, reversed
                            // layout; their other widgets keep the plain split.
                            if ((Device as DeviceUI).WidgetSetName.Equals(PRINENOR.Database.DeviceWidgetSetName.TorqueCurveWidget.ToString()) ||
                                (Device as DeviceUI).WidgetSetName.Equals(PRINENOR.Database.DeviceWidgetSetName.XTERS232TorqueCurveWidget.ToString()))
                            {
                                var openTorque = TorqueProfileData.Split('-');
                                String[] result = new String[101];
                                for (int i = 0; i < openTorque.Count(); i++)
                                {
                                    result[i + startIndex] = openTorque[i];
                                }
                                torqueProfileData.OpenTorque = result.Reverse().ToArray();
                            }
                            else
                            {
                                torqueProfileData.OpenTorque = TorqueProfileData.Split('-');
                            }
                        }
                        else
                        {
                            // Other models keep the values in stored order and length.
                            torqueProfileData.OpenTorque = TorqueProfileData.Split('-');
                        }
                    }
                    // The close profile is optional; when the column is null, CloseTorque stays
                    // unset.
                    if (row[PRINENOR.Database.ColumnNames.CloseProfile.ToString()] != DBNull.Value)
                    {
                        TorqueProfileData = row[PRINENOR.Database.ColumnNames.CloseProfile.ToString()].ToString();
                        if (!string.IsNullOrEmpty(TorqueProfileData) && TorqueProfileData.Contains('-'))
                        {
                            // For these combinations the padded close array is reversed only for
                            // profile types 3, 5 and 13, and kept in stored order otherwise.
                            if (torqueProfileData.ActuatorModel.Equals(PRINENOR.Database.ActuatorModelType.EHO.ToString()) && ((Device as DeviceUI).WidgetSetName.Equals(PRINENOR.Database.DeviceWidgetSetName.PressureProfileWidget.ToString()) || (Device as DeviceUI).WidgetSetName.Equals(PRINENOR.Database.DeviceWidgetSetName.SelfCalibrationPressureProfileWidget.ToString()))
                                || (torqueProfileData.ActuatorModel.Equals(PRINENOR.Database.ActuatorModelType.TEC2.ToString()) && ((Device as DeviceUI).WidgetSetName.Equals(PRINENOR.Database.DeviceWidgetSetName.TorqueProfileWidget.ToString()))
                                || (torqueProfileData.ActuatorModel.Equals(PRINENOR.Database.ActuatorModelType.Model500.ToString()))
                                || (torqueProfileData.ActuatorModel.Equals(PRINENOR.Database.ActuatorModelType.M2CP.ToString()) && (Device as DeviceUI).WidgetSetName.Equals(PRINENOR.Database.DeviceWidgetSetName.PSTFSTTorqueProfileWidget.ToString()))))
                            {
                                var closeTorque = TorqueProfileData.Split('-');
                                String[] result = new String[101];
                                for (int i = 0; i < closeTorque.Count(); i++)
                                {
                                    result[i + startIndex] = closeTorque[i];
                                }
                                if (torqueProfileData.ProfileType == 3 || torqueProfileData.ProfileType == 5 || torqueProfileData.ProfileType == 13)
                                {
                                    torqueProfileData.CloseTorque = result.Reverse().ToArray();
                                }
                                else
                                {
                                    torqueProfileData.CloseTorque = result;
                                }
                            }
                            else if ((torqueProfileData.ActuatorModel.Equals(PRINENOR.Database.ActuatorModelType.M2CP.ToString()) && (Device as DeviceUI).WidgetSetName.Equals(PRINENOR.Database.DeviceWidgetSetName.MaxTorqueProfileWidget.ToString()))
                                || (torqueProfileData.ActuatorModel.Equals(PRINENOR.Database.ActuatorModelType.TEC2.ToString()) && (Device as DeviceUI).WidgetSetName.Equals(PRINENOR.Database.DeviceWidgetSetName.MaxTorqueProfileWidget.ToString())))
                            {
                                var closeTorque = TorqueProfileData.Split('-');
                                String[] result = new String[101];
                                for (int i = 0; i < closeTorque.Count(); i++)
                                {
                                    result[i + startIndex] = closeTorque[i];
                                }
                                torqueProfileData.CloseTorque = result.Reverse().ToArray();
                            }
                            else if (torqueProfileData.ActuatorModel.Equals(PRINENOR.Database.ActuatorModelType.XTE3000.ToString())
                                || torqueProfileData.ActuatorModel.Equals(PRINENOR.Database.ActuatorModelType.ICON3000.ToString())
                                || torqueProfileData.ActuatorModel.Equals(PRINENOR.Database.ActuatorModelType.ICON2000.ToString())
                                || torqueProfileData.ActuatorModel.Equals(PRINENOR.Database.ActuatorModelType.EFS.ToString())
                                || torqueProfileData.ActuatorModel.Equals(PRINENOR.Database.ActuatorModelType.F01.ToString()))
                            {
                                // XTE-family torque curve widgets pad the close array but, unlike
                                // the open array, keep it unreversed.
                                if ((Device as DeviceUI).WidgetSetName.Equals(PRINENOR.Database.DeviceWidgetSetName.TorqueCurveWidget.ToString()) ||
                                    (Device as DeviceUI).WidgetSetName.Equals(PRINENOR.Database.DeviceWidgetSetName.XTERS232TorqueCurveWidget.ToString()))
                                {
                                    var closeTorque = TorqueProfileData.Split('-');
                                    String[] result = new String[101];
                                    for (int i = 0; i < closeTorque.Count(); i++)
                                    {
                                        result[i + startIndex] = closeTorque[i];
                                    }
                                    torqueProfileData.CloseTorque = result;
                                }
                                else
                                {
                                    torqueProfileData.CloseTorque = TorqueProfileData.Split('-');
                                }
                            }
                            else
                            {
                                torqueProfileData.CloseTorque = TorqueProfileData.Split('-');
                            }
                        }
                    }
                    // Added even when neither profile string contained '-', in which case the
                    // torque arrays stay unset.
                    this.TorqueProfileData.Add(torqueProfileData);
                }
            }
        }

        /// <summary>
        /// Returns the selected overlay to the end of its parent tag's list; the cast relies on
        /// Parent being the DatabaseData set by GetDatasetItems or UpdateDatasetItems.
        /// </summary>
        public override void Remove(object parameter)
        {
            if (_SelectedOverlayDataSet != null)
            {
                (_SelectedOverlayDataSet.Parent as DatabaseData).DataSetCollection.Add(_SelectedOverlayDataSet);
                OverlayDataSetCollection.Remove(_SelectedOverlayDataSet);
                IsRemoveEnabled = false;
            }
            // Reselects the first data set of the currently selected tag, which may not be the tag
            // that just got the data set back.
            if (SelectedDatabaseTag != null)
            {
                SelectedDatabaseTag.SelectedDataSetID = SelectedDatabaseTag.DataSetCollection.FirstOrDefault();
            }
        }

        public override void RemoveAll(object parameter)
        {
            // Nothing changes unless the user confirms with OK.
            if (VAMessageBox.Show_OkCancel(ResourceProvider, ResourceProvider.GetString(ViewResources.res_RemoveAllDataSets), ViewResources.res_ApplicationTitle, MessageIcon.InformationIcon) == MessageBoxResult.OK)
            {
                //Add all items in OverlayDataSetCollection
                foreach (var dataSet in _OverlayDataSetCollection)
                {
                    (dataSet.Parent as DatabaseData).DataSetCollection.Add(dataSet);
                }

                // Cleared after the loop, since removing items inside the foreach would change the
                // collection being enumerated.
                OverlayDataSetCollection.Clear();
                IsRemoveEnabled = false;
                if (SelectedDatabaseTag != null)
                {
                    SelectedDatabaseTag.SelectedDataSetID = SelectedDatabaseTag.DataSetCollection.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Discards the dialog; the result lists keep whatever an earlier Save left in them.
        /// </summary>
        public override void Cancel(object parameter)
        {
            IsCancelled = true;
            CloseView();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Close is null-checked because the dialog may have no subscriber.
        /// </summary>
        public void CloseView()
        {
            if (Close != null)
            {
                Close();
            }
        }

        /// <summary>
        /// Reruns the filter with the current TagOrPartialTag; non-empty search text takes effect
        /// only through this call.
        /// </summary>
        public void SearchTags()
        {
            if (_CollectionView != null)
            {
                _CollectionView.Refresh();
            }
        }

        /// <summary>
        /// Reads every row of the Tag table: new tag names get their data sets loaded and are
        /// added, existing names only get missing data sets merged in. Names compare exactly and
        /// case-sensitively, so calling this again refreshes the list without duplicating tags.
        /// </summary>
        internal void UpdateCollection()
        {
            foreach (DataRow row in Database.GetDataTable(PRINENOR.Database.TableNames.Tag.ToString()).Rows)
            {
                var databaseData = new DatabaseData();
                databaseData.FieldName = row[PRINENOR.Database.ColumnNames.Tag.ToString()].ToString();
                databaseData.PrimaryKey = Convert.ToInt32(row[PRINENOR.Database.ColumnNames.TagKey.ToString()]);

                if (TagCollection.Where(t => t.FieldName.Equals(databaseData.FieldName)).FirstOrDefault() == null)
                {
                    // Data sets are loaded before the tag is added, so it enters the list already
                    // populated.
                    GetDatasetItems(databaseData);
                    TagCollection.Add(databaseData);
                }
                else
                {
                    UpdateDatasetItems(TagCollection.Where(t => t.FieldName.Equals(databaseData.FieldName)).FirstOrDefault());
                }
            }
        }

        //Update the New Dataset values
        private void UpdateDatasetItems(DatabaseData selectedTag)
        {
            // The data set source follows the same widget test as GetDatasetItems.
            ObservableCollection<DataSetValue> dataSetValues;
            if (Device.WidgetSetName.Equals(PRINENOR.Database.DeviceWidgetSetName.TimestampAdvancedDiagnosticsWidget.ToString())
                || Device.WidgetSetName.Equals(PRINENOR.Database.DeviceWidgetSetName.PositionAdvancedDiagnosticsWidget.ToString())
                || Device.WidgetSetName.Equals(PRINENOR.Database.DeviceWidgetSetName.ElapsedTimeAdvancedDiagnosticsWidget.ToString()))
            {
                dataSetValues = Database.GetTrendAnalysisDataSetCollection(selectedTag.FieldName, Device);
            }
            else
            {
                dataSetValues = Database.GetProfileDataSetCollection(selectedTag.FieldName, Device);
            }

            foreach (var dataSetValue in dataSetValues)
            {
                // A fetched data set is appended only when neither the tag's list nor the overlay
                // list already holds one with the same ActualValue, so data sets moved to the
                // overlay are not offered twice.
                if (selectedTag.DataSetCollection.Where(t => t.ActualValue.Equals(dataSetValue.ActualValue)).FirstOrDefault() == null
                    && _OverlayDataSetCollection.Where(t => t.ActualValue.Equals(dataSetValue.ActualValue)).FirstOrDefault() == null)
                {
                    dataSetValue.Parent = selectedTag;
                    selectedTag.DataSetCollection.Add(dataSetValue);
                }
            }
        }
        #endregion

        #region Dispose

        /// <summary>
        /// When disposing, empties and drops the tag, result and overlay collections and the
        /// selected tag's data set list, and drops the database and view references before the base
        /// class runs.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (TagCollection != null)
                {
                    TagCollection.Clear();
                    TagCollection = null;
                }

                if (TorqueProfileData != null)
                {
                    TorqueProfileData.Clear();
                    TorqueProfileData = null;
                }

                if (_OverlayDataSetCollection != null)
                {
                    _OverlayDataSetCollection.Clear();
                    _OverlayDataSetCollection = null;
                }

                // The selected tag's data set list is emptied as well, since it is held through
                // selectedDatabaseTag after TagCollection is cleared.
                if (selectedDatabaseTag != null && selectedDatabaseTag.DataSetCollection != null)
                {
                    selectedDatabaseTag.DataSetCollection.Clear();
                    selectedDatabaseTag.DataSetCollection = null;
                }

                if (Database != null)
                {
                    Database = null;
                }

                if (_CollectionView != null)
                {
                    _CollectionView = null;
                }
            }
            base.Dispose(isDisposable);
        }

        #endregion
    }
}
