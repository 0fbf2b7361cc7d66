/*
 * Displays a dashboard panel whose body, a control built by the device's control factory from the
 * definition, sits in expandSite under a header bar that shows the localized label and, until
 * monitoring starts, a not-monitoring suffix. Initialize must run after Device and Definition are
 * set, and after Container if update events are wanted; it builds the child, subscribes to
 * UpdateControlEvent and language changes, and applies labels. Header image clicks move the
 * control's entire Content between itself, a MaximizeMinimizeWindow and a DockUndockWindow.
 * _Content holds the moved element, and the _IsMaximized, _IsDocked and _IsCollapsed flags decide
 * which path the click and Closed handlers take. Collapse and expand only hide or show expandSite,
 * and Dispose detaches the subscriptions and mouse handlers.
 */
#region NameSpace Section
using System;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using System.Data;
using System.Reflection;
using Microsoft.Win32;
using System.Windows.Threading;
using System.Windows.Media;
using System.Windows.Input;

using PRINENOR.Controls.Events; 
using SOLRELIO.Localization;

using Microsoft.Practices.Composite.Events;

using SOLRELIO.Data;

using VA.Core;
using VA.Common;

using SOLRELIO;
using SOLRELIO.Common;
using SOLRELIO.Network;
using SOLRELIO.UI;

#endregion

namespace PRINENOR.Controls
{            
    /// <summary>
    /// UserContol for Dashboard
    /// </summary>
    public partial class VADashBoardControl : UserControl, IControl, IDisposable, IContainerControl, SOLRELIO.Controls.IControlEx, ILocalizable
    {
        #region Private/Protected Area
        /// <summary>
        /// The current control 
        /// </summary>
        private UIElement _Content;

        /// <summary>
        /// Header label of the control
        /// </summary>   
        private string _Header = string.Empty;

        /// <summary>
        /// Window for dock undock window
        /// </summary>
        private DockUndockWindow _DockUndockWindow;

        /// <summary>
        /// Window for Maximize Minimize window
        /// </summary>
        private MaximizeMinimizeWindow _MaximizeMinimizeWindow;

        /// <summary>
        /// Events 
        /// </summary>
        private UpdateControlEvent _UpdateControlEvent;

        /// <summary>
        /// Event aggregator
        /// </summary>
        private IEventAggregator _EventAggregator;

        /// <summary>
        /// Enabled
        /// </summary>
        private bool _Enabled;

        /// <summary>
        /// Visible
        /// </summary>
        private bool _Visible;

        /// <summary>
        /// Backing flags for IsMaximized, IsCollapsed and IsDocked. The click and window handlers
        /// read these fields directly to pick a branch, while assigning through the properties also
        /// switches the header images.
        /// </summary>
        private bool _IsMaximized;
        private bool _IsCollapsed;
        private bool _IsDocked;
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets container
        /// </summary>
        public IDPIContainer Container { get; set; }

        /// <summary>
        /// Gets or sets the list of child controls
        /// </summary>
        public ControlCollection ControlList { get; set; }

        /// <summary>
        /// Gets or sets control definition
        /// </summary>
        public ControlDefinition Definition { get; set; }

        /// <summary>
        /// Gets or sets controller
        /// </summary>
        public IWidgetController Controller { get; set; }

        /// <summary>
        /// Gets or sets a reference to the device 
        /// </summary>
        public IDevice Device { get; set; }

