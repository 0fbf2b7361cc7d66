// Stand-in for VA.Database (VA library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace VA.Database
{
    public enum ActuatorModelType : byte { ACE3600RG, ACE4000RG, ACE4100NRG, D6200, DNX, EFS, EHO, F01, F02, F03, F04, F05, F22, F23, GVSHART, HQDCM32, HQDCM33, ICON2000, ICON3000, IQT, M2CP, MaxPro, Model500, MPA, MX, None, PPIU, QMax, Rotork, RTS, RTSL, TEC2, TEC2000, Velan, XTE3000, XTECS, XTECSSS, XTECSVC, XTER, XTERS }
    public enum ActuatorTypeEnum { ACTUATOR_LINEAR, ACTUATOR_ROTARY, Electric, Linear, NA, Pneumatic, QuarterTurn }
    public enum DatabaseConnectionType { SQLCE, ServerDB, SqlCe, SqlServer, SQLServerDB, SQLCE3_5 }
    public partial class LicenseManager
    {
        public LicenseManager() { }
        public static global::VA.Database.LicenseManager CurrentUser { get; set; }
        public virtual string CustomerCompany { get; set; }
        public virtual string CustomerName { get; set; }
        public virtual string CustomerSerialNo { get; set; }
        public virtual string CustomerSite { get; set; }
    }
    public partial class ProtocolType
    {
        public ProtocolType() { }
        // A protocol is named and stored as a byte (its position here).
        public ProtocolType(string name, byte value) { Name = name; Value = value; }
        public virtual string Name { get; }
        public virtual byte Value { get; }
        public override string ToString() => Name;
        public static explicit operator byte(global::VA.Database.ProtocolType protocol) => protocol.Value;
        public static object Bluetooth { get; set; }
        public static global::VA.Database.ProtocolType BluetoothRTSACP { get; set; } = new global::VA.Database.ProtocolType("BluetoothRTSACP", 0);
        public static global::VA.Database.ProtocolType Coil { get; set; } = new global::VA.Database.ProtocolType("Coil", 1);
        public static object DPIENET { get; set; }
        public static object DPIExplicit { get; set; }
        public static global::VA.Database.ProtocolType FF { get; set; } = new global::VA.Database.ProtocolType("FF", 2);
        public static object Fieldbus { get; set; }
        public static string FOUNDATION_FIELDBUS { get; set; }
        public static global::VA.Database.ProtocolType Foundation_Fieldbus_LAS { get; set; } = new global::VA.Database.ProtocolType("Foundation_Fieldbus_LAS", 3);
        public static global::VA.Database.ProtocolType GcRtsa { get; set; } = new global::VA.Database.ProtocolType("GcRtsa", 4);
        public static global::VA.Database.ProtocolType Hart { get; set; } = new global::VA.Database.ProtocolType("Hart", 5);
        public static global::VA.Database.ProtocolType HART { get; set; } = new global::VA.Database.ProtocolType("HART", 6);
        public static object HART_RTSACP_BLUETOOTH { get; set; }
        public static global::VA.Database.ProtocolType LT { get; set; } = new global::VA.Database.ProtocolType("LT", 7);
        public static global::VA.Database.ProtocolType Modbus { get; set; } = new global::VA.Database.ProtocolType("Modbus", 8);
        public static global::VA.Database.ProtocolType Modbus_ASCII { get; set; } = new global::VA.Database.ProtocolType("Modbus_ASCII", 9);
        public static global::VA.Database.ProtocolType Modbus_RTU { get; set; } = new global::VA.Database.ProtocolType("Modbus_RTU", 10);
        public static object ModbusOverBluetooth { get; set; }
        public static object None { get; set; }
        public static global::VA.Database.ProtocolType Profibus { get; set; } = new global::VA.Database.ProtocolType("Profibus", 11);
        public static global::VA.Database.ProtocolType RFOptions { get; set; } = new global::VA.Database.ProtocolType("RFOptions", 12);
        public static global::VA.Database.ProtocolType RFOST { get; set; } = new global::VA.Database.ProtocolType("RFOST", 13);
        public static object RS232 { get; set; }
        public static global::VA.Database.ProtocolType RTS { get; set; } = new global::VA.Database.ProtocolType("RTS", 14);
        public static global::VA.Database.ProtocolType RTSACP { get; set; } = new global::VA.Database.ProtocolType("RTSACP", 15);
        public static object RTSACPOverBluetooth { get; set; }
        public static object RTSTCP { get; set; }
        public static object Sensor { get; set; }
        public static object Serial_RTU { get; set; }
        public static object Serial_RTUOverTCP { get; set; }
        public static global::VA.Database.ProtocolType Test { get; set; } = new global::VA.Database.ProtocolType("Test", 16);
        public static object Wireless { get; set; }
        public static global::VA.Database.ProtocolType XTERS232 { get; set; } = new global::VA.Database.ProtocolType("XTERS232", 17);
        public static global::VA.Database.ProtocolType XTERS232_PLC { get; set; } = new global::VA.Database.ProtocolType("XTERS232_PLC", 18);
    }
    public partial class SQLDatabase : global::PRINENOR.Database.SQLDatabase
    {
        public SQLDatabase() { }
        public virtual bool CheckDuplicateTag(object p0) => default;
        public virtual global::VA.Database.DatabaseConnectionType DatabaseConnectionType { get; set; }
        public virtual void DeleteReferencedTag(object p0, string p1, string p2, global::DPI.WidgetConstants p3, global::System.Collections.Generic.List<string> p4) { }
        public virtual global::System.Collections.ObjectModel.ObservableCollection<global::PRINENOR.Database.DataSetValue> GetDatasetCollection(string p0, object p1, bool p2, object p3) => default;
        public virtual global::System.Data.DataRow GetRow(string p0, string p1, object p2, string p3) => default;
        public virtual global::System.Data.DataRow GetRowWithMultipleConditions(string p0, string p1, string p2, string p3, string p4, string p5, int p6) => default;
        public virtual string GetTagKey(object p0) => default;
        public virtual global::System.Collections.Generic.List<string> ReadColumnbyValue(string p0, string p1, string p2, object p3) => default;
        public virtual global::System.Collections.Generic.List<object> ReadSingleColumnValues(string p0, string p1) => default;
    }
}
