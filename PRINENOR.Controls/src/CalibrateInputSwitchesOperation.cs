/*
 * Asks the device to calibrate its input switches by writing 1 to the VA_CalibrateInputSwitches
 * item. It then shows a success or failure message. Execute's return value comes only from the
 * status code the write returned.
 */
using System;
using System.Reflection;
using System.Threading;
using DPI.Common;
using DPI.DeviceUI;
using DPI.UI;
using VA.Core;

namespace PRINENOR.Controls
{
    class CalibrateInputSwitchesOperation : OperationBase, IOperation
    {
        bool result = true;
        public CalibrateInputSwitchesOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        }

        public bool Execute()
        {
            // Starts as Bad so that a Write that throws leaves the method returning false.
            StatusCode statusCode = StatusCode.Bad;
            try
            {
                statusCode = this.Device.Write("VA_CalibrateInputSwitches", 1);
                if (StatusCode.IsGood(statusCode) == false)
                {
                    VAMessageBox.Show(Device.ResourceProvider, "res_CalibrateInputSwitchesOperationFailed", "res_ApplicationTitle", MessageIcon.ErrorIcon);
                    result = false;
                }
                else if (StatusCode.IsGood(statusCode))
                {
                    VAMessageBox.Show(Device.ResourceProvider, "res_CalibrateInputSwitchesOperationSuccess", "res_ApplicationTitle", MessageIcon.InformationIcon);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged under the assembly, class and method name, and no
                // message box is shown. The return below then reads the status as it stood before
                // the throw.
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception occurred while CalibrateInputSwitchesOperation", ex);
            }
            return StatusCode.IsGood(statusCode) ? true : false;
        }
    }
}
