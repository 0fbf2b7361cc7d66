/*
 * Reconfigures the device work area whenever its widget content is replaced, and handles the work
 * area's buttons: close tag, monitoring, advanced diagnostics, auto stop, read, write and profile
 * or archive upload. A content change reads the dashboard control group from the device's
 * navigation section, restyles the buttons by connection type and reloads the dataset list. It
 * then picks a dataset entry, disables live-device buttons when a database node is open and caches
 * the widget controller. Most click handlers pass an operation name or a ControlDefinition to that
 * cached _WidgetController, so a content change must run before them. Programmatic dataset combo
 * changes detach OnDataSetSelectionChanged first, so that handler does not run.
 */
using DPI.Properties;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using Microsoft.Practices.Unity;
using DPI.Common;
using DPI.Controls;
using DPI.Configuration;
using DPI.Core;
using DPI.UI;
using PRINENOR.Controls.Events;
using PRINENOR.Controls.Utils;
using PRINENOR.Controls.ViewModels;
using System.Text;
using TabControl = System.Windows.Controls.TabControl;
using Button = System.Windows.Controls.Button;
using WpfApplication = System.Windows.Application;
using Application = System.Windows.Forms.Application;
using Device = DPI.Network.Device;
using System.Windows.Automation.Peers;
using System.Windows.Automation;
using DPI.Logging;
using PRINENOR.Database;
using System.Management.Automation;
using System.Xml.Linq;
using System.Windows.Documents;
using DPI;
using DPI.Modbus;
using System.Timers;
using ProtocolType = PRINENOR.Database.ProtocolType;
using DPI.FF;
using System.Windows.Threading;
using PRINENOR.Controls.Validations;
using System.Windows.Controls.Primitives;
using Section = DPI.Util.Section;

namespace PRINENOR.Controls.Views
{
    public partial class DeviceWorkAreaView : UserControl, IDisposable
    {
        #region Events

