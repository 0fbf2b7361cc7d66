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
    /// This class performs all the operations related to clearing the CPU reset flag
    /// </summary>
    public class ClearCPUResetOperation : OperationBase
    {
        /// <summary>
        /// This constructor initializes all variables in the class.
        /// It receives IDeviceDataConfiguration as input and initializes
        /// corresponding device specific variables
        /// </summary>
        public ClearCPUResetOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        }

        /// <summary>
        /// This method clears the CPU reset flag and reports the outcome
        /// </summary>
        public bool Execute()
        {
            // The result depends only on the single write below; there is no try block, so
            // exceptions reach the caller.
            var status = StatusCode.Bad;

            status = this.Device.Write("VA_CPUHasReset", false);
            // Requires exactly the Good code; any other status, even a non-error one, shows the
            // failure message.
            if (status == StatusCode.Good.Code)
            {

                VAMessageBox.Show(this.Device.ResourceProvider, this.Device.ResourceProvider.GetString("res_ClearCPUResetSuccessful"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
            }
            else
            {
                VAMessageBox.Show(this.Device.ResourceProvider, this.Device.ResourceProvider.GetString("res_ClearCPUResetNotSuccessful"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
            }
           

            return StatusCode.IsGood(status) ? true : false;
        }

   
    }
}
