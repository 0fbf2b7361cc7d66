/*
 * Backs a custom report screen. It loads the tags whose actuator model is not in an excluded list,
 * and gives each tag a header item plus the saved data sets of every report widget. It filters
 * tags by four group columns, by typed text or by polled devices, copies flagged data sets into an
 * ordered report list, and lets the user reorder or remove them. Save turns that list into print
 * configuration and hands it to report generation. _FilterTagCollection keeps the tag set every
 * search starts from. CustomReportCollection is the report list that Add, Remove, the move methods
 * and Save share.
 */
#region Namespaces

using DPI.Database.SQLite;
using DPI.Localization;
using DPI.UI;
using DPI.Util;
using Microsoft.Practices.Composite.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PRINENOR.Database;
using DPI.Common;
#endregion

namespace PRINENOR.Controls.Reports
{
    /// <summary>
    /// The tag and group fields, the Database access and the report helpers it relies on come from
    /// BaseViewModel.
    /// </summary>
    public class CustomReportViewModel : BaseViewModel
    {
        #region Variable(s)
        /// <summary>
        /// Maps each widget key to its localized label; the key is stored as OverlayDataSetValue
        /// and later sent to the report as WidgetName, while the label becomes the item's
        /// ActuatorModel and the report Label.
        /// </summary>
        private Dictionary<string, string> _WidgetCollection;
        /// <summary>
        /// Report items chosen so far, in print order; each item's ActualValue holds the owning
        /// tag's FieldName and its DisplayValue the data set identifier.
        /// </summary>
        private ObservableCollection<DataSetValue> _CustomReportCollection;
        private DataSetValue _SelectedCustomReport;
        /// <summary>
        /// Bound flag that is false after RemoveAll or when Remove leaves the report list empty.
        /// </summary>
        private bool _EnableDisable;
        /// <summary>
        /// Row the move-up and move-down commands act on; it is updated after each move so the
        /// moved item stays selected.
        /// </summary>
        private int _SelectedRowIndex;
        private bool _ConncetdTagsOnly;
        #endregion

        #region Event(s)
        public event OnClosedDelegate Close;
        #endregion

        #region Constructor(s)
        /// <summary>
        /// Dictionary keys must be distinct because Add throws on a repeated key; two keys can
        /// share a label, as both torque curve widgets use res_TorqueCurve.
        /// </summary>
        public CustomReportViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider) : base(unityContainer, eventAggregator, resourceProvider)
        {
            //Initialize containers
            _TagCollection = new ObservableCollectionEx<DatabaseData>();
            _FilterTagCollection = new ObservableCollection<DatabaseData>();
            _CustomReportCollection = new ObservableCollection<DataSetValue>();
            //Initialize dictionary
            _WidgetCollection = new Dictionary<string, string>();
            _WidgetCollection.Add("StatusMonitorWidget", ResourceProvider.GetString("res_StatusMonitor"));
            _WidgetCollection.Add("DetailedSetUpWidget", ResourceProvider.GetString("res_DetailedSetup"));
            _WidgetCollection.Add("FactorySettingWidget", ResourceProvider.GetString("res_FactorySettings"));
            _WidgetCollection.Add("TorqueProfileWidget", ResourceProvider.GetString("res_TorqueProfile"));
            _WidgetCollection.Add("MaxTorqueProfileWidget", ResourceProvider.GetString("res_MaxTorqueProfile"));
            _WidgetCollection.Add("PSTFSTTorqueProfileWidget", ResourceProvider.GetString("res_PSTFSTTorqueProfile"));
            _WidgetCollection.Add("TorqueCurveWidget", ResourceProvider.GetString("res_TorqueCurve"));
            _WidgetCollection.Add("PSTCurveWidget", ResourceProvider.GetString("res_PSTCurve"));
            _WidgetCollection.Add("PressureProfileWidget", ResourceProvider.GetString("res_PressureProfile"));
            _WidgetCollection.Add("SelfCalibrationPressureProfileWidget", ResourceProvider.GetString("res_SelfCalibration"));
            _WidgetCollection.Add("XTERS232TorqueCurveWidget", ResourceProvider.GetString("res_TorqueCurve"));

            // Order matters: LoadAvailableReportItems walks _TagCollection, so the tags must be
            // loaded and pruned before it runs.
            GetAndUpdateGroup();
            GetAndUpdateTags();
            LoadAvailableReportItems();
        }
        #endregion

