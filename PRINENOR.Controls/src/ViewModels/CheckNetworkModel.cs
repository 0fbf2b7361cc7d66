/*
 * Checks which device nodes under a selected node answer on the network, and shows a modal
 * progress window while a background worker does the probing. Initialize builds the worker, picks
 * the progress message from the node's tag and mode, starts the worker and then blocks in
 * ShowDialog. On the worker thread, OnPollingThreadWork gathers the matching device nodes from the
 * _ParentNode tree, and CheckNetworkForTags connects to each one, reads one item and publishes an
 * icon for it. When the worker finishes, the window is closed and the worker is released. _Node
 * and _ParentNode are set once in the constructor and are read by every later step.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using SOLRELIO.Common;
using SOLRELIO.Data;
using SOLRELIO.Localization;
using SOLRELIO.Network;
using SOLRELIO.UI;
using SOLRELIO.Windows;
using Microsoft.Practices.Composite.Events;
using PRINENOR.Controls.CustomControls;
using PRINENOR.Controls.Events;

namespace PRINENOR.Controls.ViewModels
{
    public class CheckNetworkModel : BaseViewModel
    {
        #region Member Variables
        /// <summary>
        /// _Node is the node whose children are checked; when it is null, Initialize does nothing.
        /// </summary>
        private INode _Node;
        /// <summary>
        /// _ParentNode is the tree that AddLiveNodeTag walks to find nodes matching each child of
        /// _Node.
        /// </summary>
        private INode _ParentNode;
        /// <summary>
        /// The worker and window exist from Initialize until OnPollingThreadWorkCompleted sets them
        /// back to null.
        /// </summary>
        private BackgroundWorker _PollingThread;
        private VAProgressWindow _ProgressWindow;
        #endregion
        #region Constructors() region

        /// <summary>
        /// Constructors
        /// </summary>
        public CheckNetworkModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, INode node, INode parentNode)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            _Node = node;
            _ParentNode = parentNode;
        }

        #endregion Constructors() region

        #region public methods() Region
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        internal void Initialize()
        {
            // With no node, no worker or window is created.
            if (_Node == null)
            {
                return;
            }

            _PollingThread = new BackgroundWorker();
            _PollingThread.WorkerReportsProgress = true;
            _PollingThread.WorkerSupportsCancellation = true;
            _PollingThread.DoWork += new DoWorkEventHandler(OnPollingThreadWork);
            _PollingThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnPollingThreadWorkCompleted);

            _ProgressWindow = new VAProgressWindow(UnityContainer);
            // A FIELDBUS tag gets the generic message. Otherwise HART or HARTNETWORK mode gets the
            // HART message, and any other mode gets the Modbus message.
            if (_Node.DeviceTag.Equals(DeviceTag.FIELDBUS))
            {
                _ProgressWindow.Information = ResourceProvider.GetString("res_CheckingNetwork");
            }
            else
            {
                _ProgressWindow.Information = ResourceProvider.GetString(
                    (_Node.Mode == NetworkMode.HART || _Node.Mode == NetworkMode.HARTNETWORK)
                    ? "res_CheckingHartNetwork" : "res_CheckingModbusNetwork");
            }
            _ProgressWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            _ProgressWindow.AttachWorker(_PollingThread);

            // The worker is started before ShowDialog because ShowDialog blocks this thread until
            // the window is closed from OnPollingThreadWorkCompleted.
            _PollingThread.RunWorkerAsync();
            _ProgressWindow.ShowDialog();
        }

        #endregion public methods() Region

        #region private methods() Region
        private void OnPollingThreadWork(object sender, DoWorkEventArgs e)
        {
            List<INode> liveDeviceNodes = new List<INode>();

            // Only IOPeriPheralNode and DatabaseDirectoryNode selections are probed. Any other
            // node type leaves the list empty, so nothing is published.
            if (_Node is IOPeriPheralNode)
            {
                liveDeviceNodes = GetLiveDeviceNodes(_Node.Childrens);
            }
            else if (_Node is DatabaseDirectoryNode)
            {
                liveDeviceNodes = GetLiveDeviceNodes(_Node.Childrens);
            }

            if (liveDeviceNodes.Count > 0)
                CheckNetworkForTags(liveDeviceNodes);
        }

        private void CheckNetworkForTags(List<INode> deviceNodes)
        {
            // The same item is read from each device. A good status with a non-null value keeps
            // the normal icon.
            Item item = new Item("VA_SoftwareVersionID");

            // The foreach casts each element to DeviceNode, so every element of the list must be
            // one.
            foreach (DeviceNode deviceNode in deviceNodes)
            {
                // The pauses run on the worker thread: 200 ms before each device, plus 300 ms
                // after each successful connection. Five devices that all connect take at least 5
                // × 500 = 2500 ms.
                Thread.Sleep(200);
                // The icon starts as DeviceTagIcon and becomes GhostBusterIcon on any failure: a
                // connect status that is not good, no connector or data source, a read status that
                // is not good, or a null value.
                string iconName = "DeviceTagIcon";
                IDataSourceConnector dataConnector = null;

                DiagnosticInfo statusInfo = NetworkService.ConnectDevice(deviceNode.DeviceInfo.ToString(), ref dataConnector);
                if (StatusCode.IsGood(statusInfo.StatusCode) && dataConnector != null && dataConnector.DataSource != null)
                {
                    Thread.Sleep(300);
                    ItemValueResult result = null;
                    DiagnosticInfo diagnosticInfo = null;
                    OperationContext context = new OperationContext()
                    {
                        NumberOfRetry = 1
                    };
                    statusInfo.StatusCode = dataConnector.DataSource.Read(context, item, out result, out diagnosticInfo);
                    // Short-circuit evaluation means result.Value is only read after a good
                    // status.
                    if (!StatusCode.IsGood(statusInfo.StatusCode) || result.Value == null)
                    {
                        iconName = "GhostBusterIcon";
                    }
                }
                else
                {
                    iconName = "GhostBusterIcon";
                }

                // Two events carry the same icon for each device: one keyed by the device's UID
                // for the node tree, and one keyed by DisplayString for the database node view.
                _UpdateControlEvent.Publish(new WidgetInfo()
                {
                    EventName = "OnSelectedNodeIconUpdateEvent",
                    ObjectNode = deviceNode.DeviceInfo["UID"],
                    ObjectInfo = iconName
                });
                _UpdateControlEvent.Publish(new WidgetInfo()
                {
                    EventName = "OnSelectedDBNodeIconUpdateEvent",
                    ObjectNode = deviceNode.DisplayString,
                    ObjectInfo = iconName
                });

                // Cleanup runs for every device, including failed ones where a connector was still
                // returned. The data source is disconnected and disposed before the connector
                // itself is disposed.
                if (dataConnector != null && dataConnector.DataSource != null)
                {
                    dataConnector.DataSource.Disconnect();
                    dataConnector.DataSource.Dispose();
                }

                if (dataConnector != null)
                {
                    dataConnector.Dispose();
                    dataConnector = null;
                }
            }
        }

        /// <summary>
        /// Each child of the selection can add several matching nodes. A node matched by more than
        /// one child is added once for each match, so it is probed more than once.
        /// </summary>
        private List<INode> GetLiveDeviceNodes(List<INode> allDeviceNodes)
        {
            List<INode> liveDeviceNodes = new List<INode>();
            foreach (DeviceNode deviceNode in allDeviceNodes)
            {
                AddLiveNodeTag(deviceNode, liveDeviceNodes);
            }

            return liveDeviceNodes;
        }

        private void AddLiveNodeTag(DeviceNode selectedNode, List<INode> liveDeviceNodes)
        {
            // The walk goes three levels deep: children of _ParentNode (skipping DataBaseNode),
            // their children, and then the device nodes under those.
            foreach (INode node in _ParentNode.Childrens)
            {
                if (node is DataBaseNode)
                    continue;

                foreach (INode Childrens in node.Childrens)
                {
                    // When the selection is an IOPeriPheralNode, only the second-level node that
                    // is the selection itself is searched. A DatabaseDirectoryNode selection
                    // searches all of them.
                    if (_Node is IOPeriPheralNode && _Node != Childrens)
                        continue;

                    foreach (DeviceNode deviceNode in Childrens.Childrens)
                    {
                        // Non-HART nodes must match on address, device tag and model. HART nodes
                        // match on address and model, and then either the selected ProtocolTag is
                        // empty or it equals the candidate's DeviceTag. For example, a HART node
                        // at address 3 with an empty ProtocolTag matches every address-3 node of
                        // the same model.
                        if (selectedNode.DeviceInfo.ProtocolType != "HART" && deviceNode.DeviceInfo.Address == selectedNode.DeviceInfo.Address
                            && deviceNode.DeviceInfo.DeviceTag == selectedNode.DeviceInfo.DeviceTag && deviceNode.DeviceInfo.DeviceModel == selectedNode.DeviceInfo.DeviceModel)
                        {
                            liveDeviceNodes.Add(deviceNode);
                        }
                        else if (selectedNode.DeviceInfo.ProtocolType == "HART" && deviceNode.DeviceInfo.Address == selectedNode.DeviceInfo.Address
                            && deviceNode.DeviceInfo.DeviceModel == selectedNode.DeviceInfo.DeviceModel)
                        {
                            if (string.IsNullOrEmpty(selectedNode.ProtocolTag) || deviceNode.DeviceInfo.DeviceTag == selectedNode.ProtocolTag)
                            {
                                liveDeviceNodes.Add(deviceNode);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the worker ends. It closes the progress window opened in Initialize, detaches
        /// DoWork and disposes the worker.
        /// </summary>
        private void OnPollingThreadWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (_ProgressWindow != null)
            {
                _ProgressWindow.CloseWindow();
                _ProgressWindow = null;
            }

            if (_PollingThread != null)
            {
                _PollingThread.DoWork -= OnPollingThreadWork;
                _PollingThread.Dispose();
                _PollingThread = null;
            }
        }
        #endregion private methods() Region
    }
}
