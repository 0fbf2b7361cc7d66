/*
 * Toggles the valve's interlock-open command and keeps the write button's label in step with it.
 * The button label is the only state used: "OpenOn" means switch on and "OpenOff" means switch
 * off. Each branch chooses how to write from the protocol, device model and firmware. It then
 * flips the label only on a Good status and shows a success or failure message naming the
 * direction attempted. The return value is true only for a Good final status.
 */
using DPI.Common;
using DPI.Data;
using DPI.DeviceUI;
using DPI.UI;
using System;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Interlock Open Operation class
    /// </summary>
    public class InterlockOpenOperation : OperationBase
    {
        #region - Constructor -

        public InterlockOpenOperation(IWidgetController deviceDataConfiguration) : base(deviceDataConfiguration)
        { }

        #endregion - Constructor -

        #region - Execute -

        /// <summary>
        /// Execute the Interlock Open On off Operation
        /// </summary>
        /// <returns>Operation status</returns>
        public bool Execute()
        {
            StatusCode result = StatusCode.Bad;
            string onOff = string.Empty;
            string messageText = string.Empty;
            MessageIcon messageIcon = MessageIcon.InformationIcon;

            // The result of GetControl is cast with as and used without a null check, so the
            // VA_InterlockOpenCommand control must exist and be a VAWriteButtonControl.
            var deviceMode = (_WidgetController.GetControl("VA_InterlockOpenCommand") as VAWriteButtonControl);
            if (deviceMode.btnWrite.Content.Equals(this.Device.ResourceProvider.GetString("res_OpenOn")))
            {
                if (Device.Identity.ProtocolType == "HART")
                {
                    // Only HART ICON3000 or XTE3000 devices running either new firmware version
                    // use a read-modify-write of the actuator command register. Every other device
                    // writes the interlock item directly.
                    if ((Device.Identity.DeviceModel == ValveControlConstant.DEVICEMODELICON3000 ||
                        Device.Identity.DeviceModel == ValveControlConstant.DEVICEMODELXTE3000) 
                        && (Device.Identity[ValveControlConstant.SOFTWAREVERSIONID].Equals(Convert.ToString((int)ValveControlUtilities.SoftwareVersionIds.NewProductVariable)) || Device.Identity[ValveControlConstant.SOFTWAREVERSIONID].Equals(Convert.ToString((int)ValveControlUtilities.SoftwareVersionIds.NewProductPositionVariable))))
                    {
                        ItemValueResult itemValueResult;
                        DiagnosticInfo diagnosticInfo;
                        // The current register value is read first so that setting one bit leaves
                        // all the other command bits unchanged.
                        result = Device.Read(new OperationContext(), new Item(ValveControlConstant.VA_ACTUATOR_COMMAND), out itemValueResult, out diagnosticInfo);

                        ushort valueOfVAACTUATORCOMMAND;
                        // If the read fails or its value does not parse as ushort, nothing is
                        // written and the result is treated as Bad.
                        if (StatusCode.IsGood(result) && itemValueResult != null && ushort.TryParse(Convert.ToString(itemValueResult.Value), out valueOfVAACTUATORCOMMAND))
                        {
                            // This ORs in bit 7 (0x80). For example, a read of 5 (0x0005) is
                            // written back as 133 (0x0085).
                            valueOfVAACTUATORCOMMAND = (ushort)(valueOfVAACTUATORCOMMAND | (1 << 7));
                            result = Device.Write(ValveControlConstant.VA_ACTUATOR_COMMAND, valueOfVAACTUATORCOMMAND);
                        }
                        else
                            result = StatusCode.Bad;
                    }
                    else
                    {
                        // Non-matching HART devices and all other protocols write 32 to switch on
                        // and 0 to switch off.
                        result = Device.Write("VA_InterlockOpenCommand", 32);
                    }
                }
                else
                    result = Device.Write("VA_InterlockOpenCommand", 32);

                // The label flips only on success, so after a failed write the next click retries
                // the same direction.
                if (result == StatusCode.Good.Code)
                    deviceMode.btnWrite.Content = this.Device.ResourceProvider.GetString("res_OpenOff");

                onOff = this.Device.ResourceProvider.GetString("res_OpenOn");
            }
            else if (deviceMode.btnWrite.Content.Equals(this.Device.ResourceProvider.GetString("res_OpenOff")))
            {
                if (Device.Identity.ProtocolType == "HART")
                {
                    if ((Device.Identity.DeviceModel == ValveControlConstant.DEVICEMODELICON3000 ||
                        Device.Identity.DeviceModel == ValveControlConstant.DEVICEMODELXTE3000) 
                        && (Device.Identity[ValveControlConstant.SOFTWAREVERSIONID].Equals(Convert.ToString((int)ValveControlUtilities.SoftwareVersionIds.NewProductVariable)) || Device.Identity[ValveControlConstant.SOFTWAREVERSIONID].Equals(Convert.ToString((int)ValveControlUtilities.SoftwareVersionIds.NewProductPositionVariable))))
                    {
                        ItemValueResult itemValueResult;
                        DiagnosticInfo diagnosticInfo;
                        result = Device.Read(new OperationContext(),new Item(ValveControlConstant.VA_ACTUATOR_COMMAND), out itemValueResult, out diagnosticInfo);

                        ushort valueOfVAACTUATORCOMMAND;
                        if (StatusCode.IsGood(result) && itemValueResult != null && ushort.TryParse(Convert.ToString(itemValueResult.Value), out valueOfVAACTUATORCOMMAND))
                        {
                            // This clears bit 7 and keeps the rest. For example, 133 (0x0085)
                            // becomes 5 (0x0005), and a value with bit 7 already clear is written
                            // back unchanged.
                            valueOfVAACTUATORCOMMAND = (ushort)(valueOfVAACTUATORCOMMAND & ~(1 << 7));
                            result = Device.Write(ValveControlConstant.VA_ACTUATOR_COMMAND, valueOfVAACTUATORCOMMAND);
                        }
                        else
                            result = StatusCode.Bad;
                    }
                    else
                    {
                        result = Device.Write("VA_InterlockOpenCommand", 0);
                    }
                }
                else
                    result = Device.Write("VA_InterlockOpenCommand", 0);
                if (result == StatusCode.Good.Code)
                    deviceMode.btnWrite.Content = this.Device.ResourceProvider.GetString("res_OpenOn");

                onOff = this.Device.ResourceProvider.GetString("res_OpenOff");
            }

            // If the label matched neither text, nothing was written: result is still Bad and
            // onOff is empty, so the failure message is shown with a blank direction.
            if (result == StatusCode.Good.Code)
            {
                messageText = string.Format(Device.ResourceProvider.GetString("res_InterlockSuccessful"), onOff);
                VAMessageBox.Show(Device.ResourceProvider, messageText, "res_ApplicationTitle", messageIcon, true);
            }
            else
            {
                messageIcon = MessageIcon.ErrorIcon;
                messageText = string.Format(Device.ResourceProvider.GetString("res_InterlockNotSuccessful"), onOff);
                VAMessageBox.Show(Device.ResourceProvider, messageText, "res_ApplicationTitle", messageIcon, true);
            }

            return (StatusCode.IsGood(result) ? true : false);
        }

        #endregion - Execute -


    }
}
