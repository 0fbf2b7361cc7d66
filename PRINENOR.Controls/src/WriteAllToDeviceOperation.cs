/*
 * Writes the edited ("hot") values of a device's widgets to the device. Execute resolves the SQL
 * database and picks the controllers for the control definition's value; the value "ReadPage"
 * marks the write as limited to the selected tab. It asks for confirmation on the factory-settings
 * widget set, and on a Modbus RTU slave connection it makes sure the actuator is in stop or setup
 * mode before starting a BackgroundWorker. On the worker, OnWriteActuatorItemsWork merges the hot
 * items by name, refuses a tag that is already in the database, and hands the rest to
 * WriteItemsToActuator. That method collects alert and range messages, asks the user, writes the
 * batch and marks the accepted items as matching the device. The completion handler recolours the
 * tab headers only after a successful write, then disposes.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;

using DPI.Client;
using DPI.Common;
using DPI.Configuration;
using DPI.Controls;
using DPI.Data;
using DPI.DeviceUI;
using DPI.UI;
using Microsoft.Practices.Unity;
using VA.Database;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Represents a class to provide the functionality to write to the device
    /// </summary>
    public class WriteAllToDeviceOperation : OperationBase
    {
        #region private fields

        /// <summary>
        /// Reset to false at the start of each Execute. Only WriteItemsToActuator sets it to true,
        /// after a good batch write that returned results, and the completion handler reads it.
        /// </summary>
        private bool _Result;

        /// <summary>
        /// True only when the control definition value is "ReadPage". After a successful write it
        /// is passed to SetAllTabItemHeaderColor.
        /// </summary>
        private bool _OnlySelectedTab;

        /// <summary>
        /// Resolved from the device's Unity container in Execute and used only for the
        /// duplicate-tag check on the worker.
        /// </summary>
        private SQLDatabase _Database;

        private BackgroundWorker _WorkerThread;

        /// <summary>
        /// Selected in Execute and read on the worker to collect and match items. Dispose clears it
        /// and sets it to null.
        /// </summary>
        private List<IWidgetController> _Controllers;
        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of <c>WriteAllToDeviceOperation</c> class.
        /// </summary>
        /// <param name="deviceDataConfiguration">reference to the <c>IWidgetController</c>.</param>
        public WriteAllToDeviceOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {

        }
        #endregion

        #region public members

        /// <summary>
        /// Method to execute a procedure.
        /// </summary>
        /// <remarks>
        /// <para>execute the 'write to actuator' operation for the associated control. </para>
        /// </remarks>
        /// <returns>true if the procedure is executed successfully, otherwise false.</returns>
        public bool Execute()
        {
            DPI.Log.Info(string.Format("Write to actuator is performed for {0}", ControlDefinition.Value));

            _Result = false;

            _OnlySelectedTab = false;

            // Returns false before any prompt or worker when the device has no widgets. Note that
            // the database is resolved only after this check.
            if (Device == null || Device.WidgetCollection == null || Device.WidgetCollection.Count == 0)
            {
                return false;
            }

            _Database = (Device as DeviceUI).UnityContainer.Resolve<SQLDatabase>();

            if (ControlDefinition.Value == "ReadPage")
            {
                _OnlySelectedTab = true;
            }

            // The control definition value serves as the filter here as well, so the "ReadPage"
            // case and the tab flag come from the same value.
            _Controllers = (Device as DeviceUI).GetControllers(ControlDefinition.Value, false);
            if (_Controllers == null || _Controllers.Count <= 0)
            {
                return false;
            }

            // The factory-settings widget set requires confirmation. The warning text differs
            // between a single page and the entire configuration, and any answer other than Yes
            // cancels with false.
            if ((Device as DeviceUI).WidgetSetName == "FactorySettingWidget")
            {
                MessageBoxResult Result = MessageBoxResult.No;
                if (_OnlySelectedTab)
                    Result = VAMessageBox.Show_YesNo(ResourceProvider, "res_WarningFactorySettingsPageConfigurationChange", "res_ApplicationTitle", MessageIcon.WarningIcon, true);
                else
                    Result = VAMessageBox.Show_YesNo(ResourceProvider, "res_WarningFactorySettingsEntireConfigurationChange", "res_ApplicationTitle", MessageIcon.WarningIcon, true);

                if (Result == MessageBoxResult.No)
                {
                    return false;
                }
            }

            //IF IT IS MODBUS RTU PROTOCOL, ACTUATOR SHOULD KEEP IN STOP MODE
            if (Device.Identity.ConnectionType == "dpi.modbus.serial.rtuSlave" && !CheckActuatorInStopORSetup())
            {
                // The actuator is in neither stop nor setup mode, so the user is asked to switch
                // it. Accepting writes 1 to VA_StopMode. A failed write is logged and cancels with
                // false, and declining cancels too.
                if (VAMessageBox.Show_YesNoHelp(ResourceProvider, "res_SetActuatortoStopMode", "res_ApplicationTitle", MessageIcon.InformationIcon, true) == MessageBoxResult.Yes)
                {
                    if (!StatusCode.IsGood(Device.Write("VA_StopMode", (object)1)))
                    {
                        DPI.Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Failed to write items since Actuator mode is not able to set to Stop Mode");
                        return false;
                    }
                    // Blocks the calling thread for 500 ms after the mode change, before the
                    // worker is created.
                    Thread.Sleep(500);
                }
                else
                {
                    return false;
                }
            }

            // The worker runs asynchronously, so Execute returns true while the write may still be
            // in progress. The real outcome reaches only _Result and the completion handler.
            _WorkerThread = new BackgroundWorker();
            _WorkerThread.WorkerSupportsCancellation = true;
            _WorkerThread.DoWork += new DoWorkEventHandler(OnWriteActuatorItemsWork);
            _WorkerThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnWriteActuatorItemsWorkCompleted);
            _WorkerThread.RunWorkerAsync();

            DPI.Log.Info(string.Format("Write to actuator is completed for {0}", ControlDefinition.Value));

            return true;
        }

        /// <summary>
        /// Returns true when VA_StopMode or VA_SetupMode converts to true. A failed read is logged
        /// and leaves its value null, and Convert.ToBoolean(null) is false, so a failed read counts
        /// as not in that mode. For example, if the stop read fails and setup reads 1, the result
        /// is true. Any exception makes the result false.
        /// </summary>
        private bool CheckActuatorInStopORSetup()
        {
            bool result = false;
            try
            {
                DPI.Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Started");
                
                object StopModeItemValue = null;
                if (!StatusCode.IsGood(Device.Read("VA_StopMode", out StopModeItemValue)))
                {
                    DPI.Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Failed to read items for stop mode");
                }
                
                object SetupModeItemValue = null;
                if (!StatusCode.IsGood(Device.Read("VA_SetupMode", out SetupModeItemValue)))
                {
                    DPI.Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Failed to read items for setup mode");
                }
                
                if (Convert.ToBoolean(StopModeItemValue) || Convert.ToBoolean(SetupModeItemValue))
                {
                    result = true;
                }

                DPI.Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Finished");
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            return result;
        }

        /// <summary>
        /// Writes the collected batch after building the messages shown beforehand. Every item is
        /// checked against every controller: a matching control adds its alert message, and a range
        /// control with DisplayMessageResult set adds an out-of-range message with its label. The
        /// same message can therefore appear once for each controller that holds the control.
        /// </summary>
        private void WriteItemsToActuator(ItemValueCollection itemValueCollection)
        {
            if (itemValueCollection == null || itemValueCollection.Count <= 0 || Device == null || _Controllers == null || _Controllers.Count <= 0)
            {
                return;
            }

            List<string> listOfMessages = new List<string>();

            foreach (WidgetController controller in _Controllers)
            {
                foreach (ItemValue itemValue in itemValueCollection)
                {
                    // On an M2CP relay widget, when the protocol is not DPI explicit, the outgoing
                    // VA_Relay5Function item is renamed VA_Relay5FunctionWrite. The bound data
                    // item takes the new name and the item's value. The control under the new name
                    // gets the relay 5 alert, which the check just below then adds to the
                    // messages.
                    if (controller.Definition.Name.Equals("RelaysWidget") && Device.Identity.DeviceModel == "M2CP")
                    {
                        if (!Device.Identity.ProtocolType.Equals(ProtocolType.DPIExplicit.ToString()) && (itemValue as ItemIdentifier).Name.Equals("VA_Relay5Function"))
                        {
                            (itemValue as ItemIdentifier).Name = "VA_Relay5FunctionWrite";
                            DataItem item = controller.BindableItemCollection.Where((IDataItem z) => z.Name.Equals("VA_Relay5Function")).FirstOrDefault() as DataItem;
                            if (item != null)
                            {
                                item.Definition.Name = (itemValue as ItemIdentifier).Name;
                                item.Value = itemValue.Value;
                                controller.GetControl((itemValue as ItemIdentifier).Name).Definition.AlertMessage = "res_Relay5FunctionMessage";
                            }
                        }                        
                    }

                    IControl control = controller.GetControl((itemValue as ItemIdentifier).Name);
                    if (control != null && control.Definition != null && !string.IsNullOrEmpty(control.Definition.AlertMessage))
                    {
                        listOfMessages.Add(Device.ResourceProvider.GetString(control.Definition.AlertMessage));
                    }

                    if (control != null && control.Definition != null)
                    {
                        VAReadWriteRangeControl rangeControl = control as VAReadWriteRangeControl;
                        if (rangeControl != null)
                        {
                            if (rangeControl.DisplayMessageResult) 
                            {
                                string message = string.Format(Device.ResourceProvider.GetString("res_ParameterValuebeyondrangeSpecific"), Device.ResourceProvider.GetString(control.Definition.Label));
                                listOfMessages.Add(message);
                            }
                        } 
                    }
                }
            }

            // Starts as Yes, so with no messages the write goes ahead without a dialog. Otherwise
            // the dialog is shown on the UI thread through Dispatcher.Invoke, which blocks the
            // worker until the user answers. Any answer other than Yes returns without writing,
            // leaving _Result false.
            MessageBoxResult dlgResult = MessageBoxResult.Yes;

            if (listOfMessages.Count > 0)
            {
                System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    VAInformationMessageBox infoMsgDialog = new VAInformationMessageBox(ResourceProvider);
                    infoMsgDialog.lstInfoMessages.ItemsSource = listOfMessages;
                    dlgResult = infoMsgDialog.Show_YesNo();
                }));
            }

            if (dlgResult != MessageBoxResult.Yes)
                return;

            ItemResultCollection resultCollection = null;
            DiagnosticInfoCollection diagnostics = null;
            StatusCode result = StatusCode.Bad;
            if (dlgResult == MessageBoxResult.Yes)
            {
                Device.SetCommunicationStatus(0);
                // All items go to the device in a single Write call, and each item's outcome comes
                // back in resultCollection.
                result = Device.Write(new OperationContext(), itemValueCollection, out resultCollection, out diagnostics);
            }

            // If the overall status is good, each item whose own result is good and whose value is
            // not null has its data item's device value set from the data item's current value.
            // Items without a data item are logged and skipped. _Result becomes true as soon as
            // any results came back, even if some items failed.
            if (StatusCode.IsGood(result))
            {
                if (resultCollection != null && resultCollection.Count > 0)
                {
                    foreach (ItemValue itemValue in itemValueCollection)
                    {
                        DataItem dataItem = GetDataItem((itemValue as ItemIdentifier).Name);
                        if (dataItem == null)
                        {
                            DPI.Log.Error(string.Format("DataItem is not available for {0}", (itemValue as ItemIdentifier).Name));
                        }
                        // Results are matched to items by name, taking the first result with that
                        // name.
                        ItemResult itemResult = resultCollection.Where((ItemResult DI) => (DI as ItemIdentifier).Name == (itemValue as ItemIdentifier).Name).FirstOrDefault();
                        if (dataItem != null && itemResult != null && StatusCode.IsGood(itemResult.StatusCode) && itemValue.Value != null)
                        {
                            dataItem.SetDeviceValueInternal(dataItem.Value);
                        }
                    }
                    _Result = true;
                }
            }
        }

        /// <summary>
        /// Searches all selected controllers in order and returns the first bindable item whose
        /// name matches exactly (case-sensitive), or null.
        /// </summary>
        private DataItem GetDataItem(string name)
        {
            foreach (WidgetController controller in _Controllers)
            {
                foreach (DataItem item in controller.BindableItemCollection)
                {
                    if (item != null && item.Name.Equals(name))
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Looks the control up through the base class's _WidgetController, not through the
        /// selected controllers list. It returns null for a missing control, a control that is not
        /// a select control, or no selection.
        /// </summary>
        private EnumItem GetEnumItem(string itemName)
        {
            IControl control = _WidgetController.GetControl(itemName);
            if (control == null || !(control is VAReadWriteSelectControl))
            {
                return null;
            }

            VAReadWriteSelectControl selectControl = control as VAReadWriteSelectControl;
            if (selectControl == null)
            {
                return null;
            }
            EnumItem selectedEnumItem = null;

            // SelectedItem belongs to a UI element, so it is read on that control's dispatcher and
            // the worker waits for the read to finish.
            selectControl.Dispatcher.Invoke(() =>
            {
                selectedEnumItem = selectControl.SelectedItem as EnumItem;
            });

            return selectedEnumItem;
        }

        /// <summary>
        /// Worker body. It merges the hot items of all selected controllers into one collection and
        /// keeps only the first item for each name, so a name edited in two widgets is written
        /// once.
        /// </summary>
        private void OnWriteActuatorItemsWork(object sender, DoWorkEventArgs e)
        {
            ItemValueCollection itemValueCollection = null;
            // Any exception while collecting or writing is logged and swallowed. The worker still
            // completes normally and the completion handler runs.
            try
            {
                itemValueCollection = new ItemValueCollection();

                _Controllers.ForEach((Action<IWidgetController>)((IWidgetController C) =>
                {
                    if (C != null)
                    {
                        ItemValueCollection hotValues = C.GetHotItems();
                        foreach (ItemValue itemValue in hotValues)
                        {
                            if (!itemValueCollection.Contains((itemValue as ItemIdentifier).Name))
                            {
                                // For VA_StarterType, the value to write is replaced from the
                                // selected enum entry: Value when the protocol type is "Modbus",
                                // otherwise ModbusValue. This happens only when the data item
                                // already has a device value and an entry is selected.
                                if ((itemValue as ItemIdentifier).Name == "VA_StarterType")
                                {
                                    if (_WidgetController != null)
                                    {
                                        EnumItem selectedEnumItem = GetEnumItem((itemValue as ItemIdentifier).Name);
                                        DataItem dataItem = _WidgetController.GetItem((itemValue as ItemIdentifier).Name);
                                        if (dataItem != null && dataItem.DeviceValue != null && selectedEnumItem != null)
                                        {
                                            itemValue.Value = Device.Identity.ProtocolType.Equals("Modbus") ? selectedEnumItem.EnumItemDefinition.Value : selectedEnumItem.EnumItemDefinition.ModbusValue;
                                        }
                                    }
                                }                                
                                itemValueCollection.Add(itemValue);
                            }
                        }
                    }
                }));

                if (itemValueCollection.Count > 0)
                {
                    // When any tag item is present, the one for the current protocol is picked:
                    // VA_Tag for Modbus, VA_HartTag for HART, and VA_XTERS232Tag for RS232 or the
                    // XTERS232 Bluetooth connection.
                    if (itemValueCollection.Contains("VA_Tag") || itemValueCollection.Contains("VA_HartTag") || itemValueCollection.Contains("VA_XTERS232Tag"))
                    {
                        ItemValue item = new ItemValue();
                        if ((Device as DeviceUI).Identity.ProtocolType.Equals("Modbus"))
                        {
                            item = itemValueCollection.ToList().Where((ItemValue z) => (z as ItemIdentifier).Name.Equals("VA_Tag")).FirstOrDefault();
                        }
                        else if ((Device as DeviceUI).Identity.ProtocolType.Equals("HART"))
                        {
                            item = itemValueCollection.ToList().Where((ItemValue z) => (z as ItemIdentifier).Name.Equals("VA_HartTag")).FirstOrDefault();
                        }
                        else if ((Device as DeviceUI).Identity.ProtocolType.Equals("RS232") || (Device as DeviceUI).Identity.ConnectionType.Equals("dpi.xters232.serial.bluetooth"))
                        {
                            item = itemValueCollection.ToList().Where((ItemValue z) => (z as ItemIdentifier).Name.Equals("VA_XTERS232Tag")).FirstOrDefault();
                        }

                        // If the database already holds that tag, a warning is shown and the
                        // method returns before anything is written, so _Result stays false.
                        if (item != null && _Database != null && _Database.CheckDuplicateTag(item.Value.ToString()))
                        {
                            VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, string.Format(AppLocalizationConverter.AppResourceProvider.GetString("res_DuplicateTagFound"), item.Value.ToString()), "res_ApplicationTitle", MessageIcon.WarningIcon, true);
                            return;
                        }
                    }

                    WriteItemsToActuator(itemValueCollection);
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException("Exception occurred while writing values ", ex);
            }
        }

        /// <summary>
        /// Recolours the tab headers only after a successful write, passing the selected-tab flag.
        /// It disposes in every case.
        /// </summary>
        private void OnWriteActuatorItemsWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (Device != null && _Result)
            {
                (Device as DeviceUI).SetAllTabItemHeaderColor(_OnlySelectedTab);
            }

            Dispose(true);
        }

        #endregion

        #region protected members

        /// <summary>
        /// Releases all resources used by this WriteAllToDeviceOperation.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            // Only the disposing path releases anything. The handlers are detached with new
            // delegates that compare equal to the attached ones, and the worker is then disposed
            // and dropped.
            if (isDisposable)
            {
                if (_WorkerThread != null)
                {
                    if (_WorkerThread.IsBusy)
                    {
                        _WorkerThread.CancelAsync();
                    }
                    _WorkerThread.DoWork -= new DoWorkEventHandler(OnWriteActuatorItemsWork);
                    _WorkerThread.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnWriteActuatorItemsWorkCompleted);
                    _WorkerThread.Dispose();
                    _WorkerThread = null;
                }

                if (_Controllers != null)
                {
                    _Controllers.Clear();
                    _Controllers = null;
                }
            }
        }

        #endregion
    }
}
