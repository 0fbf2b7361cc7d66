/*
 * Gathers the string keys that callers publish to ask for a particular view, so publisher and
 * receiver share one spelling instead of repeating literals. Every member is a const string, so
 * the compiler copies its value into each assembly that uses it, and changing a value means those
 * assemblies must be rebuilt as well. Most values equal their member names, but several do not,
 * and only the value travels with a request. The order and grouping of members have no effect.
 */
namespace PRINENOR.Controls
{
    /// <summary>
    /// Contains a list of valid widget names that can be passed to the WidgetViewRequestedEvent PubSubEvent
    /// to display a specific widget.
    /// </summary>
    public static class WidgetNames
    {
        /// <summary>
        /// Here the value matches the member name. Renaming a member changes nothing at run time,
        /// but editing its string changes the key that receivers must match.
        /// </summary>
        public const string EFSCurveWidget = "EFSCurveWidget";
        public const string PSTCurveWidget = "PSTCurveWidget";
        public const string StatusMonitorWidget = "StatusMonitorWidget";
        public const string TorqueProfileWidget = "TorqueProfileWidget";
        public const string MaxTorqueProfileWidget = "MaxTorqueProfileWidget";
        public const string TorqueCurveWidget = "TorqueCurveWidget";
        public const string XTERS232TorqueCurveWidget = "XTERS232TorqueCurveWidget";
        public const string TimestampAdvancedDiagnosticsWidget = "TimestampAdvancedDiagnosticsWidget";
        public const string PositionAdvancedDiagnosticsWidget = "PositionAdvancedDiagnosticsWidget";
        public const string ElapsedTimeAdvancedDiagnosticsWidget = "ElapsedTimeAdvancedDiagnosticsWidget";
        public const string AnalogInputCalibration = "AnalogInputCalibration";
        public const string PressureProfileWidget = "PressureProfileWidget";
        public const string FactorySettingWidget = "FactorySettingWidget";
        /// <summary>
        /// The value ends in Window, not Widget, so code that compares against the literal must use
        /// ActuatorModeWindow.
        /// </summary>
        public const string ActuatorModeWidget = "ActuatorModeWindow";
        /// <summary>
        /// It has the same value as ActuatorDisplayScreenshotWindow further down, so both names
        /// publish an identical request that a receiver cannot tell apart.
        /// </summary>
        public const string ActuatorDisplayScreenshotWidget = "ActuatorDisplayScreenshotWindow";
        /// <summary>
        /// The value puts XTERS232 after Window, the reverse of the member name.
        /// </summary>
        public const string ActuatorModeXTERS232Widget = "ActuatorModeWindowXTERS232";
        public const string DCMlinkOnWeb = "DCMlinkOnWeb";
        /// <summary>
        /// The published value is the short word Exit, not the member name.
        /// </summary>
        public const string ApplicationExit = "Exit";
        public const string Preferences = "Preferences";
        public const string AboutDCMlink = "AboutDCMlink";

        public const string ReportError = "ReportError";
        public const string LegalInfo = "LegalInfo";
        public const string RefreshDevices = "RefreshDevices";
        public const string StopRDMSlave = "StopRDMSlave";
        public const string NewDevices = "NewDevices";
        /// <summary>
        /// ProtocolView, DeviceTypeView and TagView are three distinct keys, with nothing in this
        /// class linking them.
        /// </summary>
        public const string ProtocolView = "ProtocolView";
        public const string DeviceTypeView = "DeviceTypeView";
        public const string TagView = "TagView";
        public const string LiveCommunicationProtocolViewer = "LiveCommunicationProtocolViewer";
        public const string ValveControlWidget = "ValveControlWidget";
        public const string EventLogViewerWindow = "EventLogViewerWindow";
        public const string ConnectionLoggerWidget = "ConnectionLoggerWidget";
        /// <summary>
        /// The value drops the Widget suffix that the member name carries.
        /// </summary>
        public const string SynchronizeClockWidget = "SynchronizeClock";
        public const string PortCalibrationWindow = "PortCalibrationWindow";
        /// <summary>
        /// It differs from PortCalibrationWindow only by the Home prefix, so each key must be
        /// matched in full to keep the two apart.
        /// </summary>
        public const string HomePortCalibrationWindow = "HomePortCalibrationWindow";
        /// <summary>
        /// A separate key from UpdateOffline further down.
        /// </summary>
        public const string UpdateOnline = "UpdateOnline";
        
