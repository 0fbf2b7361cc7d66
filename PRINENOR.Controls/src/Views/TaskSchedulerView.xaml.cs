/*
 * Shows the task scheduler as a modal window with a tab for current tasks and one for history,
 * both DataGrids backed by a TaskSchedulerViewModel created in the constructor. The model drives
 * the window through two events: Close shuts it, and Refresh refreshes the current-task grid's
 * default view on the UI dispatcher. The tab control is sized from the primary screen at
 * construction and again whenever display settings change. Double-clicking a Parameters cell of a
 * Reports or ExtractDeviceInfo task asks the model to handle that task's parameters. Dispose
 * removes the tabs, unhooks both events and the double-click handler, and disposes the model.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using PRINENOR.Controls.ViewModels;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for TaskSchedulerView.xaml
    /// </summary>
    public partial class TaskSchedulerView : VAWindowControl
    {
        #region Properties
        public TaskSchedulerViewModel ViewModel
        {
            get { return this.DataContext as TaskSchedulerViewModel; }
            set { this.DataContext = value; }
        }

        #endregion

        #region Constructors

        public TaskSchedulerView(DPI.UI.IDPIContainer unityContainer, Microsoft.Practices.Composite.Events.IEventAggregator eventAggregator, DPI.Localization.IResourceProvider resourceProvider)
        {
            this.InitializeComponent();

            this.ViewModel = new TaskSchedulerViewModel(unityContainer, eventAggregator, resourceProvider,true);
            if (this.ViewModel == null) return;

            this.ViewModel.Close += new BaseViewModel.OnClosedDelegate(OnClose);

            this.ViewModel.Refresh += new BaseViewModel.OnRefreshDelegate(OnRefresh);

            this.ApplyLables();
            double currentScreenWidth = System.Windows.SystemParameters.PrimaryScreenWidth;
            // The tab control takes 73% of the screen width and 40% of its height; for example,
            // 1920 by 1080 gives 1401.6 by 432 device-independent units.
            tbScheduler.Width = currentScreenWidth * 0.73;
            tbScheduler.Height = System.Windows.SystemParameters.PrimaryScreenHeight * 0.4;
            this.ShowDialog();
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Dispose detaches this handler from dgCurrent. The method stops early only when the click
        /// is off a TextBlock and no column is current. Otherwise it needs the current row to be a
        /// SchedulerTask of type Reports or ExtractDeviceInfo, and the current column to sit at
        /// display index 3, where ApplyLables puts the Parameters header in dgCurrent. The model's
        /// HandleParameter then receives the task type number.
        /// </summary>
        private void OnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DataGrid datagrid = sender as DataGrid;
            if (!(e.MouseDevice.Target is TextBlock) && datagrid.CurrentColumn == null)
            {
                return;
            }

            SchedulerTask sc = datagrid.CurrentItem as SchedulerTask;
            if (sc != null)
            {
                if (sc.TaskTypeNO == (int)TaskTypes.Reports || sc.TaskTypeNO == (int)TaskTypes.ExtractDeviceInfo)
                {
                    // The column is checked again because a click on a TextBlock passes the first
                    // test even when no column is current.
                    if (datagrid.CurrentColumn != null && datagrid.CurrentColumn.DisplayIndex == 3)
                    {
                        this.ViewModel.HandleParameter(sc.TaskTypeNO);
                    }
                }
            }
        }
        private void ApplyLables()
        {
            // Headers are set by column position, so these indexes must match each grid's column
            // order in the XAML.
            if (this.ViewModel == null || this.ViewModel.ResourceProvider == null) return;
            //-- History
            this.dgHistory.Columns[0].Header = this.ViewModel.ResourceProvider.GetString("res_Tag");
            this.dgHistory.Columns[1].Header = this.ViewModel.ResourceProvider.GetString("res_TaskType");
            this.dgHistory.Columns[2].Header = this.ViewModel.ResourceProvider.GetString("res_Description");
            this.dgHistory.Columns[3].Header = this.ViewModel.ResourceProvider.GetString("res_Status");
            this.dgHistory.Columns[4].Header = this.ViewModel.ResourceProvider.GetString("res_TimeStamp");
            //-- Current
            this.dgCurrent.Columns[0].Header = this.ViewModel.ResourceProvider.GetString("res_Tag");
            this.dgCurrent.Columns[1].Header = this.ViewModel.ResourceProvider.GetString("res_TaskType");
            this.dgCurrent.Columns[2].Header = this.ViewModel.ResourceProvider.GetString("res_Description");
            this.dgCurrent.Columns[3].Header = this.ViewModel.ResourceProvider.GetString("res_Parameters");
            this.dgCurrent.Columns[4].Header = this.ViewModel.ResourceProvider.GetString("res_Status");
            this.dgCurrent.Columns[5].Header = this.ViewModel.ResourceProvider.GetString("res_Frequency");
            this.dgCurrent.Columns[6].Header = this.ViewModel.ResourceProvider.GetString("res_NextTime");

            this.Title = this.ViewModel.ResourceProvider.GetString("res_ApplicationTitle") + " " + this.ViewModel.ResourceProvider.GetString("res_Scheduler");
            this.btnAddTask.Content = this.ViewModel.ResourceProvider.GetString("res_AddTask") + "...";
            this.btnDeleteTask.Content = this.ViewModel.ResourceProvider.GetString("res_DeleteTask");
            this.btnProperties.Content = this.ViewModel.ResourceProvider.GetString("res_Properties") + "...";
            this.btnClose.Content = this.ViewModel.ResourceProvider.GetString("res_Close");
            this.btnHelp.Content = this.ViewModel.ResourceProvider.GetString("res_Help");
            this.chkEnableScheduler.Content = this.ViewModel.ResourceProvider.GetString("res_EnableScheduler");

            this.tabCurrent.Header = this.ViewModel.ResourceProvider.GetString("res_Current");
            this.tabHistory.Header = this.ViewModel.ResourceProvider.GetString("res_History");
        }

        private void OnClose()
        {
            this.Close();
        }

        public void OnRefresh()
        {
            // BeginInvoke queues the refresh on the UI thread, so the model can raise Refresh from
            // another thread; the call returns before the grid is refreshed.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Refreshing the default view makes the grid re-read its items, filter and sort
                // without the collection being replaced.
                System.Windows.Data.CollectionViewSource.GetDefaultView(this.dgCurrent.ItemsSource).Refresh();
            }));

        }

        /// <summary>
        /// Reapplies the same 73% and 40% screen ratios as the constructor, so the tab control
        /// follows changes in resolution.
        /// </summary>
        public override void DisplaySettingsChanged(object sender, EventArgs e)
        {
            tbScheduler.Width = System.Windows.SystemParameters.PrimaryScreenWidth * 0.73;
            tbScheduler.Height = System.Windows.SystemParameters.PrimaryScreenHeight * 0.4;
        }
        #endregion

        #region Protected Methods
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {

                this.DisposeViewContent();

                if (this.ViewModel != null)
                {
                    this.ViewModel.Close -= OnClose;
                    this.ViewModel.Refresh -= OnRefresh;
                    this.ViewModel.Dispose();
                    this.ViewModel = null;
                }
                this.Resources.Clear();
            }

            // This handler is removed whatever the value of isDisposable, unlike the model cleanup
            // above.
            this.dgCurrent.PreviewMouseDoubleClick -= OnPreviewMouseDoubleClick;

            base.Dispose(isDisposable);
        }

        private void DisposeViewContent()
        {
            ItemCollection items = this.tbScheduler.Items;
            // Removing from the last index down keeps the remaining indexes valid; with two tabs
            // it removes index 1 and then index 0.
            for (int index = this.tbScheduler.Items.Count - 1; index >= 0; index--)
            {
                if (items != null)
                {
                    items.RemoveAt(index);
                }
            }

            if (items != null)
            {
                items.Clear();
                items = null;
            }
        }
        #endregion

    }
}
