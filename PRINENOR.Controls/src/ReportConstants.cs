/*
 * Holds compile-time string constants and nothing else, so there is no shared state, no method and
 * no order of calls to respect. Most values repeat their identifier letter for letter, which keeps
 * one spelling of each string in one place. A few values differ from their names: display text
 * with spaces, file-dialog filter descriptions, relative template paths with escaped backslashes,
 * and composite format strings with a {0} placeholder. Because every member is const, its value is
 * copied into each referencing assembly at compile time, so a changed value reaches another
 * assembly only after that assembly is rebuilt.
 */
using System;

namespace PRINENOR.Controls
{
    /// <summary>
    /// A static class cannot be instantiated or inherited, and const members are implicitly static,
    /// so each one is reached as ReportConstants.Name. Each can also be used where C# requires a
    /// constant expression, such as a switch case label or an attribute argument.
    /// </summary>
    public static class ReportConstants
    {
        /// <summary>
        /// The value spells DataSet with a capital S while the identifier spells Dataset, so an
        /// ordinal comparison must use DCMlinkDataSetReport; text typed to match the identifier
        /// would not be equal. DataSetList and DatasetID further down mix the two casings in the
        /// same way.
        /// </summary>
        public const string DCMlinkDatasetReport = "DCMlinkDataSetReport";
        public const string Time = "Time";
        /// <summary>
        /// Declaring a constant named DateTime hides the System.DateTime type for simple-name
        /// lookup anywhere inside this class, so code added here that needs the type must write
        /// global::System.DateTime.
        /// </summary>
        public const string DateTime = "DateTime";
        public const string GeneratedMonth = "GeneratedMonth";
        public const string DCMlinkRevision = "DCMlinkRevision";
        public const string ReportGenerated = "ReportGenerated";
        public const string Site = "Site";
        public const string Company = "Company";
        public const string CustomerName = "CustomerName";
        public const string UserId = "UserId";
        public const string MainHeader = "MainHeader";
        public const string DirectoryPath = "DirectoryPath";
        public const string CopyRights = "CopyRights";
        public const string FilterBy = "FilterBy";
        public const string SortBy = "SortBy";
        /// <summary>
        /// Unlike its neighbours the value contains a period, giving DCMlink.dlg. It therefore
        /// differs from nameof(DCMlinkdlg), which yields the identifier text DCMlinkdlg.
        /// </summary>
        public const string DCMlinkdlg = "DCMlink.dlg";
        public const string DCMlinkSoftware = "DCMlinkSoftware";
        public const string CompanyName = "CompanyName";
        public const string UserName = "UserName";
        public const string Tag = "Tag";
        public const string HARTTag = "HARTTag";
        public const string FFTag = "FFTag";
        public const string Group1 = "Group1";
        public const string ActuatorModel = "ActuatorModel";
        public const string ActuatorType = "ActuatorType";
        public const string ActuatorSerialNumber = "ActuatorSerialNumber";
        public const string FirmwareRevision = "FirmwareRevision";
        public const string HARTUniversalRevision = "HARTUniversalRevision";
        /// <summary>
        /// The value is only the description half of a file-dialog filter and contains no |
        /// separator. Assigned alone to a FileDialog.Filter property, it would make the setter
        /// throw ArgumentException. Appending the pattern gives a valid filter: PDFDocument +
        /// "|*.pdf" yields PDF Document (*.pdf)|*.pdf.
        /// </summary>
        public const string PDFDocument = "PDF Document (*.pdf)";
        /// <summary>
        /// Starts and ends with an escaped backslash and contains a space, so it fits between a
        /// base folder that has no trailing separator and a file name. "App" +
        /// ReportImagesDirectory + "logo.png" gives App\Report Images\logo.png. On Windows a
        /// leading backslash makes a path rooted, so passing this value to Path.Combine as a later
        /// argument discards the folders before it.
        /// </summary>
        public const string ReportImagesDirectory = "\\Report Images\\";
        /// <summary>
        /// The description lists two patterns separated by a semicolon. As with PDFDocument, a |
        /// and the patterns must follow before it can serve as a filter, for example WordDocument +
        /// "|*.doc;*.docx".
        /// </summary>
        public const string WordDocument = "Word Document (*.doc;*.docx)";
        public const string FactorySettings = "FactorySettings";
        public const string Hardware = "Hardware";
        public const string Software = "Software";
        public const string Firmware = "Firmware";

