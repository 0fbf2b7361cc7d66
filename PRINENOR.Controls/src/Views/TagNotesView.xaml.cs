using System.Windows;
using PRINENOR.Controls.ViewModels;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for TagNotesView.xaml
    /// </summary>
    public partial class TagNotesView : VATabItemControl
    {
        /// <summary>
        /// Gets or sets the viewModel object
        /// </summary>
        public TagNewModifyViewModel ViewModel
        {
            get
            {
                // Returns null when the DataContext is unset or holds a different type.
                return this.DataContext as TagNewModifyViewModel;
            }

            set
            {
                this.DataContext = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the TagNotesView class
        /// </summary>
        public TagNotesView()
        {
            this.InitializeComponent();

            // Labels are applied on Loaded rather than here, since the DataContext may be assigned
            // after construction.
            this.Loaded += new RoutedEventHandler(this.OnLoaded);
        }

        /// <summary>
        /// Event triggered when the window is loaded.
        /// </summary>
        /// <param name="sender">event source</param>
        /// <param name="e">event arguments</param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // With no view model or resource provider, the header and label keep their XAML
            // values.
            if (this.ViewModel != null && this.ViewModel.ResourceProvider != null)
            {
                this.Header = this.ViewModel.ResourceProvider.GetString("res_Notes");
                this.txtBlockNotes.Text = this.ViewModel.ResourceProvider.GetString("res_Notes");
            }
        }

        #region IDisposable Memebers
        /// <summary>
        /// Releases the unmanaged resources allocated by the object and optionally releases the memory managed resources
        /// </summary>
        /// <param name="isDisposable">Flag to indicate if its disposable</param>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (this.ViewModel != null)
                {
                    // This disposes whatever view model the DataContext holds, and nulling it
                    // clears the DataContext.
                    this.ViewModel.Dispose();
                    this.ViewModel = null;
                }

                // This removes the handler added in the constructor, so a disposed tab no longer
                // reacts to Loaded.
                this.Loaded -= new RoutedEventHandler(this.OnLoaded);
                this.Resources.Clear();
            }

            base.Dispose(isDisposable);
        }
        #endregion
    }
}
