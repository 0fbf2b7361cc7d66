/*
 * A mutable record made only of auto-implemented string properties, with no constructor, methods
 * or logic of its own. Every property starts as null, accepts any text and is neither checked nor
 * converted here. Properties whose names suggest numbers, dates, times or on/off choices are still
 * plain strings, so any parsing or comparison is left to the code that reads them. No property
 * depends on or updates another, so keeping related values consistent is the caller's job.
 */
namespace PRINENOR.Controls
{
    /// <summary>
    /// Setting one property never changes another. An instance that is only partly filled in leaves
    /// every untouched property null, not empty, so readers must handle null for each one they use.
    /// </summary>
    public class CustomReportData
    {
        
        /// <summary>
        /// DatasetID through Unit are separate strings. Setting Value does not fill Unit or Label,
        /// so a row can carry a value with no unit or label unless the caller sets both.
        /// </summary>
        public string DatasetID { get; set; }
        public string WidgetName { get; set; }
        public string Label { get; set; }
        public string ParameterName { get; set; }
        /// <summary>
        /// Value is text, not a number. Sorting or comparing it as a string orders by characters,
        /// so "10" comes before "9".
        /// </summary>
        public string Value { get; set; }
        public string Unit { get; set; }

        /// <summary>
        /// GeneratedMonth and Time carry no date or time type, so their format is whatever the
        /// writer supplies. This class cannot check that two rows use the same format.
        /// </summary>
        public string GeneratedMonth { get; set; }
        public string Time { get; set; }

        /// <summary>
        /// From here on each property is an independent string slot. Several names overlap, such as
        /// Analog, AnalogInput and AnalogInputs, or Setting and Settings. They are still distinct
        /// properties, and a value written to one is not seen through the others.
        /// </summary>
        public string DCMlinkDataSetReport { get; set; }
        public string DeviceTag { get; set; }
        public string Control { get; set; }
        public string DiscreteInputs { get; set; }
        public string Relays { get; set; }
        public string Analog { get; set; }
        public string Speed { get; set; }
        public string ESDInhibits { get; set; }
        public string Network { get; set; }
        public string Notes { get; set; }
        public string Settings { get; set; }
        public string Function { get; set; }
        public string Site { get; set; }
        public string Company { get; set; }
        public string CustomerName { get; set; }
        public string UserId { get; set; }
        public string NetworkAdress { get; set; }
        public string AnalogInput { get; set; }
        public string LostAnalog { get; set; }
        public string AnalogOutput { get; set; }
        public string OpenSpeedControl { get; set; }
        public string CloseSpeedControl { get; set; }
        public string AntiWaterHammer { get; set; }
        public string COM1 { get; set; }
        public string COM2 { get; set; }
        public string ESDParameter { get; set; }
        public string ESDOverride { get; set; }
        
        public string UserName { get; set; }
        public string ShowHide { get; set; }
        public string M2CPVisibility { get; set; }
        public string Archive { get; set; }
        public string Source { get; set; }
        public string Status { get; set; }
        public string Enabled { get; set; }
        public string AlarmLog { get; set; }
        public string OperationalLog { get; set; }
        public string Device { get; set; }
        public string Trend { get; set; }
        public string Alarms { get; set; }
        public string Warnings { get; set; }
        public string ActuatorStatus { get; set; }
        public string Events { get; set; }
        public string CurrentUserLevel { get; set; }
        public string Position { get; set; }
        public string Contact { get; set; }
        public string State { get; set; }
        public string MonitorRelay { get; set; }
        public string OptionalFeatures { get; set; }
        public string CurrentState { get; set; }
        public string AssociatedMenu { get; set; }
        public string MotorAndPowerSupply { get; set; }
        public string Power { get; set; }
        public string InputOutputs { get; set; }
        public string StandardBinaryInputs { get; set; }
        public string ExtendedBinaryInputs { get; set; }
        public string VirtualBinaryInputs { get; set; }
        public string StandardBinaryOutputs { get; set; }
        public string RelayOutputs { get; set; }
        public string AnalogInputs { get; set; }
        public string AnalogOutputs { get; set; }
        public string Configuration { get; set; }
        public string PSTParameter { get; set; }
        /// <summary>
        /// The extra space in the type declaration has no effect. This is an ordinary string
        /// auto-property like its neighbours.
        /// </summary>
        public string  FSTParameter { get; set; }
        public string MaxTorqueParameters { get; set; }
        public string EndLimit { get; set; }
        public string Torque { get; set; }
        public string Ramp { get; set; }
        public string ControlGroup { get; set; }
        public string UserLevel { get; set; }
        public string Positions { get; set; }
        public string Maintenance { get; set; }
        public string PIDController { get; set; }
        public string  PIDControllerGroup { get; set; }
        public string Bus { get; set; }
        public string XTEBusGeneral { get; set; }
        public string ModbusBus { get; set; }
        /// <summary>
        /// This name is used exactly as declared, underscores included. Anything that binds to
        /// properties by name must match it character for character.
        /// </summary>
        public string Prof_V0_V1_V1r { get; set; }
        public string Prof_V1r { get; set; }
        public string HARTBus { get; set; }
        public string Stroketest { get; set; }
        public string StroketestGroup { get; set; }
        public string Characteristic { get; set; }
        public string  CharacteristicGroup { get; set; }
        
