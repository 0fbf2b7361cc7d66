/*
 * Fills in a report's header texts and section captions for the current device. For a custom
 * report, it sends the title, time, date, serial number, company, site and user id straight to the
 * report viewer's local report as parameters, and puts the notes text on the supplied custom
 * report data. Otherwise it adds those same entries, plus notes, to the caller's dictionary.
 * Unless the dataset id is empty or the custom data's header template is "false", it then adds
 * localised captions chosen by comparing the device model string, followed by a set added for
 * every model. Every caption text comes from the device's resource provider.
 */
#region

using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using PRINENOR.Controls.ViewModels;

#endregion

namespace PRINENOR.Controls.Reports
{
    public partial class CurrentDataSetViewModel : BaseViewModel
    {
        #region report dataset mapping

        /// <summary>
        /// Adds to headerItemCollection only through Dictionary.Add, so a key that is already
        /// present throws ArgumentException. Each key below must therefore appear once across all
        /// the blocks a given model enters, and the caller must not pre-load any of these keys. The
        /// _IsCustomReport field chooses where the header entries go. isQuickReport only matters on
        /// the non-custom path. tagName only appears inside the bracketed "DeviceTag" captions.
        /// datasetID and customReportData.HeaderTemplate decide whether any caption after the
        /// header is added at all.
        /// </summary>
        private void LoadHeaderLabels(Dictionary<string, string> headerItemCollection, string tagName, string datasetID, CustomReportData customReportData, bool isQuickReport)
        {
            // Header parameter
            if (_IsCustomReport)
            {
                // Each SetParameters call sets one named parameter on _ReportViewer.LocalReport,
                // so the loaded report definition must declare a parameter with each name used
                // here. The title always uses the custom-report resource on this path, whatever
                // isQuickReport holds.
                ReportParameter titleParameter = new ReportParameter("DCMlinkDataSetReport", string.Format(_Device.ResourceProvider.GetString("res_DCMlinkCustomReport")));
                _ReportViewer.LocalReport.SetParameters(titleParameter);

                // Formats the local clock in 24-hour form, so 2:05:09 in the afternoon becomes
                // "14:05:09". DateTime.Now is read separately for the time here and for the date
                // on the next parameter.
                ReportParameter timeParameter = new ReportParameter("Time", string.Format(System.DateTime.Now.ToString("HH:mm:ss")));
                _ReportViewer.LocalReport.SetParameters(timeParameter);

                // The pattern gives the current culture's abbreviated month name, a two-digit day
                // and a four-digit year. The parameter is named GeneratedMonth but carries the
                // full date.
                ReportParameter dateParameter = new ReportParameter("GeneratedMonth", string.Format(System.DateTime.Now.ToString("MMM dd, yyyy")));
                _ReportViewer.LocalReport.SetParameters(dateParameter);

                // These default to empty strings so that, with no current license user, each
                // header line still renders as its label followed by " : " and nothing after it.
                var customerCompany = string.Empty;
                var sitename = string.Empty;
                var serialNumber = string.Empty;
                if (LicenseManager.CurrentUser != null)
                {
                    customerCompany = LicenseManager.CurrentUser.CustomerCompany;
                    sitename = LicenseManager.CurrentUser.CustomerSite;
                    serialNumber = LicenseManager.CurrentUser.CustomerSerialNo;
                }

                // The "CustomerName" parameter carries the serial number label and value, not the
                // company. For a serial of "A12" the value is the res_SerialNumber text followed
                // by " : A12".
                ReportParameter serialNumberParameter = new ReportParameter("CustomerName", string.Format(_Device.ResourceProvider.GetString("res_SerialNumber") + " : " + serialNumber));
                _ReportViewer.LocalReport.SetParameters(serialNumberParameter);
                ReportParameter companyParameter = new ReportParameter("Company", string.Format(_Device.ResourceProvider.GetString("res_Company") + " : " + customerCompany));
                _ReportViewer.LocalReport.SetParameters(companyParameter);
                ReportParameter siteParameter = new ReportParameter("Site", string.Format(_Device.ResourceProvider.GetString("res_Site") + " : " + sitename));
                _ReportViewer.LocalReport.SetParameters(siteParameter);
                // The user name comes from UserGroupModel.UserInfo, not from the license manager's
                // current user that supplied the three values above.
                ReportParameter userIdParameter = new ReportParameter("UserId", string.Format(_Device.ResourceProvider.GetString("res_UserID") + " : " + UserGroupModel.UserInfo.UserName));
                _ReportViewer.LocalReport.SetParameters(userIdParameter);
                // On the custom path the notes text goes onto customReportData rather than into a
                // report parameter. This line dereferences customReportData, so the custom path
                // needs a non-null instance.
                customReportData.Notes = string.Format(_Device.ResourceProvider.GetString("res_Notes"));
            }
            else
            {

                // On the non-custom path the title is stored under the same key whichever report
                // kind is built. Only the resource text differs: quick report or current report.
                if (isQuickReport)
                {
                    headerItemCollection.Add("DCMlinkDataSetReport", _Device.ResourceProvider.GetString("res_DCMlinkQuickReport"));
                }
                else
                {

                    headerItemCollection.Add("DCMlinkDataSetReport", _Device.ResourceProvider.GetString("res_DCMlinkCurrentReport"));
                }
                // Uses the same time and date patterns as the custom path, but stores plain
                // strings in the dictionary.
                headerItemCollection.Add("Time", System.DateTime.Now.ToString("HH:mm:ss"));
                headerItemCollection.Add("GeneratedMonth", System.DateTime.Now.ToString("MMM dd, yyyy"));
                // On this path "Notes" becomes a dictionary entry, whereas the custom path writes
                // it to customReportData.Notes.
                headerItemCollection.Add("Notes", _Device.ResourceProvider.GetString("res_Notes"));
                var customerCompany = string.Empty;
                var sitename = string.Empty;
                var serialNumber = string.Empty;
                // Same fallback as the custom path: without a current license user, the three
                // values stay empty.
                if (LicenseManager.CurrentUser != null)
                {
                    customerCompany = LicenseManager.CurrentUser.CustomerCompany;
                    sitename = LicenseManager.CurrentUser.CustomerSite;
                    serialNumber = LicenseManager.CurrentUser.CustomerSerialNo;
                }
                // Builds the same "label : value" strings as the custom-path parameters, under the
                // same key names.
                headerItemCollection.Add("CustomerName", _Device.ResourceProvider.GetString("res_SerialNumber") + " : " + serialNumber);
                headerItemCollection.Add("Company", _Device.ResourceProvider.GetString("res_Company") + " : " + customerCompany);
                headerItemCollection.Add("Site", _Device.ResourceProvider.GetString("res_Site") + " : " + sitename);
                headerItemCollection.Add("UserId", _Device.ResourceProvider.GetString("res_UserID") + " : " + UserGroupModel.UserInfo.UserName);
            }

            // Stops after the header entries when datasetID is null or empty, or when
            // customReportData.HeaderTemplate equals exactly "false". The comparison is ordinal
            // and case-sensitive, so "False" does not stop. A null customReportData skips the
            // second test and falls through to the captions. For example, an empty datasetID
            // leaves the dictionary holding only the header entries, or nothing at all on the
            // custom path.
            if (string.IsNullOrEmpty(datasetID) || (customReportData != null && customReportData.HeaderTemplate == "false") )
            {
                return;
            }

            #region Report Template EHO

            // DeviceModel is compared with ordinal, case-sensitive string equality. These model
            // blocks are independent ifs, not else-ifs, so one model can collect entries from
            // several blocks. A model string that matches none of them still reaches the if/else
            // on speed captions and the unconditional tail.
            if (_Device.Identity.DeviceModel == "EHO")
            {
                headerItemCollection.Add("ClosePressureLogs", _Device.ResourceProvider.GetString("res_ClosePressureLogs"));
                headerItemCollection.Add("EHOPSTClosePressureProfile", _Device.ResourceProvider.GetString("res_EHOPSTClosePressureProfile"));
                headerItemCollection.Add("OpenPressureLogs", _Device.ResourceProvider.GetString("res_OpenPressureLogs"));
                headerItemCollection.Add("PressureProfile", _Device.ResourceProvider.GetString("res_PressureProfile"));
                headerItemCollection.Add("PressureProfileLogsGraph", _Device.ResourceProvider.GetString("res_PressureProfileLogsGraph"));
                headerItemCollection.Add("PSTOpenPressureProfile", _Device.ResourceProvider.GetString("res_PSTOpenPressureProfile"));
                headerItemCollection.Add("SelfCalibration", _Device.ResourceProvider.GetString("res_SelfCalibration"));
                // Tagged captions append the tag in brackets: with tagName "V-101" the value is
                // the res_SelfCalibration text followed by " [V-101]". A null tagName leaves the
                // brackets empty, because string concatenation treats null as empty.
                headerItemCollection.Add("SelfCalibrationDeviceTag", _Device.ResourceProvider.GetString("res_SelfCalibration") + " [" + tagName + "]");
                headerItemCollection.Add("SelfCalibrationOpenPressure", _Device.ResourceProvider.GetString("res_SelfCalibrationOpenPressure"));
                headerItemCollection.Add("SelfCalibrationClosePressure", _Device.ResourceProvider.GetString("res_SelfCalibrationClosePressure"));
                headerItemCollection.Add("SelfCalibrationLogsGraph", _Device.ResourceProvider.GetString("res_SelfCalibrationLogsGraph"));
                headerItemCollection.Add("SelfCalibrationParameter", _Device.ResourceProvider.GetString("res_SelfCalibrationParameter"));
                headerItemCollection.Add("PressureProfileDeviceTag", _Device.ResourceProvider.GetString("res_PressureProfile") + " [" + tagName + "]");
                // "Archive" is also added by the later single-model block. Only one of the two
                // model strings can match, so the key is added at most once.
                headerItemCollection.Add("Archive", _Device.ResourceProvider.GetString("res_Archive"));
            }


            #endregion

            #region Report Template M2 CP

            // Single-model block. Its "AntiWaterHammer" key also appears in another single-model
            // block below, and the two conditions exclude each other.
            if (_Device.Identity.DeviceModel == "M2CP")
            {
                headerItemCollection.Add("TorqueLogsGraph", _Device.ResourceProvider.GetString("res_TorqueLogsGraph"));
                // Like the other DeviceTag keys, this pairs a resource text with " [" + tagName +
                // "]". The untagged key on the next line uses the same resource without the tag.
                headerItemCollection.Add("MaxTorqueProfileDeviceTag", _Device.ResourceProvider.GetString("res_MaxTorqueProfile") + " [" + tagName + "]");
                headerItemCollection.Add("MaxTorqueProfile", _Device.ResourceProvider.GetString("res_MaxTorqueProfile"));
                headerItemCollection.Add("MaxTorqueLogsGraph", _Device.ResourceProvider.GetString("res_MaxTorqueLogsGraph"));
                headerItemCollection.Add("OpenMaxTorque", _Device.ResourceProvider.GetString("res_OpenMaxTorque"));
                headerItemCollection.Add("CloseMaxTorque", _Device.ResourceProvider.GetString("res_CloseMaxTorque"));
                headerItemCollection.Add("PSTFSTTorqueProfileDeviceTag", _Device.ResourceProvider.GetString("res_PSTFSTTorqueProfile") + " [" + tagName + "]");
                headerItemCollection.Add("PSTFSTTorqueProfile", _Device.ResourceProvider.GetString("res_PSTFSTTorqueProfile"));
                headerItemCollection.Add("PSTFSTTorqueLogsGraph", _Device.ResourceProvider.GetString("res_PSTFSTTorqueLogsGraph"));
                headerItemCollection.Add("PSTArchivedCloseTorque", _Device.ResourceProvider.GetString("res_PSTArchivedCloseTorque"));
                headerItemCollection.Add("PSTArchivedOpenTorque", _Device.ResourceProvider.GetString("res_PSTArchivedOpenTorque"));
                headerItemCollection.Add("FSTArchivedCloseTorque", _Device.ResourceProvider.GetString("res_FSTArchivedCloseTorque"));
                headerItemCollection.Add("FSTArchivedOpenTorque", _Device.ResourceProvider.GetString("res_FSTArchivedOpenTorque"));
                headerItemCollection.Add("AntiWaterHammer", _Device.ResourceProvider.GetString("res_AntiWaterHammer"));
                headerItemCollection.Add("ArchivedPSTFSTTorqueLogsGraph", _Device.ResourceProvider.GetString("res_ArchivedPSTFSTTorqueLogsGraph"));
                headerItemCollection.Add("ArchivedTorqueLogsGraph", _Device.ResourceProvider.GetString("res_ArchivedTorqueLogsGraph"));
                headerItemCollection.Add("ArchivedTorqueLogs", _Device.ResourceProvider.GetString("res_ArchivedTorqueLogs"));
            }

            #endregion

            #region Report Template ICON

            // This five-string group recurs in each combined block below, usually with one or two
            // extra model strings. Any key added here must not also be added by a combined block
            // that includes one of these five.
            if (_Device.Identity.DeviceModel == "XTE3000" || _Device.Identity.DeviceModel == "ICON3000" ||
                _Device.Identity.DeviceModel == "ICON2000" || _Device.Identity.DeviceModel == "EFS" ||
                _Device.Identity.DeviceModel == "F01")
            {

                headerItemCollection.Add("OpenTorqueProfile", _Device.ResourceProvider.GetString("res_OpenTorqueProfile"));
                headerItemCollection.Add("CloseTorqueProfile", _Device.ResourceProvider.GetString("res_CloseTorqueProfile"));
                headerItemCollection.Add("ReferenceOpenTorqueProfile", _Device.ResourceProvider.GetString("res_ReferenceOpenTorqueProfile"));
                headerItemCollection.Add("ReferenceCloseTorqueProfile", _Device.ResourceProvider.GetString("res_ReferenceCloseTorqueProfile"));
                // The first of several tagged captions in this block; each one follows the "label
                // [tag]" pattern.
                headerItemCollection.Add("TorqueCurveDeviceTag", _Device.ResourceProvider.GetString("res_TorqueCurve") + " [" + tagName + "]");

                headerItemCollection.Add("TorqueCurveLogsGraph", _Device.ResourceProvider.GetString("res_TorqueCurveLogsGraph"));
                headerItemCollection.Add("OpenTorqueCurve", _Device.ResourceProvider.GetString("res_OpenTorqueCurve"));
                headerItemCollection.Add("CloseTorqueCurve", _Device.ResourceProvider.GetString("res_CloseTorqueCurve"));
                headerItemCollection.Add("ReferenceTorqueCurveLogsGraph", _Device.ResourceProvider.GetString("res_ReferenceTorqueCurveLogsGraph"));
                headerItemCollection.Add("ReferenceOpenTorqueCurve", _Device.ResourceProvider.GetString("res_ReferenceOpenTorqueCurve"));
                headerItemCollection.Add("ReferenceCloseTorqueCurve", _Device.ResourceProvider.GetString("res_ReferenceCloseTorqueCurve"));

                headerItemCollection.Add("PSTCurveDeviceTag", _Device.ResourceProvider.GetString("res_PSTCurve") + " [" + tagName + "]");
                headerItemCollection.Add("PSTCurveLogsGraph", _Device.ResourceProvider.GetString("res_PSTCurveLogsGraph"));
                headerItemCollection.Add("PSTCurvePart1", _Device.ResourceProvider.GetString("res_PSTCurvePart1"));
                headerItemCollection.Add("PSTCurvePart2", _Device.ResourceProvider.GetString("res_PSTCurvePart2"));
                headerItemCollection.Add("PSTCurveReferenceLogsGraph", _Device.ResourceProvider.GetString("res_PSTCurveReferenceLogsGraph"));
                headerItemCollection.Add("PSTCurveRefPart1", _Device.ResourceProvider.GetString("res_PSTCurveRefPart1"));
                headerItemCollection.Add("PSTCurveRefPart2", _Device.ResourceProvider.GetString("res_PSTCurveRefPart2"));

                // The CurvePart and ReferenceCurvePart keys are separate from the PSTCurve and
                // EFSCurve part keys, so all of them can coexist in one dictionary.
                headerItemCollection.Add("CurvePart1", _Device.ResourceProvider.GetString("res_CurvePart1"));
                headerItemCollection.Add("CurvePart2", _Device.ResourceProvider.GetString("res_CurvePart2"));
                headerItemCollection.Add("ReferenceCurvePart1", _Device.ResourceProvider.GetString("res_ReferenceCurvePart1"));
                headerItemCollection.Add("ReferenceCurvePart2", _Device.ResourceProvider.GetString("res_ReferenceCurvePart2"));
                headerItemCollection.Add("Closing", _Device.ResourceProvider.GetString("res_Closing"));
                headerItemCollection.Add("ElapsedTime", _Device.ResourceProvider.GetString("res_ElapsedTime"));
                headerItemCollection.Add("ESDFailSafe", _Device.ResourceProvider.GetString("res_ESDFailSafe"));
                headerItemCollection.Add("IOPosition", _Device.ResourceProvider.GetString("res_IOPosition"));
                headerItemCollection.Add("PICWord", _Device.ResourceProvider.GetString("res_PICWord"));
                headerItemCollection.Add("XTEBusGeneral", _Device.ResourceProvider.GetString("res_XTEBusGeneral"));
                headerItemCollection.Add("HartInterfaceStatus", _Device.ResourceProvider.GetString("res_HartInterfaceStatus"));
                headerItemCollection.Add("InterfaceStatus", _Device.ResourceProvider.GetString("res_InterfaceStatus"));
                headerItemCollection.Add("TorqueSensorF01", _Device.ResourceProvider.GetString("res_TorqueSensorF01"));
                headerItemCollection.Add("ModbusInterfaceStatus", _Device.ResourceProvider.GetString("res_ModbusInterfaceStatus"));
                headerItemCollection.Add("EFS", _Device.ResourceProvider.GetString("res_EFS"));
                headerItemCollection.Add("Spares", _Device.ResourceProvider.GetString("res_Spares"));
                headerItemCollection.Add("Bytes", _Device.ResourceProvider.GetString("res_Bytes"));
                headerItemCollection.Add("Bits", _Device.ResourceProvider.GetString("res_Bits"));
                headerItemCollection.Add("Words", _Device.ResourceProvider.GetString("res_Words"));

                // Two more tagged captions. Their keys differ from the plain EFSCurve entries that
                // follow, so both forms are present for these models.
                headerItemCollection.Add("XTERS232TorqueCurveDeviceTag", _Device.ResourceProvider.GetString("res_XTERS232TorqueCurve") + " [" + tagName + "]");
                headerItemCollection.Add("EFSCurveDeviceTag", _Device.ResourceProvider.GetString("res_EFSCurve") + " [" + tagName + "]");
                headerItemCollection.Add("EFSCurveLogsGraph", _Device.ResourceProvider.GetString("res_EFSCurveLogsGraph"));
                headerItemCollection.Add("EFSCurvePart1", _Device.ResourceProvider.GetString("res_EFSCurvePart1"));
                headerItemCollection.Add("EFSCurvePart2", _Device.ResourceProvider.GetString("res_EFSCurvePart2"));
                headerItemCollection.Add("EFSCurveReferenceLogsGraph", _Device.ResourceProvider.GetString("res_EFSCurveReferenceLogsGraph"));
                headerItemCollection.Add("EFSCurveRefPart1", _Device.ResourceProvider.GetString("res_EFSCurveRefPart1"));
                headerItemCollection.Add("EFSCurveRefPart2", _Device.ResourceProvider.GetString("res_EFSCurveRefPart2"));
            }

            #endregion

            #region Report Template RTS

            // Single-model block. Several keys here read resources whose names differ from the
            // key: for example "AssociatedMenu" reads res_AssociatedMenuName and
            // "OptionalFeatures" reads res_OptionMaskFeatures. Search by the resource name, not
            // the key, when tracing a caption.
            if (_Device.Identity.DeviceModel == "RTS")
            {
                headerItemCollection.Add("CurrentUserLevel", _Device.ResourceProvider.GetString("res_CurrentUserLevel"));
                headerItemCollection.Add("PVSTStatus", _Device.ResourceProvider.GetString("res_PVSTStatus"));
                headerItemCollection.Add("BackupStatus", _Device.ResourceProvider.GetString("res_BackupStatus"));
                headerItemCollection.Add("AlertPoint", _Device.ResourceProvider.GetString("res_AlertPoint"));
                // "AntiWaterHammer" and "Archive" are also added by other single-model blocks.
                // Each block matches a different model string, so no model gets them twice.
                headerItemCollection.Add("AntiWaterHammer", _Device.ResourceProvider.GetString("res_AntiWaterHammer"));
                headerItemCollection.Add("Archive", _Device.ResourceProvider.GetString("res_Archive"));
                headerItemCollection.Add("AssociatedMenu", _Device.ResourceProvider.GetString("res_AssociatedMenuName"));
                headerItemCollection.Add("Events", _Device.ResourceProvider.GetString("res_Events"));
                headerItemCollection.Add("Display", _Device.ResourceProvider.GetString("res_Display"));
                headerItemCollection.Add("Logik", _Device.ResourceProvider.GetString("res_Logik"));
                headerItemCollection.Add("Basis", _Device.ResourceProvider.GetString("res_Basis"));
                headerItemCollection.Add("Characteristic", _Device.ResourceProvider.GetString("res_Characteristic"));
                headerItemCollection.Add("CurrentState", _Device.ResourceProvider.GetString("res_CurrentState"));
                headerItemCollection.Add("ExtendedBinaryInputs", _Device.ResourceProvider.GetString("res_ExtendedBinaryInputs"));
                headerItemCollection.Add("Interface", _Device.ResourceProvider.GetString("res_Interface"));
                headerItemCollection.Add("Miscellaneous", _Device.ResourceProvider.GetString("res_Miscellaneous"));
                headerItemCollection.Add("OptionalFunctionalities", _Device.ResourceProvider.GetString("res_OptionalFunctionalities"));
                headerItemCollection.Add("OptionalFeatures", _Device.ResourceProvider.GetString("res_OptionMaskFeatures"));
                // The following keys map to resources with numbered prefixes. The key never
                // carries the prefix: for example "BinaryInput" reads res_P9BinInput.
                headerItemCollection.Add("BinaryInput", _Device.ResourceProvider.GetString("res_P9BinInput"));
                headerItemCollection.Add("BinaryOutput", _Device.ResourceProvider.GetString("res_P10BinOutput"));
                headerItemCollection.Add("PIDControllerGroup", _Device.ResourceProvider.GetString("res_P14PIDController"));
                headerItemCollection.Add("EtherNetIP", _Device.ResourceProvider.GetString("res_P15EtherNetIP"));
                // "FoundationFieldbus" is also added in the if branch of the speed-caption test
                // below. This model string takes the else branch there, so the key is added once.
                headerItemCollection.Add("FoundationFieldbus", _Device.ResourceProvider.GetString("res_P15FoundationFieldbus"));
                headerItemCollection.Add("HART", _Device.ResourceProvider.GetString("res_P15HART"));
                headerItemCollection.Add("ModbusBoardV1", _Device.ResourceProvider.GetString("res_P15ModbusBoardV1"));
                headerItemCollection.Add("ModbusBoardV2", _Device.ResourceProvider.GetString("res_P15ModbusBoardV2"));
                headerItemCollection.Add("ModbusRepeater", _Device.ResourceProvider.GetString("res_P15ModbusRepeater"));
                headerItemCollection.Add("ModbusTCP", _Device.ResourceProvider.GetString("res_P15ModbusTCP"));
                headerItemCollection.Add("Profibus", _Device.ResourceProvider.GetString("res_P15Profibus"));
                headerItemCollection.Add("ProfibusDPV1", _Device.ResourceProvider.GetString("res_P15ProfibusDPV1"));
                headerItemCollection.Add("ProfibusRedCom", _Device.ResourceProvider.GetString("res_P15ProfibusRedCom"));
                headerItemCollection.Add("Profinet", _Device.ResourceProvider.GetString("res_P15Profinet"));
                headerItemCollection.Add("StroketestGroup", _Device.ResourceProvider.GetString("res_P16Stroketest"));
                // "CharacteristicGroup", "MiscellaneousGroup" and "ControlGroup" are distinct from
                // "Characteristic", "Miscellaneous" and the tail's "Control". The Group keys read
                // the numbered resources, the others the plain ones.
                headerItemCollection.Add("CharacteristicGroup", _Device.ResourceProvider.GetString("res_P17Characteristic"));
                headerItemCollection.Add("Identification", _Device.ResourceProvider.GetString("res_P18Identification"));
                headerItemCollection.Add("SystemGroup", _Device.ResourceProvider.GetString("res_P19System"));
                headerItemCollection.Add("EndLimit", _Device.ResourceProvider.GetString("res_P1EndLimit"));
                headerItemCollection.Add("MiscellaneousGroup", _Device.ResourceProvider.GetString("res_P20Miscellaneous"));
                headerItemCollection.Add("Torque", _Device.ResourceProvider.GetString("res_P2Torque"));
                headerItemCollection.Add("Ramp", _Device.ResourceProvider.GetString("res_P5Ramp"));
                headerItemCollection.Add("ControlGroup", _Device.ResourceProvider.GetString("res_P6Control"));
                headerItemCollection.Add("UserLevel", _Device.ResourceProvider.GetString("res_P7UserLevel"));
                headerItemCollection.Add("Positions", _Device.ResourceProvider.GetString("res_P8Position"));
                headerItemCollection.Add("PIDController", _Device.ResourceProvider.GetString("res_PIDController"));
                headerItemCollection.Add("RelayOutputs", _Device.ResourceProvider.GetString("res_RelayOutputs"));
                headerItemCollection.Add("StandardBinaryInputs", _Device.ResourceProvider.GetString("res_StandardBinaryInputs"));
                headerItemCollection.Add("StandardBinaryOutputs", _Device.ResourceProvider.GetString("res_StandardBinaryOutputs"));
                headerItemCollection.Add("Stroketest", _Device.ResourceProvider.GetString("res_Stroketest"));
                headerItemCollection.Add("System", _Device.ResourceProvider.GetString("res_System"));
                headerItemCollection.Add("VirtualBinaryInputs", _Device.ResourceProvider.GetString("res_VirtualBinaryInputs"));
                // The plural "AnalogInputs" and "AnalogOutputs" do not collide with the singular
                // "AnalogInput" and "AnalogOutput" keys added in the unconditional tail.
                headerItemCollection.Add("AnalogInputs", _Device.ResourceProvider.GetString("res_AnalogInputs"));
                headerItemCollection.Add("AnalogOutputs", _Device.ResourceProvider.GetString("res_AnalogOutputs"));


            }
            #endregion

            #region Report Template Common ICON, RTS

            // The five-string group plus one single-model string. Models from either side get
            // these entries once, because the two earlier blocks they enter use different keys.
            if (_Device.Identity.DeviceModel == "XTE3000" || _Device.Identity.DeviceModel == "ICON3000" ||
                _Device.Identity.DeviceModel == "ICON2000" || _Device.Identity.DeviceModel == "EFS" ||
                _Device.Identity.DeviceModel == "F01" || _Device.Identity.DeviceModel == "RTS")
            {
                headerItemCollection.Add("Actuatordata", _Device.ResourceProvider.GetString("res_Actuatordata"));
                headerItemCollection.Add("Contact", _Device.ResourceProvider.GetString("res_Contact"));
                headerItemCollection.Add("DataLogger", _Device.ResourceProvider.GetString("res_DataLogger"));
                headerItemCollection.Add("FailSafeParameter", _Device.ResourceProvider.GetString("res_FailSafeParameter"));
                headerItemCollection.Add("GeneralLog", _Device.ResourceProvider.GetString("res_GeneralLog"));
                headerItemCollection.Add("MonitorRelay", _Device.ResourceProvider.GetString("res_MonitorRelay"));
                headerItemCollection.Add("MotorAndPowerSupply", _Device.ResourceProvider.GetString("res_MotorAndPowerSupply"));
                headerItemCollection.Add("OtherInformation", _Device.ResourceProvider.GetString("res_OtherInformation"));
                headerItemCollection.Add("Power", _Device.ResourceProvider.GetString("res_Power"));
                headerItemCollection.Add("PresetLimit", _Device.ResourceProvider.GetString("res_PresetLimit"));
                headerItemCollection.Add("RecentLog", _Device.ResourceProvider.GetString("res_RecentLog"));
                headerItemCollection.Add("Restricted", _Device.ResourceProvider.GetString("res_Restricted"));
                headerItemCollection.Add("Restricted1", _Device.ResourceProvider.GetString("res_Restricted1"));
                headerItemCollection.Add("Restricted2", _Device.ResourceProvider.GetString("res_Restricted2"));
                headerItemCollection.Add("Restricted3", _Device.ResourceProvider.GetString("res_Restricted3"));
                headerItemCollection.Add("State", _Device.ResourceProvider.GetString("res_State"));
                headerItemCollection.Add("StrokeLimits", _Device.ResourceProvider.GetString("res_StrokeLimits"));
                headerItemCollection.Add("TorqueSensorI24", _Device.ResourceProvider.GetString("res_TorqueSensorI24"));
                headerItemCollection.Add("TorqueSetup", _Device.ResourceProvider.GetString("res_TorqueSetup"));
                headerItemCollection.Add("TorqueStroke", _Device.ResourceProvider.GetString("res_TorqueStroke"));
                headerItemCollection.Add("Valvedata", _Device.ResourceProvider.GetString("res_Valvedata"));
                // "Valvedata" and "ValveData" both read res_Valvedata and differ only by letter
                // case. They can coexist only if the caller's dictionary uses a case-sensitive
                // comparer, which is the default for a Dictionary created without one.
                headerItemCollection.Add("ValveData", _Device.ResourceProvider.GetString("res_Valvedata"));
                headerItemCollection.Add("WarningLog", _Device.ResourceProvider.GetString("res_WarningLog"));
                headerItemCollection.Add("Warnings", _Device.ResourceProvider.GetString("res_Warnings"));
                headerItemCollection.Add("ActuatorStatus", _Device.ResourceProvider.GetString("res_ActuatorStatus"));
                headerItemCollection.Add("ActuatorValveData", _Device.ResourceProvider.GetString("res_ActuatorValveData"));

            }

            #endregion

            #region Report Template Common ICON, M2CP

            // The five-string group plus a different single model. That single-model block must
            // not add any key used here; its torque keys carry other prefixes such as "MaxTorque"
            // and "PSTArchived".
            if (_Device.Identity.DeviceModel == "XTE3000" || _Device.Identity.DeviceModel == "ICON3000" ||
                _Device.Identity.DeviceModel == "ICON2000" || _Device.Identity.DeviceModel == "EFS" ||
                _Device.Identity.DeviceModel == "F01" || _Device.Identity.DeviceModel == "M2CP")
            {
                // The tagged and untagged torque profile captions read the same resource; only the
                // bracketed tag differs.
                headerItemCollection.Add("TorqueProfileDeviceTag", _Device.ResourceProvider.GetString("res_TorqueProfile") + " [" + tagName + "]");
                headerItemCollection.Add("TorqueProfile", _Device.ResourceProvider.GetString("res_TorqueProfile"));
                headerItemCollection.Add("OpenTorqueLogs", _Device.ResourceProvider.GetString("res_OpenTorqueLogs"));
                headerItemCollection.Add("CloseTorqueLogs", _Device.ResourceProvider.GetString("res_CloseTorqueLogs"));
                headerItemCollection.Add("Profile", _Device.ResourceProvider.GetString("res_Profile"));
                headerItemCollection.Add("PSTOpenTorque", _Device.ResourceProvider.GetString("res_PSTOpenTorque"));
                headerItemCollection.Add("PSTCloseTorque", _Device.ResourceProvider.GetString("res_PSTCloseTorque"));
                headerItemCollection.Add("FSTOpenTorque", _Device.ResourceProvider.GetString("res_FSTOpenTorque"));
                headerItemCollection.Add("FSTCloseTorque", _Device.ResourceProvider.GetString("res_FSTCloseTorque"));
            }

            #endregion

            #region Report Template Common ICON, EHO, RTS

            // The five-string group plus two single-model strings. These keys must stay distinct
            // from the tail's similar ones, for example "DiscreteInput" here versus
            // "DiscreteInputs" below.
            if (_Device.Identity.DeviceModel == "XTE3000" || _Device.Identity.DeviceModel == "ICON3000" ||
                _Device.Identity.DeviceModel == "ICON2000" || _Device.Identity.DeviceModel == "EFS" ||
                _Device.Identity.DeviceModel == "F01" || _Device.Identity.DeviceModel == "EHO" ||
                _Device.Identity.DeviceModel == "RTS")
            {
                headerItemCollection.Add("Bus", _Device.ResourceProvider.GetString("res_Bus"));
                headerItemCollection.Add("HARTBus", _Device.ResourceProvider.GetString("res_HARTBus"));
                headerItemCollection.Add("Maintenance", _Device.ResourceProvider.GetString("res_Maintenance"));
                // This key does not follow its resource name: "Prof_V0_V1_V1r" reads res_PROFIBUS,
                // while "Prof_V1r" reads res_Prof_V1r.
                headerItemCollection.Add("Prof_V0_V1_V1r", _Device.ResourceProvider.GetString("res_PROFIBUS"));
                headerItemCollection.Add("Prof_V1r", _Device.ResourceProvider.GetString("res_Prof_V1r"));
                headerItemCollection.Add("SOVParameter", _Device.ResourceProvider.GetString("res_SOVParameter"));
                headerItemCollection.Add("AlarmLog", _Device.ResourceProvider.GetString("res_AlarmLog"));
                headerItemCollection.Add("DiscreteOutput", _Device.ResourceProvider.GetString("res_DiscreteOutput"));
                headerItemCollection.Add("DiscreteInput", _Device.ResourceProvider.GetString("res_DiscreteInput"));
            }

            #endregion


            #region Report Template Common ICON, EHO, M2CP
            // Tests only three of the five group strings, plus two single-model strings. The
            // remaining two strings of the five-string group get none of these keys.
            if (_Device.Identity.DeviceModel == "XTE3000" || _Device.Identity.DeviceModel == "ICON3000" ||
                _Device.Identity.DeviceModel == "ICON2000" || _Device.Identity.DeviceModel == "M2CP" ||
                _Device.Identity.DeviceModel == "EHO")
            {
                // The tagged factory-settings caption and the plain one share res_FactorySettings.
                headerItemCollection.Add("FactorySettingDeviceTag", _Device.ResourceProvider.GetString("res_FactorySettings") + " [" + tagName + "]");
                headerItemCollection.Add("FactorySettings", _Device.ResourceProvider.GetString("res_FactorySettings"));
                headerItemCollection.Add("Information", _Device.ResourceProvider.GetString("res_Information"));
                headerItemCollection.Add("PSTParameter", _Device.ResourceProvider.GetString("res_PSTParameter"));
                headerItemCollection.Add("FSTParameter", _Device.ResourceProvider.GetString("res_FSTParameter"));
            }
            #endregion




            #region Report Template Common ICON, EHO

            // Only "ModbusBus" is added here. It is distinct from the single-model block's Modbus
            // board and TCP keys.
            if (_Device.Identity.DeviceModel == "XTE3000" || _Device.Identity.DeviceModel == "ICON3000" ||
                _Device.Identity.DeviceModel == "ICON2000" || _Device.Identity.DeviceModel == "EFS" ||
                _Device.Identity.DeviceModel == "F01" || _Device.Identity.DeviceModel == "EHO")
            {
                headerItemCollection.Add("ModbusBus", _Device.ResourceProvider.GetString("res_ModbusBus"));
            }

            #endregion

            // The four keys in both branches are always added exactly once, whichever branch runs;
            // the branch only selects the resource text. The five group strings get the if texts,
            // and every other model string, including unrecognised ones, gets the else texts.
            if (_Device.Identity.DeviceModel == "XTE3000" || _Device.Identity.DeviceModel == "ICON3000" ||
                _Device.Identity.DeviceModel == "ICON2000" || _Device.Identity.DeviceModel == "EFS" ||
                _Device.Identity.DeviceModel == "F01")
            {
                // Here "Speed" reads res_TwoSpeedTimer, and the two speed-control keys read
                // res_CloseDirection and res_OpenDirection instead of the resources that share
                // their names.
                headerItemCollection.Add("ESDInhibits", _Device.ResourceProvider.GetString("res_ESD"));
                headerItemCollection.Add("Speed", _Device.ResourceProvider.GetString("res_TwoSpeedTimer"));
                headerItemCollection.Add("CloseSpeedControl", _Device.ResourceProvider.GetString("res_CloseDirection"));
                headerItemCollection.Add("OpenSpeedControl", _Device.ResourceProvider.GetString("res_OpenDirection"));
                // Only this branch adds "FoundationFieldbus". The single-model block that also
                // adds it always lands in the else branch, so that key never clashes.
                headerItemCollection.Add("FoundationFieldbus", _Device.ResourceProvider.GetString("res_FoundationFieldbusBus"));

            }
            else
            {
                // The else texts come from resources named after their keys. The same
                // res_ESDInhibits also feeds "ESDInhibitsInputOutput" in the tail, under a
                // different key.
                headerItemCollection.Add("ESDInhibits", _Device.ResourceProvider.GetString("res_ESDInhibits"));
                headerItemCollection.Add("Speed", _Device.ResourceProvider.GetString("res_Speed"));
                headerItemCollection.Add("CloseSpeedControl", _Device.ResourceProvider.GetString("res_CloseSpeedControl"));
                headerItemCollection.Add("OpenSpeedControl", _Device.ResourceProvider.GetString("res_OpenSpeedControl"));

            }

            // Everything from here on is added for every model string, including one that matched
            // no block. None of these keys may be added by any block above, or Add throws for that
            // model.
            headerItemCollection.Add("Bluetooth", _Device.ResourceProvider.GetString("res_Bluetooth"));
            headerItemCollection.Add("COM1", _Device.ResourceProvider.GetString("res_COM1"));
            headerItemCollection.Add("COM2", _Device.ResourceProvider.GetString("res_COM2"));
            headerItemCollection.Add("Configuration", _Device.ResourceProvider.GetString("res_Configuration"));
            headerItemCollection.Add("Control", _Device.ResourceProvider.GetString("res_Control"));
            headerItemCollection.Add("CurrentValue", _Device.ResourceProvider.GetString("res_CurrentValue"));
            headerItemCollection.Add("DataPoints", _Device.ResourceProvider.GetString("res_DataPoints"));
            headerItemCollection.Add("Date", _Device.ResourceProvider.GetString("res_Date"));
            headerItemCollection.Add("Description", _Device.ResourceProvider.GetString("res_Description"));
            // One of two tagged captions in the tail. Unlike the model-specific ones, it is
            // present for every device.
            headerItemCollection.Add("DetailSetupDeviceTag", _Device.ResourceProvider.GetString("res_DetailedSetup") + " [" + tagName + "]");
            headerItemCollection.Add("Device", _Device.ResourceProvider.GetString("res_Device"));
            headerItemCollection.Add("DiscreteInputs", _Device.ResourceProvider.GetString("res_DiscreteInputs"));
            // Several tail keys share a resource with a sibling key: "DiscreteInputs" and
            // "DiscreteInputOutput" both read res_DiscreteInputs. So two report sections can show
            // the same text under different keys.
            headerItemCollection.Add("DiscreteInputOutput", _Device.ResourceProvider.GetString("res_DiscreteInputs"));
            headerItemCollection.Add("Enable", _Device.ResourceProvider.GetString("res_Enable"));
            headerItemCollection.Add("Enabled", _Device.ResourceProvider.GetString("res_Enabled"));
            headerItemCollection.Add("Alarms", _Device.ResourceProvider.GetString("res_Alarms"));
            headerItemCollection.Add("StatusMonitorDeviceTag", _Device.ResourceProvider.GetString("res_StatusMonitor") + " [" + tagName + "]");

            // Uses a key distinct from "ESDInhibits" above, so it can sit beside either branch's
            // entry even though the else branch reads the same resource.
            headerItemCollection.Add("ESDInhibitsInputOutput", _Device.ResourceProvider.GetString("res_ESDInhibits"));
            headerItemCollection.Add("ESDOverride", _Device.ResourceProvider.GetString("res_ESDOverride"));

            // "ESDParameter" and "ESDParameterInputOutput" both read res_ESDParameter.
            headerItemCollection.Add("ESDParameter", _Device.ResourceProvider.GetString("res_ESDParameter"));
            headerItemCollection.Add("ESDParameterInputOutput", _Device.ResourceProvider.GetString("res_ESDParameter"));
            headerItemCollection.Add("FailedAlarms", _Device.ResourceProvider.GetString("res_FailedAlarms"));
            headerItemCollection.Add("MaintenanceAlarms", _Device.ResourceProvider.GetString("res_MaintenanceAlarms"));
            headerItemCollection.Add("OffSpecAlarms", _Device.ResourceProvider.GetString("res_OffSpecAlarms"));
            headerItemCollection.Add("FunctionCheckAlarms", _Device.ResourceProvider.GetString("res_FunctionCheckAlarms"));
            headerItemCollection.Add("Firmware", _Device.ResourceProvider.GetString("res_Firmware"));
            headerItemCollection.Add("FirmwareInformation", _Device.ResourceProvider.GetString("res_FirmwareInformation"));
            headerItemCollection.Add("Function", _Device.ResourceProvider.GetString("res_Function"));
            headerItemCollection.Add("General", _Device.ResourceProvider.GetString("res_General"));
            headerItemCollection.Add("Hardware", _Device.ResourceProvider.GetString("res_Hardware"));
            // "InputOutput" and "InputOutputs" both read the plural res_InputsOutputs.
            headerItemCollection.Add("InputOutput", _Device.ResourceProvider.GetString("res_InputsOutputs"));
            headerItemCollection.Add("InputOutputs", _Device.ResourceProvider.GetString("res_InputsOutputs"));

            headerItemCollection.Add("LimitSwitchA", _Device.ResourceProvider.GetString("res_LimitSwitchA"));
            headerItemCollection.Add("LimitSwitchB", _Device.ResourceProvider.GetString("res_LimitSwitchB"));
            headerItemCollection.Add("Log", _Device.ResourceProvider.GetString("res_Log"));
            headerItemCollection.Add("Logs", _Device.ResourceProvider.GetString("res_Logs"));
            headerItemCollection.Add("LostAnalog", _Device.ResourceProvider.GetString("res_LostAnalog"));
            headerItemCollection.Add("MaxTorqueParameters", _Device.ResourceProvider.GetString("res_MaxTorqueParameters"));
            headerItemCollection.Add("Modulation", _Device.ResourceProvider.GetString("res_Modulation"));
            // In this tail a key's spelling does not always match its resource: "Monitor" reads
            // res_Monitored, "Settings" reads res_Setting and "Times" reads res_Time. Trace a
            // caption by the resource named on its line.
            headerItemCollection.Add("Monitor", _Device.ResourceProvider.GetString("res_Monitored"));
            headerItemCollection.Add("MonitoredVariable", _Device.ResourceProvider.GetString("res_MonitoredVariable"));
            headerItemCollection.Add("Motor", _Device.ResourceProvider.GetString("res_Motor"));
            headerItemCollection.Add("Network", _Device.ResourceProvider.GetString("res_Network"));
            headerItemCollection.Add("Opening", _Device.ResourceProvider.GetString("res_Opening"));
            headerItemCollection.Add("OperationalLog", _Device.ResourceProvider.GetString("res_OperationalLog"));
            headerItemCollection.Add("Overrides", _Device.ResourceProvider.GetString("res_Overrides"));
            headerItemCollection.Add("Parameter", _Device.ResourceProvider.GetString("res_Parameter"));
            headerItemCollection.Add("Position", _Device.ResourceProvider.GetString("res_Position"));
            // "RelaysInputOutput" and "Relays" share res_Relays, following the same pattern as the
            // other InputOutput keys.
            headerItemCollection.Add("RelaysInputOutput", _Device.ResourceProvider.GetString("res_Relays"));
            headerItemCollection.Add("Relays", _Device.ResourceProvider.GetString("res_Relays"));
            headerItemCollection.Add("Revision", _Device.ResourceProvider.GetString("res_Revision"));
            headerItemCollection.Add("Settings", _Device.ResourceProvider.GetString("res_Setting"));
            headerItemCollection.Add("Software", _Device.ResourceProvider.GetString("res_Software"));
            headerItemCollection.Add("Source", _Device.ResourceProvider.GetString("res_Source"));
            headerItemCollection.Add("Status", _Device.ResourceProvider.GetString("res_Status"));
            // "Times" is a different key from the header's "Time", which holds the clock value;
            // this one holds a resource caption.
            headerItemCollection.Add("Times", _Device.ResourceProvider.GetString("res_Time"));
            headerItemCollection.Add("TorqueLogs", _Device.ResourceProvider.GetString("res_TorqueLogs"));
            headerItemCollection.Add("Trend", _Device.ResourceProvider.GetString("res_Trend"));
            headerItemCollection.Add("Value", _Device.ResourceProvider.GetString("res_Value"));
            // "ValveTorque" and "ValvePressure" both read res_ValvePosition, so both keys show the
            // same text.
            headerItemCollection.Add("ValveTorque", _Device.ResourceProvider.GetString("res_ValvePosition"));
            headerItemCollection.Add("ValvePressure", _Device.ResourceProvider.GetString("res_ValvePosition"));

            headerItemCollection.Add("Analog", _Device.ResourceProvider.GetString("res_Analog"));
            // Each analog caption is added under an IO-suffixed key and a plain key that share a
            // resource. For example, "AnalogInputIO" and "AnalogInput" both read res_AnalogInput.
            headerItemCollection.Add("AnalogInputIO", _Device.ResourceProvider.GetString("res_AnalogInput"));
            headerItemCollection.Add("AnalogInput", _Device.ResourceProvider.GetString("res_AnalogInput"));
            headerItemCollection.Add("AnalogOutputIO", _Device.ResourceProvider.GetString("res_AnalogOutput"));
            headerItemCollection.Add("AnalogOutput", _Device.ResourceProvider.GetString("res_AnalogOutput"));
        }
        #endregion
    }
}
