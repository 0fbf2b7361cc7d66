using DPI.Controls;
using DPI.UI;
using DPI.Windows;
using Microsoft.Practices.Composite.Events;
using System.Windows;
using PRINENOR.Controls.ViewModels;
using DPI.Localization;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// A control for viewing and updating a Fieldbus tag.
    /// </summary>
    public partial class FieldbusSettingView : WindowControl
    {

        #region Constructors

        /// <summary>
        /// Initializes FieldbusSettingView.
        /// </summary>
        /// <param name="unityContainer">A Unity container.</param>
        /// <param name="eventAggregator">A event aggregator.</param>
        /// <param name="resourceProvider">A resource provider.</param>
        /// <param name="isNew">Determines if this is a new or existing tag.</param>
        /// <param name="selectedNode">The selected node of the tag tree.</param>
        public FieldbusSettingView(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, bool isNew, INode selectedNode)
        {
            // InitializeComponent must run first so the named controls exist before ApplyLables
            // writes captions into them.
            InitializeComponent();

            bool hasViewModelCreated = true;
            // The view model clears hasViewModelCreated through the ref argument when it cannot be
            // set up; the flag starts true so only an explicit failure stops the dialog.
            ViewModel = new FieldbusSettingViewModel(unityContainer, eventAggregator, resourceProvider, isNew, selectedNode, ref hasViewModelCreated);
            // On failure the window is never shown and no Close handler is attached, so nothing
            // remains to unhook later.
            if (ViewModel == null || hasViewModelCreated == false)
                return;
            ViewModel.Close += OnClose;
            ApplyLables();
            ShowInTaskbar = false;
            // ShowDialog blocks here until the view model raises Close, so the constructor only
            // returns after the dialog has ended.
            ShowDialog();
        }

        #endregion Constructors


        #region Methods

        /// <summary>
        /// Handles Close event of the View Model.
        /// </summary>
        private void OnClose()
        {           
            // Close must come before Dispose, because Dispose nulls the DataContext that the
            // window's bindings still read while closing.
            Close();
            Dispose(true);
        }

        /// <summary>
        /// Displays fixed lables for this view.
        /// </summary>
        private void ApplyLables()
        {
            if (ViewModel == null || ViewModel.ResourceProvider == null)
                return;
            Title = ViewModel.ResourceProvider.GetString("res_FoundationFieldbusSetup");
            btnSave.Content = ViewModel.ResourceProvider.GetString("res_Save");
            btnCancel.Content = ViewModel.ResourceProvider.GetString("res_Cancel");
            btnHelp.Content = ViewModel.ResourceProvider.GetString("res_Help");
            txtAddress.Text = ViewModel.ResourceProvider.GetString("res_Address");
            chkAllowPowredMode.Content = ViewModel.ResourceProvider.GetString("res_AllowPoweredModeforUsbfieldBus");
            chkEmersonFieldbusEnabled.Content = ViewModel.ResourceProvider.GetString("res_EmersonFieldbusEnabled");
            chkNICardEnabled.Content = ViewModel.ResourceProvider.GetString("res_NiCardEnabled");
            txtRestartNote.Text = ViewModel.ResourceProvider.GetString("res_NoteRestartDcmlink");
            // The address range caption is fixed text and is not taken from the resources.
            txtRange.Text = "1-254";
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
                    // The handler is removed before disposal so that a later Close from this view
                    // model cannot reach a window that is already disposed.
                    ViewModel.Close -= OnClose;
                    ViewModel.Dispose();
                    // Setting ViewModel to null clears the DataContext, which releases the
                    // bindings that point at the disposed view model.
                    ViewModel = null;
                }
                Resources.Clear();
            }
            base.Dispose(isDisposable);
        }

        #endregion Methods


        #region Properties


        /// <summary>
        /// Gets or sets the ViewModel.
        /// </summary>
        public FieldbusSettingViewModel ViewModel
        {
            get { return DataContext as FieldbusSettingViewModel; }
            set { DataContext = value; }
        }
        #endregion Properies
    }
}
