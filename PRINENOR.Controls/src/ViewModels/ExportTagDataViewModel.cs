using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using DPI;
using DPI.DB.DataAccess;
using DPI.Localization;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using Microsoft.Win32;
using PRINENOR.Database;

namespace PRINENOR.Controls.ViewModels
{
    /// <summary>
    /// ViewModel class for Export Tag Data view
    /// </summary>
    public class ExportTagDataViewModel : BaseViewModel
    {
        #region Event Handler

        /// <summary>
        /// Window on closed delegate.
        /// </summary>
        public event OnClosedDelegate Close;

        #endregion

        #region Fields

        private string _FilePath = string.Empty;
        private bool _IsConfigurationChecked = true;
        private bool _IsStatusChecked = true;
        private bool _IsFactoryChecked = true;
        private bool _IsProfileChecked = true;

        private FileStream _FileStream;
        private StringBuilder _StringBuilder;
        private IDPIContainer _UnityContainer;
        private VAProgressWindow _ProgressWindow;

        private BackgroundWorker _WorkerThread;
        private bool _IsTrendsAnalysisChecked = false;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportTagDataViewModel"/> class.
        /// </summary>
        /// <param name="unityContainer">unityContainer reference</param>
        /// <param name="eventAggregator">EventAggregator reference</param>
        /// <param name="resourceProvider">ResourceProvider reference</param>
        public ExportTagDataViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            _TagCollection = new System.Collections.ObjectModel.ObservableCollection<DatabaseData>();
            _SelectedUserTags = new System.Collections.ObjectModel.ObservableCollection<DatabaseData>();
            _FilterTagCollection = new System.Collections.ObjectModel.ObservableCollection<DatabaseData>();
            _UnityContainer = unityContainer;
            GetAndUpdateGroup();
            GetAndUpdateTags();
        }

        #endregion

        #region Properties

        /// <summary>
        /// gets or sets Configuration check box is status.
        /// </summary>
        public bool IsConfigurationChecked
        {
            get { return _IsConfigurationChecked; }
            set
            {
                _IsConfigurationChecked = value;
                OnPropertyChanged("IsConfigurationChecked");
            }
        }

        /// <summary>
        /// gets or sets Status check box is status.
        /// </summary>
        public bool IsStatusChecked
        {
            get { return _IsStatusChecked; }
            set
            {
                _IsStatusChecked = value;
                OnPropertyChanged("IsStatusChecked");
            }
        }

        /// <summary>
        /// gets or sets Factory check box is status.
        /// </summary>
        public bool IsFactoryChecked
        {
            get { return _IsFactoryChecked; }
            set
            {
                _IsFactoryChecked = value;
                OnPropertyChanged("IsFactoryChecked");
            }
        }

        /// <summary>
        /// gets or sets Profile check box is status.
        /// </summary>
        public bool IsProfileChecked
        {
            get { return _IsProfileChecked; }
            set
            {
                _IsProfileChecked = value;
                OnPropertyChanged("IsProfileChecked");
            }
        }

        /// <summary>
        /// gets or sets Trend and Analysis check box is status.
        /// </summary>
        public bool IsTrendsAnalysisChecked
        {
            get { return _IsTrendsAnalysisChecked; }
            set
            {
                _IsTrendsAnalysisChecked = value;
                OnPropertyChanged("IsTrendsAnalysisChecked");
            }
        }

        /// <summary>
        /// Gets or sets the Group1 tag selection.
        /// </summary>
        public override String TagGroup1
        {
            get
            {
                return _TagGroup1;
            }
            set
            {
                _TagGroup1 = value;
                UpdateDatabaseTags();
                OnPropertyChanged("TagGroup1");
            }
        }

        /// <summary>
        /// Gets or sets the Group2 tag selection.
        /// </summary>
        public override String TagGroup2
        {
            get
            {
                return _TagGroup2;
            }
            set
            {
                _TagGroup2 = value;
                UpdateDatabaseTags();
                OnPropertyChanged("TagGroup2");
            }
        }

        /// <summary>
        /// Gets or sets the Group3 tag selection.
        /// </summary>
        public override String TagGroup3
        {
            get
            {
                return _TagGroup3;
            }
            set
            {
                _TagGroup3 = value;
                UpdateDatabaseTags();
                OnPropertyChanged("TagGroup3");
            }
        }