        /// <summary>
        /// Gets or sets enabled
        /// </summary>
        public bool Enabled
        {
            get
            {
                return _Enabled;
            }
            set
            {
                // When called from another thread, the write is marshalled onto the control's
                // dispatcher with a blocking Invoke. Only the field changes here; the control's
                // WPF IsEnabled is set from the definition in Initialize.
                if (!this.Dispatcher.CheckAccess())
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        _Enabled = value;
                    }));
                }
                else
                {
                    _Enabled = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets visible
        /// </summary>
        public bool Visible
        {
            get
            {
                return _Visible;
            }
            set
            {
                // The field is written on the calling thread at once, while Visibility, which
                // belongs to a UI element, is set through a blocking Dispatcher.Invoke when
                // needed. False maps to Collapsed, so the panel also gives up its layout space.
                _Visible = value;
                if (!this.Dispatcher.CheckAccess())
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        this.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                    }));
                }
                else
                {
                    this.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }
        #endregion

        #region UI related properties
        /// <summary>
        /// Sets/gets the header of control
        /// </summary>
        public string Header
        {
            get
            {
                return _Header;
            }
            set
            {
                this._Header = value;
                // txtHeader and the title of any open maximize or dock window are kept in step, so
                // a header changed by UpdateEvent or a language change also shows in the floating
                // window. Because this touches UI elements directly, it must run on the UI thread.
                txtHeader.Text = this._Header;
                if (_DockUndockWindow != null)
                    _DockUndockWindow.Title = this._Header;
                if (_MaximizeMinimizeWindow != null)
                    _MaximizeMinimizeWindow.Title = this._Header;
            }
        }

        /// <summary>
        /// Sets/gets the IsMaximized property
        /// </summary>
        public bool IsMaximized
        {
            get
            {
                return _IsMaximized;
            }
            set
            {
                _IsMaximized = value;
                // Maximized state hides the maximize, dock, restore and undock images and leaves
                // only minimize and collapse. Otherwise maximize, dock and collapse show, and
                // restore, undock and minimize are hidden. The setter runs in full on every
                // assignment, even when the value is unchanged.
                if (_IsMaximized)
                {
                    imgMaximize.Visibility = imgDock.Visibility = imgRestore.Visibility = imgUndock.Visibility = Visibility.Hidden;
                    imgMinimize.Visibility = imgCollapse.Visibility = Visibility.Visible;
                }
                else
                {
                    imgRestore.Visibility = imgUndock.Visibility = imgMinimize.Visibility = Visibility.Hidden;
                    imgMaximize.Visibility = imgDock.Visibility = imgCollapse.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Sets/gets the IsCollapsed property
        /// </summary>
        public bool IsCollapsed
        {
            get
            {
                return _IsCollapsed;
            }
            set
            {
                _IsCollapsed = value;
                // Only true has an effect beyond the field: expandSite is hidden and restore,
                // maximize and dock are offered. Assigning false just stores the flag and leaves
                // the images and expandSite as they are, so OnExpand has to show them itself.
                if (_IsCollapsed)
                {
                    imgMinimize.Visibility = imgCollapse.Visibility = imgUndock.Visibility = Visibility.Hidden;
                    imgRestore.Visibility = imgMaximize.Visibility = imgDock.Visibility = Visibility.Visible;
                    expandSite.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Sets/gets the IsDocked property
        /// </summary>
        public bool IsDocked
        {
            get
            {
                return _IsDocked;
            }
            set
            {
                _IsDocked = value;
                // Docked shows the undock image and hides dock; not docked does the reverse. No
                // other image is touched here.
                if (_IsDocked)
                {
                    imgUndock.Visibility = Visibility.Visible;
                    imgDock.Visibility = Visibility.Hidden;
                }
                else
                {
                    imgUndock.Visibility = Visibility.Hidden;
                    imgDock.Visibility = Visibility.Visible;
                }
            }
        }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public VADashBoardControl()
        {
            // Builds the XAML-declared elements (txtHeader, the header images, expandSite and the
            // rest) that the property setters use, so it must come before any assignment to Header
            // or the state properties.
            InitializeComponent();
            // ControlList starts empty and is disposed in Dispose.
            this.ControlList = new ControlCollection();
        }

        /// <summary>
        /// Initialize this control.
        /// </summary>
        public void Initialize()
        {
            try
            {

                // Device must already be set. A null Device throws here; the catch below logs it
                // and nothing else in Initialize runs.
                this.Device.RegisterControlWithRule(this);

                if (this.Definition.Children != null)
                {
                    foreach (ControlDefinition control in this.Definition.Children)
                    {
                        // Check if this control should be included based on IncludeIf conditions..
                        if (string.IsNullOrWhiteSpace(control.IncludeIf) ||
                               (control.IncludeIf != null && this.Device.IsFeatureSetMatch(control.IncludeIf)))
                        {
                            // A child with a blank IncludeIf is always added; otherwise it is
                            // added only when the device matches that feature-set expression.
                            // AddControl replaces expandSite.Content each time, so when several
                            // children qualify, the last one created is the one displayed.
                            this.AddControl(control);
                        }
                    }
                }

                if (!string.IsNullOrWhiteSpace(this.Definition.Margin))
                {
                    // Definition.Margin is read as four comma-separated numbers in left, top,
                    // right, bottom order, parsed with the current culture; for example
                    // "10,5,10,0" gives Thickness(10, 5, 10, 0). Fewer than four parts or a
                    // non-numeric part throws, the catch logs it, and the steps after this one are
                    // skipped.
                    string[] marginParts = this.Definition.Margin.Split(',');
                    this.Margin = new Thickness(Convert.ToDouble(marginParts[0]), Convert.ToDouble(marginParts[1]), Convert.ToDouble(marginParts[2]), Convert.ToDouble(marginParts[3]));
                }

                // The event aggregator is resolved from Container only if none is held yet. If
                // neither is available, no UpdateControlEvent subscription is made and the header
                // keeps the not-monitoring suffix set by ApplyLabels.
                if (_EventAggregator == null && Container != null)
                {
                    _EventAggregator = this.Container.Resolve<IEventAggregator>();
                }

                if (_EventAggregator != null)
                {
                    _UpdateControlEvent = _EventAggregator.GetEvent<UpdateControlEvent>();
                }

                if (_UpdateControlEvent != null)
                {
                    // UpdateEvent is subscribed here and unsubscribed in Dispose.
                    _UpdateControlEvent.Subscribe(UpdateEvent);
                }

                // Sets the header to its not-monitoring form and fills the image tooltips; a later
                // OnMonitoringStatusUpdateEvent replaces the header text.
                ApplyLabels();

                // Each language change re-runs ApplyLabels, which always writes the not-monitoring
                // form of the header, whatever the last status event said.
                this.Device.ResourceProvider.LanguageChanged += OnLanguageChanged;

                // IsEnabled, the WPF property, comes from the definition; the Enabled property
                // above is a separate flag.
                this.IsEnabled = this.Definition.Enabled;
                // A definition with IsCollapsed true starts with expandSite hidden and the
                // collapsed images; false changes nothing visible here.
                this.IsCollapsed = this.Definition.IsCollapsed;
                // Continue lets Tab move on from the last element of this control to its
                // neighbours instead of cycling back inside it.
                KeyboardNavigation.SetTabNavigation(this, KeyboardNavigationMode.Continue);
            }
            catch (Exception ex)
            {
                // Exceptions are logged with the thread id and a source name of the form
                // "<assembly>.VADashBoardControl.Initialize", then swallowed, which can leave the
                // control partly initialized.
                Log.ErrorException((int)System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + ".VADashBoardControl." + MethodInfo.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Applies the localized header and tooltips.
        /// </summary>
        private void ApplyLabels()
        {
            // Called from Initialize and on each language change; it does nothing while Device or
            // its ResourceProvider is missing.
            if (this.Device == null || this.Device.ResourceProvider == null)
            {
                return;
            }

            // Header is the localized label, a space, and the localized not-monitoring text; with
            // label text "Pump" and suffix text "(idle)" it reads "Pump (idle)". Assigning Header
            // also updates txtHeader and any open window titles.
            this.Header = this.Device.ResourceProvider.GetString(this.Definition.Label) + " " + this.Device.ResourceProvider.GetString("res_NotMonitoring");
            // Tooltips for each header image are looked up by resource key on every call, so they
            // follow the current language.
            this.imgMaximize.ToolTip = this.Device.ResourceProvider.GetString("res_Maximize");
            this.imgMinimize.ToolTip = this.Device.ResourceProvider.GetString("res_Restore");
            this.imgCollapse.ToolTip = this.Device.ResourceProvider.GetString("res_Collapse");
            this.imgRestore.ToolTip = this.Device.ResourceProvider.GetString("res_Restore");
            this.imgDock.ToolTip = this.Device.ResourceProvider.GetString("res_Undock");
            this.imgUndock.ToolTip = this.Device.ResourceProvider.GetString("res_Dock");
        }

        /// <summary>
        /// Apply localization if the culture changes.
        /// </summary>
        /// <param name="culture"></param>
        void OnLanguageChanged(string culture)
        {
            // Raised by the device's resource provider; the subscription is made in Initialize and
            // removed in Dispose.
            this.ApplyLabels();
        }

        /// <summary>
        /// Add a control
        /// </summary>
        /// <param name="controlDefinition"></param>
        public void AddControl(ControlDefinition controlDefinition)
        {
            // The control factory builds the child with the shared controller and this control as
            // its container, and the result replaces whatever expandSite held.
            this.expandSite.Content = this.Device.ControlFactory.CreateControl(this.Controller, this, controlDefinition);
        }

        /// <summary>
        /// Remove control
        /// </summary>
        public void Close()
        {
            // Asks the device to drop this control; Dispose makes the same call.
            this.Device.RemoveControl(this);
        }

        /// <summary>
        /// Removes control handler
        /// </summary>
        /// <param name="name"></param>
        public void RemoveControlHandler(string name)
        {

        }

        /// <summary>
        /// Removes control
        /// </summary>
        /// <param name="name"></param>
        public void RemoveControl(string name)
        {

        }

        /// <summary>
        /// Update event.
        /// </summary>
        /// <param name="widgetInfo">The widget info</param>
        public void UpdateEvent(Events.WidgetInfo widgetInfo)
        {
            // Only events named OnMonitoringStatusUpdateEvent that carry a payload are handled,
            // and only once Device and its ResourceProvider exist; all other events are ignored.
            // ObjectNode must be a boxed bool, true for monitoring and false for not monitoring.
            // Any other type throws InvalidCastException, which the catch logs.
            try
            {
                if (widgetInfo != null && widgetInfo.ObjectNode != null && this.Device != null && this.Device.ResourceProvider != null && widgetInfo.EventName == "OnMonitoringStatusUpdateEvent")
                {
                    // On the UI thread the change is applied directly. From another thread it is
                    // marshalled through a blocking Dispatcher.Invoke, because the brush and the
                    // header belong to UI elements.
                    if (this.Dispatcher.CheckAccess())
                    {
                        // Monitoring: the header panel gets the #99B4D1 brush and the header shows
                        // the label alone.
                        if ((bool)widgetInfo.ObjectNode)
                        {
                            this.dockPanel.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#99B4D1"));
                            this.Header = this.Device.ResourceProvider.GetString(this.Definition.Label);
                        }
                        else
                        {
                            // Not monitoring: the header panel gets the #DDDDDD brush and the
                            // header shows the label followed by the not-monitoring suffix, as
                            // ApplyLabels sets it.
                            this.dockPanel.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#DDDDDD"));
                            this.Header = this.Device.ResourceProvider.GetString(this.Definition.Label) + " " + this.Device.ResourceProvider.GetString("res_NotMonitoring");
                        }
                    }
                    else
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {   
                            // Same two outcomes as the direct path above, run on the UI thread.
                            if ((bool)widgetInfo.ObjectNode)
                            {
                                this.dockPanel.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#99B4D1"));
                                this.Header = this.Device.ResourceProvider.GetString(this.Definition.Label);
                            }
                            else
                            {
                                this.dockPanel.Background = new SolidColorBrush(Colors.Gray);
                                this.Header = this.Device.ResourceProvider.GetString(this.Definition.Label) + " " + this.Device.ResourceProvider.GetString("res_NotMonitoring");
                            }
                        }));
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so a bad payload does not propagate back to
                // the publisher.
                Log.ErrorException((int)System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + ".VADashBoardControl." + MethodInfo.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Not in use
        /// </summary>
        /// <param name="culture"></param>
        public void OnCultureChanged(string culture)
        {
        }

        /// <summary>
        /// Not in use
        /// </summary>
        /// <param name="dataItem"></param>
        public void Reset(DataItem dataItem)
        {
        }

        /// <summary>
        /// Update dataset value
        /// </summary>
        /// <param name="dataSetValue"></param>
        public void UpdateDataSetValue(object dataSetValue)
        {
        }

        /// <summary>
        /// Event raised when user clicks on the maximize image; Raises event notification to change the control state. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMaximize(object sender, MouseButtonEventArgs e)
        {
            // If maximize image clicked from DockUndock window
            if (_DockUndockWindow != null && _DockUndockWindow.Content != null)
            {
                // The element shown in an open dock window is kept in _Content before that window
                // closes, so it can move into the new maximize window.
                _Content = _DockUndockWindow.Content as UIElement;
                _DockUndockWindow.Close();
            }

            // If maximize image is clicked from MaximizeMinimize window
            if (_MaximizeMinimizeWindow != null && _MaximizeMinimizeWindow.Content != null)
            {
                // The element is taken the same way from a maximize window that is already open.
                _Content = _MaximizeMinimizeWindow.Content as UIElement;
                _MaximizeMinimizeWindow.Close();
            }

            // From first time
            if (this.Content != null)
            {
                // When the element is still hosted here, it is taken out of this control's Content
                // and the empty control is collapsed. A WPF element can have only one logical
                // parent, so it must leave this control before a window can host it.
                this.expandSite.Visibility = Visibility.Visible;
                _Content = this.Content as UIElement;
                this.Content = null;
                this.Visibility = Visibility.Collapsed;
            }

            // The 30-unit left margin on expandSite applies while maximized and is reset to 0 in
            // OnMaximizeMinimizeWindowClosed.
            this.expandSite.Margin = new Thickness(30, 0, 0, 0);
            _MaximizeMinimizeWindow = new MaximizeMinimizeWindow();
            _MaximizeMinimizeWindow.Title = this.Header.ToString();
            _MaximizeMinimizeWindow.Content = _Content;
            // Assigned right to left: IsMaximized = true runs its setter to switch the images,
            // then the boxed true is stored in this control's Tag and in the window's Tag.
            _MaximizeMinimizeWindow.Tag = this.Tag = IsMaximized = true;
            // The Closed handler is what moves the element back when the window is closed.
            _MaximizeMinimizeWindow.Closed += OnMaximizeMinimizeWindowClosed;

            // Show does not block, so the method returns while the window stays open.
            _MaximizeMinimizeWindow.Show();
        }

        /// <summary>
        /// Event raised when the maximized window is closed; Restores the content into this control. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMaximizeMinimizeWindowClosed(object sender, EventArgs e)
        {
            // If user clicks on minimize image, the windowstate is already set to minimized; Set the IsMaximized property and set UIElement content control.
            if (_MaximizeMinimizeWindow.WindowState == WindowState.Minimized || _IsMaximized)
            {
                // Reached when the window was minimized or the control is still flagged maximized.
                // Both flags are cleared, which resets the images. The element is detached from
                // the window before it becomes this control's Content again, since it cannot have
                // two parents, and the control and expandSite are shown.
                IsDocked = IsMaximized = false;
                _MaximizeMinimizeWindow.Content = null;
                _MaximizeMinimizeWindow.Close();
                this.expandSite.Visibility = Visibility.Visible;
                this.Visibility = Visibility.Visible;
                this.Content = _Content;

            }
            // If user clicks close button from the Dock window, close MaximizeMinimizeWindow window
            else
            {
                // Otherwise the window's content is only detached, and the element is not put back
                // here.
                _MaximizeMinimizeWindow.Content = null;
                _MaximizeMinimizeWindow.Close();
            }

            // Clearing the field lets the next OnMaximize create a fresh window and stops
            // OnMouseDownMove from targeting this one.
            _MaximizeMinimizeWindow = null;
            // Undoes the 30-unit left margin set in OnMaximize.
            this.expandSite.Margin = new Thickness(0);
        }

        /// <summary>
        /// Event raised when user clicks on the minimize image; Raises event notification to change the control state. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMinimize(object sender, MouseButtonEventArgs e)
        {
            // Handles two cases. A maximize window that shows content while the control is docked
            // is turned into a dock window. A maximize window that is not docked gives its content
            // back to this control. Without an open maximize window holding content, nothing
            // happens.
            try
            {
                // If minimize image is clicked from MaximizeMinimizeWindow
                if (_MaximizeMinimizeWindow != null && _MaximizeMinimizeWindow.Content != null && _IsDocked)
                {
                    // If this control still hosts the element, it is taken out as in OnMaximize.
                    // Otherwise the element comes from the maximize window, which is closed, and
                    // IsMaximized is cleared.
                    if (this.Content != null)
                    {
                        this.expandSite.Visibility = Visibility.Visible;
                        _Content = this.Content as UIElement;
                        this.Content = null;
                        this.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        _Content = _MaximizeMinimizeWindow.Content as UIElement;
                        _MaximizeMinimizeWindow.Close();
                        IsMaximized = false;
                        this.Content = null;
                    }

                    // While floating in the dock window, the collapse image carries the minimize
                    // tooltip; OnDockUndockWindowClosed and OnUndock put the collapse text back.
                    imgCollapse.ToolTip = this.Device.ResourceProvider.GetString("res_Minimize");
                    _DockUndockWindow = new DockUndockWindow();
                    _DockUndockWindow.Title = this.Header.ToString();
                    _DockUndockWindow.Content = _Content;
                    // CanMinimize leaves only the minimize button on the window, and
                    // SizeToContent.Height lets the window height follow the element.
                    _DockUndockWindow.ResizeMode = ResizeMode.CanMinimize;
                    _DockUndockWindow.SizeToContent = SizeToContent.Height;
                    // As in OnMaximize, IsDocked runs its setter before true is stored in both
                    // Tags. The window's Tag of true lets its first deactivation pass without
                    // minimizing it.
                    _DockUndockWindow.Tag = this.Tag = IsDocked = true;
                    _DockUndockWindow.Closed += OnDockUndockWindowClosed;
                    // When the window loses focus after that first time, it is minimized; see
                    // OnDockUndockWindowDeactivated.
                    _DockUndockWindow.Deactivated += OnDockUndockWindowDeactivated;
                    _DockUndockWindow.Show();

                    // Final images for the docked state: collapse, maximize and undock shown;
                    // restore, minimize and dock hidden.
                    imgCollapse.Visibility = imgMaximize.Visibility = imgUndock.Visibility = Visibility.Visible;
                    imgRestore.Visibility = imgMinimize.Visibility = imgDock.Visibility = Visibility.Hidden;
                }
                // If maximize image is clicked from DockUndock window, just change UI
                else if (_MaximizeMinimizeWindow != null && _MaximizeMinimizeWindow.Content != null)
                {
                    // Not docked: the maximize window gives the element back to this control,
                    // which is shown with expandSite visible, and IsMaximized is cleared.
                    _MaximizeMinimizeWindow.Content = null;
                    _MaximizeMinimizeWindow.Close();
                    this.Visibility = Visibility.Visible;
                    this.Content = _Content;
                    this.expandSite.Visibility = Visibility.Visible;
                    IsMaximized = false;
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException((int)System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + ".VADashBoardControl." + MethodInfo.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Event raised when user clicks on the expand image; Raises event notification to change the control state. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnExpand(object sender, MouseButtonEventArgs e)
        {
            // Bound to the restore image and also called by the double-click handler with null
            // arguments. Pulls the element out of any open dock or maximize window, puts it back
            // into this control if the control is empty, and shows expandSite. IsCollapsed is not
            // changed here; callers set it afterwards where needed.
            try
            {
                // If maximize image is clicked from DockUndock window, close the window
                if (_DockUndockWindow != null && _DockUndockWindow.Content != null)
                {
                    _Content = _DockUndockWindow.Content as UIElement;
                    _DockUndockWindow.Close();
                }

                // If maximize image is clicked from MaximizeMinimize window, close the MaximizeMinimizeWindow
                if (_MaximizeMinimizeWindow != null && _MaximizeMinimizeWindow.Content != null)
                {
                    _Content = _MaximizeMinimizeWindow.Content as UIElement;
                    _MaximizeMinimizeWindow.Close();
                    // After leaving the maximize window, the images return to the not-maximized,
                    // not-docked form.
                    imgMaximize.Visibility = imgDock.Visibility = Visibility.Visible;
                    imgMinimize.Visibility = imgUndock.Visibility = Visibility.Hidden;
                }

                // From first time
                if (this.Content == null)
                {
                    // The element is restored only when this control currently holds no Content.
                    this.Content = _Content;
                    this.Visibility = Visibility.Visible;
                }
                
                // Expanded look: collapse offered, restore hidden, body visible.
                imgCollapse.Visibility = Visibility.Visible;
                imgRestore.Visibility = Visibility.Hidden;
                this.expandSite.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                Log.ErrorException((int)System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + ".VADashBoardControl." + MethodInfo.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Event raised when user clicks on the collapse image; Raises event notification to change the control state. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCollapse(object sender, MouseButtonEventArgs e)
        {
            // Picks one of three paths by where the element lives: in the maximize window, in a
            // docked dock window, or in this control.
            try
            {
                // If collapse image is clicked from MaximizeMinimizeWindow
                if (_MaximizeMinimizeWindow != null && _MaximizeMinimizeWindow.Content != null)
                {
                    if (_IsMaximized && !_IsDocked)
                    {
                        // IsMaximized = false runs its setter and yields false, so the negation
                        // assigns true to IsCollapsed. The element then returns from the maximize
                        // window into this control with expandSite hidden.
                        IsCollapsed = !(IsMaximized = false);
                        _MaximizeMinimizeWindow.Content = null;
                        _MaximizeMinimizeWindow.Close();
                        this.Visibility = Visibility.Visible;
                        this.Content = _Content;
                        this.expandSite.Visibility = Visibility.Hidden;
                        imgCollapse.Visibility = Visibility.Hidden;
                        imgRestore.Visibility = Visibility.Visible;
                    }
                    else if (_IsDocked)
                    {
                        // When docked, the maximize window is only minimized and keeps the
                        // element.
                        _MaximizeMinimizeWindow.WindowState = WindowState.Minimized;
                    }
                }
                // If collapse image is clicked from DockUndock window, minimize the window
                else if (_DockUndockWindow != null && _DockUndockWindow.Content != null && _IsDocked)
                {
                    // A docked dock window is minimized rather than collapsed, and the element
                    // stays in it.
                    _DockUndockWindow.WindowState = WindowState.Minimized;
                }
                else
                {
                    // In place, only the body is hidden and the restore image offered; IsCollapsed
                    // is left for the caller to set.
                    imgCollapse.Visibility = Visibility.Hidden;
                    imgRestore.Visibility = Visibility.Visible;
                    this.expandSite.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException((int)System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + ".VADashBoardControl." + MethodInfo.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Event raised when user clicks on the dock image; Raises event notification to change the control state. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDock(object sender, MouseButtonEventArgs e)
        {
            // Moves the element from wherever it is into a new DockUndockWindow, taking it out of
            // an open dock or maximize window first. The steps match the docking branch of
            // OnMinimize.
            try
            {
                // If dock image is clicked from DockUndock window, close the window
                if (_DockUndockWindow != null && _DockUndockWindow.Content != null)
                {
                    _Content = _DockUndockWindow.Content as UIElement;
                    _DockUndockWindow.Close();
                }

                // If dock image is clicked from MaximizeMinimizeWindow
                if (_MaximizeMinimizeWindow != null && _MaximizeMinimizeWindow.Content != null)
                {
                    _Content = _MaximizeMinimizeWindow.Content as UIElement;
                    _MaximizeMinimizeWindow.Close();
                }

                // From first time
                if (this.Content != null)
                {
                    // For the same single-parent reason as in OnMaximize, the element leaves this
                    // control and the empty control is collapsed.
                    this.expandSite.Visibility = Visibility.Visible;
                    _Content = this.Content as UIElement;
                    this.Content = null;
                    this.Visibility = Visibility.Collapsed;
                }

                imgCollapse.ToolTip = this.Device.ResourceProvider.GetString("res_Minimize");
                _DockUndockWindow = new DockUndockWindow();
                _DockUndockWindow.Title = this.Header.ToString();
                _DockUndockWindow.Content = _Content;
                _DockUndockWindow.ResizeMode = ResizeMode.CanMinimize;
                _DockUndockWindow.SizeToContent = SizeToContent.Height;
                // IsDocked's setter swaps the dock and undock images, and the boxed true in both
                // Tags feeds OnDockUndockWindowDeactivated.
                _DockUndockWindow.Tag = this.Tag = IsDocked = true;
                imgCollapse.Visibility = Visibility.Visible;
                imgRestore.Visibility = Visibility.Hidden;
             // Both handlers are attached before Show and detached in Dispose.
             _DockUndockWindow.Closed += OnDockUndockWindowClosed;
                _DockUndockWindow.Deactivated += OnDockUndockWindowDeactivated;
                _DockUndockWindow.Show();
            }
            catch (Exception ex)
            {
                Log.ErrorException((int)System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + ".VADashBoardControl." + MethodInfo.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Minimizes the undocked window when it loses focus
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">arguments</param>
        private void OnDockUndockWindowDeactivated(object sender, EventArgs e)
        {
            // The window's Tag works as a one-shot flag. It is true right after OnDock or
            // OnMinimize, so the first deactivation only sets it to false. Each later
            // deactivation, with Tag false, drops Topmost and minimizes the window. A sender that
            // is not a WindowControl, or one with a null Tag, is ignored.
            SOLRELIO.Controls.WindowControl windowcontrol = sender as SOLRELIO.Controls.WindowControl;
            if (windowcontrol != null && windowcontrol.Tag != null && (bool)windowcontrol.Tag == false)
            {
                windowcontrol.Topmost = false;
                windowcontrol.WindowState = WindowState.Minimized;
            }
            else if (windowcontrol != null && windowcontrol.Tag != null)
            {
                windowcontrol.Tag = false;
            }
        }

        /// <summary>
        /// Event raised when the undocked window is closed; Restores the content into this control. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDockUndockWindowClosed(object sender, EventArgs e)
        {
            // Raised whenever the dock window closes, whether through its own close button or a
            // Close call from another handler in this class.
            try
            {
                // If user clicks on minimize image, the windowstate is already set to minimized; Set the IsMaximized property and set UIElement content control.
                if (_DockUndockWindow.WindowState == WindowState.Minimized || _IsDocked)
                {
                    // Minimized or still docked: the collapse tooltip is restored and both state
                    // flags are cleared. The element is detached from the window and given back to
                    // this control, which is shown again.
                    imgCollapse.ToolTip = this.Device.ResourceProvider.GetString("res_Collapse");
                    IsDocked = IsMaximized = false;
                    _DockUndockWindow.Content = null;
                    _DockUndockWindow.Close();
                    this.expandSite.Visibility = Visibility.Visible;
                    this.Visibility = Visibility.Visible;
                    this.Content = _Content;

                }
                else // If user clicks close button from the Dock window, close DockUndock window
                {
                    // Otherwise the window's content is only detached and the element is not put
                    // back here. OnUndock, which clears IsDocked before closing, restores it
                    // itself.
                    _DockUndockWindow.Content = null;
                    _DockUndockWindow.Close();
                }

                // Clearing the field lets OnDock create a new window and stops OnMouseDownMove
                // from targeting the closed one.
                _DockUndockWindow = null;
            }
            catch (Exception ex)
            {
                Log.ErrorException((int)System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + ".VADashBoardControl." + MethodInfo.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Event raised when user clicks on the undock image; Raises event notification to change the control state. This control is in Dock mode by the user
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnUndock(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The flags are cleared first, so the Closed handlers reached through the Close
                // calls below see the control as neither docked nor maximized. Unless a window was
                // minimized, those handlers only detach the element, and this method then puts
                // _Content back itself.
                IsMaximized = IsDocked = false;

                if (_DockUndockWindow != null)
                {
                    _DockUndockWindow.Close();
                }

                if (_MaximizeMinimizeWindow != null)
                {
                    _MaximizeMinimizeWindow.Close();
                }

                imgCollapse.ToolTip = this.Device.ResourceProvider.GetString("res_Collapse");
                this.Visibility = Visibility.Visible;
                // The element captured in _Content when the window was opened becomes this
                // control's Content again.
                this.Content = _Content;
                this.expandSite.Visibility = Visibility.Visible;
                
            }
            catch (Exception ex)
            {
                Log.ErrorException((int)System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + ".VADashBoardControl." + MethodInfo.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }

        }

        /// <summary>
        /// Method used to move the window by left click
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">left mouse button click</param>
        private void OnMouseDownMove(object sender, MouseButtonEventArgs e)
        {
            // Dragging the header moves whichever floating window exists, trying the dock window
            // first; with no floating window, nothing moves. DragMove throws
            // InvalidOperationException when the left button is no longer down, and that is logged
            // here.
            try
            {
                if (_DockUndockWindow != null)
                {
                    _DockUndockWindow.DragMove();
                }
                else if (_MaximizeMinimizeWindow != null)
                {
                    _MaximizeMinimizeWindow.DragMove();
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException((int)System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + ".VADashBoardControl." + MethodInfo.GetCurrentMethod().Name, "Exception captured in dashboard control OnMouseDownMove event", ex);
            }
        }

        /// <summary>
        /// Method used to toggle the control state by double click
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">left mouse button double click</param>
        private void OnMouseDoubleClick( object sender, MouseButtonEventArgs e)
        {
            // Branches are tested in order and the first match wins. In place with no window open,
            // a collapsed control expands and an expanded one collapses. A maximized control with
            // its window open goes through OnMinimize, and a docked control with its dock window
            // open goes to OnMaximize. The last two branches toggle the collapsed state in any
            // remaining case. The handlers are called with null sender and arguments, which they
            // do not read.
            try
            {
                // Example: not docked, not maximized, IsCollapsed true and no windows open leads
                // to OnExpand and then IsCollapsed = false, whose setter only stores the flag.
                if (IsDocked == false && IsMaximized == false && IsCollapsed == true && _DockUndockWindow == null && _MaximizeMinimizeWindow == null)
                {
                    this.OnExpand(null, null);
                    this.IsCollapsed = false;
                    return;
                }
                else if (IsDocked == false && IsMaximized == false && IsCollapsed == false && _DockUndockWindow == null && _MaximizeMinimizeWindow == null)
                {
                    // After OnCollapse, IsCollapsed = true runs the setter, which hides expandSite
                    // again and switches to the collapsed images.
                    this.OnCollapse(null, null);
                    this.IsCollapsed = true;
                    return;
                }
                else if (this.IsMaximized == true && _MaximizeMinimizeWindow != null)
                {
                    this.OnMinimize(null, null);
                    return;
                }
                else if (this.IsDocked == true && _DockUndockWindow != null)
                {
                    this.OnMaximize(null, null);
                    return;
                }
                else if (this.IsCollapsed == true)
                {
                    this.OnExpand(null, null);
                    this.IsCollapsed = false;
                    return;
                }
                else if (this.IsCollapsed == false)
                {
                    this.OnCollapse(null, null);
                    this.IsCollapsed = true;
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException((int)System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + ".VADashBoardControl." + MethodInfo.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        #region IDisposable

        /// <summary>
        /// Dispose this object
        /// </summary>
        public void Dispose()
        {
            // Runs the managed cleanup, then tells the garbage collector not to call a finalizer
            // for this object.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Implement method for disposing variables
        /// </summary>
        /// <param name="isDisposable">dispose method given as input</param>
        private void Dispose(bool isDisposable)
        {
            // Only the managed cleanup path exists, and it is entered from Dispose() with true.
            if (isDisposable)
            {
                // Environment event unsubscribe
                if (_UpdateControlEvent != null)
                {
                    // Unsubscribing stops the aggregator from calling UpdateEvent on a disposed
                    // control.
                    _UpdateControlEvent.Unsubscribe(UpdateEvent);
                    _UpdateControlEvent = null;
                }

                // Unsubcribe from window action events
                if (_MaximizeMinimizeWindow != null)
                {
                    // Open windows are not closed here. Only this control's handlers are detached
                    // and the references dropped, so closing such a window later no longer moves
                    // its element back.
                    _MaximizeMinimizeWindow.Closed -= OnMaximizeMinimizeWindowClosed;
                    _MaximizeMinimizeWindow = null;
                }

                if (_DockUndockWindow != null)
                {
                    _DockUndockWindow.Closed -= OnDockUndockWindowClosed;
                    _DockUndockWindow.Deactivated -= OnDockUndockWindowDeactivated;
                    _DockUndockWindow = null;
                }

                // The child controls in ControlList are disposed through the collection before it
                // is dropped.
                if (this.ControlList != null)
                {
                    this.ControlList.Dispose();
                    this.ControlList = null;
                }

                this._Content = null;
                this._EventAggregator = null;
                this.Controller = null;
                this.Container = null;
                this.Definition = null;

                // Detaches the mouse handlers of the header images and of the header bar.
                this.imgMaximize.MouseLeftButtonDown -= OnMaximize;
                this.imgMinimize.MouseLeftButtonDown -= OnMinimize;
                this.imgCollapse.MouseLeftButtonDown -= OnCollapse;
                this.imgRestore.MouseLeftButtonDown -= OnExpand;
                this.imgDock.MouseLeftButtonDown -= OnDock;
                this.imgUndock.MouseLeftButtonDown -= OnUndock;
                this.ucHeader.MouseLeftButtonDown -= OnMouseDownMove;
                this.ucHeader.MouseDoubleClick -= OnMouseDoubleClick;
                this.Resources.Clear();

                // The language handler is detached and the control removed from the device before
                // the reference is dropped. This requires Device.ResourceProvider to be non-null
                // whenever Device is set.
                if (this.Device != null)
                {
                    this.Device.ResourceProvider.LanguageChanged -= OnLanguageChanged;
                    this.Device.RemoveControl(this);
                    this.Device = null;
                }

                this.Resources.Clear();
            }
        }
        #endregion

    }
}
