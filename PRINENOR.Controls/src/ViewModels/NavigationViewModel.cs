/*
 * Manages a navigation tree. It builds a root list holding one computer node, tracks the selected
 * node and the selected device node, and copies device settings from one node to another. Setting
 * SelectedNode can update SelectedDeviceNode and, once the view is loaded, refreshes the UI
 * controls. The constructor resolves the region manager and subscribes to the update-control and
 * launch-device-view events when they exist. GetPolledDeviceList turns the identifier strings that
 * the network service reports for a peripheral's connection into a DeviceIdentifierList.
 */
using DPI.Common;
using DPI.Common.Device;
using DPI.Common.Device.AFF;
using DPI.Common.Hart;
using DPI.Configuration;
using DPI.Data;
using DPI.Data.Modbus;
using DPI.FF;
using DPI.Hart;
using DPI.Localization;
using DPI.Modbus;
using DPI.Network;
using DPI.Network.RTSACP;
using DPI.Network.SnapOn;
using DPI.Network.XTERS485;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;
using PRINENOR.Controls.ModbusViewModels;
using PRINENOR.Controls.ModbusViews;
using PRINENOR.Controls.LogViewer;
using DPI.RTSACP;
using DPI.SnapOn;
using DPI.Tools.Backup;
using DPI.UI.Events;
using DPI.Windows;
using DPI.Windows.NodeIconCache;
using DPI.Windows.Properties;
using DPI.XTERS485;
using DPI.XTERS485.Bluetooth;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using PRINENOR.Controls.FFViewModels;
using PRINENOR.Controls.FFViews;
using PRINENOR.Controls.Native;
using PRINENOR.Controls.Reports;
using PRINENOR.Controls.ResetPassword;
using VA.Database;
using VA.FF;
using VA.FF.ViewModels;
using VA.HART;
using VALicenseWiz;
using VA.Common;
using PRINENOR.Controls.Dialogs;
using PRINENOR.Controls.Events;
using PRINENOR.Controls.Shell;

namespace PRINENOR.Controls.ViewModels
{
    public partial class NavigationViewModel : BaseViewModel
    {
        #region Fields
        private IRegionManager _RegionManager;
        private BackgroundWorker _WorkerThread;
        private VAProgressWindow _ProgressWindow = null;
        /// <summary>
        /// Static, so every instance of this view model shares one device value.
        /// </summary>
        protected static DeviceUI _Device;
        protected IUnityContainer _DeviceUnityContainer;
        protected bool _IsDeviceLaunched;
        protected IDataSourceConnector _DataSourceConnector;
        protected DeviceIdentifierList _DeviceIdentifierList;
        private BackgroundWorker _XTEBluetoothLivePollWorker;
        private BackgroundWorker _RTSBluetoothLivePollWorker;
        private INode _SelectedNode = null;
        private List<INode> _Root = null;
        private DeviceNode _SelectedDeviceNode = null;
        private ContextMenuViewModel _ContextMenuViewModel;
        private bool _IsActive = false;
        #endregion Fields

        #region Properties
        /// <summary>
        /// Win32 volume query. The serial number, maximum component length and file system flags
        /// come back through the ref parameters, and the two names come back through the
        /// StringBuilder buffers, whose sizes are passed beside them.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern long GetVolumeInformation(string DirectoryName, StringBuilder VolumeNameBuffer, uint VolumeNameSize, ref uint VolumeSerialNumber, ref uint MaximumComponentLength, ref uint FileSystemFlags, StringBuilder FileSystemNameBuffer, uint FileSystemNameSize);

       
        public event OnRefreshDelegate Refresh;
        public INode SelectedNode
        {
            get
            {
                return _SelectedNode;
            }
            set
            {
                // The field is stored first so that the device-node check and UpdateUIControls
                // below both read the new selection.
                _SelectedNode = value;
                // A null selection, or a node that is not a DeviceNode, leaves SelectedDeviceNode
                // at its previous value.
                if(_SelectedNode != null)
                if (_SelectedNode is DeviceNode)
                {
                    if (SelectedDeviceNode != null)
                    {
                        // Compared by Guid, so selecting a node with the same Guid as the current
                        // device node does not reassign it and raises no SelectedDeviceNode
                        // change.
                        if (!(_SelectedNode as DeviceNode).Guid.Equals(SelectedDeviceNode.Guid))
                            SelectedDeviceNode = _SelectedNode as DeviceNode;
                    }
                   else 
                    if (SelectedDeviceNode == null)
                        SelectedDeviceNode = _SelectedNode as DeviceNode;
                } 
                // Controls refresh only when the node is marked IsSelected, the view is loaded and
                // the update event exists. Before the view loads, a new selection is stored
                // without a refresh.
                if (_SelectedNode != null && _SelectedNode.IsSelected && IsViewloaded && this._UpdateControlEvent != null)
                {

                    UpdateUIControls();
                }

                // Raised last, after SelectedDeviceNode and the controls have been updated.
                this.OnPropertyChanged("SelectedNode");
            }
        }

        public List<INode> Root
        {
            get
            {
                return _Root;
            }
            set
            {
                _Root = value;
                this.OnPropertyChanged("Root");
            }
        }

        public DeviceNode SelectedDeviceNode
        {
            get
            {
                return _SelectedDeviceNode;
            }
            set
            {
                _SelectedDeviceNode = value;
                this.OnPropertyChanged("SelectedDeviceNode");
            }
        }

