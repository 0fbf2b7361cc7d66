/*
 * Triggers the multiturn sensor calibration on the device by writing 1 to
 * VA_MultiturnSensorCalibration. It shows a success or failure message from the resource keys and
 * returns whether the device status was good.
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
    class MultiturnSensorCalibrationOperation : OperationBase, IOperation
    {
        bool result = true;
        public MultiturnSensorCalibrationOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        }

        public bool Execute()
        {
            // Kept as Bad until Write returns, so an exception thrown by Write makes Execute
            // return false.
            StatusCode statusCode = StatusCode.Bad;
            try
            {
                statusCode = this.Device.Write("VA_MultiturnSensorCalibration", 1);
                // Any status that StatusCode.IsGood rejects counts as failure and shows the error
                // message.
                if (StatusCode.IsGood(statusCode) == false)
                {
                    VAMessageBox.Show(Device.ResourceProvider, "res_MultiturnSensorCalibrationOperationFailed", "res_ApplicationTitle", MessageIcon.ErrorIcon);
                    result = false;
                }
                else if (StatusCode.IsGood(statusCode))
                {
                    VAMessageBox.Show(Device.ResourceProvider, "res_MultiturnSensorCalibrationOperationSuccess", "res_ApplicationTitle", MessageIcon.InformationIcon);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged with the current thread id and are not rethrown. An
                // exception raised by the success message box after a good write still lets the
                // method return true.
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception occurred while MultiturnSensorCalibrationOperation", ex);
            }
            return StatusCode.IsGood(statusCode) ? true : false;
        }
    }
}