        /// <summary>
        /// Valvedata and ValveData below differ only in the case of the letter D. C# identifiers
        /// are case-sensitive, so both compile, and their values stay distinct under ordinal
        /// comparison but collide as keys of a dictionary built with
        /// StringComparer.OrdinalIgnoreCase. Actuatordata follows the same lower-case spelling.
        /// </summary>
        public const string Valvedata = "Valvedata";
        public const string ActuatorValveData = "ActuatorValveData";
        public const string Actuatordata = "Actuatordata";
        public const string ValveData = "ValveData";
        public const string Revision = "Revision";
        public const string TorqueSensorI24 = "TorqueSensorI24";
        public const string Opening = "Opening";
        public const string Closing = "Closing";
        /// <summary>
        /// The F01 torque sensor has separate Opening and Closing keys, while TorqueSensorI24 has a
        /// single key. The bare TorqueSensorF01 declared much later is a third, distinct value, and
        /// the plain Opening and Closing keys above are separate from all of these.
        /// </summary>
        public const string TorqueSensorF01Opening = "TorqueSensorF01Opening";
        public const string TorqueSensorF01Closing = "TorqueSensorF01Closing";
        public const string Control = "Control";
        public const string PowerParameter = "PowerParameter";
        public const string MotorAndPowerSupply = "MotorAndPowerSupply";
        public const string Motor = "Motor";
        public const string Power = "Power";
        public const string Restricted = "Restricted";
        /// <summary>
        /// Restricted and its three numbered forms are four distinct strings. Concatenating
        /// Restricted with the number 1 yields exactly the text of Restricted1, because the digit
        /// is simply the last character of the value.
        /// </summary>
        public const string Restricted1 = "Restricted1";
        public const string Restricted2 = "Restricted2";
        public const string Restricted3 = "Restricted3";
        public const string CurrentState = "CurrentState";
        public const string AssociatedMenu = "AssociatedMenu";
        public const string PICWord = "PICWord";
        public const string PICWordsGroup = "PICWordsGroup";
        public const string Relays = "Relays";
        public const string Contact = "Contact";
        public const string Speed = "Speed";
        public const string ESDParameter = "ESDParameter";
        public const string Network = "Network";
        public const string TorqueLogs = "TorqueLogs";
        public const string ArchivedTorqueLogs = "ArchivedTorqueLogs";
        /// <summary>
        /// Open, Close and their Reference forms make four profile keys. Each has a TableLayout key
        /// just below, formed by appending TableLayout to the profile name, as in
        /// OpenTorqueProfileTableLayout.
        /// </summary>
        public const string OpenTorqueProfile = "OpenTorqueProfile";
        public const string ReferenceOpenTorqueProfile = "ReferenceOpenTorqueProfile";
        public const string CloseTorqueProfile = "CloseTorqueProfile";
        public const string ReferenceCloseTorqueProfile = "ReferenceCloseTorqueProfile";
        public const string OpenTorqueProfileTableLayout = "OpenTorqueProfileTableLayout";
        public const string CloseTorqueProfileTableLayout = "CloseTorqueProfileTableLayout";
        public const string ReferenceOpenTorqueProfileTableLayout = "ReferenceOpenTorqueProfileTableLayout";
        public const string ReferenceCloseTorqueProfileTableLayout = "ReferenceCloseTorqueProfileTableLayout";
        /// <summary>
        /// The PST and FST prefixes go in front of the whole log name, giving PSTArchivedTorqueLogs
        /// rather than ArchivedPSTTorqueLogs. The logs-graph keys further down use the other order.
        /// </summary>
        public const string PSTTorqueLogs = "PSTTorqueLogs";
        public const string PSTArchivedTorqueLogs = "PSTArchivedTorqueLogs";
        public const string FSTTorqueLogs = "FSTTorqueLogs";
        public const string FSTArchivedTorqueLogs = "FSTArchivedTorqueLogs";
        public const string Notes = "Notes";
        public const string NotesText = "NotesText";
        public const string DeviceTag = "DeviceTag";
        public const string InputOutputs = "InputOutputs";
        public const string Function = "Function";
        public const string State = "State";
                
        public const string Settings = "Settings";
        public const string AnalogInput = "AnalogInput";
        public const string AnalogOutput = "AnalogOutput";
        public const string LostAnalog = "LostAnalog";
        public const string CloseSpeedControl = "CloseSpeedControl";
        public const string COM1 = "COM1";
        public const string ESDOverride = "ESDOverride";
        public const string ESDInhibits = "ESDInhibits";
        public const string COM2 = "COM2";
        /// <summary>
        /// ESDInhibits appears in four separate values in this class: plain, with the DS suffix,
        /// with an IO prefix (IOESDInhibits) and with an InputOutput suffix. Each one must be
        /// matched on its own.
        /// </summary>
        public const string ESDInhibitsDS = "ESDInhibitsDS";
        public const string DiscreteOutput = "DiscreteOutput";
        public const string DiscreteInput = "DiscreteInput";
        public const string AlarmLog = "AlarmLog";
        public const string XTEAlarmLog = "XTEAlarmLog";
        public const string OperationalLog = "OperationalLog";
        public const string Device = "Device";
        /// <summary>
        /// DeviceTabLayout uses Tab, not Table like the TableLayout keys elsewhere. The Hart
        /// variant spells Hart in mixed case, as HartInterfaceStatus does, while HARTTag and
        /// HARTBus use capitals; ordinal comparisons treat these spellings as different.
        /// </summary>
        public const string DeviceTabLayout = "DeviceTabLayout";
        public const string DeviceTabLayoutHart = "DeviceTabLayoutHart";
        /// <summary>
        /// Menu_ keys put an underscore after the prefix. Menu_FirmwareDetails matches by spelling
        /// the FirmwareDetails key, which is declared much further down.
        /// </summary>
        public const string Menu_FirmwareDetails = "Menu_FirmwareDetails";
        public const string FirmwareInformation = "FirmwareInformation";
        public const string Display = "Display";        
        public const string Logik = "Logik";        
        public const string Basis = "Basis";  
        public const string Logs = "Logs";
        public const string GeneralLog = "GeneralLog";
        public const string RecentLog = "RecentLog";
        public const string WarningLog = "WarningLog";
        public const string Date = "Date";
        /// <summary>
        /// Times, plural, is a different value from the Time key at the top of the class. In the
        /// same way, Date here is separate from DateTime.
        /// </summary>
        public const string Times = "Times";
        public const string Description = "Description";
        public const string OtherInformationLayout = "OtherInformationLayout";
        public const string OtherInformationLayoutModbus = "OtherInformationLayoutModbus";
        public const string AntiWaterHammer = "AntiWaterHammer";
        public const string OpenSpeedControl = "OpenSpeedControl";
        public const string InputOutput = "InputOutput";
        public const string BinaryInput = "BinaryInput";
        public const string BinaryOutput = "BinaryOutput";
        /// <summary>
        /// This is the plural of DiscreteInput, and the two differ by one trailing letter. A
        /// StartsWith test on DiscreteInput therefore matches both, while an equality test matches
        /// only one.
        /// </summary>
        public const string DiscreteInputs = "DiscreteInputs";

