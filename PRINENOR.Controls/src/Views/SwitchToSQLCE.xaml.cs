/*
 * Modal dialog for a database switch done by SwitchToSQLCEViewModel, whose WorkerThread does the
 * work. The constructor sets the view model as DataContext, localizes the labels and calls
 * ShowDialog, so it returns only after the dialog closes. While the worker is busy, closing is
 * cancelled and a message is shown. The view model's Close event both closes and disposes the
 * window.
 */
using System;
using System.Threading;
using System.Windows;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using PRINENOR.Controls.ViewModels;
using System.Windows.Threading;
using System.ComponentModel;
using DPI.Localization;
using System.Windows.Controls;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for SwitchToSQLCE.xaml
    /// </summary>
    public partial class SwitchToSQLCE : VAWindowControl
    {

        #region Properties and Fields

      

        /// <summary>
        /// View model.
        /// </summary>
        public SwitchToSQLCEViewModel ViewModel
        {
            get
            {
                return DataContext as SwitchToSQLCEViewModel;
            }
            set
            {
                DataContext = value;
            }
        }

        private string _BrowseForMore = string.Empty;
        #endregion



        /// <summary>
        /// Constructor.
        /// </summary>
        public SwitchToSQLCE(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider)
        {
            InitializeComponent();
            
            // The provider is stored on the window itself because WindowClosing passes this
            // provider, not the view model's, to VAMessageBox.
            this.ResourceProvider = resourceProvider;
            _BrowseForMore = ResourceProvider.GetString("res_BrowseforMore");
            ViewModel = new SwitchToSQLCEViewModel(unityContainer, eventAggregator, resourceProvider);
            if (ViewModel == null)
                return;

            ViewModel.Close += OnClose;
            ApplyLables();
            ShowDialog();
        }

        /// <summary>
        /// Method to Apply Lables
        /// </summary>
        private void ApplyLables()
        {
            if (ViewModel == null || ViewModel.ResourceProvider == null)
                return;

            Title = ViewModel.ResourceProvider.GetString("res_SwitchtoSQLCE");
            btnSwitch.Content = ViewModel.ResourceProvider.GetString("res_Switch");
            btnCancel.Content = ViewModel.ResourceProvider.GetString("res_Cancel");
            btnHelp.Content = ViewModel.ResourceProvider.GetString("res_Help");
            txtDatabaseFile.Text = ViewModel.ResourceProvider.GetString("res_DatabaseFile");
        }

        /// <summary>
        /// Method gets called on close event.
        /// </summary>
        private void OnClose()
        {
            Close();
            Dispose(true);
        }

       
        /// <summary>
        /// cancels the window closing if the database switching is in progress
        /// </summary>
        public override void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The close is cancelled only while the worker reports IsBusy, so with no worker or an
            // idle one, closing goes ahead.
            if (ViewModel.WorkerThread != null)
            {
                if (ViewModel.WorkerThread.IsBusy)
                {
                    // The message box is requested from a new thread through Dispatcher.Invoke,
                    // which queues it on the UI thread. That thread is still inside this handler,
                    // so the box appears only after the handler returns and the cancel has taken
                    // effect.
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
                if (ViewModel != null)
                {
                    // The handler is detached before disposing so the view model can no longer
                    // call OnClose, and clearing ViewModel also clears DataContext because the
                    // property is backed by it.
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
