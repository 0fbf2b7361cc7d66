/*
 * Writes the user-edited (hot) values of widget controllers back to the device while a progress
 * window is shown. Execute picks the path by connection type: a Modbus serial RTU slave connection
 * goes through WriteAllForRDMMode, and any other connection goes through WriteAllForNonRDMMode.
 * Both paths build _Controllers from the first widget, either from its tab layout for the detailed
 * setup widget or from its own controller for the factory setting widget, and then start a
 * BackgroundWorker. The RTU slave path first requires stop or setup mode on the actuator, writes
 * hot items one by one and pushes the register map once. It then waits, and either exits the
 * application or marks the device disconnected and publishes a control update event. The other
 * path writes each controller's hot items in a single batch, and WorkerCompleted closes the
 * progress window.
 */
using DPI;
using DPI.Common;
using DPI.Controls;
using DPI.Core;
using DPI.Data;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using PRINENOR.Controls.Events;

namespace PRINENOR.Controls
{
    [Serializable]
    public class WriteAllOperation : DPI.DeviceUI.OperationBase
    {
        #region Members

        private System.ComponentModel.BackgroundWorker _WorkerThread;
        private VAProgressWindow _ProgressWindow;
        /// <summary>
        /// Controllers to write, set either by UpdateControllerListsForDetailedSetup or by the
        /// factory setting branch. Entries may be null, and both write helpers skip null entries.
        /// </summary>
        private List<WidgetController> _Controllers;
        /// <summary>
        /// Only the RTU slave path fills this field, after the register map is pushed; the update
        /// event is published from it on the UI thread.
        /// </summary>
        UpdateControlEvent _UpdateControlEvent;
        IEventAggregator _EventAggregator;
        #endregion


        #region Constructor

        /// <summary>
        /// The controller is passed to OperationBase; Device, ControlDefinition, ResourceProvider
        /// and _WidgetController used below come from that base class.
        /// </summary>
        public WriteAllOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        }
        #endregion

        /// <summary>Method for Execute the operation</summary>        
        /// 
        public bool Execute()
        {
            // Without a device nothing can be written and the result is false; otherwise the
            // connection type string alone chooses the path.
            if (Device == null)
                return false;
            if (Device.Identity.ConnectionType == "dpi.modbus.serial.rtuSlave")
                return WriteAllForRDMMode();
            else
                return WriteAllForNonRDMMode();
        }

        /// <summary>
        /// Returns false when the widget check, the controller list or the actuator mode check
        /// stops the run. When those pass, the worker is started and the progress window is shown.
        /// </summary>
        public bool WriteAllForRDMMode()
        {
            try
            {
                if (Device == null || Device.WidgetCollection == null || Device.WidgetCollection.Count <= 0)
                {
                    return false;
                }

                WidgetControl widgetControl = Device.WidgetCollection[0].Widget as WidgetControl;
                if (widgetControl == null || widgetControl.Content == null || widgetControl.Container == null)
                {
                    return false;
                }

                // The detailed setup widget yields one controller per tab, or only the selected
                // tab's, depending on ControlDefinition.Value. The factory setting widget
                // contributes only its own controller.
                if (widgetControl.Definition.Name == "DetailedSetUpWidget")
                {
                    UpdateControllerListsForDetailedSetup(widgetControl, ControlDefinition.Value);
                }
                else if (widgetControl.Definition.Name == "FactorySettingWidget")
                {
                    WidgetController controller = widgetControl.Controller as WidgetController;
                    _Controllers = new List<WidgetController>();
                    _Controllers.Add(controller);
                }

                if (_Controllers == null || _Controllers.Count <= 0)
                {
                    return false;
                }
                #region CheckActuatorMode and Check STATUSCODE ,state
                // Values are written only with the actuator in stop or setup mode. If it is in
                // neither, the user is asked to switch to stop mode: No returns false, and Yes
                // writes 1 to VA_StopMode and returns false if that write's status is not good.
                if (!CheckActuatorInStopORSetup())
                {
                    if (VAMessageBox.Show_YesNoHelp(this.ResourceProvider, "res_SetActuatortoStopMode", "res_ApplicationTitle", MessageIcon.InformationIcon, true) == MessageBoxResult.Yes)
                    {
                        if (!StatusCode.IsGood(Device.Write("VA_StopMode", 1)))
                        {
                            Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Failed to write items since Actuator mode is not able to set to Stop Mode");
                            return false;
                        }
                        // Waits 500 ms after a good stop-mode write before the worker is created.
                        Thread.Sleep(500);
                    }
                    else
                        return false;
                }
                #endregion
                _WorkerThread = new System.ComponentModel.BackgroundWorker();
                _WorkerThread.WorkerSupportsCancellation = true;
                _WorkerThread.DoWork += RDMModeDoWork;
                _WorkerThread.RunWorkerCompleted += WorkerCompleted;
                // This path attaches RDMModeDoWork instead of DoWork and shows the window with
                // ShowProgress(ProgressType.Small) rather than ShowDialog.
                _ProgressWindow = new VAProgressWindow(widgetControl.Container);
                _ProgressWindow.Information = this.ResourceProvider.GetString("res_RDMSlaveSendingDataInfo");
                _ProgressWindow.AttachWorker(_WorkerThread);
                _WorkerThread.RunWorkerAsync();
                _ProgressWindow.ShowProgress(ProgressType.Small);

            }
            catch (Exception exp)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception raised:" + exp.Message, exp);
            }

