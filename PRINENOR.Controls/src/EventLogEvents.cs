namespace PRINENOR.Controls
{
    /// <summary>
    /// This class has all the strings for event code descriptions 
    /// </summary>
    public static class EventLogEvents
    {
        // 00 e
        public const string Relay1Status = "Relay1Status";

        // 01 e
        public const string Relay2Status = "Relay2Status";

        // 02 e
        public const string Relay3Status = "Relay3Status";

        // 03 e
        public const string Relay4Status = "Relay4Status";

        // 04 e
        public const string Relay5Status = "Relay5Status";

        // 05 e
        public const string Relay9Status = "Relay9Status";

        // 06 e
        public const string Relay10Status = "Relay10Status";

        // 07 e
        public const string Relay11Status = "Relay11Status";

        // 08 e
        public const string Relay12Status = "Relay12Status";

        // 09 e
        public const string LSO = "LSO";

        // 10 e
        public const string LSC = "LSC";

        // 11 e
        public const string LSA = "LSA";

        // 12 e
        public const string LSB = "LSB";

        // 17 e 
        public const string AlarmLowBattery = "AlarmLowBattery";

        // 18 e
        public const string AlarmEFM = "AlarmEFM";

        // 19 e
        public const string OpenOverTorque = "OpenOverTorque";

        // 20 e
        public const string CloseOverTorque = "CloseOverTorque";

        // 21 e
        public const string AlarmValveStall = "AlarmValveStall";

        // 22 e
        public const string AlarmValveDrift = "AlarmValveDrift";

        // 23 e
        public const string AlarmLostPower = "AlarmLostPower";

        // 24 e
        public const string AlarmMotorOverload = "AlarmMotorOverload";

        // 25 e
        public const string AlarmLostPhase = "AlarmLostPhase";

        // 26 e
        public const string AlarmOpenInhibit = "AlarmOpenInhibit";

        // 27 e
        public const string AlarmCloseInhibit = "AlarmCloseInhibit";

        // 28 e
        public const string AlarmLocalESD = "AlarmLocalESD";

        // 29 e
        public const string AlarmHostESD = "AlarmHostESD";

        // 30 e
        public const string AlarmLostComESD = "AlarmLostComESD";

        /// <summary>
        /// The neighbouring constants carry a numeric code comment and these two do not; the codes
        /// noted around them run from 30 straight to 32.
        /// </summary>
        public const string AlarmLostAnalog1 = "AlarmLostAnalog1";

        /// <summary>
        /// Its value matches the member name, like every constant here, so renaming the constant
        /// without changing the string keeps lookups by this key working.
        /// </summary>
        public const string AlarmLostAnalog2 = "AlarmLostAnalog2";

        // 32 e
        public const string Analoginput1outofrange = "Analoginput1outofrange";

        // 33 e
        public const string Analoginput2outofrange = "Analoginput2outofrange";

        // 34 e
        public const string LDMlinkfail = "LDMlinkfail";

        // 35 e
        public const string RDM1linkfail = "RDM1linkfail";

        // 36 e
        public const string RDM2linkfail = "RDM2linkfail";

        // 37 e
        public const string LostCom1Alarm = "LostCom1Alarm";

        // 38
        public const string LostCom2Alarm = "LostCom2Alarm";

        // 39 e
        public const string APDFailedSelfTest = "APDFailedSelfTest";

        // 42 e
        public const string LDMFAILEDSELFTEST = "LDMFAILEDSELFTEST";

        //43 e
        public const string RDM1FAILEDSELFTEST = "RDM1FAILEDSELFTEST";

        //44 e
        public const string RDM2FAILEDSELFTEST = "RDM2FAILEDSELFTEST";

        //45 e
        public const string ACorDCpower = "ACorDCpower";

        //46 e 
        public const string StaticDynamicMovement = "StaticDynamicMovement";

        //47 e
        public const string ACTUATORFAIL = "ACTUATORFAIL";

        //48 e 
        public const string BOOTUPERROR = "BOOTUPERROR";

        //49 e
        public const string MOTORWRONGDIRECTION = "MOTORWRONGDIRECTION";

        //50 e
        public const string SPIBUSERRORWhileReadingEEPROM = "SPIBUSERRORWhileReadingEEPROM";

        //51 e
        public const string RegistryCorrupted = "RegistryCorrupted";

        //52 e
        public const string QASSERTOccurred = "QASSERTOccurred";

        //53 e
        public const string TorqueEncoderBeyondRange = "TorqueEncoderBeyondRange";

        //54 e
        public const string LIMITSARENOTSET = "LIMITSARENOTSET";

        //55 e
        public const string BatteryModestatus = "BatteryModestatus";

        //56 e
        public const string InternalLDMTemperature = "InternalLDMTemperature";

        //57 e
        public const string InternalRDM1Temperature = "InternalRDM1Temperature";

        //58 e
        public const string InternalRDM2Temperature = "InternalRDM2Temperature";

        //59 e
        public const string AI0CalibrationLow = "AI0CalibrationLow";

        //60 e
        public const string AI0CalibrationHigh = "AI0CalibrationHigh";

        //61 e
        public const string AI1CalibrationLow = "AI1CalibrationLow";

        //62 e
        public const string AI1CalibrationHigh = "AI1CalibrationHigh";

        /// <summary>
        /// Event Code represents  "RTC set from LDM HMS" in Device Event Log
        /// </summary>
        public const string EVENTRTCSETFROMLDMHMS = nameof(EVENTRTCSETFROMLDMHMS);  // "RTC set from LDM HMS"

        /// <summary>
        /// Event Code represents  "RTC set from LDM YMD" in Device Event Log
        /// </summary>
        public const string EVENTRTCSETFROMLDMYMD = nameof(EVENTRTCSETFROMLDMYMD);  // "RTC set from LDM YMD"

        /// <summary>
        /// Event Code represents "RTC set from host HMS:" in Device Event Log
        /// </summary>
        public const string EVENTRTCSETFROMHOSTHMS = nameof(EVENTRTCSETFROMHOSTHMS);  // "RTC set from host HMS:"

        /// <summary>
        /// Event Code represents  "RTC set from host YMD:" in Device Event Log
        /// </summary>
        public const string EVENTRTCSETFROMHOSTYMD = nameof(EVENTRTCSETFROMHOSTYMD); // "RTC set from host YMD:"

        /// <summary>
        /// Event Code represents "Motor Start" in Dat
        /// </summary>
        public const string MotorStatus = nameof(MotorStatus); // "Motor Started"

        /// <summary>
        /// Event Code represents  "Motor Starts" in Dat
        /// </summary>
        public const string MotorStarts = nameof(MotorStarts);  // "Motor Starts"

        /// <summary>
        /// Event Code represents  "Motor Strokes" in Dat
        /// </summary>
        public const string MotorStrokes = nameof(MotorStrokes); // "Motor Strokes"

        /// <summary>
        /// Event Code represents  "Motor RunTime" in Dat
        /// </summary>
        public const string MotorRunTime = nameof(MotorRunTime); // "Motor RunTime"

        /// <summary>
        /// Event Code represents  "Configuration Change" in Dat
        /// </summary>
        public const string ConfigurationChange = nameof(ConfigurationChange); // "Configuration Change"

        /// <summary>
        /// Event Code represents  "End Of Line Tester Complete" in Dat
        /// </summary>
        public const string EndOfLineTesterComplete = nameof(EndOfLineTesterComplete); // "End Of Line Tester Complete"

        /// <summary>
        /// Event Code represents  "Motor Frequently Running" in Dat
        /// </summary>
        public const string MotorFrequentlyRunningAlarm = nameof(MotorFrequentlyRunningAlarm); // "Motor Frequently Running"

        /// <summary>
        /// Event Code represents  "Hydraulic Cirucit Fail" in Dat
        /// </summary>
        public const string HydraulicCirucitFail = nameof(HydraulicCirucitFail); // "Hydraulic Cirucit Fail"

        /// <summary>
        /// Event Code represents  "Over Pressure" in Dat
        /// </summary>
        public const string OverPressureAlarm = nameof(OverPressureAlarm); // "Over Pressure"

        /// <summary>
        /// Event Code represents  "Emergency Stop" in Dat
        /// </summary>
        public const string EmergencyStop = nameof(EmergencyStop); // "Emergency Stop"

        /// <summary>
        /// Event Code represents  "Travel Limit Change" in Dat
        /// </summary>
        public const string TravelLimitChange = nameof(TravelLimitChange); // "Travel Limit Change"
    }

    /// <summary>
    /// An enum to help determine the usage of the event log control.
    /// </summary>
    public enum EventType
    {
        /// <summary>
        /// None comes first, so it takes the value 0 and is what default(EventType) and an unset
        /// field of this type hold; code can test for None to mean no usage was chosen.
        /// </summary>
        None,
        /// <summary>
        /// Members have no explicit values, so each one's number is its position in this list;
        /// inserting or reordering members shifts the numbers of everything after it, which matters
        /// wherever a value is cast to or from int or stored as a number.
        /// </summary>
        VA_ActuatorModeState,
        /// <summary>
        /// The FF variant is a separate member from VA_ActuatorModeState, so code that switches on
        /// one will not match the other.
        /// </summary>
        VA_FFActuatorModeState,
        VA_ActuatorType,
        VA_FFActuatorType,
        /// <summary>
        /// VA_ControlMode and the plain ControlMode further down are distinct values; a check for
        /// one does not cover the other.
        /// </summary>
        VA_ControlMode,
        VA_ProtocolMode,
        CommunicationStatus,
        InfoMessage,
        /// <summary>
        /// Distinct from VA_ControlMode above despite the shared wording.
        /// </summary>
        ControlMode,
        /// <summary>
        /// Distinct from VA_ActuatorModeState and the other actuator mode members; each needs its
        /// own handling.
        /// </summary>
        ActuatorMode,
        EnableScheduler,
        TaskStatus,
        VA_Serial_Number,
        VA_SoftwareVersionID,
        ServiceStatus,
        /// <summary>
        /// New members are safest appended after the last one, so existing numeric values stay the
        /// same.
        /// </summary>
        VA_XTEActuatorType,
        VA_XTEHartActuatorModeState,
        VA_RTSHARTActuatorModeState,
        VA_XTERS232ActuatorMode,
        VA_ActuatorNumber,
        VA_ControlNumber,
        VA_DeviceDisplaySerialNumber,
        /// <summary>
        /// Last member, so it currently has the highest underlying value; anything that treats the
        /// enum as a contiguous range from None up to this member must be updated when a member is
        /// added.
        /// </summary>
        VA_DisplayLogikBasisFirmwareNumber
    }
}
