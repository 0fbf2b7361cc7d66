/*
 * Moves data from the application's local SQL Server Compact file into a "dlink" database on a SQL
 * Server the user picks, then switches the application to that server. Save checks the credentials
 * and runs SwitchDataBase on a BackgroundWorker while a modal progress window is shown.
 * OnWorkCompleted closes that window, writes an audit entry and closes the view on success.
 * SwitchDataBase either creates a fresh database and copies every table (CreateNewDBandSwitch,
 * CopyFromSQLCEtoSqlServer) or merges into an existing one (OverWriteFromSQLCEtoSqlServer and its
 * Writeto helpers). These methods share the connections held on Database, IsSwitchingSuccess as
 * the result flag, and _TagData as a TagKey map passed from the Tag table to the tables that
 * reference it.
 */
using SOLRELIO;
using SOLRELIO.Application;
using SOLRELIO.Common;
using SOLRELIO.Localization;
using SOLRELIO.UI;
using Microsoft.Practices.Composite.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using VA.Database;

namespace PRINENOR.Controls.ViewModels
{
    /// <summary>
    /// Switch to SQL Server view model class.
    /// </summary>
    public class SwitchToSQLServerViewModel : BaseViewModel
    {
        #region Events
        /// <summary>
        /// Raised by CloseView with no arguments; Dispose clears all subscribers.
        /// </summary>
        public event OnClosedDelegate Close;
        #endregion Events

        #region Member Variables
        /// <summary>
        /// Tag key map shared by the copy methods, and its meaning depends on the path. In
        /// CopyFromSQLCEtoSqlServer the key is the 1-based position of a row in the SQL CE Tag
        /// table and the value is its SQL CE TagKey. In WritetoPrimarykeyTables the key is the SQL
        /// CE TagKey and the value is the TagKey the same tag has on the server.
        /// </summary>
        private Dictionary<int, int> _TagData;
        /// <summary>
        /// Created in Save, then closed, disposed and cleared in OnWorkCompleted.
        /// </summary>
        private VAProgressWindow _ProgressWindow;
        private string _LoginId = string.Empty;
        private string _Password = string.Empty;
        private string _SelectedServer = string.Empty;
        private bool _IsEnable = true;
        /// <summary>
        /// Kept so Save can create the progress window.
        /// </summary>
        private IDPIContainer _UnityContainer;
        /// <summary>
        /// Server names offered to the user; Initialize appends the "browse for more" entry after
        /// the enumerated servers.
        /// </summary>
        private List<string> _ServerNamesList;
        /// <summary>
        /// When true, an existing "dlink" database is dropped and rebuilt; when false, SQL CE data
        /// is merged into it.
        /// </summary>
        private bool _IsOverWriteDB;
        #endregion Member Variables

        #region Constructor
        /// <summary>
        /// Initializes a new instance of SwitchToSQLServerViewModel class.
        /// </summary>
        /// <param name="unityContainer">IDPIContainer type parameter.</param>
        /// <param name="eventAggregator">IEventAggregator type parameter.</param>
        /// <param name="resourceProvider">IResourceProvider type parameter.</param>
        /// <param name="isIntializeRequired">bool type parameter.</param>
        public SwitchToSQLServerViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, bool isIntializeRequired = true)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            // Passing false skips server enumeration, leaving ServerNamesList null.
            if (isIntializeRequired)
            {
                Initialize();
            }

