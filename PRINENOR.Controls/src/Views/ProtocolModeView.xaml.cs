/*
 * Shows a modal dialog for changing a device's mode, labelled either as a Fieldbus transducer mode
 * change or as a HART device mode change, depending on the device's protocol type. The constructor
 * builds a ProtocolModeViewModel from the device and a caller-supplied value and links the view
 * model's Close event to closing the window. It also listens for the application's main window
 * closing so that it can flag the view model. Labels are applied before ShowDialog, and Dispose
 * detaches Close and releases the view model.
 */
using SOLRELIO.Device;
using SOLRELIO.Localization;
using SOLRELIO.UI;
using Microsoft.Practices.Composite.Events;
using System;
using System.ComponentModel;
using System.Windows;
using PRINENOR.Controls.ViewModels;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for ProtocolModeView.xaml
    /// </summary>
    public partial class ProtocolModeView : VAWindowControl
    {
        #region Variables
        /// <summary>
        /// device as a variable
        /// </summary>
        private DeviceUI _Device;
        #endregion

        #region Properties
        public ProtocolModeViewModel ViewModel
        {
            get { return this.DataContext as ProtocolModeViewModel; }
            set { this.DataContext = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="unityContainer"></param>
        /// <param name="eventAggregator"></param>
        /// <param name="device"></param>
        /// <param name="objectValue"></param>
        public ProtocolModeView(IDPIContainer unityContainer, IEventAggregator eventAggregator, DeviceUI device, object objectValue)
		{
			InitializeComponent();

            // Stored for ApplyLables, which reads the device's protocol type.
            _Device = device;
            ViewModel = new ProtocolModeViewModel(unityContainer, eventAggregator, device, objectValue);
			if (ViewModel == null)
				return;

            ViewModel.Close += OnClose;
            // When the main application window starts closing, the handler sets IsClosed on the
            // view model. The subscription is made on Application.Current.MainWindow, so a main
            // window must exist when this view is built.
            Application.Current.MainWindow.Closing += ProtocolModeView_Closing;
            ApplyLables();
            this.ShowDialog();
        }

        private void ProtocolModeView_Closing(object sender, CancelEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.IsClosed = true;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// This Method is used to apply labels to the Buttons and Menu.
        /// </summary>
        private void ApplyLables()
        {
            if ((ViewModel == null || ViewModel.ResourceProvider == null))
                return;

            btnSet.Content = ViewModel.ResourceProvider.GetString("res_SetInService");
            btnCancel.Content = ViewModel.ResourceProvider.GetString("res_Close");
            btnHelp.Content = ViewModel.ResourceProvider.GetString("res_Help");
            // The help button always passes the same topic key, whatever the protocol type.
            btnHelp.CommandParameter = "FFProtocolMode";
            // Contains is an ordinal, case-sensitive test, so any protocol type with Fieldbus in
            // it gets the transducer-mode title, valve text and Advanced label. All other types
            // get the HART-mode title and the output-tracking text, and in that case the Advanced
            // button receives no label from here.
            if (_Device.Identity.ProtocolType.Contains("Fieldbus"))
            {
                // For the DORTATRO application type, the Advanced button stays visible and labelled
                // but is disabled.
                if (SOLRELIO.Common.CurrentApplicationType.ISSNAPON)
                {
                    btnAdvanceBlk.IsEnabled = false;
                }
                btnAdvanceBlk.Content = ViewModel.ResourceProvider.GetString("res_Advanced");
                this.Title = ViewModel.ResourceProvider.GetString("res_ChangeTransducerMode");
                txtValueMove.Text = ViewModel.ResourceProvider.GetString("res_ValveMayMove");
            }
            else
            {
                txtOutWillNotTrackInput.Text = ViewModel.ResourceProvider.GetString("res_OutputWillNotTrackIfOOS");
                this.Title = ViewModel.ResourceProvider.GetString("res_ChangeDeviceHartMode");
            }
            // The warning text is set in both branches.
            txtWarning.Text = ViewModel.ResourceProvider.GetString("res_Warning");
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
                if (ViewModel != null)
                {
                    this.ViewModel.Close -= OnClose;

                    ViewModel.Dispose();
                    ViewModel = null;
                }
            }
            base.Dispose(isDisposable);
        }

        #endregion
    }
}
