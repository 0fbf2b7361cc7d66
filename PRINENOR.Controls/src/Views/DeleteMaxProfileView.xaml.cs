using SOLRELIO.Environment;
using SOLRELIO.Network.XTERS232.Protocol;
using SOLRELIO.UI;
using Microsoft.Practices.Composite.Events;
using System;
using System.Windows;
using PRINENOR.Controls.ViewModels.Common;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for DeleteMaxProfileView.xaml
    /// </summary>
    public partial class DeleteMaxProfileView : VAWindowControl
    {
        private DeviceUI _Device;

        /// <summary>
        /// Gets or sets the device level view model of this view.
        /// </summary>
        public DeleteMaxProfileViewModel ViewModel { get { return DataContext as DeleteMaxProfileViewModel; } set { DataContext = value; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeleteMaxProfileView"/> class.
        /// </summary>
        /// <param name="unityContainer">The unitycontainer that provides the services required in the business layer.</param>
        /// <param name="eventAggregator">To allow the sub/pub of events used for unity's event aggregator interface.</param>
        /// <param name="device">The selected Device (here XTE) whose profiles are to be deleted.</param>
        public DeleteMaxProfileView(IDPIContainer unityContainer, IEventAggregator eventAggregator, DeviceUI device)
        {
            InitializeComponent();
            _Device = device;
            this.ViewModel = new DeleteMaxProfileViewModel(unityContainer, eventAggregator, device);

            if (ViewModel == null)
            {
                return;
            }
            // This must be subscribed before ShowDialog, which blocks until the window closes. The
            // view model ends the dialog by raising Close.
            ViewModel.Close += new PRINENOR.Controls.BaseViewModel.OnClosedDelegate(OnClose);
            ApplyLables();
            this.Owner = GetOwner();
            // The dialog is kept off the taskbar so that only its owner appears there.
            this.ShowInTaskbar = false;
            // This call blocks, so the constructor returns only after the dialog has closed and
            // been disposed.
            this.ShowDialog();
        }

        /// <summary>
        /// set data to field on screen.
        /// </summary>
        private void ApplyLables()
        {
            // Without a resource provider, every caption stays empty but the window still opens.
            if (ViewModel == null || ViewModel.ResourceProvider == null)
            {
                return;
            }
            // The window takes the view model's provider as its own, and the captions below are
            // read from it.
            this.ResourceProvider = ViewModel.ResourceProvider;
            Title = ResourceProvider.GetString("res_DeleteTorqueProfile");
            chkClearClose.Content = ResourceProvider.GetString("res_DeleteCloseTorqueProfile");
            chkClearOpen.Content = ResourceProvider.GetString("res_DeleteOpenTorqueProfile");
            grpDeleteMaxProfile.Header = ResourceProvider.GetString("res_DeleteMaxTorqueProfile");
            btnClose.Content = ResourceProvider.GetString("res_Close");
            btnHelp.Content = ResourceProvider.GetString("res_Help");
            btnDelete.Content = ResourceProvider.GetString("res_Clear");
        }

        /// <summary>
        /// To get the owner of the View.
        /// </summary>
        /// <returns>Window - Windows type.</returns>
        private Window GetOwner()
        {
            Window owner = null;
            try
            {
                // This window is listed but not yet loaded, so IsLoaded keeps it from owning
                // itself. The owner is null if no window qualifies or an exception occurs.
                if ((System.Windows.Application.Current.Windows.Count) > 2)
                {
                    for (int i = (System.Windows.Application.Current.Windows.Count - 1); i >= 0; i--)
                    {
                        var window = System.Windows.Application.Current.Windows[i];
                        if (window != null && !(window is VAProgressWindow) &&
                            !(window is LiveCommunicationProtocolView) && window.IsLoaded &&
                            !(window is DockUndockWindow))  // Ignore any dockundock window parenting to ensure the connection
                                                            // parenting for help pdf.
                        {
                            return window;
                        }
                    }
                }
                else
                {
                    owner = System.Windows.Application.Current.Windows[0];
                }
            }
            catch (Exception ex)
            {
                SOLRELIO.Log.ErrorException("Exception captured while setting window properties", ex);
            }
            return owner;
        }

        /// <summary>
        /// Function to handle the actions to do after setting complete.
        /// </summary>
        private void OnClose()
        {
            // The window closes first and is then disposed. After this, ViewModel is null.
            this.Close();
            Dispose(true);
        }

        /// <summary>
        /// Allows to release resources from memory.
        /// </summary>
        /// <param name="isDisposable">Flag to be kept TRUE to perform removal of resources</param>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (ViewModel != null)
                {
                    // A new delegate with the same target and method compares equal, so this
                    // removes the constructor's subscription.
                    ViewModel.Close -= new PRINENOR.Controls.BaseViewModel.OnClosedDelegate(OnClose);
                    ViewModel.Dispose();
                    // Setting this to null also clears the DataContext. The null check makes
                    // repeated Dispose calls harmless.
                    ViewModel = null;
                }
                this.Resources.Clear();
            }
            base.Dispose(isDisposable);
        }
    }
}
