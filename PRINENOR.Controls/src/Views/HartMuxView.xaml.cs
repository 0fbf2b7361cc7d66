using DPI.Controls;
using DPI.UI;
using DPI.Windows;
using Microsoft.Practices.Composite.Events;
using System.Windows;
using PRINENOR.Controls.ViewModels;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// A control for viewing and updating a tag's HART MUX information.
    /// </summary>
    public partial class HARTMuxView : VATabItemControl
    {

        #region Constructors

        /// <summary>
        /// Initializes HartMuxView.
        /// </summary>
        public HARTMuxView()
        {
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
            // Captions are applied only when the view model and resource provider are both
            // present; otherwise the labels keep their XAML text.
            if (ViewModel != null && ViewModel.ResourceProvider != null)
            {
                // Loaded can fire more than once when the tab is reattached, so these captions are
                // simply written again each time.
                Header = ViewModel.ResourceProvider.GetString("res_HARTMux");

                txtBlockMuxAdd.Text = ViewModel.ResourceProvider.GetString("res_MuxAddress");
                txtBlockNode.Text = ViewModel.ResourceProvider.GetString("res_Node");
                txtBlockMtl.Text = ViewModel.ResourceProvider.GetString("res_MTLMultiplexerOnly");
                txtBlockLoopNum.Text = ViewModel.ResourceProvider.GetString("res_LoopNumber");
                txtBlockDcs.Text = ViewModel.ResourceProvider.GetString("res_DCSLoopID");

            }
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
                    // The view model is disposed even though it comes in through the DataContext,
                    // so the tab that disposes first ends its use for every view sharing it.
                    ViewModel.Dispose();
                    ViewModel = null;
                }
                // Handlers are removed before the base disposal so Loaded cannot fire on a
                // torn-down tab.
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
