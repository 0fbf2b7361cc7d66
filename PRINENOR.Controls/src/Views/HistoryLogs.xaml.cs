/*
 * Shows a device's history log entries in a data grid, with filtering by event name, time range
 * and ID range, clearing the device history, and export to a tab-separated .xls file. The
 * constructor builds the view model, loads the logs through ReadHistoryLogs and opens the window
 * modally only when entries exist. Filtering works by setting IsSelected on each shared
 * HistoryLogInfo, which RefreshDataGrid then uses to choose what the grid shows. Export runs
 * CreateExcelAndExport on a BackgroundWorker while a modal progress window is open; the completion
 * handler closes that window and reports the outcome. The filter state lives in
 * _showFilteredEvents and _filterCondition, which the filter, clear and read handlers all read or
 * reset.
 */
#region Namespace

using DPI;
using DPI.Core;
using DPI.FF;
using DPI.Network;
using DPI.UI;
using Microsoft.Win32;
using Microsoft.Practices.Composite.Events;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PRINENOR.Controls.ViewModels;
using System.Threading;
using System.Windows.Threading;
using System.ComponentModel;

#endregion

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// This class implements the UI to demonstrate eventlog details of the corresponding device.
    /// </summary>
    public partial class HistoryLogs : VAWindowControl
    {
        #region members

        /// <summary>
        /// Get or set the ViewModel.
        /// </summary>
        HistoryLogsViewModel ViewModel
        {
            // The getter returns null when DataContext holds anything other than a
            // HistoryLogsViewModel, which is why several handlers check ViewModel for null.
            get { return DataContext as HistoryLogsViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Device object.
        /// </summary>
        private IDevice _Device = null;

        /// <summary>
        /// Flag to check whether required to filte the actual collection or not.
        /// </summary>
        private bool _showFilteredEvents = false;

        /// <summary>
        /// holds backgroundWorker for file activity process
        /// </summary>
        private BackgroundWorker objBgThread;

        /// <summary>
        /// holds progress window while exporting
        /// </summary>
        private VAProgressWindow _progressWindow;

        /// <summary>
        /// Starts with every property at its default, so SelectedEventNames is null until the
        /// filter window supplies a filled set; it is passed into that window and replaced by the
        /// window's result.
        /// </summary>
        private FilterConditions _filterCondition = new FilterConditions();

        /// <summary>
        /// To hold file name to be saved
        /// </summary>
        private string _fileName = String.Empty;

        // Contains Actuator info details
        private string _actuatorInfo = string.Empty;

        // Check if the history logs is opened from the details or basic option
        private bool _isDetailHistoryLogs = false;

        #endregion

        #region Constructor

        /// <summary>
        /// Intializes the instance of the HistoryLogs class.
        /// </summary>
        /// <param name="unityContainer">The unityContainer instance.</param>
        /// <param name="eventAggregator">The eventAggregator instance.</param>
        /// <param name="device">device</param>
        /// <param name="isDetailHistoryLogs">true to show the detailed history logs.</param>
        public HistoryLogs(IDPIContainer unityContainer, IEventAggregator eventAggregator, IDevice device, bool isDetailHistoryLogs)
        {
            // Must run before anything else here, because ApplyLabels and ReadHistoryLogs use the
            // named XAML elements it creates.
            InitializeComponent();
            
            this.UnityContainer = unityContainer;
            this._Device = device as IDevice;
            this._isDetailHistoryLogs = isDetailHistoryLogs;
            
            double primaryScreenWidth = SystemParameters.PrimaryScreenWidth;
            double primaryScreenHeight = SystemParameters.PrimaryScreenHeight;

            double width = this.Width;
            double height = this.Height;
            // Centres the window horizontally on the primary screen and pins it to the top; for
            // example a 1920 wide screen and a 1000 wide window give Left = 960 - 500 = 460.
            this.Left = (primaryScreenWidth / 2) - (width / 2);
            this.Top = 0;
                     
            // Assigning through the ViewModel property sets DataContext, so bindings and the
            // getter both see this instance.
            ViewModel = new HistoryLogsViewModel(unityContainer, eventAggregator, this._Device as DeviceUI);

            if (ViewModel == null)
            {
                DPI.Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "HistoryLogs::Constructor : Failed to fetch Business Logic.");
                return;
            }
            ViewModel.Close += new BaseViewModel.OnClosedDelegate(OnClose);
            // Loads the actuator details that btnExport_Click later writes at the top of an
            // exported file.
            this.ViewModel.ReadActuatorInformation();

            // Labels are applied before reading so that the grid has its localized headers when
            // RefreshDataGrid fills it.
            ApplyLabels();
            // _showFilteredEvents is still false here, so this first read never shows the
            // keep-filter prompt.
            this.ReadHistoryLogs();
            if ((this.ViewModel.HistoryLogs != null) && (this.ViewModel.HistoryLogs.Count > 0))
            {
                // ShowDialog is modal, so the constructor does not return until the user closes
                // the window; with no entries the window is never shown and only the error message
                // appears.
                this.ShowDialog();
            }
            else
            {
				VAMessageBox.Show(this._Device.ResourceProvider, string.Format("res_FailedToLoadHistoryLog"),
                "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
            }
       }
        #endregion

        #region Methods

        /// <summary>
        /// Method to apply the localized column headers, button texts and title.
        /// </summary>
        private void ApplyLabels()
        {
            // Without a resource provider no label, title or enabled state is set, and the
            // designer defaults stay in place.
            if (this._Device == null || this._Device.ResourceProvider == null)
                return;

            //Apply headers
            this.DG_HistoryLogs.Columns[2].Header = this._Device.ResourceProvider.GetString("res_SlNo");
            // Headers are set by fixed column position from 2 to 6, so reordering columns in the
            // XAML must keep these indexes in step; CreateExcelAndExport also starts reading
            // headers at column 2.
            this.DG_HistoryLogs.Columns[3].Header = this._Device.ResourceProvider.GetString("res_Time");
            this.DG_HistoryLogs.Columns[4].Header = this._Device.ResourceProvider.GetString("res_EventHash");
            this.DG_HistoryLogs.Columns[5].Header = this._Device.ResourceProvider.GetString("res_EventName");
            this.DG_HistoryLogs.Columns[6].Header = this._Device.ResourceProvider.GetString("res_Description");

            //Apply button texts
            this.btnExport.Content = this._Device.ResourceProvider.GetString("res_Export");
            this.FilterText.Text = this._Device.ResourceProvider.GetString("res_Filter");
            this.FilterImage.Source = new BitmapImage(new Uri(@"pack://application:,,,/VA.Controls;component/Images/FilterNotApplied.png", UriKind.RelativeOrAbsolute));
            this.btnClear.Content = this._Device.ResourceProvider.GetString("res_ClearFilter");
            this.btnRead.Content = this._Device.ResourceProvider.GetString("res_Read");
            this.btnClearHistoryLogs.Content = this._Device.ResourceProvider.GetString("res_ClearHistory");
            this.btnHelp.Content = this._Device.ResourceProvider.GetString("res_Help");
            this.btnClose.Content = this._Device.ResourceProvider.GetString("res_Close");
            // Whether the history may be cleared comes from the view model rather than from this
            // window.
            this.btnClearHistoryLogs.IsEnabled = ViewModel.EnableClearHistory;

            // Set the Title of the HistoryLog window based on basic or detail history logs.
            if (this._isDetailHistoryLogs)
            {
                this.Title = this._Device.ResourceProvider.GetString("res_DetailedHistoryLogs");
            }
            else
            {
                this.Title = this._Device.ResourceProvider.GetString("res_BasicHistoryLogs");
            }
        }

        /// <summary>
        /// To reflect the Event Log from Data Grid view
        /// </summary>
        private void RefreshDataGrid()
        {
            // Dispatcher.Invoke runs the body synchronously on the grid's thread, so this method
            // can be called from any thread.
            DG_HistoryLogs.Dispatcher.Invoke(() =>
            {
                // When filtering is on, only entries that ApplyFilters marked with IsSelected are
                // shown; otherwise the whole list is shown.
                if (_showFilteredEvents)
                    DG_HistoryLogs.ItemsSource = ViewModel.HistoryLogs.Where(EI => EI.IsSelected).ToList();
                else
                    DG_HistoryLogs.ItemsSource = ViewModel.HistoryLogs.ToList();

                // ToList gives the grid a fresh list each time, and Refresh makes it redraw items
                // whose properties changed in place.
                DG_HistoryLogs.Items.Refresh();

                // Export is only possible while the grid has rows, which matches the empty-grid
                // check in btnExport_Click.
                if (this.DG_HistoryLogs.Items.Count > 0)
                {
                    this.btnExport.IsEnabled = true;
                }
                else
                {
                    this.btnExport.IsEnabled = false;
                }
            });
        }

        /// <summary>
        /// To get the ID generated for History Logs.
        /// </summary>
        /// <returns>Returns List of HistoryLogInfo with ID.</returns>
        private List<HistoryLogInfo> ApplyID()
        {
            // Numbers the entries 1, 2, 3 and so on in list order; these IDs are what the filter's
            // ID range compares against and what the export writes in its first column.
            int iCounter = 1;          
            if (ViewModel != null && ViewModel.HistoryLogs.Count > 0)
            {
                foreach (HistoryLogInfo ObjHistoryLogInfo in ViewModel.HistoryLogs)
                {
                    ObjHistoryLogInfo.ID = iCounter;
                    iCounter++;
                }
            }
            // Returns the same list instance it numbered, not a copy.
            return ViewModel.HistoryLogs;
        }

        /// <summary>
        /// To launch Event log filter dialog window
        /// </summary>
        private void OnFilterClick(object sender, RoutedEventArgs e)
        {
            try
            {
                bool IsFilterApplied = true;

                // The window receives the full list and the current conditions, and
                // FilterItemResult reports whether the user confirmed.
                HistoryLogsFilterWindow ObjFilterWindow = new HistoryLogsFilterWindow(ViewModel.HistoryLogs, _Device, _filterCondition);

                // If the dialog is cancelled, the previous filter state and grid contents are left
                // exactly as they were.
                if (!ObjFilterWindow.FilterItemResult())
                {
                    IsFilterApplied = false;
                    ObjFilterWindow?.Dispose();
                    ObjFilterWindow = null;
                    return;
                }

                // A confirmed dialog with no event name categories is also treated as cancelled,
                // so no filter is stored.
                if (ObjFilterWindow.EventNameCatagories == null || ObjFilterWindow.EventNameCatagories.Count <= 0)
                {
                    IsFilterApplied = false;
                    ObjFilterWindow?.Dispose();
                    ObjFilterWindow = null;
                    return;
                }

                // The conditions are stored before being applied, so a later ReadHistoryLogs can
                // reapply them to freshly loaded entries.
                _filterCondition = ObjFilterWindow.ObjFilterConditionSet;
                _showFilteredEvents = true;
                FilterImage.Source = new BitmapImage(new Uri(@"pack://application:,,,/VA.Controls;component/Images/FilterApplied.png", UriKind.RelativeOrAbsolute));
                ApplyFilters(_filterCondition, ViewModel.HistoryLogs);
                RefreshDataGrid();

                // Tells the user when the accepted filter leaves no rows, rather than just showing
                // an empty grid.
                if (IsFilterApplied && DG_HistoryLogs.Items.Count == 0)
                {
					VAMessageBox.Show(this._Device.ResourceProvider, string.Format("res_DataIsNotAvailableAfterFilter"),
                    "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                }

                ObjFilterWindow?.Dispose();
                ObjFilterWindow = null;
            }
            catch (Exception ex)
            {
                // Any exception from the dialog or from filtering is logged and swallowed, so the
                // window stays open with whatever state was reached.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// To apply filters to HistoryLogs
        /// </summary>
        /// <param name="ObjFilterConditions"></param>
        /// <param name="OriginalHistoryLogs"></param>
        private void ApplyFilters(FilterConditions ObjFilterConditions, List<HistoryLogInfo> OriginalHistoryLogs)
        {
            // Sets IsSelected on every entry: it is true only when the event name is among
            // SelectedEventNames, the timestamp lies between FromDateTime and ToDateTime
            // inclusive, both event IDs are non-zero and the ID lies between them inclusive. For
            // example, with From 3 and To 5 a matching entry with ID 4 is selected and one with ID
            // 6 is not.
            try
            {
                bool IsFilterConditionApplied = true;

                foreach (HistoryLogInfo ObjHistoryLogInfo in OriginalHistoryLogs)
                {
                    if (ObjFilterConditions.SelectedEventNames.Contains(ObjHistoryLogInfo.EventName))
                    {
                        // The date bounds are nullable, so when one is null the lifted comparison
                        // yields false and the entry is deselected.
                        if (ObjHistoryLogInfo.EventTimeStamp >= ObjFilterConditions.FromDateTime)
                        {
                            if (ObjHistoryLogInfo.EventTimeStamp <= ObjFilterConditions.ToDateTime)
                            {
                                // When FromEventID or ToEventID is zero this branch deselects the
                                // entry, so a zero ID bound leaves nothing selected.
                                if (ObjFilterConditions.ToEventID != 0 & ObjFilterConditions.FromEventID != 0)
                                {
                                    if (ObjHistoryLogInfo.ID >= ObjFilterConditions.FromEventID && ObjHistoryLogInfo.ID <= ObjFilterConditions.ToEventID)
                                    {
                                        ObjHistoryLogInfo.IsSelected = true;
                                        IsFilterConditionApplied = true;
                                    }
                                    else
                                    {
                                        IsFilterConditionApplied = false;
                                    }
                                }
                                else
                                {
                                    IsFilterConditionApplied = false;
                                }
                            }
                            else
                            {
                                IsFilterConditionApplied = false;
                            }
                        }
                        else
                        {
                            IsFilterConditionApplied = false;
                        }
                    }
                    else
                    {
                        IsFilterConditionApplied = false;
                    }

                    // Entries that pass are set to true in the innermost branch, and all others
                    // are set to false here, so each entry's previous selection is always
                    // overwritten.
                    if (!IsFilterConditionApplied)
                    {
                        ObjHistoryLogInfo.IsSelected = false;
                    }
                }
            }
            catch (Exception Ex)
            {
                // If SelectedEventNames is null, Contains throws on the first entry, and the
                // exception is logged here with no entry changed.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised while applying filetrs on Event Log Filter window.", Ex);
            }
        }

        /// <summary>
        /// Method to clear filter.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The click event arguments.</param>
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            // Resets to a blank condition set, so the next filter dialog and any later
            // ReadHistoryLogs start without the old conditions.
            _filterCondition = new FilterConditions();          
            _showFilteredEvents = false;
            FilterImage.Source = new BitmapImage(new Uri(@"pack://application:,,,/VA.Controls;component/Images/FilterNotApplied.png", UriKind.RelativeOrAbsolute));

            if (ViewModel != null)
            {
                // Clears every selection so that stale IsSelected flags cannot show through if
                // filtering is turned on again without re-running ApplyFilters.
                foreach (HistoryLogInfo ObjHistoryLogInfo in ViewModel.HistoryLogs)
                {
                    ObjHistoryLogInfo.IsSelected = false;
                }
            }

            RefreshDataGrid();
        }

        /// <summary>
        /// Close button event handler.
        /// </summary>
        private void OnClose()
        {
            // Wired to the view model's Close event in the constructor, so the view model can
            // close this window.
            base.Close();
        }

        /// <summary>
        /// Method to perform window closed operation.
        /// </summary>
        /// <param name="sender">sender object of window closed event.</param>
        /// <param name="e">event args.</param>
        public override void WindowClosed(object sender, EventArgs e)
        {
            base.Close();
        }

        /// <summary>
        /// Method to perform display settings chnaged operation.
        /// </summary>
        /// <param name="sender">sender object of display settings changed event.</param>
        /// <param name="e">event args.</param>
        public override void DisplaySettingsChanged(object sender, EventArgs e)
        {
            // Sizes the grid from the current primary screen; for example, on a 1920 by 1080
            // screen the minimums become 1344 by 756, and the chained assignment gives the window
            // the same minimum height.
            this.DG_HistoryLogs.MinWidth = (double)(SystemParameters.PrimaryScreenWidth * 0.7);
            this.DG_HistoryLogs.MinHeight = this.MinHeight = (double)(SystemParameters.PrimaryScreenHeight * 0.7);
            // The maximum height follows the work area, which leaves out the taskbar, so the
            // scroll bars take over when rows overflow.
            this.DG_HistoryLogs.MaxHeight = (double)(SystemParameters.WorkArea.Height);
            this.DG_HistoryLogs.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            this.DG_HistoryLogs.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
        }

        /// <summary>
        /// Method to handle escape key press.
        /// </summary>
        /// <param name="sender">windows object.</param>
        /// <param name="e">event args.</param>
        public override void WindowKeyDown(object sender, KeyEventArgs e)
        {
            // Alt+F4 arrives with Key.System and the real key in SystemKey, so both forms are
            // checked; marking them handled stops later handlers of the routed event from acting
            // on Escape or Alt+F4.
            if (e.Key == Key.Escape || (e.Key == Key.System && e.SystemKey == Key.F4))
                e.Handled = true;
        }
         
        /// <summary>
        /// This method enables the user to view more information about a single Hart History Log by clicking on row cell.
        /// </summary>
        /// <param name="sender">object that has sent the notification to this method.</param>
        /// <param name="e">contains information that are passed when the routed event arises.</param>
        private void ShowHideRowDetails(object sender, RoutedEventArgs e)
        {
            // The sender is the +/- button inside a row, and its text is switched to match the new
            // state.
            Button btnShowHide = sender as Button;

            // Walks up the visual tree from the button until it reaches the DataGridRow that
            // contains it, then stops after toggling that one row.
            for (Visual visual = sender as Visual; visual != null; visual = VisualTreeHelper.GetParent(visual) as Visual)
            {
                if (visual is DataGridRow)
                {
                    DataGridRow dgRow = (DataGridRow)visual;
                    if (dgRow.DetailsVisibility != Visibility.Visible)
                    {
                        dgRow.DetailsVisibility = Visibility.Visible;
                        btnShowHide.Content = "-";

                        // An expanded row gets a semi-bold font and a fixed highlight background
                        // that stays until it is collapsed.
                        dgRow.FontWeight = FontWeights.SemiBold;
                        dgRow.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#bdbbcd");
                    }
                    else
                    {
                        dgRow.DetailsVisibility = Visibility.Collapsed;
                        btnShowHide.Content = "+";

                        dgRow.FontWeight = FontWeights.Normal;
                        // A collapse restores the alternating background from the row index; for
                        // example, with AlternationCount 2, row 3 gives 3 % 2 = 1 and takes the
                        // second colour.
                        if (dgRow.GetIndex() % DG_HistoryLogs.AlternationCount == 0)
                        {
                            dgRow.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFFFFF");
                        }
                        else
                        {
                            dgRow.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#F0F0F0");
                        }
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Method to clear previous history and display read history logs.
        /// </summary>
        private void btnClearHistoryLogs_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is sent to the device unless the user confirms the delete.
            if (VAMessageBox.Show_YesNo(_Device.ResourceProvider, "res_ConfirmHistoryLogDelete", "res_ApplicationTitle", MessageIcon.StopIcon, true) == MessageBoxResult.Yes)
            {              
                // ClearHistoryLog reports success as a bool; a null view model or a false result
                // both lead to the failure message.
                if (ViewModel != null && ViewModel.ClearHistoryLog())
                {
                    MessageBoxResult messageBoxResult = VAMessageBox.Show_YesNo(_Device.ResourceProvider, "res_HistoryClearSuccess", "res_ApplicationTitle", MessageIcon.QuestionIcon, true);
                    // Filtering is switched off before any re-read, so ReadHistoryLogs does not
                    // ask about keeping a filter on a cleared history.
                    _showFilteredEvents = false;

                    // Yes re-reads the now-cleared history from the device; No empties the
                    // local list and the grid.
                    if (messageBoxResult == MessageBoxResult.Yes)
                    {
                        ReadHistoryLogs();
                    }
                    else if (ViewModel != null && ViewModel.HistoryLogs != null && ViewModel.HistoryLogs.Count > 0)
                    {
                        ViewModel.HistoryLogs.Clear();
                        RefreshDataGrid();
                    }
                }
                else
                {
                    VAMessageBox.Show(_Device.ResourceProvider, "res_HistoryClearFailure", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                }
            }
        }

        /// <summary>
        /// Method to read the history logs.
        /// </summary>
        private void OnReadClick(object sender, RoutedEventArgs e)
        {
            ReadHistoryLogs();
        }

        /// <summary>
        /// Method to read the history logs.
        /// </summary>
        private void ReadHistoryLogs()
        {
            // On a re-read with a filter active, the user chooses: Yes keeps the stored
            // conditions, No drops them and resets the filter icon, and None aborts the read. Any
            // other result goes ahead with the filter state unchanged.
            if (_showFilteredEvents)
            {
                // Ask user option either to apply the exsisting filters or clear the filters.
                MessageBoxResult messageBoxResult = VAMessageBox.Show_YesNo(_Device.ResourceProvider, "res_ShowFilteredEventsMessage", "res_ApplicationTitle", MessageIcon.QuestionIcon, true);

                if (messageBoxResult == MessageBoxResult.Yes)
                {
                    _showFilteredEvents = true;
                }
                else if (messageBoxResult == MessageBoxResult.No)
                {
                    _showFilteredEvents = false;
                    _filterCondition = new FilterConditions();
                    FilterImage.Source = new BitmapImage(new Uri(@"pack://application:,,,/VA.Controls;component/Images/FilterNotApplied.png", UriKind.RelativeOrAbsolute));
                }
                else if (messageBoxResult == MessageBoxResult.None)
                {
                    return;
                }
            }

            if (ViewModel != null)
            {
                // Loads the basic or detailed log set according to how the window was opened, then
                // renumbers the entries so the ID-range filter and the export use fresh IDs.
                ViewModel.LoadHistoryLogs(this._isDetailHistoryLogs);
                ViewModel.HistoryLogs = ApplyID();
            }

            if (_showFilteredEvents)
            {
                // Reapplies the stored conditions because freshly loaded entries carry no
                // selection from the previous list.
                this.ApplyFilters(this._filterCondition, this.ViewModel.HistoryLogs);
            }

            this.RefreshDataGrid();
            bool msgFlag = Convert.ToBoolean(GlobalSetting.GetSetting("IsServiceRunning"));
        }

        /// <summary>
        /// Saves the histrorylog.csv to the local path
        /// </summary>
        private bool SaveDiaLog(out string fileName)
        {
            bool returnBool = true;
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            if (this._isDetailHistoryLogs)
            {
                // Builds a default name from the device tag, device name, log kind and the current
                // time in the dd_MMM_yyyy__HH_mm_ss pattern, with an .xls extension.
                fileName = _Device.Identity["DEVICETAG"] + "_" + _Device.Identity["DEVICENAME"] + "_Detailed_HistoryLogs_" + DateTime.Now.ToString("dd_MMM_yyyy__HH_mm_ss") + ".xls";
            }
            else
            {
                fileName = _Device.Identity["DEVICETAG"] + "_" + _Device.Identity["DEVICENAME"] + "_Basic_HistoryLogs_" + DateTime.Now.ToString("dd_MMM_yyyy__HH_mm_ss") + ".xls";
            }

            // Splitting on the invalid file name characters and joining the pieces removes those
            // characters, and the regex then replaces any remaining control characters from 0x01
            // to 0x1F with underscores.
            saveFileDialog1.FileName = System.Text.RegularExpressions.Regex.Replace(String.Concat(fileName.Split(Path.GetInvalidFileNameChars())), @"[\x01-\x1f]", "_");

            saveFileDialog1.DefaultExt = ".xls";
            saveFileDialog1.Filter = "Excel document(*.xls) |*.xls";
            // ShowDialog returns false when the user cancels, and the method then returns false.
            if (!saveFileDialog1.ShowDialog().Value)
            {
                returnBool = false;
            }
            // The out value is the dialog's file name even on cancel, so callers must check the
            // return value first.
            fileName = saveFileDialog1.FileName;
            return returnBool;
        }
        /// <summary>
        /// Method to export EventLog
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            this._actuatorInfo = string.Empty;

            // Export stops silently when the dialog is cancelled or yields no name; the chosen
            // path is kept in _fileName for the worker.
            if (!SaveDiaLog(out _fileName) || string.IsNullOrEmpty(_fileName))
            {
                return;
            }

            // The path is chosen before this emptiness check, so with an empty grid the user picks
            // a file and is then told there is no data.
            if (this.DG_HistoryLogs != null && this.DG_HistoryLogs.Items != null && this.DG_HistoryLogs.Items.Count == 0)
            {
                VAMessageBox.Show(this._Device.ResourceProvider, string.Format("res_DataIsNotAvailable"),
                "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                return;
            }

            if (this.ViewModel != null && this.ViewModel.ActuatorInfoParameters != null)
            {
                // Each actuator parameter becomes one "key<TAB>value" line, and these lines head
                // the exported file.
                foreach (KeyValuePair<string, string> item in ViewModel.ActuatorInfoParameters)
                {
                    this._actuatorInfo = this._actuatorInfo + item.Key + "\t" + item.Value + "\r\n";
                }
            }

            //_bgThread dispose and recreation
            objBgThread = null;
            // A new worker is created for each export, and the completion handler detaches and
            // disposes it afterwards.
            objBgThread = new BackgroundWorker();
            objBgThread.WorkerReportsProgress = true;
            objBgThread.WorkerSupportsCancellation = true;
            objBgThread.DoWork += new DoWorkEventHandler(OnDoWork_ExportFile);
            objBgThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnWorkCompleted_ExportFile);
            _progressWindow = new VAProgressWindow(base.UnityContainer);
            _progressWindow.Information = this._Device.ResourceProvider.GetString("res_ExportingData");
            _progressWindow.AutoClose = true;
            _progressWindow.AttachWorker(objBgThread);
            // The file name is passed as the worker argument, but OnDoWork_ExportFile reads the
            // _fileName field instead.
            objBgThread.RunWorkerAsync(_fileName);
            // The progress window is modal, so this handler blocks here until the window closes;
            // AutoClose and CloseWindow in the completion handler end it.
            _progressWindow.ShowDialog();
        }

        /// <summary>
        /// OnDoWork export file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">DoWorkEventArgs </param>
        private void OnDoWork_ExportFile(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread; the bool stored in e.Result is what
            // OnWorkCompleted_ExportFile reads to choose its message.
            if (this.CreateExcelAndExport(this.DG_HistoryLogs, this._fileName))
            {
                e.Result = true;
            }
            else
            {
                e.Result = false;
            }

        }

        /// <summary>
        /// To Create the Excel and Export the File
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="filename"></param>
        /// <returns></returns>
        private bool CreateExcelAndExport(DataGrid dataGrid, string filename)
        {
            // Writes tab-separated text with an .xls name: actuator lines, the export time, a
            // blank line, then a header row and one line per grid item. It returns false for an
            // empty grid or on any exception, which it logs.
            string sHeaders;
            try
            {
                string CSVdata = string.Empty;
                sHeaders = string.Empty;

                //following code header for datatable for Excel file
                if (dataGrid != null && dataGrid.Items != null && dataGrid.Items.Count > 0)
                {
                    // The export time is formatted with the invariant culture in a 12-hour pattern
                    // with AM/PM, so its text does not depend on the user's locale.
                    sHeaders = this._actuatorInfo + _Device.ResourceProvider.GetString("res_ExportedDateTime") + "\t " + DateTime.Now.ToString("dd-MMM-yyyy hh:mm:ss tt", System.Globalization.CultureInfo.InvariantCulture) + "\r\n\r\n";
                    // Headers are read from column 2 onward, matching the columns labelled in
                    // ApplyLabels.
                    for (int j = 2; j < dataGrid.Columns.Count; j++)
                    {
                        // Column headers are UI objects, so they are read through the application
                        // dispatcher; Invoke is synchronous, so each pass sees the current j
                        // before the loop moves on.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            sHeaders = sHeaders.ToString() + Convert.ToString(dataGrid.Columns[j].Header) + "\t";
                        }));
                    }
                    // Adds the last header, for the attributes column that follows the five fixed
                    // columns on each data line.
                    sHeaders = sHeaders + _Device.ResourceProvider.GetString("res_OptionalData") + "\t";
                    CSVdata = CSVdata + sHeaders + "\r\n";

                    //following code to write datagrid data to excel file
                    for (int i = 0; i < dataGrid.Items.Count; i++)
                    {
                        HistoryLogInfo objHistoryLog = dataGrid.Items[i] as HistoryLogInfo;

                        string stringBuilder = string.Empty;
                        // The five fixed values follow the header order: ID, timestamp with a
                        // leading space, event number, name and description.
                        stringBuilder += objHistoryLog.ID + "\t";
                        stringBuilder += " " + objHistoryLog.StringEventTimeStamp + "\t";
                        stringBuilder += objHistoryLog.EventNumber + "\t";
                        stringBuilder += objHistoryLog.EventName + "\t";
                        stringBuilder += objHistoryLog.EventDescription + "\t";
                        if (objHistoryLog.Attributes != null)
                        {
                            // Attributes become one cell such as "A = 1;B = 2"; entries without
                            // attributes end after the description with no attributes cell.
                            stringBuilder += string.Join(";", objHistoryLog.Attributes.Select(x => "" + x.Key + " = " + x.Value + "").ToArray()) + "\t";
                        }
                        CSVdata = CSVdata + stringBuilder + "\r\n";
                    }

                    //code page 1254, so that Excel shows no wrong character in front of some parameters.
                    Byte[] encodedBytes = System.Text.Encoding.GetEncoding(1254).GetBytes(CSVdata);
                    // FileMode.Create overwrites an existing file at the chosen path.
                    FileStream fileStream = new FileStream(filename, System.IO.FileMode.Create);
                    BinaryWriter binaryWriter = new BinaryWriter(fileStream);
                    binaryWriter.Write(encodedBytes, 0, encodedBytes.Length);

                    binaryWriter.Flush();
                    binaryWriter.Close();
                    fileStream.Close();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// OnWorkCompleted export file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">RunWorkerCompletedEventArgs </param>
        private void OnWorkCompleted_ExportFile(object sender, RunWorkerCompletedEventArgs e)
        {
            // An exception thrown inside DoWork arrives here as e.Error and is logged as fatal.
            if (e.Error != null)
            {
                Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, e.Error.Message);
            }
            // The progress window is closed and released before any message, so the result message
            // is not hidden behind it.
            if (_progressWindow != null)
            {
                _progressWindow.CloseWindow();
                _progressWindow.Dispose();
                _progressWindow = null;
            }
            // A null result converts to false, so anything but a true result from
            // OnDoWork_ExportFile shows the failure message.
            if (Convert.ToBoolean(e.Result))
            {
                VAMessageBox.Show(this._Device.ResourceProvider, string.Format("res_DataExportedSuccessfully"),
                    "res_ApplicationTitle", MessageIcon.InformationIcon, true);
            }
            else
            {
                VAMessageBox.Show(this._Device.ResourceProvider, string.Format("res_DataExportFailure"),
               "res_ApplicationTitle", MessageIcon.InformationIcon, true);
            }
           
            //Dispose of background thread sent.
            if (objBgThread != null)
            {
                // The worker is detached from both handlers and disposed, so the next export
                // starts with a new worker.
                if (objBgThread.IsBusy)
                {
                    objBgThread.CancelAsync();
                }
                //Remove the Events Handlers
                objBgThread.DoWork -= new DoWorkEventHandler(OnDoWork_ExportFile);
                objBgThread.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnWorkCompleted_ExportFile);
                objBgThread.Dispose();
                objBgThread = null;
            }
        }
        #endregion
    }

    /// <summary>
    /// Class for storing Filter Conditions
    /// </summary>
    public class FilterConditions
    {
        /// <summary>
        /// From Date/Time
        /// </summary>
        internal DateTime? FromDateTime { get; set; }

        /// <summary>
        /// To Date/Time
        /// </summary>
        internal DateTime? ToDateTime { get; set; }

        /// <summary>
        /// From EventID to
        /// </summary>
        internal int FromEventID { get; set; }

        /// <summary>
        /// To EventId
        /// </summary>
        internal int ToEventID { get; set; }

        /// <summary>
        /// Event search string
        /// </summary>
        internal string SearchString { get; set; }

        /// <summary>
        /// List of events selected
        /// </summary>
        internal List<string> SelectedEventNames { get; set; }
    }
}
