/*
 * Sends the go-to-next-port command, but only when the actuator's current mode permits it. Execute
 * reads the mode from the DeviceUI and passes it to ValveControlActuatorMessage, which either
 * approves it or shows an explanatory message and vetoes it. The write happens only on approval.
 */
using DPI.Common;
using DPI.DeviceUI;
using DPI.UI;
using System;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Go To Next Port Operation class
    /// </summary>
    public class GoToNextPortOperation : OperationBase
    {
        #region - Constructor -

        public GoToNextPortOperation(IWidgetController deviceDataConfiguration) : base(deviceDataConfiguration)
        { }

        #endregion - Constructor -

        #region - Execute -

        /// <summary>
        /// Execute the Go To Next Port Operation.
        /// </summary>
        /// <returns>Operation status</returns>
        public bool Execute()
        {
            // Device is dereferenced below, so both references are checked first; this is the only
            // path that returns false.
            if (_WidgetController == null || Device == null)
                return false;                         

            // The cast with as assumes Device is a DeviceUI. A null or empty mode skips the write
            // silently, with no message.
            string actuatorMode = (Device as DeviceUI).GetActutorMode();
            if (!string.IsNullOrEmpty(actuatorMode) && ValveControlActuatorMessage(actuatorMode))
                Device.Write(ControlDefinition.Name, true);

            // Returns true whenever the controller and device exist, whether or not the mode
            // allowed the write; the write's status is not checked.
            return true;
        }

        private bool ValveControlActuatorMessage(string currActuatorMode)
        {
            // Over a Modbus RTU slave connection, only local mode permits the write. On other
            // connection types, stop, setup and local modes each block it, and local mode shows
            // the remote-mode message.
            if (Device.Identity[ValveControlConstant.CONNECTIONTYPE].Equals("dpi.modbus.serial.rtuSlave"))
            {
                if (currActuatorMode != ValveControlConstant.VA_LOCALMODE)
                    return DisplayAlertMessage("res_ValveActuatorLocalMode");
                else
                    return true;
            }
            else
            {
                if (currActuatorMode == ValveControlConstant.VA_STOPMODE)
                    return DisplayAlertMessage("res_ValveActuatorStopMode");
                else if (currActuatorMode == ValveControlConstant.VA_SETUPMODE)
                    return DisplayAlertMessage("res_ValveActuatorSetupMode");
                else if (currActuatorMode == ValveControlConstant.VA_LOCALMODE)
                    return DisplayAlertMessage("res_ValveActuatorRemote");
            }

            return true;
        }

        /// <summary>
        /// Always returns false, so a caller can show the message and veto the operation in a
        /// single return statement.
        /// </summary>
        private bool DisplayAlertMessage(string messageText)
        {
            VAMessageBox.Show(this.Device.ResourceProvider, messageText, "res_ApplicationTitle", MessageIcon.InformationIcon, true);
            return false;
        }
        
        #endregion - Execute -


    }
}
