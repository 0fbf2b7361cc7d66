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
    /// This class performs all the operations related to Convert to TEC2
    /// </summary>
    public class ConvertToTEC2Operation : OperationBase
    {
        /// <summary>
        /// This constructor initializes all variables in the class.
        /// It receives IDeviceDataConfiguration as input and initializes
        /// corresponding device specific variables
        /// </summary>
        public ConvertToTEC2Operation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        }

        /// <summary>
        /// This method executes the Convert to TEC2 recipe within setup mode
        /// </summary>
        public bool Execute()
        {
            var status = StatusCode.Bad;
            // The conversion write is done inside setup mode, so setup mode is entered first and a
            // failure stops here.
            status = this.Device.Write("VA_SetupMode", true);
            if (StatusCode.IsError(status))
            {
                VAMessageBox.Show(this.Device.ResourceProvider, this.Device.ResourceProvider.GetString("res_ConvertToTEC2NotSuccessful"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Error while exiting setup mode");
                return false;
            }

            // The conversion is triggered by writing false to this point.
            status = this.Device.Write("VA_ConvertToTEC2", false);
            if (status == StatusCode.Good.Code)
            {

                // Setup mode is left after a good conversion write.
                status = this.Device.Write("VA_SetupMode", false);
                if (StatusCode.IsError(status))
                {
                    VAMessageBox.Show(this.Device.ResourceProvider, this.Device.ResourceProvider.GetString("res_ConvertToTEC2NotSuccessful"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Error while exiting setup mode");
                    return false;

                }
                VAMessageBox.Show(this.Device.ResourceProvider, this.Device.ResourceProvider.GetString("res_ConvertToTEC2Successful"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);

            }
            else
            {
                // After a failed conversion write, setup mode is still left; the conversion
                // status is kept as the result.
                this.Device.Write("VA_SetupMode", false);
                VAMessageBox.Show(this.Device.ResourceProvider, this.Device.ResourceProvider.GetString("res_ConvertToTEC2NotSuccessful"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
            }
           

            // Reflects the last write made, the conversion or the setup mode exit.
            return StatusCode.IsGood(status) ? true : false;
        }

   
    }
}
