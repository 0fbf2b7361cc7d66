/*
 * Shows PROFIBUS status for a bus as a WPF user control, with group boxes and labels for three
 * status areas. The constructor stores the view model and fills the headers and labels with
 * localized text from its resource provider. The load handler then asks the view model to load the
 * bus data and only afterwards makes it the data context.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using PRINENOR.Controls.ViewModels.BusInfo;
using DPI.Localization;
using System.Reflection;

namespace PRINENOR.Controls.Views.BusInfo
{
    /// <summary>
    /// Interaction logic for ProfiBusInfo.xaml
    /// </summary>
    public partial class ProfiBusInfo : UserControl
    {
        /// <summary>
        /// BusInfo ViewModel 
        /// </summary>
        private BusInfoViewModel _ViewModel;

        /// <summary>
        /// ResourceProvider instance to apply labels to controls
        /// </summary>
        protected IResourceProvider ResourceProvider { get; set; }

        /// <summary>
        /// constructor for Profi Bus Information
        /// </summary>
        /// <param name="ViewModel"></param>
        public ProfiBusInfo(BusInfoViewModel ViewModel)
        {
            // InitializeComponent must run before ApplyLabel, because it creates the GRP_ and LBL_
            // elements that ApplyLabel writes to; called earlier, those fields would still be
            // null.
            InitializeComponent();
            _ViewModel = ViewModel;
            //Apply labels on load
            ApplyLabel();
        }

        /// <summary>
        /// Apply Labels from Resource File
        /// </summary>
        private void ApplyLabel()
        {
            try
            {
                // With no view model or provider, the labels keep the text given in XAML and the
                // ResourceProvider property stays unset.
                if (_ViewModel == null || _ViewModel.ResourceProvider == null)
                {
                    return;
                }
                ResourceProvider = _ViewModel.ResourceProvider;
                GRP_Status0.Header = ResourceProvider.GetString("res_Status0");
                GRP_Status1.Header = ResourceProvider.GetString("res_Status1");
                GRP_Status2.Header = ResourceProvider.GetString("res_Status2");
                LBL_Status0ActiveSlave.Content = ResourceProvider.GetString("res_Status0ActiveSlave");
                LBL_Status0PrimarySlave.Content = ResourceProvider.GetString("res_Status0PrimarySlave");
                LBL_Status0BackupSlave.Content = ResourceProvider.GetString("res_Status0BackupSlave");
                LBL_Status0Internal.Content = ResourceProvider.GetString("res_Status0Internal");
                LBL_Status1DPState.Content = ResourceProvider.GetString("res_Status1DPState");
                LBL_Status1SPC.Content = ResourceProvider.GetString("res_Status1SPC");
                LBL_Status1WatchDog.Content = ResourceProvider.GetString("res_Status1WatchDog");
                LBL_Status2BaudRate.Content = ResourceProvider.GetString("res_Status2BaudRate");
                LBL_Status2Current.Content = ResourceProvider.GetString("res_Status2CurrentModule");
            }
            catch (Exception ex)
            {
                // Any exception here, such as a provider throwing, is logged with the thread id
                // and an Assembly.Type.Method source name and is not rethrown, so construction
                // still completes.
                DPI.Log.ErrorException(
                        System.Threading.Thread.CurrentThread.ManagedThreadId,
                        Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                        "Exception occurred while applying labels for Profi Bus Information control parameters",
                        ex);
            }
        }

        /// <summary>
        /// Handle Profi Bus Data
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProfiBusControl_Loaded(object sender, RoutedEventArgs e)
        {
            // With a null view model the data context stays unset, so bindings have nothing to
            // show.
            if (_ViewModel != null)
            {
                // Loading before the data context is assigned means bindings first resolve against
                // the loaded values.
                _ViewModel.LoadProfiBusData();
                this.DataContext = _ViewModel;
            }
        }
    }
}
