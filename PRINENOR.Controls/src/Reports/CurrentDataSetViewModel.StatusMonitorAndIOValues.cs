/*
 * Builds report rows for a device's current dataset. It routes each UI control to a loader by its
 * parent name, and each loader walks layout definitions to pull data-item values and adds
 * CurrentDatasetData rows (name, value, unit, optional min) to the shared dataset dictionary
 * through UpdateDatasetDictionary. Firmware revision and date fields are first filled cell by cell
 * from a DataTable row by GetRevisionParameterValues, and only later become rows through
 * LoadFirmwareDataItemValues, so that call order matters. HideTableVisibility points the report
 * viewer at an RDLC template and sets one parameter named for the widget. The device's identity,
 * resource provider and feature set decide which rows are emitted and how labels are localized.
 */
namespace PRINENOR.Controls.Reports
{
    using DPI;
    using DPI.Common;
    using DPI.Configuration;
    using DPI.Data;
    using DPI.UI;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Windows;


    public partial class CurrentDataSetViewModel : BaseViewModel
    {
        /// <summary>
        /// Maps a control to loaders by its Definition.ParentName and returns true if any branch
        /// matched. The tests are independent ifs, not else-if, so one name can run several
        /// loaders. For example, "AlarmLog" runs LoadAlarmLogDataItemValues with the row and then
        /// LoadLogDataItemValues with the dataset id. An unmatched name loads nothing and returns
        /// false.
        /// </summary>
        private bool StatusMonitorDataItems(IControl control, string datasetID, DataRow tableRow)
        {
            bool result = false;

            if (control.Definition.ParentName == "Monitor")
            {
                this.LoadMonitorDataItemValues(control, datasetID);
                result = true;
            }

            if (control.Definition.ParentName == "MonitorExpander" || control.Definition.ParentName == "CurrentUserLevel")
            {
                this.LoadMonitorDataValues(control, datasetID);
                result = true;
            }

            if (control.Definition.ParentName == "RTSActuatorStatus" || control.Definition.ParentName == "PVSTStatus" || control.Definition.ParentName == "BackupStatus")
            {
                this.LoadActuatorStatusDataItemValues(control, datasetID);
                result = true;
            }

            // ParentName may hold a comma-separated list, and Split lets "Alarms" or
            // "ESDInhibitsInputOutput" match as one entry, e.g. "Status,Alarms" matches.
            // ParentName must not be null when this test runs, since Split is called on it.
            if ((control.Definition.ParentName == "Alarms") ||
                (control.Definition.ParentName.Split(',').Contains("Alarms")) ||
                (control.Definition.ParentName == "FailedAlarms") ||
                (control.Definition.ParentName == "MaintenanceAlarms") ||
                (control.Definition.ParentName == "OffSpecAlarms") ||
                (control.Definition.ParentName == "FunctionCheckAlarms") ||
                (control.Definition.ParentName.Split(',').Contains("ESDInhibitsInputOutput")))
            {
                this.LoadAlarmsDataItemValues(control, datasetID);
                result = true;
            }

            if (control.Definition.ParentName == "Warnings" ||
                control.Definition.ParentName == "RTSWarnings")
            {
                this.LoadWarningsDataItemValues(control, datasetID);
                result = true;
            }

            if (control.Definition.ParentName == "MotorAndPowerSupply" ||
                control.Definition.ParentName == "PowerParameter")
            {
                this.LoadMotorAndPowerSupplyDataItemValues(control, datasetID);
                result = true;
            }

            if (control.Definition.ParentName == "Menu_StandardBinaryInputs" ||
                control.Definition.ParentName == "Menu_ExtendedBinaryInputs" ||
                control.Definition.ParentName == "Menu_VirtualBinaryInputs" ||
                control.Definition.ParentName == "Menu_StandardBinaryOutputs" ||
                control.Definition.ParentName == "Menu_RelayOutputs" ||
                control.Definition.ParentName == "Menu_AnalogInputs" ||
                control.Definition.ParentName == "Menu_AnalogOutputs" ||
                control.Definition.ParentName == "Menu_DiscreteInput" ||
                control.Definition.ParentName == "Menu_DiscreteOutput")
            {
                this.LoadInputOutputsDataItemValues(control, datasetID);
                result = true;
            }

            if (control.Definition.ParentName == "OptionMask")
            {
                this.LoadOptionalFeaturesDataItemValues(control, datasetID);
                result = true;
            }

            if (control.Definition.ParentName == "AlarmLog")
            {
                // This is the only loader that receives the DataRow rather than the dataset id.
                this.LoadAlarmLogDataItemValues(control, tableRow);
                result = true;
            }

            if (control.Definition.ParentName == "OperationalLog")
            {
                this.LoadOperationalLogDataItemValues(control, datasetID);
                result = true;
            }

            if (control.Definition.ParentName == "GeneralLog" ||
                control.Definition.ParentName == "RecentLog" ||
                control.Definition.ParentName == "AlarmLog" ||
                control.Definition.ParentName == "WarningLog") //For general and recent log
            {
                this.LoadLogDataItemValues(control, datasetID);
                result = true;
            }

            if (control.Definition.ParentName == "OtherInformationLayout" ||
                control.Definition.ParentName == "OtherInformationLayoutModbus")
            {
                this.LoadOtherInfoTabDataItemValues(control, datasetID);
                result = true;
            }

            // "PowerParameter" also matched the motor and power branch above, and "IOAnalogOutput"
            // also matches the input/output branch below, so those names run two loaders.
            if (control.Definition.ParentName == "HartInterfaceStatus" ||
                control.Definition.ParentName == "ModbusInterfaceStatus" ||
                control.Definition.ParentName == "IOAnalogOutput" ||
                control.Definition.ParentName == "PowerParameter")
            {
                this.LoadOtherInfoTabDataItemValues(control, datasetID);
                result = true;
            }

            // For MPA devices the DeviceModel check keeps these six names out of the IO loader;
            // every other model runs it for them.
            if ((control.Definition.ParentName == "IORelays" ||
                control.Definition.ParentName == "IODiscreteInput" ||
                control.Definition.ParentName == "XTE3000IORelays" ||
                control.Definition.ParentName == "XTE3000IODiscreteInput" ||
                control.Definition.ParentName == "IOAnalogInput" ||
                control.Definition.ParentName == "IOAnalogOutput") && (this._Device.Identity.DeviceModel != "MPA"))
            {
                this.LoadInputOutputDataItemValues(control, datasetID);
                result = true;
            }
            // MPA is not excluded: LoadDeviceDataItemValues has its own MPA motor information branch.
            if (this._Device.Identity.DeviceModel != "M2CP")
            {
                // For M2CP devices a "Device" control matches no branch, so the method returns
                // false for it.
                if ((control.Definition.ParentName == "Device"))
                {
                    this.LoadDeviceDataItemValues(control, datasetID);
                    result = true;
                }
            }
            if (control.Definition.ParentName == "Menu_FirmwareDetails")
            {
                this.LoadDeviceFirmwareInfo(control, datasetID);
                result = true;

            }
            return result;
        }

