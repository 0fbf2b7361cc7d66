/*
 * Shows a modal fault-state dialog. The constructor creates a FaultStateViewModel as the
 * DataContext, subscribes to its Close event, fills the captions from the view model's resource
 * provider, then opens the window modally. The window closes only when the view model raises Close
 * or the user closes the window.
 */
using DPI.Foundation.Logging;
using Microsoft.Practices.Composite.Events;
using System.Windows;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for FaultStateView.xaml
    /// </summary>
    public partial class FaultStateView : VAWindowControl
    {
        /// <summary>
        /// View model of the Fault State.
        /// </summary>
        public ViewModels.FaultStateViewModel ViewModel
        {
            // Returns null when DataContext holds anything other than a FaultStateViewModel.
            get { return DataContext as ViewModels.FaultStateViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Instantiates the View class.
        /// </summary>
        /// <param name="unityContainer">The Unity container containing all our registrations.</param>
        public FaultStateView(DPI.UI.IDPIContainer unityContainer, IEventAggregator eventAggregator, DeviceUI device)
        {
            // Must run first, because it creates the named controls that ApplyLabels fills.
            this.InitializeComponent();

            this.ViewModel = new ViewModels.FaultStateViewModel(unityContainer, eventAggregator, device);
            if (this.ViewModel != null)
            {
                // Subscribed before ShowDialog, because ShowDialog blocks this constructor until
                // the window closes.
                this.ViewModel.Close += new PRINENOR.Controls.BaseViewModel.OnClosedDelegate(this.OnClose);
                this.ApplyLabels();
                // Blocks here, so the constructor returns only after the dialog is closed.
                this.ShowDialog();
            }
        }

        #region private methods
        /// <summary>
        /// Applies the labels onto controls.
        /// </summary>
        private void ApplyLabels()
        {
            // Each caption is fetched by its resource key.
            this.Title = this.ViewModel.ResourceProvider.GetString("res_FaultState");
            this.txtMsg.Text = this.ViewModel.ResourceProvider.GetString("res_FaultStateWarningMsg");
            this.txtResourceMsg.Text = this.ViewModel.ResourceProvider.GetString("res_ResourceBlkFltState");
            this.txtOutputMsg.Text = this.ViewModel.ResourceProvider.GetString("res_OutputBlkFltStateOption");
            this.txtOutputMsgValue.Text = this.ViewModel.ResourceProvider.GetString("res_UseLstposition");
            this.btnClose.Content = this.ViewModel.ResourceProvider.GetString("res_Close");
            this.btnHelp.Content = this.ViewModel.ResourceProvider.GetString("res_Help");
            // This key is passed to the Help button's command.
            this.btnHelp.CommandParameter = "FFActivateFaultState";
        }

        /// <summary>
        /// Handle for close event.
        /// </summary>
        private void OnClose()
        {
            // Ends the blocking ShowDialog call in the constructor.
            this.Close();
        }
        #endregion
    }
}