            // Assigned after Initialize runs; Initialize does not read it.
            this._UnityContainer = unityContainer;
        }
        #endregion Constructor

        #region Properties
        /// <summary>
        /// Gets or sets WorkerThread types.
        /// </summary>
        public BackgroundWorker WorkerThread { get; set; }

        /// <summary>
        /// Gets or sets ServerNamesList types.
        /// </summary>
        public List<string> ServerNamesList
        {
            get
            {
                return this._ServerNamesList;
            }
            set
            {
                this._ServerNamesList = value;
                // Raises change notification on every assignment, even when the same list instance
                // is assigned again, so a bound list refreshes.
                base.OnPropertyChanged("ServerNamesList");
            }
        }

        /// <summary>
        /// Gets or sets LoginId types.
        /// </summary>
        public string LoginId
        {
            get
            {
                return _LoginId;
            }
            set
            {
                _LoginId = value;
                base.OnPropertyChanged("LoginId");
            }
        }

        /// <summary>
        /// Gets or sets Password types.
        /// </summary>
        public string Password
        {
            get
            {
                return _Password;
            }
            set
            {
                _Password = value;
                base.OnPropertyChanged("Password");
            }
        }

        /// <summary>
        /// Gets or sets IsOverWriteDB.
        /// </summary>
        public bool IsOverWriteDB
        {
            get
            {
                return this._IsOverWriteDB;
            }
            set
            {
                this._IsOverWriteDB = value;
                base.OnPropertyChanged("IsOverWriteDB");
            }
        }

        /// <summary>
        /// Gets or sets SelectedServer types.
        /// </summary>
        public string SelectedServer
        {
            get
            {
                return _SelectedServer;
            }
            set
            {
                _SelectedServer = value;
                base.OnPropertyChanged("SelectedServer");
            }
        }

        /// <summary>
        /// Gets or sets IsSwitchingSuccess types.
        /// </summary>
        public bool IsSwitchingSuccess { get; set; }

        /// <summary>
        /// Gets or sets IsEnable types.
        /// </summary>
        public bool IsEnable
        {
            get
            {
                return _IsEnable;
            }
            set
            {
                _IsEnable = value;
                base.OnPropertyChanged("IsEnable");
            }
        }
        #endregion Properties

        #region Methods
        #region Public Methods
        /// <summary>
        /// Will perform Save command operations.
        /// </summary>
        /// <param name="parameter">object type parameter</param>
        public override void Save(object parameter)
        {
            // Disables the form while a switch runs; OnWorkCompleted and the validation failure
            // below turn it back on.
            IsEnable = false;

            // A second Save while the worker is running is ignored, so only one switch runs at a
            // time.
            if (WorkerThread != null && WorkerThread.IsBusy)
            {
                return;
            }

            // The command parameter must be the view's PasswordBox; WPF's PasswordBox.Password is
            // not a dependency property and cannot be bound, so the value is read from the control
            // here. If the parameter is anything else, ctrl is null and reading Password throws.
            PasswordBox ctrl = parameter as PasswordBox;

            Password = ctrl.Password;
            
            // Both fields are required; a value of only whitespace counts as empty.
            if (string.IsNullOrWhiteSpace(Password) || string.IsNullOrWhiteSpace(LoginId))
            {
                IsEnable = true;
                VAMessageBox.Show(ResourceProvider, "res_MandatoryFields", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                return;
            }

            // A new worker is created for each run, so each handler is attached exactly once per
            // worker.
            WorkerThread = new BackgroundWorker();
            WorkerThread.WorkerSupportsCancellation = true;
            WorkerThread.DoWork += new DoWorkEventHandler(this.SwitchDataBase);
            WorkerThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.OnWorkCompleted);

            _ProgressWindow = new VAProgressWindow(_UnityContainer);
            _ProgressWindow.Information = ResourceProvider.GetString("res_SwitchingToSQLServer");
            _ProgressWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            _ProgressWindow.AttachWorker(WorkerThread);

            // The worker is started before ShowDialog because ShowDialog blocks this thread until
            // the window closes. Its nested message loop still delivers RunWorkerCompleted to this
            // thread, where OnWorkCompleted closes the window and lets Save return.
            WorkerThread.RunWorkerAsync();

            _ProgressWindow.ShowDialog();
        }

        /// <summary>
        /// Will perform Cancel command operations.
        /// </summary>
        /// <param name="parameter">Object type parameter</param>
        public override void Cancel(object parameter)
        {
            // Closing is refused while the worker is busy, so the view is not closed in the middle
            // of a copy.
            if (this.WorkerThread != null && this.WorkerThread.IsBusy)
            {
                VAMessageBox.Show(ResourceProvider, "res_SwitchingProgressMsg", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                return;
            }

            this.CloseView();
        }

        /// <summary>
        /// Closes the switch to sql server view.
        /// </summary>
        public void CloseView()
        {
            // Removes any message box still on screen before the view closes.
            KillMessageBox();
            if (this.Close != null)
            {
                this.Close();
            }
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// SwitchDataBase event handler
        /// </summary>
        /// <param name="sender">Sender type, has the call back event message</param>
        /// <param name="e">DoWorkEventArgs type, an argument passed to callback event</param>
        private void SwitchDataBase(object sender, DoWorkEventArgs e)
        {
            // Opens a connection to the server's master catalog first. If that fails, no further
            // step runs and the result stays false.
            if (ConnectToSqlServer())
            {
                // Outcomes: with no "dlink" database, both modes create it and copy into it. An
                // existing database with overwrite is dropped, then created and copied. An
                // existing database without overwrite is merged through
                // OverWriteFromSQLCEtoSqlServer.
                if (IsOverWriteDB)
                {
                    if (!Database.CheckDatabaseExistance("dlink"))
                    {
                        CreateNewDBandSwitch();
                    }
                    else
                    {
                        // Delete existing database if allowed.
                        if (DeleteExistingDataBase("dlink"))
                        {
                            // If the drop fails, no new database is created and IsSwitchingSuccess
                            // has already been set to false.
                            CreateNewDBandSwitch();
                        }
                    }
                }
                else
                {
                    if (!Database.CheckDatabaseExistance("dlink"))
                    {
                        CreateNewDBandSwitch();
                    }
                    else
                    {
                        OverWriteFromSQLCEtoSqlServer();
                    }
                }
            }

            // The flag becomes the worker result that OnWorkCompleted checks; RefreshSwitchedDB
            // sets it to true, and each failure branch sets it to false.
            e.Result = IsSwitchingSuccess;
        }

        /// <summary>
        /// Work complete event invoked after performing of background task.
        /// </summary>
        /// <param name="sender">Sender type, has the call back event message</param>
        /// <param name="e">RunWorkerCompletedEventArgs type, an argument passed to callback event</param>
        private void OnWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread after the worker ends, whether it succeeded, returned false or
            // threw.
            IsEnable = true;

            // The field is nulled so the next Save creates a new window.
            if (_ProgressWindow != null)
            {
                _ProgressWindow.CloseWindow();
                _ProgressWindow.Dispose();
                _ProgressWindow = null;
            }

            string value = "Switch to SQL Server is not successful";

            // e.Error is checked first because reading e.Result after the worker threw raises that
            // exception again. A false result or an error keeps the failure text and leaves the
            // view open for another attempt.
            if (e.Error == null && e.Result.Equals(true))
            {
                value = "Switch to SQL Server is successful";

                this.CloseView();
            }

            // An audit entry is written for every attempt, successful or not.
            this.AuditLogEntry(value, EventCategories.ConfigurationEvent, string.Empty, string.Empty);
        }

        /// <summary>
        /// Create New Database and switch from SQL CE to SQL Server.
        /// </summary>
        public void CreateNewDBandSwitch()
        {
            // Set true before the work starts. The else branch below or the catch in
            // CopyFromSQLCEtoSqlServer resets it to false, and RefreshSwitchedDB sets it to true
            // again on success.
            IsSwitchingSuccess = true;

            // Create New SQL Server database based on query.
            if (Database.CreateNewSqlServerDatabase(false))
            {
                // Copy datafrom SQLCE to SQL Server.
                CopyFromSQLCEtoSqlServer();
            }
            else
            {
                // If the database cannot be created, the switch ends without copying anything.
                IsSwitchingSuccess = false;
                KillMessageBox();
                VAMessageBox.Show(ResourceProvider, "res_UnabletoCreateSQl", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
            }
        }

        /// <summary>
        /// Copy data from SQL CE database to SQL Server database.
        /// </summary>
        private void CopyFromSQLCEtoSqlServer()
        {
            try
            {
                // Opened only when not already open, because calling Open on an open SqlConnection
                // throws.
                if (Database.SqlServerConnection.State != ConnectionState.Open)
                {
                    Database.SqlServerConnection.Open();
                }

                // A new map for each run, filled with position → SQL CE TagKey pairs from the Tag
                // table.
                _TagData = new Dictionary<int, int>();
                // Lists the base tables of the SQL CE file, since GetDataTablebyQuery reads SQL
                // CE. If the file is missing, the result is empty and nothing is copied.
                DataTable dtall = GetDataTablebyQuery("select table_name from information_schema.tables where TABLE_TYPE <> 'VIEW'");
                if (dtall.Rows.Count > 0)
                {
                    // TRUNCATE empties these four server tables before the copy, so the rows they
                    // receive come only from SQL CE. It runs only when SQL CE has tables to copy.
                    TruncateTable("UserManagement,SecurityGroups,TagGroup,DBVer".Split(','));
                }

                // get all table data row values
                foreach (DataRow rows in dtall.Rows)
                {
                    // Select  data from table from SQL CE database. 
                    DataSet sqlceds = new DataSet();
                    // Each listed table is read in full from SQL CE and written to the server
                    // table of the same name.
                    using (SqlCeDataAdapter sqlceAdapter = new SqlCeDataAdapter("Select * from " + rows[0].ToString(), Database.SqlCeConnection))
                    {
                        using (SqlCeCommandBuilder sqlceCmdBuilder = new SqlCeCommandBuilder(sqlceAdapter))
                        {
                            sqlceAdapter.Fill(sqlceds);
                            DataTable sqlceDataTable = sqlceds.Tables[0];
                            // An empty source table is skipped, and its server table is left as it
                            // is.
                            if (sqlceDataTable.Rows.Count <= 0)
                            {
                                continue;
                            }

                            DataSet sqlds = new DataSet();
                            using (SqlDataAdapter sqlAdapter = new SqlDataAdapter("Select * from " + rows[0].ToString(), Database.SqlServerConnection))
                            {
                                using (SqlCommandBuilder sqlCmdBuilder = new SqlCommandBuilder(sqlAdapter))
                                {
                                    // Filling loads the server table's schema and current rows, so
                                    // new rows can be appended by position.
                                    sqlAdapter.Fill(sqlds);

                                    // Loop for adding each row from SQL CE to SQL Server.
                                    int sqlrecord = 1;
                                    // Values are added in SQL CE column order and Rows.Add matches
                                    // them by position, so the server table must list its columns
                                    // in the same order.
                                    foreach (DataRow dr in sqlceDataTable.Rows)
                                    {
                                        List<object> columnValues = new List<object>();
                                        foreach (DataColumn dc in sqlceDataTable.Columns)
                                        {
                                            columnValues.Add(dr[dc.ColumnName]);
                                        }

                                        //column [0] value will have Tagkey value.
                                        if (rows[0].ToString() == "Tag")
                                        {
                                            // Records Tag rows by the order they are read. For
                                            // example, SQL CE TagKeys 5, 9 and 12 read in that
                                            // order give {1:5, 2:9, 3:12}.
                                            _TagData.Add(sqlrecord++, Convert.ToInt16(dr[0]));
                                        }

                                        sqlds.Tables[0].Rows.Add(columnValues.ToArray());
                                    }

                                    // The command builder supplies the INSERT for every row added
                                    // above.
                                    sqlAdapter.Update(sqlds.Tables[0]);
                                }
                            }
                        }
                    }
                }

                // The dependent tables were copied with their embedded TagKey values. Each pair is
                // now applied as UPDATE ... SET TagKey = -position WHERE TagKey = embedded key and
                // then flipped to the position, so rows already rewritten are not matched again.
                if (_TagData.Keys.Count > 0)
                {
                    // For example, with the map {1:5, 2:1}, rewriting in one pass would turn 5
                    // into 1 and then turn every 1, those rows included, into 2. The first pass
                    // instead turns 5 into -1 and 1 into -2, and the second turns -1 into 1 and -2
                    // into 2. This relies on no row already holding a negative TagKey.
                    foreach (string tabName in "TagConfigurationParams,TagIOParams,TagStatusConfigParams,TagSMTrendParams,TagStatusMonitorParams,TagAlarmLogsParams,TagWarningLogsParams,TagProfile,SchedulerTask,SchedulerHistory,Notes,Description".Split(','))
                    {
                        foreach (int key in _TagData.Keys)
                        {
                            using (SqlCommand sqlcmd = new SqlCommand(" UPDATE " + tabName + " SET TagKey" + " = -" + key.ToString() + " where TagKey = " + _TagData[key].ToString()))
                            {
                                sqlcmd.Connection = Database.SqlServerConnection;
                                sqlcmd.ExecuteNonQuery();
                            }
                        }
                        foreach (int key in _TagData.Keys)
                        {
                            using (SqlCommand sqlcmd = new SqlCommand(" UPDATE " + tabName + " SET TagKey" + " = " + key.ToString() + " where TagKey = -" + key.ToString()))
                            {
                                sqlcmd.Connection = Database.SqlServerConnection;
                                sqlcmd.ExecuteNonQuery();
                            }
                        }
                    }
                }

                // Runs only after all rows and TagKey values are final, so the constraint script
                // applies to the rewritten data.
                ApplyConstraintsToDB();
                // Reached only when every step above completed; any exception goes to the catch,
                // which skips the switch made in RefreshSwitchedDB.
                RefreshSwitchedDB();
            }
            catch (Exception ex)
            {
                // Failure is reported through the flag and a message; rows already written to the
                // server are not removed here.
                IsSwitchingSuccess = false;
                KillMessageBox();
                Log.ErrorException("SwitchToSQLServerViewModel::CopyFromSQLCEtoSqlServer(): ", ex);
                VAMessageBox.Show(ResourceProvider, "res_SwitchFailureMsg", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
            }
        }

        /// <summary>
        /// RefreshSwitchedDB method will refresh the database after switching into SQL Server.
        /// </summary>
        private void RefreshSwitchedDB()
        {
            IsSwitchingSuccess = true;
            // Switches the application to the server, closes the connection and saves the choice.
            // The published event asks listeners to rebuild the database tree from the Tag table.
            Database.DatabaseConnectionType = DatabaseConnectionType.SQLServerDB;
            Database.CloseConnection();
            Database.SaveConfiguration();
            _UpdateControlEvent.Publish(new Events.WidgetInfo() { EventName = "OnBuildDBTreeEvent", ObjectNode = Database.GetDataTable("Tag") });
        }

        /// <summary>
        /// OverWriteFromSQLCEtoSqlServer method will copy from SQLCE and overwirte datatable of SQL Server.
        /// </summary>
        private void OverWriteFromSQLCEtoSqlServer()
        {
            try
            {
                // Unlike ConnectToSqlServer, this connects directly to the existing "dlink"
                // catalog, using the same server and credentials.
                Database.ConnectionString = string.Format("Data Source={0};Initial Catalog={1};Persist Security Info=True;User ID={2};Password={3}", SelectedServer.Trim(), "dlink", LoginId.Trim(), Password);
                Database.SqlServerConnection = new SqlConnection(Database.ConnectionString);
                Database.SqlServerConnection.Open();

                // The type is SQL Server only while UpgradeDBtoNewSchema runs and is set back to
                // SQL CE right after. It stays SQL CE if a later step throws; RefreshSwitchedDB
                // sets it to SQL Server at the end.
                Database.DatabaseConnectionType = DatabaseConnectionType.SQLServerDB;
                Database.UpgradeDBtoNewSchema(true);
                Database.DatabaseConnectionType = DatabaseConnectionType.SQLCE3_5;

                // Reopened only if the connection is no longer open after the upgrade, since Open
                // on an open connection throws.
                if (Database.SqlServerConnection.State != ConnectionState.Open)
                {
                    Database.SqlServerConnection.Open();
                }

                // Order matters: the plain tables go first, then WritetoPrimarykeyTables, which
                // rebuilds _TagData. The dependent tables come last because they translate keys
                // through that map.
                WritetoConstraintIndependentTables();
                WritetoPrimarykeyTables();
                // With no mapped tags there are no TagKey values to select, so the dependent
                // tables are skipped.
                if (_TagData != null && _TagData.Keys.Count > 0)
                {
                    WritetoTagkeyDependentTables();
                }

                RefreshSwitchedDB();
            }
            catch (Exception ex)
            {
                IsSwitchingSuccess = false;
                KillMessageBox();
                Log.ErrorException("SwitchToSQLServerViewModel::OverWriteFromSQLCEtoSqlServer(): ", ex);
                VAMessageBox.Show(ResourceProvider, "res_SwitchFailureMsg", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
            }
        }

        /// <summary>
        /// Initialize required variables.
        /// </summary>
        private void Initialize()
        {
            ServerNamesList = new List<string>();
            ServerNamesList = GetLocalServerList();
            // The browse entry always comes last, after any servers that were found.
            ServerNamesList.Add(ResourceProvider.GetString("res_BrowseforMore"));

            // A count above 1 means at least one server was found besides the browse entry, and
            // the first one is preselected. The backing field is set directly, so no change
            // notification is raised during construction.
            if (ServerNamesList.Count > 1)
            {
                _SelectedServer = ServerNamesList.FirstOrDefault();
            }
        }
        /// <summary>
        /// Connects to sql server.
        /// </summary>
        /// <returns>on success returns true otherwise false</returns>
        private bool ConnectToSqlServer()
        {
            try
            {
                // Connects to master, so the login can be checked and "dlink" dropped or created
                // whether it exists or not.
                string connectionString = string.Format("Data Source={0};Initial Catalog={1};Persist Security Info=True;User ID={2};Password={3}", SelectedServer.Trim(), "master", LoginId.Trim(), Password);
                Database.SqlServerConnection = new SqlConnection(connectionString);
                Database.SqlServerConnection.Open();
                // Stores the "dlink" connection string for later steps; only the master connection
                // is opened here.
                Database.ConnectionString = string.Format("Data Source={0};Initial Catalog={1};Persist Security Info=True;User ID={2};Password={3}", SelectedServer.Trim(), "dlink", LoginId.Trim(), Password);

                return true;
            }
            catch (Exception ex)
            {
                // Every failure, whether bad credentials or an unreachable server, shows the
                // login-failed message and logs only the exception text.
                VAMessageBox.Show(ResourceProvider, "res_LoginFailedMsg", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                Log.Error("SwitchToSQLServerViewModel::ConnectToSqlServer(): " + ex.Message);
                IsSwitchingSuccess = false;
                return false;
            }
        }

        /// <summary>
        /// Applies indexing, Primary and Foriegn keys.
        /// </summary>
        private void ApplyConstraintsToDB()
        {
            // One command object is reused for every statement.
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = Database.SqlServerConnection;

                // Runs the script's statements in order and skips blank ones. The first statement
                // that fails throws into the catch of CopyFromSQLCEtoSqlServer.
                foreach (string line in Database.GetCommandsfromScript("VA.Database.ConstraintScript.sqlce"))
                {
                    string sqlServerScript = line.Trim();
                    if (!string.IsNullOrEmpty(sqlServerScript))
                    {
                        cmd.CommandText = sqlServerScript;
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Delete Existing Database.
        /// </summary>
        /// <param name="databaseName">database name</param>
        /// <returns>on success returns true otherwise false</returns>
        private bool DeleteExistingDataBase(string databaseName)
        {
            try
            {
                // SINGLE_USER WITH ROLLBACK IMMEDIATE disconnects other sessions and rolls back
                // their open transactions, because SQL Server refuses to drop a database that is
                // in use.
                string sqlServerScript = string.Format("ALTER DATABASE {0} SET SINGLE_USER WITH ROLLBACK IMMEDIATE", databaseName);
                // Moves this connection off the database being dropped, since this connection's
                // own use would also block the drop.
                Database.SqlServerConnection.ChangeDatabase("master");
                using (SqlCommand sqlCommand = new SqlCommand(sqlServerScript))
                {
                    sqlCommand.Connection = Database.SqlServerConnection;
                    sqlCommand.ExecuteNonQuery();
                    sqlCommand.CommandText = string.Format("Drop Database {0} ", databaseName);
                    sqlCommand.ExecuteNonQuery();
                    return true;
                }
            }
            catch (Exception ex)
            {
                IsSwitchingSuccess = false;
                Log.ErrorException("SwitchToSQLServerViewModel::DeleteExistingDataBase(): ", ex);
                KillMessageBox();
                // Shows the server's exception text instead of a resource message.
                VAMessageBox.Show(ResourceProvider, ex.Message, "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                return false;
            }
        }

        /// <summary>
        /// Will write to constraint independent tables.
        /// </summary>
        private void WritetoConstraintIndependentTables()
        {
            // Only these two tables are merged here; neither goes through the Tag key map.
            foreach (string tablename in "SubGroup,DBVer".Split(','))
            {
                // Select  data for the given table from SQL CE database. 
                DataSet sqlceds = new DataSet();
                using (SqlCeDataAdapter sqlceAdapter = new SqlCeDataAdapter("Select * from " + tablename, Database.SqlCeConnection))
                {
                    using (SqlCeCommandBuilder sqlceCmdBuilder = new SqlCeCommandBuilder(sqlceAdapter))
                    {
                        sqlceAdapter.Fill(sqlceds);
                        DataTable sqlceDataTable = sqlceds.Tables[0];
                        if (sqlceDataTable.Rows.Count <= 0)
                        {
                            continue;
                        }

                        DataSet sqlds = new DataSet();

                        using (SqlDataAdapter adapter = new SqlDataAdapter("Select * from " + tablename, Database.SqlServerConnection))
                        {
                            using (SqlCommandBuilder sqlCmdBuilder = new SqlCommandBuilder(adapter))
                            {
                                adapter.Fill(sqlds);
                                foreach (DataRow dr in sqlceDataTable.Rows)
                                {
                                    // A SQL CE row is skipped when a server row has the same first
                                    // two column values, compared as text. For example, a server
                                    // row (3, "A") makes the row (3, "A") a duplicate, while (3,
                                    // "B") is inserted. Rows added earlier in this loop count as
                                    // existing too.
                                    if (sqlds.Tables[0].Select().Any(row => row[0].ToString() == dr[0].ToString() && row[1].ToString() == dr[1].ToString()))
                                    {
                                        continue;
                                    }

                                    List<object> columnValues = new List<object>();
                                    foreach (DataColumn dc in sqlceDataTable.Columns)
                                    {
                                        columnValues.Add(dr[dc.ColumnName]);
                                    }

                                    sqlds.Tables[0].Rows.Add(columnValues.ToArray());
                                }
                                // Inserts only the rows added in this loop; existing server rows
                                // are not changed.
                                adapter.Update(sqlds.Tables[0]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Will write to Tagkey dependent tables.
        /// </summary>
        private void WritetoTagkeyDependentTables()
        {
            // Builds a filter from the SQL CE TagKeys in the map. For example, keys 5 and 9 give "
            // Where TagKey in ('5','9')".
            string whereclause = " Where TagKey in (";

            foreach (var key in _TagData.Keys)
            {
                whereclause = whereclause + "'" + key.ToString() + "',";
            }

            // Drops the comma after the last key before closing the list.
            whereclause = whereclause.TrimEnd(',') + ")";

            // Same table list as the key rewrite in CopyFromSQLCEtoSqlServer; in each table,
            // column 0 is treated as TagKey.
            foreach (string tablename in "TagConfigurationParams,TagIOParams,TagStatusConfigParams,TagSMTrendParams,TagStatusMonitorParams,TagAlarmLogsParams,TagWarningLogsParams,TagProfile,SchedulerTask,SchedulerHistory,Notes,Description".Split(','))
            {
                // Select  data for the given table from SQL CE database. 
                DataSet sqlceds = new DataSet();
                // Only rows of mapped tags are read, so the map lookup below finds a key for every
                // row.
                using (SqlCeDataAdapter sqlceAdapter = new SqlCeDataAdapter("Select * from " + tablename + whereclause.TrimEnd(','), Database.SqlCeConnection))
                {
                    using (SqlCeCommandBuilder sqlceCmdBuilder = new SqlCeCommandBuilder(sqlceAdapter))
                    {
                        sqlceAdapter.Fill(sqlceds);
                        DataTable sqlceDataTable = sqlceds.Tables[0];
                        if (sqlceDataTable.Rows.Count <= 0)
                        {
                            continue;
                        }

                        DataSet sqlds = new DataSet();
                        using (SqlDataAdapter adapter = new SqlDataAdapter("Select * from " + tablename, Database.SqlServerConnection))
                        {
                            using (SqlCommandBuilder sqlCmdBuilder = new SqlCommandBuilder(adapter))
                            {
                                adapter.Fill(sqlds);

                                DataTable tableToUpdate = sqlds.Tables[0];
                                foreach (DataRow dr in sqlceDataTable.Rows)
                                {
                                    // Translates the SQL CE TagKey to the server TagKey of the
                                    // same tag. For example, with the map {5:41}, a row with
                                    // TagKey 5 is checked and inserted as 41.
                                    int tagKey = _TagData[Convert.ToInt16(dr[0])];
                                    // For the tables named here, a row is identified by TagKey
                                    // plus columns 1 and 2; for the others, by TagKey plus column
                                    // 1. A server row with the same identity, including one added
                                    // earlier in this loop, keeps the SQL CE row out. Contains
                                    // matches tablename as a substring of this list.
                                    if ("TagIOParams,TagStatusConfigParams,TagSMTrendParams,TagStatusMonitorParams,TagAlarmLogsParams,TagWarningLogsParams,TagProfile".Contains(tablename))
                                    {
                                        if (tableToUpdate.Rows.Count > 0 && tableToUpdate.Select().Any(row => row.ItemArray[0].ToString() == tagKey.ToString() && row.ItemArray[1].ToString() == dr[1].ToString() && row.ItemArray[2].ToString() == dr[2].ToString()))
                                        {
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        if (tableToUpdate.Rows.Count > 0 && tableToUpdate.Select().Any(row => row.ItemArray[0].ToString() == tagKey.ToString() && row.ItemArray[1].ToString() == dr[1].ToString()))
                                        {
                                            continue;
                                        }
                                    }

                                    List<object> columnValues = new List<object>();
                                    foreach (DataColumn dc in sqlceDataTable.Columns)
                                    {
                                        columnValues.Add(dr[dc.ColumnName]);
                                    }

                                    // Column 0 is replaced after the copy, so the inserted row
                                    // carries the server key.
                                    columnValues[0] = tagKey;
                                    tableToUpdate.Rows.Add(columnValues.ToArray());
                                }

                                adapter.Update(tableToUpdate);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Will write to Primary Key tables.
        /// </summary>
        private void WritetoPrimarykeyTables()
        {
            // Starts a new map from SQL CE TagKey to server TagKey, replacing any earlier map.
            _TagData = new Dictionary<int, int>();
            // TagGroup is emptied and refilled, and TagCustomIcon is read but not written. Tag is
            // merged by tag name and fills the map. UserManagement and SecurityGroups have
            // matching server rows replaced.
            foreach (string tablename in "TagGroup,TagCustomIcon,Tag,UserManagement,SecurityGroups".Split(','))
            {
                if (tablename == "TagGroup")
                {
                    // TagGroup is emptied before its server rows are loaded, so every SQL CE row
                    // of it is inserted.
                    TruncateTable(new string[] { tablename });
                }

                // Select  data for the given table from SQL CE database. 
                DataSet sqlceds = new DataSet();
                using (SqlCeDataAdapter sqlceAdapter = new SqlCeDataAdapter("Select * from " + tablename, Database.SqlCeConnection))
                {
                    using (SqlCeCommandBuilder sqlceCmdBuilder = new SqlCeCommandBuilder(sqlceAdapter))
                    {
                        sqlceAdapter.Fill(sqlceds);
                        DataTable sqlceDataTable = sqlceds.Tables[0];
                        // TagCustomIcon stops here whatever its contents.
                        if (sqlceDataTable.Rows.Count <= 0 || tablename == "TagCustomIcon")
                        {
                            continue;
                        }

                        DataSet sqlds = new DataSet();
                        using (SqlDataAdapter adapter = new SqlDataAdapter("Select * from " + tablename, Database.SqlServerConnection))
                        {
                            using (SqlCommandBuilder sqlCmdBuilder = new SqlCommandBuilder(adapter))
                            {
                                adapter.Fill(sqlds);
                                DataTable dtToReplace = sqlds.Tables[0];
                                // Tags are always merged here, also when the server Tag table is
                                // empty, so that the map for the dependent tables is recorded.
                                if (tablename == "Tag")
                                {
                                    // New tags are numbered from the current largest server key,
                                    // or from zero when the server table is empty.
                                    // For example, a maximum of 40 gives the first new tag 41.
                                    int seed = dtToReplace.Rows.Count > 0 ? Convert.ToInt16(dtToReplace.Select().Max(res => res.ItemArray[0])) : 0;

                                    List<object> columnValues = null;
                                    foreach (DataRow dr in sqlceDataTable.Rows)
                                    {
                                        // An existing server tag is found by column 1, compared as
                                        // text; GetTagKey treats that column as the tag name.
                                        if (dtToReplace.Select().Any(row => row.ItemArray[1].ToString() == dr[1].ToString()))
                                        {
                                            // The server key is reused: the SQL CE values
                                            // overwrite the server row through
                                            // BuildTagUpdateCommand, and the pair is recorded as
                                            // SQL CE key → server key.
                                            int tagKey = Convert.ToInt32(dtToReplace.Select().Where(row => row.ItemArray[1].ToString() == dr[1].ToString()).FirstOrDefault().ItemArray[0]);
                                            adapter.UpdateCommand = BuildTagUpdateCommand(dr, tagKey);
                                            adapter.UpdateCommand.ExecuteNonQuery();
                                            _TagData.Add(Convert.ToInt32(dr["TagKey"]), Convert.ToInt16(dtToReplace.Select().Where(row => row.ItemArray[1].ToString() == dr[1].ToString()).FirstOrDefault().ItemArray[0]));
                                        }
                                        else
                                        {
                                            // Each new tag takes the next number after the current
                                            // seed.
                                            seed = seed + 1;
                                            columnValues = new List<object>();
                                            foreach (DataColumn dc in sqlceDataTable.Columns)
                                            {
                                                columnValues.Add(dr[dc.ColumnName]);
                                            }

                                            columnValues[0] = seed;
                                            dtToReplace.Rows.Add(columnValues.ToArray());
                                            // Update runs once per new tag rather than once at the
                                            // end, because GetTagKey reads the key back from the
                                            // server by name, so the row must already be there.
                                            // Update also accepts the row, so later calls do not
                                            // insert it again. The row stays in dtToReplace, so a
                                            // later SQL CE row with the same name takes the update
                                            // branch.
                                            adapter.Update(dtToReplace);
                                            // The map stores the key read back from the server,
                                            // not seed.
                                            _TagData.Add(Convert.ToInt32(dr["TagKey"]), GetTagKey(columnValues[1].ToString()));
                                        }
                                    }

                                    // All Tag rows were written above, so the general merge below
                                    // is skipped for this table.
                                    continue;
                                }

                                foreach (DataRow dr in sqlceDataTable.Rows)
                                {
                                    // Rows are matched on column 0, compared as text.
                                    if (dtToReplace.Select().Any(row => row.ItemArray[0].ToString() == dr[0].ToString()))
                                    {
                                        // For UserManagement and SecurityGroups, the matching
                                        // server row is removed from the loaded table and deleted
                                        // in the database, and the SQL CE row is then added in its
                                        // place. Rows.Remove drops the row from the table
                                        // outright, so Update does not issue a DELETE for it.
                                        if (tablename == "UserManagement" || tablename == "SecurityGroups")
                                        {
                                            // The key column is UserId for UserManagement and
                                            // SecurityGroup for SecurityGroups; the value is
                                            // passed as a parameter.
                                            string deleteQuery = "DELETE " + tablename + " WHERE " + ((tablename == "UserManagement") ? "UserId" : "SecurityGroup") + " = @Value";
                                            DataRow seq = dtToReplace.Select().Where(row => row.ItemArray[0].ToString() == dr[0].ToString()).FirstOrDefault();
                                            dtToReplace.Rows.Remove(seq);
                                            using (SqlCommand sqlcmd = new SqlCommand(deleteQuery, Database.SqlServerConnection))
                                            {
                                                sqlcmd.Parameters.AddWithValue("@Value", dr[0].ToString());
                                                sqlcmd.ExecuteNonQuery();
                                            }
                                        }
                                        else
                                        {
                                            // For the other tables, an existing key means the
                                            // server row is kept.
                                            continue;
                                        }
                                    }

                                    List<object> columnValues = new List<object>();
                                    foreach (DataColumn dc in sqlceDataTable.Columns)
                                    {
                                        columnValues.Add(dr[dc.ColumnName]);
                                    }

                                    dtToReplace.Rows.Add(columnValues.ToArray());
                                }

                                // Sends the rows added for this table as INSERTs.
                                adapter.Update(dtToReplace);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Build Tag Update Command
        /// </summary>
        /// <param name="dr">DataRow type parameter.</param>
        /// <param name="tagKey">integer type parameter.</param>
        /// <returns></returns>
        private SqlCommand BuildTagUpdateCommand(DataRow dr, int tagKey)
        {
            // Parameterized UPDATE that copies every listed column of a SQL CE Tag row onto the
            // server row with the given key. The key column itself is not changed.
            SqlCommand sqlcmd = new SqlCommand(@"UPDATE Tag SET 
                        TagDescription=@TagDescription,
                        ActuatorModel=@ActuatorModel,
                        ActuatorType=@ActuatorType,
                        ActuatorSerialNumber=@ActuatorSerialNumber,
                        ActuatorPollingAddress=@ActuatorPollingAddress,
                        SubgroupLabel1=@SubgroupLabel1,
                        SubgroupLabel2=@SubgroupLabel2,
                        SubgroupLabel3=@SubgroupLabel3,
                        SubgroupLabel4=@SubgroupLabel4,
                        Creator=@Creator,
                        LastUpdated=@LastUpdated,
                        LastUpdateUser=@LastUpdateUser,
                        DeviceRevision=@DeviceRevision,
                        CompatabilityNo=@CompatabilityNo,
                        MuxAddress=@MuxAddress,
                        LoopNum=@LoopNum,
                        DCSLoop=@DCSLoop,
                        HARTTag=@HARTTag,
                        HARTTagLong=@HARTTagLong,
                        FFTag=@FFTag,
                        BluetoothTag=@BluetoothTag,
                        ModbusTag=@ModbusTag,
                        XTERS232Tag=@XTERS232Tag,
                        ProfibusTag=@ProfibusTag,
                        DeviceNetTag=@DeviceNetTag,
                        ProtocolType=@ProtocolType,
                        UseDefaultActuatorIcon= @UseDefaultActuatorIcon,
                        CustomIconNumber= @CustomIconNumber,
                        Node=@Node,
                        HARTUniqueID=@HARTUniqueID,
                        Mode=@Mode WHERE TagKey = @TagKey", Database.SqlServerConnection);
            sqlcmd.Parameters.AddWithValue("@TagDescription", dr["TagDescription"]);
            sqlcmd.Parameters.AddWithValue("@ActuatorModel", dr["ActuatorModel"]);
            sqlcmd.Parameters.AddWithValue("@ActuatorType", dr["ActuatorType"]);
            sqlcmd.Parameters.AddWithValue("@ActuatorSerialNumber", dr["ActuatorSerialNumber"]);
            sqlcmd.Parameters.AddWithValue("@ActuatorPollingAddress", dr["ActuatorPollingAddress"]);
            sqlcmd.Parameters.AddWithValue("@SubgroupLabel1", dr["SubgroupLabel1"]);
            sqlcmd.Parameters.AddWithValue("@SubgroupLabel2", dr["SubgroupLabel2"]);
            sqlcmd.Parameters.AddWithValue("@SubgroupLabel3", dr["SubgroupLabel3"]);
            sqlcmd.Parameters.AddWithValue("@SubgroupLabel4", dr["SubgroupLabel4"]);
            sqlcmd.Parameters.AddWithValue("@Creator", dr["Creator"]);
            sqlcmd.Parameters.AddWithValue("@LastUpdated", dr["LastUpdated"]);
            sqlcmd.Parameters.AddWithValue("@LastUpdateUser", dr["LastUpdateUser"]);
            sqlcmd.Parameters.AddWithValue("@DeviceRevision", dr["DeviceRevision"]);
            sqlcmd.Parameters.AddWithValue("@CompatabilityNo", dr["CompatabilityNo"]);
            sqlcmd.Parameters.AddWithValue("@MuxAddress", dr["MuxAddress"]);
            sqlcmd.Parameters.AddWithValue("@LoopNum", dr["LoopNum"]);
            sqlcmd.Parameters.AddWithValue("@DCSLoop", dr["DCSLoop"]);
            sqlcmd.Parameters.AddWithValue("@HARTTag", dr["HARTTag"]);
            sqlcmd.Parameters.AddWithValue("@HARTTagLong", dr["HARTTagLong"]);
            sqlcmd.Parameters.AddWithValue("@FFTag", dr["FFTag"]);
            sqlcmd.Parameters.AddWithValue("@BluetoothTag", dr["BluetoothTag"]);
            sqlcmd.Parameters.AddWithValue("@ModbusTag", dr["ModbusTag"]);
            sqlcmd.Parameters.AddWithValue("@XTERS232Tag", dr["XTERS232Tag"]);
            sqlcmd.Parameters.AddWithValue("@ProfibusTag", dr["ProfibusTag"]);
            sqlcmd.Parameters.AddWithValue("@DeviceNetTag", dr["DeviceNetTag"]);
            sqlcmd.Parameters.AddWithValue("@ProtocolType", dr["ProtocolType"]);
            sqlcmd.Parameters.AddWithValue("@UseDefaultActuatorIcon", dr["UseDefaultActuatorIcon"]);
            sqlcmd.Parameters.AddWithValue("@Node", dr["Node"]);
            sqlcmd.Parameters.AddWithValue("@HARTUniqueID", dr["HARTUniqueID"]);
            sqlcmd.Parameters.AddWithValue("@Mode", dr["Mode"]);
            // Declared as Image so the parameter keeps a binary type even when its value is
            // DBNull, from which AddWithValue cannot infer a type. A null or empty source value
            // becomes DBNull.
            SqlParameter param = new SqlParameter("@CustomIconNumber", SqlDbType.Image);
            param.Value = string.IsNullOrEmpty(dr["CustomIconNumber"].ToString()) ? DBNull.Value : dr["CustomIconNumber"];
            sqlcmd.Parameters.Add(param);
            // The parameter value is tagKey; SourceVersion only matters when a DataAdapter runs
            // this command against a row.
            sqlcmd.Parameters.AddWithValue("@TagKey", tagKey).SourceVersion = DataRowVersion.Original;

            return sqlcmd;
        }

        /// <summary>
        /// Empties each named server table with TRUNCATE TABLE, in the order given. SQL Server
        /// rejects TRUNCATE on a table that a foreign key references, and an error stops the
        /// remaining names.
        /// </summary>
        private void TruncateTable(string[] tableNames)
        {
            foreach (string tableName in tableNames)
            {
                string strquery = string.Format("truncate table " + tableName);
                using (SqlCommand cmd = new SqlCommand(strquery, Database.SqlServerConnection))
                {
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Gets tag key for given tag name.
        /// </summary>
        /// <param name="tagName">tag name</param>
        /// <returns>tag key</returns>
        public int GetTagKey(string tagName)
        {
            // Looks up a tag's server key by the Tag column.
            using (SqlCommand cmd = new SqlCommand(string.Format("select TagKey from Tag where Tag = @value")))
            {
                cmd.Parameters.AddWithValue("@value", tagName);
                cmd.Connection = Database.SqlServerConnection;
                // When no row matches, ExecuteScalar returns null and the cast throws; the cast
                // also throws if TagKey is not stored as int. The exception goes to the caller.
                return (int)cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// Gets data table for given query.
        /// </summary>
        /// <param name="Query">sql query</param>
        /// <returns>data table for the provided query</returns>
        private DataTable GetDataTablebyQuery(string Query)
        {
            DataTable dt = new DataTable();
            // Opens the SQL CE file on first use and keeps the connection on Database for the copy
            // that follows.
            if (Database.SqlCeConnection == null)
            {
                string database = App.GetAbsoultePath("dlink.sdf");
                if (!File.Exists(database))
                {
                    // A missing file gives an empty table with no columns and no rows.
                    return dt;
                }

                Database.SqlCeConnection = new SqlCeConnection("Data Source=" + database);
                Database.SqlCeConnection.Open();
            }

            DataSet ds = new DataSet();
            using (SqlCeDataAdapter adapter = new SqlCeDataAdapter(Query, Database.SqlCeConnection))
            {
                using (SqlCeCommandBuilder builder = new SqlCeCommandBuilder(adapter))
                {
                    adapter.Fill(ds);
                    // Returns the first result table; CopyFromSQLCEtoSqlServer reads the table
                    // names from its first column.
                    return ds.Tables[0];
                }
            }
        }
        #endregion Private Methods

        #region Cleanup
        protected override void Dispose(bool isDisposable)
        {
            // Only explicit disposal releases the subscribers, the map and the worker.
            if (isDisposable)
            {
                Close = null;
                _TagData = null;                
                if (WorkerThread != null)
                {
                    if (WorkerThread.IsBusy)
                    {
                        // CancelAsync only sets CancellationPending on the worker.
                        WorkerThread.CancelAsync();
                    }

                    // Detaches the handler before disposal, so the worker no longer refers to this
                    // view model through DoWork.
                    WorkerThread.DoWork -= new DoWorkEventHandler(this.SwitchDataBase);
                    WorkerThread.Dispose();
                    WorkerThread = null;
                }
            }

            base.Dispose(isDisposable);
        }
        #endregion Cleanup
        #endregion Methods
    }
}
