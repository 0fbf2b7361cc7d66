/*
 * Runs actuator work from this view model on BackgroundWorker threads: finishing a configuration
 * write, reading or writing custom and free-text frames, exporting device object values to an XML
 * icon file, and starting an Excel report. Each entry point builds a worker into the shared
 * _bgThread field, attaches a progress window and starts the worker on the UI dispatcher, so its
 * completion handler runs back on the UI thread, where it closes the window, unhooks handlers,
 * disposes the worker and clears the field. Because _bgThread and _progressWindow are single
 * fields, starting a second operation before the first completes replaces them. Export reads send
 * a request framed by BuildMessage with a ComputeCRC checksum and strip the reply with
 * GetDataBytes. During export the worker and the progress window exchange retry, ignore and abort
 * decisions through _progressInfo.
 */
using AvalonLibrary.Custom;
using DPI;
using DPI.Common;
using DPI.Data;
using DPI.UI;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Xml;

namespace PRINENOR.Controls.ViewModels.EOLTestingViewModel
{
    public partial class EOLTestingViewModel : INotifyPropertyChanged
    {
        #region WriteToActuator

        #region Task Completed Events
        /// <summary>
        /// Called when [work completed_ write value in actuator].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
        private void OnWorkCompleted_WriteValueInActuator(object sender, RunWorkerCompletedEventArgs e)
        {
            // The monitoring flag is cleared first, so the device leaves monitoring mode whether
            // the write succeeded, failed or threw.
            if (_device != null)
                _device.IsDataMonitoring = false;

            // e.Error holds an exception thrown in the worker. It is logged as fatal with the
            // thread id and Assembly.Type.Method as the source, and the handler then goes on with
            // cleanup instead of returning.
            if (e.Error != null)
            {
                Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, e.Error.Message);
            }

            // Closes and disposes the shared progress window and nulls the field, so a later
            // operation creates a fresh one.
            if (_progressWindow != null)
            {
                _progressWindow.CloseWindow();
                _progressWindow.Dispose();
                _progressWindow = null;
            }

            // Tears down the shared worker: cancels it if it is still busy, removes handlers,
            // disposes it and clears _bgThread so the next operation can create its own.
            if (_bgThread != null)
            {
                if (_bgThread.IsBusy) _bgThread.CancelAsync();
                _bgThread.DoWork -= new DoWorkEventHandler(this.OnDoWork_ReadActuatorValue);
                _bgThread.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(this.OnWorkCompleted_ReadActuatorValue);
                _bgThread.Dispose();
                _bgThread = null;
            }

            // Report rows are added only when the worker finished without an exception and its
            // Result converts to true. A null or false Result skips the read-back and the report
            // rows but still reaches the Excel append below.
            if (e.Error == null && Convert.ToBoolean(e.Result) == true)
            {
                // When _readAfterWriteParameterCount is positive, the written parameters are read
                // back from the actuator before the report row is built.
                if (_readAfterWriteParameterCount > 0)
                    ReadDataFromActuator(false, true, false);

                // The configuration report list is created lazily, so the first successful write
                // always has a list to add to.
                if (_configurationReportParameterList == null)
                    _configurationReportParameterList = new List<UPLOADERGROUPOBJECT>();

                // Any recorded write failure makes the whole operation report as failed, even if
                // other objects were written.
                if (_writeFailureObjectList != null && _writeFailureObjectList.Count > 0)
                {
                    // The failure row is red and its notes list each failing object ID once.
                    // Grouping by ObjectID turns failures on IDs 5, 5 and 7 into the text "5,7".
                    UPLOADERGROUPOBJECT reportParameter = new UPLOADERGROUPOBJECT
                    {
                        BGCOLOR = "#FF0000",
                        WriteOperationResult = this.GetWriteOperationResultEnumString(WriteOperationResultEnums.FAILED),
                        ReportEvent = this.GetReportEventEnumString(ReportEventsEnums.CONFIGURATION_FAILURE),
                        ReportNotes = this.GetReportNotesEnumString(ReportNotesEnums.OBJ_FAILED, string.Join(",", (from obj in _writeFailureObjectList group obj by obj.ObjectID into obj select obj.Key).ToList()))
                    };
                    _configurationReportParameterList.Add(reportParameter);
                }
                else
                {
                    // With no failures, a single green passed row with the successfully configured
                    // event is added. It carries no notes.
                    UPLOADERGROUPOBJECT reportParameter = new UPLOADERGROUPOBJECT
                    {
                        BGCOLOR = "#33ED1D",
                        WriteOperationResult = this.GetWriteOperationResultEnumString(WriteOperationResultEnums.PASSED),
                        ReportEvent = this.GetReportEventEnumString(ReportEventsEnums.SUCCESSFULLY_CONFIGURED)
                    };
                    _configurationReportParameterList.Add(reportParameter);
                }
                // Set only on the successful path, so a worker error or a false result leaves
                // IsWriteOperationCompleted untouched.
                IsWriteOperationCompleted = true;
            }

