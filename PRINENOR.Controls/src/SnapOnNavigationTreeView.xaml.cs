/*
 * Shows a navigation tree whose items come from the view-model's Root collection, and re-binds
 * them on the dispatcher each time the view-model raises Refresh. Selection changes, right clicks
 * and double clicks are turned into the INode bound to the clicked TreeViewItem. That node goes to
 * the view-model through its SelectedNode property and its handler methods. A qualifying right
 * click puts the menu from the view-model's ContextMenuViewModel on the item, and unloading that
 * menu disposes and clears it. Dispose detaches Refresh and the input handlers and disposes the
 * view-model, after which ViewModel is null and the handlers that check it return early.
 */
using DPI.UI;
using DPI.Windows;
using Microsoft.Practices.Composite.Events;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using DPI.Localization;

namespace PRINENOR.Controls
{
    public partial class SnapOnNavigationTreeView : TreeView, IDisposable
    {
        #region Public Properties
        /// <summary>
        /// Stored in DataContext so XAML bindings resolve against it; the getter casts with as, so
        /// it returns null after Dispose sets it to null, or whenever DataContext holds some other
        /// type.
        /// </summary>
        public SnapOnNavigationViewModel ViewModel
        {
            get
            {
                return DataContext as SnapOnNavigationViewModel;
            }
            set
            {
                DataContext = value;
            }
        }
        #endregion Public Properties

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public SnapOnNavigationTreeView(
            IDPIContainer unityContainer,
            IEventAggregator eventAggregator,
            IResourceProvider resourceProvider)
        {
            InitializeComponent();
            ViewModel = new SnapOnNavigationViewModel(unityContainer, eventAggregator, resourceProvider);

            if (ViewModel == null)
            {
                return;
            }
            // Fills the tree from the current Root first, then subscribes so that every later
            // Refresh re-binds it.
            OnRefresh();
            ViewModel.Refresh += OnRefresh;
        }
        #endregion Constructor

