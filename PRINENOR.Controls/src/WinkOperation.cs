/*
 * Sends a wink command to the device. Modbus writes true and every other protocol writes false. An
 * error status shows a failure message, and the method returns whether the write status is good.
 */
using System;
using System.Reflection;
using System.Threading;
using DPI.Common;
using DPI.UI;
using DPI.DeviceUI;

namespace PRINENOR.Controls
{
    public class WinkOperation : OperationBase, IOperation
    {
        public WinkOperation(IWidgetController deviceDataConfiguration) : base(deviceDataConfiguration) { }

        public bool Execute()
        {
            bool result = true;
            StatusCode writeStatus = StatusCode.Bad;
            try {
                if (Device.Identity.ProtocolType == Database.ProtocolType.Modbus.ToString()) {
                    writeStatus = Device.Write("VA_Wink", true);
                } else {
                    writeStatus = Device.Write("VA_Wink", false);
                }
                if (StatusCode.IsError(writeStatus)) {
                    result = false;
                }
                if (!result) {
                        VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_WinkFailureMsg"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                }
            } catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Exception occurred while WinkOperation", ex);
            }
            // If Device.Write throws, writeStatus stays Bad, so the exception is logged and false
            // is returned without a message.
            return StatusCode.IsGood(writeStatus) ? true : false;
        }
    }
}