            // Appends to the Excel report whenever either list exists, which also covers runs that
            // skipped the success block above while _errorReportParameterList is set.
            if (_errorReportParameterList != null || _configurationReportParameterList != null)
                AppendDataInExcelReport();
        }
        #endregion Tasl Completed Events
        #endregion WriteToActuator

        /// <summary>
        /// Read/Write object to device
        /// </summary>
        /// <param name="customframeobject">Request frame and object value</param>
        public void ReadWriteCustomFrame(ref CustomFrameData customframeobject)
        {
            // Does nothing without a device. Otherwise the frame object goes to a worker, and
            // because CustomFrameData is a class, the worker fills ResponseByteFrame on the same
            // instance the caller holds; the value can be read once the worker has completed.
            if (_device != null)
            {
                CreateBGThreadForRWCustomFrame(customframeobject);
            }
        }

        private void CreateBGThreadForRWCustomFrame(CustomFrameData customframeobject)
        {
            // Replaces the shared _bgThread. Cancellation support is enabled so that the
            // completion handler's CancelAsync call is permitted.
            _bgThread = new BackgroundWorker();
            _bgThread.WorkerSupportsCancellation = true;
            _bgThread.DoWork += new DoWorkEventHandler(OnDoWork_RWCustomFrame);
            _bgThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnWorkCompleted_RWCustomFrame);

