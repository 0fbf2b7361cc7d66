// Stand-in for System.Data.SqlServerCe (SQL Server Compact, not served by any registry): only the members part 002 calls,
// typed from its call sites. No SQL Compact engine is here: a connection keeps its string and open/closed state,
// commands affect no rows and adapters fill nothing.
namespace System.Data.SqlServerCe
{
    public partial class SqlCeConnection : global::System.IDisposable
    {
        public SqlCeConnection() { }
        public SqlCeConnection(string connectionString) { ConnectionString = connectionString; }
        public virtual string ConnectionString { get; set; }
        public virtual global::System.Data.ConnectionState State { get; set; } = global::System.Data.ConnectionState.Closed;
        public virtual void Open() { State = global::System.Data.ConnectionState.Open; }
        public virtual void Close() { State = global::System.Data.ConnectionState.Closed; }
        public virtual void Dispose() { Close(); }
    }
    public partial class SqlCeCommand : global::System.IDisposable
    {
        public SqlCeCommand() { }
        public SqlCeCommand(string commandText) { CommandText = commandText; }
        public virtual string CommandText { get; set; }
        public virtual global::System.Data.SqlServerCe.SqlCeConnection Connection { get; set; }
        /// <summary>
        /// Always returns 0 and runs nothing, unlike SQL Server Compact, which executes the text
        /// and returns the rows affected.
        /// </summary>
        public virtual int ExecuteNonQuery() => 0;
        public virtual void Dispose() { }
    }
    public partial class SqlCeDataAdapter : global::System.IDisposable
    {
        public SqlCeDataAdapter() { }
        public SqlCeDataAdapter(string selectCommandText, global::System.Data.SqlServerCe.SqlCeConnection connection) { SelectCommand = new global::System.Data.SqlServerCe.SqlCeCommand(selectCommandText) { Connection = connection }; }
        public virtual global::System.Data.SqlServerCe.SqlCeCommand SelectCommand { get; set; }
        /// <summary>
        /// Adds no tables or rows and returns 0, whereas the real adapter runs its select command.
        /// </summary>
        public virtual int Fill(global::System.Data.DataSet dataSet) => 0;
        public virtual int Update(global::System.Data.DataTable dataTable) => 0;
        public virtual void Dispose() { }
    }
    public partial class SqlCeCommandBuilder : global::System.IDisposable
    {
        public SqlCeCommandBuilder() { }
        public SqlCeCommandBuilder(global::System.Data.SqlServerCe.SqlCeDataAdapter adapter) { DataAdapter = adapter; }
        public virtual global::System.Data.SqlServerCe.SqlCeDataAdapter DataAdapter { get; set; }
        public virtual void Dispose() { }
    }
}
