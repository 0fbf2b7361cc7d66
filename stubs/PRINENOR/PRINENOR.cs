// Stand-in for PRINENOR (PRINENOR library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace PRINENOR
{
    public partial class AppLocalizationConverter
    {
        public AppLocalizationConverter() { }
        public static global::DPI.Localization.IResourceProvider AppResourceProvider { get; set; }
    }
    public partial interface IConfigurationElement
    {
        string Background { get; }
        global::DPI.Configuration.ReadOnlyObservableConfigurationElementCollection Children { get; }
        object DataItem { get; }
        void Dispose();
        string Foreground { get; }
        object GetElement(string p0);
        string Label { get; }
        string Margin { get; }
        string Name { get; set; }
        global::PRINENOR.IConfigurationElement Parent { get; }
        bool ShowUnit { get; }
        string TextAlignment { get; }
        object TypeOf { get; }
        object Value { get; }
        int Width { get; }
    }
    public partial interface IOperation
    {
        global::DPI.Common.ControlDefinition ControlDefinition { get; }
        string Name { get; }
    }
    // The protocol numbers stored in a tag's ProtocolType column, as the scheduler compares them (values are the stand-in's).
    public enum ProtocolTypes { None, HART, EtherNetIP24, EtherNetIP40 }
    // The batch runner's tasks, numbered as the task types ExecuteTaskModel starts (PRINENOR.Controls.TaskTypes).
    public enum Tasks { RunMacro = 0, ExtractDeviceInfo = 1, ReadMaxTorquePrefile = 2, StatusMonitor = 7, ExitFromSetupMode = 8, PrintDiagnosticReport = 9, ClearESDCounter = 10 }
    // Column names of the scheduler tables.
    public static class DataBaseSchema
    {
        public const string Hours = "Hours";
        public const string TagKey = "TagKey";
        public const string TaskType = "TaskType";
        public const string TimeStamp = "TimeStamp";
    }
    // The scheduler preferences (DPI.Data.Preference.SchedulerSetting); in namespace PRINENOR so that files importing both
    // DPI.Data and PRINENOR.Controls.Events see one SchedulerSetting.
    public partial class SchedulerSetting
    {
        public SchedulerSetting() { }
        public virtual bool EnableAllTaskType { get; set; }
        public virtual bool EnableScheduler { get; set; }
        public virtual int MaximumNumOfTasks { get; set; }
        public virtual int PurgeLog { get; set; }
    }
    public partial class Log
    {
        public Log() { }
        public static void AuditLog(string p0, string p1, string p2, global::DPI.Common.EventCategories p3) { }
        public static void Debug(string p0) { }
        public static void Error(int p0, string p1, string p2) { }
        public static void Error(object p0) { }
        public static void ErrorException(int p0, string p1, string p2, object p3) { }
        public static void ErrorException(int p0, string p1, string p2, global::System.Exception p3, object p4) { }
        public static void ErrorException(object p0, object p1) { }
        public static void Fatal(int p0, string p1, string p2) { }
        public static void Info(string p0) { }
        public static void Info(int p0, string p1, string p2) { }
        public static void WriteMessage(int p0, string p1, string p2) { }
    }
}