        #region Property(ies)

        public override DatabaseData SelectedDatabaseTag
        {
            get { return _SelectedDatabaseTag; }
            set
            {
                _SelectedDatabaseTag = value;
                // Flags the first data set of the newly selected tag so that Add copies it by
                // default; after LoadAvailableReportItems has filled the list, that first entry is
                // the tag header item.
                if (_SelectedDatabaseTag != null) { if (_SelectedDatabaseTag.DataSetCollection != null && _SelectedDatabaseTag.DataSetCollection.Count > 0) { _SelectedDatabaseTag.DataSetCollection.FirstOrDefault().IsDataSetValueChanged = true; } }
              
                OnPropertyChanged("SelectedDatabaseTag");
            }
        }

        public ObservableCollection<DataSetValue> CustomReportCollection
        {
            get
            {
                return _CustomReportCollection;
            }
            set
            {
                _CustomReportCollection = value;
                OnPropertyChanged("CustomReportCollection");
            }
        }

        public DataSetValue SelectedCustomReport
        {
            get
            {
                return _SelectedCustomReport;
            }
            set
            {
                _SelectedCustomReport = value;
                OnPropertyChanged("SelectedCustomReport");
            }
        }

        public bool EnableDisable
        {
            get
            {
                return _EnableDisable;
            }

            set
            {
                _EnableDisable = value;
                OnPropertyChanged("EnableDisable");
            }
        }

        public int SelectedRowIndex
        {
            get { return _SelectedRowIndex; }
            set
            {
                _SelectedRowIndex = value;
                OnPropertyChanged("SelectedRowIndex");
            }
        }

        public bool ConncetdTagsOnly
        {
            get { return _ConncetdTagsOnly; }
            set
            {
                _ConncetdTagsOnly = value;
                // When turned on, the list is narrowed to polled devices; when turned off, the
                // full search source is restored and its first tag is reselected.
                if (_ConncetdTagsOnly)
                {
                    UpdateConncetdTagList();
                }
                else
                {
                    TagCollection = _FilterTagCollection;
                    SelectedDatabaseTag = _TagCollection.FirstOrDefault();
                }
                OnPropertyChanged("ConncetdTagsOnly");
            }
        }

        /// <summary>
        /// Property containing the Serial Number or Tag which is entered in the Tag Text box
        /// on the Tag View.
        /// </summary>
        public override string TagOrPartialTag
        {
            get
            {
                return _TagOrPartialTag;
            }
            set
            {
                _TagOrPartialTag = value;
                // Clearing the text rebuilds the list with only the group filters applied; typed
                // text itself is applied through SearchTags.
                if (string.IsNullOrEmpty(_TagOrPartialTag))
                {
                    UpdateDatabaseTags();
                }
                // Re-narrows to polled devices so the connected-only view survives a text change.
                if (_ConncetdTagsOnly) { UpdateConncetdTagList(); }
                   
                OnPropertyChanged("TagOrPartialTag");
            }
        }

        #endregion