        /// <summary>
        /// Gets or sets the Group4 tag selection.
        /// </summary>
        public override String TagGroup4
        {
            get
            {
                return _TagGroup4;
            }
            set
            {
                _TagGroup4 = value;
                UpdateDatabaseTags();
                OnPropertyChanged("TagGroup4");
            }
        }

        #endregion

        #region Private Methods

        #region Filter List

        /// <summary>
        /// This function will  set the filter option for view.
        /// </summary>
        /// <param name="filterTagCollection">tag collection.</param>
        private void UpdateSerachCollection(System.Collections.ObjectModel.ObservableCollection<DatabaseData> filterTagCollection)
        {
            _CollectionView = CollectionViewSource.GetDefaultView(filterTagCollection);
            // An empty search text shows every tag, and items that are not DatabaseData always
            // pass. Otherwise a tag is shown when its FieldName contains the text, ignoring case.
            _CollectionView.Filter = (obj) =>
            {
                if (string.IsNullOrEmpty(_TagOrPartialTag))
                {
                    return true;
                }

                DatabaseData database = obj as DatabaseData;
                if (database == null)
                {
                    return true;
                }

                int index = database.FieldName.IndexOf(_TagOrPartialTag, 0, StringComparison.InvariantCultureIgnoreCase);
                if (index < 0)
                {
                    index = database.FieldName.ToString().IndexOf(_TagOrPartialTag, 0, StringComparison.InvariantCultureIgnoreCase);
                }

                return index > -1;
            };
        }

        /// <summary>
        /// This method will get all the group value from the data base and update on the view.
        /// </summary>
        private void GetAndUpdateGroup()
        {
            // "(all)" is added before the groups are read, so index 0 is always the "no filter"
            // entry used as the default below.
            Group1.Add("(all)");
            Group2.Add("(all)");
            Group3.Add("(all)");
            Group4.Add("(all)");

            ReadFromDatabase();

            // Each setter calls UpdateDatabaseTags, so the list is refreshed once per group here.
            TagGroup1 = Group1[0];
            TagGroup2 = Group2[0];
            TagGroup3 = Group3[0];
            TagGroup4 = Group4[0];
        }

        #endregion

        #region Save

        /// <summary>
        /// Save method to trigger the background thread for export activity.
        /// </summary>
        /// <param name="parameter">Action item parameter.</param>
        public override void Save(object parameter)
        {
            // Ignores a second Save while an export is still running, so only one worker and one
            // progress window exist at a time.
            if (_WorkerThread != null && _WorkerThread.IsBusy)
            {
                return;
            }

            _FilePath = GetFilePath();
            if (!string.IsNullOrEmpty(_FilePath))
            {
                _WorkerThread = new BackgroundWorker();
                _WorkerThread.WorkerSupportsCancellation = true;
                _WorkerThread.DoWork += ExportTagData_DoWork;
                _WorkerThread.RunWorkerCompleted += ExportTagData_OnWorkCompleted;

                // The progress window is attached to the worker and is closed and disposed in
                // ExportTagData_OnWorkCompleted.
                _ProgressWindow = new VAProgressWindow(_UnityContainer);
                _ProgressWindow.Information = ResourceProvider.GetString("res_ExportingTagData");
                _ProgressWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                _ProgressWindow.AttachWorker(_WorkerThread);

                // The worker must start before ShowDialog, because ShowDialog blocks until the
                // completed handler closes the window.
                _WorkerThread.RunWorkerAsync();
                _ProgressWindow.ShowDialog();
            }
        }