        /// <summary>
        /// Opens the analog input calibration window for XTE-3000 actuators
        /// </summary>
        public const string AnalogInput1CalibrationWindow = "AnalogInput1CalibrationWindow";

        /// <summary>
        /// Opens the analog input calibration window for XTE-6000 actuators
        /// </summary>
        public const string AnalogInput2CalibrationWindow = "AnalogInput2CalibrationWindow";

        /// <summary>
        /// Opens the Analog Torque Pot Input Calibration window
        /// </summary>
        public const string AnalogTorquePotInputCalibrationWindow = "AnalogTorquePotInputCalibrationWindow";

        /// <summary>
        /// Opens the Analog output calibration window for XTE-6000 actuators
        /// </summary>
        public const string AnalogOutputCalibrationWindow = "AnalogOutputCalibrationWindow";

        /// <summary>
        /// From here to CheckNetwork, each value repeats its member name exactly.
        /// </summary>
        public const string SelfCalibrationWindow = "SelfCalibrationWindow";
        public const string DetailedSetUpWidget = "DetailedSetUpWidget";
        public const string OpenOrModifyTag = "OpenOrModifyTag";
        public const string TagGroupNames = "TagGroupNames";
        public const string TagGroupSelections = "TagGroupSelections";
        public const string DeleteTag = "DeleteTag";
        /// <summary>
        /// There is one key per tag kind, each a separate string, and nothing here groups them. A
        /// new kind of tag means adding another constant alongside these.
        /// </summary>
        public const string NewHartTag = "NewHartTag";
        public const string NewFFTag = "NewFFTag";
        public const string NewModbusTag = "NewModbusTag";
        public const string NewXTERS232Tag = "NewXTERS232Tag";
        public const string ImportTagData = "ImportTagData";
        public const string ExportTagData = "ExportTagData";
        /// <summary>
        /// This is a string key. It is not interchangeable with the byte member of TaskTypes that
        /// has the same name.
        /// </summary>
        public const string ExtractDeviceInfo = "ExtractDeviceInfo";
        public const string CompactDatabase = "CompactDatabase";
        public const string RepairDatabase = "RepairDatabase";
        public const string CloseTag = "CloseTag";
        public const string ModifyTag = "ModifyTag";
        public const string OpenTag = "OpenTag";
        /// <summary>
        /// CheckNetwork below sits alongside the protocol-specific checks as its own key, not as a
        /// combination of them.
        /// </summary>
        public const string CheckModbusNetwork = "CheckModbusNetwork";
        public const string CheckHartNetwork = "CheckHartNetwork";
        public const string CheckXTERS232Network = "CheckXTERS232Network";
        public const string CheckNetwork = "CheckNetwork";

        /// <summary>
        /// Opens the analog output 1 calibration window for XTE-3000 actuators
        /// </summary>
        public const string AnalogOutput1CalibrationWindow = "AnalogOutput1CalibrationWindow";

        /// <summary>
        /// Opens the Analog output calibration window for XTE-3000 actuators
        /// </summary>
        public const string AnalogOutput2CalibrationWindow = "AnalogOutput2CalibrationWindow";

        /// <summary>
        /// Opens the StartPSTStatusWidget window for XTE-3000 actuators
        /// </summary>
        public const string  StartPSTStatusWidget = "StartPSTStatusWidget";

        /// <summary>
        /// Opens the StartFSTStatusWidget window for XTE-3000 actuators
        /// </summary>
        public const string StartFSTStatusWidget = "StartFSTStatusWidget";
        
        /// <summary>
        /// Opens the Write Protect settings.
        /// </summary>
        public const string WriteProtect = "WriteProtect";
        /// <summary>
        /// Like the other undocumented entries, its value equals its name.
        /// </summary>
        public const string ProtocolMode = "ProtocolMode";

        /// <summary>
        /// Opens the EOL Tool window.
        /// </summary>
        public const string EOLToolWidget = "EOLToolWidget";

        /// <summary>
        /// Opens the Rebuild Modbus Network form for Assest Recon.
        /// </summary>
        public const string Rebuild = "Rebuild";

        /// <summary>
        /// Opens the Reset MUX form.
        /// </summary>
        public const string ResetMUX = "ResetMUX";

        /// <summary>
        /// From here on, apart from the entries noted, each value again equals its member name.
        /// </summary>
        public const string AuditLogViewer = "AuditLogViewer";
        public const string CardReportViewer = "CardReportViewer";
        public const string SetpointRevolutionSpeedView = "SetpointRevolutionSpeedView";        
        /// <summary>
        /// SecurityGroups and Users are separate keys, so each view is requested on its own.
        /// </summary>
        public const string SecurityGroups = "SecurityGroups";
        public const string Users = "Users";
        
