/*
 * Adds LDM-specific bootloader control and abort handling. Entering and leaving the bootloader are
 * done by writing true or false to the VA_LDMBootloaderMode item. Each returns an FWD_RESULT whose
 * OperationStatusLog holds a success or failure resource key. On success the key is published to
 * the status-log window; on failure or exception a MessageBoxInfo error is attached instead, for
 * the caller to show. Abort leaves bootloader mode and then tears down the device and its UI.
 */
using DPI;
using DPI.Common;
using DPI.Data;
using DPIDevice.FireflyModbus;
using System;
using PRINENOR.Controls.Events; 

namespace PRINENOR.Controls.ViewModels.FirmwareUpgrade
{
    public class LDMFirmwareUpgrade : LDMRDMFirmwareUpgrade
    {
        protected override object StartBootloader()
        {
            FWD_RESULT statusObject;
            statusObject = default(FWD_RESULT);
            try
            {
                // Write returns a status code, and only a good code counts as entering bootloader
                // mode.
                if (StatusCode.IsGood(DeviceObject.Write("VA_LDMBootloaderMode", true)))
                {
                    statusObject.ResultPass = true;
                    statusObject.CommunicationStatus = StatusCode.Good;
                    statusObject.OperationStatusLog = "res_LDMStartBootLoaderSuccess";
                    
                    (DeviceObject as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo
                    {
                        EventName = "OnUpdateFWDStatusLogEvent",
                        ObjectInfo = statusObject.OperationStatusLog
                    });
                }
                else
                {
                    statusObject.ResultPass = false;
                    statusObject.CommunicationStatus = StatusCode.Bad;
                    statusObject.OperationStatusLog = "res_LDMStartBootLoaderFail";
                    // The failure path publishes no event; the message box info carries resource
                    // keys for the error text and the application title.
                    statusObject.MessageBoxInfo = new MessageBoxInfo("res_LDMStartBootLoaderFail", "res_ApplicationTitle", MessageIcon.ErrorIcon);

                }

            }
            catch (Exception ex)
            {
                statusObject.ResultPass = false;
                statusObject.CommunicationStatus = StatusCode.Bad;
                // Logs the thread id and an Assembly.Type.Method label along with the exception,
                // then returns the same failure key and message box as a bad write.
                Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception occurred while putting LDM in Boot loader Mode.", ex);
                statusObject.OperationStatusLog = "res_LDMStartBootLoaderFail"; 
                statusObject.MessageBoxInfo = new MessageBoxInfo("res_LDMStartBootLoaderFail", "res_ApplicationTitle", MessageIcon.ErrorIcon);
            }
            return statusObject;
        }

        /// <summary>
        /// Mirrors StartBootloader, writing false to leave bootloader mode, with its own Stop
        /// resource keys.
        /// </summary>
        protected override object StopBootloader()
        {
            FWD_RESULT statusObject;
            statusObject = default(FWD_RESULT);
            try
            {
                if (StatusCode.IsGood(DeviceObject.Write("VA_LDMBootloaderMode", false)))
                {
                    statusObject.ResultPass = true;
                    statusObject.CommunicationStatus = StatusCode.Good;
                    statusObject.OperationStatusLog = "res_LDMStopBootLoaderSuccess";

                    (DeviceObject as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo
                    {
                        EventName = "OnUpdateFWDStatusLogEvent",
                        ObjectInfo = statusObject.OperationStatusLog
                    });
                }
                else
                {
                    statusObject.ResultPass = false;
                    statusObject.CommunicationStatus = StatusCode.Bad;
                    statusObject.OperationStatusLog = "res_LDMStopBootLoaderFail";
                    statusObject.MessageBoxInfo = new MessageBoxInfo("res_LDMStopBootLoaderFail", "res_ApplicationTitle", MessageIcon.ErrorIcon);

                }
            }
            catch (Exception ex)
            {
                statusObject.ResultPass = false;
                statusObject.CommunicationStatus = StatusCode.Bad;
                statusObject.OperationStatusLog = "res_LDMStopBootLoaderFail";
                statusObject.MessageBoxInfo = new MessageBoxInfo("res_LDMStopBootLoaderFail", "res_ApplicationTitle", MessageIcon.ErrorIcon);
                Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception occurred while removing LDM from Boot loader Mode.", ex);
            }
            return statusObject;
        }
        /// <summary>
        /// Starts from a success result, which becomes a failure only if a teardown step throws.
        /// StopBootloader's own result is ignored, so a bad write does not mark the abort as
        /// failed.
        /// </summary>
        public override object Abort()
        {
            //call shut down device and dispose
            FWD_RESULT statusObject;
            statusObject = default(FWD_RESULT);
            statusObject.ResultPass = true;
            statusObject.CommunicationStatus = StatusCode.Good;
            statusObject.OperationStatusLog = "res_FWAbortSuccessful";
            try
            {
                // Without a device this returns success and does nothing.
                if (DeviceObject != null)
                {
                    //Stop Bootloader mode
                    StopBootloader();
                    //Stop the polling mechanism
                    DeviceObject.Stop();

                    //Close Device
                    DeviceObject.Close();

                    (DeviceObject as DeviceUI).PausePolling();
                    (DeviceObject as DeviceUI).CloseWidget();
                    (DeviceObject as DeviceUI).DisposeDeviceUI();
                    DeviceObject.Disconnect();

                    // Cleared only after every step succeeds; if any step throws, the rest are
                    // skipped and the reference is kept.
                    DeviceObject = null;
                }
            }
            catch
            {
                // The exception is not logged; only the failure key is returned.
                statusObject.ResultPass = false;
                statusObject.CommunicationStatus = StatusCode.Bad;
                statusObject.OperationStatusLog = "res_FWAbortFailed";
            }
            return statusObject;
        }
    }
}
