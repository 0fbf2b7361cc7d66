/*
 * A modal WPF dialog for picking tags. The constructor creates a SelectTagViewModel as the
 * DataContext, listens for its Close event, fills the labels from localized resources and database
 * group names, and focuses the search box. It then shows itself, so building the window blocks
 * until it is closed. Pressing Enter asks the view model to search. Dispose unhooks the Close
 * handler and disposes the view model.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using SOLRELIO.UI;
using SOLRELIO.Localization;
using PRINENOR.Controls.ViewModels;
using Microsoft.Practices.Composite.Events;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for SelectTagView.xaml
    /// </summary>
    public partial class SelectTagView : VAWindowControl
    {
        #region ViewModel

        /// <summary>
        /// Gets or sets the ViewModel.
        /// </summary>
        public SelectTagViewModel ViewModel
        {
            // The "as" cast returns null when DataContext holds anything other than a
            // SelectTagViewModel, which is why later code checks ViewModel for null.
            get { return DataContext as SelectTagViewModel; }
            set { DataContext = value; }
        }
        #endregion

        public SelectTagView
        (
            IDPIContainer unityContainer,
            IEventAggregator eventAggregator,
            IResourceProvider resourceProvider,
            List<string> selectedTagList
        )
        {
            // This must run first so that the named XAML elements used by ApplyLabels and the
            // focus code exist.
            InitializeComponent();

            //  The view model
            this.ViewModel = new SelectTagViewModel(unityContainer, eventAggregator, resourceProvider, selectedTagList);

            //  Sanity check
            if (this.ViewModel == null) { return; }

            //  Wire up the view model events
            this.ViewModel.Close += this.OnClose;

            //  Apply the labels
            this.ApplyLabels();

            //  Start the focus in in the text entry for tags containing
            tbTagsContaining.CaretIndex = tbTagsContaining.Text.Length;
            // FocusManager sets logical focus within this window's focus scope, and Keyboard.Focus
            // gives the box keyboard focus, so typing goes straight into it when the dialog opens.
            FocusManager.SetFocusedElement(this, tbTagsContaining);
            Keyboard.Focus(tbTagsContaining);

            // ShowDialog blocks inside the constructor until the window closes, so the event
            // wiring and labels above must already be in place.
            this.ShowDialog();
        }

        /// <summary>
        /// Applies the labels.
        /// </summary>
        private void ApplyLabels()
        {
            // Sanity Check
            if (this.ViewModel == null || this.ViewModel.ResourceProvider == null) { return; }

            this.Title = this.ViewModel.ResourceProvider.GetString("res_SelectTag");
            this.txtDatabaseTags.Text = this.ViewModel.ResourceProvider.GetString("res_DatabaseTags");
            // The colon is appended in code rather than taken from the resource string.
            this.txtTagsContaining.Text = this.ViewModel.ResourceProvider.GetString("res_TagsContaining") + ":";
            this.txtSelectedTags.Text = this.ViewModel.ResourceProvider.GetString("res_SelectedTags");
            this.chkConnectedTagsOnly.Content = this.ViewModel.ResourceProvider.GetString("res_ConnectedTagsOnly");

            // Add and Remove use literal arrow glyphs instead of resource strings.
            this.btnAdd.Content = ">";                      
            this.btnRemove.Content = "<";                   
            this.btnAddAll.Content = this.ViewModel.ResourceProvider.GetString("res_AddAllwithArrow");
            this.btnRemoveAll.Content = this.ViewModel.ResourceProvider.GetString("res_RemoveAllwithArrow");
            this.btnOk.Content = this.ViewModel.ResourceProvider.GetString("res_OK"); ;
            this.btnClose.Content = this.ViewModel.ResourceProvider.GetString("res_Cancel");
            this.btnHelp.Content = this.ViewModel.ResourceProvider.GetString("res_Help");
            this.btnFind.Content = this.ViewModel.ResourceProvider.GetString("res_Find");
            // The group labels come from the GroupLabel column of TagGroup, and the first four are
            // used in order. With fewer than four values, the indexing below throws an
            // ArgumentOutOfRangeException.
            List<string> groupLabels = this.ViewModel.Database.ReadSingleColumnValues("TagGroup", "GroupLabel");
            this.txtGroup1.Text = groupLabels[0] + ":";
            this.txtGroup2.Text = groupLabels[1] + ":";
            this.txtGroup3.Text = groupLabels[2] + ":"; ;
            this.txtGroup4.Text = groupLabels[3] + ":";
        }

        #region Events
        /// <summary>
        /// Called when [close].
        /// </summary>
        private void OnClose()
        {
            // Closing the window also ends the ShowDialog call made in the constructor.
            Close();
        }

        /// <summary>
        /// Called when [key down event].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void OnKeyDownEvent(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only Return starts a search. e.Handled is not set, so the key still goes on to other
            // handlers.
            if(e.Key == System.Windows.Input.Key.Return)
            {
                ViewModel.SearchTags();
            }
        }
        #endregion

        /// <summary>
        /// Disposes the specified is disposable.
        /// </summary>
        /// <param name="isDisposable">if set to <c>true</c> [is disposable].</param>
        protected override void Dispose(bool isDisposable)
        {
            // Managed cleanup runs only when the flag is true.
            if (isDisposable == true)
            {
                // Unhook Events
                if (this.ViewModel != null)
                {
                    // The handler is removed before disposal so the view model no longer refers to
                    // this window. Setting ViewModel to null also clears the DataContext.
                    ViewModel.Close -= this.OnClose;
                    ViewModel.Dispose();
                    ViewModel = null;
                }

                // Clear resources
                this.Resources.Clear();
            }

            // The base class cleanup runs whatever the flag's value.
            base.Dispose(isDisposable);
        }
    }
}
