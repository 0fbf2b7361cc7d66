/*
 * Backs a dialog that resets a multiplexer through the network service. The constructor stores the
 * peripheral node, reads the ShowOnlyVendorSupportedDevices setting into SupportOnlyVADevices,
 * resolves INetworkService from the container and copies the node's Mode into HartMode. Save calls
 * Reset directly on the calling thread with the string form of the connection properties; that
 * call may assign _DeviceFinder, and CheckProgress reports whether the finder is still running.
 * Cancel raises Close and then disposes the view model.
 */
using System;
using System.ComponentModel;
using Microsoft.Practices.Composite.Events;
using DPI.Common;
using DPI.Core;
using DPI.Localization;
using DPI.Network;
using DPI.UI;

namespace PRINENOR.Controls.ViewModels
{
    public class ResetMUXViewViewModel : BaseViewModel
    {
        public event OnRefreshDelegate Refresh;
        public event OnClosedDelegate Close;
        private object _SelectedAddressObject = new object();

        private IDeviceFinder _DeviceFinder;
        public BackgroundWorker _PollingThread;
        private DPI.Network.INetworkService _NetworkService;

        private bool _EnableOrDisable;
        public bool EnableOrDisable
        {
            get { return _EnableOrDisable; }
            set
            {
                _EnableOrDisable = value;
                OnPropertyChanged("EnableOrDisable");
            }
        }

        private DPI.Windows.IOPeriPheralNode _IOPeriPheralNode;
        private int _HartMode;

        public DPI.Windows.IOPeriPheralNode IOPeriPheralNode
        {
            get { return _IOPeriPheralNode; }
            set 
            { 
                _IOPeriPheralNode = value;
                OnPropertyChanged("IOPeriPheralNode");
            }
        }

        public ResetMUXViewViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator,
                                            IResourceProvider resourceProvider, DPI.Windows.IOPeriPheralNode periPheralNode)
                                            : base(unityContainer, eventAggregator, resourceProvider)
        {
            IOPeriPheralNode = periPheralNode;
            // Convert.ToBoolean accepts only "True" or "False", ignoring case and surrounding
            // spaces; any other setting text throws FormatException here.
            SupportOnlyVADevices = Convert.ToBoolean((GlobalSetting.GetSetting("ShowOnlyVendorSupportedDevices").ToString()));
            _NetworkService = UnityContainer.Resolve<INetworkService>();
            // The node is dereferenced here, so a null periPheralNode throws during construction.
            HartMode = _IOPeriPheralNode.Mode;
        }

        public int HartMode
        {
            get { return _HartMode; }
            set
            {
                _HartMode = value;
                OnPropertyChanged("HartMode");
            }
        }

        /// <summary>
        /// Does nothing when the service, the node or its connection properties are missing. If the
        /// result's status isn't good, its AdditionalInfo is shown when present and a resource
        /// provider exists. Exceptions are logged and not rethrown.
        /// </summary>
        public override void Save(object parameter)
        {            
            try
            {
                if (_NetworkService == null || _IOPeriPheralNode == null || _IOPeriPheralNode.ConnectionProperties == null)
                {
                    return;
                }
                // Reset receives the connection properties as a string and may hand back a finder
                // through the ref argument.
                DiagnosticInfo retValue = _NetworkService.Reset(_IOPeriPheralNode.ConnectionProperties.ToString(), ref _DeviceFinder);
                if (retValue != null && !StatusCode.IsGood(retValue.StatusCode))
                {
                    if (!string.IsNullOrEmpty(retValue.AdditionalInfo) && ResourceProvider != null)
                    {
                      VAMessageBox.Show(ResourceProvider, retValue.AdditionalInfo, "res_ApplicationTitle",                                         
                                        MessageIcon.ErrorIcon, true);
                    }                   
                    return;
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException("Exception occurred while polling is in progress/stopped ", ex);
            }
        }

        public override void Cancel(object parameter)
        {
            // Close is raised before Dispose clears the Close event; in the reverse order the
            // subscribers would be dropped before they were told.
            CloseView();
            Dispose(true);
        }

        public void CloseView()
        {
            if (Close != null)
            {
                Close();
            }
        }

        internal bool CheckProgress()
        {
            if (_DeviceFinder != null && _DeviceFinder.IsInProgress())
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Drops the event subscribers, the service and the node; CheckProgress still sees any
        /// finder after this.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                Close = null;
                Refresh = null;
                _NetworkService = null;
                _IOPeriPheralNode = null;
                _SelectedAddressObject = null;
            }
            base.Dispose(isDisposable);
        }
    }
}
