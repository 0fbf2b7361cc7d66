/*
 * Runs the monitoring side of the device work area. It starts and stops polling of the device data
 * source and keeps the start/stop buttons, dataset controls and save/close buttons in step.
 * StartMonitorButton.Tag holds the state: "true" means idle and "false" means monitoring, and
 * StartMonitoring, StopMonitoring and AutoStopAfterOneCompleteRead all check or flip it together
 * with Device.IsDataMonitoring. Start and stop publish update events through _UpdateControlEvent
 * so other widgets follow the state. The file also reloads and reorders the dataset list, asks
 * about unsaved or reset datasets before a change, and sets which write buttons are enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

using DPI;
using DPI.Common;
using DPI.Controls;
using DPI.Core;
using DPI.UI;

using PRINENOR.Controls.Events;
using PRINENOR.Controls.UserControls;
using VA.Database;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    ///  Interaction logic for  DeviceWorkAreaView
    /// </summary>
    public partial class DeviceWorkAreaView : UserControl, IDisposable, INotifyPropertyChanged
    {
        #region Methods
        /// <summary>
        /// Start Monitoring the Values
        /// </summary>
        private void StartMonitoring()
        {
            StatusCode code = new StatusCode();

            // The service flag is stored as a setting and converted to bool, so monitoring needs
            // the background service to have reported itself as running; otherwise an error box is
            // shown and nothing changes.
            if (!Convert.ToBoolean(GlobalSetting.GetSetting(CommonConstants.IsServiceRunning)))
            {
                VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, CommonConstants.IsServiceNotRunning, CommonConstants.AppTitle, MessageIcon.ErrorIcon, true);
                return;
            }

            // Only the idle state ("true") starts polling, so a second call while monitoring does
            // nothing.
            if (StartMonitorButton.Tag.ToString() == "true")
            {
                StartMonitorButton.Visibility = Visibility.Hidden;
                StopMonitorButton.Visibility = Visibility.Visible;
                // Saving and dataset selection are locked for the whole monitoring session; they
                // are unlocked again by StopMonitoring, AutoStopAfterOneCompleteRead or the
                // failure branch below.
                Device.IsSaveDatasetButtonEnabled = SaveDataSetButton.IsEnabled = Device.IsDataSetSelected = false;
                Device.IsDataMonitoring = true;
                // Flip the state flag before polling starts, so the progress-dialog check at the
                // end of this method can tell whether start succeeded.
                StartMonitorButton.Tag = "false";
                CloseTagButton.IsEnabled = false;

                SetFirstItemToDatasetControl();
                
                ClearNotesAndDescription();

                // Registers the loaded widget set with the device before StartPolling uses the
                // same name; the failure branch undoes this with an empty name.
                Device.UpdateWidgetInfo(Device.WidgetSetName);

                if (Device.DataSource.StartPolling(Device.WidgetSetName))
                {
                    // Old points are cleared and the graph is told it is on its first load, so the
                    // new session's curve does not join the previous one.
                    VAGraphControl graph = Device.Controller.GetControl(CommonConstants.GraphLayout) as VAGraphControl;
                    if (graph != null)
                    {
                        graph.ClearAllDataPoints();
                        graph._FirstTimeScreenLoaded = true;
                    }

                    EnableDisableChartAndZoomControls(false);

                    // For these models the positioner-mode button caption is refreshed from the
                    // device, but only on the valve control widget set and only when the protocol
                    // is not RTU over TCP.
                    if(Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("ICON2000")
                        || Device.Identity.DeviceModel.Equals("EFS") || Device.Identity.DeviceModel.Equals("F01")) // PRQA S 3358 // operator ok.
                    {
                        if (LoadedWidgetSetName == "ValveControlWidget")
                        {
                            if (!Device.Identity.ProtocolType.Equals(ProtocolType.Serial_RTUOverTCP.ToString()))
                            {
                                object data = null;
                                VAWriteButtonControl vAPostionMode = _WidgetController.GetControl("VA_EnablePositionerMode") as VAWriteButtonControl;

                                if (vAPostionMode != null) // PRQA S 3358 // operator ok.
                                {
                                    // A read counts only when its status code is 0 and it returns
                                    // a value; on any other result the caption is left as it was.
                                    if (Device.Read(CommonConstants.VA_EnablePositionerMode, out data).Code.Equals(0u) && data != null)
                                    {
                                        // The value is cast straight to bool: true shows the
                                        // ClickToOFF caption, false shows ClickToON.
                                        if ((bool)data)
                                            vAPostionMode.btnWrite.Content = Device.ResourceProvider.GetString(CommonConstants.ClickToOFF);
                                        else
                                            vAPostionMode.btnWrite.Content = Device.ResourceProvider.GetString(CommonConstants.ClickToON);
                                    }
                                }
                            }
                        }
                    }

                    // RTS devices over RTU over TCP use a separate positioner on/off parameter
                    // read as a number instead of a bool.
                    if (Device.Identity.DeviceModel.Equals("RTS"))
                    {
                        if (Device.Identity.ProtocolType.Equals(ProtocolType.Serial_RTUOverTCP.ToString()))
                        {
                            if (LoadedWidgetSetName == "ValveControlWidget")
                            {
                                VAWriteButtonControl vaEnablePosition = _WidgetController.GetControl("VA_PositionerOnOff") as VAWriteButtonControl;
                                if (vaEnablePosition != null) // PRQA S 3358 // operator ok.
                                {
                                    object data;
                                    if (Device.Read(CommonConstants.VA_PositionerOnOff, out data).Code.Equals(0u) && data != null)
                                    {
                                        // The numeric mapping goes the other way from the bool
                                        // case above: 0 shows ClickToOFF and any other value, for
                                        // example 1, shows ClickToON.
                                        if (Convert.ToUInt16(data) == 0)
                                            vaEnablePosition.btnWrite.Content = Device.ResourceProvider.GetString(CommonConstants.ClickToOFF);
                                        else
                                            vaEnablePosition.btnWrite.Content = Device.ResourceProvider.GetString(CommonConstants.ClickToON);
                                    }
                                }
                            }
                        }
                    }

                    // Interlock status maps to captions: 1, 2 and 3 each set both the open and
                    // close buttons.
                    if(Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000")) // PRQA S 3358 // operator ok.
                    {
                        // This refresh only runs on the valve control widget set over RTU over
                        // TCP; any status other than 1, 2 or 3, or a failed read, leaves both
                        // captions unchanged.
                        if (LoadedWidgetSetName == "ValveControlWidget")
                        {
                            if (Device.Identity.ProtocolType.Equals(ProtocolType.Serial_RTUOverTCP.ToString()))
                            {
                                object data = null;
                                VAWriteButtonControl vAInterlockOpenCommand = _WidgetController.GetControl(CommonConstants.VA_InterlockOpenCommand) as VAWriteButtonControl;
                                VAWriteButtonControl vAInterlockCloseCommand = _WidgetController.GetControl(CommonConstants.VA_InterlockCloseCommand) as VAWriteButtonControl;
                                if (vAInterlockOpenCommand != null) // PRQA S 3358 // operator ok.
                                {
                                    if (Device.Read(CommonConstants.VA_InterlockStatus, out data).Code.Equals(0u) && data != null)
                                    {
                                        // Example: status 2 gives Close OFF and Open ON; status 3
                                        // gives OFF on both buttons.
                                        if (Convert.ToInt16(data) == 1)
                                        {
                                            vAInterlockOpenCommand.btnWrite.Content = Device.ResourceProvider.GetString(CommonConstants.OpenOFF);
                                            vAInterlockCloseCommand.btnWrite.Content = Device.ResourceProvider.GetString(CommonConstants.CloseON);
                                        }
                                        else if (Convert.ToInt16(data) == 2)
                                        {
                                            vAInterlockCloseCommand.btnWrite.Content = Device.ResourceProvider.GetString(CommonConstants.CloseOFF); // PRQA S 3493,4130
                                            vAInterlockOpenCommand.btnWrite.Content = Device.ResourceProvider.GetString(CommonConstants.OpenON);
                                        }
                                        else if (Convert.ToInt16(data) == 3)
                                        {
                                            vAInterlockCloseCommand.btnWrite.Content = Device.ResourceProvider.GetString(CommonConstants.CloseOFF); // PRQA S 3493,4130
                                            vAInterlockOpenCommand.btnWrite.Content = Device.ResourceProvider.GetString(CommonConstants.OpenOFF); // PRQA S 3493,4130
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Dataset switching and deletion stay locked while polling runs.
                    DataSetControl.IsEnabled = false;
                    DeleteDataSetButton.IsEnabled = false;
                    // Both events carry live state: one says a device is loaded and active (true),
                    // the other carries the monitoring flag, which is true here.
                    _UpdateControlEvent.Publish(new WidgetInfo { EventName = CommonConstants.OnDeviceLoadedUpdateEvent, ObjectNode = true });
                    _UpdateControlEvent.Publish(new WidgetInfo { EventName = CommonConstants.OnMonitoringStatusUpdateEvent, ObjectNode = Device.IsDataMonitoring });
                }
                else
                {
                    // StartPolling failed, so every change made above is undone: the widget
                    // registration is cleared, the buttons and Tag go back to idle, and dataset
                    // and close controls are enabled again.
                    Device.UpdateWidgetInfo(string.Empty);
                    StartMonitorButton.Visibility = Visibility.Visible;
                    StopMonitorButton.Visibility = Visibility.Hidden;
                    Device.IsDataMonitoring = false;
                    StartMonitorButton.Tag = "true";
                    
                  
                      DataSetControl.IsEnabled = true;
                    
                    CloseTagButton.IsEnabled = true;
                    // Delete is only allowed when a dataset is selected and it has a non-empty
                    // ActualValue.
                    DeleteDataSetButton.IsEnabled = SelectedDataSetItem != null && !string.IsNullOrEmpty(SelectedDataSetItem.ActualValue) ? true : false;
                    
                    // Save and close are enabled again only if a one-time read had already
                    // finished.
                    HandleControlEnableDisable();
                }

                // The one-time-read flag is reset on both the success and the failure path, so the
                // next full read must set it again.
                Device.IsOneTimeReadCompleted = false;
                Device.DataSource.UpdateOneTimeReadStatus(false);
                // The progress dialog is shown only on the first successful start after load.
                // ShowDialog blocks until ProgressbarStopAfterOneCompleteRead closes it.
                if(!Device.IsOneTimeReadCompleted && _IsFirstTimeLoaded && StartMonitorButton.Tag.ToString() == "false")
                {
                    // Cleared before the dialog opens, so later starts in the same view do not
                    // show the progress window again.
                    _IsFirstTimeLoaded = false;
                    _ProgressWindow = new VAProgressWindow(Device.UnityContainer);
                    _ProgressWindow.Information = AppLocalizationConverter.AppResourceProvider.GetString("res_MonitoringStarted");
                    _ProgressWindow.ShowDialog();
                }
            }            
        }

        /// <summary>
        /// Empties the notes view's note and description boxes and disables its save button.
        /// Nothing happens if there is no widget controller or no NotesView control.
        /// </summary>
        private void ClearNotesAndDescription()
        {
            if (_WidgetController != null)
            {
                IControl control = _WidgetController.GetControl(CommonConstants.NotesView);
                if (control != null)
                {
                    NotesView notes = control as NotesView;
                    if (notes != null)
                    {
                        // The change handlers are detached while the text is cleared, so clearing
                        // does not run the view's change handlers, and they are attached again
                        // afterwards.
                        notes.txtDatasetDescription.TextChanged -= notes.OnDescriptionTextChanged;
                        notes.txtNote.TextChanged -= notes.OnNoteTextchanged;
                        notes.txtNote.Text = string.Empty;
                        notes.txtDatasetDescription.Text = string.Empty;
                        notes.txtDatasetDescription.TextChanged += notes.OnDescriptionTextChanged;
                        notes.txtNote.TextChanged += notes.OnNoteTextchanged;
                        notes.btnSaveChanges.IsEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Stop Monitoring the values
        /// </summary>
        private void StopMonitoring()
        {
            try
            {
                // Only acts while monitoring (Tag "false"), so calling it when idle does nothing.
                if (StartMonitorButton.Tag.ToString() == "false")
                {
                    // PRQA S 3358,3359,3385 L1
                    EnableDisableChartAndZoomControls(true);

                    StartMonitorButton.Visibility = Visibility.Visible;
                    StopMonitorButton.Visibility = Visibility.Hidden;
                    Device.IsDataMonitoring = false;
                    StartMonitorButton.Tag = "true";

                    // The state flags and Tag are set to idle before polling is stopped; if
                    // StopPolling throws, the exception is only logged and the UI stays in the
                    // idle state.
                    Device.DataSource.StopPolling();
                    Device.UpdateWidgetInfo(string.Empty);
                    DataSetControl.IsEnabled = true; 

                    DeleteDataSetButton.IsEnabled = SelectedDataSetItem != null && !string.IsNullOrEmpty(SelectedDataSetItem.ActualValue) ? true : false;
                    CloseTagButton.IsEnabled = true;
                    
                    _UpdateControlEvent.Publish(new WidgetInfo { EventName = CommonConstants.OnDeviceLoadedUpdateEvent, ObjectNode = false });

                    if (LoadedWidgetSetName != "ValveControlWidget")
                    {
                        // Outside the valve control widget set, save is enabled only when a
                        // complete one-time read happened during the session, for example not when
                        // polling stopped before the first full pass.
                        SaveDataSetButton.IsEnabled = Device.IsSaveDatasetButtonEnabled = Device.IsOneTimeReadCompleted;
                        HandleControlEnableDisable();
                    }

                    _UpdateControlEvent.Publish(new WidgetInfo { EventName = CommonConstants.OnMonitoringStatusUpdateEvent, ObjectNode = Device.IsDataMonitoring });
                }
            }
            catch(Exception ex) // PRQA S 3468 // not a risk.
            {
                // Logs under the name "assembly.class.method" together with the current thread id.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised: DeviceWorkArea : StopMonitoring()", ex);
            }
        }

        /// <summary>
        /// Enables the save and close buttons once a one-time read has completed, and otherwise
        /// does nothing. It can be called from any thread.
        /// </summary>
        private void HandleControlEnableDisable()
        {
            if (Device.IsOneTimeReadCompleted)
            {
                // When called off the UI thread, the same updates are sent to the application
                // dispatcher with a synchronous Invoke, because WPF controls may only be changed
                // on their owning thread.
                if (this.Dispatcher.CheckAccess())
                {
                    SaveDataSetButton.IsEnabled = Device.IsSaveDatasetButtonEnabled = true;
                    CloseTagButton.IsEnabled = true;
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(() => 
                    {
                        SaveDataSetButton.IsEnabled = Device.IsSaveDatasetButtonEnabled = true;
                        CloseTagButton.IsEnabled = true;
                    });
                }
            }
        }

        /// <summary>
        /// UnSubscribe the Values
        /// </summary>
        private void UnSubscribeValues()
        {
            // Marks monitoring as off and detaches the widget controller from live values. The
            // work runs on the UI thread, either directly or through a synchronous dispatcher
            // Invoke.
            if (this.Dispatcher.CheckAccess())
            {
                if (Device != null) // PRQA S 3358 // operator ok.
                {
                    Device.IsDataMonitoring = false;
                    // Subscribing is switched off first, then existing subscriptions are removed
                    // and pending requests cancelled, so nothing subscribes again while the
                    // teardown runs.
                    _WidgetController.IsSubscribable = false;
                    _WidgetController.UnSubscribe();
                    _WidgetController.CancelRequests();
                }
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() => 
                {
                    if (Device != null) // PRQA S 3358 // operator ok.
                    {
                        Device.IsDataMonitoring = false;
                        _WidgetController.IsSubscribable = false;
                        _WidgetController.UnSubscribe();
                        _WidgetController.CancelRequests();
                    }
                });
            }
        }

        /// <summary>
        /// Gets the selected item of combo box.
        /// </summary>
        private string GetSelectedCmbItemValue()
        {
            // Returns the Tag of the selected ComboBoxItem as text. It returns an empty string
            // when nothing is selected, the item is not a ComboBoxItem, or its Tag is null.
            if (cmbRWValues.SelectedItem == null) // PRQA S 3356,3358 // DIP framework present. 
                return string.Empty;
            ComboBoxItem selectedItem = cmbRWValues.SelectedItem as ComboBoxItem; // PRQA S 3356 // DIP framework present. 
            if (selectedItem == null || selectedItem.Tag == null) return string.Empty; // PRQA S 3358 // operator ok.

            return selectedItem.Tag.ToString();
        }

        /// <summary>
        /// Update the UI controls which are updatable.
        /// </summary>
        private void UpdateUIControls()
        {
            // Publishes a UI refresh event that names the framework configuration file;
            // PublishType.Multiple is passed as the publish owner.
            WidgetInfo info = new WidgetInfo();
            info.EventName = "OnUpdateUIEvent";
            info.WidgetName = "OnUpdateUIEvent";
            info.ObjectInfo = @"Repositories\FrameworkConfiguration.xml";
            info.PublishOwner = PublishType.Multiple;
            _UpdateControlEvent.Publish(info);
        }

        /// <summary>
        /// Update te Dataset Items
        /// </summary>
        private void UpdateDatasetItems()
        {
            // Reloads the datasets for this widget set, device tag and model, then reorders the
            // live collection so index 0 stays where it is and the rest run from newest to oldest.
            DataSetCollection = _Database.GetDatasetCollection(LoadedWidgetSetName, Device.Identity.DeviceTag, true, Device.Identity.DeviceModel);
            if (DataSetCollection != null) // PRQA S 3358 // operator ok.
            {
                List<DataSetValue> dbDatasets = DataSetCollection.ToList();

                if (dbDatasets.Count > 1) // PRQA S 3358 // operator ok.
                {
                    // The entry at index 0 is taken out of the working copy only, so it never
                    // moves in the live collection.
                    dbDatasets.RemoveAt(0);
                    // Entries are sorted oldest to newest by ActualValue as a "dd MMM yyyy
                    // HH:mm:ss.fff" timestamp in the current culture; an entry that fails to parse
                    // counts as DateTime.MinValue and so sorts first.
                    dbDatasets = dbDatasets.OrderBy(s => DateTime.TryParseExact(s.ActualValue, "dd MMM yyyy HH:mm:ss.fff", System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out DateTime rdt) ? rdt : DateTime.MinValue).ToList(); // PRQA S 3async,3385 // Based on the source responses time only sorting is done.

                    // The newest entry is moved to index 1, the next newest to 2, and so on.
                    // Example: [X, A 10:00, B 12:00, C 11:00] gives the sorted copy [A, C, B]; B
                    // moves to 1, then C to 2, and the result is [X, B, C, A], with the oldest
                    // entry left last.
                    int high = dbDatasets.Count() - 1;
                    for (int low = 1; low < dbDatasets.Count(); low++)
                    {
                        DataSetCollection.Move(DataSetCollection.IndexOf(dbDatasets[high]), low);
                        high--;
                    }
                }
            }
        }

        /// <summary>
        /// Update te Dataset Items
        /// </summary>
        private void UpdateDatasetItems(out int indexOfNewlyAddedDataSet)
        {
            // Reloads the datasets like the overload above and also reports the new index of a
            // dataset that was not in the previous list. The index is -1 if no such dataset is
            // found.
            DataSetValue addedDS = null;
            indexOfNewlyAddedDataSet = -1;
            // The list is taken before the reload; with no earlier collection it is empty, and
            // then the detection below is skipped.
            List<DataSetValue> lastListData = DataSetCollection != null ? DataSetCollection.ToList() : new List<DataSetValue>();
            DataSetCollection = _Database.GetDatasetCollection(LoadedWidgetSetName, Device.Identity.DeviceTag, true, Device.Identity.DeviceModel);
            // Detection only runs when the new list has more than 2 entries and the old one more
            // than 1. The first entry whose DisplayValue text does not match any old entry is
            // taken as the added one.
            if (DataSetCollection != null && DataSetCollection.Count() > 2 && lastListData.Count() > 1) // PRQA S 3358,3385 // operator ok.
            {
                foreach (DataSetValue currentItem in DataSetCollection)
                {
                    bool isFound = false;
                    foreach (DataSetValue item in lastListData)
                    {
                        if (Convert.ToString(item.DisplayValue).Equals(Convert.ToString(currentItem.DisplayValue))) // PRQA S 3358 // operator ok.
                        {
                            isFound = true;
                            break;
                        }
                        isFound = false;
                    }

                    if (!isFound)
                    {
                        addedDS = currentItem;
                        break;
                    }
                }
            }

            if (DataSetCollection != null) // PRQA S 3358 // operator ok.
            {
                List<DataSetValue> dbDatasets = DataSetCollection.ToList();

                if (dbDatasets.Count > 1) // PRQA S 3358 // operator ok.
                {
                    // Unlike the other overload, index 0 is not removed first. The entry that
                    // sorts earliest (an unparsable one counts as MinValue, and OrderBy keeps ties
                    // in their original order) is never moved and so ends at index 0, with the
                    // rest from newest to oldest after it.
                    dbDatasets = dbDatasets.OrderBy(s => DateTime.TryParseExact(s.ActualValue, "dd MMM yyyy HH:mm:ss.fff", System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out DateTime rdt) ? rdt : DateTime.MinValue).ToList(); // PRQA S 3async // Based on the source responses time only sorting is done.

                    int high = dbDatasets.Count() - 1;
                    for (int low = 1; low < dbDatasets.Count(); low++)
                    {
                        DataSetCollection.Move(DataSetCollection.IndexOf(dbDatasets[high]), low);
                        high--;
                    }
                }

                // The index is taken after the reorder, so it points to the added dataset's final
                // position.
                if (DataSetCollection.Count > 2 && addedDS != null) // PRQA S 3358 // operator ok.
                    indexOfNewlyAddedDataSet = DataSetCollection.IndexOf(addedDS);
            }
        }

        /// <summary>
        /// Function to check the Configuration properties are changed
        /// or any new dataset added.
        /// </summary>
        private bool CheckDataSetConditions(DataSetValue value)
        {
            // If value null return as there is no current dataset.
            if (value == null) return true;

            // Choosing "<new>" while other datasets exist, and outside new-dataset mode, asks
            // whether to reset. No returns false to cancel the change; Yes clears the device
            // variables and relaunches the current widget, and the relaunch result is returned.
            if (value.DisplayValue == "<new>" && !_IsNewDataSet && DataSetCollection.Count > 1)// PRQA S 3358,3385 // operator ok.
            {
                if (VAMessageBox.Show_YesNo(AppLocalizationConverter.AppResourceProvider, "res_ResetCurrentDataSet", // PRQA S 3356,3385 3
                "res_Configuration", MessageIcon.QuestionIcon) != MessageBoxResult.Yes)
                {
                    return false;
                }

                if (_WidgetController != null) // PRQA S 3358 // operator ok.
                {
                    IsResetOperation = true;
                    Application.Current.Properties[false] = false;
                    // Item 0 of the dataset combo box is stored as the previous selection before
                    // the relaunch.
                    Device.PreviousSelectedDataSetItem = cmbDataSets.Items[0] as DataSetValue;
                    Device.ClearVariableCollection();
                    return Device.LaunchWidget(_WidgetController.Definition.Name);
                }
            }

            // Unsaved edits are only checked when the selected dataset is marked changed and the
            // save button is currently enabled.
            if (_SelectedDataSetItem != null && _SelectedDataSetItem.IsDataSetValueChanged && SaveDataSetButton.IsEnabled) // PRQA S 3358 // operator ok.
            {
                if (VAMessageBox.Show_YesNo(AppLocalizationConverter.AppResourceProvider, "res_DataSetNotSaved",  // PRQA S 3356,3385 3
                    CommonConstants.AppTitle, MessageIcon.QuestionIcon) == MessageBoxResult.Yes)
                {
                    if (VAMessageBox.Show_YesNo(AppLocalizationConverter.AppResourceProvider, "res_SavedConfigurationNotMatch", // PRQA S 3356,3385 3
                    "res_Configuration", MessageIcon.QuestionIcon) == MessageBoxResult.Yes)
                    {
                        // Only a save that succeeds refreshes the list, selects the latest
                        // dataset, disables save and shows the saved message; a failed save still
                        // goes on to clear the changed flag.
                        if (_WidgetController.ExecuteOperation(CommonConstants.SaveDataSetOperation))
                        {
                            // Before setting the latest value set _IsLastSavedDataSet to true to retain LogData, 
                            // so that if user comes back to conifuration screen from other screen we will set "LogData" as true
                            _IsLastSavedDataSet = true;
                            // Added fn to update dataSetCollection
                            UpdateDatasetItems();

                            SetLatestItemToDatasetControl();
                            _IsLastSavedDataSet = false;
                            // Changed after every save should make it disable
                            Device.IsSaveDatasetButtonEnabled = SaveDataSetButton.IsEnabled = false;
                            VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, Device.ResourceProvider.GetString(CommonConstants.DatasetSavedMessage), // PRQA S 3385
                                Device.ResourceProvider.GetString(CommonConstants.Configuration), MessageIcon.InformationIcon);
                        }

                        // Every answer path clears the changed flag, and the method then returns
                        // true, so the caller always continues after this prompt.
                        _SelectedDataSetItem.IsDataSetValueChanged = false;
                    }
                    else
                    {
                        // The assignment yields false, so this clears the changed flag and returns
                        // true in one step: the edits are discarded and the caller goes ahead.
                        return !(_SelectedDataSetItem.IsDataSetValueChanged = false);
                    }
                }
                else
                {
                    return !(_SelectedDataSetItem.IsDataSetValueChanged = false);
                }
            }
            return true;
        }

        /// <summary>
        /// Method to perfom actions after auto monitoring stop after one complete read operation.
        /// </summary>
        private void AutoStopAfterOneCompleteRead()
        {
            // Puts the view into the idle state after polling finished its single full read. It
            // sets the same flags, Tag and events as StopMonitoring but does not call StopPolling
            // or UpdateWidgetInfo, and it also marks the device inactive.
            EnableDisableChartAndZoomControls(true);
            Device.IsActive = Device.IsDataMonitoring = false;
            StartMonitorButton.Visibility = Visibility.Visible;
            StopMonitorButton.Visibility = Visibility.Hidden;
            StartMonitorButton.Tag = "true";
            _UpdateControlEvent.Publish(new WidgetInfo { EventName = CommonConstants.OnMonitoringStatusUpdateEvent, ObjectNode = false });
            _UpdateControlEvent.Publish(new WidgetInfo { EventName = CommonConstants.OnDeviceLoadedUpdateEvent, ObjectNode = false });
            // Here save is enabled without checking IsOneTimeReadCompleted, because this path only
            // runs after a complete read.
            CloseTagButton.IsEnabled = SaveDataSetButton.IsEnabled = DataSetControl.IsEnabled = Device.IsSaveDatasetButtonEnabled = true;
            DeleteDataSetButton.IsEnabled = SelectedDataSetItem != null && !string.IsNullOrEmpty(SelectedDataSetItem.ActualValue) ? true : false;
        }

        /// <summary>
        /// Method to perform actions after auto monitoring stop after one complete read operation.
        /// </summary>
        private void ProgressbarStopAfterOneCompleteRead()
        {
            // Closes and disposes the modal progress window opened by StartMonitoring, which ends
            // its blocking ShowDialog. Setting the field to null makes a second call do nothing.
            if (_ProgressWindow != null) // PRQA S 3358 // operator ok.
            {
                _ProgressWindow.CloseWindow();
                _ProgressWindow.Dispose();
                _ProgressWindow = null;
            }
        }

        private void WriteButtonStatus(bool isEntireConfig)
        {
            // Sets which write buttons are enabled for the detailed-setup and factory-setting
            // widget sets; any other widget set leaves the buttons as they are.
            bool isHotScreen = Device.IsHotScreen(isEntireConfig);

            if (LoadedWidgetSetName.Equals(CommonConstants.DetailedSetupWidget))
            {
                bool enableWriteButtons = false;
                // The write buttons turn on only on a hot screen, and only when the whole
                // configuration is being written or the read/write combo is at index 1.
                if (isHotScreen && isEntireConfig)
                {
                    enableWriteButtons = true;
                }

                if (isHotScreen && cmbRWValues.SelectedIndex == 1)
                {
                    enableWriteButtons = true;
                }

                ToDataSetButton.IsEnabled = ToActuatorButton.IsEnabled = enableWriteButtons;

                // With a database node selected, reading, the combo and both write buttons are
                // disabled whatever the hot-screen result.
                if (Device.IsDataBaseNodeSelected)
                {
                    cmbRWValues.IsEnabled = ReadButton.IsEnabled = ToDataSetButton.IsEnabled = ToActuatorButton.IsEnabled = false;
                }

                // && binds tighter than ||, so this block runs when the DTM user level is 0 or 1,
                // or whenever WriteProtect.IsWriteEnabled() returns true on its own; either way
                // only the to-actuator button is turned off.
                if (CurrentApplicationType.ISDTM && Device != null && Device.DataSource != null && Device.DataSource.ConnectionProperties != null &&
                    Device.DataSource.ConnectionProperties.ContainsKey(CommonConstants.COMDTMUserLevel) && 
                    (Convert.ToInt32(Device.DataSource.ConnectionProperties[CommonConstants.COMDTMUserLevel]) == 0 ||
                    Convert.ToInt32(Device.DataSource.ConnectionProperties[CommonConstants.COMDTMUserLevel]) == 1) || 
                    WriteProtect.IsWriteEnabled())
                {
                    ToActuatorButton.IsEnabled = false;
                    return;
                }
            }
            else if (LoadedWidgetSetName.Equals(CommonConstants.FactorySettingWidget))
            {
                bool enableWriteButtons = false;
                // Factory settings for these models over the named serial/bluetooth connections or
                // RTU protocols follow the same rules as detailed setup.
                if ((Device.Identity.DeviceModel == CommonConstants.XTE3000 || Device.Identity.DeviceModel == CommonConstants.ICON3000 ||
                    Device.Identity.DeviceModel.Equals("ICON2000") || Device.Identity.DeviceModel.Equals("EFS") || Device.Identity.DeviceModel.Equals("F01")) &&
                    (Device.Identity.ConnectionType == "dpi.xters232.serial.rs232" || Device.Identity.ConnectionType.Equals("dpi.xters232.serial.bluetooth") ||
                    Device.Identity.ProtocolType.Equals(ProtocolType.Serial_RTU.ToString()) || Device.Identity.ProtocolType.Equals(ProtocolType.Serial_RTUOverTCP.ToString())))
                {
                    if (isHotScreen && isEntireConfig)
                    {
                        enableWriteButtons = true;
                    }

                    if (isHotScreen && cmbRWValues.SelectedIndex == 1)
                    {
                        enableWriteButtons = true;
                    }

                    ToDataSetButton.IsEnabled = ToActuatorButton.IsEnabled = enableWriteButtons;

                    if (Device.IsDataBaseNodeSelected)
                    {
                        cmbRWValues.IsEnabled = ReadButton.IsEnabled = ToDataSetButton.IsEnabled = ToActuatorButton.IsEnabled = false;
                    }

                    if (CurrentApplicationType.ISDTM && Device != null && Device.DataSource != null && Device.DataSource.ConnectionProperties != null && 
                        Device.DataSource.ConnectionProperties.ContainsKey(CommonConstants.COMDTMUserLevel) && 
                        (Convert.ToInt32(Device.DataSource.ConnectionProperties[CommonConstants.COMDTMUserLevel]) == 0 ||
                        Convert.ToInt32(Device.DataSource.ConnectionProperties[CommonConstants.COMDTMUserLevel]) == 1) ||
                        WriteProtect.IsWriteEnabled())
                    {
                        ToActuatorButton.IsEnabled = false;
                        return;
                    }
                }
                else if (Device.Identity.ConnectionType == "dpi.modbus.serial.rtu" && Device.Identity.ContainsKey(CommonConstants.XTC_PROPERTY_SOFTWAREVERSIONID) &&
                    (Device.Identity[CommonConstants.XTC_PROPERTY_SOFTWAREVERSIONID].Equals(((int)(SoftwareVersionId.XTE)).ToString()) ||
                    Device.Identity[CommonConstants.XTC_PROPERTY_SOFTWAREVERSIONID].Equals(((int)(SoftwareVersionId.ICON)).ToString())))
                {
                    if (isHotScreen && isEntireConfig)
                    {
                        enableWriteButtons = true;
                    }

                    if (isHotScreen && cmbRWValues.SelectedIndex == 1)
                    {
                        enableWriteButtons = true;
                    }

                    ToDataSetButton.IsEnabled = ToActuatorButton.IsEnabled = enableWriteButtons;

                    if (Device.IsDataBaseNodeSelected)
                    {
                        cmbRWValues.IsEnabled = ReadButton.IsEnabled = ToDataSetButton.IsEnabled = ToActuatorButton.IsEnabled = false;
                    }
                }
                else
                {
                    // All other factory-setting devices use the btn-prefixed buttons and
                    // SplReadButton, and both write buttons follow the hot-screen result directly,
                    // with no combo or whole-configuration condition.
                    btnToDataSetButton.IsEnabled = btnToActuator.IsEnabled = isHotScreen;
                    if (Device.IsDataBaseNodeSelected)
                    {
                        cmbRWValues.IsEnabled = SplReadButton.IsEnabled = btnToDataSetButton.IsEnabled = btnToActuator.IsEnabled = false;
                    }

                    // The same user-level or write-protect check turns off btnToActuator on this
                    // path too.
                    if (CurrentApplicationType.ISDTM && Device != null && Device.DataSource != null && Device.DataSource.ConnectionProperties != null &&
                        Device.DataSource.ConnectionProperties.ContainsKey(CommonConstants.COMDTMUserLevel) && 
                        (Convert.ToInt32(Device.DataSource.ConnectionProperties[CommonConstants.COMDTMUserLevel]) == 0 ||
                        Convert.ToInt32(Device.DataSource.ConnectionProperties[CommonConstants.COMDTMUserLevel]) == 1) || 
                        WriteProtect.IsWriteEnabled())
                    {
                        btnToActuator.IsEnabled = false;
                    }
                }
            }
        }

        #endregion
    }
}
