/*
 * Writes parameter values from the loaded uploader configuration into the connected device as a
 * BackgroundWorker job. OnDoWork_WriteValueInActuator first walks the SET_DATETIME objects, then
 * each group in GROUP_LIST. A group marked continuous is packed into one byte array by
 * WriteMultiParamObjToActuator; other groups go object by object through WriteValueToActuator, and
 * both end in a single _device.Write call. After a failed write the worker hands control to
 * another thread through the shared _progressInfo status and polls until that status leaves Error.
 * AddObjectToExcelReportList and CheckForOutOfRangeValue decide which objects enter
 * _errorReportParameterList and which event and note each one carries.
 */
namespace PRINENOR.Controls.ViewModels.EOLTestingViewModel
{
    using DPI;
    using DPI.Base;
    using DPI.Common;
    using DPI.Common.Data;
    using DPI.Data;
    using DPI.Network;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.IO.Ports;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Threading;

    public partial class EOLTestingViewModel : INotifyPropertyChanged
    {
        #region Background Worker Events

        /// <summary>
        /// DoWork handler for the whole write pass. i counts only successful writes in the
        /// SET_DATETIME phase, but in the group phase it counts every write attempt. e.Result is
        /// set to true only when i ends above zero. With a null Uploaderobj nothing is written and
        /// e.Result stays unset. _readAfterWriteParameterCount ends as the number of auto-selected
        /// RW objects in the groups that were processed, so it is meaningful only after the worker
        /// finishes.
        /// </summary>
        private void OnDoWork_WriteValueInActuator(object sender, DoWorkEventArgs e)
        {
            int i = 0;
            bool isAborted = false;
            // Reset so a repeated run does not add to the previous count; the group phase
            // increments it for each RW object it meets.
            _readAfterWriteParameterCount = 0;
            if (Uploaderobj != null)
            {
                // Both report lists are replaced on every run, so entries from a previous run are
                // dropped; AddObjectToExcelReportList appends to the error list.
                _errorReportParameterList = new List<UPLOADERGROUPOBJECT>();
                _configurationReportParameterList = new List<UPLOADERGROUPOBJECT>();
                if (Uploaderobj.SET_DATETIME != null)
                {
                    if (_device != null)
                    {
                        // Data monitoring is on during the write pass and is switched off only
                        // while the worker blocks in the error handshake below.
                        _device.IsDataMonitoring = true;
                    }
                    foreach (UPLOADERGROUPOBJECT uploaderObj in Uploaderobj.SET_DATETIME.OBJECT_LIST)
                    {
                        // Only objects whose AUTO_SELECT text is "true", compared
                        // case-insensitively, are written; RW access is not checked in this phase,
                        // and these objects are not passed to AddObjectToExcelReportList.
                        if (uploaderObj.AUTO_SELECT.Equals(true.ToString(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            // The do-while repeats the same write while the handshake leaves
                            // ReadStatus at Retry; Success or Abort ends it.
                            do
                            {
                                _progressInfo.ReadStatus = TaskStatus.InProgress;
                                _progressInfo.ProgressMessage = string.Format(_device.ResourceProvider.GetString("res_WriteProgressMessage"), uploaderObj.ID, uploaderObj.NAME);
                                // WriteValueToActuator may fill a null VALUE from DEFAULT_VALUE
                                // before writing, so the object's VALUE can change as a side
                                // effect of this call.
                                if (StatusCode.IsGood(WriteValueToActuator(uploaderObj)))
                                {
                                    uploaderObj.ShowFailureStatus = false;
                                    uploaderObj.ShowPassStatus = false;
                                    // Each successfully written object advances progress by one
                                    // _progressInterval.
                                    _progressInfo.ProgressValue += _progressInterval;
                                    _progressInfo.ReadStatus = TaskStatus.Success;
                                    i++;
                                }
                                else
                                {
                                    if (_device != null)
                                    {
                                        _device.IsDataMonitoring = false;
                                    }
                                    _progressInfo.ErrorMessage = string.Format(_device.ResourceProvider.GetString("res_WriteFailureMessage"), uploaderObj.ID, uploaderObj.NAME);
                                    _progressInfo.ReadStatus = TaskStatus.Error;
                                    // Setting ReadStatus to Error hands control to another thread;
                                    // this loop polls every 200 ms and blocks the worker until
                                    // that thread stores a different status, which the code below
                                    // reads as Retry, Ignore or Abort.
                                    while (_progressInfo.ReadStatus == TaskStatus.Error)
                                    {
                                        Thread.Sleep(200);
                                    }

                                    if (_device != null)
                                    {
                                        _device.IsDataMonitoring = true;
                                    }
                                    // Ignore counts the object as done for progress and turns the
                                    // status into Success, which ends the do-while without another
                                    // attempt; Retry falls through and the do-while writes again.
                                    if (_progressInfo.ReadStatus == TaskStatus.Ignore)
                                    {
                                        _progressInfo.ProgressValue += _progressInterval;
                                        _progressInfo.ReadStatus = TaskStatus.Success;
                                    }
                                }
                            } while (_progressInfo.ReadStatus == TaskStatus.Retry);

                            // Abort jumps progress to 100 and sets isAborted so the group phase
                            // below is skipped entirely.
                            if (_progressInfo.ReadStatus == TaskStatus.Abort)
                            {
                                _progressInfo.ProgressValue = 100;
                                isAborted = true;
                                break;
                            }
                        }
                    }
                }

                // The group phase runs only if the SET_DATETIME phase was not aborted, and it also
                // runs when SET_DATETIME is null.
                if (!isAborted && Uploaderobj.GROUP_LIST != null)
                {
                    if (_device != null)
                    {
                        _device.IsDataMonitoring = true;
                    }
                    foreach (UPLOADERGROUP uploaderObjGrp in Uploaderobj.GROUP_LIST)
                    {
                        // CONTINUOUS_OBJECTS set to "true" (case-insensitive) means the group is
                        // written as one packed byte array in a single device write instead of one
                        // write per object.
                        if (uploaderObjGrp.CONTINUOUS_OBJECTS.Equals(Convert.ToString(true), StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Writable objects are those auto-selected with RW or W access; a
                            // group with none of them is skipped without touching progress or
                            // counters.
                            List<UPLOADERGROUPOBJECT> objList = uploaderObjGrp.OBJECT_LIST.Where((Obj) => Obj.AUTO_SELECT.Equals(Convert.ToString(true), StringComparison.InvariantCultureIgnoreCase) && ((Obj.RW.Equals(EOL_RW.RW.ToString(), StringComparison.InvariantCultureIgnoreCase)) || (Obj.RW.Equals(EOL_RW.W.ToString(), StringComparison.InvariantCultureIgnoreCase)))).ToList();
                            if (objList == null || objList.Count <= 0)
                            {
                                continue;
                            }
                            // Only RW objects are counted for reading back; W-only objects are
                            // written but not counted. Example: selected objects with RW, W and RW
                            // add 2.
                            _readAfterWriteParameterCount += objList.Count((obj) => obj.RW.Equals(EOL_RW.RW.ToString(), StringComparison.InvariantCultureIgnoreCase));
                            do
                            {
                                // Objects whose BGCOLOR equals the marker colour that
                                // AddObjectToExcelReportList treats as a manual edit. The query is
                                // lazy, so each foreach below re-evaluates it against objList. In
                                // a continuous group only these objects are reported and given a
                                // pass or fail result.
                                IEnumerable<UPLOADERGROUPOBJECT> objScanWarnList = objList.Where((Obj) => { return !string.IsNullOrEmpty(Obj.BGCOLOR) && Obj.BGCOLOR.Equals("#FBB219"); });
                                foreach (UPLOADERGROUPOBJECT item in objScanWarnList)
                                {
                                    AddObjectToExcelReportList(item);
                                }
                                // In this phase i counts each attempt, retries included, before
                                // the write is made.
                                i++;
                                _progressInfo.ReadStatus = TaskStatus.InProgress;
                                // OBJECT_LIST has at least one entry here because objList was
                                // drawn from it and is non-empty; the first object's ID names the
                                // group in messages and is also the ID the packed write is sent
                                // to.
                                _progressInfo.ProgressMessage = string.Format(_device.ResourceProvider.GetString("res_WriteProgressMessage"), uploaderObjGrp.OBJECT_LIST[0].ID, uploaderObjGrp.NAME);
                                // The whole group goes to WriteMultiParamObjToActuator, unselected
                                // objects included; their bytes stay zero in the packed buffer.
                                if (StatusCode.IsGood(WriteMultiParamObjToActuator(uploaderObjGrp)))
                                {
                                    // Progress advances by one interval for every object in
                                    // OBJECT_LIST, not only the written ones: with an interval of
                                    // 2 and five objects it rises by 10.
                                    _progressInfo.ProgressValue += _progressInterval * uploaderObjGrp.OBJECT_LIST.Count;
                                    _progressInfo.ReadStatus = TaskStatus.Success;
                                    // Status flags are cleared on every object in the group,
                                    // selected or not.
                                    uploaderObjGrp.OBJECT_LIST.ToList().ForEach((obj) =>
                                    {
                                        obj.ShowFailureStatus = false;
                                        obj.ShowPassStatus = false;
                                    });
                                    foreach (UPLOADERGROUPOBJECT item in objScanWarnList)
                                    {
                                        item.WriteOperationResult = GetWriteOperationResultEnumString(WriteOperationResultEnums.PASSED);
                                    }
                                }
                                else
                                {
                                    if (_device != null)
                                    {
                                        _device.IsDataMonitoring = false;
                                    }
                                    _progressInfo.ErrorMessage = string.Format(_device.ResourceProvider.GetString("res_WriteFailureMessage"), uploaderObjGrp.OBJECT_LIST[0].ID, uploaderObjGrp.NAME);
                                    _progressInfo.ReadStatus = TaskStatus.Error;
                                    while (_progressInfo.ReadStatus == TaskStatus.Error)
                                    {
                                        Thread.Sleep(200);
                                    }
                                    if (_device != null)
                                    {
                                        _device.IsDataMonitoring = true;
                                    }
                                    // As in the single-object path, Ignore books the whole group's
                                    // progress and converts the status to Success so the do-while
                                    // ends.
                                    if (_progressInfo.ReadStatus == TaskStatus.Ignore)
                                    {
                                        _progressInfo.ProgressValue += _progressInterval * uploaderObjGrp.OBJECT_LIST.Count;
                                        _progressInfo.ReadStatus = TaskStatus.Success;
                                    }
                                    // The marked objects are recorded as FAILED even when the
                                    // status came back as Ignore; a later successful retry
                                    // overwrites this with PASSED.
                                    foreach (UPLOADERGROUPOBJECT item in objScanWarnList)
                                    {
                                        item.WriteOperationResult = GetWriteOperationResultEnumString(WriteOperationResultEnums.FAILED);
                                    }
                                }

                            } while (_progressInfo.ReadStatus == TaskStatus.Retry);

                            // Abort leaves the group loop directly with break, so isAborted is not
                            // needed on this path.
                            if (_progressInfo.ReadStatus == TaskStatus.Abort)
                            {
                                _progressInfo.ProgressValue = 100;
                                break;
                            }
                        }
                        else
                        {
                            if (_device != null)
                            {
                                _device.IsDataMonitoring = true;
                            }
                            // Non-continuous groups write each writable object separately, using
                            // the same AUTO_SELECT and RW/W filter as the continuous branch.
                            foreach (UPLOADERGROUPOBJECT Obj in uploaderObjGrp.OBJECT_LIST)
                            {
                                if (Obj.AUTO_SELECT.Equals(Convert.ToString(true), StringComparison.InvariantCultureIgnoreCase) && (Obj.RW.Equals(EOL_RW.RW.ToString(), StringComparison.InvariantCultureIgnoreCase) ||
                                    Obj.RW.Equals(EOL_RW.W.ToString(), StringComparison.InvariantCultureIgnoreCase)))
                                {
                                    // RW objects are counted for reading back after the write.
                                    if (Obj.RW.Equals(EOL_RW.RW.ToString(), StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        _readAfterWriteParameterCount++;
                                    }
                                    do
                                    {
                                        // Unlike the continuous branch, every written object goes
                                        // through the report check, and the check runs again on
                                        // each retry pass.
                                        AddObjectToExcelReportList(Obj);
                                        i++;
                                        _progressInfo.ReadStatus = TaskStatus.InProgress;
                                        _progressInfo.ProgressMessage = string.Format(_device.ResourceProvider.GetString("res_WriteProgressMessage"), Obj.ID, Obj.NAME);
                                        // WriteValueToActuator converts VALUE to the device form
                                        // (enum key, scaled number or padded hex string) and
                                        // writes the single object.
                                        if (StatusCode.IsGood(WriteValueToActuator(Obj)))
                                        {
                                            _progressInfo.ProgressValue += _progressInterval;
                                            _progressInfo.ReadStatus = TaskStatus.Success;
                                            Obj.ShowFailureStatus = false;
                                            Obj.ShowPassStatus = false;
                                            Obj.WriteOperationResult = GetWriteOperationResultEnumString(WriteOperationResultEnums.PASSED);
                                        }
                                        else
                                        {
                                            if (_device != null)
                                            {
                                                _device.IsDataMonitoring = false;
                                            }
                                            _progressInfo.ErrorMessage = string.Format(_device.ResourceProvider.GetString("res_WriteFailureMessage"), Obj.ID, Obj.NAME);
                                            _progressInfo.ReadStatus = TaskStatus.Error;
                                            while (_progressInfo.ReadStatus == TaskStatus.Error)
                                            {
                                                Thread.Sleep(200);
                                            }
                                            if (_device != null)
                                            {
                                                _device.IsDataMonitoring = true;
                                            }
                                            if (_progressInfo.ReadStatus == TaskStatus.Ignore)
                                            {
                                                _progressInfo.ProgressValue += _progressInterval;
                                                _progressInfo.ReadStatus = TaskStatus.Success;
                                            }
                                            // FAILED is recorded after any failed attempt,
                                            // including one the handshake turned into Ignore; a
                                            // successful retry replaces it with PASSED.
                                            Obj.WriteOperationResult = GetWriteOperationResultEnumString(WriteOperationResultEnums.FAILED);
                                        }
                                    } while (_progressInfo.ReadStatus == TaskStatus.Retry);

                                    // Abort sets isAborted so the check after the object loop can
                                    // also leave the group loop.
                                    if (_progressInfo.ReadStatus == TaskStatus.Abort)
                                    {
                                        _progressInfo.ProgressValue = 100;
                                        isAborted = true;
                                        break;
                                    }
                                }
                            }
                            // The break inside the object loop exits only that loop; this second
                            // break stops the remaining groups.
                            if (isAborted)
                            {
                                break;
                            }
                        }
                    }
                }
                // The message is written at the end of every run with a non-null Uploaderobj,
                // whether or not the run was aborted.
                Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    "Aborting the process of Reading object.");
                // e.Result stays unset unless at least one SET_DATETIME write succeeded or at
                // least one group-phase write was attempted.
                if (i > 0)
                {
                    e.Result = true;
                }
            }
        }

        #endregion Background Worker Events

        /// <summary>
        /// Decides whether an object belongs in the error report and labels it. An object whose
        /// BGCOLOR equals the marker colour is a manual edit and is always added. An out-of-range
        /// object that is not a manual edit gets the OUT_OF_RANGE event, but it is added only when
        /// a note condition below also holds. ReportEvent and ReportNotes are set on the object
        /// itself and never cleared, so labels from an earlier call remain.
        /// </summary>
        private void AddObjectToExcelReportList(UPLOADERGROUPOBJECT objInfo)
        {
            bool isErrorPresent = false;
            bool IsManualEditPresent = false;

            // Covers calls made before OnDoWork_WriteValueInActuator has created the list.
            if (_errorReportParameterList == null)
            {
                _errorReportParameterList = new List<UPLOADERGROUPOBJECT>();
            }

            if (objInfo.BGCOLOR == "#FBB219")
            {
                IsManualEditPresent = true;
                isErrorPresent = true;
                objInfo.ReportEvent = GetReportEventEnumString(ReportEventsEnums.MANUAL_EDIT);
            }
            // Range is judged against CONFIGFILEVALUE, or against DEFAULT_VALUE when that is
            // empty, not against VALUE.
            bool isOutofRangeValue = CheckForOutOfRangeValue(objInfo);
            // A manual edit takes precedence: a marked object keeps MANUAL_EDIT even if its value
            // is also out of range.
            if(!IsManualEditPresent && isOutofRangeValue)
            {
                objInfo.ReportEvent = GetReportEventEnumString(ReportEventsEnums.OUT_OF_RANGE);
            }
            if (string.IsNullOrEmpty(objInfo.CONFIGFILEVALUE))
            {
                // A manual edit that moved VALUE away from DEFAULT_VALUE gets the
                // INI_ERROR_OR_CUSTOMER_RESQUEST note. A manual edit equal to the default gets no
                // note but is still added, because isErrorPresent is already true.
                if (!objInfo.DEFAULT_VALUE.Equals(objInfo.VALUE) && IsManualEditPresent)
                {
                    objInfo.ReportNotes = GetReportNotesEnumString(ReportNotesEnums.INI_ERROR_OR_CUSTOMER_RESQUEST, "");
                    isErrorPresent = true;
                }
                else if (!objInfo.DEFAULT_VALUE.Equals(objInfo.ActuatorValue) && isOutofRangeValue && !IsManualEditPresent)
                {
                    // This branch compares DEFAULT_VALUE with ActuatorValue rather than VALUE; an
                    // out-of-range, non-manual object whose ActuatorValue equals the default gets
                    // no note and is not added.
                    objInfo.ReportNotes = GetReportNotesEnumString(ReportNotesEnums.INI_ERROR, "");
                    isErrorPresent = true;
                }
            }
            else
            {
                // VALUE differing from the config file value gives CFG_ERROR only with an
                // out-of-range or manual object. The comparison is ordinal, so "10" and "10.0"
                // differ. Example: CONFIGFILEVALUE "10", MIN "0", MAX "8" and VALUE "12" are out
                // of range and unequal, so CFG_ERROR is set.
                if ((!objInfo.CONFIGFILEVALUE.Equals(objInfo.VALUE)) && (isOutofRangeValue || IsManualEditPresent))
                {
                    objInfo.ReportNotes = GetReportNotesEnumString(ReportNotesEnums.CFG_ERROR, "");
                    isErrorPresent = true;
                }
            }
            if (isErrorPresent == true)
            {
                _errorReportParameterList.Add(objInfo);
            }
        }

        /// <summary>
        /// Returns true when the reference value, CONFIGFILEVALUE or else DEFAULT_VALUE, lies
        /// outside MIN..MAX. STRING objects are never out of range. Four readings are tried: scaled
        /// double, int, dd-MMM-yyyy date and TimeSpan. Any reading under which MIN, MAX and the
        /// value all parse, with the value outside the bounds, makes the result true. If none does,
        /// including when nothing parses, the result is false.
        /// </summary>
        private bool CheckForOutOfRangeValue(UPLOADERGROUPOBJECT objInfo)
        {
            string configFileValue = objInfo.CONFIGFILEVALUE;

            if (string.IsNullOrEmpty(objInfo.CONFIGFILEVALUE))
            {
                configFileValue = objInfo.DEFAULT_VALUE;
            }
            // TYPE is compared with the STRING name case-insensitively; every other type goes
            // through the numeric, date and time checks.
            if (!objInfo.TYPE.Equals(Convert.ToString(EOL_SupportedDataTypes.STRING), StringComparison.InvariantCultureIgnoreCase))
            {
                int wrfScalingFactor;
                double minValueD, maxValueD, configFileValueD;
                int minValueI, maxValueI, configFileValueI;
                DateTime minValueDTime, maxValueDTime, configFileValueDTime;
                TimeSpan minValueTSpan, maxValueTSpan, configFileValueTSpan;
                // The double reading applies only when SCALING_FACTOR is a positive integer, and
                // the factor itself is not applied, so MIN, MAX and the value are compared in the
                // same units. Example: MIN "0", MAX "100" and value "150" with no factor skip the
                // double test, parse as ints and give 150 > 100, so true. Doubles parse with the
                // current culture, dates with en-US month names.
                if ((int.TryParse(objInfo.SCALING_FACTOR, out wrfScalingFactor) && wrfScalingFactor > 0 && double.TryParse(objInfo.MIN, out minValueD) && double.TryParse(objInfo.MAX, out maxValueD) && double.TryParse(configFileValue, out configFileValueD) && (configFileValueD < minValueD || configFileValueD > maxValueD))
                    || (int.TryParse(objInfo.MIN, out minValueI) && int.TryParse(objInfo.MAX, out maxValueI) && int.TryParse(configFileValue, out configFileValueI) && (configFileValueI < minValueI || configFileValueI > maxValueI))
                    || (DateTime.TryParseExact(objInfo.MIN, "dd-MMM-yyyy", CultureInfo.GetCultureInfo("en-US"), DateTimeStyles.None, out minValueDTime) && DateTime.TryParseExact(objInfo.MAX, "dd-MMM-yyyy", CultureInfo.GetCultureInfo("en-US"), DateTimeStyles.None, out maxValueDTime) && DateTime.TryParseExact(configFileValue, "dd-MMM-yyyy", CultureInfo.GetCultureInfo("en-US"), DateTimeStyles.None, out configFileValueDTime) && (configFileValueDTime < minValueDTime || configFileValueDTime > maxValueDTime))
                    || (TimeSpan.TryParse(objInfo.MIN, out minValueTSpan) && TimeSpan.TryParse(objInfo.MAX, out maxValueTSpan) && TimeSpan.TryParse(configFileValue, out configFileValueTSpan) && (configFileValueTSpan < minValueTSpan || configFileValueTSpan > maxValueTSpan)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes one object to the device as its own ObjectItem and returns the device's status
        /// code. The value sent is the enum key when ENUM_LIST is set. Otherwise it is VALUE times
        /// SCALING_FACTOR when that factor is a positive integer and VALUE parses, else VALUE as
        /// text. A null VALUE is first filled from DEFAULT_VALUE, and that change stays on objInfo.
        /// </summary>
        private StatusCode WriteValueToActuator(UPLOADERGROUPOBJECT objInfo)
        {
            // ScalingFactor starts at 0 and is set only on the scaled path. MULTI_PARAM, MASK and
            // BITSIZE fall back to false or 0 when they do not parse. DataType is upper-cased,
            // while the HEXSTRING test below compares TYPE as written.
            ObjectItem objW = new ObjectItem
            {
                Name = objInfo.NAME,
                ObjectID = objInfo.ID,
                IsMultiParamObject = (bool.TryParse(objInfo.MULTI_PARAM, out bool multiParam)) ? multiParam : false,
                DataType = objInfo.TYPE.ToUpper(),
                ByteIndex = objInfo.BYTEINDEX,
                ScalingFactor = 0,
                Mask = (int.TryParse(objInfo.MASK, out int valueMask)) ? valueMask : default(int),
                Length = objInfo.SIZE,
                BitLength = (int.TryParse(objInfo.BITSIZE, out int bitLength)) ? bitLength : default(int),
            };
            // With a positive scaling factor and a current culture whose decimal separator differs
            // from en-US, DEFAULT_VALUE is read as en-US and rewritten in the current culture, so
            // the current-culture parse below reads it correctly. Under a comma culture "1.5"
            // becomes "1,5"; read unchanged, the dot would be taken as a group separator and give
            // 15. Otherwise DEFAULT_VALUE is copied as is.
            if (objInfo.VALUE == null)
            {
                if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator != CultureInfo.GetCultureInfo("en-US").NumberFormat.NumberDecimalSeparator && int.TryParse(objInfo.SCALING_FACTOR, out int wrfScalingFactor) && wrfScalingFactor > 0 && double.TryParse(objInfo.DEFAULT_VALUE, NumberStyles.Any, CultureInfo.GetCultureInfo("en-US"), out double doubleValueInEnUS) &&
                    double.TryParse(doubleValueInEnUS.ToString("R", CultureInfo.CurrentCulture), NumberStyles.Any, CultureInfo.CurrentCulture, out double doubleValueInCurrentCulture))
                {
                    objInfo.VALUE = Convert.ToString(doubleValueInCurrentCulture);
                }
                else
                {
                    objInfo.VALUE = objInfo.DEFAULT_VALUE;
                }
            }
            // With ENUM_LIST set, VALUE holds the display text, and the key whose entry equals it
            // is sent. No match yields the default pair, so a null key is written.
            if (!string.IsNullOrEmpty(objInfo.ENUM_LIST))
            {
                objW.Value = objInfo.EnumDictionary.FirstOrDefault((x) => x.Value.Equals(objInfo.VALUE)).Key;
            }
            else
            {
                // Scaling turns the displayed value into the raw device number: VALUE "1.5" with
                // SCALING_FACTOR "10" sends 15.0 with ScalingFactor 10. VALUE is parsed with the
                // current culture.
                if (int.TryParse(objInfo.SCALING_FACTOR, out int scalingFactor) && scalingFactor > 0 && double.TryParse(objInfo.VALUE, NumberStyles.Any, CultureInfo.CurrentCulture, out double wrfValue))
                {
                    objW.ScalingFactor = scalingFactor;
                    objW.Value = wrfValue * scalingFactor;
                }
                else
                {
                    // Unscaled values, and scaled ones whose VALUE does not parse, are sent as the
                    // text in VALUE.
                    objW.Value = objInfo.VALUE;
                }
            }

            // HEXSTRING values are space-separated byte tokens, padded with " 00" up to SIZE
            // tokens: "0A 0B" with SIZE 4 becomes "0A 0B 00 00". Values with SIZE or more tokens
            // are left unchanged.
            if (objInfo.TYPE.Equals(EOL_SupportedDataTypes.HEXSTRING.ToString()))
            {
                string[] values = objInfo.VALUE.Split(' ');
                if (values.Length < objInfo.SIZE)
                {
                    for (int i = values.Length; i < objInfo.SIZE; i++)
                    {
                        objW.Value = objW.Value + " 00";
                    }
                }
            }
            ObjectItemCollection objWCollection = new ObjectItemCollection { objW };
            // The result and diagnostic collections are discarded; only the returned status
            // reaches the caller, which treats a non-good code as a failed write.
            return _device.Write(new OperationContext(), objWCollection, out ItemValueResultCollection resultWrite, out DiagnosticInfoCollection diagInfoWrite);
        }

        /// <summary>
        /// Packs a continuous group into one byte array and writes it as a single BYTEARRAY object
        /// addressed by the first object's ID. The buffer is the sum of every object's SIZE. Each
        /// auto-selected writable object is copied to its BYTEINDEX, and the bytes of other objects
        /// stay zero. Integers are big-endian, dates and times packed BCD, strings ASCII padded
        /// with spaces.
        /// </summary>
        private StatusCode WriteMultiParamObjToActuator(UPLOADERGROUP objectGroup)
        {
            // Every object's SIZE counts, selected or not, so each BYTEINDEX plus SIZE must fit
            // inside this sum or Array.Copy throws.
            int paramMemSize = objectGroup.OBJECT_LIST.Sum((obj) => { return obj.SIZE; });
            byte[] multiParamByteValues = new byte[paramMemSize];
            foreach (UPLOADERGROUPOBJECT objInfo in objectGroup.OBJECT_LIST)
            {
                if (objInfo.AUTO_SELECT.Equals(Convert.ToString(true), StringComparison.InvariantCultureIgnoreCase) && (objInfo.RW.Equals(EOL_RW.RW.ToString(), StringComparison.InvariantCultureIgnoreCase) || objInfo.RW.Equals(EOL_RW.W.ToString(), StringComparison.InvariantCultureIgnoreCase)))
                {
                    // A null VALUE is filled from DEFAULT_VALUE exactly as in
                    // WriteValueToActuator, and the change stays on the object.
                    if (objInfo.VALUE == null)
                    {
                        if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator != CultureInfo.GetCultureInfo("en-US").NumberFormat.NumberDecimalSeparator && int.TryParse(objInfo.SCALING_FACTOR, out int wrfScalingFactor) && wrfScalingFactor > 0 && double.TryParse(objInfo.DEFAULT_VALUE, NumberStyles.Any, CultureInfo.GetCultureInfo("en-US"), out double doubleValueInEnUS) &&
                            double.TryParse(doubleValueInEnUS.ToString("R", CultureInfo.CurrentCulture), NumberStyles.Any, CultureInfo.CurrentCulture, out double doubleValueInCurrentCulture))
                        {
                            objInfo.VALUE = Convert.ToString(doubleValueInCurrentCulture);
                        }
                        else
                        {
                            objInfo.VALUE = objInfo.DEFAULT_VALUE;
                        }
                    }
                    if (!string.IsNullOrEmpty(objInfo.ENUM_LIST))
                    {
                        // The enum key is parsed as a byte; a missing or non-numeric key leaves 0.
                        // The source array holds one byte, so Array.Copy needs SIZE of at most 1.
                        string enumValue = objInfo.EnumDictionary.FirstOrDefault((x) => x.Value.Equals(objInfo.VALUE)).Key;
                        byte.TryParse(enumValue, out byte byteValue);
                        Array.Copy(new byte[] { byteValue }, 0, multiParamByteValues, objInfo.BYTEINDEX, objInfo.SIZE);
                    }
                    else
                    {
                        // These type tests use case-sensitive equality with the enum names, unlike
                        // the case-insensitive filters above.
                        if (objInfo.TYPE == EOL_SupportedDataTypes.INT8.ToString() || objInfo.TYPE == EOL_SupportedDataTypes.UINT8.ToString() ||
                            objInfo.TYPE == EOL_SupportedDataTypes.INT16.ToString() || objInfo.TYPE == EOL_SupportedDataTypes.UINT16.ToString() ||
                            objInfo.TYPE == EOL_SupportedDataTypes.INT32.ToString() || objInfo.TYPE == EOL_SupportedDataTypes.UINT32.ToString())
                        {
                            double wrfValue = 0;
                            MemoryStream stream = new MemoryStream();
                            // Scaled and unscaled values are both parsed with the current culture;
                            // an unparsable VALUE leaves wrfValue at 0.
                            if (int.TryParse(objInfo.SCALING_FACTOR, out int scalingFactor) && scalingFactor > 0 && double.TryParse(objInfo.VALUE, NumberStyles.Any, CultureInfo.CurrentCulture, out double value))
                            {
                                wrfValue = value * scalingFactor;
                            }
                            else
                            {
                                double.TryParse(objInfo.VALUE, NumberStyles.Any, CultureInfo.CurrentCulture, out wrfValue);
                            }
                            if (objInfo.TYPE == EOL_SupportedDataTypes.INT8.ToString())
                            {
                                // The 8-bit path parses the double's text, so a fractional or
                                // out-of-range scaled value such as 2.5 or 300 fails to parse and
                                // writes 0. Negative INT8 values are written as two's complement.
                                sbyte.TryParse(wrfValue.ToString(), out sbyte highByte);
                                stream.WriteByte((byte)highByte);
                            }
                            else if (objInfo.TYPE == EOL_SupportedDataTypes.UINT8.ToString())
                            {
                                // UINT8 uses the same text parse as INT8, so only whole values
                                // from 0 to 255 get through and anything else writes 0.
                                byte.TryParse(wrfValue.ToString(), out byte highByte);
                                stream.WriteByte(highByte);
                            }
                            else if (objInfo.TYPE == EOL_SupportedDataTypes.INT16.ToString())
                            {
                                // Convert.ToInt16 rounds to the nearest integer, halves to even,
                                // and throws OverflowException outside the short range. The most
                                // significant byte goes first: 300 is 0x012C and writes 01 2C; -2
                                // writes FF FE.
                                short tempValue = Convert.ToInt16(wrfValue);
                                stream.WriteByte((byte)(tempValue >> 8));
                                stream.WriteByte((byte)(tempValue & 0xFF));
                            }
                            else if (objInfo.TYPE == EOL_SupportedDataTypes.UINT16.ToString())
                            {
                                // Same big-endian layout for unsigned 16-bit; a negative value
                                // makes Convert.ToUInt16 throw OverflowException.
                                ushort tempValue = Convert.ToUInt16(wrfValue);
                                stream.WriteByte((byte)(tempValue >> 8));
                                stream.WriteByte((byte)(tempValue & 0xFF));
                            }
                            else if (objInfo.TYPE == EOL_SupportedDataTypes.INT32.ToString())
                            {
                                // Four bytes, most significant first: 70000 is 0x00011170 and
                                // writes 00 01 11 70.
                                int tempValue = Convert.ToInt32(wrfValue);
                                stream.WriteByte((byte)(tempValue >> 24));
                                stream.WriteByte((byte)((tempValue >> 16) & 0xFF));
                                stream.WriteByte((byte)((tempValue >> 8) & 0xFF));
                                stream.WriteByte((byte)(tempValue & 0xFF));
                            }
                            else if (objInfo.TYPE == EOL_SupportedDataTypes.UINT32.ToString())
                            {
                                uint tempValue = Convert.ToUInt32(wrfValue);
                                stream.WriteByte((byte)(tempValue >> 24));
                                stream.WriteByte((byte)((tempValue >> 16) & 0xFF));
                                stream.WriteByte((byte)((tempValue >> 8) & 0xFF));
                                stream.WriteByte((byte)(tempValue & 0xFF));
                            }
                            // SIZE bytes are copied from the encoded value, so SIZE must not
                            // exceed the type's width; a smaller SIZE keeps only the leading, most
                            // significant bytes.
                            Array.Copy(stream.ToArray(), 0, multiParamByteValues, objInfo.BYTEINDEX, objInfo.SIZE);
                        }
                        else if (objInfo.TYPE.Equals(EOL_SupportedDataTypes.STRING.ToString()))
                        {
                            MemoryStream stream = new MemoryStream();
                            // ASCIIEncoding replaces non-ASCII characters with '?'. Values shorter
                            // than SIZE are padded with spaces, and longer ones are cut to SIZE by
                            // the copy: "AB" with SIZE 4 gives 41 42 20 20.
                            byte[] byteValues = new ASCIIEncoding().GetBytes(Convert.ToString(objInfo.VALUE));
                            stream.Write(byteValues, 0, byteValues.Length);
                            if (byteValues.Length < objInfo.SIZE)
                            {
                                for (int i = byteValues.Length; i < objInfo.SIZE; i++)
                                {
                                    stream.WriteByte((byte)'\x0020');
                                }
                            }
                            Array.Copy(stream.ToArray(), 0, multiParamByteValues, objInfo.BYTEINDEX, objInfo.SIZE);
                        }
                        else if (objInfo.TYPE.Equals(EOL_SupportedDataTypes.DATE.ToString()))
                        {
                            // ID -260 always takes the current date. Other IDs parse VALUE as
                            // dd-MMM-yyyy in en-US and fall back to the current date when that
                            // fails.
                            DateTime valueDate = DateTime.Now;
                            if (objInfo.ID != -260)
                            {
                                if (!DateTime.TryParseExact(objInfo.VALUE, "dd-MMM-yyyy", CultureInfo.GetCultureInfo("en-US"), DateTimeStyles.None, out valueDate))
                                {
                                    valueDate = DateTime.Now;
                                }
                            }

                            MemoryStream stream = new MemoryStream();
                            // Each byte is packed BCD, tens in the high nibble and units in the
                            // low: day, then month, then the year minus 2000. Example: 05-Mar-2024
                            // writes 05 03 24.
                            byte highBits = Convert.ToByte(valueDate.Day / 10);
                            byte lowBit = Convert.ToByte(valueDate.Day % 10);
                            byte highByte = Convert.ToByte((highBits << 4) | lowBit);
                            stream.WriteByte(highByte);

                            highBits = Convert.ToByte(valueDate.Month / 10);
                            lowBit = Convert.ToByte(valueDate.Month % 10);
                            highByte = Convert.ToByte((highBits << 4) | lowBit);
                            stream.WriteByte(highByte);

                            highBits = Convert.ToByte((valueDate.Year - 2000) / 10);
                            lowBit = Convert.ToByte((valueDate.Year - 2000) % 10);
                            highByte = Convert.ToByte((highBits << 4) | lowBit);
                            stream.WriteByte(highByte);
                            Array.Copy(stream.ToArray(), 0, multiParamByteValues, objInfo.BYTEINDEX, objInfo.SIZE);
                        }
                        else if (objInfo.TYPE.Equals(EOL_SupportedDataTypes.TIME.ToString()))
                        {
                            byte highByte;
                            int hourDateTime = 0;
                            int minutesDateTime = 0;
                            int secondsDateTime = 0;

                            MemoryStream stream = new MemoryStream();
                            // ID -260 or an empty VALUE takes the current time; otherwise VALUE is
                            // split on ':' into hours, minutes and seconds.
                            if (objInfo.ID == -260 || string.IsNullOrEmpty(objInfo.VALUE))
                            {
                                hourDateTime = DateTime.Now.Hour;
                                minutesDateTime = DateTime.Now.Minute;
                                secondsDateTime = DateTime.Now.Second;
                            }
                            else
                            {
                                string[] vars = objInfo.VALUE.Split(':').ToArray();
                                // Fewer than three parts leave every field 0, so 00:00:00 is
                                // written; Convert.ToInt16 throws on a non-numeric part.
                                if (vars != null && vars.Count() > 2)
                                {
                                    secondsDateTime = Convert.ToInt16(vars[2]);
                                    minutesDateTime = Convert.ToInt16(vars[1]);
                                    hourDateTime = Convert.ToInt16(vars[0]);
                                }
                            }
                            // Packed BCD with seconds first, then minutes, then hours: "13:45:07"
                            // writes 07 45 13.
                            byte highBits = Convert.ToByte(secondsDateTime / 10);
                            byte lowBit = Convert.ToByte(secondsDateTime % 10);

                            highByte = Convert.ToByte((highBits << 4) | lowBit);
                            stream.WriteByte(highByte);

                            highBits = Convert.ToByte(minutesDateTime / 10);
                            lowBit = Convert.ToByte(minutesDateTime % 10);
                            highByte = Convert.ToByte((highBits << 4) | lowBit);

                            stream.WriteByte(highByte);

                            highBits = Convert.ToByte(hourDateTime / 10);
                            lowBit = Convert.ToByte(hourDateTime % 10);
                            highByte = Convert.ToByte((highBits << 4) | lowBit);

                            stream.WriteByte(highByte);
                            Array.Copy(stream.ToArray(), 0, multiParamByteValues, objInfo.BYTEINDEX, objInfo.SIZE);
                        }
                    }
                }
            }
            // The group goes out as one BYTEARRAY item with the group's name, the first object's
            // ID and Length equal to the whole buffer.
            ObjectItem objWriteParamValue = new ObjectItem
            {
                Name = objectGroup.NAME,
                ObjectID = objectGroup.OBJECT_LIST[0].ID,
                DataType = EOL_SupportedDataTypes.BYTEARRAY.ToString(),
                Value = multiParamByteValues,
                Length = paramMemSize
            };
            ObjectItemCollection objWCollection = new ObjectItemCollection { objWriteParamValue };
            // Returns the device status; as in WriteValueToActuator, the result and diagnostic
            // collections are discarded.
            return _device.Write(new OperationContext(), objWCollection, out ItemValueResultCollection resultWrite, out DiagnosticInfoCollection diagInfoWrite);
        }
    }
}
