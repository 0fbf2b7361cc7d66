/*
 * Hosts a WPF tree of INode items whose data context is a TagNavigationViewModel built in the
 * constructor, and passes selection, double-click and right-click gestures on to that view model.
 * Whenever the view model raises Refresh, the tree's items are rebound to its Root on the
 * dispatcher. Right-clicking an eligible node attaches the view model's context menu to the
 * clicked item. When that menu unloads, the menu is detached and its context menu view model is
 * disposed and cleared. Dispose detaches Refresh, disposes the view model and removes the event
 * handlers.
 */
using SOLRELIO;
using SOLRELIO.Common;
using SOLRELIO.Localization;
using SOLRELIO.UI;
using SOLRELIO.Windows;
using Microsoft.Practices.Composite.Events;
using System;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using PRINENOR.Controls.ViewModels;



namespace PRINENOR.Controls.Views
{
	/// <summary>
	/// Interaction logic for TagNavigationTreeView.xaml
	/// </summary>
	public partial class TagNavigationTreeView : TreeView, IDisposable
	{
        #region Properties

            /// <summary>
            /// View Model
            /// </summary>
            public TagNavigationViewModel ViewModel
            {
                // Reads back through DataContext, so this is null whenever DataContext holds
                // anything other than a TagNavigationViewModel; the setter replaces DataContext
                // for every binding in the tree.
                get { return DataContext as TagNavigationViewModel; }
                set { DataContext = value; }
            }

        #endregion

        #region Constructors

            /// <summary>
            /// Constructor.
            /// </summary>
            public TagNavigationTreeView(IDPIContainer unityContainer, IEventAggregator eventAggregator,IResourceProvider resourceProvider)
		    {
                InitializeComponent();

                ViewModel = new TagNavigationViewModel(unityContainer, eventAggregator,resourceProvider);
                if (ViewModel == null)
                {
                    return;
                }

                // Binds the current Root once before subscribing, so the tree is populated even if
                // Refresh is never raised; each later Refresh rebinds through the same path.
                OnRefresh();
                ViewModel.Refresh += OnRefresh;
            }

        #endregion

        #region Event Handlers

            /// <summary>
            /// Handle the selection of a node in the tree
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		    {
                // Selection changes are passed to the view model only while it reports IsActive;
                // otherwise they are ignored apart from the collection below.
                if (ViewModel.IsActive)
                {
                    ViewModel.SelectedNode = GetCurrentNode(sender);
                    ViewModel.OnTreeItemSelected();
                }
                // Forces a full garbage collection on every selection change, whether or not the
                // view model was active.
                CollectGarbage();
            }

            /// <summary>
            /// Handles Mouse Double click event
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
            {
                // Rejected double-clicks are marked handled, so they stop here instead of routing
                // further.
                if (!CheckValidControl(e))
                {
                    e.Handled = true;
                    return;
                }
                
                TreeViewItem treeViewItem = VisualUpwardSearch(e.OriginalSource as DependencyObject);

                if (treeViewItem == null || ViewModel == null)
                    return;

                // The clicked item is expanded in every case; the view model only receives the
                // double-click when its SelectedNode is both selected and supported.
                treeViewItem.IsExpanded = true;
                if (ViewModel.SelectedNode != null && ViewModel.SelectedNode.IsSelected && ViewModel.SelectedNode.IsSupported)
                {
                    ViewModel.OnMouseDoubleClick();
                }

            }

            /// <summary>
            /// Check the validity of the double-click
            /// </summary>
            /// <param name="e"></param>
            /// <returns></returns>
            private bool CheckValidControl(MouseButtonEventArgs e)
            {
                // Rejects any button other than left, and clicks that land on a Path or on a
                // Border whose direct child is a Path; only that immediate child is checked.
                if (e.ChangedButton != MouseButton.Left || e.OriginalSource is Path)
                {
                    return false;
                }

                if (e.OriginalSource is Border)
                {
                    if ((e.OriginalSource as Border).Child is Path)
                        return false;
                }

                return true;

            }

            /// <summary>
            /// Gets the currently selected tree node
            /// </summary>
            /// <param name="sender"></param>
            /// <returns></returns>
            private INode GetCurrentNode(object sender)
            {
                // Yields null when the selected item does not implement INode, and in that case no
                // info message is published.
                INode result = (sender as TreeView).SelectedItem as INode;

                if (result == null)
                    return null;

                if (result is DeviceNode)
                {
                    // IsSupported is read from this control's own SelectedItem rather than from
                    // sender. A DeviceNode publishes its DisplayString, and any other node
                    // publishes an empty string, which replaces the previous message.
                    result.IsSupported = ((DeviceNode) SelectedItem).IsSupported;
                    ViewModel.PublishInfoMessageEvent(result.DisplayString);
                }
                else ViewModel.PublishInfoMessageEvent(string.Empty);

                return result;
            }

