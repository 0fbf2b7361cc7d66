// Stand-in for PRINENOR.Database (PRINENOR library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace PRINENOR.Database
{
    public enum ActuatorTypeEnum { Valve, Damper }
    public enum DatabaseConnectionType { SqlServer, SqlServerCE, Server, ODBC }
    public partial class DataSetValue
    {
        public DataSetValue() { }
        public virtual string ActualValue { get; set; }
        public virtual string ActuatorModel { get; set; }
        public virtual object DataSetValues { get; set; }
        public virtual string DisplayValue { get; set; }
        public virtual void Dispose() { }
        public virtual global::System.Guid Guid { get; set; }
        public virtual bool IsDataSetValueChanged { get; set; }
        public virtual string OverlayDataSetValue { get; set; }
        public virtual global::DPI.Core.DPIBase Parent { get; set; }
        public virtual object TagKey { get; set; }
    }
    public partial class ProtocolType
    {
        public ProtocolType() { }
        public static global::PRINENOR.Database.ProtocolType AMSBT { get; set; }
        public static global::PRINENOR.Database.ProtocolType FF { get; set; }
        public static object FF_PROTOCOL { get; set; }
        public static global::PRINENOR.Database.ProtocolType Fieldbus { get; set; }
        public static global::PRINENOR.Database.ProtocolType FOUNDATION_FIELDBUS { get; set; }
        public static global::PRINENOR.Database.ProtocolType Hart { get; set; }
        public static global::PRINENOR.Database.ProtocolType HART { get; set; }
        public static object HART_PROTOCOL { get; set; }
        public static global::PRINENOR.Database.ProtocolType IsHART { get; set; }
        public static global::PRINENOR.Database.ProtocolType IsXTERS232 { get; set; }
        public static global::PRINENOR.Database.ProtocolType Modbus { get; set; }
        public static global::PRINENOR.Database.ProtocolType MODBUS { get; set; }
        public static object ModbusEOLTest { get; set; }
        public static object NoInterface { get; set; }
        public static object RS232 { get; set; }
        public static global::PRINENOR.Database.ProtocolType RTSACP { get; set; }
        public static global::PRINENOR.Database.ProtocolType RTSACPBluetooth { get; set; }
        public static object Serial { get; set; }
        public static object Serial_ACP { get; set; }
        public static object Serial2 { get; set; }
        public static global::PRINENOR.Database.ProtocolType XTERS232 { get; set; }
        public static global::PRINENOR.Database.ProtocolType XTERS232Bluetooth { get; set; }
    }
    public partial class SQLDatabase
    {
        public SQLDatabase() { }
        public virtual void AddMultipleRows(global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.List<global::System.Data.DataRow>> p0) { }
        public virtual void AddRows(global::System.Collections.Generic.Dictionary<string, global::System.Data.DataRow> p0) { }
        public virtual void AddRows(object p0, global::System.Collections.Generic.List<object[]> p1) { }
        public virtual void AddRowsWithPrimaryKeys(global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.List<global::System.Data.DataRow>> p0) { }
        public virtual bool CheckDatabaseExistance(string p0) => default;
        public virtual bool CheckDuplicateDatasetID(object p0, object p1, global::System.DateTime p2) => default;
        public virtual bool CheckDuplicateTag(string p0) => default;
        public virtual bool CheckDuplicateWithTwoKeys(object p0, object p1, object p2, global::System.DateTime p3, string p4) => default;
        public virtual int CheckForTag(string p0) => default;
        public virtual void CloseConnection() { }
        public virtual bool Compact() => default;
        public virtual string ConnectionString { get; set; }
        public virtual bool CreateNewSqlServerDatabase(bool p0) => default;
        public virtual void CreateSqlCeConnection(bool p0) { }
        public virtual global::PRINENOR.Database.DatabaseConnectionType DatabaseConnectionType { get; set; }
        public virtual void DeleteAllRows(string p0) { }
        public virtual void DeleteReferencedTag(string p0, object p1, string p2, object p3, global::System.Collections.Generic.List<string> p4) { }
        public virtual void DeleteReferencedTag(string p0, string p1, global::System.Collections.Generic.List<string> p2) { }
        public virtual void DeleteRow(string p0, string p1, object p2) { }
        public virtual void ExecuteQuery(string p0, string p1) { }
        public virtual object GetActuatorModel(string p0) => default;
        public virtual bool GetColumn(object p0, object p1) => default;
        public virtual global::System.Collections.Generic.List<string> GetCommandsfromScript(string p0) => default;
        public virtual global::System.Collections.ObjectModel.ObservableCollection<global::PRINENOR.Database.DataSetValue> GetDatasetCollection(string p0, object p1, bool p2, string p3) => default;
        public virtual global::System.Data.DataTable GetDataTable(object p0) => default;
        public virtual global::System.Data.DataTable GetDataTablebyQuery(string p0) => default;
        public virtual string GetGroupName(string p0) => default;
        public virtual int GetPrimaryKey(string p0, string p1, string p2, string p3) => default;
        public virtual global::System.Collections.ObjectModel.ObservableCollection<global::PRINENOR.Database.DataSetValue> GetProfileDataSetCollection(string p0, global::DPI.Network.IDevice p1) => default;
        public virtual global::System.Data.DataRow GetRow(object p0, string p1, object p2, string p3) => default;
        public virtual global::System.Data.DataRow GetRow(object p0, object p1, object p2) => default;
        public virtual global::System.Data.DataRow GetRowbyDataSetID(object p0, object p1, object p2) => default;
        public virtual global::System.Collections.Generic.List<object> GetRows(object p0, object p1, string p2) => default;
        public virtual global::System.Collections.Generic.List<global::System.Data.DataRow> GetRows(string p0, string p1, int p2, global::DPI.UI.DatasetType p3) => default;
        public virtual global::System.Data.DataRow GetRowWithMultipleConditions(string p0, string p1, object p2, string p3, string p4, string p5, int p6) => default;
        public virtual global::System.Collections.Generic.List<object> GetSubGroups(string p0) => default;
        public virtual global::System.Collections.ObjectModel.ObservableCollection<global::PRINENOR.Database.DataSetValue> GetTrendAnalysisDataSetCollection(string p0, global::DPI.Network.IDevice p1) => default;
        public virtual void InsertTable(string p0, global::System.Collections.Generic.List<string> p1) { }
        public virtual global::System.Collections.Generic.List<object> ReadColumnbyValue(string p0, string p1, string p2, object p3) => default;
        public virtual global::System.Collections.Generic.List<string> ReadSingleColumnValues(string p0, string p1) => default;
        public virtual bool Repair() => default;
        public virtual void SaveConfiguration() { }
        public virtual global::SOLRELIO.Common.SqlCeConnection SqlCeConnection { get; set; }
        public virtual global::System.Data.SqlClient.SqlConnection SqlServerConnection { get; set; }
        public virtual void UpdateCompleteRowbyCondition(string p0, global::System.Collections.Generic.List<object> p1, string p2, string p3) { }
        public virtual void UpdateRow(object p0, object p1, object p2, object[] p3) { }
        public virtual void UpdateRow(string p0, string p1, string p2, object[] p3, string p4) { }
        public virtual void UpgradeDBtoNewSchema(bool p0) { }
        public virtual void WriteSingleColumnValues(string p0, string p1, global::System.Collections.Generic.List<string> p2) { }
    }
}
