/*
 * Turns report layout definitions into rows of name and value text for the current dataset view.
 * It covers actuator status, alarms, inputs/outputs, warnings, and motor and power supply. Each
 * loader finds a layout control by name and walks the rows of its table definitions. It skips rows
 * whose IncludeIf expression does not match the device's feature set. It then fills a fixed set of
 * text slots from the row's cells in cell order and passes one CurrentDatasetData per row to
 * UpdateDatasetDictionary. Cell values come from the live data item text or from a database row
 * fetched by GetDataItemRowValue, with a localized unit label appended when the item names a unit.
 */
using System;
using System.Windows;
using DPI.Common;
using DPI.Configuration;
using DPI.Data;
using DPI.DD;
using DPI.Localization;
using DPI.UI;
using System.Windows.Controls;
using VA.Core;
using VA.Hart;
using VA.Modbus;
using DPI.ResourceManagement;
using DPI.Network;
using PRINENOR.Controls.Graphs;
using PRINENOR.Controls.Graphs.Util;
using VA.Reports.Util;
using VA.Database;
using System.Text;
using VA.Reports;
using System.Windows.Media.Animation;
using PRINENOR.Controls.Wizards.StepAdd.GridHost;
using VA.Gateway.Database;
using System.Data;
using DPI.UI.Controls;
using System.Linq;
using VA.Profibus;
using Binding = System.Windows.Data.Binding;

namespace PRINENOR.Controls.Reports
{
    public partial class CurrentDataSetViewModel : BaseViewModel
    {
        #region Load DataSet Values

