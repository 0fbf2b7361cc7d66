using DPI.Controls;
using DPI.UI;
using DPI.Windows;
using Microsoft.Practices.Composite.Events;
using System.Windows;
using PRINENOR.Controls.ViewModels;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// A control for viewing and updating a tag's groups information.
    /// </summary>
    public partial class GroupsView : VATabItemControl
    {
        #region Constructors

        /// <summary>
        /// Initializes GroupsView.
        /// </summary>
        public GroupsView()
        {
            // The header is set on Loaded instead of here because the DataContext, and so the view
            // model, is assigned after construction.
            InitializeComponent();
            Loaded += OnLoaded;
        }

        #endregion Constructors
        #region Methods

        /// <summary>
        /// Handles Loaded event of the control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Data for the event.</param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // When the view model or its resource provider is missing, the tab keeps whatever
            // header it already had.
            if (ViewModel != null && ViewModel.ResourceProvider != null)
                Header = ViewModel.ResourceProvider.GetString("res_Groups");
        }

        /// <summary>
        /// Dispose resource
        /// </summary>
        /// <param name="isDisposable"></param>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (ViewModel != null)
                {
                    // This tab disposes the shared tag view model it was given, so another tab
                    // bound to the same instance must not rely on it afterwards.
                    ViewModel.Dispose();
                    ViewModel = null;
                }
                // Unhooking Loaded stops a later reload from reading the now null ViewModel.
                Loaded -= OnLoaded;
                Resources.Clear();
            }
            base.Dispose(isDisposable);
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// Gets or sets the ViewModel.
        /// </summary>
        public TagNewModifyViewModel ViewModel
        {
            get { return DataContext as TagNewModifyViewModel; }
            set { DataContext = value; }
        }

        #endregion Properties
    }
}
