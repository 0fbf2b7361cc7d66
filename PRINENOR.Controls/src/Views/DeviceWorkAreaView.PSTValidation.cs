/*
 * Starts PST and FST runs from the device work area and loads archived FST data. Each start has
 * the same shape. A click handler checks that the data source is up and sets a clicked flag. A
 * starter then builds a BackgroundWorker and a modal VAProgressWindow, stored in the shared
 * _WorkerThread and _ProgressWindow fields, which every start reassigns. The DoWork handler reads
 * device parameters and decides whether the preconditions hold. The RunWorkerCompleted handler
 * closes the progress window and sends the start command or opens the status view. The two
 * handlers pass results through e.Result: a boolean on the generic PST path, and on the
 * protocol-specific path the PST type string, or an empty string on failure.
 */
using System;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.ComponentModel;
using Drawing = System.Drawing;
using FormControl = System.Windows.Forms;
using WControl = System.Windows.Controls;
using DPI.Network;
using DPI.Common;
using DPI.Configuration;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using PRINENOR.Database;
using PRINENOR.Core;
using Microsoft.SqlServer.Server;
using DPI.Data;
using DPI.Controls;
using DPI;
using PRINENOR.FF;
using DPI.Hart.Profibus.GD;
using WinForm = System.Windows.Forms;
using TableControl = DPI.Controls.TableControl;
using System.Data;
using DPI.Modbus;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for DeviceWorkAreaView.xaml
    /// </summary>
    public partial class DeviceWorkAreaView : UserControl, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Loads the archived FST profile only when InitializeFSTParameters(true) reports success;
        /// otherwise nothing changes. The steps run in a fixed order: reset the data set combo to
        /// its first entry, make that entry the selected data set, relaunch the widget set,
        /// remember the selection as the previous one, clear notes, then ask the widget controller
        /// for the archived upload operation. If cmbDataSets holds no items, Items[0] throws and
        /// the catch below logs it.
        /// </summary>
        private void LoadArchievedFSTMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (InitializeFSTParameters(true))
                {
                    SetFirstItemToDatasetControl();
                    SelectedDataSetItem = cmbDataSets.Items[0] as DataSetValue;
                    Device.LaunchPartialWidget(Device.WidgetSetName);
                    Device.PreviousSelectedDataSetItem = (DataSetValue)cmbDataSets.SelectedItem;

                    ClearNotesAndDescription();

                    _WidgetController.ExecuteOperation(new ControlDefinition { Name = "UploadArchivedOperation", Value = "LoadArchievedFSTProfile" });
                }
            }
            catch (Exception exp)
            {
                // The log source is the assembly name, declaring type and method name joined by
                // dots, logged together with the managed thread id.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised while loading Archieved FST Profile", exp);
            }
        }

        /// <summary>
        /// Performs Diagnose PST Profile processing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DiagnosePSTProfile_Click(object sender, RoutedEventArgs e)
        {
            // Starts the generic PST validation path. When the data source reports anything other
            // than Up, the user sees the disconnected message and no worker is created.
            try
            {
                if (Device.DataSource.GetCommunicationStatus() != CommunicationStatus.Up)
                {
                    VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, "res_DeviceDisconnected", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    return;
                }
                
                // The flag is set before validation because ValidateForPSTStart_DoWork shows the
                // enable-PST message only while it is true, and several rejections there clear it
                // again.
                IsDiagnosePSTClicked = true;
                ValidateForPSTStart();
            }
            catch (Exception exp)
            {
                // Any exception while starting resets the flag, so it is not left set after a
                // start that never ran.
                IsDiagnosePSTClicked = false;
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised while Starting Diagnosis of PST Profile", exp);
            }
        }

        /// <summary>
        /// Chooses the PST type from the menu item that raised the click. A MenuItem named
        /// PST_BaseLine gives the baseline type; any other sender, including one that is not a
        /// MenuItem or is null, gives PST_Normal. The type string travels through the worker and
        /// comes back as the completed handler's result.
        /// </summary>
        private void XTERS232DiagnosePST_Click(object sender, RoutedEventArgs e)
        {
            string pstType = string.Empty;
            try
            {
                MenuItem mnuItem = sender as MenuItem;

                if (mnuItem != null && mnuItem.Name.Equals("PST_BaseLine"))
                {
                    pstType = "PST_BaseLine";
                }
                else
                {
                    pstType = "PST_Normal";
                }


                if (Device.DataSource.GetCommunicationStatus() != CommunicationStatus.Up)
                {
                    VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, "res_DeviceDisconnected", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    return;
                }

                // The flag is raised only after the connection check passes; a disconnected device
                // leaves it unchanged.
                IsDiagnosePSTClicked = true;
                ValidateAndStartPST(pstType);
            }
            catch (Exception exp)
            {
                IsDiagnosePSTClicked = false;
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised while Starting Diagnosis of PST Profile", exp);
            }
        }

        /// <summary>
        /// Marks the run as in progress, then runs the precondition checks on a BackgroundWorker
        /// behind a modal progress window. The worker is started before ShowDialog because
        /// ShowDialog blocks this call. The PST type goes in as the worker argument, so the
        /// completed handler can read it back from e.Result.
        /// </summary>
        public void ValidateAndStartPST(string XTERS232PSTType)
        {
            // PSTExecutionStatus stays PST_InProgress until the DoWork handler sets it to passed
            // or failed.
            PSTExecutionStatus = (int)PSTStartStatus.PST_InProgress;

            // A new worker replaces any earlier one in _WorkerThread, with its own DoWork and
            // completed handlers attached.
            _WorkerThread = new BackgroundWorker();
            _WorkerThread.WorkerSupportsCancellation = true;
            _WorkerThread.DoWork += new DoWorkEventHandler(XTERS232ValidatePSTStart_DoWork);
            _WorkerThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(XTERS232ValidateAndPSTStart_OnWorkCompleted);

            _ProgressWindow = new VAProgressWindow(_UnityContainer);
            _ProgressWindow.Information = AppLocalizationConverter.AppResourceProvider.GetString("res_StartingPST");
            _ProgressWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            _ProgressWindow.AttachWorker(_WorkerThread);

            _WorkerThread.RunWorkerAsync(XTERS232PSTType);
            _ProgressWindow.ShowDialog();
        }

        /// <summary>
        /// Decides on the worker thread whether the device meets the PST preconditions, with a
        /// separate chain of reads for HART, for Modbus and for every other protocol. Each chain is
        /// a nest of checks, and successful is set only when every level passes. On success
        /// PSTExecutionStatus becomes PST_Passed and e.Result carries the PST type argument. On a
        /// failed check, a null Device or an exception it becomes PST_Failed and e.Result is an
        /// empty string, which the completed handler treats as "do not start".
        /// </summary>
        private void XTERS232ValidatePSTStart_DoWork(object sender, DoWorkEventArgs e)
        {
            bool successful = false;
            try
            {
                if (Device != null)
                {

                    // HART needs a logged-in user, remote mode, a true result from
                    // GetXTE3000HARTActuatorStatus, a position of 100 or at most 0, an interlock
                    // mode equal to the res_Advanced text, and a PST mode that is non-empty and
                    // not the res_Off text.
                    if (Device.Identity.ProtocolType.Equals("HART"))
                    {

                        if (Device.GetXTEHARTLoggedInUser() > 0)
                        {
                            object actuatorMode = Device.GetXTEHARTActuatorMode();

                            if (actuatorMode != null && Convert.ToString(actuatorMode).Equals("VA_RemoteMode") && Device.GetXTE3000HARTActuatorStatus())
                            {
                                object actuatorPosition = Device.GetXTE3000ActuatorPosition();

                                // HART accepts exactly 100 or any position of 0 or below. For
                                // example, 100 and -1 pass while 99 and 1 fail. Convert.ToInt32
                                // throws on a non-numeric value, which ends in the catch.
                                if (actuatorPosition != null && (Convert.ToInt32(actuatorPosition) == 100 || Convert.ToInt32(actuatorPosition) <= 0))
                                {
                                    object intrlckMode = Device.GetXTE3000HARTInterlockMode();

                                    if (intrlckMode != null && intrlckMode.Equals(Device.ResourceProvider.GetString("res_Advanced")))
                                    {
                                        string stPSTMode =   Device.GetXTE3000PSTMode();
                                        // The res_Off comparison ignores case and culture, so a
                                        // PST mode that differs from it only in letter case still
                                        // counts as off.
                                        if (!string.IsNullOrEmpty(stPSTMode) && !stPSTMode.Equals(Device.ResourceProvider.GetString("res_Off"), StringComparison.InvariantCultureIgnoreCase))
                                        {
                                          successful = true;
                                        }
                                    }
                                }
                            }
                        }

                    }
                    else if (Device.Identity.ProtocolType.Equals("Modbus"))
                    {
                        // Modbus repeats the HART chain, but it reads the mode with GetActutorMode
                        // and the interlock with GetXTE3000ModbusInterlockMode, and it requires
                        // the position to be exactly 0 or 100.
                        if (Device.GetXTEHARTLoggedInUser() > 0)
                        {
                            object actuatorMode = Device.GetActutorMode();

                            if (actuatorMode != null && Convert.ToString(actuatorMode).Equals("VA_RemoteMode") && Device.GetXTE3000HARTActuatorStatus())
                            {
                                object actuatorPosition = Device.GetXTE3000ActuatorPosition();

                                if (actuatorPosition != null && (Convert.ToInt32(actuatorPosition) == 100 || Convert.ToInt32(actuatorPosition) == 0))
                                {
                                    object intrlckMode = Device.GetXTE3000ModbusInterlockMode();

                                    if (intrlckMode != null && intrlckMode.Equals(Device.ResourceProvider.GetString("res_Advanced")))
                                    {
                                        string stPSTMode = Device.GetXTE3000PSTMode();
                                        if (!string.IsNullOrEmpty(stPSTMode) && !stPSTMode.Equals(Device.ResourceProvider.GetString("res_Off"), StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            successful = true;
                                        }
                                    }
                                }
                            }
                        }

                    }
                    else
                    {
                        // Every other protocol requires VA_LocalMode instead of remote mode. Its
                        // status must be non-empty and must not equal the alarms, ESD-on or PST-on
                        // resource texts before the position, interlock and PST mode checks run.
                        object actuatorMode = Device.GetXTERS232ActuatorMode();

                        if (actuatorMode != null && Convert.ToString(actuatorMode).Equals("VA_LocalMode"))
                        {
                            string actuatorStatus = Device.GetXTE3000ActuatorStatus();
                            if (!string.IsNullOrEmpty(actuatorStatus)
                                    && !actuatorStatus.Equals(Device.ResourceProvider.GetString("res_Alarms"))
                                    && !actuatorStatus.Equals(Device.ResourceProvider.GetString("res_ESDOn"))
                                    && !actuatorStatus.Equals(Device.ResourceProvider.GetString("res_PSTON")))
                            {
                                object actuatorPosition = Device.GetXTE3000ActuatorPosition();
                                if (actuatorPosition != null && ((Convert.ToInt32(actuatorPosition) == 100 || Convert.ToInt32(actuatorPosition) == 0)))
                                {
                                    object intrlckMode = Device.GetXTE3000InterlockMode();

                                    if (intrlckMode != null && intrlckMode.Equals(Device.ResourceProvider.GetString("res_Advanced")))
                                    {
                                        string stPSTMode = Device.GetXTE3000PSTMode();
                                        if (!string.IsNullOrEmpty(stPSTMode) && !stPSTMode.Equals(Device.ResourceProvider.GetString("res_Off"), StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            successful = true;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The failure message depends only on the protocol group: HART and Modbus get
                    // their own text and all others get the general one. It is shown from the
                    // worker thread before the failed result is set.
                    if (!successful)
                    {
                        if (Device.Identity.ProtocolType.Equals("HART") || Device.Identity.ProtocolType.Equals("Modbus"))
                        {
                            VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_PSTRerequisitesFailureMessage_HART"), "res_ApplicationTitle", MessageIcon.StopIcon, true);
                        }
                        else
                        {
                            VAMessageBox.Show(Device.ResourceProvider, Device.ResourceProvider.GetString("res_PSTRerequisitesFailureMessage"), "res_ApplicationTitle", MessageIcon.StopIcon, true);

                        }
                        PSTExecutionStatus = (int)PSTStartStatus.PST_Failed;
                        IsDiagnosePSTClicked = false;
                        e.Result = string.Empty;
                        return;
                    }

                    PSTExecutionStatus = (int)PSTStartStatus.PST_Passed;
                    // Passing the argument through as the result is how the PST type reaches the
                    // completed handler.
                    e.Result = e.Argument;
                }
                else
                {
                    // A null Device fails without any message and leaves IsDiagnosePSTClicked as
                    // it was.
                    e.Result = string.Empty;
                    PSTExecutionStatus = (int)PSTStartStatus.PST_Failed;
                }
            }
            catch (Exception exp)
            {
                // Any exception from a device read or a conversion lands here and ends in the same
                // failed state as a rejected check.
                Log.ErrorException(Device.ResourceProvider.GetString("res_PSTFSTStartPositionErrorMessage"), exp);
                PSTExecutionStatus = (int)PSTStartStatus.PST_Failed; ;
                IsDiagnosePSTClicked = false;
                e.Result = string.Empty;
            }
        }

        /// <summary>
        /// Runs after the worker finishes. It first closes and disposes the progress window and
        /// clears the field. An empty result means validation failed, and nothing further happens.
        /// Otherwise it sends the start command in the protocol's own form and, on a good status,
        /// either confirms by message or opens the status view and curve or archive handling.
        /// </summary>
        private void XTERS232ValidateAndPSTStart_OnWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (_ProgressWindow != null)
            {
                _ProgressWindow.CloseWindow();
                _ProgressWindow.Dispose();
                _ProgressWindow = null;
            }

            // Convert.ToString turns a null result into an empty string, so a null and an empty
            // result are treated alike.
            string pstType = Convert.ToString(e.Result);

            if (!string.IsNullOrEmpty(pstType) && Device != null)
            {
                StatusCode statusCode = StatusCode.Bad;

                if (Device.Identity.ProtocolType.Equals("HART"))
                {
                    ItemValueResult commandResult;
                    DiagnosticInfo diagInfo;


                    // HART starts the test by rewriting the current actuator command word rather
                    // than writing a fixed value, so the word is read first.
                    statusCode = Device.Read(new OperationContext(), new Item("VA_ActuatorCommand"), out commandResult, out diagInfo);

                    ushort commandValue;
                    // The word is used only when the read is good, a value came back and it parses
                    // as an unsigned 16-bit number. Otherwise no write happens and the read's
                    // status alone decides the outcome below.
                    if (StatusCode.IsGood(statusCode) && commandResult != null && ushort.TryParse(Convert.ToString(commandResult.Value), out commandValue))
                    {
                        // Masking with 65528 clears the lowest three bits before any flag is
                        // changed. For example, 547 (512 + 32 + 3) becomes 544.
                        commandValue = (ushort)(commandValue & 65528);

                        if (pstType.Equals("PST_BaseLine"))
                        {
                            // If the 512 bit or the 32 bit is already set, both are cleared with
                            // 64991, which keeps every bit except 512 and 32. That cleared value
                            // is written first, so from 544 the first write sends 0.
                            if (((commandValue & 512) > 0) || ((commandValue & 32) > 0))
                            {
                                //Reset FST flag and PST baseline flags
                                commandValue = (ushort)(commandValue & 64991);
                                statusCode = Device.Write("VA_BaselinePSTCommand", commandValue);
                            }

                            // The second write raises the 512 bit, giving 0 | 512 = 512 in the
                            // example. It happens only when the clearing write, or the read if no
                            // clearing was needed, returned a good status.
                            if (StatusCode.IsGood(statusCode))
                            {
                                commandValue = (ushort)(commandValue | 512);
                                statusCode = Device.Write("VA_BaselinePSTCommand", commandValue);
                            }
                        }
                        else
                        {
                            // The normal path makes the same two-step write to VA_PSTCommand but
                            // raises the 32 bit instead, so 547 first writes 0 and then 32.
                            if (((commandValue & 32) > 0) || ((commandValue & 512) > 0))
                            {
                                //Reset FST flag and PST baseline flags
                                commandValue = (ushort)(commandValue & 64991);
                                statusCode = Device.Write("VA_PSTCommand", commandValue);
                            }

                            if (StatusCode.IsGood(statusCode))
                            {
                                commandValue = (ushort)(commandValue | 32);
                                statusCode = Device.Write("VA_PSTCommand", commandValue);
                            }
                        }
                    }
                }
                else if (Device.Identity.ProtocolType.Equals("Modbus"))
                {
                    // Modbus starts the test with a single VA_StartPST write whose value depends
                    // only on the PST type.
                    if (pstType.Equals("PST_BaseLine"))
                    {
                        statusCode = Device.Write("VA_StartPST", "6");
                    }
                    else
                    {
                        statusCode = Device.Write("VA_StartPST", "5");

                    }
                }
                else
                {
                    // The remaining protocols also write VA_StartPST once, with their own pair of
                    // values for baseline and normal runs.
                    if (pstType.Equals("PST_BaseLine"))
                    {
                        statusCode = Device.Write("VA_StartPST", "B");
                    }
                    else
                    {
                        statusCode = Device.Write("VA_StartPST", "N");
                    }
                }
                if (StatusCode.IsGood(statusCode))
                {
                    // For Bluetooth or RS232 devices whose DeviceCode is one of the three listed,
                    // a good write only produces a confirmation message. No status view, curve
                    // selection or archive upload follows.
                    if (Device.Identity.ProtocolType.Equals("Bluetooth") || Device.Identity.ProtocolType.Equals("RS232"))
                    {
                        if (Device.Identity.DeviceCode == 36863 || Device.Identity.DeviceCode == 36868 || Device.Identity.DeviceCode == 36870)
                        {
                            VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, Device.ResourceProvider.GetString("res_PST") + " " + Device.ResourceProvider.GetString("res_CommandSendSuccessfully"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                            return;
                        }
                    }

                    // The curve list is reset to its first entry before the status view is built.
                    // The view is kept only long enough to read its load-curve flag and is then
                    // disposed.
                    cmbCurveList.SelectedIndex = 0;
                    XTEPSTStatusView pstStatusView = new XTEPSTStatusView(_UnityContainer, _EventAggregator, Device, pstType);
                    bool loadCurve = pstStatusView.GetLoadCurveFlag();
                    pstStatusView.Dispose();

                    // A baseline run always goes on to the archived upload handler, with a new
                    // object as sender. A normal run selects the second curve entry only if the
                    // status view's flag asked for it.
                    if (pstType.Equals("PST_BaseLine"))
                    {
                        OnUploadArchivedClick(new object(), new RoutedEventArgs());
                    }
                    else if (loadCurve)
                    {
                        cmbCurveList.SelectedIndex = 1;
                    }
                }
                else
                {
                    // Any status that is not good, whether from the read or from either write,
                    // ends with a single "not successful" message.
                    VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, Device.ResourceProvider.GetString("res_PST") + " " + Device.ResourceProvider.GetString("res_OperationIsNotSuccessful"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                }
            }
        }


        /// <summary>
        /// Performs Diagnose FST Profile processing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DiagnoseFSTProfile_Click(object sender, RoutedEventArgs e)
        {
            // FST counterpart of DiagnosePSTProfile_Click: the same connection check, then
            // IsDiagnoseFSTClicked is raised and ValidateForFSTStart runs.
            try
            {
                if (Device.DataSource.GetCommunicationStatus() != CommunicationStatus.Up)
                {
                    VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, "res_DeviceDisconnected", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    return;
                }
                
                IsDiagnoseFSTClicked = true;
                ValidateForFSTStart();
            }
            catch (Exception exp)
            {
                IsDiagnoseFSTClicked = false;
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised while Starting Diagnosis of FST Profile", exp);
            }

        }
        /// <summary>
        /// validate the PSTstart 
        /// </summary>
        private void ValidateForPSTStart()
        {
            // Uses the same worker and progress window setup as ValidateAndStartPST, but with the
            // generic handlers and no argument, and it leaves PSTExecutionStatus untouched. The
            // worker reports a boolean through e.Result.
            _WorkerThread = new BackgroundWorker();
            _WorkerThread.WorkerSupportsCancellation = true;
            _WorkerThread.DoWork += new DoWorkEventHandler(ValidateForPSTStart_DoWork);
            _WorkerThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(ValidateForPSTStart_OnWorkCompleted);

            _ProgressWindow = new VAProgressWindow(_UnityContainer);
            _ProgressWindow.Information = AppLocalizationConverter.AppResourceProvider.GetString("res_StartingPST");
            _ProgressWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            _ProgressWindow.AttachWorker(_WorkerThread);

            _WorkerThread.RunWorkerAsync();
            _ProgressWindow.ShowDialog();
        }
        /// <summary>
        /// Checks the generic PST preconditions step by step and returns at the first failure with
        /// e.Result set to false. Read errors are only logged, while rule failures also show a
        /// message. The five models in the repeated DeviceModel test skip the enable-PST read and
        /// the start-position comparison; instead they need position 0 or 100 and a true interlock
        /// mode. If no branch sets e.Result, it stays null, which the completed handler also treats
        /// as not started.
        /// </summary>
        private void ValidateForPSTStart_DoWork(object sender, DoWorkEventArgs e)
        {
            object pstEnabled = null;
            object currPosn = null;
            object pstPosn = null;
            object actuatorMode = null;
            object interLockMode = null;

            try
            {
                StatusCode statusCode = new StatusCode();

                if (Device != null)
                {

                    // Models outside the five-model list must have VA_EnablePST true. The message
                    // appears only while IsDiagnosePSTClicked is set. When the flag is false, a
                    // disabled PST passes this step but never reaches e.Result true at the final
                    // decision.
                    if (!(Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("ICON2000") || Device.Identity.DeviceModel.Equals("EFS") || Device.Identity.DeviceModel.Equals("F01")))
                    {
                        //Step1: Read PST Enable flag (VA_EnablePST) from device and check whether equal to true
                        statusCode = Device.Read("VA_EnablePST", out pstEnabled);
                        if (StatusCode.IsError(statusCode))
                        {
                            Log.Error("Error occured while reading 'Enable PST' parameter");
                            e.Result = false;
                            return;
                        }

                        if (!Convert.ToBoolean(pstEnabled) && IsDiagnosePSTClicked)
                        {
                            VAMessageBox.Show(Device.ResourceProvider, "res_EnablePSTMessage", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                            IsDiagnosePSTClicked = false;
                            e.Result = false;
                            return;
                        }
                    }

                    //Step3: Read actuator mode (VA_ActuatorMode) from device and check whether actuator mode = VA_REMOTE_MODE
                    actuatorMode = Device.GetActutorMode();
                    // A null or empty mode counts as a read failure. Any other value than
                    // VA_RemoteMode is a rule failure and shows a message.
                    if (string.IsNullOrEmpty(Convert.ToString(actuatorMode)))
                    {
                        Log.Error("Error occured while reading 'Actuator Mode'");
                        e.Result = false;
                        return;
                    }
                    if (!Convert.ToString(actuatorMode).Equals("VA_RemoteMode"))
                    {
                        VAMessageBox.Show(Device.ResourceProvider, "res_ActuatorModeMessage", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                        IsDiagnosePSTClicked = false;
                        e.Result = false;
                        return;
                    }

                    //Step4: Check None of the alarms (PST_ESDON) are active (Active Alarms)
                    bool activeAlarmFlag = CheckDeviceActiveAlarms();
                    // The alarm result is kept because the final decision below tests it again.
                    if (activeAlarmFlag)
                    {
                        VAMessageBox.Show(Device.ResourceProvider, "res_ActiveAlarmMessage", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                        IsDiagnosePSTClicked = false;
                        e.Result = false;
                        return;
                    }

                    // The model named first here joins the five in skipping the comparison. For
                    // it, currPosn and pstPosn stay null, Convert.ToInt32(null) gives 0 for both,
                    // and the later equality test holds.
                    if (!(Device.Identity.DeviceModel.Equals("EHO") || Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("ICON2000") || Device.Identity.DeviceModel.Equals("EFS") || Device.Identity.DeviceModel.Equals("F01")))
                    {
                        //Step5: Read Current position from the device PSTPosition = VA_PositionPercentage
                        statusCode = Device.Read("VA_PositionPercentage", out currPosn);
                        if (StatusCode.IsError(statusCode))
                        {
                            Log.Error("Error occured while reading 'Position'");
                            e.Result = false;
                            return;
                        }

                        //Step6: read PST start position VA_PSTStartPosition
                        statusCode = Device.Read("VA_PSTStartPosition", out pstPosn);
                        if (StatusCode.IsError(statusCode))
                        {
                            Log.Error("Error occured while reading 'PST Start Position'");
                            e.Result = false;
                            return;
                        }

                        // For the remaining models the current position must equal the PST start
                        // position after integer conversion: 50 and 50 pass, while 49 and 50 fail.
                        // The message appends the expected percentage.
                        if (Convert.ToInt32(currPosn) != Convert.ToInt32(pstPosn))
                        {
                            string strMessage = Device.ResourceProvider.GetString("res_PSTStartPositionMessage") + string.Format(" {0} %", pstPosn);
                            VAMessageBox.Show(Device.ResourceProvider, strMessage, "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                            IsDiagnosePSTClicked = false;
                            e.Result = false;
                            return;
                        }
                    }

                    // The five-model group instead needs the current position to be exactly 0 or
                    // 100. Unlike most rejections above, this one and its read failure leave
                    // IsDiagnosePSTClicked unchanged.
                    if (Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("ICON2000") || Device.Identity.DeviceModel.Equals("EFS") || Device.Identity.DeviceModel.Equals("F01"))
                    {
                        StatusCode readStatusCode = StatusCode.Bad;

                        readStatusCode = Device.Read("VA_PositionPercentage", out currPosn);
                        if (StatusCode.IsGood(readStatusCode))
                        {
                            if (Convert.ToInt32(currPosn) != 0 && Convert.ToInt32(currPosn) != 100)
                            {
                                VAMessageBox.Show(Device.ResourceProvider, "res_PSTPositionErrorMessage", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                                e.Result = false;
                                return;
                            }
                        }
                        else
                        {
                            Log.Error("Error occured while reading 'Position'");
                            e.Result = false;
                            return;
                        }
                    }

                    // The final decision re-tests earlier results. Outside the group it needs PST
                    // enabled, remote mode, matching positions and no alarm. Inside the group it
                    // needs only remote mode and no alarm, both already guaranteed at this point,
                    // so the group always reaches true here.
                    if (!Device.Identity.DeviceModel.Equals("XTE3000") && !Device.Identity.DeviceModel.Equals("ICON3000") && !Device.Identity.DeviceModel.Equals("ICON2000") && !Device.Identity.DeviceModel.Equals("EFS") && !Device.Identity.DeviceModel.Equals("F01"))
                    {
                        if (Convert.ToBoolean(pstEnabled) && Convert.ToString(actuatorMode).Equals("VA_RemoteMode") && Convert.ToInt32(currPosn) == Convert.ToInt32(pstPosn)
                            && !activeAlarmFlag)
                        {
                            e.Result = true;
                        }
                    }
                    else if (Convert.ToString(actuatorMode).Equals("VA_RemoteMode") && !activeAlarmFlag)
                    {
                        e.Result = true;
                    }

                    // For the five-model group the interlock read comes after e.Result was set to
                    // true. A read error or a false interlock overwrites it with false before
                    // returning.
                    if (Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("ICON2000") || Device.Identity.DeviceModel.Equals("EFS") || Device.Identity.DeviceModel.Equals("F01"))
                    {
                        statusCode = Device.Read("VA_InterlockMode", out interLockMode);
                        if (StatusCode.IsError(statusCode))
                        {
                            Log.Error("Error occured while reading 'Interlock Mode'");
                            e.Result = false;
                            return;
                        }

                        if (!Convert.ToBoolean(interLockMode))
                        {
                            VAMessageBox.Show(Device.ResourceProvider, "res_PSTInterlockModeMessage", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                            e.Result = false;
                            return;
                        }

                    }
                }
                else
                {
                    e.Result = false;
                }
            }
            catch (Exception exp)
            {
                // An exception anywhere, including a failed conversion, ends with false and clears
                // the clicked flag.
                Log.ErrorException(Device.ResourceProvider.GetString("res_PSTFSTStartPositionErrorMessage"), exp);
                IsDiagnosePSTClicked = false;
                e.Result = false;
            }
        }

        /// <summary>
        /// Acts only when the worker's result is the boolean true; a false or null result just
        /// closes the progress window. On true it may synchronize the clock, opens the status view
        /// for the model group, waits, reads VA_PSTStartStatus and reacts to done or failed states
        /// depending on the model.
        /// </summary>
        private void ValidateForPSTStart_OnWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Log.Info("Inside DeviceWorkAreaView - ValidateForPSTStart_OnWorkCompleted() - start -1");

            if (_ProgressWindow != null)
            {
                _ProgressWindow.CloseWindow();
                _ProgressWindow.Dispose();
                _ProgressWindow = null;
            }
            // Equals(true) holds only for a boxed boolean true, so a null or false result skips
            // everything below.
            if (e.Result != null && e.Result.Equals(true))
            {
                // For the model checked here, a clock synchronization operation runs before the
                // status view opens.
                if (Device.Identity.DeviceModel.Equals("M2CP"))
                {
                    _WidgetController.ExecuteOperation(new ControlDefinition { Name = "SynchronizeClockOperation" });
                }
                
                StatusCode statusCode = new StatusCode();
                object pstStartStatus = null;
                if (!(Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("ICON2000") || Device.Identity.DeviceModel.Equals("EFS") || Device.Identity.DeviceModel.Equals("F01")))
                {
                    //Step2: Loading PST Progress 
                    Log.Info("Inside DeviceWorkAreaView - ValidateForPSTStart_OnWorkCompleted() - Launch PST Progress window -2");
                    // Outside the five-model group a ProfileStatusView for "PST" is constructed.
                    // The log lines placed around the constructor state that the progress window
                    // is launched and then closed.
                    ProfileStatusView pstStatusView = new ProfileStatusView(_UnityContainer, _EventAggregator, Device, "PST");
                    Log.Info("Inside DeviceWorkAreaView - ValidateForPSTStart_OnWorkCompleted() - PST Progress window closed -3");
                }
                else
                {
                    // Inside the group an XTEProfileStatusView is constructed instead. Neither
                    // view object is used after construction.
                    XTEProfileStatusView xtePSTStatusView = new XTEProfileStatusView(_UnityContainer, _EventAggregator, Device);
                }

                // Blocks the thread running this completed handler for 10,000 ms (10 s) before the
                // start status is read.
                System.Threading.Thread.Sleep(10000);

                //Step 9: After PST is completed, check status. If success, load PST curve. If fail, just close 
                statusCode = Device.Read("VA_PSTStartStatus", out pstStartStatus);
                // The value in pstStartStatus is compared even when the read failed. An unset pstStartStatus converts
                // to 0.
                if (Convert.ToInt32(pstStartStatus) == (int)PSTStatus.PST_Done)
                {
                    if (!(Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("ICON2000")
                        || Device.Identity.DeviceModel.Equals("EFS") || Device.Identity.DeviceModel.Equals("F01")))
                    {
                        //Step10: Load PST curve - call load PST button click event
                        Log.Info("Inside DeviceWorkAreaView - ValidateForPSTStart_OnWorkCompleted() - PST status passed- Going to load graph -4");
                        LoadPSTMenu_Click(null, null); //Loads Preset Trail after PST Start is successful
                    }

                    // Upload is enabled, and Archive too for the two models named here, only when
                    // the status read itself returned Good; a done value alone is not enough.
                    if (statusCode == DPI.Common.StatusCode.Good.Code)
                    {
                        if (Device.Identity.DeviceModel.Equals("TEC2") || Device.Identity.DeviceModel.Equals("Model500"))//Archive button should be enabled after PST completion.
                        {
                            ArchiveButton.IsEnabled = true;
                        }
                        UploadProfileButton.IsEnabled = true;

                    }
                }
                else if (Device.Identity.DeviceModel.Equals("EHO") && Device.WidgetSetName == "PressureProfileWidget") // EHO - Pressure
                {
                    // With the PressureProfileWidget set on the model checked above, a fail or
                    // fail-stop status is shown in place. The start status and failure code items
                    // are refreshed, the layout switches to its fourth tab (index 3), the
                    // controller is flagged as a pressure PST profile, and saving the data set is
                    // disabled.
                    if (Convert.ToInt32(pstStartStatus) == (int)PSTStatus.PST_FAIL || Convert.ToInt32(pstStartStatus) == (int)PSTStatus.PST_FAIL_STOP)
                    {

                        DPI.Data.ItemCollection itemCollection = new DPI.Data.ItemCollection();
                        itemCollection.Add(new Item { Name = "VA_PSTStartStatus" });
                        itemCollection.Add(new Item { Name = "VA_PSTFailureCode" });

                        if (_WidgetController != null && Device != null)
                        {
                            _WidgetController.RefreshAsync(itemCollection);

                            //find control on widget to refresh
                            TabControlLayout tabControlLayout = (Device.WidgetCollection[0].Widget as WidgetControl).ControlList.Where<IControl>(T => T is TabControlLayout).FirstOrDefault() as TabControlLayout;

                            if (tabControlLayout != null)
                            {
                                tabControlLayout.SelectedIndex = 3;
                                (tabControlLayout.Controller as VATorqueProfileWidgetController).IsPSTPressureProfile = true;
                            }
                            SaveDataSetButton.IsEnabled = Device.IsSaveDatasetButtonEnabled = false;
                        }

                    }
                }
                else if (Device.Identity.DeviceModel.Equals("M2CP"))
                {
                    // For the model checked here, a fail or fail-stop status still loads the PST
                    // curve, as a done run does for models outside the five-model group.
                    if (Convert.ToInt32(pstStartStatus) == (int)PSTStatus.PST_FAIL || Convert.ToInt32(pstStartStatus) == (int)PSTStatus.PST_FAIL_STOP)
                    {
                        LoadPSTMenu_Click(null, null);
                    }
                }
                Log.Info("Inside DeviceWorkAreaView - ValidateForPSTStart_OnWorkCompleted() - end -5");
            }
        }

        /// <summary>
        /// Reads VA_EnableMaxTorque and only warns; it returns nothing, so it cannot stop a run. A
        /// failed read or a null value is logged as an error without a message box, and a value
        /// that converts to 0 shows the warning.
        /// </summary>
        private void IsMaxTorqueEnabled()
        {
            object isMaxTorqueEnabled = null;
            //Read "EnableMaxTorque " parameter from device
            if (!StatusCode.IsGood(Device.Read("VA_EnableMaxTorque", out isMaxTorqueEnabled)) || isMaxTorqueEnabled == null)
            {
                Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Error while reading parameter Enable Max Torque");
                return;
            }

            //Check if = 0 ("False"/Disabled) then show warning message
            if (Convert.ToInt16(isMaxTorqueEnabled) == 0)//false
            {
                VAMessageBox.Show(Device.ResourceProvider, "res_EnableMaxTorqueMessage", "res_ApplicationTitle", MessageIcon.WarningIcon, true);
            } 
        }
        /// <summary>
        /// validate the FST start
        /// </summary>
        private void ValidateForFSTStart()
        {
            // FST version of the worker setup. It uses the same shared _WorkerThread and
            // _ProgressWindow fields, the res_StartingFST text and the FST DoWork and completed
            // handlers, and passes no argument.
            _WorkerThread = new BackgroundWorker();
            _WorkerThread.WorkerSupportsCancellation = true;
            _WorkerThread.DoWork += new DoWorkEventHandler(ValidateForFSTStart_DoWork);
            _WorkerThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(ValidateForFSTStart_OnWorkCompleted);

            _ProgressWindow = new VAProgressWindow(_UnityContainer);
            _ProgressWindow.Information = AppLocalizationConverter.AppResourceProvider.GetString("res_StartingFST");
            _ProgressWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            _ProgressWindow.AttachWorker(_WorkerThread);

            _WorkerThread.RunWorkerAsync();
            _ProgressWindow.ShowDialog();
        }
    }
}
