/*
 * Switches positioner mode for XTE RS-232 and HART devices. It first checks the user level stored
 * in the connection properties. HART ICON3000 or XTE3000 devices on either new firmware version
 * take their own path. That path is refused while loop-current mode is active; otherwise it can
 * only turn the mode off, by clearing bits in the actuator command register. Other devices go
 * through the actuator-mode check and then toggle VA_EnablePositionerMode as a boolean, driven by
 * the write button's label. Each path ends with a success or failure message, and the result is
 * true only for a Good status.
 */
using DPI.Common;
using DPI.Controls;
using DPI.Data;
using DPI.DeviceUI;
using DPI.UI;
using System;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Mode Operation class
    /// </summary>
    public class XTERS232PositionerModeOperation : OperationBase
    {
        #region - Constructor -

        public XTERS232PositionerModeOperation(IWidgetController deviceDataConfiguration) : base(deviceDataConfiguration)
        { }

        #endregion - Constructor -

        #region - Execute -

        /// <summary>
        /// Execute the Positioner Mode On off Operation
        /// </summary>
        /// <returns>Operation status</returns>
        public bool Execute()
        {
            StatusCode result = StatusCode.Bad;
            string onOff = string.Empty;
            string messageText = string.Empty;
            MessageIcon messageIcon = MessageIcon.InformationIcon;
            // Stays 0 when the user-ID property is missing or does not parse. In that case the
            // check below is skipped and the operation continues.
            int userLevel = 0;
            if (Device != null && Device.Identity != null)
            {
                // A parsed user level below 1 stops the operation with an error message, before
                // anything is read from or written to the device.
                if (Device.DataSource.ConnectionProperties.ContainsKey(ValveControlConstant.XTERS232_USERID) && Int32.TryParse(Device.DataSource.ConnectionProperties[ValveControlConstant.XTERS232_USERID], out userLevel) && userLevel < 1)
                {
                    VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, Device.ResourceProvider.GetString("res_UserLevelLowMsgForPositionerMode"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    return false;
                }
                if (Device.Identity.ProtocolType == "HART")
                {
                    // This check compares DeviceName, not DeviceModel, with the model constants.
                    if ((Device.Identity.DeviceName == ValveControlConstant.DEVICEMODELICON3000 ||
                        Device.Identity.DeviceName == ValveControlConstant.DEVICEMODELXTE3000) 
                        && (Device.Identity[ValveControlConstant.SOFTWAREVERSIONID].Equals(Convert.ToString((int)ValveControlUtilities.SoftwareVersionIds.NewProductVariable)) || Device.Identity[ValveControlConstant.SOFTWAREVERSIONID].Equals(Convert.ToString((int)ValveControlUtilities.SoftwareVersionIds.NewProductPositionVariable))))
                    {

                        ItemValueResult itemValueResult;
                        DiagnosticInfo diagnosticInfo;
                        result = Device.Read(new OperationContext(), new Item(ValveControlConstant.VA_LOOP_CURRENT_MODE), out itemValueResult, out diagnosticInfo);


                        // Any loop-current mode value above 0 blocks the operation, with a message
                        // and a false return. A failed read or an unparsable value falls through
                        // to the next step.
                        if (StatusCode.IsGood(result) && itemValueResult != null && int.TryParse(Convert.ToString(itemValueResult.Value), out int valueOfVALOOPCURRENTMODE) && valueOfVALOOPCURRENTMODE > 0)
                        {
                            return DisplayAlertMessage("res_LoopCurrentModeEnabled");
                        }


                        // result is overwritten here, so only this read's status and the later
                        // write decide the outcome.
                        result = Device.Read(new OperationContext(), new Item(ValveControlConstant.VA_ACTUATOR_COMMAND), out itemValueResult, out diagnosticInfo);

                        ushort valueOfVAACTUATORCOMMAND;

                        if (StatusCode.IsGood(result) && itemValueResult != null && ushort.TryParse(Convert.ToString(itemValueResult.Value), out valueOfVAACTUATORCOMMAND))
                        {
                            var deviceModeforpositioner = (_WidgetController.GetControl("VA_EnablePositionerMode") as VAWriteButtonControl);
                            // Only the OFF direction is handled on this path. With any other label
                            // nothing is written, result keeps the read's Good status, and the
                            // success message is shown with an empty direction.
                            if (deviceModeforpositioner.btnWrite.Content.Equals(this.Device.ResourceProvider.GetString("res_ClickToOFF")))
                            {
                                // Clears bits 0–2 and then bit 4, keeping the rest. For example,
                                // 0x1F becomes 0x18 after the first step and 0x08 after the
                                // second.
                                valueOfVAACTUATORCOMMAND = (ushort)(valueOfVAACTUATORCOMMAND & ~0x07);
                                valueOfVAACTUATORCOMMAND = (ushort)(valueOfVAACTUATORCOMMAND & ~(1 << 4));
                                result = Device.Write(ValveControlConstant.VA_ACTUATOR_COMMAND, valueOfVAACTUATORCOMMAND);
                                onOff = this.Device.ResourceProvider.GetString("res_TurnedOFF");
                            }
                        }
                        else
                            result = StatusCode.Bad;

                        if (result == StatusCode.Good.Code)
                        {
                            messageText = string.Format(Device.ResourceProvider.GetString("res_EnablePositionerModeSuccessful"), onOff);
                            VAMessageBox.Show(Device.ResourceProvider, messageText, "res_ApplicationTitle", messageIcon, true);
                        }
                        else
                        {
                            messageIcon = MessageIcon.ErrorIcon;
                            messageText = string.Format(Device.ResourceProvider.GetString("res_EnablePositionerModeNotSuccessful"), onOff);
                            VAMessageBox.Show(Device.ResourceProvider, messageText, "res_ApplicationTitle", messageIcon, true);
                        }

                        return (StatusCode.IsGood(result) ? true : false);
                    }
                }

                // Devices not on the register path reach the actuator-mode check, including HART
                // devices whose model or firmware does not match. If the check refuses, result
                // stays Bad and Execute returns false without another message.
                if (ValveControlActuatorMessageForXTERS232())
                {
                    var deviceMode = (_WidgetController.GetControl("VA_EnablePositionerMode") as VAWriteButtonControl);
                    // As in the other positioner operations, the button label decides the
                    // direction, and it flips only after a Good write.
                    if (deviceMode.btnWrite.Content.Equals(this.Device.ResourceProvider.GetString("res_ClickToON")))
                    {
                        result = Device.Write("VA_EnablePositionerMode", true);
                        if (result == StatusCode.Good.Code)
                            deviceMode.btnWrite.Content = this.Device.ResourceProvider.GetString("res_ClickToOFF");

                        onOff = this.Device.ResourceProvider.GetString("res_TurnedON");
                    }
                    else if (deviceMode.btnWrite.Content.Equals(this.Device.ResourceProvider.GetString("res_ClickToOFF")))
                    {
                        result = Device.Write("VA_EnablePositionerMode", false);
                        if (result == StatusCode.Good.Code)
                            deviceMode.btnWrite.Content = this.Device.ResourceProvider.GetString("res_ClickToON");

                        onOff = this.Device.ResourceProvider.GetString("res_TurnedOFF");
                    }

                    if (result == StatusCode.Good.Code)
                    {
                        messageText = string.Format(Device.ResourceProvider.GetString("res_EnablePositionerModeSuccessful"), onOff);
                        VAMessageBox.Show(Device.ResourceProvider, messageText, "res_ApplicationTitle", messageIcon, true);
                    }
                    else
                    {
                        messageIcon = MessageIcon.ErrorIcon;
                        messageText = string.Format(Device.ResourceProvider.GetString("res_EnablePositionerModeNotSuccessful"), onOff);
                        VAMessageBox.Show(Device.ResourceProvider, messageText, "res_ApplicationTitle", messageIcon, true);
                    }
                }
            }
            // Also reached when Device or its Identity is null: result is still Bad, no message is
            // shown, and false is returned.
            return (StatusCode.IsGood(result) ? true : false);
        }

        private bool ValveControlActuatorMessageForXTERS232()
        {
            // The cast with as assumes Device is a DeviceUI. An empty or null mode passes the
            // check, unlike the RTS variant.
            string actuatorMode = (Device as DeviceUI).GetXTERS232ActuatorMode();
            if (!string.IsNullOrEmpty(actuatorMode))
            {
                // Both local and remote mode veto the write, each with its own message; any other
                // non-empty mode is allowed.
                if ("VA_LocalMode" == actuatorMode)
                    return DisplayAlertMessage("res_WriteOperationXTERS232ActuatorLocalMode");
                else if ("VA_RemoteMode" == actuatorMode)
                    return DisplayAlertMessage("res_WriteOperationXTERS232ActuatorRemoteMode");
            }
            return true;
        }

        /// <summary>
        /// Always returns false, so a check can show a message and veto the operation in one return
        /// statement.
        /// </summary>
        private bool DisplayAlertMessage(string messageText)
        {
            VAMessageBox.Show(this.Device.ResourceProvider, messageText, "res_ApplicationTitle", MessageIcon.InformationIcon, true);
            return false;
        }

        #endregion - Execute -


    }
}
