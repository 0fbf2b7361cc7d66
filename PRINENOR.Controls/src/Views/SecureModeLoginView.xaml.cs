/*
 * Builds its own view model in the constructor, hooks the view model's Close event, sets localized
 * captions and then shows itself as a dialog from inside the constructor. When the view model
 * raises Close, the window closes and disposes itself, which unhooks the handler and disposes the
 * view model.
 */
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using PRINENOR.Controls.ViewModels;
using DPI.Localization;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for SecureModeLoginView.xaml
    /// </summary>
    public partial class SecureModeLoginView : VAWindowWithOutClose
    {
        public SecureModeLoginViewModel ViewModel
        {
            // Returns null when DataContext holds anything other than this view model type.
            get { return this.DataContext as SecureModeLoginViewModel; }
            set { this.DataContext = value; }
        }

        public SecureModeLoginView(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider)
        {
            InitializeComponent();
            ViewModel = new SecureModeLoginViewModel(unityContainer, eventAggregator, resourceProvider);
            if (ViewModel == null) return;
            ViewModel.Close += OnClose;
            ApplyLables();
            // Runs last, so the handler and captions are in place before the dialog appears.
            this.ShowDialog();
        }

        void ApplyLables()
        {
            // Without a provider, the captions keep whatever the markup sets.
            if (ViewModel == null || ViewModel.ResourceProvider == null) return;
            Title = ViewModel.ResourceProvider.GetString("res_DCMlinkSecureMode");
            btnLogin.Content = ViewModel.ResourceProvider.GetString("res_Log_In");
            chkMinimize.Content = ViewModel.ResourceProvider.GetString("res_Minimize");
        }

        void OnClose()
        {
            this.Close();
            Dispose(true);
        }

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (ViewModel != null)
                {
                    ViewModel.Close -= OnClose;
                    ViewModel.Dispose();
                    // Clearing DataContext makes any later Dispose call skip this block.
                    ViewModel = null;
                }

                Resources.Clear();
            }
            base.Dispose(isDisposable);
        }
    }
}
