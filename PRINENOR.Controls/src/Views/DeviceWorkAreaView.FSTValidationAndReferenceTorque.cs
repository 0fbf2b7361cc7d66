/*
 * Validates and starts a full stroke test (FST), sets reference torque profiles and curves, and
 * tears down this work-area view. The validation runs as a background-worker DoWork handler. It
 * reads the Enable FST parameter and the actuator mode, then calls CheckDeviceActiveAlarms, which
 * fetches the widget on the UI thread, briefly subscribes to an alarm widget, sleeps, and scans
 * the results. The handler passes true or false through e.Result to the completion handler. On an
 * explicit true, the completion handler opens the FST profile status view, reads the start status
 * back and enables buttons. The click handlers send named operations through _WidgetController and
 * then ask whether to upload the result.
 */
namespace PRINENOR.Controls.Views
{
    #region [0. Directive]

    using System;
    using System.Windows;
    using System.Windows.Controls;
    using DPI.Common;
    using DPI.UI;
    using Microsoft.Win32;
    using Microsoft.Practices.Composite.Presentation.Commands;
    using Microsoft.Practices.Composite.Presentation.Events;
    using Microsoft.Practices.Composite.Events;
    using Microsoft.Practices.Unity;
    using System.Windows.Threading;
    using PRINENOR.Controls.Events;
    using Microsoft.Win32.SafeHandles;
    using System.ComponentModel;
    using DPI.Common.EU;
    using VA.ValveController.Commands;
    using DPI.Data;
    using DPI.Client;
    using DPI.Controls;
    using DPI.Configuration;

    using DPI.Network;
    using VA.Database;
    using System.Threading;
    using PRINENOR.Controls.Views.Dialogs;
    using VA.HART;
    using DPI.Data.Converter.OPC;
    using PRINENOR.Controls.Common;
    using VA.FF;
    using Windows.Devices.WiFi;

    using Screen = System.Windows.Forms.Screen;
    using MessageIcon = PRINENOR.Controls.MessageIcon;
    #endregion

    /// <summary>
    /// Interaction logic for DeviceWorkAreaView.xaml
    /// </summary>
    public partial class DeviceWorkAreaView : UserControl, IDisposable, INotifyPropertyChanged
    {
        #region FST start validation
        // To validate the 'Enable FST' parameter before executing pre-start for FST operation.
        private void ValidateForFSTStart_DoWork(object sender, DoWorkEventArgs e)
        {
            // These are dynamic because Device.Read hands back its value through an out dynamic,
            // and they are declared outside the try block; both are converted with
            // Convert.ToBoolean or Convert.ToString before any comparison.
            dynamic IsEnableFST = null;
            dynamic ActuatorMode = null;
            try
            {
                StatusCode StartFSTStatus = new StatusCode();
                // A null Device gives a plain false result, with no log entry and no message.
                if (null != Device)
                {
                    // If the Enable FST read fails, the check stops with false and only a log
                    // entry; the user sees no message box.
                    if (StatusCode.IsError(Device.Read("VA_EnableFST", out IsEnableFST)))
                    {
                        DPI.Log.Error("Error occured while reading 'Enable FST' parameter");
                        e.Result = false;
                        return;
                    }
                    // The enable message is shown only when FST is disabled and
                    // IsDiagnoseFSTClicked is set. If FST is disabled but the flag is false,
                    // execution continues to the mode and alarm checks.
                    if (!(Convert.ToBoolean(IsEnableFST)) && IsDiagnoseFSTClicked)
                    {
                        VAMessageBox.Show(Device.ResourceProvider, "res_EnableFSTMessage", "res_ApplicationTitle", MessageIcon.InformationIcon);
                        // Every rejection the user is told about clears IsDiagnoseFSTClicked, so
                        // the next validation starts without the flag.
                        IsDiagnoseFSTClicked = false;
                        e.Result = false;
                        return;
                    }
                    // After conversion, an actuator mode that is null or an empty string counts as
                    // a read failure and is only logged.
                    ActuatorMode = Device.GetActutorMode();
                    if (string.IsNullOrEmpty(Convert.ToString(ActuatorMode)))
                    {
                        DPI.Log.Error("Error occured while reading 'Actuator Mode'");
                        e.Result = false;
                        return;
                    }
                    // Only the exact string "VA_RemoteMode" passes. Any other mode value shows the
                    // actuator mode message and rejects the start.
                    if (!(Convert.ToString(ActuatorMode).Equals("VA_RemoteMode")))
                    {
                        VAMessageBox.Show(Device.ResourceProvider, "res_ActuatorModeMessage", "res_ApplicationTitle", MessageIcon.InformationIcon);
                        IsDiagnoseFSTClicked = false;
                        e.Result = false;
                        return;
                    }

                    //To Check the Active Warning or Faults available on the device.
                    Boolean hasActiveAlarms = CheckDeviceActiveAlarms();
                    // CheckDeviceActiveAlarms blocks this worker for 5 or 10 seconds while it
                    // samples the alarm widget, so validation takes at least that long when it
                    // gets this far.
                    if (hasActiveAlarms)
                    {
                        VAMessageBox.Show(Device.ResourceProvider, "res_ActiveAlarmMessage", "res_ApplicationTitle", MessageIcon.InformationIcon);
                        IsDiagnoseFSTClicked = false;
                        e.Result = false;
                        return;
                    }
                    // Each failing condition above has already returned, so this test fails only
                    // when Enable FST is false and IsDiagnoseFSTClicked was false. In that case
                    // e.Result is left null, and the completion handler treats null as not true.
                    if (Convert.ToBoolean(IsEnableFST) && Convert.ToString(ActuatorMode).Equals("VA_RemoteMode") &&  !hasActiveAlarms)
                    {
                        e.Result = true;
                    }
                }
                else
                {
                    e.Result = false;
                }
            }
            catch (Exception exp)
            {
                // Any exception during the reads or the alarm check is logged with the PST/FST
                // start error text. It also clears the click flag and reports false.
                DPI.Log.ErrorException(Device.ResourceProvider.GetString("res_PSTFSTStartPositionErrorMessage"), exp);
                IsDiagnoseFSTClicked = false;
                e.Result = false;
            }
        }
        /// <summary>
        /// To Execute post-start of FST on DoWork complete.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ValidateForFSTStart_OnWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The progress window shown while the worker ran is closed, disposed and cleared
            // before the result is examined, whatever the outcome.
            if (null != _ProgressWindow)
            {
                _ProgressWindow.CloseWindow();
                _ProgressWindow.Dispose();
                _ProgressWindow = null;
            }

