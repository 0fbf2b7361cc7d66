/*
 * Shows a modal, owned status window for a profile command on a device, with abort, close and help
 * buttons. The constructor stores the device and profile type, builds a ProfileStatusViewModel,
 * hooks its Close event, sets labels and picks an owner window before calling ShowDialog. The view
 * model ends the window by raising Close, which makes OnClose close and dispose it. Escape and
 * Alt+F4 are marked handled in Window_KeyDown.
 */
using SOLRELIO.Device;
using SOLRELIO.Localization;
using SOLRELIO.UI;
using Microsoft.Practices.Composite.Events;
using System;
using System.Windows;
using System.Windows.Input;
using PRINENOR.Controls.ViewModels;
using PRINENOR.Controls.ViewModels.Common;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for ProfileStatusView.xaml
    /// </summary>
    public partial class ProfileStatusView : VAWindowWithOutClose
    {
        #region Node Variables

        /// <summary>
        /// device as a variable
        /// </summary>
        private DeviceUI _Device;

        #endregion

        #region Properties
        public ProfileStatusViewModel ViewModel
        {
            get { return this.DataContext as ProfileStatusViewModel; }
            set { this.DataContext = value; }
        }

        #endregion

        #region private variables
        /// <summary>
        /// ApplyLables uses this value for the title and the status label: a profile type of Step
        /// gives the title Step Status Command and the label Step Status:.
        /// </summary>
        private string _ProfileType = string.Empty;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="unityContainer"></param>
        /// <param name="eventAggregator"></param>
        /// <param name="device"></param>
        /// <param name="ProfileType"></param>
        public ProfileStatusView(IDPIContainer unityContainer, IEventAggregator eventAggregator, DeviceUI device, string ProfileType)
		{
			InitializeComponent();

            _ProfileType = ProfileType;
            _Device = device;
            ViewModel = new ProfileStatusViewModel(unityContainer, eventAggregator, device, _ProfileType);
			if (ViewModel == null)
				return;

            ViewModel.Close += OnClose;

            ApplyLables();
            this.Owner = GetOwner();
            this.ShowInTaskbar = false;
            this.ShowDialog();
        }

        #endregion

        #region private methods
        /// <summary>
        /// This Method is used to apply labels to the Buttons and Menu.
        /// </summary>
        private void ApplyLables()
        {
            this.Title = _ProfileType + " Status Command";
            ViewModel.StatusLabel = _ProfileType + " Status:";
            // The device model chooses the profile label: one model shows Pressure and every other
            // model shows Torque. DeviceModel must not be null, because Equals is called on it.
            if (_Device.Identity.DeviceModel.Equals("EHO"))
            {
                ViewModel.ProfileLabel = "Pressure: ";
            }
            else
            {
                ViewModel.ProfileLabel = "Torque: ";
            }
            ViewModel.PositionLabel = "Position: ";
            ViewModel.ProgressBarValue = 0;
            btnAbort.Content = ViewModel.ResourceProvider.GetString("res_Abort");
            btnClose.Content = ViewModel.ResourceProvider.GetString("res_Close");
            btnHelp.Content = ViewModel.ResourceProvider.GetString("res_Help");
        }

        private Window GetOwner()
        {
            Window objOwner = null;
            try
            {
                // With more than two open windows, the list is walked from the last index down.
                // The first window that is loaded and is not a progress, live communication or
                // dock/undock window becomes the owner, so a window that is not yet loaded, such
                // as this one, is passed over. For example, with four windows where index 3 is a
                // progress window, index 2 is returned if it is loaded.
                if (Application.Current.Windows.Count > 2)
                {
                    for (int windowindex = (Application.Current.Windows.Count - 1); windowindex >= 0; windowindex--)
                    {
                        Window objWindow = Application.Current.Windows[windowindex];
                        if (objWindow != null && !(objWindow is VAProgressWindow) && !(objWindow is LiveCommunicationProtocolView) && objWindow.IsLoaded && !(objWindow is DockUndockWindow))
                        {
                            return objWindow;
                        }
                    }
                }
                else
                {
                    // With two or fewer windows, index zero is used. If no window is open, this
                    // index throws; the catch logs the exception and null is returned.
                    objOwner = Application.Current.Windows[0];
                }
            }
            catch(Exception ex)
            {
                SOLRELIO.Log.ErrorException("Exception captured while setting window properties", ex);
            }
            // Also reached when the backward walk finds no suitable window, again giving null.
            return objOwner;
        }

        /// <summary>
        /// This Method is called when the View is Closed.
        /// </summary>
        private void OnClose()
        {
            this.Close();
            // Dispose runs right after Close, releasing the view model and detaching its Close
            // handler once the window is shut.
            this.Dispose(true);
        }

        /// <summary>
        /// Stop the Window from Closing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Handle Escape Key and Alt + F4 Key
            if (e.Key == Key.Escape || (e.Key == Key.System && e.SystemKey == Key.F4))
            {
                // Alt+F4 arrives as Key.System with SystemKey F4. Marking either key handled stops
                // further processing of the key press.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Dispose Function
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

                this.Resources.Clear();
            }
            base.Dispose(isDisposable);
        }
        #endregion
    }
}
