/*
 * A modal dialog that lists the candidate database tag nodes for one device and passes the row the
 * user picks to its view model. The constructor does all the setup in order: it creates the view
 * model, wires the view model's Close event and the window's Closing handler, and localizes the
 * labels. It then shows itself modally, so construction does not return until the dialog closes.
 * The window can only be dismissed through the view model's Close event, because every other close
 * request is cancelled.
 */
using DPI;
using DPI.Localization;
using DPI.UI;
using DPI.Windows;
using Microsoft.Practices.Composite.Events;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using PRINENOR.Controls.ViewModels.TagViewModels;

namespace PRINENOR.Controls.Views.TagViews
{
    /// <summary>
    /// Interaction logic for DatabaseTagSelection.xaml
    /// </summary>
    public partial class DatabaseTagSelection : VAWindowWithOutClose
    {
        #region Private Variables

        /// <summary>
        /// Set only by OnClose. While false, OnDatabaseTagSelectionViewClosing cancels every close
        /// request, so the title bar close or Alt+F4 cannot dismiss the dialog.
        /// </summary>
        private bool _IsClosing = false;
        private DeviceNode _DeviceNode;
        private List<INode> _DbNodeList = new List<INode>();

        #endregion Private Variables

        #region Properties

        public DeviceNode DeviceNode
        {
            get { return _DeviceNode; }
            set { _DeviceNode = value; }
        }

        public List<INode> DbNodeList
        {
            get { return _DbNodeList; }
            set { _DbNodeList = value; }
        }

        public DatabaseTagSelectionViewModel ViewModel
        {
            get
            {
                return DataContext as DatabaseTagSelectionViewModel;
            }
            set
            {
                DataContext = value;
            }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Root is not read here. Handlers and labels must be in place before LaunchWindow, since
        /// ShowDialog does not return until the window closes.
        /// </summary>
        public DatabaseTagSelection(IDPIContainer unityContainer, IEventAggregator eventAggregator,
            IResourceProvider resourceProvider, List<INode> Root, List<INode> dbNodeList, DeviceNode deviceNode)
        {
            InitializeComponent();
            Container = unityContainer;
            ResourceProvider = resourceProvider;
            DbNodeList = dbNodeList;
            DeviceNode = deviceNode;
            ShowInTaskbar = false;
            ViewModel = new DatabaseTagSelectionViewModel(unityContainer, eventAggregator, resourceProvider, dbNodeList, deviceNode);
            if (ViewModel == null)
            {
                return;
            }

            ViewModel.Close += new PRINENOR.Controls.BaseViewModel.OnClosedDelegate(OnClose);
            this.Closing += new CancelEventHandler(OnDatabaseTagSelectionViewClosing);
            ApplyLables();
            LaunchWindow();
        }

        #endregion Constructor

        #region Functions

        private void ApplyLables()
        {
            txtMultipleTagsMatchingMessage.Text = ResourceProvider.GetString("res_MultipleTagsMatchingMessage");
            // Indexing column 0 requires the grid to define at least one column in XAML; otherwise
            // the exception escapes the constructor.
            dgMultipleTags.Columns[0].Header = ResourceProvider.GetString("res_Tag");
            btnOk.Content = ResourceProvider.GetString("res_Open");
            btnHelp.Content = ResourceProvider.GetString("res_Help");
            btnCancel.Content = ResourceProvider.GetString("res_Cancel");
        }

        private void LaunchWindow()
        {
            try
            {
                MaxHeight = System.Windows.SystemParameters.WorkArea.Height;
                // DeviceNode must be non-null here. A null reference is caught and logged below,
                // and the dialog is then never shown.
                this.Title = "Database Tag Selection" + DeviceNode.DisplayString;

                // The grid is filled only when there are two or more candidates. With zero or one
                // node it stays empty, but the dialog still opens.
                if (this.DbNodeList != null && this.DbNodeList.Count >= 2)
                {
                    this.dgMultipleTags.ItemsSource = this.DbNodeList;
                }

                // Any exception raised inside the modal loop is also caught and logged below
                // rather than reaching the caller.
                Dispatcher.Invoke(new System.Action(() => { this.ShowDialog(); }));
            }
            catch (System.Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." +
                    System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                     "Exception raised:" + ex.Message, ex);
            }
        }

        #endregion Functions

        #region Events

        private void OnClose()
        {
            // The flag must be set before Close so the Closing handler lets this close through.
            _IsClosing = true;
            this.Close();
        }

        private void OnDatabaseTagSelectionViewClosing(object sender, CancelEventArgs e)
        {
            if (!_IsClosing)
            {
                e.Cancel = true;
            }
        }

        private void OnHelpClick(object sender, RoutedEventArgs e)
        {
            VAMessageBox.Show(ResourceProvider, "dnt_NotImplemented", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
        }
        /// <summary>
        /// A null selection, such as after the items are cleared, is ignored, so the view model
        /// keeps its last chosen node. An item that is not an INode would set it to null.
        /// </summary>
        private void dgMultipleTags_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dgMultipleTags.SelectedItem!=null)
            {
                this.ViewModel.SelectedNode1 = dgMultipleTags.SelectedItem as INode;
            }
        }

        #endregion Events
    }
}
