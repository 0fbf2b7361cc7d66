namespace PRINENOR.Controls.Views
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using DPI.Localization;
    using DPI.UI;
    using Microsoft.Practices.Composite.Events;
    using PRINENOR.Controls.ViewModels;

    /// <summary>
    /// Interaction logic for TagGroupsSelectionsView.xaml
    /// </summary>
    public partial class TagGroupsSelectionsView
    {
        /// <summary>
        /// Gets or sets the view model.
        /// </summary>
        /// <value>The view model.</value>
        public TagGroupsSelectionsViewModel ViewModel
        {
            get
            {
                // Returns null when the DataContext is unset or holds another type.
                return DataContext as TagGroupsSelectionsViewModel;
            }

            set
            {
                // Setting null clears the DataContext and every binding that depends on it.
                DataContext = value;
            }
        }

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TagGroupsSelectionsView"/> class.
        /// </summary>
        /// <param name="unityContainer">The unity container.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="resourceProvider">The resource provider.</param>
        public TagGroupsSelectionsView(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider)
        {
            this.InitializeComponent();
            this.ViewModel = new TagGroupsSelectionsViewModel(unityContainer, eventAggregator, resourceProvider);

            // Only a null view model stops the dialog here. A missing resource provider just
            // leaves the labels unset in ApplyLables.
            if (this.ViewModel == null)
            {
                return;
            }

            // Subscribed before ShowDialog, which blocks until the window closes.
            this.ViewModel.Close += this.OnClose;
            this.ApplyLables();
            // The dialog is modal, so the constructor returns only after it closes.
            this.ShowDialog();
        }
        #endregion

        /// <summary>
        /// This method assigns labels to the all related text controls in the view
        /// </summary>
        private void ApplyLables()
        {
            if (this.ViewModel == null || this.ViewModel.ResourceProvider == null)
            {
                return;
            }

            this.Title = this.ViewModel.ResourceProvider.GetString("res_TagGroupsSelections");

            this.btnOK.Content = this.ViewModel.ResourceProvider.GetString("res_OK");
            this.btnCancel.Content = this.ViewModel.ResourceProvider.GetString("res_Cancel");
            this.btnHelp.Content = this.ViewModel.ResourceProvider.GetString("res_Help");

            // Text
            this.txtTag.Text = this.ViewModel.ResourceProvider.GetString("res_GroupLabel");
            this.txtNewSelection.Text = this.ViewModel.ResourceProvider.GetString("res_NewSelection");
            this.btnAddGroup.Content = this.ViewModel.ResourceProvider.GetString("res_AddToGroup");
            this.txtSelectionGroup.Text = this.ViewModel.ResourceProvider.GetString("res_SelectionsInGroup");
            this.btnRemoveGroup.Content = this.ViewModel.ResourceProvider.GetString("res_RemoveFromGroup");
       }

        /// <summary>
        /// Called when [close].
        /// </summary>
        private void OnClose()
        {
            this.Close();
        }

        /// <summary>
        /// Called when [selection changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selections are passed on as ToString text, not as list item objects. An empty
            // selection yields an empty list.
            List<string> items = new List<string>();
            foreach (var item in this.lstGroups.SelectedItems)
            {
                items.Add(item.ToString());
            }

            // Clearing also empties the previous list object, so anything still holding it sees no
            // selection.
            this.ViewModel.SelectedItems.Clear();
            this.ViewModel.SelectedItems = items;
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="isDisposable"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // The handler is attached in XAML. Removing it stops selection events from
                // reaching a disposed view model.
                this.lstGroups.SelectionChanged -= this.OnSelectionChanged;

                if (this.ViewModel != null)
                {
                    // Detach before disposing so the view model cannot close a disposed window.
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
