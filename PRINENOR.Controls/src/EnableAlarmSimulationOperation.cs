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
    public class EnableAlarmSimulationOperation : OperationBase
    {
        /// <summary>
        /// This constructor initializes all variables in the class.
        /// It receives IDeviceDataConfiguration as input and initializes
        /// corresponding device specific variables
        /// </summary>
        public EnableAlarmSimulationOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        }

        /// <summary>
        /// This method executes the Alarm Simulation recipe,
        /// </summary>
        public bool Execute()
        {
            // Starting at Bad makes unsupported models return false.
            var status = StatusCode.Bad;
            try
            {
                // Only TEC2 and Model500 support alarm simulation; this always sets it on,
                // whatever its current state.
                if (this.Device.Identity.DeviceModel == "TEC2" || this.Device.Identity.DeviceModel == "Model500")
                {
                    status = this.Device.Write("VA_SimulateAlarmEnabledStatus", true);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Exception occurred while EnableAlarmSimulationOperation", ex);
            }

            return StatusCode.IsGood(status) ? true : false;
        }
    }
}
