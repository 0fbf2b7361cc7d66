/*
 * Writes a set-point port selection to a valve actuator device, but only after checking the
 * actuator's mode. Execute resolves the event aggregator from the device's Unity container, then
 * looks up the data item and the selected enumeration item for the control definition's name. It
 * asks ValveControlActuatorMessage whether the mode allows a write; stop, setup and local modes
 * show an information box and block it. When the write is allowed, the selected item's name is
 * mapped through the VA_SetPointPort_Enumeration definition to a value that is written to the
 * device. Dispose releases the cached event references.
 */
using DPI.Common;
using DPI.Core;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using System.Windows;
using System.Windows.Controls;
using PRINENOR.Controls.Events;
using DPI.DeviceUI;
using DPI.Client;

namespace PRINENOR.Controls
{
    /// <summary>
    /// SetPointWrite Operation For ValveActuator
    /// </summary>
    public class SetPointWriteOperationForMPA : OperationBase
    {
        /// <summary>
        /// Set on each Execute; DisplayRTUAlertMessage uses it to publish the request that opens
        /// the actuator mode window.
        /// </summary>
        private UpdateControlEvent _UpdateControlEvent;

        private IEventAggregator _EventAggregator;

        /// <summary>
        /// Initializes a new instance of the <see cref="SetPointWriteOperationForMPA"/> class.
        /// </summary>
        /// <param name="deviceDataConfiguration">The device data configuration.</param>
        public SetPointWriteOperationForMPA(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        }

        /// <summary>
        /// To Execute the operation
        /// </summary>
        public bool Execute()
        {
            if (_WidgetController == null || Device == null)
                return false;

            bool isSuccess = false;

            // The aggregator is optional; if the container is missing, both fields keep whatever
            // values an earlier call left in them.
            if (((DeviceUI)Device as DeviceUI).UnityContainer != null)
                _EventAggregator = ((DeviceUI)Device as DeviceUI).UnityContainer.Resolve<IEventAggregator>();

            if (_EventAggregator != null)
                _UpdateControlEvent = _EventAggregator.GetEvent<UpdateControlEvent>();

            IControl control = _WidgetController.GetControl(ControlDefinition.Name);

            if (control == null && !(control is VATextRangeControl))
                return false;

            DataItem itemSetPointPort = _WidgetController.GetItem(ControlDefinition.Name);

            if (itemSetPointPort == null)
                return false;

            string currActuatorMode = string.Empty;

            // The mode string drives the gate below; a null or empty mode skips the write, and
            // Execute returns false.
            currActuatorMode = (Device as DeviceUI).GetActutorMode();

            if (!string.IsNullOrEmpty(currActuatorMode) && (ValveControlActuatorMessage(currActuatorMode) == true))
            {
                if (StatusCode.IsGood(StatusCode.Good))
                {
                    // The value to write comes from the selection in a select-write control with
                    // the same name, not from the data item's UserValue, which only has to be
                    // non-null.
                    var enumItem = GetEnumItem(ControlDefinition.Name);

                    if (enumItem == null)
                        return false;

                    var enumeration = Device.FDADeviceConfiguration.GetEnumeration("VA_SetPointPort_Enumeration");

                    if (itemSetPointPort != null && itemSetPointPort.UserValue != null)
                    {
                        if (enumeration != null && enumeration.Children != null)
                        {
                            // The enum item's Name is the lookup key, so a selection named X
                            // writes the Value of the enumeration element named X.
                            EnumItemDefinition definition = enumeration.GetElement(enumItem.Name) as EnumItemDefinition;
                            if (definition == null || definition.Value == null)
                                return false;

                            // IsHot is cleared only after a good write status, so a failed write
                            // leaves the item flagged.
                            isSuccess = StatusCode.IsGood(Device.Write(itemSetPointPort.Name, definition.Value));
                            if (isSuccess)
                                itemSetPointPort.IsHot = false;
                        }
                    }
                }

            }

            // This returns true only when the write was made and its status was good.
            return isSuccess;
        }

        /// <summary>
        /// Returns the selected EnumItem of the VASelectWriteControl with this name, or null when
        /// the control is missing, is another type, or has nothing selected.
        /// </summary>
        private EnumItem GetEnumItem(string itemName)
        {
            IControl control = _WidgetController.GetControl(itemName);
            if ((control == null) || (!(control is VASelectWriteControl)))
                return null;

            VASelectWriteControl mpa = control as VASelectWriteControl;
            if ((mpa == null) || (mpa.SelectedItem == null))
                return null;

            EnumItem enumItem = mpa.SelectedItem as EnumItem;
            if (enumItem == null)
                return null;

            return enumItem;
        }
        /// <summary>
        /// Valves the control actuator message.
        /// </summary>
        /// <param name="currActuatorMode">The current actuator mode.</param>
        private bool ValveControlActuatorMessage(string currActuatorMode)
        {
            // Matches are exact and case-sensitive; any other mode, unknown ones included, permits
            // the write.
            if (currActuatorMode == "VA_StopMode")
            {
                return DisplayAlertMessage("res_ValveActuatorStopMode");
            }
            else if (currActuatorMode == "VA_SetupMode")
            {
                return DisplayAlertMessage("res_ValveActuatorSetupMode");
            }
            else if (currActuatorMode == "VA_LocalMode")
            {
                // Local mode blocks the write with the res_ValveActuatorRemote message.
                return DisplayAlertMessage("res_ValveActuatorRemote");
            }

            return true;
        }

        /// <summary>
        /// Displays the RTU alert message.
        /// </summary>
        /// <param name="messageText">The message text.</param>
        private bool DisplayRTUAlertMessage(object messageText)
        {
            MessageBoxResult result = MessageBoxResult.Yes;
            result = VAMessageBox.Show_YesNo(Device.ResourceProvider, messageText.ToString(), "res_ApplicationTitle", MessageIcon.QuestionIcon, true);

            if (result == MessageBoxResult.Yes)
            {
                _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnVAPopupLaunchEvent", ObjectNode = null, WidgetName = "ActuatorModeWindow" });

                string currActuatorMode = (Device as DeviceUI).GetActutorMode();

                return (currActuatorMode == "VA_LocalMode") ? true : false;

            }
            else if (result == MessageBoxResult.No || result == MessageBoxResult.Cancel)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Displays the alert message.
        /// </summary>
        /// <param name="messageText">The message text.</param>
        private bool DisplayAlertMessage(string messageText)
        {
            // Always returns false, so every mode routed here blocks the write once the box is
            // shown.
            VAMessageBox.Show(Device.ResourceProvider, messageText, "res_ApplicationTitle", MessageIcon.InformationIcon, true);
            return false;
        }

        protected override void Dispose(bool isDisposable)
        {
            // Only the event references are cleared, and base.Dispose runs in both cases.
            if (isDisposable)
            {
                _UpdateControlEvent = null;
                _EventAggregator = null;
            }

            base.Dispose(isDisposable);
        }
    }
}
