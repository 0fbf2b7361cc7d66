/*
 * Toggles positioner mode through VA_PositionerOnOff, after first checking the actuator mode.
 * ActuatorModeMessageForPositioner reads the mode from the DeviceUI, shows a message and vetoes
 * the operation for stop, error and local modes. A missing mode blocks it without any message.
 * When the mode allows it, the write button's label picks the direction, the numeric value depends
 * on the protocol, and the label and message follow the write status.
 */
using DPI.Common;
using DPI.DeviceUI;
using DPI.UI;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Mode Operation class for RTS modbus
    /// </summary>
    public class PositionerModeOperationForRTSModbus : OperationBase
    {
        #region - Constructor -

        public PositionerModeOperationForRTSModbus(IWidgetController deviceDataConfiguration) : base(deviceDataConfiguration)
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

            // When the mode check fails, the button is neither read nor changed, and Execute
            // returns false.
            if (ActuatorModeMessageForPositioner())
            {
                var deviceMode = (_WidgetController.GetControl("VA_PositionerOnOff") as VAWriteButtonControl);
                if (deviceMode.btnWrite.Content.Equals(this.Device.ResourceProvider.GetString("res_ClickToON")))
                {
                    // The values are reversed between protocols. On HART, 64 turns the mode on and
                    // 0 turns it off; on other protocols, 0 turns it on and 64 turns it off.
                    if (Device.Identity.ProtocolType == "HART")
                        result = Device.Write("VA_PositionerOnOff", 64);
                    else
                        result = Device.Write("VA_PositionerOnOff", 0);

                    if (result == StatusCode.Good.Code)
                        deviceMode.btnWrite.Content = this.Device.ResourceProvider.GetString("res_ClickToOFF");

                    onOff = this.Device.ResourceProvider.GetString("res_TurnedON");
                }
                else
                {
                    // Any label other than the ON text takes this off path, so an unexpected label
                    // still causes a write.
                    if (Device.Identity.ProtocolType == "HART")
                        result = Device.Write("VA_PositionerOnOff", 0);
                    else
                        result = Device.Write("VA_PositionerOnOff", 64);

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

                return (StatusCode.IsGood(result) ? true : false);
            }
            return false;
        }

        private bool ActuatorModeMessageForPositioner()
        {
            // The cast with as assumes Device is a DeviceUI. GetRTSACPActuatorMode supplies the
            // mode string compared below.
            string actuatorMode = (Device as DeviceUI).GetRTSACPActuatorMode();
            if (!string.IsNullOrEmpty(actuatorMode))
            {
                if (ValveControlConstant.VA_STOPMODE == actuatorMode)
                    return DisplayAlertMessage("res_ValvePositionerActuatorStopMode");
                else if (ValveControlConstant.VA_ERROR_MODE == actuatorMode)
                    return DisplayAlertMessage("res_ValvePositionerActuatorErrorMode");
                else if (ValveControlConstant.VA_LOCALMODE == actuatorMode)
                    return DisplayAlertMessage("res_ValvePositionerActuatorLocalMode");

                return true;
            }
            
            // An empty or null mode blocks the operation without showing a message, unlike the
            // named modes.
            return false;            
        }

        /// <summary>
        /// Always returns false, so the mode checks can show a message and veto the operation in
        /// one return statement.
        /// </summary>
        private bool DisplayAlertMessage(string messageText)
        {
            VAMessageBox.Show(this.Device.ResourceProvider, messageText, "res_ApplicationTitle", MessageIcon.InformationIcon, true);
            return false;
        }

        #endregion - Execute -


    }
}
