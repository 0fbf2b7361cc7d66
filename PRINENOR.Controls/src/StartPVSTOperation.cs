/*
 * Starts a PVST by pulsing the VA_StartPVST item on the device and reports the outcome in a
 * message box. Only an RTS device on a dpi.modbus.serial.tcp connection is written to. Any other
 * device leaves the status Bad, so the user sees the failure message and Execute returns false.
 */
using DPI.Common;
using DPI.Controls;
using DPI.DeviceUI;
using DPI.UI;
using System;
using System.Reflection;
using System.Threading;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Start PVST Operation
    /// </summary>
    public class StartPVSTOperation : OperationBase
    {
        #region - Constructor -

        public StartPVSTOperation(IWidgetController deviceDataConfiguration) : base(deviceDataConfiguration)
        { }

        #endregion - Constructor -

        #region - Execute -

        /// <summary>
        /// Execute the Start PVST Operation
        /// </summary>
        /// <returns>Operation status</returns>
        public bool Execute()
        {
            StatusCode result = StatusCode.Bad;
            bool isStarted = true;
            try
            {
                // The device model and connection type must both match. No other combination
                // causes a write.
                if (Device.Identity.DeviceModel.Equals("RTS") && Device.Identity.ConnectionType == "dpi.modbus.serial.tcp")
                {
                    // Only the status of the first write decides success. The pulse writes 4096,
                    // waits, then writes 0, and the status of the resetting write is ignored.
                    result = Device.Write("VA_StartPVST", 4096);
                    // Blocks the calling thread for 2000 ms, so the value stays at 4096 for at
                    // least that long before it is reset.
                    System.Threading.Thread.Sleep(2000);
                    Device.Write("VA_StartPVST", 0);
                }

                if (StatusCode.IsGood(result))
                {
                    // The message box uses the application's resource provider, while the text
                    // pieces come from the device's provider and are joined with a space.
                    VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, Device.ResourceProvider.GetString("res_PVSTStart") + " " + Device.ResourceProvider.GetString("res_CommandSendSuccessfully"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                    isStarted = true;
                }
                else
                {
                    VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, Device.ResourceProvider.GetString("res_PVSTStart") + " " + Device.ResourceProvider.GetString("res_OperationIsNotSuccessful"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    isStarted = false;
                }
            }
            catch (Exception e)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred while StartPVSTOperation", e);
            }
            // isStarted starts true, so an exception thrown before the status check makes the method
            // return true.
            return isStarted;
        }

        #endregion - Execute -


    }
}
