/*
 * Writes a typed open-limit value to the device, and only for the dpi.xters232.serial.rs232
 * connection type. Execute resolves the event aggregator and UpdateControlEvent from the Unity
 * container. It looks up the control and data item named by ControlDefinition.Name and calls
 * ModifyOpenLimitWriteOperationXTERS232. That method checks the RS232 actuator mode first, then
 * copies the control's text into the data item and writes it. No message box reports the write
 * result; only the mode alerts are shown.
 */
using System;
using DPI.DeviceUI;
using DPI.Common;
using DPI.Configuration;
using DPI.UI;
using DPI.Data;
using System.Windows;
using DPI.Controls;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using PRINENOR.Controls.Events;
 
namespace PRINENOR.Controls
{
    public class ModifyOpenLimitWriteOperation : OperationBase, IOperation
    {
        UpdateControlEvent _UpdateControlEvent;
        IEventAggregator _EventAggregator;
        /// <summary>
        /// Initializes a new instance of the <see cref="ModifyOpenLimitWriteOperation"/> class.
        /// </summary>
        /// <param name="deviceDataConfiguration">The device data configuration.</param>
        public ModifyOpenLimitWriteOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {

        }

        #region IOperation Members

        /// <summary>
        /// Executes this instance.
        /// </summary>
        /// <returns></returns>
        public bool Execute()
        {
            bool Status = false;
            if (this._WidgetController == null || this.Device == null)
                return Status;

            if (((DeviceUI)this.Device).UnityContainer != null)
            {
                _EventAggregator = ((DeviceUI)this.Device).UnityContainer.Resolve<IEventAggregator>();
            }
            if (_EventAggregator != null)
            {
                //Create pubsub events.....
                _UpdateControlEvent = _EventAggregator.GetEvent<UpdateControlEvent>();
            }

            IControl control = this._WidgetController.GetControl(this.ControlDefinition.Name);
            if (control == null && (!(control is VATextRangeControl)))
                return Status;

            DataItem dataItem = this._WidgetController.GetItem(this.ControlDefinition.Name);
            if (dataItem == null)
                return Status;
            // Other connection types return false without writing.
            if (this.Device.Identity.ConnectionType == "dpi.xters232.serial.rs232")
                Status = ModifyOpenLimitWriteOperationXTERS232(dataItem, control);
            return Status;
        }
        /// <summary>
        /// Modifies the open limit write operation XTER S232.
        /// </summary>
        /// <param name="dataItem">The data item.</param>
        /// <param name="control">The control.</param>
        /// <returns></returns>
        private bool ModifyOpenLimitWriteOperationXTERS232(DataItem dataItem, DPI.UI.IControl control)
        {
            bool Status = false;
            if (ValveControlActuatorMessage())
            {
                // Starts Good but is replaced by the write status, which alone decides the return
                // value.
                StatusCode result = StatusCode.Good;
                // The control is cast to VATextRangeCommandControl, and a control of another type
                // throws InvalidCastException. The text is stored in UserValue and written as a
                // string with no parsing here.
                dataItem.UserValue = ((VATextRangeCommandControl)control).txtDatasetValue.Text;
                dataItem.UserValue = ((VATextRangeCommandControl)control).txtDatasetValue.Text;
                result = this.Device.Write(dataItem.Name, dataItem.UserValue);

                if (StatusCode.IsGood(result))
                {
                    // IsHot is cleared only on success, so after a failed write the item keeps its
                    // flag.
                    dataItem.IsHot = false;
                    Status = true;
                }
            }
            return Status;
        }
        /// <summary>
        /// Valves the control actuator message.
        /// </summary>
        /// <returns></returns>
        private bool ValveControlActuatorMessage()
        {
            // Both the local and the remote RS232 modes block the write with an alert and return
            // false. Only an empty mode or any other mode lets it proceed.
            string xteRS232ActuatorMode = ((DeviceUI)this.Device).GetXTERS232ActuatorMode();
            if (!String.IsNullOrEmpty(xteRS232ActuatorMode))
            {
                if (("VA_LocalMode" == xteRS232ActuatorMode))
                {
                    return DisplayAlertMessage("res_WriteOperationXTERS232ActuatorLocalMode");
                }
                else if (("VA_RemoteMode" == xteRS232ActuatorMode))
                {
                    return DisplayAlertMessage("res_WriteOperationXTERS232ActuatorRemoteMode");
                }
            }
            return true;
        }

        #region IOperation Members
        /// <summary>
        /// Display alert message.
        /// </summary>
        /// <param name="messageText"></param>
        private bool DisplayAlertMessage(string messageText)
        {
            // Always returns false, so the mode check can return its result to block the write.
            VAMessageBox.Show(this.Device.ResourceProvider, messageText, "res_ApplicationTitle", MessageIcon.InformationIcon, true);
            return false;
        }
        #endregion
        #endregion
     
        #region Dispose
        protected override void Dispose(bool isDisposable)
        {
            // Drops the aggregator and event references only on an explicit dispose, then always
            // runs the base class.
            if (isDisposable)
            {
                _UpdateControlEvent = null;
                _EventAggregator = null;
            }
            base.Dispose(isDisposable);
        }
        #endregion Dispose
    }
}
