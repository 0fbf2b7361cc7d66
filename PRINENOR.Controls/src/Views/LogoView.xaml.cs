/*
 * Shows an information panel for a selected network tree node. The constructor builds a shared
 * LogoViewModel for the control and its main grid, then fills a list with one node-specific view
 * model whose own template decides how that node's details are drawn. LoadSelectedINodeProperties
 * picks that view model by testing the node's runtime type and, for some types, its properties, so
 * the order of the tests decides which branch applies. A node that matches no branch leaves the
 * list empty.
 */
using SOLRELIO.Localization;
using SOLRELIO.Network;
using SOLRELIO.UI;
using SOLRELIO.Windows;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PRINENOR.Controls.ViewModels;
using VA.Database;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for LogoView.xaml
    /// </summary>
    public partial class LogoView : UserControl, IDisposable
    {
        #region Properties
        public LogoViewModel ViewModel
        {
            // DataContext holds the shared view model; the as cast returns null once Dispose has
            // cleared it.
            get { return this.DataContext as LogoViewModel; }
            set { this.DataContext = value; }
        }

        #endregion

        #region constructors
        /// <summary>
        /// Constructor of LogoView
        /// </summary>
        /// <param name="unityContainer"></param>
        /// <param name="resourceProvider"></param>
        /// <param name="selectedINode"></param>
        public LogoView(IDPIContainer unityContainer, IResourceProvider resourceProvider, INode selectedINode)
		{
			InitializeComponent();

            ViewModel = new LogoViewModel(unityContainer, resourceProvider, selectedINode);
            // Use shared ViewModel
            MainGrid.DataContext = ViewModel;

            //Load the properties of the node
            this.LoadSelectedINodeProperties(unityContainer, resourceProvider, selectedINode);

            // With TabNavigation set to None, pressing Tab does not cycle focus among the elements
            // inside this control.
            KeyboardNavigation.SetTabNavigation(this, KeyboardNavigationMode.None);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// This method is used for creating the appropriate ViewModel for the node selected 
        /// and display the properties assigned to that node
        /// </summary>
        /// <param name="unityContainer"></param>
        /// <param name="resourceProvider"></param>
        /// <param name="selectedNode"></param>
        private void LoadSelectedINodeProperties(IDPIContainer unityContainer, IResourceProvider resourceProvider, INode selectedNode)
        {
            // Clearing first removes entries left by an earlier call. Each branch below sets the
            // ItemTemplate from the same view model it adds, so the template and the item match.
            this.lstInformationSection.Items.Clear();

            if (selectedNode is ComputerNode)
            {
                // Unlike the branches that follow, this one has no return, so the type tests below
                // still run for a ComputerNode.
                ComputerLogoViewModel _ComputerLogoViewModel = new ComputerLogoViewModel(unityContainer, resourceProvider, selectedNode);
                this.lstInformationSection.ItemTemplate = _ComputerLogoViewModel.NodeInformationTemplate;
                this.lstInformationSection.Items.Add(_ComputerLogoViewModel);
                _ComputerLogoViewModel = null;
            }

            if (selectedNode is DataBaseNode)
            {
                DatabaseLogoViewModel _DatabaseLogoViewModel = new DatabaseLogoViewModel(unityContainer, resourceProvider, selectedNode);
                this.lstInformationSection.ItemTemplate = _DatabaseLogoViewModel.NodeInformationTemplate;
                this.lstInformationSection.Items.Add(_DatabaseLogoViewModel);
                _DatabaseLogoViewModel = null;
                return;
            }

            if (selectedNode is IOPortNode)
            {
                // The local is named for protocols but holds an IOPortNodeViewModel; protocol
                // nodes get ProtocolLogoViewModel further down.
                IOPortNodeViewModel _ProtocolLogoViewModel = new IOPortNodeViewModel(unityContainer, resourceProvider, selectedNode);
                this.lstInformationSection.ItemTemplate = _ProtocolLogoViewModel.NodeInformationTemplate;
                //Add the ViewModel to the Item Source
                this.lstInformationSection.Items.Add(_ProtocolLogoViewModel);
                _ProtocolLogoViewModel = null;
                return;
            }

            if (selectedNode is IOPeriPheralNode)
            {
                // Every condition in this chain adds the same IOPeriPheralLogoViewModel, tried in
                // this order: Parity is set, IPAddress is non-empty, the name is one of two cards,
                // IsDTM is true, or Mode is the short-range modem. For example, a peripheral with
                // null Parity, empty IPAddress, another name, IsDTM false and a different Mode
                // matches none of them and leaves the list empty.
                if (selectedNode.Parity != null)
                {
                    IOPeriPheralLogoViewModel _IOPeriPheralLogoViewModel = new IOPeriPheralLogoViewModel(unityContainer, resourceProvider, selectedNode);
                    this.lstInformationSection.ItemTemplate = _IOPeriPheralLogoViewModel.NodeInformationTemplate;
                    this.lstInformationSection.Items.Add(_IOPeriPheralLogoViewModel);
                    _IOPeriPheralLogoViewModel = null;
                    return;
                }
                else if (!string.IsNullOrEmpty(selectedNode.IPAddress))
                {
                    IOPeriPheralLogoViewModel _IOPeriPheralLogoViewModel = new IOPeriPheralLogoViewModel(unityContainer, resourceProvider, selectedNode);
                    this.lstInformationSection.ItemTemplate = _IOPeriPheralLogoViewModel.NodeInformationTemplate;
                    this.lstInformationSection.Items.Add(_IOPeriPheralLogoViewModel);
                    _IOPeriPheralLogoViewModel = null;
                    return;
                }
                else if (selectedNode.Name.Equals("NIFFCard") || selectedNode.Name.Equals("EmersonFieldbus"))
                {
                    IOPeriPheralLogoViewModel _IOPeriPheralLogoViewModel = new IOPeriPheralLogoViewModel(unityContainer, resourceProvider, selectedNode);
                    this.lstInformationSection.ItemTemplate = _IOPeriPheralLogoViewModel.NodeInformationTemplate;
                    this.lstInformationSection.Items.Add(_IOPeriPheralLogoViewModel);
                    _IOPeriPheralLogoViewModel = null;
                    return;
                }
                else if (selectedNode.IsDTM)
                {
                    IOPeriPheralLogoViewModel _IOPeriPheralLogoViewModel = new IOPeriPheralLogoViewModel(unityContainer, resourceProvider, selectedNode);
                    this.lstInformationSection.ItemTemplate = _IOPeriPheralLogoViewModel.NodeInformationTemplate;
                    this.lstInformationSection.Items.Add(_IOPeriPheralLogoViewModel);
                    _IOPeriPheralLogoViewModel = null;
                    return;
                }
                else if (selectedNode.Mode == (int)HartModuleMode.ShortRangeModem)
                {
                    IOPeriPheralLogoViewModel _IOPeriPheralLogoViewModel = new IOPeriPheralLogoViewModel(unityContainer, resourceProvider, selectedNode);
                    this.lstInformationSection.ItemTemplate = _IOPeriPheralLogoViewModel.NodeInformationTemplate;
                    this.lstInformationSection.Items.Add(_IOPeriPheralLogoViewModel);
                    _IOPeriPheralLogoViewModel = null;
                    return;
                }
                // This return stops a peripheral that matched no condition from falling through to
                // the DeviceNode and ProtocolNode tests.
                return;
            }

            if (selectedNode is DeviceNode)
            {
                DeviceLogoViewModel _DeviceLogoViewModel = new DeviceLogoViewModel(unityContainer, resourceProvider, selectedNode);
                this.lstInformationSection.ItemTemplate = _DeviceLogoViewModel.NodeInformationTemplate;
                this.lstInformationSection.Items.Add(_DeviceLogoViewModel);
                _DeviceLogoViewModel = null;
                return;
            }

            if (selectedNode is ProtocolNode)
            {
                // A protocol node is shown only when its Name is one of the eight listed names, or
                // when its ComPort names one of the two cards also checked for peripherals.
                // ComPort is tested for null first but Name is not, so Name must be set. Any other
                // protocol node leaves the list empty.
                if ((selectedNode.Name.Equals("HART")) || (selectedNode.Name.Equals("Fieldbus")) || (selectedNode.Name.Equals("DTMHart")) || (selectedNode.Name.Equals("DTMFF")) || (selectedNode.ComPort != null && (selectedNode.ComPort.Equals("NIFFCard") || selectedNode.ComPort.Equals("EmersonFieldbus"))) || (selectedNode.Name.Equals("Bluetooth") || selectedNode.Name.Equals("Modbus") || selectedNode.Name.Equals("RS232") || selectedNode.Name.Equals("RTSACP")))
                {
                    ProtocolLogoViewModel _ProtocolLogoViewModel = new ProtocolLogoViewModel(unityContainer, resourceProvider, selectedNode);
                    this.lstInformationSection.ItemTemplate = _ProtocolLogoViewModel.NodeInformationTemplate;
                    this.lstInformationSection.Items.Add(_ProtocolLogoViewModel);
                    _ProtocolLogoViewModel = null;
                }
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// IDisposable Method
        /// </summary>
        public void Dispose()
        {
            // Dispose(true) runs the managed cleanup, and SuppressFinalize tells the runtime not
            // to finalize this object afterwards.
            Dispose(isDisposable: true);
            GC.SuppressFinalize(obj: this);
        }

        /// <summary>
        /// Dispose Method
        /// </summary>
        /// <param name="isDisposable"></param>
        private void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // Setting ViewModel to null clears the control's DataContext, and the null check
                // lets a repeated Dispose call skip this block.
                if (ViewModel != null)
                {
                    ViewModel.Dispose();
                    ViewModel = null;
                }

                this.Resources.Clear();
            }
        }

        #endregion
    }
}