        /// <summary>
        /// Full reinitialisation after the widget content changes. It returns early, changing
        /// nothing and publishing no event, if the configuration has no "navigationSection" Section
        /// or that section has no DashBoardControlGroupDefinition.
        /// </summary>
        public void OnContentChanged(object oldContent)
        {
            var section = Device.DeviceConfiguration.GetSection("navigationSection") as Section;
            if (section == null) return;

            var dashBoardControlGroup =
                section.GetElement("DashBoardControlGroup") as DashBoardControlGroupDefinition;
            if (dashBoardControlGroup == null) return;

            AssignToControls(dashBoardControlGroup);
            // The loaded flag is cleared here, ahead of the dataset reload further down.
            Device.IsDataSetValueLoaded = false;

            // The decommission button is only ever made visible here, never hidden, so a Visible
            // state set by earlier content is left in place.
            if (Device.WidgetSetName == "FactorySettingWidget" && Device.Identity.DeviceModel == "TEC2000" && Device.Identity.ConnectionType == "dpi.modbus.serial.rtuSlave")
            {
                DecommssionButton.Visibility = Visibility.Visible;
            }

            // For an rtuSlave connection the read/write combo is hidden and the Read buttons are
            // moved and widened to fill its space. Both write-button pairs take the RDMMode
            // styles. Other connections use the Download/Upload styles. A style missing from the
            // application resources leaves the buttons' current style in place.
            if (Device.Identity.ConnectionType == "dpi.modbus.serial.rtuSlave")
            {
                cmbRWValues.Visibility = Visibility.Collapsed;
                ReadButton.Margin = new Thickness(0, 30, 0, 0);
                ReadButton.Width = 110;
                SplReadButton.Width = 110;
                var writeToDeviceButtonStyleRDMMode = WpfApplication.Current.Resources["ActuatorButtonStyleRDMMode"] as Style;
                if (writeToDeviceButtonStyleRDMMode != null)
                {
                    ToActuatorButton.Style = writeToDeviceButtonStyleRDMMode;
                    btnToActuator.Style = writeToDeviceButtonStyleRDMMode;
                }

                var writeToDatasetButtonStyleRDMMode = WpfApplication.Current.Resources["DataSetButtonStyleRDMMode"] as Style;
                if (writeToDatasetButtonStyleRDMMode != null)
                {
                    ToDataSetButton.Style = writeToDatasetButtonStyleRDMMode;
                    btnToDataSetButton.Style = writeToDatasetButtonStyleRDMMode;
                }
            }
            else
            {
                var writeToDeviceButtonStyleRDMMode = WpfApplication.Current.Resources["ActuatorButtonStyleDownload"] as Style;
                if (writeToDeviceButtonStyleRDMMode != null)
                {
                    ToActuatorButton.Style = writeToDeviceButtonStyleRDMMode;
                    btnToActuator.Style = writeToDeviceButtonStyleRDMMode;
                }

                var writeToDatasetButtonStyleRDMMode = WpfApplication.Current.Resources["DataSetButtonStyleUpload"] as Style;
                if (writeToDatasetButtonStyleRDMMode != null)
                {
                    ToDataSetButton.Style = writeToDatasetButtonStyleRDMMode;
                    btnToDataSetButton.Style = writeToDatasetButtonStyleRDMMode;
                }
            }

            UpdateEvent(new WidgetInfo { EventName = "OnWindowSizeChangeEvent", ObjectInfo = string.Empty });
            // WidgetHolder.Content must be a WidgetControl at this point: with any other content
            // the 'as' cast yields null and reading Controller throws. The cached controller is
            // used by later click handlers and by the close prompt.
            _WidgetController = (WidgetHolder.Content as DPI.Controls.WidgetControl).Controller as WidgetController;
            // The dataset list is refreshed before any entry is selected below, so the selection
            // comes from the current collection.
            UpdateDatasetItems();

            // _IsNewDataSet stays true after the first branch below and is reset to false only in
            // the else branch.
            _IsNewDataSet = true;
            // Curve, profile and diagnostics widgets opened on a live device (not a database node)
            // always start on the first dataset entry. They also set IsResetOperation, which makes
            // the else branch pick the first entry on later content changes too.
            if ((Device.WidgetSetName == "StatusMonitorWidget" || Device.WidgetSetName == "TorqueProfileWidget" ||
                Device.WidgetSetName == "TorqueCurveWidget" || Device.WidgetSetName == "XTERS232TorqueCurveWidget" ||
                Device.WidgetSetName == "PSTCurveWidget" || Device.WidgetSetName == "EFSCurveWidget" ||
                Device.WidgetSetName == "MaxTorqueProfileWidget" || Device.WidgetSetName == "PSTFSTTorqueProfileWidget" ||
                Device.WidgetSetName == "PressureProfileWidget" || Device.WidgetSetName == "PositionAdvancedDiagnosticsWidget" ||
                Device.WidgetSetName == "TimestampAdvancedDiagnosticsWidget" || Device.WidgetSetName == "ElapsedTimeAdvancedDiagnosticsWidget" ||
                Device.WidgetSetName == "SelfCalibrationPressureProfileWidget") && !Device.IsDataBaseNodeSelected)
            {
                IsResetOperation = true;
                SelectedDataSetItem = DataSetCollection.FirstOrDefault();
            }
            else
            {
                // Otherwise the choice depends on IsResetOperation and the collection size. With
                // IsResetOperation set, the first entry is chosen. With 3 entries, index 1 is
                // chosen, the same entry SetLatestItemToDatasetControl picks after a save. With 1
                // entry, that entry is chosen. With 0 entries, the selection is null.
                if (IsResetOperation)
                {
                    SelectedDataSetItem = DataSetCollection.FirstOrDefault();
                }
                else if (DataSetCollection.Count > 1)
                {
                    SelectedDataSetItem = DataSetCollection.ElementAtOrDefault(1);
                }
                else
                {
                    SelectedDataSetItem = DataSetCollection.LastOrDefault();
                    // Save is enabled only when the collection has at most one entry and the
                    // widget set is not on this list. DataLoggerWidget and ValveControlWidget
                    // appear here but not in the first widget list.
                    if (!(Device.WidgetSetName == "StatusMonitorWidget") &&
                        !(Device.WidgetSetName == "MaxTorqueProfileWidget") &&
                        !(Device.WidgetSetName == "TorqueProfileWidget") &&
                        !(Device.WidgetSetName == "PSTFSTTorqueProfileWidget") &&
                        !(Device.WidgetSetName == "PressureProfileWidget") &&
                        !(Device.WidgetSetName == "SelfCalibrationPressureProfileWidget") &&
                        !(Device.WidgetSetName == "TorqueCurveWidget") &&
                        !(Device.WidgetSetName == "XTERS232TorqueCurveWidget") &&
                        !(Device.WidgetSetName == "DataLoggerWidget") &&
                        !(Device.WidgetSetName == "PSTCurveWidget") &&
                        !(Device.WidgetSetName == "EFSCurveWidget") && !(Device.WidgetSetName == "ValveControlWidget")
                        && !(Device.WidgetSetName == "TimestampAdvancedDiagnosticsWidget")
                        && !(Device.WidgetSetName == "PositionAdvancedDiagnosticsWidget")
                        && !(Device.WidgetSetName == "ElapsedTimeAdvancedDiagnosticsWidget")
                        )
                    {
                        EnableSaveDataSetButton();
                    }
                }

                _IsNewDataSet = false;
            }

            // With a database node open there is no live device, so every button that talks to the
            // actuator is disabled. The write buttons are then set from the read/write combo,
            // passing true when index 0 is selected.
            if (Device.IsDataBaseNodeSelected)
            {
                StartDiagnosticsXTERS232Button.IsEnabled = StartMonitorButton.IsEnabled = StopMonitorButton.IsEnabled =
                    UploadArchiveButton.IsEnabled = UploadProfileButton.IsEnabled = ArchiveButton.IsEnabled =
                        SetReferenceOpenTorqueCurveButton.IsEnabled =
                            SetReferenceCloseTorqueCurveButton.IsEnabled = ExportConfigButton.IsEnabled = StartDiagnosticsButton.IsEnabled
                            = UploadMaxTorqueButton.IsEnabled = DeleteMaxTorqueButton.IsEnabled =
                                cmbCurveList.IsEnabled = UploadDataLoggerButton.IsEnabled = this.StartAdvancedDiagnostics.IsEnabled =
                                    this.StopAdvancedDiagnostics.IsEnabled = this.UploadHistoryLogButton.IsEnabled = false;
                WriteButtonStatus(cmbRWValues.SelectedIndex == 0);
            }

            if (Device.WidgetSetName == "StatusMonitorWidget" || Device.WidgetSetName == "MaxTorqueProfileWidget" ||
                       Device.WidgetSetName == "TorqueProfileWidget" || Device.WidgetSetName == "TorqueCurveWidget" ||
                       Device.WidgetSetName == "XTERS232TorqueCurveWidget" || Device.WidgetSetName == "PSTCurveWidget" ||
                       Device.WidgetSetName == "EFSCurveWidget" || Device.WidgetSetName == "PSTFSTTorqueProfileWidget" ||
                       Device.WidgetSetName == "PressureProfileWidget" || Device.WidgetSetName == "SelfCalibrationPressureProfileWidget"
                       || Device.WidgetSetName == "TimestampAdvancedDiagnosticsWidget" || Device.WidgetSetName == "PositionAdvancedDiagnosticsWidget"
                       || Device.WidgetSetName == "ElapsedTimeAdvancedDiagnosticsWidget")
            {
                // For these widget sets, a database node with only one dataset entry leaves
                // nothing to choose, so the dataset combo is disabled.
                if (Device.IsDataBaseNodeSelected && DataSetCollection.Count == 1)
                {
                    cmbDataSets.IsEnabled = false;
                }
            }
            // ObjectNode false is the same value StopAdvanceDiagnosticEnableDisableControl
            // publishes when monitoring ends, whereas the start of monitoring publishes true.
            _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnDeviceLoadedUpdateEvent", ObjectNode = false });
        }