        #region Private Methods
        /// <summary>
        /// OnRefresh
        /// </summary>
        private void OnRefresh()
        {
            // BeginInvoke queues the update on the control's UI thread without waiting, so Refresh
            // can be raised from another thread; the null check runs when the queued work
            // executes, so an update still pending at Dispose does nothing.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (ViewModel == null)
                {
                    return;
                }
                // If Root is the same collection instance as before, assigning ItemsSource again
                // changes nothing, so the following Items.Refresh is what makes the tree re-read
                // its content.
                this.ItemsSource = ViewModel.Root;
                this.Items.Refresh();
            }));
        }

        /// <summary>
        /// VisualUpwardSearch method
        /// To get visual tree view item
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        private TreeViewItem VisualUpwardSearch(DependencyObject source)
        {
            // Climbs the visual parents of the element actually hit, such as text or a border
            // inside an item template, to the nearest TreeViewItem; returns null when it reaches
            // the top without one, for example on the tree's empty area.
            while (source != null && !(source is TreeViewItem))
            {
                source = VisualTreeHelper.GetParent(source);
            }
            return source as TreeViewItem;
        }
        #endregion Private Methods

        #region Event Handlers
        /// <summary>
        /// OnSelectedItemChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // SelectedNode is assigned before OnTreeItemSelected is called, and it becomes null
            // when the selection is cleared or the selected item is not an INode.
            if (ViewModel != null)
            {
                ViewModel.SelectedNode = GetCurrentNode(sender);
                ViewModel.OnTreeItemSelected();
            }
            GC.Collect();
        }

        /// <summary>
        /// GetCurrenctNode 
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        private INode GetCurrentNode(object sender)
        {
            // SelectedItem of a bound TreeView is the data object rather than the TreeViewItem,
            // which is why it is cast straight to INode.
            INode selectedNode = (sender as TreeView).SelectedItem as INode;

            // With no node, no info message is published at all.
            if (selectedNode == null)
            {
                return null;
            }

            // Device nodes get IsSupported copied from the control's own SelectedItem and publish
            // their DisplayString as the info message; every other node kind publishes an empty
            // string.
            if (selectedNode is DeviceNode)
            {
                selectedNode.IsSupported = ((DeviceNode)SelectedItem).IsSupported;
                ViewModel.PublishInfoMessageEvent(selectedNode.DisplayString);
            }
            else
            {
                ViewModel.PublishInfoMessageEvent(string.Empty);
            }

            return selectedNode;
        }

        /// <summary>
        /// OnMouseRightButtonDown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dispose shows this handler on PreviewMouseRightButtonDown, a tunnelling event that
            // reaches the tree before its items; the button check keeps out any button other than
            // the right one.
            if (e.ChangedButton == MouseButton.Right)
            {
                TreeViewItem item = VisualUpwardSearch(e.OriginalSource as DependencyObject);
                if (item == null || ViewModel == null)
                {
                    return;
                }
                // SelectedNode is taken from the DataContext of the item under the pointer,
                // without changing the tree's own selection.
                ViewModel.SelectedNode = item.DataContext as INode;
                if (ViewModel.SelectedNode == null)
                {
                    return;
                }
                // A menu is built only when the node is already marked IsSelected and is also
                // supported, a database or database directory node, an IO peripheral node, or
                // tagged MeterArray; for example, right-clicking a selected but unsupported device
                // node without that tag falls to the else branch.
                if ((ViewModel.SelectedNode.IsSelected) && (ViewModel.SelectedNode.IsSupported || ViewModel.SelectedNode is DataBaseNode || ViewModel.SelectedNode is DatabaseDirectoryNode || ViewModel.SelectedNode.DeviceTag.Equals(DPI.Common.DeviceTag.MeterArray) || ViewModel.SelectedNode is IOPeriPheralNode))
                {
                    // The view-model prepares ContextMenuViewModel for this node; its menu is put
                    // on the clicked item and Unloaded is hooked so the menu is torn down when it
                    // unloads.
                    ViewModel.OnMouseRightButtonDown(ViewModel.SelectedNode, string.Empty);

                    if (ViewModel.ContextMenuViewModel != null)
                    {
                        item.ContextMenu = ViewModel.ContextMenuViewModel.ContextMenu;
                        if (item.ContextMenu != null)
                        {
                            item.ContextMenu.Unloaded += OnContextMenuUnloaded;
                        }
                    }
                }
                else
                {
                    // Clearing both the item's menu and the view-model's menu keeps a menu from an
                    // earlier right click from opening on a node that does not qualify.
                    item.ContextMenu = null;
                    if (ViewModel != null && ViewModel.ContextMenuViewModel != null && ViewModel.ContextMenuViewModel.ContextMenu != null)
                    {
                        ViewModel.ContextMenuViewModel.ContextMenu = null;
                    }
                }
            }
        }

        /// <summary>
        /// OnContextMenuUnloaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnContextMenuUnloaded(object sender, RoutedEventArgs e)
        {
            // The handler is removed from the sender because each qualifying right click adds it
            // again to whatever menu the view-model returns.
            ContextMenu contextMenu = sender as ContextMenu;
            if (contextMenu != null)
            {
                contextMenu.Unloaded -= OnContextMenuUnloaded;
            }

            // ContextMenu here is the tree view's own property; the view-model's menu and
            // ContextMenuViewModel are then unhooked, disposed and set to null, so no menu remains
            // until the next qualifying right click.
            ContextMenu = null;
            if (ViewModel != null && ViewModel.ContextMenuViewModel != null && ViewModel.ContextMenuViewModel.ContextMenu != null)
            {
                ViewModel.ContextMenuViewModel.ContextMenu.Unloaded -= OnContextMenuUnloaded;
                ViewModel.ContextMenuViewModel.ContextMenu = null;
                ViewModel.ContextMenuViewModel.Dispose();
                ViewModel.ContextMenuViewModel = null;
            }
            GC.Collect();
        }

        /// <summary>
        /// OnTreeViewLoaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTreeViewLoaded(object sender, RoutedEventArgs e)
        {
            if (this.ViewModel != null)
            {
                // Tells the view-model that the view has finished loading.
                this.ViewModel.IsViewloaded = true;
            }
        }

        /// <summary>
        /// OnMouseDoubleClick
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double clicks rejected by CheckValidControl are marked handled so they go no
            // further.
            if (!CheckValidControl(e))
            {
                e.Handled = true;
                return;
            }

            TreeViewItem item = VisualUpwardSearch(e.OriginalSource as DependencyObject);
            if (item == null || this.ViewModel == null)
            {
                return;
            }

            // The clicked item is expanded whenever the click gets this far. The view-model's
            // double-click action runs only when its current SelectedNode is selected and
            // supported; that node is set by selection or right click, not by this click.
            item.IsExpanded = true;

            if (this.ViewModel.SelectedNode != null && this.ViewModel.SelectedNode.IsSelected && this.ViewModel.SelectedNode.IsSupported)
            {
                this.ViewModel.OnMouseDoubleClick();
            }
        }

        /// <summary>
        /// CheckVaildControl
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool CheckValidControl(MouseButtonEventArgs e)
        {
            // Accepts only the left button and rejects a hit on a Path shape or on a Border whose
            // direct child is a Path, so clicks on such drawn glyphs neither expand the item nor
            // trigger the view-model action.
            if (e.ChangedButton != MouseButton.Left || e.OriginalSource is Path)
            {
                return false;
            }

            if (e.OriginalSource is Border && (e.OriginalSource as Border).Child is Path)
            {
                return false;
            }

            return true;
        }
        #endregion Event Handlers

        #region IDisposable
        /// <summary>
        /// Dispose -- IDisposable interface
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="isDisposable"></param>
        private void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // Clear events
                if (ViewModel != null)
                {
                    // Refresh is unsubscribed before the view-model is disposed so the view-model
                    // no longer holds a reference to this control; setting ViewModel to null also
                    // clears DataContext.
                    ViewModel.Refresh -= OnRefresh;
                    ViewModel.Dispose();
                    ViewModel = null;
                }

                // TreeView Events
                SelectedItemChanged -= OnSelectedItemChanged;
                // The selection, right-click and double-click handlers are removed, and the
                // control's resources are cleared.
                PreviewMouseRightButtonDown -= OnMouseRightButtonDown;
                MouseDoubleClick -= OnMouseDoubleClick;
                Resources.Clear();
            }
        }
        #endregion IDisposable
    }
}
