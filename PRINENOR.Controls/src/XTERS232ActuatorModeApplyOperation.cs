/*
 * Applies the actuator mode the user chose in an actuator mode select control. Execute picks the
 * select control by the device's protocol type: Modbus, HART, or any other protocol, which uses
 * the XTERS232 control. It passes the selected EnumItem to WriteActuatorModeOfMaster. That method
 * writes the item's Value to the new-mode item for the same protocol and, after a good write,
 * disables the Apply button through ActuatorModeCheck. Execute returns true only for a good write.
 */
using System;
using System.Text;
using System.Windows;
using DPI.Client;
using DPI.Common;
using DPI.DeviceUI;
using DPI.UI;
using DPI.Configuration;
using DPI.Controls;
using PRINENOR.Controls;
using DPI;

namespace PRINENOR.Controls
{
    /// <summary>
    /// XTERS232ActuatorModeApplyOperation implements IOperation interface class, read/write operation is defined in the Execute method.
    /// </summary>
    public class XTERS232ActuatorModeApplyOperation : OperationBase
    {
        public XTERS232ActuatorModeApplyOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        }
        /// <summary>
        /// Execute Method writes the selected actuator mode based on the protocol type of the device.
        /// </summary>      
        public bool Execute()
        {
            bool result = false;
            if (null == base._WidgetController || null == this.Device)
            {
                return false;
            }

            StatusCode operationStatus = StatusCode.Bad;
            EnumItem actuatorModeEnumItem;
            // The protocol string is compared exactly, so any protocol other than Modbus or HART
            // goes to the XTERS232 branch.
            if (this.Device.Identity.ProtocolType.Equals("Modbus"))
            {
                actuatorModeEnumItem = this.GetEnumItem("VA_ModbusNewActuatorMode");
            }
            else if (this.Device.Identity.ProtocolType.Equals("HART"))
            {
                actuatorModeEnumItem = this.GetEnumItem("VA_HARTNewActuatorMode");
            }
            else
            {
                actuatorModeEnumItem = this.GetEnumItem("VA_XTERS232NewActuatorMode");
            }
            // A selected item without an EnumItemDefinition is not written, and Execute returns
            // false.
            if (null != actuatorModeEnumItem && null != actuatorModeEnumItem.EnumItemDefinition)
            {
                result = WriteActuatorModeOfMaster(actuatorModeEnumItem);
            }
            // Execute returns the outcome of WriteActuatorModeOfMaster, or false when nothing
            // was written.
            return result;
        }

        /// <summary>
        /// Writes true to the item named VA_ followed by the enum item's name. On a good status it
        /// disables Apply, as the master path does.
        /// </summary>
        private bool WriteActuatorModeOfRtuSlave(EnumItem enumItem)
        {
            StatusCode actuatorSetStatus = StatusCode.Bad;
            actuatorSetStatus = this.Device.Write(string.Format("VA_{0}", enumItem.Name), true);
            if (StatusCode.IsGood(actuatorSetStatus))
            {
                ActuatorModeCheck();
            }
            return (StatusCode.IsGood(actuatorSetStatus) == true) ? true : false;
        }

        private bool WriteActuatorModeOfMaster(EnumItem enumItem)
        { 
            StatusCode actuatorSetStatus = StatusCode.Bad;
            // This uses the same protocol test as Execute, so the control that was read and the
            // item that is written belong to the same protocol.
            if (this.Device.Identity.ProtocolType.Equals("Modbus"))
            {
                actuatorSetStatus = this.Device.Write(string.Format("VA_ModbusNewActuatorMode", enumItem.Name), enumItem.Value);
            }
            else if (this.Device.Identity.ProtocolType.Equals("HART"))
            {
                actuatorSetStatus = this.Device.Write(string.Format("VA_HARTNewActuatorMode", enumItem.Name), enumItem.Value);
            }
            else
            {
                int userID = 0;
                // For other protocols the write is allowed only when the connection properties
                // hold an XTERS232_USERID that parses as an integer greater than 1. For example, 2
                // writes. A value of 1 or 0, a missing key or non-numeric text shows the low user
                // level message and leaves the status Bad.
                if (this.Device.DataSource.ConnectionProperties.ContainsKey("XTERS232_USERID") && Int32.TryParse(this.Device.DataSource.ConnectionProperties["XTERS232_USERID"], out userID) && userID > 1)
                {
                    actuatorSetStatus = this.Device.Write(string.Format("VA_XTERS232NewActuatorMode", enumItem.Name), enumItem.Value);
                }
                else
                {
                    VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, this.Device.ResourceProvider.GetString("res_UserLevelLowMsg"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                }
            }
            // Apply is disabled only after a successful write, so a failed or refused write leaves
            // the button usable for another attempt.
            if (StatusCode.IsGood(actuatorSetStatus))
            {
                ActuatorModeCheck();
            }
            return (StatusCode.IsGood(actuatorSetStatus) == true) ? true : false;
        }

        /// <summary>
        /// Gets the select enum item.
        /// </summary>
        /// <param name="itemName">The itemname.</param> 
        /// <returns>EnumItem</returns>
        private EnumItem GetEnumItem(string itemName)
        {
            if (null == this._WidgetController)
            {
                return null;
            }
            IControl actuatorControl = this._WidgetController.GetControl(itemName);
            // Returns null unless the control is a VAActuatorModeSelectControl with an EnumItem
            // selected.
            if (null == actuatorControl || !(actuatorControl is VAActuatorModeSelectControl))
            {
                return null;
            }
            VAActuatorModeSelectControl actuatorModeControl = actuatorControl as VAActuatorModeSelectControl;
            if (null == actuatorModeControl || null == actuatorModeControl.SelectedItem)
            {
                return null;
            }
            EnumItem enumItem = actuatorModeControl.SelectedItem as EnumItem;

            if (null == enumItem)
            {
                return null;
            }
            return enumItem;
        }

        /// <summary>
        /// Disables the Apply button.
        /// </summary>
        private void ActuatorModeCheck()
        {
            // The Apply button is looked up by the control name Apply. If it is missing or is not
            // a VAButtonControl, nothing changes.
            IControl applyBtn = _WidgetController.GetControl("Apply");

            if (null != applyBtn && applyBtn is VAButtonControl)
            {
                VAButtonControl applyButton = applyBtn as VAButtonControl;
                if (null != applyButton)
                {
                    applyButton.Enabled = false;
                }
            }
        }       
    }
}
