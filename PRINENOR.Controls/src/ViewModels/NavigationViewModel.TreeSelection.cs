/*
 * Backs a navigation tree's selection and double-click handling in a composite UI. Selecting a
 * tree item swaps the LogoView in the "MainWorkAreaRegion" region, and double-clicking either
 * returns the device to its status monitor widget, offering to save an unsaved dataset first, or
 * acts on a protocol node. Device state is read through the shared `_Device`, `SelectedNode` and
 * `SelectedDeviceNode` members. Other views learn of the selection through `_UpdateControlEvent`,
 * published as a `WidgetInfo` carrying an event name and the node.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using SOLRELIO;
using SOLRELIO.Common;
using SOLRELIO.Controls;
using SOLRELIO.Network;
using SOLRELIO.Windows;
using SOLRELIO.Windows.Configuration;
using SOLRELIO.Windows.Utilities;
using PRINENOR.Controls.Events;
using PRINENOR.Controls.Views;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;
using Node = SOLRELIO.Windows.Node;

namespace PRINENOR.Controls.ViewModels
{
    public partial class NavigationViewModel : BaseViewModel
    {
        /// <summary>
        /// Walks the node tree depth first and gives a new icon to any DeviceNode whose UID text
        /// equals `nodeInfo.ToString()`, such as a UID of 42 matching the string "42". Only
        /// non-device nodes are descended into through `Childrens`, so children under a DeviceNode
        /// are not searched. Once `result` is true, the loop returns at the next node.
        /// </summary>
        private bool UpdateSelectedNodeIcon(List<INode> nodeList, object nodeInfo, string imageName)
        {
            bool result = false;

            foreach (var iNode in nodeList)
            {

                if (!result && iNode is DeviceNode)
                {
                    DeviceNode _treeViewItem = iNode as DeviceNode;


                    // The comparison below calls ToString on `nodeInfo`, so callers must pass a
                    // non-null value.
                    if (_treeViewItem != null && _treeViewItem.DeviceInfo != null && (_treeViewItem.DeviceInfo != null))
                    {

                        if (_treeViewItem.DeviceInfo.UID.ToString() == nodeInfo.ToString())
                        {

                            _treeViewItem.Icon = GetIcon(imageName);
                        }
                    }
                }



                else if (result == false)
                {
                    result = UpdateSelectedNodeIcon(iNode.Childrens, nodeInfo, imageName);
                }
                else
                {
                    return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Falls back to SelectedDeviceNode when nothing is selected and stops if both are null. A
        /// node that is set but no longer IsSelected still goes on to refresh the logo view.
        /// </summary>
        public void OnTreeItemSelected()
        {
            if (SelectedNode == null || !SelectedNode.IsSelected)
            {
                if (SelectedNode == null && SelectedDeviceNode != null)
                {
                    SelectedNode = SelectedDeviceNode;
                }
                if (SelectedNode == null)
                {
                    return;
                }
            }

            // Removing first keeps the work area to a single LogoView, since LoadLogoView always
            // adds a new one.
            RemoveLogoView();

            LoadLogoView();
        }

        /// <summary>
        /// Builds a LogoView for the current SelectedNode and places it in the main work area
        /// region. The label is set after the view is added, and it is left unchanged when neither
        /// application flag is set.
        /// </summary>
        private void LoadLogoView()
        {
            UpdateUserName();

            LogoView _View = new LogoView(UnityContainer, ResourceProvider, SelectedNode);

            RegionManagerExtensions.AddToRegion(_RegionManager, "MainWorkAreaRegion", _View);
            if (CurrentApplicationType.ISSNAPON)
            {
                _View.ViewModel.DCMlinkSoloLabel = ResourceProvider.GetString("res_DCMlinkDortaTro");
            }
            else if (CurrentApplicationType.ISDTM)
            {
                _View.ViewModel.DCMlinkSoloLabel = ResourceProvider.GetString("res_DCMlinkDTM");
            }
            _View = null;
        }

        /// <summary>
        /// Removes and disposes every LogoView in the main work area region, leaving views of other
        /// types in place.
        /// </summary>
        private void RemoveLogoView()
        {
            IRegion DeviceRegion;

            DeviceRegion = _RegionManager.Regions["MainWorkAreaRegion"];

            if ((DeviceRegion != null) && (DeviceRegion.Views != null) && (DeviceRegion.Views.Count() > 0))
            {
                // The views are copied to a list first because removing views from the region
                // while enumerating `DeviceRegion.Views` would change the collection being read.
                List<object> views = DeviceRegion.Views.ToList();

                if (views != null && views.Count > 0)
                {

                    views.ForEach(delegate (object V)
                    {
                        if (V != null && V is LogoView)
                        {
                            DeviceRegion.Remove(V);
                            (V as LogoView).Dispose();
                            V = null;
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Tells subscribers to refresh their controls for the selected node. The node's
        /// configuration path goes along as ObjectInfo.
        /// </summary>
        public void UpdateUIControls()
        {
            _UpdateControlEvent.Publish(new WidgetInfo() { EventName = "OnUpdateUIEvent", WidgetName = "OnUpdateUIEvent", ObjectNode = SelectedNode, ObjectInfo = GetConfigurationPath(SelectedNode), PublishOwner = PublishType.Multiple });
        }
        /// <summary>
        /// With a device open, double-clicking returns it to the status monitor widget. Nothing
        /// happens if that widget is already showing for the launched node, or if data monitoring
        /// is running.
        /// </summary>
        private void MouseDoubleClick()
        {
            if (_Device != null)
            {
                if ((_SelectedNode == LaunchedDeviceNode) && _Device.WidgetSetName == "StatusMonitorWidget")
                {
                    return;
                }

                if (_Device.IsDataMonitoring)
                {
                    return;
                }

                // An unsaved dataset prompts the user, except for the valve control, connection
                // logger and end-of-line tool widgets. Those widgets, like any device with nothing
                // to save, go straight to the status monitor.
                if (_Device.IsSaveDatasetButtonEnabled && !_Device.WidgetSetName.Equals("ValveControlWidget") &&
                    !_Device.WidgetSetName.Equals("ConnectionLoggerWidget") &&
                    !_Device.WidgetSetName.Equals("EOLToolWidget"))
                {
                    if (VAMessageBox.Show_YesNo(AppLocalizationConverter.AppResourceProvider, "res_DataSetNotSaved", "res_ApplicationTitle", MessageIcon.QuestionIcon,false) == MessageBoxResult.Yes)
                    {
                        MessageBoxResult result = MessageBoxResult.Yes;
                        // Factory and detailed setup widgets ask a second confirmation. Declining
                        // it discards the changes, just as declining the first prompt does.
                        if (_Device.WidgetSetName == "FactorySettingWidget" || _Device.WidgetSetName == "DetailedSetUpWidget")
                        {
                            result = VAMessageBox.Show_YesNo(AppLocalizationConverter.AppResourceProvider, "res_SavedConfigurationNotMatch", "res_Configuration", MessageIcon.QuestionIcon,false);
                        }
                        if (result == MessageBoxResult.Yes)
                        {
                            // If the save operation returns false, the widget and save flag stay
                            // as they are, so the user remains on the current widget with changes
                            // pending.
                            if (_Device.Controller.ExecuteOperation("SaveDataSetOperation"))
                            {
                                LoadWidgetAndPublishEvents("StatusMonitorWidget", true, null, false);

                                _Device.IsSaveDatasetButtonEnabled = false;
                                VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, _Device.ResourceProvider.GetString("res_DatasetSavedMessage"), _Device.ResourceProvider.GetString("res_Configuration"), MessageIcon.InformationIcon, true);
                            }
                        }
                        else
                        {
                            LoadWidgetAndPublishEvents("StatusMonitorWidget", true, null, false);
                            _Device.IsSaveDatasetButtonEnabled = false;
                            return;
                        }
                    }
                    else
                    {
                        LoadWidgetAndPublishEvents("StatusMonitorWidget", true, null, false);
                        _Device.IsSaveDatasetButtonEnabled = false;
                        return;
                    }
                }
                else
                {
                    LoadWidgetAndPublishEvents("StatusMonitorWidget", true, null, false);
                    _Device.IsSaveDatasetButtonEnabled = false;
                    return;
                }
            }
            else if ((SelectedNode != null) && SelectedNode is ProtocolNode)
            {
                if (SelectedNode.Name.Equals("LantavoAssistant"))
                {
                    if (VAMessageBox.Show_YesNo(ResourceProvider, @"res_LaunchLantavoAssistantMsg", @"res_ApplicationTitle", MessageIcon.QuestionIcon,true) == MessageBoxResult.Yes)
                    {
                        // The assistant must sit in the application's base directory; otherwise an
                        // error is shown and nothing starts.
                        if (System.IO.File.Exists(System.AppDomain.CurrentDomain.BaseDirectory + "Assistant.exe"))
                        {
                            try
                            {
                                Process processAssistant = new Process();
                                processAssistant.StartInfo.FileName = System.AppDomain.CurrentDomain.BaseDirectory + "Assistant.exe";
                                processAssistant.Start();
                                // Blocks the calling thread for five seconds so the assistant can
                                // start before the running DCMlink process is ended.
                                Thread.Sleep(5000);
                                Process[] processList;
                                processList = Process.GetProcessesByName("DCMlink");
                                if ((processList != null) && (processList.Length > 0))
                                {
                                    // Only the first process named DCMlink is killed, and the code
                                    // waits up to three seconds for it to exit. A failure here is
                                    // logged and not rethrown.
                                    Process proc = processList[0];
                                    if (!proc.HasExited)
                                    {
                                        proc.Kill();
                                        proc.WaitForExit(3000);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "."
                                                   + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception while closing the DCMlink Application. ", ex);
                            }
                        }
                        else
                        {
                            VAMessageBox.Show(ResourceProvider,"res_DCMlinkNotInstalledProperly", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                            return;
                        }
                    }

                }
                else
                {
                    #region PREFERNCE PAGE

                    // Any other protocol node builds a PreferenceView and disposes it as soon as
                    // its constructor returns.
                    PreferenceView _View = new PreferenceView(UnityContainer, EventAggregator, ResourceProvider);
                    _View.Dispose();
                    #endregion PREFERNCE PAGE
                }
            }
            else
            {
                // With no device and no protocol node, the status monitor widget is loaded. The
                // save flag is cleared only when a device exists.
                LoadWidgetAndPublishEvents("StatusMonitorWidget", true,null,false);
                if(_Device != null)
                {
                    _Device.IsSaveDatasetButtonEnabled = false;
                }

            }
        }
        /// <summary>
        /// Virtual so derived view models can change double-click behaviour while reusing the
        /// default handling.
        /// </summary>
        public virtual void OnMouseDoubleClick()
        {
            MouseDoubleClick();
        }

        /// <summary>
        /// Two device nodes count as the same device when both have a valid tag and a non-empty
        /// model and port, and their model and port strings match exactly and case-sensitively. For
        /// example, model "X1" on "COM3" matches only another "X1" on "COM3"; "x1" does not match.
        /// The argument's DeviceInfo is read without a null check on `deviceNode` itself.
        /// </summary>
        public bool CheckForSameDeviceNode(DeviceNode deviceNode)
        {
            bool result = false;

            if ((SelectedDeviceNode != null) && (SelectedDeviceNode.DeviceInfo != null) && (deviceNode.DeviceInfo != null))
            {
                if ((deviceNode.DeviceTag == DeviceTag.NON_VALID) || String.IsNullOrEmpty(deviceNode.DeviceInfo.DeviceModel) || String.IsNullOrEmpty(deviceNode.DeviceInfo.Port))
                {
                    return false;
                }
                if ((SelectedDeviceNode.DeviceTag == DeviceTag.NON_VALID) || String.IsNullOrEmpty(this.SelectedDeviceNode.DeviceInfo.DeviceModel) || String.IsNullOrEmpty(this.SelectedDeviceNode.DeviceInfo.Port))
                {
                    return false;
                }

                if (deviceNode.DeviceInfo.DeviceModel.Equals(this.SelectedDeviceNode.DeviceInfo.DeviceModel) && deviceNode.DeviceInfo.Port.Equals(this.SelectedDeviceNode.DeviceInfo.Port))
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Polls up to 50 times at 100 ms, blocking the caller for at most five seconds, for a
        /// SelectedNode to appear. The node is published even if it is still null, and controls are
        /// refreshed only when the view is active.
        /// </summary>
        public void SetViewFocus(bool isActive)
        {
            IsActive = isActive;

            for (int i = 0; (i < 50) && (SelectedNode == null); i++)
            {
                Thread.Sleep(100);
            }

            PublistSelectedTreeViewItem(SelectedNode);

            if (IsActive)
            {
                UpdateUIControls();
            }
        }

        /// <summary>
        /// Announces the given node, which may be null, as the selected tree item. Nothing is sent
        /// if the event was never assigned.
        /// </summary>
        internal void PublistSelectedTreeViewItem(INode node)
        {
            if (_UpdateControlEvent != null)
            {
                _UpdateControlEvent.Publish(new WidgetInfo() { ObjectNode = node, EventName = "OnUpdateSelectedNode" });
            }
        }
    }
}
