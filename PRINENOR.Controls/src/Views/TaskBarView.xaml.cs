/*
 * Shows the task list in a panel that can be collapsed to its header, maximized into a
 * MaximizeMinimizeWindow or docked into a floating DockUndockWindow, and brought back again. The
 * control's Content is moved between itself and these windows. _Content holds the element while it
 * lives elsewhere, and the three flags and the visibility of the image buttons track where it is.
 * Each window's Closed handler reads those flags to decide whether to put the content back, so the
 * click handlers set or clear flags before closing a window. HandleParentWidth resizes the hosting
 * grid rows as the content leaves or returns.
 */
using DPI.Controls;
using DPI.Localization;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using PRINENOR.Controls.ViewModels;

namespace PRINENOR.Controls.Views {
	/// <summary>
	/// Interaction logic for TaskListView.xaml
	/// </summary>
	public partial class TaskBarView : System.Windows.Controls.UserControl, IDisposable {
		#region Fields

		/// <summary>
		/// Keeps the detached content element (a Border, as HandleParentWidth casts it) while a
		/// window shows it, so it can be put back into this control.
		/// </summary>
		private UIElement _Content;
		/// <summary>
		/// Each reference is reset to null in its window's Closed handler, so a null reference
		/// means no such window is open.
		/// </summary>
		private DockUndockWindow _DockUndockWindow = null;
		private MaximizeMinimizeWindow _MaximizeMinimizeWindow = null;
		/// <summary>
		/// Only the setters of the matching properties also switch the visibility of the title-bar
		/// images; assigning a field alone leaves the images unchanged.
		/// </summary>
		private bool _IsMaximized = false, _IsCollapsed = false, _IsDocked = false;

		#endregion

		#region Properties

		public TaskListViewModel ViewModel {
			get {
				return this.DataContext as TaskListViewModel;
			}
			set {
				this.DataContext = value;
			}
		}

		/// <summary>
		/// True shows only the collapse and minimize images; false shows collapse, maximize and
		/// dock and hides restore, undock and minimize.
		/// </summary>
		public bool IsMaximized {
			get {
				return _IsMaximized;
			}
			set {
				_IsMaximized = value;
				if (_IsMaximized) {
					imgCollapse.Visibility = imgMinimize.Visibility = Visibility.Visible;
					imgRestore.Visibility = imgMaximize.Visibility = imgDock.Visibility = imgUndock.Visibility = Visibility.Hidden;
				} else {
					imgRestore.Visibility = imgUndock.Visibility = imgMinimize.Visibility = Visibility.Hidden;
					imgCollapse.Visibility = imgMaximize.Visibility = imgDock.Visibility = Visibility.Visible;
				}
			}
		}

		/// <summary>
		/// Only a true value changes the images; setting false leaves them as they are, so callers
		/// that expand the panel switch the images themselves, as OnExpand does.
		/// </summary>
		public bool IsCollapsed {
			get {
				return _IsCollapsed;
			}
			set {
				_IsCollapsed = value;
				if (_IsCollapsed) {
					imgCollapse.Visibility = imgUndock.Visibility = imgMinimize.Visibility = Visibility.Hidden;
					imgRestore.Visibility = imgMaximize.Visibility = imgDock.Visibility = Visibility.Visible;
				}
			}
		}

		/// <summary>
		/// Shows exactly one of the two images: undock while docked, dock otherwise.
		/// </summary>
		public bool IsDocked {
			get {
				return _IsDocked;
			}
			set {
				_IsDocked = value;
				if (_IsDocked) {
					imgUndock.Visibility = Visibility.Visible;
					imgDock.Visibility = Visibility.Hidden;
				} else {
					imgUndock.Visibility = Visibility.Hidden;
					imgDock.Visibility = Visibility.Visible;
				}
			}
		}

		#endregion

		#region Constructors

