// Stand-in for DPI.Modbus (DPI library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace DPI.Modbus
{
    public partial class ColumnNames
    {
        public ColumnNames() { }
        public virtual string ACMRevisionColumn { get; set; }
        public virtual object AlarmLogs { get; set; }
        public virtual string APDRevisionColumn { get; set; }
        public virtual string CCMRevisionColumn { get; set; }
        public virtual object CloseProfileColumn { get; set; }
        public virtual object CustomCharacterizationPointsColumn { get; set; }
        public static object DatasetID { get; set; }
        public virtual object DataSetIDColumn { get; set; }
        public static object DatasetType { get; set; }
        public virtual object DataSetType { get; set; }
        public virtual object DataSetTypeColumn { get; set; }
        public virtual object EndTimeStamp { get; set; }
        public virtual object LastUpdatedColumn { get; set; }
        public virtual string LDMRevisionColumn { get; set; }
        public virtual object OpenProfileColumn { get; set; }
        public virtual object ParameterType { get; set; }
        public virtual object ParameterValues { get; set; }
        public static object ProfileType { get; set; }
        public virtual object ProfileTypeColumn { get; set; }
        public virtual object PSTCurvePart1 { get; set; }
        public virtual object PSTCurvePart2 { get; set; }
        public static object PSTEndPosition { get; set; }
        public static object PSTStartPosition { get; set; }
        public static object PSTTorqueCurveActuatorClosed { get; set; }
        public virtual string RDM1RevisionColumn { get; set; }
        public virtual string RDM2RevisionColumn { get; set; }
        public virtual object StartTimeStamp { get; set; }
        public virtual string TagColumn { get; set; }
        public static string TagKey { get; set; }
        public virtual string TagKeyColumn { get; set; }
    }
    public enum ModbusCommunicationMode { RTU, RDMSLAVE }
    public partial class ModbusDataSource
    {
        public ModbusDataSource() { }
        public virtual string ConfigurationPath { get; set; }
    }
    public partial class ModbusHelper
    {
        public ModbusHelper() { }
        public static int ConvertByteDataToInt(byte[] p0, int p1, int p2) => default;
        public static int ModbusComputeRTUCRC(byte[] p0, int p1, int p2) => default;
    }
    public partial class TableNames
    {
        public TableNames() { }
        public virtual string DescriptionTable { get; set; }
        public virtual string NotesTable { get; set; }
        public virtual string TagConfigurationParams { get; set; }
        public virtual string TagDiagnosticsTrendParams { get; set; }
        public virtual object TagProfile { get; set; }
        public virtual object TagTable { get; set; }
    }
}
