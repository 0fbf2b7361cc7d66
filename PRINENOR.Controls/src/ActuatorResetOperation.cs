/*
 * Resets the device's actuator after checking the user level stored with the connection, then
 * reports the outcome in a message box. The level is read from the data source's connection
 * properties and must parse as an integer above the Supervisor level. Only then is the write
 * issued. Every other path shows the same low-user-level message and returns false.
 */
using DPI.UI;
using DPI.Core;
using DPI.DeviceUI;
using DPI.Common;
using DPI.Network;
using DPI.Authentication;
using DPI.Controls;

namespace PRINENOR.Controls
{
    public class ActuatorResetOperation : OperationBase
    {
        #region Constructor

        public ActuatorResetOperation(IWidgetController deviceDataConfiguration)
        : base(deviceDataConfiguration)
        {
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Returns true only when the VA_ActuatorReset write reports a good status. When any check
        /// fails, commandResult keeps its initial Bad value and the result is false.
        /// </summary>
        public bool Execute()
        {
            StatusCode commandResult = StatusCode.Bad;
            if (Device != null && Device.DataSource != null)
            {
                string userLevelString = string.Empty;
                // XTERS232_USERID is tried first, and USER_LEVEL only when that key is absent. A
                // present but unparsable XTERS232_USERID therefore fails the check even if
                // USER_LEVEL holds a valid number.
                if (Device.DataSource.ConnectionProperties.TryGetValue("XTERS232_USERID", out userLevelString) || (Device.DataSource.ConnectionProperties.TryGetValue("USER_LEVEL", out userLevelString)))
                {
                    int userlevel = 0;
                    // The comparison is strict, so a level equal to Supervisor is refused.
                    if (int.TryParse(userLevelString, out userlevel) && userlevel > (int)User.UserLevel.Supervisor)
                    {
                        // RS232, the Bluetooth serial connection and Modbus get true as the
                        // written value; every other protocol gets false.
                        if (Device.Identity.ProtocolType.Equals("RS232") || Device.Identity.ConnectionType.Equals("dpi.xters232.serial.bluetooth") || Device.Identity.ProtocolType.Equals("Modbus"))
                        {
                            commandResult = Device.Write("VA_ActuatorReset", true);
                        }
                        else
                        {
                            commandResult = Device.Write("VA_ActuatorReset", false);
                        }
                        if (StatusCode.IsGood(commandResult))
                        {
                            VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_ActuatorResetSuccessMsg"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                        }
                        else
                        {
                            VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_ActuatorResetFailureMsg"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                        }
                    }
                    else
                    {
                        VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, Device.ResourceProvider.GetString("res_UserLevelLowMsgForActuatorReset"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    }
                }
                else
                {
                    VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, Device.ResourceProvider.GetString("res_UserLevelLowMsgForActuatorReset"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                }
            }
            else
            {
                // With no device or data source, Device.ResourceProvider can't be used, so the
                // application-wide provider supplies the text.
                VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, AppLocalizationConverter.AppResourceProvider.GetString("res_UserLevelLowMsgForActuatorReset"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
            }
            return StatusCode.IsGood(commandResult) ? true : false;
        }
        #endregion Public methods

    }
}
