/*
 * Shows a device's PST status as a modal window. The constructor builds the view model from the
 * device and profile type, subscribes to its Close event, sets localized text, picks an owner
 * window and then blocks in ShowDialog. When the view model raises Close, OnClose closes the
 * window and stores the view model's upload-curve flag. Because ShowDialog blocks, that flag can
 * be read through GetLoadCurveFlag once the constructor has returned. Escape and Alt+F4 key
 * presses are marked handled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DPI.UI;
using PRINENOR.Controls.ViewModels.Common;
using PRINENOR.Controls.ViewModels.Common.Reusables;
using PRINENOR.Controls.Helpers;
using PRINENOR.Controls.Views;
using System.Windows.Input;
using DPI;
using Microsoft.Practices.Composite.Events;
using System.Windows.Interop;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for XTEPSTStatusView.xaml
    /// </summary>
    public partial class XTEPSTStatusView : VAWindowWithOutClose
    {
        /// <summary>
        /// The device ui
        /// </summary>
        private DeviceUI _device;
        /// <summary>
        /// Stays false unless OnClose runs while a view model is set, for example when the device
        /// passed in is null.
        /// </summary>
        private bool _loadCurveflag;
        #region Properties

        /// <summary>
        /// Gets or sets the view model.
        /// </summary>
        /// <value>
        /// The view model.
        /// </value>
        public XTEPSTStatusViewModel ViewModel
        {
            get
            {
                // Returns null when the DataContext is not an XTEPSTStatusViewModel.
                return DataContext as XTEPSTStatusViewModel;
            }
            set
            {
                DataContext = value;
            }
        }
        string _profileType = string.Empty;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="XTEPSTStatusView"/> class.
        /// </summary>
        /// <param name="unityContainer">The unity container.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="device">The device ui.</param>
        public XTEPSTStatusView(IDPIContainer unityContainer, IEventAggregator eventAggregator, DeviceUI device, string XTERS232PSTType)
        {
            InitializeComponent();
         
            // With a null device the window is initialized but never shown, and GetLoadCurveFlag
            // returns false.
            if (device == null)
                return;

            _device = device;
            _profileType = XTERS232PSTType;
            ViewModel = new XTEPSTStatusViewModel(unityContainer, eventAggregator, device, XTERS232PSTType);
            if (ViewModel == null)
                return;

            // Must be wired before ShowDialog, because ShowDialog does not return until the window
            // is closed.
            ViewModel.Close += new BaseViewModel.OnClosedDelegate(OnClose);

            ApplyLables();
            this.Owner = GetOwner();
            ShowInTaskbar = false;
            // Blocks the caller until the dialog closes, so the flag is final when the constructor
            // returns.
            ShowDialog();
        }

        #endregion
       
        /// <summary>
        /// Applies the lables.
        /// </summary>
        private void ApplyLables()
        {
            //Form Text
            Title = _device.ResourceProvider.GetString("res_PSTStatusWithoutColon");
            //Labels
            lblPSTCommandStatus.Content = _device.ResourceProvider.GetString("res_PSTCommandStatus");
            lblPosition.Content = _device.ResourceProvider.GetString("res_XTEPosition");
            lblTorque.Content = _device.ResourceProvider.GetString("res_XTETorque");
            lblPSTStatus.Content = _device.ResourceProvider.GetString("res_PSTStatus");
            lblFailureReason.Content = _device.ResourceProvider.GetString("res_PSTFailureReason");

            //Buttons
            btnClose.Content = ViewModel.ResourceProvider.GetString("res_Close");
            btnHelp.Content = ViewModel.ResourceProvider.GetString("res_Help");
            // Only the exact value "PST_BaseLine" gets the reference-profile tooltip. Any other
            // value, including an empty one, gets the PST-curve tooltip.
            if (_profileType.Equals("PST_BaseLine"))
                btnClose.ToolTip = _device.ResourceProvider.GetString("res_UploadingLastRefProfile");
            else
                btnClose.ToolTip = _device.ResourceProvider.GetString("res_UploadingLastPSTCurve");
        
        }

        private void OnClose()
        {
            this.Close();

            if (ViewModel != null)
            {
                // Read after Close so the caller gets the view model's value as it stood when the
                // window was closed.
                _loadCurveflag = ViewModel.GetUploadCurveFlag();
            }
        }


        public bool GetLoadCurveFlag()
        {
            return _loadCurveflag;
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Key.System with SystemKey F4 is Alt+F4. Marking it handled stops the keystroke from
            // closing the dialog, as Escape is stopped too.
            if (e.Key == Key.Escape || (e.Key == Key.System && e.SystemKey == Key.F4))
            {
                e.Handled = true;
            }

        }

        /// <summary>
        /// Gets the owner.
        /// </summary>
        /// <returns></returns>
        private Window GetOwner()
        {
            Window owner = null;

            try
            {
                //more than two window are open to get the working windows
                if (Application.Current.Windows.Count > 2)
                {
                    // Scans from the newest window to the oldest. It skips progress,
                    // live-communication and dock/undock windows, and any window not yet loaded,
                    // such as one not yet shown. The first remaining window is returned.
                    for (int index = Application.Current.Windows.Count - 1; index >= 0; index--)
                    {
                        Window window = Application.Current.Windows[index];

                        if (window is VAProgressWindow)
                        {
                            continue;
                        }

                        if (window is LiveCommunicationProtocolView)
                        {
                            continue;
                        }

                        if ((window != null) && (window.IsLoaded) && (!(window is DockUndockWindow)))
                        {
                            return window;
                        }
                    }
                }
                else
                {
                    // With two or fewer open windows, the first one is taken without any of the
                    // checks above. If the loop finds no match, the owner stays null.
                    owner = Application.Current.Windows[0];
                }
            }
            catch (Exception ex)
            {
                // On any exception the error is logged and the owner is left null, so the dialog
                // opens without an owner.
                Log.ErrorException("Exception captured while setting window properties in XTE PST Status view.", ex);
            }

            return owner;
        }
    }
}
