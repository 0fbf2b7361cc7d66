/*
 * Builds and shows the custom report dialog for a CustomReportViewModel that holds its state and
 * does the searching. The constructor creates the view model, wires its Close event to this
 * window, localizes the labels, sizes the lists from the screen height and then calls ShowDialog.
 * Keyboard and checkbox handlers forward user actions to the view model. Dispose reverses the
 * event wiring and releases the view model.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using DPI.ComLog;
using DPI.Localization;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using VA.Database;

namespace PRINENOR.Controls.Reports
{
	public partial class CustomReportView : VAWindowControl
	{
		#region Properties
		/// <summary>
		/// Returns null when DataContext holds anything other than a CustomReportViewModel, so
		/// callers must check before use.
		/// </summary>
		public CustomReportViewModel ViewModel
		{
			get
			{
				return DataContext as CustomReportViewModel;
			}
			set
			{
				DataContext = value;
			}
		}
		#endregion

		#region Constructor
		public CustomReportView(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider)
		{
			InitializeComponent();

			this.ViewModel = new CustomReportViewModel(unityContainer, eventAggregator, resourceProvider);

			// If there is no resource provider, the constructor stops here: no Close handler is
			// attached, no labels or sizes are set, and ShowDialog is not called.
			if (this.ViewModel == null || this.ViewModel.ResourceProvider == null) return;

			this.ViewModel.Close += new BaseViewModel.OnClosedDelegate(OnClose);

			// Labels and sizes are set before ShowDialog so the window appears already localized
			// and sized.
			ApplyLabels();
			SetHeightWidth();
			this.ShowDialog();
		}
		#endregion

		#region Methods
		private void ApplyLabels()
		{
			if (this.ViewModel == null || this.ViewModel.ResourceProvider == null) return;

			this.Title = this.ViewModel.ResourceProvider.GetString("res_CustomReportCreator");
			this.btnTagInfo.Content = this.ViewModel.ResourceProvider.GetString ("res_TagInfo");
			this.btnClose.Content = this.ViewModel.ResourceProvider.GetString ("res_Close");
			this.btnHelp.Content = this.ViewModel.ResourceProvider.GetString ("res_Help");

			this.txtTag.Text = string.Format ("{0} :", this.ViewModel.ResourceProvider.GetString ("res_TagorPartialTag"));        // Tag or Partial Tag :
			this.txtPressEnter.Text = this.ViewModel.ResourceProvider.GetString ("res_PressEnterToDisplayList");          // Press Enter to display list:
			this.chkConnectedTagsOnly.Content = this.ViewModel.ResourceProvider.GetString ("res_ConnectedTagsOnly");          // Connected Tags (Only):
			this.txtTagFound.Text = this.ViewModel.ResourceProvider.GetString ("res_TagFound");                 //  Tag(s) found:
			this.lblReports.Content = this.ViewModel.ResourceProvider.GetString ("res_ReportItemsAvailableforSelectedTag");        //ReportItems Available for Selected Tag
			this.lblCustomReports.Content = this.ViewModel.ResourceProvider.GetString ("res_CustomReportOutline");         //Custom Report Outline
			this.blkType.Header = this.ViewModel.ResourceProvider.GetString ("res_Type");                   // Type
			this.blkDateTime.Header = this.ViewModel.ResourceProvider.GetString ("res_DateTime");               // Date/Time
			this.btnMoveUp.Content = this.ViewModel.ResourceProvider.GetString ("res_MoveUp");                 // Move Up (Report)
			this.btnMoveDown.Content = this.ViewModel.ResourceProvider.GetString ("res_MoveDown");              // Move Down (Report)
			this.btnRemoveSelected.Content = this.ViewModel.ResourceProvider.GetString ("res_RemoveSelected");          // Remove Selected (Report)
			this.btnClear.Content = this.ViewModel.ResourceProvider.GetString ("res_Clear");                    // Clear (Report)
			this.btnReport.Content = this.ViewModel.ResourceProvider.GetString ("res_GenerateReport");
			this.blkTag.Header = this.ViewModel.ResourceProvider.GetString ("res_Tag");
			this.blkTTagype.Header = this.ViewModel.ResourceProvider.GetString ("res_Type");
			this.blkTagDateTime.Header = this.ViewModel.ResourceProvider.GetString ("res_DateTime");
			this.blkDataSetValues.Header = this.ViewModel.ResourceProvider.GetString ("res_DatasetWithoutColon");
			this.txtAdd.Text = this.ViewModel.ResourceProvider.GetString ("res_Add");                      // Add To Report
			// The four group captions come from the GroupLabel column of TagGroup, taken in the
			// order the database returns them.
			var acTags = this.ViewModel.Database.ReadSingleColumnValues ("TagGroup", "GroupLabel");

		    // Reads indexes 0 to 3, so the column needs at least four values or this line throws.
		    this.txtGroup1.Text = $"{acTags[0]} :";
            this.txtGroup2.Text = $"{acTags[1]} :";
            this.txtGroup3.Text = $"{acTags[2]} :";
            this.txtGroup4.Text = $"{acTags[3]} :";
		}

		/// <summary>
		/// The sizes follow the primary screen. For example, at a height of 1080 the tag list gets
		/// 669.6 and each grid gets 259.2.
		/// </summary>
		private void SetHeightWidth()
		{
			lstTagFound.Height = SystemParameters.PrimaryScreenHeight * 0.62;
			dgCustomReports.Height = SystemParameters.PrimaryScreenHeight * 0.24;
			dgDatasets.Height = SystemParameters.PrimaryScreenHeight * 0.24;
		}

		/// <summary>
		/// Runs when the view model raises Close, so the view model can shut this window without
		/// holding a reference to it.
		/// </summary>
		private void OnClose ()
		{
			this.Close ();
		}

		#region Events

		private void OnKeyDownEvent ( object sender, KeyEventArgs e )
		{
			// Only Return starts a search. Other keys do nothing here.
			if (e.Key == Key.Return)
				this.ViewModel.SearchTags();
		}

		private void OnSelectAllClicked ( object sender, RoutedEventArgs e )
		{
			// Does nothing when no tag is selected or the selected tag has no datasets.
			if (this.ViewModel.SelectedDatabaseTag != null && this.ViewModel.SelectedDatabaseTag.DataSetCollection != null && this.ViewModel.SelectedDatabaseTag.DataSetCollection.Count > 0)
			{
				// Applies the checkbox state to every dataset of the selected tag, so ticking
				// selects them all and unticking clears them all.
				this.ViewModel.SelectedDatabaseTag.DataSetCollection.ToList().ForEach ((ds) =>
				{
					// Assumes the sender is a CheckBox whose IsChecked has a value.
					ds.IsDataSetValueChanged = (sender as CheckBox).IsChecked.Value;
				});
			}
		}
		#endregion

		#endregion

		#region VisualControl

		#region Override Methods
		public override void DisplaySettingsChanged(object sender, EventArgs e)
		{
			// Recomputes the sizes when display settings change, so the lists follow a new screen
			// resolution.
			this.SetHeightWidth();
		}
		#endregion

		#region IDisposable Methods
		protected override void Dispose(bool isDisposable)
		{
			if (isDisposable)
			{
				if (this.ViewModel != null)
				{
					// A new delegate for the same method on this instance compares equal, so this
					// removes the handler added in the constructor.
					this.ViewModel.Close -= new BaseViewModel.OnClosedDelegate(OnClose);
                    this.ViewModel.Dispose();
					// Setting this to null also clears DataContext, which drops the bindings to
					// the disposed view model.
					this.ViewModel = null;
				}

				this.tbTagOrPartialtag.KeyDown -= new KeyEventHandler(OnKeyDownEvent);
				this.Resources.Clear();
			}

			// The base class is disposed last, after this view has released its own handlers and
			// resources.
			base.Dispose(isDisposable);
        }
		#endregion

		#endregion
	}
}