        public const string Monitor = "Monitor";
        public const string MonitorExpander = "MonitorExpander";
        public const string CurrentUserLevel = "CurrentUserLevel";
        public const string ActuatorStatus = "ActuatorStatus";        
        public const string RTSActuatorStatus = "RTSActuatorStatus";
        public const string PVSTStatus = "PVSTStatus";
        public const string BackupStatus = "BackupStatus";
        public const string Alarms = "Alarms";
        /// <summary>
        /// Each of the four alarm category keys ends with the text of Alarms, so an EndsWith test
        /// on Alarms matches all five of these values.
        /// </summary>
        public const string FailedAlarms = "FailedAlarms";
        public const string MaintenanceAlarms = "MaintenanceAlarms";
        public const string OffSpecAlarms = "OffSpecAlarms";
        public const string FunctionCheckAlarms = "FunctionCheckAlarms";
        public const string AlertPoint = "AlertPoint";
        public const string Parameter = "Parameter";
        public const string Value = "Value";
        public const string Source = "Source";
        public const string Status = "Status";
        /// <summary>
        /// Enabled here and Enable further down differ by the final d and are separate values.
        /// </summary>
        public const string Enabled = "Enabled";
        public const string Events = "Events";

        public const string StandardBinaryInputs = "StandardBinaryInputs";
        public const string ExtendedBinaryInputs = "ExtendedBinaryInputs";
        public const string VirtualBinaryInputs = "VirtualBinaryInputs";
        public const string StandardBinaryOutputs = "StandardBinaryOutputs";
        public const string RelayOutputs = "RelayOutputs";
        public const string AnalogInputs = "AnalogInputs";
        public const string AnalogOutputs = "AnalogOutputs";

        public const string Menu_StandardBinaryInputs = "Menu_StandardBinaryInputs";
        public const string Menu_ExtendedBinaryInputs = "Menu_ExtendedBinaryInputs";
        public const string Menu_VirtualBinaryInputs = "Menu_VirtualBinaryInputs";
        public const string Menu_StandardBinaryOutputs = "Menu_StandardBinaryOutputs";
        public const string Menu_RelayOutputs = "Menu_RelayOutputs";
        public const string Menu_AnalogInputs = "Menu_AnalogInputs";       
        public const string Menu_AnalogOutputs = "Menu_AnalogOutputs";        
        public const string Menu_DiscreteOutput = "Menu_DiscreteOutput";
        public const string Menu_DiscreteInput = "Menu_DiscreteInput";

        public const string Configuration = "Configuration";
        public const string Warnings = "Warnings";
        public const string RTSWarnings = "RTSWarnings";
        public const string OptionalFeatures = "OptionalFeatures";
        public const string OptionMask = "OptionMask";
        public const string FirmwareTable = "FirmwareTable";
        public const string FactoryFirmwareTable = "FactoryFirmwareTable";
        /// <summary>
        /// FilterItems and SortedItems are separate from FilterBy and SortBy near the top. Filter
        /// is used without a past-tense ending while Sorted has one, so neither pair can be derived
        /// from the other.
        /// </summary>
        public const string FilterItems = "FilterItems";
        public const string SortedItems = "SortedItems";
        public const string None = "None";
        public const string NetworkAdress = "NetworkAdress";
        /// <summary>
        /// The value is lower-case and wrapped in parentheses, (all). An ordinal comparison against
        /// the identifier text All does not match it.
        /// </summary>
        public const string All = "(all)";       
        public const string Analog = "Analog";       
        public const string CurrentValue = "CurrentValue";     
       
        /// <summary>
        /// ReportPath is a bare key with no separators, unlike the template paths that follow it.
        /// </summary>
        public const string ReportPath = "ReportPath";
        /// <summary>
        /// Each \\ in the literal is one backslash at run time, giving
        /// \ReportTemplates\TagManagement\TagReport.rdlc. Because of the leading backslash, the
        /// value is joined to a base folder by concatenation and not as a later Path.Combine
        /// argument.
        /// </summary>
        public const string TagReportPath = "\\ReportTemplates\\TagManagement\\TagReport.rdlc";
        /// <summary>
        /// Sits in the same TagManagement folder as the .rdlc report definition. Its file name is
        /// the report's base name plus Template, with a .txt extension.
        /// </summary>
        public const string TagReportTemplate = "\\ReportTemplates\\TagManagement\\TagReportTemplate.txt";
        /// <summary>
        /// In the AuditLog pair the template file is AuditLogTemplate.txt, not
        /// AuditLogReportTemplate.txt. The file name of AuditLogReportTemplate therefore cannot be
        /// derived from the constant's own name.
        /// </summary>
        public const string AuditLogReportPath = "\\ReportTemplates\\AuditLog\\AuditLogReport.rdlc";
        public const string AuditLogReportTemplate = "\\ReportTemplates\\AuditLog\\AuditLogTemplate.txt";

        /// <summary>
        /// These keys share the DataItemsVisibility suffix after a prefix.
        /// TEC2000TorqueDataItemsVisibility, TEC2000ArchivedTorqueDataItemsVisibility and
        /// EHODataItemsVisibility further down follow the same pattern. TEC2 is a leading part of
        /// TEC2000, so a StartsWith test on TEC2 matches both the TEC2 and the TEC2000 keys.
        /// </summary>
        public const string M2CPDataItemsVisibility = "M2CPDataItemsVisibility";
        public const string MPADataItemsVisibility = "MPADataItemsVisibility";
        public const string XTE3000DataItemsVisibility = "XTE3000DataItemsVisibility";
        public const string RTSDataItemsVisibility = "RTSDataItemsVisibility";
        public const string TEC2000DataItemsVisibility = "TEC2000DataItemsVisibility";
        public const string TEC2DataItemsVisibility = "TEC2DataItemsVisibility";

        public const string ShowHide = "ShowHide";       
        public const string Inactive = "Inactive";      
        public const string Log = "Log";
        public const string Archive = "Archive";

        public const string HeaderTemplate = "HeaderTemplate"; 
        
        /// <summary>
        /// The section key here is DetailedSetup, but the DeviceTag, Dataset and NoteText keys
        /// below shorten it to DetailSetup. Joining DetailedSetup with those suffixes gives text
        /// that no constant in this class holds.
        /// </summary>
        public const string StatusMonitor = "StatusMonitor"; 
        public const string DetailedSetup = "DetailedSetup";
        public const string EFSParameterDS = "EFSParameterDS";
        public const string EFSParameterFS= "EFSParameterFS";

        public const string Bytes = "Bytes";       
        public const string Bits = "Bits";
        public const string Words = "Words";

