/*
 * Shows a modal window that scans and rebuilds the HART network behind a peripheral node, with
 * start, stop, close and help actions. The constructor accepts only IOPeriPheralNode instances;
 * for any other node it returns before a view model is made or the window is shown. WindowClosing
 * guards closing by consulting the view model's CheckProgress. Depending on the result, it either
 * cancels the close and asks the view model to cancel, or disposes the view.
 */
using SOLRELIO.Localization;
using SOLRELIO.UI;
using SOLRELIO.Windows;
using Microsoft.Practices.Composite.Events;
using System.ComponentModel;
using PRINENOR.Controls.ViewModels;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for RebuildHartNetworkView.xaml
    /// </summary>
    public partial class RebuildHartNetworkView : VAWindowControl
    {
        #region Properties
        public RebuildHartNetworkViewModel ViewModel
        {
            get { return this.DataContext as RebuildHartNetworkViewModel; }
            set { this.DataContext = value; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="unityContainer"></param>
        /// <param name="eventAggregator"></param>
        /// <param name="resourceProvider"></param>
        /// <param name="node"></param>
        public RebuildHartNetworkView(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, INode node)
		{
			InitializeComponent();

            var ioPeriPheralNode = node as IOPeriPheralNode;
            // A null result from the as cast means the node was not a peripheral, so the window
            // stays unshown and has no view model.
            if (ioPeriPheralNode == null)
                return;

            ViewModel = new RebuildHartNetworkViewModel(unityContainer, eventAggregator, resourceProvider, ioPeriPheralNode);
            if (ViewModel == null)
                return;

            ViewModel.Close += OnClose;
            ApplyLables();
            this.ShowDialog();
        }

        #endregion

        #region private methods

        /// <summary>
        /// This Method is used to apply labels to the Buttons and Menu.
        /// </summary>
        private void ApplyLables()
        {
            if (ViewModel == null || ViewModel.ResourceProvider == null)
                return;

            // The title joins the node's COM port and a rebuild text, and any mode other than
            // HartModem selects the multiplexer text. For example, ComPort COM3 in HartModem mode
            // gives COM3 followed by the modem-rebuild text. The scan group header is set at the
            // end of the same line.
            this.Title = string.Format(ViewModel.IOPeriPheralNode.ComPort + " " + ViewModel.ResourceProvider.GetString(ViewModel.IOPeriPheralNode.Mode != (int)HartModuleMode.HartModem ? "res_HartMuxRebuild" : "res_HartModemRebuild"));            gbScan.Header = ViewModel.ResourceProvider.GetString("res_Scan");
            txtDeviceFound.Text = ViewModel.ResourceProvider.GetString("res_DeviceFound");
            txtMuxFound.Text = ViewModel.ResourceProvider.GetString("res_MultiplexersFound");
            btnStart.Content = ViewModel.ResourceProvider.GetString("res_Start");
            btnStop.Content = ViewModel.ResourceProvider.GetString("res_Stop");
            gbAddressStatusSelection.Header = ViewModel.ResourceProvider.GetString("res_AddressStatusSelection");
            btnClose.Content = ViewModel.ResourceProvider.GetString("res_Close");
            btnHelp.Content = ViewModel.ResourceProvider.GetString("res_Help");
            gbKey.Header = ViewModel.ResourceProvider.GetString("res_Key");
        }


        /// <summary>
        /// Function to handle action when the window is about to close - Used to Dispose Objects
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void WindowClosing(object sender, CancelEventArgs e)
        {
            if (ViewModel != null)
            {
                // When CheckProgress returns true, this close is cancelled and Cancel is called on
                // the view model instead. When it returns false, the close goes ahead after
                // Dispose has released the view model, so a later closing event finds ViewModel
                // null and takes the else branch.
                e.Cancel = ViewModel.CheckProgress();
                if (!e.Cancel)
                {
                    this.Dispose(true);
                }
                else
                {
                    ViewModel.Cancel(string.Empty);
                }
            }
            else
            {
                e.Cancel = false;
            }
        }

        /// <summary>
        /// This Method is called when the View is Closed.
        /// </summary>
        private void OnClose()
        {
            this.Close();
        }

        /// <summary>
        /// Dispose Method
        /// </summary>
        /// <param name="isDisposable"></param>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // The null check makes repeated Dispose calls skip the view-model cleanup after
                // the first one.
                if (ViewModel != null)
                {
                    this.ViewModel.Close -= OnClose;

                    ViewModel.Dispose();
                    ViewModel = null;
                }

                this.Resources.Clear();
            }
            base.Dispose(isDisposable);
        }

        #endregion
    }
}
