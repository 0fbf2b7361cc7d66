/*
 * Writes a valve setpoint typed into a text range control to the device, picking one of five write
 * paths from the device identity. Execute resolves the event aggregator and UpdateControlEvent and
 * finds the control and data item named by ControlDefinition.Name. It then dispatches on protocol
 * type, device model and connection type. Each path runs its own precondition checks, which read
 * device items or actuator modes and show alerts through DisplayAlertMessage or a yes/no prompt
 * through DisplayRTUAlertMessage. Only then does the path write the value. A path returns true
 * only when its final write is good, and on success it clears the data item's IsHot flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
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
    public class SetPointWriteOperation: OperationBase, IOperation
    {
        /// <summary>
        /// Filled in by Execute. DisplayRTUAlertMessage publishes on it, so that prompt relies on
        /// Execute having found an aggregator.
        /// </summary>
        UpdateControlEvent _UpdateControlEvent;
        IEventAggregator _EventAggregator;
        public SetPointWriteOperation(IWidgetController deviceDataConfiguration)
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
                _EventAggregator = ((DeviceUI)this.Device).UnityContainer.Resolve <IEventAggregator>();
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

            // Branch order matters. HART devices other than RTS, XTE3000 and ICON3000, and all
            // Fieldbus devices, go to SetPointWriteForHartAndFF. HART XTE3000 or ICON3000 go to
            // the XTE path, and RTS splits by Modbus or HART protocol. Only after that are the
            // Modbus connection types checked. Example: a Modbus RTS device takes the RTS Modbus
            // path even over an RTU connection. A device that matches no branch returns false.
            if ((this.Device.Identity.ProtocolType == "HART" &&
                this.Device.Identity.DeviceModel != "RTS" &&
                this.Device.Identity.DeviceModel != "XTE3000" &&
                this.Device.Identity.DeviceModel != "ICON3000") ||
                this.Device.Identity.ProtocolType == "Fieldbus")
                Status = SetPointWriteForHartAndFF(dataItem, control);
            else if (this.Device.Identity.ProtocolType == "HART" && (this.Device.Identity.DeviceModel == "XTE3000" ||
                this.Device.Identity.DeviceModel == "ICON3000"))
            {
                Status = SetPointWriteForXTEHart(dataItem, control);
            }
            else if (this.Device.Identity.ProtocolType == "Modbus" && this.Device.Identity.DeviceModel == "RTS")
                Status = SetPointWriteForRTSModbus(dataItem, control);
            else if (this.Device.Identity.ProtocolType == "HART" && this.Device.Identity.DeviceModel == "RTS")
                Status = SetPointWriteForRTSHART(dataItem, control);
            else if (this.Device.Identity.ConnectionType == "dpi.modbus.serial.rtu" || this.Device.Identity.ConnectionType == "dpi.modbus.serial.rtuSlave" ||
                this.Device.Identity.ConnectionType == "dpi.modbus.serial.tcp" ||
                this.Device.Identity.ConnectionType == "dpi.modbus.serial.bluetooth")
                Status = SetPointWriteForModbus(dataItem, control);
            return Status;
        }
        /// <summary>
        /// Sets the point write for RTS modbus.
        /// </summary>
        /// <param name="dataItem">The data item.</param>
        /// <param name="control">The control.</param>
        /// <returns></returns>
        private bool SetPointWriteForRTSModbus(DataItem dataItem, DPI.UI.IControl control)
        {
            bool Status = false;
            StatusCode result = StatusCode.Good;
            Object value = null;
            // A failed read or a null value stops the path before anything is written to the
            // device.
            result = this.Device.Read("VA_PositionerOnOff", out value);
            if (StatusCode.IsError(result) || value == null)
                return Status;

            // The write is refused only when the read value is 64 and the control definition
            // already carries an alert message. That message is then replaced by the
            // res_SetpointValveFunctionMessage text before it is shown.
            if (Convert.ToInt16(value) == 64 && !string.IsNullOrEmpty(this.ControlDefinition.AlertMessage))
            {
                this.ControlDefinition.AlertMessage = this.Device.ResourceProvider.GetString("res_SetpointValveFunctionMessage");
                DisplayAlertMessage(this.ControlDefinition.AlertMessage);
                return Status;
            }
            // Writes 0 to VA_PositionerOnOff before the setpoint. Its status is ignored, and it is
            // sent even if the text below then fails to parse.
            this.Device.Write("VA_PositionerOnOff", 0);

            // The setpoint text must parse as an integer, otherwise nothing is written.
            int setValue;
            if (!int.TryParse(((VATextRangeControl)control).txtDatasetValue.Text, out setValue))
                return Status;

            result = this.Device.Write(dataItem.Name, setValue);
            if (StatusCode.IsGood(result))
            {
                // UserValue is set from the text only after a good write.
                dataItem.UserValue = ((VATextRangeControl)control).txtDatasetValue.Text;
                dataItem.IsHot = false;
                Status = true;
            }
            return Status;
        }
        /// <summary>
        /// Sets the point write for RTS hart.
        /// </summary>
        /// <param name="dataItem">The data item.</param>
        /// <param name="control">The control.</param>
        /// <returns></returns>
        private bool SetPointWriteForRTSHART(DataItem dataItem, DPI.UI.IControl control)
        {
            bool Status = false;
            StatusCode result = StatusCode.Good;
            // VA_ClearAll is written first and its status is ignored. It is sent even when the
            // setpoint text does not parse.
            this.Device.Write("VA_ClearAll", 0);

            int setValue;
            if (!int.TryParse(((VATextRangeControl)control).txtDatasetValue.Text, out setValue))
                return Status;
            // The parsed integer is scaled by 10.23 and written as a double. For example, 50
            // becomes 511.5.
            result = this.Device.Write(dataItem.Name, (setValue * 10.23));
            if (StatusCode.IsGood(result))
            {
                dataItem.UserValue = ((VATextRangeControl)control).txtDatasetValue.Text;
                dataItem.IsHot = false;
                Status = true;
            }
            return Status;
        }
        /// <summary>
        /// Sets the point write for XTE hart.
        /// </summary>
        /// <param name="dataItem">The data item.</param>
        /// <param name="control">The control.</param>
        /// <returns></returns>
        private bool SetPointWriteForXTEHart(DataItem dataItem, DPI.UI.IControl control)
        {
            bool Status = false;
            StatusCode result = StatusCode.Good;
            // The mode and loop current checks come first. A refusal there returns false before
            // any parse or write.
            if (!ValidateSetPointWriteConditionForXTEHart())
            {
                return Status;
            }
            int setValue = 0;
            if (this.Device != null && int.TryParse(((VATextRangeControl)control).txtDatasetValue.Text, out setValue))
            {
                // Identity is indexed as a string dictionary, so the SOFTWAREVERSIONID key must be
                // present or the indexer throws KeyNotFoundException.
                string softwareVersion = ((Dictionary<string, string>)this.Device.Identity)["SOFTWAREVERSIONID"];
                // The two version ids matched here take the packed write below. Any other version
                // uses the two-step write in the else branch.
                if (softwareVersion.Equals(36867.ToString()) || softwareVersion.Equals(36866.ToString()))
                {
                    ItemValueResult updatedOutput = null;
                    DiagnosticInfo diagInfo;
                    // The current actuator command word is read first, so that bit 0x0010 can be
                    // added without clearing its other bits. A bad read, or a value that does not
                    // parse as ushort, ends the path with false.
                    StatusCode writeResult = this.Device.Read(new OperationContext(), new Item("VA_ActuatorCommand"), out updatedOutput, out diagInfo);
                    ushort uWordActuatorCmd;
                    if (StatusCode.IsGood(writeResult) && (updatedOutput) != null && ushort.TryParse(Convert.ToString((updatedOutput).Value), out uWordActuatorCmd))
                    {
                        // Example: a read word of 0x0001 becomes 0x0011.
                        uWordActuatorCmd = (ushort)(uWordActuatorCmd | 0x0010);
                        // BitConverter uses host byte order. Reversing puts the high byte first on
                        // a little-endian host, so 0x0011 becomes 00 11.
                        byte[] actuatorCmdbyte = BitConverter.GetBytes(uWordActuatorCmd);
                        Array.Reverse(actuatorCmdbyte);

                        // The setpoint is sent as a 32-bit float in the same reversed order. For
                        // example, 50 becomes 50.0f, giving bytes 42 48 00 00.
                        byte[] setPointbyte = BitConverter.GetBytes(Convert.ToSingle(setValue));
                        Array.Reverse(setPointbyte);
                        // The buffer holds six bytes: the command word in bytes 0 to 1 and the
                        // float in bytes 2 to 5. With the examples above it is 00 11 42 48 00 00.
                        byte[] writeValue = new byte[6];
                        Array.Copy(actuatorCmdbyte, 0, writeValue, 0, 2);
                        Array.Copy(setPointbyte, 0, writeValue, 2, 4);

                        result = this.Device.Write("VA_XTEHartSetPointPercentage", writeValue);
                        if (StatusCode.IsGood(result))
                        {
                            dataItem.IsHot = false;
                            Status = true;
                        }
                    }
                }
                else
                {
                    // Other versions write 16 to VA_XTEHartEnablePositionerMode and then write the
                    // raw text to the data item. The && short-circuits, so a failed enable skips
                    // the setpoint write.
                    result = this.Device.Write("VA_XTEHartEnablePositionerMode", 16);
                    if (StatusCode.IsGood(result) && StatusCode.IsGood(this.Device.Write(dataItem.Name, ((VATextRangeControl)control).txtDatasetValue.Text)))
                    {
                        dataItem.IsHot = false;
                        Status = true;
                    }

                }
            }
            return Status;
        }

        /// <summary>
        /// Sets the point write for modbus.
        /// </summary>
        /// <param name="dataItem">The data item.</param>
        /// <param name="control">The control.</param>
        /// <returns></returns>
        private bool SetPointWriteForModbus(DataItem dataItem, DPI.UI.IControl control)
        {
            bool Status = false;
            if (ValveControlActuatorMessage())
            {
                StatusCode result = StatusCode.Good;
                Object value = null;

                // MPA skips every mode check and goes straight to the write below.
                if (!((Dictionary<string, string>)this.Device.Identity)["DeviceModel"].Equals("MPA"))
                {
                    // These five models use the ESD, interlock, fail-safe and positioner checks of
                    // ValidateSetPointWriteCondition. Every other non-MPA model is judged by its
                    // VA_ControlMode value.
                    if (((Dictionary<string, string>)this.Device.Identity)["DeviceModel"].Equals("XTE3000") ||
                        ((Dictionary<string, string>)this.Device.Identity)["DeviceModel"].Equals("ICON3000") ||
                        ((Dictionary<string, string>)this.Device.Identity)["DeviceModel"].Equals("ICON2000") ||
                        ((Dictionary<string, string>)this.Device.Identity)["DeviceModel"].Equals("EFS") ||
                        ((Dictionary<string, string>)this.Device.Identity)["DeviceModel"].Equals("F01"))
                    {
                        if (!ValidateSetPointWriteCondition())
                        {
                            return Status;
                        }

                        result = StatusCode.Good;

                    }
                    else
                    {
                        // A failed read or a null value always alerts, replacing AlertMessage with
                        // the res_FailedToReadControlMode text.
                        result = this.Device.Read("VA_ControlMode", out value);
                        if (StatusCode.IsError(result) || value == null)
                        {
                            this.ControlDefinition.AlertMessage = this.Device.ResourceProvider.GetString("res_FailedToReadControlMode");
                            DisplayAlertMessage(this.ControlDefinition.AlertMessage);
                            return Status;
                        }
                        // The required control mode is 2 for M2CP, 0 or 4 for HQDCM33 and HQDCM32,
                        // and 7 for every other model on this branch. A mismatch blocks only when
                        // AlertMessage is not empty; with no message the write continues. Example:
                        // an M2CP reading 7 with a message set is refused.
                        if (!((Dictionary<string, string>)this.Device.Identity)["DeviceModel"].Equals("M2CP") && !((Dictionary<string, string>)this.Device.Identity)["DeviceModel"].Equals("HQDCM33") && !((Dictionary<string, string>)this.Device.Identity)["DeviceModel"].Equals("HQDCM32") && Convert.ToInt16(value) != 7 &&
                            !String.IsNullOrEmpty(this.ControlDefinition.AlertMessage))
                        {
                            DisplayAlertMessage(this.ControlDefinition.AlertMessage);
                            return Status;
                        }
                        else if (((Dictionary<string, string>)this.Device.Identity)["DeviceModel"].Equals("M2CP") && Convert.ToInt16(value) != 2 &&
                           !String.IsNullOrEmpty(this.ControlDefinition.AlertMessage))
                        {
                            DisplayAlertMessage(this.ControlDefinition.AlertMessage);
                            return Status;
                        }
                        else if ((((Dictionary<string, string>)this.Device.Identity)["DeviceModel"].Equals("HQDCM33") || ((Dictionary<string, string>)this.Device.Identity)["DeviceModel"].Equals("HQDCM32")) && Convert.ToInt16(value) != 0 && Convert.ToInt16(value) != 4 &&
                           !String.IsNullOrEmpty(this.ControlDefinition.AlertMessage))
                        {
                            DisplayAlertMessage(this.ControlDefinition.AlertMessage);
                            return Status;
                        }
                    }
                }
                // On the VA_ControlMode branch, result still holds that read's status, so the
                // write runs only if the read status counts as good.
                if (StatusCode.IsGood(result))
                {
                    // UserValue is set before the write, so it holds the typed text even if the
                    // write fails. The text is written as a string without parsing on this path.
                    dataItem.UserValue = ((VATextRangeControl)control).txtDatasetValue.Text;
                    dataItem.UserValue = ((VATextRangeControl)control).txtDatasetValue.Text;
                    result = this.Device.Write(dataItem.Name, dataItem.UserValue);
                    if (StatusCode.IsGood(result))
                    {
                        dataItem.IsHot = false;
                        Status = true;
                    }
                }
            }
            return Status;
        }

        /// <summary>
        /// Validates the set point write condition for XTE hart.
        /// </summary>
        /// <returns></returns>
        private bool ValidateSetPointWriteConditionForXTEHart()
        {
            bool Status = false;

            Object value;
            StatusCode result = StatusCode.Bad;
            // Stop and local modes block with an alert. Any other mode, or an empty one, goes on
            // to the loop current check.
            string xteHARTActuatorMode = ((DeviceUI)this.Device).GetXTEHARTActuatorMode();
            if (!string.IsNullOrEmpty(xteHARTActuatorMode))
            {
                if ("VA_StopMode" == xteHARTActuatorMode)
                    return DisplayAlertMessage("res_ValveActuatorStopMode");
                else if ("VA_LocalMode" == xteHARTActuatorMode)
                    return DisplayAlertMessage("res_ValveActuatorLocalMode");
            }

            // A failed read or a null value returns false without any alert.
            result = this.Device.Read("VA_LoopCurrentMode", out value);

            if (StatusCode.IsError(result) || value == null)
            {
                return Status;
            }
            // Only a loop current mode of 0 permits the write. Any non-zero value shows
            // res_LoopCurrentModeEnabled.
            if (Convert.ToInt16(value) != 0)
            {
                return DisplayAlertMessage("res_LoopCurrentModeEnabled");
            }
            else
                return Status = true;
        }

        /// <summary>
        /// Validates the set point write condition.
        /// </summary>
        /// <returns></returns>
        private bool ValidateSetPointWriteCondition()
        {
            // The checks run in a fixed order and stop at the first failure, so only one alert is
            // shown. Each failure also overwrites ControlDefinition.AlertMessage with its resource
            // text.
            if (!IsParameterValueCorrect("VA_ESDInProgress", true))
            {
                this.ControlDefinition.AlertMessage = this.Device.ResourceProvider.GetString("res_ESDActiveMessage");
                DisplayAlertMessage(this.ControlDefinition.AlertMessage);
                return false;
            }
            if (!IsParameterValueCorrect("VA_InterlockMode", true))
            {
                this.ControlDefinition.AlertMessage = this.Device.ResourceProvider.GetString("res_InterlockModeActiveMessage");
                DisplayAlertMessage(this.ControlDefinition.AlertMessage);
                return false;
            }
            if (!IsParameterValueCorrect("VA_FailSafeAction", true))
            {
                this.ControlDefinition.AlertMessage = this.Device.ResourceProvider.GetString("res_FailSafeActionActiveMessage");
                DisplayAlertMessage(this.ControlDefinition.AlertMessage);
                return false;
            }
            // Here the expected value is false, so a positioner mode read as false blocks the
            // write. The three checks above block when their item reads true.
            if (!IsParameterValueCorrect("VA_PositionerMode", false))
            {
                this.ControlDefinition.AlertMessage = this.Device.ResourceProvider.GetString("res_SetpointValveFunctionMessage");
                DisplayAlertMessage(this.ControlDefinition.AlertMessage);
                return false;
            }
            return true;

        }

        /// <summary>
        /// Determines whether [is parameter value correct] [the specified parameter name].
        /// </summary>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <param name="expectedValue">if set to <c>true</c> [expected value].</param>
        /// <returns>
        ///   <c>true</c> if [is parameter value correct] [the specified parameter name]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsParameterValueCorrect(string parameterName, bool expectedValue)
        {
            // Returns false when the item cannot be read, or when its value parses as a boolean
            // equal to expectedValue. A value that does not parse as a boolean returns true.
            // Callers treat false as a blocking condition.
            StatusCode returnCode = StatusCode.Bad;
            ItemValueResult updatedOutput = null;
            int iretry = 0;
            // Reads up to three times and stops at the first good status. For example, bad, bad,
            // good stops after the third read with the good result.
            do
            {
                DiagnosticInfo diagInfo;
                returnCode = this.Device.Read(new OperationContext(), new Item(parameterName), out updatedOutput, out diagInfo);
                iretry += 1;
            } while (iretry < 3 && !StatusCode.IsGood(returnCode));
            // After the retries, an error status or missing output returns false, so the caller
            // shows its alert.
            if (StatusCode.IsError(returnCode) || updatedOutput == null)
                return false;

            bool value;
            if (Boolean.TryParse(Convert.ToString(updatedOutput.Value), out value) && value == expectedValue)
                return false;

            return true;
        }

        /// <summary>
        /// Valves the control actuator message.
        /// </summary>
        /// <returns></returns>
        private bool ValveControlActuatorMessage()
        {
            // For the rtuSlave connection the slave mode from GetDCMlinkRDMSlaveMode is fetched as
            // well; for other connections it stays empty.
            string actuatorMode = ((DeviceUI)this.Device).GetActutorMode();
            string dcmLinkRDMActuatorMode=string.Empty;
            if (((Dictionary<string, string>)this.Device.Identity)["CONNECTIONTYPE"].Equals("dpi.modbus.serial.rtuSlave"))
            {
                dcmLinkRDMActuatorMode = ((DeviceUI)this.Device).GetDCMlinkRDMSlaveMode();
            }
            if (!String.IsNullOrEmpty(actuatorMode))
            {
                // In stop mode on rtuSlave with the slave also in stop mode, the user gets a
                // yes/no prompt. Otherwise a stop alert blocks the write.
                if ("VA_StopMode" == actuatorMode)
                {
                    if (((Dictionary<string, string>)this.Device.Identity)["CONNECTIONTYPE"].Equals("dpi.modbus.serial.rtuSlave"))
                    {
                        if ("VA_StopMode" == dcmLinkRDMActuatorMode)
                            return DisplayRTUAlertMessage("res_ValveActuatorLocalMode");
                        else
                            return DisplayAlertMessage("res_ValveActuatorStopMode");
                    }
                    else
                        return DisplayAlertMessage("res_ValveActuatorStopMode");
                }
                else if (actuatorMode == "VA_SetupMode")
                {
                    return DisplayAlertMessage("res_ValveActuatorSetupMode");
                }
                else if (actuatorMode == "VA_LocalMode")
                {
                    // For rtuSlave the write goes on unless the slave is in local mode too.
                    if (((Dictionary<string, string>)this.Device.Identity)["CONNECTIONTYPE"].Equals("dpi.modbus.serial.rtuSlave") && "VA_LocalMode" != dcmLinkRDMActuatorMode)
                        return true;
                    else
                        return DisplayAlertMessage("res_ValveActuatorRemote");
                }
                else if (((Dictionary<string, string>)this.Device.Identity)["CONNECTIONTYPE"].Equals("dpi.modbus.serial.rtuSlave"))
                    return DisplayRTUAlertMessage("res_ValveActuatorLocalMode");
            }
            // Reached with an empty mode, or with a non-empty mode other than stop, setup or local
            // on a connection that is not rtuSlave. Such other modes on rtuSlave get the yes/no
            // prompt instead.
            return true;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Sets the point write for hart and ff.
        /// </summary>
        /// <param name="dataItem">The data item.</param>
        /// <param name="control">The control.</param>
        /// <returns></returns>
        private bool SetPointWriteForHartAndFF(DataItem dataItem, DPI.UI.IControl control)
        {
            bool Status = false;
            if (HartValveControlActuatorMessage())
            {
                StatusCode result = StatusCode.Good;

                if (!((Dictionary<string, string>)this.Device.Identity)["DeviceModel"].Equals("MPA"))
                {
                    // A value of -1 ends the path with false and no alert.
                    int value = ((DeviceUI)this.Device).GetControlMode();
                    if (value == -1)
                        return Status;

                    // HART requires control mode 7 and Fieldbus requires 8. As on the Modbus path,
                    // a mismatch blocks only when AlertMessage is not empty.
                    if (this.Device.Identity.ProtocolType == "HART" && value != 7 &&
                    !String.IsNullOrEmpty(this.ControlDefinition.AlertMessage))
                    {
                        DisplayAlertMessage(this.ControlDefinition.AlertMessage);
                        return Status;
                    }
                    else if (this.Device.Identity.ProtocolType == "Fieldbus")
                    {
                        if (value != 8 &&
                        !String.IsNullOrEmpty(this.ControlDefinition.AlertMessage))
                        {
                            DisplayAlertMessage(this.ControlDefinition.AlertMessage);
                            return Status;
                        }
                        Object functionValue;
                        // The read status is ignored. A null value converts to 0 through
                        // Convert.ToInt16 and so fails the function type check.
                        this.Device.Read("VA_FFFunctionType", out functionValue);
                        if (Convert.ToInt16(functionValue) != 1)
                        {
                            DisplayAlertMessage("res_TBFunctionTypeForCommandModulationMode");
                            return Status;
                        }
                        Object NEfeValue;
                        this.Device.Read("VA_TargetMode", out NEfeValue);
                        // Only target modes 16 and 128 pass; anything else shows
                        // res_TBMANorOOSAlertMsg.
                        if (Convert.ToInt16(NEfeValue) != 16 && Convert.ToInt16(NEfeValue) != 128)
                        {
                            DisplayAlertMessage("res_TBMANorOOSAlertMsg");
                            return Status;
                        }
                    }
                }
                if (StatusCode.IsGood(result))
                {
                    // UserValue takes the typed text before the write and keeps it even if the
                    // write fails. The text is written as a string.
                    dataItem.UserValue = ((VATextRangeControl)control).txtDatasetValue.Text;
                    dataItem.UserValue = ((VATextRangeControl)control).txtDatasetValue.Text;
                    result = this.Device.Write(dataItem.Name, dataItem.UserValue);
                    if (StatusCode.IsGood(result))
                    {
                        dataItem.IsHot = false;
                        Status = true;
                    }
                }
            }
            return Status;
        }

        /// <summary>
        /// Hart valve control actuator message.
        /// </summary>
        /// <returns></returns>
        private bool HartValveControlActuatorMessage()
        {
            string actuatorMode = ((DeviceUI)this.Device).GetActutorMode();
            if (!String.IsNullOrEmpty(actuatorMode))
            {
                // Modes are matched by substring, so any mode name containing StopMode, SetupMode
                // or LocalMode blocks, checked in that order.
                if (actuatorMode.Contains("StopMode"))
                {
                    return DisplayAlertMessage("res_ValveActuatorStopMode");
                }
                else if (actuatorMode.Contains("SetupMode"))
                {
                    return DisplayAlertMessage("res_ValveActuatorSetupMode");
                }
                else if (actuatorMode.Contains("LocalMode"))
                {
                    return DisplayAlertMessage("res_ValveActuatorRemote");
                }
            }
            return true;
        }
        /// <summary>
        /// On Yes, publishes OnVAPopupLaunchEvent for ActuatorModeWindow, then rereads the actuator
        /// mode and returns true only if it now reads VA_LocalMode. No or Cancel return false, and
        /// any other result returns true.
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
        private bool DisplayAlertMessage(string messageText)
        {
            // Always returns false, so the precondition checks can return its result to block the
            // write.
            VAMessageBox.Show(this.Device.ResourceProvider, messageText, "res_ApplicationTitle", MessageIcon.InformationIcon, true);
            return false;
        }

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
