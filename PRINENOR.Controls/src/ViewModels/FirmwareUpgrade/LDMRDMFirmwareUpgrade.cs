/*
 * Reads the LDM revision and date from a device and writes firmware and language images to it
 * through DeviceObject.WriteFWDownloadItems. UpgradeFirmware starts the bootloader, reads a text
 * hex file line by line, turns characters 9 to 40 of each data line into eight 16-bit words, and
 * sends them as writes of a two-word header plus 64 words. Where the firmware file ends or reaches
 * a set address, it hands over to UpgradeLanguage, which sends a binary file in 128-byte halves.
 * Both paths fill the same RegisterDataToWrite buffer. The firmware path steps the programAddress
 * field, which CalculateInitialLDMProgramAddress seeds and UnsignedIntToSignedShort wraps to 16
 * bits. Once the second stage of UpgradeFirmware is entered, its finally block reports 100 percent
 * and calls StopBootloader.
 */
using System;
using System.IO.Ports;
using System.IO;
using DPI;
using DPI.Common;
using DPI.Data;
using DPI.Helpers;
using System.Windows.Forms;
using PRINENOR.Controls.Events;

namespace PRINENOR.Controls.ViewModels.FirmwareUpgrade
{
    public abstract class LDMRDMFirmwareUpgrade : FirmwareUpgrade
    {
        /// <summary>
        /// Word address of the current firmware block. CalculateInitialLDMProgramAddress seeds it
        /// from a line's address digits, and after that it steps by 128 per block.
        /// UnsignedIntToSignedShort writes it back masked to 16 bits, so 65408 + 128 becomes 0,
        /// which is how the firmware loop detects a new segment.
        /// </summary>
        private Int32 programAddress = 2048;
        /// <summary>
        /// Buffer for one device write. Index 0 and 1 hold a two-word header, and indexes 2 to 65
        /// hold 64 data words. The firmware and language paths both overwrite it in place before
        /// each write, so its contents after a call are whatever the last write sent.
        /// </summary>
        private Int32[] RegisterDataToWrite = new Int32[66];
        /// <summary>
        /// Scratch value holding one decoded hex digit while CalculateInitialLDMProgramAddress
        /// builds the address.
        /// </summary>
        private byte bytesToCalculateInitialProgramAddress;
        /// <summary>
        /// Firmware progress percent sent with progress events. Being a field, it keeps its value
        /// between calls, and the finally block of UpgradeFirmware leaves it at 100.
        /// UpgradeLanguage declares a local of the same name and never touches this field.
        /// </summary>
        private byte progressValue;        
       