        public string InputOutput { get; set; }
        public string BinaryInput { get; set; }
        public string BinaryOutput { get; set; }
        public string HART { get; set; }
        public string ModbusBoardV2 { get; set; }
        public string ProfibusDPV1 { get; set; }
        public string ModbusRepeater { get; set; }
        public string Profibus { get; set; }
        public string ProfibusRedCom { get; set; }
        public string FoundationFieldbus { get; set; }
        public string ModbusBoardV1 { get; set; }
        public string ModbusTCP { get; set; }
        public string EtherNetIP { get; set; }
        public string Profinet { get; set; }
        public string FailSafeParameter { get; set; }
        public string General { get; set; }
        public string System { get; set; }
        public string SystemGroup { get; set; }
        public string DataLogger { get; set; }
        public string TorqueStroke { get; set; }
        public string StrokeLimits { get; set; }
        public string TorqueSetup { get; set; }
        public string Miscellaneous { get; set; }
        public string Identification { get; set; }
        public string MiscellaneousGroup { get; set; }
        public string Valvedata { get; set; }
        public string ActuatorValveData { get; set; }
        public string Actuatordata { get; set; }
        public string Revision { get; set; }
        public string TorqueSensorI24 { get; set; }
        public string Opening { get; set; }
        public string Closing { get; set; }
        public string Motor { get; set; }
        public string Restricted { get; set; }
        /// <summary>
        /// Restricted, Restricted1, Restricted2 and Restricted3 are four separate properties, not
        /// an indexed collection. Code that wants to loop over them must name each one.
        /// </summary>
        public string Restricted1 { get; set; }
        public string Restricted2 { get; set; }
        public string Restricted3 { get; set; }

        public string PICWord { get; set; }

        /// <summary>
        /// DataPoints and the profile properties after it hold text only. Any list of points inside
        /// them is not split or parsed by this class.
        /// </summary>
        public string DataPoints { get; set; }
        public string OpenTorqueProfile { get; set; }
        public string CloseTorqueProfile { get; set; }
        public string ReferenceOpenTorqueProfile { get; set; }
        public string ReferenceCloseTorqueProfile { get; set; }
        public string OpenMaxTorque { get; set; }
        public string CloseMaxTorque { get; set; }

        public string Information { get; set; }

        public string PSTOpenTorque { get; set; }
        public string PSTCloseTorque { get; set; }
        public string FSTOpenTorque { get; set; }
        public string FSTCloseTorque { get; set; }
        public string PSTArchivedOpenTorque { get; set; }
        public string PSTArchivedCloseTorque { get; set; }
        public string FSTArchivedOpenTorque { get; set; }
        public string FSTArchivedCloseTorque { get; set; }
        public string OpenTorqueCurve { get; set; }
        public string CloseTorqueCurve { get; set; }
        public string ReferenceOpenTorqueCurve { get; set; }
        public string ReferenceCloseTorqueCurve { get; set; }
        /// <summary>
        /// Each curve appears as two string halves, Part1 and Part2, for both the current and the
        /// reference curve. This class keeps the halves apart and never joins them, so a reader
        /// needing the whole curve must combine both properties itself.
        /// </summary>
        public string PSTCurvePart1 { get; set; }
        public string PSTCurvePart2 { get; set; }
        public string PSTCurveRefPart1 { get; set; }
        public string PSTCurveRefPart2 { get; set; }
        public string PSTOpenPressureProfile { get; set; }
        public string PSTClosePressureProfile { get; set; }




