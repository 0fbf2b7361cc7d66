/*
 * Dispatches widget events by name to tag, network, device-parameter, firmware and service
 * actions, and opens device popups with guards around calibration windows. UpdateEvent does
 * nothing while _IsActive is false, and most cases build a view or model, run it, then dispose it
 * before leaving the switch. Firmware download picks one of three upgrade dialogs from the
 * selected node's model, protocol and connection type. Service restart checks the Windows service
 * status, starts the service through a helper executable when it is not running, then reconnects
 * NetworkService and publishes a status event. DialogLaunch relies on the shared _Device and
 * _SelectedDeviceNode, and puts some models into setup mode before calibration and takes them out
 * afterwards.
 */
#region Using Directives
using DPI;
using DPI.Common;
using DPI.Controls;
using DPI.Core;
using DPI.Localization;
using DPI.Network;
using DPI.UI;
using DPI.Windows;
using Microsoft.Practices.Composite.Events;
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using PRINENOR.Controls.Events;
using PRINENOR.Controls.Helpers;
using PRINENOR.Core;
using PRINENOR.Database;
using PRINENOR.HART;
using PRINENOR.Modbus;
using PRINENOR.RTSACP;
using PRINENOR.XTERS232;
using System.Windows.Controls.Ribbon;
using PRINENOR.Core.Log.ServiceReference;
using PRINENOR.Core.Log;
using PRINENOR.Controls.Views;
using PRINENOR.Controls.Views.FirmwareUpgrade;
using PRINENOR.Controls.Views.XTERS232FirmwareUpgrade;
using DPI.Hart.Core;
using DPI.Hart.RSP.ServiceReference;
using PRINENOR.FF;
#endregion

namespace PRINENOR.Controls.ViewModels
{
    public partial class NavigationViewModel : BaseViewModel
    {
        #region Public Methods