        /// <summary>
        /// A lighter refresh than OnContentChanged. It does not reload or reselect datasets and
        /// disables a smaller set of buttons. It then runs LoadDataSetOperation on the freshly
        /// cached controller and marks the device operation as completed. The controller must be
        /// assigned before ExecuteOperation is called, which fixes the order of these steps.
        /// </summary>
        public void OnPartialContentChanged(object oldContent)
        {
            var section = Device.DeviceConfiguration.GetSection("navigationSection") as Section;
            if (section == null) return;

            var dashBoardControlGroup =
                section.GetElement("DashBoardControlGroup") as DashBoardControlGroupDefinition;
            if (dashBoardControlGroup == null) return;

            AssignToControls(dashBoardControlGroup);
            UpdateEvent(new WidgetInfo { EventName = "OnWindowSizeChangeEvent", ObjectInfo = string.Empty });
            _WidgetController = (WidgetHolder.Content as DPI.Controls.WidgetControl).Controller as WidgetController;
            if (Device.IsDataBaseNodeSelected)
            {
                StartMonitorButton.IsEnabled = StopMonitorButton.IsEnabled = UploadArchiveButton.IsEnabled =
                    UploadProfileButton.IsEnabled = ArchiveButton.IsEnabled = ExportConfigButton.IsEnabled = false;
                WriteButtonStatus(cmbRWValues.SelectedIndex == 0);
            }
            _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnDeviceLoadedUpdateEvent", ObjectNode = false });
            _WidgetController.ExecuteOperation("LoadDataSetOperation");
            Device.IsOperationCompleted = true;
        }