		public TaskBarView(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider) {
			InitializeComponent();

			//Create View Model
			ViewModel = new TaskListViewModel(unityContainer, eventAggregator, resourceProvider);
			ViewModel.Refresh += new BaseViewModel.OnRefreshDelegate(OnRefresh);

			// Called once with an empty culture so the column headers are filled before any
			// language change arrives; the argument is not read.
			OnLanguageChanged(string.Empty);
			ViewModel.ResourceProvider.LanguageChanged += new LanguageChangedDelegate(OnLanguageChanged);
			KeyboardNavigation.SetTabNavigation(this, KeyboardNavigationMode.Continue);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Walks from the content Border up through this control and a ContentControl to a Grid and
		/// sets that grid's rows 3 and 4. With isAuto true they size to their content; with false
		/// they become 0 star and take no space. Every cast result is dereferenced, so that parent
		/// chain must exist. The call must come while the Border is still this control's Content,
		/// because the Parent checks fail once it is detached.
		/// </summary>
		private void HandleParentWidth(bool isAuto) {
			if (_Content != null && (_Content as Border).Parent is TaskBarView) {
				((((_Content as Border).Parent as TaskBarView).Parent as ContentControl).Parent as Grid).RowDefinitions[3].Height = new GridLength(0, isAuto ? GridUnitType.Auto : GridUnitType.Star);
				((((_Content as Border).Parent as TaskBarView).Parent as ContentControl).Parent as Grid).RowDefinitions[4].Height = new GridLength(0, isAuto ? GridUnitType.Auto : GridUnitType.Star);
			}
			// Covers the case where nothing has been detached yet and the Border is still this
			// control's own Content.
			if (_Content == null && this.Content != null && (this.Content as Border).Parent is TaskBarView) {
				((((this.Content as Border).Parent as TaskBarView).Parent as ContentControl).Parent as Grid).RowDefinitions[3].Height = new GridLength(0, isAuto ? GridUnitType.Auto : GridUnitType.Star);
				((((this.Content as Border).Parent as TaskBarView).Parent as ContentControl).Parent as Grid).RowDefinitions[4].Height = new GridLength(0, isAuto ? GridUnitType.Auto : GridUnitType.Star);
			}
			if (isAuto) {
				// NaN restores automatic height after a collapse has fixed it at 18.
				this.Height = Double.NaN;
			}
		}

		/// <summary>    
		/// Updates the column headers with the texts of the current language.
		/// </summary>    
		/// <param name="culture">Culture Name</param>    
		private void OnLanguageChanged(string culture) {
			grdv1.Header = ViewModel.ResourceProvider.GetString("res_Tag");
			grdv2.Header = ViewModel.ResourceProvider.GetString("res_Task");
			grdv3.Header = ViewModel.ResourceProvider.GetString("res_Progress");
			grdv4.Header = ViewModel.ResourceProvider.GetString("res_Status");
		}

		private void OnMaximize(object sender, MouseButtonEventArgs e) {
			#region Get Content

			// Take the content from whichever host holds it; later checks overwrite earlier ones,
			// so the control's own Content wins over a window's.
			if (_DockUndockWindow != null && _DockUndockWindow.Content != null) {
				_Content = _DockUndockWindow.Content as UIElement;
			}

			if (_MaximizeMinimizeWindow != null && _MaximizeMinimizeWindow.Content != null) {
				_Content = _MaximizeMinimizeWindow.Content as UIElement;
				_MaximizeMinimizeWindow.Close();
			}

			if (this.Content != null) {
				expandSite.Visibility = Visibility.Visible;
				_Content = this.Content as UIElement;
				this.Visibility = Visibility.Hidden;
				// The grid rows are resized before Content is cleared, while the Border's parent
				// is still this control.
				HandleParentWidth(false);
				this.Content = null;
			}

			#endregion

			_MaximizeMinimizeWindow = new MaximizeMinimizeWindow();
			_MaximizeMinimizeWindow.Title = txtHeader.Text = ViewModel.Header.ToString();
			_MaximizeMinimizeWindow.Content = _Content;
			// Chained assignment: the property setter stores true and updates the images, then the
			// boxed true goes to both Tags.
			_MaximizeMinimizeWindow.Tag = this.Tag = IsMaximized = true;
			_MaximizeMinimizeWindow.Closed += new EventHandler(OnMaximizeMinimizeWindowClosed);
			_MaximizeMinimizeWindow.Show();
		}

		/// <summary>
		/// If the window was minimized or is still flagged maximized, the content returns to this
		/// control. Otherwise it is only detached, and the caller that cleared IsMaximized before
		/// closing puts it back, as OnCollapse does.
		/// </summary>
		void OnMaximizeMinimizeWindowClosed(object sender, EventArgs e) {
			if (_DockUndockWindow != null && _DockUndockWindow.Content != null) {
				IsDocked = false;
				_DockUndockWindow.WindowState = WindowState.Normal;
				_DockUndockWindow.Content = null;
				_DockUndockWindow.Close();
			}

			if (_MaximizeMinimizeWindow.WindowState == WindowState.Minimized || _IsMaximized) {
				IsDocked = IsMaximized = false;
				// The window releases the element before this control takes it, because a WPF
				// element can have only one logical parent.
				_MaximizeMinimizeWindow.Content = null;
				_MaximizeMinimizeWindow.Close();
				expandSite.Visibility = Visibility.Visible;
				this.Visibility = Visibility.Visible;
				// Clearing first makes the element get added again even if it is already this
				// control's Content.
				this.Content = null;
				this.Content = _Content;
			} else {
				this.Content = null;
				_MaximizeMinimizeWindow.Content = null;
				_MaximizeMinimizeWindow.Close();
			}
			// Reset so later handlers see that no maximize window exists.
			_MaximizeMinimizeWindow = null;
		}

		/// <summary>
		/// Returns the content from the maximize window to this control. When the view is also
		/// docked, it instead moves the content into a new resizable dock window and returns early.
		/// </summary>
		private void OnMinimize(object sender, MouseButtonEventArgs e) {
			#region Undock Process

			if (_DockUndockWindow != null && _DockUndockWindow.Content != null) {
				_DockUndockWindow.Close();
			}
			if (_MaximizeMinimizeWindow != null && _MaximizeMinimizeWindow.Content != null && _IsDocked) {
				if (this.Content != null) {
					expandSite.Visibility = Visibility.Visible;
					_Content = this.Content as UIElement;
					this.Content = null;
					this.Visibility = Visibility.Hidden;
					HandleParentWidth(true);
				} else {
					_Content = _MaximizeMinimizeWindow.Content as UIElement;
					_MaximizeMinimizeWindow.Close();
					IsMaximized = false;
					this.Content = null;
				}

				imgCollapse.ToolTip = ViewModel.ResourceProvider.GetString("res_Minimize");
				_DockUndockWindow = new DockUndockWindow();
				_DockUndockWindow.Title = txtHeader.Text = ViewModel.Header.ToString();
				_DockUndockWindow.Content = _Content;
				_DockUndockWindow.ResizeMode = System.Windows.ResizeMode.CanResizeWithGrip;
				_DockUndockWindow.SizeToContent = SizeToContent.Height;
				// A true Tag lets the dock window survive its first deactivation; see
				// OnDockUndockWindowDeactivated.
				_DockUndockWindow.Tag = this.Tag = IsDocked = true;
				_DockUndockWindow.Closed += new EventHandler(OnDockUndockWindowClosed);
				_DockUndockWindow.Deactivated += new EventHandler(OnDockUndockWindowDeactivated);
				_DockUndockWindow.Show();
				imgCollapse.Visibility = imgMaximize.Visibility = imgUndock.Visibility = Visibility.Visible;
				imgRestore.Visibility = imgMinimize.Visibility = imgDock.Visibility = Visibility.Hidden;
				return;
			}

			if (_MaximizeMinimizeWindow != null && _MaximizeMinimizeWindow.Content != null) {
				_MaximizeMinimizeWindow.Content = null;
				_MaximizeMinimizeWindow.Close();
				this.Visibility = Visibility.Visible;
				this.Content = _Content;
				expandSite.Visibility = Visibility.Visible;
				IsMaximized = false;
				HandleParentWidth(true);
			}

			#endregion
		}

		/// <summary>
		/// Brings the content back from either window into this control and shows it at automatic
		/// height. If a maximize window was closed, the maximize and dock images come back.
		/// </summary>
		private void OnExpand(object sender, MouseButtonEventArgs e) {
			if (_DockUndockWindow != null && _DockUndockWindow.Content != null) {
				_Content = _DockUndockWindow.Content as UIElement;
				_DockUndockWindow.Close();
			}

			if (_MaximizeMinimizeWindow != null && _MaximizeMinimizeWindow.Content != null) {
				_Content = _MaximizeMinimizeWindow.Content as UIElement;
				_MaximizeMinimizeWindow.Close();
				imgMaximize.Visibility = imgDock.Visibility = Visibility.Visible;
				imgMinimize.Visibility = imgUndock.Visibility = Visibility.Hidden;
			}

			if (this.Content == null) {
				this.Content = _Content;
				this.Visibility = Visibility.Visible;
			}
			imgCollapse.Visibility = Visibility.Visible;
			imgRestore.Visibility = Visibility.Hidden;
			expandSite.Visibility = Visibility.Visible;
			this.Height = Double.NaN;
		}

		/// <summary>
		/// There are three cases. A maximized, undocked view takes its content back and shows the
		/// collapsed images. A docked view minimizes its hosting window and stays docked. Otherwise
		/// the control shrinks to a fixed height with expandSite hidden.
		/// </summary>
		private void OnCollapse(object sender, MouseButtonEventArgs e) {
			if (_MaximizeMinimizeWindow != null && _MaximizeMinimizeWindow.Content != null) {
				#region Maxmize Collapse

				if (_IsMaximized && !_IsDocked) {
					IsMaximized = false;
					IsCollapsed = true;
					_MaximizeMinimizeWindow.Content = null;
					_MaximizeMinimizeWindow.Close();
					this.Visibility = Visibility.Visible;
					this.Content = null;
					this.Content = _Content;
					imgCollapse.Visibility = Visibility.Hidden;
					imgRestore.Visibility = Visibility.Visible;
					HandleParentWidth(true);
					return;
				}
				#endregion
				#region Dock Collapse

				if (_IsDocked) {
					_MaximizeMinimizeWindow.WindowState = WindowState.Minimized;
					return;
				}
				#endregion
			} else {
				#region Dock Collapse

				if (_DockUndockWindow != null && _DockUndockWindow.Content != null && _IsDocked) {
					_DockUndockWindow.WindowState = WindowState.Minimized;
					return;
				}
				#endregion

				imgCollapse.Visibility = Visibility.Hidden;
				imgRestore.Visibility = Visibility.Visible;
				// OnExpand and OnUndock undo this fixed height by setting NaN.
				this.Height = 18d;
				expandSite.Visibility = Visibility.Hidden;
				HandleParentWidth(true);
			}
		}

		/// <summary>
		/// Gathers the content as OnMaximize does and shows it in a new dock window that sizes its
		/// height to the content. While docked, the collapse image's tooltip shows the minimize
		/// text.
		/// </summary>
		private void OnDock(object sender, MouseButtonEventArgs e) {
			if (_DockUndockWindow != null && _DockUndockWindow.Content != null) {
				_Content = _DockUndockWindow.Content as UIElement;
				_DockUndockWindow.Close();
			}

			if (_MaximizeMinimizeWindow != null && _MaximizeMinimizeWindow.Content != null) {
				_Content = _MaximizeMinimizeWindow.Content as UIElement;
				_MaximizeMinimizeWindow.Close();
			}

			if (this.Content != null) {
				expandSite.Visibility = Visibility.Visible;
				_Content = this.Content as UIElement;
				this.Visibility = Visibility.Hidden;
				HandleParentWidth(false);
				this.Content = null;
			}

			imgCollapse.ToolTip = ViewModel.ResourceProvider.GetString("res_Minimize");
			_DockUndockWindow = new DockUndockWindow();
			_DockUndockWindow.Title = txtHeader.Text = ViewModel.Header.ToString();
			_DockUndockWindow.Content = _Content;
			_DockUndockWindow.SizeToContent = SizeToContent.Height;
			_DockUndockWindow.Tag = this.Tag = IsDocked = true;
			imgCollapse.Visibility = Visibility.Visible;
			imgRestore.Visibility = Visibility.Hidden;
			_DockUndockWindow.Closed += new EventHandler(OnDockUndockWindowClosed);
			_DockUndockWindow.Deactivated += new EventHandler(OnDockUndockWindowDeactivated);
			_DockUndockWindow.Show();
		}

		/// <summary>
		/// Tag works as a one-shot flag. The first deactivation after the window opens only sets
		/// Tag to false. Later deactivations drop Topmost and minimize the window, unless a
		/// maximize window exists. Senders that are not a WindowControl are ignored.
		/// </summary>
		private void OnDockUndockWindowDeactivated(object sender, EventArgs e) {
			WindowControl window = sender as WindowControl;
			if (window != null && window.Tag != null && !(bool)window.Tag && _MaximizeMinimizeWindow == null) {
				window.Topmost = false;
				window.WindowState = WindowState.Minimized;
			} else if (window != null && window.Tag != null) {
				window.Tag = false;
			}
		}

		/// <summary>
		/// Works like OnMaximizeMinimizeWindowClosed for the dock window, and also restores the
		/// collapse tooltip when the content comes back here.
		/// </summary>
		private void OnDockUndockWindowClosed(object sender, EventArgs e) {
			if (_DockUndockWindow.WindowState == WindowState.Minimized || _IsDocked) {
				imgCollapse.ToolTip = ViewModel.ResourceProvider.GetString("res_Collapse");
				IsDocked = IsMaximized = false;
				_DockUndockWindow.Content = null;
				_DockUndockWindow.Close();
				expandSite.Visibility = Visibility.Visible;
				this.Visibility = Visibility.Visible;
				this.Content = null;
				this.Content = _Content;
			} else {
				this.Content = null;
				_DockUndockWindow.Content = null;
				_DockUndockWindow.Close();
			}
			_DockUndockWindow = null;
		}

		public void OnUndock(object sender, MouseButtonEventArgs e) {
			// The flags are cleared before the windows close so that, unless a window was
			// minimized, their Closed handlers only detach the content and it is restored below.
			IsMaximized = IsDocked = false;
			if (_DockUndockWindow != null) {
				_DockUndockWindow.Close();
			}
			if (_MaximizeMinimizeWindow != null) {
				_MaximizeMinimizeWindow.Close();
			}
			imgCollapse.ToolTip = ViewModel.ResourceProvider.GetString("res_Collapse");
			this.Visibility = Visibility.Visible;
			this.Content = null;
			this.Content = _Content;
			expandSite.Visibility = Visibility.Visible;
			this.Height = Double.NaN;
			HandleParentWidth(true);
		}

		/// <summary>
		/// DragMove throws when the left mouse button is not pressed, so the exception is logged
		/// instead of propagated. The dock window is dragged in preference to the maximize window.
		/// </summary>
		private void OnMouseDownMove(object sender, MouseButtonEventArgs e) {
			try {
				if (_DockUndockWindow != null) {
					_DockUndockWindow.DragMove();
				} else if (_MaximizeMinimizeWindow != null) {
					_MaximizeMinimizeWindow.DragMove();
				}
			} catch (Exception ex) {
				DPI.Log.ErrorException("Exception captured in dashboard control OnMouseDownMove event", ex);
			}
		}

		/// <summary>
		/// With no window open, a double click toggles between collapsed and expanded. Otherwise a
		/// maximized view is minimized, a docked view is maximized, and any other state toggles the
		/// collapse. The handlers are called with null arguments, which they don't read.
		/// </summary>
		private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e) {
			if (!_IsDocked && !_IsMaximized && IsCollapsed && _DockUndockWindow == null && _MaximizeMinimizeWindow == null) {
				OnExpand(null, null);
				IsCollapsed = false;
			} else if (!_IsDocked && !_IsMaximized && !IsCollapsed && _DockUndockWindow == null && _MaximizeMinimizeWindow == null) {
				OnCollapse(null, null);
				IsCollapsed = true;
			} else {
				if (_IsMaximized && _MaximizeMinimizeWindow != null) {
					OnMinimize(null, null);
				} else if (_IsDocked && _DockUndockWindow != null) {
					OnMaximize(null, null);
				} else if (IsCollapsed) {
					OnExpand(null, null);
					IsCollapsed = false;
				} else if (!IsCollapsed) {
					OnCollapse(null, null);
					IsCollapsed = true;
				}
			}
		}

