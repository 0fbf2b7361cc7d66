/*
 * Shows the audit log viewer window: a data grid of log entries plus buttons labelled Open,
 * Refresh, Filter, Show All, Sort, Print, Close and Help, backed by a view-model built from the
 * container, event aggregator and resource provider. The constructor subscribes to the
 * view-model's Close event, localizes captions and sizes the grid and buttons from the primary
 * screen size. It then calls ShowDialog. The same sizing runs again on DisplaySettingsChanged, so
 * the layout follows resolution changes. Dispose detaches Close, disposes the view-model and
 * clears resources.
 */
using System;
using PRINENOR.Controls.ViewModels;
using System.Windows;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using DPI.Localization;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for AuditLogViewer.xaml
    /// </summary>
    public partial class AuditLogViewer : VAWindowControl
    {
        #region Public Properties
        /// <summary>
        /// DataContext
        /// </summary>
        public AuditLogViewerViewModel ViewModel
        {
            // Returns null whenever DataContext is not an AuditLogViewerViewModel, including after
            // Dispose.
            get
            {
                return DataContext as AuditLogViewerViewModel;
            }
            set
            {
                DataContext = value;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public AuditLogViewer(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider)
        {
            InitializeComponent();

            ViewModel = new AuditLogViewerViewModel(unityContainer, eventAggregator, resourceProvider);

            if (ViewModel == null)
            {
                return;
            }

            ViewModel.Close += OnClose;

            // Captions and sizes are set before ShowDialog, the last call, so the window opens
            // localized and already sized.
            ApplyLabels();
            SetHeightWidth();
            this.ShowDialog();
        }
        #endregion Constructor

        #region Private Method
        /// <summary>
        /// ApplyLabels
        /// </summary>
        private void ApplyLabels()
        {
            if (this.ViewModel == null || ViewModel.ResourceProvider == null)
            {
                return;
            }

            // Column headers are set by position, so the grid must define at least five columns in
            // the order date, user, tag, event and event category, or the indexing throws.
            dgAuditLog.Columns[0].Header = this.ViewModel.ResourceProvider.GetString("res_Date");
            dgAuditLog.Columns[1].Header = this.ViewModel.ResourceProvider.GetString("res_User");
            dgAuditLog.Columns[2].Header = this.ViewModel.ResourceProvider.GetString("res_Tag");
            dgAuditLog.Columns[3].Header = this.ViewModel.ResourceProvider.GetString("res_Event");
            dgAuditLog.Columns[4].Header = this.ViewModel.ResourceProvider.GetString("res_EventCategory");
            Title = ViewModel.ResourceProvider.GetString("res_AuditLogViewer");
            // Open, Filter, Sort and Print get an ellipsis appended to their captions; Refresh,
            // Show All, Close and Help do not.
            btnOpen.Content = ViewModel.ResourceProvider.GetString("res_Open") + "...";
            btnRefresh.Content = ViewModel.ResourceProvider.GetString("res_Refresh");
            btnFilter.Content = ViewModel.ResourceProvider.GetString("res_Filter") + "...";
            btnShowAll.Content = ViewModel.ResourceProvider.GetString("res_ShowAll");
            btnSort.Content = ViewModel.ResourceProvider.GetString("res_Sort") + "...";
            btnPrint.Content = ViewModel.ResourceProvider.GetString("res_Print") + "...";
            btnClose.Content = ViewModel.ResourceProvider.GetString("res_Close");
            btnHelp.Content = ViewModel.ResourceProvider.GetString("res_Help");
        }

        /// <summary>
        /// OnClose
        /// </summary>
        private void OnClose()
        {
            Close();
        }
        #endregion Private Method

        #region Protected Method

        /// <summary>
        /// Here Close is detached and the view-model disposed before resources are cleared, the
        /// reverse of the two audit log dialogs; base disposal always runs last.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (ViewModel != null)
                {
                    ViewModel.Close -= OnClose;
                    ViewModel.Dispose();
                    ViewModel = null;
                }

                Resources.Clear();
            }

            base.Dispose(isDisposable);
        }

        /// <summary>
        /// DisplaySettingsChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void DisplaySettingsChanged(object sender, EventArgs e)
        {
            // Re-applies the screen-based sizing when display settings change.
            SetHeightWidth();
        }

        /// <summary>
        /// Height and Width will be according to Current resolution of system
        /// </summary>
        private void SetHeightWidth()
        {
            // The grid takes 70 percent of the primary screen in each direction: a 1920 by 1080
            // screen gives a 1344 by 756 grid.
            dgAuditLog.Width = SystemParameters.PrimaryScreenWidth * 0.7;
            dgAuditLog.Height = SystemParameters.PrimaryScreenHeight * 0.7;
            // Only Button children of btnGroup are resized, each to 8.5 percent of the screen
            // width, which is 163.2 on a 1920-wide screen; other children keep their width.
            foreach (var item in btnGroup.Children)
            {
                if (item is System.Windows.Controls.Button)
                {
                    (item as System.Windows.Controls.Button).Width = SystemParameters.PrimaryScreenWidth * 0.085;
                }
            }
        }

        #endregion
    }
}