        public ContextMenuViewModel ContextMenuViewModel
        {
            get
            {
                return _ContextMenuViewModel;
            }
            set
            {
                // The previous menu model is disposed before the new value is stored.
                if (_ContextMenuViewModel != null)
                {
                    _ContextMenuViewModel.Dispose();
                    _ContextMenuViewModel = null;
                }
                _ContextMenuViewModel = value;
                this.OnPropertyChanged("ContextMenuViewModel");
            }
        }

        public bool IsActive
        {
            get
            {
                return _IsActive;
            }
            set
            {
                _IsActive = value;
                this.OnPropertyChanged("IsActive");
            }
        }

        protected DeviceNode LaunchedDeviceNode { get; set; }
        public bool IsViewloaded { get; set; }
        #endregion Properties
        #region Constructors
        public NavigationViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            _RegionManager = UnityContainer.Resolve<IRegionManager>();
            // The expand state is read once, at construction.
            this.IsExpand = GetExpandValue();
            _DeviceIdentifierList = new DeviceIdentifierList();

            // Either event may be absent, in which case no handler is subscribed for it.
            if (_UpdateControlEvent != null)
            {
                _UpdateControlEvent.Subscribe((w) => UpdateEvent(w));
            }
            if (_LaunchDeviceViewEvent != null)
            {
                _LaunchDeviceViewEvent.Subscribe((node) => LaunchEvent(node));
            }

        }
        #endregion Constructors
        #region Methods
        /// <summary>
        /// Each call replaces Root with a new list, so any earlier tree is dropped. The label
        /// resource key depends on the application type: the SnapOn check comes before the DTM
        /// check, so SnapOn wins if both flags are set, and the Solo key is used when neither is
        /// set.
        /// </summary>
        protected virtual void BuildNavigationTree(Preference preference)
        {
            Root= new List<INode>();

            string labelTemplate = "res_DCMlinkSoloVersion";
            if (CurrentApplicationType.ISSNAPON)
                labelTemplate = "res_DCMlinkSnapOnVersion";
            else if (CurrentApplicationType.ISDTM)
                labelTemplate = "res_DCMlinkDTMVersion";
            var node = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(ComputerNode), "1", "Computer", labelTemplate, "ComputerIcon", string.Empty) as ComputerNode;
            // Selected before it is added to Root. Because a ComputerNode is not a DeviceNode,
            // this leaves SelectedDeviceNode unchanged.
            this.SelectedNode = node;            
            this.Root.Add(node);

        }

        /// <summary>
        /// Returns null when the node, its connection properties or the network service is missing,
        /// but returns an empty list when the service itself returns null. Callers can tell "could
        /// not ask" apart from "nothing found".
        /// </summary>
        protected DeviceIdentifierList GetPolledDeviceList(IOPeriPheralNode ioPeriPheralNode)
        {
            if (ioPeriPheralNode == null || ioPeriPheralNode.ConnectionProperties == null ||  NetworkService == null)
            {
                return null;
            }
            if (ioPeriPheralNode.ConnectionProperties["CONNECTIONTYPE"] == "dpi.hart.serial.bel202")
            {
                ioPeriPheralNode.ConnectionProperties["PORT"] = ioPeriPheralNode.ConnectionProperties["PORT"];
               
            }

            // The connection properties are passed to the service as their string form.
            List<string> devices = NetworkService.GetPolledDeviceList(ioPeriPheralNode.ConnectionProperties.ToString());
            if (devices == null)
                return new DeviceIdentifierList();

            DeviceIdentifierList discoveredDevices = new DeviceIdentifierList();
            foreach (string device in devices)
           {
                // Each reported string becomes one identity through DeviceIdentity.Split.
                // Duplicates are not filtered, so two identical strings give two entries.
                discoveredDevices.Add(DeviceIdentity.Split(device));
           }
            return discoveredDevices;
        }

        /// <summary>
        /// Copies the connection, display and identity fields from deviceNode onto nodeToupdate.
        /// DeviceInfo is assigned from the source, so later changes through nodeToupdate.DeviceInfo
        /// act on whatever object that assignment gave it.
        /// </summary>
        public void UpdateDeviceNode(DeviceNode nodeToupdate, DeviceNode deviceNode, bool isModified)
        {
            nodeToupdate.Acceleration = deviceNode.Acceleration;
            nodeToupdate.Address = deviceNode.Address;
            nodeToupdate.BaudRate = deviceNode.BaudRate;
            nodeToupdate.ComPort = deviceNode.ComPort;
            nodeToupdate.CustomIcon = deviceNode.CustomIcon;
            nodeToupdate.Delay = deviceNode.Delay;
            nodeToupdate.DeviceInfo = deviceNode.DeviceInfo;
            nodeToupdate.DeviceTag = deviceNode.DeviceTag;
            nodeToupdate.DisplayString = deviceNode.DisplayString;
            nodeToupdate.DeviceInfo.DeviceTag = deviceNode.DeviceInfo.DeviceTag;
            nodeToupdate.ProtocolTag = deviceNode.ProtocolTag;
            nodeToupdate.Icon2 = deviceNode.Icon2;
            nodeToupdate.Label = deviceNode.Label;
            nodeToupdate.Name=deviceNode.Name;
            // Without isModified, the node keeps its Guid and UID and still counts as the same
            // device.
            if (isModified)
            {
                // With a new Guid, the SelectedNode setter's Guid comparison treats this node as a
                // different device from the one previously selected.
                nodeToupdate.Guid = Guid.NewGuid();
                nodeToupdate.DeviceInfo.UID = Guid.NewGuid();             
            }

        }
        #endregion Methods
    }
}
