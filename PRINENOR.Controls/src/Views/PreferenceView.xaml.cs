/*
 * Hosts a modal preferences dialog whose PreferenceSettingViewModel sits in the window's
 * DataContext and whose tab control holds disposable tab items. The constructor picks the starting
 * tab from the application type, builds the view model, hooks its close request, localizes labels
 * and blocks in ShowDialog. On dispose, tab items are disposed and removed before the view model
 * is unhooked and released.
 */
namespace PRINENOR.Controls.Views
{
    using System.Windows.Controls;
    using DPI.Common;
    using DPI.Localization;
    using DPI.UI;
    using Microsoft.Practices.Composite.Events;
    using System.ComponentModel;
    using PRINENOR.Controls.ViewModels;

    /// <summary>
    /// Interaction logic for PreferenceView.xaml
    /// </summary>
    public partial class PreferenceView
    {
        #region Constructor(s)

        public PreferenceView(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider)
        { 
            InitializeComponent();
            // Starts on the second tab (index 1) when either application-type flag is set,
            // otherwise on the first; this runs before the view model exists and does not depend
            // on it.
            this.tbPreference.SelectedIndex = CurrentApplicationType.ISSNAPON || CurrentApplicationType.ISDTM ? 1 : 0;

            this.ViewModel = new PreferenceSettingViewModel(unityContainer,
                                                            eventAggregator, resourceProvider);
            if (this.ViewModel == null)
            {
                return;
            }

            this.ViewModel.Close += new BaseViewModel.OnClosedDelegate(this.OnClose);
            this.ApplyLables();

            // Blocks until the window closes, so construction covers the whole dialog session.
            this.ShowDialog();
        }

        #endregion Constructor(s)

        private void ApplyLables()
        {
            if (this.ViewModel == null || this.ViewModel.ResourceProvider == null)
            {
                return;
            }

            this.Title = this.ViewModel.ResourceProvider.GetString("res_Preferences");
            this.btnOK.Content = this.ViewModel.ResourceProvider.GetString("res_OK");
            this.btnCancel.Content = this.ViewModel.ResourceProvider.GetString("res_Cancel");
            this.btnHelp.Content = this.ViewModel.ResourceProvider.GetString("res_Help");
        }

        private void OnClose()
        {
            this.Close();
        }

        public override void WindowClosing(object sender, CancelEventArgs e)
        {
            // Logs an audit entry for unsaved changes; the close itself is not cancelled.
            if (this.ViewModel != null && !this.ViewModel.IsSaved)
            {
                this.ViewModel.AuditLogEntry("Did not save Preferences changes", EventCategories.None, string.Empty, string.Empty);
            }
        }

        #region IDisposable Implementation
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // Tab content is torn down first, while the view model is still in the
                // DataContext.
                this.DisposeViewContent();
                if (this.ViewModel != null)
                {
                    this.ViewModel.Close -= new BaseViewModel.OnClosedDelegate(this.OnClose);
                    this.ViewModel.Dispose();
                    this.ViewModel = null;
                }

                this.Resources.Clear();
            }

            base.Dispose(isDisposable);
        }
        #endregion IDisposable Implementation

        private void DisposeViewContent()
        {
            if (this.tbPreference.Items != null)
            {
                // The foreach casts every item to VATabItemControl, so the tab control must hold
                // only that type.
                foreach (VATabItemControl tabControl in this.tbPreference.Items)
                {
                    if (tabControl != null)
                    {
                        tabControl.Dispose();
                    }
                }
            }

            ItemCollection items = this.tbPreference.Items;
            // Removing from the last index down keeps the remaining indexes valid; with three
            // items it removes 2, 1, then 0.
            for (int i = this.tbPreference.Items.Count - 1; i >= 0; i--)
            {
                if (items != null)
                {
                    items.RemoveAt(i);
                }
            }

            if (items != null)
            {
                items.Clear();
                items = null;
            }
        }

        /// <summary>
        /// Gets or sets view model property.
        /// </summary>
        public PRINENOR.Controls.ViewModels.PreferenceSettingViewModel ViewModel
        {
            // Returns null once Dispose sets the view model to null, which the null checks in
            // ApplyLables and WindowClosing rely on.
            get { return this.DataContext as PreferenceSettingViewModel; }
            set { this.DataContext = value; }
        }
    }
}
