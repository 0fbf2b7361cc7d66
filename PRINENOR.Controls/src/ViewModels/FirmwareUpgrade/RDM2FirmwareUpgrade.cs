/*
 * Runs the firmware-upgrade steps for the RDM2 actuator. Each step reads or writes named items on
 * the inherited DeviceObject and returns the outcome as an FWD_RESULT holding a pass flag, a
 * communication status and a status-log key. The version read, bootloader entry and bootloader
 * exit each publish their key through the device's DeviceUI UpdateControlEvent, but only on
 * success. Every one of these steps catches its own exceptions and converts them into a failed,
 * logged result. Abort leaves bootloader mode while the device is still connected, then closes,
 * disposes and disconnects it and drops the DeviceObject reference.
 */
namespace PRINENOR.Controls.ViewModels.FirmwareUpgrade
{
    using System;
    using System.Reflection;
    using System.Threading;
    using PRINENOR.Controls.Events;
    using PRINENOR.Controls.Events.HardwareCommunication;
    using PRINENOR.Controls.Models;
    using System.Runtime.CompilerServices;

    public class RDM2FirmwareUpgrade : LDMRDMFirmwareUpgrade
    {
            /// <summary>
            /// Returns an FWD_RESULT typed as object, and fills version and date from a single
            /// batch read of four device items.
            /// </summary>
            public override object GetActuatorFirmwareVersion( out string version,out string firmwareDate)
            {
                // Out parameters must be assigned on every return path. These empty strings are
                // what a caller sees whenever the read does not succeed.
                version = string.Empty;
                firmwareDate = string.Empty;
                FWD_RESULT result = new FWD_RESULT();
                SOLRELIO.Data.ItemCollection itemCollection = new SOLRELIO.Data.ItemCollection();
                SOLRELIO.Data.ItemValueResultCollection itemValueResultCollection = new SOLRELIO.Data.ItemValueResultCollection();
                SOLRELIO.Common.DiagnosticInfoCollection diagnosticInfoCollection = null;
                if (itemCollection != null)
                {
                    // The add order fixes the indexes read below: the three revision parts sit at
                    // 0 to 2 and the date at 3.
                    itemCollection.Add(new SOLRELIO.Data.Item() { Name = "VA_RDM2Revision1" });
                    itemCollection.Add(new SOLRELIO.Data.Item() { Name = "VA_RDM2Revision2" });
                    itemCollection.Add(new SOLRELIO.Data.Item() { Name = "VA_RDM2Revision3" });
                    itemCollection.Add(new SOLRELIO.Data.Item() { Name = "VA_RDM2Date" });
                    // The try turns an exception from the read, the string building or the publish
                    // into a failed result instead of letting it reach the caller.
                    try
                    {
                    this.DeviceObject.Read(new SOLRELIO.Common.OperationContext(), itemCollection, out itemValueResultCollection, out diagnosticInfoCollection);
                    // Any count other than exactly four means a failed read, and both outputs keep
                    // their empty values.
                    if (itemValueResultCollection != null && itemValueResultCollection.Count == 4)
                    {
                        // The revision parts are joined with dots, so values 4, 0 and 7 produce
                        // "4.0.7". The date item is passed on as plain text.
                        version = itemValueResultCollection[0].Value.ToString() + "." + itemValueResultCollection[1].Value.ToString() + "." + itemValueResultCollection[2].Value.ToString();
                        firmwareDate = itemValueResultCollection[3].Value.ToString();
                        result.ResultPass = true;
                        result.CommunicationStatus = SOLRELIO.Common.StatusCode.Good;
                        // The status-log key is published only on success. The failure branch
                        // below just returns its key in the result.
                        result.OperationStatusLog = "res_RDM2ReadSuccess";
                        (this.DeviceObject as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnUpdateFWDStatusLogEvent", ObjectInfo = result.OperationStatusLog });
                    }
                    else
                    {
                        // A failed read sets no MessageBoxInfo, so callers get no error-dialog
                        // data for it, unlike the bootloader steps.
                        result.ResultPass = false;
                        result.CommunicationStatus = SOLRELIO.Common.StatusCode.Bad;
                        result.OperationStatusLog = "res_RDM2ReadFail";
                    }
                    }
                    catch (Exception ex)
                    {
                        // Clearing the outputs again matters when the exception comes after
                        // version was already assigned. For example, a null date value throwing in
                        // ToString would otherwise leave a filled version beside an empty date.
                        version = string.Empty;
                        firmwareDate = string.Empty;
                        result.ResultPass = false;
                        result.CommunicationStatus = SOLRELIO.Common.StatusCode.Bad;
                        result.OperationStatusLog = "res_RDM2ReadFail";
                        SOLRELIO.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred while reading RDM2 firmware version.", ex);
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
                // The status code returned by the write decides success. The item is not read back
                // to confirm the mode.
                if (SOLRELIO.Common.StatusCode.IsGood(this.DeviceObject.Write("VA_RDM2BootloaderMode", true)))
                {
                    result.ResultPass = true;
                    result.CommunicationStatus = SOLRELIO.Common.StatusCode.Good;
                    result.OperationStatusLog = "res_RDM2StartBootLoaderSuccess";
                    (this.DeviceObject as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnUpdateFWDStatusLogEvent", ObjectInfo = result.OperationStatusLog });
                }
                else
                {
                    result.ResultPass = false;
                    result.CommunicationStatus = SOLRELIO.Common.StatusCode.Bad;
                    result.OperationStatusLog = "res_RDM2StartBootLoaderFail";
                    result.MessageBoxInfo = new MessageBoxInfo("res_RDM2StartBootLoaderFail", "res_ApplicationTitle", MessageIcon.ErrorIcon);
                }
            }
            catch (Exception ex)
            {
                // This also handles an exception thrown by the publish after a good write, so that
                // case reports failure even though the mode item was written.
                result.ResultPass = false;
                result.CommunicationStatus = SOLRELIO.Common.StatusCode.Bad;
                result.OperationStatusLog = "res_RDM2StartBootLoaderFail";
                result.MessageBoxInfo = new MessageBoxInfo("res_RDM2StartBootLoaderFail", "res_ApplicationTitle", MessageIcon.ErrorIcon);
                SOLRELIO.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred while putting RDM2 in Boot loader Mode", ex);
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
                // A good write status is taken as success without confirming the device has left
                // bootloader mode.
                if (SOLRELIO.Common.StatusCode.IsGood(this.DeviceObject.Write("VA_RDM2BootloaderMode", false)))
                {
                    result.ResultPass = true;
                    result.CommunicationStatus = SOLRELIO.Common.StatusCode.Good;
                    result.OperationStatusLog = "res_RDM2StopBootLoaderSuccess";
                    (this.DeviceObject as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnUpdateFWDStatusLogEvent", ObjectInfo = result.OperationStatusLog });
                }
                else
                {
                    result.ResultPass = false;
                    result.CommunicationStatus = SOLRELIO.Common.StatusCode.Bad;
                    result.OperationStatusLog = "res_RDM2StopBootLoaderFail";
                    result.MessageBoxInfo = new MessageBoxInfo("res_RDM2StopBootLoaderFail", "res_ApplicationTitle", MessageIcon.ErrorIcon);
                }
            }
            catch (Exception ex)
            {
                result.ResultPass = false;
                result.CommunicationStatus = SOLRELIO.Common.StatusCode.Bad;
                result.OperationStatusLog = "res_RDM2StopBootLoaderFail";
                result.MessageBoxInfo = new MessageBoxInfo("res_RDM2StopBootLoaderFail", "res_ApplicationTitle", MessageIcon.ErrorIcon);
                SOLRELIO.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred while removing RDM2 from Boot loader Mode.", ex);
            }
            return result;
        }

        /// <summary>
        /// Tears down the device connection and reports success unless a step throws. With no
        /// DeviceObject it returns the preset success at once.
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
                    // Leaving bootloader mode has to happen before Stop, Close and Disconnect
                    // because it writes through the open device. Its result is ignored, so a
                    // failed write still lets the teardown continue.
                    StopBootloader();
                    DeviceObject.Stop();
                    DeviceObject.Close();
                    (DeviceObject as DeviceUI).PausePolling();
                    (DeviceObject as DeviceUI).CloseWidget();
                    (DeviceObject as DeviceUI).DisposeDeviceUI();
                    DeviceObject.Disconnect();
                    // Dropping the reference makes a repeated Abort skip the teardown and succeed.
                    // If any earlier step throws, the steps after it and this reset are skipped
                    // and the reference is kept.
                    DeviceObject = null;
                }
            }
            catch (Exception)
            {
                // Any exception during the teardown overwrites the preset success values with the
                // abort-failed key.
                result.ResultPass = false;
                result.CommunicationStatus = SOLRELIO.Common.StatusCode.Bad;
                result.OperationStatusLog = "res_FWAbortFailed";
            }
            return result;
        }

    }
}
