/*
 * Shows a window with a device's bus hardware details. The constructor builds a BusInfoViewModel,
 * hooks its Close event to closing the window, and fills the localized labels. When the window
 * loads, the bus type reported by the view model decides which bus-specific child view, all
 * sharing that one view model, goes into the main grid, and whether the no-information panel is
 * shown. Dispose unhooks Close, then disposes and releases the view model.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DPI.UI;
using PRINENOR.Controls.ViewModels;
using PRINENOR.Controls.ViewModels.BusInfo;
using PRINENOR.Controls.Views.BusInfo;
using Microsoft.Practices.Composite.Events;
using DPI.Localization;
using DPI.Common.Logging;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for BusInformation.xaml
    /// </summary>
    public partial class BusInformation : VAWindowControl
    {
        private DeviceUI _Device;
        /// <summary>
        /// ViewModel
        /// </summary>
        private BusInfoViewModel _ViewModel;
        public BusInfoViewModel ViewModel
        {
            get { return _ViewModel; }
            set { this._ViewModel = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="unityContainer">Unity container.</param>
        /// <param name="eventAggregator">Event aggregator</param>
        /// <param name="device">Device UI</param>
        public BusInformation(IDPIContainer unityContainer,
            IEventAggregator eventAggregator,
            DeviceUI device)
        {
            InitializeComponent();
            _Device = device;            

            // Create ViewModel
            ViewModel = new BusInfoViewModel(unityContainer, eventAggregator, device);

            if (ViewModel == null)
            {
                DPI.Log.Error(Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "BusInformation::Constructor : Failed to fetch Business Logic.");
                return;
            }
            
            // The ViewModel property only stores the backing field and never touches DataContext,
            // so XAML bindings work only because of this assignment.
            this.DataContext = ViewModel;

            // Assign the close delegate
            ViewModel.Close += OnClose;

            base.ShowInTaskbar = false;
                        
            // All visible text is looked up by res_ keys through the view model's resource
            // provider, so the view model must be built before these lines run.
            this.Title = ViewModel.ResourceProvider.GetString("res_BusInfoTitle");
            this.btnClose.Content = ViewModel.ResourceProvider.GetString("res_Close");
            this.btnHelp.Content = ViewModel.ResourceProvider.GetString("res_Help");
            this.LBL_NoInformationPresent.Content = ViewModel.ResourceProvider.GetString("res_NoInformationAvailable");
        }

        #region Dispose
        /// <summary>
        /// Called after closing window
        /// </summary>
        /// <param name="isDisposable">Specify if this is managed thread called from Dispose</param>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (ViewModel != null)
                {
                    // Removing the Close handler before disposing drops the view model's reference
                    // to this window's OnClose, so nothing can call back into the closed window.
                    ViewModel.Close -= this.OnClose;
                    ViewModel.Dispose();
                    ViewModel = null;
                }

                Resources.Clear();
            }
            base.Dispose(isDisposable);
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// Closes the view
        /// </summary>
        private void OnClose()
        {
            // Close the view
            this.Close();
        }

        /// <summary>
        /// BusInfo Window Loaded Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VAWindowControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The hardware configuration is read when the window loads rather than in the
            // constructor. Each known bus type gets its own child control, built over the same
            // view model so it reads the same data.
            BusType type = ViewModel.ReadHardwareConfiguration();
            switch (type)
            {
                case BusType.Lonwork:
                    LonWorkBusInfo lon = new LonWorkBusInfo(ViewModel);
                    Main_Grd.Children.Add(lon);
                    break;
                case BusType.OtherBus:
                    OtherBusInfo other = new OtherBusInfo(ViewModel);
                    Main_Grd.Children.Add(other);
                    break;
                case BusType.ProfiBus:
                    ProfiBusInfo profi = new ProfiBusInfo(ViewModel);
                    Main_Grd.Children.Add(profi);
                    break;

                // Values with no case here add no child, so the grid keeps only its static
                // content.
                default:
                    break;
            }

            // Example: BadPacketResponse adds no child and makes the no-information grid visible,
            // while Lonwork adds a LonWorkBusInfo and collapses that grid.
            if (type == BusType.None || type == BusType.BadPacketResponse)
            {
                Grd_NoInformationAvailable.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                Grd_NoInformationAvailable.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Window key down
        /// </summary>
        /// <param name="sender">Window.</param>
        /// <param name="e">EventArgs.</param>
        public override void WindowKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Escape, and Alt+F4 (which arrives as Key.System with SystemKey F4), are marked
            // handled. All other keys pass through untouched.
            if (e.Key == Key.Escape || (e.Key == System.Windows.Input.Key.System && e.SystemKey == System.Windows.Input.Key.F4))
            {
                e.Handled = true;
            }
        }
        #endregion
    }
}
