/*
 * Runs the firmware-upgrade steps for the RDM1 actuator. Each step reads or writes named items on
 * the inherited DeviceObject and returns the outcome as an FWD_RESULT holding a pass flag, a
 * communication status and a status-log key. Reading the version, entering bootloader mode and
 * leaving it each publish their status-log key through the device's DeviceUI UpdateControlEvent,
 * but only when they succeed. Abort calls StopBootloader first, while the device is still
 * connected, and then tears down and releases DeviceObject. The other methods rely on DeviceObject
 * being set and being a DeviceUI.
 */
namespace PRINENOR.Controls.ViewModels.FirmwareUpgrade
{
    using System;
    using System.Reflection;
    using System.Threading;
    using PRINENOR.Controls.Events;
    using PRINENOR.Controls.Models;
    using System.Runtime.CompilerServices;
    using PRINENOR.Controls.Events.HardwareCommunication;

    public class RDM1FirmwareUpgrade : LDMRDMFirmwareUpgrade
    {

    /// <summary>
    /// Returns an FWD_RESULT typed as object, and fills version and date from one batch read of
    /// four device items.
    /// </summary>
    public override object GetActuatorFirmwareVersion( out string version,out string firmwareDate)
            {
                // C# requires out parameters to be assigned on every return path. These empty
                // strings are what callers receive when the read fails.
                version = string.Empty;
                firmwareDate = string.Empty;
                FWD_RESULT result = new FWD_RESULT();
                SOLRELIO.Data.ItemCollection itemCollection = new SOLRELIO.Data.ItemCollection();
                SOLRELIO.Data.ItemValueResultCollection itemValueResultCollection = new SOLRELIO.Data.ItemValueResultCollection();
                SOLRELIO.Common.DiagnosticInfoCollection diagnosticInfoCollection = null;
                if (itemCollection != null)
                {
                    // The order of these four adds fixes the result indexes used below: the three
                    // revision parts sit at 0 to 2 and the date at 3.
                    itemCollection.Add(new SOLRELIO.Data.Item() { Name = "VA_RDM1Revision1" });
                    itemCollection.Add(new SOLRELIO.Data.Item() { Name = "VA_RDM1Revision2" });
                    itemCollection.Add(new SOLRELIO.Data.Item() { Name = "VA_RDM1Revision3" });
                    itemCollection.Add(new SOLRELIO.Data.Item() { Name = "VA_RDM1Date" });
                    // There is no try block here, so an exception from the read or from the string
                    // building propagates to the caller instead of becoming a failed result.
                    this.DeviceObject.Read(new SOLRELIO.Common.OperationContext(), itemCollection, out itemValueResultCollection, out diagnosticInfoCollection);
                    // Any count other than exactly four counts as a failed read, and both outputs
                    // keep their empty values.
                    if (itemValueResultCollection != null && itemValueResultCollection.Count == 4)
                    {
                        // The revision parts are joined with dots, so values 2, 5 and 13 give
                        // "2.5.13". The date is passed on as its own text.
                        version = itemValueResultCollection[0].Value.ToString() + "." + itemValueResultCollection[1].Value.ToString() + "." + itemValueResultCollection[2].Value.ToString();
                        firmwareDate = itemValueResultCollection[3].Value.ToString();
                        result.ResultPass = true;
                        result.CommunicationStatus = SOLRELIO.Common.StatusCode.Good;
                        // Only the success path publishes its status-log key. The failure branch
                        // just returns its key in the result.
                        result.OperationStatusLog = "res_RDM1ReadSuccess";
                        (this.DeviceObject as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnUpdateFWDStatusLogEvent", ObjectInfo = result.OperationStatusLog });
                    }
                    else
                    {
                        // A failed read sets no MessageBoxInfo, unlike the bootloader steps, so
                        // callers get no error-dialog data for it.
                        result.ResultPass = false;
                        result.CommunicationStatus = SOLRELIO.Common.StatusCode.Bad;
                        result.OperationStatusLog = "res_RDM1ReadFail";
                    }
                }
                return result;
            }

        /// <summary>
        /// Enters bootloader mode by writing true to the mode item. On failure the result also
        /// carries a MessageBoxInfo for an error dialog.
        /// </summary>
        protected override object StartBootloader()
        {
            FWD_RESULT result = new FWD_RESULT();
            try
            {
                // The status code returned by the write decides the branch. A good code counts as
                // success without reading the item back.
                if (SOLRELIO.Common.StatusCode.IsGood(this.DeviceObject.Write("VA_RMD1BootloaderMode", true)))
                {
                    result.ResultPass = true;
                    result.CommunicationStatus = SOLRELIO.Common.StatusCode.Good;
                    result.OperationStatusLog = "res_RDM1StartBootLoaderSuccess";
                    (this.DeviceObject as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnUpdateFWDStatusLogEvent", ObjectInfo = result.OperationStatusLog });
                }
                else
                {
                    result.ResultPass = false;
                    result.CommunicationStatus = SOLRELIO.Common.StatusCode.Bad;
                    result.OperationStatusLog = "res_RDM1StartBootLoaderFail";
                    result.MessageBoxInfo = new MessageBoxInfo("res_RDM1StartBootLoaderFail", "res_ApplicationTitle", MessageIcon.ErrorIcon);
                }
            }
            catch (Exception ex)
            {
                // Exceptions end up here, including one thrown by the publish after a good write.
                // They turn the result into a failure, which is logged with the thread id and the
                // assembly, type and method name.
                result.ResultPass = false;
                result.CommunicationStatus = SOLRELIO.Common.StatusCode.Bad;
                result.OperationStatusLog = "res_RDM1StartBootLoaderFail";
                result.MessageBoxInfo = new MessageBoxInfo("res_RDM1StartBootLoaderFail", "res_ApplicationTitle", MessageIcon.ErrorIcon);
                SOLRELIO.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred while putting RDM 1 in Boot loader Mode.", ex);
            }
            return result;
        }

        /// <summary>
        /// Mirrors StartBootloader but writes false to the same mode item to leave bootloader mode.
        /// </summary>
        protected override object StopBootloader()
        {

            FWD_RESULT result = new FWD_RESULT();
            try
            {
                if (SOLRELIO.Common.StatusCode.IsGood(this.DeviceObject.Write("VA_RMD1BootloaderMode", false)))
                {
                    result.ResultPass = true;
                    result.CommunicationStatus = SOLRELIO.Common.StatusCode.Good;
                    result.OperationStatusLog = "res_RDM1StopBootLoaderSuccess";
                    (this.DeviceObject as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnUpdateFWDStatusLogEvent", ObjectInfo = result.OperationStatusLog });
                }
                else
                {
                    result.ResultPass = false;
                    result.CommunicationStatus = SOLRELIO.Common.StatusCode.Bad;
                    result.OperationStatusLog = "res_RDM1StopBootLoaderFail";
                    result.MessageBoxInfo = new MessageBoxInfo("res_RDM1StopBootLoaderFail", "res_ApplicationTitle", MessageIcon.ErrorIcon);
                }
            }
            catch (Exception ex)
            {
                result.ResultPass = false;
                result.CommunicationStatus = SOLRELIO.Common.StatusCode.Bad;
                result.MessageBoxInfo = new MessageBoxInfo("res_RDM1StopBootLoaderFail", "res_ApplicationTitle", MessageIcon.ErrorIcon);
                result.OperationStatusLog = "res_RDM1StopBootLoaderFail";
                // This catch logs only a resource key and the exception, without the thread id and
                // method path that StartBootloader logs.
                SOLRELIO.Log.ErrorException("res_UnexpectedError", ex);
            }
            return result;
        }

        /// <summary>
        /// Tears down the device connection and reports success unless a step throws. With no
        /// DeviceObject it returns the preset success straight away.
        /// </summary>
        public override object Abort()
        {
            FWD_RESULT result = new FWD_RESULT();
            result.ResultPass = true;
            result.CommunicationStatus = SOLRELIO.Common.StatusCode.Good;
            result.OperationStatusLog = "res_FWAbortSuccessful";
            try
            {
                if (DeviceObject != null)
                {
                    // Leaving bootloader mode comes before Stop, Close and Disconnect because it
                    // writes through the still-open device. Its result is not checked, so a failed
                    // write does not halt the teardown.
                    StopBootloader();
                    DeviceObject.Stop();
                    DeviceObject.Close();
                    (DeviceObject as DeviceUI).PausePolling();
                    (DeviceObject as DeviceUI).CloseWidget();
                    (DeviceObject as DeviceUI).DisposeDeviceUI();
                    DeviceObject.Disconnect();
                    // Clearing the reference makes a later Abort skip the teardown and report
                    // success. If an earlier step throws, the remaining steps and this reset are
                    // skipped and the reference is kept.
                    DeviceObject = null;
                }
            }
            catch (Exception)
            {
                // Any exception from the teardown replaces the preset success values with the
                // abort-failed key.
                result.ResultPass = false;
                result.CommunicationStatus = SOLRELIO.Common.StatusCode.Bad;
                result.OperationStatusLog = "res_FWAbortFailed";
            }
            return result;
        }

    }
}