        /// <summary>
        /// The unsaved-data prompt appears only while Save is enabled and the widget set is not one
        /// of the five listed. Every path ends by publishing CloseTag. Paths that skip saving first
        /// set CloseWidgetStatus to "not attempted" with a Yes result.
        /// </summary>
        private void OnCloseTagClick(object sender, RoutedEventArgs e)
        {


            if (SaveDataSetButton.IsEnabled && (LoadedWidgetSetName.Equals("ValveControlWidget") || LoadedWidgetSetName.Equals("ConnectionLoggerWidget")
                || LoadedWidgetSetName.Equals("HistoryLogWidget") || LoadedWidgetSetName.Equals("DataLoggerWidget") || LoadedWidgetSetName.Equals("EOLToolWidget")) == false)
            {

                if (VAMessageBox.Show_YesNo(AppLocalizationConverter.AppResourceProvider, "res_DataSetNotSaved",
                        Convert.ToString("res_ApplicationTitle"), MessageIcon.QuestionIcon) == MessageBoxResult.Yes)
                {
                    var response = MessageBoxResult.Yes;
                    // Factory and detailed set-up widgets ask a second question. Answering No
                    // there closes the tag without saving, through the else branch further down.
                    if (LoadedWidgetSetName == "FactorySettingWidget" ||
                        LoadedWidgetSetName == "DetailedSetUpWidget")
                    {
                        response = VAMessageBox.Show_YesNo(AppLocalizationConverter.AppResourceProvider,
                            "res_SavedConfigurationNotMatch", Convert.ToString("res_Configuration"),
                            MessageIcon.QuestionIcon);
                    }

                    // Pending Windows Forms messages are processed after the dialogs and before
                    // the save operation runs.
                    Application.DoEvents();

                    if (response == MessageBoxResult.Yes)
                    {
                        // When the save succeeds, _IsLastSavedDataSet is true only while the list
                        // is reloaded and index 1 is selected. Save is then disabled on both the
                        // view and the device before the confirmation and CloseTag. A failed save
                        // still closes the tag, with the same CloseWidgetStatus values as the
                        // no-save paths.
                        if (_WidgetController.ExecuteOperation("SaveDataSetOperation"))
                        {
                            _IsLastSavedDataSet = true;
                            UpdateDatasetItems();
                            SetLatestItemToDatasetControl();
                            _IsLastSavedDataSet = false;
                            SaveDataSetButton.IsEnabled = Device.IsSaveDatasetButtonEnabled = false;

                            VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, Device.ResourceProvider.GetString("res_DatasetSavedMessage"), Device.ResourceProvider.GetString("res_Configuration"), MessageIcon.InformationIcon);
                            _UpdateControlEvent.Publish(new WidgetInfo { EventName = "CloseTag" });
                        }
                        else
                        {
                            CloseWidgetStatus.IsWidgetCloseAttempted = false;
                            CloseWidgetStatus.MessageBoxResult = MessageBoxResult.Yes;
                            _UpdateControlEvent.Publish(new WidgetInfo { EventName = "CloseTag" });
                        }

                        // The change flag is cleared whether the save succeeded or failed, as long
                        // as an entry is selected.
                        if (SelectedDataSetItem != null)
                        {
                            SelectedDataSetItem.IsDataSetValueChanged = false;
                        }
                    }
                    else
                    {
                        CloseWidgetStatus.IsWidgetCloseAttempted = false;
                        CloseWidgetStatus.MessageBoxResult = MessageBoxResult.Yes;
                        _UpdateControlEvent.Publish(new WidgetInfo { EventName = "CloseTag" });
                    }
                }
                else
                {
                    CloseWidgetStatus.IsWidgetCloseAttempted = false;
                    CloseWidgetStatus.MessageBoxResult = MessageBoxResult.Yes;
                    _UpdateControlEvent.Publish(new WidgetInfo { EventName = "CloseTag" });
                }
            }
            else
            {
                CloseWidgetStatus.IsWidgetCloseAttempted = false;
                CloseWidgetStatus.MessageBoxResult = MessageBoxResult.Yes;
                _UpdateControlEvent.Publish(new WidgetInfo { EventName = "CloseTag" });
            }

            // These run after every path, including a failed save, so write protection and the PST
            // profile settings never outlive the closed tag.
            WriteProtect.DisposeWriteProtectFlag();
            RemoveProfileGlobalVariables();
        }