        public string Monitor { get; set; }
        public string AlertPoint { get; set; }
        public string CurrentValue { get; set; }
        public string ProtocolMode { get; set; }
        public string ActuatorName { get; set; }
        public string TagName { get; set; }
        public string Hardware { get; set; }
        public string Firmware { get; set; }
        public string Software { get; set; }
        public string FactorySettings { get; set; }

        public string ArchivedTorqueLogs { get; set; }
        public string TorqueLogs { get; set; }
        public string DCMlinkRevision { get; set; }


        /// <summary>
        /// The visibility properties are strings rather than booleans, so any text is accepted. A
        /// reader comparing them against a fixed word must also allow for null when a value was
        /// never set.
        /// </summary>
        public string M2CPDataItemsVisibility { get; set; }
        public string MPADataItemsVisibility { get; set; }
        public string XTE3000DataItemsVisibility { get; set; }
        public string RTSDataItemsVisibility { get; set; }
        public string TEC2000DataItemsVisibility { get; set; }
        public string TEC2DataItemsVisibility { get; set; }


        /// <summary>
        /// WidgetVisibility and HeaderTemplate are free text like every other member. No template
        /// expansion or visibility logic happens here.
        /// </summary>
        public string WidgetVisibility { get; set; }
        public string HeaderTemplate { get; set; }


        public string StatusMonitor { get; set; }
        public string DetailedSetup { get; set; }
        public string TorqueProfile { get; set; }
        public string MaxTorqueProfile { get; set; }
        public string PSTFSTTorqueProfile { get; set; }
        public string TorqueCurve { get; set; }
        public string XTERS232TorqueCurve { get; set; }
        public string PSTCurve { get; set; }
        public string EFSCurve { get; set; }
        public string PressureProfile { get; set; }
        public string SelfCalibration { get; set; }
        public string FactorySetting { get; set; }

        /// <summary>
        /// The Graph properties sit alongside same-named data properties, such as TorqueCurve and
        /// TorqueCurveGraph, but they share no storage. Filling one leaves the other null.
        /// </summary>
        public string TrendGraph { get; set; }
        public string TorqueProfileGraph { get; set; }
        public string PSTFSTTorqueProfileGraph { get; set; }
        public string TorqueCurveGraph { get; set; }
        public string XTERS232TorqueCurveGraph { get; set; }
        public string PSTCurveGraph { get; set; }
        public string EFSCurveGraph { get; set; }
        public string PressureProfileGraph { get; set; }
        public string SelfCalibrationGraph { get; set; }
        public string SelfCalibrationPressureProfileGraph { get; set; }
        public string PSTTorqueProfileGraph { get; set; }
        public string FSTTorqueProfileGraph { get; set; }
        public string MaxTorqueProfileGraph { get; set; }


        public string TorqueLogsGraph { get; set; }
        public string ArchivedTorqueLogsGraph { get; set; }
        public string MaxTorqueLogsGraph { get; set; }
        public string PSTFSTTorqueLogsGraph { get; set; }
        public string ArchivedPSTFSTTorqueLogsGraph { get; set; }
        public string TorqueCurveLogsGraph { get; set; }
        public string ReferenceTorqueCurveLogsGraph { get; set; }
        public string PSTCurveLogsGraph { get; set; }
        public string PSTCurveReferenceLogsGraph { get; set; }
        public string PressureProfileLogsGraph { get; set; }
        public string OtherInformation { get; set; }


        public string Logs { get; set; }
        public string GeneralLog { get; set; }
        public string RecentLog { get; set; }
        public string WarningLog { get; set; }
        /// <summary>
        /// Date and Times are separate from GeneratedMonth and Time declared earlier. Setting one
        /// pair does not affect the other.
        /// </summary>
        public string Date { get; set; }
        public string Times { get; set; }
        public string Description { get; set; }


        public string SelfCalibrationOpenPressure { get; set; }
        public string SelfCalibrationClosePressure { get; set; }
        public string SelfCalibrationLogsGraph { get; set; }
        public string FirmwareInformation { get; set; }

        public string Display { get; set; }

        public string Logik { get; set; }
        public string Basis { get; set; }

        public string TEC2000TorqueDataItemsVisibility { get; set; }

        public string TEC2000ArchivedTorqueDataItemsVisibility { get; set; }

