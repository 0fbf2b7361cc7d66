/*
 * Turns the page layouts of a device's screens into report entries for the current data set. Each
 * loader finds a page through GetControl, walks its definition tree of tables, rows, columns or
 * stack layouts, and skips entries whose IncludeIf does not match the device feature set. It gets
 * labels from the device resource provider and values from a data item's Text or from
 * GetDataItemRowValue for the data set. The results are stored through UpdateDatasetDictionary
 * under a parent name. The isFWInfoAlreadyLoaded flag is set by LoadDeviceFirmawareInformation and
 * read by LoadDeviceDataItemValues, so firmware rows for the listed devices are loaded once.
 * GetModbusEnumItem turns a data table row's stored value into a localized enum label.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;

using DPI.Data;
using DPI.Conversion;
using DPI.Method;
using DPI.UI;
using DPI.Common;
using DPI.Configuration;
using DPI.HART;
using DPI.Modbus;
using DPI.Network;
using DPI.RTSACP;
using PRINENOR.Core.ViewModel;
using PRINENOR.Core.ViewModelBase;
using DPI.Algorithms;


namespace PRINENOR.Controls.Reports
{
    public partial class CurrentDataSetViewModel : BaseViewModel
    {
        #region Methods

        /// <summary>
        /// gets the modbus enum value
        /// </summary>
        /// <param name="dataItem"></param>
        /// <param name="tableRow"></param>
        /// <returns></returns>
        private string GetModbusEnumItem(DataItem dataItem, DataRow tableRow)
        {
            // Stays empty when there is no control for the item or no enum item matches, so
            // callers get "" rather than null.
            var returnValue = string.Empty;

            // The control for the data item must exist; its definition's ModbusEnumFor is checked
            // for every candidate enum item below.
            var controlInfo = GetControl(dataItem.Name);

            if (controlInfo == null)
                return returnValue;

            // The data item is treated as an EnumDataItem, and its enumeration definition name is
            // looked up in the device's FDA configuration to get the list of enum items.
            var enumDefinition = _Device.FDADeviceConfiguration.GetEnumeration((dataItem as DPI.Data.EnumDataItem).EnumerationDefinition.ToString());

            // An enumeration that is missing or has no children leaves the result empty.
            if (enumDefinition != null && enumDefinition.Children.Count > 0)
            {
                foreach (DPI.Configuration.IConfigurationElement configElement in enumDefinition.Children)
                {
                    // Only enum items with a non-empty IncludeIf can match; items without one are
                    // never considered.
                    EnumItemDefinition enumItemDefined = (DPI.Common.EnumItemDefinition)configElement;
                    if (enumItemDefined != null && string.IsNullOrEmpty(enumItemDefined.IncludeIf) == false)
                    {
                        // IncludeIf is split on the text "Or", so "A Or B" gives the two parts "A
                        // " and " B". The parts themselves are not examined; the count only sets
                        // how many times the same test below runs.
                        string[] includeIfString = enumItemDefined.IncludeIf.ToString().Split(new String[] { "Or" }, System.StringSplitOptions.RemoveEmptyEntries);
                        for (int i = 0; i < includeIfString.Length; i++)
                        {
                            // An item matches when the control has a ModbusEnumFor value and the
                            // item's Value equals the string in this row's column for the data
                            // item, e.g. Value "2" against a cell holding 2.
                            if (!string.IsNullOrEmpty(controlInfo.Definition.ModbusEnumFor) && enumItemDefined.Value == tableRow[dataItem.Definition.TableColumnName].ToString())
                            {
                                // The enum item's Label is a resource key, so the shown text is
                                // the localized string.
                                returnValue = _Device.ResourceProvider.GetString(enumItemDefined.Label);
                                // The break leaves only the loop over the split parts; the outer
                                // loop keeps checking the remaining enum items, and a later match
                                // replaces this label.
                                break;
                            }
                        }
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Update data item values of optional features tab
        /// </summary>
        /// <param name="control"></param>
        /// <param name="dataSetId"></param>
        private void LoadOptionalFeaturesDataItemValues(IControl control, string dataSetId)
        {
            //Get the data item values from optional features page
            IControl optioalFeaturesPage = GetControl("OptionMaskTabLayout");
            // The optional features page is found by its fixed layout name; without it or its
            // definition nothing is added.
            if (optioalFeaturesPage == null || optioalFeaturesPage.Definition == null || optioalFeaturesPage.Definition.Children.Count < 0)
            {
                return;
            }
            // Only TableLayoutDefinition children produce entries; other children of the page are
            // passed over.
            foreach (ConfigurationElement configElement in optioalFeaturesPage.Definition.Children)
            {

                TableLayoutDefinition tblDef = configElement as DPI.Common.TableLayoutDefinition;
                if (tblDef != null)
                {
                    // Rows are read from the table's second child, Children[1], so the table must
                    // have at least two children.
                    foreach (DPI.Configuration.IConfigurationElement configTableRow in tblDef.Children[1].Children)//Skip the first row which has column header
                    {
                        DPI.Common.TableRowDefinition tableRowDef = (DPI.Common.TableRowDefinition)configTableRow;
                        string optionalFeatureName = string.Empty;
                        string optionalFeatureValue = string.Empty;
                        string optionalFeatureUnit = string.Empty;
                        CurrentDatasetData currentDS;
                        // Set when any data cell in the row names more than one parent, joined by
                        // commas.
                        bool parentNameContainsMoreThanOne = false;

                        // A row with no IncludeIf is always reported; otherwise it needs a match
                        // against the device feature set.
                        if (string.IsNullOrWhiteSpace(tableRowDef.IncludeIf) || _Device.IsFeatureSetMatch(tableRowDef.IncludeIf))
                        {
                            foreach (DPI.Configuration.IConfigurationElement configTableCol in tableRowDef.Children)
                            {
                                foreach (DPI.Common.ControlDefinition configWPFControl in ((DPI.Configuration.ConfigurationElement)(DPI.Common.TableColumnDefinition)configTableCol).Children)
                                {
                                    DPI.Common.StaticTextBlockDefinition staticText = configWPFControl as DPI.Common.StaticTextBlockDefinition;
                                    // Cells are filled by position: the first static text gives
                                    // the name, a later static text the unit; the first data item
                                    // with a value gives the value, a later one the unit if no
                                    // static text set it yet.
                                    if (staticText != null)
                                    {
                                        // With columns [static "Feature", data item, static "mA"],
                                        // the name is "Feature", the value is the item's text and
                                        // the unit is "mA".
                                        if (string.IsNullOrEmpty(optionalFeatureName))
                                        {
                                            optionalFeatureName = _Device.ResourceProvider.GetString(staticText.Label);
                                        }
                                        else if (string.IsNullOrEmpty(optionalFeatureUnit))
                                        {
                                            optionalFeatureUnit = _Device.ResourceProvider.GetString(staticText.Label);
                                        }
                                    }
                                    else
                                    {
                                        DataItem dataItem = this.GetDataItem(((DPI.Configuration.ConfigurationElement)configWPFControl).Name);
                                        // The flag comes from the cell control's ParentName, while
                                        // the names split below come from the report control's
                                        // ParentName.
                                        if (!String.IsNullOrEmpty(configWPFControl.ParentName) && configWPFControl.ParentName.Contains(','))
                                        {
                                            parentNameContainsMoreThanOne = true;
                                        }
                                        // Data items without a definition or without a user value
                                        // add nothing to the row.
                                        if (dataItem != null && dataItem.Definition != null && dataItem.UserValue != null)
                                        {
                                            if (string.IsNullOrEmpty(optionalFeatureValue))
                                            {
                                                optionalFeatureValue = dataItem.Text;
                                            }
                                            else if (string.IsNullOrEmpty(optionalFeatureUnit))
                                            {
                                                // A unit item with no display text falls back to its
                                                // value in the data set's row.
                                                var unitValue = string.IsNullOrEmpty(dataItem.Text) ? GetDataItemRowValue(dataItem, dataSetId) : dataItem.Text;
                                                optionalFeatureUnit = unitValue != null ? unitValue.ToString() : string.Empty;
                                            }
                                        }
                                    }
                                }
                            }
                            // An entry is made for every included row, even when no name or value
                            // was found.
                            currentDS = new CurrentDatasetData()
                            {
                                Name = optionalFeatureName,
                                Value = optionalFeatureValue,
                                Unit = optionalFeatureUnit
                            };
                            // With a parent name like "Page1,Page2" the same entry is stored
                            // twice, once under each name.
                            if (parentNameContainsMoreThanOne)
                            {
                                string[] parentNames = control.Definition.ParentName.Split(',');
                                for (int j = 0; j < parentNames.Count(); j++)
                                {
                                    UpdateDatasetDictionary(parentNames[j], currentDS);
                                }
                            }
                            else
                            {
                                // Otherwise the entry is stored under the report control's parent
                                // name as a whole.
                                UpdateDatasetDictionary(control.Definition.ParentName, currentDS);
                            }
                        }
                    }
                }               
            }

        }

        /// <summary>
        /// Update all device details for report
        /// </summary>
        /// <param name="control"></param>
        /// <param name="dataSetId"></param>
        private void LoadDeviceDataItemValues(IControl control, string dataSetId)
        {
            //Get the data item values from Device information page
            IControl deviceInformationPage;
            // HART devices named XTE3000 or ICON3000 use their own device layout; all others use
            // the common one.
            if (_Device.Identity.ProtocolType.Equals("HART") && (_Device.Identity.DeviceName == "XTE3000" || _Device.Identity.DeviceName == "ICON3000"))
            {
                deviceInformationPage = GetControl("DeviceTabLayoutHart");
            }
            else
            {
                deviceInformationPage = GetControl("DeviceTabLayout");
            }

            // No page or no definition means no device entries and no firmware entries either.
            if (deviceInformationPage == null || deviceInformationPage.Definition == null || deviceInformationPage.Definition.Children.Count < 0)
            {
                return;
            }
            // Every child of the page is read as a ControlDefinition.
            foreach (DPI.Common.ControlDefinition controlDef in deviceInformationPage.Definition.Children)
            {
                string deviceInfoName = string.Empty;
                object deviceInfoValue = null;
                // The IncludeIf test applies to the whole child, covering both the stack layout
                // path and the single-control path below.
                if (string.IsNullOrWhiteSpace(controlDef.IncludeIf) || _Device.IsFeatureSetMatch(controlDef.IncludeIf))
                {
                    DPI.Common.StackLayoutDefinition stackLayoutDef = controlDef as DPI.Common.StackLayoutDefinition;
                    // A stack layout adds one entry for each of its label children that has a data
                    // item.
                    if (stackLayoutDef != null)
                    {
                        foreach (DPI.Common.ControlDefinition eBusChildControl in stackLayoutDef.Children)
                        {
                            DataItem dataItem = this.GetDataItem(eBusChildControl.Name);
                            if (dataItem != null)
                            {

                                DPI.Common.LabelDefinition labelDef = eBusChildControl as DPI.Common.LabelDefinition;

                                // Only LabelDefinition children are used; they supply the resource
                                // key for the shown name.
                                if(dataItem != null && labelDef != null)
                                {
                                    deviceInfoName = _Device.ResourceProvider.GetString(labelDef.Label);
                                    deviceInfoValue = dataItem.Text;
                                    // When the definition names a unit item, that item's value in
                                    // the data set is added after a space, e.g. "230" and "V" give
                                    // "230 V".
                                    if (!string.IsNullOrEmpty(dataItem.Definition.Unit))
                                    {
                                        var unitDataItem = GetDataItem(dataItem.Definition.Unit);
                                        string unit = string.Empty;
                                        if (unitDataItem != null)
                                        {
                                            unit = Convert.ToString(GetDataItemRowValue(unitDataItem, dataSetId));
                                        }
                                        else
                                        {
                                            // This branch runs only when no unit item was found,
                                            // so the unit is then always empty.
                                            unit = unitDataItem == null ? string.Empty : _Device.ResourceProvider.GetString(unitDataItem.Definition.Label);
                                        }
                                        deviceInfoValue = deviceInfoValue.ToString() + " " + unit;
                                    }
                                    // Stored under the label's own parent name, and only when both
                                    // name and value are non-empty.
                                    UpdateDataItemValues(deviceInfoName, deviceInfoValue.ToString(), labelDef.ParentName);
                                }
                            }
                        }
                    }

                    // The page child's own name is also tried as a data item, whether or not it
                    // was a stack layout.
                    DataItem deviceInfoDataItem = GetDataItem(controlDef.Name);
                    // The MPA case applies only when the child has no data item of its own and has
                    // the fixed motor information name; each label child with a data item becomes
                    // an entry.
                    if (deviceInfoDataItem == null && _Device.Identity.DeviceModel == "MPA" && controlDef.Name == "MPAMotarInformation")
                    {
                        foreach (DPI.Common.ControlDefinition mpaControlDef in controlDef.Children)
                            {
                            DataItem mpaDataItem = this.GetDataItem(mpaControlDef.Name);
                            DPI.Common.LabelDefinition deviceInfoDef = mpaControlDef as DPI.Common.LabelDefinition;
                            if (mpaDataItem != null && deviceInfoDef != null)
                            {
                                deviceInfoName = _Device.ResourceProvider.GetString(deviceInfoDef.Label);
                                deviceInfoValue = mpaDataItem.Text;
                                UpdateDataItemValues(deviceInfoName, deviceInfoValue.ToString(), deviceInfoDef.ParentName);
                            }
                        } 

                        // For MPA, firmware comes from the "DeviceFirmware" table; if it is
                        // missing, the whole method returns, leaving later page children and the
                        // firmware step at the end unread.
                        IControl firmwareTable = GetControl("DeviceFirmware");
                        if (firmwareTable == null || firmwareTable.Definition == null || firmwareTable.Definition.Children.Count < 0)
                        {
                            return;
                        }
                        LoadDeviceFirmawareInformation(firmwareTable);
                    }
                    else
                        {
                        // A child without a live control is skipped, and so is adding an entry for
                        // it.
                        IControl deviceInfoControl = GetControl(controlDef.Name); 
                        // For some fo tab info like revision level ,byte level,model etc.
                        if (deviceInfoControl == null)
                        { 
                            continue;
                        }
                        // Only items bound to a data table column take their value from the data
                        // set row rather than from the item's Text.
                        if (deviceInfoDataItem != null && !string.IsNullOrEmpty(deviceInfoDataItem.Definition.TableColumnName))
                        {  
                            deviceInfoName = _Device.ResourceProvider.GetString(deviceInfoControl.Definition.Label);
                            // A missing row value gives an empty string rather than null.
                            var deviceValue = GetDataItemRowValue(deviceInfoDataItem, dataSetId);
                            deviceInfoValue = deviceValue != null ? deviceValue.ToString() : string.Empty;

                            if (!string.IsNullOrEmpty(deviceInfoDataItem.Definition.Unit))
                            {
                                DataItem unitDataItem = GetDataItem(deviceInfoDataItem.Definition.Unit);
                                // Here the unit item's Text, not its label, is used as the
                                // resource key for the unit.
                                string unit = unitDataItem == null ? string.Empty : this.ResourceProvider.GetString(unitDataItem.Text);
                                deviceInfoValue = deviceInfoValue?.ToString() + " " + unit;
                            }
                        }
                        // The voltage layout joins several data item texts into one
                        // comma-separated value under the name from its static text.
                        if (controlDef.Name == "VoltageLayout")
                        {
                            foreach (DPI.Configuration.IConfigurationElement childElement in deviceInfoControl.Definition.Children)
                            {
                                DPI.Common.StaticTextBlockDefinition staticText = (ControlDefinition)childElement as DPI.Common.StaticTextBlockDefinition;

                                if (staticText != null)
                                {
                                    deviceInfoName = _Device.ResourceProvider.GetString(staticText.Label);
                                }
                                else
                                {
                                    // Voltage items are read from the control's second child,
                                    // Children[1], for each non-static child met.
                                    foreach (ControlDefinition voltageControlDef in deviceInfoControl.Definition.Children[1].Children)
                                    {
                                        DataItem dataItemRef = this.GetDataItem(voltageControlDef.Name);

                                        if (dataItemRef != null)
                                        {
                                            // Values are joined with commas: with no prior value
                                            // and texts "24" and "48" the result is "24,48".
                                            deviceInfoValue = deviceInfoValue?.ToString() + ((deviceInfoValue != null) ? "," : "") + dataItemRef.Text;
                                        }
                                    }

                                    // If the value already was "" from the row lookup, the first
                                    // text is added as ",24"; trimming both ends removes such
                                    // stray commas.
                                    deviceInfoValue = deviceInfoValue.ToString().TrimEnd(',');
                                    deviceInfoValue = deviceInfoValue.ToString().TrimStart(',');
                                }
                            }
                        }
                    }

                    // deviceInfoName may still hold the last label from the stack layout loop, in
                    // which case that pair is also stored here under the report control's parent
                    // name.
                    if (!string.IsNullOrEmpty(deviceInfoName))
                    {
                        CurrentDatasetData currentDS = new CurrentDatasetData()
                        {
                            Name = deviceInfoName,
                            Value = deviceInfoValue == null ? string.Empty : deviceInfoValue.ToString()
                        };
                        UpdateDatasetDictionary(control.Definition.ParentName, currentDS);
                    }

                }
            }

            // These devices get firmware details from the "FirmwareDetails" table after all page
            // children are read.
            if (_Device.Identity.DeviceName == "XTE3000" || _Device.Identity.DeviceName == "ICON3000" || _Device.Identity.DeviceName == "ICON2000" || _Device.Identity.DeviceName == "EFS" || _Device.Identity.DeviceModel == "F01")
            {
                // Update firmware details
                IControl firmwareTable = GetControl("FirmwareDetails");
                if (firmwareTable == null || firmwareTable.Definition == null || firmwareTable.Definition.Children.Count < 0)
                {
                    return;
                }
                // LoadDeviceFirmawareInformation sets the flag for these same devices, so later
                // calls skip reloading the firmware rows.
                if (isFWInfoAlreadyLoaded == false)
                {
                    LoadDeviceFirmawareInformation(firmwareTable);
                }
            }
        }

        /// <summary>
        /// Update Firmware data from firmware table 
        /// </summary>
        /// <param name="control"></param>
        /// <param name="dataSetId"></param>
        private void LoadDeviceFirmwareInfo(IControl control, string dataSetId)
        {
            //Get the data item values from Device information page
            IControl firmwareInformationPage = GetControl(control.Definition.ParentName);
            // The firmware page is the control named by the report control's parent name.
            if (firmwareInformationPage == null || firmwareInformationPage.Definition == null || firmwareInformationPage.Definition.Children.Count < 0)
            {
                return;
            }
            foreach (DPI.Configuration.IConfigurationElement configElement in firmwareInformationPage.Definition.Children)
            {

                TableLayoutDefinition tblDef = configElement as DPI.Common.TableLayoutDefinition;
                if (tblDef != null)
                {
                    // As on the other table pages, rows are taken from the table's Children[1].
                    foreach (DPI.Configuration.IConfigurationElement configRow in tblDef.Children[1].Children)//Skip the first row which has column header
                    {
                        DPI.Common.TableRowDefinition tableRowDef = (DPI.Common.TableRowDefinition)configRow;
                        string deviceInfoName = string.Empty;
                        string deviceInfoValue = string.Empty;
                        string deviceInfoUnit = string.Empty;
                        string deviceInfoMinValue = string.Empty;
                        string deviceInfoMaxValue = string.Empty;
                        bool parentNameContainsMoreThanOne = false;

                        if (string.IsNullOrWhiteSpace(tableRowDef.IncludeIf) || _Device.IsFeatureSetMatch(tableRowDef.IncludeIf))
                        {
                            foreach (DPI.Configuration.IConfigurationElement configCol in tableRowDef.Children)
                            {
                                foreach (DPI.Common.ControlDefinition wpfControlDef in ((DPI.Configuration.ConfigurationElement)(DPI.Common.TableColumnDefinition)configCol).Children)
                                {
                                    DPI.Common.StaticTextBlockDefinition staticText = wpfControlDef as DPI.Common.StaticTextBlockDefinition;
                                    if (staticText != null)
                                    {
                                        // Only the first static text counts, as the name; any
                                        // later static text in the row is ignored.
                                        if (string.IsNullOrEmpty(deviceInfoName))
                                        {
                                            deviceInfoName = _Device.ResourceProvider.GetString(staticText.Label);
                                        }
                                    }
                                    else
                                    {
                                        DataItem dataItem = this.GetDataItem(((DPI.Configuration.ConfigurationElement)wpfControlDef).Name);
                                        if (!String.IsNullOrEmpty(wpfControlDef.ParentName) && wpfControlDef.ParentName.Contains(','))
                                        {
                                            parentNameContainsMoreThanOne = true;
                                        }
                                        if (dataItem != null && dataItem.Definition != null && dataItem.UserValue != null)
                                        {
                                            // Data items with values fill the fields in a fixed
                                            // order: value, then unit, then minimum, then maximum;
                                            // a fifth one is ignored.
                                            if (string.IsNullOrEmpty(deviceInfoValue))
                                            {
                                                deviceInfoValue = dataItem.Text;
                                            }
                                            else if (string.IsNullOrEmpty(deviceInfoUnit))
                                            {
                                                // Unit, minimum and maximum each use the item's
                                                // text, or its data set row value when the text is
                                                // empty.
                                                var deviceInfoUnitRef = !string.IsNullOrEmpty(dataItem.Text) ? dataItem.Text : GetDataItemRowValue(dataItem, dataSetId);
                                                deviceInfoUnit = deviceInfoUnitRef  != null ? deviceInfoUnitRef.ToString() : string.Empty;
                                            }

                                            else if (string.IsNullOrEmpty(deviceInfoMinValue))
                                            {
                                                var deviceInfoMinValueRef = !string.IsNullOrEmpty(dataItem.Text) ? dataItem.Text : GetDataItemRowValue(dataItem, dataSetId);
                                                deviceInfoMinValue = deviceInfoMinValueRef != null ? deviceInfoMinValueRef.ToString() : string.Empty;
                                            }
                                            else if (string.IsNullOrEmpty(deviceInfoMaxValue))
                                            {
                                                var deviceInfoMaxValueRef = !string.IsNullOrEmpty(dataItem.Text) ? dataItem.Text : GetDataItemRowValue(dataItem, dataSetId);
                                                deviceInfoMaxValue = deviceInfoMaxValueRef != null ? deviceInfoMaxValueRef.ToString() : string.Empty;
                                            }
                                        }
                                    }
                                }
                            }
                            // Unlike the optional features rows, firmware rows also carry the
                            // minimum and maximum.
                            CurrentDatasetData currentDS = new CurrentDatasetData()
                            {
                                Name = deviceInfoName,
                                Value = deviceInfoValue,
                                Unit = deviceInfoUnit,
                                Minvalue = deviceInfoMinValue,
                                MaxValue = deviceInfoMaxValue
                            };
                            // The parent name split and storage follow the same rules as on the
                            // optional features page.
                            if (parentNameContainsMoreThanOne)
                            {
                                string[] parentNames = control.Definition.ParentName.Split(',');
                                for (int j = 0; j < parentNames.Count(); j++)
                                {
                                    UpdateDatasetDictionary(parentNames[j], currentDS);
                                }
                            }
                            else
                            {
                                UpdateDatasetDictionary(control.Definition.ParentName, currentDS);
                            }
                        }
                    }
                }               
            }
            
        }

        /// <summary>
        /// Updates device information with name and value
        /// </summary>
        /// <param name="name">Device information</param>
        /// <param name="value"> Dervice drivalu</param>
        private void UpdateDataItemValues(string name, string value, string parentName)
        {
            // The entry has only a name and a value; unit and limits stay unset.
            CurrentDatasetData currentDS = new CurrentDatasetData()
            {
                Name = name,
                Value = value
            };
            // A pair with an empty name or empty value is dropped, so blank labels or unset items
            // add no report line.
            if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(value))
            {
                UpdateDatasetDictionary(parentName, currentDS);
            }
        }

        /// <summary>
        /// Updates fFirmware information to the data set dictionary
        /// </summary>
        /// <param name="firmwareTable"></param>
        private void LoadDeviceFirmawareInformation(IControl firmwareTable)
        {
            // Both are overwritten for each matching cell before being stored.
            string name = string.Empty;
            string value = string.Empty;

            // Rows come from Children[1].Children[1] of the table definition, so both levels must
            // have at least two children.
            foreach (ConfigurationElement configRow in ((firmwareTable.Definition.Children[1]).Children[1].Children))
            {
                foreach(ConfigurationElement configCol in ((ControlDefinition)configRow).Children)
                {

                    // Every column is cast to TableColumnDefinition; only columns with children
                    // are read.
                    TableColumnDefinition tableCol = (DPI.Common.TableColumnDefinition)configCol;
                    if (tableCol != null && tableCol.Children.Count > 0)
                    {
                        foreach (ControlDefinition configChildElement in tableCol.Children)
                        {
                            DataItem dataItem = this.GetDataItem(((ConfigurationElement)configChildElement).Name);

                            DPI.Common.ValueTextDefinition labelDef = configChildElement as DPI.Common.ValueTextDefinition;

                            // Only ValueTextDefinition controls that have a data item make an
                            // entry.
                            if (dataItem != null && labelDef != null)
                            {
                                // For these devices the name comes from the control's label, and
                                // the flag records that firmware rows have been loaded.
                                if(_Device.Identity.DeviceName == "XTE3000" || _Device.Identity.DeviceName == "ICON3000" || _Device.Identity.DeviceName == "ICON2000" || _Device.Identity.DeviceName == "EFS" || _Device.Identity.DeviceModel == "F01")
                                {
                                    name = _Device.ResourceProvider.GetString(configChildElement.Label);
                                    isFWInfoAlreadyLoaded = true;
                                }
                                else
                                {
                                    // Other devices get a fixed name: "res_Revision" for the
                                    // software version item and "res_Date" for any other item.
                                    name = dataItem.Name == EventType.VA_SoftwareVersionID.ToString() ? _Device.ResourceProvider.GetString("res_Revision") : _Device.ResourceProvider.GetString("res_Date");
                                }
                                value = dataItem.Text;
                                // Stored under the control's parent name, dropped if the name or
                                // text is empty.
                                UpdateDataItemValues(name, value, labelDef.ParentName);
                            }
                        }
                    } 
                }                 
            }
        }
        /// <summary>
        /// Update log data item values
        /// </summary>
        /// <param name="control"></param>
        /// <param name="dataSetId"></param>
        private void LoadLogDataItemValues(IControl control, string dataSetId)
        {
            //Get the data item values from log menu page
            IControl logHistoryPage = GetControl(control.Definition.ParentName);
            // The log page is the control named by the report control's parent name.
            if (logHistoryPage == null || logHistoryPage.Definition == null || logHistoryPage.Definition.Children.Count < 0)
            {
                return;
            }
            foreach (DPI.Configuration.IConfigurationElement configElement in logHistoryPage.Definition.Children)
            {

                TableLayoutDefinition tblDef = configElement as DPI.Common.TableLayoutDefinition;
                if (tblDef != null)
                {
                    foreach (DPI.Configuration.IConfigurationElement configRow in tblDef.Children[1].Children)//Skip the first row which has column header
                    {
                        DPI.Common.TableRowDefinition tableRowDef = (DPI.Common.TableRowDefinition)configRow;
                        string logInfoName = string.Empty;
                        string logInfoValue = string.Empty;
                        string deviceInfoUnit = string.Empty;
                        string logInfoMinValue = string.Empty;
                        bool parentNameContainsMoreThanOne = false;


                        if (string.IsNullOrWhiteSpace(tableRowDef.IncludeIf) || _Device.IsFeatureSetMatch(tableRowDef.IncludeIf))
                        {
                            foreach (DPI.Configuration.IConfigurationElement configCol in tableRowDef.Children)
                            {
                                foreach (DPI.Common.ControlDefinition wpfControlDef in ((DPI.Configuration.ConfigurationElement)(DPI.Common.TableColumnDefinition)configCol).Children)
                                {
                                    DPI.Common.StaticTextBlockDefinition staticText = wpfControlDef as DPI.Common.StaticTextBlockDefinition;
                                    if (staticText != null)
                                    {
                                        // The first static text gives the name, the second the
                                        // unit.
                                        if (string.IsNullOrEmpty(logInfoName))
                                        {
                                            logInfoName = _Device.ResourceProvider.GetString(staticText.Label);
                                        }
                                        else if (string.IsNullOrEmpty(deviceInfoUnit))
                                        {
                                            deviceInfoUnit = _Device.ResourceProvider.GetString(staticText.Label);
                                        }
                                    }
                                    else
                                    {
                                        DataItem dataItem = this.GetDataItem(((DPI.Configuration.ConfigurationElement)wpfControlDef).Name);
                                        if (!String.IsNullOrEmpty(wpfControlDef.ParentName) && wpfControlDef.ParentName.Contains(','))
                                        {
                                            parentNameContainsMoreThanOne = true;
                                        }
                                        // Every data item with a definition and a user value
                                        // overwrites the value, so the last such item in the row
                                        // provides it.
                                        if (dataItem != null && dataItem.Definition != null && dataItem.UserValue != null)
                                        {
                                            logInfoValue = dataItem.Text;
                                            // A defined unit is appended to the value after a
                                            // space, using the unit item's Text as a resource key.
                                            if (!string.IsNullOrEmpty(dataItem.Definition.Unit))
                                            {
                                                var unitDataItem = GetDataItem(dataItem.Definition.Unit);
                                                string unit = unitDataItem == null ? string.Empty : this.ResourceProvider.GetString(unitDataItem.Text);
                                                logInfoValue = logInfoValue + " " + unit;
                                            }
                                            else if (string.IsNullOrEmpty(deviceInfoUnit))
                                            {
                                                // Without a defined unit, the item also fills an
                                                // empty unit from its text or row value; since the
                                                // value was just set to the same text, both may show
                                                // it.
                                                var deviceInfoUnitRef = !string.IsNullOrEmpty(dataItem.Text) ? dataItem.Text : GetDataItemRowValue(dataItem, dataSetId);
                                                deviceInfoUnit = deviceInfoUnitRef != null ? deviceInfoUnitRef.ToString() : string.Empty;
                                            }
                                            else if (string.IsNullOrEmpty(logInfoMinValue))
                                            {
                                                // Once a unit is set, a later item without a unit
                                                // definition supplies the minimum from its data set
                                                // row value, or "" if there is none.
                                                logInfoMinValue = GetDataItemRowValue(dataItem, dataSetId)?.ToString() ?? string.Empty;
                                            }
                                        }
                                    }
                                }
                            }
                            // No maximum is collected for log rows.
                            CurrentDatasetData currentDS = new CurrentDatasetData()
                            {
                                Name = logInfoName,
                                Value = logInfoValue,
                                Unit = deviceInfoUnit,
                                Minvalue = logInfoMinValue
                            };
                            // Stored under each comma-separated parent name when a cell named
                            // several, else under the report control's parent name.
                            if (parentNameContainsMoreThanOne)
                            {
                                string[] parentNames = control.Definition.ParentName.Split(',');
                                for (int j = 0; j < parentNames.Count(); j++)
                                {
                                    UpdateDatasetDictionary(parentNames[j], currentDS);
                                }
                            }
                            else
                            {
                                UpdateDatasetDictionary(control.Definition.ParentName, currentDS);
                            }
                        }
                    }
                }               
            }
        }       
        
        /// <summary>
        /// Updates other info tab controls with the current data item value
        /// </summary>
        /// <param name="control"></param>
        /// <param name="dataSetID"></param>
        private void LoadOtherInfoTabDataItemValues(IControl control, string dataSetID)
        {
            // The tab is the control named by the report control's parent name.
            IControl otherInfoTab = GetControl(control.Definition.ParentName);

            // The tab is used only if its first child is a stack layout; a tab whose first child
            // is anything else adds nothing.
            if (otherInfoTab == null || otherInfoTab.Definition == null || otherInfoTab.Definition.Children.Count < 0 ||  (otherInfoTab.Definition.Children.Count > 0 && !(otherInfoTab.Definition.Children[0] is DPI.Common.StackLayoutDefinition)))
            {
                return;
            }
            // Every child is treated as a stack layout, each holding the controls of one group.
            foreach (DPI.Common.StackLayoutDefinition configElement in otherInfoTab.Definition.Children)
            {

                    if (configElement != null && configElement.Children != null)
                    {
                        foreach (ControlDefinition controlDef in configElement.Children)
                        {   
                            string value = string.Empty;
                        string unitlabel = string.Empty;
                            // The IncludeIf test is the stack layout's, so it keeps or drops the
                            // whole group, not single controls.
                            if (string.IsNullOrWhiteSpace(configElement.IncludeIf) || _Device.IsFeatureSetMatch(configElement.IncludeIf))
                            {
                            DataItem dataItem = this.GetDataItem(((DPI.Configuration.ConfigurationElement)controlDef).Name);

                            if (dataItem != null)
                                {
                                value = dataItem.Text;

                                // The unit text comes from the unit item's definition label, and
                                // is left empty when that item is not found.
                                if (!string.IsNullOrEmpty(dataItem.Definition.Unit))
                                {
                                    DataItem dataItemUnit = GetDataItem(dataItem.Definition.Unit);
                                    unitlabel = dataItemUnit == null ? string.Empty : _Device.ResourceProvider.GetString(dataItemUnit.Definition.Label);
                                }
                                // The value goes through GetFormattedValue only when both a
                                // formatter and a format string are defined; otherwise the raw
                                // text is used.
                                CurrentDatasetData currentDS = new CurrentDatasetData()
                                {
                                    Name = _Device.ResourceProvider.GetString(controlDef.Label),
                                    Value = !string.IsNullOrEmpty(dataItem.Definition.Formatter) && !string.IsNullOrEmpty(dataItem.Definition.FormatString) ? GetFormattedValue(dataItem, value) : value.ToString(),
                                    Unit = unitlabel

                                };
                                // The entry is stored only when the control has a label and the
                                // raw text is non-empty, so an item with empty text adds nothing
                                // even if formatting would give text.
                                if (!string.IsNullOrEmpty(controlDef.Label) && !string.IsNullOrEmpty(value))
                                {
                                    
                                    UpdateDatasetDictionary(controlDef.ParentName, currentDS);
                                }
                            }                           
                            }
                        }
                    }
              
            }
        }
        #endregion
    }
}