            // true.Equals(e.Result) holds only for a boxed true; false, null or any other value
            // skips the whole start sequence.
            if (true.Equals(e.Result))
            {
                // M2CP readback timestamp if starting FST or PST
                if (Device.Identity.DeviceModel.Equals(PRINENOR.Database.DeviceModels.M2CP.ToString()))
                {
                    // The clock synchronize operation runs before the profile status view is
                    // created, so for M2CP it always comes before the start.
                    _WidgetController.ExecuteOperation(new ControlDefinition { Name = OperationId.SynchronizeClockOperation.ToString() });
                }

                // The view instance is not kept. The start-status read below happens only after
                // this constructor returns.
                new ProfileStatusView(_UnityContainer, _EventAggregator, Device, "FST");
                //Check the return value of start
                dynamic StartFSTStatus = null;
                // SCOde is the status of the read itself, and StartFSTStatus is the value that was
                // read. The two are checked separately below.
                StatusCode SCOde = Device.Read("VA_FSTStartStatus", out StartFSTStatus);

                //If start of FST was successful
                if (Convert.ToInt32(StartFSTStatus) == (int)StartPSTFSTStatus.Success)
                {
                    LoadFSTMenu_Click(null, null);
                    if (SCOde == StatusCode.Good.Code)
                    {
                        // The archive button is enabled only for TEC2 and Model500. The upload
                        // profile button is enabled for every model that reaches this point.
                        if (Device.Identity.DeviceModel.Equals(DeviceModels.TEC2.ToString()) || Device.Identity.DeviceModel.Equals(DeviceModels.Model500.ToString()))
                        {
                            ArchiveButton.IsEnabled = true;
                        }
                        UploadProfileButton.IsEnabled = true;
                    }
                }
                else if (Device.Identity.DeviceModel.Equals(DeviceModels.M2CP.ToString()))
                {
                    // Invalid Scenarios:
                    // - No torque data
                    // - Operating ranges below lower limits
                    if (Convert.ToInt32(StartFSTStatus) == (int)StartPSTFSTStatus.CancelledRangeLessThanMinimumRange ||
                        Convert.ToInt32(StartFSTStatus) == (int)StartPSTFSTStatus.CancelledNoTorque) {

                        // For M2CP, the two cancellation codes (range below minimum, no torque)
                        // still load the FST menu. Any other non-success code leaves the menu
                        // unchanged.
                        LoadFSTMenu_Click(null, null);
                    }
                }
            }
        }

