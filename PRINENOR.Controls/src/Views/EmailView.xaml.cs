/*
 * Fills the email page's header, server label, protocol group header and SMTP/MAPI radio buttons
 * with localized strings when the view loads. The strings come from the ResourceProvider of the
 * PreferenceSettingViewModel held in DataContext, and disposal releases that view model.
 */
using System.Windows;
using PRINENOR.Controls.ViewModels;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for EmailView.xaml
    /// </summary>
    public partial class EmailView
    {
        /// <summary>
        /// Typed view onto DataContext: the getter yields null when DataContext is unset or holds
        /// another type, and the setter replaces DataContext itself.
        /// </summary>
        public PreferenceSettingViewModel ViewModel
        {
            get => DataContext as PreferenceSettingViewModel;
            set => DataContext = value;
        }

        public EmailView()
        {
            InitializeComponent();

            // Event Handling
            this.Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Both checks must pass before any lookup; if either is null, every control keeps the
            // text declared in its markup.
            if (this.ViewModel != null && this.ViewModel.ResourceProvider != null)
            {
                Header = this.ViewModel.ResourceProvider.GetString("res_Email");
                txtServer.Text = this.ViewModel.ResourceProvider.GetString("res_Server");
                gbEmailProtocol.Header = this.ViewModel.ResourceProvider.GetString("res_EmailProtocol");
                rbSMTP.Content = this.ViewModel.ResourceProvider.GetString("res_SMTP");
                rbMAPI.Content = this.ViewModel.ResourceProvider.GetString("res_MAPI");
            }
        }

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (this.ViewModel != null)
                {
                    this.ViewModel.Dispose();
                    this.ViewModel = null;
                }
                this.Loaded -= this.OnLoaded;
                Resources.Clear();
            }
            base.Dispose(isDisposable);
        }
    }
}