        /// <summary>
        /// Export tag data backgroundworker dowork event.
        /// </summary>
        /// <param name="sender">background worker sender.</param>
        /// <param name="e">event.</param>
        private void ExportTagData_DoWork(object sender, DoWorkEventArgs e)
        {
            // With no category checked, nothing is written and the result is false, so the
            // completed handler shows no success message.
            if (!_IsConfigurationChecked && !_IsFactoryChecked && !_IsProfileChecked && !_IsStatusChecked && !_IsTrendsAnalysisChecked)
            {
                VAMessageBox.Show(this.ResourceProvider, "res_SelectTagsToExport", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                e.Result = false;
                return;
            }

            // The whole export is built in memory for every selected tag before the file is
            // opened. As a result, a failure to open the file leaves no partial output from this
            // run.
            _StringBuilder = new StringBuilder();
            _StringBuilder.AppendLine(ResourceProvider.GetString("res_DCMlinkSoftwareVersion"));
            foreach (DatabaseData tag in _SelectedUserTags)
            {
                if (_IsStatusChecked)
                {
                    ExportStatusTables(tag);
                }

                if (_IsConfigurationChecked)
                {
                    ExportConfigTables(tag);
                }

                if (_IsFactoryChecked)
                {
                    ExportFactoryTables(tag);
                }

                if (_IsProfileChecked)
                {
                    ExportProfileTables(tag);
                }

                if (_IsTrendsAnalysisChecked)
                {
                    ExportTrendsAnalysisTables(tag);
                }
            }

            try
            {
                // FileMode.Create overwrites an existing file of the same name. FileShare.Read
                // lets other readers open it while it is written.
                _FileStream = new FileStream(_FilePath, FileMode.Create, System.IO.FileAccess.ReadWrite, FileShare.Read);
            }
            catch (Exception ex)
            {
                e.Result = false;
                Log.ErrorException(ex.Message, ex);
                var strMessage = string.Format(ResourceProvider.GetString("res_InvalidFileName"), _SelectedUserTags[0].FieldName);
                VAMessageBox.Show(this.ResourceProvider, strMessage, "res_ApplicationTitle", MessageIcon.InformationIcon, true);

                return;
            }

            using (System.IO.StreamWriter streamWriter = new StreamWriter(_FileStream))
            {
                streamWriter.Write(_StringBuilder.ToString());
                e.Result = true;
            }
        }

        /// <summary>
        /// Thread completed event.
        /// </summary>
        /// <param name="sender">background thread.</param>
        /// <param name="e">event.</param>
        private void ExportTagData_OnWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (_ProgressWindow != null)
            {
                _ProgressWindow.CloseWindow();
                _ProgressWindow.Dispose();
                _ProgressWindow = null;
            }

            // e.Result holds a boxed bool, so Equals(true) compares values. A false result shows
            // nothing here because the failure message was already shown in the worker.
            if (e.Error != null)
            {
                Log.ErrorException(e.Error.Message, e.Error);
            }
            else if (e.Result.Equals(true))
            {
                VAMessageBox.Show(this.ResourceProvider, "res_SelectedTagsExportedSuccessfully", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
            }
        }
        #endregion

        #region Export data into String builder
        /// <summary>
        /// Export Status tables collection data into string builder.
        /// </summary>
        /// <param name="databaseData">Database tag object.</param>
        private void ExportStatusTables(DatabaseData databaseData)
        {
            ExportTagDetails(databaseData.PrimaryKey);
            // The custom icon row is looked up by the tag's GroupNumber, not by its primary key.
            ExportTagCustomIcon(databaseData.GroupNumber);
            ExportNotes(databaseData.PrimaryKey);
            ExportDescription(databaseData.PrimaryKey);
            ExportTagSMTrendParams(databaseData.PrimaryKey);
            ExportTagStatusMonitorParams(databaseData.PrimaryKey);
            // The same parameter tables are read from different datasets per category:
            // ActiveDatabase here, EditDatabase for configuration, FactoryDatabase for factory and
            // ProfileDatabase for profile.
            ExportTagConfigurationParams(databaseData.PrimaryKey, DatasetType.ActiveDatabase);
            ExportTagStatusConfigParams(databaseData.PrimaryKey, DatasetType.ActiveDatabase);
            ExportTagIOParams(databaseData.PrimaryKey, DatasetType.ActiveDatabase);
            ExportAlarmLogsParams(databaseData.PrimaryKey);
            ExportWarningLogsParams(databaseData.PrimaryKey);
        }

        /// <summary>
        /// Export configuration tables collection data into string builder.
        /// </summary>
        /// <param name="databaseData">Database tag object.</param>
        private void ExportConfigTables(DatabaseData databaseData)
        {
            // Tag, icon, notes and description rows are common to every category. Each category
            // writes them only when no category before it in the order used by
            // ExportTagData_DoWork is checked, so they appear once per tag. Changing the call
            // order there would duplicate or drop them.
            if (!_IsStatusChecked)
            {
                ExportTagDetails(databaseData.PrimaryKey);
                ExportTagCustomIcon(databaseData.GroupNumber);
                ExportNotes(databaseData.PrimaryKey);
                ExportDescription(databaseData.PrimaryKey);
            }

            ExportSchedulerTask(databaseData.PrimaryKey);
            ExportSchedulerHistory(databaseData.PrimaryKey);
            ExportTagConfigurationParams(databaseData.PrimaryKey, DatasetType.EditDatabase);
            ExportTagStatusConfigParams(databaseData.PrimaryKey, DatasetType.EditDatabase);
            ExportTagIOParams(databaseData.PrimaryKey, DatasetType.EditDatabase);
        }

        /// <summary>
        /// Export factory tables collection data into string builder.
        /// </summary>
        /// <param name="databaseData">Database tag object.</param>
        private void ExportFactoryTables(DatabaseData databaseData)
        {
            // Common rows are written here only if neither status nor configuration already wrote
            // them for this tag.
            if (!(_IsStatusChecked || _IsConfigurationChecked))
            {
                ExportTagDetails(databaseData.PrimaryKey);
                ExportTagCustomIcon(databaseData.GroupNumber);
                ExportNotes(databaseData.PrimaryKey);
                ExportDescription(databaseData.PrimaryKey);
            }

            ExportTagConfigurationParams(databaseData.PrimaryKey, DatasetType.FactoryDatabase);
            ExportTagStatusConfigParams(databaseData.PrimaryKey, DatasetType.FactoryDatabase);
        }

        /// <summary>
        /// Export profile tables collection data into string builder.
        /// </summary>
        /// <param name="databaseData">Database tag object.</param>
        private void ExportProfileTables(DatabaseData databaseData)
        {
            // Common rows are written here only when status, configuration and factory are all
            // unchecked.
            if (!(_IsStatusChecked || _IsConfigurationChecked || _IsFactoryChecked))
            {
                ExportTagDetails(databaseData.PrimaryKey);
                ExportTagCustomIcon(databaseData.GroupNumber);
                ExportNotes(databaseData.PrimaryKey);
                ExportDescription(databaseData.PrimaryKey);
            }

            ExportTagProfile(databaseData.PrimaryKey);
            ExportTagConfigurationParams(databaseData.PrimaryKey, DatasetType.ProfileDatabase);
        }

        /// <summary>
        /// Export trend and analysis tables collection data into string builder.
        /// </summary>
        /// <param name="databaseData">Database tag object.</param>
        private void ExportTrendsAnalysisTables(DatabaseData databaseData)
        {
            // Trends is last in the order, so it writes the common rows only when it is the only
            // category checked.
            if (!(_IsStatusChecked || _IsConfigurationChecked || _IsFactoryChecked || _IsProfileChecked))
            {
                ExportTagDetails(databaseData.PrimaryKey);
                ExportTagCustomIcon(databaseData.GroupNumber);
                ExportNotes(databaseData.PrimaryKey);
                ExportDescription(databaseData.PrimaryKey);
            }

            ExportTrendsAnalysis(databaseData.PrimaryKey);
        }

        /// <summary>
        /// Export Tag Details for selected tag into the stringbuilder.
        /// </summary>
        /// <param name="primaryKey">Tag primary key.</param>
        private void ExportTagDetails(Int32 primaryKey)
        {
            List<DataRow> rows = this.Database.GetRows("Tag", "TagKey", primaryKey, DatasetType.CommonDatabase);
            if (rows.Count > 0)
            {
                ExportTableData("Tag", rows);
            }
        }

        /// <summary>
        /// Export Tag custom icons for selected tag into the stringbuilder.
        /// </summary>
        /// <param name="custIconNumber">Tag custom icon number.</param>
        private void ExportTagCustomIcon(Int32 custIconNumber)
        {
            List<DataRow> rows = this.Database.GetRows("TagCustomIcon", "CustomIconNumber", custIconNumber,
                                                       DatasetType.CommonDatabase);
            if (rows.Count > 0)
            {
                ExportTableData("TagCustomIcon", rows);
            }
        }

        /// <summary>
        /// Export Notes for selected tag into the stringbuilder.
        /// </summary>
        /// <param name="primaryKey">Tag primary key.</param>
        private void ExportNotes(Int32 primaryKey)
        {
            List<DataRow> rows = this.Database.GetRows("Notes", "TagKey", primaryKey, DatasetType.CommonDatabase);
            if (rows.Count > 0)
            {
                ExportTableData("Notes", rows);
            }
        }

        /// <summary>
        /// Export Description for selected tag into the stringbuilder.
        /// </summary>
        /// <param name="primaryKey">Tag primary key.</param>
        private void ExportDescription(Int32 primaryKey)
        {
            List<DataRow> rows = this.Database.GetRows("Description", "TagKey", primaryKey, DatasetType.CommonDatabase);
            if (rows.Count > 0)
            {
                ExportTableData("Description", rows);
            }
        }

        /// <summary>
        /// Export profile Tag for selected tag into the stringbuilder.
        /// </summary>
        /// <param name="primaryKey">Tag primary key.</param>
        private void ExportTagProfile(Int32 primaryKey)
        {
            List<DataRow> rows = this.Database.GetRows("TagProfile", "TagKey", primaryKey, DatasetType.CommonDatabase);
            if (rows.Count > 0)
            {
                ExportTableData("TagProfile", rows);
            }
        }

        /// <summary>
        /// Export Trend And Analysis for selected tag into the stringbuilder.
        /// </summary>
        /// <param name="primaryKey">Tag primary key.</param>
        private void ExportTrendsAnalysis(Int32 primaryKey)
        {
            List<DataRow> rows = this.Database.GetRows("TagDiagnosticsTrendParams", "TagKey", primaryKey, DatasetType.CommonDatabase);
            if (rows.Count > 0)
            {
                ExportTableData("TagDiagnosticsTrendParams", rows);
            }
        }

        /// <summary>
        /// Export Scheduler tasks for selected tag into the stringbuilder.
        /// </summary>
        /// <param name="primaryKey">Tag primary key.</param>
        private void ExportSchedulerTask(Int32 primaryKey)
        {
            List<DataRow> rows = this.Database.GetRows("SchedulerTask", "TagKey", primaryKey, DatasetType.CommonDatabase);
            if (rows.Count > 0)
            {
                ExportTableData("SchedulerTask", rows);
            }
        }

        /// <summary>
        /// Export Scheduler history tasks for selected tag into the stringbuilder.
        /// </summary>
        /// <param name="primaryKey">Tag primary key.</param>
        private void ExportSchedulerHistory(Int32 primaryKey)
        {
            List<DataRow> rows = this.Database.GetRows("SchedulerHistory", "TagKey", primaryKey, DatasetType.CommonDatabase);
            if (rows.Count > 0)
            {
                ExportTableData("SchedulerHistory", rows);
            }
        }

        /// <summary>
        /// Export Status Monitor trend params for selected tag into the stringbuilder.
        /// </summary>
        /// <param name="primaryKey">Tag primary key.</param>
        private void ExportTagSMTrendParams(Int32 primaryKey)
        {
            List<DataRow> rows = this.Database.GetRows("TagSMTrendParams", "TagKey", primaryKey, DatasetType.CommonDatabase);
            if (rows.Count > 0)
            {
                ExportTableData("TagSMTrendParams", rows);
            }
        }

        /// <summary>
        /// Export Status Monitor params for selected tag into the stringbuilder.
        /// </summary>
        /// <param name="primaryKey">Tag primary key.</param>
        private void ExportTagStatusMonitorParams(Int32 primaryKey)
        {
            List<DataRow> rows = this.Database.GetRows("TagStatusMonitorParams", "TagKey", primaryKey, DatasetType.CommonDatabase);
            if (rows.Count > 0)
            {
                ExportTableData("TagStatusMonitorParams", rows);
            }
        }

        /// <summary>
        /// Export Alarm logs params for selected tag into the stringbuilder.
        /// </summary>
        /// <param name="primaryKey">Tag primary key.</param>
        private void ExportAlarmLogsParams(Int32 primaryKey)
        {
            List<DataRow> rows = this.Database.GetRows("TagAlarmLogsParams", "TagKey", primaryKey, DatasetType.CommonDatabase);
            if (rows.Count > 0)
            {
                ExportTableData("TagAlarmLogsParams", rows);
            }
        }

        /// <summary>
        /// Export Warning logs params for selected tag into the stringbuilder.
        /// </summary>
        /// <param name="primaryKey">Tag primary key.</param>
        private void ExportWarningLogsParams(Int32 primaryKey)
        {
            List<DataRow> rows = this.Database.GetRows("TagWarningLogsParams", "TagKey", primaryKey, DatasetType.CommonDatabase);
            if (rows.Count > 0)
            {
                ExportTableData("TagWarningLogsParams", rows);
            }
        }

        /// <summary>
        /// Export tag status params for selected tag into the stringbuilder.
        /// </summary>
        /// <param name="primaryKey">Tag primary key.</param>
        /// <param name="datasetType">Dataset Type.</param>
        private void ExportTagStatusConfigParams(Int32 primaryKey, DatasetType datasetType)
        {
            List<DataRow> rows = this.Database.GetRows("TagStatusConfigParams", "TagKey", primaryKey, datasetType);
            if (rows.Count > 0)
            {
                ExportTableData("TagStatusConfigParams", rows);
            }
        }

        /// <summary>
        /// Export tag IO params for selected tag into the stringbuilder.
        /// </summary>
        /// <param name="primaryKey">Tag primary key.</param>
        /// <param name="datasetType">Dataset Type.</param>
        private void ExportTagIOParams(Int32 primaryKey, DatasetType datasetType)
        {
            List<DataRow> rows = this.Database.GetRows("TagIOParams", "TagKey", primaryKey, datasetType);
            if (rows.Count > 0)
            {
                ExportTableData("TagIOParams", rows);
            }
        }

        /// <summary>
        /// Export tag configuration params for selected tag into the stringbuilder.
        /// </summary>
        /// <param name="primaryKey">Tag primary key.</param>
        /// <param name="datasetType">Dataset Type.</param>
        private void ExportTagConfigurationParams(Int32 primaryKey, DatasetType datasetType)
        {
            List<DataRow> rows = this.Database.GetRows("TagConfigurationParams", "TagKey", primaryKey, datasetType);
            if (rows.Count > 0)
            {
                ExportTableData("TagConfigurationParams", rows);
            }
        }

        /// <summary>
        /// Writes one line per row: the table name, then "~" and each column value in column order.
        /// For example, a "Tag" row with TagKey 5 and name PT1 gives "Tag~5~PT1". A database null
        /// becomes an empty field, so the number of "~" separators still matches the column count.
        /// </summary>
        private void ExportTableData(String tableName, List<DataRow> dataRowCollection)
        {
            var tableInfo = string.Empty;
            foreach (DataRow row in dataRowCollection)
            {
                tableInfo = tableName;
                foreach (DataColumn column in row.Table.Columns)
                {
                    object data = row[column.ColumnName];
                    // A non-empty byte array in CustomIconNumber is decoded as an image and
                    // written as a Base64 BMP string instead of its raw value. Null or empty
                    // arrays fall through to the plain ToString path.
                    if (column.ColumnName.Equals("CustomIconNumber") && row["CustomIconNumber"] != null)
                    {
                        byte[] byteArray = row["CustomIconNumber"] as byte[];
                        if (byteArray != null && byteArray.Count() > 0)
                        {
                            var iconBase64 = ImageByteToString(byteArray, System.Drawing.Imaging.ImageFormat.Bmp);
                            tableInfo += "~" + iconBase64;
                            continue;
                        }
                    }

                    // Dates use a fixed culture-independent pattern with milliseconds, day, month
                    // name and 24-hour time, so every row has the same layout. Empty values are
                    // left as they are.
                    if (column.DataType.FullName == "System.DateTime")
                    {
                        if (!string.IsNullOrWhiteSpace((data).ToString()))
                        {
                            data = String.Format("{0:dd MMM yyyy HH:mm:ss.fff}", data);
                        }
                    }

                    tableInfo += "~" + (data != null ? data.ToString() : null);
                }

                if(!string.IsNullOrEmpty(tableInfo))
                { 
                    _StringBuilder.AppendLine(tableInfo);
                }
            }
        }

        /// <summary>
        /// Loads the bytes as an image and re-encodes them in the given format before converting to
        /// Base64. The output therefore depends on the format passed, not on how the bytes were
        /// stored.
        /// </summary>
        private string ImageByteToString(byte[] imgBytes, System.Drawing.Imaging.ImageFormat format)
        {
            System.IO.MemoryStream stream = new MemoryStream(imgBytes, 0, imgBytes.Length);
            stream.Write(imgBytes, 0, imgBytes.Length);
            Image image = Image.FromStream(stream, true);
            using (MemoryStream ms = new MemoryStream())
            {
                image.Save(ms, format);
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <summary>
        /// Reverses ImageByteToString by decoding Base64 and loading an image from the bytes.
        /// </summary>
        public Image StringToImage(string imgString)
        {
            byte[] imgBytes = Convert.FromBase64String(imgString);
            using (System.IO.MemoryStream stream = new MemoryStream(imgBytes, 0, imgBytes.Length))
            {
                stream.Write(imgBytes, 0, imgBytes.Length);
                return Image.FromStream(stream, true);
            }
        }

        private static string CleanFileName(string fileName)
        {
            // Replaces each character that is invalid in a file name with "_", so a tag name can
            // be used as the default file name.
            return Path.GetInvalidFileNameChars().Aggregate(fileName, (current, c) => current.Replace(c.ToString(), "_"));
        }
        #endregion

        #region Filepath

        /// <summary>
        /// Intiates and gets the file path.
        /// </summary>
        /// <returns>string.</returns>
        private string GetFilePath()
        {
            DateTime time = DateTime.Now;
            string fileName = (_SelectedUserTags.Count == 1) ? _SelectedUserTags[0].FieldName : "MULTIPLE_TAGS";
            // Builds a default name of the form Tag_yyyyMMdd_HHmm. For example, tag "PT/101"
            // becomes "PT_101_" followed by the date and time digits. When the selection is not
            // exactly one tag, "MULTIPLE_TAGS" is used.
            fileName = CleanFileName(fileName) + "_"+ time.Date.Year + time.Date.ToString("MM") + time.Date.ToString("dd") + "_" + time.ToString("HH") + time.ToString("mm");

            SaveFileDialog saveFileDialog = new SaveFileDialog()
            {
                FileName = fileName,
                DefaultExt = ".dxp",
                Filter = "Tag Export documents(*.dxp)|*.dxp",
                InitialDirectory = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase)
            };

                // The directory is taken by removing the file name part from the chosen path. The
                // export only proceeds if that directory exists.
                if (saveFileDialog.ShowDialog() == true && CheckFilePath(saveFileDialog.FileName.Replace(saveFileDialog.SafeFileName, string.Empty)))
            {
                return saveFileDialog.FileName;
            }

             return string.Empty;
        }

        /// <summary>
        /// This function will check the directory is available in the path.
        /// </summary>
        /// <param name="path">path value.</param>
        /// <returns>bool.</returns>
        private bool CheckFilePath(string path)
        {
            // An empty path or a directory that does not exist returns false, so GetFilePath
            // returns empty and Save does nothing.
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            if (!Directory.Exists(path))
            {
                return false;
            }

            return true;
        }
        #endregion
        #endregion

        #region Public method

        /// <summary>
        /// Cancel the window and close.
        /// </summary>
        /// <param name="parameter">Parameter sent by view.</param>
        public override void Cancel(object parameter)
        {
            CloseView();
        }

        /// <summary>
        /// Add single record into export list.
        /// </summary>
        /// <param name="parameter">Tag to export.</param>
        public override void Add(object parameter)
        {
            if (parameter == null)
            {
                return;
            }

            // The tag moves from the database list to the selection, and both current items reset
            // to the first entry of each list, or null when a list is empty.
            SelectedUserTags.Add((DatabaseData)parameter);
            TagCollection.Remove((DatabaseData)parameter);
            SelectedDatabaseTag = TagCollection.FirstOrDefault();
            SelectedUserTag = _SelectedUserTags.FirstOrDefault();
        }

        /// <summary>
        /// Add all the record into export list.
        /// </summary>
        /// <param name="parameter">tag list </param>
        public override void AddAll(object parameter)
        {
            if (TagCollection.Count > 0)
            {
                foreach (DatabaseData database in TagCollection)
                {
                    // This match uses string.Contains, which is case-sensitive, while the view
                    // filter ignores case.
                    if (!string.IsNullOrEmpty(_TagOrPartialTag))
                    {
                        if (database.FieldName.Contains(_TagOrPartialTag))
                        {
                            SelectedUserTags.Add(database);
                        }
                    }
                    else
                    {
                        SelectedUserTags.Add(database);
                    }
                }

                // Moved tags are removed in a second loop because TagCollection cannot be changed
                // while it is being enumerated above.
                foreach (DatabaseData database in _SelectedUserTags)
                {
                    TagCollection.Remove(database);
                }
            }

            SelectedUserTag = _SelectedUserTags.FirstOrDefault();
        }

        /// <summary>
        /// Remove a single record into export list.
        /// </summary>
        /// <param name="parameter">Database record to remove</param>
        public override void Remove(object parameter)
        {
            if (parameter == null)
            {
                return;
            }

            // The tag moves back from the selection to the database list, and both current items
            // reset to the first entry of each list.
            TagCollection.Add((DatabaseData)parameter);
            SelectedUserTags.Remove((DatabaseData)parameter);
            SelectedDatabaseTag = TagCollection.FirstOrDefault();
            SelectedUserTag = _SelectedUserTags.FirstOrDefault();
        }

        /// <summary>
        /// Remove all the record into export list.
        /// </summary>
        /// <param name="parameter">tag list</param>
        public override void RemoveAll(object parameter)
        {
            if (_SelectedUserTags.Count > 0)
            {
                // Every selected tag is returned to the database list before the selection is
                // cleared.
                foreach (DatabaseData database in _SelectedUserTags)
                {
                    TagCollection.Add(database);
                }

                SelectedUserTags.Clear();
            }

            SelectedDatabaseTag = TagCollection.FirstOrDefault();
        }

        /// <summary>
        /// Close the view.
        /// </summary>
        public void CloseView()
        {
            if (this.Close != null)
            {
                Close();
            }
        }

        /// <summary>
        /// search tags based on the group selection.
        /// </summary>
        internal void SearchTags()
        {
            UpdateDatabaseTags();
        }

        /// <summary>
        /// This function will update the search results .
        /// </summary>
        /// <param name="tagGroup">tag group parameter.</param>
        /// <param name="groupNumber">group number parameter.</param>
        /// <param name="dataBaseCollection">data base tag collection</param>
        private void UpdateSearchResult(string tagGroup, int groupNumber, System.Collections.ObjectModel.ObservableCollection<DatabaseData> dataBaseCollection)
        {
            // An empty group name leaves the collection unchanged. Otherwise, tags previously
            // added for this group number or subgroup name are removed first, then re-added by the
            // new selection.
            if (!string.IsNullOrEmpty(tagGroup))
            {
                // make the old search result as empty.
                foreach (var database in _FilterTagCollection.Where(T => T.GroupNumber.Equals(groupNumber) ||
                                                                         T.SubGroupName1.Equals(tagGroup) ||
                                                                         T.SubGroupName2.Equals(tagGroup) ||
                                                                         T.SubGroupName3.Equals(tagGroup) ||
                                                                         T.SubGroupName4.Equals(tagGroup)))
                {
                    dataBaseCollection.Remove(database);
                }

                // "(all)" adds every tag with this group number. Any other value adds tags whose
                // four subgroup names include it.
                if (tagGroup.Equals("(all)"))
                {
                    foreach (var database in _FilterTagCollection.Where(T => T.GroupNumber.Equals(groupNumber)))
                    {
                        // Tags already in the collection, compared by PrimaryKey, are skipped, so
                        // overlapping groups do not produce duplicates.
                        if (dataBaseCollection.Where(T => T.PrimaryKey.Equals(database.PrimaryKey)).FirstOrDefault() == null)
                        {
                            dataBaseCollection.Add(database);
                        }
                    }
                }
                else
                {
                    foreach (var database in _FilterTagCollection.Where(T => T.SubGroupName1.Equals(tagGroup) ||
                                                                              T.SubGroupName2.Equals(tagGroup) ||
                                                                              T.SubGroupName3.Equals(tagGroup) ||
                                                                              T.SubGroupName4.Equals(tagGroup)))
                    {
                        if (dataBaseCollection.Where(T => T.PrimaryKey.Equals(database.PrimaryKey)).FirstOrDefault() == null)
                        {
                            dataBaseCollection.Add(database);
                        }
                    }
                }
            }
        }

        #endregion

        #region Dispose control

        /// <summary>
        /// Dispose the object and attached events.
        /// </summary>
        /// <param name="isDisposable">bool</param>
        protected override void Dispose(bool isDisposable)
        {
            // Releases the file stream, the buffered export text, the tag list, the progress
            // window and the Close handlers. This applies only when disposing from code.
            if (isDisposable)
            {
                //Close the file stream.
                if (_FileStream != null)
                {
                    _FileStream.Dispose();
                    _FileStream = null;
                }

                //Clear the string builder.
                if (_StringBuilder != null)
                {
                    _StringBuilder.Clear();
                    _StringBuilder = null;
                }

                //Remove tags
                if (this.TagCollection != null)
                {
                    this.TagCollection.Clear();
                    this.TagCollection = null;
                }

                if (_ProgressWindow != null)
                {
                    _ProgressWindow.Dispose();
                    _ProgressWindow = null;
                }

                Close = null;
                _CollectionView = null;
            }

            base.Dispose(isDisposable);
        }

        #endregion
    }
}
