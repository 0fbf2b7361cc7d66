using System;
using System.Windows;
using System.Windows.Input;
using SOLRELIO.Windows;
using PRINENOR.Controls.ViewModels;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for CommunicationView.xaml
    /// </summary>
    public partial class CommunicationView 
    {
        /// <summary>
        /// The view model is the DataContext, so the getter yields null when none is set or it has
        /// another type, and every handler must check for that.
        /// </summary>
        public PreferenceSettingViewModel ViewModel
        {
            get => DataContext as PreferenceSettingViewModel;
            set => DataContext = value;
        }

        public CommunicationView()
        {
            InitializeComponent();

            // Event Handling
            this.Loaded += OnLoaded;
        }

        /// <summary>
        /// Invokes after the SelectedItem property value has changed in the TreeView. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (this.ViewModel == null) return;

            // A selection that is not an INode clears SelectedNode rather than keeping the
            // previous one.
            this.ViewModel.SelectedNode = this.treeView.SelectedItem as INode;
            this.ViewModel.HandleNavigation();

            // Cleanup the GC for Unused Memory Variables
            GC.Collect();
        }

        /// <summary>
        /// Gets called when double click event has fired in Network Tree, this will 
        /// update the selected node.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Should not allowed to Update
            if (this.ViewModel == null || treeView.SelectedItem == null) return;
            
            // Only a double-click on a selected tree item gets here; any other item resolves to a
            // null SelectedNode and skips the update.
            this.ViewModel.SelectedNode = this.treeView.SelectedItem as INode;
            
            // For Computer, Protocol, NIFFCard and EmersonFieldbus nodes, no need to refresh
            if(this.ViewModel.SelectedNode !=null && !(this.ViewModel.SelectedNode is ComputerNode) && !(this.ViewModel.SelectedNode is ProtocolNode) 
                && this.ViewModel.SelectedNode.Name != "NIFFCard" && this.ViewModel.SelectedNode.Name != "EmersonFieldbus")
                this.ViewModel.Update(null);
        }

        /// <summary>
        /// Refresh the View whenever there are granular changes and customized 
        /// add / remove actions.
        /// </summary>
        private void OnRefresh()
        {
            // Rebinding ItemsSource makes the tree rebuild its items from the current Root.
            this.treeView.ItemsSource = this.ViewModel.Root;

            // Ensures that refresh has occurred without giving any layout update
            // issue.
            this.treeView.UpdateLayout();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (this.ViewModel == null) return;
            // Subscribed on load rather than in the constructor because the DataContext is not yet
            // available there; Dispose removes the handler again.
            ViewModel.Refresh += this.OnRefresh;

            // Without a resource provider the tab keeps its previous header.
            if (this.ViewModel.ResourceProvider != null)
                Header = this.ViewModel.ResourceProvider.GetString("res_Communication");
        }

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (this.ViewModel != null)
                {
                    // Unsubscribe before disposing the view model so a late Refresh cannot reach
                    // this disposed view.
                    this.ViewModel.Refresh -= this.OnRefresh;
                    this.ViewModel.Dispose();
                    // Setting the property clears the DataContext, so the handlers see a null view
                    // model afterwards and return early.
                    this.ViewModel = null;
                }
                this.Loaded -= this.OnLoaded;
                this.treeView.SelectedItemChanged -= this.OnSelectedItemChanged;
                this.treeView.MouseDoubleClick -= this.OnMouseDoubleClick;

                Resources.Clear();
            }
            base.Dispose(isDisposable);
        }
    }
}
