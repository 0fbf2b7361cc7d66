/*
 * Shows information for other bus types in a WPF user control, with one localized caption for the
 * software revision. The constructor stores the view model through the public property and sets
 * that caption from the view model's resource provider. On Loaded, the view model first loads its
 * data and then becomes the DataContext.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using VA.Connector;
using VA.Connector.DDKParameters;
using VA.Connector.Channel.LonWorks;
using PRINENOR.Controls.ViewModels.BusInfo;
using PRINENOR.Controls.Views.Platforms;
using PRINENOR.Controls.Views.Platforms.H201;
using SOLRELIO.Localization;

namespace PRINENOR.Controls.Views.BusInfo
{
    /// <summary>
    /// Interaction logic for OtherBusInfo.xaml
    /// </summary>
    /// 
    public partial class OtherBusInfo : UserControl
    {
        BusInfoViewModel _ViewModel = null;

        #region public propertirs
        /// <summary>
        /// Setting this after construction does not reapply the caption. UserControl_Loaded reads
        /// it, though, so a view model set before Loaded is still loaded and bound.
        /// </summary>
        public BusInfoViewModel ViewModel
        {
            get { return _ViewModel; }
            set { _ViewModel = value; }
        }
        /// <summary>
        /// The current ResourceProvider
        /// </summary>
        protected IResourceProvider ResourceProvider { get; set; }
        #endregion

        #region functions

        public OtherBusInfo(BusInfoViewModel ViewModel)
        {

            // Must come before ApplyLabels, which writes to the XAML-created LBL_SoftwareVersion.
            InitializeComponent();
            this.ViewModel = ViewModel;
            ApplyLabels();
        }
        #region InitializeLanguage

        void ApplyLabels()
        {
            try
            {
                // With no view model or resource provider, the caption keeps its XAML content.
                if (ViewModel == null || ViewModel.ResourceProvider == null) return;
                ResourceProvider = ViewModel.ResourceProvider;

                //apply user language to labels
                LBL_SoftwareVersion.Content = ResourceProvider.GetString("res_SoftwareRevision");
            }

            catch (Exception ex)
            {
                // Lookup failures are logged with the thread id and method name, then swallowed.
                SOLRELIO.Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                    "Exception occurred while applying labels for Other Bus Information control parameters", ex);
            }
        }
        #endregion

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                // The data is loaded before DataContext is set, so the view model is already
                // filled when bindings attach to it; with a null view model, DataContext is left
                // untouched here.
                ViewModel.LoadOtherBusData();
                this.DataContext = _ViewModel;
            }
        }
        #endregion
    }
}
