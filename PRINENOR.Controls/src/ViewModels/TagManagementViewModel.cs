/*
 * Lets a user browse stored tags, narrow them by four group selections and a name search, view one
 * tag's details and start delete, copy, open or modify actions. Setting any of TagGroup1–TagGroup4
 * rebuilds the list through UpdateDatabaseTags and selects its first tag; selecting a tag reads
 * its Tag table row and fills the protocol, actuator and descriptor fields. Delete, open and
 * modify only publish WidgetInfo events through _UpdateControlEvent, while copy opens CopyTagView.
 * After delete, copy or modify the list is reloaded, the search text cleared and the first tag
 * selected again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using DPI.DataGridViewManager.Models;
using Microsoft.Practices.Composite.Events;
using DPI.Localization;
using DPI.FF.Model;
using DPI.FF.ViewModels;
using DPI.FF.Controller;
using DPI.Hart;
using DPI.Modbus;
using DPI.RTSACP;
using DPI.SnapOn;
using DPI.XTERS232;
using PRINENOR.Controls.Events;
using PRINENOR.Controls.Tables;
using PRINENOR.Controls.Utilities;
using PRINENOR.Controls.Views;
using VA.Database;
using WpfGrid;
using DPI.UI;
using VA.FF;
using DPI.Util;

namespace PRINENOR.Controls.ViewModels
{
    public class TagManagementViewModel : BaseViewModel
    {
        #region Data Members

        /// <summary>
        /// The new modifier hides the base class member named Close; CloseView raises this event,
        /// so handlers attached through a BaseViewModel reference do not receive it.
        /// </summary>
        public new event OnClosedDelegate Close;
        /// <summary>
        /// Holds the name of the last non-null selection and is handed to CopyTagView by Add.
        /// </summary>
        private string _SelectedTag = string.Empty;
        private string _Descriptor = string.Empty;
        private string _DeviceProtocol = string.Empty;
        private string _ProtocolTag = string.Empty;
        private bool _IsEnabledButton;
        /// <summary>
        /// Shows or hides the protocol tag fields; it starts collapsed and SetDeviceProtocol makes
        /// it visible only for a recognized protocol.
        /// </summary>
        private Visibility _Visibility = Visibility.Collapsed;
        private Visibility _ActuatorSNVisibility;
        private bool _IsModifyDeleteEnabled;

        #endregion

        #region Public Members

        public override string TagGroup1
        {
            get
            {
                return _TagGroup1;
            }
            // Each group setter stores the value, rebuilds the list through UpdateDatabaseTags and
            // selects its first tag, which loads that tag's details; an empty result selects null.
            set
            {
                _TagGroup1 = value;
                UpdateDatabaseTags();
                SelectedDatabaseTag = TagCollection.FirstOrDefault();
                OnPropertyChanged ("TagGroup1");
            }
        }

        /// <summary>
        /// Same order as TagGroup1: the list is rebuilt before FirstOrDefault is taken, so the
        /// selection comes from the new filter and not the previous one.
        /// </summary>
        public override string TagGroup2
        {
            get
            {
                return _TagGroup2;
            }
            set
            {
                _TagGroup2 = value;
                UpdateDatabaseTags();
                SelectedDatabaseTag = TagCollection.FirstOrDefault();
                OnPropertyChanged("TagGroup2");
            }
        }

        public override string TagGroup3
        {
            get
            {
                return _TagGroup3;
            }
            set
            {
                _TagGroup3 = value;
                UpdateDatabaseTags();
                SelectedDatabaseTag = TagCollection.FirstOrDefault();
                OnPropertyChanged("TagGroup3");

            }
        }

        public override string TagGroup4
        {
            get
            {
                return _TagGroup4;
            }
            set
            {
                _TagGroup4 = value;
                UpdateDatabaseTags();
                SelectedDatabaseTag = TagCollection.FirstOrDefault();
                this.OnPropertyChanged("TagGroup4");
            }
        }

        public override DatabaseData SelectedDatabaseTag
        {
            get
            {
                return _SelectedDatabaseTag;
            }
            // A non-null tag reloads every detail field from the database and enables the buttons.
            // A null value only stores and notifies; the detail fields and IsEnabledButton keep
            // their previous values, which is why SetEmptyValues and Remove clear them separately.
            set
            {
                _SelectedDatabaseTag = value;
                if (_SelectedDatabaseTag != null)
                {
                    _SelectedTag = _SelectedDatabaseTag.FieldName;
                    GetDataFromDataBase();
                    IsEnabledButton = true;
                }
                OnPropertyChanged("SelectedDatabaseTag");
            }
        }

        public string Descriptor
        {
            get
            {
                return _Descriptor;
            }
            set
            {
                _Descriptor = value;
                OnPropertyChanged("Descriptor");
            }
        }

        public bool IsEnabledButton
        {
            get
            {
                return _IsEnabledButton;
            }
            // Setting IsEnabledButton also sets IsModifyDeleteEnabled to the same value, so one
            // assignment enables or disables both button sets.
            set
            {
                _IsEnabledButton = value;
                IsModifyDeleteEnabled = value;
                OnPropertyChanged("IsEnabledButton");
            }
        }

        public string DeviceProtocol
        {
            get
            {
                return _DeviceProtocol;
            }
            set
            {
                _DeviceProtocol = value;
                OnPropertyChanged("DeviceProtocol");
            }
        }

        public string ProtocolTag
        {
            get
            {
                return _ProtocolTag;
            }
            set
            {
                _ProtocolTag = value;
                OnPropertyChanged("ProtocolTag");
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
                OnPropertyChanged("Visibility");
            }
        }

        public Visibility ActuatorSNVisibility
        {
            get
            {
                return _ActuatorSNVisibility;
            }
            set
            {
                _ActuatorSNVisibility = value;
                OnPropertyChanged("ActuatorSNVisibility");
            }
        }

        public bool IsModifyDeleteEnabled
        {
            get
            {
                return _IsModifyDeleteEnabled;
            }
            set
            {
                _IsModifyDeleteEnabled = value;
                OnPropertyChanged("IsModifyDeleteEnabled");
            }
        }

        #endregion

        #region Constructor

        public TagManagementViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider) :
            base(unityContainer, eventAggregator, resourceProvider)
        {
            _TagCollection = new ObservableCollectionEx<DatabaseData>();
            _FilterTagCollection = new ObservableCollection<DatabaseData>();
            // Each of the four TagGroup assignments inside GetAndUpdateGroup already runs
            // UpdateDatabaseTags and a first-tag selection, all before GetAndUpdateTags runs.
            GetAndUpdateGroup();
            GetAndUpdateTags();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Update tags search 
        /// </summary>
        /// <param name="filterTagCollection">data collection</param>
        private void UpdateSerachCollection(ObservableCollection<DatabaseData> filterTagCollection)
        {
            // The filter is installed on the collection's default view, which WPF shares among
            // controls bound directly to that collection, so they all see the same filtering.
            _CollectionView = CollectionViewSource.GetDefaultView(filterTagCollection);
            // The predicate reads _TagOrPartialTag each time the view evaluates it, so new search
            // text applies on the next refresh without reinstalling the filter. Empty text and
            // items that are not DatabaseData pass; otherwise the test is a case-insensitive
            // substring match on FieldName, e.g. "val" matches "FCV-Valve01" at index 4.
            _CollectionView.Filter = new System.Predicate<object>(obj =>
            {
                if (String.IsNullOrEmpty(_TagOrPartialTag))
                {
                    return true;
                }

                DatabaseData tag = obj as DatabaseData;
                if (tag == null)
                {
                    return true;
                }

                int index = tag.FieldName.IndexOf(_TagOrPartialTag, 0, System.StringComparison.InvariantCultureIgnoreCase);
                if (index < 0)
                {
                    index = tag.FieldName.ToString().IndexOf(_TagOrPartialTag, 0, System.StringComparison.InvariantCultureIgnoreCase);
                }

                return (index > -1);
            });
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Get TAG group
        /// </summary>
        private void GetAndUpdateGroup()
        {
            // Each group gets an "(all)" entry before the database groups are read, and each
            // TagGroup property is then set to its group's first entry.
            Group1.Add("(all)");
            Group2.Add("(all)");
            Group3.Add("(all)");
            Group4.Add("(all)");

            ReadFromDatabase();

            TagGroup1 = Group1[0];
            TagGroup2 = Group2[0];
            TagGroup3 = Group3[0];
            TagGroup4 = Group4[0];
        }

        /// <summary>
        /// Gets data from database and update controls
        /// </summary>
        private void GetDataFromDataBase()
        {
            // The row is looked up in the Tag table by its Tag column, using the selected tag's
            // FieldName.
            DataRow dataRow = Database.GetRow("Tag", "Tag", _SelectedDatabaseTag.FieldName, string.Empty);

            // DBNull.ToString() yields an empty string, so a null serial number shows as blank.
            ActuatorSerialNumber = dataRow["ActuatorSerialNumber"].ToString();

            SetDeviceProtocol(dataRow);

            // The stored byte is cast to ActuatorModelType and shown by its enum name; a byte with
            // no named member shows as its number, and a null column shows the localized unknown
            // text.
            if (dataRow["ActuatorModel"] != DBNull.Value)
            {
                ActuatorModel = ((ActuatorModelType)Convert.ToByte(dataRow["ActuatorModel"])).ToString();
            }
            else
            {
                ActuatorModel = ResourceProvider.GetString("res_Unknown");
            }

            // String Equals is ordinal and case-sensitive, so only the exact name "RTS" hides the
            // serial number; the localized unknown text and names such as "RTSL" keep it visible.
            if (this.ActuatorModel.Equals("RTS"))
            {
                ActuatorSNVisibility = Visibility.Collapsed;
            }
            else
            {
                ActuatorSNVisibility = Visibility.Visible;
            }          

            if (dataRow["ActuatorType"] != DBNull.Value)
            {
                // A stored ActuatorType of 0 means Electric and any other number Pneumatic; this
                // branch formats with GetEnumDescription, whereas the model-based branch below
                // shows plain enum names.
                ActuatorType = GetEnumDescription(((Convert.ToInt32(dataRow["ActuatorType"])) == 0) ? ActuatorTypeEnum.Electric : ActuatorTypeEnum.Pneumatic);
            }
            else
            {
                // With no ActuatorType, the type is inferred from the model. If ActuatorModel is
                // also DBNull, the value 0 is used for the switch.
                switch ((ActuatorModelType)(dataRow["ActuatorModel"] == DBNull.Value ? (byte)0 : Convert.ToByte(dataRow["ActuatorModel"])))
                {
                    // Without a stored type, RTSL maps to Linear and the listed ACE models to
                    // Electric.
                    case ActuatorModelType.RTSL:
                        this.ActuatorType = ActuatorTypeEnum.Linear.ToString();
                        break;
                    case ActuatorModelType.ACE3600RG:
                    case ActuatorModelType.ACE4000RG:
                    case ActuatorModelType.ACE4100NRG:
                        this.ActuatorType = ActuatorTypeEnum.Electric.ToString();
                        break;
                    // The XTE family models take their type text from the XTEActuatorType column,
                    // falling back to the localized unknown text when that column is empty or
                    // null.
                    case ActuatorModelType.XTERS:
					case ActuatorModelType.XTECS:
                    case ActuatorModelType.XTECSSS:
                    case ActuatorModelType.XTECSVC:
                    case ActuatorModelType.XTER:
                        ActuatorType = string.IsNullOrEmpty(dataRow["XTEActuatorType"].ToString()) ? ResourceProvider.GetString("res_Unknown") : dataRow["XTEActuatorType"].ToString();
                        break;
                    default:
                        ActuatorType = ResourceProvider.GetString("res_Unknown");
                        break;
                }
            }

            Descriptor = dataRow["TagDescription"].ToString();
        }

        /// <summary>
        /// Sets device protocol
        /// </summary>
        /// <param name="dataRow">Database datarow</param>
        private void SetDeviceProtocol(DataRow dataRow)
        {
            // ProtocolType is read as text and converted with Convert.ToInt32 for each comparison
            // below.
            string protocol = dataRow["ProtocolType"].ToString();
            // All protocol outputs are reset before matching, so a protocol with no branch, or a
            // null ResourceProvider, leaves them empty and the tag fields collapsed.
            DeviceProtocol = ProtocolTag = ProtocolTypeTag = string.Empty;
            Visibility = Visibility.Collapsed;

            if (Convert.ToInt32(protocol) == (int)PartPositionerProtocols.Hart && ResourceProvider != null)
            {
                DeviceProtocol = ResourceProvider.GetString("res_HART");
                ProtocolTag = ResourceProvider.GetString("res_HartTag");
                ProtocolTypeTag = dataRow["HARTTag"].ToString();
                Visibility = Visibility.Visible;
            }

            if (Convert.ToInt32(protocol) == (int)PartPositionerProtocols.FF && ResourceProvider != null)
            {
                DeviceProtocol = ResourceProvider.GetString("res_FF");
                ProtocolTag = ResourceProvider.GetString("res_FFTag");
                ProtocolTypeTag = dataRow["FFTag"].ToString();
                Visibility = Visibility.Visible;
            }

            // Both Modbus variants share the ModbusTag column and labels; the XTE and RTSACP pairs
            // below likewise share one column each, and both RTSACP links use the Bluetooth tag
            // label.
            if ((Convert.ToInt32(protocol) == (int)PartPositionerProtocols.Modbus494)
                || (Convert.ToInt32(protocol) == (int)PartPositionerProtocols.ModbusTCP))
            {
                if (ResourceProvider != null)
                {
                    DeviceProtocol = ResourceProvider.GetString("res_Modbus");
                    ProtocolTag = ResourceProvider.GetString("res_ModbusTag");
                    ProtocolTypeTag = dataRow["ModbusTag"].ToString();
                    Visibility = Visibility.Visible;
                }
            }

            if ((Convert.ToInt32(protocol) == (int)PartPositionerProtocols.XTERS232)
                || (Convert.ToInt32(protocol) == (int)PartPositionerProtocols.XTETCP))
            {
                if (ResourceProvider != null)
                {
                    DeviceProtocol = ResourceProvider.GetString("res_XTERS232");
                    ProtocolTag = ResourceProvider.GetString("res_XTERS232Tag");
                    ProtocolTypeTag = dataRow["XTERS232Tag"].ToString();
                    Visibility = Visibility.Visible;
                }
            }

            if ((Convert.ToInt32(protocol) == (int)PartPositionerProtocols.RTSACPBluetooth) || (Convert.ToInt32(protocol) == (int)PartPositionerProtocols.RTSACPUSB))
            {
                if (ResourceProvider != null)
                {
                    DeviceProtocol = ResourceProvider.GetString("res_RTSACP");
                    ProtocolTag = ResourceProvider.GetString("res_RTSACPBluetoothTag");
                    ProtocolTypeTag = dataRow["RTSACPTag"].ToString();
                    Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Sets empty values
        /// </summary>
        private void SetEmptyValues()
        {
            // The fields are cleared first and the first tag is selected last; when the list has a
            // tag this reloads its details at once, so the cleared values remain only when the
            // list is empty.
            DeviceProtocol = string.Empty;
            ActuatorModel = string.Empty;
            ActuatorType = string.Empty;
            ActuatorSerialNumber = string.Empty;
            Descriptor = string.Empty;
            Visibility = Visibility.Collapsed;
            SelectedDatabaseTag = this.TagCollection.FirstOrDefault();

        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Remove Tag handler
        /// </summary>
        /// <param name="parameter">GridControl</param>
        public override void Remove(object parameter)
        {
            // The parameter is the grid's selected DatabaseData; a null parameter does nothing.
            if (parameter != null)
            {
                string Message = string.Format(ResourceProvider.GetString("res_DeleteTagConfirmation"), (parameter as DatabaseData).FieldName);
                var result = VAMessageBox.Show_YesNo(ResourceProvider, Message, "res_ApplicationTitle", MessageIcon.QuestionIcon, true);
                if (result == MessageBoxResult.Yes)
                {
                    // No deletion happens in this class; the tag name is only published as
                    // OnDeleteTagEvent.
                    _UpdateControlEvent.Publish(new WidgetInfo()
                    {
                        EventName = "OnDeleteTagEvent",
                        ObjectInfo = (parameter as DatabaseData).FieldName,
                    });
                }
                // The list is reloaded and the search cleared whether the user answered Yes or No.
                GetAndUpdateTags();

                if (!string.IsNullOrEmpty(TagOrPartialTag))
                {
                    TagOrPartialTag = string.Empty;
                }
                SelectedDatabaseTag = TagCollection.FirstOrDefault();
                // With no tags left, SetEmptyValues blanks the details and the buttons are
                // disabled, since a null selection on its own does neither.
                if (TagCollection.Count == 0)
                {
                    SetEmptyValues();
                    IsEnabledButton = false;
                }
            }
        }

        /// <summary>
        /// Copy Tag handler
        /// </summary>
        /// <param name="parameter">GridControl</param>
        public override void Add(object parameter)
        {
            // CopyTagView receives the last selected tag name and is disposed as soon as its
            // constructor returns; the list is reloaded right after, so only work finished inside
            // that constructor shows up in the reload.
            CopyTagView copyTagView = new CopyTagView(UnityContainer, EventAggregator, ResourceProvider, _SelectedTag);
            copyTagView.Dispose();
            GetAndUpdateTags();

            if (!string.IsNullOrEmpty(TagOrPartialTag))
            {
                TagOrPartialTag = string.Empty;
            }
            SetEmptyValues();
            SelectedDatabaseTag = TagCollection.FirstOrDefault();
        }

        /// <summary>
        /// Cancel button click handler
        /// </summary>
        /// <param name="parameter">null</param>
        public override void Cancel(object parameter)
        {
            CloseView();
        }

        /// <summary>
        /// Open Tag
        /// </summary>
        /// <param name="parameter">GridControl</param>
        public override void Save(object parameter)
        {
            if (parameter != null)
            {
                // The view is closed before Dispose runs, because Dispose sets Close to null and a
                // later CloseView would raise nothing.
                CloseView();
                // OnDBWidgetLaunchEvent carries the tag name in ObjectNode and the requested
                // action in ObjectInfo, OpenTag here and ModifyTag in Update.
                _UpdateControlEvent.Publish(new WidgetInfo()
                {
                    EventName = "OnDBWidgetLaunchEvent",
                    ObjectNode = (parameter as DatabaseData).FieldName,
                    ObjectInfo = "OpenTag"
                });
                // After this call the tag list and selection are cleared and set to null and Close
                // has no handlers.
                this.Dispose(true);
            }
        }

        /// <summary>
        /// Modify Tag
        /// </summary>
        /// <param name="parameter">GridControl</param>
        public override void Update(object parameter)
        {
            if (parameter != null)
            {
                _UpdateControlEvent.Publish(new WidgetInfo()
                {
                    EventName = "OnDBWidgetLaunchEvent",
                    ObjectNode = (parameter as DatabaseData).FieldName,
                    ObjectInfo = "ModifyTag"
                });
                // Unlike Save, modify keeps the view open and reloads the list, clearing the
                // search and reselecting the first tag.
                GetAndUpdateTags();

                if (!string.IsNullOrEmpty(TagOrPartialTag))
                {
                    TagOrPartialTag = string.Empty;
                }
                SelectedDatabaseTag = TagCollection.FirstOrDefault();
            }
        }

        /// <summary>
        /// Not implmented
        /// </summary>
        /// <param name="parameter">null</param>
        public override void Browse(object parameter)
        {
            VAMessageBox.Show(ResourceProvider, "dnt_NotImplemented", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
        }

        /// <summary>
        /// Handles window close using interation request
        /// </summary>
        public void CloseView()
        {
            // Raises this class's Close event only when a handler is attached.
            if (Close != null)
            {
                Close();
            }
        }

        #endregion

        /// <summary>
        /// Dispose all objects
        /// </summary>
        /// <param name="isDisposable">true, if it is explicilty called</param>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // Only explicit disposal clears and drops the tag list, disposes the selected tag,
                // detaches Close and drops the filtered view; the base class is disposed either
                // way.
                if (TagCollection != null)
                {
                    TagCollection.Clear();
                    TagCollection = null;
                }
                if (SelectedDatabaseTag != null)
                {
                    SelectedDatabaseTag.Dispose();
                    SelectedDatabaseTag = null;
                }
                Close = null;
                _CollectionView = null;
            }
            base.Dispose(isDisposable);
        }

        internal void SearchTags()
        {
            // A search rebuilds the list and then goes through SetEmptyValues, which clears the
            // details and selects the first matching tag.
            UpdateDatabaseTags();
            SetEmptyValues();
        }

        private void UpdateSearchResult(string tagGroup, int groupNumber, ObservableCollection<DatabaseData> dataBaseCollection)
        {
            // Recomputes one group's share of dataBaseCollection from _FilterTagCollection; an
            // empty or null tagGroup changes nothing.
            if (!string.IsNullOrEmpty(tagGroup))
            {
                // First every candidate tied to this group, by GroupNumber or by any SubGroupName
                // equal to tagGroup, is removed; with tagGroup "Boilers" and groupNumber 2, every
                // tag of group 2 and every tag labelled "Boilers" is taken out.
                foreach (DatabaseData T in _FilterTagCollection.Where(T => T.GroupNumber.Equals(groupNumber) || T.SubGroupName1.Equals(tagGroup) || T.SubGroupName2.Equals(tagGroup) || T.SubGroupName3.Equals(tagGroup) || T.SubGroupName4.Equals(tagGroup)))
                {
                    dataBaseCollection.Remove(T);
                }

                // For "(all)" every tag with this GroupNumber is added back; otherwise only tags
                // carrying tagGroup in one of their four SubGroupName fields are, so the example
                // above keeps just the "Boilers" tags.
                if (tagGroup.Equals("(all)"))
                {
                    foreach (DatabaseData database in _FilterTagCollection.Where(T => T.GroupNumber.Equals(groupNumber)))
                    {
                        // A tag whose PrimaryKey is already in the collection is not added a
                        // second time.
                        if (dataBaseCollection.Where(T => T.PrimaryKey.Equals(database.PrimaryKey)).FirstOrDefault() == null)
                        {
                            dataBaseCollection.Add(database);
                        }
                    }
                }
                else
                {
                    foreach (DatabaseData database in _FilterTagCollection.Where(T => T.SubGroupName1.Equals(tagGroup) || T.SubGroupName2.Equals(tagGroup) || T.SubGroupName3.Equals(tagGroup) || T.SubGroupName4.Equals(tagGroup)))
                    {
                        if (dataBaseCollection.Where(T => T.PrimaryKey.Equals(database.PrimaryKey)).FirstOrDefault() == null)
                        {
                            dataBaseCollection.Add(database);
                        }
                    }
                }
            }
        }
    }
}
