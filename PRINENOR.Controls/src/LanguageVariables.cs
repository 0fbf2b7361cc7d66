namespace PRINENOR.Controls {

    /// <summary>
    ///     Contains the common varables for language
    /// </summary>
    public static class LanguageVariables {
        /// <summary>
        /// The key equals the field name, "res_12_Mbaud". The trailing note is the display text,
        /// not the key.
        /// </summary>
        public const string res_12_Mbaud = nameof(res_12_Mbaud);//12Mbaud
        public const string res_6_Mbaud = nameof(res_6_Mbaud);//6Mbaud
        public const string res_3_Mbaud = nameof(res_3_Mbaud);//3Mbaud
        /// <summary>
        /// The key is "res_1dot5_Mbaud", and the word "dot" stands in for the decimal point.
        /// </summary>
        public const string res_1dot5_Mbaud = nameof(res_1dot5_Mbaud);//1.5Mbaud
        /// <summary>
        /// The key follows the field name, including its "Mbaud" suffix, whatever the translated
        /// text shows.
        /// </summary>
        public const string res_500_Mbaud = nameof(res_500_Mbaud);//500K
        public const string res_187dot5_Mbaud = nameof(res_187dot5_Mbaud);//187.5K
        public const string res_93dot75_Mbaud = nameof(res_93dot75_Mbaud);//93.75K
        public const string res_45dot45_Mbaud = nameof(res_45dot45_Mbaud);//45.45K
        public const string res_19dot2_Mbaud = nameof(res_19dot2_Mbaud);//19.2K
        /// <summary>
        /// The key is "res_9dot6_Mbaud", and the word "dot" stands in for the decimal point, which
        /// an identifier cannot hold.
        /// </summary>
        public const string res_9dot6_Mbaud = nameof(res_9dot6_Mbaud);//9.6

        /// <summary>
        /// An underscore separates the two numbers of the range, since an identifier cannot hold a
        /// hyphen. The key is "res_1_2ByteOutput".
        /// </summary>
        public const string res_1_2ByteOutput = nameof(res_1_2ByteOutput);//1-2 Byte Output
        public const string res_4_8ByteOutput = nameof(res_4_8ByteOutput);//4-8 Byte Output


        /// <summary>
        /// This key is a literal with a dot in it rather than nameof, because a dot cannot appear
        /// in an identifier. The resource entry must be named "res_1.1Open" exactly, and renaming
        /// this field does not change the key.
        /// </summary>
        public const string res_1_1Open = "res_1.1Open";//1.1Open
        /// <summary>
        /// This key is also a dotted literal, "res_1.2Close". The field name cannot carry the dot,
        /// so the two differ, and the resource entry must keep the dotted spelling.
        /// </summary>
        public const string res_1_2Close = "res_1.2Close";//1.2Close
        public const string res_Accept = nameof(res_Accept);//Accept
        public const string res_ApplicationTitle = nameof(res_ApplicationTitle);
        public const string res_AddOverlay = nameof(res_AddOverlay);
        public const string res_AboutTitle = nameof(res_AboutTitle);
        public const string res_AbortPST = nameof(res_AbortPST);
        public const string res_AbortFST = nameof(res_AbortFST);
        public const string res_AutoStop = nameof(res_AutoStop);
        public const string res_Archive = nameof(res_Archive);
        public const string res_ArchivingConfig = nameof(res_ArchivingConfig);
        public const string res_ArchivePSTProfile = nameof(res_ArchivePSTProfile);
        public const string res_ArchiveFSTProfile = nameof(res_ArchiveFSTProfile);
        public const string res_AdditionalInformation = nameof(res_AdditionalInformation);
        public const string res_Apply = nameof(res_Apply);
        public const string res_Active = nameof(res_Active);
        public const string res_ACPresent = nameof(res_ACPresent);
        public const string res_ACNotpresent = nameof(res_ACNotpresent);
        public const string res_ActuatorFailNotActive = nameof(res_ActuatorFailNotActive);
        public const string res_ActuatorFailActive = nameof(res_ActuatorFailActive);
        public const string res_ACMode = nameof(res_ACMode);
        public const string res_AuditLog = nameof(res_AuditLog);
        public const string res_AddressStatusSelection = nameof(res_AddressStatusSelection);//Address Status selction
        public const string res_ActuatorToDataset = nameof(res_ActuatorToDataset);//Actuator to dataset
        public const string res_AsfoundinMPAfile = nameof(res_AsfoundinMPAfile);
        /// <summary>
        /// The key text here differs in case from the field name: it has a lower-case "f" in
        /// "found". A resource lookup that is case-sensitive must use "res_AsfoundInActuator".
        /// Renaming this field leaves the key unchanged.
        /// </summary>
        public const string res_AsFoundInActuator = "res_AsfoundInActuator";//As found In Actuator
        public const string res_Appbuildtime = nameof(res_Appbuildtime);//Application build tiime:
        public const string res_ApplicationCRCPass = nameof(res_ApplicationCRCPass);//Application CRC Pass
        public const string res_ApplicationCRCFailed = nameof(res_ApplicationCRCFailed);//Application CRC Failed
        public const string res_ApplicationBuildDate = nameof(res_ApplicationBuildDate);//Application Build date
        public const string res_ApplicationBuildTime = nameof(res_ApplicationBuildTime);//Application Build Time
        public const string res_ApplicationComputedCRCFailed = nameof(res_ApplicationComputedCRCFailed);//Application Computed CRC failed
        public const string res_ApplicationComputedCRCpassed = nameof(res_ApplicationComputedCRCpassed);//Application Computed CRC passed
        public const string res_Address = nameof(res_Address);//Address
        public const string res_ApplicationInformation = nameof(res_ApplicationInformation);
        public const string res_ApplicationWriteiscompleted = nameof(res_ApplicationWriteiscompleted);//Application write is completed.
        public const string res_ApplicationBuildDateAndTime = nameof(res_ApplicationBuildDateAndTime);//Application Build Date and Time
        /// <summary>
        /// Other keys carry the same "Description" text as this one. Each is its own entry, so each
        /// resource can be translated separately.
        /// </summary>
        public const string res_ArchiveDescription = nameof(res_ArchiveDescription);//Description
        public const string res_Add = nameof(res_Add);//Add
        public const string res_Alarms = nameof(res_Alarms);//Alarms
        public const string res_Advanced = nameof(res_Advanced);//Advanced
        public const string res_Auto = nameof(res_Auto);//Auto
        public const string res_AbsolutePosition = nameof(res_AbsolutePosition);//Absolute position
        public const string res_ActuatorFailAlarm = nameof(res_ActuatorFailAlarm);//Actuator fail alarm
        public const string res_Automatic = nameof(res_Automatic);//Automatic
        /// <summary>
        /// The key ends in "2", though the noted text reads "Automatic 1". The key follows the
        /// field name only.
        /// </summary>
        public const string res_Automatic2 = nameof(res_Automatic2);//Automatic 1
        public const string res_ActuatorDisplayScreenshot = nameof(res_ActuatorDisplayScreenshot);
        public const string res_ActuatorNumber = nameof(res_ActuatorNumber);
        public const string res_AllParameters = nameof(res_AllParameters);//All parameters
        public const string res_ActivatedBy = nameof(res_ActivatedBy);//Activated By: 
        public const string res_AndSymbol = nameof(res_AndSymbol);// "&"
        public const string res_ActuatorType = nameof(res_ActuatorType);//Actuator Type
        public const string res_ActuatorTypeWriteSuccessful = nameof(res_ActuatorTypeWriteSuccessful);
        public const string res_AlreadyInBootloaderMode = nameof(res_AlreadyInBootloaderMode);
        public const string res_ActuatorModelDoesNotMatch = nameof(res_ActuatorModelDoesNotMatch);
        public const string res_AxisTickSpaceColon = nameof(res_AxisTickSpaceColon);//Axis tick space
        public const string res_ActuatorMode = nameof(res_ActuatorMode);//Actuator mode
        public const string res_Average = nameof(res_Average);//Average
        public const string res_ActuatorClock = nameof(res_ActuatorClock);//Actuator clock
        public const string res_ActuatorAction = nameof(res_ActuatorAction);//Actuator Action
        public const string res_AddObjectWindowTitle = nameof(res_AddObjectWindowTitle);//Add Object
        public const string res_AManagerProtocol = nameof(res_AManagerProtocol);//AMS Manager(HART)
        public const string res_AddObject = nameof(res_AddObject);//Add Object
        public const string res_Availablefiles = nameof(res_Availablefiles);
        public const string res_ApplyFilter = nameof(res_ApplyFilter);
        public const string res_ActuatorName = nameof(res_ActuatorName);
        public const string res_AIN1 = nameof(res_AIN1);//AIN1
        public const string res_AIN2 = nameof(res_AIN2);//AIN2
        public const string res_AccessDenied = nameof(res_AccessDenied);//Access denied
        public const string res_ActuatorValue = nameof(res_ActuatorValue);
        public const string res_AutoBaudRate=nameof(res_AutoBaudRate);//Auto Baud Rate

        public const string res_BADPACKET = nameof(res_BADPACKET);//Bad packet error.
        public const string res_BatteryModeEvent = nameof(res_BatteryModeEvent);
        public const string res_BaudRate = nameof(res_BaudRate);//Baud Rate
        public const string res_Bluetooth = nameof(res_Bluetooth);//Bluetooth
        public const string res_BluetoothNetworkScan = nameof(res_BluetoothNetworkScan);//Bluetooth network scan
        public const string res_BootloaderBuildDate = nameof(res_BootloaderBuildDate);//Bootloader Build time
        public const string res_BootloaderBuildTime = nameof(res_BootloaderBuildTime);//Bootloader Build Time
        public const string res_BootLoaderCRCFailed = nameof(res_BootLoaderCRCFailed);//Bootloader CRC Failed
        public const string res_BootLoaderCRCPass = nameof(res_BootLoaderCRCPass);//Bootloader CRC Pass
        public const string res_BootloaderCRCfromfileisfailed = nameof(res_BootloaderCRCfromfileisfailed);//Bootloader CRC from file is failed.
        public const string res_BootloaderCRCfromfileispassed = nameof(res_BootloaderCRCfromfileispassed);//Bootloader CRC from file is passed.
        public const string res_Bootbuildtime = nameof(res_Bootbuildtime);//Bootloader Build time:
        public const string res_BootloaderInformation = nameof(res_BootloaderInformation);
        public const string res_BootloaderWriteiscompleted = nameof(res_BootloaderWriteiscompleted);//Bootloader write is completed.
        public const string res_BootloaderBuildDateAndTime = nameof(res_BootloaderBuildDateAndTime);//Bootloader Build Date and Time
        public const string res_BrowseFirmwareFiles = nameof(res_BrowseFirmwareFiles);//Browse Firmware files
        public const string res_BaseBoard = nameof(res_BaseBoard);//Base Board
        public const string res_Baud_Search = nameof(res_Baud_Search);
        public const string res_Baud_control = nameof(res_Baud_control);
        /// <summary>
        /// The noted text formats {0} as hexadecimal, so the argument must be an integral type.
        /// </summary>
        public const string res_BusSoftwareRevision = nameof(res_BusSoftwareRevision);//Bus software revision: 0x{0:X}
        public const string res_BusInfoTitle = nameof(res_BusInfoTitle);//Bus Module Information
        public const string res_BaudRateConfigurationAlertMessage = nameof(res_BaudRateConfigurationAlertMessage);
        /// <summary>
        /// The baud suffix is part of the key name.
        /// </summary>
        public const string res_BaudRateAlreadyAt9600 = nameof(res_BaudRateAlreadyAt9600);
        public const string res_BaudRateAlreadyAt115200 = nameof(res_BaudRateAlreadyAt115200);
        public const string res_BackupAndRestore = nameof(res_BackupAndRestore);//Backup and Restore
        public const string res_BackUpCurrentParameters = nameof(res_BackUpCurrentParameters);//Back up current Parameters
        public const string res_BootloaderIsWaitingForInfraredConnection = nameof(res_BootloaderIsWaitingForInfraredConnection);
        public const string res_BootloaderIsWaitingForBluetoothConnection = nameof(res_BootloaderIsWaitingForBluetoothConnection);
        public const string res_BluetoothPortInformation = nameof(res_BluetoothPortInformation);
        public const string res_BackUp = nameof(res_BackUp);//Back Up
        public const string res_BackupSource = nameof(res_BackupSource);//Backup Source
        public const string res_BasicHistoryLogs = nameof(res_BasicHistoryLogs);//Basic History Logs
        public const string res_BlockOperationMessage = nameof(res_BlockOperationMessage);//Do you want to Block Write Operation?
        public const string res_BlockLocalOperationMessage = nameof(res_BlockLocalOperationMessage);//Do you want to Block Local Write Operation?
        /// <summary>
        /// This key has the same noted text as res_BlockOperationMessage but is a separate entry.
        /// </summary>
        public const string res_BlockOperationMsg = nameof(res_BlockOperationMsg);//"Do you want to Block Write operation?"
        public const string res_ByUserLevel = nameof(res_ByUserLevel);//By User Level
        public const string res_BusFirmwareSelectionWarning = nameof(res_BusFirmwareSelectionWarning);
        public const string res_BasicFree = nameof(res_BasicFree);//Basic (Free)
        /// <summary>
        /// This key is placed out of alphabetical order. Placement has no effect on lookup; only
        /// the name counts.
        /// </summary>
        public const string res_LantavoActuators = nameof(res_LantavoActuators);
        public const string res_BlinkerRelay = nameof(res_BlinkerRelay);
        public const string res_BackgroundColor = nameof(res_BackgroundColor);
        public const string res_BusBit = nameof(res_BusBit); // Bus Bit

        /// <summary>
        /// This key is placed out of alphabetical order. Lookup depends only on the name.
        /// </summary>
        public const string res_IntermediatePosition = nameof(res_IntermediatePosition);
        

        public const string res_Cancel = nameof(res_Cancel);//Cancel
        public const string res_Collapse = nameof(res_Collapse);//Collapse
        public const string res_ClockSyncSuccessful=nameof(res_ClockSyncSuccessful);//Clock synchronization is successful.
        public const string res_ClockSyncNotSuccessful=nameof(res_ClockSyncNotSuccessful);//Clock synchronization is not successful.
        public const string res_ClearWindow=nameof(res_ClearWindow);//Clear Window
        public const string res_Clear=nameof(res_Clear);//Clear
        public const string res_ClearFilter=nameof(res_ClearFilter);//Clear Filter
        public const string res_ClearHistory=nameof(res_ClearHistory);//Clear History
        public const string res_CurrentVersion=nameof(res_CurrentVersion);
        public const string res_Configuration=nameof(res_Configuration);//Configuration
        public const string res_COMRemovedAndDiviceDisconnectedMessage=nameof(res_COMRemovedAndDiviceDisconnectedMessage);
        public const string res_ConnectionRemovedAndDeviceDisconnectedMessage = nameof(res_ConnectionRemovedAndDeviceDisconnectedMessage);
        public const string res_ClearCPUResetSuccessful=nameof(res_ClearCPUResetSuccessful);//Reset of the microcontroller is successful.
        public const string res_ClearCPUResetNotSuccessful = nameof(res_ClearCPUResetNotSuccessful);//Reset of the microcontroller is not successful.
        /// <summary>
        /// The noted text has a {0} placeholder, so callers must pass one format argument.
        /// </summary>
        public const string res_CommandSendSuccessfully = nameof(res_CommandSendSuccessfully);//\n'{0}' command sent successfully!
        public const string res_ConvertToTEC2Successful=nameof(res_ConvertToTEC2Successful);//Convert to TEC2000 firmware is successful.
        public const string res_ConvertToTEC2NotSuccessful = nameof(res_ConvertToTEC2NotSuccessful);//Convert to TEC2000 firmware is not successful.
        public const string res_CurrentValue=nameof(res_CurrentValue);//Current Value
        public const string res_CloseOperation=nameof(res_CloseOperation);
        public const string res_Customer=nameof(res_Customer);//Customer
        public const string res_CompanyName=nameof(res_CompanyName);//Company Name
        public const string res_CustomerName=nameof(res_CustomerName);//Customer Name
        public const string res_ConfigurationOverBluetooth=nameof(res_ConfigurationOverBluetooth);//Configuration Over Bluetooth
        public const string res_CurrentActuatorDate=nameof(res_CurrentActuatorDate);//Current actuator date
        public const string res_CurrentActuatorTime=nameof(res_CurrentActuatorTime);//Current actuator time
        public const string res_CustomTime=nameof(res_CustomTime);//Custom time
        public const string res_Continue=nameof(res_Continue);//Continue
        public const string res_CalibrationMessage = nameof(res_CalibrationMessage);
        public const string res_Calibrationisnotsuccessful = nameof(res_Calibrationisnotsuccessful);
        /// <summary>
        /// The keys for ports 0 to 7 follow the pattern CalibratePortNMessage, so any code that
        /// builds the name from a port number must stay in step with it.
        /// </summary>
        public const string res_CalibratePort0Message = nameof(res_CalibratePort0Message);
        public const string res_CalibratePort1Message = nameof(res_CalibratePort1Message);
        public const string res_CalibratePort2Message = nameof(res_CalibratePort2Message);
        public const string res_CalibratePort3Message = nameof(res_CalibratePort3Message);
        public const string res_CalibratePort4Message = nameof(res_CalibratePort4Message);
        public const string res_CalibratePort5Message = nameof(res_CalibratePort5Message);
        public const string res_CalibratePort6Message = nameof(res_CalibratePort6Message);
        public const string res_CalibratePort7Message = nameof(res_CalibratePort7Message);
        public const string res_CheckDCMlinkUpdates = nameof(res_CheckDCMlinkUpdates);
        public const string res_ComportSettingIsInUse = nameof(res_ComportSettingIsInUse);
        public const string res_Close = nameof(res_Close);//Close
        public const string res_CloseTag=nameof(res_CloseTag);//Close Tag
        public const string res_CopyFromTag=nameof(res_CopyFromTag);//Copy From Tag
        public const string res_Communication=nameof(res_Communication);//Communication
        public const string res_ComPort=nameof(res_ComPort);
        public const string res_Connect=nameof(res_Connect);//Connect
        public const string res_CloseTheApplication=nameof(res_CloseTheApplication);//Close The Application
        public const string res_ClearAlarmSimulation=nameof(res_ClearAlarmSimulation);//Clear Alarm Simulation
        public const string res_CommandExecutedSuccessfully = nameof(res_CommandExecutedSuccessfully);
        public const string res_CommandNotExecutedSuccessfully = nameof(res_CommandNotExecutedSuccessfully);
        /// <summary>
        /// This key is a literal equal to the field name. It behaves like nameof today, but it will
        /// not follow a rename of the field.
        /// </summary>
        public const string res_CalibrationexitMessage = "res_CalibrationexitMessage";

        public const string res_CalibrationSuccess = nameof(res_CalibrationSuccess);//Calibration is successful"
        /// <summary>
        /// The noted text has a {0} placeholder for a byte count.
        /// </summary>
        public const string res_CCMFlashMemoryAvialiableIs = nameof(res_CCMFlashMemoryAvialiableIs);//CCM flash memory avialiable is: {0} bytes. 
        public const string res_CCMFirmwareUpgrade = nameof(res_CCMFirmwareUpgrade);//CCM Firmware upgrade	
        public const string res_CCMFirmware = nameof(res_CCMFirmware);//CCM Firmware
        public const string res_ClockSynchronizationMessage = nameof(res_ClockSynchronizationMessage);
        public const string res_ClickToOFF = nameof(res_ClickToOFF);
        public const string res_ClickToON = nameof(res_ClickToON);
        public const string res_ConnectionType = nameof(res_ConnectionType);
        public const string res_CheckFirmware = nameof(res_CheckFirmware);
        public const string res_CheckFirmwareWriteCompleted = nameof(res_CheckFirmwareWriteCompleted);
        public const string res_CheckFirmwareWriteFailed = nameof(res_CheckFirmwareWriteFailed);
        /// <summary>
        /// This key is a literal equal to the field name, so renaming the field leaves the key as
        /// it is.
        /// </summary>
        public const string res_ConfirmRepeatedOperation = "res_ConfirmRepeatedOperation";
        /// <summary>
        /// This key is a literal equal to the field name. It does not track renames.
        /// </summary>
        public const string res_CloseOff = "res_CloseOff";
        /// <summary>
        /// This key is a literal equal to the field name. It does not track renames.
        /// </summary>
        public const string res_CloseOn = "res_CloseOn";
        public const string res_ClearResetNotSuccessful=nameof(res_ClearResetNotSuccessful);//Active alarms has not been cleared and ESD source has not been reset to "no action".
        public const string res_ClearResetSuccessful=nameof(res_ClearResetSuccessful);//Active alarms has been cleared and ESD source has been reset to "no action" successfully
        public const string res_ClearResetActiveAlarmWarningNotSuccessful = nameof(res_ClearResetActiveAlarmWarningNotSuccessful);
        public const string res_ClearActiveAlarmWarningSuccessful = nameof(res_ClearActiveAlarmWarningSuccessful);
        /// <summary>
        /// This key is a literal equal to the field name. Renaming the field must be matched by
        /// editing the string.
        /// </summary>
        public const string res_ConfirmSelfCalibrationProgressWindowClose = "res_ConfirmSelfCalibrationProgressWindowClose";
        /// <summary>
        /// This key has the same noted text as res_CustomerBackup. The two are separate entries and
        /// must each be translated.
        /// </summary>
        public const string res_CustomBackup2 = nameof(res_CustomBackup2);//Customer Backup
        public const string res_CalibrateInputSwitchesOperationFailed = nameof(res_CalibrateInputSwitchesOperationFailed);
        public const string res_CalibrateInputSwitchesOperationSuccess = nameof(res_CalibrateInputSwitchesOperationSuccess);
        public const string res_ChangePassword = nameof(res_ChangePassword);//Change Password
        public const string res_ChangePasswordSuccessful = nameof(res_ChangePasswordSuccessful);
        public const string res_ChangePasswordNotSuccessful = nameof(res_ChangePasswordNotSuccessful);
        public const string res_CommandName = nameof(res_CommandName);
        public const string res_CurrentWriteAccess = nameof(res_CurrentWriteAccess);//Current Write Access
        public const string res_ChangeWriteAccessTo = nameof(res_ChangeWriteAccessTo);//Change Write Access To
        public const string res_ChangeVisibilityTo = nameof(res_ChangeVisibilityTo);//Change Visibility To
        public const string res_CommandsPermissionsTitle = nameof(res_CommandsPermissionsTitle);//Commands Permissions
        public const string res_CategoryName = nameof(res_CategoryName);//Category Name
        public const string res_CategoryNumber = nameof(res_CategoryNumber);//Category Number
        public const string res_CategoryVisibleToUser = nameof(res_CategoryVisibleToUser);//Category Visible To User Line
        public const string res_ChangeCategoryVisibilityTo = nameof(res_ChangeCategoryVisibilityTo);//Change Category Visibility To
        public const string res_ChangeParameterVisibilityTo = nameof(res_ChangeParameterVisibilityTo);//Change Parameter Visibility To
        public const string res_CurrentUserLevelColon=nameof(res_CurrentUserLevelColon);//Current user level:
        public const string res_ControlNumber = nameof(res_ControlNumber);//Control number :
        public const string res_CustomTimezone = nameof(res_CustomTimezone);//Custom Timezone
        public const string res_CheckingForUpdates = nameof(res_CheckingForUpdates);//Checking for updates
        public const string res_ClickToAddFirmware = nameof(res_ClickToAddFirmware);//Click to add firmware file
        public const string res_CommandPermissions = nameof(res_CommandPermissions);//Command Permissions
        public const string res_CategoryPermissions = nameof(res_CategoryPermissions);//Category Permissions
        /// <summary>
        /// This key has the same noted text as res_CustomBackup2 but is its own entry.
        /// </summary>
        public const string res_CustomerBackup = nameof(res_CustomerBackup);//Customer Backup
        public const string res_ConfirmHistoryLogDelete = nameof(res_ConfirmHistoryLogDelete);//Are you sure to delete history log  ?
        public const string res_CompactMultiturn = nameof(res_CompactMultiturn);//Compact Multiturn
        public const string res_CompactLinear = nameof(res_CompactLinear);//Compact Linear
        public const string res_ChangePasswordNote = nameof(res_ChangePasswordNote);
        public const string res_CloseDisplayWindowBeforeFirmwareDownload = nameof(res_CloseDisplayWindowBeforeFirmwareDownload);//Otherwise exit application before firmware upgrade
        public const string res_ConfigFileLoadFail = nameof(res_ConfigFileLoadFail);
        public const string res_CustomFrame = nameof(res_CustomFrame);//Custom Frame
        public const string res_CurrentLicenseInfo = nameof(res_CurrentLicenseInfo);//Current License Info
        public const string res_CloseTorqueRelay1=nameof(res_CloseTorqueRelay1);//Close Torque Relay 1
        public const string res_CloseTorqueRelay2 = nameof(res_CloseTorqueRelay2);//Close Torque Relay 2
        public const string res_CustomFrameBuilder = nameof(res_CustomFrameBuilder);
        public const string res_Confirm = nameof(res_Confirm);//Confirm
        public const string res_CalibrationSteps = nameof(res_CalibrationSteps);//Calibration Steps
        public const string res_CHA = nameof(res_CHA);//Ch A
        public const string res_CHB = nameof(res_CHB);//Ch B
        public const string res_Closing = nameof(res_Closing);//Closing
        public const string res_CloseCAPS = nameof(res_CloseCAPS);//CLOSE
        public const string res_Custom = nameof(res_Custom);//Custom
        public const string res_CFGValue = nameof(res_CFGValue);// 'cfg' Value
        public const string res_CFGFileName = nameof(res_CFGFileName);// 'cfg' File
        public const string res_ConfigurationFailed = nameof(res_ConfigurationFailed);//Configuration failed
        public const string res_CFGError = nameof(res_CFGError);//Cfg error
       
        public const string res_Description = nameof(res_Description);//Description
        public const string res_DeviceDisplaySerialNumber = nameof(res_DeviceDisplaySerialNumber);//Device display serial number
        public const string res_DiagnosePSTBaseline = nameof(res_DiagnosePSTBaseline);//PST Baseline
        public const string res_DiagnosePSTNormal = nameof(res_DiagnosePSTNormal);//PST Normal
        public const string res_DataLogger = nameof(res_DataLogger);//Data Logger
        /// <summary>
        /// The key here is just "dnt_" with an empty suffix. It shares its prefix with the other
        /// dnt_ keys, so it must stay distinct from them in the resources.
        /// </summary>
        public const string dnt_ = nameof(dnt_);
        public const string res_Dock = nameof(res_Dock);//Dock
        public const string res_DCMlinkFeature = nameof(res_DCMlinkFeature);//DCMlink Feature
        public const string res_DCMlinkSoloVersion = nameof(res_DCMlinkSoloVersion);//DCMlink Solo Version
        public const string res_DCMlinkUpdatesInfo1 = nameof(res_DCMlinkUpdatesInfo1);//Gets information on the availability of software updates, the current version and the newest available version")
        public const string res_DCMlinkUpdatesInfo2 = nameof(res_DCMlinkUpdatesInfo2);// The information is gathered only from the latest version of the DCMlinkS0LO's log file")
        public const string res_DeviceMisMatch = nameof(res_DeviceMisMatch);//Device Mis Match
        public const string res_DeviceDisconnected = nameof(res_DeviceDisconnected);//Device disconnected
        public const string res_DeviceBusy = nameof(res_DeviceBusy);//Busy
        public const string res_DatasetDescription = nameof(res_DatasetDescription);//Description
        public const string res_DeviceType = nameof(res_DeviceType);//Device Type
        public const string res_DeleteConfirmation = nameof(res_DeleteConfirmation);//Do you want to delete this dataset?
        public const string res_Decimal = nameof(res_Decimal);//Decimal
        public const string res_Dataset = nameof(res_Dataset);//Dataset:
        public const string res_DatasetWithoutColon = nameof(res_DatasetWithoutColon);//Dataset
        public const string res_DeleteDataset = nameof(res_DeleteDataset);//Delete Dataset
        public const string res_DataExportedSuccessfully = nameof(res_DataExportedSuccessfully);
        public const string res_DataIsNotAvailable = nameof(res_DataIsNotAvailable);
        public const string res_DataIsNotAvailableAfterFilter =nameof(res_DataIsNotAvailableAfterFilter);
        public const string res_DigitalIndicator = nameof(res_DigitalIndicator);
        public const string res_DefaultLanguage = nameof(res_DefaultLanguage);//Default Language
        public const string res_DiagnosePST = nameof(res_DiagnosePST);//PST
        public const string res_DiagnoseFST = nameof(res_DiagnoseFST);//FST
        public const string res_DefaultPath = nameof(res_DefaultPath);
        public const string res_Days= nameof(res_Days);//Days
        public const string res_Date = nameof(res_Date);//Date
        public const string res_Decommssion = nameof(res_Decommssion);//Decommssion
        public const string res_DiscreteInput = nameof(res_DiscreteInput);//Discrete Input
        public const string res_Diagnostic = nameof(res_Diagnostic);//Diagnostic
        public const string res_DatasetSavedMessage = nameof(res_DatasetSavedMessage);//New dataset created and saved successfully.
        public const string res_DownloadToActuator = nameof(res_DownloadToActuator);//Actuator By Dataset
        public const string res_DoubleClickToViewDetails = nameof(res_DoubleClickToViewDetails);//Double click on each parameter to view details
        public const string res_DuplicateTagFound = nameof(res_DuplicateTagFound);//Duplicate Tag found
        public const string res_DeleteProfileSuccess = nameof(res_DeleteProfileSuccess);//Profile deleted successfully
        public const string res_DeleteProfileNotSuccess = nameof(res_DeleteProfileNotSuccess);//Profile not deleted successfully
        public const string res_DecommssionSuccess = nameof(res_DecommssionSuccess);
        public const string res_DecommssionNotSuccess = nameof(res_DecommssionNotSuccess);
        public const string res_DeviceID = nameof(res_DeviceID);//xxNEW-Device ID 
        public const string res_DAEmpty = nameof(res_DAEmpty);//DA Empty
        public const string res_DABeingRead = nameof(res_DABeingRead);//DA BeingRead
        public const string res_DATransferred = nameof(res_DATransferred);//DA Transferred
        public const string res_DATA_EX = nameof(res_DATA_EX);//DA EX
        public const string res_DP_Control = nameof(res_DP_Control);//DP-GenRomoteControl
        public const string res_DataLoggerInformation = nameof(res_DataLoggerInformation);//Data Logger Information
        public const string res_DataLoggerUploadingNotSuccessfull = nameof(res_DataLoggerUploadingNotSuccessfull);//IPC:OperationFails:NotSuccessful:RawData:DataLogger
        public const string res_DataLoggerUploadingSuccessfull = nameof(res_DataLoggerUploadingSuccessfull);//IPC:Operation:Successful:Raw data:DataLogger
        public const string res_DCMlinkIsBusyProcessingPreviousRequest = nameof(res_DCMlinkIsBusyProcessingPreviousRequest);//DCMlink is busy processing previous request. Please wait.
        public const string res_DiscardChangesIfNotStopMode=nameof(res_DiscardChangesIfNotStopMode);//The pending write operation failed because the actuator has not stopped or entered the setup mode.  Do you want to discard the pending changes?
        public const string res_DataItemTooltipOpeningCurve = nameof(res_DataItemTooltipOpeningCurve);//Data Item is in quadrant of an opening curve
        public const string res_DataItemTooltipClosingCurve = nameof(res_DataItemTooltipClosingCurve);//Data Item is in quadrant of a closing curve
        public const string res_DataPointsWithExclaimatory = nameof(res_DataPointsWithExclaimatory);//Data Points!
        public const string res_DataPoints = nameof(res_DataPoints);//'Data Points'
        public const string res_DaylightSavingTime1 = nameof(res_DaylightSavingTime1);
        public const string res_DaylightSaving = nameof(res_DaylightSaving);//Daylight Saving
        public const string res_DaylightSavingLabel = nameof(res_DaylightSavingLabel);
        public const string res_DisplayBufferReadError = nameof(res_DisplayBufferReadError);//Display Buffer Read Error
        public const string res_DatetimeSettingWarning = nameof(res_DatetimeSettingWarning);
        public const string res_DateTimeSetOperationFailed = nameof(res_DateTimeSetOperationFailed);
        public const string res_DateTimeSetOperationSuccess = nameof(res_DateTimeSetOperationSuccess);
        public const string res_DateTimeNotValid = nameof(res_DateTimeNotValid);
        public const string res_DownloadStartFailure = nameof(res_DownloadStartFailure);
        public const string res_DCMlinkOfflineUpdate = nameof(res_DCMlinkOfflineUpdate);
        public const string res_DirDeletionFailed = nameof(res_DirDeletionFailed);
        public const string res_Duration = nameof(res_Duration);
        public const string res_DisplayFirmwareNumber = nameof(res_DisplayFirmwareNumber);//Display Firmware Number
        public const string res_DetailedHistoryLogs = nameof(res_DetailedHistoryLogs);//Detailed History Logs
        public const string res_DateTimeInActuator = nameof(res_DateTimeInActuator);//Date And Time In Actuator
        public const string res_DefaultPasswordUserLevel5 = nameof(res_DefaultPasswordUserLevel5);//Factory Password
        public const string res_DefaultPasswordServiceUser = nameof(res_DefaultPasswordServiceUser);//Factory Service Password
        public const string res_DeviceStatus = nameof(res_DeviceStatus);//Device Status
        public const string res_DaysLeft = nameof(res_DaysLeft);//Days Left
        public const string res_DCMlinkFeatures = nameof(res_DCMlinkFeatures);//DCMlink Features
        public const string res_DCMlinkRevison = nameof(res_DCMlinkRevison);//DCMlink Revison
        public const string res_DeviceList = nameof(res_DeviceList);//Device List
        public const string res_DefaultValue = nameof(res_DefaultValue);//Default Value
        public const string res_DataField = nameof(res_DataField);//Data Field
        public const string res_DateColon = nameof(res_DateColon);//Date:
        public const string res_DeviceTypeColon = nameof(res_DeviceTypeColon);//Device Type:
        public const string res_DCMlinkEOL = nameof(res_DCMlinkEOL);//DCMlinkEOL
        /// <summary>
        /// This key uses the "dnt_" prefix rather than "res_". Any code that selects keys by prefix
        /// treats it differently from the res_ keys.
        /// </summary>
        public const string dnt_NotImplemented = nameof(dnt_NotImplemented);//Not implemented
        /// <summary>
        /// The noted text holds an environment-variable path. Any expansion of it happens wherever
        /// the translated text is read, not here.
        /// </summary>
        public const string res_DefaultINIFolder = nameof(res_DefaultINIFolder);//%userprofile%\Documents\DCMlink\Tags
        public const string res_DefaultCFGFolder = nameof(res_DefaultCFGFolder);//%userprofile%\Documents\DCMlink\Config\Factory
        public const string res_DefaultCustomCFGFolder = nameof(res_DefaultCustomCFGFolder);//%userprofile%\Documents\DCMlink\Config\Custom
        public const string res_DegreeCelcius = nameof(res_DegreeCelcius);//'C
        public const string res_DipSwitch = nameof(res_DipSwitch);//DIP Switch
        public const string res_DatasetValue = nameof(res_DatasetValue);//Dataset Value
        public const string res_DCMlinkUpdateWarningForDTM = nameof(res_DCMlinkUpdateWarningForDTM);//Before upgrading DCMlink, ensure the DTM application that is using DCMlink communication is closed else the communication will fail"
        public const string res_DCMlinkNotInstalledProperly = nameof(res_DCMlinkNotInstalledProperly);//"The DCMlink Updater was detected on this machine, however the DCMlink software may not have been installed successfully."
        public const string res_Event = nameof(res_Event);//Event
        public const string res_EnterIntoSetupModeForCalibration = nameof(res_EnterIntoSetupModeForCalibration);//The signal conditioner must be in SETUP mode to perform calibration.  Do you want to enter setup mode?
        /// <summary>
        /// The note repeats the key name, so the translated text is not shown here.
        /// </summary>
        public const string res_ElapsedTimehmmss = nameof(res_ElapsedTimehmmss);//res_ElapsedTimehmmss
        public const string res_Expand = nameof(res_Expand);//Expand
        public const string res_ExportConfigIsCompleted = nameof(res_ExportConfigIsCompleted);//xxTo(IPC:XMIT:com):Config : Export : MPB : After successful file Export
        public const string res_ExportConfigIsUnsuccessful = nameof(res_ExportConfigIsUnsuccessful);
        public const string res_VelledexProcessManagement = nameof(res_VelledexProcessManagement);//Velledex Process Management
        public const string res_ENGDEMO = nameof(res_ENGDEMO);//For Engineering and Demo Purposes Only
        public const string res_EnterValidEndIPAddress = nameof(res_EnterValidEndIPAddress);//Please enter valid End IP address
        public const string res_EnterValidRange = nameof(res_EnterValidRange);//Please enter valid range
        public const string res_ExportConfig = nameof(res_ExportConfig);//Export Configuration
        public const string res_ExportingConfiguration = nameof(res_ExportingConfiguration);//Exporting Configuration
        public const string res_ExportingModbusContent = nameof(res_ExportingModbusContent);//Exporting Modbus Content
        public const string res_ExportModbusContentIsCompleted = nameof(res_ExportModbusContentIsCompleted);
        public const string res_ExportModbusContentIsUnsuccessful = nameof(res_ExportModbusContentIsUnsuccessful);
        public const string res_EventDetailView = nameof(res_EventDetailView);
        public const string res_EventType = nameof(res_EventType);//Event Type
        public const string res_EventNo = nameof(res_EventNo);//Event No
        public const string res_Export = nameof(res_Export);
        public const string res_ExitSetupOnCloseTag = nameof(res_ExitSetupOnCloseTag);//Exit Setup On Close Tag
        public const string res_ExitStopOnCloseTag = nameof(res_ExitStopOnCloseTag);//Exit Stop On Close Tag
        public const string res_EventLogFilter = nameof(res_EventLogFilter);//Event Log Filter
        public const string res_Email = nameof(res_Email);//Email
        public const string res_EndIPAddress =nameof(res_EndIPAddress);
        public const string res_EmailProtocol = nameof(res_EmailProtocol);//Email Proctocol
        public const string res_EnterPassword = nameof(res_EnterPassword);//Enter Password
        public const string res_ErrorOperatingActuator = nameof(res_ErrorOperatingActuator);//Error operating actuator, Another application is using the device.
        public const string res_Encryption = nameof(res_Encryption);//Encryption
        public const string res_EncryptionWarning = nameof(res_EncryptionWarning);
        public const string res_EnableAlarmSimulation = nameof(res_EnableAlarmSimulation);//Enable Alarm Simulation
        public const string res_ExportingData = nameof(res_ExportingData);
        public const string res_ErrorWhileSimulatingAlarm = nameof(res_ErrorWhileSimulatingAlarm);//Error while simulating alarm
        public const string res_ExitingOutOfSetupMode = nameof(res_ExitingOutOfSetupMode);//Exiting Out Of Setup Mode
        public const string res_ExceptionRaisedFWDownload = nameof(res_ExceptionRaisedFWDownload);//An Exception has been raised
        public const string res_ExceptionRaisedFailedToReadBootLoaderAndAppVersion=nameof(res_ExceptionRaisedFailedToReadBootLoaderAndAppVersion);
        public const string res_EnableMaxTorqueMessage = nameof(res_EnableMaxTorqueMessage);//'Ensure maximum torque is same or higher than reference torque profile saved'
        public const string res_EventNumberValidationMessage = nameof(res_EventNumberValidationMessage);//Event number should be greater than or equal to zero.
        public const string res_EventFilterFieldsEmpty = nameof(res_EventFilterFieldsEmpty);//Event filter fields are empty
        public const string res_EventDateValidationMessage = nameof(res_EventDateValidationMessage);//From Date must be earlier than To Date.
        public const string res_ErrorLog = nameof(res_ErrorLog);
        public const string res_EventLogExportedSuccessfully = nameof(res_EventLogExportedSuccessfully);
        public const string res_ESDOn = nameof(res_ESDOn);//ESD is ON
        public const string res_Errors = nameof(res_Errors);//Errors
        public const string res_EncoderInformation = nameof(res_EncoderInformation);//Encoder Information
        public const string res_ExportedDateTime = nameof(res_ExportedDateTime);//Exported Date and Time
        public const string res_ErrorReporting = nameof(res_ErrorReporting);//Error Reporting
        public const string res_ErrorCode = nameof(res_ErrorCode);//Error Code
        public const string res_EventName = nameof(res_EventName);//Event Name
        public const string res_EventNames = nameof(res_EventNames);//Event Names
        public const string res_EventHash = nameof(res_EventHash);//Event Hash
        public const string res_Emergency = nameof(res_Emergency);//Emergency
        public const string res_EnablePositionerModeSuccessful = nameof(res_EnablePositionerModeSuccessful);
        public const string res_EnablePositionerModeNotSuccessful = nameof(res_EnablePositionerModeNotSuccessful);
        public const string res_ExportedTimestamp = nameof(res_ExportedTimestamp);//Exported Timestamp
        public const string res_ElapsedTimeInSec = nameof(res_ElapsedTimeInSec);//Elapsed Time In Sec
        public const string res_EmailId = nameof(res_EmailId);//E-mail Id
        public const string res_ErrorTitle = nameof(res_ErrorTitle);//Enter Error Title
        public const string res_ErrorDescription = nameof(res_ErrorDescription);
        public const string res_EnterErrorDescription = nameof(res_EnterErrorDescription);//Enter Error description
        public const string res_EnterErrorTitle = nameof(res_EnterErrorTitle);//Enter Error Title
        public const string res_EntireConfiguration = nameof(res_EntireConfiguration);//Entire Configuration
        public const string res_EditObjectValue = nameof(res_EditObjectValue);//Edit Object Value
        public const string res_ExportIcon = nameof(res_ExportIcon);//Export to .exp
        public const string res_ExportIni = nameof(res_ExportIni);//Export to .ini
        public const string res_ExportConfirmationMessage = nameof(res_ExportConfirmationMessage);
        public const string res_ExportFailureMessage = nameof(res_ExportFailureMessage);
        public const string res_ExportSuccessfullMessage = nameof(res_ExportSuccessfullMessage);
        public const string res_EOLSettings = nameof(res_EOLSettings);//EOL Settings
        public const string res_ExcelNotInstalled = nameof(res_ExcelNotInstalled);//Excel is not installed on this machine.
        public const string res_EOLReportName = nameof(res_EOLReportName);//EOL Report
        public const string res_EOLErrorReport = nameof(res_EOLErrorReport);//EOL Error Report
        public const string res_EOLConfigurationReport = nameof(res_EOLConfigurationReport);//EOL Configuration Report
        public const string res_EepromMemoryfailure = nameof(res_EepromMemoryfailure);//EEPROM Memory failure
        public const string res_EnterFactoryPassword = nameof(res_EnterFactoryPassword);//Enter Factory Password
        public const string res_SetNewPassword = nameof(res_SetNewPassword);//Set New Password
        public const string res_EFS = nameof(res_EFS);//EFS
        public const string res_F01 = nameof(res_F01);//F01
        public const string res_FactoryActuatorVariant = nameof(res_FactoryActuatorVariant);//Factory actuator variant:Fail
        public const string res_FullScreen = nameof(res_FullScreen);
        public const string res_Fieldbus = nameof(res_Fieldbus);//Fieldbus
        public const string res_Filter = nameof(res_Filter);//Filter
        public const string res_FailedSelfTest = nameof(res_FailedSelfTest);//The device has failed the self-test.\nPlease check the related alarms
        public const string res_FailedToSaveData=nameof(res_FailedToSaveData);//Failed to save data.
        public const string res_FeaturesAreAvailable = nameof(res_FeaturesAreAvailable);
        public const string res_FST = nameof(res_FST);//FST
        public const string res_FinishCalibration = nameof(res_FinishCalibration);//Finish
        public const string res_FailedToReadBootLoaderAndAppVersion = nameof(res_FailedToReadBootLoaderAndAppVersion);//Failed To Read BootLoader And Application Version
        public const string res_FailedToReadBootLoaderAndAPPCRC = nameof(res_FailedToReadBootLoaderAndAPPCRC);//Failed To Read BootLoader And Application CRC
        public const string res_FileIstoolarge = nameof(res_FileIstoolarge);//File is too large
        public const string res_FailedToLoadBlock = nameof(res_FailedToLoadBlock);//Failed to load block
        public const string res_FailedToUpgradeApplication = nameof(res_FailedToUpgradeApplication);
        public const string res_FailedToStartBootLoader = nameof(res_FailedToStartBootLoader);
        public const string res_Failedtoupgradebootloader = nameof(res_Failedtoupgradebootloader);//Failed to upgrade bootloader
        public const string res_FailedToStartApplication = nameof(res_FailedToStartApplication);//START_APPLICATION Failed
        public const string res_FailedToUpgradeApplicationForCCM = nameof(res_FailedToUpgradeApplicationForCCM);
        public const string res_FailedToDownloadFirmwareInCCM = nameof(res_FailedToDownloadFirmwareInCCM);//Failed To Download Firmware In CCM
        public const string res_FirmwareAndLanguageFileToDownload = nameof(res_FirmwareAndLanguageFileToDownload);//Firmware and language file to download
        public const string res_FirmwareFileToDownload = nameof(res_FirmwareFileToDownload);//Firmware file to download
        public const string res_FSTArchiveWarningMessage = nameof(res_FSTArchiveWarningMessage);
        public const string res_FwCurrentVersions = nameof(res_FwCurrentVersions);//Current FW Versions
        public const string res_FWDwonloadActuatorShallBeInStopMode = nameof(res_FWDwonloadActuatorShallBeInStopMode);//Actuator should be in STOP mode before downloading new firmware.
        public const string res_FWVersionReadSuccess =nameof(res_FWVersionReadSuccess);//FW versions read success
        public const string res_FWVersionReadFail =  nameof(res_FWVersionReadFail);//FW versions read fail
        public const string res_FDIBadPacketErrorMsg = nameof(res_FDIBadPacketErrorMsg);//Bad packet error.\nTry reconnecting the device and start FDI again.
        public const string res_FailureReason = nameof(res_FailureReason);//Failure Reason
        /// <summary>
        /// This key sits in the F block although it starts with "Data". Lookup uses only the name.
        /// </summary>
        public const string res_DataExportFailure = nameof(res_DataExportFailure);//Data export failure
        public const string res_FailedToWriteData=nameof(res_FailedToWriteData);//Failed to write data.
        public const string res_FailedToReadData=nameof(res_FailedToReadData);//Failed to read data.
        public const string res_FailedToCheckUpdate = nameof(res_FailedToCheckUpdate);//Failed To Check For Update! Check Internet Connection!
        public const string res_FWDownloadNotSupported = nameof(res_FWDownloadNotSupported);//Firmware Download Is Not Supported!
        public const string res_FileCorrupt = nameof(res_FileCorrupt);//xxprogram files corrupt
        public const string res_FailedBootloaderInformation = nameof(res_FailedBootloaderInformation);//Failed bootloader information
        public const string res_FailedValidatedAppData = nameof(res_FailedValidatedAppData);//Failed validated application data
        public const string res_FailedStartApplication = nameof(res_FailedStartApplication);//Failed to start application
        public const string res_For = nameof(res_For);//For
        public const string res_FactoryBackup = nameof(res_FactoryBackup);//Factory Backup
        public const string res_FailSafeOperationMessage = nameof(res_FailSafeOperationMessage);
        public const string res_Failsafe = nameof(res_Failsafe);//Failsafe
        public const string res_FailedToLoadHistoryLog = nameof(res_FailedToLoadHistoryLog);//Failed To Load History Log
        public const string res_ForUserLevel = nameof(res_ForUserLevel);//For User Level 
        public const string res_FailToWriteFWData = nameof(res_FailToWriteFWData);
        public const string res_FailSafeQuarterturn = nameof(res_FailSafeQuarterturn);//QuarterTurn Failsafe
        public const string res_CompactQuarterturn = nameof(res_CompactQuarterturn);//QuarterTurn Compact
        public const string res_CurrentTab = nameof(res_CurrentTab);//Current Tab
        public const string res_FailSafeLinear = nameof(res_FailSafeLinear);//Linear Failsafe
        public const string res_FailedToWriteActuatorType = nameof(res_FailedToWriteActuatorType);
        public const string res_FirmwareFileMissingMessage = nameof(res_FirmwareFileMissingMessage);
        public const string res_FWDwonloadEnableNewFWUpdate = nameof(res_FWDwonloadEnableNewFWUpdate);//Do you want to enable New FW Update in Actuator?
        public const string res_FailedToPerformOpenOperation = nameof(res_FailedToPerformOpenOperation);//Failed To Perform Open Operation
        public const string res_FailedToPerformCloseOperation = nameof(res_FailedToPerformCloseOperation);//Failed To Perform Close Operation
        public const string res_FreeText = nameof(res_FreeText);//Free Text
        public const string res_FailedWrite = nameof(res_FailedWrite);//Failed to write
        public const string res_FolderPath = nameof(res_FolderPath);
        public const string res_FailWriteOperation = nameof(res_FailWriteOperation);
        public const string res_Frequency = nameof(res_Frequency);//Frequency
        public const string res_FastRead = nameof(res_FastRead);//Fast Read
        public const string res_FailureObjectList = nameof(res_FailureObjectList);//Failure Object List
        public const string res_Failed = nameof(res_Failed);//Failed
        public const string res_FailedToSwitchBaudRate = nameof(res_FailedToSwitchBaudRate);//Failed To SwitchBaud Rate
        public const string res_FailedToSetUserLevel = nameof(res_FailedToSetUserLevel);//Failed To Set User Level
        public const string res_FailedToSetLocalDispalyPassword = nameof(res_FailedToSetLocalDispalyPassword);
        public const string res_FailedToReadControlMode = nameof(res_FailedToReadControlMode);//Failed to read control mode
        public const string res_GridLines = nameof(res_GridLines);//Grid Lines
        public const string res_Go = nameof(res_Go);//Go
        public const string res_General = nameof(res_General);//General
        public const string res_GettingUpdatesInfo = nameof(res_GettingUpdatesInfo);
        public const string res_GraphLoadingFailureMessage = nameof(res_GraphLoadingFailureMessage);
        public const string res_GroupName = nameof(res_GroupName);
        public const string res_GreenLED = nameof(res_GreenLED);
        public const string res_GenerateReport = nameof(res_GenerateReport);
        public const string res_Help = nameof(res_Help);
        public const string res_HighlightOverlay = nameof(res_HighlightOverlay);
        public const string res_HostCommandESDIsDisable = nameof(res_HostCommandESDIsDisable);//Host override command is disable in ESD action
        public const string res_Hart = nameof(res_Hart);//HART
        public const string res_Hexadecimal = nameof(res_Hexadecimal);
        public const string res_HistoryLog = nameof(res_HistoryLog);//History Log
        public const string res_HistoryLogFilter = nameof(res_HistoryLogFilter);
        public const string res_HydraulicPressure = nameof(res_HydraulicPressure);//Hydraulic Pressure
        public const string res_HistoryClearSuccess = nameof(res_HistoryClearSuccess);//History log is cleared.
        public const string res_HistoryClearFailure = nameof(res_HistoryClearFailure);//History log is not cleared.
        public const string res_HighlightedOverlayText = nameof(res_HighlightedOverlayText);//hightlighted Overlay Text
        public const string res_Hz = nameof(res_Hz);//Hz.
        public const string res_IPAddress = nameof(res_IPAddress);
        public const string res_IPPort = nameof(res_IPPort);
        public const string res_ImportConfigIsCompleted = nameof(res_ImportConfigIsCompleted);//xxIPC:Operation:Successfull:Nonfactory:Config file Read
        public const string res_ImportConfigIsCompletedForFactorySettings = nameof(res_ImportConfigIsCompletedForFactorySettings);
        public const string res_InvalidPassword = nameof(res_InvalidPassword);
        public const string res_InvalidResponseMsgID = nameof(res_InvalidResponseMsgID);//Invalid Response Msg ID
        public const string res_InvalidCRC = nameof(res_InvalidCRC);//Invalid CRC
        public const string res_IsResponding = nameof(res_IsResponding);//is responding
        public const string res_InvalidFile = nameof(res_InvalidFile);//Invalid File :
        public const string res_IndexOutOfRangeException = nameof(res_IndexOutOfRangeException);//Index was outside bounds of the array
        public const string res_InvalidCCMFileIsSelected = nameof(res_InvalidCCMFileIsSelected);//Invalid CCM File is Selected.
        public const string res_InvalidCCMHexFile = nameof(res_InvalidCCMHexFile);
        public const string res_ICONRS232Settings = nameof(res_ICONRS232Settings);//ICON RS232 Settings
        public const string res_ICONRS232 = nameof(res_ICONRS232);//ICON RS232
        public const string res_ICONRS232NetworkScan = nameof(res_ICONRS232NetworkScan);//ICON RS232 network scan
        public const string res_ICON3000 = nameof(res_ICON3000);//ICON 3000
        public const string res_ICON2000 = nameof(res_ICON2000);//ICON 2000
        public const string res_Information = nameof(res_Information);//Information
        public const string res_InterlockSuccessful = nameof(res_InterlockSuccessful);//Inter lock is successful.
        public const string res_InterlockNotSuccessful = nameof(res_InterlockNotSuccessful);//Inter lock is not successful.
        public const string res_InvalidTravelLimit = nameof(res_InvalidTravelLimit);//Invalid travel limit
        public const string res_InitializeEncryptionSuccessful = nameof(res_InitializeEncryptionSuccessful);
        public const string res_InitializeEncryptionNotSuccessful = nameof(res_InitializeEncryptionNotSuccessful);
        public const string res_InitializeEncryption = nameof(res_InitializeEncryption);//Initialize Encryption
        public const string res_IgnoreParameters = nameof(res_IgnoreParameters);//Ignore parameters
        public const string res_Interface = nameof(res_Interface);//Interface
        public const string res_ImportedThirdPartyFile = nameof(res_ImportedThirdPartyFile);//Imported Third Party Configuration File
        public const string res_IniFileSelectMsg = nameof(res_IniFileSelectMsg);//Select INI file
        public const string res_IniFileLoadFail =nameof(res_IniFileLoadFail);//INI File LoadFail
        public const string res_ImportConfig = nameof(res_ImportConfig);//Import Configuration
        public const string res_ImportIni = nameof(res_ImportIni);//Import INI
        public const string res_Item = nameof(res_Item);
        public const string res_Ignore = nameof(res_Ignore);//Ignore
        public const string res_Italy = nameof(res_Italy);//Italy
        public const string res_INIFileName = nameof(res_INIFileName);//Ini file name
        public const string res_ItemNumber = nameof(res_ItemNumber);//Item Number
        public const string res_InputFrequency = nameof(res_InputFrequency);//Input Frequency
        public const string res_InputOutput = nameof(res_InputOutput);//Input Output
        public const string res_ID = nameof(res_ID);//ID
        public const string res_ImportIcon = nameof(res_ImportIcon);//Import .ini and .cfg file
        public const string res_INIValue = nameof(res_INIValue);//'ini' Value
        public const string res_INIERROR = nameof(res_INIERROR);//Ini error
        public const string res_INIErrorOrCustomerRequest = nameof(res_INIErrorOrCustomerRequest);//"The following parameters with the value 'zero' could be a miss calibration or a specific customer project"
        public const string res_Kilobytes10to100 = nameof(res_Kilobytes10to100);//Kilobytes (10 to 100)
        public const string res_Key = nameof(res_Key);//Key
        public const string res_LoggerMode = nameof(res_LoggerMode);//Logger Mode
        public const string res_LoadingLanguages = nameof(res_LoadingLanguages);
        public const string res_LoadingUserInterface = nameof(res_LoadingUserInterface);
        public const string res_LoadingPreferenceSettings = nameof(res_LoadingPreferenceSettings);
        public const string res_Legend = nameof(res_Legend);//Legend
        public const string res_LoadingData = nameof(res_LoadingData);//Loading data
        public const string res_LogTraffictoWindow = nameof(res_LogTraffictoWindow);
        public const string res_LogTraffictoFile = nameof(res_LogTraffictoFile);
        public const string res_LoadConfig = nameof(res_LoadConfig);//Load Configuration
        public const string res_LoadingDataIsInProgress = nameof(res_LoadingDataIsInProgress);//Loading data is in progress.
        public const string res_LoadingDataIsCompleted = nameof(res_LoadingDataIsCompleted);//Loading data is Completed.";
        public const string res_LegalInfoApplicationTitle = nameof(res_LegalInfoApplicationTitle);
        /// <summary>
        /// This key differs only in case from res_LANGUAGE.
        /// </summary>
        public const string res_Language = nameof(res_Language);//Language
        public const string res_Local = nameof(res_Local);//Local
        public const string res_LoadConfigurationFromFile = nameof(res_LoadConfigurationFromFile);//Load Configuration From File
        public const string res_Liveencodervalue = nameof(res_Liveencodervalue);
        public const string res_LineThicknessColon = nameof(res_LineThicknessColon);//Line thickness:
        public const string res_Loadmpafile = nameof(res_Loadmpafile);
        public const string res_LoadingEncoderValue = nameof(res_LoadingEncoderValue);//Loading encoder values
        public const string res_LDMFirmwareUpgrade = nameof(res_LDMFirmwareUpgrade);//LDM Firmware Upgrade
        public const string res_LDMRDM1 = nameof(res_LDMRDM1);//LDM RDM 1
        public const string res_LDMRDM2 = nameof(res_LDMRDM2);//LDM RDM 2
        public const string res_LanguageFileToDownload = nameof(res_LanguageFileToDownload);//language file to download
        public const string res_LoadingConfiguration = nameof(res_LoadingConfiguration);//Loading Configuration
        public const string res_LoadConfigIsNotCompleted = nameof(res_LoadConfigIsNotCompleted);//xxIPC:Operation:NotSuccessfull:Nonfactory:Config file
        public const string res_LostMsg = nameof(res_LostMsg);//Lost msg
        public const string res_LoggerModeIsOff = nameof(res_LoggerModeIsOff);
        public const string res_LoopCurrentModeEnabled = nameof(res_LoopCurrentModeEnabled);//Loop Current Mode Enabled
        public const string res_Limit0Percent = nameof(res_Limit0Percent);//Limit 0 Percent
        public const string res_Limit100Percent = nameof(res_Limit100Percent);//Limit 100 Percent
        public const string res_LocalTime_MMDDYYYYHHMMSS = nameof(res_LocalTime_MMDDYYYYHHMMSS);//Local Time(MMDDYYYYHHMMSS)
        public const string res_LocalTimezone = nameof(res_LocalTimezone);//Local Timezone
        public const string res_LoadingFirmwareFile = nameof(res_LoadingFirmwareFile);//Loading firmwarefile
        public const string res_LocalPasswords = nameof(res_LocalPasswords);//Local Passwords
        public const string res_LoggedSince = nameof(res_LoggedSince);//Logged since
        public const string res_LockOperationMessage = nameof(res_LockOperationMessage);//Do you want to Lock Write Access?
        public const string res_Lock = nameof(res_Lock);//Lock
        public const string res_Locks = nameof(res_Locks);//Locks
        public const string res_Latched = nameof(res_Latched);//Latched
        public const string res_LocalDisplayPassword = nameof(res_LocalDisplayPassword);//Local Display Password
        public const string res_LicenseExpiredUpgrade = nameof(res_LicenseExpiredUpgrade);//License has expired, please upgrade.
        public const string res_Licensed = nameof(res_Licensed);//Licensed
        public const string res_LicenseStatus = nameof(res_LicenseStatus);//License status
        public const string res_LookNewDevices=nameof(res_LookNewDevices);//Look For New Devices
        public const string res_LocalTime = nameof(res_LocalTime);//Local time
        public const string res_LocalTimeColon = nameof(res_LocalTimeColon);//Local time:
        public const string res_LineNumber = nameof(res_LineNumber);//Line Number
        public const string res_LoadingPairedDevices = nameof(res_LoadingPairedDevices);//Loading paired device(s)...
        public const string res_Loc=nameof(res_Loc);//Loc
        /// <summary>
        /// The noted text has a {0} placeholder for the switch name.
        /// </summary>
        public const string res_LocalSwitch=nameof(res_LocalSwitch);//Local {0}
        public const string res_ListObjectFailedToImport = nameof(res_ListObjectFailedToImport);//List Object Failed To Import
        /// <summary>
        /// The noted text has a {0} placeholder for the file name.
        /// </summary>
        public const string res_LoadingFile = nameof(res_LoadingFile);//Loading {0}//File
        public const string res_LaunchLantavoAssistantMsg = nameof(res_LaunchLantavoAssistantMsg);//Please Launch LANTAVO Assistant to carry out the configuration
        public const string res_LastPVSTStatus = nameof(res_LastPVSTStatus);//Last PVST Status
        public const string res_MemoryMode = nameof(res_MemoryMode);//Memory Mode
        public const string res_Maximize = nameof(res_Maximize);//Maximize
        public const string res_Minimize = nameof(res_Minimize);//Minimize
        public const string res_Modbus = nameof(res_Modbus);//Modbus
        public const string res_Multiport = nameof(res_Multiport);//Multiport
        public const string res_MissouriCity = nameof(res_MissouriCity);//Missouri City, TX
        public const string res_MaximumSizeAuditLog = nameof(res_MaximumSizeAuditLog);//Maximum size of audit log
        public const string res_MAPI = nameof(res_MAPI);
        public const string res_ModbusNetworkScan = nameof(res_ModbusNetworkScan);//Modbus network scan
        public const string res_PortTimeoutDelayRange = nameof(res_PortTimeoutDelayRange);//Port timeout delay range
        public const string res_ModbusSettings = nameof(res_ModbusSettings);//Modbus Settings
        public const string res_Mode =nameof(res_Mode);
        public const string res_ModeNotPermitted = nameof(res_ModeNotPermitted);//Operation Cannot be Performed from this Mode
        public const string res_MandatoryFields = nameof(res_MandatoryFields);//Mandatory Fields:
        public const string res_MonitoringStarted = nameof(res_MonitoringStarted);//Monitoring Started
        public const string res_MultipleTagsMatchingMessage = nameof(res_MultipleTagsMatchingMessage);//Multiple tags matching your search. Please refine your search further.
        public const string res_MPAImportConfigIsCompleted = nameof(res_MPAImportConfigIsCompleted);//On(IPC):Import configuration:MPA:Successful
        public const string res_MemoryAddress = nameof(res_MemoryAddress);//Memory Address
        public const string res_Model = nameof(res_Model);//Model
        public const string res_MissedMsg = nameof(res_MissedMsg);//Missed msg
        public const string res_Make = nameof(res_Make);//Make
        public const string res_Manual = nameof(res_Manual);//Manual
        public const string res_ManualAuto = nameof(res_ManualAuto);//Manual/Auto
        public const string res_MultiturnSensorCalibrationOperationFailed = nameof(res_MultiturnSensorCalibrationOperationFailed);//Multiturn Sensor Calibration operation Failed.
        public const string res_MultiturnSensorCalibrationOperationSuccess = nameof(res_MultiturnSensorCalibrationOperationSuccess);//Multiturn Sensor Calibration operation Success.
        public const string res_MachineName = nameof(res_MachineName);
        public const string res_MasterType = nameof(res_MasterType);
        public const string res_MenuNumber = nameof(res_MenuNumber);//Menu Number
        public const string res_MinScaleValueColon = nameof(res_MinScaleValueColon);//Minimum Scale Value:
        public const string res_MaxScaleValueColon = nameof(res_MaxScaleValueColon);//Maximum Scale Value:
        public const string res_MinorTicksPerMajorColon = nameof(res_MinorTicksPerMajorColon);//Minor Ticks Per Major:
        public const string res_Min = nameof(res_Min);//Min
        public const string res_Max = nameof(res_Max);//Max
        public const string res_Mask = nameof(res_Mask);//Mask
        public const string res_Maximum = nameof(res_Maximum);//Maximum
        public const string res_Minimum = nameof(res_Minimum);//Minimum
        public const string res_MessageHEX = nameof(res_MessageHEX);//Message HEX
        public const string res_MainSupply = nameof(res_MainSupply);
        public const string res_MotorSpeed = nameof(res_MotorSpeed);//Motor Speed
        public const string res_ManualEdit = nameof(res_ManualEdit);
        public const string res_Manufacturer = nameof(res_Manufacturer);
        public const string res_ManufacturerCanExecute = nameof(res_ManufacturerCanExecute);

        public const string res_No = nameof(res_No);//No
        public const string res_NoReply = nameof(res_NoReply);
        public const string res_NoLog = nameof(res_NoLog);//No Log
        public const string res_NotActive = nameof(res_NotActive);
        public const string res_NotMonitoring = nameof(res_NotMonitoring);
        public const string res_NotMonitor = nameof(res_NotMonitor);
        public const string res_NORESPONSE = nameof(res_NORESPONSE);//NORESPONSE
        public const string res_Notes = nameof(res_Notes);//Notes
        public const string res_NetworkServiceConnected = nameof(res_NetworkServiceConnected);
        public const string res_NetworkServiceDisconnected = nameof(res_NetworkServiceDisconnected);
        /// <summary>
        /// The poll range in the noted text is display only.
        /// </summary>
        public const string res_NotePollingrangeforModbusprotocolis1253 = nameof(res_NotePollingrangeforModbusprotocolis1253);//Note:Poll range for Modbus protocol is 1 to 253.
        /// <summary>
        /// The noted text gives a different lower bound from
        /// res_NotePollingrangeforModbusprotocolis1253. The two keys are kept apart.
        /// </summary>
        public const string res_NotePollingrangeforModbusprotocolis0253 = nameof(res_NotePollingrangeforModbusprotocolis0253);//Note:Poll range for Modbus protocol is 0 to 253.
        public const string res_NotePollingInXTERS232InitialBaudRate = nameof(res_NotePollingInXTERS232InitialBaudRate);
        public const string res_NotePollingInXTERS232SwitchBaudRate = nameof(res_NotePollingInXTERS232SwitchBaudRate);
        public const string res_NotePollingInXTERS232ConnectedBaudRate = nameof(res_NotePollingInXTERS232ConnectedBaudRate);
        public const string res_None = nameof(res_None);//None
        public const string res_NoProfileDataToExport = nameof(res_NoProfileDataToExport);//No Profile Data To Export
        public const string res_NoCurveDataToExport = nameof(res_NoCurveDataToExport);//No Graph/Log Data To Export
        public const string res_NoFilteredEvents = nameof(res_NoFilteredEvents);//No Filtered Events
        public const string res_NotePollingrangeforRDMprotocolis0 = nameof(res_NotePollingrangeforRDMprotocolis0);//Note:PollingRangeForRDMpurotocolIs0
        public const string res_NetworkTreeAppearsCompletely = nameof(res_NetworkTreeAppearsCompletely);//Network tree appears completely only when all the devices respond.
        public const string res_NoModuleSelected = nameof(res_NoModuleSelected);//No module is selected for firmware download
        public const string res_NeuronID = nameof(res_NeuronID);//Neuron ID
        public const string res_NodeState = nameof(res_NodeState);//Node State
        public const string res_NoInformationAvailable = nameof(res_NoInformationAvailable);
        public const string res_NoEventLogToExport = nameof(res_NoEventLogToExport);
        public const string res_NegativeTimeEllapsedNotSave = nameof(res_NegativeTimeEllapsedNotSave);
        public const string res_NormalTime0 = nameof(res_NormalTime0);//Normal Time:0
        public const string res_NormalBootloaderOperation = nameof(res_NormalBootloaderOperation);//Device is in normal bootloader operation.
        public const string res_NewPasswordColon = nameof(res_NewPasswordColon);
        public const string res_NoUpdateAvailable = nameof(res_NoUpdateAvailable);//'No update is available.. You may only re-install'
        public const string res_NotEnoughSpace = nameof(res_NotEnoughSpace);//'Not enough space in your user profile.'
        public const string res_Name = nameof(res_Name);//Name
        public const string res_NumberOfRegisterRead = nameof(res_NumberOfRegisterRead);
        public const string res_NewValue = nameof(res_NewValue);// New Value
        public const string res_NewEvent = nameof(res_NewEvent);//New Event
        public const string res_NotLicensed = nameof(res_NotLicensed);//'Not Licensed'
        /// <summary>
        /// The noted text carries a \n escape, which needs converting to take effect.
        /// </summary>
        public const string res_NoteActuatorInSetupMode = nameof(res_NoteActuatorInSetupMode);//'!!!! kindly ensure to exit out of setup mode once Manufacturer and Factory parameters have been reviewed\nand do not restore factory backup without consent from concerned customer  !!!!'
        public const string res_Note = nameof(res_Note);//'Note: '
        public const string res_NoObjectToExport= nameof(res_NoObjectToExport);//No Object To Export
        public const string res_NoPairedDevice = nameof(res_NoPairedDevice);//No Paired device
        public const string res_NoObjectToRead = nameof(res_NoObjectToRead);//No Object to Read
        public const string res_NotesWithoutColon = nameof(res_NotesWithoutColon);//Notes
        /// <summary>
        /// The noted text carries a \n escape, which needs converting to take effect.
        /// </summary>
        public const string res_NoSaveDatasetIsCurrentlyOpenTag = nameof(res_NoSaveDatasetIsCurrentlyOpenTag);//'No Save! Dataset is currently open.\nCan Save when Tag is closed or a new Dataset is created or an existing Dataset is opened'
        /// <summary>
        /// The noted text carries a \n escape, which needs converting to take effect.
        /// </summary>
        public const string res_NoSaveDatasetIsCurrentlyOpen = nameof(res_NoSaveDatasetIsCurrentlyOpen);//'No Save! Dataset is currently open.\nCan Save when  a new Dataset is created or an existing Dataset is opened'
        public const string res_NoteForReopenTag = nameof(res_NoteForReopenTag);//'Access to Dataset will be closed, Clear tag name to reopen'


   

        public const string res_OK = nameof(res_OK);//OK
        public const string res_Open = nameof(res_Open);//Open
        /// <summary>
        /// The figure in the noted text is display only.
        /// </summary>
        public const string res_Of5000 = nameof(res_Of5000);//Kb of 5,000 Kb
        /// <summary>
        /// This key is distinct from res_OperaterID.
        /// </summary>
        public const string res_OperatorID = nameof(res_OperatorID);//Operator ID
        public const string res_Operations = nameof(res_Operations);
        public const string res_OtherOperations = nameof(res_OtherOperations);//Other Operations
        public const string res_Off = nameof(res_Off);//Off
        /// <summary>
        /// This key differs only in case from res_ON.
        /// </summary>
        public const string res_On = nameof(res_On);//On
        public const string res_OpenOff = nameof(res_OpenOff);//Open Off
        public const string res_OpenOn = nameof(res_OpenOn);//Open On
        public const string res_OnlyAlphanumerics = nameof(res_OnlyAlphanumerics);//Only Alpha-numeric
        public const string res_OptionalData = nameof(res_OptionalData);//Optional Data
        public const string res_OfflineDownloadSteps = nameof(res_OfflineDownloadSteps);//Offline Download Steps
        public const string res_OfflineDownloadReady = nameof(res_OfflineDownloadReady);//Offline download ready
        public const string res_OfflineUpdateAvailable = nameof(res_OfflineUpdateAvailable);//Offline update available
        public const string res_OfflineFileInfoNotFound = nameof(res_OfflineFileInfoNotFound);//Offline File Info Not Found.
        public const string res_OfflineUpdateFor = nameof(res_OfflineUpdateFor);//Offline update for
        public const string res_Others = nameof(res_Others);//Others
        public const string res_OldValue = nameof(res_OldValue);//Old Value
        public const string res_OverrideOperationMessage = nameof(res_OverrideOperationMessage);//Do you want to Override?
        public const string res_Override = nameof(res_Override);//Override
        public const string res_OperationIsSuccessful = nameof(res_OperationIsSuccessful);
        public const string res_OperationIsNotSuccessful = nameof(res_OperationIsNotSuccessful);
        /// <summary>
        /// The noted text has a {0} placeholder for the dataset name.
        /// </summary>
        public const string res_OverlayDatasetName = nameof(res_OverlayDatasetName);//Overlay {0}
        public const string res_OverlayMessage = nameof(res_OverlayMessage);//Overlay operation message
        public const string res_OpenOperation = nameof(res_OpenOperation);
        public const string res_ObjectID = nameof(res_ObjectID);//Object ID: 0x
        public const string res_ObjectIDWithoutColon = nameof(res_ObjectIDWithoutColon);//Object ID
        public const string res_OpenTorqueRelay1 = nameof(res_OpenTorqueRelay1);//Open Torque Relay 1
        public const string res_OpenTorqueRelay2 = nameof(res_OpenTorqueRelay2);//Open Torque Relay 2
        /// <summary>
        /// The key is "res_OperaterID", a separate entry from res_OperatorID.
        /// </summary>
        public const string res_OperaterID = nameof(res_OperaterID);
        public const string res_OrderConfNumber = nameof(res_OrderConfNumber);//Order Confirmation Number
        public const string res_ObjectName = nameof(res_ObjectName);
        public const string res_OperatorDetailSavedFailed = nameof(res_OperatorDetailSavedFailed);
        public const string res_OperatorDetailSavedSuccess = nameof(res_OperatorDetailSavedSuccess);
        public const string res_OperetorIDNotValid = nameof(res_OperetorIDNotValid);//'OperatorID not valid'
        public const string res_Opening = nameof(res_Opening);//Opening
        /// <summary>
        /// The key "res_ON" differs only in case from "res_On". A case-insensitive resource store
        /// would treat the two as one name.
        /// </summary>
        public const string res_ON = nameof(res_ON);//ON
        public const string res_OpeningExcelReport = nameof(res_OpeningExcelReport);//Opening Report
        public const string res_OutOfRange = nameof(res_OutOfRange);//OutOfRange
        public const string res_ObjectFailedNotes = nameof(res_ObjectFailedNotes);//'The Object(s) may have failed for following reasons, Host(read/write rights), Actuator(not invloved), Serial Link, or EPM vs Actuator coding issue'

        public const string res_Observer = nameof(res_Observer);//Observer

        public const string res_Percent = nameof(res_Percent);//Percent
        public const string res_PlotPoints = nameof(res_PlotPoints);//Plot Points
        public const string res_PositionPort = nameof(res_PositionPort);//Position Port
        public const string res_Position = nameof(res_Position);//Position
        public const string res_PositionPercentageTravel = nameof(res_PositionPercentageTravel);//Position As Percentage Travel
        public const string res_Protocol = nameof(res_Protocol);//Protocol
        public const string res_Progress = nameof(res_Progress);//Progress
        public const string res_PassedSelfTest = nameof(res_PassedSelfTest);//Passed Self-Test
        public const string res_Print = nameof(res_Print);//Print
        public const string res_PollingRange = nameof(res_PollingRange);//Polling range
        public const string res_Parity = nameof(res_Parity);
        public const string res_Port = nameof(res_Port);//Port
        public const string res_Preferences = nameof(res_Preferences);//Preferences
        public const string res_ProfileDiagnosticsStarted = nameof(res_ProfileDiagnosticsStarted);//Start Diagnostics For
        public const string res_ProblemWhileProfileDiagnostics = nameof(res_ProblemWhileProfileDiagnostics);//Problem While PST/FST Start Diagnostics .Please check the actuator configuration.
        public const string res_PaperSize = nameof(res_PaperSize);//Paper Size
        public const string res_PurgeLogEntries = nameof(res_PurgeLogEntries);//Purge Log Entries
        public const string res_Percentage = nameof(res_Percentage);
        /// <summary>
        /// The keys for ports 0 to 7 follow one pattern, PortNCalibration followed by Success or
        /// NotSuccess. Any code that builds these names from a port number relies on that exact
        /// spelling.
        /// </summary>
        public const string res_Port0CalibrationSuccess = nameof(res_Port0CalibrationSuccess);
        public const string res_Port0CalibrationNotSuccess = nameof(res_Port0CalibrationNotSuccess);
        public const string res_Port1CalibrationSuccess = nameof(res_Port1CalibrationSuccess);
        public const string res_Port1CalibrationNotSuccess = nameof(res_Port1CalibrationNotSuccess);
        public const string res_Port2CalibrationSuccess = nameof(res_Port2CalibrationSuccess);
        public const string res_Port2CalibrationNotSuccess = nameof(res_Port2CalibrationNotSuccess);
        public const string res_Port3CalibrationSuccess = nameof(res_Port3CalibrationSuccess);
        public const string res_Port3CalibrationNotSuccess = nameof(res_Port3CalibrationNotSuccess);
        public const string res_Port4CalibrationSuccess = nameof(res_Port4CalibrationSuccess);
        public const string res_Port4CalibrationNotSuccess = nameof(res_Port4CalibrationNotSuccess);
        public const string res_Port5CalibrationSuccess = nameof(res_Port5CalibrationSuccess);
        public const string res_Port5CalibrationNotSuccess = nameof(res_Port5CalibrationNotSuccess);
        public const string res_Port6CalibrationSuccess = nameof(res_Port6CalibrationSuccess);
        public const string res_Port6CalibrationNotSuccess = nameof(res_Port6CalibrationNotSuccess);
        public const string res_Port7CalibrationSuccess = nameof(res_Port7CalibrationSuccess);
        public const string res_Port7CalibrationNotSuccess = nameof(res_Port7CalibrationNotSuccess);
        public const string res_Password = nameof(res_Password);
        public const string res_PleaseWait = nameof(res_PleaseWait);//Please wait
        public const string res_PleaseSelectCCMAnd = nameof(res_PleaseSelectCCMAnd);
        public const string res_PleaseSelect = nameof(res_PleaseSelect);//Please select
        /// <summary>
        /// The noted text shows a concatenated expression, but the resource holds plain text. Any
        /// line break must be written into the translation itself.
        /// </summary>
        public const string res_PSTArchiveWarningMessage = nameof(res_PSTArchiveWarningMessage);//"If the stored archive data is more than 15 days old,"+Environment.NewLine+"Actuator_Product_Suite suggests to archive PST/FST logs.";
        public const string res_PressureLogsArchivedSuccessfully = nameof(res_PressureLogsArchivedSuccessfully);
        public const string res_PressureLogsArchivedNotSuccessful = nameof(res_PressureLogsArchivedNotSuccessful);
        public const string res_PST = nameof(res_PST);//PST
        public const string res_PVST = nameof(res_PVST);//PVST
        public const string res_ParameterValuebeyondrange = nameof(res_ParameterValuebeyondrange);//Parameter value beyond range.
        public const string res_ParameterValuebeyondrangeSpecific = nameof(res_ParameterValuebeyondrangeSpecific);//at row
        public const string res_PWD = nameof(res_PWD);//Pwd
        public const string res_Program = nameof(res_Program);
        public const string res_PSTActuatorModeMessage = nameof(res_PSTActuatorModeMessage);//Actuator Must be in CCCW direction in OPEN for Open Torque Profiling and in CW direction in CLOSE For Close Torque Profiling for effective Torque Profile.
        public const string res_PSTNormalSuccessMsg = nameof(res_PSTNormalSuccessMsg);//Increase the ‘Normal Counts’ if more pressure cycles are needed...!
        public const string res_PSTBaselineSuccessMsg = nameof(res_PSTBaselineSuccessMsg);//Increase the ‘Baseline Counts’ if more piston pressure cycles ...!
        public const string res_PSTBaselineFailureMsg = nameof(res_PSTBaselineFailureMsg);//Increase the ‘Baseline Counts’ if more piston pressure cycles are needed.
        public const string res_PSTNormalFailureMsg = nameof(res_PSTNormalFailureMsg);//Increase the ‘Normal Counts’ if more pressure cycles are needed.
        public const string res_PositionPercentage = nameof(res_PositionPercentage);
        public const string res_PSTON = nameof(res_PSTON);//PST is Running...
        public const string res_PSTRerequisitesFailureMessage =nameof(res_PSTRerequisitesFailureMessage);//DA-Company/GenFault/Closed-Deviation/ESD/&&PFDEC=24/32/128/256
        public const string res_PSTRerequisitesFailureMessage_HART = nameof(res_PSTRerequisitesFailureMessage_HART);
        /// <summary>
        /// The noted text carries \n escapes. These become line breaks only if whatever shows the
        /// text converts them.
        /// </summary>
        public const string res_PSTModeOffExecutionFail = nameof(res_PSTModeOffExecutionFail);//"\nPST Off Mode is Selected in Configuration (PST Field - 0x3941).\nTo perform the PST, set 'Pressure Sensor Type' in Configurations as 'Normal' or 'Baseline'.\n"
        public const string res_PSTHardware1Alarm = nameof(res_PSTHardware1Alarm);
        public const string res_PSTMainSupplyAlarm = nameof(res_PSTMainSupplyAlarm);
        public const string res_PSTLostPhaseAlarm = nameof(res_PSTLostPhaseAlarm);
        public const string res_PSTHiTemperatureAlarm = nameof(res_PSTHiTemperatureAlarm);
        public const string res_PSTJammedValveAlarm = nameof(res_PSTJammedValveAlarm);
        public const string res_PSTHiTorqueAlarm = nameof(res_PSTHiTorqueAlarm);
        public const string res_PSTSpeedSensorAlarm = nameof(res_PSTSpeedSensorAlarm);
        public const string res_PSTK1ContactorAlarm = nameof(res_PSTK1ContactorAlarm);
        public const string res_PSTK2ContactorAlarm = nameof(res_PSTK2ContactorAlarm);
        public const string res_PSTSelectorInOff = nameof(res_PSTSelectorInOff);
        public const string res_PSTLocalStop = nameof(res_PSTLocalStop);
        public const string res_PSTRemoteStop = nameof(res_PSTRemoteStop);
        public const string res_PSTESD = nameof(res_PSTESD);//ESD is Active
        public const string res_PSTFailSafe = nameof(res_PSTFailSafe);
        public const string res_PSTConfigurationAlarm = nameof(res_PSTConfigurationAlarm);
        public const string res_PSTPositionSensorAlarm = nameof(res_PSTPositionSensorAlarm);
        public const string res_PSTThermostatAlarm = nameof(res_PSTThermostatAlarm);
        public const string res_PSTInProgress = nameof(res_PSTInProgress);//PST - Running
        public const string res_NoPSTCommand = nameof(res_NoPSTCommand);//None
        public const string res_PSTPassed = nameof(res_PSTPassed);//Passed
        public const string res_PSTFailedTPST = nameof(res_PSTFailedTPST);//PST TEST TIME exceeds
        public const string res_PSTFailedTRET = nameof(res_PSTFailedTRET);//Return Trip Time exceeds
        public const string res_PSTFailedOVTR = nameof(res_PSTFailedOVTR);//Failed Revolution will exceed Over Travel Limit 
        public const string res_PSTReset = nameof(res_PSTReset);//Active Alarms has been cleared and the Cause of ESD (reason) is set to  No Action
        public const string res_PSTExecutionFail = nameof(res_PSTExecutionFail);//Execution Fail
        /// <summary>
        /// This key has the same noted text as res_PSTBaselineFailureMsg but is its own entry.
        /// </summary>
        public const string res_PSTBaselineSuccessMsgWithoutPSTMode = nameof(res_PSTBaselineSuccessMsgWithoutPSTMode);//Increase the ‘Baseline Counts’ if more piston pressure cycles are needed.
        /// <summary>
        /// This key has the same noted text as res_PSTNormalFailureMsg but is its own entry.
        /// </summary>
        public const string res_PSTNormalSuccessMsgWithoutPSTMode = nameof(res_PSTNormalSuccessMsgWithoutPSTMode);//Increase the ‘Normal Counts’ if more pressure cycles are needed.
        /// <summary>
        /// The noted text carries &lt;/br&gt; markup, so whatever shows it must interpret that
        /// markup.
        /// </summary>
        public const string res_PSTPositionErrorMessage = nameof(res_PSTPositionErrorMessage);//Ensure PST start position error</br>-OSE - 100%</br>-1-OSE(1-95%)</br>-CSE(5-99%)</br>-CCM(11-95%)</br>-CCM Torque Profiling(11-48%)</br>-CCCM(5-89%)</br>-CCCM Torque Profiling 1(50-93%)</br>-CCCM Torque Profiling 2(5-48%)
        public const string res_ParametersName = nameof(res_ParametersName);//Parameters Name
        public const string res_ParametersFunctionPermissionsTitle = nameof(res_ParametersFunctionPermissionsTitle);
        public const string res_ParameterCategoryPermissionsTitle = nameof(res_ParameterCategoryPermissionsTitle);
        public const string res_ParameterVisibleToUser = nameof(res_ParameterVisibleToUser);//Parameter Visible To User Line 
        public const string res_PreparingForDownload=nameof(res_PreparingForDownload);
        public const string res_PVSTPreConditions = nameof(res_PVSTPreConditions);
        public const string res_Parameters = nameof(res_Parameters);//Parameters
        public const string res_ParameterPermissions = nameof(res_ParameterPermissions);//Parameter Permissions
        public const string res_PwdFieldEmpty = nameof(res_PwdFieldEmpty);//'Password fields empty'+"\n"+"Enter Any Password Values To Change Password"
        public const string res_PermissionChangedRescanMessage = nameof(res_PermissionChangedRescanMessage);//'Rescanning is required as permission has been changed'
        public const string res_PVSTStart = nameof(res_PVSTStart);//Start PVST
        public const string res_PSTOpeartionLabel = nameof(res_PSTOpeartionLabel);//Partial Stroke Test
        public const string res_Parameter = nameof(res_Parameter);//Parameter
        public const string res_ParameterName = nameof(res_ParameterName);//Parameter Name
        public const string res_PositionOrPieceNumber = nameof(res_PositionOrPieceNumber);
        public const string res_PasswordLevel = nameof(res_PasswordLevel);
        public const string res_PairedBluetoothDevices = nameof(res_PairedBluetoothDevices);//Paired bluetooth device(s)
        public const string res_PercentageSign = nameof(res_PercentageSign);
        /// <summary>
        /// The numbered port keys skip 7 and 8, so only these numbers resolve.
        /// </summary>
        public const string res_Port1 = nameof(res_Port1);
        public const string res_Port2 = nameof(res_Port2);
        public const string res_Port3 = nameof(res_Port3);
        public const string res_Port4 = nameof(res_Port4);
        public const string res_Port5 = nameof(res_Port5);
        public const string res_Port6 = nameof(res_Port6);
        public const string res_Port9 = nameof(res_Port9);
        public const string res_Passed = nameof(res_Passed);
        /// <summary>
        /// The six-character rule in the noted text is display only and is not enforced here.
        /// </summary>
        public const string res_PasswordMustContain6Char = nameof(res_PasswordMustContain6Char);//Password must contain 6 characters only
        public const string res_PasswordWrittenSuccessfully = nameof(res_PasswordWrittenSuccessfully);//Password is written successfully 
        /// <summary>
        /// The key text spells "Writting" with a double t, so it differs from the field name. The
        /// resource entry must match the literal, not the identifier.
        /// </summary>
        public const string res_PasswordWritingFailed="res_PasswordWrittingFailed";
        public const string res_PleaseEnterPassword = nameof(res_PleaseEnterPassword);//Please Enter Password

        public const string res_QuarterTurn = nameof(res_QuarterTurn);//Quarter Turn
    

        /// <summary>
        /// The key is the bare prefix "res_". Any resource entry named exactly "res_" is what this
        /// field reads.
        /// </summary>
        public const string res_ = nameof(res_);
        public const string res_RDMSlaveSendingDataInfo = nameof(res_RDMSlaveSendingDataInfo);//The Modbus Master is attempting to read or write data on the Actuator's Secondary Slave Communications Module. If this does not terminate quickly the 'OK' button may remain unavailable until the task completes.
        public const string res_RawValueInPositionDial = nameof(res_RawValueInPositionDial);//Disabled for Unavailability of Raw Values in Position Dial
        public const string res_Restore = nameof(res_Restore);//Restore
        public const string res_RDMSlaveProcessInfo = nameof(res_RDMSlaveProcessInfo);//The Actuator's main communications module is attempting to read or write data on the Actuator's Secondary Slave Communications Module. If this does not terminate quickly the 'OK' button may remain unavailable until the task completes.
        public const string res_RDMDiscardChanges = nameof(res_RDMDiscardChanges);//Due to communication failure on RDM module the send operation failed. Do you want to discard the changes?
        public const string res_ReturntoTestView = nameof(res_ReturntoTestView);//Return to Test View?
        public const string res_Relay5FunctionMessage = nameof(res_Relay5FunctionMessage);//Open Torque Relay 1 has been forced to a different Function
        public const string res_Read = nameof(res_Read);//Read
        public const string res_RDMSlaveInBackground = nameof(res_RDMSlaveInBackground);//Data read/write to the Actuator's Secondary Slave Communication Module will continue in the background.
        public const string res_Reports = nameof(res_Reports);//Reports
        public const string res_ResetDataset = nameof(res_ResetDataset);//Reset Dataset
        public const string res_ReadingConfiguartion = nameof(res_ReadingConfiguartion);//Reading Configuartion
        /// <summary>
        /// The key is "res_retrying", all lower case after the prefix, not the field name. The
        /// resource entry must use that exact spelling, and renaming the field does not change it.
        /// </summary>
        public const string res_Retrying = "res_retrying";//Retrying:
        public const string res_Remote = nameof(res_Remote);//Remote
        public const string res_ReadActuatorConfiguration = nameof(res_ReadActuatorConfiguration);//Reading Configuration
        public const string res_ResponseModeStatusIs = nameof(res_ResponseModeStatusIs);//Response mode status is
        public const string res_RDM1FirmwareUpgrade = nameof(res_RDM1FirmwareUpgrade);//Selected firmware upgrade for RM1 needs to be higher than already existing
        public const string res_RDM2FirmwareUpgrade = nameof(res_RDM2FirmwareUpgrade);//Selected firmware upgrade for RM2 needs to be higher than already existing
        public const string res_RDM1RDM2 = nameof(res_RDM1RDM2);//RDM1 & RDM2
        public const string res_RetryCountNetworkScan = nameof(res_RetryCountNetworkScan);//Retry Count
        public const string res_RTS = nameof(res_RTS);// RTS
        public const string res_Reset = nameof(res_Reset);// Reset
        public const string res_RCVTrans = nameof(res_RCVTrans);// RCV_TRANS
        public const string res_ReferenceTorqueLoadingNotSuccessfully = nameof(res_ReferenceTorqueLoadingNotSuccessfully);
        public const string res_ReferenceTorqueLoadingSuccessfully = nameof(res_ReferenceTorqueLoadingSuccessfully);
        /// <summary>
        /// The baud value is part of the key name. The 9600 and 115200 keys pair up.
        /// </summary>
        public const string res_RS232BaudRate115200OperationFailed = nameof(res_RS232BaudRate115200OperationFailed);//RS232 Baudrate Speed okwriting is failed,Please check connection between TEC2000 and PC
        public const string res_RS232BaudRate115200OperationSuccess = nameof(res_RS232BaudRate115200OperationSuccess);
        public const string res_RS232BaudRate9600OperationFailed = nameof(res_RS232BaudRate9600OperationFailed);
        public const string res_RS232BaudRate9600OperationSuccess = nameof(res_RS232BaudRate9600OperationSuccess);
        public const string res_RCPWithoutEndlimits1 = nameof(res_RCPWithoutEndlimits1);
        public const string res_RCPWithEndlimits2 = nameof(res_RCPWithEndlimits2);
        public const string res_RSPWithoutEndlimits3 = nameof(res_RSPWithoutEndlimits3);
        public const string res_RSPWithEndlimits4 = nameof(res_RSPWithEndlimits4);
        public const string res_RestoreParameters = nameof(res_RestoreParameters);//The current settings will be overwritten Resume Restore Operation?
        public const string res_RestoreParametersLabel = nameof(res_RestoreParametersLabel);//Restore Parameters
        public const string res_ResetMCU = nameof(res_ResetMCU);//Reset MCU
        public const string res_RTSACP = nameof(res_RTSACP);//RTSACP
        public const string res_RTSACPSettings = nameof(res_RTSACPSettings);//RTSACP Settings
        public const string res_RTSACPNetworkScan = nameof(res_RTSACPNetworkScan);//RTSACP Network Scan
        public const string res_ReadFirmwareDetails = nameof(res_ReadFirmwareDetails);//Reading Firmware Details
        public const string res_RemindMeAfter = nameof(res_RemindMeAfter);//Remind me after
        public const string res_RestoreDefaultValues = nameof(res_RestoreDefaultValues);//Restore Default Values
        public const string res_RestoreFactoryBackup = nameof(res_RestoreFactoryBackup);
        public const string res_RestoreWorkshopBackup = nameof(res_RestoreWorkshopBackup);
        public const string res_RestoreServiceBackup = nameof(res_RestoreServiceBackup);
        public const string res_RestoreCustomerBackup = nameof(res_RestoreCustomerBackup);
        public const string res_RestoreOldBackup = nameof(res_RestoreOldBackup);
        public const string res_ResetMCUCommandSkipped = nameof(res_ResetMCUCommandSkipped);//Reset MCU Command is skipped from execution.
        public const string res_RemoveFirmwareFile = nameof(res_RemoveFirmwareFile);//Remove firmware file
        public const string res_RegistrationCode = nameof(res_RegistrationCode);//Registration Code
        public const string res_Reload = nameof(res_Reload);//Reload
        public const string res_Revision = nameof(res_Revision);//Revision
        public const string res_ReadOperation = nameof(res_ReadOperation);//Read Operation
        public const string res_RW = nameof(res_RW);//Read/Write
        public const string res_ResponseHEX = nameof(res_ResponseHEX);//Response HEX
        public const string res_RedLEDAlarm = nameof(res_RedLEDAlarm);//Red LED - Alarm
        public const string res_ReadFromActautor = nameof(res_ReadFromActautor);//Read From  Actuator
        public const string res_RevisionColon = nameof(res_RevisionColon);//Revision: 
        public const string res_Retry = nameof(res_Retry);//Retry
        public const string res_RestOfWorld = nameof(res_RestOfWorld);//Restof The World
        public const string res_ReadProgressMessage=nameof(res_ReadProgressMessage);
        public const string res_ReadFailureMessage=nameof(res_ReadFailureMessage);
        public const string res_ReportGeneratedSuccess=nameof(res_ReportGeneratedSuccess);//Report Generated Success
        public const string res_ReportGeneratedFailure=nameof(res_ReportGeneratedFailure);//"Report Generated Failure"
        public const string res_RelayAndLED=nameof(res_RelayAndLED);//Relay and LED
        public const string res_Rem=nameof(res_Rem);//Rem
        public const string res_RPM = nameof(res_RPM);//RPM
        public const string res_RuntimeData =nameof(res_RuntimeData);//Runtimee Data
        public const string res_ReportDefaultPathMessage = nameof(res_ReportDefaultPathMessage);//Default File path used %userprofile%\Documents\Reports\PST_FST -> to create PST file -> %userprofile%\Documents\Reports\Yearmonthdateday(1)\PST
        public const string res_ReportDoesNotExist=nameof(res_ReportDoesNotExist);//Report File Does Not Exist
        public const string res_ReportFileOpenWarning=nameof(res_ReportFileOpenWarning);//"Close 'ActuatorName' excel sheet before generating report for this Datalogger version1"
        public const string res_SelectCurve = nameof(res_SelectCurve);//'Select Curve(s)'
        public const string res_StartDateMDYYYY= nameof(res_StartDateMDYYYY);//'Start Date(MMDDYYYY)'
        public const string res_StartTime = nameof(res_StartTime);//'Start Time'
        public const string res_SampleInterval=nameof(res_SampleInterval);//'Sample Interval'
        public const string res_SetDefaultYAxis = nameof(res_SetDefaultYAxis);//'Set Default Y Axis'
        public const string res_SoftwareRevision = nameof(res_SoftwareRevision);
        public const string res_Status0ActiveSlave = nameof(res_Status0ActiveSlave);//Status 0; Active Slave
        public const string res_Status0PrimarySlave = nameof(res_Status0PrimarySlave);//res_Status0PrimarySlave
        public const string res_Status0BackupSlave = nameof(res_Status0BackupSlave);//res_Status0BackupSlave
        public const string res_Status0Internal = nameof(res_Status0Internal);
        public const string res_Status1SPC = nameof(res_Status1SPC);//Status 1; SPC
        public const string res_Status1DPState = nameof(res_Status1DPState);//Status 1; DP_State
        public const string res_Status1WatchDog = nameof(res_Status1WatchDog);
        public const string res_Status2BaudRate = nameof(res_Status2BaudRate);
        public const string res_Status2CurrentModule = nameof(res_Status2CurrentModule);
        public const string res_Status0 = nameof(res_Status0);//Status 0
        public const string res_Status1 = nameof(res_Status1);//Status 1
        public const string res_Status2 = nameof(res_Status2);//Status 2
        public const string res_Stop = nameof(res_Stop);//Stop
        public const string res_Save = nameof(res_Save);//Save
        public const string res_Status = nameof(res_Status);//Status
        public const string res_Start = nameof(res_Start);//Start
        public const string res_SaveChanges = nameof(res_SaveChanges);//Save Changes
        public const string res_Sendingdatatodevice = nameof(res_Sendingdatatodevice);//Sending data to device
        public const string res_SetActuatortoStopMode = nameof(res_SetActuatortoStopMode);//Set Actuator To Stop Mode
        public const string res_ServiceIsNotRunning = nameof(res_ServiceIsNotRunning);//Device may be communicating with other tools. Close any other tools that are using the device.
        public const string res_ServiceIsNotRunningFromRightLocation = nameof(res_ServiceIsNotRunningFromRightLocation);//DCMlink communication service is not running. Reinstall your application.
        public const string res_Selectedconfigurationfileisinvalid = nameof(res_Selectedconfigurationfileisinvalid);//Selected configuration file is invalid.
        /// <summary>
        /// The noted text uses "#" as a marker within the message. A translation must keep it
        /// wherever it is split or replaced.
        /// </summary>
        public const string res_Selectedconfigurationfiledoesntcontainallregister = nameof(res_Selectedconfigurationfiledoesntcontainallregister);//"Selected configuration file doesn't contain all register set for the device.#Do you still want to continue?
        public const string res_SaveDataset = nameof(res_SaveDataset);//Save Dataset

        public const string res_SlNo = nameof(res_SlNo);//SL.NO
        public const string res_SelectAllCategory = nameof(res_SelectAllCategory);//Select All Category
        public const string res_SetPoint = nameof(res_SetPoint);//Set Point
        public const string res_Server = nameof(res_Server);//Server
        public const string res_SMTP = nameof(res_SMTP);//SMTP
        public const string res_Scan = nameof(res_Scan);//Scan
        public const string res_StartIPAddress = nameof(res_StartIPAddress);
        public const string res_Scheduler = nameof(res_Scheduler);//Scheduler
        public const string res_Seconds = nameof(res_Seconds);//Seconds
        public const string res_ScanAndDisplayOnlyDevice = nameof(res_ScanAndDisplayOnlyDevice);//Scan and display only this device type
        public const string res_StopBits = nameof(res_StopBits);
        public const string res_SetPointPort = nameof(res_SetPointPort);//Set Point Port
        public const string res_SavingConfiguration = nameof(res_SavingConfiguration);//Saving Configuration
        public const string res_SetupModeFailure = nameof(res_SetupModeFailure);//Actuator is in remote mode. Change ESD signal to low or if you using Bluetooth switch on local.
        public const string res_SynchronizingClock = nameof(res_SynchronizingClock);//Synchronizing Clock
        public const string res_Simulate = nameof(res_Simulate);//Simulate
        public const string res_StartDiagnostics = nameof(res_StartDiagnostics);//Start Diagnostics
        public const string res_ShowFilteredEventsMessage = nameof(res_ShowFilteredEventsMessage);//"Showing Filtered Events"
        public const string res_StartingPST = nameof(res_StartingPST);
        public const string res_StartingFST = nameof(res_StartingFST);
        public const string res_ShowLiveEncoder = nameof(res_ShowLiveEncoder);//Show Live Encoder
        public const string res_StartDownloadMessage = nameof(res_StartDownloadMessage);//"This operation will restart your MCU, Do you want to continue?"
        public const string res_ScheduledTaskNotApplicable = nameof(res_ScheduledTaskNotApplicable);
        public const string res_SquawkFailureMsg = nameof(res_SquawkFailureMsg);
        /// <summary>
        /// These Actuator keys sit among the S keys, and their placement has no effect on lookup.
        /// </summary>
        public const string res_ActuatorResetFailureMsg = nameof(res_ActuatorResetFailureMsg);//Unable to perform Reset
        public const string res_ActuatorResetSuccessMsg = nameof(res_ActuatorResetSuccessMsg);//Reset performed Successfully
        public const string res_StatusSelection = nameof(res_StatusSelection);//Status Selection
        public const string res_SoftwarePICRevision = nameof(res_SoftwarePICRevision);//Software PIC Revision
        public const string res_SetReferenceTorqueProfile = nameof(res_SetReferenceTorqueProfile);//Do you want to set this PST curve as reference profile?
        public const string res_ScheduledTaskNotApplicableForNewTag = nameof(res_ScheduledTaskNotApplicableForNewTag);//Scheduled task is not applicable for new tag.
        public const string res_SynchronizeClock = nameof(res_SynchronizeClock);//Synchronize Clock
        
        public const string res_SelectTime_MMDDYYYYHHMMSS = nameof(res_SelectTime_MMDDYYYYHHMMSS);//Select Time(MM/DD/YYYY HH:MM:SS)
        public const string res_SetDateAndTime = nameof(res_SetDateAndTime);//Set Date and Time
        public const string res_SetReferenceTorqueSuccessful = nameof(res_SetReferenceTorqueSuccessful);
        public const string res_SetReferenceTorqueFailed = nameof(res_SetReferenceTorqueFailed);
        public const string res_SetOpenTorqueCurveReferenceSuccessful = nameof(res_SetOpenTorqueCurveReferenceSuccessful);
        public const string res_SetOpenTorqueCurveReferenceFailed = nameof(res_SetOpenTorqueCurveReferenceFailed);
        public const string res_SetCloseTorqueCurveReferenceSuccessful = nameof(res_SetCloseTorqueCurveReferenceSuccessful);
        public const string res_SetCloseTorqueCurveReferenceFailed = nameof(res_SetCloseTorqueCurveReferenceFailed);
        public const string res_SelectDriveForDownload = nameof(res_SelectDriveForDownload);
        public const string res_SelectDisk = nameof(res_SelectDisk);//Please select disk or folder path to carry updates
        public const string res_SelectDiskToCarryUpdates = nameof(res_SelectDiskToCarryUpdates);
        /// <summary>
        /// The Wink, WriteOperation and Save keys sit within the S group. Their order has no effect
        /// on lookup.
        /// </summary>
        public const string res_WinkFailureMsg = nameof(res_WinkFailureMsg);
        public const string res_WriteOperationXTERS232ActuatorLocalMode = nameof(res_WriteOperationXTERS232ActuatorLocalMode);
        public const string res_WriteOperationXTERS232ActuatorRemoteMode = nameof(res_WriteOperationXTERS232ActuatorRemoteMode);
        public const string res_SaveInvaliddateTimeConfirmMessage = nameof(res_SaveInvaliddateTimeConfirmMessage);//Invalid device Date/Time - Please set correct device Date/Time
        /// <summary>
        /// This key has the same noted text as res_SetReferenceClose but is a separate entry.
        /// </summary>
        public const string res_SetReferenceOpen = nameof(res_SetReferenceOpen);//Is PST Successful?
        /// <summary>
        /// This key has the same noted text as res_SetReferenceOpen but is a separate entry.
        /// </summary>
        public const string res_SetReferenceClose = nameof(res_SetReferenceClose);//Is PST Successful?
        public const string res_SetReferencePSTCurveSuccessful = nameof(res_SetReferencePSTCurveSuccessful);
        public const string res_SetReferencePSTCurveFailed = nameof(res_SetReferencePSTCurveFailed);
        /// <summary>
        /// The speed keys differ only by the numeric suffix, 115200 or 9600.
        /// </summary>
        public const string res_SetSpeed115200 = nameof(res_SetSpeed115200);
        public const string res_SetSpeed9600 = nameof(res_SetSpeed9600);
        public const string res_SetAsReferenceCnfMessage = nameof(res_SetAsReferenceCnfMessage);
        public const string res_StartCalibration = nameof(res_StartCalibration);//'Start Calibration'
        public const string res_SelfCalibration = nameof(res_SelfCalibration);//"Self Calibration"
        public const string res_StartingSelfCalibration = nameof(res_StartingSelfCalibration);//Starting Self-Calibration
        public const string res_SelfCalibrationPreConditionNotMetReason = nameof(res_SelfCalibrationPreConditionNotMetReason);
        /// <summary>
        /// The noted text carries &lt;/br&gt; markup for line breaks.
        /// </summary>
        public const string res_SelfCalibrationPressureLoadingNotSuccessfully = nameof(res_SelfCalibrationPressureLoadingNotSuccessfully);//"Running self-calibration facilitates automatic calibration of 'Closed Pressure', 'Commanded Open Pressure', 'Last Stop Pressure 1' and 'Last Stop Pressure 2' with internal pressure sensors.</br>Before running self-calibration use field calibration to calibrate the external pressure sensors."
        public const string res_SelfCalibrationTitle = nameof(res_SelfCalibrationTitle);//"Self Calibration"
        public const string res_SelfCalibrationFailSetupModeOn = nameof(res_SelfCalibrationFailSetupModeOn);//"Please disable setup mode before doing self calibration."
        public const string res_SystemBackup1 = nameof(res_SystemBackup1);//'(System Backup1 + Customer Backup)/1'
        public const string res_SystemAndCustomBackup3 = nameof(res_SystemAndCustomBackup3);//'(System Backup1 + Customer Backup)/2'
        public const string res_SynchronizeClockOperationFailed = nameof(res_SynchronizeClockOperationFailed);//Synchronize Clock operation Failed.
        public const string res_SynchronizeClockOperationSuccess = nameof(res_SynchronizeClockOperationSuccess);//Synchronize Clock operation Success.
        public const string res_SetCurrentUserLevel = nameof(res_SetCurrentUserLevel);//Set Current User Level
        public const string res_SetCurrentUserLevelSuccessful = nameof(res_SetCurrentUserLevelSuccessful);//Setting current user level is successful.
        public const string res_SetSmartCode = nameof(res_SetSmartCode);//Set Smart Code
        public const string res_Set = nameof(res_Set);//Set
        public const string res_SetSmartCodeSuccessful = nameof(res_SetSmartCodeSuccessful);
        public const string res_SetSmartCodeNotSuccessful = nameof(res_SetSmartCodeNotSuccessful);
        public const string res_SetKKSNumber = nameof(res_SetKKSNumber);//Set KKS Number
        public const string res_SetKKSNumberSuccessful = nameof(res_SetKKSNumberSuccessful);//Setting KKS number is successful.
        public const string res_SetKKSNumberNotSuccessful = nameof(res_SetKKSNumberNotSuccessful);//Setting KKS number is not successful.
        public const string res_SetCurrentUserLevelNotSuccessful = nameof(res_SetCurrentUserLevelNotSuccessful);//Setting current user level is not successful.
        public const string res_SetBySmartCode = nameof(res_SetBySmartCode);//Set By Smart Code
        public const string res_ScanAddresses = nameof(res_ScanAddresses);//Scan Addresses
        public const string res_SerialPortInformation = nameof(res_SerialPortInformation);//Serial Port Information
        public const string res_Snooze = nameof(res_Snooze);// Snooze
        /// <summary>
        /// The noted text has empty braces, {}. string.Format rejects those, so the translated text
        /// must use a numbered placeholder if it is passed to string.Format.
        /// </summary>
        public const string res_SuccessfullyBootloaderInformation = nameof(res_SuccessfullyBootloaderInformation);//Successfully read bootloader information, bootloader version:{}
        public const string res_SuccessfullyValidatedAppData = nameof(res_SuccessfullyValidatedAppData);//"Successfully validated application data"
        public const string res_SuccessfullyStartApplication = nameof(res_SuccessfullyStartApplication);//"Successfully started application"
        public const string res_ServiceBackup = nameof(res_ServiceBackup);//Service Backup
        public const string res_SourceOfOperation = nameof(res_SourceOfOperation);//Source of Operation
        public const string res_Select = nameof(res_Select);//Select
        public const string res_SelectActuatorVariant = nameof(res_SelectActuatorVariant);
        public const string res_StopOperationIsNotSuccessful = nameof(res_StopOperationIsNotSuccessful);//Stop operation is not successful.
        public const string res_StartedWritingFirmware = nameof(res_StartedWritingFirmware);//Started writing firmware
        public const string res_StopDiagnostics = nameof(res_StopDiagnostics);//Stop Diagnostics
        public const string res_StopPolling = nameof(res_StopPolling);//Stop Polling
        public const string res_StartPolling = nameof(res_StartPolling);//Start Polling
        public const string res_SetYAxisProperty = nameof(res_SetYAxisProperty);//Set Y Property
        public const string res_SetYAxisPropertyDefault = nameof(res_SetYAxisPropertyDefault);//Set Y Property Default
        public const string res_SelectedconfigurationfiledoesntcontainallObject = nameof(res_SelectedconfigurationfiledoesntcontainallObject);
        public const string res_SelectedconfigurationfiledoesntcontainallObjectAndThirdParty = nameof(res_SelectedconfigurationfiledoesntcontainallObjectAndThirdParty);
        public const string res_SelectYAxis = nameof(res_SelectYAxis);//Select Atleast one Y-Axis
        public const string res_Site = nameof(res_Site);//Site
        public const string res_Send = nameof(res_Send);//Send
        public const string res_Summary = nameof(res_Summary);//Summary
        public const string res_SampleCount = nameof(res_SampleCount);//Sample Count
        public const string res_SelectActuator = nameof(res_SelectActuator);//Select Actuator
        public const string res_Scanning = nameof(res_Scanning);//Scanning
        public const string res_SelectConfigFile = nameof(res_SelectConfigFile);//Select Configuration file
        public const string res_ScalingFactor = nameof(res_ScalingFactor);//Scaling Factor
        public const string res_Size = nameof(res_Size);//Size
        public const string res_Subset = nameof(res_Subset);//Subset
        public const string res_SelectFrameType = nameof(res_SelectFrameType);//Select Frame Type
        public const string res_SelectTime = nameof(res_SelectTime);//Select Time
        public const string res_SetTimeBeforeWrite = nameof(res_SetTimeBeforeWrite);//Do you want to set time before write ?
        public const string res_STARTTEST = nameof(res_STARTTEST);//Start Test
        public const string res_STOPTEST = nameof(res_STOPTEST);//Stop Test
        public const string res_SuccessWrite = nameof(res_SuccessWrite);//Success Write
        public const string res_SendCommands = nameof(res_SendCommands);//Send Commands
        public const string res_SendDesireCommands = nameof(res_SendDesireCommands);//Send Desire Commands
        public const string res_SendCommandsHeader = nameof(res_SendCommandsHeader);//Send Commands
        public const string res_SelectValidFile = nameof(res_SelectValidFile);//Please select valid file
        public const string res_SalesOrderNumber = nameof(res_SalesOrderNumber);//Sales Order Number
        public const string res_SelectRegion = nameof(res_SelectRegion);//Select Region
        public const string res_SelectINIFiles = nameof(res_SelectINIFiles);//Select INI Files
        public const string res_SelectINIFileToGenerateReport = nameof(res_SelectINIFileToGenerateReport);//Please select INI file to generate task report
        public const string res_SpeedSensor = nameof(res_SpeedSensor);//Speed Sensor
        public const string res_SelectDeviceToUnpair = nameof(res_SelectDeviceToUnpair);//Please select device to unpair..
        public const string res_SelectExportINIFolder = nameof(res_SelectExportINIFolder);//Select Export INI Folder
        public const string res_SuccessfullyConfigured = nameof(res_SuccessfullyConfigured);//Successfully Configured !
        public const string res_SuccessfullySetBaudRate = nameof(res_SuccessfullySetBaudRate);//Successfully Set Baudrate !
        public const string res_SwitchingBaudRate = nameof(res_SwitchingBaudRate);//Switching baud rate...
        public const string res_SetConnectionPassword = nameof(res_SetConnectionPassword); // Set Connection Password
        public const string res_Speed = nameof(res_Speed); //Speed
        public const string res_SuccessfullySetUserLevel = nameof(res_SuccessfullySetUserLevel);//Successfully Set User Level 
        public const string res_SetUserLevel = nameof(res_SetUserLevel);//Set User Level
        public const string res_Service = nameof(res_Service);
        public const string res_StatusMessageColon = nameof(res_StatusMessageColon);//Status Message:
        public const string res_SucessfullySetLocalDisplayPassword = nameof(res_SucessfullySetLocalDisplayPassword);
        public const string res_SetpointRevolutionSpeedSetSuccessfully = nameof(res_SetpointRevolutionSpeedSetSuccessfully);//Setpoint Revolution Set Successfully
        public const string res_SetpointRevolutionSpeedSetFailed = nameof(res_SetpointRevolutionSpeedSetFailed);//"Uploading in progress, please retry!."
        public const string res_SetpointRevolutionSpeedEmpty = nameof(res_SetpointRevolutionSpeedEmpty);//Parameter is empty
        public const string res_TBMANorOOSAlertMsg = nameof(res_TBMANorOOSAlertMsg);//Do you want to reduce/increase the solenoid tap as OOS/MAN
        public const string res_TBFunctionTypeForCommandBlockMode = nameof(res_TBFunctionTypeForCommandBlockMode);//Block Mode
        public const string res_TBFunctionTypeForCommandModulationMode = nameof(res_TBFunctionTypeForCommandModulationMode);//Modulation Mode
        public const string res_TEC2 = nameof(res_TEC2);
        public const string res_TEC2000 = nameof(res_TEC2000);
        public const string res_Tester = nameof(res_Tester);//Tester

        public const string res_Tasks = nameof(res_Tasks);//Tasks

        /// <summary>
        /// The note repeats the name without its prefix. The key includes "res_".
        /// </summary>
        public const string res_TorqueLogsArchivedSuccessfully=nameof(res_TorqueLogsArchivedSuccessfully);//TorqueLogsArchivedSuccessfully
        /// <summary>
        /// The note gives a different wording from the key, and only the field name counts for
        /// lookup.
        /// </summary>
        public const string res_TorqueLogsArchivedNotSuccessful = nameof(res_TorqueLogsArchivedNotSuccessful); //TorqueLogsArchivedUnSuccessfully
        public const string res_TeachInLabel = nameof(res_TeachInLabel);
        /// <summary>
        /// The ±100 limit in the noted text is display only.
        /// </summary>
        public const string res_TorquePercentagemaxValue = nameof(res_TorquePercentagemaxValue);//Torque Percentage max value is ±100. Ignoring above-range value.
        public const string res_Time = nameof(res_Time);//Time
        public const string res_TheLimitsSet = nameof(res_TheLimitsSet);//Limits has been set correctly.
        public const string res_TheLimitsNOTset = nameof(res_TheLimitsNOTset);//Limits has not been set correctly.
        public const string res_Tag = nameof(res_Tag);//Tag
        public const string res_TagName = nameof(res_TagName);//Tag Name
        public const string res_Task = nameof(res_Task);//Task
        public const string res_TimeoutDelay=nameof(res_TimeoutDelay);
        public const string res_Type = nameof(res_Type);//Type
        public const string res_TemperatureinDegFahrenheit = nameof(res_TemperatureinDegFahrenheit);//Temperature in °F
        public const string res_Torque = nameof(res_Torque);//Torque
        public const string res_TestPassed = nameof(res_TestPassed);//Test Passed
        public const string res_TestFailed = nameof(res_TestFailed);//Test Failed
        public const string res_TestUserAborted = nameof(res_TestUserAborted);//Test aborted by user
        public const string res_TestFailedMessage = nameof(res_TestFailedMessage);//"Partial Stroke Test has failed.\nPlease check the device for any faults/alarms."
        public const string res_TestPassedMessage = nameof(res_TestPassedMessage);//The device's partial stroke test and other operations have all been completed.
        public const string res_TestAbortedMessage = nameof(res_TestAbortedMessage);//Partial Stroke Test has been AIN1 with DIP having Factory Reset.\nPlease check the device for any faults/alarms.
        public const string res_TestInProgress = nameof(res_TestInProgress);//Test in progress....
        public const string res_TEC2000ReverseRotationInformation = nameof(res_TEC2000ReverseRotationInformation);
        public const string res_TEC2ReverseRotationConfigChange = nameof(res_TEC2ReverseRotationConfigChange);
        public const string res_TEC2ReverseRotatioUpgradeFW = nameof(res_TEC2ReverseRotatioUpgradeFW);
        public const string res_TurnedON = nameof(res_TurnedON);//turned ON
        public const string res_TurnedOFF = nameof(res_TurnedOFF);//turned OFF
        public const string res_Transfer = nameof(res_Transfer);//Transfer
        public const string res_TransferFirmwareWriteCompleted = nameof(res_TransferFirmwareWriteCompleted);//Transfer firmware write completed
        public const string res_TransferFirmwareWriteFailed = nameof(res_TransferFirmwareWriteFailed);//Transfer firmware write failed
        public const string res_TransferFirmwareConfirmMsg = nameof(res_TransferFirmwareConfirmMsg);//Please connect Bootloader USB cable to transfer firmware through dader
        public const string res_Trans = nameof(res_Trans);//Trans
        public const string res_TimeInSecond = nameof(res_TimeInSecond);//Time In Second
        public const string res_TorqueLoadingNotSuccessfully = nameof(res_TorqueLoadingNotSuccessfully);//xxoperation to upload logs not successful
        public const string res_TorqueLoadingSuccessfully = nameof(res_TorqueLoadingSuccessfully);//xxTorque Profiling uploaded successfully.is successful
        /// <summary>
        /// The temperature range in the noted text is display only.
        /// </summary>
        public const string res_TemperaturemaxValue = nameof(res_TemperaturemaxValue);//Temperature max value is -30 to 70 °C. Above-range value converted to max value.
        public const string res_TorqueArchivedSuccessfully= nameof(res_TorqueArchivedSuccessfully);//Torque logs are archived successfully.
        public const string res_TorqueArchivedNotSuccessfully = nameof(res_TorqueArchivedNotSuccessfully);//Torque logs are not archived successfully.
        /// <summary>
        /// The teach-in keys are numbered in their names. The intermediate positions run from 1 to
        /// 16.
        /// </summary>
        public const string res_TeachInEndLimitOpen1 = nameof(res_TeachInEndLimitOpen1);
        public const string res_TeachInEndLimitClose2 = nameof(res_TeachInEndLimitClose2);
        /// <summary>
        /// There are 16 intermediate-position keys, InterPos1 to InterPos16. Any code that builds a
        /// key from an index must stay within that range.
        /// </summary>
        public const string res_TeachInInterPos1 = nameof(res_TeachInInterPos1);
        public const string res_TeachInInterPos2 =nameof(res_TeachInInterPos2);
        public const string res_TeachInInterPos3 = nameof(res_TeachInInterPos3);
        public const string res_TeachInInterPos4 = nameof(res_TeachInInterPos4);
        public const string res_TeachInInterPos5 = nameof(res_TeachInInterPos5);
        public const string res_TeachInInterPos6 = nameof(res_TeachInInterPos6);
        public const string res_TeachInInterPos7 = nameof(res_TeachInInterPos7);
        public const string res_TeachInInterPos8 = nameof(res_TeachInInterPos8);
        public const string res_TeachInInterPos9 = nameof(res_TeachInInterPos9);
        public const string res_TeachInInterPos10 = nameof(res_TeachInInterPos10);
        public const string res_TeachInInterPos11 = nameof(res_TeachInInterPos11);
        public const string res_TeachInInterPos12 = nameof(res_TeachInInterPos12);
        public const string res_TeachInInterPos13 = nameof(res_TeachInInterPos13);
        public const string res_TeachInInterPos14 = nameof(res_TeachInInterPos14);
        public const string res_TeachInInterPos15 = nameof(res_TeachInInterPos15);
        public const string res_TeachInInterPos16 = nameof(res_TeachInInterPos16);
        public const string res_TeachInEmergencypos = nameof(res_TeachInEmergencypos);
        public const string res_TimeZone = nameof(res_TimeZone);//Time Zone
        /// <summary>
        /// This key has the same noted text as res_TimeZone but is its own entry.
        /// </summary>
        public const string res_TimezoneLabel = nameof(res_TimezoneLabel);//Time Zone
        public const string res_TeachIn = nameof(res_TeachIn);//Teach In
        public const string res_TotalRTSACPModems = nameof(res_TotalRTSACPModems);//Total Modems
        /// <summary>
        /// The name says "WithColon", but the noted text has no colon. Only the translated resource
        /// decides the text.
        /// </summary>
        public const string res_ToSetTimeUseWithColon = nameof(res_ToSetTimeUseWithColon);//To set time, use
        public const string res_TotalRTSACPDevices = nameof(res_TotalRTSACPDevices);
        public const string res_TeachTravelLimit = nameof(res_TeachTravelLimit);//Teach Travel Limit
        public const string res_TeachInOpen = nameof(res_TeachInOpen);//Open
        public const string res_TeachInClose = nameof(res_TeachInClose);//Close
        public const string res_ThisPC = nameof(res_ThisPC);//This PC
        public const string res_TeachInDependentFailure = nameof(res_TeachInDependentFailure);//Teach In operation fails due to internal reason.
        public const string res_TeachInOpenToolTip = nameof(res_TeachInOpenToolTip);//DECREASES
        public const string res_TeachInCloseToolTip = nameof(res_TeachInCloseToolTip);//INCREASES
        /// <summary>
        /// The range in the noted text is display only. Nothing here enforces 15 to 99 seconds.
        /// </summary>
        public const string res_TimeoutDelayRangeNotValid = nameof(res_TimeoutDelayRangeNotValid);//'Port timeout delay must be 15 -99 seconds'
        public const string res_TrendsAnalysis = nameof(res_TrendsAnalysis);//Trends Analysis
        public const string res_TrendsAnalysisByTimestamp = nameof(res_TrendsAnalysisByTimestamp);
        public const string res_TrendsAnalysisByPosition = nameof(res_TrendsAnalysisByPosition);
        public const string res_TrendsAnalysisByElapsedTime = nameof(res_TrendsAnalysisByElapsedTime);
        public const string res_TimestampHHMMSS = nameof(res_TimestampHHMMSS);//Timestamp (HH:mm:ss)
        public const string res_TemporaryLicenseSNAP_ONEvalutionPeriod = nameof(res_TemporaryLicenseSNAP_ONEvalutionPeriod);
        public const string res_TemporaryLicenseAdvancedEvalutionPeriod = nameof(res_TemporaryLicenseAdvancedEvalutionPeriod);
        public const string res_TemporaryLicenseEvalutionPeriod = nameof(res_TemporaryLicenseEvalutionPeriod);
        public const string res_TryingToConnectActuator = nameof(res_TryingToConnectActuator);//Trying to Connect, Actuator may be busy...
        /// <summary>
        /// This key has the same noted text as res_ToSetTimeUseWithColon, despite that key's name.
        /// Each is its own entry.
        /// </summary>
        public const string res_ToSetTimeUse = nameof(res_ToSetTimeUse);//To set time, use
        public const string res_TestWindow = nameof(res_TestWindow);//Test Window
        public const string res_Test = nameof(res_Test);
        public const string res_Temperature = nameof(res_Temperature);//Temperature
        public const string res_TorqueLimits = nameof(res_TorqueLimits);//Torque Limits(% of Rated)
        /// <summary>
        /// This key differs only in case from res_update.
        /// </summary>
        public const string res_Update = nameof(res_Update);// Update
        public const string res_UpdateAvailable = nameof(res_UpdateAvailable);
        public const string res_UpdateAlertNote = nameof(res_UpdateAlertNote);
        public const string res_UpgradeActuatorFirmware = nameof(res_UpgradeActuatorFirmware);
        public const string res_UpgradeDCMlink = nameof(res_UpgradeDCMlink);//Upgrade DCMlink
        public const string res_Undock = nameof(res_Undock);//UnDock
        public const string res_Unknown = nameof(res_Unknown);//Unknown
        public const string res_UpdatesAlreadyInstalled = nameof(res_UpdatesAlreadyInstalled);//'DTM updates are already installed'
        public const string res_UploadProfile = nameof(res_UploadProfile);//Upload PST/FST Profile
        public const string res_UploadFSTProfile = nameof(res_UploadFSTProfile);//Upload FST Profile
        public const string res_UploadPSTProfile = nameof(res_UploadPSTProfile);//Upload PST Profile
        public const string res_UploadArchiveProfile = nameof(res_UploadArchiveProfile);//Upload PST/FST Archive Profile
        public const string res_UploadFSTArchiveProfile = nameof(res_UploadFSTArchiveProfile);//Upload FST Archive Profile
        public const string res_UploadPSTArchiveProfile = nameof(res_UploadPSTArchiveProfile);//Upload PST Archive Profile
        public const string res_UploadMaxTorqueProfile =nameof(res_UploadMaxTorqueProfile);//Upload Max Torque Profile
        public const string res_DeleteMaxTorqueProfile = nameof(res_DeleteMaxTorqueProfile);//Do you want to delete maximum torque profile ?
        public const string res_UploadingProfileConfig = nameof(res_UploadingProfileConfig);//Uploading Profile Configuration
        public const string res_UploadingArchiveProfileConfig=nameof(res_UploadingArchiveProfileConfig);//Uploading Archive Profile Configuration
        public const string res_UploadingReferenceConfig = nameof(res_UploadingReferenceConfig);//Uploading Reference Configuration
        public const string res_UploadArchiveDescription = nameof(res_UploadArchiveDescription);//Description
        public const string res_UploadingEventlog = nameof(res_UploadingEventlog);//Uploading Event log
        public const string res_UpdatingEEPROM = nameof(res_UpdatingEEPROM);//xxIPC:XMIT:com:Updating PRM contents
        public const string res_UnexpectedError = nameof(res_UnexpectedError);//Unexpected Error 
        public const string res_UploadReferenceProfile = nameof(res_UploadReferenceProfile);//Upload Reference Profile
        public const string res_UploadReferenceCurve = nameof(res_UploadReferenceCurve);//Upload Reference Curve
        public const string res_UploadCurve = nameof(res_UploadCurve);//Upload Graph/Log
        public const string res_UploadingTorqueConfig = nameof(res_UploadingTorqueConfig);//Uploading Torque Configuration
        public const string res_UserName = nameof(res_UserName);//User Name
        public const string res_UploadDataLogger = nameof(res_UploadDataLogger);//Upload Data Logger
        public const string res_UploadHistoryLog = nameof(res_UploadHistoryLog);//Upload History Log
        public const string res_Uploading = nameof(res_Uploading);//Uploading
        public const string res_UploadingPSTCurve = nameof(res_UploadingPSTCurve);//Uploading PST Profile
        public const string res_UploadingEFSCurve = nameof(res_UploadingEFSCurve);//Uploading FST Profile
        public const string res_UserAborted = nameof(res_UserAborted);//User cancelled the operation
        /// <summary>
        /// The levels run from 0 to 7 in the key names. Any code that builds a key from a level
        /// number can only find 0 through 7.
        /// </summary>
        public const string res_UserLevel0 = nameof(res_UserLevel0);//User Level None
        public const string res_UserLevel1 = nameof(res_UserLevel1);//User Level Viewer
        public const string res_UserLevel2 = nameof(res_UserLevel2);//User Level User
        public const string res_UserLevel3 = nameof(res_UserLevel3);//User Level Tester
        public const string res_UserLevel4 = nameof(res_UserLevel4);//User Level Service User
        public const string res_UserLevel5 = nameof(res_UserLevel5);//User Level Factory
        public const string res_UserLevel6 = nameof(res_UserLevel6);//User Level OEM
        public const string res_UserLevel7 = nameof(res_UserLevel7);//User Level Manufacturer
        public const string res_UserLevel = nameof(res_UserLevel);//User Level
        public const string res_UserLevelColon=nameof(res_UserLevelColon);//User Level:
        public const string res_UserPassword = nameof(res_UserPassword);//User Password
        public const string res_UseLocalTime = nameof(res_UseLocalTime);//Use Local time
        public const string res_UseCustomTime = nameof(res_UseCustomTime);//Use Custom time
        public const string res_UpdateInProgress = nameof(res_UpdateInProgress);//DCMlink update in progress.
        public const string res_UpdateInProgressAppLaunch = nameof(res_UpdateInProgressAppLaunch);//DCMlink came up with  an update. Wait till DCMlink updates to launch the application.
        public const string res_UpdateNow = nameof(res_UpdateNow);//Update Now
        public const string res_UTCoffset = nameof(res_UTCoffset);//UT Coffset
        public const string res_UnauthorizedDistributionProhibited = nameof(res_UnauthorizedDistributionProhibited);//WARNING: Unauthorized reproduction or distribution of this software is prohibited.Violations will result in prosecution under Federal and State Laws.
        public const string res_Unit =nameof(res_Unit);//Unit
        /// <summary>
        /// The key "res_update" differs only in case from "res_Update". A case-insensitive store
        /// would merge the two.
        /// </summary>
        public const string res_update = nameof(res_update);//update
        public const string res_Unpair = nameof(res_Unpair);//Unpair
        public const string res_UnpairBluetoothDevice = nameof(res_UnpairBluetoothDevice);//Unpair Bluetooth device(s)
        public const string res_UnpairConectedDeviceWarning = nameof(res_UnpairConectedDeviceWarning);//Unable to unpair, make sure not connected to the device..
        public const string res_UnpairDevice = nameof(res_UnpairDevice);//Do you want to unpair this device  ?
        public const string res_User = nameof(res_User);//User
        public const string res_UserLevelLowMsg = nameof(res_UserLevelLowMsg);//"User level is low. Change the user level for writing"
        public const string res_UserLevelLowMsgForActuatorReset = nameof(res_UserLevelLowMsgForActuatorReset);
        public const string res_UserLevelLowMsgForPositionerMode = nameof(res_UserLevelLowMsgForPositionerMode);
        public const string res_ValveActuatorLocalMode = nameof(res_ValveActuatorLocalMode);//"Actuator is in Local Mode"
        public const string res_ValveActuatorStopMode = nameof(res_ValveActuatorStopMode);//"Actuator is in Stop Mode"
        public const string res_ValveActuatorSetupMode = nameof(res_ValveActuatorSetupMode);//"Actuator is in Setup mode"
        public const string res_ValveActuatorRemote = nameof(res_ValveActuatorRemote);//"Actuator is in Remote Mode"
        public const string res_Viewer = nameof(res_Viewer);//Viewer
        /// <summary>
        /// The noted text has a {0} placeholder for a percent value.
        /// </summary>
        public const string res_ValveStoppedParam1 = nameof(res_ValveStoppedParam1);//Valve has stopped at position {0}%
        /// <summary>
        /// The noted text has a {0} placeholder for a percent value.
        /// </summary>
        public const string res_ValveStartedParam1 = nameof(res_ValveStartedParam1);//Valve has Started moving from position {0}%
        public const string res_ValveMayMove = nameof(res_ValveMayMove);//Valve may move for Every 10% movement (First Data Collection).
        /// <summary>
        /// The 40 V limit in the noted text is display only.
        /// </summary>
        public const string res_VoltagemaxValue = nameof(res_VoltagemaxValue);//Voltage max value is 40V. Above-range value converted to 40 V.
        public const string res_ValidateConditionsToExecuteSelfCalibration = nameof(res_ValidateConditionsToExecuteSelfCalibration);//Please validate conditions to execute self calibration"
        public const string res_VisibleToUserLevel = nameof(res_VisibleToUserLevel);
        public const string res_ValveRTSACPActuatorStopMode = nameof(res_ValveRTSACPActuatorStopMode);//"Actuator is in RTSACP Stop Mode"
        public const string res_ValveRTSACPActuatorRemoteMode = nameof(res_ValveRTSACPActuatorRemoteMode);//"Actuator is in RTSACP Remote Mode"
        public const string res_ValveRTSACPActuatorErrorMode = nameof(res_ValveRTSACPActuatorErrorMode);//"Actuator is in RTSACP Error Mode"
        public const string res_Value = nameof(res_Value);//Value
        public const string res_Visibility = nameof(res_Visibility);//Visibility
        public const string res_VisibilityCategory = nameof(res_VisibilityCategory);//Visibility:Category Line
        public const string res_VisibilityParameters = nameof(res_VisibilityParameters);//Visibility:Parameters Line 
        public const string res_ValveEmergencyActuatorStopMode = nameof(res_ValveEmergencyActuatorStopMode);//"Actuator is in Stop Mode(ESD-HE)"
        public const string res_ValveEmergencyActuatorErrorMode = nameof(res_ValveEmergencyActuatorErrorMode);//"Actuator is in Error Mode(ESD-HE)"
        public const string res_ValvePositionerActuatorStopMode = nameof(res_ValvePositionerActuatorStopMode);//"Actuator is in Stop Mode (Positioner Mode)"
        public const string res_ValvePositionerActuatorErrorMode = nameof(res_ValvePositionerActuatorErrorMode);//"Actuator is in Error Mode(Positioner Mode)"
        public const string res_ValvePositionerActuatorLocalMode = nameof(res_ValvePositionerActuatorLocalMode);//"Actuator is in Local Mode (Positioner Mode)"
        public const string res_ValveRTSACPActuatorNotReady = nameof(res_ValveRTSACPActuatorNotReady);//"Actuator is in RTSACP Error or Stop Mode"
        public const string res_ViewUpgradeLicense = nameof(res_ViewUpgradeLicense);//'Click to Upgrade'
        public const string res_ValueFromCFG = nameof(res_ValueFromCFG);//'cfg' Value from cfg file
        public const string res_ValueWrittenInActuator = nameof(res_ValueWrittenInActuator);//'cfg' Value written in Actuator - Address 
        public const string res_ValidValuesMessage = nameof(res_ValidValuesMessage);//Valid values are (A-Z), (a-z) and (0-9)
        public const string res_Voltage = nameof(res_Voltage);//Voltage
        public const string res_VoltageUnit = nameof(res_VoltageUnit);//Voltage(V)
        public const string res_WriteProtectalertMessage = nameof(res_WriteProtectalertMessage);//Disable the write protect option and then perform the operation. \n Otherwise change the option to write by password.
        /// <summary>
        /// The noted text carries \n escapes, which need converting to take effect.
        /// </summary>
        public const string res_WriteProtectMessage = nameof(res_WriteProtectMessage);//Actuator write access is not enabled.\nPress OK if you wish to apply changes with current checkbox selection or press cancel if you wish to make changes to checkbox selection.
        public const string res_WriteProtectEnableMessage = nameof(res_WriteProtectEnableMessage);//Please enable the write access of the actuator via local display or modbus. By this way you can perform write operation in xTE actuator.   
        public const string res_Writeiscompleted = nameof(res_Writeiscompleted);//xxIPC:Factory : Factory EEPROM write is completed.
        public const string res_WritingtoEEPROMISSuccessful = nameof(res_WritingtoEEPROMISSuccessful);//xxIPC:Factory : Activating Writing to EEPROM successful.
        public const string res_WritingtoEEPROMISNotSuccessful = nameof(res_WritingtoEEPROMISNotSuccessful);//xxIPC:Factory : Factory EEPROM activation failed.
        /// <summary>
        /// The noted example shows the format of the display text.
        /// </summary>
        public const string res_Wait_prm = nameof(res_Wait_prm);//Wait example: (Resent 00)
        /// <summary>
        /// The noted example shows the format of the display text.
        /// </summary>
        public const string res_Wait_cfg = nameof(res_Wait_cfg);//Wait example: (Available)
        /// <summary>
        /// The noted numbers belong to the display text. The key is only the field name.
        /// </summary>
        public const string res_Wheel1 = nameof(res_Wheel1);//34 = 1 wheel
        public const string res_Wheel2 = nameof(res_Wheel2);//35 = 2 wheel 
        public const string res_Wheel3 = nameof(res_Wheel3);//36 = 3 wheel Under 2s 
        public const string res_WriteToActuator = nameof(res_WriteToActuator);//Write To Actuator
        public const string res_WriteToDeviceSucessful = nameof(res_WriteToDeviceSucessful);
        public const string res_WithEndLimits = nameof(res_WithEndLimits);
        public const string res_WithoutEndLimits = nameof(res_WithoutEndLimits);
        public const string res_WirelessPasswords = nameof(res_WirelessPasswords);//Wireless Passwords
        public const string res_WorkshopBackup = nameof(res_WorkshopBackup);//Workshop Backup
        public const string res_WriteAccess = nameof(res_WriteAccess);//Write Access
        public const string res_Watchdog = nameof(res_Watchdog);
        public const string res_WatchdogMessage = nameof(res_WatchdogMessage);//CCM Watchdog event has occured, External Profile of the Valve has been lost, please restore the profile from a backup. 
        public const string res_Wireless = nameof(res_Wireless);//Wireless
        /// <summary>
        /// The noted text carries a \n escape, which needs converting to take effect.
        /// </summary>
        public const string res_WarningFactorySettingsChange = nameof(res_WarningFactorySettingsChange);//'Factory Settings should not be changed without concern of \nCustomer, unexpected behavior may cause serious consequence.'
        public const string res_WarningFactorySettingsEntireConfigurationChange=nameof(res_WarningFactorySettingsEntireConfigurationChange);
        public const string res_WarningFactorySettingsPageConfigurationChange =nameof(res_WarningFactorySettingsPageConfigurationChange);
        public const string res_WriteWarning = nameof(res_WriteWarning);//"Possible alteration and recording of settings will occur"
        public const string res_WriteProgressMessage = nameof(res_WriteProgressMessage);//Write of all parameters is in progress
        public const string res_WriteFailureMessage = nameof(res_WriteFailureMessage);//Part of parameters not written, repeat the operation
        public const string res_WriteOperationResult = nameof(res_WriteOperationResult);//Write Operation Result
        public const string res_WarningFDTUserLevelParameterWrite = nameof(res_WarningFDTUserLevelParameterWrite);//"Please select secondary user level to perform the operation.selecting factory user level may corrupt the actuator configuration if you are not aware of about ewriting factory protected parameters."

        public const string res_XMIT = nameof(res_XMIT);//XMIT
        public const string res_XTERS232Settings = nameof(res_XTERS232Settings);//XTE RS232 Settings
        public const string res_XTERS232 = nameof(res_XTERS232);//XTE RS232
        public const string res_XTERS232NetworkScan = nameof(res_XTERS232NetworkScan);//XTE RS232 Network Scan
        public const string res_XTE3000 = nameof(res_XTE3000);//XTE 3000L
        public const string res_Yes = nameof(res_Yes);//Yes
        public const string res_Year = nameof(res_Year);//Year

        public const string res_ZoomBack = nameof(res_ZoomBack);//Zoom Back
        public const string res_ZoomIn = nameof(res_ZoomIn);//Zoom In
        public const string res_ZoomOut = nameof(res_ZoomOut);//Zoom Out
        /// <summary>
        /// The keys from here on sit after Z and out of order. Lookup depends only on each key's
        /// name.
        /// </summary>
        public const string res_EnableFSTMessage = nameof(res_EnableFSTMessage);
        /// <summary>
        /// The note shows a shorter name than the key. The key is "res_EnablePSTMessage".
        /// </summary>
        public const string res_EnablePSTMessage = nameof(res_EnablePSTMessage);//res_EnablePST
        public const string res_ActuatorModeMessage = nameof(res_ActuatorModeMessage);
        public const string res_PSTStartPositionMessage = nameof(res_PSTStartPositionMessage);
        public const string res_FSTStartPositionMessage = nameof(res_FSTStartPositionMessage);
        public const string res_ActiveAlarmMessage = nameof(res_ActiveAlarmMessage);
        public const string res_CheckPSTConfigurationMassage = nameof(res_CheckPSTConfigurationMassage); 
        public const string res_NoArchivePSTPresentMessage = nameof(res_NoArchivePSTPresentMessage);//No Archived PST/FST Profile Found
        public const string res_PSTFSTStartPositionErrorMessage = nameof(res_PSTFSTStartPositionErrorMessage);//Ensure PST/FST start position error
        public const string res_DeleteOpenTorqueProfile = nameof(res_DeleteOpenTorqueProfile);//Do you want to delete Open torque profile?
        public const string res_DeleteCloseTorqueProfile = nameof(res_DeleteCloseTorqueProfile);//Do you want to delete Close torque profile?
        /// <summary>
        /// The firmware stage keys follow the pattern stage, then Program, then Read/Write, then
        /// Start/Completed/Failed. The language keys leave out "Program".
        /// </summary>
        public const string res_KernelProgramReadStart = nameof(res_KernelProgramReadStart);
        public const string res_EraseProgramReadStart = nameof(res_EraseProgramReadStart);
        public const string res_UpdateProgramReadStart = nameof(res_UpdateProgramReadStart);
        public const string res_FirmwareProgramReadStart = nameof(res_FirmwareProgramReadStart);
        public const string res_KernelProgramReadCompleted = nameof(res_KernelProgramReadCompleted);
        public const string res_EraseProgramReadCompleted = nameof(res_EraseProgramReadCompleted);
        public const string res_UpdateProgramReadCompleted = nameof(res_UpdateProgramReadCompleted);
        public const string res_FirmwareProgramReadCompleted = nameof(res_FirmwareProgramReadCompleted);
        public const string res_KernelProgramReadFailed = nameof(res_KernelProgramReadFailed);
        public const string res_EraseProgramReadFailed = nameof(res_EraseProgramReadFailed);
        public const string res_UpdateProgramReadFailed = nameof(res_UpdateProgramReadFailed);
        public const string res_FirmwareProgramReadFailed = nameof(res_FirmwareProgramReadFailed);
        public const string res_KernelProgramWriteStart = nameof(res_KernelProgramWriteStart);//Kernel write start
        public const string res_EraseProgramWriteStart = nameof(res_EraseProgramWriteStart);//erase write start
        public const string res_UpdateProgramWriteStart = nameof(res_UpdateProgramWriteStart);//update write start
        public const string res_FirmwareProgramWriteStart = nameof(res_FirmwareProgramWriteStart);//firmware write start
        /// <summary>
        /// The language keys drop the word "Program" and read LanguageWriteStart, and so on, unlike
        /// the other stages.
        /// </summary>
        public const string res_LanguageWriteStart = nameof(res_LanguageWriteStart);//language write start
        public const string res_KernelProgramWriteCompleted = nameof(res_KernelProgramWriteCompleted);//write kernel completed
        public const string res_EraseProgramWriteCompleted = nameof(res_EraseProgramWriteCompleted);//erase write completed
        public const string res_UpdateProgramWriteCompleted = nameof(res_UpdateProgramWriteCompleted);//update write completed
        public const string res_FirmwareProgramWriteCompleted = nameof(res_FirmwareProgramWriteCompleted);//firmware write completed
        public const string res_LanguageWriteCompleted = nameof(res_LanguageWriteCompleted);//language  write completed
        public const string res_KernelProgramWriteFailed = nameof(res_KernelProgramWriteFailed);//write kernel failed
        public const string res_EraseProgramWriteFailed = nameof(res_EraseProgramWriteFailed);//erase write failed
        public const string res_UpdateProgramWriteFailed = nameof(res_UpdateProgramWriteFailed);//update write failed
        public const string res_FirmwareProgramWriteFailed = nameof(res_FirmwareProgramWriteFailed);//firmware write failed
        public const string res_LanguageWriteFailed = nameof(res_LanguageWriteFailed);//language write failed
        public const string res_KernelProgramFileEmpty = nameof(res_KernelProgramFileEmpty);//kernel program file is empty
        public const string res_EraseProgramFileEmpty = nameof(res_EraseProgramFileEmpty);//erase program file is empty
        public const string res_UpdateProgramFileEmpty = nameof(res_UpdateProgramFileEmpty);//update program file is empty
        public const string res_FirmwareProgramFileEmpty = nameof(res_FirmwareProgramFileEmpty);//firmware program file is empty
        /// <summary>
        /// The empty-file key for the language stage is LanguageWriteFileEmpty, which does not
        /// match the ProgramFileEmpty pattern of the other stages.
        /// </summary>
        public const string res_LanguageWriteFileEmpty = nameof(res_LanguageWriteFileEmpty);//language file is empty
        public const string res_CCMFileSelected= nameof(res_CCMFileSelected);//file selected
        public const string res_LDMRDMFileSelected = nameof(res_LDMRDMFileSelected);//file selected
        public const string res_LANGFileSelected = nameof(res_LANGFileSelected);//file selected
        
        /// <summary>
        /// The firmware download keys start here. Several duplicate the display text of earlier
        /// keys but are separate lookup names.
        /// </summary>
        public const string res_FirmwareDownload = nameof(res_FirmwareDownload);
        public const string res_FirmwareDownloadForModbus = nameof(res_FirmwareDownloadForModbus);
        /// <summary>
        /// The noted text matches res_FwCurrentVersions, but the key is different because the case
        /// differs, so both must exist in the resources.
        /// </summary>
        public const string res_CurrentFWVersions = nameof(res_CurrentFWVersions);//Current FW Versions
        public const string res_CCM = nameof(res_CCM);
        public const string res_LDM = nameof(res_LDM);
        /// <summary>
        /// The key "res_LANGUAGE" differs only in case from "res_Language". A case-insensitive
        /// store would merge the two.
        /// </summary>
        public const string res_LANGUAGE = nameof(res_LANGUAGE);
        public const string res_RDM1 = nameof(res_RDM1);
        public const string res_RDM2 = nameof(res_RDM2);
        /// <summary>
        /// This key has the same noted text as res_BrowseFirmwareFiles but is its own lookup name.
        /// </summary>
        public const string res_BrowseFWFiles = nameof(res_BrowseFWFiles);//Browse FW Files
        public const string res_LDMRDM1RDM2 = nameof(res_LDMRDM1RDM2);  
        public const string res_Browse = nameof(res_Browse);
        public const string res_Download = nameof(res_Download);
        public const string res_Abort = nameof(res_Abort);
        public const string res_ApplyTo = nameof(res_ApplyTo);
        public const string res_InvalidFileSelected = nameof(res_InvalidFileSelected);//Invalid file selected
        public const string res_UnableToReadVersions = nameof(res_UnableToReadVersions);//Unable to read versions
        public const string res_SelectsFWFiles = nameof(res_SelectsFWFiles);//one or more FW file.
        public const string res_SelectsFWFilesToDownloadUpload = nameof(res_SelectsFWFilesToDownloadUpload);
        public const string res_SelectApplyToOption = nameof(res_SelectApplyToOption);
        public const string res_CCMnotableToUpgradeFirmware = nameof(res_CCMnotableToUpgradeFirmware);//Failed to update CCM firmware
        public const string res_LDMnotableToUpgradeLDM = nameof(res_LDMnotableToUpgradeLDM);//Failed to update LDM firmware.
        /// <summary>
        /// The key repeats the module name, RDM1notableToUpgradeRDM1, and must be spelled that way
        /// in the resources.
        /// </summary>
        public const string res_RDM1notableToUpgradeRDM1 =nameof(res_RDM1notableToUpgradeRDM1);//Failed to update RDM1 firmware.
        public const string res_RDM2notableToUpgradeRDM2 =nameof(res_RDM2notableToUpgradeRDM2);//Failed to update RDM2 firmware.
        public const string res_RDM1NotEnabledFromConfig = nameof(res_RDM1NotEnabledFromConfig);
        public const string res_RDM2NotEnabledFromConfig = nameof(res_RDM2NotEnabledFromConfig);
        public const string res_RDM1RDM2NotEnabledFromConfig = nameof(res_RDM1RDM2NotEnabledFromConfig);
        public const string res_RDM1EnabledButPhysicallyNotConnected = nameof(res_RDM1EnabledButPhysicallyNotConnected);
        public const string res_RDM2EnabledButPhysicallyNotConnected = nameof(res_RDM2EnabledButPhysicallyNotConnected);
        public const string res_RDM1RDM2EnabledButPhysicallyNotConnected = nameof(res_RDM1RDM2EnabledButPhysicallyNotConnected);
        public const string res_RDM1NotConnectedRDM2NotEnabled = nameof(res_RDM1NotConnectedRDM2NotEnabled);
        public const string res_RDM1NotEnabledRDM2NotConnected = nameof(res_RDM1NotEnabledRDM2NotConnected);
        public const string res_LDMLangUpgradeSuccess = nameof(res_LDMLangUpgradeSuccess);
        /// <summary>
        /// The noted text has a {0} placeholder for the module name.
        /// </summary>
        public const string res_FirmwareUpgradedSuccessfully = nameof(res_FirmwareUpgradedSuccessfully);//{0} firmware upgraded Successfully
        public const string res_LDMUpgradeSuccessNotLang = nameof(res_LDMUpgradeSuccessNotLang);
        public const string res_LanguageFileIsNotSelected = nameof(res_LanguageFileIsNotSelected);
        public const string res_FirmwareFileIsMissing = nameof(res_FirmwareFileIsMissing);
        public const string res_LanguageFileIsMissing = nameof(res_LanguageFileIsMissing);
        public const string res_FailedToUpgradeLanguage = nameof(res_FailedToUpgradeLanguage);
        public const string res_FailedToUpgradeLDMRDMFirmware = nameof(res_FailedToUpgradeLDMRDMFirmware);
        public const string res_DownloadComplete = nameof(res_DownloadComplete);//Download complete
        public const string res_InvalidLangFile = nameof(res_InvalidLangFile);//"Invalid Language File"
        /// <summary>
        /// The read-result keys follow module plus ReadSuccess or ReadFail, for CCM, LDM, RDM1 and
        /// RDM2.
        /// </summary>
        public const string res_CCMReadSuccess = nameof(res_CCMReadSuccess);//CCM Read Success
        public const string res_LDMReadSuccess = nameof(res_LDMReadSuccess);
        public const string res_RDM1ReadSuccess = nameof(res_RDM1ReadSuccess);
        public const string res_RDM2ReadSuccess = nameof(res_RDM2ReadSuccess);
        public const string res_CCMReadFail = nameof(res_CCMReadFail);//CCM Read Fail
        public const string res_LDMReadFail = nameof(res_LDMReadFail);
        public const string res_RDM1ReadFail = nameof(res_RDM1ReadFail);
        public const string res_RDM2ReadFail =nameof(res_RDM2ReadFail);
        /// <summary>
        /// The bootloader keys follow the pattern module, then Start/Stop, then BootLoader, then
        /// Success/Fail, for LDM, RDM1 and RDM2.
        /// </summary>
        public const string res_LDMStartBootLoaderSuccess = nameof(res_LDMStartBootLoaderSuccess);
        public const string res_RDM1StartBootLoaderSuccess = nameof(res_RDM1StartBootLoaderSuccess);
        public const string res_RDM2StartBootLoaderSuccess = nameof(res_RDM2StartBootLoaderSuccess);
        public const string res_LDMStartBootLoaderFail = nameof(res_LDMStartBootLoaderFail);
        public const string res_RDM1StartBootLoaderFail = nameof(res_RDM1StartBootLoaderFail);
        public const string res_RDM2StartBootLoaderFail = nameof(res_RDM2StartBootLoaderFail);
        public const string res_LDMStopBootLoaderSuccess = nameof(res_LDMStopBootLoaderSuccess);
        public const string res_RDM1StopBootLoaderSuccess = nameof(res_RDM1StopBootLoaderSuccess);
        public const string res_RDM2StopBootLoaderSuccess = nameof(res_RDM2StopBootLoaderSuccess);
        public const string res_LDMStopBootLoaderFail = nameof(res_LDMStopBootLoaderFail);
        public const string res_RDM1StopBootLoaderFail = nameof(res_RDM1StopBootLoaderFail);
        public const string res_RDM2StopBootLoaderFail = nameof(res_RDM2StopBootLoaderFail);
        public const string res_AbortFWUpgradeWarning = nameof(res_AbortFWUpgradeWarning);//Upgrade of one or more controller failed. Abort all upgrade operations?
        public const string res_InvalidHexFile = nameof(res_InvalidHexFile);//Invalid hex file
        public const string res_ProblemWithHexFile = nameof(res_ProblemWithHexFile);//Problem with hex file selected, try re-selecting again
        public const string res_readCurrentFWVersionsMessage = nameof(res_readCurrentFWVersionsMessage);
        public const string res_LaguageFileUpgradeSuccess = nameof(res_LaguageFileUpgradeSuccess);//Language file upgraded Successfully
        /// <summary>
        /// The level keys follow module plus LevelPass.
        /// </summary>
        public const string res_CCMLevelPass = nameof(res_CCMLevelPass);//CCM level Pass
        public const string res_LDMLevelPass = nameof(res_LDMLevelPass);
        public const string res_RDM1LevelPass = nameof(res_RDM1LevelPass);
        public const string res_RDM2LevelPass = nameof(res_RDM2LevelPass);
        public const string res_FailedToReadCurrentVersions = nameof(res_FailedToReadCurrentVersions);//Failed to read FW versions
        public const string res_FWAbortSuccessful = nameof(res_FWAbortSuccessful);//FW Abort Successful
        public const string res_FWAbortFailed = nameof(res_FWAbortFailed);//FW Abort Failed
        public const string res_SelectBinFile = nameof(res_SelectBinFile);//Select FW file
        /// <summary>
        /// This key has the same noted text as res_SelectBinFile but is its own entry.
        /// </summary>
        public const string res_SelectHexFile = nameof(res_SelectHexFile);//Select FW file
        /// <summary>
        /// The noted text is a file-dialog filter of the form label|patterns, so a translation must
        /// keep the "|" separator and the patterns.
        /// </summary>
        public const string res_BinFileFilter = nameof(res_BinFileFilter);//Firmware *.hex; *.bin|*.HEX;*.BIN
        /// <summary>
        /// The noted text is a file-dialog filter, so a translation must keep the "|" and the
        /// pattern.
        /// </summary>
        public const string res_HexFileFilter = nameof(res_HexFileFilter);//Hex Files | *.hex
        public const string res_DCMlinkServiceRestartedSuccess = nameof(res_DCMlinkServiceRestartedSuccess);//DCMlink Service Restarted Successfully
        public const string res_DCMlinkServiceRestartedFailed = nameof(res_DCMlinkServiceRestartedFailed);//DCMlink Service Already Running. Restart Failed
        public const string res_DCMlinkServiceAlreadyRunning = nameof(res_DCMlinkServiceAlreadyRunning);//DCMlink Service Already Running.
        public const string res_CCMFirmwareMustBeHigher = nameof(res_CCMFirmwareMustBeHigher);//Selected CCM firmware upgrade needs to be higher than already existing firmware.
        public const string res_LDMRDM1RDM2LanguageFirmwareMustBeHigher = nameof(res_LDMRDM1RDM2LanguageFirmwareMustBeHigher);//Selected LDM/RDM1/RDM2 firmware or language file upgrade needs to be higher than already existing firmware.
        public const string res_Actuator = nameof(res_Actuator);
        public const string res_IsNotEligibleToDownloadNew = nameof(res_IsNotEligibleToDownloadNew);//is not eligible to download new
        public const string res_FirmwareMustBeHigher = nameof(res_FirmwareMustBeHigher);//firmware must be higher than existing version.
        public const string res_Firmware = nameof(res_Firmware);
        public const string res_FWDLanguage = nameof(res_FWDLanguage);
        public const string res_FWDFirmware = nameof(res_FWDFirmware);
        public const string res_And = nameof(res_And);
        public const string res_DCMlinkNotAbleToDownload = nameof(res_DCMlinkNotAbleToDownload);//DCMlink not able to download
        public const string res_CCMAnd = nameof(res_CCMAnd);//CCM and
        public const string res_PSTStatus = nameof(res_PSTStatus);//PST Status::
        public const string res_PSTStatusCommand = nameof(res_PSTStatusCommand);//'PST Status:'
        public const string res_XTETorque = nameof(res_XTETorque);//Torque: %
        public const string res_XTEPosition = nameof(res_XTEPosition);//Position: %
        public const string res_PSTStatusWithoutColon = nameof(res_PSTStatusWithoutColon);//'PST Status:' without colon
        public const string res_PSTCommandStatus = nameof(res_PSTCommandStatus);//'PST Command Status'
        public const string res_PSTFailureReason = nameof(res_PSTFailureReason);//PST Failure Reason
        /// <summary>
        /// The note shows a sample of raw output text, not the key. The key is the field name.
        /// </summary>
        public const string res_UploadingLastPSTCurve = nameof(res_UploadingLastPSTCurve);//IPC:Result:Pub=(( 380, (0, time= (-1.595441E+09)), (1, flowpressure"%= 9792.213), (3, Torq"%=-61.09423), (4, Command"%= 8.100891), (5, Pos"%= 7.463459)))
        /// <summary>
        /// The note shows a sample of raw output text. The key stays the field name.
        /// </summary>
        public const string res_UploadingLastRefProfile = nameof(res_UploadingLastRefProfile);//IPC:Result:Pub=(380, (0, time= -1818815.5, distance=-197.26, minflow=0, peakflow=0, pressure=657.2742, pressureptime=df4)))))
        public const string res_ESDActiveMessage = nameof(res_ESDActiveMessage);//res_ESDActiveMessage
        public const string res_InterlockModeActiveMessage = nameof(res_InterlockModeActiveMessage);
        public const string res_FailSafeActionActiveMessage = nameof(res_FailSafeActionActiveMessage);
        public const string res_ValveFunctionMessage = nameof(res_ValveFunctionMessage);
        public const string res_SetpointValveFunctionMessage =nameof(res_SetpointValveFunctionMessage);
        public const string res_PSTInterlockModeMessage = nameof(res_PSTInterlockModeMessage);
        /// <summary>
        /// The code in the noted text is part of the display text, not the key.
        /// </summary>
        public const string res_PSTErrorMaxT1 = nameof(res_PSTErrorMaxT1);//Actuator stopped PST due to Max Torque Exceeded (MAX_T1: 65)
        public const string res_PSTErrorMaxT2 = nameof(res_PSTErrorMaxT2);//Actuator stopped PST due to Max Torque Exceeded (MAX_T2: 66)
        public const string res_PSTErrorOverTravel = nameof(res_PSTErrorOverTravel);//Actuator stopped PST due to Travel Limit Exceeded (OVER_TRAVEL: 67)
        public const string res_PSTFailedWarning = nameof(res_PSTFailedWarning);//Actuator stopped PST due to Max Torque Exceeded (Warning: 79)
        public const string res_TESTINFIRSTSTROKE = nameof(res_TESTINFIRSTSTROKE);//TEST IN FIRST STROKE
        public const string res_FWDReadWriteOperationFailed = nameof(res_FWDReadWriteOperationFailed);//"Reading Write Operation Operation Failed"
        public const string res_FWDReadWriteOperationPassed = nameof(res_FWDReadWriteOperationPassed);//"Reading Write Operation Passed"
        public const string res_FWDWriteOperationPassed = nameof(res_FWDWriteOperationPassed);//"Write Operation Passed"
        public const string res_ModifyStrokeLimits = nameof(res_ModifyStrokeLimits);//Modify Stroke Limits
        public const string res_AdjustLimits = nameof(res_AdjustLimits);//Adjust Limits
        public const string res_OpenLimit = nameof(res_OpenLimit);//Open Limit
        public const string res_CloseLimit = nameof(res_CloseLimit);//Close Limit
        public const string res_ModifyLimitsMessage = nameof(res_ModifyLimitsMessage);//"Position percentage and actual position is not matching so please enter the position value in percentage as 0 & 100."
        public const string res_LimitsModifiedPassMessage = nameof(res_LimitsModifiedPassMessage);//"Successfully Modified Limits."
        public const string res_LimitsModifiedFailMessage = nameof(res_LimitsModifiedFailMessage);//"Sorry ! Unable to Modify Limits."
        public const string res_HardwareConfigurationMessage = nameof(res_HardwareConfigurationMessage);//HENDS Switch Fitted
        public const string res_HardwareConfigurationErrorMessage = nameof(res_HardwareConfigurationErrorMessage);//HENDS Switch Not Available And KILLS Switch Fitted - Not Allowed For the SIL-Rated Versions
        public const string res_FDIControl = nameof(res_FDIControl);//FDI Control
        public const string res_NodeType = nameof(res_NodeType);//Node Type
        public const string res_AddressMode = nameof(res_AddressMode);//Address Mode
        public const string res_LoopTime = nameof(res_LoopTime);//Loop Time (ms)
        public const string res_NetworkA = nameof(res_NetworkA);//Network A
        public const string res_NetworkB = nameof(res_NetworkB);//Network B
        public const string res_ActuatorShallBeInStopMode = nameof(res_ActuatorShallBeInStopMode);//Actuator shall be in STOP mode before sending file
        public const string res_CardsReport = nameof(res_CardsReport);//Cards Report
        public const string res_SetpointRevolutionSpeed = nameof(res_SetpointRevolutionSpeed);//Setpoint Revolution Speed
        public const string res_Refresh = nameof(res_Refresh);//Refresh
        public const string res_ReloadTabs = nameof(res_ReloadTabs);//Reload Tabs
        public const string res_Write = nameof(res_Write);//Write
        public const string res_ReadWriteParams = nameof(res_ReadWriteParams);
        public const string res_ToActuator = nameof(res_ToActuator);
        public const string res_ToDataset = nameof(res_ToDataset);
        public const string res_BaseNoteLabel = nameof(res_BaseNoteLabel);
        public const string res_FourToTwentyNoteLabel = nameof(res_FourToTwentyNoteLabel);
        public const string res_TerminalBoardNoteLabel = nameof(res_TerminalBoardNoteLabel);
        public const string res_BusNoteLabel = nameof(res_BusNoteLabel);
        public const string res_Bus2NoteLabel = nameof(res_Bus2NoteLabel);
        public const string res_CardReportFailureNote = nameof(res_CardReportFailureNote);//Please press series of Menu, Select, Menu, Select keys to enable write operation.
        public const string res_Code = nameof(res_Code);//Code
        public const string res_ProdWeek = nameof(res_ProdWeek);//Prod week
        public const string res_ProdYear = nameof(res_ProdYear);//Prod year
        public const string res_SerialNumber = nameof(res_SerialNumber);//Serial number
        public const string res_RegistrationStatus = nameof(res_RegistrationStatus);//Registration status
        public const string res_Text = nameof(res_Text);//Text
        /// <summary>
        /// This key has the same noted text as res_Sendingdatatodevice but is a separate entry.
        /// </summary>
        public const string res_ReadingCardReport = nameof(res_ReadingCardReport);//Sending data to device
        public const string res_BaseCard = nameof(res_BaseCard);//Base Card
        public const string res_FourToTwentyCard = nameof(res_FourToTwentyCard);//4-20mA Card
        public const string res_TerminalBoardCard = nameof(res_TerminalBoardCard);//Terminal Board
        public const string res_BusCard = nameof(res_BusCard);//Bus Card
        public const string res_Bus2Card = nameof(res_Bus2Card);//Bus2 Card
        public const string res_FailedToWriteCardReport = nameof(res_FailedToWriteCardReport);//IPC:Operation:NotSuccessfull:Nonfactory:Sending data to device
        public const string res_CardReportWriteSuccessful = nameof(res_CardReportWriteSuccessful);//IPC:Operation:Successful:Nonfactory:Sending data to device
        public const string res_CardSerialNumber = nameof(res_CardSerialNumber);//Card serial number
        public const string res_CardHardwareRevision = nameof(res_CardHardwareRevision);//Card hardware revision
        public const string res_CardFirmwareRevision = nameof(res_CardFirmwareRevision);//Card firmware revision
        public const string res_Direction = nameof(res_Direction);//Direction
        public const string res_Source = nameof(res_Source);//Source
        /// <summary>
        /// This key has the same noted text as res_ClearCPUResetSuccessful but is its own entry.
        /// </summary>
        public const string res_ResetMCUSuccessful = nameof(res_ResetMCUSuccessful);//Reset of the microcontroller is successful.
        /// <summary>
        /// This key has the same noted text as res_ClearCPUResetNotSuccessful but is its own entry.
        /// </summary>
        public const string res_ResetMCUNotSuccessful = nameof(res_ResetMCUNotSuccessful);//Reset of the microcontroller is not successful.
        public const string res_ResetMCUWarning = nameof(res_ResetMCUWarning);//This operation  will restart MCU. Do you want to continue?
        public const string res_FailedToWriteTeachInOptions = nameof(res_FailedToWriteTeachInOptions);//IPC:Operation:NotSuccessfull:Teach In
        public const string res_TeachInOptionsWriteSuccessful = nameof(res_TeachInOptionsWriteSuccessful);//IPC:Operation:Successful:Teach In
        public const string res_FailedToWriteDaylightSaving = nameof(res_FailedToWriteDaylightSaving);
        public const string res_DaylightSavingWriteSuccessful = nameof(res_DaylightSavingWriteSuccessful);
        public const string res_FailedToWriteTimezone = nameof(res_FailedToWriteTimezone);
        public const string res_TimezoneWriteSuccessful = nameof(res_TimezoneWriteSuccessful);
        public const string res_FailedToWriteRestoreParameters = nameof(res_FailedToWriteRestoreParameters);//IPC:Operation:NotSuccessful:Nonfactory:RestoreParameters
        public const string res_RestoreParametersWriteSuccessful = nameof(res_RestoreParametersWriteSuccessful);//res_RestoreParametersWriteSuccessful
        public const string res_FailedToWriteBackUpParameters = nameof(res_FailedToWriteBackUpParameters);//res_FailedToWriteBackUpParameters
        public const string res_BackUpParametersWriteSuccessful = nameof(res_BackUpParametersWriteSuccessful);//res_BackUpParametersWriteSuccessful
        public const string res_FailedToWriteTeachInLimit = nameof(res_FailedToWriteTeachInLimit);//Teach In Limit Set Failed
        public const string res_TeachInLimitSetSuccessful = nameof(res_TeachInLimitSetSuccessful);//Teach In Limit Set Successful
        public const string res_RestoreUserConfirm = nameof(res_RestoreUserConfirm);
        /// <summary>
        /// This is a static field, not const, so its value can be reassigned at run time. It also
        /// cannot be used where a compile-time constant is needed, such as attribute arguments or
        /// switch case labels. Its literal matches its name today, but nothing ties the two
        /// together if either one is renamed.
        /// </summary>
        public static string res_CancelReportConfirmationMessage = "res_CancelReportConfirmationMessage";
        /// <summary>
        /// This is also a static, non-const field holding a literal equal to its own name. Unlike
        /// the nameof constants, renaming the field does not change the key.
        /// </summary>
        public static string res_CurrentUserLevel = "res_CurrentUserLevel";
    }
}