        /// <summary>
        /// Event names that match no case fall through the switch and have no effect.
        /// </summary>
        public override void UpdateEvent(WidgetInfo widgetInfo)
        {
            // While _IsActive is false every event is dropped here, before any case runs.
            if (!_IsActive)
            {
                return;
            }
            
            switch (widgetInfo.EventName)
            {
                case "CloseTag":
                    CloseTag();
                    break;
                // All four network-check events share one handler. The model gets the clicked node
                // and the first root node, or null when Root is empty. It is disposed right after
                // Initialize, so it is used only for the length of that call.
                case "CheckNetwork":
                case "CheckHartNetwork":
                case "CheckXTERS232Network":
                case "CheckModbusNetwork":
                    {
                        var checkNetwork = new CheckNetworkModel(this.UnityContainer, this.EventAggregator, this.ResourceProvider, widgetInfo.ObjectNode, Root.FirstOrDefault());
                        checkNetwork.Initialize();
                        checkNetwork.Dispose();
                    }
                    break;
                case "Rebuild":
                    {
                        // Only peripheral nodes can be rebuilt. For any other node type the cast
                        // gives null and this case does nothing.
                        var node = widgetInfo.ObjectNode as IOPeriPheralNode;
                        if (node != null)
                        {                           
                            // The node's connection properties, in text form, name the port to
                            // test. The rebuild view opens only when the port reports a good
                            // status.
                            DiagnosticInfo diagnosticInfo = NetworkService.IsComPortFree(node.ConnectionProperties.ToString());
                            {
                                if (StatusCode.IsGood(diagnosticInfo.StatusCode))
                                {
                                    // No method is called between construction and Dispose, so
                                    // whatever the view does happens inside its constructor.
                                    new RebuildHartNetworkView(this.UnityContainer, this.EventAggregator, this.ResourceProvider, widgetInfo.ObjectNode).Dispose();
                                }
                                else
                                {
                                    // When the port is busy or unusable, the diagnostic's
                                    // additional info is shown as the error text instead of a
                                    // resource key.
                                    VAMessageBox.Show(this.ResourceProvider, diagnosticInfo.AdditionalInfo, "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                                }
                            }
                        }
                    }
                    break;

                // The event name picks the protocol, which is passed as an int. NewFFTag is the
                // only name that none of the comparisons match, so it falls to
                // FOUNDATION_FIELDBUS. ModifyTag passes false with the node's name, mode and node,
                // while this call passes true, an empty name and a null node.
                case "NewFFTag":
                case "NewModbusTag":
                case "NewHartTag":
                case "NewXTERS232Tag":
                case "NewRTSACPBluetoothTag":
                    new TagNewModifyView(this.UnityContainer, this.EventAggregator, this.ResourceProvider, true,
                        string.Empty, (int)(widgetInfo.EventName == "NewHartTag" ? ProtocolType.HART
                        : widgetInfo.EventName == "NewModbusTag" ? ProtocolType.MODBUS
                        : widgetInfo.EventName == "NewXTERS232Tag" ? ProtocolType.XTERS232
                        : widgetInfo.EventName == "NewRTSACPBluetoothTag" ? ProtocolType.RTSACP
                        : ProtocolType.FOUNDATION_FIELDBUS), null).Dispose();
                    break;
                case "ModifyTag":
                    {
                        INode tagNode = this.GetNode(widgetInfo.ObjectNode);
                        var node = tagNode as DeviceNode;
                        // A tag whose device UID matches the currently connected _Device cannot be
                        // modified. The user gets an error, and the return has the same effect as
                        // leaving the switch.
                        if ((_Device != null) && (node != null) && (node.DeviceInfo != null) &&
                            (node.DeviceInfo.UID == _Device.Identity.UID))
                        {
                            VAMessageBox.Show(this.ResourceProvider, "res_ModifyDeleteTagInfo", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                            return;
                        }
                        else
                        {
                            // Every other node opens the modify view with its current display name
                            // and mode, including nodes that are not DeviceNode, for which the UID
                            // check does not apply.
                            new TagNewModifyView(this.UnityContainer, this.EventAggregator, this.ResourceProvider, false,
                                tagNode.DisplayString, tagNode.Mode, tagNode).Dispose();
                        }
                    }
                    break;
                case "OnDeviceParamsUpdateEvent":
                    UpdateDeviceParams(widgetInfo);
                    break;
                case "OnPreferenceSettingEvent":
                    // The setting is parsed from its string form. Text other than a Boolean
                    // literal makes Convert.ToBoolean throw, and a null setting fails at ToString.
                    SupportOnlyVADevices = Convert.ToBoolean(GlobalSetting.GetSetting("ShowOnlyVendorSupportedDevices").ToString());
                    break;
                case "FirmwareDownload":
                    // Convert.ToBoolean on an object turns null into false, so a missing setting
                    // counts as the service not running. The user is told, and no upgrade dialog
                    // opens.
                    if (!Convert.ToBoolean(GlobalSetting.GetSetting("IsServiceRunning")))
                    {
                        VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider,
                        "res_ServiceIsNotRunning", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                        return;
                    }

                    // Check for display screenshot window instance, if the window is open, then show the popup to close that window to proceed firmware download process further.
                    var uiWindowOpen = false;
                    // The scan runs only when more than one application window is open. It stops
                    // at the first screenshot window it finds.
                    if (Application.Current.Windows.Count > 1)
                    {
                        foreach (Window item in Application.Current.Windows)
                        {
                            if (item is ActuatorDisplayScreenshotWindow)
                            {
                                // A minimized screenshot window is restored so the user can see
                                // which window has to be closed before continuing.
                                item.WindowState = WindowState.Normal;
                                uiWindowOpen = true;
                                break;
                            }
                        }
                    }

                    if (uiWindowOpen)
                    {
                        // The localized title of the screenshot window is inserted into the first
                        // placeholder of the localized message template.
                        VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider,
                        string.Format(AppLocalizationConverter.AppResourceProvider.GetString("res_CloseDisplayWindowBeforeFirmwareDownload"),AppLocalizationConverter.AppResourceProvider.GetString("res_ActuatorDisplayScreenshot")) , "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                        return;
                    }

                    // A null widget, a null object node, or a node that is not a DeviceNode skips
                    // every upgrade dialog and just leaves the switch.
                    var deviceNode = widgetInfo != null && widgetInfo.ObjectNode != null ? this.GetNode(widgetInfo.ObjectNode) as DeviceNode : null;
                    if (deviceNode != null)
                    {
                        // The listed actuator models are checked first for the serial or Bluetooth
                        // upgrade path. A listed model that matches neither the protocol nor the
                        // connection type falls through to the RTS check and then to the generic
                        // view.
                        string deviceModel = deviceNode.DeviceInfo.DeviceModel;
                        // The model is read from the selected node for every check.
                        if (deviceModel == ActuatorModelType.REXA3.ToString()
                            || deviceNode.DeviceInfo.DeviceModel == ActuatorModelType.EHO.ToString()
                            || deviceModel == ActuatorModelType.EHO2.ToString()
                            || deviceModel == ActuatorModelType.ESR.ToString()
                            || deviceModel == ActuatorModelType.MSR.ToString())
                        {

                            // ProtocolType and ConnectionType are compared as strings, so a match
                            // needs the exact spelling and case of the enum name or the Bluetooth
                            // connection identifier.
                            var protocol_type = deviceNode.DeviceInfo.ProtocolType;
                            // Bluetooth-connected units use the XTERS232 upgrade dialog even when
                            // their protocol type is reported otherwise. The dialog works on the
                            // connected _Device, not on deviceNode.
                            if (protocol_type.Equals(ProtocolType.XTERS232.ToString()) || deviceNode.DeviceInfo.ConnectionType.Equals("dpi.xters232.serial.bluetooth"))
                            {
                                // Leaving the switch once this dialog returns keeps the unit from
                                // also getting the generic upgrade view below.
                                var view = new XTERS232UpgradeFirmwareView(this.UnityContainer, this.EventAggregator, this.ResourceProvider, _Device);
                                // IsShowDialog decides whether the modal dialog appears. When it
                                // is false the view is built but never shown, and the case still
                                // ends at the break below.
                                if (view.IsShowDialog)
                                {
                                    view.ShowDialog();
                                }
                                view = null;
                                break;
                            }
                        }

                        var device_model = deviceNode.DeviceInfo.DeviceModel;
                        // RTS units follow the same pattern with their own protocol and Bluetooth
                        // connection string. They open the RTS upgrade dialog against _Device and
                        // then leave the switch.
                        if (device_model == ActuatorModelType.RTS.ToString())
                        {
                            var protocol_type_rts = deviceNode.DeviceInfo.ProtocolType;
                            if (protocol_type_rts.Equals(ProtocolType.RTSACP.ToString()) || deviceNode.DeviceInfo.ConnectionType.Equals("dpi.rtsacp.serial.bluetooth"))
                            {
                                var view = new RTSUpgradeFirmwareView(this.UnityContainer, this.EventAggregator, this.ResourceProvider, _Device);
                                if (view.IsShowDialog)
                                {
                                    view.ShowDialog();
                                }
                                view = null;
                                break;
                            }
                        }

                        {
                            // Every remaining device node, including listed models that matched no
                            // specific path, gets the generic upgrade view. Unlike the two dialogs
                            // above, this view is given deviceNode rather than _Device.
                            var view = new UpgradeFirmwareView(this.UnityContainer, this.EventAggregator, this.ResourceProvider, deviceNode);
                            if (view.IsShowDialog)
                            {
                                view.ShowDialog();
                            }
                            view = null;
                        }
                    }
                    break;

                case "RestartDCMlinkService":
                    CheckServiceForStopAndStartServiceAgain();
                    break;
            }
        }

        /// <summary>
        /// The service is restarted only when it is not running; a running service only produces an
        /// information message. Exceptions from starting, resolving or reconnecting are logged and
        /// shown as a failed restart, so none of them reach UpdateEvent.
        /// </summary>
        private void CheckServiceForStopAndStartServiceAgain()
        {
            try
            {
                 bool isRunningStatus = CheckServiceRunningStatus();

                 if (!isRunningStatus)
                {
                    // StartService blocks the calling thread for five seconds after launching the
                    // helper. The reconnect below therefore starts only after that wait.
                    StartService();

                    if(NetworkService != null)
                    {
                        // When a reference is held, it is replaced with the container's current
                        // INetworkService registration before ReConnect is called on it.
                        NetworkService = UnityContainer.Resolve<INetworkService>();
                    }

                    NetworkService.ReConnect();

                    // A ServiceStatus event carrying true is published to subscribers. It is
                    // skipped if the event was never assigned.
                    if(_StatusUpdateEvent != null)
                    {
                        _StatusUpdateEvent.Publish(new StatusInfo() { Type = EventType.ServiceStatus, ObjectValue = true });
                    }

                    // The success message is shown only after ReConnect returns without throwing.
                    VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider,
                        AppLocalizationConverter.AppResourceProvider.GetString("res_DCMlinkServiceRestartedSuccess"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                }
                else
                {
                    VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider,
                        AppLocalizationConverter.AppResourceProvider.GetString("res_DCMlinkServiceAlreadyRunning"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                }                
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred while reconnecting the service ", ex);
                VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider,
                           AppLocalizationConverter.AppResourceProvider.GetString("res_DCMlinkServiceRestartedFailed"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
            }
        }

        /// <summary>
        /// Returns true only for the Running state. Stopped and pending states return false, and so
        /// does any exception, such as a service name that is not installed. The caller treats
        /// false as a reason to start the service.
        /// </summary>
        private bool CheckServiceRunningStatus()
        {
            try
            {
                ServiceController ctl = new ServiceController("DCMlinkService");
                // Refresh makes the Status read below come from the service control manager at
                // this moment.
                ctl.Refresh();

                if (ctl != null && ctl.Status == ServiceControllerStatus.Running)
                {
                    return true;
                }
            }
            catch(Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:"+ ex.Message, ex);
            }

            return false;
        }

        private void StartService()
        {
            try
            {                 
                using (Process processserv = new Process())
                {
                    // The helper executable is expected in the same directory as this assembly and
                    // is started with the START argument.
                    string path = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\StartDCMlinkService.exe";
                    processserv.StartInfo.FileName = path;
                    // The runas verb needs UseShellExecute set to true and asks Windows to run the
                    // helper elevated. If elevation is refused or the file is missing, Start
                    // throws, and the exception is logged and rethrown.
                    processserv.StartInfo.UseShellExecute = true;
                    processserv.StartInfo.Arguments = "START";
                    processserv.StartInfo.Verb = "runas";

                    processserv.Start();

                    // Wait for some time to update service settings from agent to service.
                    // This is inevitable due to the service start and agent side service status update to DB is async or (or the speed of the process is based on the operation system).

                    System.Threading.Thread.Sleep(5000);//5sec
                }
            }

            catch (System.InvalidOperationException ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "InvalidOperationException occurred while starting service ", ex);
                // Both handlers only log and rethrow, so the caller's catch decides what the user
                // sees.
                throw;
            }
            
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred while starting service ", ex);
                throw;
            }
        }
        

        /// <summary>
        /// The result is true only when a listed model reports an analog control mode. Every other
        /// model, and a null device or identity, returns false.
        /// </summary>
        private bool IsControlModeAnalog()
        {
            bool IsAnalogMode = false;

            if (_Device != null && _Device.Identity != null)
            {
                // Each model family compares against its own protocol's control-mode enumeration,
                // so the same integer can mean a different mode depending on the model.
                if (_Device.Identity.DeviceModel == "TEC2" 
                    || _Device.Identity.DeviceModel == "Model500"
                    || _Device.Identity.DeviceModel == "EHO")
                {
                    if (_Device.GetControlMode() == (int)FFBasicDefinitions.ControlModes.Analog)
                        IsAnalogMode = true;
                }
                else if (_Device.Identity.DeviceModel == "HQDCM32")
                {
                    if (_Device.GetControlMode() == (int)HartBasicDefinitions.ControlModes.Analog_Mode)
                        IsAnalogMode = true;
                }
                else if (_Device.Identity.DeviceModel == "M2CP")
                {
                    // Modbus
                    int m2cpCtrlMode = _Device.GetControlMode();
                    // The M2CP control mode is read once and interpreted according to the protocol
                    // text. Under Modbus, analog, hand-signal and manual-override modes count as
                    // analog. Under HART, analog and manual-override modes do. Any other protocol
                    // leaves the result false.
                    if (_Device.Identity.ProtocolType.Contains("Modbus"))
                    {
                        if (m2cpCtrlMode == (int)ModBusBasicDefinitions.ControlModes.Analog ||
                            m2cpCtrlMode == (int)ModBusBasicDefinitions.ControlModes.HandSignal ||
                            m2cpCtrlMode == (int)ModBusBasicDefinitions.ControlModes.ManualOverride)
                            IsAnalogMode = true;
                        else
                            IsAnalogMode = false;
                    }
                    else if (_Device.Identity.ProtocolType.Contains("HART"))//HART
                    {
                        if (m2cpCtrlMode == (int)HartBasicDefinitions.M2CPControlModes.Analog_Mode 
                            || m2cpCtrlMode == (int)HartBasicDefinitions.M2CPControlModes.ManualOverride_Mode)
                            IsAnalogMode = true;
                        else
                            IsAnalogMode = false;
                    }
                }
            }
            else
            {
                Log.Info("_Device object or _Device.Identity is null.");
            }

            return IsAnalogMode;
        }

        /// <summary>
        /// The popup opens only when a node is selected, LaunchDevice succeeds for it, and both the
        /// container and _Device exist. Otherwise the call does nothing and shows no message.
        /// </summary>
        public void DialogLaunch(string widgetName)
        {
            if (_SelectedDeviceNode != null)
            {
                if (LaunchDevice(_SelectedDeviceNode))
                {
                    if (UnityContainer != null && _Device != null)
                    {                        
                        // Before a calibration window opens, the four listed models must be
                        // switched into setup mode. If SetActuatorInSetupMode returns false, the
                        // popup is not opened. Other models skip this step.
                        if(widgetName == "AnalogInputCalibration"
                        || widgetName == "AnalogOutput1CalibrationWindow" 
                        || widgetName == "AnalogOutput2CalibrationWindow" 
                        || widgetName == "AnalogInput1CalibrationWindow" 
                        || widgetName == "AnalogInput2CalibrationWindow"
                        || widgetName == "AnalogTorquePotInputCalibrationWindow" 
                        || widgetName == "AnalogOutputCalibrationWindow" 
                        || widgetName == "SelfCalibrationWindow")
                        {
                            if ((_Device.Identity.DeviceModel == "EHO"
                                || _Device.Identity.DeviceModel == "TEC2"
                            || _Device.Identity.DeviceModel == "Model500"
                            || _Device.Identity.DeviceModel == "M2CP")
                            && !SetActuatorInSetupMode())
                            {                                
                                return;
                            }

                            // In analog control mode the user has to confirm the valve-movement
                            // warning. Choosing Cancel returns before the popup opens.
                            Boolean isAnalogMode = IsControlModeAnalog();
                            if (isAnalogMode)
                            {
                                if (VAMessageBox.Show_OkCancel(AppLocalizationConverter.AppResourceProvider,
                                    AppLocalizationConverter.AppResourceProvider.GetString("res_ValveMayMove"),
                                    "res_ApplicationTitle", MessageIcon.InformationIcon, true) == MessageBoxResult.Cancel)
                                {                                   
                                    return;
                                }
                            }                            
                        }

                        // The device's widget info is set to the popup's name while the popup is
                        // launched and set back to WidgetSetName once it is disposed.
                        _Device.UpdateWidgetInfo(widgetName);
                        Log.Info(string.Format("{0} is launched.", widgetName));
                        // WindowName holds the popup's name from just before Launch until after
                        // Dispose, and is then cleared.
                        _Device.WindowName = widgetName;
                        var popupLauncher = new VAPopupLauncher(this.UnityContainer, _Device);
                        popupLauncher.Launch(widgetName);
                        popupLauncher.Dispose();
                        _Device.WindowName = string.Empty;
                        Log.Info(string.Format("{0} is Closed.", widgetName));

                        //Update the widget info back after popup launching.
                        _Device.UpdateWidgetInfo(_Device.WidgetSetName);

                        if (widgetName == "AnalogInputCalibration"
                        || widgetName == "AnalogOutput1CalibrationWindow"
                        || widgetName == "AnalogOutput2CalibrationWindow"
                        || widgetName == "AnalogInput1CalibrationWindow"
                        || widgetName == "AnalogInput2CalibrationWindow"
                        || widgetName == "AnalogTorquePotInputCalibrationWindow"
                        || widgetName == "AnalogOutputCalibrationWindow"
                        || widgetName == "SelfCalibrationWindow")
                        {
                            // PromptAndExitSetupMode is called for the same four models that were
                            // put into setup mode before a calibration popup, once that popup has
                            // been launched and disposed.
                            if (_Device.Identity.DeviceModel == "EHO"
                                || _Device.Identity.DeviceModel == "TEC2"
                            || _Device.Identity.DeviceModel == "Model500"
                            || _Device.Identity.DeviceModel == "M2CP")
                            {
                                _Device.PromptAndExitSetupMode();
                            }                            
                        }
                    }
                }
            }
        }
        #endregion
    }
}
