/*
 * Handles the device work area's dataset and configuration buttons, plus the self-calibration
 * precondition check behind the Start Diagnostics button. Most handlers test the device model,
 * protocol type, connection type or widget set name to choose which operation name to pass to a
 * widget controller's ExecuteOperation. They share view state: _WidgetController, the
 * _UpdateControlEvent channel, DataSetCollection, and the _HandleSelection and _IsLastSavedDataSet
 * flags, which OnSaveDataSetClick and OnDataSetSelectionChanged use to keep programmatic selection
 * changes from reloading data. For self-calibration, OnStartDiagnosticsClick calls
 * ValidateSelfCalibrationPreConditions, which runs a BackgroundWorker under a modal progress
 * window. The worker sets _IsSelfCalibrationConditionMet, the completion handler reports any unmet
 * reasons and closes the window, and then the click handler reads the flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Management.Automation;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DPI;
using DPI.Client;
using DPI.Common;
using DPI.Configuration;
using DPI.Controls;
using DPI.Data;
using DPI.Network;
using DPI.Popup;
using DPI.UI;
using DPI.XTERS232;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using PRINENOR.Controls.Events;
using PRINENOR.Controls.Help;
using PRINENOR.Controls.ReportGenerator;
using PRINENOR.Controls.WidgetControllers;
using VA.Database;
using VA.HART;
using Application = System.Windows.Application;
using MenuItem = System.Windows.Controls.MenuItem;
using MessageBox = System.Windows.MessageBox;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for DeviceWorkAreaView.xaml
    /// </summary>
    public partial class DeviceWorkAreaView : UserControl, IDisposable, INotifyPropertyChanged
    {
  
        /// <summary>
        /// Runs the archive operation. On success it asks whether to upload the archived data. Yes
        /// chains straight into OnUploadArchivedClick and then leaves the Archive button disabled.
        /// No keeps the button enabled.
        /// </summary>
        private void OnArchiveClick(object sender, RoutedEventArgs e)
        {
            if (_WidgetController.ExecuteOperation(WidgetController.ArchiveOperationText))
            {
                if (VAMessageBox.Show_YesNo(Device.ResourceProvider, WidgetResourceStrings.TorqueArchivedSuccessfully, WidgetResourceStrings.ApplicationTitle, MessageIcon.QuestionIcon) == MessageBoxResult.Yes)
                {
                    OnUploadArchivedClick(new object(), new RoutedEventArgs());
                    ArchiveButton.IsEnabled = false;
                }
                else
                {
                    ArchiveButton.IsEnabled = true;
                }
            }
            else
            {
                // On failure a Yes/No box is shown, but its result is discarded, so either answer
                // simply ends the handler.
                VAMessageBox.Show_YesNo(Device.ResourceProvider, WidgetResourceStrings.TorqueArchivedNotSuccessfully, WidgetResourceStrings.ApplicationTitle, MessageIcon.QuestionIcon);
            }
        }

        /// <summary>
        /// Starts the data logger upload only while Device.IsDataMonitoring is false; otherwise it
        /// shows the busy message and does nothing else. The operation is selected by the Name of a
        /// new ControlDefinition rather than by a predefined operation constant.
        /// </summary>
        private void OnUploadDataLoggerClick(object sender, RoutedEventArgs e)
        {
            if (this.Device.IsDataMonitoring == false)
            {
                _WidgetController.ExecuteOperation(new ControlDefinition { Name = "UploadDataLoggerOperation" });
            }
            else
            {
                VAMessageBox.Show(Device.ResourceProvider, WidgetResourceStrings.DCMlinkIsBusyProcessingPreviousRequest, WidgetResourceStrings.ApplicationTitle, MessageIcon.InformationIcon);
            }
        }

        /// <summary>
        /// Same guard as the data logger upload: the history log upload runs only when no data
        /// monitoring is in progress, and a busy notice is shown instead.
        /// </summary>
        private void OnUploadHistoryLogClick(object sender, RoutedEventArgs e)
        {
            if (this.Device.IsDataMonitoring == false)
            {
                _WidgetController.ExecuteOperation(new ControlDefinition { Name = "OnUploadHistoryLogOperation" });
            }
            else
            {
                VAMessageBox.Show(Device.ResourceProvider, WidgetResourceStrings.DCMlinkIsBusyProcessingPreviousRequest, WidgetResourceStrings.ApplicationTitle, MessageIcon.InformationIcon);
            }
        }

        private void OnHelpClick(object sender, RoutedEventArgs e)
        {
            // The help topic key is the widget set name with "Help" appended; for example, a
            // widget set named "X" opens topic "XHelp".
            HelpProvider.ShowHelp(Device.WidgetSetName + "Help");
        }

        /// <summary>
        /// Resets the dataset first and only then moves the dataset combo to its first item, so the
        /// selection refresh happens after the controller has reset its data. Delete is disabled at
        /// the end and stays disabled until a selection with a non-empty ActualValue re-enables it
        /// in OnDataSetSelectionChanged.
        /// </summary>
        private void OnResetDataClick(object sender, RoutedEventArgs e)
        {
            _WidgetController.ExecuteOperation(DeviceConfiguration.Definitions.Operations.ResetDatasetOperation);
            SetFirstItemToDatasetControl();
            DeleteDataSetButton.IsEnabled = false;
        }

        /// <summary>
        /// Picks one of four load-configuration operations. Every branch publishes
        /// OnLoadConfigrationEvent with ObjectNode true before running its operation, and publishes
        /// ObjectNode false only if the operation returns true. When the operation fails, the false
        /// notification is never sent. The branches are tested in order, so a device matching more
        /// than one condition uses the earliest one.
        /// </summary>
        private void OnLoadConfigClick(object sender, RoutedEventArgs e)
        {
            // The bluetooth connection-type test sits outside the model and RS232 group, so any
            // device on that connection type takes this branch whatever its model or protocol.
            if (((Device.Identity.DeviceModel.Equals(VACommonResourceStrings.XTERS) || Device.Identity.DeviceModel.Equals(VACommonResourceStrings.ICON3K)
                || Device.Identity.DeviceModel.Equals(VACommonResourceStrings.ICON2K) || Device.Identity.DeviceModel.Equals(VACommonResourceStrings.ICONEFS) || Device.Identity.DeviceModel.Equals(VACommonResourceStrings.ICONF01)) && Device.Identity.ProtocolType == VACommonResourceStrings.RS232) || Device.Identity.ConnectionType == "dpi.xters232.serial.bluetooth")
            {
                _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnLoadConfigrationEvent", ObjectNode = true });

                if (_WidgetController.ExecuteOperation(WidgetController.XTERS232LoadConfigurationOperationText))
                {
                    _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnLoadConfigrationEvent", ObjectNode = false });
                }
            }
            else if ((Device.Identity.DeviceModel.Equals(VACommonResourceStrings.XTERS) || Device.Identity.DeviceModel.Equals(VACommonResourceStrings.ICON3K)) &&
                (Device.Identity.ProtocolType.Equals(PRINENOR.Database.ProtocolType.HART.ToString()) ||
                Device.Identity.ProtocolType.Equals(PRINENOR.Database.ProtocolType.FF.ToString())))
            {
                _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnLoadConfigrationEvent", ObjectNode = true });

                if (_WidgetController.ExecuteOperation(WidgetController.XTE3KHARTLoadConfigurationOperationText))
                {
                    _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnLoadConfigrationEvent", ObjectNode = false });
                }
            }
            else if (((Device.Identity.DeviceModel.Equals(VACommonResourceStrings.EHO)) ||
                     (Device.Identity.DeviceModel.Equals(VACommonResourceStrings.M2CP))) && (Device.Identity.ProtocolType.Equals(VACommonResourceStrings.FF)))
            {
                _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnLoadConfigrationEvent", ObjectNode = true });

                if (_WidgetController.ExecuteOperation(WidgetController.FFLoadConfigurationOperationText))
                {
                    _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnLoadConfigrationEvent", ObjectNode = false });
                }
            }
            else
            {
                _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnLoadConfigrationEvent", ObjectNode = true });

                if (_WidgetController.ExecuteOperation(WidgetController.LoadConfigurationOperationText))
                {
                    _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnLoadConfigrationEvent", ObjectNode = false });
                }
            }
        }

        /// <summary>
        /// Before saving in the factory settings or detailed setups widget sets, a hot screen
        /// (checked with IsHotScreen(true)) needs the user's confirmation. Answering No, or closing
        /// the box so it returns None, cancels the save. Other widget sets save without asking.
        /// </summary>
        private void OnSaveDataSetClick(object sender, RoutedEventArgs e)
        {
            if (Device.WidgetSetName == VACommonResourceStrings.FactorySettingsWidgetSet 
                || Device.WidgetSetName == VACommonResourceStrings.DetailedSetupsWidgetSet)
           
            {
                if (Device.IsHotScreen(true))
                {
                    MessageBoxResult result= VAMessageBox.Show_YesNo(Device.ResourceProvider, WidgetResourceStrings.ConfigurationNotMatchInstrument, WidgetResourceStrings.Configuration, MessageIcon.QuestionIcon);
                    if (result == MessageBoxResult.No || result == MessageBoxResult.None)
                    {
                        return;
                    }
                    // Processes pending window messages so the closed dialog is cleared from the
                    // screen before the save operation starts.
                    System.Windows.Forms.Application.DoEvents();
                }
            }
            
            
            // _IsLastSavedDataSet stays true while the list is refreshed and the new item is
            // selected. The SelectionChanged handler checks this flag and skips
            // LoadDataSetOperation, so the dataset just written is not reloaded. It is reset to
            // false once the selection is done.
            if (_WidgetController.ExecuteOperation(WidgetController.SaveDataSetOperationText))
            {
                _IsLastSavedDataSet = true;
                // For these models on the PST or EFS curve widget sets over RS232, the bluetooth
                // connection, HART or Modbus, the refreshed list reports the new item's index.
                // Elsewhere the parameterless overloads pick the latest item themselves.
                if((this.Device.Identity.DeviceModel.Equals(VACommonResourceStrings.XTERS) ||
                    this.Device.Identity.DeviceModel.Equals(VACommonResourceStrings.ICON3K) ||
                    this.Device.Identity.DeviceModel.Equals(VACommonResourceStrings.ICON2K) ||
                    this.Device.Identity.DeviceModel.Equals(VACommonResourceStrings.ICONEFS) ||
                    this.Device.Identity.DeviceModel.Equals(VACommonResourceStrings.ICONF01))
                    && ((this.Device.WidgetSetName.Equals(VACommonResourceStrings.PSTCurveWidgetSet) ||
                    this.Device.WidgetSetName.Equals(VACommonResourceStrings.EFSCurveWidgetSet)) && 
                       ((this.Device.Identity.ProtocolType.Equals(PRINENOR.Database.ProtocolType.RS232.ToString())
                    || this.Device.Identity.ConnectionType.Equals("dpi.xters232.serial.bluetooth") ||
                    this.Device.Identity.ProtocolType.Equals("HART") ||
                    this.Device.Identity.ProtocolType.Equals(VACommonResourceStrings.Modbus)))))
                {
                    int newIndex;
                    UpdateDatasetItems(out newIndex);

                    // A non-positive index falls back to index 1. For example, newIndex 0 selects
                    // item 1, which on this path is the entry after the first list entry.
                    if (newIndex > 0)
                    {
                        SetLatestItemToDatasetControl(newIndex);
                    }
                    else
                    {
                        SetLatestItemToDatasetControl(1);
                    }
                }
                else
                {
                    UpdateDatasetItems();
                    SetLatestItemToDatasetControl();
                }
                _IsLastSavedDataSet = false;
                // The chained assignment clears Device.IsSaveDatasetButtonEnabled and the button
                // together, so the device flag and the UI stay in step until the next edit enables
                // saving again.
                SaveDataSetButton.IsEnabled = Device.IsSaveDatasetButtonEnabled = false;
                DeleteDataSetButton.IsEnabled = true;

                // Other widgets are notified that device parameters changed before the
                // confirmation box is shown, because that box is modal and blocks until it is
                // dismissed.
                _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnDeviceParamsUpdateEvent" });
                VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, Device.ResourceProvider.GetString(WidgetResourceStrings.DatasetSavedMessage), Device.ResourceProvider.GetString(WidgetResourceStrings.Configuration), MessageIcon.InformationIcon);
                
            }
        }

        private void OnCopyFromTagClick(object sender, RoutedEventArgs e)
        {
            // All of the work happens inside the CopyFromTagView constructor call. The instance is
            // not kept and is disposed as soon as that call returns.
            new CopyFromTagView(_UnityContainer, _EventAggregator, Device).Dispose();
        }

        /// <summary>
        /// Deletes the selected dataset after confirmation. A null selection, or one with an empty
        /// ActualValue (the New Tag entry has none that can be deleted), returns silently. No or
        /// None cancels.
        /// </summary>
        private void OnDeleteDataSetClick(object sender, RoutedEventArgs e)
        {
            DataSetValue value = GetSelectedDataSet();
            if (value == null || string.IsNullOrEmpty(value.ActualValue))
            {
                return;
            }
            MessageBoxResult result = VAMessageBox.Show_YesNo(Device.ResourceProvider, WidgetResourceStrings.DeleteDatasetConfirmMsg, WidgetResourceStrings.Configuration, MessageIcon.QuestionIcon);
            if (result == MessageBoxResult.No || result == MessageBoxResult.None)
            {
                return;
            }

            string tagKey = _Database.GetTagKey(Device.Identity.DeviceTag);
            DateTime dateValue;
            // The dataset ID is stored as timestamp text. If it parses with this exact format in
            // the current culture, it is rewritten with en-US month names. This mutates the
            // ActualValue of the selected item itself, and the rewritten value is also the one
            // later passed to DeleteSavedGraph. IDs that do not parse are used unchanged.
            if (DateTime.TryParseExact(value.ActualValue, "dd MMM yyyy HH:mm:ss.fff", CultureInfo.CurrentCulture, DateTimeStyles.None, out dateValue))
            {
                value.ActualValue = dateValue.ToString(@"dd MMM yyyy HH:mm:ss.fff", new CultureInfo("en-US"));
            }
            // Passes the dataset ID, the column name DatasetID, the tag key and eleven table names
            // split from the comma-separated literal. Adding a table to this delete means adding
            // its name to the literal with no spaces.
            _Database.DeleteReferencedTag(value.ActualValue, "DatasetID", tagKey, WidgetConstants.TagKey,
                                          "TagConfigurationParams,TagIOParams,TagStatusConfigParams,TagSMTrendParams,TagStatusMonitorParams,TagAlarmLogsParams,TagWarningLogsParams,TagProfile,TagDiagnosticsTrendParams,Notes,Description"
                                              .Split(',').ToList());

            DataSetCollection.Remove(value);
            OnPropertyChanged("DataSetCollection");

            // Selects the entry after the first when more than one remains. For example, remaining
            // entries [first, A, B] select A. With only one entry left, LastOrDefault selects that
            // entry, or null if the list is empty.
            if (DataSetCollection.Count > 1)
            {
                SelectedDataSetItem = DataSetCollection.Skip(1).FirstOrDefault();
            }
            else
            {
                SelectedDataSetItem = DataSetCollection.LastOrDefault();
            }

            // When a single entry remains, Delete is disabled and the current widget is relaunched
            // by its definition name. IsResetOperation is true only for the duration of
            // LaunchWidget and is cleared after it returns.
            if (_DataSetCollection.Count() == 1)
            {
                DeleteDataSetButton.IsEnabled = false;
                if (_WidgetController != null)
                {
                    IsResetOperation = true;
                    Application.Current.Properties[WidgetConstants.IsCancelClicked] = false; // To change operation mode to Monitor.

                    Device.LaunchWidget(_WidgetController.Definition.Name);
                    IsResetOperation = false;
                }
            }
            // Saved graphs exist only for these curve and profile widget sets, so only they remove
            // the graph stored under the deleted dataset ID.
            if (Device.WidgetSetName == VACommonResourceStrings.StatusMonitor || Device.WidgetSetName == VACommonResourceStrings.MaxTorqueProfileWidgetSet ||
                Device.WidgetSetName == VACommonResourceStrings.TorqueProfileWidgetSet || Device.WidgetSetName == VACommonResourceStrings.TorqueCurveWidgetSet ||
                Device.WidgetSetName == VACommonResourceStrings.XTERS232TorqueCurveWidgetSet || Device.WidgetSetName == VACommonResourceStrings.PSTCurveWidgetSet ||
                Device.WidgetSetName == VACommonResourceStrings.EFSCurveWidgetSet || Device.WidgetSetName == VACommonResourceStrings.PSTFSTTorqueProfileWidgetSet ||
                Device.WidgetSetName == VACommonResourceStrings.PressureProfileWidgetSet || Device.WidgetSetName == VACommonResourceStrings.SelfCalibrationPressureProfileWidgetSet)
                DeleteSavedGraph(value.ActualValue);

        }

        /// <summary>
        /// Reacts to a dataset combo change. For the five serial, HART or Modbus models it first
        /// resets curve-related controls. Then, if _HandleSelection is set, it either accepts the
        /// selection and loads it, or reverts it. A revert sets SelectedItem again, which re-enters
        /// this handler; the inner call sees _HandleSelection false, skips all handling and sets
        /// the flag back to true at the end.
        /// </summary>
        private void OnDataSetSelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            DataSetValue selected = (sender as ComboBox).SelectedItem as DataSetValue;
            // A null selection returns before the flags at the end are touched, including the
            // re-entrant call caused by reverting to null.
            if (selected == null)
            {
                return;
            }
            if ((this.Device.Identity.DeviceModel.Equals(VACommonResourceStrings.XTERS) || this.Device.Identity.DeviceModel.Equals(VACommonResourceStrings.ICON3K) || this.Device.Identity.DeviceModel.Equals(VACommonResourceStrings.ICON2K) || this.Device.Identity.DeviceModel.Equals(VACommonResourceStrings.ICONEFS) || this.Device.Identity.DeviceModel.Equals(VACommonResourceStrings.ICONF01))
                && (this.Device.Identity.ConnectionType.Equals("dpi.xters232.serial.rs232") || this.Device.Identity.ConnectionType.Equals("dpi.xters232.serial.bluetooth")
                    || this.Device.Identity.ProtocolType.Equals("HART") || this.Device.Identity.ProtocolType.Equals(VACommonResourceStrings.Modbus)))
            {
                if (Device.WidgetSetName == VACommonResourceStrings.XTERS232TorqueCurveWidgetSet)
                {
                    // The curve list handler is detached while the curve combo is set to the
                    // upload entry, so this programmatic change does not run
                    // CmbCurveList_SelectionChanged, and it is reattached right after.
                    cmbCurveList.SelectionChanged -= new SelectionChangedEventHandler(CmbCurveList_SelectionChanged);
                    cmbCurveList.SelectedItem = Device.ResourceProvider.GetString(VACommonResourceStrings.UploadCurveKey);
                    cmbCurveList.SelectionChanged += new SelectionChangedEventHandler(CmbCurveList_SelectionChanged);
                    this.SetReferenceOpenTorqueCurveButton.IsEnabled = false;
                    this.SetReferenceCloseTorqueCurveButton.IsEnabled = false;
                }
                else if (Device.WidgetSetName == VACommonResourceStrings.PSTCurveWidgetSet || Device.WidgetSetName == VACommonResourceStrings.EFSCurveWidgetSet)
                {
                    cmbCurveList.SelectionChanged -= new SelectionChangedEventHandler(CmbCurveList_SelectionChanged);
                    cmbCurveList.SelectedItem = Device.ResourceProvider.GetString(VACommonResourceStrings.UploadCurveKey);
                    cmbCurveList.SelectionChanged += new SelectionChangedEventHandler(CmbCurveList_SelectionChanged);
                    SetReferenceTorqueProfileButton.IsEnabled = false;
                    UpdateBindableCollectionName(Device.WidgetSetName);
                }
                else if (Device.WidgetSetName == VACommonResourceStrings.TorqueProfileWidgetSet)
                {
                    this.SetReferenceTorqueProfileButton.IsEnabled = false;
                }
            }
            if (_HandleSelection)
            {
                // CheckDataSetConditions decides whether leaving the current dataset is allowed.
                // Only an accepted selection becomes SelectedDataSetItem.
                if (CheckDataSetConditions(selected))
                {
                    SelectedDataSetItem = selected;
                    // Loading is skipped right after a save (_IsLastSavedDataSet) and for the New
                    // Tag entry, which has no stored data to load.
                    if (!_IsLastSavedDataSet && _SelectedDataSetItem.DisplayValue != VACommonResourceStrings.NewTag)
                    {
                        // IsOperationCompleted is false only while LoadDataSetOperation runs. Save
                        // is disabled afterwards because freshly loaded data has no unsaved edits.
                        Device.IsOperationCompleted = false;
                        _WidgetController.ExecuteOperation(WidgetController.LoadDataSetOperationText);
                        Device.IsOperationCompleted = true;
                        this.SaveDataSetButton.IsEnabled = Device.IsSaveDatasetButtonEnabled = false;
                    }
                }
                else
                {
                    // Reverts to the item that was just deselected, with _HandleSelection cleared
                    // first so the re-entrant SelectionChanged does not run CheckDataSetConditions
                    // again. With nothing to revert to, the selection is cleared instead.
                    if (e.RemovedItems.Count > 0)
                    {
                        _HandleSelection = false;
                        IsResetOperation = false;
                        (sender as ComboBox).SelectedItem = e.RemovedItems[0];
                    }
                    else
                    {
                        IsResetOperation = false;
                        (sender as ComboBox).SelectedItem = null;
                    }
                    return;
                }
                // Choosing New Tag clears the dataset-selected state and the notes and
                // description. Save is enabled immediately only in the detailed setups and factory
                // settings widget sets.
                if (_SelectedDataSetItem.DisplayValue == VACommonResourceStrings.NewTag)
                {
                    Device.IsDataSetSelected = false;
                    ClearNotesAndDescription();
                    if (Device.WidgetSetName == VACommonResourceStrings.DetailedSetupsWidgetSet || Device.WidgetSetName == VACommonResourceStrings.FactorySettingsWidgetSet)
                    {
                        EnableSaveDataSetButton();
                    }
                }
                // Delete is enabled only for a selection with a non-empty ActualValue, which is
                // the same condition OnDeleteDataSetClick requires.
                DeleteDataSetButton.IsEnabled = !(string.IsNullOrEmpty(selected?.ActualValue));
            }
            // Reached after normal handling and after a skipped re-entrant call, so a revert's
            // guard never outlives one SelectionChanged.
            _HandleSelection = true;
            _IsNewDataSet = false;
        }

        /// <summary>
        /// Renames numbered PST or EFS curve items in the controller's bindable collection to the
        /// "curve 1" key for that widget set. Items containing the part-1 key or the reference key
        /// are left alone. Any widget name other than the PST curve set is treated as EFS.
        /// </summary>
        private void UpdateBindableCollectionName(string widgetName)
        {

            int itemNo = 0;
            string exceptString = widgetName.Equals(VACommonResourceStrings.PSTCurveWidgetSet) ?
                VACommonResourceStrings.PSTCurve1PartKey : VACommonResourceStrings.EFSCurve1PartKey;
            string existingString = widgetName.Equals(VACommonResourceStrings.PSTCurveWidgetSet) ?
                VACommonResourceStrings.PSTCurveKey : VACommonResourceStrings.EFSCurveKey;
            string replaceString = widgetName.Equals(VACommonResourceStrings.PSTCurveWidgetSet) ?
                VACommonResourceStrings.PSTCurve1Key : VACommonResourceStrings.EFSCurve1Key;
            foreach (DataItem item in this._WidgetController.BindableItemCollection)
            {
                if (item.Name.Contains(existingString) && !item.Name.Contains(exceptString) && !item.Name.Contains(VACommonResourceStrings.ReferenceKey))
                {
                    // Splitting on runs of non-digits leaves the digit runs as pieces. For a name
                    // starting with a letter, piece 0 is empty and piece 1 is the first number.
                    // For example, "A2B5C" gives ["", "2", "5", ""], four pieces, so itemNo
                    // becomes 2. "A2B5" gives only three pieces and is skipped.
                    string[] numberList = Regex.Split(item.Definition.Name, @"\D+");
                    if (numberList.Count() > 3)
                    {
                        itemNo = Convert.ToInt32(numberList[1]);
                        // The text matched is the existing key immediately followed by itemNo. For
                        // example, with key K and itemNo 2, "K2" inside item.Name is replaced by
                        // the replacement key, and the result is stored as Definition.Name.
                        item.Definition.Name = item.Name.Replace(existingString + itemNo.ToString(), replaceString);
                    }
                }
            }            
        }

        /// <summary>
        /// Runs the export on the controller of the widget currently hosted in WidgetHolder, and
        /// returns if no widget or controller is present. The five models over RS232, the bluetooth
        /// connection or HART use the XTERS232 export. Any other FF device uses the FF extract
        /// operation. Everything else uses the generic export.
        /// </summary>
        private void OnExportConfigClick(object sender, RoutedEventArgs e)
        {
            WidgetControl widgetControl = WidgetHolder.Content as WidgetControl;
            if (widgetControl == null || widgetControl.Controller == null)
            {
                return;
            }
            if ((this.Device.Identity.DeviceModel.Equals(VACommonResourceStrings.XTERS) || this.Device.Identity.DeviceModel.Equals(VACommonResourceStrings.ICON3K)
                || this.Device.Identity.DeviceModel.Equals(VACommonResourceStrings.ICON2K) || this.Device.Identity.DeviceModel.Equals(VACommonResourceStrings.ICONEFS) || this.Device.Identity.DeviceModel.Equals(VACommonResourceStrings.ICONF01))
                && (this.Device.Identity.ProtocolType == PRINENOR.Database.ProtocolType.RS232.ToString()
                || this.Device.Identity.ConnectionType.Equals("dpi.xters232.serial.bluetooth") ||
                this.Device.Identity.ProtocolType == ProtocolType.HART.ToString()))
            {
                widgetControl.Controller.ExecuteOperation(DeviceConfiguration.Definitions.Operations.ExportXTERS232ConfigrationOperation);
            }
            else if (this.Device.Identity.ProtocolType == ProtocolType.FF.ToString())
            {
                widgetControl.Controller.ExecuteOperation("FFExtractDeviceInfoOperation");
            }
            else
            {
                widgetControl.Controller.ExecuteOperation(DeviceConfiguration.Definitions.Operations.ExportConfigrationOperation);
            }
        }

        private void OnDecommssionClick(object sender, RoutedEventArgs e)
        {
            DialogLaunch("DecommssionActuator");
        }

        /// <summary>
        /// Opens a named popup for the current device, and does nothing if the container or device
        /// is null. Device.WindowName holds the popup's widget name from before Launch until after
        /// the launcher is disposed, and is then reset to empty.
        /// </summary>
        public void DialogLaunch(string widgetName)
        {
            if (_UnityContainer != null && Device != null)
            {
                Device.WindowName = widgetName;
                Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, string.Format("{0} is launched.", widgetName));
                VAPopupLauncher popupLauncher = new VAPopupLauncher(_UnityContainer, Device);
                // The Closing handler is attached before Launch so it is already in place when the
                // popup closes. The launcher is disposed right after Launch returns.
                popupLauncher.Closing += popupLauncher_Closing;
                popupLauncher.Launch(widgetName);
                popupLauncher.Dispose();
                Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, string.Format("{0} is Closed.", widgetName));
                Device.WindowName = string.Empty;
            }
        }

        /// <summary>
        /// After a popup closes on TEC2, Model 500 or EHO devices, reads the PST start status (when
        /// the PST diagnose item was clicked) or else the FST start status. Active reloads the
        /// matching PST or FST menu. The clicked menu item's header shows the Abort text while the
        /// status is InProcess, and the Diagnose text otherwise.
        /// </summary>
        private void popupLauncher_Closing(object sender, System.EventArgs args)
        {
            if (Device.Identity.DeviceModel.Equals(VACommonResourceStrings.TEC2Key) || Device.Identity.DeviceModel.Equals(VACommonResourceStrings.Model500Key) || Device.Identity.DeviceModel.Equals(VACommonResourceStrings.EHO))
            {                
                StatusCode statusCode = new StatusCode();
                if (IsDiagnosePSTClicked)
                {                    
                    object value = null;
                    // Convert.ToInt32 turns a null value into 0, so a read that leaves value null
                    // is compared as 0 in the checks below.
                    Device.Read(ProcessVariables.PSTStartStatus, out value);

                    //Function called to refresh the data on the DeviceWorkAreaView after fresh download of the Switch Config values.
                    if (Convert.ToInt32(value) == (int)HART_StartStatus.Active)
                    {
                        LoadPSTMenu_Click(null, null);
                    }

                    if (Convert.ToInt32(value) != (int)HART_StartStatus.InProcess)
                    {
                        ((MenuItem)ClickedMenu).Header = Device.ResourceProvider.GetString(VACommonResourceStrings.DiagnosePSTKey);
                    }
                    else
                    {
                        ((MenuItem)ClickedMenu).Header = Device.ResourceProvider.GetString(VACommonResourceStrings.AbortPSTKey);
                    }
                }
                else
                {                    
                    object value = null;
                    Device.Read(ProcessVariables.FSTStartStatus, out value);

                    //Function called to refresh the data on the DeviceWorkAreaView after fresh download of the Switch Config values. 
                    if (Convert.ToInt32(value) == (int)HART_StartStatus.Active)
                    {
                        LoadFSTMenu_Click(null, null);
                    }

                    if (Convert.ToInt32(value) != (int)HART_StartStatus.InProcess)
                    {
                        ((MenuItem)ClickedMenu).Header = Device.ResourceProvider.GetString(VACommonResourceStrings.DiagnoseFSTKey);
                    }
                    else
                    {
                        ((MenuItem)ClickedMenu).Header = Device.ResourceProvider.GetString(VACommonResourceStrings.AbortFSTKey);
                    }
                }
            }           
        }

        /// <summary>
        /// For EHO devices in the self-calibration pressure profile widget set, it validates
        /// preconditions, which blocks in a modal progress window, and then reads
        /// _IsSelfCalibrationConditionMet set by the worker. For every other case it opens the
        /// Start Diagnostics context menu placed relative to this view. Any exception is logged and
        /// not rethrown.
        /// </summary>
        private void OnStartDiagnosticsClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Device.Identity.DeviceModel.Equals(VACommonResourceStrings.EHO) && Device.WidgetSetName == VACommonResourceStrings.SelfCalibrationPressureProfileWidgetSet)
                {
                    ValidateSelfCalibrationPreConditions();
                    if (_IsSelfCalibrationConditionMet)
                    {
                        SelfCalibrationStatus selfCalibrationStatus = new SelfCalibrationStatus(_UnityContainer, _EventAggregator, Device);
                        // When ParameterSetVersion is at or above VersionToRun, the handler
                        // returns without uploading. For example, "2.1" against "2.0" gives
                        // CompareTo 1. An empty version skips the check. A malformed version
                        // string makes the Version constructor throw, and the catch below logs it.
                        if (!string.IsNullOrEmpty(Device.Identity.ParameterSetVersion) && new Version(Device.Identity.ParameterSetVersion).
                            CompareTo(new Version(VACommonResourceStrings.VersionToRun)) >= 0)
                        {
                            return;
                        }
                        // The upload runs only when the self-calibration status text equals the
                        // localized TestPassed string. The comparison is ordinal, on the resource
                        // text.
                        if (selfCalibrationStatus.SelfCalibrationExeStatus.Equals(Device.ResourceProvider.GetString(WidgetResourceStrings.TestPassed)))
                        {
                            ClearNotesAndDescription();
                            this._WidgetController.ExecuteOperation("UploadProfileOperation");
                            SetFirstItemToDatasetControl();
                        }
                        else
                        {
                            VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, Device.ResourceProvider.GetString(WidgetResourceStrings.SelfCalibrationPressureLoadingNotSuccessfully), WidgetResourceStrings.ApplicationTitle, MessageIcon.InformationIcon);
                        }
                    }
                }
                else
                {
                    StartDiagnosticsButton.ContextMenu.PlacementTarget = this;
                    StartDiagnosticsButton.ContextMenu.IsOpen = true;
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred after clicking on Start Diagnostics Button.", ex);
            }
        }
        /// <summary>
        /// This method validates PreConditions to execute Self Calibration operation.
        /// </summary>
        public void ValidateSelfCalibrationPreConditions()
        {
            // A new worker is created on every call and replaces the previous _WorkerThread.
            // RunWorkerAsync is called before ShowDialog, and
            // ValidateSelfCalibration_OnWorkCompleted closes the progress window. The worker's
            // completion is delivered to the UI thread while the modal dialog runs its message
            // loop, so the window closes once validation finishes.
            _WorkerThread = new BackgroundWorker();
            _WorkerThread.WorkerSupportsCancellation = true;
            _WorkerThread.DoWork += new DoWorkEventHandler(ValidateSelfCalibration_DoWork);
            _WorkerThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(ValidateSelfCalibration_OnWorkCompleted);
            _ProgressWindow = new VAProgressWindow(_UnityContainer);
            _ProgressWindow.Information = Device.ResourceProvider.GetString(WidgetResourceStrings.ValidateConditionsToExecuteSelfCalibration);
            _ProgressWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            _ProgressWindow.AttachWorker(_WorkerThread);
            _WorkerThread.RunWorkerAsync();
            _ProgressWindow.ShowDialog();
        }
        /// <summary>
        /// This execution method validates PreConditions to execute Self Calibration operation.
        /// </summary>
        private void ValidateSelfCalibration_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a background thread. Setup mode ON fails validation with an empty result,
            // because its message box is shown here. Active alarms fail validation with their
            // names as the result. If Device is null, or an exception is caught, neither the flag
            // nor e.Result is set, so _IsSelfCalibrationConditionMet keeps its value from the
            // previous run.
            try
            {
                if (Device != null)
                {
                    if (!IsLocallySetupModeON())
                    {
                        if (CheckDeviceActiveAlarms())
                        {
                            _IsSelfCalibrationConditionMet = false;
                            e.Result = GetNamesOfActiveAlarms();
                        }
                        else
                        {
                            _IsSelfCalibrationConditionMet = true;
                            e.Result = string.Empty;
                        }
                    }
                    else
                    {
                        _IsSelfCalibrationConditionMet = false;
                        e.Result = string.Empty;
                        VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, Device.ResourceProvider.GetString(WidgetResourceStrings.SelfCalibrationFailSetupModeOn), WidgetResourceStrings.ApplicationTitle, MessageIcon.InformationIcon);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception occurred While validating Pre-Condition to execute Self Calibration.", ex);
            }
        }

        /// <summary>
        /// This method shows the unmet preconditions, if any, and closes the ProgressWindow.
        /// </summary>
        private void ValidateSelfCalibration_OnWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Convert.ToString turns a null result into an empty string, so no message is shown
            // when the worker left e.Result unset. The progress window is closed and released in
            // every case.
            string result = Convert.ToString(e.Result);
            if (!string.IsNullOrEmpty(result))
            {
                VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider,
                    string.Format(Device.ResourceProvider.GetString(WidgetResourceStrings.SelfCalibrationPreConditionNotMetReason),
                    result), WidgetResourceStrings.ApplicationTitle, MessageIcon.InformationIcon);
            }
            if (_ProgressWindow != null)
            {
                _ProgressWindow.CloseWindow();
                _ProgressWindow.Dispose();
                _ProgressWindow = null;
            }
        }

        /// <summary>
        /// Defaults to true. A null Device, a bad read status or a null value all count as setup
        /// mode ON, and that blocks self-calibration.
        /// </summary>
        private bool IsLocallySetupModeON()
        {
            bool isLocallySetupModeON = true;

            StatusCode statusCode = StatusCode.Bad;
            object localSetupModeValue = null;

            if (Device != null)
            {
                statusCode = Device.Read(HART_ProcessVariables.VA_LocallySetupMode, out localSetupModeValue);
            }

            if (StatusCode.IsGood(statusCode) && localSetupModeValue != null)
            {
                isLocallySetupModeON = Convert.ToBoolean(localSetupModeValue);
            }

            return isLocallySetupModeON;
        }

        /// <summary>
        /// Builds a numbered list of the labels of active alarms. For example, results [A active, B
        /// inactive, C active] give the line-break string, then "1. " with A's label and a line
        /// break, then "2. " with C's label and a line break. An active result whose name is not in
        /// the item collection still takes a number, but with an empty label.
        /// </summary>
        private string GetNamesOfActiveAlarms()
        {
            string activeAlarms = WorkAreaResourceStrings.CarriageReturnPlusNewline;
            string alarmName = string.Empty;
            IDeviceDataSubscription subscribeAlarms = null;
            DPI.Data.ItemCollection itemCollection = null;
            WidgetControl widgetControl = null;
            int subcriptionType = 0;
            try
            {
                // This runs on the worker thread, and WPF elements belong to the UI thread, so
                // WidgetHolder.Content is read through Dispatcher.Invoke whenever CheckAccess
                // reports another thread.
                if (!this.Dispatcher.CheckAccess())
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        widgetControl = WidgetHolder.Content as WidgetControl;
                    });
                }
                else
                {
                    widgetControl = WidgetHolder.Content as WidgetControl;
                }

                if (Device != null && widgetControl != null)
                {
                    if (Device.Identity.DeviceModel.Equals(VACommonResourceStrings.EHO) && Device.WidgetSetName == VACommonResourceStrings.SelfCalibrationPressureProfileWidgetSet)
                    {
                        // Parameter sets at or above VersionToRun use the short self-calibration
                        // subscription; older ones use the active alarms subscription. There is no
                        // empty-string check here, so a missing version throws. The catch logs the
                        // error and the method returns only the initial line-break string.
                        if (new Version(Device.Identity.ParameterSetVersion).
                            CompareTo(new Version(VACommonResourceStrings.VersionToRun)) >= 0)
                        {
                            subcriptionType = (int)WidgetSubscriptions.SelfCalibrationShortSubscription;
                        }
                        else
                        {
                            subcriptionType = (int)WidgetSubscriptions.ActiveAlarmsWSSubscription;
                        }
                        (widgetControl.Controller as VATorqueProfileWidgetController).Subscribe(subcriptionType);
                        // Waits five seconds on the worker thread after subscribing, so the
                        // subscription has time to fill ResultCollection before it is read. The UI
                        // stays responsive because this is not the dispatcher thread.
                        Thread.Sleep(5000);
                        subscribeAlarms = Device.Controller.WidgetSubscriptions[subcriptionType];
                        itemCollection = Device.Controller.WidgetSubscriptions[subcriptionType].GetItems();
                    }
                    if (subscribeAlarms != null && subscribeAlarms.ResultCollection != null &&
                        subscribeAlarms.ResultCollection.Count > 0 && itemCollection != null && itemCollection.Count() > 0)

                    {
                        int i = 1;
                        for (int index = 0; index < subscribeAlarms.ResultCollection.Count; index++)
                        {
                            alarmName = string.Empty;
                            var result = subscribeAlarms.ResultCollection[index];
                            if (Convert.ToString(result.Value).Equals(ProcessVariableResourceStrings.Active))
                            {
                                if (itemCollection.Contains(result.Name))
                                {
                                    alarmName = Device.ResourceProvider.GetString(itemCollection[result.Name].Label);
                                }
                                activeAlarms = activeAlarms + i.ToString() + ". " + alarmName + WorkAreaResourceStrings.CarriageReturnPlusNewline;
                                i++;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.ErrorException(WorkAreaResourceStrings.ExceptionWhileFetchingActiveAlarms, e);
            }
            finally
            {
                // The finally block always unsubscribes the active alarms subscription ID for EHO
                // self-calibration, whichever ID was subscribed above.
                if (Device.Identity.DeviceModel.Equals(VACommonResourceStrings.EHO) && Device.WidgetSetName == VACommonResourceStrings.SelfCalibrationPressureProfileWidgetSet)
                {
                    (widgetControl.Controller as VATorqueProfileWidgetController).UnSubscribe((int)WidgetSubscriptions.ActiveAlarmsWSSubscription);
                }
            }
            // TrimEnd removes only trailing commas; the line-break separators built above stay in
            // the text.
            return activeAlarms.TrimEnd(',');
        }

        /// <summary>
        /// Opens this button's context menu anchored to the work area view. Any exception is logged
        /// and not rethrown.
        /// </summary>
        private void StartDiagnosticsXTERS232ButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                StartDiagnosticsXTERS232Button.ContextMenu.PlacementTarget = this;
                StartDiagnosticsXTERS232Button.ContextMenu.IsOpen = true;
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred after clicking on Start Diagnostics Button.", ex);
            }
        }
    }
}
