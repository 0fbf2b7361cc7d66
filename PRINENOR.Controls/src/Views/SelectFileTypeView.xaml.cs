using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DPI.UI;
using PRINENOR.Controls.ViewModels;
using Microsoft.Practices.Composite.Events;
using DPI.Localization;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for SelectFileTypeView.xaml
    /// </summary>
    public partial class SelectFileTypeView : VAWindowControl
    {
        /// <summary>
        /// ViewModel
        /// </summary>
        new public SelectFileTypeViewModel ViewModel
        {
            get { return this.DataContext as SelectFileTypeViewModel; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="unityContainer">Unity container.</param>
        /// <param name="eventAggregator">Event aggregator</param>
        /// <param name="resourceProvider">Resource provider</param>
        public SelectFileTypeView(IDPIContainer unityContainer,
            IEventAggregator eventAggregator,
            IResourceProvider resourceProvider)
        {
            // Must run before ApplyLabels, which sets text on the named radio buttons and buttons.
            InitializeComponent();

            // Create ViewModel
            ViewModel = new SelectFileTypeViewModel(unityContainer, eventAggregator, resourceProvider);

            if (ViewModel == null)
            {
                return;
            }

            // Keeps the dialog out of the taskbar. ShowDialog below blocks until the dialog
            // closes.
            base.ShowInTaskbar = false;

            // Assign the close delegate
            ViewModel.Close += OnClose;

            // Populate the labels
            ApplyLabels();

            base.ShowDialog();
        }

        /// <summary>
        /// Populate the labels using the language file
        /// </summary>
        private void ApplyLabels()
        {
            // Did the view model get loaded
            if (ViewModel == null || ViewModel.ResourceProvider == null)
            {
                return;
            }

            // Populate the title
            this.Title = ViewModel.ResourceProvider.GetString("res_SelectNewFileType"); ;

            // Populate the buttons
            this.btnOK.Content = ViewModel.ResourceProvider.GetString("res_OK");
            this.btnCancel.Content = ViewModel.ResourceProvider.GetString("res_Cancel");

            //populate the file types
            this.rbBatch.Content = ViewModel.ResourceProvider.GetString("res_Batch");
            this.rbMacro.Content = ViewModel.ResourceProvider.GetString("res_Macro");
            this.rbConcurrentBatch.Content = ViewModel.ResourceProvider.GetString("res_ConcurrentBatch");

        }

        #region Event handlers
        /// <summary>
        /// Closes the view
        /// </summary>
        private void OnClose()
        {
            // Close the view
            this.Close();
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Called after closing window
        /// </summary>
        /// <param name="isDisposable">Specify if this is managed thread called from Dispose</param>
        protected override void Dispose(bool isDisposable)
        {
            // This cleanup runs whether or not isDisposable is true. Close is detached before
            // Dispose, and clearing ViewModel also clears DataContext.
            if (ViewModel != null)
            {
                ViewModel.Close -= this.OnClose;
                ViewModel.Dispose();
                ViewModel = null;
            }
            base.Dispose(isDisposable);
        }
        #endregion
    }
}
