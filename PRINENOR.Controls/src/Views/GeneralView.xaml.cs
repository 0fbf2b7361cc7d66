/*
 * Localizes the general page once it loads, taking the header and six checkbox captions from the
 * ResourceProvider of the PreferenceSettingViewModel in DataContext. Disposal disposes that view
 * model, clears DataContext, removes the Loaded handler and empties the resources before calling
 * the base class.
 */
using System.Windows;
using PRINENOR.Controls.ViewModels;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for GeneralView.xaml
    /// </summary>
    public partial class GeneralView
    {
        public PreferenceSettingViewModel ViewModel
        {
            get { return DataContext as PreferenceSettingViewModel; }
            set { DataContext = value; }
        }

        public GeneralView()
        {
            InitializeComponent();

            // Event Handling
            this.Loaded += OnLoaded;
        }

        /// <summary>
        /// WPF raises Loaded again each time the view re-enters the visual tree, and each time this
        /// handler reassigns every caption from the resource provider.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (this.ViewModel != null && this.ViewModel.ResourceProvider != null)
            {
                Header = this.ViewModel.ResourceProvider.GetString("res_General");
                chkScanAndDisplay.Content = this.ViewModel.ResourceProvider.GetString("res_ScanAndDisplayOnlyDevice");
                chkNetworkTree.Content = this.ViewModel.ResourceProvider.GetString("res_NetworkTreeAppearsCompletely");
                chkDigitalIndicator.Content = this.ViewModel.ResourceProvider.GetString("res_DigitalIndicator");
                chkRDMSlaveInBackground.Content = this.ViewModel.ResourceProvider.GetString("res_RDMSlaveInBackground");
                chkRawValueInPositionDial.Content = this.ViewModel.ResourceProvider.GetString("res_RawValueInPositionDial");
                chkTemperatureinDegFahrenheit.Content = this.ViewModel.ResourceProvider.GetString("res_TemperatureinDegFahrenheit");
            }
        }

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // The view model is disposed only when DataContext holds a
                // PreferenceSettingViewModel; a DataContext of any other type is left untouched.
                if (this.ViewModel != null)
                {
                    this.ViewModel.Dispose();
                    this.ViewModel = null;
                }
                this.Loaded -= this.OnLoaded;
                Resources.Clear();
            }
            // The base Dispose runs whether or not isDisposable is true, after this view's own
            // cleanup.
            base.Dispose(isDisposable);
        }
    }
}
