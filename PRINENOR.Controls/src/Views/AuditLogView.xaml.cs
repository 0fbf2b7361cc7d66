/*
 * A tab page for audit-log settings that keeps its PreferenceSettingViewModel in DataContext. Once
 * loaded, it fills its header and two labels with localized strings from the view model's resource
 * provider. On disposal it disposes and releases the view model, detaches the load handler and
 * clears its resources.
 */
using DPI.UI;
using System.Windows;
using PRINENOR.Controls.ViewModels;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for the AuditLogView.xaml implementation.
    /// </summary>
    public partial class AuditLogView : VATabItemControl
    {
        #region Properties

        public PreferenceSettingViewModel ViewModel
        {
            get { return this.DataContext as PreferenceSettingViewModel; }
            set
            {
                this.DataContext = value;
            }
        }

        #endregion

        #region Constructors

        public AuditLogView()
        {
            this.InitializeComponent();
            this.Loaded += new RoutedEventHandler(this.OnLoaded);
        }

        #endregion

        #region Methods

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // If either the view model or its provider is missing, the header and labels keep
            // whatever the XAML gives them.
            if (this.ViewModel != null && this.ViewModel.ResourceProvider != null)
            {
                this.Header = this.ViewModel.ResourceProvider.GetString("res_AuditLog");
                this.txtKilobytes.Text = this.ViewModel.ResourceProvider.GetString("res_Kilobytes10to100");
                this.txtMaximumSize.Text = this.ViewModel.ResourceProvider.GetString("res_MaximumSizeAuditLog");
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

                // A new delegate for the same method and target compares equal, so this removes
                // the handler that the constructor added.
                this.Loaded -= new RoutedEventHandler(this.OnLoaded);
                this.Resources.Clear();
            }

            base.Dispose(isDisposable);
        }

        #endregion
    }
}