        /// <summary>
        /// Builds one name/value record per table row under the layout that the control's
        /// ParentName names, and stores it under that same ParentName. It reads only the first two
        /// cells of each row. A static text cell becomes the localized name, and a data item cell
        /// becomes its database value plus unit. Table layouts and group layouts that wrap a table
        /// are walked with the same cell logic, and any other child kind is ignored.
        /// </summary>
        private void LoadActuatorStatusDataItemValues(IControl control, string datasetID)
        {
            // The layout is looked up by the control's ParentName, not by the control itself. If
            // the lookup yields nothing or has no definition, the method returns without storing
            // any record.
            IControl layoutControl = base.GetControl(control.Definition.ParentName);
            if (layoutControl == null || layoutControl.Definition == null || layoutControl.Definition.Children.Count < 0)
            {
                return;
            }

            // Only TableLayoutDefinition and GroupLayoutDefinition children produce records, and
            // any other child type falls through both branches untouched.
            foreach (ControlDefinition childDefinition in layoutControl.Definition.Children)
            {
                if (childDefinition is TableLayoutDefinition)
                {
                    TableLayoutDefinition group = childDefinition as TableLayoutDefinition;

                    // Rows are taken from the table's second child, so the table definition is
                    // assumed to hold at least two children.
                    foreach (TableRowDefinition row in group.Children[1].Children)
                    {
                        // The index counts cells across all columns of the row, not per column.
                        // That is why only the first two cells in the whole row can set the name
                        // or the value.
                        int index = 0;
                        string first = string.Empty;   //VariableName
                        // This is kept as object so that appending the unit text below turns it
                        // into a string through ordinary concatenation.
                        object second = string.Empty; //Status

                        // Rows with a blank IncludeIf are always included. Rows with an expression
                        // are included only when the device feature set matches it.
                        if (!string.IsNullOrWhiteSpace(row.IncludeIf))
                        {
                            if (!_Device.IsFeatureSetMatch(row.IncludeIf))
                            {
                                continue;
                            }
                        }

                        foreach (TableColumnDefinition column in row.Children)
                        {
                            foreach (ControlDefinition cd in column.Children)
                            {
                                StaticTextBlockDefinition tbd = cd as StaticTextBlockDefinition;
                                // A static text cell at position two or later does not set the
                                // name. It falls into the else branch and is looked up as a data
                                // item by its control name.
                                if (tbd != null && index < 2)
                                {
                                    first = _Device.ResourceProvider.GetString(tbd.Label);
                                }
                                else //ActualValue
                                {
                                    // An item must have a TableColumnName because its value is
                                    // read from that column of the database row, not from the live
                                    // item.
                                    DataItem item = GetDataItem(cd.Name);
                                    if (item != null && index < 2 && !string.IsNullOrEmpty(item.Definition.TableColumnName))
                                    {
                                        object rowValue = GetDataItemRowValue(item, datasetID);
                                        // A missing row value becomes an empty string, so the unit
                                        // step below can still run. In that case the value is just
                                        // a space and the unit label.
                                        second = rowValue == null ? string.Empty : rowValue.ToString();
                                        // For example, a stored value of 45 and a unit item
                                        // labelled with a resource that resolves to "%" yields "45
                                        // %". If the unit item is not found, the value gets a
                                        // trailing space and nothing else.
                                        if (!string.IsNullOrEmpty(item.Definition.Unit))
                                        {
                                            DataItem unit = GetDataItem(item.Definition.Unit);
                                            string strUnit = unit == null ? string.Empty : _Device.ResourceProvider.GetString(unit.Definition.Label);
                                            second = second + " " + strUnit;
                                        }
                                    }
                                }
                                index++;
                            }
                        }
                        // A row whose cells match neither case still produces a record, with an
                        // empty name and an empty value.
                        CurrentDatasetData curDatasetData = new CurrentDatasetData
                        {
                            Name = first,
                            Value = second.ToString(),
                        };

                        // Each row is passed separately under the control's ParentName key, in row
                        // order.
                        base.UpdateDatasetDictionary(control.Definition.ParentName, curDatasetData);
                    }
                }
                else if (childDefinition is GroupLayoutDefinition)
                {
                    // In a group layout, the rows come from the group's first child, which is cast
                    // to a table layout, and then from that table's second child.
                    GroupLayoutDefinition group = childDefinition as GroupLayoutDefinition;

                    // Unlike the table branch, this loop does not check IncludeIf. Every row in
                    // the wrapped table produces a record regardless of the device feature set.
                    foreach (TableRowDefinition row in (group.Children[0] as TableLayoutDefinition).Children[1].Children)
                    {
                        int index = 0;
                        string first = string.Empty;   //VariableName
                        object second = string.Empty; //Status

                        foreach (TableColumnDefinition column in row.Children)
                        {
                            foreach (ControlDefinition cd in column.Children)
                            {
                                StaticTextBlockDefinition tbd = cd as StaticTextBlockDefinition;
                                if (tbd != null && index < 2)
                                {
                                    first = _Device.ResourceProvider.GetString(tbd.Label);
                                }
                                else //ActualValue
                                {
                                    DataItem item = GetDataItem(cd.Name);
                                    if (item != null && index < 2 && !string.IsNullOrEmpty(item.Definition.TableColumnName))
                                    {
                                        object rowValue = GetDataItemRowValue(item, datasetID);
                                        second = rowValue == null ? string.Empty : rowValue.ToString();
                                        if (!string.IsNullOrEmpty(item.Definition.Unit))
                                        {
                                            DataItem unit = GetDataItem(item.Definition.Unit);
                                            string strUnit = unit == null ? string.Empty : _Device.ResourceProvider.GetString(unit.Definition.Label);
                                            second = second + " " + strUnit;
                                        }
                                    }
                                }
                                index++;
                            }
                        }
                        CurrentDatasetData curDatasetData = new CurrentDatasetData
                        {
                            Name = first,
                            Value = second.ToString(),
                        };

                        base.UpdateDatasetDictionary(control.Definition.ParentName, curDatasetData);
                    }
                }
            }
        }

