using System;
using System.Reflection;
using System.Threading;
using System.Windows.Controls;
using DPI;
using DPI.Common;
using DPI.Configuration;
using DPI.DeviceUI;
using DPI.UI;
using DPI.UI.Resources;

namespace PRINENOR.Controls
{
    /// <summary>
    /// This class performs all the operations related to Alarm Simulation.
    /// </summary>
    public class AlarmSimulationOperation : OperationBase
    {
        /// <summary>
        /// This constructor initializes all variables in the class.
        /// It receives IDeviceDataConfiguration as input and initializes
        /// corresponding device specific variables
        /// </summary>
        public AlarmSimulationOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        }

        /// <summary>
        /// This method toggles the alarm simulation and leaves setup mode.
        /// </summary>
        public bool Execute()
        {
            // Starting at Bad makes unsupported models return false.
            var status = StatusCode.Bad;
            try
            {
                // Only TEC2 and Model500 support alarm simulation.
                if (this.Device.Identity.DeviceModel == "TEC2" || this.Device.Identity.DeviceModel == "Model500")
                {
                    Object recipeResult = null;
                    // The current state is read first so it can be inverted; a failed read throws,
                    // is logged, and returns false.
                    status = this.Device.Read("VA_SimulateAlarmEnabledStatus", out recipeResult);
                    if (StatusCode.IsError(status) || recipeResult == null)
                        throw new Exception("Error while reading VA_SimulateAlarmEnabledStatus");
                    // Writes the opposite of the state just read.
                    if (Convert.ToBoolean(recipeResult))
                    {
                        status = this.Device.Write("VA_SimulateAlarmEnabledStatus", false);
                    }
                    else
                    {
                        status = this.Device.Write("VA_SimulateAlarmEnabledStatus", true);

                    }
                    var toggleStatus = status;
                    // Setup mode is left after the toggle either way; a failed toggle still
                    // decides the returned result.
                    status = this.Device.Write("VA_SetupMode", false);
                    if (!StatusCode.IsGood(toggleStatus))
                        status = toggleStatus;
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Exception occurred while ClearAlarmSimulationOperation", ex);
            }

            return StatusCode.IsGood(status) ? true : false;
        }
    }
}