        /// <summary>
        /// Clears the PST curve settings and hidden-menu names kept in the application-wide
        /// Properties dictionary, so the next profile widget starts without them. Removing a key
        /// that is not present has no effect.
        /// </summary>
        private void RemoveProfileGlobalVariables()
        {
            WpfApplication.Current.Properties.Remove(false);
            WpfApplication.Current.Properties.Remove("IsPSTUplaodArchiveOperation");
            WpfApplication.Current.Properties.Remove("PSTStartPosition");
            WpfApplication.Current.Properties.Remove("PSTTravelLimit");
            WpfApplication.Current.Properties.Remove("PSTPauseTime");
            WpfApplication.Current.Properties.Remove("PSTTotalDataPointCount");
            WpfApplication.Current.Properties.Remove("PSTAxisTickSpace");
            WpfApplication.Current.Properties.Remove("PSTAxisMinorTicksPerMajor");
            WpfApplication.Current.Properties.Remove("PSTXAxisMinValue");
            WpfApplication.Current.Properties.Remove("PSTXAxisMaxValue");
            WpfApplication.Current.Properties.Remove("PSTCurvePart1DataPointCount");
            WpfApplication.Current.Properties.Remove("PSTCurvePart2DataPointCount");
            WpfApplication.Current.Properties.Remove("MenuNamesToHide");
        }





        /// <summary>
        /// The handler is detached so that setting the selection here does not run
        /// OnDataSetSelectionChanged. SelectedDataSetItem is then set from the combo by hand. The
        /// first entry is what callers below treat as blank, and Delete is disabled. An empty
        /// collection gives a null selection.
        /// </summary>
        private void SetFirstItemToDatasetControl()
        {
            cmbDataSets.SelectionChanged -= OnDataSetSelectionChanged;
            cmbDataSets.SelectedItem = DataSetCollection.FirstOrDefault();
            SelectedDataSetItem = cmbDataSets.SelectedItem as DataSetValue;
            cmbDataSets.SelectionChanged += OnDataSetSelectionChanged;
            DeleteDataSetButton.IsEnabled = false; ;
        }

        /// <summary>
        /// Selects index 1 without running the selection handler. With fewer than two entries,
        /// ElementAtOrDefault returns null and the selection is cleared.
        /// </summary>
        private void SetLatestItemToDatasetControl()
        {
            cmbDataSets.SelectionChanged -= OnDataSetSelectionChanged;
            cmbDataSets.SelectedItem = DataSetCollection.ElementAtOrDefault(1);
            SelectedDataSetItem = cmbDataSets.SelectedItem as DataSetValue;
            cmbDataSets.SelectionChanged += OnDataSetSelectionChanged;
        }

        /// <summary>
        /// Same as the overload above for any index. A negative or out-of-range index clears the
        /// selection instead of throwing.
        /// </summary>
        private void SetLatestItemToDatasetControl(int selectedDataSetIndex)
        {
            cmbDataSets.SelectionChanged -= OnDataSetSelectionChanged;
            cmbDataSets.SelectedItem = DataSetCollection.ElementAtOrDefault(selectedDataSetIndex);
            SelectedDataSetItem = cmbDataSets.SelectedItem as DataSetValue;
            cmbDataSets.SelectionChanged += OnDataSetSelectionChanged;
        }

        /// <summary>
        /// A Tag of "true" starts monitoring and any other Tag value stops it. The Tag must be
        /// non-null, because ToString is called on it.
        /// </summary>
        private void OnStartMonitorClick(object sender, RoutedEventArgs e)
        {
            if (!(sender is Button)) return;

            var button = sender as Button;
            if (button.Tag.ToString() == "true") StartMonitoring();
            else StopMonitoring();
        }

