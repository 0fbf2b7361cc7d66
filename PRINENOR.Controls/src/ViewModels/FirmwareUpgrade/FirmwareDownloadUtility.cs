/*
 * Reads a device's CCM firmware version and runs firmware upgrades by asking FirmwareFactory for
 * one upgrader per firmware kind, attaching the device to it and calling it. The field
 * FirmwareDownloadType is shared state: GetFirmwareVersion, FWDUpgrade and the FirmwareType setter
 * each replace it, and Abort acts only on whichever upgrader was set last. Progress and status-log
 * updates reach the UI as WidgetInfo events published on the device cast to DeviceUI. A static
 * helper decodes an ASCII build date/time slice out of a raw byte buffer.
 */
using DPI;
using DPI.Common;
using DPI.Data;
using DPI.Localization;
using DPI.Network;
using DPIDevice.FireflyModbus;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using PRINENOR.Controls.Events;
using PRINENOR.Controls.UserMaintenance;

namespace PRINENOR.Controls.ViewModels.FirmwareUpgrade
{
    public class FirmwareDownloadUtility
    {
        const int ZeroPercent = 0;
        /// <summary>
        /// The radio button for firmware selected.
        /// </summary>
        IFirmwareUpgrade FirmwareDownloadType;

        /// <summary>
        /// The device which will be upgraded.
        /// </summary>
        private IDevice Device { get; set; }

        /// <summary>
        /// The resource provider for this view
        /// </summary>
        private IResourceProvider ResourceProvider { get; set; }

        /// <summary>
        /// Assigning here replaces the upgrader that a later Abort call reaches.
        /// </summary>
        public IFirmwareUpgrade FirmwareType
        {
            get
            {
                return FirmwareDownloadType;
            }
            set
            {
                FirmwareDownloadType = value;
            }
        }
        /// <summary>Initializes a new instance of the <see cref="FirmwareDownloadUtility"/> class.</summary>
        /// <param name="device"></param>
        /// <param name="resourceProvider"></param>
        public FirmwareDownloadUtility(IDevice device, IResourceProvider resourceProvider)
        {
            Device = device;
            ResourceProvider = resourceProvider;
        }

        /// <summary>for getting firmware version present in device; you can use return object to check descritive message/to show popup messages</summary>
        /// <param name="version">version of firmware present in device.</param>
        /// <param name="firmwareDate">build date of firmware present in device.</param>
        /// <returns>Returns FWD_RESULT object.</returns>
        public object GetFirmwareVersion(FirmwareType firmwareType, out string version, out string firmwareDate)
        {
            // If the factory returns null, this plain object is returned and both out values stay
            // empty.
            object statusObject = new object();
            version = string.Empty;
            firmwareDate = string.Empty;

            // A new upgrader replaces any earlier one, so a following Abort targets this
            // version-read upgrader.
            FirmwareDownloadType = FirmwareFactory.CreateFirmwareTypeObject(firmwareType); ;

            if (FirmwareDownloadType != null)
            {
                FirmwareDownloadType.DeviceObject = Device;
                statusObject = FirmwareDownloadType.GetActuatorFirmwareVersion(out version, out firmwareDate);
            }

            return statusObject;
        }

