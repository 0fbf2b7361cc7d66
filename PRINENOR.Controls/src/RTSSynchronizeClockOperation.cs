/*
 * Sets the device clock to the PC's current UTC time after the user confirms. The time goes to the
 * VA_RTSSynchronizeClock item as whole seconds since the Unix epoch, packed into four bytes.
 * Execute returns whether the device accepted the write.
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
    class RTSSynchronizeClockOperation : OperationBase, IOperation
    {
        bool result = true;
        public RTSSynchronizeClockOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        }

        public bool Execute()
        {
            // Any answer other than Yes returns false without touching the device or showing a
            // further message.
            if (VAMessageBox.Show_YesNo(Device.ResourceProvider, Device.ResourceProvider.GetString("res_ClockSynchronizationMessage"), "res_ApplicationTitle", MessageIcon.QuestionIcon) != System.Windows.MessageBoxResult.Yes)
                return false;
            
            StatusCode statusCode = StatusCode.Bad;
            try
            {
                byte[] data = new byte[4];
                // The int cast truncates TotalSeconds toward zero, dropping the fractional part.
                int unixTime = (int)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
                // Bytes go most significant first: a value of 0x12345678 becomes 12 34 56 78.
                data[0] = (byte)(unixTime >> 24);
                data[1] = (byte)(unixTime >> 16);
                data[2] = (byte)(unixTime >> 8);
                data[3] = (byte)(unixTime);
                statusCode = this.Device.Write("VA_RTSSynchronizeClock", data);
                if (StatusCode.IsGood(statusCode) == false)
                {
                    VAMessageBox.Show(Device.ResourceProvider, "res_SynchronizeClockOperationFailed", "res_ApplicationTitle", MessageIcon.ErrorIcon);
                    result = false;
                }
                else if (StatusCode.IsGood(statusCode))
                {
                    VAMessageBox.Show(Device.ResourceProvider, "res_SynchronizeClockOperationSuccess", "res_ApplicationTitle", MessageIcon.InformationIcon);
                }
            }
            catch (Exception ex)
            {
                // Logs the exception. Because statusCode is still Bad when the conversion or Write
                // throws, the method then returns false.
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception occurred while RTSSynchronizeClockOperation", ex);
            }
            return StatusCode.IsGood(statusCode) ? true : false;
        }
    }
}
