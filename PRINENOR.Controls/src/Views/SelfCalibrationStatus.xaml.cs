/*
 * Shows a modal status dialog while a device self-calibration runs, using a window base named as
 * having no close control. The constructor builds the view model, fills labels from the device's
 * resource provider, picks an owner and blocks in ShowDialog. When the view model raises Close,
 * its final status is copied into SelfCalibrationExeStatus before the window closes and disposes
 * the view model. A caller can therefore read the result from the constructed object once the
 * constructor returns.
 */
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using System;
using System.Windows;
using System.Windows.Input;
using PRINENOR.Controls.ViewModels.Common;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for SelfCalibrationStatus.xaml
    /// </summary>
    public partial class SelfCalibrationStatus : VAWindowWithOutClose
    {
        private DeviceUI _Device;
        public SelfCalibrationStatusViewModel ViewModel
        {
            get { return DataContext as SelfCalibrationStatusViewModel; }
            set { DataContext = value; }
        }
        /// <summary>
        /// Within this class it is set only in OnClose. It stays null if the dialog ends without
        /// the view model's Close event.
        /// </summary>
        public string SelfCalibrationExeStatus { get; set; }

        public SelfCalibrationStatus(IDPIContainer unityContainer, IEventAggregator eventAggregator, DeviceUI device)
        {
            InitializeComponent();
            _Device = device;
            ViewModel = new SelfCalibrationStatusViewModel(unityContainer, eventAggregator, device);

            if (ViewModel == null)
                return;
            ViewModel.Close += OnClose;
            ApplyLables();
            Owner = GetOwner();
            ShowInTaskbar = false;
            ShowDialog();
        }
        
        /// <summary>
        /// Uses the device's resource provider, not the view model's, so all labels are skipped
        /// when no device was given.
        /// </summary>
        private void ApplyLables()
        {
            if (_Device != null)
            {
                Title = _Device.ResourceProvider.GetString("res_SelfCalibrationTitle");
                lbl_Status.Content = _Device.ResourceProvider.GetString("res_Status");
                lbl_FailureCode.Content = _Device.ResourceProvider.GetString("res_FailureReason");
                lbl_HydraulicPressure.Content = _Device.ResourceProvider.GetString("res_HydraulicPressure");
                btnAbort.Content = _Device.ResourceProvider.GetString("res_Abort");
                btnClose.Content = _Device.ResourceProvider.GetString("res_Close");
                txtBlk_Note.Text = _Device.ResourceProvider.GetString("res_NoteActuatorInSetupMode");
            }
        }

        /// <summary>
        /// When more than two windows are open, it returns the last-indexed loaded window that is
        /// not a progress, live communication or dock/undock window. Otherwise it returns the
        /// window at index 0. It returns null if nothing matches or an exception is logged.
        /// </summary>
        private Window GetOwner()
        {
            Window owner = null;
            try
            {
                if (Application.Current.Windows.Count > 2)
                {
                    for (int i = Application.Current.Windows.Count - 1; i >= 0; i--)
                    {
                        var window = Application.Current.Windows[i];
                        if (window != null && (!(window is VAProgressWindow) && !(window is LiveCommunicationProtocolView))
                                                && window.IsLoaded && !(window is DockUndockWindow))
                        {
                            return window;
                        }
                    }
                }
                else
                {
                    owner = Application.Current.Windows[0];
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException("Exception captured while setting window properties", ex);
            }
            return owner;
        }

        /// <summary>
        /// The status must be read before Dispose, because Dispose sets ViewModel to null and the
        /// result would be lost.
        /// </summary>
        private void OnClose()
        {
            if (ViewModel != null)
                SelfCalibrationExeStatus = ViewModel.Status;

            this.Close();
            this.Dispose(true);
        }

        /// <summary>
        /// Marks Escape and Alt+F4 as handled. All other keys pass through unchanged.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape || (e.Key == Key.System && e.SystemKey == Key.F4))
            { e.Handled = true; }
        }

        /// <summary>
        /// Detaches OnClose, disposes the view model and clears DataContext. Resources are cleared
        /// only when disposing explicitly, and the base dispose always runs.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (ViewModel != null)
                {
                    ViewModel.Close -= OnClose;
                    ViewModel.Dispose();
                    ViewModel = null;
                }
                this.Resources.Clear();
            }
            base.Dispose(isDisposable);
        }
    }
}