        /// <summary>The perform upgrade.</summary>
        /// <returns>The <see cref="FWD_RESULT"/>.</returns>
        public FWD_RESULT FWDUpgrade(List<FirmwareTypeWithFileName> applcableOptions)
        {
            // A null or empty list returns this default result with no device traffic.
            FWD_RESULT statusObject;
            statusObject = default(FWD_RESULT);

            if (applcableOptions == null || applcableOptions.Count == 0)
                return statusObject;

            // Options run in list order and each result overwrites the previous one, so a normal
            // return reflects only the last option processed.
            foreach (FirmwareTypeWithFileName firmwareTypeWithFileName in applcableOptions)
            {
                // An option whose type the factory does not map is skipped, and the field is left
                // null for that pass.
                FirmwareDownloadType = FirmwareFactory.CreateFirmwareTypeObject(firmwareTypeWithFileName.ObjFirmwareType); ;

                if (FirmwareDownloadType != null)
                {
                    FirmwareDownloadType.DeviceObject = Device;

                    // For every kind except CCM, the firmware-file and language-file progress bars
                    // are both reset to 0 before the upgrade starts.
                    if (!(FirmwareDownloadType is CCMFirmwareUpgrade))
                    {
                        (Device as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo
                        {
                            EventName = "OnUpdateFWDProgressValueEvent",
                            ObjectInfo = ZeroPercent.ToString(),
                            ObjectNode = new ReportProgressInfo { DownloadFileType = FirmwareFileType.LDMRDMFirmwareFile, IsStatusGood = true }
                        });

                        (Device as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo
                        {
                            EventName = "OnUpdateFWDProgressValueEvent",
                            ObjectInfo = ZeroPercent.ToString(),
                            ObjectNode = new ReportProgressInfo { DownloadFileType = FirmwareFileType.LDMRDMLanguageFile, IsStatusGood = true }
                        });
                    }

                    try
                    {
                        // The upgrader's object result is cast to FWD_RESULT.
                        statusObject = (FWD_RESULT)FirmwareDownloadType.UpgradeFirmware(firmwareTypeWithFileName.StrFWFileName, firmwareTypeWithFileName.StrLANGFileName);
                        // Only a failed result that carries log text is sent to the status-log
                        // window here.
                        if (Device != null && !string.IsNullOrEmpty(statusObject.OperationStatusLog) && !statusObject.ResultPass)
                        {
                            (Device as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo
                            {
                                EventName = "OnUpdateFWDStatusLogEvent",
                                ObjectInfo = statusObject.OperationStatusLog
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception ends the whole loop, so options after the failing one are
                        // never attempted.
                        Log.ErrorException("Error occurred while updating firmware.", ex);
                        statusObject.ResultPass = false;
                        statusObject.CommunicationStatus = StatusCode.Bad;
                        return statusObject;
                    }
                    // Blocks the calling thread for ten seconds after each option that completes
                    // without an exception, including the last one.
                    Thread.Sleep(10000);
                }
            }
            return statusObject;
        }

        public object Abort()
        {
            object statusObject = new object();

            // With no upgrader set yet, a plain object is returned and nothing is aborted.
            if (FirmwareDownloadType != null)
            {
                statusObject = FirmwareDownloadType.Abort();
            }
            return statusObject;
        }
        /// <summary>
        /// The get app bootloader firmware version.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        /// <param name="index">The index.</param>
        /// <param name="count">The count.</param>
        /// <returns>The <see cref="string"/>.</returns>
        public static string GetAppBtlderBuildDateTime(byte[] buffer, int index, int count)
        {
            // Validation runs in order: null buffer, empty buffer, index outside the buffer, count
            // outside 0..Length, then a slice running past the end.
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            if (buffer.Length == 0)
            {
                throw new ArgumentException("buffer should not empty", "buffer");
            }
            if (index < 0 || buffer.Length <= index)
            {
                throw new ArgumentOutOfRangeException("index out of range", "index");
            }
            if (count < 0 || count > buffer.Length)
            {
                throw new ArgumentOutOfRangeException("insufficient count", "count");
            }
            if (index + count > buffer.Length)
            {
                throw new ArgumentOutOfRangeException("insufficient memory", "buffer");
            }

            int j = 0;
            int k = 0;
            // Example: buffer length 20, index 4, count 10 copies bytes 4 through 13 into this
            // array.
            byte[] appBtldVersion = new byte[count];

            for (j = 0; j < count; j++)
                appBtldVersion[j] = buffer[index + j];

            // Decodes all but the last two copied bytes as ASCII; in the example above, the first
            // 8 of the 10 bytes.
            return Encoding.ASCII.GetString(appBtldVersion, k, (count - 2));
        }
    }
}