         /// <summary>
         /// Reads the three revision items and the date item in one DeviceObject.Read. Only a
         /// result count of exactly 4 counts as success. Any other count, or a null result
         /// collection, leaves both out strings empty and returns a failed FWD_RESULT with an error
         /// message box. The success path publishes the status log through DeviceObject as
         /// DeviceUI, so DeviceObject must be a DeviceUI there; otherwise the as cast gives null
         /// and the access throws.
         /// </summary>
         public override object GetActuatorFirmwareVersion(out string version, out string firmwareDate)
        {
            // Both out values start empty, so callers get empty strings whenever the read does not
            // return four results.
            version = String.Empty;
            firmwareDate = String.Empty;
            FWD_RESULT result = new FWD_RESULT();
            var readItemCollection = new ItemCollection();
            var readValueResultCollection = new ItemValueResultCollection();
            DiagnosticInfoCollection readerrors;
            if (readItemCollection != null)
            {
                readItemCollection.Add(new Item { Name = "VA_LDMRevision1" });
                readItemCollection.Add(new Item { Name = "VA_LDMRevision2" });
                readItemCollection.Add(new Item { Name = "VA_LDMRevision3" });
                readItemCollection.Add(new Item { Name = "VA_LDMDate" });
                // The indexes below assume the results come back in the order the items were
                // added.
                DeviceObject.Read(new OperationContext(), readItemCollection, out readValueResultCollection, out readerrors);
                if (readValueResultCollection != null && readValueResultCollection.Count == 4)
                {
                    // Example: values 2, 10 and 5 give "2.10.5". The fourth result is used as the
                    // date text unchanged.
                    version = readValueResultCollection[0].Value.ToString() + "." + readValueResultCollection[1].Value.ToString() + "." + readValueResultCollection[2].Value.ToString();
                    firmwareDate = readValueResultCollection[3].Value.ToString();
                    result.ResultPass = true;
                    result.CommunicationStatus = StatusCode.Good;
                    result.OperationStatusLog = InformationMessageConstants.LDMReadSuccess;
                    (DeviceObject as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo() { EventName = EventConstants.UpdateFWDStatusLogEvent, ObjectInfo = result.OperationStatusLog });
                }
                else
                {
                    result.ResultPass = false;
                    result.CommunicationStatus = StatusCode.Bad;
                    result.OperationStatusLog = ErrorMessageConstants.LDMReadFail;
                    result.MessageBoxInfo = new MessageBoxInfo(ErrorMessageConstants.LDMReadFail, ErrorMessageConstants.ApplicationTitle, MessageIcon.ErrorIcon);
                }
            }
            return result;
        }
        /// <summary>
        /// Runs in two stages. The first try rejects a call with neither file name and starts the
        /// bootloader; an early return there does not reach the later finally, so StopBootloader is
        /// not called. The second stage takes one of three paths: language only, firmware only, or
        /// firmware followed by language. Its finally block publishes 100 percent for each named
        /// file and stops the bootloader on every exit, including exceptions.
        /// </summary>
        public override object UpgradeFirmware(string FirmwareFileName, string LanguageFileName) 
        {
            FWD_RESULT result = new FWD_RESULT();
            try
            {
                // Only a call with both names empty fails here. Either name alone, or both
                // together, goes on to start the bootloader.
                if(String.IsNullOrEmpty(LanguageFileName) && String.IsNullOrEmpty(FirmwareFileName))
                {                    
                    result.ResultPass = false;
                    result.OperationStatusLog = ErrorMessageConstants.SelectsFWFiles;
                    result.MessageBoxInfo = new MessageBoxInfo(ErrorMessageConstants.SelectsFWFiles, ErrorMessageConstants.ApplicationTitle, MessageIcon.ErrorIcon);
                    return result;
                }

                // StartBootloader's result replaces the blank one, so its ResultPass decides
                // whether the download goes on, and its other values stay in result unless a later
                // step replaces them.
                result = (FWD_RESULT)StartBootloader();
                if(!result.ResultPass)
                {
                    return result;
                }
                
            }
            catch (Exception ex)
            {
                result.ResultPass = false;
                result.CommunicationStatus = StatusCode.Bad;
                result.OperationStatusLog = ErrorMessageConstants.UnexpectedError;
                Log.ErrorException(ErrorMessageConstants.UnexpectedError, ex);
                result.MessageBoxInfo = new MessageBoxInfo(ErrorMessageConstants.UnexpectedError, ErrorMessageConstants.ApplicationTitle, MessageIcon.ErrorIcon);                
                return result;
            }

            try
            {
                
                if (result.ResultPass)
                {
                    // Language-only path. After this return the finally block runs as well, so
                    // StopBootloader is called a second time there.
                    if (!String.IsNullOrEmpty(LanguageFileName) && String.IsNullOrEmpty(FirmwareFileName))
                    {
                        result = (FWD_RESULT)UpgradeLanguage(LanguageFileName);
                        if (result.ResultPass == true)
                        {
                            result.OperationStatusLog = "res_LaguageFileUpgradeSuccess";
                            result.MessageBoxInfo = new MessageBoxInfo("res_LaguageFileUpgradeSuccess", ErrorMessageConstants.ApplicationTitle, MessageIcon.InformationIcon);
                        }
                        StopBootloader();
                        return result;
                    }

                    int progressInitValue = 0;
                    // Passed unchanged in the progress-interval argument of every firmware write;
                    // UpgradeLanguage sends 30001 in the same argument.
                    short progressInterval = 30000;
                    byte register = 66;
                    int lineLength;
                    // Index into RegisterDataToWrite for the next data word. It is reset to 2 at
                    // the start of each 64-word half, so the two header slots are kept.
                    int i = 0;
                    // Successful writes since the last percent step; compared with interval below.
                    long writeCount = 0;
                    byte highByteHighNibble;
                    byte highByteLowNibble;
                    byte lowByteHighNibble;
                    byte lowByteLowNibble;
                    short registerWord;
                    // Counts how many times programAddress has wrapped past 65535, and goes into
                    // header slot 0.
                    byte segmentNumber = 0;
                    // programAddress as a signed 16-bit value, for header slot 1.
                    short blockAddress = 0;
                    short interval;
                    // A named but missing firmware file fails here, before any line is read.
                    if (!String.IsNullOrEmpty(FirmwareFileName) && (!File.Exists(FirmwareFileName)))
                    {
                        result.ResultPass = false;
                        result.CommunicationStatus = StatusCode.Bad;
                        result.OperationStatusLog = ErrorMessageConstants.InvalidLangFile;
                        result.MessageBoxInfo = new MessageBoxInfo(ErrorMessageConstants.InvalidLangFile, ErrorMessageConstants.ApplicationTitle, MessageIcon.ErrorIcon);
                        return result;
                    }
                    string textLine = String.Empty;
                    if (!String.IsNullOrEmpty(FirmwareFileName) && File.Exists(FirmwareFileName))
                    {
                        // interval is the number of successful writes per one percent of progress,
                        // derived from the file size in bytes by CalculateProgressInterval.
                        interval = CalculateProgressInterval(System.IO.File.ReadAllBytes(FirmwareFileName).Length);
                        StreamReader strReader = new StreamReader(FirmwareFileName);
                        // Each pass of this loop handles one block: the line read here plus up to
                        // 15 more read inside the word loops. That makes 16 lines in all, sent as
                        // two writes of 64 words.
                        while (strReader.Peek() != -1)
                        {
                            // perform ff bootloader specific checks so that invalid files are not written onto the device
                            textLine = strReader.ReadLine() + Environment.NewLine;
                            // Because the newline is appended, textLine is never empty, so this
                            // test always passes and every length below includes the newline
                            // characters.
                            if (!String.IsNullOrEmpty(textLine))
                            {
                                lineLength = textLine.Length;
                                try
                                {
                                    // A line shorter than 43 characters, newline included, is not
                                    // sent. Such a line is skipped with continue unless the
                                    // character test below matches. A blank line becomes just the
                                    // newline, so reading index 8 from it throws
                                    // IndexOutOfRangeException, which is reported as an invalid
                                    // file.
                                    if (lineLength < 43)
                                    {
                                        // When this matches, the firmware part ends here. A chosen
                                        // language file is written and its result returned;
                                        // otherwise the run fails because no language file was
                                        // selected.
                                        if (textLine[8] == 1)
                                        {
                                            if (!String.IsNullOrEmpty(LanguageFileName))
                                            {
                                                result = (FWD_RESULT)UpgradeLanguage(LanguageFileName);
                                                if (result.ResultPass == true)
                                                {
                                                    result.OperationStatusLog = InformationMessageConstants.LDMLangUpgradeSuccess;
                                                    result.MessageBoxInfo = new MessageBoxInfo(InformationMessageConstants.LDMLangUpgradeSuccess, ErrorMessageConstants.ApplicationTitle, MessageIcon.InformationIcon);
                                                }
                                                else
                                                {
                                                    // A failed language write keeps ResultPass false as
                                                    // UpgradeLanguage set it, but the status log and
                                                    // message box are replaced with
                                                    // LDMUpgradeSuccessNotLang.
                                                    result.OperationStatusLog = InformationMessageConstants.LDMUpgradeSuccessNotLang;
                                                    result.MessageBoxInfo = new MessageBoxInfo(InformationMessageConstants.LDMUpgradeSuccessNotLang, ErrorMessageConstants.ApplicationTitle, MessageIcon.ErrorIcon);
                                                }
                                                return result;
                                            }
                                            result.CommunicationStatus = StatusCode.Bad;
                                            result.ResultPass = false;
                                            result.OperationStatusLog = ErrorMessageConstants.LanguageFileIsNotSelected;
                                            result.MessageBoxInfo = new MessageBoxInfo(ErrorMessageConstants.LanguageFileIsNotSelected, ErrorMessageConstants.ApplicationTitle, MessageIcon.ErrorIcon);
                                            return result;
                                        }
                                        // Short lines are dropped without moving programAddress or
                                        // touching the buffer.
                                        continue;
                                    }
                                    
                                }
                                catch (IndexOutOfRangeException ioex)
                                {
                                    result.ResultPass = false;
                                    result.CommunicationStatus = StatusCode.Bad;
                                    result.OperationStatusLog = ErrorMessageConstants.InvalidFileSelected;
                                    Log.ErrorException("IndexOutOfRangeException :: Invalid .hex file selected", ioex);
                                    result.MessageBoxInfo = new MessageBoxInfo(ErrorMessageConstants.InvalidFileSelected, ErrorMessageConstants.ApplicationTitle, MessageIcon.ErrorIcon);
                                    return result;
                                }
                                catch (Exception ex)
                                {
                                    result.ResultPass = false;
                                    result.CommunicationStatus = StatusCode.Bad;
                                    result.OperationStatusLog = ErrorMessageConstants.InvalidFileSelected;
                                    result.MessageBoxInfo = new MessageBoxInfo(ErrorMessageConstants.InvalidFileSelected, ErrorMessageConstants.ApplicationTitle, MessageIcon.ErrorIcon);
                                    Log.ErrorException("Invalid .hex file selected", ex);
                                    return result;
                                }
                                // Until a line yields the start address 2048, each line's address
                                // is recomputed from its own text rather than stepped. Example:
                                // address digits "1000" give 4096, which halves to 2048, so the
                                // start is found and later blocks step by 128.
                                if (progressInitValue == 0)
                                {
                                    CalculateInitialLDMProgramAddress(textLine);
                                    blockAddress = UnsignedIntToSignedShort(ref programAddress);
                                    if (programAddress == 2048)
                                    {
                                        progressInitValue = 1;
                                    }
                                }
                                else
                                {
                                    // Each block is 16 lines of 16 bytes, which is 256 bytes or
                                    // 128 words, so the word address moves by 128. The ref call
                                    // below masks it to 16 bits: 65408 + 128 = 65536 is stored
                                    // back as 0, and that zero counts as a new segment.
                                    programAddress = programAddress + 128; // parser adjustment
                                    blockAddress = UnsignedIntToSignedShort(ref programAddress);
                                    if (programAddress == 0)
                                        segmentNumber++;
                                }
                                // Lines below word address 2048 in segment 0 are read but not
                                // sent. The continue also skips the progress event at the end of
                                // the pass.
                                if ((segmentNumber == 0) && (programAddress < 2048))
                                {
                                    continue;
                                }
                                // Reaching segment 2 at or above word address 44032 ends the
                                // firmware part. Here the language result is returned exactly as
                                // UpgradeLanguage built it, without the success messages the other
                                // hand-over paths set.
                                if ((segmentNumber == 2) && (programAddress >= 44032))
                                {
                                    if (!String.IsNullOrEmpty(LanguageFileName))
                                    {
                                        result = (FWD_RESULT)UpgradeLanguage(LanguageFileName);
                                        return result;
                                    }
                                    result.CommunicationStatus = StatusCode.Bad;
                                    result.ResultPass = false;
                                    result.OperationStatusLog = ErrorMessageConstants.LanguageFileIsNotSelected;
                                    result.MessageBoxInfo = new MessageBoxInfo(ErrorMessageConstants.LanguageFileIsNotSelected, ErrorMessageConstants.ApplicationTitle, MessageIcon.WarningIcon);
                                    return result;
                                }
                                // The header set here goes with both writes of this block; only
                                // the data words change between them.
                                if ((RegisterDataToWrite != null) && (RegisterDataToWrite.Length > 0))
                                {
                                    // Slot 0 gets the wrap count and slot 1 the signed word
                                    // address, so 2048 goes out as 2048 and 40000 as -25536.
                                    RegisterDataToWrite[0] = segmentNumber;
                                    RegisterDataToWrite[1] = blockAddress;
                                    // Two halves per block. Each half fills indexes 2 to 65 and is
                                    // sent as its own write.
                                    for (int twickLoop = 1; twickLoop <= 2; twickLoop++)
                                    {
                                        i = 2;
                                        // Eight lines per half and eight words per line gives 8 x
                                        // 8 = 64 words.
                                        for (int loop = 1; loop <= 8; loop++)
                                        {
                                            // With the loop's y++ and the y += 3 below, y steps by
                                            // 4: 9, 13, ..., 37. Each line therefore gives eight
                                            // words from characters 9 to 40, four hex digits per
                                            // word.
                                            for (int y = 9; y <= 40; y++)
                                            {
                                                // For each hex digit, characters below 58 (the
                                                // digits) have 48 subtracted; others have 65
                                                // subtracted and 10 added, so 'A' to 'F' give 10 to
                                                // 15. A character from 58 to 64 makes the
                                                // subtraction negative, so Convert.ToByte throws,
                                                // and the outer catch reports it as an unexpected
                                                // error.
                                                highByteHighNibble = Convert.ToByte(textLine[y]);
                                                if (highByteHighNibble < 58)
                                                {
                                                    highByteHighNibble = Convert.ToByte(highByteHighNibble - 48);
                                                    highByteHighNibble = (byte)(highByteHighNibble * 16);
                                                }
                                                else
                                                {
                                                    highByteHighNibble = Convert.ToByte(highByteHighNibble - 65);
                                                    highByteHighNibble = (byte)(highByteHighNibble + 10);
                                                    highByteHighNibble = (byte)(highByteHighNibble * 16);
                                                }

                                                highByteLowNibble = Convert.ToByte(textLine[y + 1]);
                                                if (highByteLowNibble < 58)
                                                {
                                                    highByteLowNibble = Convert.ToByte(highByteLowNibble - 48);
                                                }
                                                else
                                                {
                                                    highByteLowNibble = Convert.ToByte(highByteLowNibble - 65);
                                                    highByteLowNibble = (byte)(highByteLowNibble + 10);
                                                }

                                                lowByteHighNibble = Convert.ToByte(textLine[y + 2]);
                                                if (lowByteHighNibble < 58)
                                                {
                                                    lowByteHighNibble = Convert.ToByte(lowByteHighNibble - 48);
                                                    lowByteHighNibble = (byte)(lowByteHighNibble * 16);
                                                }
                                                else
                                                {
                                                    lowByteHighNibble = Convert.ToByte(lowByteHighNibble - 65);
                                                    lowByteHighNibble = (byte)(lowByteHighNibble + 10);
                                                    lowByteHighNibble = (byte)(lowByteHighNibble * 16);
                                                }

                                                lowByteLowNibble = Convert.ToByte(textLine[y + 3]);
                                                if (lowByteLowNibble < 58)
                                                {
                                                    lowByteLowNibble = Convert.ToByte(lowByteLowNibble - 48);
                                                }
                                                else
                                                {
                                                    lowByteLowNibble = Convert.ToByte(lowByteLowNibble - 65);
                                                    lowByteLowNibble = (byte)(lowByteLowNibble + 10);
                                                }
                                                // Together with the loop's own y++, this moves y to
                                                // the first digit of the next word.
                                                y = (short)(y + 3);

                                                // Worked example for "1A2F": the high nibbles are 16
                                                // and 10, so highByte is 26; the low nibbles are 32
                                                // and 15, so lowByte is 47. Then 26 * 256 + 47 =
                                                // 6703, which is 0x1A2F. Words from 0x8000 upward
                                                // wrap to negative in the Int16 cast, so "FFFF"
                                                // stores -1.
                                                Int16 highByte = (Int16)(highByteHighNibble + highByteLowNibble);
                                                Int16 lowByte = (Int16)(lowByteHighNibble + lowByteLowNibble);
                                                registerWord = (Int16)((highByte << 8) + lowByte);
                                                // i runs from 2 to 65 in each half and stays inside
                                                // the 66-element buffer.
                                                RegisterDataToWrite[i] = registerWord;
                                                i++;
                                            }
                                            // After every line except the last one of the block,
                                            // the next line is read here. Each half therefore sees
                                            // eight fresh lines, and the outer loop reads the
                                            // first line of the next block.
                                            if (!((loop == 8) && (twickLoop == 2)))
                                            {
                                                if (strReader.Peek() != -1)
                                                {
                                                    textLine = string.Empty;
                                                    // skip ff bootloader specific checks because at this point it has already been performed in the loop above
                                                    textLine = strReader.ReadLine() + Environment.NewLine;
                                                    lineLength = textLine.Length;
                                                    // Inside a block every line must carry data. A short
                                                    // line here fails the whole run instead of being
                                                    // skipped as it would be at the top of the outer
                                                    // loop.
                                                    if (lineLength < 43)
                                                    {
                                                        result.ResultPass = false;
                                                        result.CommunicationStatus = StatusCode.Bad;
                                                        result.OperationStatusLog = ErrorMessageConstants.ProblemWithHexFile;
                                                        result.MessageBoxInfo = new MessageBoxInfo(ErrorMessageConstants.ProblemWithHexFile, ErrorMessageConstants.ApplicationTitle, MessageIcon.ErrorIcon);
                                                        return result;
                                                    }
                                                }
                                                else
                                                {
                                                    // When the hex file ends mid-block, the language
                                                    // file is written next if one was chosen, and the run
                                                    // ends there without sending the partly filled block.
                                                    if (!String.IsNullOrEmpty(LanguageFileName))
                                                    {
                                                        result = (FWD_RESULT)UpgradeLanguage(LanguageFileName);
                                                        if (result.ResultPass == true)
                                                        {
                                                            result.OperationStatusLog = InformationMessageConstants.LDMLangUpgradeSuccess;
                                                            (DeviceObject as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo() { EventName = EventConstants.UpdateFWDStatusLogEvent, ObjectInfo = result.OperationStatusLog });
                                                            result.MessageBoxInfo = new MessageBoxInfo(InformationMessageConstants.LDMLangUpgradeSuccess, ErrorMessageConstants.ApplicationTitle, MessageIcon.InformationIcon);                                                            
                                                        }
                                                        else
                                                        {
                                                            result.OperationStatusLog = InformationMessageConstants.LDMUpgradeSuccessNotLang;
                                                            result.MessageBoxInfo = new MessageBoxInfo(InformationMessageConstants.LDMUpgradeSuccessNotLang, ErrorMessageConstants.ApplicationTitle, MessageIcon.ErrorIcon);
                                                        }
                                                        return result;
                                                    }
                                                    else
                                                    {
                                                        result.CommunicationStatus = StatusCode.Bad;
                                                        result.ResultPass = false;
                                                        result.OperationStatusLog = ErrorMessageConstants.LanguageFileIsNotSelected;
                                                        result.MessageBoxInfo = new MessageBoxInfo(ErrorMessageConstants.LanguageFileIsNotSelected, ErrorMessageConstants.ApplicationTitle, MessageIcon.WarningIcon);
                                                        return result;
                                                    }
                                                }
                                            }
                                        }

                                        progressInterval = 30000;
                                        register = 66;
                                        DiagnosticInfoCollection errors = null;
                                        // Sends the header plus 64 words to the device at its own
                                        // address. Any status other than Good ends the run. The
                                        // message key is "res_" plus the runtime type name, so
                                        // each subclass gets its own key.
                                        if (DeviceObject.WriteFWDownloadItems(new OperationContext(), Convert.ToByte(DeviceObject.Identity.Address), progressInterval, register, RegisterDataToWrite, out errors) != StatusCode.Good.Code)
                                        {
                                            (DeviceObject as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo() { EventName = EventConstants.UpdateFWDProgressValueEvent, ObjectInfo = progressValue.ToString(), ObjectNode = new ReportProgressInfo() { DownloadFileType = FirmwareFileType.LDMRDMFirmwareFile, IsStatusGood = false } });
                                            result.ResultPass = false;
                                            result.CommunicationStatus = StatusCode.Bad;
                                            result.OperationStatusLog = "res_" + this.GetType().Name;
                                            result.MessageBoxInfo = new MessageBoxInfo("res_" + this.GetType().Name, ErrorMessageConstants.ApplicationTitle, MessageIcon.ErrorIcon);
                                            return result;
                                        }
                                        // writeCount counts successful writes. Progress goes up by one
                                        // percent every interval writes and is capped at 100. When
                                        // interval is 0, writeCount is at least 1 after the increment, so
                                        // progress never advances here.
                                        writeCount++;
                                        // Example: with interval 50, the 50th, 100th and every
                                        // later 50th write each add one percent.
                                        if (writeCount == interval)
                                        {
                                            if (progressValue < 100)
                                            {
                                                progressValue = (byte)(progressValue + 1);
                                            }
                                            writeCount = 0;
                                        }
                                    }
                                }
                                (DeviceObject as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo() { EventName = EventConstants.UpdateFWDProgressValueEvent, ObjectInfo = progressValue.ToString(), ObjectNode = new ReportProgressInfo() { DownloadFileType = FirmwareFileType.LDMRDMFirmwareFile, IsStatusGood = true } });
                            }
                        }
                        // Reached when the file ends right after a full block or after skipped
                        // lines. With a language file chosen, its result decides the outcome. On
                        // failure only the message box is replaced, so the status log stays as
                        // UpgradeLanguage set it.
                        if (!String.IsNullOrEmpty(LanguageFileName))
                        {
                            result = (FWD_RESULT)UpgradeLanguage(LanguageFileName);
                            if (result.ResultPass == true)
                            {
                                result.OperationStatusLog = InformationMessageConstants.LDMLangUpgradeSuccess;
                                (DeviceObject as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo() { EventName = EventConstants.UpdateFWDStatusLogEvent, ObjectInfo = result.OperationStatusLog });
                                result.MessageBoxInfo = new MessageBoxInfo(InformationMessageConstants.LDMLangUpgradeSuccess, ErrorMessageConstants.ApplicationTitle, MessageIcon.InformationIcon);
                            }
                            else
                            {
                                result.MessageBoxInfo = new MessageBoxInfo(InformationMessageConstants.LDMUpgradeSuccessNotLang, ErrorMessageConstants.ApplicationTitle, MessageIcon.ErrorIcon);                                
                            }
                            
                        }
                        else
                        {
                            // Firmware only. result still carries the values StartBootloader
                            // returned, with the success log and message added.
                            result.OperationStatusLog = InformationMessageConstants.FirmwareUpgradedSuccessfully;
                            result.MessageBoxInfo = new MessageBoxInfo(InformationMessageConstants.FirmwareUpgradedSuccessfully, ErrorMessageConstants.ApplicationTitle, MessageIcon.InformationIcon);
                            return result;
                        }  
                    }
                    else
                    {
                        result.ResultPass = false;
                        result.CommunicationStatus = StatusCode.Bad;
                        result.OperationStatusLog = ErrorMessageConstants.FirmwareFileIsMissing;
                        result.MessageBoxInfo = new MessageBoxInfo(ErrorMessageConstants.FirmwareFileIsMissing, ErrorMessageConstants.ApplicationTitle, MessageIcon.ErrorIcon);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from parsing or writing lands here, and the finally block still
                // runs after this return.
                result.ResultPass = false;
                result.CommunicationStatus = StatusCode.Bad;
                result.OperationStatusLog = ErrorMessageConstants.UnexpectedError;
                Log.ErrorException(ErrorMessageConstants.UnexpectedError, ex);
                result.MessageBoxInfo = new MessageBoxInfo(ErrorMessageConstants.UnexpectedError, ErrorMessageConstants.ApplicationTitle, MessageIcon.ErrorIcon);
                return result;
            }
            finally
            {
                // for a better end user experience just for once we update the progress value with the ending value
                progressValue = 100;
                // Each file that was named gets its own final event, flagged with the run's
                // ResultPass.
                if (!String.IsNullOrEmpty(FirmwareFileName))
                {
                    (DeviceObject as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo() { EventName = EventConstants.UpdateFWDProgressValueEvent, ObjectInfo = progressValue.ToString(), ObjectNode = new ReportProgressInfo() { DownloadFileType = FirmwareFileType.LDMRDMFirmwareFile, IsStatusGood = result.ResultPass } });
                }
                if (!String.IsNullOrEmpty(LanguageFileName))
                {
                    (DeviceObject as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo() { EventName = EventConstants.UpdateFWDProgressValueEvent, ObjectInfo = progressValue.ToString(), ObjectNode = new ReportProgressInfo() { DownloadFileType = FirmwareFileType.LDMRDMLanguageFile, IsStatusGood = result.ResultPass } });
                }
                // Stops the bootloader on every exit from the second stage.
                StopBootloader();
            }
            return result;
        }
        /// <summary>
        /// Sends the whole language file as raw bytes in passes of 256 bytes. In each pass, the
        /// first 128 bytes go with header slot 0 set to 0 and the next 128 with slot 0 set to 1;
        /// both carry the pass count in slot 1. Any write failure or exception returns a failed
        /// result keyed res_FailedToUpgradeLanguage. Progress comes from a local counter that
        /// starts at 0 on every call.
        /// </summary>
        private object UpgradeLanguage(string languageFileName)
        {
            FWD_RESULT result = new FWD_RESULT();
            // Sent in the progress-interval argument of every language write; the firmware path
            // sends 30000 there.
            Int16 progressInterval = 30001;
            byte register = 66;
            byte register1 = 0;
            byte register2 = 0;
            var status = StatusCode.Bad;
            Int16 registerIndex = 0;
            Int16 progressData;
            Int32 segmentNumber = 0;
            Int16 progressValue = 0;
            int recordsPerPercentageCounter = 0;
            int offset;
            int recordsPerPercentage;

            #region language data

            // A missing file fails with the invalid-file message. An existing empty file makes
            // Peek return -1 at once, so the loop is skipped.
            if (File.Exists(languageFileName))
            {
                // The reader is used only for the Peek test, and the data comes from
                // File.ReadAllBytes. Since the body always returns, the loop runs at most once.
                StreamReader strReader = new StreamReader(languageFileName);
                while (strReader.Peek() != -1)
                {
                    //open binary file
                    byte[] data = File.ReadAllBytes(languageFileName);
                    long tempCount = 0;
                    long AllNumberOfChar = 0;
                    AllNumberOfChar = data.Length;
                    // Passes per percent. Example: 2,560,000 bytes / 128 / 100 / 2 = 100 passes
                    // for each percent. Files under 25,600 bytes give 0, and since the counter is
                    // at least 1 when compared, progress then never advances inside the loop.
                    recordsPerPercentage = Math.Abs(Convert.ToInt32(AllNumberOfChar / 128 / 100 / 2));
                    // Each pass needs more than 128 bytes left from tempCount. Example with 300
                    // bytes: pass 1 sends bytes 0 to 127 and 128 to 255. Then 256 + 128 = 384 is
                    // not below 300, so the loop ends and bytes 256 to 299 are not sent.
                    while (tempCount + 128 < AllNumberOfChar)
                    {
                        if ((RegisterDataToWrite != null) && (RegisterDataToWrite.Length > 0))
                        {
                            RegisterDataToWrite[0] = 0;
                            // The ref call masks segmentNumber to 16 bits and stores the signed
                            // form, so pass numbers above 32767 go out negative.
                            RegisterDataToWrite[1] = UnsignedIntToSignedShort(ref segmentNumber);
                            registerIndex = 2;
                            // Offsets 0, 2, ..., 126 give 64 words from 128 bytes, using the first
                            // byte of each pair as the high byte. Example: bytes 0x12 and 0x34
                            // give 18 * 256 + 52 = 4660. A high byte of 0x80 or more wraps
                            // negative in the Int16 cast.
                            for (offset = 0; offset <= 0x7E; offset += 2)
                            {
                                register1 = data[offset + tempCount];
                                register2 = (data[(offset + 0x01) + tempCount]);

                                progressData = (Int16)(((int)(register1) * 256) + register2);
                                RegisterDataToWrite[registerIndex] = progressData;
                                registerIndex++;

                            }
                            status = StatusCode.Bad;
                            // A non-Good status returns at once and Good ends the loop, so each
                            // first half gets a single write attempt.
                            while (status != DPI.Common.StatusCode.Good.Code)
                            {
                                try
                                {
                                    DiagnosticInfoCollection errors = null;
                                    status = DeviceObject.WriteFWDownloadItems(new OperationContext(), Convert.ToByte(DeviceObject.Identity.Address), progressInterval, register, RegisterDataToWrite, out errors);
                                    if (status != DPI.Common.StatusCode.Good.Code)
                                    {
                                        result.CommunicationStatus = StatusCode.Bad;
                                        result.ResultPass = false;
                                        result.OperationStatusLog = "res_FailedToUpgradeLanguage";
                                        result.MessageBoxInfo = new MessageBoxInfo("res_FailedToUpgradeLanguage", ErrorMessageConstants.ApplicationTitle, MessageIcon.ErrorIcon);
                                        status = new StatusCode();//Reset the status code
                                        return result;
                                    }
                                    else
                                    {
                                        status = StatusCode.Good;
                                    }

                                }
                                catch (Exception ex)
                                {
                                    result.ResultPass = false;
                                    result.CommunicationStatus = StatusCode.Bad;
                                    result.OperationStatusLog = "res_FailedToUpgradeLanguage";
                                    result.MessageBoxInfo = new MessageBoxInfo("res_FailedToUpgradeLanguage", ErrorMessageConstants.ApplicationTitle, MessageIcon.ErrorIcon);
                                    Log.ErrorException(ErrorMessageConstants.UnexpectedError, ex);
                                    return result;
                                }
                            }

                            // Second half of the pass: the same segment number, with slot 0 now 1.
                            RegisterDataToWrite[0] = 1;
                            RegisterDataToWrite[1] = UnsignedIntToSignedShort(ref segmentNumber);
                            registerIndex = 2;

                            // If the second 128 bytes would run past the end, the method stops
                            // here: it publishes 100 percent and returns success without sending
                            // the second half. Example with 200 bytes: bytes 0 to 127 were sent,
                            // and 0 + 256 > 200, so bytes 128 to 199 are not written.
                            if (tempCount + (0x0080 * 2) > AllNumberOfChar)
                            {
                                progressValue = 100;
                                (DeviceObject as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo() { EventName = EventConstants.UpdateFWDProgressValueEvent, ObjectInfo = progressValue.ToString(), ObjectNode = new ReportProgressInfo() { DownloadFileType = FirmwareFileType.LDMRDMLanguageFile, IsStatusGood = true } });
                                result.CommunicationStatus = StatusCode.Good;
                                result.ResultPass = true;
                                return result;
                            }
                            for (offset = 0; offset <= 0x7E; offset += 2) //Loop through the next 64 words
                            {
                                // Reads bytes tempCount + 128 to tempCount + 255, packing them the
                                // same way as the first half.
                                register1 = data[offset + (tempCount + 0x0080)];
                                register2 = (data[(offset + 0x01) + (tempCount + 0x0080)]);

                                progressData = (Int16)(((int)(register1) * 256) + register2);
                                RegisterDataToWrite[registerIndex] = progressData;
                                registerIndex++;
                            }
                            status = StatusCode.Bad;
                            try
                            {
                                DiagnosticInfoCollection errors = null;
                                status = DeviceObject.WriteFWDownloadItems(new OperationContext(), Convert.ToByte(DeviceObject.Identity.Address), progressInterval, register, RegisterDataToWrite, out errors);
                                // Unlike the first half, only a status equal to Bad stops the run
                                // here; any other status is treated as sent.
                                if (status == DPI.Common.StatusCode.Bad.Code)
                                {
                                    (DeviceObject as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo() { EventName = EventConstants.UpdateFWDProgressValueEvent, ObjectInfo = progressValue.ToString(), ObjectNode = new ReportProgressInfo() { DownloadFileType = FirmwareFileType.LDMRDMLanguageFile, IsStatusGood = false } });
                                    result.MessageBoxInfo = new MessageBoxInfo("res_FailedToUpgradeLanguage", ErrorMessageConstants.ApplicationTitle, MessageIcon.ErrorIcon);
                                    result.CommunicationStatus = StatusCode.Bad;
                                    result.ResultPass = false;
                                    result.OperationStatusLog = "res_FailedToUpgradeLanguage";
                                    status = new StatusCode();//Reset the status code
                                    return result;
                                }
                            }
                            catch (Exception ex)
                            {
                                result.ResultPass = false;
                                result.CommunicationStatus = StatusCode.Bad;
                                result.OperationStatusLog = "res_FailedToUpgradeLanguage";
                                result.MessageBoxInfo = new MessageBoxInfo("res_FailedToUpgradeLanguage", ErrorMessageConstants.ApplicationTitle, MessageIcon.ErrorIcon);
                                Log.ErrorException(ErrorMessageConstants.UnexpectedError, ex);
                                return result;
                            }
                            // Moves on by the 256 bytes just sent and counts the pass, which also
                            // advances the segment number used in both headers of the next pass.
                            tempCount = tempCount + (0x80 * 2);
                            segmentNumber++;
                            recordsPerPercentageCounter++;
                            Application.DoEvents();//Useful to give the processor some time to refresh the controls 
                            //on the UI
                            if (recordsPerPercentageCounter == recordsPerPercentage)
                            {
                                // Each time the counter reaches the passes-per-percent figure,
                                // progress rises by one, capped at 100, and the new value is
                                // published.
                                if (progressValue < 100)
                                {
                                    progressValue = (Int16)(progressValue + 1);
                                }
                                recordsPerPercentageCounter = 0;
                                (DeviceObject as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo() { EventName = EventConstants.UpdateFWDProgressValueEvent, ObjectInfo = progressValue.ToString(), ObjectNode = new ReportProgressInfo() { DownloadFileType = FirmwareFileType.LDMRDMLanguageFile, IsStatusGood = true } });
                            }
                        }
                    }

                    // Normal end of the loop: success with the download-complete log, which is
                    // also published. No 100 percent event is sent from here.
                    result.ResultPass = true;
                    result.CommunicationStatus = StatusCode.Good;
                    result.OperationStatusLog = InformationMessageConstants.DownloadComplete;
                    (DeviceObject as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo() { EventName = EventConstants.UpdateFWDStatusLogEvent, ObjectInfo = result.OperationStatusLog });
                    result.MessageBoxInfo = new MessageBoxInfo(InformationMessageConstants.DownloadComplete, ErrorMessageConstants.ApplicationTitle, MessageIcon.InformationIcon);
                    return result;
                }

            }
            else
            {
                result.ResultPass = false;
                result.CommunicationStatus = StatusCode.Bad;
                result.OperationStatusLog = ErrorMessageConstants.InvalidLangFile;
                result.MessageBoxInfo = new MessageBoxInfo(ErrorMessageConstants.InvalidLangFile, ErrorMessageConstants.ApplicationTitle, MessageIcon.ErrorIcon);
                return result;
            }
            // Reached only when the file exists but is empty; the result is returned as
            // constructed.
            return result;
            #endregion
        } 
        /// <summary>
        /// Reads characters 3 to 6 of the line as four hex digits, most significant first, and
        /// stores half the value in programAddress. Example: "1000" gives 4096, halved to 2048;
        /// "2A00" gives 8192 + 2560 = 10752, halved to 5376. Digits are decoded the same way as in
        /// the firmware word loop.
        /// </summary>
        private void CalculateInitialLDMProgramAddress(string textLine)
        {
            // Reset first, so the result depends only on this line's digits, and an empty line
            // leaves 0.
            programAddress = 0;
            if (!String.IsNullOrEmpty(textLine))
            {
                bytesToCalculateInitialProgramAddress = Convert.ToByte(textLine[3]);
                if (bytesToCalculateInitialProgramAddress < 58)
                {
                    bytesToCalculateInitialProgramAddress = Convert.ToByte(bytesToCalculateInitialProgramAddress - 48);
                }
                else
                {
                    bytesToCalculateInitialProgramAddress = Convert.ToByte(bytesToCalculateInitialProgramAddress - 65);
                    bytesToCalculateInitialProgramAddress = (byte)(bytesToCalculateInitialProgramAddress + 10);
                }
                programAddress = programAddress + (bytesToCalculateInitialProgramAddress * 4096);

                bytesToCalculateInitialProgramAddress = Convert.ToByte(textLine[4]);
                if (bytesToCalculateInitialProgramAddress < 58)
                {
                    bytesToCalculateInitialProgramAddress = Convert.ToByte(bytesToCalculateInitialProgramAddress - 48);
                }
                else
                {
                    bytesToCalculateInitialProgramAddress = Convert.ToByte(bytesToCalculateInitialProgramAddress - 65);
                    bytesToCalculateInitialProgramAddress = (byte)(bytesToCalculateInitialProgramAddress + 10);
                }
                programAddress = programAddress + (bytesToCalculateInitialProgramAddress * 256);

                bytesToCalculateInitialProgramAddress = Convert.ToByte(textLine[5]);
                if (bytesToCalculateInitialProgramAddress < 58)
                {
                    bytesToCalculateInitialProgramAddress = Convert.ToByte(bytesToCalculateInitialProgramAddress - 48);
                }
                else
                {
                    bytesToCalculateInitialProgramAddress = Convert.ToByte(bytesToCalculateInitialProgramAddress - 65);
                    bytesToCalculateInitialProgramAddress = (byte)(bytesToCalculateInitialProgramAddress + 10);
                }
                programAddress = programAddress + (bytesToCalculateInitialProgramAddress * 16);

                bytesToCalculateInitialProgramAddress = Convert.ToByte(textLine[6]);
                if (bytesToCalculateInitialProgramAddress < 58)
                {
                    bytesToCalculateInitialProgramAddress = Convert.ToByte(bytesToCalculateInitialProgramAddress - 48);
                }
                else
                {
                    bytesToCalculateInitialProgramAddress = Convert.ToByte(bytesToCalculateInitialProgramAddress - 65);
                    bytesToCalculateInitialProgramAddress = (byte)(bytesToCalculateInitialProgramAddress + 10);
                }
                programAddress = programAddress + bytesToCalculateInitialProgramAddress;
                // Integer halving means an odd value such as 4097 also gives 2048.
                programAddress = programAddress / 2;
            }
        }
        /// <summary>
        /// Estimates how many firmware writes make one percent, from the file size minus a fixed
        /// 303671 bytes. Example: 1,583,671 bytes gives 1,280,000 / 2 / 128 / 100 = 50. Math.Abs
        /// counts a smaller file too, and integer division gives 0 for differences under 25,600
        /// bytes. A quotient above 32767 makes Convert.ToInt16 throw OverflowException, which is an
        /// ArithmeticException, so it is logged and 0 is returned.
        /// </summary>
        private short CalculateProgressInterval(long AllNumberOfChar)
        {
            short interval = 0;
            int languageDataSize = 303671;
            try
            {
                interval = Convert.ToInt16(Math.Abs((AllNumberOfChar - languageDataSize) / 2 / 128 / 100));
            }
            catch (ArithmeticException ex)
            {
                Log.ErrorException("Arithmetic Exception raised while calculating progress interval.", ex);
            }
            catch (Exception ex)
            {
                Log.ErrorException("Exception raised while calculating progress interval.", ex);
            }
            return interval;
        }
        #region Convert a UInt16 value to a signed Int16
        /// <summary>
        /// Keeps only the low 16 bits of the argument and writes them back through ref, so the
        /// caller's variable wraps too. It then maps 32768 to 65535 onto -32768 to -1. Examples:
        /// 40000 returns -25536, and 65536 is stored back as 0 and returns 0.
        /// </summary>
        public Int16 UnsignedIntToSignedShort(ref Int32 UnsignedIntValue)
        {
            UnsignedIntValue = UnsignedIntValue & 0xFFFF;
            Int16 SignedShortValue;

            if (UnsignedIntValue > 32767)
            {
                SignedShortValue = (Int16)(UnsignedIntValue - 65536);
            }
            else
            {
                SignedShortValue = (Int16)UnsignedIntValue;
            }
            return SignedShortValue;
        }
        #endregion         
    }
}
