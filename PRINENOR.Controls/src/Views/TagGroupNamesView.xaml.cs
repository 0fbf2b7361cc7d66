namespace PRINENOR.Controls.Views
{
    using System.Diagnostics.CodeAnalysis;
    using DPI.Localization;
    using DPI.UI;
    using Microsoft.Practices.Composite.Events;
    using PRINENOR.Controls.ViewModels;

    /// <summary>
    /// Interaction logic for TagGroupNamesView.xaml
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "This class is a view and has many dependencies")]
    public partial class TagGroupNamesView
    {
        /// <summary>
        /// Gets or sets the view model.
        /// </summary>
        /// <value>The view model.</value>
        public TagGroupNamesViewModel ViewModel
        {
            // Returns null when the DataContext is unset or holds another type, so callers must
            // null-check it.
            get
            {
                return DataContext as TagGroupNamesViewModel;
            }

            set
            {
                // The view model is the DataContext, so setting it rebinds the whole window, and
                // setting null clears every binding.
                DataContext = value;
            }
        }

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TagGroupNamesView"/> class.
        /// </summary>
        /// <param name="unityContainer">The unity container.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="resourceProvider">The resource provider.</param>
        public TagGroupNamesView(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider)
        {
            // Must run first so the named controls exist before labels are applied.
            InitializeComponent();
            this.ViewModel = new TagGroupNamesViewModel(unityContainer, eventAggregator, resourceProvider);

            // Without a resource provider the dialog is never shown and no close handler is
            // attached.
            if (this.ViewModel == null || this.ViewModel.ResourceProvider == null)
            {
                return;
            }

            // Subscribed before ShowDialog because ShowDialog blocks this constructor until the
            // window closes.
            this.ViewModel.Close += this.OnClose;
            this.ApplyLables();

            // The dialog is modal, so the constructor returns only after it has been closed.
            this.ShowDialog();
        }
        #endregion Constructor

        /// <summary>
        /// This method assigns labels to the all related text controls in the view
        /// </summary>
        private void ApplyLables()
        {
            if (this.ViewModel == null || this.ViewModel.ResourceProvider == null)
            {
                return;
            }

            this.Title = this.ViewModel.ResourceProvider.GetString("res_TagGroupNames");
            this.btnOK.Content = this.ViewModel.ResourceProvider.GetString("res_OK");
            this.btnCancel.Content = this.ViewModel.ResourceProvider.GetString("res_Cancel");
            this.btnHelp.Content = this.ViewModel.ResourceProvider.GetString("res_Help");

            this.txtBlockGroup1.Text = this.ViewModel.ResourceProvider.GetString("res_Group1");
            this.txtBlockGroup2.Text = this.ViewModel.ResourceProvider.GetString("res_Group2");
            this.txtBlockGroup3.Text = this.ViewModel.ResourceProvider.GetString("res_Group3");
            this.txtBlockGroup4.Text = this.ViewModel.ResourceProvider.GetString("res_Group4");
            this.txtBlockHeader.Text = this.ViewModel.ResourceProvider.GetString("res_EnterTagGroups");
        }

        /// <summary>
        /// Called when [close].
        /// </summary>
        private void OnClose()
        {
            this.Close();
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="isDisposable"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (this.ViewModel != null)
                {
                    // Detach before disposing so the view model cannot call Close on a disposed
                    // window.
                    this.ViewModel.Close -= this.OnClose;
                    this.ViewModel.Dispose();
                    this.ViewModel = null;
                }

                this.Resources.Clear();
            }

            base.Dispose(isDisposable);
        }
    }
}
