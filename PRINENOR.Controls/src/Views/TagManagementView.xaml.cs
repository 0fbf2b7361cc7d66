namespace PRINENOR.Controls.Views
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Input;
    using DPI.Localization;
    using DPI.UI;
    using Microsoft.Practices.Composite.Events;
    using PRINENOR.Controls.ViewModels;

    /// <summary>
    /// Interaction logic for TagManagementView.xaml
    /// </summary>
    public partial class TagManagementView
    {
        /// <summary>
        /// Gets or sets the view model.
        /// </summary>
        /// <value>The view model.</value>
        public TagManagementViewModel ViewModel
        {
            get
            {
                return DataContext as TagManagementViewModel;
            }

            set
            {
                DataContext = value;
            }
        }

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TagManagementView"/> class.
        /// </summary>
        /// <param name="unityContainer">The unity container.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="resourceProvider">The resource provider.</param>
		public TagManagementView(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider)
        {
            InitializeComponent();

            // Assigned before ApplyLabels, which reads the database through the view model.
            ViewModel = new TagManagementViewModel(unityContainer, eventAggregator, resourceProvider);

            if (ViewModel == null)
            {
                return;
            }

            // Subscribed before ShowDialog, which blocks until the window closes.
            ViewModel.Close += OnClose;
            ApplyLabels();

            // The caret goes to the end so typing appends to any existing text.
            tbTagSearch.CaretIndex = tbTagSearch.Text.Length;
            // Logical focus within the window and keyboard focus are both set before ShowDialog,
            // so the search box has focus when the dialog opens.
            FocusManager.SetFocusedElement(this, tbTagSearch);
            Keyboard.Focus(tbTagSearch);
            this.ShowDialog();
        }

        #endregion
        /// <summary>
        /// This method assigns labels to the all related text controls in the view
        /// </summary>
        private void ApplyLabels()
        {
            // Without a resource provider no labels are set and the group-name lookup is skipped
            // as well.
            if (ViewModel == null || ViewModel.ResourceProvider == null)
            {
                return;
            }

            Title = ViewModel.ResourceProvider.GetString("res_TagManagement");
            txtTag.Text = ViewModel.ResourceProvider.GetString("res_Tag");

            btnClose.Content = ViewModel.ResourceProvider.GetString("res_Close");
            btnHelp.Content = ViewModel.ResourceProvider.GetString("res_Help");
            btnOpenTag.Content = ViewModel.ResourceProvider.GetString("res_OpenTag");
            btnModifyTag.Content = ViewModel.ResourceProvider.GetString("res_ModifyTag");
            btnCopyTag.Content = ViewModel.ResourceProvider.GetString("res_CopyTag");
            btnDeleteTag.Content = ViewModel.ResourceProvider.GetString("res_DeleteTag");
            btnPrintList.Content = ViewModel.ResourceProvider.GetString("res_PrintList");

            txtDeviceProtocol.Text = ViewModel.ResourceProvider.GetString("res_DeviceProtocol");
            txtActuatorModel.Text = ViewModel.ResourceProvider.GetString("res_ActuatorModel");
            txtActuatorType.Text = ViewModel.ResourceProvider.GetString("res_ActuatorType");
            txtActuatorSn.Text = ViewModel.ResourceProvider.GetString("res_ActuatorSN");
            txtDescriptor.Text = ViewModel.ResourceProvider.GetString("res_DescriptorMsg");

            txtTagFound.Text= ViewModel.ResourceProvider.GetString("res_TagsFound");
            txtInformation.Text = ViewModel.ResourceProvider.GetString("res_Information");

            // Expects at least four GroupLabel values, used in the order returned. With fewer, the
            // indexing below throws ArgumentOutOfRangeException.
            List<string> groups = ViewModel.Database.ReadSingleColumnValues("TagGroup", "GroupLabel");
            // Each group name labels both the header row and the matching field in the information
            // panel.
            txtBoxGroup1.Text = txtGroup1.Text = groups[0];
            txtBoxGroup2.Text = txtGroup2.Text = groups[1];
            txtBoxGroup3.Text = txtGroup3.Text = groups[2];
            txtBoxGroup4.Text = txtGroup4.Text = groups[3];
        }

        /// <summary>
        /// Called when [close].
        /// </summary>
        private void OnClose()
        {
            Close();
        }

		/// <summary>
		/// Called when [key down event]
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event arguments.</param>
		private void OnKeyDownEvent(object sender, KeyEventArgs e)
		{
			// Only Return triggers a search. The event is not marked handled, so other keys reach
			// the text box unchanged.
			if (e.Key == Key.Return)
			{
				ViewModel.SearchTags();
			}
		}

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="isDisposable"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
				// KeyDown is wired in XAML. Detaching it stops Return from searching through a
				// disposed view model.
				tbTagSearch.KeyDown -= OnKeyDownEvent;

                if (ViewModel != null)
                {
                    // Detach before disposing so the view model cannot close a disposed window.
                    ViewModel.Close -= OnClose;
                    ViewModel.Dispose();
                    ViewModel = null;
                }
            }

            base.Dispose(isDisposable);
        }
   }
}
