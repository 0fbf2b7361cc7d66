/*
 * Handles the navigation tree's widget and icon work: loading a widget onto the current device,
 * keeping Bluetooth links alive with background polls, a 60-day check against a registry install
 * date, context-menu setup, expand/collapse, choosing a configuration path and looking up icons.
 * LoadWidget first shuts down any widget already on the device. It may then switch certain models
 * to manufacturing mode and start a keep-alive worker, before loading the new widget, publishing a
 * loaded event and updating the node's icon. The two keep-alive workers share the _Device field
 * with the UI thread and stop when a read fails or cancellation is requested. Their completion
 * handlers unhook the worker and null its field, so a later call can start a fresh one. The icon
 * and path helpers read _SelectedNode, SelectedDeviceNode and _Device as they stand at call time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using DPI;
using DPI.Common;
using DPI.Data;
using DPI.Windows;
using Microsoft.Win32;
using PRINENOR.Controls.Events;
using VA.Database;
using Application = System.Windows.Application;

namespace PRINENOR.Controls.ViewModels
{
    /// <summary>
    /// Context menu functions for Navigation Viewer
    /// </summary>
    public partial class NavigationViewModel : BaseViewModel
    {
        /// <summary>
        /// Load Widget
        /// </summary>
        /// <param name="widgetName"></param>
        /// <param name="deviceNode"></param>
        private void LoadWidget(string widgetName, DeviceNode deviceNode)
        {
            // Without a current device nothing happens, including the final widget load below.
            if (_Device == null) return;

            // An empty WidgetSetName means no widget is loaded yet, so only the logo view is
            // removed; otherwise the loaded widget and its windows are shut down first.
            if (string.IsNullOrEmpty(_Device.WidgetSetName))
            {
                RemoveLogoView();
            }
            else
            {
                // Teardown order: open windows, then the device connection, inspection variables
                // and polling, and finally the widget itself, all before the new widget name is
                // assigned further down.
                CloseOpenedWindows();
                _Device.Close();

                // Remove all the Inspection Configurations 
                _Device.ClearVariableCollection();
                _Device.PausePolling();
                _Device.CloseWidget();
            }

            // If Device Model type is Smart XTE3000 and Connection type is Smart XTE bluetooth or RS232COM bluetooth restablish the Bluetooth connection
            if (_Device != null && _Device.Identity != null)
            {
                // Only these five model strings qualify for the XTE-style Bluetooth keep-alive;
                // the comparison is exact and case-sensitive.
                if (_Device.Identity.DeviceModel == "ICON2000" || _Device.Identity.DeviceModel == "ICON3000" || _Device.Identity.DeviceModel == "EFS" || 
                    _Device.Identity.DeviceModel == "XTE3000" || _Device.Identity.DeviceModel == "F01")
                {
                    // When a database node is selected rather than a live device, no Bluetooth
                    // work is done.
                    if (!_Device.IsDataBaseNodeSelected)
                    {
                        // Matches the Bluetooth connection type, or the RS232 type when the
                        // identity marks its COM port as Bluetooth.
                        if (_Device.Identity.ConnectionType.Equals("dpi.xters232.serial.bluetooth") || (_Device.Identity.ConnectionType.Equals("dpi.xters232.serial.rs232") &&
                            _Device.Identity.BluetoothCOMPort == true))
                        {
                            //If ICON 2000 and param. set version (DPS version) >= 7.03; it means the DSV file is updated to enter into the manufacturing mode for the unlocked device. 
                            //If ICON 3000/XTE 3000 and param. set version (DPS version) >= 9.04; it means the DSV file is updated to enter into the manufacturing mode for the unlocked device. 

                            if (_Device.Identity.ContainsKey("PARAMETERSETVERSION") && _Device.Identity.ConnectionType.Equals("dpi.xters232.serial.bluetooth"))
                            {
                                // ParameterSetVersion is converted to a string and parsed as
                                // System.Version, so it must be a dotted number for this
                                // constructor to succeed.
                                Version DsvVersion = new Version(Convert.ToString(_Device.Identity.ParameterSetVersion));
                                // Versions compare numerically by component. For example, ICON2000
                                // at 7.10 has minor 10 > 3, so CompareTo(7.03) is positive and
                                // manufacturing mode is set; ICON3000 at 9.03 compares below 9.04
                                // and is not.
                                if (((_Device.Identity.DeviceModel.Equals("ICON2000")) && (DsvVersion.CompareTo(new Version("7.03")) >= 0)) ||
                                    ((_Device.Identity.DeviceModel.Equals("EFS") || _Device.Identity.DeviceModel.Equals("F01")) &&
                                    ((DsvVersion.CompareTo(new Version("7.03")) >= 0) || (DsvVersion.CompareTo(new Version("9.44")) >= 0))) ||
                                    ((_Device.Identity.DeviceModel.Equals("ICON3000") || _Device.Identity.DeviceModel.Equals("XTE3000")) && (DsvVersion.CompareTo(new Version("9.04")) >= 0)))
                                {
                                    // Writing to VA_SetToManufacturer happens only when the
                                    // version gate passes; the keep-alive below starts either way.
                                    _Device?.Write("VA_SetToManufacturer", true); //Set to Manufacturing mode.
                                }
                            }

                            // Starts the 5-second XTE keep-alive worker unless one is already
                            // running.
                            MakeXTELiveBluetoothConnection();
                        }
                    }
                }
            }

            // If Device Model type is RTS and Connection type is Smart RTS bluetooth or RS232COM bluetooth restablish the Bluetooth connection
            if (_Device != null && _Device.Identity != null && _Device.Identity.DeviceModel == "RTS" && !_Device.IsDataBaseNodeSelected)
            {
                // For RTS the test also passes for any protocol type that is neither Wireless nor
                // Sensor, whatever the connection type.
                if (_Device.Identity.ConnectionType.Equals("dpi.rtsacp.serial.bluetooth") || (_Device.Identity.ConnectionType.Equals("dpi.rtsacp.serial.rtsacp") &&
                            _Device.Identity.BluetoothCOMPort == true) || (!_Device.Identity.ProtocolType.Equals(ProtocolType.Wireless.ToString()) &&
                            !_Device.Identity.ProtocolType.Equals(ProtocolType.Sensor.ToString())))
                {
                    //Get VA_Wireless variable to compare it
                    ItemValueResult VaWireless = null;
                    DiagnosticInfo VaWirelessDiagnosticInfo = null;
                    DPI.Data.Item Item = new DPI.Data.Item("VA_Wireless");

                    // Reads VA_Wireless with up to 3 retries; a failed read or a null result
                    // returns from the method before the new widget name is set or loaded.
                    if (StatusCode.IsGood(_Device?.Read(new OperationContext { NumberOfRetry = 3 }, Item, out VaWireless, out VaWirelessDiagnosticInfo)) && (VaWireless != null))
                    {
                        // Values below 4 start the RTS keep-alive. For example, 3 starts it; 4 or
                        // more skip it, but the widget still loads.
                        if (Convert.ToInt32(VaWireless.Value) < 4)
                        {
                            MakeRTSLiveBluetoothConnection();
                        }
                    }
                    else
                    {
                        return;
                    }
                }
            }

            // Setting a non-empty name here is what makes the next LoadWidget call take the
            // teardown branch instead of removing the logo view.
            _Device.WidgetSetName = widgetName;
            _Device.LoadWidget();

            if (SelectedDeviceNode != null)
            {
                // GetConfigurationPath checks this flag before handing out the device's own
                // configuration path.
                SelectedDeviceNode.IsWidgetLoaded = true;
                _UpdateControlEvent.Publish(new WidgetInfo() { EventName = "OnWidgetLoadedUpdateEvent", ObjectNode = SelectedDeviceNode } );
            }

            // The icon target is found by the UID string of the deviceNode argument, not
            // SelectedDeviceNode, and is set to MagnifireTagIcon.
            UpdateSelectedNodeIcon(new WidgetInfo() { EventName = "OnSelectedDBNodeIconUpdateEvent", ObjectNode = deviceNode.DeviceInfo.UID.ToString(), ObjectInfo = "MagnifireTagIcon" });
        }

        /// <summary>
        /// Checks whether the current date is within 60 Days of last update of software
        /// </summary>
        /// <returns></returns>
        private bool IsDemoPeriodValid()
        {
            // regFound records whether the machine key gave a date, so the current-user key is
            // only tried when it did not.
            RegistryKey root = null; bool regFound = false; DateTime lastUpdatedDate = default(DateTime);
            try
            {
                //Check in Local Machine Key
                root = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{85DA4977-2F9E-4C6A-9754-8C2A0F733F12}", true);
                // The key is opened writable; a missing key, a missing value or an unparsable date
                // all leave regFound false.
                if (root != null && GetLastUpdatedDate(root, out lastUpdatedDate))
                {
                    regFound = true;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged with the thread id and an Assembly.Type.Method label, and the
                // current-user key is still tried afterwards.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Exception occurred while reading local registry key. Exception: ", ex);
            }
            try
            {
                if (!regFound) //Read from Current User
                {
                    // Fallback location read only when the machine key gave no usable date.
                    root = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\CYTATIX Controls\DCMlink\DCMlink License Wizard\Setting", true); //QLM Key
                    if (root != null && GetLastUpdatedDate(root, out lastUpdatedDate))
                    {
                        regFound = true;
                    }

                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Exception occurred while reading current registry key. Exception: ", ex);
            }

            // A default DateTime means neither key produced a date, so the result is false.
            if (lastUpdatedDate != default(DateTime))
            {
                DateTime localDate = DateTime.Now;
                // Both times are local. For example, an install 59.5 days ago gives 59.5 < 60 and
                // returns true; exactly 60 days returns false.
                if (localDate.Subtract(lastUpdatedDate).TotalDays < 60) //Check whether software is in 60 days trail period
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the last updated date of the Software from the given registry key
        /// </summary>
        /// <param name="root"></param>
        /// <param name="lastUpdatedDate"></param>
        /// <returns></returns>
        private bool GetLastUpdatedDate(RegistryKey root, out DateTime lastUpdatedDate)
        {
            try
            {
                if (root != null)
                {
                    // InstallDate must be exactly eight digits in year, month, day order with no
                    // separators; a missing value becomes an empty string and fails the parse.
                    return DateTime.TryParseExact(Convert.ToString(root.GetValue("InstallDate")),
                        "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None,
                        out lastUpdatedDate);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Exception occurred while reading Last updated date ", ex);
            }

            // On a null key or an exception, the out value is DateTime.MinValue, which
            // IsDemoPeriodValid treats as no date.
            lastUpdatedDate = new DateTime();
            return false;
        }
        # region Smart XTE3000 and Smart RTS3000 Bluetooth device Keep polling functions


        /// <summary>
        /// This function is for fire the Background worker
        /// </summary>
        private void MakeXTELiveBluetoothConnection()
        {
            // A non-null field means a worker is still running; only the completion handler clears
            // it, so this method never starts a second XTE worker alongside one that is running.
            if (_XTEBluetoothLivePollWorker == null)
            {
                _XTEBluetoothLivePollWorker = new BackgroundWorker();
                _XTEBluetoothLivePollWorker.WorkerSupportsCancellation = true;
                _XTEBluetoothLivePollWorker.DoWork += OnKeepPollingXTEBTActuatorWork;
                _XTEBluetoothLivePollWorker.RunWorkerCompleted += OnKeepPollingXTEBTActuatorWorkCompleted;
                _XTEBluetoothLivePollWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        ///This function is for fire the Background worker
        /// </summary>
        private void MakeRTSLiveBluetoothConnection()
        {
            // Same single-worker rule as the XTE case, using the RTS field and handlers.
            if (_RTSBluetoothLivePollWorker == null)
            {
                _RTSBluetoothLivePollWorker = new BackgroundWorker();
                _RTSBluetoothLivePollWorker.WorkerSupportsCancellation = true;
                _RTSBluetoothLivePollWorker.DoWork += OnKeepPollingRTSBTActuatorWork;
                _RTSBluetoothLivePollWorker.RunWorkerCompleted += OnKeepPollingRTSBTActuatorWorkCompleted;
                _RTSBluetoothLivePollWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Background worker function for xte bluetooth keep poll
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnKeepPollingXTEBTActuatorWork(object sender, DoWorkEventArgs e)
        {
            // Checked once at start; if a database node is selected, the work ends at once and the
            // completion handler clears the field.
            if (_Device != null && !_Device.IsDataBaseNodeSelected)
            {
                // The loop ends on cancellation, on the field becoming null, or on a failed read
                // below.
                while (_XTEBluetoothLivePollWorker != null && !_XTEBluetoothLivePollWorker.CancellationPending)
                {
                    // Waits 5 seconds between reads; the read itself also asks for a 5000 special
                    // delay.
                    Thread.Sleep(5000);
                    // While data monitoring is active the read is skipped, but the loop keeps
                    // running.
                    if (_Device != null && !_Device.IsDataMonitoring)
                    {
                        ItemValueResult VaVersionID = null;
                        DiagnosticInfo VaVersionIDDiagnosticInfo = null;
                        DPI.Data.Item Item = new DPI.Data.Item("VA_SoftwareVersionID");
                        // VA_SoftwareVersionID is read only to keep the link busy; a non-good
                        // status stops polling.
                        if (!StatusCode.IsGood(_Device?.Read(new OperationContext { NumberOfRetry = 3, SpecialRequiredDelay = 5000 }, Item, out VaVersionID, out VaVersionIDDiagnosticInfo)))
                            break;
                    }
                }
            }
        }

        /// <summary>
        ///  Used to stop Background worker
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnKeepPollingXTEBTActuatorWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Unhooks both handlers before disposing, then nulls the field so
            // MakeXTELiveBluetoothConnection can create a new worker.
            if (_XTEBluetoothLivePollWorker != null)
            {
                _XTEBluetoothLivePollWorker.DoWork -= OnKeepPollingXTEBTActuatorWork;
                _XTEBluetoothLivePollWorker.RunWorkerCompleted -= OnKeepPollingXTEBTActuatorWorkCompleted;
                _XTEBluetoothLivePollWorker.Dispose();
                _XTEBluetoothLivePollWorker = null;
            }
        }

        /// <summary>
        /// Background worker function for rts bluetooth keep poll
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnKeepPollingRTSBTActuatorWork(object sender, DoWorkEventArgs e)
        {
            // Same start condition as the XTE worker; with a database node selected the work ends
            // at once.
            if (_Device != null && !_Device.IsDataBaseNodeSelected)
            {
                while (_RTSBluetoothLivePollWorker != null && !_RTSBluetoothLivePollWorker.CancellationPending)
                {
                    // The RTS link is polled every 2 seconds with no extra special delay.
                    Thread.Sleep(2000);
                    if (_Device != null && !_Device.IsDataMonitoring)
                    {
                        ItemValueResult itemResult =null;
                        DiagnosticInfo diagnosticInfo = null;
                        Item item = new Item("VA_ProtocolVersion");
                        // VA_ProtocolVersion is read with 3 retries; a non-good status stops
                        // polling.
                        if (!StatusCode.IsGood(_Device?.Read(new OperationContext { NumberOfRetry = 3 }, item, out  itemResult, out  diagnosticInfo)))
                            break;
                    }
                }
            }
        }

        /// <summary>
        ///  Used to stop Background worker
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnKeepPollingRTSBTActuatorWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Unhooks both handlers, disposes the worker and nulls the field so a new RTS worker
            // can be started later.
            if (_RTSBluetoothLivePollWorker != null)
            {
                _RTSBluetoothLivePollWorker.DoWork -= OnKeepPollingRTSBTActuatorWork;
                _RTSBluetoothLivePollWorker.RunWorkerCompleted -= OnKeepPollingRTSBTActuatorWorkCompleted;
                _RTSBluetoothLivePollWorker.Dispose();
                _RTSBluetoothLivePollWorker = null;
            }
        }
        #endregion



        /// <summary>
        /// Event call for Right mouse click on the tree view
        /// </summary>
        /// <param name="node"></param>
        /// <param name="deviceConfigurationPath"></param>
        public virtual void OnMouseRightButtonDown(INode node, string deviceConfigurationPath)
        {
            // An empty path creates no new menu, and the previous ContextMenuViewModel stays in
            // place.
            if (string.IsNullOrEmpty(deviceConfigurationPath))
                return;

            // A fresh menu view model is built on each right-click, carrying the device tag and
            // current monitoring state.
            this.ContextMenuViewModel = new ContextMenuViewModel(UnityContainer
                , _Device, EventAggregator, ResourceProvider, deviceConfigurationPath, node, GetDeviceTag(node), GetMonitoringStatus());
        }

        /// <summary>
        /// Get Device Monitoring Status
        /// </summary>
        /// <returns></returns>
        private bool GetMonitoringStatus()
        {
            // Monitoring is reported only for these five widget sets; any other widget, or no
            // device, gives false even when the device is monitoring.
            if (_Device == null ||
                (_Device.WidgetSetName != "StatusMonitorWidget" && _Device.WidgetSetName != "ValveControlWidget" &&
                _Device.WidgetSetName != "TimestampAdvancedDiagnosticsWidget" &&
                _Device.WidgetSetName != "ElapsedTimeAdvancedDiagnosticsWidget" &&
                _Device.WidgetSetName != "PositionAdvancedDiagnosticsWidget"))
                return false;

            return _Device.IsDataMonitoring;
        }

        /// <summary>
        /// Get Device Tag
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private string GetDeviceTag(INode node)
        {
            // The tag comes from the current device's identity; without a device or identity it is
            // empty.
            if (_Device != null && _Device.Identity != null)
                return _Device.Identity.DeviceTag;

            return string.Empty;
        }

        /// <summary>
        /// Expand / collap all nodes 
        /// </summary>
        public void SetExpandProperty()
        {
            // Each top-level node gets IsExpand, then its descendants are set recursively.
            if (Root == null) return;
            Root.ForEach(R =>
            {
                R.IsExpanded = IsExpand;
                if (R.Childrens != null && R.Childrens.Count > 0)
                {
                    SetExpandProperty(R.Childrens);
                }
            });
        }

        /// <summary>
        /// Expand / collapse the given nodes and their children
        /// </summary>
        /// <param name="nodeList"></param>
        private void SetExpandProperty(List<INode> nodeList)
        {
            // Depth-first recursion; an exception on one node is logged and its siblings are still
            // processed.
            nodeList.ForEach(R =>
            {
                try
                {
                    R.IsExpanded = IsExpand;
                    if (R.Childrens != null && R.Childrens.Count > 0)
                    {
                        SetExpandProperty(R.Childrens);
                    }

                }
                catch (Exception ex)
                {
                    Log.ErrorException("Error Occured while expanding Navigation Tree View: " + R.DisplayString, ex);
                }

            });

        }

        /// <summary>
        /// Get cofiguration file of the device
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public string GetConfigurationPath(object node)
        {
            string configurationPath = string.Empty;
            // The shared framework configuration is the default when no device matches.
            configurationPath = "Repositories\\FrameworkConfiguration.xml";
            if (_Device != null && _SelectedNode != null && _SelectedNode.IsSelected && _SelectedNode is DeviceNode && SelectedDeviceNode != null)
            {
                // The device path is returned when the selected node is the same device node as
                // SelectedDeviceNode by Guid and UID and has a widget loaded.
                if (_SelectedNode.Guid.Equals(SelectedDeviceNode.Guid) && _Device.Identity.UID == SelectedDeviceNode.DeviceInfo.UID && SelectedDeviceNode.IsWidgetLoaded)
                {
                    configurationPath = _Device.DeviceConfigurationPath;
                    return configurationPath;
                }
            }
            // Otherwise the node argument can still pick the device path if its UID matches the
            // current device.
            if (_Device != null && node is DeviceNode && (node as DeviceNode).DeviceInfo.UID == _Device.Identity.UID)
            {
                configurationPath = _Device.DeviceConfigurationPath;
            }
            return configurationPath;
        }

        /// <summary>
        /// Check for valid device
        /// </summary>
        /// <returns></returns>
        private bool CheckForSelectedNode()
        {
            // True only for a selected device node whose COM port equals the current device's
            // port.
            if (_Device != null && _SelectedNode != null && _SelectedNode.IsSelected && _SelectedNode is DeviceNode && _Device.Identity.Port == _SelectedNode.ComPort)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get the icon for a Device Node
        /// </summary>
        /// <param name="isSupported"></param>
        /// <returns></returns>
        public ImageSource GetDeviceNodeIcon(bool isSupported)
        {
            // Unsupported devices get the placeholder icon.
            if (!isSupported)
                return GetIcon("PlaceHolderIcon");

            return GetIcon("DeviceTagIcon");
        }

        /// <summary>
        /// Get icon for the device in navigation
        /// </summary>
        /// <param name="imageName"></param>
        /// <returns></returns>
        public ImageSource GetIcon(string imageName)
        {
            try
            {
                // FindResource throws when the key is not found, so the catch falls back to
                // PlaceHolderIcon; a resource that isn't an ImageSource yields null through the as
                // cast.
                return Application.Current.FindResource(imageName) as ImageSource;
            }
            catch (Exception)
            {
                return Application.Current.FindResource("PlaceHolderIcon") as ImageSource;
            }
        }

        /// <summary>
        /// Update Selected Node Icon when Widget is loaded / Unloaded
        /// </summary>
        /// <param name="widgetInfo"></param>
        public void UpdateSelectedNodeIcon(WidgetInfo widgetInfo)
        {
            // ObjectNode identifies the target node and ObjectInfo carries the icon name; without
            // both, nothing is updated.
            if (widgetInfo == null || widgetInfo.ObjectNode == null || string.IsNullOrEmpty(widgetInfo.ObjectInfo))
                return;

            string iconName = widgetInfo.ObjectInfo;
            bool isWidgetIconUpdated = false;

            if (Root == null) return;

            foreach (var node in Root)
            {
                // Stops at the first top-level node whose subtree reports the update, so later
                // roots are not searched.
                if (!isWidgetIconUpdated)//Continue to find the Target Node and do not iterate more nodes if found
                {
                    isWidgetIconUpdated = UpdateSelectedNodeIcon(node.Childrens, widgetInfo.ObjectNode, iconName);
                }
                else
                {
                    break;
                }
            }
        }
    }
}