        /// <summary>
        /// Builds alarm records from every table layout under the control's parent layout. Static
        /// text cells fill the name and label slots, and data item cells fill the status and
        /// timestamp slots. Each slot takes the next suitable cell only while it is still empty.
        /// The finished record is stored under the parent name, or under each comma-separated key
        /// when any data cell's parent name holds a comma.
        /// </summary>
        private void LoadAlarmsDataItemValues(IControl control, string dataSetId)
        {
            IControl layoutControl = base.GetControl(control.Definition.ParentName);
            if (layoutControl == null || layoutControl.Definition == null || layoutControl.Definition.Children.Count < 0)
            {
                return;
            }

            foreach (ControlDefinition item in layoutControl.Definition.Children)
            {
                // Children that are not table layouts are skipped. Group layouts are not searched
                // here, unlike in the actuator status loader.
                TableLayoutDefinition group = item as TableLayoutDefinition;
                if (group != null)
                {
                    foreach (TableRowDefinition row in group.Children[1].Children)
                    {
                        // These slots are filled in a first-empty-first-filled order rather than
                        // by column position. A cell that yields empty text leaves its slot open
                        // for the next cell.
                        string rowName = string.Empty;
                        string activeStatus = string.Empty;
                        string ackTimeStamp = string.Empty;
                        string clearTimeStamp = string.Empty;
                        string property6 = string.Empty;
                        string property7 = string.Empty;
                        // This is set when any data item cell in the row names a comma-separated
                        // parent. It decides whether the record is stored under one key or under
                        // several.
                        bool isInclude = false;

                        //IncludeIf
                        if (!string.IsNullOrWhiteSpace(row.IncludeIf))
                        {
                            if (!_Device.IsFeatureSetMatch(row.IncludeIf))
                            {
                                continue;
                            }
                        }

                        foreach (TableColumnDefinition column in row.Children)
                        {
                            foreach (ControlDefinition cellDefinition in column.Children)
                            {
                                StaticTextBlockDefinition tbd = cellDefinition as StaticTextBlockDefinition;
                                // Static text fills the name first, then the ack slot, then
                                // property6. The ack slot is shared with data item cells, so
                                // whichever kind reaches it first owns it.
                                if (tbd != null)
                                {
                                    if (string.IsNullOrEmpty(rowName))
                                    {
                                       rowName = _Device.ResourceProvider.GetString(tbd.Label);
                                    }
                                    else if (string.IsNullOrEmpty(ackTimeStamp))
                                    {
                                        ackTimeStamp = _Device.ResourceProvider.GetString(tbd.Label);
                                    }
                                    else if (string.IsNullOrEmpty(property6))
                                    {
                                        property6 = _Device.ResourceProvider.GetString(tbd.Label);
                                    }
                                }
                                else
                                {
                                    // A null result here is tolerated. Such a cell can still set
                                    // isInclude through its parent name, but it adds no value.
                                    DataItem dataItem = GetDataItem(cellDefinition.Name);

                                    // Only data item cells are checked for a comma-separated
                                    // parent. Static text cells never switch the row to multi-key
                                    // storage.
                                    if(!string.IsNullOrEmpty(cellDefinition.ParentName))
                                    {
                                        if (cellDefinition.ParentName.Contains(','))
                                        {
                                            isInclude = true;
                                        }
                                    }

                                    // A cell whose item has no definition or no current UserValue
                                    // is skipped entirely. Later cells then fill the slot it would
                                    // have taken.
                                    if (dataItem != null && dataItem.Definition != null && dataItem.UserValue != null)
                                    {                                        
                                        // The first usable data item supplies the status from its
                                        // live display text, not from the database.
                                        if (string.IsNullOrEmpty(activeStatus))
                                        {
                                            activeStatus = dataItem.Text;
                                        }
                                        else if (string.IsNullOrEmpty(ackTimeStamp))
                                        {
                                            // The live text is preferred, and the stored dataset
                                            // value is used only when the live text is empty. A
                                            // null result becomes an empty string so the next cell
                                            // does not overwrite the slot.
                                            object activeAlarm = string.IsNullOrEmpty(dataItem.Text) ? GetDataItemRowValue(dataItem, dataSetId) : dataItem.Text;
                                            ackTimeStamp = activeAlarm == null ? string.Empty : activeAlarm.ToString();                                            
                                        }
                                        else if (string.IsNullOrEmpty(clearTimeStamp))
                                        {
                                            // Convert.ToString turns a null result into an empty
                                            // string. The unit label is then appended with a
                                            // single space.
                                            clearTimeStamp = Convert.ToString(GetDataItemRowValue(dataItem, dataSetId));
                                            if (dataItem.Definition != null && !string.IsNullOrEmpty(dataItem.Definition.Unit))
                                            {
                                                DataItem unit = GetDataItem(dataItem.Definition.Unit);
                                                clearTimeStamp = clearTimeStamp + " " + (unit == null ? string.Empty : _Device.ResourceProvider.GetString(unit.Definition.Label));
                                            }
                                        }
                                        else if (string.IsNullOrEmpty(property7))
                                        {
                                            // The fourth usable data item fills property7 from the
                                            // stored value plus unit. This happens only after the
                                            // three slots before it hold text.
                                            object clearTms = GetDataItemRowValue(dataItem, dataSetId);
                                            property7 = clearTms == null ? string.Empty : clearTms.ToString();
                                            if (!string.IsNullOrEmpty(dataItem.Definition.Unit))
                                            {
                                                DataItem unit = GetDataItem(dataItem.Definition.Unit);
                                                property7 = property7 + " " + (unit == null ? string.Empty : _Device.ResourceProvider.GetString(unit.Definition.Label));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // The slots map onto the record as follows: the name goes to Name, the
                        // status to Value, the ack slot to Unit, property6 to Minvalue, and
                        // property7 to MaxValue.
                        CurrentDatasetData curDatasetData = new CurrentDatasetData
                        {
                            Name = rowName,
                            Value = activeStatus,
                            Unit = ackTimeStamp,
                            Minvalue = property6,
                            MaxValue = property7,
                        };

                        // The keys come from the control's ParentName, not from the cell's. For
                        // example, "AlarmsA,AlarmsB" stores the same record under "AlarmsA" and
                        // then "AlarmsB".
                        if (isInclude)
                        {
                            // Split does not trim the parts, so a space after a comma stays in the
                            // key.
                            var keys = control.Definition.ParentName.Split(',');
                            for (int i = 0; i < keys.Count(); i++)
                            {
                                base.UpdateDatasetDictionary(keys[i], curDatasetData);
                            }
                        }
                        else
                        {
                            base.UpdateDatasetDictionary(control.Definition.ParentName, curDatasetData);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds input/output records from the table layouts under the control's parent layout. It
        /// uses the same first-empty slot filling as the alarm loader. Here, though, static text
        /// fills only the name and ack slots, and the first data item's live text gets its unit
        /// appended. Records are stored under the parent name or under each comma-separated key.
        /// </summary>
        private void LoadInputOutputsDataItemValues(IControl control, string dataSetId)
        {
            IControl layoutControl = base.GetControl(control.Definition.ParentName);
            if (layoutControl == null || layoutControl.Definition == null || layoutControl.Definition.Children.Count < 0)
            {
                return;
            }

            foreach (ControlDefinition item in layoutControl.Definition.Children)
            {
                TableLayoutDefinition group = item as TableLayoutDefinition;
                if (group != null)
                {
                    foreach (TableRowDefinition row in group.Children[1].Children)
                    {
                        string rowName = string.Empty;
                        string activeStatus = string.Empty;
                        string ackTimeStamp = string.Empty;
                        string property6 = string.Empty;
                        string property7 = string.Empty;
                        bool isInclude = false;

                        //IncludeIf
                        if (!string.IsNullOrWhiteSpace(row.IncludeIf))
                        {
                            if (!_Device.IsFeatureSetMatch(row.IncludeIf))
                            {
                                continue;
                            }
                        }

                        foreach (TableColumnDefinition column in row.Children)
                        {
                            foreach (ControlDefinition cellDefinition in column.Children)
                            {
                                StaticTextBlockDefinition tbd = cellDefinition as StaticTextBlockDefinition;
                                if (tbd != null)
                                {
                                    // Only two static text slots exist here. A third static text
                                    // cell in a row is read but changes nothing.
                                    if (string.IsNullOrEmpty(rowName))
                                    {
                                        rowName = _Device.ResourceProvider.GetString(tbd.Label);
                                    }
                                    else if (string.IsNullOrEmpty(ackTimeStamp))
                                    {
                                        ackTimeStamp = _Device.ResourceProvider.GetString(tbd.Label);
                                    }
                                }
                                else
                                {
                                    DataItem dataItem = GetDataItem(cellDefinition.Name);

                                    if (!string.IsNullOrEmpty(cellDefinition.ParentName))
                                    {
                                        if (cellDefinition.ParentName.Contains(','))
                                        {
                                            isInclude = true;
                                        }
                                    }

                                    if (dataItem != null && dataItem.Definition != null && dataItem.UserValue != null)
                                    {
                                        if (string.IsNullOrEmpty(activeStatus))
                                        {
                                            // The status is the live text with the localized unit
                                            // label appended. For example, a live text of "On"
                                            // with a unit labelled "V" gives "On V".
                                            activeStatus = dataItem.Text;
                                            if (dataItem.Definition != null && !string.IsNullOrEmpty(dataItem.Definition.Unit))
                                            {
                                                DataItem unit = GetDataItem(dataItem.Definition.Unit);
                                                activeStatus = activeStatus + " " + (unit == null ? string.Empty : _Device.ResourceProvider.GetString(unit.Definition.Label));
                                            }                                            
                                        }
                                        else if (string.IsNullOrEmpty(ackTimeStamp))
                                        {
                                            // The live text is used when present, and otherwise
                                            // the stored dataset value.
                                            object activeAlarm = string.IsNullOrEmpty(dataItem.Text) ? GetDataItemRowValue(dataItem, dataSetId) : dataItem.Text;
                                            ackTimeStamp = activeAlarm == null ? string.Empty : activeAlarm.ToString();
                                        }
                                        else if (string.IsNullOrEmpty(property6))
                                        {
                                            // Here the third usable data item goes to property6 as
                                            // the stored value plus unit, and it ends up in
                                            // Minvalue.
                                            property6 = Convert.ToString(GetDataItemRowValue(dataItem, dataSetId));
                                            if (dataItem.Definition != null && !string.IsNullOrEmpty(dataItem.Definition.Unit))
                                            {
                                                DataItem unit = GetDataItem(dataItem.Definition.Unit);
                                                property6 = property6 + " " + (unit == null ? string.Empty : _Device.ResourceProvider.GetString(unit.Definition.Label));
                                            }
                                        }
                                        else if (string.IsNullOrEmpty(property7))
                                        {
                                            // The fourth usable data item fills property7 from the
                                            // stored value plus unit, and it ends up in MaxValue.
                                            object clearTms = GetDataItemRowValue(dataItem, dataSetId);
                                            property7 = clearTms == null ? string.Empty : clearTms.ToString();
                                            if (!string.IsNullOrEmpty(dataItem.Definition.Unit))
                                            {
                                                DataItem unit = GetDataItem(dataItem.Definition.Unit);
                                                property7 = property7 + " " + (unit == null ? string.Empty : _Device.ResourceProvider.GetString(unit.Definition.Label));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        CurrentDatasetData curDatasetData = new CurrentDatasetData
                        {
                            Name = rowName,
                            Value = activeStatus,
                            Unit = ackTimeStamp,
                            Minvalue = property6,
                            MaxValue = property7,
                        };

                        // For multi-key storage, the record is stored under each comma-separated
                        // part of the control's ParentName, in order.
                        if (isInclude)
                        {
                            var keys = control.Definition.ParentName.Split(',');
                            for (int i = 0; i < keys.Count(); i++)
                            {
                                base.UpdateDatasetDictionary(keys[i], curDatasetData);
                            }
                        }
                        else
                        {
                            base.UpdateDatasetDictionary(control.Definition.ParentName, curDatasetData);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds warning records with the same slot rules as the alarm loader. The layout is
        /// always read from the control named "WarningsTabLayout", whatever control is passed in.
        /// The passed control's ParentName is still used as the storage key or keys.
        /// </summary>
        private void LoadWarningsDataItemValues(IControl control, string dataSetId)
        {
            // The layout name is fixed here, whereas the other loaders use the control's
            // ParentName.
            IControl layoutControl = base.GetControl("WarningsTabLayout");
            if (layoutControl == null || layoutControl.Definition == null || layoutControl.Definition.Children.Count < 0)
            {
                return;
            }

            foreach (ControlDefinition item in layoutControl.Definition.Children)
            {
                TableLayoutDefinition group = item as TableLayoutDefinition;
                if (group != null)
                {
                    foreach (TableRowDefinition row in group.Children[1].Children)
                    {
                        string rowName = string.Empty;
                        string activeStatus = string.Empty;
                        string ackTimeStamp = string.Empty;
                        string clearTimeStamp = string.Empty;
                        string property6 = string.Empty;
                        string property7 = string.Empty;
                        bool isInclude = false;

                        //IncludeIf
                        if (!string.IsNullOrWhiteSpace(row.IncludeIf))
                        {
                            if (!_Device.IsFeatureSetMatch(row.IncludeIf))
                            {
                                continue;
                            }
                        }

                        foreach (TableColumnDefinition column in row.Children)
                        {
                            foreach (ControlDefinition cellDefinition in column.Children)
                            {
                                StaticTextBlockDefinition tbd = cellDefinition as StaticTextBlockDefinition;
                                if (tbd != null)
                                {
                                    // Static text fills the name, then the ack slot, then
                                    // property6, each only while still empty.
                                    if (string.IsNullOrEmpty(rowName))
                                    {
                                        rowName = _Device.ResourceProvider.GetString(tbd.Label);
                                    }
                                    else if (string.IsNullOrEmpty(ackTimeStamp))
                                    {
                                        ackTimeStamp = _Device.ResourceProvider.GetString(tbd.Label);
                                    }
                                    else if (string.IsNullOrEmpty(property6))
                                    {
                                        property6 = _Device.ResourceProvider.GetString(tbd.Label);
                                    }
                                }
                                else
                                {
                                    DataItem dataItem = GetDataItem(cellDefinition.Name);

                                    if (!string.IsNullOrEmpty(cellDefinition.ParentName))
                                    {
                                        if (cellDefinition.ParentName.Contains(','))
                                        {
                                            isInclude = true;
                                        }
                                    }

                                    if (dataItem != null && dataItem.Definition != null && dataItem.UserValue != null)
                                    {
                                        // The first usable data item gives the status from its
                                        // live text.
                                        if (string.IsNullOrEmpty(activeStatus))
                                        {
                                            activeStatus = dataItem.Text;
                                        }
                                        else if (string.IsNullOrEmpty(ackTimeStamp))
                                        {
                                            object activeAlarm = string.IsNullOrEmpty(dataItem.Text) ? GetDataItemRowValue(dataItem, dataSetId) : dataItem.Text;
                                            ackTimeStamp = activeAlarm == null ? string.Empty : activeAlarm.ToString();
                                        }
                                        else if (string.IsNullOrEmpty(clearTimeStamp))
                                        {
                                            // A null stored value becomes an empty string through
                                            // Convert.ToString before the unit label is appended.
                                            clearTimeStamp = Convert.ToString(GetDataItemRowValue(dataItem, dataSetId));
                                            if (dataItem.Definition != null && !string.IsNullOrEmpty(dataItem.Definition.Unit))
                                            {
                                                DataItem unit = GetDataItem(dataItem.Definition.Unit);
                                                clearTimeStamp = clearTimeStamp + " " + (unit == null ? string.Empty : _Device.ResourceProvider.GetString(unit.Definition.Label));
                                            }
                                        }
                                        else if (string.IsNullOrEmpty(property7))
                                        {
                                            object clearTms = GetDataItemRowValue(dataItem, dataSetId);
                                            property7 = clearTms == null ? string.Empty : clearTms.ToString();
                                            if (!string.IsNullOrEmpty(dataItem.Definition.Unit))
                                            {
                                                DataItem unit = GetDataItem(dataItem.Definition.Unit);
                                                property7 = property7 + " " + (unit == null ? string.Empty : _Device.ResourceProvider.GetString(unit.Definition.Label));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        CurrentDatasetData curDatasetData = new CurrentDatasetData
                        {
                            Name = rowName,
                            Value = activeStatus,
                            Unit = ackTimeStamp,
                            Minvalue = property6,
                            MaxValue = property7,
                        };

                        // When any data cell has a comma-separated parent, the record is stored
                        // once per key of the control's ParentName.
                        if (isInclude)
                        {
                            var keys = control.Definition.ParentName.Split(',');
                            for (int i = 0; i < keys.Count(); i++)
                            {
                                base.UpdateDatasetDictionary(keys[i], curDatasetData);
                            }
                        }
                        else
                        {
                            base.UpdateDatasetDictionary(control.Definition.ParentName, curDatasetData);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds motor and power supply records with only three slots: name, status and a second
        /// value. Both static text and data item cells can fill these slots, in first-empty order.
        /// </summary>
        private void LoadMotorAndPowerSupplyDataItemValues(IControl control, string dataSetId)
        {
            IControl layoutControl = base.GetControl(control.Definition.ParentName);
            if (layoutControl == null || layoutControl.Definition == null || layoutControl.Definition.Children.Count < 0)
            {
                return;
            }

            foreach (ControlDefinition item in layoutControl.Definition.Children)
            {
                TableLayoutDefinition group = item as TableLayoutDefinition;
                if (group != null)
                {
                    foreach (TableRowDefinition row in group.Children[1].Children)
                    {
                        string rowName = string.Empty;
                        string activeStatus = string.Empty;
                        string ackTimeStamp = string.Empty;
                        bool isInclude = false;

                        //IncludeIf
                        if (!string.IsNullOrWhiteSpace(row.IncludeIf))
                        {
                            if (!_Device.IsFeatureSetMatch(row.IncludeIf))
                            {
                                continue;
                            }
                        }

                        foreach (TableColumnDefinition column in row.Children)
                        {
                            foreach (ControlDefinition cellDefinition in column.Children)
                            {
                                StaticTextBlockDefinition tbd = cellDefinition as StaticTextBlockDefinition;
                                if (tbd != null)
                                {
                                    // Static text fills the name first and then the ack slot. Any
                                    // further static text cell is ignored.
                                    if (string.IsNullOrEmpty(rowName))
                                    {
                                        rowName = _Device.ResourceProvider.GetString(tbd.Label);
                                    }
                                    else if (string.IsNullOrEmpty(ackTimeStamp))
                                    {
                                        ackTimeStamp = _Device.ResourceProvider.GetString(tbd.Label);
                                    }
                                }
                                else
                                {
                                    DataItem dataItem = GetDataItem(cellDefinition.Name);

                                    if (!string.IsNullOrEmpty(cellDefinition.ParentName))
                                    {
                                        if (cellDefinition.ParentName.Contains(','))
                                        {
                                            isInclude = true;
                                        }
                                    }

                                    // Unlike the other loaders, a data item with no current
                                    // UserValue is still used here. Its Text then supplies the
                                    // status.
                                    if (dataItem != null && dataItem.Definition != null)
                                    {
                                        if (string.IsNullOrEmpty(activeStatus))
                                        {
                                            activeStatus = dataItem.Text;
                                        }
                                        else if (string.IsNullOrEmpty(ackTimeStamp))
                                        {
                                            // The live text is preferred, and the stored dataset
                                            // value is used only when the live text is empty.
                                            object activeAlarm = string.IsNullOrEmpty(dataItem.Text) ? GetDataItemRowValue(dataItem, dataSetId) : dataItem.Text;
                                            ackTimeStamp = activeAlarm == null ? string.Empty : activeAlarm.ToString();
                                        }
                                    }
                                }
                            }
                        }
                        // Only Name, Value and Unit are set, so the min and max fields keep
                        // whatever default the record type has.
                        CurrentDatasetData curDatasetData = new CurrentDatasetData
                        {
                            Name = rowName,
                            Value = activeStatus,
                            Unit = ackTimeStamp,
                        };

                        // The record is stored under each comma-separated key when any data cell
                        // flagged one, and otherwise under the single ParentName.
                        if (isInclude)
                        {
                            var keys = control.Definition.ParentName.Split(',');
                            for (int i = 0; i < keys.Count(); i++)
                            {
                                base.UpdateDatasetDictionary(keys[i], curDatasetData);
                            }
                        }
                        else
                        {
                            base.UpdateDatasetDictionary(control.Definition.ParentName, curDatasetData);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads an item's stored value for display. It picks the database row either by dataset ID
        /// or by device tag, and returns an empty string when there is no row or the column is
        /// null. Enum items are returned as their enum entry where one matches, and other items as
        /// the raw column value. The callers turn the result into text.
        /// </summary>
        private object GetDataItemRowValue(DataItem dataItem, string dataSetId)
        {
            DataRow dataRow = null;
            // Items from the "Tag" table are keyed by the device's tag, so dataSetId is ignored
            // for them. All other tables are searched by their DatasetID column.
            if (dataItem.Definition.TableName != "Tag")
            {
                dataRow = base.Database.GetRow(dataItem.Definition.TableName, "DatasetID", dataSetId, "");
            }
            else
            {
                dataRow = base.Database.GetRow(dataItem.Definition.TableName, "Tag", _Device.Identity.DeviceTag, "");
            }

            // A missing row, a missing definition or a database null all yield an empty string
            // rather than null. The DataRow indexer throws if TableColumnName is not a column of
            // the fetched row.
            if (dataRow == null || dataItem.Definition == null || dataRow[dataItem.Definition.TableColumnName].Equals(DBNull.Value))
            {
                return string.Empty;
            }

            // For Bool items with a live value, the enum entry is built from the live UserValue,
            // not from the stored column.
            if (dataItem.Definition.DataType == "Bool" && dataItem.UserValue != null)
            {
                return (dataItem as EnumDataItem).GetEnumItem(dataItem.UserValue);
            }

            object rowValue = null;
            // A stored raw value that maps to an enum entry is returned as that entry's string.
            if (dataItem is EnumDataItem)
            {
                rowValue = (dataItem as EnumDataItem).GetEnumItem(dataRow[dataItem.Definition.TableColumnName]);
                // With no match, HART and Fieldbus devices go through GetModbusEnumItem with the
                // whole row, and any other protocol gets the raw column value. For example, a
                // stored value with no enum entry on a HART device is resolved by
                // GetModbusEnumItem.
                rowValue = rowValue == null ? ((_Device.Identity.ProtocolType == "HART") || (_Device.Identity.ProtocolType == "Fieldbus") ? GetModbusEnumItem(dataItem, dataRow) : dataRow[dataItem.Definition.TableColumnName]) : rowValue.ToString();
            }
            else
            {
                // Non-enum items return the column value with its database type, such as a number
                // or a date. Callers convert it with ToString.
                rowValue = dataRow[dataItem.Definition.TableColumnName];
            }
            return rowValue;
        }

        #endregion Load DataSet Values
    }
}
