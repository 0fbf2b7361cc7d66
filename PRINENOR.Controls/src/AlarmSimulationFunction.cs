using System;
using System.Windows;
using DPI.Data;
using DPI.UI;
using DPI.Common;
using DPI.Client;
using DPI.DeviceUI;
using DPI.Controls;
using DPI.Configuration;

namespace PRINENOR.Controls
{
    /// <summary>
    /// AlarmSimulationFunction Control.
    /// </summary>     
    public class AlarmSimulationFunction : OperationBase
    {
        /// <summary>
        /// These fields live on the instance, so a false result stays false on later Execute calls
        /// of the same object.
        /// </summary>
        private bool result = true;
        private StatusCode statusCode = StatusCode.Bad;
        private string currActuatorMode = string.Empty;

        /// <summary>
        /// Initializes a new instance of the AlarmSimulationFunction class.
        /// Constructor of AlarmSimulationFunction. Constructor has the initialization of instance variables.
        /// </summary>
        public AlarmSimulationFunction(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        }

        /// <summary>
        /// Execute().
        /// Executes Read/Write operations as per the command type and return the results to command action.
        /// </summary>      
        public bool Execute()
        {
            if (null == this._WidgetController || null == this.Device)
            {
                return false;
            }

            // Only TEC2 and Model500 devices support simulation; other models return false without
            // writing.
            if (this.Device.Identity.DeviceModel.Equals("TEC2") || this.Device.Identity.DeviceModel.Equals("Model500"))
            {
                // The control's label sets the direction: a control labelled "res_Simulate" writes
                // false, and any other label writes true.
                if (!ControlDefinition.Label.Equals("res_Simulate"))
                {
                    statusCode = this.Device.Write(ControlDefinition.Name, true);
                }
                else
                {
                    statusCode = this.Device.Write(ControlDefinition.Name, false);
                }
                if (StatusCode.IsError(statusCode))
                {
                    result = false;
                }
                // Any status that is not good, including an uncertain one, shows the error message
                // and fails the operation.
                if (!(StatusCode.IsGood(statusCode)))
                {
                    VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, "res_ErrorOperatingActuator", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    result = false;
                }
            }
            else
            {
                result = false;
            }            
            return result;
        }
    }
}