        /// <summary>
        /// Each section has its own DeviceTag string, independent of the general DeviceTag
        /// property. A single tag meant for every section must be copied into each one.
        /// </summary>
        public string StatusMonitorDeviceTag { get; set; }
        public string DetailSetupDeviceTag { get; set; }
        public string TorqueProfileDeviceTag { get; set; }
        public string MaxTorqueProfileDeviceTag { get; set; }
        public string PSTFSTTorqueProfileDeviceTag { get; set; }
        public string TorqueCurveDeviceTag { get; set; }
        public string XTERS232TorqueCurveDeviceTag { get; set; }
        public string PSTCurveDeviceTag { get; set; }
        public string PressureProfileDeviceTag { get; set; }
        public string SelfCalibrationDeviceTag { get; set; }
        public string FactorySettingDeviceTag { get; set; }
        public string DiscreteInputOutput { get; set; }
        public string RelaysInputOutput { get; set; }
        public string Overrides { get; set; }
        public string ESDInhibitsInputOutput { get; set; }
        public string AnalogInputIO { get; set; }
        public string AnalogOutputIO { get; set; }
        public string ESDParameterInputOutput { get; set; }
        public string Log { get; set; }

        public string LimitSwitchB { get; set; }
        public string LimitSwitchA { get; set; }
        public string Modulation { get; set; }
        public string Bluetooth { get; set; }

        public string ArchivedTorqueLogGraph { get; set; }

        public string SOVParameter { get; set; }

        public string EHODataItemsVisibility { get; set; }

        /// <summary>
        /// The Dataset properties are single strings. Any list or structure inside them is opaque
        /// to this class.
        /// </summary>
        public string StatusMonitorDataset { get; set; }
        public string FactoryDataset { get; set; }
        public string DetailSetupDataset { get; set; }
        public string TorqueDataset { get; set; }

        /// <summary>
        /// The NoteText properties give each section its own note text. All of them are separate
        /// from the general Notes property.
        /// </summary>
        public string StatusMonitorNoteText { get; set; }
        public string DetailSetupNoteText { get; set; }
        public string TorqueProfileNoteText { get; set; }
        public string PSTFSTTorqueProfileNoteText { get; set; }
        public string TorqueCurveNoteText { get; set; }
        public string PSTCurveNoteText { get; set; }
        public string EFSCurveNoteText { get; set; }
        public string MaxTorqueProfileNoteText { get; set; }
        public string PressureProfileNoteText { get; set; }
        public string SelfCalibrationNoteText { get; set; }
        public string FactorySettingsNoteText { get; set; }

        public string Parameter { get; set; }
        public string FailedAlarms { get; set; }
        public string MaintenanceAlarms { get; set; }
        public string OffSpecAlarms { get; set; }
        public string FunctionCheckAlarms { get; set; }
       
        public string OpenTorqueLogs { get; set; }
        public string CloseTorqueLogs { get; set; }
        public string ValveTorque { get; set; }

        public string OpenPressureLogs { get; set; }
        public string ClosePressureLogs { get; set; }
        public string ValvePressure { get; set; }
        public string SelfCalibrationParameter { get; set; }
        public string PresetLimit { get; set; }
        public string M2CPTorqueProfileVisibility { get; set; }
        public string M2CPMaxTorqueProfileVisibility { get; set; }
        public string M2CPPSTFSTTorqueProfileVisibility { get; set; }
        public string EHOPressureProfileVisibility { get; set; }
        public string EHOSelfCalibrationVisibility { get; set; }
        public string XTE3000TorqueProfileVisibility { get; set; }
        public string XTE3000TorqueCurveVisibility { get; set; }
        public string XTE3000PSTCurveVisibility { get; set; }
        public string XTE3000EFSCurveVisibility { get; set; }
        public string XTERS232TorqueCurveVisibility { get; set; }

        /// <summary>
        /// IOPosition and the properties after it are more independent strings. Adding a new field
        /// here means only adding another auto-property, since nothing in this class enumerates or
        /// validates its members.
        /// </summary>
        public string IOPosition { get; set; }
        public string PVSTStatus { get; set; }

        public string BackupStatus { get; set; }
        public string CurvePart1 { get; set; }
        public string CurvePart2 { get; set; }
        public string ReferenceCurvePart1 { get; set; }
        public string ReferenceCurvePart2 { get; set; }
        public string ElapsedTime { get; set; }
        public string OptionalFunctionalities { get; set; }
        public string InterfaceStatus { get; set; }
        public string TorqueSensorF01 { get; set; }
        public string EFS { get; set; }
    }
}