        private void OnBtnDiagnostics_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is Button)) return;
            var button = sender as Button;
            // Convert.ToBoolean treats a missing (null) setting as false, so an absent
            // IsServiceRunning setting also shows the error and stops here.
            if (!Convert.ToBoolean(GlobalSetting.GetSetting("IsServiceRunning")))
            {
                VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, "res_ServiceIsNotRunning",
                 Convert.ToString("res_ApplicationTitle"), MessageIcon.ErrorIcon);
                return;
            }
            // Only the three advanced diagnostics widget sets act on the click. For any other
            // widget set the handler ends after the service check.
            if (Device.WidgetSetName == "TimestampAdvancedDiagnosticsWidget" || Device.WidgetSetName == "PositionAdvancedDiagnosticsWidget" ||
                        Device.WidgetSetName == "ElapsedTimeAdvancedDiagnosticsWidget")
            {
                if (!Convert.ToBoolean(GlobalSetting.GetSetting("IsServiceRunning")))
                {
                    VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, "res_ServiceIsNotRunning",
                       Convert.ToString("res_ApplicationTitle"), MessageIcon.ErrorIcon);
                    return;
                }
                // The hosted content must be an AdvancedDiagnosticsWidget, because polling is
                // started or stopped on it directly.
                AdvancedDiagnosticsWidget advancedDiagnosticsWidget = WidgetHolder.Content as AdvancedDiagnosticsWidget;
                // For example, clicking Start (Tag "true") starts polling, hides Start and shows
                // Stop with Tag "false". Clicking Stop reverses this and sets Start's Tag back to
                // "true", so the pair always toggles.
                if (button.Tag.ToString() == "true")
                {
                    advancedDiagnosticsWidget.StartPolling();
                    StartAdvancedDiagnostics.Visibility = Visibility.Collapsed;
                    StopAdvancedDiagnostics.Visibility = Visibility.Visible;
                    StopAdvancedDiagnostics.Tag = "false";
                    StartAdvanceDiagnosticEnableDisableControl();
                }
                else
                {
                    advancedDiagnosticsWidget.StopPolling();
                    StartAdvancedDiagnostics.Visibility = Visibility.Visible;
                    StopAdvancedDiagnostics.Visibility = Visibility.Collapsed;
                    StartAdvancedDiagnostics.Tag = "true";
                    StopAdvanceDiagnosticEnableDisableControl();
                }
            }
        }


        /// <summary>
        /// Locks the work area while diagnostics poll. Close and Save are disabled, the dataset
        /// selection flag is cleared and the combo goes to its first entry. Device.IsDataMonitoring
        /// is set before the events are published, so the monitoring event carries true.
        /// </summary>
        public void StartAdvanceDiagnosticEnableDisableControl()
        {
            CloseTagButton.IsEnabled = false;
            Device.IsDataSetSelected = Device.IsSaveDatasetButtonEnabled = SaveDataSetButton.IsEnabled = false;
            Device.IsDataMonitoring = true;
            CloseTagButton.IsEnabled = false;
            SetFirstItemToDatasetControl();
            ClearNotesAndDescription();
            _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnDeviceLoadedUpdateEvent", ObjectNode = true });
            _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnMonitoringStatusUpdateEvent", ObjectNode = Device.IsDataMonitoring });
        }

        /// <summary>
        /// Reverses the start state. Close and the dataset control are re-enabled, and the device
        /// widget info is cleared. Delete is enabled only when an entry with a non-empty
        /// ActualValue is selected. Save is re-enabled for every widget set except
        /// ValveControlWidget.
        /// </summary>
        public void StopAdvanceDiagnosticEnableDisableControl()
        {
            CloseTagButton.IsEnabled = true;
            Device.IsDataMonitoring = false;
            Device.UpdateWidgetInfo(string.Empty);
            DataSetControl.IsEnabled = true;
            DeleteDataSetButton.IsEnabled = ((SelectedDataSetItem != null) && !(string.IsNullOrEmpty(SelectedDataSetItem.ActualValue))) ? true : false;
            _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnDeviceLoadedUpdateEvent", ObjectNode = false });
            if (LoadedWidgetSetName != "ValveControlWidget")
            {
                SaveDataSetButton.IsEnabled = Device.IsSaveDatasetButtonEnabled = true;
                HandleControlEnableDisable();
            }
            // Published last, after IsDataMonitoring was set to false, so subscribers receive
            // false.
            _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnMonitoringStatusUpdateEvent", ObjectNode = Device.IsDataMonitoring });
        }


        /// <summary>
        /// Performs Auto-Stop after one complete Torque Data information is fetched
        /// </summary>
        private void OnAutoStopClick(object sender, RoutedEventArgs e)
        {
            // IsChecked.Value throws for a null (indeterminate) state, so the checkbox must be
            // two-state. The data source is updated before subscribers hear of the change.
            if (AutoStopCheckBox.IsChecked.Value)
            {
                Device.DataSource.UpdateAutoStopStatus(true);
            }
            else
            {
                Device.DataSource.UpdateAutoStopStatus(false);
            }
            _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnAutoStopAfterOneCompleteReadEvent", ObjectNode = AutoStopCheckBox.IsChecked.Value });
        }

        /// <summary>
        /// Read Button click handler
        /// </summary>
        private void OnReadClick(object sender, RoutedEventArgs e)
        {
            // Unlike the write handlers, this reads the controller from the current content rather
            // than the cached _WidgetController. It returns silently when there is no widget
            // control or no controller.
            var widgetControl = WidgetHolder.Content as DPI.Controls.WidgetControl;
            if (widgetControl == null || widgetControl.Controller == null)
                return;

            var widgetController = widgetControl.Controller;

            // The selected read/write combo value travels with the operation as the
            // ControlDefinition's Value.
            var info = new ControlDefinition { Name = "ReadAllOperation", Value = GetSelectedCmbItemValue() };

            widgetController.ExecuteOperation(info);
        }

        /// <summary>
        /// Write To Actuator button click handler
        /// </summary>
        private void OnWriteToActuatorClick(object sender, RoutedEventArgs e)
        {
            // Uses the controller cached by the last content change.
            var controller = _WidgetController;

            var info = new ControlDefinition { Name = "WriteAllToDeviceOperation", Value = GetSelectedCmbItemValue(), };

            controller.ExecuteOperation(info);
        }

        /// <summary>
        /// Write To Dataset button click handler
        /// </summary>
        private void OnWriteToDataSetClick(object sender, RoutedEventArgs e)
        {
            var info = new ControlDefinition { Name = "WriteAllToDataSetOperation", Value = GetSelectedCmbItemValue() };
            // The Save button mirrors the operation result: a successful write enables it and a
            // failed write disables it, on both the view and the device.
            SaveDataSetButton.IsEnabled = Device.IsSaveDatasetButtonEnabled = _WidgetController.ExecuteOperation(info);
        }

        /// <summary>
        /// Upload profile button click Handler
        /// </summary>
        private void OnUploadProfileClick(object sender, RoutedEventArgs e)
        {
            // For TEC2, Model500 and EHO, the click only opens the button's context menu, placed
            // relative to this view, and nothing is uploaded here.
            if (Device.Identity.DeviceModel.Equals("TEC2") || Device.Identity.DeviceModel.Equals("Model500") || Device.Identity.DeviceModel.Equals("EHO"))
            {
                UploadProfileButton.ContextMenu.PlacementTarget = this;
                UploadProfileButton.ContextMenu.IsOpen = true;
            }
            else
            {
                ClearNotesAndDescription();
                // Models outside these five run UploadProfileOperation. The five run
                // UploadLastProfileOperation, and its result alone decides whether the
                // set-reference button is enabled.
                if (!Device.Identity.DeviceModel.Equals("XTE3000") &&
                    !Device.Identity.DeviceModel.Equals("ICON3000") &&
                    !Device.Identity.DeviceModel.Equals("ICON2000") &&
                    !Device.Identity.DeviceModel.Equals("EFS") &&
                    !Device.Identity.DeviceModel.Equals("F01"))
                    _WidgetController.ExecuteOperation("UploadProfileOperation");
                else
                {
                    if (_WidgetController.ExecuteOperation("UploadLastProfileOperation"))
                        SetReferenceTorqueProfileButton.IsEnabled = true;
                    else
                        SetReferenceTorqueProfileButton.IsEnabled = false;
                }
                //Set the Data Set Combo box value to blank
                SetFirstItemToDatasetControl();
            }
        }

        /// <summary>
        /// Upload archived button click Handler
        /// </summary>
        private void OnUploadArchivedClick(object sender, RoutedEventArgs e)
        {
            // && binds tighter than ||, so the context menu opens for TEC2, Model500 and EHO with
            // any widget set, but for M2CP only with PSTFSTTorqueProfileWidget.
            if (Device.Identity.DeviceModel.Equals("TEC2") || Device.Identity.DeviceModel.Equals("Model500") || Device.Identity.DeviceModel.Equals("EHO")
                || Device.Identity.DeviceModel.Equals("M2CP") && Device.WidgetSetName.Equals("PSTFSTTorqueProfileWidget"))
            {
                UploadArchiveButton.ContextMenu.PlacementTarget = this;
                UploadArchiveButton.ContextMenu.IsOpen = true;
            }
            else
            {

                // PST and EFS curve widgets on the five listed models, over RS232, Bluetooth, HART
                // or Modbus, first set up the time-based graph. This path always returns early,
                // skipping the general upload and the final dataset reset below.
                if (Device.WidgetSetName.Equals("PSTCurveWidget") || Device.WidgetSetName.Equals("EFSCurveWidget"))
                {
                    if ((Device.Identity.DeviceModel.Equals("XTE3000") ||
                        Device.Identity.DeviceModel.Equals("ICON3000") ||
                        Device.Identity.DeviceModel.Equals("ICON2000") ||
                        Device.Identity.DeviceModel.Equals("EFS") ||
                        Device.Identity.DeviceModel.Equals("F01")) && (Device.Identity.ProtocolType.Equals(ProtocolType.RS232.ToString()) || Device.Identity.ConnectionType == "dpi.xters232.serial.bluetooth" ||
                        Device.Identity.ProtocolType.Equals("HART")
                        || Device.Identity.ProtocolType.Equals("Modbus")))
                    {
                        // The graph setup must succeed before any upload. On failure a message is
                        // shown and the curve combo is reset to index 0 with its handler still
                        // attached.
                        if (Device.WidgetSetName.Equals("PSTCurveWidget") ? SetGraphAsPerTime(true) : SetEFSCurveAsPerTime(true))
                        {
                            ClearNotesAndDescription();
                            // After a successful reference upload the curve combo shows the
                            // "Upload Curve" text, and its selection handler is detached so it
                            // does not run for this change.
                            if (_WidgetController.ExecuteOperation("UploadReferenceProfileOperation"))
                            {
                                SetReferenceTorqueProfileButton.IsEnabled = false;
                                //Set the Combo Box value as "Upload Curve"
                                cmbCurveList.SelectionChanged -= CmbCurveList_SelectionChanged;
                                cmbCurveList.SelectedItem = Device.ResourceProvider.GetString("res_UploadCurve");
                                cmbCurveList.SelectionChanged += CmbCurveList_SelectionChanged;
                            }
                            //Set the Data Set Combo box value to blank
                            SetFirstItemToDatasetControl();
                        }
                        else
                        {
                            VAMessageBox.Show(Device.ResourceProvider, "res_GraphLoadingFailureMessage",
                      "res_ApplicationTitle", MessageIcon.InformationIcon);
                            cmbCurveList.SelectedIndex = 0;
                        }
                        return;
                    }

                }
                ClearNotesAndDescription();
                // The general path for the five models is always a reference-profile upload. Other
                // models run UploadArchivedOperation instead.
                if (Device.Identity.DeviceModel.Equals("XTE3000") ||
                    Device.Identity.DeviceModel.Equals("ICON3000") ||
                    Device.Identity.DeviceModel.Equals("ICON2000") ||
                    Device.Identity.DeviceModel.Equals("EFS") ||
                    Device.Identity.DeviceModel.Equals("F01"))
                {
                    if (_WidgetController.ExecuteOperation("UploadReferenceProfileOperation"))
                    {
                        // For the RS232 torque-curve widget, both results disable the open and
                        // close reference buttons and set the curve combo. Only a successful
                        // upload also updates the border colours.
                        if (Device.WidgetSetName.Equals("XTERS232TorqueCurveWidget"))
                        {
                            UpdateBorderColourForTorqueCurve(true);
                            SetReferenceOpenTorqueCurveButton.IsEnabled = false;
                            SetReferenceCloseTorqueCurveButton.IsEnabled = false;
                            //Set the Combo Box value as "Upload Curve" without raising CmbCurveList_SelectionChanged
                            cmbCurveList.SelectionChanged -= CmbCurveList_SelectionChanged;
                            cmbCurveList.SelectedItem = Device.ResourceProvider.GetString("res_UploadCurve");
                            cmbCurveList.SelectionChanged += CmbCurveList_SelectionChanged;

                        }
                        else if ((Device.Identity.ProtocolType == "RS232" || Device.Identity.ConnectionType.Equals("dpi.xters232.serial.bluetooth")) &&
                            Device.WidgetSetName.Equals("TorqueProfileWidget"))
                        {
                            SetReferenceTorqueProfileButton.IsEnabled = false;
                        }
                    }
                    else
                    {
                        if (Device.WidgetSetName.Equals("XTERS232TorqueCurveWidget"))
                        {
                            SetReferenceOpenTorqueCurveButton.IsEnabled = false;
                            SetReferenceCloseTorqueCurveButton.IsEnabled = false;
                            //Set the Combo Box value as "Upload Curve" without raising CmbCurveList_SelectionChanged
                            cmbCurveList.SelectionChanged -= CmbCurveList_SelectionChanged;
                            cmbCurveList.SelectedItem = Device.ResourceProvider.GetString("res_UploadCurve");
                            cmbCurveList.SelectionChanged += CmbCurveList_SelectionChanged;
                        }
                        else if ((Device.Identity.ProtocolType == "RS232" || Device.Identity.ConnectionType.Equals("dpi.xters232.serial.bluetooth")) &&
                            Device.WidgetSetName.Equals("TorqueProfileWidget"))
                        {
                            SetReferenceTorqueProfileButton.IsEnabled = false;
                        }
                    }
                }
                else
                {
                    _WidgetController.ExecuteOperation("UploadArchivedOperation");
                }
                //Set the Data Set Combo box value to blank
                SetFirstItemToDatasetControl();
            }
        }

        #endregion
    }
}
