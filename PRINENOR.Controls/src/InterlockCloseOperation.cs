/*
 * Toggles the interlock close command, using the caption of the VA_InterlockCloseCommand write
 * button as the record of its current state. A res_CloseOn caption asks to turn it on and a
 * res_CloseOff caption asks to turn it off. Execute writes the request to the device and flips the
 * caption only when the write status is good. It then shows a success or failure message naming
 * the requested action and returns whether the status was good. The caption must hold exactly one
 * of the two localized strings before Execute is called, or no write is attempted.
 */
using DPI.Common;
using DPI.Data;
using DPI.DeviceUI;
using DPI.UI;
using System;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Interlock Close Operation class
    /// </summary>
    public class InterlockCloseOperation : OperationBase
    {
        #region - Constructor -

        /// <summary>
        /// Passes the controller straight to OperationBase; this class keeps no state of its own.
        /// </summary>
        public InterlockCloseOperation(IWidgetController deviceDataConfiguration) : base(deviceDataConfiguration)
        { }

        #endregion - Constructor -

        #region - Execute -

        /// <summary>
        /// Execute the Interlock Close on off Operation
        /// </summary>
        /// <returns>Operation status</returns>
        public bool Execute()
        {
            // onOff stays empty when neither caption matches, so the failure message is then
            // formatted with an empty word.
            StatusCode result = StatusCode.Bad;
            string onOff = string.Empty;
            string messageText = string.Empty;
            MessageIcon messageIcon = MessageIcon.InformationIcon;

            // The button caption is compared against freshly looked-up resource strings, so the
            // on/off choice depends on the current localization.
            var deviceMode = (_WidgetController.GetControl("VA_InterlockCloseCommand") as VAWriteButtonControl);
            if (deviceMode.btnWrite.Content.Equals(this.Device.ResourceProvider.GetString("res_CloseOn")))
            {
                if (Device.Identity.ProtocolType == "HART")
                {
                    // ICON3000 and XTE3000 HART units with a new-product software id set bit 6 of
                    // the actuator command word through a read-modify-write, so the other bits are
                    // kept. Other devices write 64 to the interlock close command instead.
                    if ((Device.Identity.DeviceModel == ValveControlConstant.DEVICEMODELICON3000 ||
                        Device.Identity.DeviceModel == ValveControlConstant.DEVICEMODELXTE3000)
                        && (Device.Identity[ValveControlConstant.SOFTWAREVERSIONID].Equals(Convert.ToString((int)ValveControlUtilities.SoftwareVersionIds.NewProductVariable)) || Device.Identity[ValveControlConstant.SOFTWAREVERSIONID].Equals(Convert.ToString((int)ValveControlUtilities.SoftwareVersionIds.NewProductPositionVariable))))
                    {
                        ItemValueResult itemValueResult;
                        DiagnosticInfo diagnosticInfo;
                        // The read uses a new OperationContext, and diagnosticInfo is not looked
                        // at afterwards.
                        result = Device.Read(new OperationContext(), new Item(ValveControlConstant.VA_ACTUATOR_COMMAND), out itemValueResult, out diagnosticInfo);

                        ushort valueOfVAACTUATORCOMMAND;
                        // If the read fails or its value does not parse as ushort, nothing is
                        // written and the operation is reported as failed.
                        if (StatusCode.IsGood(result) && itemValueResult != null && ushort.TryParse(Convert.ToString(itemValueResult.Value), out valueOfVAACTUATORCOMMAND))
                        {
                            // Sets bit 6 (0x40). For example, 0x0005 becomes 0x0045.
                            valueOfVAACTUATORCOMMAND = (ushort)(valueOfVAACTUATORCOMMAND | (1 << 6));
                            result = Device.Write(ValveControlConstant.VA_ACTUATOR_COMMAND, valueOfVAACTUATORCOMMAND);
                        }
                        else
                            result = StatusCode.Bad;
                    }
                    else
                    {
                        result = Device.Write("VA_InterlockCloseCommand", 64);
                    }
                }
                else
                    result = Device.Write("VA_InterlockCloseCommand", 64);

                // The caption flips to res_CloseOff only after a good write, so a failed write
                // leaves res_CloseOn and the next click sends on again.
                if (result == StatusCode.Good.Code)
                    deviceMode.btnWrite.Content = this.Device.ResourceProvider.GetString("res_CloseOff");

                // onOff is set from the clicked caption whatever the result, so the message names
                // the requested action even after a failure.
                onOff = this.Device.ResourceProvider.GetString("res_CloseOn");
            }
            else if (deviceMode.btnWrite.Content.Equals(this.Device.ResourceProvider.GetString("res_CloseOff")))
            {
                if (Device.Identity.ProtocolType == "HART")
                {
                    if ((Device.Identity.DeviceModel == ValveControlConstant.DEVICEMODELICON3000 ||
                        Device.Identity.DeviceModel == ValveControlConstant.DEVICEMODELXTE3000) && 
                        (Device.Identity[ValveControlConstant.SOFTWAREVERSIONID].Equals(Convert.ToString((int)ValveControlUtilities.SoftwareVersionIds.NewProductVariable)) || Device.Identity[ValveControlConstant.SOFTWAREVERSIONID].Equals(Convert.ToString((int)ValveControlUtilities.SoftwareVersionIds.NewProductPositionVariable))))
                    {
                        ItemValueResult itemValueResult;
                        DiagnosticInfo diagnosticInfo;
                        // Reads the whole command word again, so bits changed by the device since
                        // the last write are kept when bit 6 is cleared.
                        result = Device.Read(new OperationContext(),new Item(ValveControlConstant.VA_ACTUATOR_COMMAND), out itemValueResult, out diagnosticInfo);

                        ushort valueOfVAACTUATORCOMMAND;
                        if (StatusCode.IsGood(result) && itemValueResult != null && ushort.TryParse(Convert.ToString(itemValueResult.Value), out valueOfVAACTUATORCOMMAND))
                        {
                            // Clears bit 6 only. For example, 0x0045 becomes 0x0005.
                            valueOfVAACTUATORCOMMAND = (ushort)(valueOfVAACTUATORCOMMAND & ~(1 << 6));
                            result = Device.Write(ValveControlConstant.VA_ACTUATOR_COMMAND, valueOfVAACTUATORCOMMAND);
                        }
                        else
                            result = StatusCode.Bad;
                    }
                    else
                    {
                        // The off fallback writes 0 to the whole interlock close command item,
                        // unlike the HART path, which clears only bit 6.
                        result = Device.Write("VA_InterlockCloseCommand", 0);
                    }
                }
                else
                    result = Device.Write("VA_InterlockCloseCommand", 0);

                // On a failed write the caption stays res_CloseOff, so a retry asks for off again.
                if (result == StatusCode.Good.Code)
                    deviceMode.btnWrite.Content = this.Device.ResourceProvider.GetString("res_CloseOn");

                onOff = this.Device.ResourceProvider.GetString("res_CloseOff");
            }

            // A caption matching neither res_CloseOn nor res_CloseOff leaves result Bad, and only
            // the failure message is shown.
            if (result == StatusCode.Good.Code)
            {
                // The resource text is used as a format string with onOff as its single argument.
                messageText = string.Format(Device.ResourceProvider.GetString("res_InterlockSuccessful"), onOff);
                VAMessageBox.Show(Device.ResourceProvider, messageText, "res_ApplicationTitle", messageIcon, true);
            }
            else
            {
                // Only the failure path switches to the error icon; success keeps the information
                // icon set at the start.
                messageIcon = MessageIcon.ErrorIcon;
                messageText = string.Format(Device.ResourceProvider.GetString("res_InterlockNotSuccessful"), onOff);
                VAMessageBox.Show(Device.ResourceProvider, messageText, "res_ApplicationTitle", messageIcon, true);
            }

            // The message has already been shown on both paths, so the return value only reports
            // the status to the caller.
            return (StatusCode.IsGood(result) ? true : false);
        }

        #endregion - Execute -


    }
}