        /// <summary>
        /// These are section names. Most of them reappear with Graph, GraphLayout, DeviceTag,
        /// Dataset or NoteText appended in the blocks below, but not every section has every
        /// suffix.
        /// </summary>
        public const string TorqueProfile = "TorqueProfile";         
        public const string MaxTorqueProfile = "MaxTorqueProfile";         
        public const string PSTFSTTorqueProfile = "PSTFSTTorqueProfile";      
        public const string TorqueCurve = "TorqueCurve";      
        public const string XTERS232TorqueCurve = "XTERS232TorqueCurve";
        public const string PSTCurve = "PSTCurve";      
        public const string EFSCurve = "EFSCurve";
        public const string PressureProfile = "PressureProfile";  
        public const string SelfCalibration = "SelfCalibration";
        public const string SelfCalibrationOpenPressure = "SelfCalibrationOpenPressure";
        public const string SelfCalibrationClosePressure = "SelfCalibrationClosePressure";
        public const string SelfCalibrationLogsGraph = "SelfCalibrationLogsGraph";
        /// <summary>
        /// FactorySetting, singular, is distinct from FactorySettings near the top. The DeviceTag
        /// key for it keeps the full name, FactorySettingDeviceTag, while its Dataset key is
        /// shortened to FactoryDataset.
        /// </summary>
        public const string FactorySetting = "FactorySetting";

        /// <summary>
        /// These keys append Graph to the section names TorqueProfile through PressureProfile and
        /// to SelfCalibration. SelfCalibrationPressureProfileGraph and TrendGraph have no matching
        /// key in the section block above, and Trend itself is declared right after its graph key.
        /// </summary>
        public const string TorqueProfileGraph = "TorqueProfileGraph";         
        public const string MaxTorqueProfileGraph = "MaxTorqueProfileGraph";         
        public const string PSTFSTTorqueProfileGraph = "PSTFSTTorqueProfileGraph";      
        public const string TorqueCurveGraph = "TorqueCurveGraph";      
        public const string XTERS232TorqueCurveGraph = "XTERS232TorqueCurveGraph";
        public const string PSTCurveGraph = "PSTCurveGraph";      
        public const string EFSCurveGraph = "EFSCurveGraph";      
        public const string PressureProfileGraph = "PressureProfileGraph";      
        public const string SelfCalibrationGraph = "SelfCalibrationGraph";
        public const string SelfCalibrationPressureProfileGraph = "SelfCalibrationPressureProfileGraph";
        public const string TrendGraph = "TrendGraph";
        public const string Trend = "Trend";
       
