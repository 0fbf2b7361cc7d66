/*
 * Switches positioner mode on or off by writing a boolean to VA_EnablePositionerMode. The write
 * button's label is the only record of the current state: "ClickToON" writes true and "ClickToOFF"
 * writes false. The label flips only after a Good write. A localized success or failure message
 * then names the direction attempted.
 */
using DPI.Common;
using DPI.DeviceUI;
using DPI.UI;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Mode Operation class
    /// </summary>
    public class PositionerModeOperation : OperationBase
    {
        #region - Constructor -

        public PositionerModeOperation(IWidgetController deviceDataConfiguration) : base(deviceDataConfiguration)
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

            // The result of GetControl is cast with as and used without a null check, so the
            // control must exist and be a VAWriteButtonControl.
            var deviceMode = (_WidgetController.GetControl("VA_EnablePositionerMode") as VAWriteButtonControl);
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

            // A label matching neither text leaves result Bad and onOff empty, which produces the
            // failure message and a false return.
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

            // The return mirrors the message shown: true only for a Good write status.
            return (StatusCode.IsGood(result) ? true : false);
        }

        #endregion - Execute -


    }
}