		/// <summary>
		/// The flags are cleared before the windows close so their Closed handlers only detach the
		/// content. _Content keeps it, and the view model is then told through OnWindowClose.
		/// </summary>
		private void OnClose(object sender, MouseButtonEventArgs e) {
			IsCollapsed = IsMaximized = IsDocked = false;
			if (_DockUndockWindow != null) {
				_Content = _DockUndockWindow.Content as UIElement;
				_DockUndockWindow.Close();
			}
			if (_MaximizeMinimizeWindow != null) {
				_Content = _MaximizeMinimizeWindow.Content as UIElement;
				_MaximizeMinimizeWindow.Close();
			}
			ViewModel.OnWindowClose();
		}

		/// <summary>
		/// Handles the view model's Refresh event: the control becomes visible again and any
		/// content saved in _Content is put back.
		/// </summary>
		private void OnRefresh() {
			this.Visibility = Visibility.Visible;
			if (_Content != null) {
				this.Content = _Content;
			}
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Unsubscribing with a new delegate instance works because delegates with the same target
		/// and method compare equal.
		/// </summary>
		public void Dispose() {
			if (ViewModel != null) {
				if (ViewModel.ResourceProvider != null) {
					ViewModel.ResourceProvider.LanguageChanged -= new LanguageChangedDelegate(OnLanguageChanged);
				}
				ViewModel.Dispose();
				ViewModel = null;
			}

			this.Resources.Clear();
		}

		#endregion
	}
}
