using DPI;
using DPI.Common;
using DPI.Localization;
using DPI.UI;
using DPI.Windows;
using Microsoft.Practices.Composite.Events;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PRINENOR.Controls.ViewModels;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for ProtocolNavigationTreeView.xaml
    /// </summary>
    public partial class ProtocolNavigationTreeView : TreeView, IDisposable
    {
        /// <summary>
        /// Gets or sets ViewModel Property
        /// </summary>
        public ProtocolNavigationViewModel ViewModel
        {
            get
            {
                // Null when DataContext holds any other type; setting null clears DataContext.
                return DataContext as ProtocolNavigationViewModel;
            }
            set
            {
                DataContext = value;
            }
        }

        /// <summary>
        /// ProtocolNavigationTreeView initialising
        /// </summary>
        /// <param name="unityContainer">IDPIContainer</param>
        /// <param name="resourceProvider">IResourceProvider</param>
        /// <param name="eventAggregator">IEventAggregator</param>
        public ProtocolNavigationTreeView(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider)
        {
            this.InitializeComponent();
            this.ViewModel = new ProtocolNavigationViewModel(unityContainer, eventAggregator, resourceProvider);
            if (this.ViewModel == null)
            {
                return;
            }
            // The tree is populated once before subscribing, so it is filled even if Refresh is
            // never raised.
            this.OnRefresh();
            this.ViewModel.Refresh += new BaseViewModel.OnRefreshDelegate(this.OnRefresh);
        }

        /// <summary>
        /// Event handler for Tree view selection changed.
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event</param>
        private void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (this.ViewModel.IsActive)
            {
                this.ViewModel.SelectedNode = this.GetCurrentNode(sender);
                this.ViewModel.OnTreeItemSelected();
            }
            this.CollectGarbage();
        }

        /// <summary>
        /// Behavior for Mouse Double Click
        /// Expands the clicked node and forwards the double click to the view model
        /// for supported device nodes, IO peripheral nodes and protocol nodes.
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">MouseButtonEventArgs</param>
        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (!CheckValidControl(e))
                {
                    // Marked handled so enclosing elements do not also react to the expander
                    // double click.
                    e.Handled = true;
                    return;
                }
                // OriginalSource is the innermost visual hit; null here means the click fell
                // outside any item.
                TreeViewItem currentNode = this.VisualUpwardSearch(e.OriginalSource as DependencyObject);
                if (currentNode == null || this.ViewModel == null)
                {
                    return;
                }
                // Acts on ViewModel.SelectedNode, not on the clicked item; SelectedNode is set in
                // OnSelectedItemChanged only while the view model is active.
                currentNode.IsExpanded = true;            
                // Device nodes open only when supported; I/O peripheral and protocol nodes need
                // only be selected; other node types are ignored.
                if (this.ViewModel.SelectedNode != null && this.ViewModel.SelectedNode.IsSupported && this.ViewModel.SelectedNode.IsSelected && this.ViewModel.SelectedNode is DeviceNode)
                {                   
                        this.ViewModel.OnMouseDoubleClick();
                }
                else if (this.ViewModel.SelectedNode != null && this.ViewModel.SelectedNode.IsSelected && this.ViewModel.SelectedNode is IOPeriPheralNode)
                {
                    this.ViewModel.OnMouseDoubleClick();
                }
                else if (this.ViewModel.SelectedNode != null && this.ViewModel.SelectedNode.IsSelected && this.ViewModel.SelectedNode is ProtocolNode)
                {
                    this.ViewModel.OnMouseDoubleClick();
                }
            }
            catch (Exception ex)
            {
                // Logged under assembly, type and method name, then swallowed so the exception
                // does not leave the mouse event.
                Log.ErrorException(
                    Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Exception raised:" + ex.Message,
                    ex);                
            }
        }

        /// <summary>
        /// Checks whether the left mouse click has happened on the expander node or not
        /// </summary>
        /// <param name="e">MouseButtonEventArgs</param>
        /// <returns>True or false</returns>
        private bool CheckValidControl(MouseButtonEventArgs e)
        {
            // Clicks on a Path, the expander glyph, only toggle the node and must not open the
            // entry; non-left buttons are rejected too.
            if (e.ChangedButton != MouseButton.Left || e.OriginalSource is System.Windows.Shapes.Path)
            {
                return false;
            }
            // The Border wrapping that Path counts as an expander hit as well.
            if (e.OriginalSource is System.Windows.Controls.Border && ((e.OriginalSource as System.Windows.Controls.Border).Child is System.Windows.Shapes.Path))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The method to get the Tree Node under the mouse when trees are nested.
        /// </summary>
        /// <param name="sender">Object of TreeView</param>
        /// <returns>INode of current node cast from object</returns>
        private INode GetCurrentNode(object sender)
        {
            // Null when nothing or a non-INode item is selected; no message is published then.
            INode node = (sender as System.Windows.Controls.TreeView).SelectedItem as INode;

            if (node == null)
            {
                return null;
            }

            // Device nodes publish their display string; any other node publishes an empty string,
            // clearing the message.
            if (node is DeviceNode)
            {
                node.IsSupported = (SelectedItem as DeviceNode).IsSupported;
                this.ViewModel.PublishInfoMessageEvent(node.DisplayString);
            }
            else
            {
                this.ViewModel.PublishInfoMessageEvent(string.Empty);
            }

            return node;
        }

        /// <summary>
        /// Re draw the tree structure for network information object actions.
        /// </summary>
        private void OnRefresh()
        {
            // Invoke runs synchronously on the UI thread, so Refresh may be raised from any
            // thread. Items.Refresh re-renders even when Root is the same instance, where
            // reassigning ItemsSource changes nothing.
            Dispatcher.Invoke(new Action(() =>
            {
                this.ItemsSource = this.ViewModel.Root; this.Items.Refresh();
            }));

        }
        /// <summary>
        /// The method to get the all the visual parent in the visual tree.
        /// </summary>
        /// <param name="source">Source Dependency object</param>
        /// <returns>Tree view item of parent node in visual tree</returns>
        private TreeViewItem VisualUpwardSearch(DependencyObject source)
        {
            // Stops at the first TreeViewItem, the innermost one, so a click inside a nested tree
            // resolves to that child item.
            while ((source != null) && !(source is System.Windows.Controls.TreeViewItem))
            {
                source = VisualTreeHelper.GetParent(source);
            }
            return source as System.Windows.Controls.TreeViewItem;
        }

        /// <summary>
        /// Event handler for right button mouse down event and to show the dynamic context menu.
        /// </summary>
        /// <param name="sender">Tree view object</param>
        /// <param name="e">TreeViewItem object</param>
        private void OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Wired to PreviewMouseRightButtonDown, so this runs before the item's own
                // handling.
                if (e.ChangedButton == MouseButton.Right)
                {
                    TreeViewItem currentNode = this.VisualUpwardSearch(e.OriginalSource as DependencyObject);
                    if (currentNode == null || this.ViewModel == null)
                    {
                        return;
                    }
                    // Selecting raises SelectedItemChanged first, so the SelectedItem read below
                    // is the right-clicked item.
                    currentNode.IsSelected = true;
                    e.Handled = true;
                    this.ViewModel.SelectedNode = (sender as System.Windows.Controls.TreeView).SelectedItem as INode;

                    if (this.ViewModel.SelectedNode == null && this.ViewModel.ContextMenuViewModel == null)
                    {
                        return;
                    }
                    // && binds tighter than ||: the menu opens for a supported selected node, or
                    // for a selected I/O peripheral, database, database directory or BHM-tagged
                    // node.
                    if (this.ViewModel.SelectedNode.IsSupported && this.ViewModel.SelectedNode.IsSelected ||
                        ((this.ViewModel.SelectedNode is IOPeriPheralNode) || (this.ViewModel.SelectedNode is DataBaseNode) ||
                        this.ViewModel.SelectedNode is DatabaseDirectoryNode || this.ViewModel.SelectedNode.DeviceTag.Equals(DeviceTag.BHMDeviceTag)) &&
                            this.ViewModel.SelectedNode.IsSelected)
                    {
                        this.ViewModel.OnMouseRightButtonDown(this.ViewModel.SelectedNode, string.Empty);
                        // The view model built this menu in the call above; it is attached to the
                        // clicked item only.
                        currentNode.ContextMenu = this.ViewModel.ContextMenuViewModel.ContextMenu;
                        if (currentNode.ContextMenu != null)
                        {
                            // When the menu closes, OnContextMenuUnloaded drops and disposes its
                            // view model.
                            currentNode.ContextMenu.Unloaded += new RoutedEventHandler(this.OnContextMenuUnloaded);                            
                        }
                    }
                    else
                    {
                        // Otherwise every menu is cleared, so a menu built for an earlier item
                        // cannot reappear here.
                        currentNode.ContextMenu = null; this.ContextMenu = null;
                        if (this.ViewModel != null && this.ViewModel.ContextMenuViewModel != null && this.ViewModel.ContextMenuViewModel.ContextMenu != null)
                        {
                            this.ViewModel.ContextMenuViewModel.ContextMenu = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(
                    Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Exception raised:" + ex.Message,
                    ex);
            }
        }

        /// <summary>
        /// Method to clean up the objects which are uncessarily occupying memory
        /// after the context menu on the tree view is closed.
        /// </summary>
        /// <param name="sender">Context Menu</param>
        /// <param name="e">RoutedEventArgs</param>
        private void OnContextMenuUnloaded(object sender, RoutedEventArgs e)
        {
            this.ContextMenu = null;
            if (this.ViewModel != null && this.ViewModel.ContextMenuViewModel != null && this.ViewModel.ContextMenuViewModel.ContextMenu != null)
            {
                // The handler is detached before the menu reference is cleared, because it can no
                // longer be reached afterwards.
                this.ViewModel.ContextMenuViewModel.ContextMenu.Unloaded -= new RoutedEventHandler(this.OnContextMenuUnloaded);
                this.ViewModel.ContextMenuViewModel.ContextMenu = null;
                this.ViewModel.ContextMenuViewModel.Dispose();
                this.ViewModel.ContextMenuViewModel = null;
            }
            this.CollectGarbage();
        }

        /// <summary>
        /// Method to force the GC to clean up unreferenced objects
        /// </summary>
        private void CollectGarbage()
        {
            GC.Collect();
        }

        /// <summary>
        /// Event Handler if tree view gets loaded.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">RoutedEventArgs</param>        
        private void OnTreeViewLoaded(object sender, RoutedEventArgs e)
        {
            // Re-applies a selection made before the view loaded, so the visual selection matches
            // SelectedNode.
            this.ViewModel.IsViewloaded = true;
            if (this.ViewModel.SelectedNode != null && !this.ViewModel.SelectedNode.IsSelected)
            {
                this.ViewModel.SelectedNode.IsSelected = true;
            }            
        }       

        #region IDisposable Members

        /// <summary>
        /// Dispose the object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        private void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (this.ViewModel != null)
                {
                    // Unsubscribed first: once ViewModel is null, OnRefresh would fail on
                    // ViewModel.Root.
                    this.ViewModel.Refresh -= new BaseViewModel.OnRefreshDelegate(this.OnRefresh);
                    this.ViewModel.Dispose(); this.ViewModel = null;
                }

                // These handlers are wired in the XAML and are removed here.
                this.SelectedItemChanged -= new RoutedPropertyChangedEventHandler<object>(this.OnSelectedItemChanged);
                this.PreviewMouseRightButtonDown -= new MouseButtonEventHandler(this.OnMouseRightButtonDown);
                this.MouseDoubleClick -= new MouseButtonEventHandler(this.OnMouseDoubleClick);

                this.Resources.Clear();
            }
        }

        #endregion
    }
}
