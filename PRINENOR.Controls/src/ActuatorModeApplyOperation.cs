/*
 * Reads the actuator mode selected in one of the widget's select controls and writes it to the
 * device. Execute chooses which control to read from the connection type and device model. If the
 * selected item has an alert message, the user must confirm. One of three write methods then sends
 * the value, chosen by connection type, protocol and model. Each write method disables the Apply
 * button after a good status and reports success as its return value.
 */
using System;

using DPI;
using DPI.Client;
using DPI.Common;
using DPI.DeviceUI;
using DPI.UI;

using VA.Database;

namespace PRINENOR.Controls
{
    #region ActuatorModeApplyOperation
    /// <summary>
    /// This class represents action to be performed when Actuator Mode Apply button is clicked 
    /// </summary>
    public class ActuatorModeApplyOperation : OperationBase
    {
        #region Constructors
        /// <summary>
        /// Constructor to initialize the WidgetControl instance.
        /// </summary>
        /// <param name="deviceDataConfiguration"></param>
        public ActuatorModeApplyOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {

        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Invoked on execute.
        /// Writes the selected actuator mode to the device.
        /// </summary>
        public bool Execute()
        {            
            bool isApplied = false;

            // Without a controller or device, nothing is read or written and false is returned.
            if (_WidgetController == null || Device == null)
            {
                return isApplied;
            }

            EnumItem enumItem = new EnumItem();
            // The control is chosen here by connection type. The write route below tests
            // ProtocolType instead, so the two choices are made separately.
            if (Device.Identity.ConnectionType == "dpi.modbus.serial.rtuSlave")
            {
                enumItem = GetEnumItem("VA_RDMSlaveActuatorMode");
            }
            else
            {
                if ((Device.Identity.DeviceModel == "EHO") && ((Device.Identity.ConnectionType == "dpi.emerson.ff") || (Device.Identity.ConnectionType == "dpi.ni.ff") || (Device.Identity.ConnectionType == "dpi.SnapOn.Fieldbus")))
                {
                    enumItem = GetEnumItem("VA_NewActuatorModeFF");
                }
                else
                {
                    enumItem = GetEnumItem("VA_NewActuatorMode");
                }
            }

            
            // GetEnumItem returns null when the control is missing, is of another type or has no
            // selection, so nothing is written and false is returned.
            if (enumItem != null && enumItem.EnumItemDefinition != null)
            {
                // Starts at Yes, so an item with no alert message is written without a prompt.
                System.Windows.MessageBoxResult messageResult = System.Windows.MessageBoxResult.Yes;

                if (!string.IsNullOrEmpty(enumItem.EnumItemDefinition.AlertMessage))
                {
                    messageResult = VAMessageBox.Show_YesNoHelp(Device.ResourceProvider, enumItem.EnumItemDefinition.AlertMessage, "res_ApplicationTitle", MessageIcon.StopIcon, true);
                }

                // Any answer other than Yes, including Help, skips the write and leaves false.
                if (messageResult == System.Windows.MessageBoxResult.Yes)
                {
                    if (Device.Identity.ConnectionType == "dpi.modbus.serial.rtuSlave")
                    {
                        isApplied = WriteActuatorModeOfRtuSlave(enumItem);
                    }
                    else if ((Device.Identity.ProtocolType == "Fieldbus") && (Device.Identity.DeviceModel == "EHO"))
                    {
                        isApplied = WriteFFActuatorModeOfMaster(enumItem);
                    }
                    else
                    {
                        isApplied = WriteActuatorModeOfMaster(enumItem);
                    }
                }
            }
            return isApplied;
        }
        #endregion

        #region Private Methods

        private Boolean WriteActuatorModeOfRtuSlave(EnumItem enumItem)
        {
            StatusCode status = StatusCode.Bad;
            // Writes true to a point named after the item. For example, an item named Local writes
            // to VA_Local, instead of sending the item's value.
            status = Device.Write(string.Format("VA_{0}", enumItem.Name), true);
            if (StatusCode.IsGood(status))
            {
                ActuatorModeCheck();
            }
            return StatusCode.IsGood(status) ? true : false;
        }
        private Boolean WriteFFActuatorModeOfMaster(EnumItem enumItem)
        {
            StatusCode status = StatusCode.Bad;
            // Sends the item's value itself to the single FF mode point.
            status = Device.Write("VA_NewActuatorModeFF", enumItem.Value);
            if (StatusCode.IsGood(status))
            {
                ActuatorModeCheck();
            }
            return StatusCode.IsGood(status) ? true : false;
        }
        private Boolean WriteActuatorModeOfMaster(EnumItem enumItem)
        {
            StatusCode status = StatusCode.Bad;
            // The item's value must box a bool here, or the unboxing cast throws.
            status = Device.Write("VA_SetupMode", (bool)enumItem.Value);
            if (StatusCode.IsGood(status))
            {
                ActuatorModeCheck();
            }
            return StatusCode.IsGood(status) ? true : false;
            
        }
        /// <summary>
        /// Returns null as soon as any step fails: no controller, no control of the expected type,
        /// no selection, or a selection that is not an EnumItem.
        /// </summary>
        private EnumItem GetEnumItem(String itemName)
        {
            if (_WidgetController == null)
            {
                return null;
            }
            IControl control = _WidgetController.GetControl(itemName);
            if (control == null || !(control is VAActuatorModeSelectControl))
            {
                return null;
            }
            VAActuatorModeSelectControl actuatorModeSelectControl = control as VAActuatorModeSelectControl;
            if (actuatorModeSelectControl == null || actuatorModeSelectControl.SelectedItem == null)
            {
                return null;
            }
            EnumItem enumItem = actuatorModeSelectControl.SelectedItem as EnumItem;
            if (enumItem == null)
            {
                return null;
            }
            return enumItem;
        }
        private void ActuatorModeCheck()
        {
            // Looks up the control named Apply and disables it only if it is a VAButtonControl.
            // Otherwise nothing changes.
            IControl control = _WidgetController.GetControl("Apply");
            if (control != null && control is VAButtonControl)
            {
                VAButtonControl buttonControl = control as VAButtonControl;
                if (buttonControl != null)
                {
                    buttonControl.Enabled = false;
                }
            }
        }
        #endregion
    }
    #endregion
}
