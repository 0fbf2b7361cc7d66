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
using DPI.XTERS232;

namespace PRINENOR.Controls
{
    /// <summary>
    /// This class enables write protection on the device.
    /// </summary>
    public class WriteProtectOperation : OperationBase
    {
        /// <summary>
        /// This constructor initializes all variables in the class.
        /// It receives IDeviceDataConfiguration as input and initializes
        /// corresponding device specific variables
        /// </summary>
        public WriteProtectOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        }

        /// <summary>
        /// This method executes the write protect recipe, 
        /// </summary>
        public bool Execute()
        {
            // Starting at Bad means an exception from the write makes this return false.
            var status = StatusCode.Bad;
            try
            {
                {
                    // Applied to every device model with no model check; true turns write
                    // protection on.
                    status = this.Device.Write("VA_WriteProtect", true);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Exception occurred while Enabling write protect", ex);
            }

            return StatusCode.IsGood(status) ? true : false;
        }
    }
}
