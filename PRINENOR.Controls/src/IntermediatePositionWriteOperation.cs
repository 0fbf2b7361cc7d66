/*
 * Writes an intermediate valve position chosen in a selection control to the device, and only over
 * the dpi.modbus.serial.tcp connection type. Execute resolves the event aggregator and
 * UpdateControlEvent from the device's Unity container. It then finds the control and data item
 * that share ControlDefinition.Name and hands off to IntermediatePositionWriteForModbus. That
 * method checks the actuator mode first. It then maps the selected EnumItem through the
 * VA_IntermediatePosition_Enumeration definition to a raw value, writes it and shows a message box
 * either way. Dispose drops the aggregator and event references.
 */
using System;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using System.Text;
using DPI.Common;
using DPI.Controls;
using DPI.Configuration;
using DPI.UI;
using DPI.DeviceUI;
using DPI.Data;
using DPI.Client;
using PRINENOR.Controls.Events;

namespace PRINENOR.Controls
{
    public class IntermediatePositionWriteOperation : OperationBase, IOperation
    {
        /// <summary>
        /// Set on each Execute when an aggregator is available. DisplayRTUAlertMessage publishes
        /// the popup request on it.
        /// </summary>
        UpdateControlEvent _UpdateControlEvent;
        IEventAggregator _EventAggregator;

        public IntermediatePositionWriteOperation(IWidgetController deviceDataConfiguration)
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
            // Without a controller or a device nothing can be looked up, so Execute returns false.
            if (this._WidgetController == null || this.Device == null)
                return Status;

            // The device is cast to DeviceUI to reach its Unity container. When the container is
            // null, the aggregator left by an earlier Execute, if any, stays in the field.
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

            // The control and the data item are both looked up by the same name from
            // ControlDefinition.
            DataItem dataItem = this._WidgetController.GetItem(this.ControlDefinition.Name);
            if (dataItem == null)
                return Status;

            // Any other connection type leaves Status false, so the operation reports failure
            // without writing.
            if (this.Device.Identity.ConnectionType == "dpi.modbus.serial.tcp")
                Status = IntermediatePositionWriteForModbus(dataItem, control);
            return Status;
        }

        /// <summary>
        /// Gets the enum item.
        /// </summary>
        /// <param name="itemName">Name of the item.</param>
        /// <returns></returns>
        private EnumItem GetEnumItem(string itemName)
        {
            // Returns null when the control is missing, is not a VASelectWriteControl, has no
            // selection, or its selection is not an EnumItem. The caller treats null as a failed
            // write and shows no message.
            IControl control = this._WidgetController.GetControl(itemName);
            if (control == null || (!(control is VASelectWriteControl)))
                return null;
            VASelectWriteControl cmbControl = control as VASelectWriteControl;
            if (cmbControl == null || cmbControl.SelectedItem == null)
                return null;
            EnumItem enumItem = cmbControl.SelectedItem as EnumItem;
            if (enumItem == null)
                return null;
            return enumItem;
        }
        /// <summary>
        /// Intermediates the position write for modbus.
        /// </summary>
        /// <param name="dataItem">The data item.</param>
        /// <param name="control">The control.</param>
        /// <returns></returns>
        private bool IntermediatePositionWriteForModbus(DataItem dataItem, DPI.UI.IControl control)
        {
            bool Status = false;
            // When the actuator mode check shows an alert it returns false, and this method then
            // returns false without writing.
            if (ValveControlActuatorMessage())
            {
                StatusCode result = StatusCode.Bad;

                EnumItem enumItem = GetEnumItem(this.ControlDefinition.Name);
                if (enumItem == null)
                    return false;

                // The selected item's Name is the key into this enumeration definition. The
                // definition's Value, not the displayed item, is what gets written.
                EnumerationDefinition enumDef = this.Device.FDADeviceConfiguration.GetEnumeration("VA_IntermediatePosition_Enumeration");

                // A missing definition, or one without children, skips the write silently and
                // returns false.
                if (dataItem != null && enumDef != null && enumDef.Children != null)
                {
                    EnumItemDefinition enumItemDef = enumDef.GetElement(enumItem.Name) as EnumItemDefinition;
                    if (enumItemDef == null || enumItemDef.Value == null)
                        return false;
                    result = this.Device.Write(dataItem.Name, enumItemDef.Value);

                    if (StatusCode.IsGood(result))
                    {
                        Status = true;
                        // IsHot is cleared only after a good write, so a failed write leaves the
                        // item's flag set.
                        dataItem.IsHot = false;
                        VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, this.Device.ResourceProvider.GetString("res_IntermediatePosition") + " " +
                        this.Device.ResourceProvider.GetString("res_CommandSendSuccessfully"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);

                    }
                    else
                        VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, this.Device.ResourceProvider.GetString("res_IntermediatePosition") + " " +
                         this.Device.ResourceProvider.GetString("res_OperationIsNotSuccessful"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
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
            // Stop and local modes block the write with an informational alert. An empty mode or
            // any other mode lets it continue.
            string actuatorMode = ((DeviceUI)this.Device).GetActutorMode();
            if (!String.IsNullOrEmpty(actuatorMode))
            {
                if (actuatorMode.Equals("VA_StopMode"))
                {
                    return DisplayAlertMessage("res_ValveActuatorStopMode");
                }
                else if (actuatorMode.Equals("VA_LocalMode"))
                {
                    return DisplayAlertMessage("res_ValveActuatorRemote");
                }
            }
            return true;
        }
        /// <summary>
        /// Asks a yes/no question. On Yes it publishes OnVAPopupLaunchEvent for ActuatorModeWindow,
        /// rereads the actuator mode and returns true only if the mode is now VA_LocalMode. No or
        /// Cancel return false, and any other result returns true. It relies on Execute having set
        /// _UpdateControlEvent.
        /// </summary>
        private bool DisplayRTUAlertMessage(object messageText)
        {
            System.Windows.MessageBoxResult result = System.Windows.MessageBoxResult.Yes;
            result = VAMessageBox.Show_YesNo(this.Device.ResourceProvider, messageText.ToString(), "res_ApplicationTitle", MessageIcon.QuestionIcon, true);
            if (result == System.Windows.MessageBoxResult.Yes)
            {
                _UpdateControlEvent.Publish(new WidgetInfo()
                {
                    EventName = "OnVAPopupLaunchEvent",
                    ObjectNode = null,
                    WidgetName = "ActuatorModeWindow"
                });
                string xteRS232ActuatorMode = string.Empty;
                xteRS232ActuatorMode = ((DeviceUI)this.Device).GetActutorMode();
                return xteRS232ActuatorMode == "VA_LocalMode" ? true : false;

            }
            else if (result == System.Windows.MessageBoxResult.No || result == System.Windows.MessageBoxResult.Cancel)
                return false;
            return true;
        }

        /// <summary>
        /// Display alert message.
        /// </summary>
        /// <param name="messageText"></param>
        /// <returns></returns>
        private bool DisplayAlertMessage(string messageText)
        {
            // Always returns false, so the mode check can block the write by returning its result
            // directly.
            VAMessageBox.Show(this.Device.ResourceProvider, messageText, "res_ApplicationTitle", MessageIcon.InformationIcon, true);
            return false;
        }
        #endregion IOperation Members

        #region Dispose
        protected override void Dispose(bool isDisposable)
        {
            // Only the managed references are released, and only on an explicit dispose. The base
            // class runs in both cases.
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
