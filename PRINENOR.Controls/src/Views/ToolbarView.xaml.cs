/*
 * Shows the toolbar items of a ToolBarViewModel created in the constructor. Each Refresh event
 * from the view model binds the item list again, and hovering an item image publishes its tooltip
 * as an info message that leaving clears.
 */
using DPI.Localization;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using System;
using System.Windows;
using System.Windows.Input;

using PRINENOR.Controls.ViewModels;

namespace PRINENOR.Controls.Views {
	/// <summary>
	/// Interaction logic for ToolbarView.xaml
	/// </summary>
	public partial class ToolbarView : System.Windows.Controls.ToolBar, IDisposable {
		#region Properties

		public ToolBarViewModel ViewModel {
			get {
				return this.DataContext as ToolBarViewModel;
			}
			set {
				this.DataContext = value;
			}
		}

		#endregion

		#region Constructors

		public ToolbarView(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider) {
			InitializeComponent();

			ViewModel = new ToolBarViewModel(unityContainer, eventAggregator, resourceProvider);
			if (ViewModel != null) {
				OnRefresh();
				ViewModel.Refresh += new BaseViewModel.OnRefreshDelegate(OnRefresh);
				KeyboardNavigation.SetTabNavigation(this, KeyboardNavigationMode.Continue);
			}
		}

		#endregion

		#region Private Members

		private void OnRefresh() {
			// Queued on the dispatcher so the binding runs on the UI thread even when Refresh is
			// raised elsewhere; the first call in the constructor therefore runs after
			// construction. Items.Refresh reads the list again when the same collection instance
			// is assigned.
			Dispatcher.BeginInvoke(new Action(() => {
				this.ItemsSource = ViewModel.ToolBarList;
				Items.Refresh();
			}));
		}

		private void OnMouseEnter(object sender, System.Windows.Input.MouseEventArgs e) {
			ViewModel.PublishInfoMessageEvent((sender as System.Windows.Controls.Image).ToolTip.ToString());
		}

		private void OnMouseLeave(object sender, System.Windows.Input.MouseEventArgs e) {
			ViewModel.PublishInfoMessageEvent(string.Empty);
		}

		#endregion

		#region IDisposable Members

		public void Dispose() {
			if (ViewModel != null) {
				ViewModel.Dispose();
				ViewModel = null;
			}
			this.Resources.Clear();
		}

		#endregion
	}
}
