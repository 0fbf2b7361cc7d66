/*
 * Shows a modal dialog with encoder information for one device, backed by an EncoderInfoViewModel
 * that the constructor builds and binds. The constructor fills the labels with localized strings,
 * picks an owner window and then blocks in ShowDialog until the dialog closes. The view model
 * closes the window by raising its Close event. Dispose detaches that handler and releases the
 * view model.
 */
using DPI;
using DPI.Controls;
using DPI.DTM;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using System;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using PRINENOR.Controls.ViewModels;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for EncoderInformation.xaml
    /// </summary>
    public partial class EncoderInformation : VAWindowControl
    {
        #region Private Initializations
        private DeviceUI _Device;

        private EncoderInfoViewModel _ViewModel;

        #endregion

        #region Public Initializations
        public EncoderInfoViewModel ViewModel
        {
            get { return _ViewModel; }
            set { _ViewModel = value; }
        }

        #endregion

        /// <summary>
        /// Constructor of EncoderInformation
        /// </summary>
        /// <param name="unityContainer"></param>
        /// <param name="eventAggregator"></param>
        /// <param name="device"></param>
        public EncoderInformation(IDPIContainer unityContainer, IEventAggregator eventAggregator, DeviceUI device)
        {
            // Build the XAML elements first, because ApplyLables writes into the named labels and
            // buttons.
            InitializeComponent();
            _Device = device;
            ViewModel = new EncoderInfoViewModel(unityContainer, eventAggregator, device);
            if (ViewModel == null)
            {
                Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "EncoderInformation::Constructor : Failed to fetch Business Logic.");
                return;
            }

            // Binding, the Close subscription and the labels must all be set before ShowDialog,
            // since ShowDialog does not return until the window is closed.
            DataContext = ViewModel;
            ViewModel.Close += OnClose;
            ApplyLables();
            // GetOwner may return null, and then the dialog has no owner window.
            Owner = GetOwner();
            ShowInTaskbar = false;
            ShowDialog();
        }

        #region Private Methods

        /// <summary>
        /// The Close handler is detached before the view model is disposed, so the view model keeps
        /// no reference to this window. Clearing the field makes a second Dispose skip this block.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (ViewModel != null)
                {
                    ViewModel.Close -= this.OnClose;
                    ViewModel.Dispose();
                    ViewModel = null;
                }
                Resources.Clear();
            }
            base.Dispose(isDisposable);
        }

        void OnClose()
        {
            Close();
        }

        /// <summary>
        /// With more than two open windows, it scans from the most recently opened down and returns
        /// the first loaded window that is not a progress, live-protocol or dock/undock window. If
        /// none qualifies, it returns null. With two or fewer windows it takes the first one. With
        /// no windows that index throws, the exception is logged and null is returned.
        /// </summary>
        Window GetOwner()
        {
            Window owner = null;
            try
            {
                if (Application.Current.Windows.Count > 2)
                {
                    for (int j = Application.Current.Windows.Count - 1; j >= 0; j--)
                    {
                        Window tmpWindow = Application.Current.Windows[j];
                        if (null != tmpWindow && !(tmpWindow is VAProgressWindow) && !(tmpWindow is LiveCommunicationProtocolView) && tmpWindow.IsLoaded && !(tmpWindow is DockUndockWindow))
                            return tmpWindow;
                    }
                }
                else
                    owner = Application.Current.Windows[0];

            }
            catch (Exception ex)
            {
                Log.ErrorException("Exception captured while setting window properties", ex);
            }
            return owner;
        }

        /// <summary>
        /// Each string is looked up by resource key through the view model's ResourceProvider.
        /// </summary>
        private void ApplyLables()
        {
            Title = ViewModel.ResourceProvider.GetString("res_EncoderInformation");
            Lbl_AbsolutePos.Content = ViewModel.ResourceProvider.GetString("res_AbsolutePosition");
            Lbl_Status.Content = ViewModel.ResourceProvider.GetString("res_Status");
            Lbl_Wheel1.Content = ViewModel.ResourceProvider.GetString("res_Wheel1");
            Lbl_Wheel2.Content = ViewModel.ResourceProvider.GetString("res_Wheel2");
            Lbl_Wheel3.Content = ViewModel.ResourceProvider.GetString("res_Wheel3");
            Lbl_Limit0Percent.Content = ViewModel.ResourceProvider.GetString("res_Limit0Percent");
            Lbl_Limit100Percent.Content = ViewModel.ResourceProvider.GetString("res_Limit100Percent");
            Lbl_Errors.Content = ViewModel.ResourceProvider.GetString("res_Errors");
            btnClose.Content = ViewModel.ResourceProvider.GetString("res_Close");
            btnHelp.Content = ViewModel.ResourceProvider.GetString("res_Help");
        }

        #endregion

        #region [Public Funcions]

        public override void WindowKeyDown(object sender, KeyEventArgs e)
        {
            // Because && binds tighter than ||, this matches Escape, or the F4 system key, which
            // WPF reports as Key.System with SystemKey F4 when Alt is held.
            if (e.Key == Key.Escape || e.Key == Key.System && e.SystemKey == Key.F4)
            {
                // Marking the event handled stops later handlers that skip handled events from
                // acting on these keys.
                e.Handled = true;
            }
        }
        #endregion
    }
}