            return true;
        }
        /// <summary>
        /// Reads both actuator mode items and returns true when either value converts to true. A
        /// failed read is only logged, and whatever value it produced still goes to
        /// Convert.ToBoolean. An exception gives false. Example: integer values 0 for stop mode and
        /// 1 for setup mode give true.
        /// </summary>
        private bool CheckActuatorInStopORSetup()
        {
            bool isInStopSetupMode = false;
            try
            {
                object actuatorStopMode = null;
                if (!StatusCode.IsGood(Device.Read("VA_StopMode", out actuatorStopMode)))
                {
                    Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Failed to read items for stop mode");
                }
                object actuatorSetupMode = null;
                if (!StatusCode.IsGood(Device.Read("VA_SetupMode", out actuatorSetupMode)))
                {
                    Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Failed to read items for setup mode");
                }
                if (Convert.ToBoolean(actuatorStopMode) || Convert.ToBoolean(actuatorSetupMode))
                    isInStopSetupMode = true;
            }
            catch (Exception exp)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception raised:" + exp.Message, exp);
            }
            return isInStopSetupMode;
        }
        /// <summary>
        /// Writes hot items one at a time, each in its own collection; the whole register map is
        /// pushed to the device in one step after every controller has been written. Returns true
        /// when hot items were written, so the map needs pushing.
        /// </summary>
        private bool RDMModelWriteUserValues(WidgetController controller)
        {
            try
            {
                if (controller == null)
                    return false;
                // Each hot item is sent as a one-item collection, and the same collection is
                // reused after Clear. The controller is refreshed asynchronously after every
                // write. Example: three hot items lead to three WriteHotItems calls and three
                // RefreshAsync calls.
                ItemValueCollection hotItems = controller.GetHotItems();
                if (hotItems != null && hotItems.Count > 0)
                {
                    ItemValueCollection itemValueCollection = new ItemValueCollection();
                    foreach (ItemValue hot in hotItems)
                    {
                        itemValueCollection.Clear();
                        itemValueCollection.Add(hot);
                        controller.WriteHotItems(itemValueCollection);
                        controller.RefreshAsync();
                    }
                    return true;
                }
            }
            catch (Exception exp)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception raised:" + exp.Message, exp);
            }
            return false;
        }
        /// <summary>
        /// Uses the same controller selection as the RTU slave path but skips the actuator mode
        /// check. The worker writes each controller's hot items in one call, and the progress
        /// window is shown with ShowDialog.
        /// </summary>
        public bool WriteAllForNonRDMMode()
        {
            try
            {
                if (Device == null || Device.WidgetCollection == null || Device.WidgetCollection.Count <= 0)
                {
                    return false;
                }

                WidgetControl widgetControl = Device.WidgetCollection[0].Widget as WidgetControl;
                if (widgetControl == null || widgetControl.Content == null || widgetControl.Container == null)
                {
                    return false;
                }

                if (widgetControl.Definition.Name == "DetailedSetUpWidget")
                {
                    UpdateControllerListsForDetailedSetup(widgetControl, ControlDefinition.Value);
                }
                else if (widgetControl.Definition.Name == "FactorySettingWidget")
                {
                    WidgetController controller = widgetControl.Controller as WidgetController;
                    _Controllers = new List<WidgetController>();
                    _Controllers.Add(controller);
                }

                if (_Controllers == null || _Controllers.Count <= 0)
                {
                    return false;
                }

                _WorkerThread = new System.ComponentModel.BackgroundWorker();
                _WorkerThread.WorkerSupportsCancellation = true;
                _WorkerThread.DoWork += DoWork;
                _WorkerThread.RunWorkerCompleted += WorkerCompleted;
                _ProgressWindow = new VAProgressWindow(widgetControl.Container);
                _ProgressWindow.Information = Device.ResourceProvider.GetString("res_SavingConfiguration");
                _ProgressWindow.AttachWorker(_WorkerThread);
                _WorkerThread.RunWorkerAsync();
                _ProgressWindow.ShowDialog();
            }
            catch (Exception exp)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception raised:" + exp.Message, exp);
            }

            return true;
        }

        /// <summary>
        /// Collects one entry per tab, or only the selected tab's entry when onlySelectedTab is
        /// true. A tab whose content is not a WidgetControl with a WidgetController adds null. A
        /// null layout gives an empty list, which the callers treat as nothing to write.
        /// </summary>
        private List<WidgetController> GetControllerFromTab(TabControlLayout tabControlLayout,  bool onlySelectedTab = false)
        {
            List<WidgetController> controllers = new List<WidgetController>();
            if (tabControlLayout == null)
            {
                return controllers;
            }

            if (tabControlLayout.Items != null)
            {
                foreach (VATabItemControl tabItem in tabControlLayout.Items)
                {
                    if (onlySelectedTab && tabItem.IsSelected)
                    {
                        controllers.Add(GetController(tabItem.Content));
                    }
                    else if (!onlySelectedTab)
                    {
                        controllers.Add(GetController(tabItem.Content));
                    }
                }
            }
            return controllers;
        }
        /// <summary>
        /// Sends all of the controller's hot items in a single WriteHotItems call and then starts
        /// an asynchronous refresh. A null controller, or one with no hot items, writes nothing.
        /// </summary>
        private void WriteUserValues(WidgetController controller)
        {
            if (controller == null)
                return;

            ItemValueCollection hotItems = controller.GetHotItems();
            if (hotItems != null && hotItems.Count > 0)
            {
                controller.WriteHotItems(hotItems);
                controller.RefreshAsync();
            }
        }

        /// <summary>
        /// Returns null unless the content is a WidgetControl whose controller is a
        /// WidgetController.
        /// </summary>
        private WidgetController GetController(object tabContent)
        {
            WidgetControl WidgetControl = tabContent as WidgetControl;
            if (WidgetControl == null || WidgetControl.Controller == null || !(WidgetControl.Controller is WidgetController))
            {
                return null;
            }

            return WidgetControl.Controller as WidgetController;
        }

        /// <summary>
        /// Only "ReadEntireConfiguration" (all tabs) and "ReadPage" (selected tab) set
        /// _Controllers; a null, empty or other value leaves the list unchanged. A content that is
        /// not a TabControlLayout produces an empty list.
        /// </summary>
        private void UpdateControllerListsForDetailedSetup(WidgetControl widgetControl, string itemToRead)
        {
            if (!string.IsNullOrEmpty(itemToRead))
            {
                if (itemToRead == "ReadEntireConfiguration")
                {
                    _Controllers = GetControllerFromTab(widgetControl.Content as TabControlLayout, false);
                    return;
                }
                if (itemToRead == "ReadPage")
                {
                    _Controllers = GetControllerFromTab(widgetControl.Content as TabControlLayout, true);
                    return;
                }
            }

        }

        /// <summary>
        /// Runs on the worker thread. rdmMapPending is OR-ed across controllers, so every
        /// controller is still written after one returns true. The register map is pushed only
        /// once, and only if at least one controller had hot items. Example: controllers returning
        /// false, true, false give true and a single WriteRDMMapToDevice call.
        /// </summary>
        private void RDMModeDoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                bool rdmMapPending = false;
                _Controllers.ForEach((Action<WidgetController>)((WidgetController C) =>
                {
                    rdmMapPending |= RDMModelWriteUserValues(C);
                }));
                if (rdmMapPending)
                {
                    Device.DataSource.WriteRDMMapToDevice();
                    // Blocks the worker for 20 seconds after the map push, before the shutdown
                    // setting is checked.
                    System.Threading.Thread.Sleep(20000);

                    // When the VAApplication_SHUTDOWN setting converts to true, the process ends
                    // here with the current exit code, and nothing after this line runs.
                    if (Convert.ToBoolean(GlobalSetting.GetSetting("VAApplication_SHUTDOWN")) == true)
                        Environment.Exit(System.Environment.ExitCode);
                    else
                        Device.SetCommunicationStatus(0);//Disconnected

                    // The event aggregator is resolved only when the device exposes a Unity
                    // container.
                    if ((Device as DeviceUI).UnityContainer != null)
                    {
                        _EventAggregator = (Device as DeviceUI).UnityContainer.Resolve<IEventAggregator>();
                    }
                    if (_EventAggregator != null)
                        _UpdateControlEvent = _EventAggregator.GetEvent<UpdateControlEvent>();

                    // Dispatcher.Invoke runs the publish on the UI thread and makes the worker
                    // wait until it has finished.
                    Application.Current.Dispatcher.Invoke((Action)(() =>
                    {
                        _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnControlValueChangedNoWidgetNameEvent" });
                    }));
                }
            }
            catch (Exception exp)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exceptionoccurred while reading values", exp);
            }
        }
        /// <summary>
        /// Writes the controllers in list order. An exception from one controller ends the loop and
        /// is logged, so the controllers after it are not written.
        /// </summary>
        private void DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                _Controllers.ForEach((Action<WidgetController>)((WidgetController C) =>
                {
                    WriteUserValues(C);
                }));
            }
            catch (Exception exp)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exceptionoccurred while reading values", exp);
            }
        }

        /// <summary>
        /// Raised after either work handler ends. It logs any error that escaped the handler and
        /// closes the progress window that Execute opened.
        /// </summary>
        private void WorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Error.Message);
            }

            if (_ProgressWindow != null)
            {
                _ProgressWindow.CloseWindow();
            }
        }

        /// <summary>
        /// Cancels a busy worker and detaches DoWork and WorkerCompleted, then disposes the worker
        /// and the progress window. It clears the controller list and finally lets the base class
        /// dispose.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (_WorkerThread != null)
                {
                    if (_WorkerThread.IsBusy)
                        _WorkerThread.CancelAsync();
                    _WorkerThread.DoWork -= DoWork;
                    _WorkerThread.RunWorkerCompleted -= WorkerCompleted;
                    _WorkerThread.Dispose();
                    _WorkerThread = null;
                }
                if (_ProgressWindow != null)
                {
                    _ProgressWindow.Dispose();
                    _ProgressWindow = null;
                }
                if (_Controllers != null)
                {
                    _Controllers.Clear();
                    _Controllers = null;
                }
            }
            base.Dispose(isDisposable);
        }
    }
}
