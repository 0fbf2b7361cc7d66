/*
 * Sets the language page's header and default-language label from localized strings when the view
 * loads, using the ResourceProvider of the PreferenceSettingViewModel held in DataContext, and
 * disposes that view model on disposal.
 */
using System.Windows;
using PRINENOR.Controls.ViewModels;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for LanguageView.xaml
    /// </summary>
    public partial class LanguageView 
    {
        public PreferenceSettingViewModel ViewModel
        {
            get => DataContext as PreferenceSettingViewModel;
            set => DataContext = value;
        }

        public LanguageView()
        {
           
            InitializeComponent();

            // Event Handling
            this.Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // With no view model or no provider, the header and label keep their markup text.
            if (this.ViewModel!=null && this.ViewModel.ResourceProvider != null)
            {
                Header = this.ViewModel.ResourceProvider.GetString("res_Language");
                txtDefaultLanguage.Text = this.ViewModel.ResourceProvider.GetString("res_DefaultLanguage");
            }

        }

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (this.ViewModel != null)
                {
                    this.ViewModel.Dispose();
                    // Assigning null clears DataContext, so later ViewModel reads return null and
                    // a repeated Dispose does not dispose the view model twice.
                    this.ViewModel = null;
                }
                this.Loaded -= this.OnLoaded;
                Resources.Clear();
            }
            base.Dispose(isDisposable);
        }
    }
}
