/*
 * Writes the enum choice selected in a select control to the device data item that has the same
 * name. Execute gets the selected EnumItem from the control named by ControlDefinition.Name
 * through GetEnumItem, then finds the matching data item. It stores the choice as the item's user
 * value, writes it to the device and returns whether the write status is good.
 */
using DPI;
using DPI.Client;
using DPI.Data;
using DPI.DeviceUI;
using DPI.UI;
using System;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Sets a modbus value to a EnumValueControl
    /// </summary>
    public class ModbusEnumValueWriteOperation : OperationBase
    {
        public ModbusEnumValueWriteOperation(IWidgetController widgetController) :
            base(widgetController)
        {
        }

        public new bool Execute()
        {

            if (_WidgetController == null || Device == null)
            {
                return false;
            }

            //From the UI 
            EnumItem enumItem = GetEnumItem(ControlDefinition.Name);
            if (enumItem == null)
            {
                return false;
            }

            //From the data item
            DPI.Data.DataItem dataItem = _WidgetController.GetItem(ControlDefinition.Name);
            if (dataItem != null && dataItem.DeviceValue != null)
            {
                //write to device
                dataItem.SetUserValue(enumItem.EnumItemDefinition.Value);
                // Modbus and Bluetooth devices get the enum item's Value, and all other protocol
                // types get its ModbusValue. If the item has no device value, nothing is written
                // and false is returned.
                return DPI.Common.StatusCode.IsGood(Device.Write(dataItem.Name, Device.Identity.ProtocolType.Equals("Modbus") || Device.Identity.ProtocolType.Equals("Bluetooth") ? enumItem.EnumItemDefinition.Value : enumItem.EnumItemDefinition.ModbusValue));
            }

            return false;
        }

        private EnumItem GetEnumItem(string itemName)
        {
            var control = _WidgetController.GetControl(itemName);
            // Null is returned for a missing control, a control of another type, or a selection
            // that is not an EnumItem, and Execute then returns false without writing.
            if (control == null || !(control is VAReadWriteSelectControl))
            {
                return null;
            }

            VAReadWriteSelectControl rwCtrl = control as VAReadWriteSelectControl;
            if (rwCtrl == null || rwCtrl.SelectedItem == null)
            {
                return null;
            }

            EnumItem valueText = rwCtrl.SelectedItem as EnumItem;
            if (valueText == null)
            {
                return null;
            }

            return valueText;
        }
    }
}
