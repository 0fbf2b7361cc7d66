/*
 * Runs a modal dialog for choosing tags and datasets to export. The constructor builds the view
 * model, subscribes to its Close event, fills the labels from resources and the tag group names
 * from the database, and focuses the filter box before showing itself. Enter in the filter box
 * starts a tag search. Dispose detaches the handlers and disposes the view model.
 */
using SOLRELIO.Localization;
using SOLRELIO.UI;
using SOLRELIO.Utilities;
using Microsoft.Practices.Composite.Events;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using PRINENOR.Controls.ViewModels;

namespace PRINENOR.Controls.Views
{
	/// <summary>
	/// Interaction logic for ExportTagDataView.xaml
	/// </summary>
	public partial class ExportTagDataView : VAWindowControl
	{
		#region Public Properties
		public ExportTagDataViewModel ViewModel
		{
			// Returns null when DataContext is unset or is another type, which is why ApplyLabels
			// and Dispose check it before use.
			get { return DataContext as ExportTagDataViewModel; }
			set { this.DataContext = value; }
		}
		#endregion Public Properties

		#region Public Constructor/Destructor
		/// <summary>
		/// Constructor for ExportTagDataView
		/// </summary>
		/// <param name="unityContainer"></param>
		/// <param name="eventAggregator"></param>
		/// <param name="resourceProvider"></param>
		public ExportTagDataView(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider)
		{
			InitializeComponent();
			ViewModel = new ExportTagDataViewModel(unityContainer, eventAggregator, resourceProvider);
			if (ViewModel == null)
			{
				return;
			}
			// Lets the view model close the window through OnClose. Dispose removes this
			// subscription.
			ViewModel.Close += new BaseViewModel.OnClosedDelegate(OnClose);
			// Labels and focus must be set before ShowDialog, because ShowDialog blocks until the
			// window closes.
			ApplyLabels();
			// Set focus on the filter textbox and place cursor at the end.  This allows
			// the user to immediately just start typing to enter their filter characters.
			tbTagOrPartialTag.CaretIndex = tbTagOrPartialTag.Text.Length;
			FocusManager.SetFocusedElement(this, tbTagOrPartialTag);
			Keyboard.Focus(tbTagOrPartialTag);
			// The constructor does not return until the dialog is closed, so a caller gets the
			// instance back only after the user has finished with it.
			this.ShowDialog();
		}
		#endregion Public Constructor/Destructor

		#region Private Methods
		/// <summary>
		/// Method to apply labels
		/// </summary>
		private void ApplyLabels()
		{
			if (ViewModel == null || ViewModel.ResourceProvider == null)
			{
				return;
			}

			Title = ViewModel.ResourceProvider.GetString("res_ExportTags");

			#region Tag Selection

			grpBxTagSelection.Header = ViewModel.ResourceProvider.GetString("res_TagSelection");
			txtDatabaseTags.Text = ViewModel.ResourceProvider.GetString("res_DatabaseTags");
			txtExportTags.Text = ViewModel.ResourceProvider.GetString("res_TagstoExport");
			txtTagOrPartialTag.Text = ViewModel.ResourceProvider.GetString("res_TagorPartialTag");

			#endregion Tag Selection

			#region Export Datasets

			btnAdd.Content = ViewModel.ResourceProvider.GetString("res_AddArrow");
			btnRemove.Content = ViewModel.ResourceProvider.GetString("res_RemoveArrow");
			btnAddAll.Content = ViewModel.ResourceProvider.GetString("res_AddAllArrow");
			btnRemoveAll.Content = ViewModel.ResourceProvider.GetString("res_RemoveAllArrow");

			#endregion Export Datasets

			#region Datasets to Export

			grpBxDatasetsIncludeExportFile.Header = ViewModel.ResourceProvider.GetString("res_DatasetsToIncludeinExportFile");
			chkConfiguration.Content = ViewModel.ResourceProvider.GetString("res_Configuration");
			chkStatus.Content = ViewModel.ResourceProvider.GetString("res_Status");
			chkFactory.Content = ViewModel.ResourceProvider.GetString("res_Factory");
			chkProfile.Content = ViewModel.ResourceProvider.GetString("res_Profile");
			chkTrendsAnalysis.Content = ViewModel.ResourceProvider.GetString("res_TrendsAnalysis");

			#endregion Datasets to Export

			#region Buttons

			btnExportTags.Content = ViewModel.ResourceProvider.GetString("res_ExportTags");
			btnClose.Content = ViewModel.ResourceProvider.GetString("res_Close");
			btnHelp.Content = ViewModel.ResourceProvider.GetString("res_Help");

			#endregion Buttons

			#region TagGroups

			// The returned list is indexed by the TAGGROUP values cast to int. Row order must
			// match those values, and the list needs at least as many rows as the largest index
			// used, or the indexing below throws.
			List<string> taggroups = ViewModel.Database.ReadSingleColumnValues("TagGroup", "GroupLabel");
			txtGroup1.Text = taggroups[(int)TAGGROUP.DEVICE];
			txtGroup2.Text = taggroups[(int)TAGGROUP.STATION];
			txtGroup3.Text = taggroups[(int)TAGGROUP.NONSTATION];
			txtGroup4.Text = taggroups[(int)TAGGROUP.MISCELLANEOUS];

			#endregion TagGroups
		}

		/// <summary>
		/// Method to close the view
		/// </summary>
		private void OnClose()
		{
			this.Close();
		}

		private void OnKeyDownEvent(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				// Relies on ViewModel being set. Nothing here checks for null.
				ViewModel.SearchTags();
			}
		}
		#endregion Private Methods

		#region Protected Methods
		protected override void Dispose(bool isDisposable)
		{
			if (isDisposable)
			{
				// Detaches the Enter-key search handler from the filter textbox so it no longer
				// calls into the view model.
				tbTagOrPartialTag.KeyDown -= OnKeyDownEvent;
				if (ViewModel != null)
				{
					// Removing works even with a new delegate instance, because delegate equality
					// compares target and method.
					ViewModel.Close -= new BaseViewModel.OnClosedDelegate(OnClose);
					ViewModel.Dispose();
					// Clearing the reference also clears DataContext, through the ViewModel
					// setter.
					ViewModel = null;
				}
				Resources.Clear();
			}
			// Runs whether or not isDisposable is true, so the base class always performs its own
			// cleanup.
			base.Dispose(isDisposable);
		}
		#endregion Protected Methods
	}
}