        /// <summary>
        /// These keys use LogsGraph rather than Graph alone, so TorqueProfileGraph and
        /// TorqueLogsGraph are separate values.
        /// </summary>
        public const string TorqueLogsGraph = "TorqueLogsGraph";       
        public const string ArchivedTorqueLogsGraph = "ArchivedTorqueLogsGraph";       
        public const string OpenMaxTorque = "OpenMaxTorque";
        public const string CloseMaxTorque = "CloseMaxTorque";
        /// <summary>
        /// The DataPointsTableLayout keys put the direction after a prefix, as in
        /// MaxOpenTorqueProfileDataPointsTableLayout. The earlier TableLayout keys put Open first,
        /// as in OpenTorqueProfileTableLayout.
        /// </summary>
        public const string MaxOpenTorqueProfileDataPointsTableLayout = "MaxOpenTorqueProfileDataPointsTableLayout";
        public const string MaxCloseTorqueProfileDataPointsTableLayout = "MaxCloseTorqueProfileDataPointsTableLayout";
        public const string MaxTorqueLogsGraph = "MaxTorqueLogsGraph";
        public const string PSTOpenTorque = "PSTOpenTorque";
        public const string PSTOpenTorqueProfileDataPointsTableLayout = "PSTOpenTorqueProfileDataPointsTableLayout";
        public const string PSTCloseTorqueProfileDataPointsTableLayout = "PSTCloseTorqueProfileDataPointsTableLayout";
        public const string PSTCloseTorque = "PSTCloseTorque";
        public const string FSTOpenTorqueProfileDataPointsTableLayout = "FSTOpenTorqueProfileDataPointsTableLayout";
        public const string FSTCloseTorqueProfileDataPointsTableLayout = "FSTCloseTorqueProfileDataPointsTableLayout";
        /// <summary>
        /// The word order of the archived keys varies. PSTArchivedOpenTorque puts Archived before
        /// Open, while PSTOpenArchivedTorqueProfileDataPointsTableLayout puts it after. The FST
        /// keys use the same two orders.
        /// </summary>
        public const string PSTArchivedOpenTorque = "PSTArchivedOpenTorque";
        public const string PSTArchivedCloseTorque = "PSTArchivedCloseTorque";
        public const string PSTOpenArchivedTorqueProfileDataPointsTableLayout = "PSTOpenArchivedTorqueProfileDataPointsTableLayout";
        public const string PSTCloseArchivedTorqueProfileDataPointsTableLayout = "PSTCloseArchivedTorqueProfileDataPointsTableLayout";
        public const string FSTOpenArchivedTorqueProfileDataPointsTableLayout = "FSTOpenArchivedTorqueProfileDataPointsTableLayout";
        public const string FSTCloseArchivedTorqueProfileDataPointsTableLayout = "FSTCloseArchivedTorqueProfileDataPointsTableLayout";
        public const string FSTOpenTorque = "FSTOpenTorque";
        public const string FSTCloseTorque = "FSTCloseTorque";
        public const string FSTArchivedOpenTorque = "FSTArchivedOpenTorque";
        public const string FSTArchivedCloseTorque = "FSTArchivedCloseTorque";
        /// <summary>
        /// In the archived logs-graph key, Archived comes before PSTFST. This is the reverse of
        /// PSTArchivedTorqueLogs, where PST leads.
        /// </summary>
        public const string PSTFSTTorqueLogsGraph = "PSTFSTTorqueLogsGraph";
        public const string ArchivedPSTFSTTorqueLogsGraph = "ArchivedPSTFSTTorqueLogsGraph";
        public const string PSTTorqueProfileInformationTableLayout = "PSTTorqueProfileInformationTableLayout";
        public const string FSTTorqueProfileInformationTableLayout = "FSTTorqueProfileInformationTableLayout";
        /// <summary>
        /// Open, Close and their Reference forms make four curve keys, mirroring the four torque
        /// profile keys declared earlier.
        /// </summary>
        public const string OpenTorqueCurve = "OpenTorqueCurve";
        public const string ReferenceOpenTorqueCurve = "ReferenceOpenTorqueCurve";
        public const string CloseTorqueCurve = "CloseTorqueCurve";
        public const string ReferenceCloseTorqueCurve = "ReferenceCloseTorqueCurve";        
        public const string TorqueCurveLogsGraph = "TorqueCurveLogsGraph";      
        public const string ReferenceTorqueCurveLogsGraph = "ReferenceTorqueCurveLogsGraph";      
        /// <summary>
        /// These four keys end in DataPointsLayout without Table, unlike the DataPointsTableLayout
        /// keys around them.
        /// </summary>
        public const string OpenTorqueCurveDataPointsLayout = "OpenTorqueCurveDataPointsLayout";
        public const string CloseTorqueCurveDataPointsLayout = "CloseTorqueCurveDataPointsLayout";
        public const string ReferenceOpenTorqueCurveDataPointsLayout = "ReferenceOpenTorqueCurveDataPointsLayout";
        public const string ReferenceCloseTorqueCurveDataPointsLayout = "ReferenceCloseTorqueCurveDataPointsLayout";
        /// <summary>
        /// The Information keys place Open or Close after Torque, so
        /// TorqueOpenCurveInformationTableLayout and the curve key OpenTorqueCurve do not share a
        /// leading text.
        /// </summary>
        public const string TorqueOpenCurveInformationTableLayout = "TorqueOpenCurveInformationTableLayout";
        public const string TorqueCloseCurveInformationTableLayout = "TorqueCloseCurveInformationTableLayout";
        public const string TorqueOpenCurveReferenceInformationTableLayout = "TorqueOpenCurveReferenceInformationTableLayout";
        public const string TorqueCloseCurveReferenceInformationTableLayout = "TorqueCloseCurveReferenceInformationTableLayout";               
        public const string XTERS232TorqueCurveDataPointsTableLayout = "XTERS232TorqueCurveDataPointsTableLayout";
        public const string ReferenceTorqueCurveDataPointsTableLayout = "ReferenceTorqueCurveDataPointsTableLayout";
        public const string XTERS232TorqueCurveInformationTableLayout = "XTERS232TorqueCurveInformationTableLayout";
        public const string TorqueCurveReferenceInformationTableLayout = "TorqueCurveReferenceInformationTableLayout";               
        /// <summary>
        /// Reference sits in three positions among the XTERS232 keys. It comes right after the
        /// prefix in XTERS232ReferenceTorqueCurve keys and before the prefix in
        /// ReferenceXTERS232TorqueCurvePresetLimitLayout. For the general forms it leads, as in
        /// ReferenceTorqueCurveDataPointsTableLayout, where XTERS232 does not appear at all.
        /// </summary>
        public const string XTERS232TorqueCurvePresetLimitLayout = "XTERS232TorqueCurvePresetLimitLayout";               
        public const string ReferenceXTERS232TorqueCurvePresetLimitLayout = "ReferenceXTERS232TorqueCurvePresetLimitLayout";               
        public const string XTERS232TorqueCurveCloseDataPointsTableLayout = "XTERS232TorqueCurveCloseDataPointsTableLayout";
        public const string XTERS232TorqueCurveOpenDataPointsTableLayout = "XTERS232TorqueCurveOpenDataPointsTableLayout";
        public const string XTERS232ReferenceTorqueCurveCloseDataPointsTableLayout = "XTERS232ReferenceTorqueCurveCloseDataPointsTableLayout";
        public const string XTERS232ReferenceTorqueCurveOpenDataPointsTableLayout = "XTERS232ReferenceTorqueCurveOpenDataPointsTableLayout";
        public const string XTERS232ReferenceTorqueCurveOpenInformationTableLayout = "XTERS232ReferenceTorqueCurveOpenInformationTableLayout";
        public const string XTERS232ReferenceTorqueCurveCloseInformationTableLayout = "XTERS232ReferenceTorqueCurveCloseInformationTableLayout";
        public const string XTERS232TorqueCurveOpenInformationTableLayout = "XTERS232TorqueCurveOpenInformationTableLayout";
        public const string XTERS232TorqueCurveCloseInformationTableLayout = "XTERS232TorqueCurveCloseInformationTableLayout";  

        /// <summary>
        /// PST curves come in Part1 and Part2, each with a Ref form. The EFS block below repeats
        /// every one of these twelve names with EFS in place of PST.
        /// </summary>
        public const string PSTCurvePart1 = "PSTCurvePart1";
        public const string PSTCurveRefPart1 = "PSTCurveRefPart1";
        public const string PSTCurvePart2 = "PSTCurvePart2";        
        public const string PSTCurveRefPart2 = "PSTCurveRefPart2";        
        public const string PSTCurveLogsGraph = "PSTCurveLogsGraph";
        public const string PSTCurveReferenceLogsGraph = "PSTCurveReferenceLogsGraph";
        public const string PSTCurvePart1DataPointsTableLayout = "PSTCurvePart1DataPointsTableLayout";
        public const string PSTCurvePart2DataPointsTableLayout = "PSTCurvePart2DataPointsTableLayout";
        public const string PSTCurveRefPart1DataPointsTableLayout = "PSTCurveRefPart1DataPointsTableLayout";
        public const string PSTCurveRefPart2DataPointsTableLayout = "PSTCurveRefPart2DataPointsTableLayout";
        public const string PSTCurveInformationTableLayout = "PSTCurveInformationTableLayout";
        public const string PSTCurveReferenceInformationTableLayout = "PSTCurveReferenceInformationTableLayout";

