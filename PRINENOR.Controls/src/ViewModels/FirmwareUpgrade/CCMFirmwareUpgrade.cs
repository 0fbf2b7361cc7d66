/*
 * Downloads firmware to a CCM device over request and reply calls on DeviceObject, taking both
 * images from one file. The application image comes from offset 0x1000 and the boot loader image
 * from the first 0x1000 bytes. UpgradeFirmware runs the steps in a fixed order: read the versions,
 * write the application, write the boot loader, send start-application, then read the versions
 * again. Each step returns an FWD_RESULT with resource keys, and the chain stops at the first one
 * that fails. Every device call fills the same instance fields: ResponseResult, statusCode and
 * DiagnosticInfo. Progress and status lines are published as widget events through DeviceUI. Abort
 * stops and disconnects the device and clears DeviceObject.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using DPI;
using DPI.Common;
using DPI.Controls;
using DPI.Data;
using PRINENOR.Controls.Events;

namespace PRINENOR.Controls.ViewModels.FirmwareUpgrade
{
    /// <summary>
    /// this class holds the class the firmware upgrade for the 
    /// ccm devices
    /// </summary>
    public class CCMFirmwareUpgrade : FirmwareUpgrade
    {
        #region Private Data Members

        /// <summary>
        /// Filled through the out argument of every WriteFC100 and WriteFC100Upgrade call in this
        /// class. After any call it holds only that call's diagnostics.
        /// </summary>
        private DiagnosticInfo DiagnosticInfo;

        private bool IsApplicationUpgrade;
        /// <summary>
        /// Shared by both image writes and never reset in this class, so a second upgrade on the
        /// same instance starts from the previous count. The final step always forces the value to
        /// 100.
        /// </summary>
        private byte progressValue = 0;
        /// <summary>
        /// Counts successful block writes since the last percent step. Like progressValue, it
        /// carries over from the application write into the boot loader write.
        /// </summary>
        private long noOfTransactions = 0;

        /// <summary>
        /// One response object is passed by ref to every device call and overwritten each time. Any
        /// check only reads the reply to the call just before it.
        /// </summary>
        private FWDResponseResult ResponseResult = new FWDResponseResult();
        /// <summary>
        /// Passed as the upgrade-type flag on boot loader block writes. The application writes pass
        /// IsApplicationUpgrade, which stays false because it is never assigned.
        /// </summary>
        private bool IsBootloaderUpgrade = true;

        /// <summary>
        /// Holds the status of the most recent device call. It starts as Bad. Every success test in
        /// this class compares its Code with zero right after the call that set it, so no decision
        /// reads a value left by an earlier request. Because this and the reply object are instance
        /// fields, two upgrades running at once on one instance would overwrite each other's
        /// replies and counters.
        /// </summary>
        private StatusCode statusCode = StatusCode.Bad;

        /// <summary>
        /// Application image: 0x7D000 = 512000 bytes, which is 4000 blocks of 128 bytes. 4000 / 41
        /// gives 97 whole percent steps, with 23 writes left over. The 32 boot loader blocks bring
        /// the count to 55, which adds one more step, so the bar reaches 98 before the final forced
        /// 100.
        /// </summary>
        private const byte NoOfTransactionsPerPercent = 41;

        #endregion Private Data Members

        #region Interfaces Methods

        /// <summary>
        /// this method applied the update in the ccm
        /// </summary>
        public override Object UpgradeFirmware(string FWFileName, string LANGFilePath)
        {
            // A fresh result that each step replaces with its own result. The value returned is
            // therefore the one from the last step that ran, or the one a catch block edited.
            FWD_RESULT fwdResult = new FWD_RESULT();
            // The outer try covers the first version read and the finally block below. An
            // exception thrown inside the finally, such as one raised while publishing the final
            // progress event, lands in the outer catch.
            try
            {
                // If this first read fails, nothing is written and no final progress event is
                // published.
                fwdResult = ReadBootLoaderAndAppVersion();

                // Only a pass lets the write steps run. A failed read is returned as it stands,
                // with whatever log key and message box ReadBootLoaderAndAppVersion set.
                if (fwdResult.ResultPass)
                {
                    /* Upgrade the aaplication */
                    try
                    {
                        // UpgradeApplication sends the start-boot-loader command itself before
                        // writing. A failed result here stops the chain, so the boot loader write,
                        // start-application and the second version read are all skipped.
                        fwdResult = UpgradeApplication(FWFileName);
                        if (fwdResult.ResultPass)
                        {
                            /* Upgrade the bootloader */
                            fwdResult = UpgradeBootloader(FWFileName);
                            // Start-application is sent only after both image writes pass. The
                            // boot loader write continues the progress counters where the
                            // application write left them.
                            if (fwdResult.ResultPass)
                            {
                                // The result of StartApplication is kept here but checked only
                                // after the pause below. The 5 s sleep therefore runs whether the
                                // command passed or failed.
                                fwdResult = StartApplication();
                                // The 5 s pause sits between the start-application command and the
                                // second version read. That read then reports which mode the
                                // device is running in after the restart.
                                Thread.Sleep(5000);

                                // The second version read runs only when start-application passed.
                                // Its result, including the build-info line it publishes, becomes
                                // the result of the whole method.
                                if (fwdResult.ResultPass)
                                {
                                    /*Read the boot loader and the application version */
                                    fwdResult = ReadBootLoaderAndAppVersion();
                                }
                            }
                        }                        
                    }
                    catch (Exception exc)
                    {
                        // Any exception from the write chain becomes a failed result here. The
                        // finally block below then reports IsStatusGood as false.
                        fwdResult.ResultPass = false;
                        fwdResult.CommunicationStatus = StatusCode.Bad;
                        // This path sets a log key but no MessageBoxInfo. Any message box already
                        // on the last assigned result stays in place.
                        fwdResult.OperationStatusLog = "res_ExceptionRaisedFWDownload";
                        // The location string is built at run time from the assembly, type and
                        // method name.
                        Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                                    Assembly.GetExecutingAssembly().GetName().Name + "." +
                                    MethodInfo.GetCurrentMethod().DeclaringType.Name + "." +
                                    MethodInfo.GetCurrentMethod().Name,
                                    "res_ExceptionRaisedFWDownload", exc);
                    }
                    finally
                    {
                        // This runs whether the inner steps passed, failed or threw. The bar is
                        // pushed to 100, and IsStatusGood carries the outcome.
                        progressValue = 100;
                        (DeviceObject as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo()
                        {
                            EventName = "OnUpdateFWDProgressValueEvent",
                            ObjectInfo = progressValue.ToString(),
                            ObjectNode = new ReportProgressInfo()
                            {
                                DownloadFileType = FirmwareFileType.CCMFirmwareFile,
                                IsStatusGood = fwdResult.ResultPass
                            }
                        });
                    }
                }
            }
            catch (Exception exc)
            {
                // Reached mostly for a throw in the finally block, because the version read and
                // the write steps catch their own exceptions. One case is DeviceObject not being a
                // DeviceUI: the as cast yields null and the publish call throws.
                fwdResult.ResultPass = false;
                fwdResult.CommunicationStatus = StatusCode.Bad;
                fwdResult.OperationStatusLog = "res_UnexpectedError";
                Log.ErrorException("res_UnexpectedError", exc);
                // Unlike the inner catch, this one also sets a message box, using the generic
                // unexpected-error key for both its text and the log.
                fwdResult.MessageBoxInfo = new MessageBoxInfo("res_UnexpectedError",
                                              "res_ApplicationTitle", MessageIcon.ErrorIcon);
                return fwdResult;
            }
            // The caller receives an Object. On every path its value is an FWD_RESULT, built here
            // or returned by one of the steps.
            return fwdResult;
        }


		#endregion

		#region  Protected Methods

		/// <summary>
		/// Leaving the boot loader is done by sending the start-application sequence.
		/// </summary>
		protected override object StopBootloader()
		{
			// The result of the second start-application command is passed back unchanged. Abort
			// calls this and ignores the return value.
			return this.StartApplication();
		}

		#endregion

		#region PrivateMethods
		/// <summary>
		/// Sends request 1 and expects message 2 with a matching frame CRC. ModeStatus 1 (boot
		/// loader) or 2 (application) publishes that module's build date and time to the status log
		/// and passes. ModeStatus 0 fails. Any other value returns without setting ResultPass in
		/// this method.
		/// </summary>
		private FWD_RESULT ReadBootLoaderAndAppVersion()
		{
			// Used only to fill the module-name argument of the formatted status texts below.
			string moudleName = string.Empty;
            // Keeps its defaults unless one of the branches below sets it. That matters for a
            // ModeStatus outside 0 to 2.
            FWD_RESULT fwdResult = new FWD_RESULT();           
            // This try covers the device call, the formatting and the publishing. Any exception,
            // such as a missing format resource or a failed publish, becomes a failed result with
            // a logged exception instead of propagating.
            try
            {
                // Checked before any device call because Abort sets DeviceObject to null.
                if (DeviceObject == null)
                {
                    fwdResult.ResultPass = false;
                    fwdResult.CommunicationStatus = StatusCode.Bad;
                    fwdResult.OperationStatusLog = "res_FailedToReadBootLoaderAndAppVersion";
                    fwdResult.MessageBoxInfo = new MessageBoxInfo("res_FailedToDownloadFirmwareInCCM",
                        "res_ApplicationTitle", MessageIcon.ErrorIcon);
                    return fwdResult;
                }

                // statusCode and DiagnosticInfo are instance fields, so every device call
                // overwrites them.
                statusCode = DeviceObject.WriteFC100( new OperationContext() { Priority = 1 },
                                                        1,
                                                        0,
                                                        ref ResponseResult,
                                                        out DiagnosticInfo);

                // The reply object is passed by ref and may come back null, so it is tested before
                // any field is read. A nonzero status code fails the read even when a reply object
                // exists.
                if ((ResponseResult != null) && (statusCode.Code == 0))
                {
                    // Message 2 is the only reply this read accepts. Any other ID fails the read
                    // before the frame CRC is compared.
                    if (ResponseResult.MessageID != 2)
                    {
                        fwdResult.ResultPass = false;
                        fwdResult.CommunicationStatus = StatusCode.Bad;
                        fwdResult.OperationStatusLog = "res_InvalidResponseMsgID"; 
                        fwdResult.MessageBoxInfo = new MessageBoxInfo("res_FailedToDownloadFirmwareInCCM",
                                  "res_ApplicationTitle", MessageIcon.ErrorIcon);
                        return fwdResult;
                    }

                    // FrameCRC is the CRC carried in the reply and ComputedCRC is the one worked
                    // out over the received frame. A mismatch rejects the reply.
                    if (ResponseResult.FrameCRC != ResponseResult.ComputedCRC)
                    {
                        fwdResult.ResultPass = false;
                        fwdResult.CommunicationStatus = StatusCode.Bad;
                        fwdResult.OperationStatusLog = "res_InvalidCRC";
                        fwdResult.MessageBoxInfo = new MessageBoxInfo("res_FailedToDownloadFirmwareInCCM",
                                  "res_ApplicationTitle", MessageIcon.ErrorIcon);
                        return fwdResult;
                    }

                    // Only the fields of the module named by ModeStatus are read. In boot loader
                    // mode the application build fields are ignored, and the other way round.
                    if (ResponseResult.ModeStatus == 1) /*1 == Bootloader*/
                    {
                        moudleName = "BootLoader";
                        // FirmwareDownloadUtility converts the raw build date and time fields into
                        // strings, using fixed arguments for each. The results go into the
                        // localized format as module name, date and time, in that order.
                        string bootloaderBuildDate = FirmwareDownloadUtility.GetAppBtlderBuildDateTime(ResponseResult.BootloaderBuildDate, 29, 13);
                        string bootloaderBuildTime = FirmwareDownloadUtility.GetAppBtlderBuildDateTime(ResponseResult.BootloaderBuildTime, 52, 10);
                        //Display the boot loader version to the user  
                        fwdResult.OperationStatusLog = string.Format(AppLocalizationConverter.AppResourceProvider.GetString("res_BootloaderInformation"), moudleName, bootloaderBuildDate, bootloaderBuildTime);
                        // Here ResultPass is set before the event is published, and in the
                        // application branch after it. A publish that throws leaves the result
                        // differently in each case.
                        fwdResult.ResultPass = true;
                        (DeviceObject as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo()
                        {
                            EventName = "OnUpdateFWDStatusLogEvent",
                            ObjectInfo = fwdResult.OperationStatusLog
                        });
                    }
                    else if (ResponseResult.ModeStatus == 2) /*2 == Application*/
                    {
                        // Same pattern as the boot loader branch, but it reads the application
                        // build fields and passes its own fixed arguments to the utility.
                        moudleName = "Application";
                        string applicationBuildDate = FirmwareDownloadUtility.GetAppBtlderBuildDateTime(ResponseResult.ApplicationBuildDate, 16, 13);
                        string applicationBuildTime = FirmwareDownloadUtility.GetAppBtlderBuildDateTime(ResponseResult.ApplicationBuildTime, 42, 10);

                        //Display the application version to the user  
                        fwdResult.OperationStatusLog = string.Format(AppLocalizationConverter.AppResourceProvider.GetString("res_ApplicationInformation"),
                            moudleName, applicationBuildDate, applicationBuildTime);
                        (DeviceObject as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo()
                        {
                            EventName = "OnUpdateFWDStatusLogEvent",
                            ObjectInfo = fwdResult.OperationStatusLog
                        });
                        fwdResult.ResultPass = true;
                    }
                    else if (ResponseResult.ModeStatus == 0) /* Wrogn mode */
                    {
                        // ModeStatus 0 publishes nothing and sets no message box. Only the
                        // formatted log text, carrying the Unknown module name, tells the caller
                        // what happened.
                        moudleName = "Unknown";
                        fwdResult.OperationStatusLog = string.Format(AppLocalizationConverter.AppResourceProvider.GetString("res_ResponseModeStatusIs"), moudleName);
                        fwdResult.ResultPass = false;
                        fwdResult.CommunicationStatus = StatusCode.Bad;
                        return fwdResult;
                    }                   
                }
                else
                {
                    // A nonzero status or a null reply ends up here, with the same log and box
                    // keys as the null-device case.
                    fwdResult.ResultPass = false;
                    fwdResult.CommunicationStatus = StatusCode.Bad;
                    fwdResult.OperationStatusLog = "res_FailedToReadBootLoaderAndAppVersion";
                    fwdResult.MessageBoxInfo = new MessageBoxInfo("res_FailedToDownloadFirmwareInCCM",
                        "res_ApplicationTitle", MessageIcon.ErrorIcon);
                    return fwdResult;
                }
            }
            catch (Exception exc)
            {
                // Uses a log key of its own, distinct from the normal failure path. The exception
                // is logged with the same location format that UpgradeFirmware uses.
                fwdResult.ResultPass = false;
                fwdResult.CommunicationStatus = StatusCode.Bad;
                fwdResult.OperationStatusLog = "res_ExceptionRaisedFailedToReadBootLoaderAndAppVersion";
                fwdResult.MessageBoxInfo = new MessageBoxInfo("res_FailedToDownloadFirmwareInCCM",
                        "res_ApplicationTitle", MessageIcon.ErrorIcon);
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                            Assembly.GetExecutingAssembly().GetName().Name + "." +
                            MethodInfo.GetCurrentMethod().DeclaringType.Name + "." +
                            MethodInfo.GetCurrentMethod().Name,
                            "res_ExceptionRaisedFailedToReadBootLoaderAndAppVersion", exc);
            }
            // Reached after a boot loader or application pass, after the catch, or for a
            // ModeStatus outside 0 to 2.
            return fwdResult;
        }

        /// <summary>
        /// Sends request 12 and expects message 13. The boot loader header CRC is checked before
        /// the application's, and a boot loader mismatch returns without checking the application.
        /// If the request itself fails, only the log text is set.
        /// </summary>
        private FWD_RESULT ReadCRCOfBootLoaderAndApp()
        {
            // This method has no try block, so an exception from the device call or from a publish
            // propagates to the caller.
            FWD_RESULT fwdResult = new FWD_RESULT();

            // Checked first because Abort sets DeviceObject to null. This failure path sets no
            // message box.
            if (DeviceObject == null)
            {
                fwdResult.ResultPass = false;
                fwdResult.CommunicationStatus = StatusCode.Bad;
                fwdResult.OperationStatusLog = "res_FailedToReadBootLoaderAndAPPCRC";
                return fwdResult;
            }
            // Request 12 with argument 0. The reply fills the header CRC and computed CRC fields
            // for both modules in the shared ResponseResult.
            statusCode = DeviceObject.WriteFC100( new OperationContext() { Priority = 1 },
                                                    12,
                                                    0,
                                                    ref ResponseResult,
                                                    out DiagnosticInfo);

            // A null reply or a nonzero status skips every check below and falls through to the
            // else branch.
            if ((ResponseResult != null) && (statusCode.Code == 0))
            {
                // Message 13 is the only accepted reply to request 12.
                if (ResponseResult.MessageID != 13)
                {
                    fwdResult.ResultPass = false;
                    fwdResult.CommunicationStatus = StatusCode.Bad;
                    fwdResult.OperationStatusLog = "res_InvalidResponseMsgID";
                    return fwdResult;
                }

                if (ResponseResult.FrameCRC != ResponseResult.ComputedCRC)
                {
                    fwdResult.ResultPass = false;
                    fwdResult.CommunicationStatus = StatusCode.Bad;
                    fwdResult.OperationStatusLog = "res_InvalidCRC";
                    return fwdResult;
                }

                // A matching boot loader pair publishes the pass line and sets ResultPass true.
                // The application check below can still turn the result to failed, so the pass
                // line may be published for a result that ends failed.
                if (ResponseResult.BootloaderHeaderCRC == ResponseResult.BootloaderComputedCRC)
                {
                    fwdResult.OperationStatusLog = "res_BootLoaderCRCPass";
                    (DeviceObject as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo()
                    {
                        EventName = "OnUpdateFWDStatusLogEvent",
                        ObjectInfo = fwdResult.OperationStatusLog
                    });
                    fwdResult.ResultPass = true;
                }
                else
                {
                    fwdResult.ResultPass = false;
                    fwdResult.CommunicationStatus = StatusCode.Bad;
                    fwdResult.OperationStatusLog = "res_BootLoaderCRCFailed";
                    return fwdResult;
                }

                // Only when both modules match does the method end with the application pass key
                // as its log text and ResultPass true.
                if (ResponseResult.ApplicationHeaderCRC == ResponseResult.ApplicationComputedCRC)
                {
                    fwdResult.OperationStatusLog = "res_ApplicationCRCPass";
                    (DeviceObject as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo()
                    {
                        EventName = "OnUpdateFWDStatusLogEvent",
                        ObjectInfo = fwdResult.OperationStatusLog
                    });
                    fwdResult.ResultPass = true;
                }
                else
                {
                    fwdResult.OperationStatusLog = "res_ApplicationCRCFailed";
                    fwdResult.ResultPass = false;
                    fwdResult.CommunicationStatus = StatusCode.Bad;
                    return fwdResult;
                }
            }
            else
            {
                fwdResult.OperationStatusLog = "res_FailedToReadBootLoaderAndAPPCRC";
            }
            return fwdResult;
        }

        /// <summary>
        /// Writes 0x7D000 bytes taken from the file starting at offset 0x1000. The file must
        /// therefore hold at least 0x1000 + 0x7D000 = 0x7E000 = 516096 bytes. A shorter file throws
        /// IndexOutOfRangeException in the copy loop, which the first catch turns into a failed
        /// result.
        /// </summary>
        private FWD_RESULT UpgradeApplication(string fileName)
        {
            FWD_RESULT fwdResult = new FWD_RESULT();
            // 512000 bytes. This is the image length, the size of buffer, and the value compared
            // against the device's reported FinalAddress plus one.
            int fileMaxLength = 0x007D000;
            byte[] buffer = new byte[fileMaxLength];
            // One 128-byte block that every write reuses. It is overwritten in place before each
            // call.
            byte[] blockBuffer = new byte[128];
            // Serves both as the device address sent with each block and as the offset into
            // buffer. Device address 0 therefore holds file byte 0x1000.
            int startAddress = 0;
            // True only for the first write, which also returns the FinalAddress used for the size
            // check.
            bool set_base = true;
            // File offset where the application image starts. The bytes before it are the image
            // that UpgradeBootloader writes.
            int InitialAppAddress = 0x001000;
            int c = 0;

            try
            {

                // A null, empty or missing path fails with the invalid-file key before the device
                // is touched.
                if (string.IsNullOrEmpty(fileName) == false && File.Exists(fileName) == true)
                {
                    // The device is checked after the path test, so a bad path is reported even
                    // when no device is attached.
                    if (DeviceObject == null)
                    {
                        fwdResult.ResultPass = false;
                        fwdResult.CommunicationStatus = StatusCode.Bad;
                        fwdResult.OperationStatusLog = "res_FailedToUpgradeApplication";
                        fwdResult.MessageBoxInfo = new MessageBoxInfo("res_FailedToDownloadFirmwareInCCM",
                            "res_ApplicationTitle", MessageIcon.ErrorIcon);
                        return fwdResult;
                    }

                    // The whole file is read into memory before any device call, so a file-size
                    // problem fails before the boot loader is started.
                    byte[] tempBuffer = File.ReadAllBytes(fileName);

                    // Copies file bytes 0x1000 through 0x7DFFF into buffer. For example, buffer[0]
                    // is file byte 4096 and buffer[511999] is file byte 516095.
                    for (; c < fileMaxLength; c++)
                    {
                        buffer[c] = tempBuffer[InitialAppAddress + c];
                    }

                    // Block 0 is staged here for the set-base write sent after the boot loader
                    // starts.
                    for (int i = 0; i < 128; i++)
                    {
                        // startAddress is 0 here, so this stages just the first 128 bytes of the
                        // image.
                        blockBuffer[i] = buffer[i + startAddress];
                    }

                    // The device is switched to the boot loader before any block is sent. A
                    // failure here ends the method before anything is written.
                    FWD_RESULT  appUpgradeResult = (FWD_RESULT)StartBootloader();

                    // When the boot loader start fails, its result is replaced by a new one with
                    // the start-failed key. The log key that StartBootloader set, such as a CRC
                    // failure, is dropped.
                    if (appUpgradeResult.ResultPass)
                    {
                        // The 2 s pause separates the boot loader start from the first block
                        // write.
                        Thread.Sleep(2000);
                        // The first write is sent with set_base true. The device replies with
                        // FinalAddress, which is the last writable address.
                        statusCode = DeviceObject.WriteFC100Upgrade( new OperationContext() { Priority = 1 },
                                                                        5,
                                                                        blockBuffer,
                                                                        startAddress,
                                                                        set_base,
                                                                        IsApplicationUpgrade,
                                                                        ref ResponseResult,
                                                                        out DiagnosticInfo);

                        // For this first write only the status and a non-null reply are checked.
                        // Its message ID, frame CRC and load status are not examined, and only
                        // FinalAddress is used.
                        if ((ResponseResult != null) && (statusCode.Code == 0))
                        {
                            // Always true on this first call, because set_base starts true and is
                            // cleared only inside this block.
                            if (set_base == true)
                            {
                                // The available-memory text is filled with fileMaxLength, the
                                // image size of 512000, and not with a value from the reply.
                                fwdResult.OperationStatusLog = string.Format(AppLocalizationConverter.AppResourceProvider.GetString("res_CCMFlashMemoryAvialiableIs"), fileMaxLength);
                                (DeviceObject as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo()
                                {
                                    EventName = "OnUpdateFWDStatusLogEvent",
                                    ObjectInfo = fwdResult.OperationStatusLog
                                });

                                // The image fits only if fileMaxLength <= FinalAddress + 1. For
                                // example, a FinalAddress of 0x7CFFF gives exactly 512000 bytes
                                // and passes.
                                if (fileMaxLength > (ResponseResult.FinalAddress + 1))
                                {
                                    // An image too large for the device fails here, before any
                                    // ordinary block is sent.
                                    fwdResult.OperationStatusLog = "res_FileIstoolarge";
                                    fwdResult.ResultPass = false;
                                    fwdResult.CommunicationStatus = StatusCode.Bad;
                                    fwdResult.MessageBoxInfo = new MessageBoxInfo("res_FailedToDownloadFirmwareInCCM",
                                                  "res_ApplicationTitle", MessageIcon.ErrorIcon);
                                    return fwdResult;
                                }

                                // Later writes are ordinary block loads. This assignment sits
                                // inside the success branch, so a failed first write returns
                                // before reaching it.
                                set_base = false;
                            }
                        }
                        else
                        {
                            // A nonzero status or a null reply on the first write fails before the
                            // block loop starts.
                            fwdResult.ResultPass = false;
                            fwdResult.CommunicationStatus = StatusCode.Bad;
                            fwdResult.OperationStatusLog = "res_FailedToLoadBlock";
                            fwdResult.MessageBoxInfo = new MessageBoxInfo("res_FailedToDownloadFirmwareInCCM",
                                  "res_ApplicationTitle", MessageIcon.ErrorIcon);
                            return fwdResult;
                        }

                        // The loop starts again from address 0, so block 0 is sent a second time,
                        // this time without set_base.
                        startAddress = 0;
                        
                        // The image length is a multiple of 128, so i + startAddress never passes
                        // the end of buffer.
                        for (; startAddress < fileMaxLength; startAddress += 128)
                        {
                            // Copies the block at startAddress. On the last pass, startAddress
                            // 511872 covers buffer indexes 511872 through 511999.
                            for (int i = 0; i < 128; i++)
                            {
                                blockBuffer[i] = buffer[i + startAddress];
                            }

                            // Every block in the loop goes out with set_base now false and with
                            // the same application flag. The reply supplies the NextAddress and
                            // FinalAddress used below.
                            statusCode = DeviceObject.WriteFC100Upgrade( new OperationContext() { Priority = 1 },
                                                                            5,
                                                                            blockBuffer,
                                                                            startAddress,
                                                                            set_base,
                                                                            IsApplicationUpgrade,
                                                                            ref ResponseResult,
                                                                            out DiagnosticInfo);

                            // The block is counted and progress published before the reply's
                            // message ID, CRC and load status are checked. A rejected block still
                            // advances the bar once.
                            if ((ResponseResult != null) && (statusCode.Code == 0))
                            {
                                noOfTransactions++;

                            // Tested with == and reset to zero on a hit, so after each block the
                            // counter stays between 0 and 40.
                            if (noOfTransactions == NoOfTransactionsPerPercent)
                            {
                                // progressValue is a byte. A second run on the same instance
                                // starts from the forced 100 and climbs to about 198 before being
                                // forced to 100 again, still within the byte range.
                                progressValue++;
                                noOfTransactions = 0;
                            }

                            (DeviceObject as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo()
                            {
                                EventName = "OnUpdateFWDProgressValueEvent",
                                ObjectInfo = progressValue.ToString(),
                                ObjectNode = new ReportProgressInfo()
                                {
                                    DownloadFileType = FirmwareFileType.CCMFirmwareFile,
                                    IsStatusGood = true
                                }
                            });


                            // Each block write must be answered with message 6.
                            if (ResponseResult.MessageID != 6)
                                {
                                    fwdResult.ResultPass = false;
                                    fwdResult.CommunicationStatus = StatusCode.Bad;
                                    fwdResult.OperationStatusLog = "res_InvalidResponseMsgID";
                                    fwdResult.MessageBoxInfo = new MessageBoxInfo("res_FailedToDownloadFirmwareInCCM",
                                          "res_ApplicationTitle", MessageIcon.ErrorIcon);
                                    return fwdResult;
                                }

                                // Same frame CRC rule as the other requests. A mismatch on any
                                // block stops the write at that block, after the bar has already
                                // advanced for it.
                                if (ResponseResult.FrameCRC != ResponseResult.ComputedCRC)
                                {
                                    fwdResult.OperationStatusLog = "res_InvalidCRC";
                                    fwdResult.ResultPass = false;
                                    fwdResult.CommunicationStatus = StatusCode.Bad;
                                    fwdResult.MessageBoxInfo = new MessageBoxInfo("res_FailedToDownloadFirmwareInCCM",
                                          "res_ApplicationTitle", MessageIcon.ErrorIcon);
                                    return fwdResult;
                                }

                                // A nonzero load status stops the write at this block. Its text
                                // comes from GetLoadBlockResponseStatus rather than a resource
                                // key.
                                if (ResponseResult.LoadBlockStatus != 0)
                                {
                                    string LoadBlockResponseMessage = GetLoadBlockResponseStatus(ResponseResult.LoadBlockStatus);
                                    fwdResult.OperationStatusLog = LoadBlockResponseMessage;
                                    // No message box is set on this path, unlike the boot loader
                                    // write, so the caller sees only the status text.
                                    fwdResult.ResultPass = false;
                                    fwdResult.CommunicationStatus = StatusCode.Bad;
                                    return fwdResult;
                                }

                                // With 128-byte blocks, a 1024-byte boundary comes every 8 blocks,
                                // so the address log is published about 500 times for the
                                // application image.
                                if (ResponseResult.NextAddress % 1024 == 0)
                                {
                                    // Shows the reply's NextAddress against FinalAddress.
                                    // OperationStatusLog is reused throughout, so the text
                                    // returned at the end is whatever the last step wrote, often
                                    // one of these address lines.
                                    fwdResult.OperationStatusLog = string.Format(AppLocalizationConverter.AppResourceProvider.GetString("res_MemoryAddress"), ResponseResult.NextAddress, ResponseResult.FinalAddress);
                                    (DeviceObject as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo()
                                    {
                                        EventName = "OnUpdateFWDStatusLogEvent",
                                        ObjectInfo = fwdResult.OperationStatusLog
                                    });
                                }

                                // Each accepted block sets ResultPass true, so after the loop it
                                // reflects the last block.
                                fwdResult.ResultPass = true;
                            }
                            else
                            {
                                (DeviceObject as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo()
                                {
                                    EventName = "OnUpdateFWDProgressValueEvent",
                                    ObjectInfo = progressValue.ToString(),
                                    ObjectNode = new ReportProgressInfo()
                                    {
                                        DownloadFileType = FirmwareFileType.CCMFirmwareFile,
                                        IsStatusGood = false
                                    }
                                });
                                // A failed write first publishes the current progress value with
                                // IsStatusGood false, so the bar shows the failure at the value
                                // reached. It then returns with the application-failed key.
                                fwdResult.CommunicationStatus = StatusCode.Bad;
                                fwdResult.OperationStatusLog = "res_FailedToUpgradeApplication";
                                fwdResult.ResultPass = false;
                                fwdResult.MessageBoxInfo = new MessageBoxInfo("res_FailedToDownloadFirmwareInCCM",
                                              "res_ApplicationTitle", MessageIcon.ErrorIcon);
                                return fwdResult;
                            }
                        }
                        // When the loop ends, startAddress is 512000. The size check already
                        // ensured FinalAddress >= 511999, so this message appears only when
                        // FinalAddress is exactly 511999. Otherwise ResultPass keeps the value set
                        // by the last block.
                        if (startAddress > ResponseResult.FinalAddress)
                        {
                            fwdResult.OperationStatusLog = "res_ApplicationWriteiscompleted";
                            (DeviceObject as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo()
                            {
                                EventName = "OnUpdateFWDStatusLogEvent",
                                ObjectInfo = fwdResult.OperationStatusLog
                            });
                            fwdResult.ResultPass = true;
                        }                        
                    }
                    else
                    {
                        fwdResult.ResultPass = false;
                        fwdResult.CommunicationStatus = StatusCode.Bad;
                        fwdResult.OperationStatusLog = "res_FailedToStartBootLoader";
                        fwdResult.MessageBoxInfo = new MessageBoxInfo("res_FailedToDownloadFirmwareInCCM",
                                       "res_ApplicationTitle", MessageIcon.ErrorIcon);
                        return fwdResult;
                    }
                }
                else
                {
                    // Reached for a null, empty or missing path, with the key for an invalid CCM
                    // file.
                    fwdResult.ResultPass = false;
                    fwdResult.CommunicationStatus = StatusCode.Bad;
                    fwdResult.OperationStatusLog = "res_InvalidCCMFileIsSelected";
                    fwdResult.MessageBoxInfo = new MessageBoxInfo("res_FailedToDownloadFirmwareInCCM",
                                          "res_ApplicationTitle", MessageIcon.ErrorIcon);
                    return fwdResult;
                }
            }
            catch (IndexOutOfRangeException ex)
            {
                // Catches the short-file case from the copy loop and any other index error in this
                // method. It logs its own exception key and sets a message box key used only by
                // the index-error catches.
                fwdResult.ResultPass = false;
                fwdResult.CommunicationStatus = StatusCode.Bad;
                fwdResult.OperationStatusLog = "res_FailedToUpgradeApplication";
                Log.ErrorException("res_IndexOutOfRangeException", ex);
                fwdResult.MessageBoxInfo = new MessageBoxInfo("res_FailedToUpgradeApplicationForCCM",
                                      "res_ApplicationTitle", MessageIcon.ErrorIcon);
                return fwdResult;
            }
            catch (Exception exc)
            {
                // Any other exception ends as the generic unexpected error. Examples are a read
                // error from File.ReadAllBytes, or StartBootloader failing to read the ISENCRYPTED
                // identity entry.
                fwdResult.ResultPass = false;
                fwdResult.CommunicationStatus = StatusCode.Bad;
                fwdResult.OperationStatusLog = "res_UnexpectedError";
                Log.ErrorException("res_UnexpectedError", exc);
                fwdResult.MessageBoxInfo = new MessageBoxInfo("res_UnexpectedError",
                                      "res_ApplicationTitle", MessageIcon.ErrorIcon);
                return fwdResult;
            }

            // Reached after the loop, holding the result of the last block or of the completion
            // step.
            return fwdResult;
        }

        /// <summary>
        /// Maps the device's load-block status codes 1 to 5 to fixed English text. Any other code,
        /// including 0, returns the generic text. Callers only call it for nonzero codes.
        /// </summary>
        public string GetLoadBlockResponseStatus(int status)
        {
            // The empty initial value never survives, because every path through the switch
            // assigns result.
            string result = string.Empty;

            switch (status)
            {
                case 1:
                    result = "Load block write failed";
                    break;

                case 2:
                    result = "Load block crc failed";
                    break;

                case 3:
                    result = "Load block address invalid";
                    break;

                case 4:
                    result = "Load block length too long";
                    break;

                case 5:
                    result = "Load block exceeds total length";
                    break;

                default:
                    result = "Load block failure code not found";
                    break;
            }

            return result;
        }

        

        /// <summary>
        /// Writes the first 0x1000 = 4096 bytes of the file as the boot loader, in 32 blocks of 128
        /// bytes. The file must hold at least 4096 bytes, or the copy throws and the result is a
        /// failed "res_InvalidFile".
        /// </summary>
        private FWD_RESULT UpgradeBootloader(string fileName)
        {
            FWD_RESULT fwdResult = new FWD_RESULT();
            // 4096 bytes, which is 32 blocks of 128.
            int fileMaxLength = 0x01000;
            int startAddress = 0;
            bool set_base = true;
            byte[] blockBuffer = new byte[128];
            byte[] buffer = new byte[fileMaxLength];

            int c = 0;
            // The boot loader image starts at file offset 0, so here startAddress is both the
            // device address and the file offset.
            int InitialBLDAddress = 0x000;
            try
            {

                // Same path test as the application write, but a failure here reports
                // res_InvalidFile.
                if (string.IsNullOrEmpty(fileName) == false && File.Exists(fileName) == true)
                {
                    if (DeviceObject == null)
                    {
                        fwdResult.ResultPass = false;
                        fwdResult.CommunicationStatus = StatusCode.Bad;
                        fwdResult.OperationStatusLog = "res_Failedtoupgradebootloader";
                        fwdResult.MessageBoxInfo = new MessageBoxInfo("res_FailedToDownloadFirmwareInCCM",
                                     "res_ApplicationTitle", MessageIcon.ErrorIcon);
                        return fwdResult;
                    }

                    // The file is read again, separately from the application write. A file that
                    // changed between the two writes would supply bytes from its newer contents.
                    byte[] tempBuffer = File.ReadAllBytes(fileName);

                    for (; c < fileMaxLength;c++)
                    {
                        buffer[c] = tempBuffer[InitialBLDAddress + c];
                    }

                    // StartBootloader is sent again even though the application write already
                    // entered the boot loader.
                    FWD_RESULT bldUpgradeResult = (FWD_RESULT)StartBootloader();

                    // Unlike the application write, no pause follows a successful start. The first
                    // block goes out at once.
                    if (bldUpgradeResult.ResultPass)
                    {
                        // Stages the first 128 bytes of the boot loader image for the set-base
                        // write.
                        for (int i = 0; i < 128; i++)
                        {
                            blockBuffer[i] = buffer[i + startAddress];
                        }

                        // Unlike the application writes, these use a default OperationContext with
                        // no priority set.
                        statusCode = DeviceObject.WriteFC100Upgrade( new OperationContext(),
                                                                        5,
                                                                        blockBuffer,
                                                                        startAddress,
                                                                        set_base,
                                                                        IsBootloaderUpgrade,
                                                                        ref ResponseResult,
                                                                        out DiagnosticInfo);

                        // As in the application write, only the status and a non-null reply of
                        // this first write are checked, and only FinalAddress is read from it.
                        if ((ResponseResult != null) && statusCode.Code == 0)
                        {
                            if (set_base == true)
                            {
                                // Unlike the application path, this text is only stored in the
                                // result and is never published. It is overwritten by later status
                                // text.
                                fwdResult.OperationStatusLog = "res_CCMFlashMemoryAvialiableIs" + fileMaxLength.ToString();

                                // Same fit rule as the application: 4096 bytes need FinalAddress
                                // >= 0xFFF.
                                if (fileMaxLength > (ResponseResult.FinalAddress + 1))
                                {
                                    fwdResult.ResultPass = false;
                                    fwdResult.CommunicationStatus = StatusCode.Bad;
                                    fwdResult.OperationStatusLog = "res_FileIstoolarge";
                                    fwdResult.MessageBoxInfo = new MessageBoxInfo("res_FailedToDownloadFirmwareInCCM",
                                                        "res_ApplicationTitle", MessageIcon.ErrorIcon);
                                    return fwdResult;
                                }
                                // Cleared only after a passing size check, so every later block
                                // write is an ordinary load.
                                set_base = false;
                            }                             
                        }
                        else
                        {
                            fwdResult.ResultPass = false;
                            fwdResult.CommunicationStatus = StatusCode.Bad;
                            fwdResult.OperationStatusLog = "res_FailedToLoadBlock";
                            fwdResult.MessageBoxInfo = new MessageBoxInfo("res_FailedToDownloadFirmwareInCCM",
                                      "res_ApplicationTitle", MessageIcon.ErrorIcon);
                            return fwdResult;
                        }

                        // Block 0 is sent again here without set_base, as in the application
                        // write.
                        startAddress = 0;
                        // Runs 32 times, with startAddress at 0, 128 and so on up to 3968. The
                        // last block covers buffer indexes 3968 to 4095.
                        for (; startAddress < fileMaxLength; startAddress += 128)
                        {
                            for (int i = 0; i < 128; i++)
                            {
                                blockBuffer[i] = buffer[i + startAddress];
                            }

                            // Same request 5 and boot loader flag as the first write, now with
                            // set_base false.
                            statusCode = DeviceObject.WriteFC100Upgrade( new OperationContext(),
                                                                            5,
                                                                            blockBuffer,
                                                                            startAddress,
                                                                            set_base,
                                                                            IsBootloaderUpgrade,
                                                                            ref ResponseResult,
                                                                            out DiagnosticInfo);


                            if ((ResponseResult != null) && (statusCode.Code == 0))
                            {
                                // In a first run, 23 writes carry over from the application image.
                                // The count therefore hits 41 at the 18th boot loader block, and
                                // 14 remain afterwards.
                                noOfTransactions++;

                                if (noOfTransactions == NoOfTransactionsPerPercent)
                                {
                                    progressValue++;
                                    noOfTransactions = 0;
                                }

                                (DeviceObject as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo()
                                {
                                    EventName = "OnUpdateFWDProgressValueEvent",
                                    ObjectInfo = progressValue.ToString(),
                                    ObjectNode = new ReportProgressInfo()
                                    {
                                        DownloadFileType = FirmwareFileType.CCMFirmwareFile,
                                        IsStatusGood = true
                                    }
                                });

                                // The checks run in the same order as in the application write:
                                // message 6, then frame CRC, then load status.
                                if (ResponseResult.MessageID != 6)
                                {
                                    fwdResult.ResultPass = false;
                                    fwdResult.CommunicationStatus = StatusCode.Bad;
                                    fwdResult.OperationStatusLog = "res_InvalidResponseMsgID";
                                    fwdResult.MessageBoxInfo = new MessageBoxInfo("res_FailedToDownloadFirmwareInCCM",
                                                 "res_ApplicationTitle", MessageIcon.ErrorIcon);
                                    return fwdResult;
                                }

                                if (ResponseResult.FrameCRC != ResponseResult.ComputedCRC)
                                {
                                    fwdResult.ResultPass = false;
                                    fwdResult.CommunicationStatus = StatusCode.Bad;
                                    fwdResult.OperationStatusLog = "res_InvalidCRC";
                                    fwdResult.MessageBoxInfo = new MessageBoxInfo("res_FailedToDownloadFirmwareInCCM",
                                                 "res_ApplicationTitle", MessageIcon.ErrorIcon);
                                    return fwdResult;
                                }

                                // Unlike the application write, a nonzero load status here also
                                // sets a message box.
                                if (ResponseResult.LoadBlockStatus != 0)
                                {
                                    string LoadBlockResponseMessage = GetLoadBlockResponseStatus(ResponseResult.LoadBlockStatus);
                                    fwdResult.OperationStatusLog = LoadBlockResponseMessage;
                                    fwdResult.ResultPass = false;
                                    fwdResult.CommunicationStatus = StatusCode.Bad;
                                    fwdResult.MessageBoxInfo = new MessageBoxInfo("res_FailedToDownloadFirmwareInCCM",
                                            "res_ApplicationTitle", MessageIcon.ErrorIcon);
                                    return fwdResult;
                                }
                                
                                // The log here follows PreviousAddress, while the application
                                // write follows NextAddress. With 128-byte blocks, it fires every
                                // 8 blocks, 4 times in all.
                                if (ResponseResult.PreviousAddress % 1024 == 0)
                                {
                                    fwdResult.OperationStatusLog = string.Format(AppLocalizationConverter.AppResourceProvider.GetString("res_MemoryAddress"),
                                        ResponseResult.PreviousAddress, ResponseResult.FinalAddress);
                                    (DeviceObject as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo()
                                    {
                                        EventName = "OnUpdateFWDStatusLogEvent",
                                        ObjectInfo = fwdResult.OperationStatusLog
                                    });
                                }

                                // Each accepted block sets ResultPass true, so after the loop it
                                // reflects the last block.
                                fwdResult.ResultPass = true;
                            }
                            else
                            {
                                (DeviceObject as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo()
                                {
                                    EventName = "OnUpdateFWDProgressValueEvent",
                                    ObjectInfo = progressValue.ToString(),
                                    ObjectNode = new ReportProgressInfo()
                                    {
                                        DownloadFileType = FirmwareFileType.CCMFirmwareFile,
                                        IsStatusGood = false
                                    }
                                });

                                // Same failure reporting as the application write, but with the
                                // boot loader key. Progress is published with IsStatusGood false
                                // first.
                                fwdResult.ResultPass = false;
                                fwdResult.CommunicationStatus = StatusCode.Bad;
                                fwdResult.OperationStatusLog = "res_Failedtoupgradebootloader";
                                fwdResult.MessageBoxInfo = new MessageBoxInfo("res_FailedToDownloadFirmwareInCCM",
                                              "res_ApplicationTitle", MessageIcon.ErrorIcon);
                                return fwdResult;
                            }                            
                        }
                    
                        // After the loop, startAddress is 4096, so completion is reported only
                        // when FinalAddress is exactly 0xFFF. Otherwise ResultPass keeps the value
                        // set by the last block.
                        if (startAddress > ResponseResult.FinalAddress)
                        {
                            fwdResult.OperationStatusLog = "res_BootloaderWriteiscompleted";
                            (DeviceObject as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo()
                            {
                                EventName = "OnUpdateFWDStatusLogEvent",
                                ObjectInfo = fwdResult.OperationStatusLog
                            });
                            fwdResult.ResultPass = true;                         
                        }
                    }
                    else
                    {
                        fwdResult.ResultPass = false;
                        fwdResult.CommunicationStatus = StatusCode.Bad;
                        fwdResult.OperationStatusLog = "res_FailedToStartBootLoader";
                        fwdResult.MessageBoxInfo = new MessageBoxInfo("res_FailedToDownloadFirmwareInCCM",
                                     "res_ApplicationTitle", MessageIcon.ErrorIcon);
                        return fwdResult;
                    }
                }
                else
                {
                    fwdResult.ResultPass = false;
                    fwdResult.CommunicationStatus = StatusCode.Bad;
                    fwdResult.OperationStatusLog = "res_InvalidFile";
                    fwdResult.MessageBoxInfo = new MessageBoxInfo("res_FailedToDownloadFirmwareInCCM",
                                     "res_ApplicationTitle", MessageIcon.ErrorIcon);
                    return fwdResult;
                }
            }
            catch (IndexOutOfRangeException ex)
            {
                // The index-error catch logs res_InvalidFile, but shows the same message box key
                // as the index-error catch of the application write.
                fwdResult.ResultPass = false;
                fwdResult.CommunicationStatus = StatusCode.Bad;
                fwdResult.OperationStatusLog = "res_InvalidFile";
                Log.ErrorException("res_IndexOutOfRangeException", ex);
                fwdResult.MessageBoxInfo = new MessageBoxInfo("res_FailedToUpgradeApplicationForCCM",
                                      "res_ApplicationTitle", MessageIcon.ErrorIcon);
                return fwdResult;
            }
            catch (Exception exc)
            {
                // Any other exception, such as a file read error or a failed identity lookup in
                // StartBootloader, becomes the generic unexpected error.
                fwdResult.ResultPass = false;
                fwdResult.CommunicationStatus = StatusCode.Bad;
                fwdResult.OperationStatusLog = "res_UnexpectedError";
                Log.ErrorException("res_UnexpectedError", exc);
                fwdResult.MessageBoxInfo = new MessageBoxInfo("res_UnexpectedError",
                                      "res_ApplicationTitle", MessageIcon.ErrorIcon);
                return fwdResult;
            }
            // Reached after the loop, holding the result of the last block or of the completion
            // step.
            return fwdResult;
        }
        
        /// <summary>
        /// Reports success by default, including when no device is attached. Any exception during
        /// shutdown turns the result into "res_FWAbortFailed".
        /// </summary>
        public override Object Abort()
        {
            FWD_RESULT fwdResult = new FWD_RESULT();
            fwdResult.ResultPass = true;
            fwdResult.CommunicationStatus = StatusCode.Good;
            fwdResult.OperationStatusLog = "res_FWAbortSuccessful";

            try
            {

                if (DeviceObject != null)
                {
                    // The leave-boot-loader command goes through the device, so it must come
                    // before Stop, Close and Disconnect. Its result is ignored.
                    StopBootloader();
                    // Stop, Close and Disconnect are DeviceObject calls, while the three calls
                    // between them go through the DeviceUI cast of the same object.
                    DeviceObject.Stop();
                    DeviceObject.Close();
                    (DeviceObject as DeviceUI).PausePolling();
                    (DeviceObject as DeviceUI).CloseWidget();
                    (DeviceObject as DeviceUI).DisposeDeviceUI();
                    DeviceObject.Disconnect();
                    // Clearing the reference makes every later device method here take its
                    // DeviceObject == null failure path.
                    DeviceObject = null;
                }
            }            
            catch (Exception)
            {
                // A throw from any step lands here. One example is a NullReferenceException when
                // DeviceObject is not a DeviceUI, because the as casts then yield null. The
                // remaining steps are skipped and DeviceObject is not cleared, so a later Abort
                // runs the whole sequence again.
                fwdResult.ResultPass = false;
                fwdResult.CommunicationStatus = StatusCode.Bad;
                fwdResult.OperationStatusLog = "res_FWAbortFailed";
            }
            return fwdResult;
        }

        

        /// <summary>
        /// Sends request 3 with argument 2 and expects message 4 with a matching frame CRC. No
        /// retry is made on failure.
        /// </summary>
        protected override Object StartBootloader()
        {
            FWD_RESULT fwdResult = new FWD_RESULT();

            // Checked first because Abort sets DeviceObject to null.
            if (DeviceObject == null)
            {
                fwdResult.ResultPass = false;
                fwdResult.CommunicationStatus = StatusCode.Bad;
                fwdResult.OperationStatusLog = "res_FailedToStartBootLoader";
                fwdResult.MessageBoxInfo = new MessageBoxInfo("res_FailedToDownloadFirmwareInCCM",
                                  "res_ApplicationTitle", MessageIcon.ErrorIcon);
                return fwdResult;
            }

            /* Loader Startup and Validation*/
            statusCode = DeviceObject.WriteFC100( new OperationContext()
                                                    {
                                                        BTFWDEncryptionInformation = new BTFWDEncryption()
                                                        {
                                                            IsFWDViaBluetooth = Convert.ToBoolean(((Dictionary<string, string>)DeviceObject.Identity)["ISENCRYPTED"]),
                                                            IsEncryptionRequired = false
                                                        }
                                                    },
                                                    3,
                                                    2,
                                                    ref ResponseResult,
                                                    out DiagnosticInfo);

            // The call above casts DeviceObject.Identity to Dictionary<string, string>, reads its
            // ISENCRYPTED entry and converts that with Convert.ToBoolean. A different Identity
            // type, a missing key or text other than true or false throws. With no try here, the
            // caller's catch handles it. After the call the status must be zero and the reply
            // non-null.
            if ((ResponseResult != null) && (statusCode.Code == 0))
            {
                // Message 4 is the only reply accepted for request 3.
                if (ResponseResult.MessageID != 4)
                {
                    fwdResult.ResultPass = false;
                    fwdResult.CommunicationStatus = StatusCode.Bad;
                    fwdResult.OperationStatusLog = "res_InvalidResponseMsgID";
                    fwdResult.MessageBoxInfo = new MessageBoxInfo("res_FailedToDownloadFirmwareInCCM",
                                 "res_ApplicationTitle", MessageIcon.ErrorIcon);
                    return fwdResult;
                }

                if (ResponseResult.FrameCRC != ResponseResult.ComputedCRC)
                {
                    fwdResult.ResultPass = false;
                    fwdResult.CommunicationStatus = StatusCode.Bad;
                    fwdResult.OperationStatusLog = "res_InvalidCRC";
                    fwdResult.MessageBoxInfo = new MessageBoxInfo("res_FailedToDownloadFirmwareInCCM",
                                 "res_ApplicationTitle", MessageIcon.ErrorIcon);
                    return fwdResult;
                }

                // On success no status text or message box is set, only ResultPass.
                fwdResult.ResultPass = true;                
            }
            else
            {
                fwdResult.ResultPass = false;
                fwdResult.CommunicationStatus = StatusCode.Bad;
                fwdResult.OperationStatusLog = "res_FailedToStartBootLoader";
                fwdResult.MessageBoxInfo = new MessageBoxInfo("res_FailedToDownloadFirmwareInCCM",
                                 "res_ApplicationTitle", MessageIcon.ErrorIcon);
            }
            return fwdResult;
        }

        /// <summary>
        /// Two commands are sent in sequence. First request 3 with argument 2 (the same as
        /// StartBootloader), then request 3 with argument 1 with encryption required. Only the
        /// second reply is validated.
        /// </summary>
        private FWD_RESULT StartApplication()
        {
            FWD_RESULT fwdResult = new FWD_RESULT();

            if (DeviceObject == null)
            {
                fwdResult.ResultPass = false;
                fwdResult.CommunicationStatus = StatusCode.Bad;
                fwdResult.OperationStatusLog = "res_FailedToStartApplication";
                fwdResult.MessageBoxInfo = new MessageBoxInfo("res_FailedToDownloadFirmwareInCCM",
                                 "res_ApplicationTitle", MessageIcon.ErrorIcon);
                return fwdResult;
            }

            // The first command uses a default OperationContext with no encryption information.
            // StartBootloader sends the same request, but with the encryption flags filled in.
            statusCode = DeviceObject.WriteFC100( new OperationContext(),
                                                    3,
                                                    2,
                                                    ref ResponseResult,
                                                    out DiagnosticInfo);

            // Only the status code of the first command is checked. Its reply content is
            // overwritten by the second call.
            if (statusCode.Code.Equals(0x000000000))
            {
                // The second command carries the ISENCRYPTED flag from the device identity, with
                // IsEncryptionRequired true. The identity lookup can throw, and since this method
                // has no try, the exception propagates to the caller.
                statusCode = DeviceObject.WriteFC100( new OperationContext()
                                                    {
                                                        BTFWDEncryptionInformation = new BTFWDEncryption()
                                                        {
                                                            IsFWDViaBluetooth = Convert.ToBoolean(((Dictionary<string, string>)DeviceObject.Identity)["ISENCRYPTED"]),
                                                            IsEncryptionRequired = true
                                                        }
                                                    },
                                                    3,
                                                    1,
                                                    ref ResponseResult,
                                                    out DiagnosticInfo);


                // The reply must be message 4 with a matching frame CRC, the same rule as
                // StartBootloader.
                if ((ResponseResult != null) && (statusCode.Code == 0))
                    {
                        if (ResponseResult.MessageID != 4)
                        {
                            fwdResult.ResultPass = false;
                            fwdResult.CommunicationStatus = StatusCode.Bad;
                            fwdResult.OperationStatusLog = "res_InvalidResponseMsgID";
                            fwdResult.MessageBoxInfo = new MessageBoxInfo("res_FailedToDownloadFirmwareInCCM",
                                 "res_ApplicationTitle", MessageIcon.ErrorIcon);
                            return fwdResult;
                        }

                        if (ResponseResult.FrameCRC != ResponseResult.ComputedCRC)
                        {
                            fwdResult.ResultPass = false;
                            fwdResult.CommunicationStatus = StatusCode.Bad;
                            fwdResult.OperationStatusLog = "res_InvalidCRC";
                            fwdResult.MessageBoxInfo = new MessageBoxInfo("res_FailedToDownloadFirmwareInCCM",
                                 "res_ApplicationTitle", MessageIcon.ErrorIcon);
                            return fwdResult;
                        }
                        // The method passes only when this second reply passes both checks.
                        fwdResult.ResultPass = true;
                    }
                    else
                    {
                        fwdResult.ResultPass = false;
                        fwdResult.CommunicationStatus = StatusCode.Bad;
                        fwdResult.OperationStatusLog = "res_FailedToStartApplication";
                        fwdResult.MessageBoxInfo = new MessageBoxInfo("res_FailedToDownloadFirmwareInCCM",
                                 "res_ApplicationTitle", MessageIcon.ErrorIcon);
                        return fwdResult;
                }
            }
            else
            {
                // A failed first status skips the second command entirely.
                fwdResult.ResultPass = false;
                fwdResult.CommunicationStatus = StatusCode.Bad;
                fwdResult.OperationStatusLog = "res_FailedToStartApplication";
                fwdResult.MessageBoxInfo = new MessageBoxInfo("res_FailedToDownloadFirmwareInCCM",
                                 "res_ApplicationTitle", MessageIcon.ErrorIcon);
                return fwdResult;
            }
            // Reached only after the second reply passed both checks.
            return fwdResult;
        }
        #endregion
    }
}
