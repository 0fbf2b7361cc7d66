/*
 * A WPF menu whose items come from a MenuViewModel that the constructor builds and stores in
 * DataContext. The items are bound once at construction and re-bound each time the view model
 * raises Refresh. Hovering a leaf item publishes its label as an info message, and leaving the
 * menu clears it. Dispose unhooks Refresh before disposing the view model.
 */
using DPI.Controls;
using DPI.Localization;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using System.Windows;
using System.Windows.Input;
using PRINENOR.Controls.ViewModels;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction code for the MenuView.xaml implementation.
    /// </summary>
    public partial class MenuView : System.Windows.Controls.Menu, System.IDisposable
    {
        #region Properties

        public MenuViewModel ViewModel
        {
            get { return this.DataContext as MenuViewModel; }
            set
            {
                this.DataContext = value;
            }
        }

        #endregion

        #region Constructors

        public MenuView(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider)
        {
            this.InitializeComponent();

            this.ViewModel = new MenuViewModel(unityContainer, eventAggregator, resourceProvider);
            if (this.ViewModel == null)
                return;

            this.OnRefresh();

            this.ViewModel.Refresh += new BaseViewModel.OnRefreshDelegate(OnRefresh);

            // Continue lets Tab move focus past the menu's edges to the neighbouring elements
            // instead of stopping or cycling inside it.
            KeyboardNavigation.SetTabNavigation(this as System.Windows.DependencyObject, KeyboardNavigationMode.Continue);
        }

        #endregion

        #region Methods

        /// <summary>
        /// The work is queued on the control's dispatcher, so it runs on the UI thread even when
        /// Refresh is raised elsewhere. Items.Refresh re-reads the list even when MenuList is the
        /// same instance as before.
        /// </summary>
        private void OnRefresh()
        {
            (this as System.Windows.Threading.DispatcherObject).Dispatcher.BeginInvoke(new System.Action(() =>
            {
                this.ItemsSource = this.ViewModel.MenuList;
                this.Items.Refresh();
            }));
        }

        /// <summary>
        /// Only items without submenus publish a message, and only when their Header is a
        /// ControlDefinitionData.
        /// </summary>
        private void OnMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (!(e.OriginalSource as System.Windows.Controls.MenuItem).HasItems)
            {
                ControlDefinitionData source = (e.OriginalSource as System.Windows.Controls.MenuItem).Header as ControlDefinitionData;

                if (source != null)
                {
                    this.ViewModel.PublishInfoMessageEvent(source.Label);
                }
            }
        }

        private void OnMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.ViewModel.PublishInfoMessageEvent(string.Empty);
        }

        public void Dispose()
        {
            if (this.ViewModel != null)
            {
                // The handler is unhooked first so the view model stops calling back into this
                // disposed view.
                this.ViewModel.Refresh -= new BaseViewModel.OnRefreshDelegate(OnRefresh);
                this.ViewModel.Dispose();
                this.ViewModel = null;
            }

            this.Resources.Clear();
        }

        #endregion
    }
}
