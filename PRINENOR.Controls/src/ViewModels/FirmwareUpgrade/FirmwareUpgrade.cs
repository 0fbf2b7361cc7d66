/*
 * Provides the base for per-module firmware upgraders. It holds the target device, reads the CCM
 * revision and date items, and declares the bootloader, abort and upgrade steps that subclasses
 * supply. Results are FWD_RESULT values returned as object, and OperationStatusLog carries a
 * resource key rather than display text. The success paths and UpdateStatusLog publish that key to
 * the status-log window as an OnUpdateFWDStatusLogEvent. ReportProgressInfo and MessageBoxInfo are
 * the payloads carried in progress events and in results.
 */
using System;
using DPI.Common;
using DPI.Data;
using DPI.Network;
using PRINENOR.Controls.Events;


namespace PRINENOR.Controls.ViewModels.FirmwareUpgrade
{
    public abstract class FirmwareUpgrade: IFirmwareUpgrade, IDisposable
    {
        /// <summary>
        /// Set by FirmwareDownloadUtility before any call, and cleared by Dispose and by subclass
        /// Abort.
        /// </summary>
        public IDevice DeviceObject { get; set; }

        /// <summary>
        /// Subclasses may override this; the base version always reads the CCM items, whatever the
        /// subclass.
        /// </summary>
        public virtual object GetActuatorFirmwareVersion(out string version, out string firmwareDate)
        {
            version = string.Empty;
            firmwareDate = string.Empty;

            ItemCollection itemsToRead = new ItemCollection();
            ItemValueResultCollection itemValueResult = new ItemValueResultCollection();
            DiagnosticInfoCollection diagnosticInfos = null;

            FWD_RESULT statusObject;
            statusObject = default(FWD_RESULT);

            if (itemsToRead != null)
            {
                itemsToRead.Add(new Item { Name = "VA_CCMRevision1" });
                itemsToRead.Add(new Item { Name = "VA_CCMRevision2" });
                itemsToRead.Add(new Item { Name = "VA_CCMRevision3" });
                itemsToRead.Add(new Item { Name = "VA_CCMDate" });

                // Reads the four items in one request; results are expected in request order.
                DeviceObject.Read(new OperationContext(), itemsToRead, out itemValueResult, out diagnosticInfos);

                // Exactly four results are required. Values 0 to 2 are joined with dots, so
                // revisions 2, 1 and 7 give "2.1.7", and value 3 is the date text.
                if (itemValueResult != null && itemValueResult.Count == 4)
                {
                    version = itemValueResult[0].Value.ToString() + "." + itemValueResult[1].Value.ToString() + "." + itemValueResult[2].Value.ToString();
                    firmwareDate = itemValueResult[3].Value.ToString();
                    statusObject.ResultPass = true;
                    statusObject.CommunicationStatus = StatusCode.Good;
                    statusObject.OperationStatusLog = "res_CCMReadSuccess";
                    
                    //update status log window
                    (DeviceObject as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo
                    {
                        EventName = "OnUpdateFWDStatusLogEvent",
                        ObjectInfo = statusObject.OperationStatusLog
                    });
                }
                else
                {
                    // The failure path sets the log key but publishes nothing, leaving the caller
                    // to report it.
                    statusObject.ResultPass = false;
                    statusObject.CommunicationStatus = StatusCode.Bad;
                    statusObject.OperationStatusLog = "res_CCMReadFail";

                }
            }
            return statusObject;
        }

        protected abstract  object StartBootloader();

        protected abstract  object StopBootloader();

        /// <summary>
        /// Does nothing when there is no device or no text.
        /// </summary>
        internal void UpdateStatusLog (string StatusLog)
        { 
            //update status log window
            if (DeviceObject != null&&!string.IsNullOrEmpty(StatusLog))
            {
                (DeviceObject as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo
                {
                    EventName = "OnUpdateFWDStatusLogEvent",
                    ObjectInfo = StatusLog
                });
            }
        
        }


        public abstract object Abort();

        public abstract object UpgradeFirmware(string FirmwareFileName, string LanguageFilePath);

        #region Dispose
        /// <summary>
        /// Only drops the device reference; it does not close or disconnect the device.
        /// </summary>
        public void Dispose()
        {
            DeviceObject = null;
        }
        #endregion
    }

    public class ReportProgressInfo
    {
        /// <summary>
        /// Which progress bar an OnUpdateFWDProgressValueEvent targets, such as the firmware file
        /// or the language file.
        /// </summary>
        public FirmwareFileType DownloadFileType;
        public bool IsStatusGood;
    }

    /// <summary>
    /// Holds resource keys for the text and title, plus an icon, for a message box the caller may
    /// show from a failed result.
    /// </summary>
    public struct MessageBoxInfo
    {
        private string _messageText;
        private string _title;
        private MessageIcon _iconName;

        public string MessageText
        {
            get { return _messageText; }
            set { _messageText = value; }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        public MessageIcon IconName
        {
            get { return _iconName; }
            set { _iconName = value; }
        }

        public MessageBoxInfo(string messageText, string title, MessageIcon iconName)
        {
            _messageText = messageText;
            _title = title;
            _iconName = iconName;
        }
    }
}
