/*
 * Starts a partial valve stroke test after checking that the actuator is in a state that allows
 * it. Execute first runs ValidateAllPVSTConditions, which reads a chain of device items in a fixed
 * order and stops at the first item that fails to read or has the wrong value. Only the last step
 * consults the RTSACP global status. If validation passes, 1 is written to VA_StartPVST and a
 * success or failure message is shown. Exceptions are logged and turn into a false result unless
 * the write had already returned a good status.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows;
using DPI;
using DPI.Client;
using DPI.Common;
using DPI.DeviceUI;
using DPI.UI;
using DPI.Configuration;
using DPI.Controls;

namespace PRINENOR.Controls
{
    /// <summary>
    /// PVSTStrokeTestOperation implements IOperation interface class, read/write operation is defined in the Execute method.
    /// </summary>
    public class PVSTStrokeTestOperation : OperationBase
    {
        public PVSTStrokeTestOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        }
        /// <summary>
        /// Execute Method validates the PVST preconditions and starts the partial valve stroke test.
        /// </summary>      
        public bool Execute()
        {
            StatusCode operationStatus = StatusCode.Bad;
            try
            {
                // When validation fails, the preconditions error is shown. This happens even after
                // ValveControlGlobalStatusReadyForRTSACP has displayed its own not-ready message,
                // so the user can see two messages in a row.
                if (false == ValidateAllPVSTConditions())
                {
                    VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, this.Device.ResourceProvider.GetString("res_PVSTPreConditions"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    return false;
                }

                // The start command is written directly on the device rather than through the
                // widget controller, using the value 1.
                operationStatus = this.Device.Write("VA_StartPVST", 1);
                if (StatusCode.IsGood(operationStatus))
                {
                    VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, this.Device.ResourceProvider.GetString("res_PVSTStart") + " " + this.Device.ResourceProvider.GetString("res_CommandSendSuccessfully"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                }                
                else
                {
                    VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, this.Device.ResourceProvider.GetString("res_PVSTStart") + " " + this.Device.ResourceProvider.GetString("res_OperationIsNotSuccessful"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                }
            }
            catch (Exception exception)
            {
                // The log source is built from the assembly name, the declaring type and the
                // method name, joined by dots.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "."
                     + MethodBase.GetCurrentMethod().DeclaringType.Name + "."
                     + MethodBase.GetCurrentMethod().Name, "Exception occurred while PVSTStrokeTestOperation", exception);
            }
            // operationStatus stays Bad unless the write returned, so an exception thrown before
            // or inside the write yields false.
            return (StatusCode.IsGood(operationStatus) == true) ? true : false;            
        }

        /// <summary>
        /// Validates All Conditions.
        /// </summary>
        /// <returns> Boolean.</returns>  
        private Boolean ValidateAllPVSTConditions()
        {
            object result;
            bool isPVSTConditionClear = false;

            StatusCode operationStatus = StatusCode.Bad;
            // Each step requires a good read status and a non-null value. A failed read at any
            // level leaves isPVSTConditionClear false.
            if (StatusCode.IsGood(this.Device.Read("VA_ActuatorModeState", out result)) && null != result)
            {
                //Checking current actuator mode must be Remote mode.
                if (true == result.Equals("Remote"))
                {                 
                    result = null;
                    operationStatus = StatusCode.Bad;
                    if (StatusCode.IsGood(this.Device.Read("VA_ActuatorStatusReady", out result)) && null != result)
                    {
                        // The ready flag is converted from its string form. A value of "True" lets
                        // the chain continue and "False" stops it. Text that is not a boolean
                        // throws, and the exception is caught and logged in Execute.
                        if (true == Convert.ToBoolean(result.ToString()))
                        {                        
                            result = null;
                            operationStatus = StatusCode.Bad;
                            if (StatusCode.IsGood(this.Device.Read("VA_StrokeTest", out result)) && null != result)
                            {
                                // Any non-zero stroke test value lets the check continue; 0 stops
                                // it.
                                if (Convert.ToInt32(result) != 0)
                                {
                                    // Condition check for Minimum Position and User Start Position.
                                    double currentPositionPercent = 0, strokeStartPosition = 0;
                                    result = null;
                                    operationStatus = StatusCode.Bad;
                                    // The position must parse as a double from its string form. A
                                    // value that does not parse ends the chain as a failure.
                                    if (StatusCode.IsGood(Device.Read("VA_PositionPercentage", out result)) && null != result && double.TryParse(Convert.ToString(result), out currentPositionPercent))
                                    {                                        
                                        result = null;
                                        operationStatus = StatusCode.Bad;
                                        if (StatusCode.IsGood(this.Device.Read("VA_StrokeStartPosition", out result)) && null != result && double.TryParse(Convert.ToString(result), out strokeStartPosition))
                                        {
                                            // The test is allowed only when the current position
                                            // equals the stroke start position exactly. For
                                            // example, 100 and 100 pass, while 99.5 and 100 do
                                            // not.
                                            if (currentPositionPercent == strokeStartPosition)
                                            {
                                                //Condition Check for RTSACP Global Status
                                                isPVSTConditionClear = ValveControlGlobalStatusReadyForRTSACP();
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return isPVSTConditionClear;
        }

        private bool ValveControlGlobalStatusReadyForRTSACP()
        {
            // The status string leads to three outcomes. Null or empty returns false without a
            // message. VA_NotReady shows a message and returns false. Any other text returns true.
            string rstSACPGlobalStatusValue = (this.Device as DeviceUI).GetRTSACPGlobalStatus();
            if (!string.IsNullOrEmpty(rstSACPGlobalStatusValue))
            {                
                if ("VA_NotReady" == rstSACPGlobalStatusValue)
                { 
                    return DisplayAlertMessage("res_ValveRTSACPActuatorNotReady");
                }              
            }
            else
            {
                return false;
            }
            return true;
        }
      
        /// <summary>
        /// Displays Alert Message.
        /// </summary>
        /// <param name="messageText"> string.</param>              
        private Boolean DisplayAlertMessage(string messageText)
        {
            // This message resolves its text key through the device's resource provider. The
            // method always returns false, so callers can return its result directly.
            VAMessageBox.Show(this.Device.ResourceProvider, messageText, "res_ApplicationTitle", MessageIcon.InformationIcon, true);
            return false;
        }
    }
}
