using System;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using PRINENOR.Controls.ViewModels;
using Microsoft.Practices.Composite.Events;
using DPI.UI;
using DPI.Localization;
using System.Windows;
using DPI.Network;
using DPI.Common;
using VA.Core.Enumerations;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for BatchRunnerView.xaml
    /// </summary>
    public partial class BatchRunnerView : VAWindowControl
    {
        /// <summary>
        /// ViewModel - BatchRunnerViewModel
        /// </summary>
        new public BatchRunnerViewModel ViewModel
        {
            // The getter reads DataContext through "as", so it yields null whenever DataContext is
            // not a BatchRunnerViewModel. Setting ViewModel replaces the DataContext and every
            // binding in the window.
            get { return this.DataContext as BatchRunnerViewModel; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="unityContainer">Unity container.</param>
        /// <param name="eventAggregator">Event aggregator</param>
        /// <param name="resourceProvider">Resource provider</param>
        /// <param name="device">Device UI object</param>
        /// <param name="isMacro">True - Macro, False - Batch</param>
        public BatchRunnerView(IDPIContainer unityContainer,
            IEventAggregator eventAggregator,
            IResourceProvider resourceProvider,
            IDevice device, bool isMacro = false)
        {
            // Must run first, because ApplyLabels and SetHeightWidth index dgBatchRunner.Columns
            // and use named controls that the XAML creates.
            InitializeComponent();

            // Create ViewModel
            ViewModel = new BatchRunnerViewModel(unityContainer,
                eventAggregator,
                resourceProvider,
                device, isMacro);

            // If this is null, no handlers are attached and the window is never shown.
            if (ViewModel == null)
            {
                return;
            }

            // Assign the Close and Refresh methods
            ViewModel.Close += OnClose;
            // Close and Refresh are detached again in Dispose, so every subscription added here
            // needs a matching removal there.
            ViewModel.Refresh += OnRefresh;

            // Populate the labels
            ApplyLabels();

            this.Focus();
            // Sizes are set before ShowDialog so that SizeToContent measures the window with the
            // final grid and button widths.
            SetHeightWidth(isMacro);

            // ShowDialog blocks until the window closes, so the constructor returns only after the
            // dialog has been dismissed.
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

            // Populate the column headers                       
            dgBatchRunner.Columns[0].Header = ViewModel.ResourceProvider.GetString("res_Step");
            dgBatchRunner.Columns[1].Header = ViewModel.ResourceProvider.GetString("res_Tag");
            dgBatchRunner.Columns[2].Header = ViewModel.ResourceProvider.GetString("res_Task");
            dgBatchRunner.Columns[3].Header = ViewModel.ResourceProvider.GetString("res_Parameters");
            dgBatchRunner.Columns[4].Header = ViewModel.ResourceProvider.GetString("res_Time");
            dgBatchRunner.Columns[5].Header = ViewModel.ResourceProvider.GetString("res_Progress");
            dgBatchRunner.Columns[6].Header = ViewModel.ResourceProvider.GetString("res_Result");

            // Populate the other labels 
            txtDescription.Text = ViewModel.ResourceProvider.GetString("res_Description") + ":";
            txtEstimatedTime.Text = ViewModel.ResourceProvider.GetString("res_EstimatedTime") + ":";
            txtTimeRemaining.Text = ViewModel.ResourceProvider.GetString("res_TimeRemaining") + ":";
            txtBatchReport.Text = ViewModel.ResourceProvider.GetString("res_BatchReport");
            btnReportOptions.Content = ViewModel.ResourceProvider.GetString("res_ReportOptions") + "...";

            // Populate the buttons
            btnInsertStep.Content = ViewModel.ResourceProvider.GetString("res_InsertStep");
            btnDeleteStep.Content = ViewModel.ResourceProvider.GetString("res_DeleteStep");
            btnCutStep.Content = ViewModel.ResourceProvider.GetString("res_CutStep");
            btnCopyStep.Content = ViewModel.ResourceProvider.GetString("res_CopyStep");
            btnPasteStep.Content = ViewModel.ResourceProvider.GetString("res_PasteStep");
            btnOpen.Content = ViewModel.ResourceProvider.GetString("res_Open") + "...";
            btnDelete.Content = ViewModel.ResourceProvider.GetString("res_Delete");
            btnNew.Content = ViewModel.ResourceProvider.GetString("res_NewLabel");
            btnSave.Content = ViewModel.ResourceProvider.GetString("res_Save");
            btnSaveAs.Content = ViewModel.ResourceProvider.GetString("res_SaveAs") + "...";
            btnRun.Content = ViewModel.ResourceProvider.GetString("res_Run");
            btnCancel.Content = ViewModel.ResourceProvider.GetString("res_Cancel");
            btnHelp.Content = ViewModel.ResourceProvider.GetString("res_Help");
        }


        #region Event handlers

        /// <summary>
        /// Close the view
        /// </summary>
        private void OnClose()
        {
            this.Close();
        }

        /// <summary>
        /// Display the combo Box on double click inside the DataGrid Cell of type DataGridComboBoxColumn
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            //check clicked control is datagrid
            DataGrid dgReport = sender as DataGrid;
            // Only double-clicks that land on a TextBlock are handled, and only while the grid has
            // a current column.
            if (e.MouseDevice.Target is System.Windows.Controls.TextBlock && (dgReport.CurrentColumn != null))
            {
                BatchItem batchItem = dgReport.CurrentItem as BatchItem;
                // DisplayIndex 1 is the Tag column only while the columns keep their XAML order.
                // Marking the event handled stops the grid from acting on the double-click itself.
                if (dgReport.CurrentColumn.DisplayIndex == 1)
                {
                    ViewModel.HandleSelectTagView(dgReport);
                    e.Handled = true;
                }
                else if (batchItem != null)
                {
                    // Only tasks 1 and 9 open a parameter editor, and only from DisplayIndex 3,
                    // the Parameters column. This branch leaves the event unhandled.
                    if ((batchItem.SelectedTask == (int)Tasks.PrintDiagnosticReport
                        || batchItem.SelectedTask == (int)Tasks.ExtractDeviceInfo)
                        && dgReport.CurrentColumn.DisplayIndex == 3)
                    {
                        ViewModel.HandleParameter(batchItem.SelectedTask);
                    }
                }
            }
        }

        /// <summary>
        /// Called when the task is changed
        /// </summary>
        /// <param name="sender">The combobox selection was change on.</param>
        /// <param name="e">Event Args</param>
        private void OnTaskSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when the combo box has no selection, and that value is passed on
            // as it is.
            ViewModel.LoadTask((sender as System.Windows.Controls.ComboBox).SelectedIndex);
        }

        /// <summary>
        /// Window key down
        /// </summary>
        /// <param name="sender">Window.</param>
        /// <param name="e">EventArgs.</param>
        public override void WindowKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Escape closes the window only while the view model reports IsEnable. Otherwise the
            // key is ignored.
            if (e.Key == Key.Escape && ViewModel.IsEnable)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Audit batch runner changes that have not been saved
        /// </summary>
        /// <param name="sender">Window.</param>
        /// <param name="e">EventArgs.</param>
        public override void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // This only writes an audit entry. e.Cancel is never set, so unsaved changes do not
            // stop the close.
            if (ViewModel != null && ViewModel.IsSaved == false)
            {
                // Write a message into the custom audit log file
                ViewModel.AuditLogEntry("Batch Runner changes not saved successfully", EventCategories.Information, "", "");
            }
        }

        /// <summary>
        /// Called when a batch/macro is loaded into the view, this brings the
        /// Windows focus back to the window
        /// </summary>
        private void OnRefresh()
        {
            // BeginInvoke queues the focus call to run after the current dispatcher work, so the
            // window takes focus once loading has finished.
            Dispatcher.BeginInvoke((Action)(() =>
            {
                this.Focus();
            }));
        }

        /// <summary>
        /// When a change is made scroll automatically into view
        /// </summary>
        /// <param name="sender">Window.</param>
        /// <param name="e">EventArgs.</param>
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //User moves item in ListView
            if (dgBatchRunner.SelectedItem != null)
            {
                // Keeps an inserted, pasted or moved step visible after it becomes the selection.
                dgBatchRunner.ScrollIntoView(dgBatchRunner.SelectedItem);
            }
        }

        /// <summary>
        /// Set the height and width
        /// </summary>
        /// <param name="isMacro">true if Macro else false</param>
        private void SetHeightWidth(bool isMacro)
        {
            // A macro hides Tag, Progress and Result and widens the remaining columns. On a
            // 1920-pixel-wide screen, Task gets 480, Parameters about 524 and Time 288. Nothing
            // here shows the hidden columns again.
            if (isMacro)
            {
                //Hide Tag column for macro
                dgBatchRunner.Columns[Constants.BatchRunner_TagColumn].Visibility = System.Windows.Visibility.Hidden;
                dgBatchRunner.Columns[Constants.BatchRunner_TaskColumn].Width = System.Windows.SystemParameters.PrimaryScreenWidth * 0.25;
                dgBatchRunner.Columns[Constants.BatchRunner_ParametersColumn].Width = System.Windows.SystemParameters.PrimaryScreenWidth * 0.273;
                dgBatchRunner.Columns[Constants.BatchRunner_TimeColumn].Width = System.Windows.SystemParameters.PrimaryScreenWidth * 0.15;

                //Hide Progress and Result column
                dgBatchRunner.Columns[Constants.BatchRunner_ProgressColumn].Visibility = System.Windows.Visibility.Hidden;
                dgBatchRunner.Columns[Constants.BatchRunner_ResultColumn].Visibility = System.Windows.Visibility.Hidden;
            }

            // The grid always takes 70% of the primary screen width and 30% of its height, for
            // example 1344 by 324 on a 1920x1080 screen.
            dgBatchRunner.Width = System.Windows.SystemParameters.PrimaryScreenWidth * 0.7;
            dgBatchRunner.Height = System.Windows.SystemParameters.PrimaryScreenHeight * 0.3;

            // Button widths come from the screen height, not the width. On a 1080-pixel screen,
            // btnGroup1 buttons are about 97 wide and btnGroup2 buttons 135. Children that are not
            // Buttons keep their width.
            foreach (var btn in btnGroup1.Children)
            {
                if (btn is System.Windows.Controls.Button)
                {
                    (btn as System.Windows.Controls.Button).Width = System.Windows.SystemParameters.PrimaryScreenHeight * 0.09;
                }
            }
            foreach (var btn in btnGroup2.Children)
            {
                if (btn is System.Windows.Controls.Button)
                {
                    (btn as System.Windows.Controls.Button).Width = System.Windows.SystemParameters.PrimaryScreenHeight * 0.125;
                }
            }
        }

        /// <summary>
        /// Display setting change handle
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">EventArgs</param>
        public override void DisplaySettingsChanged(object sender, EventArgs e)
        {
            // Recomputes sizes with the new screen metrics and falls back to batch layout once the
            // view model has been released.
            SetHeightWidth(ViewModel != null && ViewModel.IsMacro);
        }

        #endregion

        #region Dispose
        /// <summary>
        /// Called after closing window
        /// </summary>
        /// <param name="isDisposable">Specify if this is managed thread called from Dispose</param>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // Managed cleanup runs only when isDisposable is true. The base class is called on
                // both paths.
                this.dgBatchRunner.PreviewMouseDoubleClick -= this.OnPreviewMouseDoubleClick;
                if (ViewModel != null)
                {
                    // Handlers are detached before Dispose, and ViewModel is set to null
                    // afterwards so the null checks in WindowClosing and DisplaySettingsChanged
                    // see it as gone.
                    ViewModel.Close -= this.OnClose;
                    ViewModel.Refresh -= this.OnRefresh;

                    ViewModel.Dispose();
                    ViewModel = null;
                }

                Resources.Clear();
            }
            base.Dispose(isDisposable);
        }
        #endregion
    }
}
