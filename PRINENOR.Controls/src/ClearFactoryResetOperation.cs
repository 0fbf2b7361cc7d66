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
    /// This class performs all the operations related to reset to factory
    /// </summary>
    public class ClearFactoryResetOperation : OperationBase
    {
        /// <summary>
        /// This constructor initializes all variables in the class.
        /// It receives IDeviceDataConfiguration as input and initializes
        /// corresponding device specific variables
        /// </summary>
        public ClearFactoryResetOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        }

        /// <summary>
        /// This method executes the reset to factory recipe
        /// </summary>
        public bool Execute()
        {
            // No try block, so exceptions from the write reach the caller.
            var status = StatusCode.Bad;

            // A single write of true starts the factory reset; no confirmation or message is shown
            // here.
            status = this.Device.Write("VA_ResetToFactory", true);
            return StatusCode.IsGood(status) ? true : false;
        }

   
    }
}
