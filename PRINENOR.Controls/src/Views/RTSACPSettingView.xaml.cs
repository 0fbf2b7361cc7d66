/*
 * Builds a dialog for RTSACP settings around an RTSACPSettingViewModel kept in DataContext, loads
 * the selected node into it when editing an existing entry, fills the visible labels from resource
 * strings and then shows itself with ShowDialog. The view model closes the window by raising its
 * Close event. Closing without saving writes an audit entry, the timeout field accepts only
 * digits, and Dispose releases the view model.
 */
namespace PRINENOR.Controls.Views
{
    using System.Windows;
    using System.ComponentModel;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Text.RegularExpressions;

    using PRINENOR.Controls.ViewModels;

    using SOLRELIO.UI;
    using SOLRELIO.Windows;
    using SOLRELIO.Common;
    using SOLRELIO.Localization;

    using Microsoft.Practices.Composite.Events;

    /// <summary>
    /// Interaction logic for RTSACPSettingView.xaml
    /// </summary>
    public partial class RTSACPSettingView
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="unityContainer"></param>
        /// <param name="eventAggregator"></param>
        /// <param name="resourceProvider"></param>
        /// <param name="isNew"></param>
        /// <param name="selectedNode"></param>
        public RTSACPSettingView(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, bool isNew, INode selectedNode)
        {
            InitializeComponent();

            this.ViewModel = new RTSACPSettingViewModel(unityContainer, eventAggregator, resourceProvider, isNew, selectedNode);            

            if (this.ViewModel == null)
            {
                return;
            }

            // Only an existing entry is loaded from selectedNode; a new entry keeps the view
            // model's initial values.
            if (!isNew)
            {
                this.ViewModel.Initialize(selectedNode);
            }

            // Subscribed before ShowDialog so the view model can close the window while it is
            // shown; Dispose removes this handler again.
            this.ViewModel.Close += this.OnClose;

            this.ApplyLables();

            // Runs last because the window is shown from here, so the view model, handler and
            // labels must already be in place.
            this.ShowDialog();
        }
       
        /// <summary>
        /// ViewModel Property
        /// </summary>
        public RTSACPSettingViewModel ViewModel
        {
            // The as-cast yields null whenever DataContext holds anything other than an
            // RTSACPSettingViewModel, which is why callers check for null.
            get { return this.DataContext as RTSACPSettingViewModel; }

            set
            {
                this.DataContext = value;
            }
        }

        /// <summary>
        /// Apply resource strings
        /// </summary>
        private void ApplyLables()
        {
            // Without a view model or resource provider every label keeps whatever the XAML gives
            // it.
            if (this.ViewModel == null || this.ViewModel.ResourceProvider == null)
            {
                return;
            }

            this.Title = this.ViewModel.ResourceProvider.GetString("res_RTSACP");

            this.gbRTSACPSetting.Header = this.ViewModel.ResourceProvider.GetString("res_RTSACPSettings");

            this.btnSave.Content = this.ViewModel.ResourceProvider.GetString("res_Save");
            this.btnCancel.Content = this.ViewModel.ResourceProvider.GetString("res_Cancel");
            this.btnHelp.Content = this.ViewModel.ResourceProvider.GetString("res_Help");
            this.txtComPort.Text = this.ViewModel.ResourceProvider.GetString("res_ComPort");           
            this.txtTimeOutDelay.Text = this.ViewModel.ResourceProvider.GetString("res_TimeoutDelay");
            this.txtMSec.Text = this.ViewModel.ResourceProvider.GetString("res_PortTimeoutDelayRange");
        }

        #region Event Handlers

        /// <summary>
        /// Close event handler for the view model
        /// </summary>
        private void OnClose()
        {
            this.Close();
        }

        /// <summary>
        /// Logs an audit entry when the window closes without saving.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void WindowClosing(object sender, CancelEventArgs e)
        {
            // The audit entry is only written when IsSaved is false; e.Cancel is never set, so the
            // close always goes ahead.
            if ((this.ViewModel != null) && (!this.ViewModel.IsSaved))
                this.ViewModel.AuditLogEntry("Did not save Preferences changes", EventCategories.Null, string.Empty, string.Empty);
        }

        /// <summary>
        /// Only allow numeric input to text field
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Tests only the characters just typed in e.Text, not the whole field, and the * also
            // matches an empty string.
            Regex regex = new Regex("^[0-9]*$");

            // Typing "7" matches and passes through to the box; typing "a" fails, so Handled
            // becomes true and the character is dropped.
            if (regex.IsMatch(e.Text))
            {
                e.Handled = false;
                return;
            }
            e.Handled = true;
        }

        #endregion Event Handlers        

        /// <summary>
        /// Class specific resource cleanup.
        /// </summary>
        /// <param name="isDisposable">if set to <c>true</c> [is disposable].</param>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (this.ViewModel != null)
                {
                    // Unhooked before disposal so a later Close from the view model cannot reach
                    // this view.
                    this.ViewModel.Close -= this.OnClose;
                    this.ViewModel.Dispose();
                    // Setting ViewModel to null clears DataContext, releasing the bindings'
                    // source.
                    this.ViewModel = null;
                }

                this.Resources.Clear();
            }

            // The base cleanup runs whether or not isDisposable is true.
            base.Dispose(isDisposable);
        }
    }
}