        /// <summary>
        /// The EFS block begins with its own DeviceTag key, while the DeviceTag keys of the other
        /// sections are grouped together further down.
        /// </summary>
        public const string EFSCurveDeviceTag = "EFSCurveDeviceTag";
        public const string EFSCurvePart1 = "EFSCurvePart1";
        public const string EFSCurveRefPart1 = "EFSCurveRefPart1";
        public const string EFSCurvePart2 = "EFSCurvePart2";
        public const string EFSCurveRefPart2 = "EFSCurveRefPart2";
        public const string EFSCurveLogsGraph = "EFSCurveLogsGraph";
        public const string EFSCurveReferenceLogsGraph = "EFSCurveReferenceLogsGraph";
        public const string EFSCurvePart1DataPointsTableLayout = "EFSCurvePart1DataPointsTableLayout";
        public const string EFSCurvePart2DataPointsTableLayout = "EFSCurvePart2DataPointsTableLayout";
        public const string EFSCurveRefPart1DataPointsTableLayout = "EFSCurveRefPart1DataPointsTableLayout";
        public const string EFSCurveRefPart2DataPointsTableLayout = "EFSCurveRefPart2DataPointsTableLayout";
        public const string EFSCurveInformationTableLayout = "EFSCurveInformationTableLayout";
        public const string EFSCurveReferenceInformationTableLayout = "EFSCurveReferenceInformationTableLayout";

        /// <summary>
        /// The close counterpart of this key carries an extra leading EHO, so it cannot be formed
        /// by swapping Open for Close. The two DataPointsTableLayout keys below do pair by a simple
        /// swap.
        /// </summary>
        public const string PSTOpenPressureProfile = "PSTOpenPressureProfile";
        public const string EHOPSTClosePressureProfile = "EHOPSTClosePressureProfile";
        public const string PSTOpenPressureProfileDataPointsTableLayout = "PSTOpenPressureProfileDataPointsTableLayout";
        public const string PSTClosePressureProfileDataPointsTableLayout = "PSTClosePressureProfileDataPointsTableLayout";
        public const string PSTPressureProfileInformationTableLayout = "PSTPressureProfileInformationTableLayout";
        public const string Information = "Information";
        public const string PressureProfileLogsGraph = "PressureProfileLogsGraph";
        public const string Profile = "Profile";
        
        public const string DataPoints = "DataPoints";
        public const string SelfCalibrationParameter = "SelfCalibrationParameter";
        public const string SelfCalibrationOpenPressureProfileDataPointsTableLayout = "SelfCalibrationOpenPressureProfileDataPointsTableLayout";
        public const string SelfCalibrationClosePressureProfileDataPointsTableLayout = "SelfCalibrationClosePressureProfileDataPointsTableLayout";

        /// <summary>
        /// This composite format string takes one argument. string.Format(CurrentDataSetReportPath,
        /// 3) yields \ReportTemplates\MainReport\Report_3.rdlc, while calling string.Format with no
        /// argument throws FormatException. The formatted result still needs a base folder joined
        /// by concatenation because of its leading backslash.
        /// </summary>
        public const string CurrentDataSetReportPath = "\\ReportTemplates\\MainReport\\Report_{0}.rdlc";
        /// <summary>
        /// Same folder and placeholder as the report path. With argument 3 it gives
        /// \ReportTemplates\MainReport\ReportTemplate_3.txt.
        /// </summary>
        public const string CurrentDataSetTemplate = "\\ReportTemplates\\MainReport\\ReportTemplate_{0}.txt";
        /// <summary>
        /// These are the file-name-only forms of the two paths above. Formatted with the same
        /// argument, each equals the last segment of the matching formatted path, for example
        /// Report_3.rdlc, so the four strings must be changed together.
        /// </summary>
        public const string CurrentDataSetReportFileName = "Report_{0}.rdlc";
        public const string CurrentDataSetTemplateFileName = "ReportTemplate_{0}.txt";

        public const string TEC2000TorqueDataItemsVisibility = "TEC2000TorqueDataItemsVisibility";
        public const string TEC2000ArchivedTorqueDataItemsVisibility = "TEC2000ArchivedTorqueDataItemsVisibility";

        public const string TagName = "TagName";
        public const string ActuatorName = "ActuatorName";
        public const string ProtocolMode = "ProtocolMode";

        /// <summary>
        /// There is one DeviceTag key per section. DetailSetupDeviceTag uses the shortened section
        /// name, and the PST curve key here has an EFS counterpart that sits in the EFS block
        /// instead.
        /// </summary>
        public const string StatusMonitorDeviceTag = "StatusMonitorDeviceTag";
        public const string DetailSetupDeviceTag = "DetailSetupDeviceTag";
        public const string FactorySettingDeviceTag = "FactorySettingDeviceTag";
        public const string TorqueProfileDeviceTag = "TorqueProfileDeviceTag";
        public const string MaxTorqueProfileDeviceTag = "MaxTorqueProfileDeviceTag";
        public const string PSTFSTTorqueProfileDeviceTag = "PSTFSTTorqueProfileDeviceTag";
        public const string TorqueCurveDeviceTag = "TorqueCurveDeviceTag";
        public const string XTERS232TorqueCurveDeviceTag = "XTERS232TorqueCurveDeviceTag";
        public const string PSTCurveDeviceTag = "PSTCurveDeviceTag";
        public const string PressureProfileDeviceTag = "PressureProfileDeviceTag";
        public const string SelfCalibrationDeviceTag = "SelfCalibrationDeviceTag";
                
