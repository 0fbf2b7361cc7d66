/*
 * Copies every non-view table of the SQL Server "dlink" database into a new SQL CE file, then
 * makes SQL CE the application's configured connection. Save starts a BackgroundWorker that runs
 * SwitchDataBase while a modal progress window is shown, and OnWorkCompleted closes that window,
 * closes the view on success and writes an audit entry either way. During the copy, Tag rows are
 * paired with a counter 1, 2, 3… and that pairing is used to rewrite TagKey in the dependent CE
 * tables before the constraint script runs. Cancel refuses to close the view while the worker is
 * busy, and Dispose detaches the Close handlers and releases the worker.
 */
namespace PRINENOR.Controls.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Data.SqlClient;
    using System.Data.SqlServerCe;
    using System.IO;
    using System.Windows;
    using DPI.Application;
    using DPI.Common;
    using DPI.Localization;
    using DPI.UI;
    using DPI.UI.Controls;
    using Microsoft.Practices.Composite.Events;
    using PRINENOR.Controls.Events;
    using VA.Database;

    /// <summary>
    /// Viewmodel for switch server.
    /// </summary>
    public class SwitchToSQLCEViewModel : BaseViewModel
    {
        /// <summary>
        /// Database path.
        /// </summary>
        private string _SelectedDataBase = string.Empty;
        /// <summary>
        /// Unity container.
        /// </summary>
        private IDPIContainer _UnityContainer;
        /// <summary>
        /// Property to Enable Switch to SQL server.
        /// </summary>
        private bool _IsEnable = true;
        /// <summary>
        /// Instance to show progress.
        /// </summary>
        private VAProgressWindow _ProgressWindow;
        /// <summary>
        /// List to display database.
        /// </summary>
        private List<string> _DatabaseName;

        /// <summary>
        /// To close UI.
        /// </summary>
        public event PRINENOR.Controls.BaseViewModel.OnClosedDelegate Close;

        /// <summary>
        /// Property for worker thread.
        /// </summary>
        public BackgroundWorker WorkerThread
        {
            get;
            set;
        }

        /// <summary>
        /// Property for displaying the database.
        /// </summary>
        public List<string> DatabaseName
        {
            get { return _DatabaseName; }
            set
            {
                _DatabaseName = value;
                OnPropertyChanged("DatabaseName");
            }
        }

        /// <summary>
        /// Property for selected data base.
        /// </summary>
        public string SelectedDataBase
        {
            get { return _SelectedDataBase; }
            set
            {
                _SelectedDataBase = value;

                OnPropertyChanged("SelectedDataBase");
            }
        }

        /// <summary>
        /// Property for Enabling Switch to SQl server.
        /// </summary>
        public bool IsEnable
        {
            get { return _IsEnable; }
            set
            {
                _IsEnable = value;
                OnPropertyChanged("IsEnable");
            }
        }

        /// <summary>
        /// Initializes a new instance of the SwitchToSQLCEViewModel class.
        /// </summary>
        public SwitchToSQLCEViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            // The list holds one entry, dlink.sdf in the application's startup folder, and the
            // same path is preselected, so the view opens with a database already chosen.
            DatabaseName = new List<string>();
            DatabaseName.Add(string.Format(Path.Combine(System.Windows.Forms.Application.StartupPath, "dlink.sdf")));
            SelectedDataBase = string.Format(Path.Combine(System.Windows.Forms.Application.StartupPath, "dlink.sdf"));
            // Kept so that Save can build the progress window from the same container.
            this._UnityContainer = unityContainer;
        }

        /// <summary>
        /// To switch from SQL server to SQL CE
        /// </summary>
        /// <param name="parameter"></param>
        public override void Save(object parameter)
        {
            // The switch control is disabled before the busy check, so a Save call while a run is
            // busy returns with IsEnable still false; OnWorkCompleted sets it back to true.
            IsEnable = false;
            if (null != this.WorkerThread && WorkerThread.IsBusy)
            {
                return;
            }
            // A fresh worker is built for each run, and cancellation support is turned on so that
            // Dispose can call CancelAsync on a busy worker.
            WorkerThread = new BackgroundWorker();
            WorkerThread.WorkerSupportsCancellation = true;
            WorkerThread.DoWork += new DoWorkEventHandler(SwitchDataBase);
            WorkerThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnWorkCompleted);
            _ProgressWindow = new VAProgressWindow(_UnityContainer);
            _ProgressWindow.Information = ResourceProvider.GetString("res_SwitchingToSQLCE");
            _ProgressWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // The progress window is attached to the worker before it starts. ShowDialog then
            // blocks this thread until OnWorkCompleted calls CloseWindow.
            _ProgressWindow.AttachWorker(this.WorkerThread);
            WorkerThread.RunWorkerAsync();
            _ProgressWindow.ShowDialog();
        }

        /// <summary>
        /// To Stop switching to SQL CE
        /// </summary>
        /// <param name="parameter"></param>
        public override void Cancel(object parameter)
        {
            // While the copy is running, closing is refused and an error message box is shown;
            // otherwise the view closes and disposes itself.
            if (null != this.WorkerThread && WorkerThread.IsBusy)
            {
                VAMessageBox.Show(ResourceProvider, "res_SwitchingProgressMsg", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
            }
            else
            {
                CloseView();
            }
        }

        /// <summary>
        /// To Close Switch to sql CE view
        /// </summary>
        private void CloseView()
        {
            // Any open message box is removed first, then the owner is notified through Close, and
            // then Dispose(true) clears Close and releases the worker, so the instance is not
            // meant to be used after this call.
            KillMessageBox();
            if (Close != null)
            {
                Close();
            }
            Dispose(true);
        }
        /// <summary>
        /// To Switch from DC/Server to SQL CE mode.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SwitchDataBase(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread. The boolean stored in e.Result is what OnWorkCompleted
            // reads to choose between the success and failure paths.
            try
            {
                Dictionary<int, int> oldTagKeyByNewKey = new Dictionary<int, int>();
                // An existing dlink.sdf is deleted only after any open CE connection to it is
                // closed, so the file is not in use when it is deleted.
                // CreateSqlCeConnection(false) then runs before any CE command in this method.
                if (File.Exists(App.GetAbsoultePath("dlink.sdf")))
                {
                    if (null != Database.SqlCeConnection && Database.SqlCeConnection.State != ConnectionState.Closed)
                    {
                        Database.SqlCeConnection.Close();
                    }
                    File.Delete(App.GetAbsoultePath("dlink.sdf"));
                }
                Database.CreateSqlCeConnection(false);
                // The server connection is opened only if it is closed, so a connection that is
                // already open is reused as it is.
                if (Database.SqlServerConnection.State == ConnectionState.Closed)
                {
                    Database.SqlServerConnection.Open();
                }
                // Delete the tables
                DeleteTableData("UserManagement,SecurityGroups,TagGroup,DBVer".Split(new char[] { ',' }));
                // Switching to the dlink database makes both the information_schema query and
                // every "Select *" below read from that database.
                Database.SqlServerConnection.ChangeDatabase("dlink");
                // Column 0 of each result row is a base-table name, and it is put straight into
                // the query text for both the server and CE adapters.
                foreach (DataRow serverTable in GetDataTablebyQuery("select table_name from information_schema.tables where TABLE_TYPE <> 'VIEW'").Rows)
                {
                    DataSet sqlDataSet = new DataSet();

                    using (SqlDataAdapter Adapater = new SqlDataAdapter("Select * from " + serverTable[0].ToString(), Database.SqlServerConnection))
                    {
                        using (SqlCommandBuilder builder = new SqlCommandBuilder(Adapater))
                        {
                            Adapater.Fill(sqlDataSet);
                            DataTable tbl = sqlDataSet.Tables[0];
                            // A server table with no rows is skipped, and the matching CE table is
                            // left as the CE connection already holds it.
                            if (tbl.Rows.Count > 0)
                            {
                                DataSet SQLCESet = new DataSet();
                                // Filling from the CE table first gives SQLCESet.Tables[0] the CE
                                // column layout. The server rows are then added to it by position,
                                // so the two tables must list the same columns in the same order.
                                using (SqlCeDataAdapter CEAdapter = new SqlCeDataAdapter("Select * from " + serverTable[0].ToString(), Database.SqlCeConnection))
                                {
                                    using (SqlCeCommandBuilder CEcommandBuilder = new SqlCeCommandBuilder(CEAdapter))
                                    {
                                        CEAdapter.Fill(SQLCESet);
                                        // The counter restarts for each table but is only read for
                                        // the table named exactly "Tag"; it gives the first Tag
                                        // row 1, the next 2, and so on.
                                        int tagkey = 1;

                                        foreach (DataRow row in tbl.Rows)
                                        {
                                            List<object> rowValues = new List<object>();

                                            // Values are read from the server row column by
                                            // column, keeping the server's column order for the
                                            // positional Rows.Add below.
                                            foreach (DataColumn Column in tbl.Columns)
                                            {
                                                rowValues.Add(row[Column.ColumnName]);
                                            }

                                            // Tag rows get new keys numbered 1, 2, 3… in read
                                            // order; oldTagKeyByNewKey maps each new key to the old key from
                                            // column 0. Convert.ToInt16 throws for an old key
                                            // above 32767, which aborts the whole switch.
                                            if (serverTable[0].ToString() == "Tag")
                                            {
                                                oldTagKeyByNewKey.Add(tagkey++, Convert.ToInt16(row[0]));
                                            }

                                            SQLCESet.Tables[0].Rows.Add(rowValues.ToArray());
                                        }

                                        // Only rows added in this pass are new in SQLCESet, so
                                        // Update sends them as inserts through the command
                                        // builder's insert command.
                                        CEAdapter.Update(SQLCESet.Tables[0]);
                                    }
                                }
                            }
                        }
                    }
                }

                // Every dependent table has TagKey rewritten from old to new value. Each old key
                // is first set to its negated new key and then flipped to the new key, so rows
                // already rewritten are not matched again by a later pair.
                if (oldTagKeyByNewKey.Keys.Count > 0)
                {
                    // Example with pairs {1→5, 2→1}: pass one turns TagKey 5 into -1 and TagKey 1
                    // into -2, and pass two turns -1 into 1 and -2 into 2. A single direct pass
                    // would turn 5 into 1 and then that same row into 2.
                    foreach (string tableName in "TagConfigurationParams,TagIOParams,TagStatusConfigParams,TagSMTrendParams,TagStatusMonitorParams,TagAlarmLogsParams,TagWarningLogsParams,TagProfile,SchedulerTask,SchedulerHistory,Notes,Description".Split(new char[] { ',' }))
                    {
                        foreach (var newTagKey in oldTagKeyByNewKey.Keys)
                        {
                            // First pass: every row holding an old key is given the negated
                            // counter value.
                            using (SqlCeCommand sqlCeComand = new SqlCeCommand(string.Format(" UPDATE {0} SET TagKey = -{1} where TagKey = {2}", tableName, newTagKey, oldTagKeyByNewKey[newTagKey])))
                            {
                                sqlCeComand.Connection = Database.SqlCeConnection;
                                sqlCeComand.ExecuteNonQuery();
                            }
                        }
                        foreach (var newTagKey in oldTagKeyByNewKey.Keys)
                        {
                            // Second pass: each negated value becomes the positive counter value.
                            using (SqlCeCommand sqlCeComand = new SqlCeCommand(string.Format(" UPDATE {0} SET TagKey = {1} where TagKey = -{1}", tableName, newTagKey)))
                            {
                                sqlCeComand.Connection = Database.SqlCeConnection;
                                sqlCeComand.ExecuteNonQuery();
                            }
                        }
                    }
                }

                // The constraint script runs only after all data is copied and the keys are
                // rewritten.
                ApplyConstraintsToDB();

                // The connection type is set to SqlCe and saved only after every step above has
                // succeeded. The published event then carries the Tag table read through
                // Database.GetDataTable.
                Database.SqlServerConnection.Close();
                Database.DatabaseConnectionType = DatabaseConnectionType.SqlCe;
                Database.SaveConfiguration();

                _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnBuildDBTreeEvent", ObjectNode = Database.GetDataTable("Tag") });
                e.Result = true;
            }
            catch (Exception ex)
            {
                // On any exception the saved connection type goes back to SqlServer, the error is
                // logged, and the failure message is shown. Any CE rows written before the
                // exception stay in the new file.
                e.Result = false;
                Database.DatabaseConnectionType = DatabaseConnectionType.SqlServer;
                Database.SaveConfiguration();

                DPI.Log.ErrorException("SwitchToSQLCEViewModel::SwitchDataBase(): ", ex);
                KillMessageBox();
                VAMessageBox.Show(ResourceProvider, "res_SwitchFailureMsg", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
            }

        }

        /// <summary>
        /// Delete Table Data
        /// </summary>
        /// <param name="tableNames"></param>
        private void DeleteTableData(string[] tableNames)
        {
            // Every row is deleted from each named CE table. An exception on any name stops the
            // loop and reaches the catch in SwitchDataBase.
            foreach (string TableName in tableNames)
            {
                using (SqlCeCommand cmdDeleteTable = new SqlCeCommand("DELETE FROM " + TableName))
                {
                    cmdDeleteTable.Connection = Database.SqlCeConnection;
                    cmdDeleteTable.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Get Data Table from Query
        /// </summary>
        /// <param name="Query"></param>
        /// <returns></returns>
        private DataTable GetDataTablebyQuery(string Query)
        {
            // Fills a new DataSet and returns its first table. A query that returns no result set
            // leaves the DataSet with no tables, and reading Tables[0] then throws.
            DataSet dataSet = new DataSet();
            using (SqlDataAdapter dataAdapter = new SqlDataAdapter(Query, Database.SqlServerConnection))
            {
                using (SqlCommandBuilder commandbuilder = new SqlCommandBuilder(dataAdapter))
                {
                    dataAdapter.Fill(dataSet);
                    return dataSet.Tables[0];
                }
            }
        }

        /// <summary>
        /// To Apply Constraints To Database.
        /// </summary>
        private void ApplyConstraintsToDB()
        {
            // One command is reused for the whole script, with its CommandText replaced for each
            // statement. Statements that are empty after trimming are skipped.
            using (SqlCeCommand CeCommand = new SqlCeCommand())
            {
                CeCommand.Connection = Database.SqlCeConnection;
                foreach (string command in Database.GetCommandsfromScript("VA.Database.ConstraintScript.sqlce"))
                {
                    string query = command.Trim();
                    if (!string.IsNullOrEmpty(query))
                    {
                        CeCommand.CommandText = query;
                        CeCommand.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Event triggerd when worker thread completed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs when the worker ends. It re-enables the switch control and then closes and
            // disposes the progress window, which lets Save's ShowDialog return.
            IsEnable = true;
            if (null != _ProgressWindow)
            {
                _ProgressWindow.CloseWindow();
                _ProgressWindow.Dispose();
                _ProgressWindow = null;
            }
            string Message = "Switch to SQL CE is not successful";
            // e.Result holds a boxed bool, so Equals(true) is true only when SwitchDataBase
            // finished without error. On failure the view stays open, and the audit entry records
            // the failure text.
            if (e.Result.Equals(true))
            {
                Message = "Switch to SQL CE is successful";
                CloseView();
            }
            AuditLogEntry(Message, EventCategories.ActionsTriggered, "", "");
        }

        /// <summary>
        /// Disposes the specified is disposable.
        /// </summary>
        /// <param name="isDisposable">If set to <c>true</c> is disposable.</param>
        protected override void Dispose(bool isDisposable)
        {
            // A busy worker is only asked to cancel before the DoWork handler is removed and the
            // worker is disposed; Close is cleared so later CloseView calls notify nobody.
            if (isDisposable)
            {
                this.Close = null;
                if (null != this.WorkerThread)
                {
                    if (this.WorkerThread.IsBusy)
                    {
                        this.WorkerThread.CancelAsync();
                    }
                    this.WorkerThread.DoWork -= SwitchDataBase;
                    this.WorkerThread.Dispose();
                    this.WorkerThread = null;
                }
            }
            base.Dispose(isDisposable);
        }
    }
}