        /// <summary>
        /// Ensures every key in tableCollection has a list in _DatasetValueDictionary. An empty
        /// list is added only where the key is missing, so existing rows are kept and duplicate
        /// keys in the array add nothing. A null array or a null dictionary makes the call do
        /// nothing.
        /// </summary>
        private void UpdateDatasetDictionaryWithKeys(string[] tableCollection)
        {
            if (tableCollection == null)
            {
                return;
            }

            if (_DatasetValueDictionary == null)
            {
                return;
            }
            tableCollection.ToList().ForEach(key =>
            {
                if (!_DatasetValueDictionary.ContainsKey(key))
                {
                    _DatasetValueDictionary.Add(key, new List<CurrentDatasetData>());
                }
            });
        }

        /// <summary>
        /// Sets the report template path and enables external images. Then, for built-in reports
        /// only, it sets one parameter named after the widget to the string "True"; e.g.
        /// "PSTCurveWidget" sets PSTCurve. Path and image settings come before the custom-report
        /// check, so custom reports get them as well.
        /// </summary>
        private void HideTableVisibility(string widgetName, string rdlcFileTemplate)
        {
            // The template path is joined to the application path by plain concatenation with no
            // separator added, so rdlcFileTemplate has to supply any separator itself.
            this._ReportViewer.LocalReport.ReportPath = DPI.Application.App.Path + rdlcFileTemplate;
            this._ReportViewer.LocalReport.EnableExternalImages = true;
            if (_IsCustomReport)
            {
                return;
            }
            // A widget name not listed here sets no parameter at all.
            switch (widgetName)
            {
                case "StatusMonitorWidget":
                    this._ReportViewer.LocalReport.SetParameters(new Microsoft.Reporting.WinForms.ReportParameter("StatusMonitor", "True"));
                    break;
                case "DetailedSetUpWidget":
                    this._ReportViewer.LocalReport.SetParameters(new Microsoft.Reporting.WinForms.ReportParameter("DetailedSetup", "True"));
                    break;
                case "FactorySettingWidget":
                    this._ReportViewer.LocalReport.SetParameters(new Microsoft.Reporting.WinForms.ReportParameter("FactorySetting", "True"));
                    break;
                case "TorqueProfileWidget":
                    this._ReportViewer.LocalReport.SetParameters(new Microsoft.Reporting.WinForms.ReportParameter("TorqueProfile", "True"));
                    break;
                case "MaxTorqueProfileWidget":
                    this._ReportViewer.LocalReport.SetParameters(new Microsoft.Reporting.WinForms.ReportParameter("MaxTorqueProfile", "True"));
                    break;
                case "PSTFSTTorqueProfileWidget":
                    this._ReportViewer.LocalReport.SetParameters(new Microsoft.Reporting.WinForms.ReportParameter("PSTFSTTorqueProfile", "True"));
                    break;
                case "TorqueCurveWidget":
                    this._ReportViewer.LocalReport.SetParameters(new Microsoft.Reporting.WinForms.ReportParameter("TorqueCurve", "True"));
                    break;
                case "XTERS232TorqueCurveWidget":
                    this._ReportViewer.LocalReport.SetParameters(new Microsoft.Reporting.WinForms.ReportParameter("XTERS232TorqueCurve", "True"));
                    break;
                case "PSTCurveWidget":
                    this._ReportViewer.LocalReport.SetParameters(new Microsoft.Reporting.WinForms.ReportParameter("PSTCurve", "True"));
                    break;
                case "EFSCurveWidget":
                    this._ReportViewer.LocalReport.SetParameters(new Microsoft.Reporting.WinForms.ReportParameter("EFSCurve", "True"));
                    break;
                case "PressureProfileWidget":
                    this._ReportViewer.LocalReport.SetParameters(new Microsoft.Reporting.WinForms.ReportParameter("PressureProfile", "True"));
                    break;
                case "SelfCalibrationPressureProfileWidget":
                    this._ReportViewer.LocalReport.SetParameters(new Microsoft.Reporting.WinForms.ReportParameter("SelfCalibration", "True"));
                    break;
            }
        }