        #region Private Method(s)
        /// <summary>
        /// For each tag, adds a header entry first and then, per widget, the stored data sets of
        /// that tag's actuator model in reverse order. Entries that are null, have no display text
        /// or read "&lt;new&gt;" are skipped, so only saved data sets are offered.
        /// </summary>
        private void LoadAvailableReportItems()
        {
            foreach (var item in _TagCollection)
            {
                item.DataSetCollection.Add(new DataSetValue()
                {
                    OverlayDataSetValue = "TagHeader",
                    IsDataSetValueChanged = true,//Select new item by default.
                    ActuatorModel = ResourceProvider.GetString("res_TagHeader"),
                    DisplayValue = ResourceProvider.GetString("res_NA"),
                    Guid = Guid.NewGuid()
                });
                foreach (var outerItem in _WidgetCollection)
                {
                    // The database value is converted to a byte and cast to ActuatorModelType, and
                    // its enum name is passed as the model filter for the data set query.
                    ActuatorModel = ((ActuatorModelType)(Convert.ToByte(Database.GetActuatorModel(item.FieldName)))).ToString();
                    foreach (var innerItem in Database.GetDatasetCollection(outerItem.Key, item.FieldName, true, ActuatorModel).Reverse())
                    {
                        if (innerItem != null && !string.IsNullOrEmpty(innerItem.DisplayValue) && !innerItem.DisplayValue.Equals("<new>"))
                        {
                            // The database item's DisplayValue goes into DataSetValues and its
                            // ActualValue into DisplayValue; Save later uses DisplayValue as the
                            // DatasetID.
                            item.DataSetCollection.Add(new DataSetValue()
                            {
                                OverlayDataSetValue = outerItem.Key,
                                ActuatorModel = outerItem.Value,
                                DataSetValues = innerItem.DisplayValue,
                                DisplayValue = innerItem.ActualValue,
                                Guid = Guid.NewGuid()
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads all tags, then drops every tag whose ActuatorModel is in the listed codes before
        /// the list becomes the search source.
        /// </summary>
        private void GetAndUpdateTags()
        {
            //Get all tags
            GetTagCollection();
            //Do not display tags witch are display only.
            List<int> nonSupportedModel = new List<int>() { 0, 1, 2, 5, 6, 7, 100, 101 };
            // The matches are collected with ToList first, so removing them does not disturb the
            // enumeration of TagCollection.
            var removeDisplayOnlyTags = TagCollection.Where(t1 => nonSupportedModel.Contains(t1.ActuatorModel)).ToList();
            foreach (var removeOnlyDisplayTag in removeDisplayOnlyTags)
            {
                TagCollection.Remove(removeOnlyDisplayTag);
            }
            // From here on, every search is built from this pruned set.
            _FilterTagCollection = TagCollection;
            SelectedDatabaseTag = TagCollection.FirstOrDefault();
        }

        internal void SearchTags()
        {
            UpdateDatabaseTags();
        }

        /// <summary>
        /// Rebuilds the visible tag list from a copy of the search source. It applies each of the
        /// four group filters in turn, then the case-insensitive text filter, and sorts by
        /// FieldName. For example, with text "v1", tags "AV10" and "bv12" both match because both
        /// sides are lowercased.
        /// </summary>
        public override void UpdateDatabaseTags()
        {
            // Working on a copy leaves _FilterTagCollection intact, so consecutive searches always
            // start from the full set.
            ObservableCollection<DatabaseData> newCollection = new ObservableCollection<DatabaseData>(_FilterTagCollection);

            //As the user may search for consecutive Tags.
            //we need clear the Overlay list which is party accroding to the selction
            UpdateSearchResult(_TagGroup1, 1, newCollection);
            UpdateSearchResult(_TagGroup2, 2, newCollection);
            UpdateSearchResult(_TagGroup3, 3, newCollection);
            UpdateSearchResult(_TagGroup4, 4, newCollection);

            if (!string.IsNullOrEmpty(_TagOrPartialTag))
            {
                TagCollection = new ObservableCollection<DatabaseData>(newCollection.Where(T => T.FieldName.ToLower().Contains(_TagOrPartialTag.ToLower())).OrderBy(t => t.FieldName));
            }
            else
            {
                TagCollection = new ObservableCollection<DatabaseData>(newCollection.OrderBy(t => t.FieldName));
            }

            // With no matches, the previously selected tag's data sets are cleared so no stale
            // items stay visible.
            if (TagCollection.Count == 0)
            {
                if (_SelectedDatabaseTag != null && _SelectedDatabaseTag.DataSetCollection != null)
                {
                    _SelectedDatabaseTag.DataSetCollection.Clear();
                }
            }
            else
            {
                UpdateSearchCollection(_TagCollection);
                // In connected-only mode the first match is reselected so its header entry becomes
                // flagged.
                if (_ConncetdTagsOnly) { SelectedDatabaseTag = TagCollection.FirstOrDefault(); }
            }
            
        }

        /// <summary>
        /// Method to filter the collection based on the selection.
        /// </summary>
        /// <param name="tagGroup">Serach text</param>
        /// <param name="groupNumber">Column No. in Tag View Seach Selection.</param>
        /// <param name="dataBaseCollection">tag collection to be displayed in Tag view</param>
        public override void UpdateSearchResult(string tagGroup, int groupNumber, ObservableCollection<DatabaseData> dataBaseCollection)
        {
            // An empty group value leaves the collection unchanged. Otherwise every tag in this
            // group column, or with any subgroup equal to the value, is removed first, and then
            // the matching tags are added back. Re-adding skips any tag whose PrimaryKey is
            // already present.
            if (!string.IsNullOrEmpty(tagGroup))
            {
                foreach (var database in _FilterTagCollection.Where(T => T.GroupNumber.Equals(groupNumber)
                                                                           || (!string.IsNullOrEmpty(T.SubGroupName1) && T.SubGroupName1.Equals(tagGroup))
                                                                              || (!string.IsNullOrEmpty(T.SubGroupName2) && T.SubGroupName2.Equals(tagGroup))
                                                                              || (!string.IsNullOrEmpty(T.SubGroupName3) && T.SubGroupName3.Equals(tagGroup))
                                                                              || (!string.IsNullOrEmpty(T.SubGroupName4) && T.SubGroupName4.Equals(tagGroup))))
                {
                    dataBaseCollection.Remove(database);
                }
                // "(all)" re-adds every tag of this group number. For example, choosing "North" in
                // column 2 removes the group 2 tags and re-adds only those with a subgroup named
                // "North".
                if (tagGroup.Equals("(all)"))
                {
                    foreach (var database in _FilterTagCollection.Where(T => T.GroupNumber.Equals(groupNumber)))
                    {
                        if (dataBaseCollection.Where(T => T.PrimaryKey.Equals(database.PrimaryKey)).FirstOrDefault() == null)
                        {
                            dataBaseCollection.Add(database);
                        }
                    }
                }
                else
                {
                    foreach (var database in _FilterTagCollection.Where(T => (!string.IsNullOrEmpty(T.SubGroupName1) && T.SubGroupName1.Equals(tagGroup))
                                                                               || (!string.IsNullOrEmpty(T.SubGroupName2) && T.SubGroupName2.Equals(tagGroup))
                                                                                  || (!string.IsNullOrEmpty(T.SubGroupName3) && T.SubGroupName3.Equals(tagGroup))
                                                                                  || (!string.IsNullOrEmpty(T.SubGroupName4) && T.SubGroupName4.Equals(tagGroup))))
                    {
                        if (dataBaseCollection.Where(T => T.PrimaryKey.Equals(database.PrimaryKey)).FirstOrDefault() == null)
                        {
                            dataBaseCollection.Add(database);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method to Cancel(Exit) the Custom Report View
        /// </summary>
        /// <param name="parameter">NA</param>
        public override void Cancel(object parameter)
        {
            CloseView();
        }

        /// <summary>
        /// Method to close the Custom Report View
        /// </summary>
        public void CloseView()
        {
            // Raised only when a handler is attached, so Cancel does nothing without one.
            if (Close != null)
            {
                Close();
            }
        }

        public override void AddAll(object parameter)
        {
            var dialogView = new TagInformationView(UnityContainer, EventAggregator, ResourceProvider, SelectedDatabaseTag);
            dialogView.Dispose();
        }

        /// <summary>
        /// To add the tag to the report view screen that is selected in the overlay
        /// </summary>
        /// <param name="parameter">NA</param>
        public override void Add(object parameter)
        {
            // Copies every flagged data set of the selected tag into the report list and stamps it
            // with the tag's FieldName. It then clears the flag so a second Add does not duplicate
            // the entry, and finally selects the first report item.
            if (_SelectedDatabaseTag != null)
            {
                foreach (var databaseData in _SelectedDatabaseTag.DataSetCollection)
                {
                    if (databaseData.IsDataSetValueChanged)
                    {
                        EnableDisable = CustomReportCollection.Count >= 0;
                        CustomReportCollection.Add(new DataSetValue()
                        {
                            OverlayDataSetValue = databaseData.OverlayDataSetValue,
                            ActualValue = _SelectedDatabaseTag.FieldName,
                            ActuatorModel = databaseData.ActuatorModel,
                            DataSetValues = databaseData.DataSetValues,
                            DisplayValue = databaseData.DisplayValue,
                            Guid = databaseData.Guid,
                        });
                        databaseData.IsDataSetValueChanged = false;
                    }
                }
                SelectedCustomReport = CustomReportCollection.FirstOrDefault();
            }

        }

        /// <summary>
        /// To remove the tag from the report view screen that is selected in the overlay
        /// </summary>
        /// <param name="parameter">DataSetValue</param>
        public override void Remove(object parameter)
        {
            // Only DataSetValue elements of the passed sequence are removed, and anything else is
            // ignored. They are snapshotted with ToList first, so the loop does not depend on the
            // passed sequence if that sequence changes as items are removed.
            if (parameter is System.Collections.IEnumerable customReportItems)
            {
                var selectedItems = customReportItems.OfType<DataSetValue>().ToList();
                foreach (var item in selectedItems)
                {
                    CustomReportCollection.Remove(item);
                }
            }
            EnableDisable = CustomReportCollection.Count > 0;
        }

        /// <summary>
        /// To remove all tag from the report view screen that is selected in the overlay
        /// </summary>
        /// <param name="parameter"></param>
        public override void RemoveAll(object parameter)
        {
            CustomReportCollection.Clear();
            EnableDisable = false;
        }

        /// <summary>
        /// To move the selected report item one row up
        /// </summary>
        /// <param name="parameter"></param>
        public override void Browse(object parameter)
        {
            // Moves the item at SelectedRowIndex up one row, but only when exactly one item is
            // passed; more than one shows a warning and moves nothing.
            if (parameter == null) { return; }
            if ((parameter as System.Collections.IEnumerable).OfType<DataSetValue>().Count() > 1)
            {
                VAMessageBox.Show(ResourceProvider, "res_OnlyOneItemCanbeMovedAtTime", "res_ApplicationTitle", MessageIcon.WarningIcon, true);
            }
            if ((parameter as System.Collections.IEnumerable).OfType<DataSetValue>().Count() == 1)
            {
                int oldRowIndex = _SelectedRowIndex;
                // Row 0 cannot move up. For example, index 2 removes the item, reinserts it at 1
                // and sets SelectedRowIndex to 1.
                if (oldRowIndex > 0)
                {
                    DataSetValue item = _CustomReportCollection[oldRowIndex];
                    CustomReportCollection.RemoveAt(oldRowIndex);
                    CustomReportCollection.Insert(oldRowIndex - 1, item);
                    SelectedRowIndex = oldRowIndex - 1;
                }
            }
        }

        /// <summary>
        /// To move the selected report item one row down
        /// </summary>
        /// <param name="parameter"></param>
        public override void Update(object parameter)
        {
            // Moves the item at SelectedRowIndex down one row under the same single-item rule as
            // Browse.
            if (parameter == null) { return; }
            if ((parameter as System.Collections.IEnumerable).OfType<DataSetValue>().Count() > 1)
            {
                VAMessageBox.Show(ResourceProvider, "res_OnlyOneItemCanbeMovedAtTime", "res_ApplicationTitle", MessageIcon.WarningIcon, true);
            }
            if ((parameter as System.Collections.IEnumerable).OfType<DataSetValue>().Count() == 1)
            {
                int oldRowIndex = SelectedRowIndex;
                if (oldRowIndex < 0)
                {
                    return;
                }
                // The last row stays put. For example, with three items, index 1 moves to 2, while
                // index 2 fails 3 < 3 and is not moved.
                if ((oldRowIndex + 1) < _CustomReportCollection.Count)
                {
                    DataSetValue item = _CustomReportCollection[oldRowIndex];
                    CustomReportCollection.RemoveAt(oldRowIndex);
                    CustomReportCollection.Insert(oldRowIndex + 1, item);
                    SelectedRowIndex = oldRowIndex + 1;
                }
            }
        }

        /// <summary>
        /// Builds the list in polled-device order, taking the first tag in the current
        /// _TagCollection whose FieldName equals each device tag. Devices without a matching tag
        /// are skipped, and tags without a polled device drop out.
        /// </summary>
        private void UpdateConncetdTagList()
        {
            DeviceIdentifierList lstdevice = GetPolledDeviceList();
            
            ObservableCollection<DatabaseData> tagCollection = new ObservableCollection<DatabaseData>();
            foreach (var identity in lstdevice)
            {
                var data = _TagCollection.Where(t => t.FieldName == identity.DeviceTag)?.FirstOrDefault();
                if (data!=null)
                {
                    tagCollection.Add(data);
                }
            }
            TagCollection = tagCollection;
            SelectedDatabaseTag = TagCollection.FirstOrDefault();
        }
        #endregion

        #region Public Method(s)
        /// <summary>
        /// Groups the report items by tag and then by widget into the print configuration, and then
        /// pads each tag's list so every widget name appears. It stops when no print configuration
        /// is returned for the joined tag names.
        /// </summary>
        public override void Save(object parameter)
        {
            string tag = string.Empty;
            tag = GetTagName();
            PrintConfigData printReportData = GetPrintConfigData(tag);
            if (printReportData == null) { return; }
            List<string> widgetList = new List<string>() { "StatusMonitorWidget", "DetailedSetUpWidget", "TorqueProfileWidget", "MaxTorqueProfileWidget", "PSTFSTTorqueProfileWidget", "TorqueCurveWidget", "XTERS232TorqueCurveWidget","PSTCurveWidget", "PressureProfileWidget", "SelfCalibrationPressureProfileWidget", "FactorySettingWidget" };
            printReportData.IsTagHeaderRequired = true;
            printReportData.IsQuickReport = true;
            _CustomReportCollection.ToList().ForEach(cr =>
            {
                ReportData item = new ReportData() { WidgetName = cr.OverlayDataSetValue, DatasetID = cr.DisplayValue, Label = cr.ActuatorModel };
                // A tag seen for the first time gets a new list holding this item.
                if (printReportData.TagViewCollection.Keys.Where(k => k.Equals(cr.ActualValue)).FirstOrDefault() == null)
                {
                    printReportData.TagViewCollection.Add(cr.ActualValue, new List<ReportData>() { item });
                }
                else
                {
                    if (printReportData.TagViewCollection[cr.ActualValue].Where(t => t.WidgetName.Equals(item.WidgetName)).FirstOrDefault() == null)
                    {
                        printReportData.TagViewCollection[cr.ActualValue].Add(item);
                    }
                    else
                    {
                        // If the same tag and widget already have an entry, this data set ID is
                        // appended unless already listed. For example, IDs 3, 5 and 3 give "3,5".
                        // The first item's label is kept.
                        if (!printReportData.TagViewCollection[cr.ActualValue].Where(t => t.WidgetName.Equals(item.WidgetName)).FirstOrDefault().DatasetID.Split(',').Contains(cr.DisplayValue))
                        {
                            ReportData exitingItem = printReportData.TagViewCollection[cr.ActualValue].Where(t => t.WidgetName.Equals(item.WidgetName)).FirstOrDefault();
                            exitingItem.DatasetID = String.Format("{0},{1}", exitingItem.DatasetID, cr.DisplayValue);
                        }
                    }
                }

            });
            foreach (var tagViewCollKey in printReportData.TagViewCollection.Keys)
            {
                widgetList.ForEach(widget =>
                {
                    // Each widget missing for a tag is appended with an empty DatasetID and Label,
                    // after the chosen entries and in widgetList order.
                    if (printReportData.TagViewCollection[tagViewCollKey].Any(item => item.WidgetName == widget) == false)
                    {
                        printReportData.TagViewCollection[tagViewCollKey].Add(new ReportData() { WidgetName = widget, DatasetID = string.Empty, Label = string.Empty });

                    }
                });
            }
            GenerateReport(printReportData, ReportGenerationType.Custom, null, _CustomReportCollection);
        }

        /// <summary>
        /// Joins the distinct tag names of the report items with commas in first-seen order. For
        /// example, items for A, B and A give "A,B"; an empty list gives an empty string.
        /// </summary>
        private string GetTagName()
        {
            string tag = string.Empty;
            _CustomReportCollection.ToList().ForEach(rc =>
            {
                if (string.IsNullOrEmpty(tag)) { tag = rc.ActualValue; }
                else
                {
                    if (!tag.Split(',').Contains(rc.ActualValue))
                    {
                        tag = string.Format("{0},{1}", tag, rc.ActualValue);
                    }
                }
            });
            return tag;
        }
        #endregion

        #region Dispose(s)
        /// <summary>
        /// Clears and releases the collections and drops the Close handlers. Setting
        /// SelectedDatabaseTag to null goes through the overridden setter, whose null check lets it
        /// pass.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (_FilterTagCollection != null)
                {
                    _FilterTagCollection.Clear();
                    _FilterTagCollection = null;
                }
                if (_CustomReportCollection != null)
                {
                    _CustomReportCollection.Clear();
                    _CustomReportCollection = null;
                }
                Close = null;
                SelectedCustomReport = null;
                _CollectionView = null;
                SelectedDatabaseTag = null;
            }

            base.Dispose(isDisposable);
        }
        #endregion
    }
}
