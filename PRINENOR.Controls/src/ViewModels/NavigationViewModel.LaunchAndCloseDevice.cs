/*
 * Loads a device chosen in the navigation tree, closes the one currently loaded, and builds
 * Fieldbus port nodes from serial port descriptions. LaunchDevice first calls
 * CheckForExistingDevice, which either keeps the current device or closes it through CloseTag. It
 * then runs CreateDeviceObject on a BackgroundWorker behind a progress window, and OnWorkCompleted
 * reports the outcome on completion. The fields _Device, _DataSourceConnector, _IsDeviceLaunched,
 * LaunchedDeviceNode and CloseWidgetStatus are shared by all of these steps. CloseWidgetStatus
 * carries the user's close decision between repeated CloseTag calls.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using DPI;
using DPI.Common;
using DPI.Configurator.Model;
using DPI.Controls;
using DPI.Core;
using DPI.Data;
using DPI.Network;
using DPI.UI;
using DPI.Windows;
using PRINENOR.Controls.Events;
using PRINENOR.Controls.Views;
using System.Windows.Threading;
using System.Windows.Controls;
using DPI.Hart;
using System.Collections.Generic;
using System.Linq;
using Xceed.Wpf.Toolkit;
using System.Threading;
using System.Reflection;
using System.Data;
using Microsoft.WindowsAPICodePack.Shell;
using Ionic.Zip;
using System.ServiceProcess;
using VA.Database;
using DPI.FF;
using DPI.RTS.ACP;
using VA.XTERS232;
using Microsoft.Practices.Composite.Modularity;
using UC = DPI.Controls.AppLocalizationConverter;
using DPI.Network.SerialPort;
using DPI.Modbus;
using VA.HART;
using Microsoft.Win32;
using System.Windows.Controls.Primitives;
using TabItem = System.Windows.Controls.TabItem;
using PRINENOR.Controls.MenuTabContentModule;

namespace PRINENOR.Controls.ViewModels
{
    public partial class NavigationViewModel : BaseViewModel
    {

        /// <summary>
        /// Creates Fieldbus node using com port info, power mode and emerson count
        /// </summary>
        /// <param name="portInfo"></param>
        /// <param name="powerModeEnabled"></param>
        /// <param name="emersonCount"></param>
        /// <param name="niCardCount"></param>
        /// <returns></returns>
        protected IOPortNode CreateFieldbusNode(COMPortInfo portInfo, bool powerModeEnabled, int emersonCount, int niCardCount)
        {
            IOPortNode portNode = null;
            IOPeriPheralNode periPheralNode = null;
            int deviceType = 0;
            string deviceName = string.Empty;

            // Emerson interfaces are checked first, so a description that matches both tests
            // becomes type 7. A match also needs a nonzero count for its card kind. For example,
            // "Fieldbus Interface" with emersonCount 0 and no "USB-8486" in the text falls through
            // to the null return.
            if (portInfo.Description.Contains("Fieldbus") && portInfo.Description.Contains("Interface") && emersonCount > 0)
            {
                deviceType = 7;
                deviceName = ResourceProvider.GetString("res_EmersonFieldbusInterface");
            }
            else if (portInfo.Description.Contains("USB-8486") && niCardCount > 0)
            {
                deviceType = 6;
                deviceName = ResourceProvider.GetString("res_NICard");
            }
            else
            {
                // Callers get null for any port that is not a recognised Fieldbus card, and no
                // nodes are created.
                return null;
            }

            // The port node is the parent, and the peripheral node carrying the COM port, device
            // id and power mode is attached beneath it.
            portNode = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(IOPortNode), "3", deviceName, deviceName, "FieldBusIcon", 0) as IOPortNode;
            periPheralNode = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(IOPeriPheralNode)
               , portInfo.DeviceID, portInfo.Description, portInfo.Description, deviceType, portInfo.Comport, string.Empty, string.Empty, "FieldBusIcon", powerModeEnabled) as IOPeriPheralNode;

            // The peripheral node only gets connection properties and a parent when the factory
            // call produced an IOPeriPheralNode; otherwise the port node is returned without
            // children.
            if (periPheralNode != null)
            {
                SetConnectionProperties(periPheralNode);
                portNode.AddChild(periPheralNode);
            }

            return portNode;
        }


        /// <summary>
        /// Loads device under setup.
        /// </summary>
        public bool LaunchDevice(DeviceNode deviceNode)
        {
            // If same device is already selected, cancel the operation
            if (CheckForExistingDevice(deviceNode))
            {
                // True here means the current device stays loaded: either it is the same device,
                // or CloseTag kept it open after the user declined to discard changes. No
                // background load is started.
                return true;
            }

            // A new worker is created on each launch, and its completion handler, OnWorkCompleted,
            // updates _IsDeviceLaunched and disposes the progress window.
            _WorkerThread = new BackgroundWorker();
            _WorkerThread.WorkerSupportsCancellation = true;
            _WorkerThread.DoWork += new DoWorkEventHandler(CreateDeviceObject);
            _WorkerThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnWorkCompleted);

            _ProgressWindow = new VAProgressWindow(UnityContainer);

            // RTU slave devices that are not opened from the database get an extra explanatory
            // line in the progress window.
            if (!deviceNode.DeviceTag.Equals(DPI.Common.DeviceTag.DataBase) && deviceNode.DeviceInfo.ConnectionType.Equals("dpi.modbus.serial.rtuSlave"))
            {
                _ProgressWindow.Information = ResourceProvider.GetString("res_RDMSlaveProcessInfo");
            }

            // The progress window is attached before RunWorkerAsync so that it is tied to the
            // worker before the work begins.
            _ProgressWindow.AttachWorker(_WorkerThread);

            // Launching device in background with worker thread
            _WorkerThread.RunWorkerAsync(deviceNode);
            _ProgressWindow.ShowProgress(ProgressType.Small);

            // Returns whatever _IsDeviceLaunched holds once ShowProgress returns. OnWorkCompleted
            // sets it true on success, and CloseTag resets it to false.
            return _IsDeviceLaunched;
        }


        /// <summary>
        /// Writes the connected device's model, revision and parameter set version into the
        /// database Tag row for this device. For HART devices it also writes the tag read from the
        /// device.
        /// </summary>
        protected void UpdateDataBaseTagInfo(DeviceNode deviceNode, DataTable tagTable)
        {
            ItemValueResult valueResult = null;
            string strQuery = string.Empty;
            DiagnosticInfo diagInfo = new DiagnosticInfo() { StatusCode = StatusCode.Bad };
            OperationContext opContext = new OperationContext() { NumberOfRetry = 1 };

            INode dbNode = GetDBNode(deviceNode.DeviceInfo.UID, true);

            // The row is filled even when no database node exists, but it is only written out
            // through the query built below.
            DataRow oUpdateRow = GetProtocolUpdateTag(deviceNode);
            oUpdateRow["ActuatorModel"] = GetModelFromActuatorModel(deviceNode.DeviceInfo.DeviceModel);
            oUpdateRow["DeviceRevision"] = deviceNode.DeviceInfo["SOFTWAREVERSIONID"];
            oUpdateRow["PARAMETERSETVERSION"] = deviceNode.DeviceInfo["PARAMETERSETVERSION"];

            if (dbNode != null)
            {
                if (deviceNode.DeviceInfo.ProtocolType == "HART")
                {
                    // The HART tag is read from the live data source. It is stored on the row, on
                    // the node's ProtocolTag, and in the UPDATE.
                    _DataSourceConnector.DataSource.Read(opContext, new DPI.Data.Item("VA_HartTag"), out valueResult, out diagInfo);
                    oUpdateRow["HARTTag"] = Convert.ToString(valueResult.Value);
                    deviceNode.ProtocolTag = Convert.ToString(valueResult.Value);

                    // Every value goes through EscapeSqlValue because it is placed inside single
                    // quotes in the query text. The row is matched by the database node's primary
                    // key.
                    strQuery = string.Format("UPDATE {0} SET {1}='{2}', {3}='{4}', {5}='{6}', {7}='{8}' WHERE {9}='{10}'"
                        , "Tag", "ActuatorModel", EscapeSqlValue(oUpdateRow["ActuatorModel"])
                        , "HARTTag", EscapeSqlValue(oUpdateRow["HARTTag"])
                        , "DeviceRevision", EscapeSqlValue(oUpdateRow["DeviceRevision"])
                        , "ParameterSetVersion", EscapeSqlValue(oUpdateRow["ParameterSetVersion"])
                        , "TagKey", EscapeSqlValue(dbNode.PrimaryKey));
                }
                else if (deviceNode.DeviceInfo.ProtocolType == "Fieldbus")
                {
                    strQuery = string.Format("UPDATE {0} SET {1}='{2}', {3}='{4}', {5}='{6}' WHERE {7}='{8}'"
                   , "Tag", "ActuatorModel", EscapeSqlValue(oUpdateRow["ActuatorModel"])
                   , "DeviceRevision", EscapeSqlValue(oUpdateRow["DeviceRevision"])
                   , "ParameterSetVersion", EscapeSqlValue(oUpdateRow["ParameterSetVersion"])
                   , "TagKey", EscapeSqlValue(dbNode.PrimaryKey));
                }
            }

            // Update data base - Tag node
            if (!string.IsNullOrEmpty(strQuery))
            {
                Database.ExecuteQuery(strQuery, "~");
            }
        }

        /// <summary>
        /// Escapes a value for use inside a quoted SQL literal.
        /// </summary>
        private static string EscapeSqlValue(object value)
        {
            // Doubling each quote keeps the value inside its literal; for example A'B becomes
            // A''B. Convert.ToString turns null into an empty string.
            return Convert.ToString(value).Replace("'", "''");
        }


        /// <summary>
        /// Creates the device object in the background.
        /// </summary>
        protected void CreateDeviceObject(object sender, DoWorkEventArgs e)
        {
            DiagnosticInfo diagInfo = new DiagnosticInfo(StatusCode.Bad);
            DeviceNode deviceNode = e.Argument as DeviceNode;

            if (deviceNode == null)
            {
                e.Result = diagInfo;
                return;
            }

            try
            {
                // LoadDevice writes the connector straight into the shared _DataSourceConnector
                // field through its out parameter.
                diagInfo = LoadDevice(deviceNode, out _DataSourceConnector);
            }
            catch (Exception ex)
            {
                Log.ErrorException("Exception occurred while loading device.:: LoadDevice(deviceNode, out _DataSourceConnector) ", ex);
            }

            if (_DataSourceConnector != null)
            {
                this.SelectedDeviceNode = deviceNode;
                //During loading of Device, if the current device uid and selected device node uid is not same, close current device
                if (_DataSourceConnector.Identity.UID != deviceNode.DeviceInfo.UID)
                {
                    // Preset status so that CloseTag proceeds with a Yes result instead of keeping
                    // the device open.
                    CloseWidgetStatus.IsWidgetCloseAttempted = false;
                    CloseWidgetStatus.MessageBoxResult = MessageBoxResult.Yes;
                    // CloseTag shows dialogs and touches windows, so it is marshalled to the UI
                    // thread and the worker waits for it to finish.
                    Application.Current.Dispatcher.Invoke((Action)(() => this.CloseTag()));
                    try
                    {
                        diagInfo = LoadDevice(deviceNode, out _DataSourceConnector);
                    }
                    catch (Exception ex)
                    {
                        // Unlike the first attempt, a failed retry explicitly resets the result to
                        // Bad, so a success from the first load is not reported.
                        diagInfo = new DiagnosticInfo(StatusCode.Bad);
                        Log.ErrorException("Exception occurred while loading device.:: LoadDevice(deviceNode, out _DataSourceConnector) ", ex);
                    }
                }
            }

            // _Device is only non-null here after a load produced a device. The launched node and
            // the database flag are recorded only then.
            if (_Device != null)
            {
                this.LaunchedDeviceNode = deviceNode;
                _Device.IsDataBaseNodeSelected = deviceNode.DeviceTag.Equals(DPI.Common.DeviceTag.DataBase) ? true : false;
            }

            e.Result = diagInfo;
        }

        /// <summary>
        /// Called when background device creation. is complete. 
        /// Handles out-come of device creation when it completes.
        /// </summary>
        private void OnWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // On error the tree selection is refreshed, a message is chosen and shown, and the
            // connector is disconnected and cleared. On success only _IsDeviceLaunched is set. The
            // progress window is closed in both cases.
            DiagnosticInfo diagInfo = e.Result as DiagnosticInfo;

            if (StatusCode.IsError(diagInfo.StatusCode))
            {
                this.OnTreeItemSelected();
                string errorMessageForTcpConnection = string.Empty;

                // A TCP connection whose result carries Data reports a generic disconnected
                // message. Any other error uses the diagnostic's own text.
                if (SelectedDeviceNode != null && SelectedDeviceNode.DeviceInfo != null && diagInfo.Data != null && SelectedDeviceNode.DeviceInfo["CONNECTIONTYPE"].Contains("tcp"))
                {
                    errorMessageForTcpConnection = UC.AppResourceProvider.GetString("res_DeviceDisconnected");
                }
                else
                {
                    errorMessageForTcpConnection = diagInfo.AdditionalInfo;
                }

                // A stopped service overrides both messages above.
                if (!CheckServiceRunningStatus())
                {
                    errorMessageForTcpConnection = UC.AppResourceProvider.GetString("res_ServiceIsNotRunning");
                }

                // An empty AdditionalInfo with the service running produces no message box.
                if (!string.IsNullOrEmpty(errorMessageForTcpConnection))
                {
                    VAMessageBox.Show(ResourceProvider, errorMessageForTcpConnection
                   , "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                }                

                if (_DataSourceConnector != null && _DataSourceConnector.DataSource != null)
                {
                    _DataSourceConnector.DataSource.Disconnect();
                }
                // Cleared so that a failed load leaves no connector behind for the next launch.
                _DataSourceConnector = null;
            }
            else
            {
                _IsDeviceLaunched = true;
            }

            // Closed and disposed on both success and failure, and the field is nulled so the next
            // LaunchDevice creates a fresh window.
            if (_ProgressWindow != null)
            {
                _ProgressWindow.CloseWindow();
                _ProgressWindow.Dispose();
                _ProgressWindow = null;
            }
        }

        /// <summary>
        /// Check if the device is already loaded
        /// </summary>
        /// <param name="deviceNode"></param>
        /// <returns></returns>
        protected bool CheckForExistingDevice(DeviceNode deviceNode)
        {
            // A device counts as already loaded when its UID and protocol type match the loaded
            // data source identity.
            if (_Device != null && _Device.DataSource.Identity.UID == deviceNode.DeviceInfo.UID && deviceNode.DeviceInfo.ProtocolType == _Device.DataSource.Identity.ProtocolType)
            {
                return true;
            }
            else if (_Device != null && deviceNode.DeviceInfo.Address == _Device.DataSource.Identity.Address
                && deviceNode.DeviceInfo.DeviceTag == _Device.DataSource.Identity.DeviceTag && deviceNode.DeviceInfo.DeviceModel == _Device.DataSource.Identity.DeviceModel
                && deviceNode.DeviceInfo.UID == _Device.DataSource.Identity.UID
                && deviceNode.DeviceInfo.ProtocolType == _Device.DataSource.Identity.ProtocolType)
            {
                return true;
            }

            else
            {
                // Close current device view when a new one is selected
                CloseWidgetStatus.IsWidgetCloseAttempted = false;
                CloseWidgetStatus.MessageBoxResult = MessageBoxResult.Yes;
                // Any other node causes the current device to be closed, with a Yes result preset.
                // CloseTag returns true only when the device was kept open, and false when it
                // closed or no device was loaded.
                return this.CloseTag();
            }
        }

        /// <summary>
        /// This method checks widgetcontroller IsHotItem property  to know whether DeviceConfiguration can close or not
        /// </summary>
        /// <returns></returns>
        private bool IsHotItemPresent()
        {
            bool isHotItem = false;
            // Reads only the first widget of the device's widget set.
            WidgetControl widgetControl = _Device.WidgetCollection[0].Widget as WidgetControl;
            List<WidgetController> controllers = new List<WidgetController>();
            try
            {
                // A detailed setup layout contributes one controller per tab. Tabs without a
                // WidgetController add null, and those nulls are ignored by the check below.
                if (_Device.WidgetSetName == "DetailedSetUpWidget")
                {
                    TabControlLayout control = (widgetControl.Content) as TabControlLayout;

                    // A layout that is not a TabControlLayout is treated as having nothing
                    // pending.
                    if (control == null)
                    {
                        return false;
                    }
                    if (control.Items != null)
                    {
                        foreach (VATabItemControl item in control.Items)
                        {
                            object content = item.Content;
                            WidgetControl widget = content is WidgetControl ? content as WidgetControl : null;
                            WidgetController controller = widget != null && widget.Controller != null && widget.Controller is WidgetController ? widget.Controller as WidgetController : null;
                            controllers.Add(controller);
                        }
                    }
                }
                else if (_Device.WidgetSetName == "FactorySettingWidget")
                {
                    WidgetController widgetController = widgetControl.Controller as WidgetController;
                    controllers.Add(widgetController);
                }

                // True when any controller has at least one hot item. Other widget set names leave
                // the list empty, so the result is false.
                if (controllers.Any(w => w != null ? w.GetHotItems().Count != 0 : false))
                {
                    isHotItem = true;
                }
                else
                {
                    isHotItem = false;
                }
            }
            catch (Exception exc)
            {
                // Any exception is logged with thread id and method name, and the method returns
                // false as if nothing were pending.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name
                    + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                    MethodBase.GetCurrentMethod().Name, "Exception raised:" + exc.Message, exc);
            }
            return isHotItem;
        }

        /// <summary>
        /// Closes tag that is currently loaded. Includes closing the widget and freeing all
        /// resources.
        /// </summary>
        protected bool CloseTag()
        {
            // With nothing loaded there is nothing to close. The false result lets
            // CheckForExistingDevice go on to launch the new device.
            if (_Device == null)
                return false;

            _IsDeviceLaunched = false;

            string uid = _Device.Identity.UID.ToString();
            // Starts from the result stored by a previous call, so a None left by a declined
            // discard makes a later call return early below.
            MessageBoxResult rdmResult = CloseWidgetStatus.MessageBoxResult;

            // For a launched node in mode 2, the user is asked at most once whether to discard
            // pending changes. IsWidgetCloseAttempted records that the question was handled.
            if (LaunchedDeviceNode != null && LaunchedDeviceNode.Mode == 2 && !CloseWidgetStatus.IsWidgetCloseAttempted)
            {
                if (_Device.WidgetSetName == "DetailedSetUpWidget" || _Device.WidgetSetName == "FactorySettingWidget")
                {
                    if (IsHotItemPresent())
                    {
                        rdmResult = VAMessageBox.Show_YesNoHelp(_Device.ResourceProvider, _Device.ResourceProvider.GetString("res_RDMDiscardChanges")
                            , "res_ApplicationTitle", MessageIcon.InformationIcon, true);

                        // Keep the device open if the user does not want to discard the changes
                        if (rdmResult != MessageBoxResult.Yes)
                        {
                            // None marks the close as cancelled. It is stored so the caller and
                            // later calls see the device as still open, and true is returned.
                            rdmResult = MessageBoxResult.None;
                            CloseWidgetStatus.IsWidgetCloseAttempted = true;
                            CloseWidgetStatus.MessageBoxResult = rdmResult;
                            return true;
                        }
                    }
                }

                rdmResult = MessageBoxResult.Yes;
                // Yes tears the device down completely. No is used when the slave is meant to keep
                // running in the background, and keeps its connection.
                if (Convert.ToBoolean(GlobalSetting.GetSetting("IsRDMSlaveInBackground")))
                {
                    rdmResult = MessageBoxResult.No;
                }
                CloseWidgetStatus.IsWidgetCloseAttempted = true;
                CloseWidgetStatus.MessageBoxResult = rdmResult;
            }
            else if (!_Device.IsDataBaseNodeSelected)
            {
                // Other non-database devices leave setup mode first, and their Bluetooth live
                // polls are stopped.
                _Device.PromptAndExitSetupMode();
                // Cancel the worker threads that read bluetooth data periodically 
                _XTEBluetoothLivePollWorker?.CancelAsync();
                _RTSBluetoothLivePollWorker?.CancelAsync();
            }

            // A stored None means an earlier prompt cancelled the close, so the device is left
            // untouched.
            if (rdmResult == MessageBoxResult.None) return true;

            // If RDM Slave alone dialog box will prompt regarding it close or not
            if (!_Device.IsDataBaseNodeSelected && _Device.Identity.ContainsKey("CONNECTIONTYPE")
                && _Device.Identity["CONNECTIONTYPE"].Equals("dpi.modbus.serial.rtuSlave") && !CloseWidgetStatus.IsWidgetCloseAttempted)
            {
                rdmResult = VAMessageBox.Show_YesNoHelp(_Device.ResourceProvider, _Device.ResourceProvider.GetString("res_RDMSlaveCloseMessage")
                                   , "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                CloseWidgetStatus.IsWidgetCloseAttempted = true;
                CloseWidgetStatus.MessageBoxResult = rdmResult;
            }

            DeviceNode dbNode = GetDBNode(_Device.Identity.UID, true) as DeviceNode;
            if (dbNode != null)
            {
                // The database tree node for this device is marked as no longer opened or loaded.
                dbNode.IsDBDeviceOpened = dbNode.IsWidgetLoaded = false;
            }

            CloseOpenedWindows();

            // The availability check runs before teardown. Only an explicit false allows a
            // disconnect and disposal of the device's Unity container.
            bool? isDbCE = _Device.DataSource.IsDeviceAvilable(UserGroupModel.UserInfo.UserName, CurrentApplicationType.ISDTM);

            // Yes and No run the same teardown sequence, but only Yes disconnects the device. Any
            // other answer leaves _Device loaded, while the tree and UI still refresh below.
            if (rdmResult == MessageBoxResult.Yes)
            {
                _Device.Stop();
                _Device.Close();
                _Device.PausePolling();
                _Device.CloseWidget();
                _Device.DisposeDeviceUI();
                if (isDbCE == false)
                {
                    _Device.Disconnect();
                    if (_DeviceUnityContainer != null)
                    {
                        _DeviceUnityContainer.Dispose(); _DeviceUnityContainer = null;
                    }
                }
                _Device = null;
            }
            else if (rdmResult == MessageBoxResult.No)
            {
                _Device.Stop();
                _Device.Close();
                _Device.PausePolling();
                _Device.CloseWidget();
                _Device.DisposeDeviceUI();
                if (isDbCE == false)
                {
                    if (_DeviceUnityContainer != null)
                    {
                        _DeviceUnityContainer.Dispose(); _DeviceUnityContainer = null;
                    }
                }
                _Device = null;
            }

            // The selected node and the closed device's icon are refreshed through the update
            // event. The uid was captured earlier because _Device may already be null here.
            if (SelectedDeviceNode != null && _UpdateControlEvent != null)
            {
                _UpdateControlEvent.Publish(new WidgetInfo() { EventName = "OnWidgetLoadedUpdateEvent", ObjectNode = this.SelectedDeviceNode });
            }

            if (!string.IsNullOrEmpty(uid) && _UpdateControlEvent != null)
            {
                _UpdateControlEvent.Publish(new WidgetInfo() { EventName = "OnSelectedNodeIconUpdateEvent", ObjectNode = uid, ObjectInfo = "DeviceTagIcon" });
            }

            OnTreeItemSelected();
            UpdateUIControls();
            LaunchedDeviceNode = null;
            // False tells callers that the device is no longer blocking a new launch.
            return false;
        }

        /// <summary>
        /// Closes the child windows that are still open.
        /// </summary>
        protected void CloseOpenedWindows()
        {
            int windowCount = 0;
            // Nothing is done while only one window is open.
            if (Application.Current.Windows.Count > 1)
            {
                foreach (Window childWindow in Application.Current.Windows)
                {
                    if (childWindow != null)
                    {
                        // The first window in enumeration order is exempt from this rule. Each
                        // later window whose Tag is true, or that is not topmost, is closed.
                        if (windowCount > 0 && childWindow.Tag != null)
                        {
                            if ((bool)childWindow.Tag || !childWindow.Topmost)
                            {
                                childWindow.Close();
                                windowCount++;
                                continue;
                            }
                        }
                        // Progress, dock/undock and screenshot windows are closed wherever they
                        // appear in the list, including the first position.
                        if (childWindow is VAProgressWindow || childWindow is DockUndockWindow || childWindow is ActuatorDisplayScreenshotWindow)
                        {
                            childWindow.Close();
                        }
                    }
                    // Counts every window visited, so only the first one escapes the Tag rule.
                    windowCount++;
                }
            }
        }
    }

}