        /// <summary>
        /// Emits one row per control inside the stack layouts of the container found by the
        /// control's ParentName. Each row takes the localized label and the data item's current
        /// Text, not a dataset row value. The unit is resolved by looking up the unit name as
        /// another data item and localizing that item's label.
        /// </summary>
        private void LoadControlsTabDataItemValues(IControl control, string dataSetID)
        {
            IControl relaysControl = this.GetControl(control.Definition.ParentName);
            if (relaysControl == null || relaysControl.Definition == null || relaysControl.Definition.Children.Count < 0) { return; }
            // The foreach casts every child to StackLayoutDefinition, so a child of any other type
            // throws InvalidCastException. Null stacks and stacks without children are skipped.
            foreach (StackLayoutDefinition groupLayoutDef in relaysControl.Definition.Children)
            {
                if (groupLayoutDef == null || groupLayoutDef.Children == null)
                {
                    continue;
                }
                foreach (ControlDefinition innerDefs in groupLayoutDef.Children)
                {
                    string stringValue = string.Empty;
                    string unitValue = string.Empty;
                    DataItem dataItem = this.GetDataItem(innerDefs.Name);
                    if (dataItem != null)
                    {
                        stringValue = dataItem.Text;
                        if (!string.IsNullOrEmpty(dataItem.Definition.Unit))
                        {
                            DataItem unitDataItem = this.GetDataItem(dataItem.Definition.Unit);
                            unitValue = unitDataItem == null ? string.Empty : this._Device.ResourceProvider.GetString(unitDataItem.Definition.Label);
                        }
                        CurrentDatasetData data = new CurrentDatasetData
                        {
                            Name = this._Device.ResourceProvider.GetString(innerDefs.Label),
                            Value = !string.IsNullOrEmpty(dataItem.Definition.Formatter) && !string.IsNullOrEmpty(dataItem.Definition.FormatString) ? this.GetFormattedValue(dataItem, stringValue) : stringValue.ToString(),
                            Unit = unitValue
                        };
                        // Rows with no label or with empty text are dropped. Kept rows go under
                        // the child's own ParentName, not under the calling control's.
                        if (!string.IsNullOrEmpty(innerDefs.Label) && !string.IsNullOrEmpty(stringValue))
                        {
                            this.UpdateDatasetDictionary(innerDefs.ParentName, data);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads one cell from tableRow using the data item's column name and stores it in the
        /// private field chosen by variableDefinition.TableColumnName. A missing column leaves
        /// value null. A name not listed in the switch leaves every field unchanged. These fields
        /// feed LoadFirmwareDataItemValues, so this must run for the revision columns before that
        /// call.
        /// </summary>
        private void GetRevisionParameterValues(DataItem dataItem, VariableDefinition variableDefinition, DataRow tableRow)
        {
            object value = null;
            if (tableRow.Table.Columns.Contains((dataItem.Definition).TableColumnName))
            {
                value = tableRow[(dataItem.Definition).TableColumnName];
            }

            switch (variableDefinition.TableColumnName)
            {
                case "CCMRevision":
                    _CCMRevision = value == null && value == DBNull.Value ? " " : this.GetDotFormattedValue(value);
                    break;
                case "APDRevision":
                    _APDRevision = value == null && value == DBNull.Value ? " " : this.GetDotFormattedValue(value);
                    break;
                case "LDMRevision":
                    _LDMRevision = value == null && value == DBNull.Value ? " " : this.GetDotFormatRevisionValue(value);
                    break;
                case "ACMRevision":
                    _ACMRevision = value == null && value == DBNull.Value ? " " : this.GetDotFormattedValue(value);
                    break;
                case "RDM1Revision":
                    _RDM1Revision = value == null && value == DBNull.Value ? " " : this.GetDotFormatRevisionValue(value);
                    break;
                case "RDM2Revision":
                    _RDM2Revision = value == null && value == DBNull.Value ? " " : this.GetDotFormatRevisionValue(value);
                    break;
                case "DeviceRevision":
                    // The device revision, the dates and the EHO variant are kept as plain text,
                    // with null or DBNull stored as an empty string. An empty revision is later
                    // skipped by UpdateFirmwareRevision.
                    _DeviceRevision = value == DBNull.Value || value == null ? string.Empty : value.ToString();
                    break;
                case "CCMDate":
                    _CCMDate = value == DBNull.Value || value == null ? string.Empty : value.ToString();
                    break;
                case "APDDate":
                    _APDDate = value == DBNull.Value || value == null ? string.Empty : value.ToString();
                    break;
                case "LDMDate":
                    _LDMDate = value == DBNull.Value || value == null ? string.Empty : value.ToString();
                    break;
                case "ACMDate":
                    _ACMDate = value == DBNull.Value || value == null ? string.Empty : value.ToString();
                    break;
                case "RDM1Date":
                    _RDM1Date = value == DBNull.Value || value == null ? string.Empty : value.ToString();
                    break;
                case "RDM2Date":
                    _RDM2Date = value == DBNull.Value || value == null ? string.Empty : value.ToString();
                    break;
                case "EHOVarient":
                    _EHOVarient = value == DBNull.Value || value == null ? string.Empty : value.ToString();
                    break;
            }
        }

        /// <summary>
        /// Turns an undotted revision string into dotted form. Each of the first two characters is
        /// followed by a dot, the rest is appended unchanged, and a trailing dot is trimmed.
        /// Traces: "123" gives "1.2.3", "1045" gives "1.0.45", "12" gives "1.2." and then "1.2",
        /// and "7" gives "7". A value that already contains a dot is returned as it is.
        /// </summary>
        private string GetDotFormatRevisionValue(object value)
        {
            string stringValue = Convert.ToString(value);
            string dotFormattedValue = string.Empty;
            // Convert.ToString yields an empty string for both null and DBNull, so either input
            // returns an empty string here.
            if (DBNull.Value.Equals(stringValue) || string.IsNullOrEmpty(Convert.ToString(stringValue)))
            {
                return dotFormattedValue;
            }

            if (stringValue.Contains('.'))
            {
                return stringValue;
            }

            char[] chars = stringValue.ToString().ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                // Once two characters have been dotted, the remainder is copied in one step and
                // the loop ends.
                if (i > 1)
                {
                    char[] copyArray = new char[chars.Length - i];
                    Array.Copy(chars, i, copyArray, 0, copyArray.Length);
                    dotFormattedValue += string.Join("", copyArray);
                    break;
                }

                dotFormattedValue += chars[i].ToString() + ".";
            }

            if (!string.IsNullOrEmpty(dotFormattedValue))
            {
                return dotFormattedValue.Trim().TrimEnd('.');
            }

            return dotFormattedValue;
        }

        /// <summary>
        /// Adds one firmware row per module in the fixed order CCM, APD, LDM, ACM, RDM1, RDM2,
        /// Firmware, with the revision as value and the date in the unit column. Modules whose
        /// revision is empty are dropped inside UpdateFirmwareRevision.
        /// </summary>
        private void LoadFirmwareDataItemValues(string widgetName)
        {
            this.UpdateFirmwareRevision(_CCMRevision,
                                        _CCMDate,
                                        "res_CCM",
                                        widgetName);

            this.UpdateFirmwareRevision(_APDRevision,
                                        _APDDate,
                                        "res_APD",
                                        widgetName);

            string ldmLabel = "res_LDM";
            if (this._Device.Identity.DeviceModel == "EHO" && !string.IsNullOrEmpty(this._Device.Identity.ParameterSetVersion))
            {
                // This appends to the stored field itself, so every call for an EHO device appends
                // the variant once more.
                _LDMRevision += this._EHOVarient;

                // System.Version accepts two to four numeric parts and throws on anything else. A
                // missing build part counts as -1, which compares below 0, so "5.0" keeps res_LDM
                // while "5.0.0" and "5.2" switch to the CPU1 label.
                if ((new System.Version(this._Device.Identity.ParameterSetVersion)).CompareTo(new System.Version("5.0.0")) >= 0)
                {
                    ldmLabel = "res_CPU1FirmwareRev";
                }
            }

            this.UpdateFirmwareRevision(_LDMRevision,
                                        _LDMDate,
                                        ldmLabel,
                                        widgetName);

            this.UpdateFirmwareRevision(_ACMRevision,
                                        _ACMDate,
                                        "res_ACM",
                                        widgetName);

            this.UpdateFirmwareRevision(_RDM1Revision,
                                        _RDM1Date,
                                        "res_RDM1",
                                        widgetName);

            this.UpdateFirmwareRevision(_RDM2Revision,
                                        _RDM2Date,
                                        "res_RDM2",
                                        widgetName);

            this.UpdateFirmwareRevision(_DeviceRevision,
                                        _FirmwareDate,
                                        "res_Firmware",
                                        widgetName);

        }

        /// <summary>
        /// Adds one row with the localized label as Name, the revision as Value and the date in the
        /// Unit column. A null or empty revision adds nothing, even when a date exists.
        /// </summary>
        private void UpdateFirmwareRevision(string revisionValue, string revsionDate, string label, string widgetName)
        {
            if (string.IsNullOrEmpty(revisionValue))
            {
                return;
            }

            CurrentDatasetData firmwarinfo = new CurrentDatasetData();

            firmwarinfo.Name = this._Device.ResourceProvider.GetString(label);
            firmwarinfo.Unit = revsionDate;
            firmwarinfo.Value = revisionValue;
            // The status-monitor widget writes to the FirmwareDetails table, and any other widget
            // writes to FirmwareTable.
            string datasetKey = widgetName == "StatusMonitorWidget" ? "FirmwareDetails" : "FirmwareTable";

            this.UpdateDatasetDictionary(datasetKey, firmwarinfo);
        }

        #region Digital Input
        /// <summary>
        /// Builds one row per group in DiscreteInputLayout, stored under the calling control's
        /// ParentName. Name is the group label, Value comes from the nested stacks and Unit from
        /// the other children. Within a group later children overwrite earlier ones, so the last
        /// matching element wins.
        /// </summary>
        private void LoadDIDataItemValues(IControl control, string datasetID)
        {
            IControl DILayoutControl = this.GetControl("DiscreteInputLayout");
            if (DILayoutControl == null || DILayoutControl.Definition == null || DILayoutControl.Definition.Children.Count < 0) { return; }

            foreach (var icntrl in (DILayoutControl.Definition as IHasChildrenDefinition).Children)
            {
                // The cast throws if a child is not a GroupLayoutDefinition. The group's first
                // child must be a StackLayoutDefinition, since its Children is read with no null
                // check.
                GroupLayoutDefinition def = (GroupLayoutDefinition)icntrl;//definition
                string dummyValue = string.Empty;
                string unitValue = string.Empty;
                string label = this._Device.ResourceProvider.GetString((def as IHasLabelDefinition).Label);

                StackLayoutDefinition stackRange = def.Children[0] as StackLayoutDefinition;
                if (stackRange.Children != null && stackRange.Children.Count >= 0)
                {
                    foreach (var controlIter in stackRange.Children)
                    {
                        ElementDefinition iter = (ElementDefinition)controlIter; //data
                        if (iter is StackLayoutDefinition)
                        {
                            foreach (var rInnerCol in (iter as IHasChildrenDefinition).Children)
                            {
                                StaticTextBlockDefinition staticDef = rInnerCol as StaticTextBlockDefinition;
                                // A static text box sets the value to its localized label; a
                                // read-write range control later in the same stack replaces it
                                // with the dataset value.
                                if (staticDef != null && (staticDef as IElementDefinition).TypeOf.Equals("StaticTextBox"))
                                {
                                    dummyValue = this._Device.ResourceProvider.GetString((staticDef as IHasLabelDefinition).Label);
                                }

                                //Get the writable DiscreteInput
                                RangeControlDefinition rangeRRuleControl = (rInnerCol as RangeControlDefinition);
                                if (rInnerCol != null && (rInnerCol as IElementDefinition).TypeOf.Equals("ReadWriteRangeControl"))
                                {
                                    DataItem dataItem = this.GetDataItem(rangeRRuleControl.Name);

                                    if (dataItem != null)
                                    {
                                        object value = this.GetDataItemRowValue(dataItem, datasetID);
                                        dummyValue = value != null ? value.ToString() : string.Empty;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Children that are not stacks supply the Unit column from their
                            // dataset value.
                            DataItem dataItem = this.GetDataItem((iter as IHasNameDefinition).Name);
                            if (dataItem != null)
                            {
                                object value = this.GetDataItemRowValue(dataItem, datasetID);
                                unitValue = value != null ? value.ToString() : string.Empty;
                            }
                        }
                    }
                    CurrentDatasetData DIDatasetInfo = new CurrentDatasetData
                    {
                        Name = label,
                        Value = dummyValue,
                        Unit = unitValue
                    };
                    this.UpdateDatasetDictionary(control.Definition.ParentName, DIDatasetInfo);
                }
            }
        }
        #endregion

        #region Relays
        /// <summary>
        /// Builds one row per relay group in RelaysLayout, stored under the calling control's
        /// ParentName. It skips groups whose IncludeIf does not match the device feature set, as
        /// well as the group named MonitorRelay. In the group's first stack, the first child gives
        /// the status value, and the second and third children, when used, give Unit and Minvalue.
        /// </summary>
        private void LoadRelaysDataItemValues(IControl control, string datasetID)
        {
            IControl relaysControl = this.GetControl("RelaysLayout");
            if (relaysControl == null || relaysControl.Definition == null || relaysControl.Definition.Children.Count < 0) { return; }

            foreach (var icntrl in (relaysControl.Definition as IHasChildrenDefinition).Children)
            {
                GroupLayoutDefinition def = (GroupLayoutDefinition)icntrl;

                //Used to Skip MonitorRelay while generating report based on IncludeIf condition(Candidate/Champion)
                if (!string.IsNullOrWhiteSpace(def.IncludeIf) && !this._Device.IsFeatureSetMatch(def.IncludeIf))
                {
                    continue;
                }

                if (def != null && def.Children != null && !def.Name.Equals("MonitorRelay"))
                {
                    StackLayoutDefinition addressRange = def.Children[0] as StackLayoutDefinition;
                    if (addressRange.Children != null && addressRange.Children.Count >= 0)
                    {
                        DataItem status = null;
                        DataItem firstDetail = null;
                        DataItem secondDetail = null;
                        CurrentDatasetData relaysData = null;
                        // The first child must be a ControlDefinition, because its Name is read
                        // directly. Its value is read before the model checks, so it is read even
                        // for rows that show only the status.
                        status = this.GetDataItem((addressRange.Children[0] as ControlDefinition).Name);
                        object statusValue = this.GetDataItemRowValue(status, datasetID);
                        bool hasM2CPTypeControl = false;
                        // On M2CP, details are read only when the second child is a
                        // ControlDefinition with a non-empty label; other models read details
                        // whenever a second child exists. For example, an M2CP group with a status
                        // and an unlabeled second control gives a status-only row.
                        if (addressRange.Children.Count > 1)
                        {
                            ControlDefinition typeControl = addressRange.Children[1] as ControlDefinition;
                            hasM2CPTypeControl = typeControl != null && !string.IsNullOrEmpty(typeControl.Label) && this._Device.Identity.DeviceModel == "M2CP";
                        }

                        if (hasM2CPTypeControl || (addressRange.Children.Count > 1 && this._Device.Identity.DeviceModel != "M2CP"))
                        {
                            firstDetail = this.GetDataItem((addressRange.Children[1] as ControlDefinition).Name);

                            // With three or more children, the row is built if either detail item
                            // exists, and the missing one leaves its column empty. If neither
                            // exists, a debug line is logged and no row is added. Children after
                            // the third are not read.
                            if (addressRange.Children.Count > 2)
                            {
                                secondDetail = this.GetDataItem((addressRange.Children[2] as ControlDefinition).Name);
                                if (firstDetail != null || secondDetail != null)
                                {
                                    object firstDetailValue = firstDetail != null ? this.GetDataItemRowValue(firstDetail, datasetID) : null;
                                    object secondDetailValue = secondDetail != null ? this.GetDataItemRowValue(secondDetail, datasetID) : null;
                                    relaysData = new CurrentDatasetData
                                    {
                                        Name = this._Device.ResourceProvider.GetString((def as IHasLabelDefinition).Label),
                                        Value = statusValue != null ? statusValue.ToString() : string.Empty,
                                        Unit = firstDetailValue != null ? firstDetailValue.ToString() : string.Empty,
                                        Minvalue = secondDetailValue != null ? secondDetailValue.ToString() : string.Empty

                                    };
                                }
                                else
                                {
                                    Log.Debug((addressRange.Children[1] as ControlDefinition).Name + ": is Null for report");
                                }
                            }
                            else
                            {
                                // With exactly two children the row needs the first detail item;
                                // without it the group is logged and left out.
                                if (firstDetail != null)
                                {
                                    object firstDetailValue = this.GetDataItemRowValue(firstDetail, datasetID);
                                    relaysData = new CurrentDatasetData
                                    {
                                        Name = this._Device.ResourceProvider.GetString((def as IHasLabelDefinition).Label),
                                        Value = statusValue != null ? statusValue.ToString() : string.Empty,
                                        Unit = firstDetailValue != null ? firstDetailValue.ToString() : string.Empty
                                    };
                                }
                                else
                                {
                                    Log.Debug((addressRange.Children[1] as ControlDefinition).Name + ": is Null for report");
                                }
                            }
                        }
                        else
                        {
                            // Status-only row: Unit and Minvalue are left unset.
                            relaysData = new CurrentDatasetData
                            {
                                Name = this._Device.ResourceProvider.GetString((def as IHasLabelDefinition).Label),
                                Value = statusValue != null ? statusValue.ToString() : string.Empty
                            };
                        }
                        if (relaysData != null)
                        {
                            this.UpdateDatasetDictionary(control.Definition.ParentName, relaysData);
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Walks the whole InputOutputLayout rather than only the passed control, so each call
        /// emits rows for every matching group in it. Discrete-input and relay groups go to
        /// LoadDIAndRelaysDataItemValues. Analog groups go to LoadAnalogIODataItemValues, which
        /// stores rows under the group name.
        /// </summary>
        private void LoadInputOutputDataItemValues(IControl control, string datasetID)
        {
            IControl relaysControl = this.GetControl("InputOutputLayout");
            if (relaysControl == null || relaysControl.Definition == null || relaysControl.Definition.Children.Count < 0) { return; }

            // The layout control must be a FrameworkElement for this cast. If its parent tab has
            // an IncludeIf that the device feature set does not match, the whole layout is
            // skipped.
            VATabItemControl tabDef = ((FrameworkElement)relaysControl).Parent as VATabItemControl;

            if ((tabDef != null) && (tabDef.Definition != null) && (!string.IsNullOrWhiteSpace(tabDef.Definition.IncludeIf))
                && (!this._Device.IsFeatureSetMatch(tabDef.Definition.IncludeIf)))
            {
                return;
            }

            foreach (var rcontrol in (relaysControl.Definition as IHasChildrenDefinition).Children)
            {
                GroupLayoutDefinition def = (GroupLayoutDefinition)rcontrol;

                if (def != null && def.Children != null && def.Children.Count >= 0)
                {
                    // Group names not listed in these two tests produce no rows.
                    if (def.Name.Equals("IODiscreteInput") ||
                        def.Name.Equals("IORelays") ||
                        def.Name.Equals("XTE3000IODiscreteInput") ||
                        def.Name.Equals("XTE3000IORelays") ||
                        def.Name.Equals("IOMonitorRelay"))
                    {
                        LoadDIAndRelaysDataItemValues(def, datasetID);
                    }

                    if (def.Name.Equals("IOAnalogInput") ||
                        def.Name.Equals("IOAnalogOutput"))
                    {
                        LoadAnalogIODataItemValues(def, datasetID);
                    }
                }
            }
        }
        /// <summary>
        /// Emits one row per table row, stored under the group's name. The label comes from the
        /// last static text block in the row. The value comes from a formatted data item plus any
        /// unit texts. The Unit column comes from the first data item whose definition has no unit.
        /// </summary>
        private void LoadAnalogIODataItemValues(GroupLayoutDefinition groupLayoutDefinition, string datasetID)
        {
            foreach (var stack in groupLayoutDefinition.Children)
            {
                // Each child must be a TableLayoutDefinition with at least two children; rows are
                // taken only from its second child, index 1.
                foreach (var row in ((stack as TableLayoutDefinition).Children[1]).Children)
                {
                    TableRowDefinition rowDef = (TableRowDefinition)row;
                    string label = string.Empty;
                    string itemValue = string.Empty;
                    string unit = string.Empty;

                    foreach (var col in rowDef.Children)
                    {
                        foreach (var uiElement in (col as TableColumnDefinition).Children)
                        {
                            StaticTextBlockDefinition staticBlock = uiElement as StaticTextBlockDefinition;
                            if (staticBlock != null)
                            {
                                label = this._Device.ResourceProvider.GetString(staticBlock.Label);
                            }
                            else
                            {
                                DataItem dataItem = this.GetDataItem(uiElement.Name);
                                if (dataItem != null)
                                {
                                    // The value is set once: while itemValue is still empty, each
                                    // data item is tried in turn. An item without a Formatter
                                    // leaves it empty, so a later item can fill it.
                                    if (string.IsNullOrEmpty(itemValue))
                                    {
                                        object value = this.GetDataItemRowValue(dataItem, datasetID);
                                        itemValue = !string.IsNullOrEmpty((dataItem.Definition).Formatter)
                                        ? this.GetFormattedValue(dataItem, (value != null ? value.ToString() : string.Empty)) : string.Empty;
                                    }
                                    // Each item with a Unit appends a space and its unit text,
                                    // resolved from the unit data item's Text; a formatted "12.5"
                                    // with unit text "V" gives "12.5 V". Appending also makes
                                    // itemValue non-empty, so an item with a unit but no Formatter
                                    // leaves just " V" and stops later items from setting the
                                    // value.
                                    if (!string.IsNullOrEmpty(dataItem.Definition.Unit))
                                    {

                                        DataItem unitDataItem = this.GetDataItem(dataItem.Definition.Unit);
                                        string unitValue = unitDataItem == null ? string.Empty : this.ResourceProvider.GetString(unitDataItem.Text);
                                        itemValue = itemValue + " " + unitValue;

                                    }
                                    else if (string.IsNullOrEmpty(unit))
                                    {
                                        // An item with no unit definition puts its raw dataset
                                        // value in the Unit column, and only the first such item
                                        // does so.
                                        object value = this.GetDataItemRowValue(dataItem, datasetID);
                                        unit = value != null ? value.ToString() : string.Empty;
                                    }
                                }
                            }
                        }
                    }
                    // The row is added even when label, value and unit are all empty.
                    CurrentDatasetData IOData = new CurrentDatasetData
                    {
                        Name = label,
                        Value = itemValue,
                        Unit = unit
                    };
                    this.UpdateDatasetDictionary(groupLayoutDefinition.Name, IOData);
                }
            }
        }
    }
}
