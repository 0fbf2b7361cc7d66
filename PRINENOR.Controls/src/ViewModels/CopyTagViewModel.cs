using Microsoft.Practices.Composite.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using DPI.Controls;
using DPI.Localization;
using DPI.UI;
using DPI.Windows;
using System.Data;
using PRINENOR.Controls.Events;

namespace PRINENOR.Controls.ViewModels
{
    /// <summary>
    /// View model for copying an existing tag under a new name
    /// </summary>
    public class CopyTagViewModel : BaseViewModel
    {
        #region Private Attributes
        private List<string> _TagList;

        #endregion

        #region Public Properties
        public event OnClosedDelegate Close;

        private DataRow _SelectedTagDataRow;

        private string _SelectedTagName = string.Empty;
        #endregion
        #region Constructors
        /// <summary>
        ///  Constructor for CopyTagViewModel
        /// </summary>
        /// <param name="unityContainer"></param>
        /// <param name="eventAggregator"></param>
        /// <param name="resourceProvider"></param>
        public CopyTagViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, string selectedTag)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            _TagList = Database.ReadSingleColumnValues("Tag", "Tag");
            _SelectedTagName = selectedTag;
        }
        #endregion
        #region Public Functions
        /// <summary>
        /// Save Call
        /// </summary>
        /// <param name="parameter"></param>
        public override void Save(object parameter)
        {
            // A null parameter returns silently and the popup stays open.
            if (parameter == null)
                return;
            // Trimming first means a name of only spaces reaches the empty-name warning.
            string newTag = parameter.ToString().Trim();
            if (String.IsNullOrEmpty(newTag))
            {
                VAMessageBox.Show(ResourceProvider, "res_PleaseEnterTagName", "res_ApplicationTitle", MessageIcon.WarningIcon, true);
                return;
            }
            // Tildes and commas are refused outright rather than stripped; the name is only
            // trimmed.
            if (newTag.Contains("~"))
            {
                // Tilde should not be entered in the Tag.
                VAMessageBox.Show(ResourceProvider, "res_TildeRestrictedMessage", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                return;
            }
            if (newTag.Contains(","))
            {
                // Comma should not be entered in the Tag.
                VAMessageBox.Show(ResourceProvider, "res_CommaRestrictedMessage", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                return;
            }
            // Duplicates are compared without case, so "PT-01" is refused when "pt-01" exists. The
            // list is read once in the constructor, so tags added elsewhere after opening are not
            // seen.
            if (_TagList != null && _TagList.Count > 0 && _TagList.Any(tag => tag.ToLower() == newTag.ToLower()))
            {
                // Duplicate Tag Found
                VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, string.Format(AppLocalizationConverter.AppResourceProvider.GetString("res_DuplicateTagFound"), newTag), "res_ApplicationTitle", MessageIcon.WarningIcon, true);
                return;
            }
            List<string> tagListNames = new List<string>();
            Dictionary<string, List<DataRow>> dictionaryRows = new Dictionary<string, List<DataRow>>();
            _SelectedTagDataRow = this.Database.GetRow("Tag", "Tag", _SelectedTagName, string.Empty);
            _SelectedTagDataRow["Tag"] = newTag;
            string selectedTagkey = _SelectedTagDataRow["TagKey"].ToString();
            // Copy the same the row with the new Tag.
            this.Database.AddRows("Tag", new List<object[]> { _SelectedTagDataRow.ItemArray });
            // Get details of the new tag executed above which will be used as parent in other tables.
            DataRow tagAddedRow = this.Database.GetRow("Tag", "Tag", newTag, string.Empty);
            string tagKey = tagAddedRow["TagKey"].ToString();
            // Get the tables into which the details need to be added for the new tag (Actual tables want to create where tag details need to stored).
            var tables = AddTables(tagListNames);
            foreach (string tableName in tables)
            {
                var dataTable = this.Database.GetDataTable(tableName);
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    List<DataRow> rows = new List<DataRow>();
                    // Get details for particular tagname.
                    this.Database.GetRow(tableName, "TagKey", selectedTagkey, string.Empty);
                    // Rows are matched on the TagKey read before the insert, so only records of
                    // the copied tag are taken, and each one's TagKey is rewritten to the new
                    // tag's key before being queued.
                    var dataTableRows = dataTable.Select().Where(dtRow => dtRow["TagKey"].ToString() == selectedTagkey);
                    foreach (DataRow dataRow in dataTableRows)
                    {
                        // Copy the same the row with the new Tag.
                        dataRow["TagKey"] = tagKey;
                        rows.Add(dataRow);
                    }
                    // A table with no rows, or no rows for this tag, still gets an entry when it
                    // has any rows at all; the list may then be empty.
                    dictionaryRows.Add(tableName, rows);
                }
            }
            // All copied child rows are written in one call after every table has been scanned.
            this.Database.AddRowsWithPrimaryKeys(dictionaryRows);
            // Added Tag in Main Page
            if (_UpdateControlEvent != null)
            {
                DeviceNode addDeviceNode = CreateDataBaseNode(tagAddedRow, null);
                // Call setup page to updated with new added node.
                _UpdateControlEvent.Publish(new WidgetInfo()
                {
                    EventName = "OnAddNewTagEvent",
                    ObjectNode = addDeviceNode,
                    ObjectInfo = "Tag"
                });
            }
            // Close popup on the save.
            CloseView();
        }

        private string GetProtocolTag(int value)
        {
            string tag = string.Empty;
            // Values 1 to 4 pick a named icon; any other value, including 0 or negatives, falls
            // back to the Modbus icon.
            switch (value)
            {
                case 1:
                    tag = "HartIcon";
                    break;
                case 2:
                    tag = "FieldBusIcon";
                    break;
                case 3:
                    tag = "BluetoothIcon";
                    break;
                case 4:
                    tag = "XTERS232ProtcolIcon";
                    break;
                default:
                    tag = "ModbusIcon";
                    break;
            }
            return tag;
        }

        /// <summary>
        /// The given list is appended to and returned, so the caller's list and the result are the
        /// same object.
        /// </summary>
        private List<string> AddTables(List<string> rowNames)
        {
            rowNames.Add("Notes");
            rowNames.Add("Description");
            rowNames.Add("SchedulerHistory");
            rowNames.Add("SchedulerTask");
            rowNames.Add("TagConfigurationParams");
            rowNames.Add("TagIOParams");
            rowNames.Add("TagProfile");
            rowNames.Add("TagSMTrendParams");
            rowNames.Add("TagStatusConfigParams");
            rowNames.Add("TagStatusMonitorParams");
            rowNames.Add("TagAlarmLogsParams");
            rowNames.Add("TagWarningLogsParams");
            return rowNames;
        }
        /// <summary>
        /// Cancel Call
        /// </summary>
        /// <param name="parameter"></param>
        public override void Cancel(object parameter)
        {
            // Popup Cancel
            CloseView();
        }
        /// <summary>
        ///  Popup Close function
        /// </summary>
        public void CloseView()
        {
            // Close may have no handler, for example after Dispose clears it, so it is checked
            // before raising.
            if (Close != null)
                Close();
        }
        #endregion
        #region IDispose implementation
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (_TagList != null)
                {
                    _TagList.Clear();
                    _TagList = null;
                }
                // Dropping the handlers stops a disposed view model from holding its popup alive.
                Close = null;
            }
            base.Dispose(isDisposable);
        }
        #endregion
    }
}
