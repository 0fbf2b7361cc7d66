/*
 * Modal dialog that collects a login, password and server name for a database switch run by
 * SwitchToSQLServerViewModel. The constructor sets up the view model as DataContext, localizes the
 * labels, focuses the login box and then blocks in ShowDialog. Picking the combo entry whose text
 * equals the localized browse-for-more string opens BrowseServerView on the shared _SQLServerData,
 * and the name it leaves there goes to the front of the server list and is selected. Closing is
 * refused while the view model's WorkerThread is busy.
 */
using DPI.Localization;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PRINENOR.Controls.ViewModels;
using System.ComponentModel;
using System.Threading;
using System.Windows.Threading;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for SwitchToSQLServer.xaml
    /// </summary>
    public partial class SwitchToSQLServer : VAWindowControl
    {
        #region member variables

        IEventAggregator _EventAggregator;
        /// <summary>
        /// This holds the server picked in BrowseServerView and lives as long as the window, so a
        /// name from an earlier browse stays until a later browse replaces it.
        /// </summary>
        SQLServerData _SQLServerData;
        #endregion
        /// <summary>
        /// view model
        /// </summary>
        public SwitchToSQLServerViewModel ViewModel
        {
            get
            {
                return DataContext as SwitchToSQLServerViewModel;
            }
            set
            {
                DataContext = value;
            }
        }

        private string _BrowseForMore = string.Empty;
        /// <summary>
        /// constructor
        /// </summary>

        public SwitchToSQLServer(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider)
        {
            InitializeComponent();

            this.ResourceProvider = resourceProvider;
            this.UnityContainer = unityContainer;
            _EventAggregator = eventAggregator;
            _BrowseForMore = ResourceProvider.GetString("res_BrowseforMore");

            ViewModel = new SwitchToSQLServerViewModel(unityContainer, eventAggregator, resourceProvider, true);

            if (ViewModel == null)
                return;

            _SQLServerData = new SQLServerData();
            ViewModel.Close += OnClose;
            ApplyLables();
            // The caret goes after any text already in the login box, and the box gets both
            // logical and keyboard focus before the dialog is shown.
            txtboxLogin.CaretIndex = txtboxLogin.Text.Length;
            FocusManager.SetFocusedElement(this, txtboxLogin);
            Keyboard.Focus(txtboxLogin);
            ShowDialog();
        }

        /// <summary>
        /// Method to Apply Lables
        /// </summary>
        private void ApplyLables()
        {
            if (ViewModel == null || ViewModel.ResourceProvider == null)
                return;

            Title = ViewModel.ResourceProvider.GetString("res_SwitchtoSqlserver");
            btnSwitch.Content = ViewModel.ResourceProvider.GetString("res_Switch");
            btnCancel.Content = ViewModel.ResourceProvider.GetString("res_Cancel");
            btnHelp.Content = ViewModel.ResourceProvider.GetString("res_Help");
            txtLogin.Text = ViewModel.ResourceProvider.GetString("res_Login");
            txtPassword.Text = ViewModel.ResourceProvider.GetString("res_Password");
            txtServerName.Text = ViewModel.ResourceProvider.GetString("res_Servername");
            chkOverWrite.Content = ViewModel.ResourceProvider.GetString("res_OverwriteOldDatabase");
        }

        /// <summary>
        /// Method gets called on close event.
        /// </summary>
        private void OnClose()
        {
            // This only closes the window; Dispose must still be called to unhook and dispose the
            // view model.
            Close();
        }

        /// <summary>
        /// open the browse server window if selects browse for more
        /// </summary>
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Entries are compared as text with the localized browse-for-more string, so a match
            // needs the list to hold that exact localized text.
            if (cmbServerName.SelectedItem != null && cmbServerName.SelectedItem.ToString() == _BrowseForMore)
            {
                // The BrowseServerView constructor shows the dialog modally, so this line blocks
                // until the user closes it. Afterward _SQLServerData holds whatever name its trees
                // last selected.
                var browseServerView = new BrowseServerView(UnityContainer, _EventAggregator, ResourceProvider, _SQLServerData);
                browseServerView.Dispose();
                // An empty name or the localized database-engine entry is not added. For example,
                // picking "SRV1" inserts "SRV1" at index 0 and selects it, and browsing again
                // without a new pick inserts the same name once more.
                if (string.IsNullOrEmpty(_SQLServerData.serverName) == false
                    && _SQLServerData.serverName != ResourceProvider.GetString("res_DatabaseEngine"))
                {
                    ViewModel.ServerNamesList.Insert(0, _SQLServerData.serverName);
                    ViewModel.SelectedServer = _SQLServerData.serverName;
                }
            }
        }

        /// <summary>
        /// cancels the window closing if the database switching is in progress
        /// </summary>
        public override void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // As in the other switch dialog, a busy worker cancels the close, and the message is
            // queued from another thread onto the UI thread, so it appears after this handler
            // returns.
            if (ViewModel.WorkerThread != null)
            {
                if (ViewModel.WorkerThread.IsBusy)
                {
                    System.Threading.Thread thread = new System.Threading.Thread(delegate()
                    {
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                        {
                            VAMessageBox.Show(ResourceProvider,
                                              "res_SwitchingProgressMsg",
                                              "res_ApplicationTitle",
                                              MessageIcon.ErrorIcon, true);
                        }));
                    });
                    thread.Start();
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // The combo handler is detached first so that no selection change during teardown
                // can open another browse dialog.
                cmbServerName.SelectionChanged -= OnSelectionChanged;
                if (ViewModel != null)
                {
                    ViewModel.Close -= OnClose;
                    ViewModel.Dispose();
                    ViewModel = null;
                }
                _EventAggregator = null;
                _SQLServerData = null;
                Resources.Clear();
            }
            base.Dispose(isDisposable);
        }
    }
}
