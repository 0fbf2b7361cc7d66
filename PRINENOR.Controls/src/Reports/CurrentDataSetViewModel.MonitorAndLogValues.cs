/*
 * Turns the layout definitions of the DI and relay, alarm log, operational log and monitor report
 * sections into flat CurrentDatasetData rows for one selected dataset. Each method walks a layout
 * tree of group or table, then rows, columns and control definitions, and always takes a table
 * layout's second child as the container of its rows. Some methods skip tables or rows whose
 * IncludeIf feature expression the device does not match. Static text definitions supply the row
 * label, and data items supply values read through GetDataItemRowValue with the dataset id or, for
 * the alarm log, split out of a DataRow column. Each finished row goes to UpdateDatasetDictionary
 * under a group or parent name, in layout order.
 */
namespace PRINENOR.Controls.Reports
{
    using System;
    using System.Data;
    using System.Linq;

    using DPI;
    using DPI.Common;
    using DPI.Configuration;
    using DPI.Controls;
    using DPI.Controls.WPF;
    using DPI.Data;
    using DPI.FF;
    using DPI.KFactor;
    using DPI.Network;
    using DPI.Plugins.EnhancedKFactor;
    using DPI.RTSACP;
    using DPI.UI;
    using System.Windows.Controls;

    public partial class CurrentDataSetViewModel : BaseViewModel
    {
        #region Private Methods
        /// <summary>
        /// Loads the data values for DI and relays.
        /// </summary>
        /// <param name="groupLayoutDefinition">The group layout Definition</param>
        private void LoadDIAndRelaysDataItemValues(GroupLayoutDefinition groupLayoutDefinition, string datasetID)
        {                      
            // Position of the next free slot in headerData; it advances once for every recognized
            // control in a row, whether or not that control yields a value.
            int columnIdx = 0;
            // Per-row buffer read by position: slot 0 is the name, 1 the value, 2 the unit, 3 the
            // minimum and 4 the maximum. There are six slots, so a row is expected to yield at
            // most six recognized controls.
            string[] headerData = new string[6];
            foreach(TableLayoutDefinition tableLayout in groupLayoutDefinition.Children)
            {
                // An empty IncludeIf means the table always applies. Otherwise the whole table is
                // left out unless the device feature set matches the expression.
                if (!string.IsNullOrWhiteSpace(tableLayout.IncludeIf) &&
                    !_Device.IsFeatureSetMatch(tableLayout.IncludeIf))
                {
                    continue;
                }

                // Rows are taken from the table's second child, so each table layout must have at
                // least two children.
                foreach(TableRowDefinition tableRow in tableLayout.Children[1].Children)
                {
                    foreach(TableColumnDefinition column in tableRow.Children)
                    {
                        foreach(ControlDefinition controlDefn in column.Children)
                        {
                            // The definition is matched to its live control by name, and the
                            // control's type decides how its slot is filled. The type checks run
                            // in order: static text, image state, enum label, value text.
                            VAStaticTextBlock staticTextBlock = GetControl(controlDefn.Name) as VAStaticTextBlock;
                            if (staticTextBlock != null)
                            {
                                // Static text fills its slot with the localized string for its
                                // label key.
                                headerData[columnIdx] = _Device.ResourceProvider.GetString(staticTextBlock.Definition.Label);
                                columnIdx++;
                            }
                            else
                            {
                                VAImageStateControl state = GetControl(controlDefn.Name) as VAImageStateControl;

                                if (state != null)
                                {
                                    // An image state control contributes the data item's current
                                    // Text rather than a value from the selected dataset.
                                    DataItem datitem = GetDataItem(state.Definition.Name);

                                    if (datitem != null)
                                    {
                                        headerData[columnIdx] = datitem.Text;
                                    }

                                    // The index advances even when no data item is found. The slot
                                    // then stays null, so the later columns keep their positions.
                                    columnIdx++;
                                }
                                else
                                {
                                    VAEnumLable enumLabel = GetControl(controlDefn.Name) as VAEnumLable;
                                    if (enumLabel != null)
                                    {
                                        DataItem dataitem = GetDataItem(enumLabel.Definition.Name);
                                        if (dataitem != null)
                                        {
                                            // Enum label and value text controls both show the
                                            // value stored for this data item in the selected
                                            // dataset. A null value becomes an empty string.
                                            object rowValue = GetDataItemRowValue(dataitem, datasetID);
                                            headerData[columnIdx] = rowValue != null ? rowValue.ToString() : string.Empty;
                                        }

                                        columnIdx++;
                                    }
                                    else
                                    {
                                        VAValueTextControl valueTextControl = GetControl(controlDefn.Name) as VAValueTextControl;
                                        if (valueTextControl != null)
                                        {
                                            DataItem dataitem = GetDataItem(valueTextControl.Definition.Name);
                                            if (dataitem != null)
                                            {
                                                object rowValue = GetDataItemRowValue(dataitem, datasetID);
                                                headerData[columnIdx] = rowValue != null ? rowValue.ToString() : string.Empty;
                                            }
                                            columnIdx++;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    CurrentDatasetData datasetitem = null;

                    // Slots are mapped by position. For example, a row of static text, image
                    // state, enum label and two value texts gives Name, Value, Unit, Minvalue and
                    // slot 4.
                    datasetitem = new CurrentDatasetData()
                    {
                        Name = headerData[0],
                        Value = headerData[1],
                        Unit = headerData[2],
                        Minvalue = headerData[3]                        
                    };

                    // MaxValue is set only when the row has more than four columns. This tests the
                    // column count, not the number of controls found.
                    if (tableRow.Children.Count > 4)
                    {
                        datasetitem.MaxValue = headerData[4];
                    }

                    // Entries are grouped under the group layout's name, one per table row.
                    UpdateDatasetDictionary(groupLayoutDefinition.Name, datasetitem);

                    // Resetting the index and clearing the buffer stops a slot that the next row
                    // leaves unfilled from keeping this row's text.
                    columnIdx = 0;
                    Array.Clear(headerData, 0, headerData.Length);
                }
            }           
        }

        /// <summary>
        /// Loads the alarm log data item values.
        /// </summary>
        /// <param name="control">The control</param>
        /// <param name="tableRow">The table row of the alarm log dataset</param>
        private void LoadAlarmLogDataItemValues(IControl control, DataRow tableRow)
        {
            // The layout is always found by the fixed name AlarmLogLayout. The control argument is
            // only used for the dictionary key.
            IControl controlObj = GetControl("AlarmLogLayout");
            if (controlObj == null || controlObj.Definition == null || controlObj.Definition.Children.Count < 0)
            {
                return;
            }

            foreach (TableLayoutDefinition tableLayout in controlObj.Definition.Children)
            {
                // The counter is reset per table, not per row. The n-th enum data item across all
                // rows of a table therefore reads the n-th dash-separated part of its column.
                int counter = 0;
                foreach (TableRowDefinition layoutRow in tableLayout.Children[1].Children)
                {
                    string label = string.Empty;
                    string ouput = string.Empty;

                    foreach (TableColumnDefinition tableColumn in layoutRow.Children)
                    {
                        foreach (ControlDefinition controlDefn in tableColumn.Children)
                        {
                            // The definition itself is tested here, not the live control. If a row
                            // holds several static texts, the last one sets the label.
                            StaticTextBlockDefinition staticTextBlock = controlDefn as StaticTextBlockDefinition;
                            if (staticTextBlock != null)
                            {
                                label = _Device.ResourceProvider.GetString(staticTextBlock.Label);
                            }
                            else
                            {
                                DataItem dataitem = GetDataItem(controlDefn.Name);                                
                                // Only enum data items contribute a value. Any other data item in
                                // the row is ignored.
                                if (dataitem != null && dataitem is EnumDataItem)
                                {
                                    // The cell is turned into text and split on '-'. For example,
                                    // a cell "2-0-1" gives parts "2", "0" and "1", read by the
                                    // first, second and third enum item of the table.
                                    object[] dataArray = tableRow[dataitem.Definition.TableColumnName].ToString().Split('-');
                                    // The selected part is mapped to its enum item, and an unknown
                                    // part gives an empty value. If the cell has fewer parts than
                                    // there are enum items, the index runs past the end of the
                                    // array.
                                    object enumText = (dataitem as EnumDataItem).GetEnumItem(dataArray[counter]);
                                    ouput = enumText != null ? enumText.ToString() : string.Empty;
                                    // The counter advances only after an enum item has read its
                                    // part, so static texts and other controls do not use up a
                                    // position.
                                    counter++;
                                }
                            }
                        }
                    }

                    // Each layout row becomes one name and value pair. If nothing matched, the
                    // name or value is an empty string.
                    CurrentDatasetData datasetitem = new CurrentDatasetData()
                    {
                        Name = label,                        
                        Value = ouput,                                          
                    };

                    // Entries are filed under the parent name of the control that was passed in.
                    UpdateDatasetDictionary(control.Definition.ParentName, datasetitem);
                }
            }
        }

        /// <summary>
        /// Loads the operational log data item values. 
        /// </summary>
        /// <param name="control">The control</param>
        /// <param name="dataSetID">The dataset Id</param>
        private void LoadOperationalLogDataItemValues(IControl control, string dataSetID)
        {
            // The operational log section is always read from the control named
            // OperationalLogLayout, whatever control is passed in.
            IControl controlObj = GetControl("OperationalLogLayout");
            if (controlObj == null || controlObj.Definition == null || controlObj.Definition.Children.Count < 0)
            {
                return;
            }

            foreach (TableLayoutDefinition tableLayout in controlObj.Definition.Children)
            {
                foreach (TableRowDefinition tableRow in tableLayout.Children[1].Children)
                {
                    // Name, value and unit are reset for each row. The first data items found fill
                    // value and then unit.
                    string dataSetName = string.Empty;
                    string dataSetValue = string.Empty;
                    string dataSetUnit = string.Empty;
                    foreach (TableColumnDefinition tableColumn in tableRow.Children)
                    {
                        foreach (ControlDefinition controlDefn in tableColumn.Children)
                        {
                            // A static text sets the name from its localized label. No continue
                            // follows, so the same definition is also checked below as a stack
                            // layout and as a data item.
                            StaticTextBlockDefinition staticTextBlock = controlDefn as StaticTextBlockDefinition;
                            if (staticTextBlock != null)
                            {
                                dataSetName = _Device.ResourceProvider.GetString(staticTextBlock.Label);
                            }

                            // Only a stack layout named OperationalLog is expanded. Its parts are
                            // joined into the value with no separator.
                            StackLayoutDefinition stackLayout = controlDefn as StackLayoutDefinition;
                            if ((stackLayout != null) && controlDefn.Name.Equals("OperationalLog"))
                            {
                                foreach (ControlDefinition contDfinition in stackLayout.Children)
                                {
                                    // Static text parts add their raw Label without localization,
                                    // and other parts add their data item's current Text.
                                    if (contDfinition is StaticTextBlockDefinition)
                                    {
                                        dataSetValue += contDfinition.Label;
                                    }
                                    else
                                    {
                                        DataItem dataitem = GetDataItem(contDfinition.Name);
                                        if (dataitem != null)
                                        {
                                            dataSetValue += dataitem.Text;
                                        }
                                    }
                                }
                                // Skipping the data item lookup here keeps the stack's own name
                                // from being used as a data item. Because the value is now filled,
                                // the row's next data item goes to the unit.
                                continue;
                            }

                            // The first data item with an empty value slot fills the value, and
                            // the next one fills the unit. Once both are set, further data items
                            // in the row are ignored.
                            DataItem datitem = GetDataItem(controlDefn.Name);
                            if (datitem != null && string.IsNullOrEmpty(dataSetValue))
                            {
                                object rowValue = GetDataItemRowValue(datitem, dataSetID);
                                dataSetValue = rowValue != null ? rowValue.ToString() : string.Empty;

                                // When the definition names a unit data item, its localized Text
                                // is added after a space. For example, a value of 125 becomes "125
                                // " plus that text, or "125 " if the unit item is missing.
                                if (!string.IsNullOrEmpty(datitem.Definition.Unit))
                                {
                                    DataItem dataItemUnit = GetDataItem(datitem.Definition.Unit);
                                    string unit = dataItemUnit == null ? string.Empty : ResourceProvider.GetString(dataItemUnit.Text);
                                    dataSetValue += " " + unit;
                                }
                            }
                            else if (datitem != null && string.IsNullOrEmpty(dataSetUnit))
                            {
                                // The unit column takes a second data item's dataset value, with
                                // its own unit text added in the same way as the value above.
                                object rowValue = GetDataItemRowValue(datitem, dataSetID);
                                dataSetUnit = rowValue != null ? rowValue.ToString() : string.Empty;
                                if (!string.IsNullOrEmpty(datitem.Definition.Unit))
                                {
                                    DataItem dataItemUnit = GetDataItem(datitem.Definition.Unit);
                                    string unit = dataItemUnit == null ? string.Empty : ResourceProvider.GetString(dataItemUnit.Text);                                    
                                    dataSetUnit += " " + unit;
                                }
                            }
                        }
                    }

                    // Unit carries the second data item's value, not a unit of the first, unless
                    // the row has only one data item.
                    CurrentDatasetData datasetitem = new CurrentDatasetData()
                    {
                        Name = dataSetName,
                        Value = dataSetValue,
                        Unit = dataSetUnit
                    };

                    // As with the alarm log, entries are filed under the passed control's parent
                    // name.
                    UpdateDatasetDictionary(control.Definition.ParentName, datasetitem);
                }
            }
        }
        #endregion
                
        #region Monitor Tab Private Methods
        /// <summary>
        /// Loads the monitor data item values.
        /// </summary>
        /// <param name="control">The control</param>
        /// <param name="datasetID">The dataset Id</param>
        private void LoadMonitorDataItemValues(IControl control, string datasetID)
        {
            // The monitor section is always read from MonitorTabLayout. Its direct children may be
            // table layouts or group layouts, and each kind is handled by its own block below.
            IControl monitorLayout = GetControl("MonitorTabLayout");
            if (monitorLayout == null || monitorLayout.Definition == null || monitorLayout.Definition.Children.Count < 0)
            {
                return;
            }

            // One child is tested for both kinds in turn, so the order of entries follows the
            // order of the children.
            foreach (ControlDefinition controlDefn in monitorLayout.Definition.Children)
            {
                TableLayoutDefinition tableLayout = controlDefn as TableLayoutDefinition;
                if (tableLayout != null)
                {                            
                    // Rows again come from the table's second child.
                    foreach (TableRowDefinition tableRow in tableLayout.Children[1].Children)
                    {
                        // The counter numbers the control definitions across all columns of the
                        // row. Only the first two, at counter 0 and 1, may set the label or the
                        // value.
                        int counter = 0;
                        string label = string.Empty;
                        object output = string.Empty;
                        // Rows whose IncludeIf feature expression the device does not match are
                        // skipped before any work is done on them.
                        if (!string.IsNullOrWhiteSpace(tableRow.IncludeIf) &&
                            !_Device.IsFeatureSetMatch(tableRow.IncludeIf))
                        {
                            continue;
                        }

                        foreach (TableColumnDefinition tableColumn in tableRow.Children)
                        {
                            foreach (ControlDefinition contDefinition in tableColumn.Children)
                            {
                                // A stack named AccumulatorChargeTime is handled whatever its
                                // position. Its joined text is written to the data item values
                                // through UpdateDataItemValues.
                                StackLayoutDefinition stackLayout = contDefinition as StackLayoutDefinition;
                                if ((stackLayout != null) && contDefinition.Name.Equals("AccumulatorChargeTime"))
                                {
                                    foreach (ControlDefinition cDefinition in stackLayout.Children)
                                    {
                                        if (cDefinition is StaticTextBlockDefinition)
                                        {
                                            // Adding a string to the object variable joins the
                                            // text. Static text parts add their raw Label, and
                                            // data item parts add their current Text.
                                            output += cDefinition.Label;
                                        }
                                        else
                                        {
                                            DataItem dataitem = GetDataItem(cDefinition.Name);
                                            if (dataitem != null)
                                            {
                                                output += dataitem.Text;
                                            }
                                        }
                                    }

                                    // The label passed here is whatever an earlier static text in
                                    // the row set, or empty if none came first. The joined text
                                    // also stays in output and becomes the row value unless later
                                    // code in the row replaces it.
                                    UpdateDataItemValues(label, output.ToString(), stackLayout.ParentName);
                                }

                                // A static text among the first two controls sets the label. A
                                // static text in a later position falls to the data item branch
                                // instead.
                                StaticTextBlockDefinition staticTextBlock = contDefinition as StaticTextBlockDefinition;
                                if (staticTextBlock != null && counter < 2)
                                {
                                    label = _Device.ResourceProvider.GetString(staticTextBlock.Label);
                                }
                                else
                                {
                                    // A data item among the first two controls that has a table
                                    // column reads its value from the dataset. Items without a
                                    // table column have no stored value to read.
                                    DataItem dataitem = GetDataItem(contDefinition.Name);                                            
                                    if (dataitem != null && counter < 2 && !string.IsNullOrEmpty(dataitem.Definition.TableColumnName))
                                    {
                                        object rowValue = GetDataItemRowValue(dataitem, datasetID);
                                        output = rowValue != null ? rowValue.ToString() : string.Empty;
                                        if (!string.IsNullOrEmpty(dataitem.Definition.Unit))
                                        {
                                            DataItem dataItemUnit = GetDataItem(dataitem.Definition.Unit);
                                            // The unit text is the localized label of the unit
                                            // data item's definition, appended after a space. For
                                            // example, 45 becomes "45 " plus that label.
                                            string measureUnit = dataItemUnit == null ? string.Empty : _Device.ResourceProvider.GetString(dataItemUnit.Definition.Label);
                                            output = output.ToString() + " " + measureUnit;
                                        }
                                    }
                                    else if (contDefinition.Children.Count == 2)
                                    {
                                        // A control with exactly two children takes its value from
                                        // its first child's data item, under the same
                                        // first-two-controls and table column rules.
                                        DataItem dataItemFluid = GetDataItem(contDefinition.Children[0].Name);
                                        if (dataItemFluid != null && counter < 2 && !string.IsNullOrEmpty(dataItemFluid.Definition.TableColumnName))
                                        {
                                            object rowValue = GetDataItemRowValue(dataItemFluid, datasetID);
                                            output = rowValue != null ? rowValue.ToString() : string.Empty;
                                            if (!string.IsNullOrEmpty(dataItemFluid.Definition.Unit))
                                            {
                                                DataItem dataItemUnit = GetDataItem(dataItemFluid.Definition.Unit);
                                                string measureUnit = string.Empty;

                                                // In this branch the unit is the unit data item's
                                                // own dataset value, not its label. Convert.ToString
                                                // turns a null value into an empty string.
                                                if (dataItemUnit != null)
                                                {
                                                    measureUnit = Convert.ToString(GetDataItemRowValue(dataItemUnit, datasetID));
                                                }
                                                else
                                                {
                                                    // Here the unit data item is null, so the unit text
                                                    // is empty and the value ends with a trailing space.
                                                    measureUnit = dataItemUnit == null ? string.Empty : _Device.ResourceProvider.GetString(dataItemUnit.Definition.Label);
                                                }
                                                output = output.ToString() + " " + measureUnit;
                                            }
                                        }
                                    }
                                }
                                // Every control definition advances the counter, including stacks
                                // and controls that matched nothing.
                                counter++;
                            }                                    
                        }
                        // A row with no static text among its first two controls gets an empty
                        // name, and its value is either empty or the stack text.
                        CurrentDatasetData datasetitem = new CurrentDatasetData()
                        {
                            Name = label,
                            Value = output.ToString(),
                        };

                        // Monitor entries go under the passed control's parent name, while the
                        // layout itself is always read from MonitorTabLayout.
                        UpdateDatasetDictionary(control.Definition.ParentName, datasetitem);
                    }
                }

                GroupLayoutDefinition group = controlDefn as GroupLayoutDefinition;
                if (group != null)
                {
                    // A group layout must have a table layout as its first child, whose second
                    // child holds the rows. There is no IncludeIf check and no two-child fallback
                    // in this block.
                    foreach (TableRowDefinition tableRow in (group.Children[0] as TableLayoutDefinition).Children[1].Children)
                    {
                        // The same counter rule applies: only the first two controls in a row set
                        // the label or the value.
                        int counter = 0;
                        string label = string.Empty;
                        object output = string.Empty;
                        foreach (TableColumnDefinition tableColumn in tableRow.Children)
                        {
                            foreach (ControlDefinition contDefinition in tableColumn.Children)
                            {
                                StaticTextBlockDefinition staticTextBlock = contDefinition as StaticTextBlockDefinition;
                                if (staticTextBlock != null && counter < 2)
                                {
                                    label = _Device.ResourceProvider.GetString(staticTextBlock.Label);
                                }
                                else
                                {
                                    DataItem dataitem = GetDataItem(contDefinition.Name);
                                    
                                    // The value and unit are built as in the table block: the
                                    // dataset value, then a space and the unit item's localized
                                    // label.
                                    if (dataitem != null && counter < 2 && !string.IsNullOrEmpty(dataitem.Definition.TableColumnName))
                                    {
                                        object rowValue = GetDataItemRowValue(dataitem, datasetID);
                                        output = rowValue != null ? rowValue.ToString() : string.Empty;
                                        if (!string.IsNullOrEmpty(dataitem.Definition.Unit))
                                        {
                                            DataItem dataItemUnit = GetDataItem(dataitem.Definition.Unit);
                                            string measureUnit = dataItemUnit == null ? string.Empty : _Device.ResourceProvider.GetString(dataItemUnit.Definition.Label);
                                            output = output.ToString() + " " + measureUnit;
                                        }
                                    }
                                }
                                // The counter advances for every definition, so a third or later
                                // control cannot replace the label or value.
                                counter++;
                            }
                        }

                        CurrentDatasetData datasetitem = new CurrentDatasetData()
                        {
                            Name = label,
                            Value = output.ToString(),
                        };

                        // Each group row adds one entry, after those of any earlier children.
                        UpdateDatasetDictionary(control.Definition.ParentName, datasetitem);
                    }
                }
            }            
        }        

        /// <summary>
        /// Loads the monitor data values.
        /// </summary>
        /// <param name="control">The control</param>
        /// <param name="datasetID">The dataset Id</param>
        private void LoadMonitorDataValues(IControl control, string datasetID)
        {
            // This works like the monitor method above, but the layout is found through the passed
            // control's parent name instead of a fixed name. The same name is also the key for the
            // entries.
            IControl monitorLayout = GetControl(control.Definition.ParentName);
            if (monitorLayout == null || monitorLayout.Definition == null || monitorLayout.Definition.Children.Count < 0)
            {
                return;
            }

            // Table layout and group layout children are each handled by their own block, as in
            // the method above.
            foreach (ControlDefinition controlDefn in monitorLayout.Definition.Children)
            {
                TableLayoutDefinition tableLayout = controlDefn as TableLayoutDefinition;
                if (tableLayout != null)
                {
                    // Rows come from the table's second child. Rows whose IncludeIf the device
                    // does not match are skipped, as before.
                    foreach (TableRowDefinition tableRow in tableLayout.Children[1].Children)
                    {
                        int counter = 0;
                        string label = string.Empty;
                        object output = string.Empty;
                        if (!string.IsNullOrWhiteSpace(tableRow.IncludeIf) &&
                            !_Device.IsFeatureSetMatch(tableRow.IncludeIf))
                        {
                            continue;
                        }

                        foreach (TableColumnDefinition tableColumn in tableRow.Children)
                        {
                            foreach (ControlDefinition contDefinition in tableColumn.Children)
                            {
                                // This method has no AccumulatorChargeTime stack handling, so a
                                // stack layout is only read through the two-child fallback below.
                                StaticTextBlockDefinition staticTextBlock = contDefinition as StaticTextBlockDefinition;
                                if (staticTextBlock != null && counter < 2)
                                {
                                    label = _Device.ResourceProvider.GetString(staticTextBlock.Label);
                                }
                                else
                                {
                                    DataItem dataitem = GetDataItem(contDefinition.Name);
                                    
                                    // A data item among the first two controls that has a table
                                    // column gives the dataset value, plus its unit item's
                                    // localized label when a unit is named.
                                    if (dataitem != null && counter < 2 && !string.IsNullOrEmpty(dataitem.Definition.TableColumnName))
                                    {
                                        object rowValue = GetDataItemRowValue(dataitem, datasetID);
                                        output = rowValue != null ? rowValue.ToString() : string.Empty;
                                        if (!string.IsNullOrEmpty(dataitem.Definition.Unit))
                                        {
                                            DataItem dataItemUnit = GetDataItem(dataitem.Definition.Unit);
                                            string measureUnit = dataItemUnit == null ? string.Empty : _Device.ResourceProvider.GetString(dataItemUnit.Definition.Label);
                                            output = output.ToString() + " " + measureUnit;
                                        }
                                    }
                                    else if (contDefinition.Children.Count == 2)
                                    {
                                        // For a control with exactly two children, the first
                                        // child's data item supplies the value. The unit item's
                                        // own dataset value supplies the unit text.
                                        DataItem dataItemFluid = GetDataItem(contDefinition.Children[0].Name);
                                        if (dataItemFluid != null && counter < 2 && !string.IsNullOrEmpty(dataItemFluid.Definition.TableColumnName))
                                        {
                                            object rowValue = GetDataItemRowValue(dataItemFluid, datasetID);
                                            output = rowValue != null ? rowValue.ToString() : string.Empty;
                                            if (!string.IsNullOrEmpty(dataItemFluid.Definition.Unit))
                                            {
                                                DataItem dataItemUnit = GetDataItem(dataItemFluid.Definition.Unit);
                                                string measureUnit = string.Empty;

                                                if (dataItemUnit != null)
                                                {
                                                    // A null unit value becomes an empty string, which
                                                    // leaves the value with a trailing space.
                                                    measureUnit = Convert.ToString(GetDataItemRowValue(dataItemUnit, datasetID));
                                                }
                                                else
                                                {
                                                    measureUnit = dataItemUnit == null ? string.Empty : _Device.ResourceProvider.GetString(dataItemUnit.Definition.Label);
                                                }


                                                output = output.ToString() + " " + measureUnit;
                                            }
                                        }
                                    }
                                }
                                // The counter counts every definition in the row across all
                                // columns.
                                counter++;
                            }                            
                        }
                        CurrentDatasetData datasetitem = new CurrentDatasetData()
                        {
                            Name = label,
                            Value = output.ToString(),
                        };

                        // One entry is added per row that passes the IncludeIf check.
                        UpdateDatasetDictionary(control.Definition.ParentName, datasetitem);
                    }
                }

                GroupLayoutDefinition group = controlDefn as GroupLayoutDefinition;
                if (group != null)
                {
                    // The group's first child is read as a table layout, and its second child
                    // holds the rows.
                    foreach (TableRowDefinition tableRow in (group.Children[0] as TableLayoutDefinition).Children[1].Children)
                    {
                        int counter = 0;
                        string label = string.Empty;
                        object output = string.Empty;
                        foreach (TableColumnDefinition tableColumn in tableRow.Children)
                        {
                            foreach (ControlDefinition contDefinition in tableColumn.Children)
                            {
                                StaticTextBlockDefinition staticTextBlock = contDefinition as StaticTextBlockDefinition;
                                if (staticTextBlock != null && counter < 2)
                                {
                                    label = _Device.ResourceProvider.GetString(staticTextBlock.Label);
                                }
                                else
                                {
                                    DataItem dataitem = GetDataItem(contDefinition.Name);                                    
                                    // As in the table block, only the first two controls count,
                                    // and a value needs a table column.
                                    if (dataitem != null && counter < 2 && !string.IsNullOrEmpty(dataitem.Definition.TableColumnName))
                                    {
                                        object rowValue = GetDataItemRowValue(dataitem, datasetID);
                                        output = rowValue != null ? rowValue.ToString() : string.Empty;
                                        if (!string.IsNullOrEmpty(dataitem.Definition.Unit))
                                        {
                                            DataItem dataItemUnit = GetDataItem(dataitem.Definition.Unit);
                                            string measureUnit = dataItemUnit == null ? string.Empty : _Device.ResourceProvider.GetString(dataItemUnit.Definition.Label);
                                            output = output.ToString() + " " + measureUnit;
                                        }
                                    }
                                }
                                counter++;
                            }                            
                        }

                        CurrentDatasetData datasetitem = new CurrentDatasetData()
                        {
                            Name = label,
                            Value = output.ToString(),
                        };

                        // The group rows follow the table rows under the same parent name key.
                        UpdateDatasetDictionary(control.Definition.ParentName, datasetitem);
                    }
                }
            }
        }
        #endregion
    }
}
