/*
 * A WPF tree view that shows the navigation view model's Root collection and passes user actions
 * to that view model. The constructor creates the view model as DataContext, binds the items once,
 * and binds them again on each Refresh event, queued on the dispatcher. A selection change stores
 * the node as SelectedNode and notifies the view model. A right-click makes the clicked item's
 * node current and, for qualifying nodes, attaches a context menu built by the view model; that
 * menu is torn down when it unloads. Dispose detaches the handlers and disposes the view model.
 */
using System;
using System.Windows.Input;
using System.Windows.Controls;
using DPI;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using DPI.UI;
using DPI.Windows;
using DPI.Windows.FavDevices;
using DPI.Localization;
using System.Linq;
using DPI.Common;
using VA.Database.BusinessLogicLayer;
using Microsoft.Practices.Composite.Events;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Interaction logic for DtmNavigationTreeView.xaml
    /// </summary>
    public partial class DTMNavigationTreeView : TreeView, IDisposable
    {
        #region Properties

        /// <summary>
        /// Stored in DataContext. The getter returns null if DataContext holds any other type, and
        /// setting null clears the bindings' source.
        /// </summary>
        public DTMNavigationViewModel ViewModel
        {
            get
            {
                return this.DataContext as DTMNavigationViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        #endregion

        #region Constructor

        public DTMNavigationTreeView(IDPIContainer unityContainer, IEventAggregator eventAggregator, DPI.Localization.IResourceProvider resourceProvider)
        {
            InitializeComponent();
            ViewModel = new DTMNavigationViewModel(unityContainer, eventAggregator, resourceProvider);
            if (ViewModel == null)
            {
                return;
            }
            // Called once before subscribing so the tree is filled at construction; later Refresh
            // events rebind through the same method.
            OnRefresh();
            ViewModel.Refresh += OnRefresh;
        }

        #endregion

        #region Methods
        private void OnRefresh()
        {
            // BeginInvoke queues the rebind on the UI thread, so Refresh may be raised from
            // another thread; the update runs after this method returns.
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                this.ItemsSource = ViewModel.Root;
                // Re-reads the item view so changes inside Root show even when Root is the same
                // instance that was already assigned.
                this.Items.Refresh();
            }));
        }

        /// <summary>
        /// Walks visual parents from the element that was hit, such as a text element inside an
        /// item template, up to the TreeViewItem that contains it. Returns null when no
        /// TreeViewItem lies above, for example on empty space.
        /// </summary>
        private TreeViewItem VisualUpwardSearch(DependencyObject source)
        {
            while (source != null && !(source is TreeViewItem))
            {
                source = VisualTreeHelper.GetParent(source);
            }
            return source as TreeViewItem;
        }

        private void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (ViewModel != null)
            {
                // GetCurrentNode also publishes the info message, so the message changes with
                // every selection.
                ViewModel.SelectedNode = GetCurrentNode(sender);             
                ViewModel.OnTreeItemSelected();
            }            
            GC.Collect();
        }

        /// <summary>
        /// Returns null when nothing is selected or the selected item is not an INode, and then
        /// publishes no message. A device node's DisplayString is published; any other node
        /// publishes an empty string, which replaces a previous device message.
        /// </summary>
        private INode GetCurrentNode(object sender)
        {
            INode node = (sender as TreeView).SelectedItem as INode;
            if (node == null)
            {
                return null;
            }
            if (node is DPI.Windows.DeviceNode)
            {
                ((DeviceNode)node).IsSupported = ((DeviceNode)(this.SelectedItem)).IsSupported;
                ViewModel.PublishInfoMessageEvent(node.DisplayString);
            }
            else
            {
                ViewModel.PublishInfoMessageEvent(string.Empty);
            }
            return node;
        }

        /// <summary>
        /// Handles the right button: the node under the pointer becomes SelectedNode, and a context
        /// menu is attached or removed depending on the node.
        /// </summary>
        private void OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Right)
            {
                TreeViewItem treeSelectedItem = VisualUpwardSearch(e.OriginalSource as DependencyObject);
                if (treeSelectedItem == null || ViewModel == null)
                {
                    return;
                }
                ViewModel.SelectedNode = treeSelectedItem.DataContext as INode;
                if (ViewModel.SelectedNode == null)
                {
                    return;
                }
                // A menu is shown only if the node is already IsSelected and is also one of these:
                // supported, a database node, a database directory node, a node tagged
                // SNAPONHANTTORCH, or an IO peripheral node when the application type is DTM.
                // Right-clicking an item that is not selected therefore clears the menu.
                if (ViewModel.SelectedNode.IsSelected && 
                    (( ViewModel.SelectedNode.IsSupported 
                            || ViewModel.SelectedNode is DataBaseNode 
                            || ViewModel.SelectedNode is DatabaseDirectoryNode
                            || ViewModel.SelectedNode.DeviceTag.Equals(DeviceTag.SNAPONHANTTORCH)
                            || (ViewModel.SelectedNode is IOPeriPheralNode && CurrentApplicationType.ISDTM)))
                    )
                {
                    // The view model builds ContextMenuViewModel for this node; its menu is then
                    // placed on the clicked item.
                    ViewModel.OnMouseRightButtonDown(ViewModel.SelectedNode, string.Empty);

                    if (ViewModel.ContextMenuViewModel != null)
                    {
                        treeSelectedItem.ContextMenu = ViewModel.ContextMenuViewModel.ContextMenu;

                        if (treeSelectedItem.ContextMenu != null)
                        {
                            //Handle only the nearest unloaded event, so as to prevent it from being invoked by child elements
                            treeSelectedItem.ContextMenu.Unloaded += OnContextMenuUnloaded;
                        }
                    }
                }
                else
                {
                    // Clears the menus on both the item and the view model, so a menu built for an
                    // earlier node is not shown here.
                    treeSelectedItem.ContextMenu = null;
                    if (ViewModel != null && ViewModel.ContextMenuViewModel != null && ViewModel.ContextMenuViewModel.ContextMenu != null)
                    {
                        ViewModel.ContextMenuViewModel.ContextMenu = null;
                    }
                }
            }
        }

        /// <summary>
        /// Runs when an attached menu closes. It detaches itself, clears the tree's own menu, and
        /// disposes and drops ContextMenuViewModel, so the next right-click builds a fresh one.
        /// </summary>
        private void OnContextMenuUnloaded(object sender, RoutedEventArgs e)
        {
            ContextMenu contextMenu = sender as ContextMenu;
            if (contextMenu != null)
            {
                contextMenu.Unloaded -= OnContextMenuUnloaded;
            }

            //Reset context menu of this treeview
            this.ContextMenu = null;

            if (ViewModel != null && ViewModel.ContextMenuViewModel != null && ViewModel.ContextMenuViewModel.ContextMenu != null)
            {
                // The handler is removed before the reference is dropped, so the discarded menu
                // keeps no link back to this control.
                ViewModel.ContextMenuViewModel.ContextMenu.Unloaded -= OnContextMenuUnloaded;
                ViewModel.ContextMenuViewModel.ContextMenu = null;
                ViewModel.ContextMenuViewModel.Dispose();
                ViewModel.ContextMenuViewModel = null;
            }

            GC.Collect();
        }

        private void OnTreeViewLoaded(object sender, RoutedEventArgs e)
        {
            // When IsActive is true, SelectedNode must already be set, because it is dereferenced
            // without a check.
            ViewModel.IsViewloaded = true;
            if (ViewModel.IsActive)
            {
                ViewModel.SelectedNode.IsSelected = true;
                // Looks up the scroll viewer by its template part name; if the template has no
                // such part, the scrollbar settings are skipped.
                ScrollViewer scrollViewer = this.Template.FindName("_tv_scrollviewer_", this) as ScrollViewer;
                if (scrollViewer != null)
                {
                    // Both bars are forced to Visible only when the desired width exceeds the
                    // extent width by more than 10. For example, 300 against 280 gives 20 and
                    // shows them; 300 against 295 gives 5 and leaves them on Auto.
                    if ((scrollViewer.DesiredSize.Width - scrollViewer.ExtentWidth) > 10)
                    {
                        scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
                        scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                    }
                    else
                    {
                        scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                        scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                    }
                }
            }
        }

        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Filtered double-clicks are marked handled so nothing further reacts to them.
            if (!CheckValidControl(e))
            {
                e.Handled = true;
                return;
            }
            TreeViewItem treeSelectedItem = VisualUpwardSearch(e.OriginalSource as DependencyObject);
            if (treeSelectedItem == null || ViewModel == null)
            {
                return;
            }
            // The item is expanded on every accepted double-click; the view model is called only
            // for a selected, supported node.
            treeSelectedItem.IsExpanded = true;
            if (ViewModel.SelectedNode is not null && ViewModel.SelectedNode.IsSelected && ViewModel.SelectedNode.IsSupported)
            {
                ViewModel.OnMouseDoubleClick();
            }
        }

        /// <summary>
        /// Accepts only left-button clicks whose source is neither a Path nor a Border that
        /// directly contains a Path.
        /// </summary>
        private bool CheckValidControl(MouseButtonEventArgs e)
        {
            if ((e.ChangedButton != MouseButton.Left) || (e.OriginalSource is Path))
            {
                return false;
            }
            else if ((e.OriginalSource is Border) && (((Border)e.OriginalSource).Child is Path))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The Refresh handler is removed before the view model is disposed. Setting ViewModel to
        /// null also clears DataContext.
        /// </summary>
        private void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (ViewModel != null)
                {
                    ViewModel.Refresh -= OnRefresh;
                    ViewModel.Dispose();
                    ViewModel = null;
                }
                // Removing a newly created delegate works because delegates compare equal when
                // their target and method match.
                SelectedItemChanged -= new RoutedPropertyChangedEventHandler<object>(OnSelectedItemChanged);
                this.PreviewMouseRightButtonDown -= OnMouseRightButtonDown;
                this.MouseDoubleClick -= OnMouseDoubleClick;
                this.Resources.Clear();
            }
        }
        #endregion
    }
}