            // The window is created and the worker started inside Dispatcher.Invoke, so both
            // happen on the UI thread. Starting the worker there makes RunWorkerCompleted run back
            // on the UI thread, where the handler can close the window.
            Application.Current.Dispatcher.Invoke(delegate
            {
                _progressWindow = new VAProgressWindow(_container);
                _progressWindow.AutoClose = true;
                // Attaching before RunWorkerAsync lets the window observe the worker from its
                // start.
                _progressWindow.AttachWorker(_bgThread);
                _bgThread.RunWorkerAsync(customframeobject);
                _progressWindow.ShowProgress(ProgressType.Small);
            });
        }

        /// <summary>
        /// Called when [do work_ rw custom frame].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DoWorkEventArgs"/> instance containing the event data.</param>
        private void OnDoWork_RWCustomFrame(object sender, DoWorkEventArgs e)
        {
            // A null argument, or one that is not CustomFrameData, makes the worker do nothing.
            CustomFrameData customframeobject = e.Argument as CustomFrameData;
            if (customframeobject != null)
            {
                ItemValueResultCollection results = null;
                DiagnosticInfoCollection infos = null;
                ObjectItemCollection objectItems = new ObjectItemCollection();
                // Every custom frame is sent as a byte-array object. The flags set below choose
                // between the raw free-text path and the object-ID path.
                ObjectItem objitem = new ObjectItem
                {
                    DataType = EOL_SupportedDataTypes.BYTEARRAY.ToString()
                };

                // Free-text path: the request frame is written as-is, and the first result's value
                // becomes the response if it is a byte array. A bad status or an empty result set
                // clears the response to null.
                if (customframeobject.IsFreeTextFrame)
                {
                    objitem.IsCustomFrame = false;
                    objitem.IsFreeFrame = true;
                    objitem.Value = customframeobject.RequestByteFrame;
                    objectItems.Add(objitem);
                    if (StatusCode.IsGood(_device.Write(new OperationContext(), objectItems, out results, out infos)) && results != null && results.Count > 0)
                    {
                        customframeobject.ResponseByteFrame = results[0].Value as byte[];
                    }
                    else customframeobject.ResponseByteFrame = null;
                }
                else
                {
                    // Object-ID path: the object is addressed by objectId, and IsReadOperation
                    // picks a device Read or a device Write.
                    objitem.IsCustomFrame = true;
                    objitem.IsFreeFrame = false;
                    objitem.ObjectID = customframeobject.objectId;
                    if (customframeobject.IsReadOperation)
                    {
                        objectItems.Add(objitem);
                        // On a good status with a null first result or a null value,
                        // ResponseByteFrame keeps whatever it held before. Only a bad status or an
                        // empty result set clears it.
                        StatusCode status = _device.Read(new OperationContext(), objectItems, out results, out infos);
                        if (StatusCode.IsGood(status) && results != null && results.Count > 0)
                        {
                            var result = results[0];
                            if (result != null && result.Value != null)
                            {
                                customframeobject.ResponseByteFrame = result.Value as byte[];
                            }
                        }
                        else customframeobject.ResponseByteFrame = null;
                    }
                    else
                    {
                        // The write length is taken from the request frame, so RequestByteFrame
                        // must be non-null on this path; otherwise Length throws inside the worker
                        // and surfaces as e.Error.
                        objitem.Value = customframeobject.RequestByteFrame;
                        objitem.Length = customframeobject.RequestByteFrame.Length;
                        objectItems.Add(objitem);
                        StatusCode status = _device.Write(new OperationContext(), objectItems, out results, out infos);
                        if (StatusCode.IsGood(status) && results != null && results.Count > 0)
                        {
                            var result = results[0];
                            if (result != null && result.Value != null)
                            {
                                customframeobject.ResponseByteFrame = result.Value as byte[];
                            }
                        }
                        else customframeobject.ResponseByteFrame = null;
                    }
                }
            }
        }

        /// <summary>
        /// Called when [work completed_ rw custom frame].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
        private void OnWorkCompleted_RWCustomFrame(object sender, RunWorkerCompletedEventArgs e)
        {
            // Logs any worker exception as fatal. The cleanup below still runs.
            if (e.Error != null)
            {
                Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, e.Error.Message);
            }

            if (_progressWindow != null)
            {
                _progressWindow.CloseWindow();
                _progressWindow.Dispose();
                _progressWindow = null;
            }

            // Disposes the worker and clears _bgThread, so the next operation starts from an empty
            // field.
            if (_bgThread != null)
            {
                if (_bgThread.IsBusy) _bgThread.CancelAsync();
                _bgThread.DoWork -= new DoWorkEventHandler(this.OnDoWork_ReadActuatorValue);
                _bgThread.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(this.OnWorkCompleted_ReadActuatorValue);
                _bgThread.Dispose();
                _bgThread = null;
            }

            // The follow-up read prompt appears only when no exception occurred and e.Result
            // converts to true. A Yes answer reads the actuator values again with all three flags
            // false.
            if (e.Error == null && Convert.ToBoolean(e.Result) == true)
            {
                if (VAMessageBox.Show_YesNo(_device.ResourceProvider, "res_ReadOperation", "res_ApplicationTitle", MessageIcon.QuestionIcon, true) == MessageBoxResult.Yes)
                {
                    ReadDataFromActuator(false, false, false);
                }
            }
        }
        /// <summary>
        /// Writes the default value of the object passed to the actuator.
        /// </summary>
        /// <param name="objInfo">The object info.</param>
        public bool WriteCommandToActuator(UPLOADERGROUPOBJECT objInfo)
        {
            // Any exception while building or writing the item is logged and reported as false
            // rather than thrown.
            try
            {
                // Builds a single item from the object's metadata, and text fields that fail to
                // parse fall back to defaults. A MULTI_PARAM other than true or false gives false,
                // and a MASK or BITSIZE that is not a decimal integer gives 0, so a MASK of "0xFF"
                // becomes 0. A null TYPE throws at ToUpper and lands in the catch.
                ObjectItem objitem = new ObjectItem()
                {
                    Name = objInfo.NAME,
                    ObjectID = (int)objInfo.ID,
                    IsMultiParamObject = bool.TryParse(objInfo.MULTI_PARAM, out bool multiParam) ? multiParam : false,
                    DataType = objInfo.TYPE.ToUpper(),
                    ByteIndex = (int)objInfo.BYTEINDEX,
                    ScalingFactor = 0,
                    Mask = Int32.TryParse(objInfo.MASK, out int mask) ? mask : 0,
                    Length = (int)objInfo.SIZE,
                    BitLength = Int32.TryParse(objInfo.BITSIZE, out int bitsize) ? bitsize : 0,
                    Value = objInfo.DEFAULT_VALUE
                };

                ItemValueResultCollection results = null;
                DiagnosticInfoCollection infos = null;
                ObjectItemCollection objectItems = new ObjectItemCollection();
                objectItems.Add(objitem);
                // Returns true only for a good status from the device write. The result and
                // diagnostic collections are not inspected.
                return StatusCode.IsGood(_device.Write(new OperationContext(), objectItems, out results, out infos));
            }
            catch (Exception ex)
            {
                Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Error while sending commands to the Actuator. Error Message: " + ex.Message);
                return false;
            }
        }

        #region ICON File
        public void ExportIconFile(bool IsReadFromActuator)
        {
            string arguments;
            // A non-positive progress interval shows the no-object message instead of starting an
            // export.
            _progressInterval = CalculateProgressInterval(false, false, false, false);
            if (_progressInterval > 0)
            {
                string savefilename;
                // The worker starts only when IsReadFromActuator is true and a file name is
                // confirmed in the dialog. A false flag or a cancelled dialog returns silently.
                if (IsReadFromActuator && SaveDialog(Uploaderobj.DEVICE_TYPE, Uploaderobj.EXPORTFILE_EXTN, out savefilename))
                {
                    // Both values travel to the worker as one string: the flag text, a '~', then
                    // the chosen path. They are split apart again in OnDoWork_ExportIconFile.
                    arguments = IsReadFromActuator.ToString() + "~" + savefilename;
                    _bgThread = new BackgroundWorker();
                    _bgThread.WorkerSupportsCancellation = true;
                    _bgThread.DoWork += new DoWorkEventHandler(this.OnDoWork_ExportIconFile);
                    _bgThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.OnWorkCompleted_ExportIconFile);

                    // Uses a local ProgressWindow bound to a new _progressInfo rather than the
                    // _progressWindow field. The worker reports progress and read errors through
                    // _progressInfo, and the completion handler's _progressWindow cleanup does not
                    // reach this window.
                    Application.Current.Dispatcher.Invoke(delegate
                    {
                        _progressInfo = new ProgressInformation();
                        ProgressWindow progressWindow = new ProgressWindow(_progressInfo)
                        {
                            AutoClose = true
                        };
                        progressWindow.AttachWorker(_bgThread);
                        // Started on the UI thread so that OnWorkCompleted_ExportIconFile runs
                        // there.
                        _bgThread.RunWorkerAsync(arguments);
                        progressWindow.ShowProgress();
                    });
                }
            }
            else
            {
                VAMessageBox.Show(_device.ResourceProvider, "res_NoObjectToExport", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
            }

        }

        /// <summary>
        /// Called when [do work_ export icon file].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DoWorkEventArgs"/> instance containing the event data.</param>
        private void OnDoWork_ExportIconFile(object sender, DoWorkEventArgs e)
        {
            // Splits the packed argument on '~': element 0 is parsed as the flag and element 1 is
            // taken as the file name.
            string[] parameters = Convert.ToString(e.Argument).Split(new char[] { '~' });
            bool IsReadFromActuator = Convert.ToBoolean(parameters[0]);
            string savefilename = Convert.ToString(parameters[1]);
            bool isSuccess = false;
            XmlWriter writer = null;
            MemoryStream stream = null;
            try
            {
                // The whole document is built in memory and copied to disk only in the finally
                // block, so the file is written once, after the reads finish.
                stream = new MemoryStream();
                // Output is indented four spaces with CRLF line ends, encoded as UTF-8 without a
                // byte-order mark, and keeps the XML declaration.
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.IndentChars = "    ";
                settings.NewLineChars = "\r\n";
                settings.OmitXmlDeclaration = false;
                settings.Encoding = new UTF8Encoding(false);
                writer = XmlWriter.Create(stream, settings);
                //Write Xml Document
                writer.WriteStartDocument();
                //Root Node Start
                writer.WriteStartElement("CONFIG");
                //Node0: Write Header.
                writer.WriteStartElement("HEADER");
                // The header records the device type and the executing assembly's version.
                writer.WriteElementString("ACT", Uploaderobj.DEVICE_TYPE);
                writer.WriteElementString("DCMlinkRev", Assembly.GetExecutingAssembly().GetName().Version.ToString());
                writer.WriteEndElement();

                //Node1: Write Object data.
                writer.WriteStartElement("OBJLIST");
                // With no group list, the OBJLIST element is written empty and nothing is read
                // from the device.
                if (Uploaderobj.GROUP_LIST != null)
                {
                    // Monitoring is switched on for the read loop. It is turned off while waiting
                    // on a read error, and off again by the completion handler.
                    if (_device != null)
                        _device.IsDataMonitoring = true;

                    // Values are collected per subset, keyed by object ID. A duplicate ID keeps
                    // its first value, and objects whose SUBSET is neither "S" nor "M" are read
                    // but not exported.
                    Dictionary<int, byte[]> lstSubsetS = new Dictionary<int, byte[]>();
                    Dictionary<int, byte[]> lstSubsetM = new Dictionary<int, byte[]>();
                    bool isAborted = false;

                    #region Send to device
                    foreach (UPLOADERGROUP group in Uploaderobj.GROUP_LIST)
                    {
                        foreach (UPLOADERGROUPOBJECT obj in group.OBJECT_LIST)
                        {
                            // Write-only objects (RW equal to W, ignoring case) are skipped; every
                            // other object is read.
                            if (!obj.RW.Equals(EOL_RW.W.ToString(), StringComparison.InvariantCultureIgnoreCase))
                            {
                                // Each object is read at least once, and again for as long as the
                                // error wait below ends with ReadStatus set to Retry.
                                do
                                {
                                    byte[] readBytes = null;
                                    _progressInfo.ReadStatus = TaskStatus.InProgress;

                                    _progressInfo.ProgressMessage = string.Format(_device.ResourceProvider.GetString("res_ReadProgressMessage"), obj.ID, obj.NAME);
                                    if (IsReadFromActuator)
                                    {
                                        // ExportIconFile starts this worker only with
                                        // IsReadFromActuator true, so this read runs on every pass
                                        // and sets isSuccess for the current object.
                                        isSuccess = ReadFromActuator(obj, out readBytes);
                                    }

                                    if (isSuccess)
                                    {
                                        _progressInfo.ProgressValue += _progressInterval;
                                        _progressInfo.ReadStatus = TaskStatus.Success;

                                        // SUBSET is compared case-sensitively. A null SUBSET
                                        // throws into the catch below, which marks the export as
                                        // failed.
                                        if (obj.SUBSET.Equals("S") && !lstSubsetS.Keys.Contains((int)obj.ID))
                                            lstSubsetS.Add((int)obj.ID, readBytes);
                                        else if (obj.SUBSET.Equals("M") && !lstSubsetM.Keys.Contains((int)obj.ID))
                                            lstSubsetM.Add((int)obj.ID, readBytes);
                                    }
                                    else
                                    {
                                        if (_device != null)
                                            _device.IsDataMonitoring = false;

                                        // On failure, the error text is published and ReadStatus
                                        // is set to Error. The worker then polls every 200 ms
                                        // until another thread changes the status, and the new
                                        // status decides what happens next.
                                        _progressInfo.ErrorMessage = string.Format(_device.ResourceProvider.GetString("res_ReadFailureMessage"), obj.ID, obj.NAME);
                                        _progressInfo.ReadStatus = TaskStatus.Error;
                                        while (_progressInfo.ReadStatus == TaskStatus.Error)
                                        {
                                            Thread.Sleep(200);
                                        }

                                        if (_device != null)
                                            _device.IsDataMonitoring = true;

                                        // Ignore stores SIZE zero bytes for the object and counts
                                        // it as done, so an ignored object of SIZE 4 exports VALUE
                                        // 0;0;0;0.
                                        if (_progressInfo.ReadStatus == TaskStatus.Ignore)
                                        {
                                            _progressInfo.ProgressValue += _progressInterval;
                                            _progressInfo.ReadStatus = TaskStatus.Success;
                                            if (obj.SUBSET.Equals("S") && !lstSubsetS.Keys.Contains((int)obj.ID))
                                                lstSubsetS.Add((int)obj.ID, Enumerable.Repeat((byte)0x00, (int)obj.SIZE).ToArray());
                                            else if (obj.SUBSET.Equals("M") && !lstSubsetM.Keys.Contains((int)obj.ID))
                                                lstSubsetM.Add((int)obj.ID, Enumerable.Repeat((byte)0x00, (int)obj.SIZE).ToArray());
                                        }
                                    }
                                }
                                while (_progressInfo.ReadStatus == TaskStatus.Retry);

                                // Abort sets the progress to 100 and leaves both loops; values
                                // read so far are still written to the file. Any status after an
                                // error other than Retry, Ignore or Abort ends the retry loop with
                                // nothing stored for that object.
                                if (_progressInfo.ReadStatus == TaskStatus.Abort)
                                {
                                    _progressInfo.ProgressValue = 100;
                                    isAborted = true;
                                    break;
                                }
                            }
                        }

                        if (isAborted)
                            break;
                    }
                    Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Aborting the process of Reading object.");
                    // Each collected object becomes an OBJ element holding its ID and its bytes as
                    // decimal numbers joined by ';', so bytes 0x0A and 0xFF give 10;255.
                    writer.WriteStartElement("SUBSET_S");
                    foreach (var subsetsobj in lstSubsetS)
                    {
                        writer.WriteStartElement("OBJ");
                        writer.WriteElementString("ID", Convert.ToString(subsetsobj.Key));
                        writer.WriteElementString("VALUE", string.Join(";", subsetsobj.Value));
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();

                    // The M subset is written the same way, after the S subset, in the
                    // dictionary's enumeration order.
                    writer.WriteStartElement("SUBSET_M");
                    foreach (var subsetMobj in lstSubsetM)
                    {
                        writer.WriteStartElement("OBJ");
                        writer.WriteElementString("ID", Convert.ToString(subsetMobj.Key));
                        writer.WriteElementString("VALUE", string.Join(";", subsetMobj.Value));
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                    #endregion Send to device
                }
                // Closes OBJLIST and then the CONFIG root.
                writer.WriteEndElement();
                writer.WriteEndElement();
                // True makes the completion handler show the success message. Any exception sets
                // false, and the failure message is shown instead.
                e.Result = true;
            }
            catch (Exception ex)
            {
                Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Error while exporting the ICON file. Error Message: " + ex.Message);
                e.Result = false;
            }
            finally
            {
                // Runs whether or not an exception occurred, so the file at savefilename is
                // created or overwritten with whatever XML was produced so far.
                writer.Flush();
                writer.Close();
                using (FileStream file = new FileStream(savefilename, FileMode.Create))
                {
                    file.Write(stream.ToArray(), 0, stream.ToArray().Length);
                }
            }
        }

        /// <summary>
        /// Show SaveFileDialog and get the user selected filename and path.
        /// </summary>
        /// <param name="deviceName">Name of the device.</param>
        /// <param name="fileExtension">The file extension.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>
        ///   <c>true</c> if is a valid filename otherwise, <c>false</c>.
        /// </returns>
        private bool SaveDialog(string deviceName, string fileExtension, out string fileName)
        {
            // Proposes a name built from the device name, "_ExportConfig_", the current time and
            // the extension. The time is formatted as day, abbreviated month, year, then hour,
            // minute and second, using the invariant culture. The filter shows only files with
            // that extension.
            var dialog = new SaveFileDialog();
            dialog.FileName = deviceName + "_ExportConfig_"
                + System.DateTime.Now.ToString("dd_MMM_yyyy__HH_mm_ss", System.Globalization.CultureInfo.InvariantCulture) + fileExtension;
            dialog.DefaultExt = fileExtension;
            dialog.Filter = "Device Information" + "(*" + fileExtension + ")|*" + fileExtension;

            // A confirmed dialog returns the chosen path. Cancelling returns false with a null
            // name.
            if (dialog.ShowDialog().Value == true)
            {
                fileName = dialog.FileName;
                return true;
            }
            else
            {
                fileName = null;
                return false;
            }
        }

        /// <summary>
        /// Reads the object from actuator.
        /// </summary>
        /// <param name="objInfo">The object info.</param>
        /// <param name="dataBytes">The data bytes.</param>
        private bool ReadFromActuator(UPLOADERGROUPOBJECT objInfo, out byte[] dataBytes)
        {
            ItemValueResultCollection results = null;
            DiagnosticInfoCollection infos = null;
            ObjectItemCollection objectItems = new ObjectItemCollection();
            // A read goes out as a raw free-frame write of a request built by BuildMessage, and
            // the device's reply comes back as the write result.
            ObjectItem objitem = new ObjectItem
            {
                DataType = EOL_SupportedDataTypes.BYTEARRAY.ToString()
            };

            objitem.IsFreeFrame = true;
            objitem.Value = BuildMessage(objInfo.ID);
            objectItems.Add(objitem);
            // Success needs a good status and a first result whose value is a byte array. Anything
            // else reports a read failure with null data.
            if (StatusCode.IsGood(_device.Write(new OperationContext(), objectItems, out results, out infos)) && results != null && results.Count > 0 && results[0] != null && results[0].Value is byte[])
            {
                // When the reply carries no data bytes, SIZE zero bytes are returned instead, so
                // the object still exports a value of the expected length.
                dataBytes = GetDataBytes(results[0].Value as byte[]);
                if (dataBytes == null)
                    dataBytes = Enumerable.Repeat((byte)0x00, (int)objInfo.SIZE).ToArray();

                return true;
            }
            dataBytes = null;//Read failure case
            return false;
        }

        /// <summary>
        /// Builds the message.
        /// </summary>
        /// <param name="objectNumber">The object number.</param>
        /// <returns></returns>
        public byte[] BuildMessage(int objectNumber)
        {
            // Frame layout: 0x02, 0x00, message type 0x52, payload length 2, the object number's
            // high byte and then its low byte, the checksum of those six bytes, and 0x03. Only the
            // low 16 bits of objectNumber are sent.
            MemoryStream stream = new MemoryStream();

            //Byte 0: Write header
            stream.WriteByte(0x02);
            //Byte 1
            stream.WriteByte(0x00);
            //Message type
            stream.WriteByte(0x52);

            //0x02     Payload length
            stream.WriteByte(0x02);

            //Byte 4: Write most significant byte.
            stream.WriteByte((byte)(objectNumber >> 8));

            //Byte 5: Write least significant byte.
            stream.WriteByte((byte)(objectNumber & 0xFF));

            //Byte 6: Compute and write CRC.
            byte crc = ComputeCRC(stream.ToArray(), 0, (int)stream.Length);

            // Example: object 300 (0x012C) gives 02 00 52 02 01 2C. Their sum, 131, is 0x83, so
            // the full frame is 02 00 52 02 01 2C 83 03.
            stream.WriteByte(crc);
            stream.WriteByte(0x03);
            return stream.ToArray();
        }

        /// <summary>
        /// Gets the data bytes.
        /// </summary>
        /// <param name="responseBytes">The response bytes.</param>
        /// <returns></returns>
        public byte[] GetDataBytes(byte[] responseBytes)
        {
            //step 1: Get the byte array.
            MemoryStream stream = new MemoryStream(responseBytes);
            //Read first byte. It should start with byte:SOH(1)
            stream.ReadByte();

            //skip message type
            stream.ReadByte();
            //skip status
            stream.ReadByte();

            //Get the length of data bytes
            byte len = (byte)stream.ReadByte();

            //skip obj number.
            stream.ReadByte();
            stream.ReadByte();

            //step 4:Get response bytes
            byte[] dataBytes = new byte[len - 2];
            // Reply layout read here: three leading bytes, then a length byte at offset 3 that
            // counts the two object-number bytes plus the data, then those two bytes, then the
            // data. A length byte of 6 yields the 4 data bytes at offsets 6 to 9.
            stream.Read(dataBytes, 0, len - 2);

            // A length byte of 2 leaves no data and returns null, which ReadFromActuator replaces
            // with zero bytes.
            if (dataBytes.Length > 0)
            {
                return dataBytes;
            }
            return null;
        }

        /// <summary>
        /// Computes the CRC.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="index">The index.</param>
        /// <param name="count">The count.</param>
        /// <returns></returns>
        public static byte ComputeCRC(byte[] message, int index, int count)
        {
            int sum = 0;

            // The checksum is the sum of the first count bytes of message, kept to its low eight
            // bits. Sums of 131 and 500 give 0x83 and 0xF4.
            for (int i = 0; i < count; i++)
            {
                sum += message[i];
            }

            return (byte)(sum & 0xFF);
        }

        /// <summary>
        /// Called when [work completed_ export icon file].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
        private void OnWorkCompleted_ExportIconFile(object sender, RunWorkerCompletedEventArgs e)
        {
            // Ends the monitoring that the export loop turned on, whatever the outcome.
            if (_device != null)
                _device.IsDataMonitoring = false;

            // A worker exception or a false result shows the export failure message, even though
            // the worker's finally block may already have written the file.
            if (e.Error == null && Convert.ToBoolean(e.Result) == true)
            {
                VAMessageBox.Show(_device.ResourceProvider, "res_ExportSuccessfullMessage", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
            }
            else
            {
                VAMessageBox.Show(_device.ResourceProvider, "res_ExportFailureMessage", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
            }

            if (_progressWindow != null)
            {
                _progressWindow.CloseWindow();
                _progressWindow.Dispose();
                _progressWindow = null;
            }

            // Removes the export handlers, disposes the worker and clears _bgThread.
            if (_bgThread != null)
            {
                if (_bgThread.IsBusy) _bgThread.CancelAsync();
                _bgThread.DoWork -= new DoWorkEventHandler(this.OnDoWork_ExportIconFile);
                _bgThread.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(this.OnWorkCompleted_ExportIconFile);

                _bgThread.Dispose();
                _bgThread = null;
            }
        }
        #endregion ICON File

        public void GenerateExcelReport(string excelFilePath)
        {
            // INI files are selected first. The file list and the Excel path then go to the worker
            // together as a two-item list, with the file list first.
            var filelist = SelectINIFiles();
            List<Object> argumentlist = new List<Object> { filelist, excelFilePath };

            // With no files chosen, a message asks for INI files to be selected and no worker is
            // created.
            if (filelist != null && filelist.Count() > 0)
            {
                _bgThread = new BackgroundWorker();
                _bgThread.WorkerSupportsCancellation = true;
                _bgThread.DoWork += new DoWorkEventHandler(this.OnDoWork_ExportExcelFile);
                _bgThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.OnWorkCompleted_ExportExcelFile);

                // Started on the UI thread, as in the other operations, so that the completion
                // handler runs there.
                Application.Current.Dispatcher.Invoke(delegate
                {
                    _progressWindow = new VAProgressWindow(_container);
                    _progressWindow.AutoClose = true;
                    _progressWindow.AttachWorker(_bgThread);
                    _bgThread.RunWorkerAsync(argumentlist);
                    _progressWindow.ShowProgress(ProgressType.Small);
                });
            }
            else VAMessageBox.Show(_device.ResourceProvider, "res_SelectINIFileToGenerateReport", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
        }

    }
}
