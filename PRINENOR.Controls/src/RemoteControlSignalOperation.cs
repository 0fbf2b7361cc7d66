/*
 * Writes the remote control signal item, asking the user to confirm first in some control modes.
 * Execute asks the device for its control mode. In modes 0, 1 and 2, a non-empty alert message
 * from the control definition is shown as a Yes/No/Help box, and a refusal blocks the write. In
 * all other modes the item is written without asking.
 */
namespace PRINENOR.Controls
{
    using System;
    using DPI.Common;

    public class RemoteControlSignalOperation : DPI.DeviceUI.OperationBase, DPI.Common.IOperation, IDisposable
    {
        #region Constructor

        /// <summary>
        /// RemoteControlSignalOperation
        /// </summary>
        /// <param name="deviceDataConfiguration"></param>
        public RemoteControlSignalOperation(DPI.UI.IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {

        }
        #endregion

        #region IOperation
        public bool Execute()
        {
            if(null == base._WidgetController)
            {
                return false;
            }

            bool retVal = true;
            //get the respective data item;
            DPI.Data.DataItem targetDataItem = base._WidgetController.GetItem("VA_RemoteControlSignal");
            int controlMode = (base.Device as DeviceUI).GetControlMode();
            // A mode of -1 or a missing item skips the write but still returns true.
            if(controlMode == -1 || targetDataItem == null)
                return retVal;
            StatusCode status = StatusCode.Good;
            //Check for Enabling state of Master Station
            if(controlMode == 0 || controlMode == 1 || controlMode == 2)
            {
                status = ConfirmValueToWrite();
            }
            // A declined confirmation leaves the status Bad, so no write happens and Execute
            // returns false.
            if(DPI.Common.StatusCode.IsGood(status))
                status = base._WidgetController.WriteItem(targetDataItem);

            return retVal = StatusCode.IsGood(status) ? true : false;
        }

        /// <summary>
        /// Without an alert message there is nothing to confirm, and the write goes ahead.
        /// </summary>
        private StatusCode ConfirmValueToWrite()
        {
            if(!string.IsNullOrEmpty(base.ControlDefinition.AlertMessage))
            {
                return this.DisplayAlertMessage(base.ControlDefinition.AlertMessage);
            }

            return StatusCode.Good;
        }

        private StatusCode DisplayAlertMessage(string alertMessage)
        {
            System.Windows.MessageBoxResult returnValue = System.Windows.MessageBoxResult.Yes;

            //display alert message
            returnValue = VAMessageBox.Show_YesNoHelp(base.Device.ResourceProvider, alertMessage, "res_ApplicationTitle", MessageIcon.StopIcon, true);
            // No, Cancel and a box closed without an answer (None) all count as a refusal; any
            // other answer allows the write.
            if(returnValue == System.Windows.MessageBoxResult.No || returnValue == System.Windows.MessageBoxResult.Cancel || returnValue == System.Windows.MessageBoxResult.None)
            {
                return DPI.Common.StatusCode.Bad;
            }

            return DPI.Common.StatusCode.Good;
        }

        #endregion
    }
}