        /// <summary>
        /// GraphLayout is the generic form, and the others add a section or archive qualifier in
        /// front. TorqueCurveGraphLayout and SelfCalibrationProfileGraphLayout are declared later,
        /// apart from this group.
        /// </summary>
        public const string GraphLayout = "GraphLayout";
        public const string ArchivedProfileGraphLayout = "ArchivedProfileGraphLayout";
        public const string ArchivedPSTTorqueProfileGraphLayout = "ArchivedPSTTorqueProfileGraphLayout";
        public const string ArchivedFSTTorqueProfileGraphLayout = "ArchivedFSTTorqueProfileGraphLayout";
        public const string ArchivedFSTTorqueGraphLayout = "ArchivedFSTTorqueGraphLayout";
        public const string ReferenceTorqueCurveGraphLayout = "ReferenceTorqueCurveGraphLayout";
        public const string XTERS232TorqueCurveGraphLayout = "XTERS232TorqueCurveGraphLayout";
        public const string ReferenceCurveGraphLayout = "ReferenceCurveGraphLayout";
        public const string TorqueProfileGraphLayout = "TorqueProfileGraphLayout";
        public const string PressureProfileGraphLayout = "PressureProfileGraphLayout";
        public const string MaxTorqueProfileGraphLayout = "MaxTorqueProfileGraphLayout";
        public const string PSTTorqueProfileGraphLayout = "PSTTorqueProfileGraphLayout";
        public const string FSTTorqueProfileGraphLayout = "FSTTorqueProfileGraphLayout";
        public const string PSTCurveGraphLayout = "PSTCurveGraphLayout";
        public const string PSTCurveReferenceGraphLayout = "PSTCurveReferenceGraphLayout";

        /// <summary>
        /// Several I/O items have more than one key spelling, such as IORelays, XTE3000IORelays and
        /// RelaysInputOutput. AnalogInputIO and IOAnalogInput are another pair, with IO as a suffix
        /// in one and a prefix in the other, and each is a separate value.
        /// </summary>
        public const string Overrides = "Overrides";
        public const string DiscreteInputOutput = "DiscreteInputOutput";
        public const string RelaysInputOutput = "RelaysInputOutput";
        public const string ESDInhibitsInputOutput = "ESDInhibitsInputOutput";
        public const string AnalogInputIO = "AnalogInputIO";
        public const string AnalogOutputIO = "AnalogOutputIO";
        public const string ESDParameterInputOutput = "ESDParameterInputOutput";       
        public const string IORelays = "IORelays";
        public const string XTE3000IORelays = "XTE3000IORelays";
        public const string IOMonitorRelay = "IOMonitorRelay";
        public const string IODiscreteInput = "IODiscreteInput";
        public const string XTE3000IODiscreteInput = "XTE3000IODiscreteInput";
        public const string IOAnalogOutput = "IOAnalogOutput";
        public const string IOAnalogInput = "IOAnalogInput";
        public const string IOESDInhibits = "IOESDInhibits";
        public const string FirmwareDetails = "FirmwareDetails";
        public const string IOESDParameter = "IOESDParameter";
        public const string IOESDOverride = "IOESDOverride";
        public const string Reports = "Reports";
        public const string LimitSwitchB = "LimitSwitchB";
        public const string Modulation = "Modulation";
        public const string LimitSwitchA = "LimitSwitchA";
        public const string Bluetooth = "Bluetooth";
        /// <summary>
        /// PSTParameter has five variants here with added prefixes or a DS suffix. Since all of
        /// them contain the text PSTParameter, a Contains test on it matches six values.
        /// </summary>
        public const string PSTParameter = "PSTParameter";
        public const string PSTParameterDS = "PSTParameterDS";
        public const string FFPSTParameter = "FFPSTParameter";
        public const string FSTParameter = "FSTParameter";
        public const string FSTParameterDS = "FSTParameterDS";
        public const string MaxTorqueParameters = "MaxTorqueParameters";
        public const string ProfilePSTParameter = "ProfilePSTParameter";
        public const string ConfigPSTParameter = "ConfigPSTParameter";
        public const string ProfileConfigPSTParameter = "ProfileConfigPSTParameter";
        public const string Maintenance = "Maintenance";
        public const string OtherInformation = "OtherInformation";
        public const string Position = "Position";
        public const string IOPosition = "IOPosition";
        public const string Enable = "Enable";
        public const string Bus = "Bus";
        public const string XTEBusGeneral = "XTEBusGeneral";
        public const string HartInterfaceStatus = "HartInterfaceStatus";
        public const string InterfaceStatus = "InterfaceStatus";
        public const string ModbusInterfaceStatus = "ModbusInterfaceStatus";
        public const string TorqueSensorF01 = "TorqueSensorF01";
        public const string ModbusBus = "ModbusBus";
        public const string Prof_V0_V1_V1r = "Prof_V0_V1_V1r";
        public const string Prof_V1r = "Prof_V1r";
        /// <summary>
        /// Bus-suffixed keys exist for HART, Modbus and, at the end of the class,
        /// FoundationFieldbus. The bare protocol names that follow are separate values.
        /// </summary>
        public const string HARTBus = "HARTBus";
        public const string EndLimit = "EndLimit";
        public const string Torque = "Torque";
        public const string Ramp = "Ramp";
        public const string ControlGroup = "ControlGroup";
        public const string Positions = "Positions";
        public const string UserLevel = "UserLevel";
        public const string SOVParameter = "SOVParameter";
        public const string PresetLimit = "PresetLimit";
        public const string PIDController = "PIDController";
        public const string PIDControllerGroup = "PIDControllerGroup";
        public const string HART = "HART";
        public const string ModbusBoardV2 = "ModbusBoardV2";
        /// <summary>
        /// The protocol and board names are stored without spaces, slashes or hyphens, as in
        /// EtherNetIP. ModbusBoardV1 is declared after ModbusBoardV2.
        /// </summary>
        public const string ProfibusDPV1 = "ProfibusDPV1";
        public const string ModbusRepeater = "ModbusRepeater";
        public const string Profibus = "Profibus";
        public const string ProfibusRedCom = "ProfibusRedCom";
        public const string FoundationFieldbus = "FoundationFieldbus";
        public const string ModbusBoardV1 = "ModbusBoardV1";
        public const string ModbusTCP = "ModbusTCP";
        public const string EtherNetIP = "EtherNetIP";
        public const string Profinet = "Profinet";
        /// <summary>
        /// Stroketest, Characteristic, System and Miscellaneous each have a Group-suffixed partner,
        /// as do Control and PIDController above.
        /// </summary>
        public const string Stroketest = "Stroketest";
        public const string StroketestGroup = "StroketestGroup";
        public const string Characteristic = "Characteristic";
        public const string CharacteristicGroup = "CharacteristicGroup";
        /// <summary>
        /// A constant named System hides the System namespace for simple-name lookup inside this
        /// class. Code added here that refers to System.X fails to resolve and must use
        /// global::System.X instead.
        /// </summary>
        public const string System = "System";
        public const string SystemGroup = "SystemGroup";
        public const string Miscellaneous = "Miscellaneous";
        public const string Identification = "Identification";
        public const string MiscellaneousGroup = "MiscellaneousGroup";
        public const string DataLogger = "DataLogger";
        public const string TorqueStroke = "TorqueStroke";
        public const string StrokeLimits = "StrokeLimits";
        public const string TorqueSetup = "TorqueSetup";
        public const string General = "General";
        public const string MonitorRelay = "MonitorRelay";
        /// <summary>
        /// FailSafeParameter has two prefixed variants. ESDFailSafe, declared later, is a separate
        /// value that does not contain the word Parameter.
        /// </summary>
        public const string FailSafeParameter = "FailSafeParameter";
        public const string SMFailSafeParameter = "SMFailSafeParameter";
        public const string DSFailSafeParameter = "DSFailSafeParameter";
        public const string EHODataItemsVisibility = "EHODataItemsVisibility";        
        /// <summary>
        /// These keys use a lower-case s in Dataset, unlike the DCMlinkDataSetReport value and
        /// DataSetList. FactoryDataset is shortened from FactorySetting, and no Dataset key exists
        /// for XTERS232TorqueCurve.
        /// </summary>
        public const string StatusMonitorDataset = "StatusMonitorDataset";
        public const string FactoryDataset = "FactoryDataset";
        public const string DetailSetupDataset = "DetailSetupDataset";
        public const string TorqueDataset = "TorqueDataset";
        public const string TorqueProfileDataset = "TorqueProfileDataset";
        public const string MaxTorqueProfileDataset = "MaxTorqueProfileDataset";
        public const string PSTFSTTorqueProfileDataset = "PSTFSTTorqueProfileDataset";
        public const string TorqueCurveDataset = "TorqueCurveDataset";
        public const string PSTCurveDataset = "PSTCurveDataset";
        public const string EFSCurveDataset = "EFSCurveDataset";
        public const string PressureProfileDataset = "PressureProfileDataset";
        public const string SelfCalibrationDataset = "SelfCalibrationDataset";
        /// <summary>
        /// These keys use the singular Note, while NotesText near the top uses Notes.
        /// FactorySetting and XTERS232TorqueCurve have DeviceTag keys but no NoteText key.
        /// </summary>
        public const string StatusMonitorNoteText = "StatusMonitorNoteText";
        public const string DetailSetupNoteText = "DetailSetupNoteText";
        public const string TorqueProfileNoteText = "TorqueProfileNoteText";
        public const string MaxTorqueProfileNoteText = "MaxTorqueProfileNoteText";
        public const string PSTFSTTorqueProfileNoteText = "PSTFSTTorqueProfileNoteText";
        public const string TorqueCurveNoteText = "TorqueCurveNoteText";
        public const string PSTCurveNoteText = "PSTCurveNoteText";
        public const string EFSCurveNoteText = "EFSCurveNoteText";        
        public const string PressureProfileNoteText = "PressureProfileNoteText";
        public const string SelfCalibrationNoteText = "SelfCalibrationNoteText";

