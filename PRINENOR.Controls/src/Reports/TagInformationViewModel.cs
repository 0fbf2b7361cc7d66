/*
 * Shows read-only details for one tag picked from the database. The constructor passes the
 * selected entry to LoadTagInformation, which, for a non-empty FieldName, uses that name as both
 * database and device tag and fetches its row with Database.GetRow. From the row it fills the
 * serial number, protocol name, actuator model and type, then reads four group labels from
 * TagGroup. Cancel only raises Close, and Dispose drops its handlers.
 */
using SOLRELIO.Localization;
using SOLRELIO.UI;
using Microsoft.Practices.Composite.Events;
using System;
using System.Collections.Generic;
using System.Data;
using VA.Database;
using SOLRELIO.ViewModels;
namespace PRINENOR.Controls.Reports
{
    public class TagInformationViewModel : BaseViewModel
    {
        #region Constructor

        public TagInformationViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator
            , IResourceProvider resourceProvider, DatabaseData selectedDatabaseTag) : base(unityContainer, eventAggregator, resourceProvider)
        {
            LoadTagInformation(selectedDatabaseTag);
        }

        #endregion Constructor

        #region Public Variables

        private string _DatabaseTag = string.Empty;
        private string _DeviceTag = string.Empty;
        private string _ProtocolTag = string.Empty;

        public string DatabaseTag
        {
            get { return _DatabaseTag; }
            set
            {
                _DatabaseTag = value;
                OnPropertyChanged("DatabaseTag");
            }
        }

        public string DeviceTag
        {
            get { return _DeviceTag; }
            set
            {
                _DeviceTag = value;
                OnPropertyChanged("DeviceTag");
            }
        }

        public string ProtocolTag
        {
            get { return _ProtocolTag; }
            set
            {
                _ProtocolTag = value;
                OnPropertyChanged("ProtocolTag");
            }
        }

        #endregion Public Variables

        #region Private funtions

        private void LoadTagInformation(DatabaseData selectedDatabaseTag)
        {
            // A null entry or empty FieldName skips all loading, leaving the three tag strings
            // empty.
            if (selectedDatabaseTag != null && !string.IsNullOrEmpty(selectedDatabaseTag.FieldName))
            {
                DeviceTag = DatabaseTag = selectedDatabaseTag.FieldName;
                GetDataFromDataBase(selectedDatabaseTag);
            }
        }

        private void GetDataFromDataBase(DatabaseData selectedDatabaseTag)
        {
            DataRow dataRow = Database.GetRow("Tag", "Tag", selectedDatabaseTag.FieldName);
            // The value is converted through ToString, so a DBNull serial number becomes an empty
            // string.
            ActuatorSerialNumber = dataRow["ActuatorSerialNumber"].ToString();
            SetDeviceProtocol(dataRow);

            //To Show Model instead of Enumerator value
            if (dataRow["ActuatorType"] != DBNull.Value && dataRow["ActuatorModel"] != DBNull.Value)
            {
                // The stored byte is cast to ActuatorModelType and shown by name; a value with no
                // matching member shows as its number.
                ActuatorModel = ((ActuatorModelType)Convert.ToByte(dataRow["ActuatorModel"])).ToString();
                // Only 0 maps to linear; any other number, such as 1 or 5, maps to rotary.
                ActuatorType = GetEnumDescription(Convert.ToInt32(dataRow["ActuatorType"]) == 0 ? ActuatorTypeEnum.ACTUATOR_LINEAR : ActuatorTypeEnum.ACTUATOR_ROTARY);
            }
        }

        private void SetDeviceProtocol(DataRow dataRow)
        {
            if (ResourceProvider != null && !string.IsNullOrEmpty(dataRow["ProtocolType"].ToString()))
            {
                // ProtocolType 0, 1 and 2 select the res_Modbus, res_HART and res_FF keys; any
                // other number passes an empty key to GetString.
                ProtocolTag = ResourceProvider.GetString((Convert.ToInt32(dataRow["ProtocolType"].ToString()) == 0) ? "res_Modbus" : (Convert.ToInt32(dataRow["ProtocolType"].ToString()) == 1) ? "res_HART" : (Convert.ToInt32(dataRow["ProtocolType"].ToString()) == 2) ? "res_FF" : String.Empty);
            }
            // Takes the first four GroupLabel values in the order ReadSingleColumnValues returns
            // them, so the list must hold at least four entries.
            List<string> listOfTagGroup = Database.ReadSingleColumnValues("TagGroup", "GroupLabel");
            this.TagGroup1 = listOfTagGroup[0];
            this.TagGroup2 = listOfTagGroup[1];
            this.TagGroup3 = listOfTagGroup[2];
            this.TagGroup4 = listOfTagGroup[3];
        }

        #endregion Private funtions

        #region Intrface function

        public override void Cancel(object parameter)
        {
            CloseView();
        }

        public event OnClosedDelegate Close;

        /// <summary>
        /// Raises Close only when a handler is attached.
        /// </summary>
        public void CloseView()
        {
            if (Close != null)
            {
                Close();
            }
        }

        #endregion Intrface function

        #region IDisposable member

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // Clearing Close releases the references held by its subscribers before the base
                // class disposes.
                Close = null;
            }
            base.Dispose(isDisposable);
        }

        #endregion
    }
}
