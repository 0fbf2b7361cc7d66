// 部件 002 各文件引用的常量：名称即其值（控件名、数据集列名、设备名等），Zero、Tab、LineBreakText 与符号字符除外。
namespace PRINENOR.Controls
{
    /// <summary>
    /// Holds only compile-time constants. Because they are const, each value is copied into every
    /// assembly that uses it, so changing a value means rebuilding those assemblies as well as this
    /// one.
    /// </summary>
    public static class Constants
    {
        public const string AMSFieldBusIcon = "AMSFieldBusIcon";
        public const string AMSIcon = "AMSIcon";
        public const string AboutDCMlink = "AboutDCMlink";
        /// <summary>
        /// Like every string here, == compares it ordinally and case-sensitively, so a name that
        /// differs only in letter case does not match.
        /// </summary>
        public const string ActivateFaultState = "ActivateFaultState";
        public const string Active = "Active";
        public const string ArchivedProfileGraphLayout = "ArchivedProfileGraphLayout";
        /// <summary>
        /// Each connection type is a separate full string; all three share the prefix BLUETOOTH, so
        /// a StartsWith test on "BLUETOOTH" alone matches all three.
        /// </summary>
        public const string BLUETOOTHCONNECTIONTYPE = "BLUETOOTHCONNECTIONTYPE";
        public const string BLUETOOTHMODBUSCONNECTIONTYPE = "BLUETOOTHMODBUSCONNECTIONTYPE";
        public const string BLUETOOTHRTSACPCONNECTIONTYPE = "BLUETOOTHRTSACPCONNECTIONTYPE";
        /// <summary>
        /// Bad, Degraded and Good are independent strings; nothing here orders or ranks them.
        /// </summary>
        public const string Bad = "Bad";
        public const string BatchRunner = "BatchRunner";
        // 批处理表格的列序号（Step、Tag、Task、Parameters、Time、Progress、Result）。
        public const int BatchRunner_ParametersColumn = 3;
        /// <summary>
        /// Counting from 0 in the column order above, Progress at 5 is the sixth cell; Step, listed
        /// first, takes index 0 and has no constant of its own.
        /// </summary>
        public const int BatchRunner_ProgressColumn = 5;
        public const int BatchRunner_ResultColumn = 6;
        /// <summary>
        /// The members are declared alphabetically, not by index; by value the order is Tag 1, Task
        /// 2, Parameters 3, Time 4, Progress 5, Result 6.
        /// </summary>
        public const int BatchRunner_TagColumn = 1;
        public const int BatchRunner_TaskColumn = 2;
        public const int BatchRunner_TimeColumn = 4;
        public const string Bluetooth = "Bluetooth";
        public const string CardReportViewer = "CardReportViewer";
        public const string CompactDatabase = "CompactDatabase";
        public const string CurrentDataSet = "CurrentDataSet";
        public const string Curve = "Curve";
        public const string CustomReport = "CustomReport";
        public const string DCMlinkOnWeb = "DCMlinkOnWeb";
        public const string DatabaseIcon = "DatabaseIcon";
        public const string Date = "Date";
        public const string Degraded = "Degraded";
        public const string DeltaVNetworkIcon = "DeltaVNetworkIcon";
        public const string DetailedSetUpWidget = "DetailedSetUpWidget";
        public const string DeviceTagIcon = "DeviceTagIcon";
        public const string Disable = "Disable";
        public const string EFS = "EFS";
        /// <summary>
        /// EFSCurveGraphLayout and EFSCurveReferenceGraphLayout differ only by Reference; a
        /// Contains("EFSCurve") test also matches EFSCurveWidget.
        /// </summary>
        public const string EFSCurveGraphLayout = "EFSCurveGraphLayout";
        public const string EFSCurveReferenceGraphLayout = "EFSCurveReferenceGraphLayout";
        public const string EFSCurveWidget = "EFSCurveWidget";
        public const string EHO = "EHO";
        public const string ElapsedTimeAdvancedDiagnosticsWidget = "ElapsedTimeAdvancedDiagnosticsWidget";
        public const string Exit = "Exit";
        public const string ExportTagData = "ExportTagData";
        public const string F01 = "F01";
        public const string FF = "FF";
        public const string FFHSEIcon = "FFHSEIcon";
        public const string FFNIFIcon = "FFNIFIcon";
        public const string FactorySettingWidget = "FactorySettingWidget";
        public const string Fieldbus = "Fieldbus";
        public const string Good = "Good";
        public const string GraphLayout = "GraphLayout";
        public const string HART = "HART";
        public const string HartModemComportIcon = "HartModemComportIcon";
        public const string HartMuxComportIcon = "HartMuxComportIcon";
        public const string ICON2000 = "ICON2000";
        public const string ICON3000 = "ICON3000";
        public const string ImportTagData = "ImportTagData";
        public const string LegalInfo = "LegalInfo";
        /// <summary>
        /// Two characters, carriage return then line feed, fixed rather than taken from
        /// Environment.NewLine, so it stays "\r\n" on every platform and its Length is 2.
        /// </summary>
        public const string LineBreakText = "\r\n";
        public const string M2CP = "M2CP";
        public const string MaxTorqueProfileGraphLayout = "MaxTorqueProfileGraphLayout";
        public const string MaxTorqueProfileWidget = "MaxTorqueProfileWidget";
        public const string Model500 = "Model500";
        /// <summary>
        /// One and Zero are the only int members besides the column indices; as consts they can
        /// serve as case labels and attribute arguments.
        /// </summary>
        public const int One = 1;
        public const string OpenOrModifyTag = "OpenOrModifyTag";
        public const string PSTCurveGraphLayout = "PSTCurveGraphLayout";
        public const string PSTCurveReferenceGraphLayout = "PSTCurveReferenceGraphLayout";
        public const string PSTCurveWidget = "PSTCurveWidget";
        public const string PSTFSTTorqueProfileWidget = "PSTFSTTorqueProfileWidget";
        /// <summary>
        /// Each of these three equals its VA_ counterpart without the three-character "VA_" prefix;
        /// for example, "VA_" + PSTPauseTime equals VA_PSTPauseTime.
        /// </summary>
        public const string PSTPauseTime = "PSTPauseTime";
        public const string PSTStartPosition = "PSTStartPosition";
        public const string PSTTravelLimit = "PSTTravelLimit";
        public const string PositionAdvancedDiagnosticsWidget = "PositionAdvancedDiagnosticsWidget";
        public const string PressureProfileGraphLayout = "PressureProfileGraphLayout";
        public const string PressureProfileWidget = "PressureProfileWidget";
        public const string ProtocolMode = "ProtocolMode";
        public const string ProtocolView = "ProtocolView";
        /// <summary>
        /// PsT is written with a lowercase s, so these names and ColumnNames.PSTCurvePart1 do not
        /// share the case-sensitive prefix "PSTCurvePart".
        /// </summary>
        public const string PsTCurvePart1DataPointCount = "PsTCurvePart1DataPointCount";
        public const string PsTCurvePart2DataPointCount = "PsTCurvePart2DataPointCount";
        public const string QuickReport = "QuickReport";
        public const string RTS = "RTS";
        public const string Reference = "Reference";
        public const string ReferenceCurveGraphLayout = "ReferenceCurveGraphLayout";
        public const string RepairDatabase = "RepairDatabase";
        public const string ReportError = "ReportError";
        /// <summary>
        /// ResApplicationTitle and Res_ApplicationTitle differ only by the underscore, so they are
        /// separate strings and cannot stand in for each other.
        /// </summary>
        public const string ResApplicationTitle = "ResApplicationTitle";
        public const string ResDuplicateTagFound = "ResDuplicateTagFound";
        public const string ResEFSCurve = "ResEFSCurve";
        public const string ResInvalidPSTCurveDateConfirmMessage = "ResInvalidPSTCurveDateConfirmMessage";
        public const string ResPSTCurve = "ResPSTCurve";
        public const string ResSaveInvalidProfileConfirmMessage = "ResSaveInvalidProfileConfirmMessage";
        public const string ResSaveOlderProfileConfirmMessage = "ResSaveOlderProfileConfirmMessage";
        /// <summary>
        /// Dataset is written with a lowercase s here, while CurrentDataSet uses a capital S; the
        /// two spellings do not compare equal.
        /// </summary>
        public const string ResSavingDataset = "ResSavingDataset";
        public const string Res_ApplicationTitle = "Res_ApplicationTitle";
        public const string RestartDefaults = "RestartDefaults";
        public const string RestartProcessor = "RestartProcessor";
        public const string RestartResource = "RestartResource";
        public const string Scheduler = "Scheduler";
        public const string SelectedCurveDateTime = "SelectedCurveDateTime";
        public const string SelfCalibrationPressureProfileWidget = "SelfCalibrationPressureProfileWidget";
        public const string SelfCalibrationProfileGraphLayout = "SelfCalibrationProfileGraphLayout";
        public const string SetUserLevel = "SetUserLevel";
        public const string StatusMonitorWidget = "StatusMonitorWidget";
        /// <summary>
        /// The "to" is lowercase, so "SwitchToDatabase" is a different string.
        /// </summary>
        public const string SwitchtoDatabase = "SwitchtoDatabase";
        public const string TEC2 = "TEC2";
        /// <summary>
        /// A single horizontal tab character, Length 1; joining "a" and "b" with it gives "a\tb".
        /// </summary>
        public const string Tab = "\t";
        public const string Temperature = "Temperature";
        public const string Time = "Time";
        public const string TimestampAdvancedDiagnosticsWidget = "TimestampAdvancedDiagnosticsWidget";
        public const string TorqueCurveGraphLayout = "TorqueCurveGraphLayout";
        public const string TorqueCurveWidget = "TorqueCurveWidget";
        public const string TorqueProfileGraphLayout = "TorqueProfileGraphLayout";
        public const string TorqueProfileWidget = "TorqueProfileWidget";
        public const string UpdateOffline = "UpdateOffline";
        public const string UpdateOnline = "UpdateOnline";
        /// <summary>
        /// Many of the VA_ members below also appear, with identical values, in the nested Controls
        /// class.
        /// </summary>
        public const string VA_ActuatorModeState = "VA_ActuatorModeState";
        /// <summary>
        /// These two values end with the matching ColumnNames value: "VA_CommandToClearMaxTorque" +
        /// ColumnNames.CloseProfile equals this one, and the same holds for OpenProfile.
        /// </summary>
        public const string VA_CommandToClearMaxTorqueCloseProfile = "VA_CommandToClearMaxTorqueCloseProfile";
        public const string VA_CommandToClearMaxTorqueOpenProfile = "VA_CommandToClearMaxTorqueOpenProfile";
        public const string VA_CommandToStartPSTDiagnostics = "VA_CommandToStartPSTDiagnostics";
        public const string VA_Current = "VA_Current";
        public const string VA_FirmwareDate = "VA_FirmwareDate";
        public const string VA_HartTag = "VA_HartTag";
        public const string VA_HydraulicPressureValue = "VA_HydraulicPressureValue";
        public const string VA_MainVoltage = "VA_MainVoltage";
        public const string VA_MotorSpeed = "VA_MotorSpeed";
        public const string VA_MotorTemperature = "VA_MotorTemperature";
        public const string VA_PSTEndPosition = "VA_PSTEndPosition";
        public const string VA_PSTPauseTime = "VA_PSTPauseTime";
        public const string VA_PSTStartPosition = "VA_PSTStartPosition";
        public const string VA_PSTStartStatus = "VA_PSTStartStatus";
        public const string VA_PSTTravelLimit = "VA_PSTTravelLimit";
        public const string VA_PSTWarningStatus = "VA_PSTWarningStatus";
        public const string VA_PositionPercentage = "VA_PositionPercentage";
        public const string VA_PowerSupplyVoltage = "VA_PowerSupplyVoltage";
        public const string VA_Relay5FunctionWrite = "VA_Relay5FunctionWrite";
        public const string VA_SetPointPercentage = "VA_SetPointPercentage";
        public const string VA_SetupMode = "VA_SetupMode";
        public const string VA_Tag = "VA_Tag";
        public const string VA_Temperature = "VA_Temperature";
        public const string VA_TerminalBoardTemperature = "VA_TerminalBoardTemperature";
        public const string VA_TorquePercentage = "VA_TorquePercentage";
        /// <summary>
        /// The VA_XTEHART names keep HART in capitals, except VA_XTEHartTemperature; building that
        /// one as "VA_XTEHART" + "Temperature" gives a different string that does not match.
        /// </summary>
        public const string VA_XTEHARTCurrent = "VA_XTEHARTCurrent";
        public const string VA_XTEHARTMainVoltage = "VA_XTEHARTMainVoltage";
        public const string VA_XTEHARTMotorSpeed = "VA_XTEHARTMotorSpeed";
        public const string VA_XTEHARTMotorTemperature = "VA_XTEHARTMotorTemperature";
        public const string VA_XTEHARTTerminalBoardTemperature = "VA_XTEHARTTerminalBoardTemperature";
        public const string VA_XTEHartTemperature = "VA_XTEHartTemperature";
        /// <summary>
        /// Both names contain the same text as CommProtocols.RS232; for example, "VA_XTE" +
        /// CommProtocols.RS232 + "Tag" equals VA_XTERS232Tag.
        /// </summary>
        public const string VA_XTERS232ActuatorModeState = "VA_XTERS232ActuatorModeState";
        public const string VA_XTERS232Tag = "VA_XTERS232Tag";
        public const string WirelessGatewayIcon = "WirelessGatewayIcon";
        public const string WriteProtect = "WriteProtect";
        public const string XTE3000 = "XTE3000";
        public const string XTERS232TorqueCurveGraphLayout = "XTERS232TorqueCurveGraphLayout";
        public const string XTERS232TorqueCurveWidget = "XTERS232TorqueCurveWidget";
        public const int Zero = 0;
        /// <summary>
        /// Its members are reached as Constants.ColumnNames.AlarmLogs and so on; nesting keeps
        /// these column names apart from the top-level members.
        /// </summary>
        public static class ColumnNames
        {
            public const string AlarmLogs = "AlarmLogs";
            public const string CloseProfile = "CloseProfile";
            public const string OpenProfile = "OpenProfile";
            public const string PSTCurvePart1 = "PSTCurvePart1";
            public const string PSTCurvePart2 = "PSTCurvePart2";
        }
        /// <summary>
        /// Holds only RS232; other protocol names such as HART and Bluetooth are top-level members,
        /// so check both places.
        /// </summary>
        public static class CommProtocols
        {
            public const string RS232 = "RS232";
        }
        /// <summary>
        /// All three repeat top-level members with equal values, so Constants.X and
        /// Constants.ControlName.X compare equal as long as both are changed together.
        /// </summary>
        public static class ControlName
        {
            public const string ElapsedTimeAdvancedDiagnosticsWidget = "ElapsedTimeAdvancedDiagnosticsWidget";
            public const string PositionAdvancedDiagnosticsWidget = "PositionAdvancedDiagnosticsWidget";
            public const string TimestampAdvancedDiagnosticsWidget = "TimestampAdvancedDiagnosticsWidget";
        }
        /// <summary>
        /// Reached as Constants.Controls. BinInput, BinOutput and the status, relay and
        /// discrete-input names exist only here; the other members equal the top-level VA_
        /// constants of the same name.
        /// </summary>
        public static class Controls
        {
            public const string BinInput = "BinInput";
            public const string BinOutput = "BinOutput";
            public const string VA_ActuatorModeState = "VA_ActuatorModeState";
            public const string VA_Current = "VA_Current";
            public const string VA_DeviceStatus = "VA_DeviceStatus";
            public const string VA_DiscreteInput = "VA_DiscreteInput";
            public const string VA_FirmwareDate = "VA_FirmwareDate";
            public const string VA_HydraulicPressureStatus = "VA_HydraulicPressureStatus";
            public const string VA_HydraulicPressureValue = "VA_HydraulicPressureValue";
            public const string VA_InputOutputTabStatus = "VA_InputOutputTabStatus";
            public const string VA_MainVoltage = "VA_MainVoltage";
            public const string VA_MonitorRelay = "VA_MonitorRelay";
            public const string VA_MotorSpeed = "VA_MotorSpeed";
            public const string VA_MotorTemperature = "VA_MotorTemperature";
            public const string VA_PositionPercentage = "VA_PositionPercentage";
            public const string VA_PositionStatus = "VA_PositionStatus";
            public const string VA_PowerSupplyVoltage = "VA_PowerSupplyVoltage";
            /// <summary>
            /// This is a prefix of the top-level VA_Relay5FunctionWrite, so a
            /// StartsWith("VA_Relay") test matches both.
            /// </summary>
            public const string VA_Relay = "VA_Relay";
            public const string VA_SetPointPercentage = "VA_SetPointPercentage";
            /// <summary>
            /// Setpoint is written with a lowercase p, while VA_SetPointPercentage uses a capital
            /// P, so the two share no case-sensitive "VA_SetPoint" prefix.
            /// </summary>
            public const string VA_SetpointStatus = "VA_SetpointStatus";
            public const string VA_Temperature = "VA_Temperature";
            public const string VA_TerminalBoardTemperature = "VA_TerminalBoardTemperature";
            public const string VA_TorquePercentage = "VA_TorquePercentage";
            public const string VA_TorqueStatus = "VA_TorqueStatus";
            public const string VA_XTEHARTCurrent = "VA_XTEHARTCurrent";
            public const string VA_XTEHARTMainVoltage = "VA_XTEHARTMainVoltage";
            public const string VA_XTEHARTMotorSpeed = "VA_XTEHARTMotorSpeed";
            public const string VA_XTEHARTMotorTemperature = "VA_XTEHARTMotorTemperature";
            public const string VA_XTEHARTTerminalBoardTemperature = "VA_XTEHARTTerminalBoardTemperature";
            public const string VA_XTEHartTemperature = "VA_XTEHartTemperature";
            public const string VA_XTERS232ActuatorModeState = "VA_XTERS232ActuatorModeState";
        }
        /// <summary>
        /// BoolType is just a string; it does not equal typeof(bool).Name, which is "Boolean".
        /// </summary>
        public static class DataTypes
        {
            public const string BoolType = "BoolType";
        }
        /// <summary>
        /// TEC2 and TEC2000 are distinct values, but "TEC2000".StartsWith("TEC2") is true, so a
        /// prefix test on TEC2 also matches TEC2000; EHO, Model500 and TEC2 also exist at top level
        /// with equal values.
        /// </summary>
        public static class DeviceNames
        {
            public const string EHO = "EHO";
            public const string Model500 = "Model500";
            public const string TEC2 = "TEC2";
            public const string TEC2000 = "TEC2000";
        }
        /// <summary>
        /// A string naming an event, not an event member, so nothing can subscribe to it with +=.
        /// </summary>
        public static class Events
        {
            public const string OnAutoStopAfterOneCompleteReadEvent = "OnAutoStopAfterOneCompleteReadEvent";
        }
        public static class MonitorTabItemHeaders
        {
            public const string Inhibit = "Inhibit";
        }
        /// <summary>
        /// DatasetID ends in a capital ID, so "DatasetId" does not match it.
        /// </summary>
        public static class StandardDataSetColumns
        {
            public const string DatasetID = "DatasetID";
            public const string DatasetType = "DatasetType";
            public const string ParameterType = "ParameterType";
            public const string ParameterValues = "ParameterValues";
        }
        /// <summary>
        /// These are char, not string, so they fit char overloads such as string.Split(char); for
        /// example, "a,b".Split(SymbolCharacters.comma) gives "a" and "b".
        /// </summary>
        public static class SymbolCharacters
        {
            public const char comma = ',';
            /// <summary>
            /// The ASCII hyphen-minus, U+002D; text that uses an en dash or em dash does not split
            /// on it.
            /// </summary>
            public const char dash = '-';
        }
    }
}
