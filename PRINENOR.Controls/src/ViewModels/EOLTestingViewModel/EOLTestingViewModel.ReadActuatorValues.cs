/*
 * Reads configured objects from an actuator on a BackgroundWorker behind a progress window, in one
 * of three modes: the date-and-time list, a check after a write, or a full or fast read of every
 * group. It also starts a write, after a report-file lock check and a user confirmation.
 * CalculateProgressInterval must run first, because it sizes each progress step and decides
 * whether any worker starts. The worker and the window share only _progressInfo, whose ReadStatus
 * the worker polls after a failed read to learn whether to retry, ignore or abort.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Reflection;
using DPI;
using DPI.Common;
using DPI.Data;
using DPI.TypeResolver;
using DPI.UI;
using VA.Core;
using Microsoft.Practices.Composite.Events;
using System.Globalization;
using System.ComponentModel;
using System.Threading;
using PRINENOR.Controls.Views;
using System.IO;
using DPI.Network;
using VA.Database;
using VA.Hart777Device;
using DPI.TypeResolver.PlugIn;
using System.Data.SqlTypes;
using System.Runtime.InteropServices;
using System.Data.SqlServerCe;
using static PRINENOR.Controls.ViewModels.UploaderViewModel.UploaderViewModel;
using System.Windows.Controls;

namespace PRINENOR.Controls.ViewModels.EOLTestingViewModel
{
    public partial class EOLTestingViewModel : INotifyPropertyChanged
    {
        #region Read Actuator Values
        /// <summary>
        /// Read the value from actuator and display to user
        /// </summary>
        /// <param name="readDateAndTime">
        /// True - read actuator date and time
        /// False - Read configured parameters
        /// </param>
        /// <param name="isReadAfterWriteOperation">
        /// True - Automatically read actuator value after write is successfull.
        /// False - Normally read actuator values.
        /// </param>
        /// <param name="isFastReadOperation">
        /// True - To perform fast read operation.
        /// </param>
        private void CreateBGThreadForReadingActuatorValue(bool readDateAndTime, bool isReadAfterWriteOperation,
            bool isFastReadOperation)
        {
            // The three flags travel to the worker as one string because RunWorkerAsync takes a
            // single argument. Convert.ToString(bool) yields "True" or "False", so a fast read
            // produces "False~False~True", which OnDoWork_ReadActuatorValue splits on '~' and
            // parses back in the same order.
            string argument = Convert.ToString(readDateAndTime) + "~" + Convert.ToString(isReadAfterWriteOperation) +
                              "~" + Convert.ToString(isFastReadOperation);
            //Calculate progress interval
            _progressInterval = CalculateProgressInterval(readDateAndTime, isReadAfterWriteOperation, false,
                isFastReadOperation);
            // A zero interval means the chosen mode found nothing to read, so no worker or window
            // is created. The write flag is passed as false, so this call never runs the write
            // branch that resets object flags.
            if (_progressInterval > 0)
            {
                //Prepare parameter for background thread
                //Create background thread 
                _bgThread = new BackgroundWorker();
                // Cancellation support lets OnWorkCompleted_ReadActuatorValue call CancelAsync.
                // The DoWork handler never checks CancellationPending, so stopping a read goes
                // through the Abort status on _progressInfo instead.
                _bgThread.WorkerSupportsCancellation = true;
                // Both handlers are added here and removed in OnWorkCompleted_ReadActuatorValue,
                // and each run gets a new worker, so every worker carries exactly one subscription
                // of each.
                _bgThread.DoWork +=
                    new DoWorkEventHandler(OnDoWork_ReadActuatorValue);
                _bgThread.RunWorkerCompleted +=
                    new RunWorkerCompletedEventHandler(OnWorkCompleted_ReadActuatorValue);
                //create progress windows
                _progressInfo = new ProgressInformation();
                // The window is given the same _progressInfo the worker writes progress and
                // messages to, and the worker waits on its ReadStatus after a failed read.
                ProgressWindow workerProgressWindow = new ProgressWindow(_progressInfo);
                workerProgressWindow.AutoClose = true;
                // The worker is attached and started before ShowProgress is called, so reading is
                // already under way when the dialog opens.
                workerProgressWindow.AttachWorker(_bgThread);
                //Start execution of background thread
                _bgThread.RunWorkerAsync(argument);
                //display dialog
                workerProgressWindow.ShowProgress();
            }
            else
            {
                // Only a plain or fast read tells the user there is nothing to read. A
                // date-and-time read, or the automatic read after a write, with nothing to read
                // ends silently.
                if (!readDateAndTime && !isReadAfterWriteOperation)
                {
                    VAMessageBox.Show(_device.ResourceProvider, "res_NoObjectToRead",
                        "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                }
            }
        }

        /// <summary>
        /// Following code is executed in background thread to read the actuator values
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDoWork_ReadActuatorValue(object sender, DoWorkEventArgs e)
        {
            // Unpacks the string built in CreateBGThreadForReadingActuatorValue; indexes 0, 1 and
            // 2 must follow the order it was joined in.
            string argument = Convert.ToString(e.Argument);
            string[] argDetails = argument.Split('~');
            bool readDateAndTime = Convert.ToBoolean(argDetails[0]);
            bool isReadAfterWriteOperation = Convert.ToBoolean(argDetails[1]);
            bool isFastReadOperation = Convert.ToBoolean(argDetails[2]);

            // With no uploader configuration loaded, the worker does nothing and completes with a
            // null Result.
            if (Uploaderobj != null)
            {
                // The modes are tested in the same order as in CalculateProgressInterval, so the
                // count that sized the progress step matches the objects this branch processes.
                if (readDateAndTime)
                {
                    if (Uploaderobj.SET_DATETIME != null)
                    {
                        if (_device != null)
                        {
                            // Monitoring stays on for the whole read and is turned off only while
                            // the worker waits on a failed read; OnWorkCompleted_ReadActuatorValue
                            // turns it off at the end.
                            _device.IsDataMonitoring = true;
                        }

                        //Read all object defined for "SET_DATETIME"
                        foreach (UPLOADERGROUPOBJECT objInfo in Uploaderobj.SET_DATETIME.OBJECT_LIST)
                        {
                            // Clearing the shown value and both flags first means an object that
                            // fails and is then ignored shows blank rather than an old reading.
                            objInfo.ActuatorValue = string.Empty;
                            objInfo.ShowPassStatus = false;
                            objInfo.ShowFailureStatus = false;

                            
                            // Retry loop: each pass reads the same object once, and the loop
                            // repeats only while the status left after a failure is Retry.
                            do
                            {
                                _progressInfo.ReadStatus = TaskStatus.InProgress;
                                _progressInfo.ProgressMessage = string.Format(
                                    _device.ResourceProvider.GetString("res_ReadProgressMessage"), objInfo.ID,
                                    objInfo.NAME);
                                // A successful read advances the bar by one step; with four date
                                // objects the interval is 25, so the bar reaches 100 after the
                                // last one.
                                if (ReadObjectValueFromActuator(objInfo))
                                {
                                    _progressInfo.ProgressValue = _progressInfo.ProgressValue + _progressInterval;
                                    _progressInfo.ReadStatus = TaskStatus.Success;
                                }
                                else
                                {
                                    if (_device != null)
                                    {
                                        _device.IsDataMonitoring = false;
                                    }

                                    _progressInfo.ErrorMessage =
                                        string.Format(_device.ResourceProvider.GetString("res_ReadFailureMessage"),
                                            objInfo.ID, objInfo.NAME);
                                    // Setting Error hands the decision to whatever watches
                                    // _progressInfo. The worker then blocks in the loop below,
                                    // checking every 200 ms, until ReadStatus is changed to any
                                    // other value such as Retry, Ignore or Abort.
                                    _progressInfo.ReadStatus = TaskStatus.Error;
                                    //While is to check "Error" status but for "Retry" need to execute the operation again for same object
                                    while (_progressInfo.ReadStatus == TaskStatus.Error)
                                    {
                                        Thread.Sleep(200);
                                    }

                                    // Monitoring is switched back on before the next attempt or
                                    // the next object.
                                    if (_device != null)
                                    {
                                        _device.IsDataMonitoring = true;
                                    }

                                    // Ignore counts the object as done so the bar still advances,
                                    // and turns the status into Success so the do-while does not
                                    // repeat.
                                    if (_progressInfo.ReadStatus == TaskStatus.Ignore)
                                    {
                                        _progressInfo.ProgressValue = _progressInfo.ProgressValue + _progressInterval;
                                        _progressInfo.ReadStatus = TaskStatus.Success;
                                    }
                                }
                            } while (_progressInfo.ReadStatus == TaskStatus.Retry);

                            // Abort also ends the do-while because it is not Retry; the bar is
                            // forced to 100 and the remaining date objects are skipped.
                            if (_progressInfo.ReadStatus == TaskStatus.Abort)
                            {
                                _progressInfo.ProgressValue = 100;
                                break;
                            }
                           
                        }
                        // This entry is written whenever the date loop ends, whether by Abort or
                        // after the last object.
                        Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "."
                            + MethodInfo.GetCurrentMethod().Name, "Aborting the process of Reading object.");
                        // Returning here leaves e.Result null, so the completion handler shows no
                        // failure window after a date-and-time read.
                        return;
                    }
                }
                else
                if (isReadAfterWriteOperation)
                {
                    // A fresh list is made per run and becomes e.Result even if it stays empty;
                    // the completion handler opens the failure window only when it has entries.
                    _writeFailureObjectList = new List<ObjectInfo>();
                    if (Uploaderobj.GROUP_LIST != null)
                    {
                        if (_device != null)
                        {
                            _device.IsDataMonitoring = true;
                        }

                        foreach (UPLOADERGROUP objectGroup in Uploaderobj.GROUP_LIST)
                        {
                            foreach (UPLOADERGROUPOBJECT objInfo in objectGroup.OBJECT_LIST)
                            {
                                bool writeOperationFail = false;
                                
                                // Only objects selected for writing are checked. AUTO_SELECT is
                                // compared as text ignoring case, so any other text skips the
                                // object with writeOperationFail still false.
                                if (objInfo.AUTO_SELECT.Equals(true.ToString(), StringComparison.InvariantCultureIgnoreCase))
                                {
                                    // RW objects are read back once and compared with their
                                    // configured VALUE. Unlike the other modes there is no Retry,
                                    // Ignore or Abort prompt here: a failed read simply counts as
                                    // a failed write.
                                    if (objInfo.RW.Equals(EOL_RW.RW.ToString(), StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        //Execute read operation only in case of "RW" operation. If response message indicates error
                                        //then don't retry it and pass "error" message.
                                        objInfo.ShowPassStatus = false;
                                        objInfo.ShowFailureStatus = false;
                                        _progressInfo.ReadStatus = TaskStatus.InProgress;
                                        _progressInfo.ProgressMessage = string.Format(
                                            _device.ResourceProvider.GetString("res_ReadProgressMessage"),
                                            objInfo.ID, objInfo.NAME);
                                        // A false readStatus makes SetStatusFlag mark the object
                                        // failed, so a read error and a value mismatch both land
                                        // in the failure list.
                                        bool readStatus = ReadObjectValueFromActuator(objInfo);
                                        //Set "Pass/Fail" status for object
                                        if (!SetStatusFlag(objInfo, readStatus))
                                        {
                                            writeOperationFail = true;
                                        }

                                        // The bar advances for every RW object whether it passed
                                        // or failed, matching the count of auto-selected RW
                                        // objects that sized the step.
                                        _progressInfo.ProgressValue = _progressInfo.ProgressValue + _progressInterval;
                                        _progressInfo.ReadStatus = TaskStatus.Success;
                                    }
                                    else
                                    if (objInfo.RW.Equals(EOL_RW.W.ToString(), StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        //In case of object with "W" operatino type, don't execute read operation because if response message indicates 
                                        //error then don't want to "retry" the same operation as communication device (e.g. HT module and BT dongle) don't have capability
                                        //to differentiate valid response and messages related to errors. So, avoid it.
                                        //If write operation is failure then only include this object in "Failure separate object list" and update status as "Failed".
                                        if (objInfo.ShowFailureStatus)
                                        {
                                            // CalculateProgressInterval sets ShowFailureStatus to
                                            // true for every auto-selected W or RW object when
                                            // sizing a write, and this branch reports a W object
                                            // as failed whenever that flag is still true.
                                            writeOperationFail = true;
                                        }
                                    }
                                }

                                //If write operation is failure for configured object
                                if (writeOperationFail)
                                {
                                    //Failed to process write operation for specified object or related read operation.
                                    //Add it to failure dialog list
                                    bool isObjectExcludeInFailureReport = false;
                                    // A failure is hidden from the window when NO_REPORT_FAILED
                                    // lists the same group name and parameter name, both ignoring
                                    // case, and the same ID. An entry for group A, ID 5 hides that
                                    // object's failure only within group A.
                                    if (Uploaderobj.NO_REPORT_FAILED != null && Uploaderobj.NO_REPORT_FAILED.PARAMETERLIST != null &&
                                        Uploaderobj.NO_REPORT_FAILED.PARAMETERLIST.Where(param => param.GROUPNAME.Equals(objectGroup.NAME, StringComparison.InvariantCultureIgnoreCase) && param.ID == objInfo.ID && param.NAME.Equals(objInfo.NAME, StringComparison.InvariantCultureIgnoreCase)).Count() > 0)
                                    {
                                        isObjectExcludeInFailureReport = true;
                                    }

                                    if (!isObjectExcludeInFailureReport)
                                    {
                                        // Each failing object becomes one row of the failure
                                        // window, identified by group, ID and name.
                                        _writeFailureObjectList.Add(new ObjectInfo()
                                        {
                                            GroupName = objectGroup.NAME,
                                            ObjectID = objInfo.ID,
                                            ParameterName = objInfo.NAME
                                        });
                                    }

                                    //Update "WriteResult" in Uploader object
                                    UPLOADERGROUPOBJECT writeStatusObject = _errorReportParameterList.Where(param => param.ID.Equals(objInfo.ID) &&  param.NAME.Equals(objInfo.NAME)).FirstOrDefault();
                                    // The report entry is found by ID and a case-sensitive name
                                    // match, and the first match is marked Failed. This also
                                    // happens for objects hidden from the window by
                                    // NO_REPORT_FAILED, so the report still records them.
                                    if (writeStatusObject != null)
                                    {
                                        writeStatusObject.WriteOperationResult = _device.ResourceProvider.GetString("res_Failed");
                                    }
                                }
                            }
                        }
                    }

                    // Only this mode sets a result, which reaches RunWorkerCompleted as e.Result.
                    e.Result = _writeFailureObjectList;
                    return;
                }
                else
                {
                    //Read all the configured upload parameter values
                    if (Uploaderobj.GROUP_LIST != null)
                    {
                        if (_device != null)
                        {
                            _device.IsDataMonitoring = true;
                        }
                        bool isAborted = false;
                        foreach (UPLOADERGROUP objectGroup in Uploaderobj.GROUP_LIST)
                        {
                            foreach (UPLOADERGROUPOBJECT objInfo in objectGroup.OBJECT_LIST)
                            {
                                // A fast read keeps previously shown values, so objects it skips
                                // still display their last reading; a full read blanks every value
                                // first.
                                if (!isFastReadOperation)
                                {
                                    objInfo.ActuatorValue = string.Empty;
                                }
                                // Status flags are cleared for every object, including ones a fast
                                // read then skips, so no pass or fail mark from a write check
                                // outlives a read.
                                objInfo.ShowPassStatus = false;
                                objInfo.ShowFailureStatus = false;
                                //In case of "Fast read" operation perform read only for those objects for which we defeind attribute in CFG file.
                                if (isFastReadOperation)
                                {
                                    // Any FAST_READ text other than "true" skips the object here,
                                    // matching the progress count, which only includes objects
                                    // whose FAST_READ is exactly "true".
                                    if (!objInfo.FAST_READ.Equals(true.ToString(),
                                        StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        continue;
                                    }
                                }

                                // Write-only objects are never read here and do not advance the
                                // bar, matching CalculateProgressInterval, whose counts for these
                                // modes leave W objects out.
                                if (!objInfo.RW.Equals(EOL_RW.W.ToString(), StringComparison.InvariantCultureIgnoreCase))
                                {
                                    // Same retry handshake as the date loop, except that the wait
                                    // polls every 100 ms.
                                    do
                                    {
                                        //Fetch the parameter value
                                        _progressInfo.ReadStatus = TaskStatus.InProgress;
                                        _progressInfo.ProgressMessage = string.Format(
                                            _device.ResourceProvider.GetString("res_ReadProgressMessage"),
                                            objInfo.ID, objInfo.NAME);
                                        if (ReadObjectValueFromActuator(objInfo))
                                        {
                                            _progressInfo.ProgressValue = _progressInfo.ProgressValue + _progressInterval;
                                            _progressInfo.ReadStatus = TaskStatus.Success;
                                        }
                                        else
                                        {
                                            if (_device != null)
                                            {
                                                _device.IsDataMonitoring = false;
                                            }

                                            _progressInfo.ErrorMessage = 
                                                string.Format(_device.ResourceProvider.GetString("res_ReadFailureMessage"),
                                                    objInfo.ID, objInfo.NAME);
                                            _progressInfo.ReadStatus = TaskStatus.Error;
                                            //While is to check "Error" status but for "Retry" need to execute the operation again for same object
                                            while (_progressInfo.ReadStatus == TaskStatus.Error)
                                            {
                                                Thread.Sleep(100);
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
                                        }
                                    } while (_progressInfo.ReadStatus == TaskStatus.Retry);

                                    // On Abort the bar jumps to 100, and every later object in
                                    // every group is skipped, keeping whatever value it had after
                                    // the clearing above.
                                    if (_progressInfo.ReadStatus == TaskStatus.Abort)
                                    {
                                        _progressInfo.ProgressValue = 100;
                                        //Break outer foreach as well
                                        isAborted = true;
                                        break;
                                    }
                                }
                            }

                            if (isAborted)
                            {
                                break;
                            }
                        }

                        // Written once after the group loops end, whether they finished or were
                        // aborted.
                        Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "."
                            + MethodInfo.GetCurrentMethod().Name, "Aborting the process of Reading object.");
                    }
                }
            }
        }
        /// <summary>
        /// Check the "Pass/Fail" status for object based on threshold confiration if any and in case of 
        /// string data type "Exact match" is considered.
        /// </summary>
        /// <returns></returns>
        private bool SetStatusFlag(UPLOADERGROUPOBJECT objInfo, bool readStatus)
        {
            // Starts as a fail, so a failed read, or any value that matches none of the tests
            // below, marks the object failed.
            bool result = false;
            // When readStatus is false no comparison is made, and the object is marked failed.
            if (readStatus)
            {
                //If data type is either "STRING" or "HEXSTRING", don't perform comparision with threshold. 
                //Compare the value by considering exact match
                if (objInfo.TYPE.ToUpper().Equals(EOL_SupportedDataTypes.STRING.ToString()) ||
                    objInfo.TYPE.ToUpper().Equals(EOL_SupportedDataTypes.HEXSTRING.ToString()))
                {
                    // Text types pass only on an exact, case-sensitive match after trimming both
                    // sides, so " 12A " against "12A" passes.
                    if (objInfo.VALUE.Trim().Equals(objInfo.ActuatorValue.Trim()))
                    {
                        result = true;
                    }
                }
                else
                if (objInfo.TYPE.ToUpper().Equals(EOL_SupportedDataTypes.INT8.ToString()) || 
                    objInfo.TYPE.ToUpper().Equals(EOL_SupportedDataTypes.UINT8.ToString()) || 
                    objInfo.TYPE.ToUpper().Equals(EOL_SupportedDataTypes.INT16.ToString()) || 
                    objInfo.TYPE.ToUpper().Equals(EOL_SupportedDataTypes.UINT16.ToString()))
                {
                    // For the integer types, an object with enumerated values first passes on an
                    // exact text match of the two strings. If that fails, both strings are still
                    // compared as numbers.
                    if(objInfo.EnumDictionary != null && objInfo.EnumDictionary.Count > 0 && objInfo.VALUE.Equals(objInfo.ActuatorValue))
                    {
                        result = true;
                    }
                    else
                    {
                        // Both strings are parsed with NumberStyles.Any in the current culture, so
                        // in an English culture "5" and "5.0" both become 5 and pass. A value that
                        // will not parse on either side fails.
                        double actuatorValue;
                        double objectValue;
                        //Compare double valye
                        if (double.TryParse(objInfo.ActuatorValue, NumberStyles.Any,
                                CultureInfo.CurrentCulture, out actuatorValue)
                            && double.TryParse(objInfo.VALUE, NumberStyles.Any,
                                CultureInfo.CurrentCulture, out objectValue)
                            && actuatorValue == objectValue)
                        {
                            result = true;
                        }
                    }
                }
                else
                {
                    //Get the result by comparign the value considering the exact match only. Don't consider threshold for value
                    if (objInfo.VALUE.Equals(objInfo.ActuatorValue))
                    {
                        // Every other type passes only on a character-for-character match. A DATE
                        // object therefore passes only if VALUE is written in the same dd-MMM-yyyy
                        // form that ReadObjectValueFromActuator produces.
                        result = true;
                    }
                }
            }

            // The two flags are always set as opposites, so after this call exactly one of pass or
            // fail is shown.
            if (result)
            {
                objInfo.ShowPassStatus = true;
                objInfo.ShowFailureStatus = false;
            }
            else
            {
                objInfo.ShowPassStatus = false;
                objInfo.ShowFailureStatus = true;
            }

            return result;
        }
        /// <summary>
        /// Read value for specified object from actuator.
        /// </summary>
        /// <param name="objInfo"></param>
        /// <returns></returns>
        private bool ReadObjectValueFromActuator(UPLOADERGROUPOBJECT objInfo)
        {
            // Returns true only when the device answer holds a non-null value under this object's
            // name; otherwise ActuatorValue is left unchanged.
            bool status = false;
            //Prepare object type to read from actuator
            ObjectItem reqItemForRead = new ObjectItem
            {
                Name = objInfo.NAME,
                ObjectID = objInfo.ID,
                IsMultiParamObject = bool.TryParse(objInfo.MULTI_PARAM, out bool ismultiparam) ? ismultiparam : false,

                DataType = objInfo.TYPE,
                ByteIndex = objInfo.BYTEINDEX,
                ScalingFactor = int.TryParse(objInfo.SCALING_FACTOR, out int scaleFactor) ? scaleFactor : 0,

                Mask = int.TryParse(objInfo.MASK, out int mask) ? mask : 0,
                Length = (int)(objInfo.SIZE),
            };
            // In the request built above, MULTI_PARAM text that is not a boolean becomes false,
            // and an unparsable SCALING_FACTOR or MASK becomes 0. The device read takes a
            // collection, here holding only this one object.
            ObjectItemCollection itemList = new ObjectItemCollection();
            itemList.Add(reqItemForRead);
            OperationContext operationContext = new OperationContext();
            DPI.Data.ItemValueResultCollection itemValueResulColl;
            DiagnosticInfoCollection diagCol;
            //Read data from actuator
            var readStatus = _device.Read(operationContext, itemList, out itemValueResulColl, out diagCol);
            //Fetch value for "specified object"
            if (itemValueResulColl != null && itemValueResulColl.Count > 0)
            {
                // The answer is matched by Name with a case-sensitive comparison, so a result
                // whose name differs only in case is not used and the read counts as failed.
                ItemValueResult itemValue =
                    itemValueResulColl.Where(result => result.Name.Equals(reqItemForRead.Name)).FirstOrDefault();
                if (itemValue != null)
                {
                    if (itemValue.Value != null)
                    {
                        // A positive scaling factor divides the raw number: a raw 1234 with
                        // SCALING_FACTOR 10 is shown as 123.4. A factor of 0, a negative or
                        // unparsable factor, or a non-numeric raw value leaves the value unscaled.
                        if (int.TryParse(objInfo.SCALING_FACTOR, out scaleFactor) && scaleFactor > 0 &&
                            double.TryParse(Convert.ToString(itemValue.Value), out double actuatorValue))
                        {
                            objInfo.ActuatorValue = Convert.ToString(actuatorValue/scaleFactor); //Consider Scaling Factor if any
                        }
                        else if (objInfo.TYPE.Equals(EOL_SupportedDataTypes.DATE.ToString(),StringComparison.InvariantCultureIgnoreCase) && !string.IsNullOrEmpty(Convert.ToString(itemValue.Value)))
                        {
                            // DATE values must arrive as two-digit month, two-digit day and
                            // four-digit year separated by slashes, and are shown as day,
                            // abbreviated English month and year. Other text makes ParseExact
                            // throw, which ends the worker and reaches the completion handler as
                            // e.Error.
                            var date = DateTime.ParseExact(Convert.ToString(itemValue.Value), "MM/dd/yyyy", CultureInfo.InvariantCulture);
                            objInfo.ActuatorValue = date.ToString("dd-MMM-yyyy", CultureInfo.GetCultureInfo("en-US"));
                        }
                        else
                        {
                            //Don't scale the value
                            objInfo.ActuatorValue = Convert.ToString(itemValue.Value);
                        }

                        // Any non-null value counts as a successful read, even one that converts
                        // to an empty string.
                        status = true;
                    }
                }
            }

            return status;
        }

        #endregion


        /// <summary>
        /// Counts the objects the chosen mode will process and returns the share of 100 one object
        /// adds to the bar, rounded to two decimals; 0 means nothing to process. The flags are
        /// tested in the order date-and-time, read after write, write, fast read, and the first
        /// true one wins.
        /// </summary>
        private double CalculateProgressInterval(bool readDateAndTime, bool isReadAfterWriteOperation, bool isWriteOperation, bool isFastReadOperation)
        {
            double result = 0;
            int totalobjectToRead = 0;
            if (Uploaderobj != null)
            {
                //Calculate number of objects need to read
                if (readDateAndTime)
                {
                    if (Uploaderobj.SET_DATETIME != null)
                    {
                        // Every date-and-time object counts, whatever its RW value, because the
                        // date loop reads them all.
                        totalobjectToRead = Uploaderobj.SET_DATETIME.OBJECT_LIST.Count;
                    }
                }
                else if(isReadAfterWriteOperation)
                {
                    //Calculate number of objects to read whose "Auto_select" =="TRUE" and "RW"=="RW"
                    if (Uploaderobj.GROUP_LIST != null)
                    {
                        foreach (UPLOADERGROUP group in Uploaderobj.GROUP_LIST)
                        {
                            // Counts only auto-selected RW objects, the ones the check after a
                            // write reads and advances the bar for.
                            totalobjectToRead = totalobjectToRead + group.OBJECT_LIST.Where(objectInfo => objectInfo.AUTO_SELECT.Equals(true.ToString(), StringComparison.InvariantCultureIgnoreCase) && objectInfo.RW.Equals(EOL_RW.RW.ToString(), StringComparison.InvariantCultureIgnoreCase)).Count();
                        }
                    }
                }
                else if (isWriteOperation)
                {
                    // A write counts the date-and-time objects plus every auto-selected RW or W
                    // object.
                    if (Uploaderobj.SET_DATETIME != null)
                    {
                        totalobjectToRead = Uploaderobj.SET_DATETIME.OBJECT_LIST.Count;
                    }

                    if (Uploaderobj.GROUP_LIST != null)
                    {
                        foreach (UPLOADERGROUP group in Uploaderobj.GROUP_LIST)
                        {
                            foreach (UPLOADERGROUPOBJECT objInfo in group.OBJECT_LIST)
                            {
                                // Sizing a write also resets every object's flags and marks each
                                // object about to be written as failed in advance. The check after
                                // the write later reports a W object as failed if that mark is
                                // still set.
                                objInfo.ShowFailureStatus = false;
                                objInfo.ShowPassStatus = false;
                                if (objInfo.AUTO_SELECT.Equals(true.ToString(),StringComparison.InvariantCultureIgnoreCase))
                                {
                                    if (objInfo.RW.Equals(EOL_RW.RW.ToString(), StringComparison.InvariantCultureIgnoreCase) ||
                                       objInfo.RW.Equals(EOL_RW.W.ToString(), StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        objInfo.ShowFailureStatus = true;
                                        totalobjectToRead++;
                                    }
                                }
                            }
                        }
                    }
                }
                else if (isFastReadOperation)
                {
                    //Calculate number of objects to read whose "fast_read" option is "true"
                    if (Uploaderobj.GROUP_LIST != null)
                    {
                        foreach (UPLOADERGROUP group in Uploaderobj.GROUP_LIST)
                        {
                            // Matches the fast-read filter in the worker: objects that are not
                            // write-only and whose FAST_READ is true, ignoring case.
                            totalobjectToRead = totalobjectToRead + group.OBJECT_LIST.Where(objectInfo => !objectInfo.RW.Equals(EOL_RW.W.ToString(), StringComparison.InvariantCultureIgnoreCase) && objectInfo.FAST_READ.Equals(true.ToString(), StringComparison.InvariantCultureIgnoreCase)).Count();
                        }
                    }
                }
                else
                {
                    if (Uploaderobj.GROUP_LIST != null)
                    {
                        foreach (UPLOADERGROUP group in Uploaderobj.GROUP_LIST)
                        {
                            // A full read counts every object that is not write-only.
                            totalobjectToRead = totalobjectToRead + group.OBJECT_LIST.Where(objectInfo => !objectInfo.RW.Equals(EOL_RW.W.ToString(), StringComparison.InvariantCultureIgnoreCase)).Count();
                        }
                    }

                }
            }

            if (totalobjectToRead > 0)
            {
                // Three objects give 33.33 per step and seven give 14.29, so the summed steps can
                // end slightly off 100, at 99.99 or 100.03.
                result = Math.Round(100.0 / totalobjectToRead, 2);
            }

            return result;
        }

        


        


        /// <summary>
        /// Runs when the read worker finishes, including after an exception in DoWork. It ends
        /// monitoring, closes any window held in _progressWindow, logs the error or shows failures,
        /// then detaches and disposes the worker.
        /// </summary>
        private void OnWorkCompleted_ReadActuatorValue(object sender, RunWorkerCompletedEventArgs e)
        {
            if (_device != null)
            {
                // Monitoring is turned off here in every case, because the worker's own paths
                // leave it on.
                _device.IsDataMonitoring = false;
            }

            if (_progressWindow != null)
            {
                _progressWindow.CloseWindow();
                _progressWindow.Dispose();
                _progressWindow = null;
            }

            // An exception from OnDoWork_ReadActuatorValue arrives as e.Error and is only logged.
            // e.Result is not touched then, because RunWorkerCompletedEventArgs.Result throws when
            // Error is set.
            if (e.Error != null)
            {
                //Write error information to log file.
                Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "."
                    + MethodInfo.GetCurrentMethod().Name, e.Error.Message);
            }
            else
            if (e.Result != null)
            {
                // Only the check after a write sets a result. The cast yields null for anything
                // that is not a list of ObjectInfo, and an empty list opens nothing.
                List<ObjectInfo> writeFailureObjectList = e.Result as List<ObjectInfo>;
                if (writeFailureObjectList != null && writeFailureObjectList != null && writeFailureObjectList.Count > 0)
                {
                    //Close old window
                    if (showWriteFailObjects != null)
                    {
                        // An earlier failure window is detached from its owner, closed and
                        // disposed before a new one replaces it, so this handler never leaves two
                        // open.
                        showWriteFailObjects.Owner = null;
                        showWriteFailObjects.Close();
                        showWriteFailObjects.Dispose();
                        showWriteFailObjects = null;
                    }
                    showWriteFailObjects = new WriteOpeartionWindow(_device, writeFailureObjectList, _device.ResourceProvider.GetString("res_FailureObjectList"));
                    // Show is modeless, so the handler carries on while the failure list stays
                    // open.
                    showWriteFailObjects.Show();
                }
            }

            if (_bgThread != null)
            {
                // CancelAsync is requested only if the worker still reports busy. The handlers are
                // then removed before disposal, so the discarded worker keeps no delegates
                // pointing back at this view model.
                if (_bgThread.IsBusy)
                {
                    _bgThread.CancelAsync();
                }

                _bgThread.DoWork -= new DoWorkEventHandler(OnDoWork_ReadActuatorValue);
                _bgThread.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnWorkCompleted_ReadActuatorValue);
                _bgThread.Dispose();
                // Clearing the field lets the next read or write create a new worker.
                _bgThread = null;
            }
        }

        

        /// <summary>
        /// Starts a write only when a device is present, the report file is not locked and the user
        /// confirms; otherwise it returns without writing.
        /// </summary>
        public void WriteDataToActuator()
        {
            if (_device != null)
            {
                //File path to check report file is open or not
                string reportFilePath = string.Empty;
                // A new CFGFileSelectionViewModel is created here to read the saved preferences,
                // and its DefaultExportINIFolderPath is used as the path when it is set.
                CFGFileSelectionViewModel modelObj = new CFGFileSelectionViewModel(_container, _eventAggregator, _resourceProvider);
                if (modelObj != null && modelObj.Preference != null && modelObj.Preference.DefaultFilePathSetting != null && !string.IsNullOrEmpty(modelObj.Preference.DefaultFilePathSetting.DefaultExportINIFolderPath))
                {
                    reportFilePath = modelObj.Preference.DefaultFilePathSetting.DefaultExportINIFolderPath;
                }
                else
                {
                    // Without that preference, the path falls back to
                    // DCMlinkEOL_ExcelReport_DEFAULT.xlsx in DCMlink_EOL\Report under the roaming
                    // application data folder.
                    string fileName = string.Format("DCMlinkEOL_ExcelReport_{0}.xlsx", "DEFAULT");
                    reportFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
                        @"\DCMlink_EOL\Report", fileName);
                }

                // A locked report file stops the write before the confirmation prompt, and the
                // error message shows the path.
                if (!string.IsNullOrEmpty(reportFilePath) && IsFileOpen(reportFilePath))
                {
                    string message = string.Format(_device.ResourceProvider.GetString("res_ReportFileOpenWarning"), reportFilePath);
                    VAMessageBox.Show(_device.ResourceProvider, message, "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    return;
                }


                // Only a Yes answer starts the write; any other answer leaves everything
                // unchanged.
                if (VAMessageBox.Show_YesNo(_device.ResourceProvider, "res_WriteWarning", "res_ApplicationTitle",
                    MessageIcon.QuestionIcon, true) == System.Windows.MessageBoxResult.Yes)
                {
                    
                    //Write Proccess started.
                    IsWriteOperationCompleted = false;
                    // IsWriteOperationCompleted is cleared just before this call, so it already
                    // reads false while the worker is being set up.
                    CreateBGThreadForWritingValueInActuator();
                }
            }
        }

        /// <summary>
        /// Checks if a file is open.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private bool IsFileOpen(string filePath)
        {
            // Exclusive-open test: an existing file that opens for read and write with no sharing
            // is not in use elsewhere. A missing file or an empty path also counts as not open.
            try
            {
                if (string.IsNullOrEmpty(filePath))
                {
                    return false;
                }

                FileInfo fileInfo = new FileInfo(filePath);
                if (fileInfo.Exists)
                {
                    // FileShare.None makes the open fail if any other process holds the file, for
                    // example a spreadsheet program with the report loaded.
                    using (var fileStrm = File.Open(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                    {
                        fileStrm.Close();
                        return false;
                    }
                }
            }
            catch (Exception exp)
            {
                Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "."
                                                                + MethodInfo.GetCurrentMethod()
                                                                    .DeclaringType.Name + "."
                                                                + MethodInfo.GetCurrentMethod().Name,
                    "Error while checking report file is open or not. Error Message: " + exp.Message);
                // Any exception, such as a sharing violation, denied access or a malformed path,
                // is logged and treated as the file being open, which stops the write.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets up the write worker the same way as the read path, but with the write handlers and
        /// no argument. When the write count is zero nothing starts and no message is shown.
        /// </summary>
        private void CreateBGThreadForWritingValueInActuator()
        {
            //Calculate progress interval
            _progressInterval = CalculateProgressInterval(false, false, true, false);
            // The write mode of CalculateProgressInterval resets the flags of every object in
            // GROUP_LIST even when the count turns out to be zero.
            if (_progressInterval > 0)
            {
                //Prepare parameter for background thread
                //Create background thread 
                _bgThread = new BackgroundWorker();
                _bgThread.WorkerSupportsCancellation = true;
                _bgThread.DoWork +=
                    new DoWorkEventHandler(OnDoWork_WriteValueInActuator);
                _bgThread.RunWorkerCompleted +=
                    new RunWorkerCompletedEventHandler(OnWorkCompleted_WriteValueInActuator);

                // Dispatcher.Invoke runs the block synchronously on the application's UI thread,
                // where WPF windows have to be created, so this works from any calling thread. The
                // worker is started inside the same block, just before the dialog is shown.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    //create progress windows
                    _progressInfo = new ProgressInformation();
                    ProgressWindow workerProgressWindow = new ProgressWindow(_progressInfo);
                    workerProgressWindow.AutoClose = true;
                    workerProgressWindow.AttachWorker(_bgThread);
                    //Start execution of background thread
                    _bgThread.RunWorkerAsync();
                    //display dialog
                    workerProgressWindow.ShowProgress();
                });

            }

            
        }
    }
}
