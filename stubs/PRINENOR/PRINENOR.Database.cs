// Stand-in for PRINENOR.Database (PRINENOR library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace PRINENOR.Database
{
    public enum ActuatorModelType : byte { AMSUNKNOWN = 0, EFS = 1, EHO = 2, EHO2 = 3, ESR = 4, F01 = 5, HQDCM32 = 6, HQDCM33 = 7, ICON2000 = 8, ICON3000 = 9, M2CP = 10, Model500 = 11, MPA = 12, MSR = 13, REXA3 = 14, RTS = 15, TEC2 = 16, TEC2000 = 17, XTE3000 = 18 }
    public enum ActuatorTypeEnum { Valve, Damper }
    public partial class ColumnNames
    {
        public ColumnNames() { }
        public const string ACMRevisionColumn = "ACMRevisionColumn";
        public static string AlarmLogs { get; set; }
        public const string APDRevisionColumn = "APDRevisionColumn";
        public const string CCMRevisionColumn = "CCMRevisionColumn";
        public static string CloseProfile { get; set; }
        public static string CloseProfileColumn { get; set; }
        public static string CustomCharacterizationPointsColumn { get; set; }
        public static string DatasetID { get; set; }
        public static string DataSetIDColumn { get; set; }
        public static global::DPI.UI.DatasetType DatasetType { get; set; }
        public static string DataSetType { get; set; }
        public static string DataSetTypeColumn { get; set; }
        public static string EndTimeStamp { get; set; }
        public static string LastUpdatedColumn { get; set; }
        public const string LDMRevisionColumn = "LDMRevisionColumn";
        public static string OpenProfile { get; set; }
        public static string OpenProfileColumn { get; set; }
        public const string ParameterType = "ParameterType";
        public static string ParameterValues { get; set; }
        public static string ProfileType { get; set; }
        public static string ProfileTypeColumn { get; set; }
        public static string PSTCurvePart1 { get; set; }
        public static string PSTCurvePart2 { get; set; }
        public static string PSTEndPosition { get; set; }
        public static string PSTStartPosition { get; set; }
        public static string PSTTorqueCurveActuatorClosed { get; set; }
        public const string RDM1RevisionColumn = "RDM1RevisionColumn";
        public const string RDM2RevisionColumn = "RDM2RevisionColumn";
        public static string StartTimeStamp { get; set; }
        public static string Tag { get; set; }
        public static string TagColumn { get; set; }
        public static string TagKey { get; set; }
        public static string TagKeyColumn { get; set; }
    }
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
    public partial class DeviceModels
    {
        public DeviceModels() { }
        public static object M2CP { get; set; }
    }
    public partial class DeviceWidgetSetName
    {
        public DeviceWidgetSetName() { }
        public static object EFSCurveWidget { get; set; }
        public static object ElapsedTimeAdvancedDiagnosticsWidget { get; set; }
        public static object MaxTorqueProfileWidget { get; set; }
        public static object PositionAdvancedDiagnosticsWidget { get; set; }
        public static object PressureProfileWidget { get; set; }
        public static object PSTCurveWidget { get; set; }
        public static object PSTFSTTorqueProfileWidget { get; set; }
        public static object SelfCalibrationPressureProfileWidget { get; set; }
        public static object TimestampAdvancedDiagnosticsWidget { get; set; }
        public static object TorqueCurveWidget { get; set; }
        public static object TorqueProfileWidget { get; set; }
        public static object XTERS232TorqueCurveWidget { get; set; }
    }
    // HART, MODBUS, XTERS232, RTSACP and FOUNDATION_FIELDBUS carry the tag modes TagNewModifyViewModel reads them as
    // (NavigationViewModel passes them as the new tag's mode); the other values are the stand-in's own.
    public enum ProtocolType { HART = 4, MODBUS = 1, XTERS232 = 11, RTSACP = 14, FOUNDATION_FIELDBUS = 13, AMSBT = 20, FF, FF_PROTOCOL, Fieldbus, Hart, HART_PROTOCOL, IsHART, IsXTERS232, Modbus, ModbusEOLTest, NoInterface, RS232, RTSACPBluetooth, Serial, Serial_ACP, Serial2, XTERS232Bluetooth }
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
        public virtual dynamic DatabaseConnectionType { get; set; }
        public virtual void DeleteAllRows(string p0) { }
        public virtual void DeleteReferencedTag(string p0, object p1, string p2, object p3, global::System.Collections.Generic.List<string> p4) { }
        public virtual void DeleteReferencedTag(string p0, string p1, global::System.Collections.Generic.List<string> p2) { }
        public virtual void DeleteRow(string p0, string p1, object p2) { }
        public virtual void ExecuteQuery(string p0, string p1) { }
        public virtual object GetActuatorModel(string p0) => default;
        public virtual bool GetColumn(object p0, object p1) => default;
        public virtual global::System.Collections.Generic.List<string> GetCommandsfromScript(string p0) => default;
        public virtual global::System.Collections.ObjectModel.ObservableCollection<global::PRINENOR.Database.DataSetValue> GetDatasetCollection(string p0, object p1, bool p2, string p3) => default;
        public virtual global::System.Data.DataTable GetDataTable(string p0) => default;
        public virtual global::System.Data.DataTable GetDataTablebyQuery(string p0) => default;
        public virtual string GetGroupName(string p0) => default;
        public virtual int GetPrimaryKey(string p0, string p1, string p2, string p3) => default;
        public virtual global::System.Collections.ObjectModel.ObservableCollection<global::PRINENOR.Database.DataSetValue> GetProfileDataSetCollection(string p0, global::DPI.Network.IDevice p1) => default;
        public virtual global::System.Data.DataRow GetRow(object p0, string p1, object p2, string p3) => default;
        public virtual global::System.Data.DataRow GetRow(object p0, object p1, object p2) => default;
        public virtual global::System.Data.DataRow GetRowbyDataSetID(object p0, object p1, object p2) => default;
        public virtual global::System.Collections.Generic.List<global::System.Data.DataRow> GetRows(string p0, string p1, string p2) => default;
        public virtual global::System.Collections.Generic.List<global::System.Data.DataRow> GetRows(string p0, string p1, int p2, global::DPI.UI.DatasetType p3) => default;
        public virtual global::System.Data.DataRow GetRowWithMultipleConditions(string p0, string p1, object p2, string p3, string p4, string p5, int p6) => default;
        public virtual global::System.Collections.Generic.List<string> GetSubGroups(string p0) => default;
        public virtual global::System.Collections.ObjectModel.ObservableCollection<global::PRINENOR.Database.DataSetValue> GetTrendAnalysisDataSetCollection(string p0, global::DPI.Network.IDevice p1) => default;
        public virtual void InsertTable(string p0, global::System.Collections.Generic.List<string> p1) { }
        public virtual global::System.Collections.Generic.List<string> ReadColumnbyValue(string p0, string p1, string p2, object p3) => default;
        public virtual global::System.Collections.Generic.List<string> ReadSingleColumnValues(string p0, string p1) => default;
        public virtual bool Repair() => default;
        public virtual void SaveConfiguration() { }
        public virtual global::System.Data.SqlServerCe.SqlCeConnection SqlCeConnection { get; set; }
        public virtual global::System.Data.SqlClient.SqlConnection SqlServerConnection { get; set; }
        public virtual void UpdateCompleteRowbyCondition(string p0, global::System.Collections.Generic.List<object> p1, string p2, string p3) { }
        public virtual void UpdateRow(object p0, object p1, object p2, object[] p3) { }
        public virtual void UpdateRow(string p0, string p1, string p2, object[] p3, string p4) { }
        public virtual void UpgradeDBtoNewSchema(bool p0) { }
        public virtual void WriteSingleColumnValues(string p0, string p1, global::System.Collections.Generic.List<string> p2) { }
    }
    public partial class TableNames
    {
        public TableNames() { }
        public static string DescriptionTable { get; set; }
        public static string NotesTable { get; set; }
        public static string Tag { get; set; }
        public static string TagConfigurationParams { get; set; }
        public static string TagDiagnosticsTrendParams { get; set; }
        public static string TagProfile { get; set; }
        public static string TagTable { get; set; }
    }
    public partial class ViewResources
    {
        public ViewResources() { }
        public static string res_ActuatorModelDoesNotMatch { get; set; }
        public static string res_ApplicationTitle { get; set; }
        public static string res_FFTag { get; set; }
        public static string res_HartTag { get; set; }
        public static string res_MultiPort { get; set; }
        public static string res_OverlayMessage { get; set; }
        public static string res_RemoveAllDataSets { get; set; }
        public static string res_Unknown { get; set; }
    }
}
