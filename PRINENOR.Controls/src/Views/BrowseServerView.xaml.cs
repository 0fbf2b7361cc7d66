/*
 * Modal dialog for picking a SQL Server instance from a local tree and a network tree. The
 * constructor builds a BrowseServerViewModel around the caller's SQLServerData, localizes the
 * labels and calls ShowDialog, so it returns only after the dialog closes. While the dialog is
 * open, selecting an item in either tree writes its Name into SQLServerData.serverName, and that
 * is how the caller learns the choice. Closing through the view model's Close event also disposes
 * the dialog.
 */
using DPI.Localization;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using System.Windows;
using System.Windows.Controls;
using PRINENOR.Controls.ViewModels;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for BrowseServerView.xaml
    /// </summary>
    public partial class BrowseServerView : VAWindowControl
    {
        /// <summary>
        /// ViewModel for BrowseServerView
        /// </summary>
        public BrowseServerViewModel ViewModel
        {
            get
            {
                // The property is backed by DataContext, so the getter returns null if DataContext
                // holds any other type, and setting null clears the binding source.
                return DataContext as BrowseServerViewModel;
            }
            set
            {
                DataContext = value;
            }
        }

        /// <summary>
        /// constructor
        /// </summary>
        public BrowseServerView(IDPIContainer unityContainer,
                                IEventAggregator eventAggregator,
                                IResourceProvider resourceProvider,
                                SQLServerData sqlServerData)
        {
            InitializeComponent();
            ViewModel = new BrowseServerViewModel(unityContainer, eventAggregator, resourceProvider, sqlServerData);

            if (ViewModel == null)
                return;

            ViewModel.Close += OnClose;
            ApplyLables();
            // This call blocks until the dialog closes, and the chosen name is left in
            // SQLServerData for the caller to read after the constructor returns.
            ShowDialog();
        }

        /// <summary>
        /// local app treeview selected item changed event handler
        /// </summary>
        void OnLocalSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeView localTv = sender as TreeView;
            if (localTv != null)
            {
                // Only a BrowseServerItem counts, so selecting another kind of node or clearing
                // the selection leaves serverName as it was and keeps the last valid pick.
                BrowseServerItem selectedItem = localTv.SelectedItem as BrowseServerItem;
                if (selectedItem != null)
                {
                    if (ViewModel.SQLServerData != null)
                        ViewModel.SQLServerData.serverName = selectedItem.Name;
                }
            }
        }

        /// <summary>
        /// network server treeview selected item changed event handler
        /// </summary>
        void OnNetworkSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeView networkTv = sender as TreeView;
            if (networkTv != null)
            {
                // This follows the same rule as the local tree, and because both trees write the
                // same field, the last tree clicked decides the name.
                BrowseServerItem selectedItem = networkTv.SelectedItem as BrowseServerItem;
                if (selectedItem != null)
                {
                    if (ViewModel.SQLServerData != null)
                        ViewModel.SQLServerData.serverName = selectedItem.Name;
                }
            }
        }

        /// <summary>
        /// ApplyLabels
        /// </summary>
        private void ApplyLables()
        {
            // Without a resource provider the labels keep their existing text.
            if (ViewModel == null || ViewModel.ResourceProvider == null)
                return;

            Title = ViewModel.ResourceProvider.GetString("res_BrowseforServer");
            btnSwitch.Content = ViewModel.ResourceProvider.GetString("res_OK");
            btnCancel.Content = ViewModel.ResourceProvider.GetString("res_Cancel");
            btnHelp.Content = ViewModel.ResourceProvider.GetString("res_Help");

            tabLocalServerHeader.Header = ViewModel.ResourceProvider.GetString("res_LocalServer");
            txtSelectServerToConnect.Text = ViewModel.ResourceProvider.GetString("res_SelecttheServertoConnect");

            tabNetworkServerHeader.Header = ViewModel.ResourceProvider.GetString("res_NetworkServer");
            txtSelectNetworkServerToConnect.Text = ViewModel.ResourceProvider.GetString("res_SelectSqlserverinNetwork");
        }

        /// <summary>
        /// Close
        /// </summary>
        private void OnClose()
        {
            Close();
            // Disposing right after Close unhooks the view model, so a caller that calls Dispose
            // again finds ViewModel null and skips that cleanup.
            Dispose(true);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (ViewModel != null)
                {
                    ViewModel.Close -= OnClose;
                    ViewModel.Dispose();
                    ViewModel = null;
                }

                Resources.Clear();
            }

            base.Dispose(isDisposable);
        }
    }
}
