namespace PRINENOR.Controls.Views
{
    using System;
    using System.Windows;
    using System.ComponentModel;
    using DPI.Controls;
    using DPI.UI;
    using PRINENOR.Controls.ViewModels;
    using Events;
    using PRINENOR.Gas.MVVM.Interfaces;
    using Microsoft.Practices.Composite.Events;
    using PRINENOR.Gas.MVVM;
    using DPI.Localization;
    using DPI.Windows;

    /// <summary>
    /// Interaction logic for ResetMUXView.xaml
    /// </summary>
    public partial class ResetMUXView : WindowControl
    {
        #region Properties

        /// <summary>
        /// Gets or sets the View model.
        /// </summary>
        public ResetMUXViewViewModel ViewModel
        {
            // Yields null when the DataContext is unset or holds another type, so callers must
            // null-check it before use.
            get { return this.DataContext as ResetMUXViewViewModel; }
            set { this.DataContext = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ResetMUXView"/> class.
        /// </summary>
        /// <param name="unityContainer">The unity container.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="resourceProvider">The resource provider.</param>
        /// <param name="widgetInfo">The widget info.</param>
        public ResetMUXView(IDPIContainer unityContainer, IEventAggregator eventAggregator,
            IResourceProvider resourceProvider, WidgetInfo widgetInfo)
        {
            this.InitializeComponent();
            this.Owner = this.GetOwner();
            IOPeriPheralNode ioParam = null;
            // Only an IOPeriPheralNode widget can be reset; for any other node type the view stays
            // unshown and has no view model.
            if (widgetInfo.ObjectNode is IOPeriPheralNode)
            {
                ioParam = widgetInfo.ObjectNode as IOPeriPheralNode;
            }

            if (ioParam == null)
            {
                return;
            }

            // Labels and handlers below depend on the view model, so it must exist before
            // ApplyLabels and OnRefresh run.
            this.ViewModel = new ResetMUXViewViewModel(unityContainer, eventAggregator, resourceProvider, ioParam);
            if (this.ViewModel == null)
            {
                return;
            }

            this.ViewModel.Refresh += this.OnRefresh;
            this.ViewModel.Close += this.OnClose;
            this.ShowInTaskbar = false;
            this.ApplyLabels();
            // Runs once before ShowDialog so the Reset button starts enabled.
            this.OnRefresh();
            // ShowDialog blocks inside the constructor until the window closes, so any code after
            // this line runs only once the dialog has closed.
            this.ShowDialog();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Occurs when [refresh].
        /// </summary>
        private void OnRefresh()
        {
            this.btnResetMUX.IsEnabled = true;
        }

        /// <summary>
        /// Applies the labels.
        /// </summary>
        private void ApplyLabels()
        {
            this.Title = this.ViewModel.ResourceProvider.GetString("res_ResetMultiplexer");
            this.btnResetMUX.Content = this.ViewModel.ResourceProvider.GetString("res_Reset");
            this.txtResetMUXMsg.Text = this.ViewModel.ResourceProvider.GetString("res_ResetMUXMsg");
            this.btnClose.Content = this.ViewModel.ResourceProvider.GetString("res_Close");
            this.btnHelp.Content = this.ViewModel.ResourceProvider.GetString("res_Help");
        }

        /// <summary>
        /// Windows the closing.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        public override void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.ViewModel != null)
            {
                // CheckProgress returning true means a reset is still running; the close is then
                // refused and the view model is asked to cancel instead.
                e.Cancel = this.ViewModel.CheckProgress(); // return true if close executing need to cancel
                if (e.Cancel == false)
                {
                    // Disposal runs only when the close is allowed, so a refused close keeps the
                    // view model and its handlers alive.
                    this.Dispose(true);
                }
                else
                {
                    this.ViewModel.Cancel(string.Empty);
                }
            }
            else
            {
                // Without a view model there is nothing in progress, so the window always closes.
                e.Cancel = false;
            }
        }

        /// <summary>
        /// Windows the closed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        public override void WindowClosed(object sender, EventArgs e)
        {
            this.Close();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Called when [close click].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Handles the Close event of the ViewModel control.
        /// </summary>
        private void OnClose()
        {
            this.Close();
        }

        /// <summary>
        /// Gets the owner.
        /// </summary>
        /// <returns>Window as owner</returns>
        private Window GetOwner()
        {
            Window owner = null;
            try
            {
                // With more than two open windows, the newest loaded window that is neither a
                // progress window nor the live protocol view becomes the owner; otherwise the
                // first window is used.
                if (Application.Current.Windows.Count > 2)
                {
                    // Walks backwards so the most recently opened window is preferred.
                    for (int i = Application.Current.Windows.Count - 1; i >= 0; i--)
                    {
                        Window tempWindow = Application.Current.Windows[i];
                        if ((tempWindow != null) && !(tempWindow is VAProgressWindow) &&
                            !(tempWindow is LiveCommunicationProtocolView)
                            && tempWindow.IsLoaded)
                        {
                            return tempWindow;
                        }
                    }
                }
                else
                {
                    owner = Application.Current.Windows[0];
                }
            }
            catch (Exception ex)
            {
                // Owner lookup failure is only logged; the dialog then opens with a null owner.
                DPI.Log.ErrorException("Exception captured while setting window properties", ex);
            }

            return owner;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <param name="isDisposable">if set to <c>true</c> [is disposable].</param>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable == true)
            {
                if (this.ViewModel != null)
                {
                    // Detaches Refresh before disposal so a late event cannot reach this disposed
                    // view.
                    this.ViewModel.Refresh -= this.OnRefresh;
                    this.ViewModel.Dispose();
                    this.ViewModel = null;
                }

                if (this.btnClose != null)
                {
                    this.btnClose.Click -= this.OnCloseClick;
                    this.btnClose = null;
                }

                // Runs only on the disposing path, after the view model and Close button are
                // released.
                this.Resources.Clear();
            }

            base.Dispose(isDisposable);
        }

        #endregion
    }
}