        /// <summary>
        /// This value contains spaces and reads as display text, so it does not equal the
        /// identifier spelling.
        /// </summary>
        public const string ConfigConflictError = "Config Conflict Error";

        /// <summary>
        /// Both strings take one format argument and live in the same CustomReports folder.
        /// string.Format(SubReportPath, 2) gives \ReportTemplates\CustomReports\SubReport_2.rdlc,
        /// and unlike the MainReport paths these have no file-name-only constants.
        /// </summary>
        public const string CustomReportPath = "\\ReportTemplates\\CustomReports\\CustomReport_{0}.rdlc";
        public const string SubReportPath = "\\ReportTemplates\\CustomReports\\SubReport_{0}.rdlc";
        /// <summary>
        /// DataSetList capitalises the S while DatasetID on the next line does not, so code
        /// comparing both must keep each spelling exactly.
        /// </summary>
        public const string DataSetList = "DataSetList";
        public const string DatasetID = "DatasetID";        
        public const string SubReport = "SubReport";

        public const string TorqueCurveGraphLayout = "TorqueCurveGraphLayout";
        public const string SelfCalibrationProfileGraphLayout = "SelfCalibrationProfileGraphLayout";

        public const string MonitoredVariable = "MonitoredVariable";
        public const string OptionalFunctionalities = "OptionalFunctionalities";

        public const string ESDFailSafe = "ESDFailSafe";

        public const string Interface = "Interface";
        public const string ValveTorque = "ValveTorque";
        public const string OpenTorqueLogs = "OpenTorqueLogs";
        public const string CloseTorqueLogs = "CloseTorqueLogs";
        public const string OpenPressureLogs = "OpenPressureLogs";
        public const string ClosePressureLogs = "ClosePressureLogs";
        public const string ValvePressure = "ValvePressure";

        /// <summary>
        /// These generic curve part keys spell Reference in full, while the PST and EFS forms
        /// shorten it to Ref.
        /// </summary>
        public const string CurvePart1 = "CurvePart1";
        public const string CurvePart2 = "CurvePart2";
        public const string ReferenceCurvePart1= "ReferenceCurvePart1";
        public const string ReferenceCurvePart2 = "ReferenceCurvePart2";
        public const string ElapsedTime = "ElapsedTime";
        public const string EFS = "EFS";
        public const string Spares = "Spares";

        /// <summary>
        /// This follows the Bus-suffix pattern of HARTBus and ModbusBus, and it is distinct from
        /// the bare FoundationFieldbus key.
        /// </summary>
        public const string FoundationFieldbusBus = "FoundationFieldbusBus";
    }
}