        public const string ModifyStrokeLimits = "ModifyStrokeLimits";
        public const string FDIControl = "FDIControl";
        public const string BUSInformation = "BUSInformation";
        public const string XTERS232Event = "XTERS232Event";
        public const string EncoderInformation = "EncoderInformation";
        /// <summary>
        /// It has the same value as ActuatorDisplayScreenshotWidget, so publishing either constant
        /// sends the same string.
        /// </summary>
        public const string ActuatorDisplayScreenshotWindow = "ActuatorDisplayScreenshotWindow";
        public const string BatchRunner = "BatchRunner";
        public const string FirmwareDownload = "FirmwareDownload";
        public const string ConvertToTEC2 = "ConvertToTEC2";
        public const string RestartResource = "RestartResource";
        public const string RestartProcessor = "RestartProcessor";
        public const string RestartDefaults = "RestartDefaults";
        public const string ActivateFaultState = "ActivateFaultState";
        public const string Scheduler = "Scheduler";
        public const string SetUserLevel = "SetUserLevel";
        public const string SetLocalDisplayPassword = "SetLocalDisplayPassword";
        public const string AdvancedBlockMode="AdvancedBlockMode";
        /// <summary>
        /// CustomReport, CurrentDataSet and QuickReport are strings. They are separate from the
        /// ReportGenerationType members with similar names, and nothing in this class converts
        /// between them.
        /// </summary>
        public const string CustomReport = "CustomReport";
        public const string SwitchtoDatabase = "SwitchtoDatabase";
        public const string CurrentDataSet = "CurrentDataSet";
        public const string QuickReport = "QuickReport";
        public const string PrinterSetup = "PrinterSetup";
        /// <summary>
        /// The value drops Tab from the member name and reads RelaysWidget.
        /// </summary>
        public const string RelaysTabWidget = "RelaysWidget";
        public const string RestartDCMlinkService = "RestartDCMlinkService";
        public const string PSTFSTTorqueProfileWidget = "PSTFSTTorqueProfileWidget";
        public const string DataLoggerWidget = "DataLoggerWidget";
        /// <summary>
        /// This is distinct from HistoryLogs and DetailedHistoryLogs further down, which use
        /// different strings.
        /// </summary>
        public const string HistoryLogWidget = "HistoryLogWidget";
        public const string SelfCalibrationPressureProfileWidget = "SelfCalibrationPressureProfileWidget";
        public const string BackupAndRestore = "BackupAndRestore";
        public const string Timezone = "Timezone";
        public const string DaylightSaving = "DaylightSaving";
        public const string TeachIn = "TeachIn";
        public const string ResetMCU = "ResetMCU";
        public const string ChangePassword = "ChangePassword";
        public const string SetSmartCode = "SetSmartCode";
        /// <summary>
        /// There are three permission keys, each its own string, and none is derived from another.
        /// </summary>
        public const string CommandsPermissions = "CommandsPermissions";
        public const string ParameterCategoryPermissions = "ParameterCategoryPermissions";
        public const string ParametersFunctionPermissions = "ParametersFunctionPermissions";     
        
        /// <summary>
        /// Adds a new RTS-ACP bluetooth tag
        /// </summary>
        public const string NewRTSACPBluetoothTag = "NewRTSACPBluetoothTag";
        /// <summary>
        /// HistoryLogs and DetailedHistoryLogs differ only by the Detailed prefix, so each must be
        /// matched in full.
        /// </summary>
        public const string HistoryLogs = "HistoryLogs";
        public const string DetailedHistoryLogs = "DetailedHistoryLogs";
        
        /// <summary>
        /// Launches the Set Date/time form for e-Drive
        /// </summary>
        public const string SetDateAndTime = "SetDateAndTime";

        /// <summary>
        /// This is the counterpart key to UpdateOnline above, and the two strings differ.
        /// </summary>
        public const string UpdateOffline = "UpdateOffline";

        /// <summary>
        /// Launches the RTS Actuator Type form for e-Drive
        /// </summary>
        public const string RTSActuatorType = "RTSActuatorType";

        /// <summary>
        /// Launches the RTS Default Password form for e-Drive
        /// </summary>
        public const string RTSDefaultPassword = "RTSDefaultPassword";

        /// <summary>
        /// Launches the RTS Set Password form for e-Drive
        /// </summary>
        public const string SetConnectionPassword = "SetConnectionPassword";
    }
}
