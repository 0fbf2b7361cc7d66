/*
 * Shows the device-type navigation tree and forwards user actions on it to a
 * DeviceTypeNavigationViewModel, which the constructor builds and stores as the DataContext. The
 * tree's ItemsSource is the view model's Root, reloaded on the dispatcher at construction and each
 * time the view model raises Refresh. Selection changes, left double-clicks and right-clicks find
 * the affected node, store it in the view model's SelectedNode, then call the matching view model
 * method. A right-click attaches the view model's context menu to the clicked item, and unloading
 * that menu disposes the context menu view model. Dispose unsubscribes from the view model,
 * disposes it and detaches the mouse and selection handlers.
 */
using DPI;
using DPI.Common;
using DPI.Localization;
using DPI.UI;
using DPI.Windows;
using Microsoft.Practices.Composite.Events;
using System;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using PRINENOR.Controls.ViewModels;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for DeviceTypeNavigationTreeView.xaml
    /// </summary>
    public partial class DeviceTypeNavigationTreeView : TreeView, IDisposable, IComponentConnector
    {
       #region Properties

        /// <summary>
        /// ViewModel has no backing field of its own: it reads and writes DataContext, so the
        /// getter returns null when DataContext holds any other type, and setting it to null in
        /// Dispose also clears the binding context.
        /// </summary>
        public DeviceTypeNavigationViewModel ViewModel
        {
            get
            {
                return DataContext as DeviceTypeNavigationViewModel;
            }
            set
            {
                DataContext = value;
            }
        }
     
        #endregion

        #region Constructor

        public DeviceTypeNavigationTreeView(IDPIContainer unityContainer,
                                            IEventAggregator eventAggregator,
                                            IResourceProvider resourceProvider)
        {

            // InitializeComponent runs before the view model exists, so DataContext is still null
            // while the XAML loads.
            InitializeComponent();

            ViewModel = new DeviceTypeNavigationViewModel(unityContainer,
                                                          eventAggregator,
                                                          resourceProvider);

            if (ViewModel == null)
            {
                return;
            }

            // Loads the initial Root once, then subscribes so that every later Refresh reloads the
            // tree the same way.
            OnRefresh();

            ViewModel.Refresh += new BaseViewModel.OnRefreshDelegate(OnRefresh);
        }

        #endregion

        #region Event Handling Methods

        /// <summary>
        /// The selection reaches the view model only while it reports IsActive; the forced garbage
        /// collection runs on every selection change either way.
        /// </summary>
        private void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<Object> e)
        {
            if (ViewModel.IsActive)
            {
                ViewModel.SelectedNode = GetCurrentNode(sender);

                ViewModel.OnTreeItemSelected();
            }

            CollectGarbage();
        }

        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

            // Right or middle clicks, and clicks on a Path or on a Border that directly wraps a
            // Path, are marked handled and ignored, so the tree does not react to them.
            if (!CheckValidControl(e))
            {
                e.Handled = true;
                return;
            }

            var currentTreeViewItem = VisualUpwardSearch(e.OriginalSource as DependencyObject);

            if (currentTreeViewItem == null || ViewModel == null)
            {
                return;
            }

            // The clicked item is expanded even when the view model action is skipped; that action
            // needs the stored SelectedNode to be both selected and supported.
            currentTreeViewItem.IsExpanded = true;

            if (ViewModel.SelectedNode != null && ViewModel.SelectedNode.IsSelected && ViewModel.SelectedNode.IsSupported)
            {
                ViewModel.OnMouseDoubleClick();
            }
        }

        /// <summary>
        /// Returns false for any button other than left, for a click whose original source is a
        /// Path, and for a Border whose direct Child is a Path; any other click counts as valid.
        /// </summary>
        private bool CheckValidControl(MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left || e.OriginalSource is System.Windows.Shapes.Path)
            {
                return false;
            }

            if (e.OriginalSource is Border && (e.OriginalSource as Border).Child is System.Windows.Shapes.Path)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the sender's SelectedItem as an INode and returns null when nothing is selected or
        /// the item is not an INode. For a DeviceNode it copies IsSupported from this control's own
        /// SelectedItem and publishes the node's DisplayString as an info message; for any other
        /// node it publishes an empty message.
        /// </summary>
        private INode GetCurrentNode(object sender)
        {
            var currentNode = (sender as TreeView).SelectedItem as INode;

            if (currentNode == null)
            {
                return null;
            }

            if (currentNode is DeviceNode)
            {
                currentNode.IsSupported = (SelectedItem as DeviceNode).IsSupported;

                ViewModel.PublishInfoMessageEvent(currentNode.DisplayString);
            }
            else
            {
                ViewModel.PublishInfoMessageEvent(string.Empty);
            }

            return currentNode;
        }

        private void OnRefresh()
        {

            // BeginInvoke queues the rebind on the UI dispatcher, so Refresh can be raised from
            // any thread and the tree picks up the new Root only after the current dispatcher work
            // ends; Items.Refresh re-reads the items even when Root is the same instance.
            Dispatcher.BeginInvoke(new System.Action(() =>
            {
                this.ItemsSource = ViewModel.Root;
                this.Items.Refresh();
            }));
        }

        /// <summary>
        /// Walks up the visual tree from the clicked element until it reaches a TreeViewItem;
        /// returns null if source is null or the top of the tree is reached first.
        /// </summary>
        private TreeViewItem VisualUpwardSearch(DependencyObject source)
        {
            while (source != null && !(source is TreeViewItem))
            {
                source = System.Windows.Media.VisualTreeHelper.GetParent(source);
            }

            return source as TreeViewItem;
        }

        private void OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {

                if (e.ChangedButton == MouseButton.Right)
                {
                    var currentTreeViewItem = VisualUpwardSearch(e.OriginalSource as DependencyObject);

                    if (currentTreeViewItem == null || ViewModel == null)
                    {
                        return;
                    }

                    // The right-clicked item's DataContext becomes the selected node even when no
                    // menu is shown; IOPeriPheralNode items never get a context menu.
                    ViewModel.SelectedNode = currentTreeViewItem.DataContext as INode;

                    if (ViewModel.SelectedNode is IOPeriPheralNode)
                    {
                        return;
                    }

                    if (ViewModel.SelectedNode == null && ViewModel.ContextMenuViewModel == null)
                    {
                        return;
                    }

                    // A menu is shown for a selected node that is supported, is a database or
                    // database-directory node, or carries DeviceTag.Tag; otherwise any menu on the
                    // item and in the context menu view model is cleared.
                    if (ViewModel.SelectedNode.IsSelected &&
                        (ViewModel.SelectedNode.IsSupported || ViewModel.SelectedNode is DataBaseNode || ViewModel.SelectedNode is DatabaseDirectoryNode || ViewModel.SelectedNode.DeviceTag.Equals(DeviceTag.Tag)))
                    {
                        ViewModel.OnMouseRightButtonDown(ViewModel.SelectedNode, string.Empty);

                        // The menu object belongs to ContextMenuViewModel; the Unloaded
                        // subscription lets OnContextMenuUnloaded release it once it closes.
                        currentTreeViewItem.ContextMenu = ViewModel.ContextMenuViewModel.ContextMenu;

                        if (currentTreeViewItem.ContextMenu != null)
                        {
                            currentTreeViewItem.ContextMenu.Unloaded += OnContextMenuUnloaded;
                        }
                    }
                    else
                    {
                        currentTreeViewItem.ContextMenu = null;

                        if (ViewModel != null && ViewModel.ContextMenuViewModel != null && ViewModel.ContextMenuViewModel.ContextMenu != null)
                        {
                            ViewModel.ContextMenuViewModel.ContextMenu = null;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Any exception is logged with the thread id and an assembly.class.method name
                // instead of leaving the mouse handler.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                                            "Exception raised:" + exception.Message, exception);
            }
        }

        /// <summary>
        /// Runs once per menu because it unsubscribes itself first; it then clears this control's
        /// ContextMenu and nulls, disposes and drops the context menu view model, so the next
        /// right-click has to build a fresh one.
        /// </summary>
        private void OnContextMenuUnloaded(object sender, RoutedEventArgs e)
        {
            var contextMenu = sender as ContextMenu;

            if (contextMenu != null)
            {
                contextMenu.Unloaded -= OnContextMenuUnloaded;
            }

            this.ContextMenu = null;

            if (ViewModel != null && ViewModel.ContextMenuViewModel != null && ViewModel.ContextMenuViewModel.ContextMenu != null)
            {
                ViewModel.ContextMenuViewModel.ContextMenu.Unloaded -= OnContextMenuUnloaded;
                ViewModel.ContextMenuViewModel.ContextMenu = null;
                ViewModel.ContextMenuViewModel.Dispose();
                ViewModel.ContextMenuViewModel = null;
            }

            CollectGarbage();
        }

        private void CollectGarbage()
        {
            System.GC.Collect();
        }

        /// <summary>
        /// Marks the view as loaded and, when the view model is active, selects its stored node
        /// again so the tree shows it.
        /// </summary>
        private void OnTreeViewLoaded(object sender, RoutedEventArgs e)
        {
            ViewModel.IsViewloaded = true;

            if(ViewModel.IsActive)
            {
                ViewModel.SelectedNode.IsSelected = true;
            }
        }

        #endregion

        #region Dispose

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the true path does any work; the view model is unsubscribed before it is disposed,
        /// and nulling it through the property also clears DataContext.
        /// </summary>
        private void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (ViewModel != null)
                {
                    ViewModel.Refresh -= new BaseViewModel.OnRefreshDelegate(OnRefresh);
                    ViewModel.Dispose();
                    ViewModel = null;
                }

                SelectedItemChanged -= new RoutedPropertyChangedEventHandler<object>(OnSelectedItemChanged);
                this.PreviewMouseRightButtonDown -= new MouseButtonEventHandler(OnMouseRightButtonDown);
                this.MouseDoubleClick -= new MouseButtonEventHandler(OnMouseDoubleClick);

                this.Resources.Clear();
            }
        }

        #endregion
    }
}
