/*
 * Decides whether a connected device node matches a node from the database-backed file tree,
 * strips the port entry from connection properties, and releases subscriptions and owned nodes on
 * disposal. CompareNodes returns the caller's own node on a match and null otherwise, so callers
 * can test the result for null. Dispose unsubscribes from events before dropping the references,
 * then disposes the tree nodes before clearing the tree.
 */
using SOLRELIO.Hart;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Collections.Generic;
using PRINENOR.Controls.Common;
using PRINENOR.Controls.Events;
using PRINENOR.Controls.View;
using SOLRELIO.Windows;
using PRINENOR.Controls.ViewModels.DTM;
using System.Windows;
using PRINENOR.Controls.ViewModels.TransmitterTag;
using Core.Common;
using SOLRELIO.Common;
using SOLRELIO.Core;
using PRINENOR.Controls.Dialogs;
using PRINENOR.Controls.Utilities;
using PRINENOR.Controls.Events.Navigation;
using PRINENOR.Controls.Commands;
using SOLRELIO.Parsers;
using System.Windows.Controls;
using PRINENOR.Controls.ViewModels.Dialog;
using PRINENOR.Controls.Cache;
using SOLRELIO.Hart.Agents;

namespace PRINENOR.Controls.ViewModels
{
    public partial class NavigationViewModel : BaseViewModel
    {
        /// <summary>
        /// 从文件树里找到当前正在连接的设备节点
        /// </summary>
        /// <param name="deviceNode"></param>
        /// <param name="dbDeviceNode"></param>
        /// <returns></returns>
        public DeviceNode CompareNodes(DeviceNode deviceNode, DeviceNode dbDeviceNode, bool isCompareOnlyTag)
        {
            // Only nodes tagged as database nodes can match; any other tag falls through to null.
            var connectDeviceTag = deviceNode.DeviceTag;
            if (connectDeviceTag == DeviceTag.DB)
            {
                // With isCompareOnlyTag set, the address, model and actuator checks are skipped; a
                // blank actuator type on deviceNode matches any actuator type.
                if (isCompareOnlyTag ||
                    (deviceNode.DeviceInfo.Address.Equals(dbDeviceNode.DeviceInfo.Address) &&
                    deviceNode.DeviceInfo.DeviceModel.Equals(dbDeviceNode.DeviceInfo.DeviceModel) &&
                    (string.IsNullOrWhiteSpace(deviceNode.DeviceInfo.ActuatorType) ||
                    deviceNode.DeviceInfo.ActuatorType.Equals(dbDeviceNode.DeviceInfo.ActuatorType))))
                {
                    // When only tags are compared, equal display strings settle the match at once;
                    // unequal ones still fall through to the protocol checks below.
                    if (isCompareOnlyTag && dbDeviceNode.DisplayString.Equals(deviceNode.DisplayString))
                        return deviceNode;
                    // These five protocols are matched by display string, e.g. ProtocolType "HART"
                    // with equal display strings on both nodes returns deviceNode.
                    if (deviceNode.DeviceInfo.ProtocolType == "Modbus" ||
                        deviceNode.DeviceInfo.ProtocolType == "Bluetooth" ||
                        deviceNode.DeviceInfo.ProtocolType == "HART" ||
                        deviceNode.DeviceInfo.ProtocolType == "RS232" ||
                        deviceNode.DeviceInfo.ProtocolType == "RTSACP")
                    {
                        if (dbDeviceNode.DisplayString.Equals(deviceNode.DisplayString))
                            return deviceNode;
                    }
                    else
                    {
                        // Other protocols match on protocol tag or, failing that, on device tag;
                        // both paths require a non-empty protocol tag on the database node.
                        if (!string.IsNullOrEmpty(dbDeviceNode.ProtocolTag) && dbDeviceNode.ProtocolTag.Equals(deviceNode.ProtocolTag))
                            return deviceNode;
                        if (!string.IsNullOrEmpty(dbDeviceNode.ProtocolTag) && dbDeviceNode.DeviceInfo.DeviceTag.Equals(deviceNode.DeviceInfo.DeviceTag))
                            return deviceNode;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Edits the given collection in place and removes only the PORT entry.
        /// </summary>
        private void UpdateDBNodeConnectionProperties(NamedProperties connectionProperties)
        {
            // The key check means a collection without a PORT entry is left unchanged.
            if (connectionProperties.ContainsKey("PORT"))
                connectionProperties.Remove("PORT");
        }
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (_UpdateControlEvent != null)
                {
                    // Unsubscribing before nulling the field stops the event from calling back
                    // into this disposed model.
                    _UpdateControlEvent.Unsubscribe(UpdateEvent);
                    _UpdateControlEvent = null;
                }
                if (_LaunchDeviceViewEvent != null)
                {
                    _LaunchDeviceViewEvent.Unsubscribe(LaunchEvent);
                    _LaunchDeviceViewEvent = null;
                }
                if (_Root != null)
                {
                    // Each non-null node is disposed before the collection is cleared, since
                    // clearing alone would not release them.
                    foreach (var node in _Root)
                    {
                        if(node != null){
                            node.Dispose();
                        }
                    }
                }
                
                if (_Root != null)
                {
                    _Root.Clear();
                    _Root = null;
                }

                if (_SelectedNode != null)
                {
                    _SelectedNode.Dispose();
                    _SelectedNode = null;
                }

                if (_SelectedDeviceNode != null)
                {
                    _SelectedDeviceNode.Dispose();
                    _SelectedDeviceNode = null;
                }
                if (_ContextMenuViewModel != null)
                {
                    _ContextMenuViewModel.Dispose();
                    _ContextMenuViewModel = null;
                }
                // The device and region manager are only dereferenced here, not disposed.
                _Device = null;
                _RegionManager = null;
            }
            // The base class is called whether or not managed resources were released above.
            base.Dispose(isDisposable);
        }
    }
}