            /// <summary>
            /// Refreshes the root of the tree
            /// </summary>
            private void OnRefresh()
            {
                // BeginInvoke queues the rebind on the UI dispatcher, so Refresh can be raised
                // from any thread; Items.Refresh regenerates the items even when Root is the same
                // instance as before.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    ItemsSource = ViewModel.Root;
                    Items.Refresh();
                }));
            }

            /// <summary>
            /// Navigates the visual tree
            /// </summary>
            /// <returns></returns>
            private TreeViewItem VisualUpwardSearch(DependencyObject source)
            {
                // Climbs visual parents from the hit element until it reaches a TreeViewItem;
                // returns null if the root is reached without finding one, such as a click on
                // empty space.
                while (source != null && !(source is TreeViewItem))
                    source = VisualTreeHelper.GetParent(source);

                return source as TreeViewItem;
            }

            /// <summary>
            /// Handles the right click 
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
            {

                try
                {
                    if(e.ChangedButton ==MouseButton.Right)
                    {
                        TreeViewItem treeViewItem = VisualUpwardSearch(e.OriginalSource as DependencyObject);
                        if (treeViewItem == null || ViewModel == null)
                            return;
                        // Makes the node under the pointer the view model's SelectedNode before
                        // deciding whether a menu is shown; the item's DataContext is the bound
                        // node.
                        ViewModel.SelectedNode = treeViewItem.DataContext as INode;
                        if (ViewModel.SelectedNode == null && ViewModel.ContextMenuViewModel == null)
                            return;
                        // A menu is offered only for a node that is selected and is supported, a
                        // DataBaseNode, a DatabaseDirectoryNode, or tagged ManageDevice.
                        if (ViewModel.SelectedNode.IsSelected && (ViewModel.SelectedNode.IsSupported || ViewModel.SelectedNode is DataBaseNode || ViewModel.SelectedNode is DatabaseDirectoryNode || ViewModel.SelectedNode.DeviceTag.Equals(DeviceTag.ManageDevice)))
                        {
                            // The view model prepares its ContextMenuViewModel for this node.
                            // Subscribing to the menu's Unloaded lets OnContextMenuUnloaded clean
                            // up once the menu closes.
                            ViewModel.OnMouseRightButtonDown(ViewModel.SelectedNode,string.Empty);
                            treeViewItem.ContextMenu = ViewModel.ContextMenuViewModel.ContextMenu;
                            if(treeViewItem.ContextMenu!=null)
                                treeViewItem.ContextMenu.Unloaded += OnContextMenuUnloaded;
                        }
                        else
                        {
                            // Clears both the item's menu and the view model's menu, so a menu
                            // built for an earlier node does not open on an ineligible one.
                            treeViewItem.ContextMenu = null;
                           
                            if (ViewModel != null && ViewModel.ContextMenuViewModel != null && ViewModel.ContextMenuViewModel.ContextMenu != null )
                            {
                                ViewModel.ContextMenuViewModel.ContextMenu = null;
                            }
                        }
                    
                    }
                }

                # region catch exceptions

                catch (Exception exc)
                {
                    // Any failure is logged with the thread id and an assembly.class.method name
                    // and then swallowed, so a right-click cannot bring down the view.
                    SOLRELIO.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + exc.Message, exc);
                }

                #endregion

            }

            /// <summary>
            /// Handles Context menu unload event
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void OnContextMenuUnloaded(object sender, RoutedEventArgs e)
            {
                try
                {
                    // Removes the handler from the menu that raised the event, so a reused menu
                    // does not run this cleanup again; the tree's own ContextMenu is cleared too.
                    var menu = sender as ContextMenu;

                    if (menu != null)
                        menu.Unloaded -= OnContextMenuUnloaded;

                    ContextMenu = null;
                    
                    // Detaches, disposes and discards the view model's context menu view model, so
                    // the next right-click must get a fresh one through OnMouseRightButtonDown.
                    if (ViewModel != null && ViewModel.ContextMenuViewModel != null && ViewModel.ContextMenuViewModel.ContextMenu!=null)
                    {
                        ViewModel.ContextMenuViewModel.ContextMenu.Unloaded -= OnContextMenuUnloaded;
                        ViewModel.ContextMenuViewModel.ContextMenu = null;
                        ViewModel.ContextMenuViewModel.Dispose();
                        ViewModel.ContextMenuViewModel = null;
                    }
                    // As with selection, every menu unload also forces a full garbage collection.
                    CollectGarbage();
                }
                # region catch exceptions

                catch (Exception exc)
                {
                    SOLRELIO.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + exc.Message, exc);
                }

                #endregion
            }

            /// <summary>
            /// Collect the resources 
            /// </summary>
            private void CollectGarbage()
            {
                GC.Collect();
            }

            /// <summary>
            /// Once the view is loaded
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void OnTreeViewLoaded(object sender, RoutedEventArgs e)
            {
                // Records that the view is loaded; when the view model is active, its SelectedNode
                // is marked selected again so the tree reflects it after loading.
                ViewModel.IsViewloaded = true;
                if (ViewModel.IsActive)
                {
                    ViewModel.SelectedNode.IsSelected = true;
                }
            }

        #endregion

        #region IDisposable Member

            /// <summary>
            /// Dipose the control
            /// 
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }


            /// <summary>
            /// Cleans the resources used
            /// </summary>
            /// <param name="isDisposable"></param>
            private void Dispose(Boolean isDisposable)
            {
                if (isDisposable)
                {
                    // Refresh is detached before the view model is disposed, so no rebind can be
                    // queued against a disposed view model; setting ViewModel to null also clears
                    // DataContext.
                    if (ViewModel != null)
                    {
                        ViewModel.Refresh -= OnRefresh;
                        ViewModel.Dispose();
                        ViewModel = null;
                    }
                    // Removes the selection, right-click and double-click handlers and clears the
                    // control's resources; a call with false skips all of this cleanup.
                    SelectedItemChanged -= OnSelectedItemChanged;
                    PreviewMouseRightButtonDown -= OnMouseRightButtonDown;
                    this.MouseDoubleClick -= OnMouseDoubleClick;
                    this.Resources.Clear();
                }
            }

        #endregion
    
    }


}