        /// <summary>
        /// To Check the Active Warning or Faults available on the device.
        /// </summary>
        /// <returns></returns>
        private Boolean CheckDeviceActiveAlarms()
        {
            // The result stays false unless a subscription entry reads "Active". Every failure
            // path (no widget control, null Device, exception) returns false.
            Boolean active = false;
            WidgetControl widgetControl = null;
            // The default widget number is 18 and the default wait is 5000 ms; the model and
            // protocol switches below override both.
            int widgetNumber = 18;
            int delaytime = 5000;

            // Need to check UI thread, then call widget controller method.
            if (!Dispatcher.CheckAccess())
                Dispatcher.Invoke(() =>
                {
                    // WidgetHolder belongs to the UI thread. From the worker thread,
                    // Dispatcher.Invoke runs this read synchronously on the dispatcher and waits
                    // for it before continuing.
                    widgetControl = WidgetHolder.Content as WidgetControl;
                });
            else
            {
                widgetControl = WidgetHolder.Content as WidgetControl;
            }            

            // If the holder does not currently contain a WidgetControl, nothing is subscribed and
            // the method returns false.
            if (null != widgetControl)
            {
                try
                {
                    // With a null Device nothing is subscribed, yet the finally block still
                    // unsubscribes widget number 18.
                    if (null != Device)
                    {
                        // The controller is marked subscribable before Subscribe is called on it.
                        widgetControl.Controller.IsSubscribable = true;

                        // The widget number is chosen by model. For EHO it depends on the widget
                        // set name; an EHO with any other widget set keeps the default of 18.
                        switch (Device.Identity.DeviceModel)
                        {
                            case "EHO":
                                if (Device.WidgetSetName == "PressureProfileWidget")
                                {
                                    widgetNumber = 2;
                                }
                                else if (Device.WidgetSetName == "SelfCalibrationPressureProfileWidget")
                                {
                                    // System.Version needs at least major.minor, so a parameter
                                    // set version such as "4" throws and ends in the catch below.
                                    // Worked example: "4.1.0" compares as greater than or equal to
                                    // "4.0.0" and selects WorkAreaViewForDeviceAlarms, while
                                    // "3.9.2" selects TabIndexAlarms.
                                    if (new Version(Device.Identity.ParameterSetVersion).CompareTo(new Version("4.0.0")) >= 0)
                                    {
                                        widgetNumber = (int)ProfileTabIndex.WorkAreaViewForDeviceAlarms;
                                    }
                                    else 
                                    {
                                        widgetNumber = (int)ProfileTabIndex.TabIndexAlarms;
                                    }
                                }
                                break;

                            case "XTE3000":
                            case "ICON3000":
                            case "ICON2000":
                            case "EFS":
                            case "F01":
                                // These five models all use widget number 20.
                                widgetNumber = 20;
                                break;
                            default:
                                widgetNumber = 18;
                                break;
                        }
                        // HART connections wait 10000 ms instead of 5000 ms before the results are
                        // read.
                        if (Device.Identity.ProtocolType.Equals("HART")) delaytime = 10000;
                        (widgetControl.Controller as VATorqueProfileWidgetController).Subscribe(widgetNumber);
                        // Thread.Sleep blocks the calling thread for the whole delay. When called
                        // from the DoWork handler, that is the worker thread, not the UI thread.
                        Thread.Sleep(delaytime);
                        // The results come from the device controller's subscription table under
                        // the same widget number that was just subscribed.
                        IDeviceDataSubscription dataSubscription = Device.Controller.WidgetSubscriptions[widgetNumber];
                        if ((null != dataSubscription) && (null != dataSubscription.ResultCollection)
                            && (dataSubscription.ResultCollection.Count > 0))
                        {
                            for (int i = 0; i < dataSubscription.ResultCollection.Count; i++)
                            {
                                // The comparison is exact and case-sensitive, and the first match
                                // stops the scan. For example, values "Inactive", "Active",
                                // "Inactive" set active at index 1.
                                if (Convert.ToString(dataSubscription.ResultCollection[i].Value).Equals("Active"))
                                {
                                    active = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // The exception is logged and not rethrown, so the caller receives false (or
                    // true if a match was found before the exception). The finally block then
                    // unsubscribes.
                    DPI.Log.ErrorException("Exception Occured while Checking Active Alarms on Torque Profile.", e);
                }
                finally
                {
                    (widgetControl.Controller as VATorqueProfileWidgetController).UnSubscribe(widgetNumber);
                }
            }

            // The subscription has been released in the finally block before this value is
            // returned.
            return active;
        }
        #endregion FST start validation

        #region Public Methods

        /// <summary>
        /// Handles the Click event of the OnUploadMaxTorqueClick control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnUploadMaxTorqueClick(object sender, RoutedEventArgs e)
        {
            // Only TEC2, Model500 and M2CP act on this click; for any other model it does nothing.
            // Notes are cleared and IsMaxTorqueEnabled runs before the upload operation, and the
            // dataset control is reset to its first item after it.
            if (Device.Identity.DeviceModel.Equals(DeviceModels.TEC2.ToString()) || Device.Identity.DeviceModel.Equals(DeviceModels.Model500.ToString()) || Device.Identity.DeviceModel.Equals(DeviceModels.M2CP.ToString()))
            {
                ClearNotesAndDescription();
                IsMaxTorqueEnabled();
                _WidgetController.ExecuteOperation(new ControlDefinition { Name = OperationId.UploadMaxTorqueOperation.ToString(), Value = AppOperations.LoadMaxTorqueProfile.ToString() });

                SetFirstItemToDatasetControl();
            }
        }
        private void OnDeleteMaxTorqueClick(object sender, RoutedEventArgs e)
        {
            // The delete view is opened only for the same three models as the upload. Its instance
            // is not kept.
            if (Device.Identity.DeviceModel.Equals(DeviceModels.TEC2.ToString()) || Device.Identity.DeviceModel.Equals(DeviceModels.Model500.ToString()) || Device.Identity.DeviceModel.Equals(DeviceModels.M2CP.ToString()))
            {
                new DeleteMaxProfileView(_UnityContainer, _EventAggregator, Device);
            }
        }
        /// <summary>
        /// Handles the Click event of the OnSetReferenceTorqueProfileButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnSetReferenceTorqueProfileButtonClick(object sender, RoutedEventArgs e)
        {
            // The PST curve path applies only to these five models. For them, the protocol or
            // connection must also match and the current widget set must be the PST or EFS curve
            // widget; every other case falls through to the generic reference torque operation
            // below.
            if (Device.Identity.DeviceModel.Equals(DeviceModels.XTE3000.ToString()) ||
                Device.Identity.DeviceModel.Equals(DeviceModels.ICON3000.ToString()) ||
                Device.Identity.DeviceModel.Equals(DeviceModels.ICON2000.ToString()) ||
                Device.Identity.DeviceModel.Equals(DeviceModels.EFS.ToString()) ||
                Device.Identity.DeviceModel.Equals(DeviceModels.F01.ToString()))

            {
                // The Bluetooth serial case is matched by its connection type string. Fieldbus,
                // HART and Modbus are matched by protocol type.
                if (Device.Identity.ProtocolType.Equals(PRINENOR.Database.ProtocolType.Fieldbus.ToString()) ||
                    Device.Identity.ConnectionType == "dpi.xters232.serial.bluetooth" ||
                    Device.Identity.ProtocolType.Equals(PRINENOR.Database.ProtocolType.HART.ToString()) ||
                    Device.Identity.ProtocolType.Equals("Modbus"))
                {
                    //if the current widget is PST Curve widget
                    if (Device.WidgetSetName == WidgetId.PSTCurveWidget.ToString() || Device.WidgetSetName.Equals(WidgetId.EFSCurveWidget.ToString()))
                    {
                        // Any answer other than Yes returns without sending anything to the
                        // device.
                        if (VAMessageBox.Show_YesNo(AppLocalizationConverter.AppResourceProvider, Device.ResourceProvider.GetString("res_SetAsReferenceCnfMessage"), "res_ApplicationTitle", MessageIcon.QuestionIcon) != MessageBoxResult.Yes)
                        {
                            return;
                        }

                        // A curve must be selected in cmbCurveList; with no selection the
                        // operation is not sent and the failure message is shown.
                        if (null == cmbCurveList.SelectedValue)
                        {
                            VAMessageBox.Show(Device.ResourceProvider, "res_SetReferencePSTCurveFailed", "res_ApplicationTitle", MessageIcon.InformationIcon);
                            return;
                        }
                        if (_WidgetController.ExecuteOperation(new ControlDefinition { Name = OperationId.SetReferenceXTERS232PSTCurveOperation.ToString(), Value = cmbCurveList.SelectedValue.ToString() }))
                        {
                            // Answering Yes uploads the archived curves and disables the button.
                            // Answering No re-enables it.
                            if (VAMessageBox.Show_YesNo(Device.ResourceProvider, "res_SetReferencePSTCurveSuccessful", "res_ApplicationTitle", MessageIcon.QuestionIcon) == MessageBoxResult.Yes)
                            {
                                // upload PST archived curves
                                OnUploadArchivedClick(new object(), new RoutedEventArgs());
                                SetReferenceTorqueProfileButton.IsEnabled = false;
                            }
                            else
                            {
                                SetReferenceTorqueProfileButton.IsEnabled = true;
                            }
                        }
                        else
                        {
                            VAMessageBox.Show(Device.ResourceProvider, "res_SetReferencePSTCurveFailed", "res_ApplicationTitle", MessageIcon.InformationIcon);

                        }
                        // This return keeps the generic reference torque operation below from also
                        // running after the PST curve path.
                        return;
                    }
                }
            }

            // Only the operation name is sent here, with no value. Success asks whether to upload
            // the torque profile.
            if (_WidgetController.ExecuteOperation(OperationId.SetReferenceTorqueProfileOperation.ToString()))
            {
                if (VAMessageBox.Show_YesNo(Device.ResourceProvider, "res_SetReferenceTorqueSuccessful", "res_ApplicationTitle", MessageIcon.QuestionIcon) == MessageBoxResult.Yes)
                {
                    // upload Torq. Prfle.
                    OnUploadProfileClick(new object(), new RoutedEventArgs());
                    // After the profile upload is started, the button is disabled. It is
                    // re-enabled only if the user declines the upload.
                    SetReferenceTorqueProfileButton.IsEnabled = false;
                }
                else
                {
                    SetReferenceTorqueProfileButton.IsEnabled = true;
                }
            }
            else
            {
                VAMessageBox.Show(Device.ResourceProvider, "res_SetReferenceTorqueFailed", "res_ApplicationTitle", MessageIcon.InformationIcon);

            }
        }
        /// <summary>
        /// Handles the Click event of the OnSetReferenceOpenTorqueCurveButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnSetReferenceOpenTorqueCurveButtonClick(object sender, RoutedEventArgs e)
        {
            // Fieldbus devices always send the fixed value "2" for the open curve. Other protocols
            // send the curve currently selected in cmbCurveList, so a selection must exist.
            String fstType = (Device.Identity.ProtocolType == PRINENOR.Database.ProtocolType.Fieldbus.ToString()) ? "2" : cmbCurveList.SelectedValue.ToString();
            if (_WidgetController.ExecuteOperation(new ControlDefinition { Name = OperationId.SetReferenceOpenTorqueCurveOperation.ToString(), Value = fstType }))
            {
                // Answering Yes uploads the archived curves and leaves the button state unchanged.
                // Only No explicitly re-enables the button.
                if (VAMessageBox.Show_YesNo(Device.ResourceProvider, "res_SetOpenTorqueCurveReferenceSuccessful", "res_ApplicationTitle", MessageIcon.QuestionIcon) == MessageBoxResult.Yes)
                {
                    //Upload archived curves...
                    OnUploadArchivedClick(new object(), new RoutedEventArgs());
                }
                else
                {
                    SetReferenceOpenTorqueCurveButton.IsEnabled = true;
                }
            }
            else
            {
                VAMessageBox.Show(Device.ResourceProvider, "res_SetOpenTorqueCurveReferenceFailed", "res_ApplicationTitle", MessageIcon.InformationIcon);

            }
        }
        /// <summary>
        /// Handles the Click event of the OnSetReferenceCloseTorqueCurveButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnSetReferenceCloseTorqueCurveButtonClick(object sender, RoutedEventArgs e)
        {
            // Fieldbus devices send the fixed value "1" for the close curve. Other protocols send
            // the selected curve, as the open-curve handler does.
            String fstType = (Device.Identity.ProtocolType == PRINENOR.Database.ProtocolType.Fieldbus.ToString()) ? "1" : cmbCurveList.SelectedValue.ToString();

            if (_WidgetController.ExecuteOperation(new ControlDefinition { Name = OperationId.SetReferenceCloseTorqueCurveOperation.ToString(), Value = fstType }))
            {
                if (VAMessageBox.Show_YesNo(Device.ResourceProvider, "res_SetCloseTorqueCurveReferenceSuccessful", "res_ApplicationTitle", MessageIcon.QuestionIcon) == MessageBoxResult.Yes)
                {
                    //upload archived curves
                    OnUploadArchivedClick(new object(), new RoutedEventArgs());
                }
                else
                {
                    // As with the open curve, only declining the upload re-enables this button.
                    SetReferenceCloseTorqueCurveButton.IsEnabled = true;
                }
            }
            else
            {
                VAMessageBox.Show(Device.ResourceProvider, "res_SetCloseTorqueCurveReferenceFailed", "res_ApplicationTitle", MessageIcon.InformationIcon);
            }
        }
        #endregion

        #region Dispose

        public void Dispose()
        {
            // Dispose(true) does all the cleanup. GC.SuppressFinalize then stops the runtime from
            // calling a finalizer for this instance.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool isDisposable)
        {
            // Nothing is released when the argument is false.
            if (isDisposable)
            {
                // Removing with a new delegate works because delegates compare equal when their
                // target and method match. Each line detaches the handler that was attached to the
                // same control and event.
                dckPanel.SizeChanged -= new SizeChangedEventHandler(OnSizeChanged);
                ToActuatorButton.Click -= new RoutedEventHandler(OnWriteToActuatorClick);
                ReadButton.Click -= new RoutedEventHandler(OnReadClick);
                ToDataSetButton.Click -= new RoutedEventHandler(OnWriteToDataSetClick);
                AutoStopCheckBox.Click -= new RoutedEventHandler(OnAutoStopClick);
                HelpButton.Click -= new RoutedEventHandler(OnHelpClick);
                CloseTagButton.Click -= new RoutedEventHandler(OnCloseTagClick);
                StartMonitorButton.Click -= new RoutedEventHandler(OnStartMonitorClick);
                UploadProfileButton.Click -= new RoutedEventHandler(OnUploadProfileClick);
                UploadArchiveButton.Click -= new RoutedEventHandler(OnUploadArchivedClick);
                ArchiveButton.Click -= new RoutedEventHandler(OnArchiveClick);
                LoadConfigButton.Click -= new RoutedEventHandler(OnLoadConfigClick);
                btnToActuator.Click -= new RoutedEventHandler(OnWriteToActuatorClick);
                SplReadButton.Click -= new RoutedEventHandler(OnReadClick);
                btnToDataSetButton.Click -= new RoutedEventHandler(OnWriteToDataSetClick);
                SaveDataSetButton.Click -= new RoutedEventHandler(OnSaveDataSetClick);
                DeleteDataSetButton.Click -= new RoutedEventHandler(OnDeleteDataSetClick);
                ResetDataButton.Click -= new RoutedEventHandler(OnResetDataClick);
                cmbRWValues.SelectionChanged -= new SelectionChangedEventHandler(OnSelectionChanged);
                cmbDataSets.SelectionChanged -= new SelectionChangedEventHandler(OnDataSetSelectionChanged);
                StartAdvancedDiagnostics.Click -= new RoutedEventHandler(OnBtnDiagnostics_Click);
                StopAdvancedDiagnostics.Click -= new RoutedEventHandler(OnBtnDiagnostics_Click);

                // The null check and reset mean a second Dispose call skips the unsubscribe.
                if (null != _UpdateControlEvent)
                {
                    _UpdateControlEvent.Unsubscribe(UpdateEvent);
                    _UpdateControlEvent = null;
                }
                // After this, Device and the container references are null. The detached handlers
                // above keep the button clicks from reaching code that reads them.
                Device = null;
                _UnityContainer = null;
                _EventAggregator = null;
                // Clearing the resource dictionary drops this control's local resources along with
                // the other references.
                this.Resources.Clear();
            }
        }
        #endregion Dispose
    }
}
