using DPI.Common;
using DPI.Configuration;
using DPI.Controls;
using DPI.Localization;
using DPI.UI;
using System;
using System.Windows;
using System.Windows.Controls;
using PRINENOR.Controls.Events;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;

namespace PRINENOR.Controls
{
    /// <summary>
    /// A control for RadioButtons
    /// </summary>
    public partial class VARadioButtonControl : DataControl
    {
        #region Event Declarations

        UpdateControlEvent _UpdateControlEvent = null;
        IEventAggregator _EventAggregator = null;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of this control.
        /// </summary>
        public VARadioButtonControl()
        {
            InitializeComponent();
        }

        #endregion

        #region DataControl Members

        /// <summary>
        /// Initializes the control with all of the widget configuration
        /// parameters.
        /// </summary>
        public override void Initialize()
        {
            // Get the widget specific definition
            RadioButtonDefinition definition = Definition as RadioButtonDefinition;

            // Only a RadioButtonDefinition is supported; any other definition leaves the control
            // unconfigured, with no handlers or event wiring.
            if (definition == null)
            {
                return;
            }

            // Update the name of the control
            rdbControl.Name = definition.Name;

            // Set the group name
            rdbControl.GroupName = definition.GroupName;

            // Set the text from resources
            ApplyLabels();

            // Check if this radio button should be the default
            if (Definition.IsDefault)
            {
                // Setting IsChecked here happens before the Checked handler is attached, so a
                // default selection publishes no update event.
                rdbControl.IsChecked = true;
            }

            // Determine if a width was specified and if so change it from the
            // default.
            if (Definition.Width != -1)
            {
                // -1 means no width was configured, so the layout default is kept.
                Width = Definition.Width;
            }

            // Determine if a margin was specified and if so change it from the
            // default.
            if (!String.IsNullOrWhiteSpace(definition.Margin))
            {
                // Margin is "left,top,right,bottom", e.g. "5,0,5,0" gives Thickness(5,0,5,0).
                // Fewer than four non-empty parts throws IndexOutOfRangeException, and non-numeric
                // parts throw FormatException.
                string[] margin = definition.Margin.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                Margin = new Thickness(Convert.ToDouble(margin[0]),
                                       Convert.ToDouble(margin[1]),
                                       Convert.ToDouble(margin[2]),
                                       Convert.ToDouble(margin[3]));
            }

            // Set the visible parameter
            rdbControl.Visibility = Definition.Visible ? Visibility.Visible : Visibility.Collapsed;

            // Determine if this control should be Enabled or not
            rdbControl.IsEnabled = Definition.Enabled;

            // Check for a licensing feature.
            if (!String.IsNullOrWhiteSpace(Definition.IncludeIf) && !Device.IsFeatureSetMatch(Definition.IncludeIf))
            {
                // Disable the control
                rdbControl.IsEnabled = false;
            }

            // The licence check may only turn Enabled off; it never enables a control that its
            // definition disabled.
            DataContext = DataItem;

            rdbControl.Checked += new RoutedEventHandler(OnChecked);

            // Register for language changed events
            Device.ResourceProvider.LanguageChanged += OnLanguageChanged;

            // Without a container the update event stays null and checking the button publishes
            // nothing.
            if (Container != null)
            {
                _EventAggregator = Container.Resolve<IEventAggregator>();
            }

            if (_EventAggregator != null)
            {
                _UpdateControlEvent = _EventAggregator.GetEvent<UpdateControlEvent>();
            }
        }

        /// <summary>
        /// Apply Label
        /// </summary>
        private void ApplyLabels()
        {
            // Definition.Label is a resource key, not display text; the text is looked up again on
            // each language change.
            rdbControl.Content = Controller.ResourceProvider.GetString(Definition.Label);
        }

        /// <summary>
        /// Closes a control.
        /// </summary>
        public override void Close()
        {
            // Removal is delegated to the device, which owns the control's lifetime.
            this.Device.RemoveControl(this);
        }

        /// <summary>
        /// Close the opend window if there are any open
        /// </summary>
        private void CloseOpenedWindows()
        {
            // The first window in the collection is skipped, and only owned windows with a boolean
            // Tag are considered. A non-bool Tag throws InvalidCastException.
            int i = 0;
            if (System.Windows.Application.Current.Windows != null)
            {
                foreach (Window window in System.Windows.Application.Current.Windows)
                {
                    if (window != null && i > 0 && window.Tag != null)
                    {
                        // A window closes when its Tag is true, or when it is not topmost whatever
                        // its Tag.
                        if ((bool)window.Tag == true || window.Topmost == false)
                        {
                            if (window.Owner != null)
                            {
                                window.Close();
                            }
                        }
                    }

                    i = i + 1;
                }
            }
        }

        /// <summary>
        /// When the culture is changed, this will be called to allow the
        /// control labels to be updated.
        /// </summary>
        /// <param name="culture">The new culture.</param>
        public override void OnCultureChanged(string culture)
        {
            ApplyLabels();
        }

        #endregion

        #region Event Handlers
        /// <summary>
        /// Language changed handler.
        /// </summary>
        /// <param name="culture">New culture</param>
        void OnLanguageChanged(string culture)
        {
            ApplyLabels();
        }

        /// <summary>
        /// Raised when checked.
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event args</param>
        void OnChecked(object sender, RoutedEventArgs e)
        {
            // An empty name would give subscribers no widget to match, so nothing is published.
            if (_UpdateControlEvent != null && !String.IsNullOrEmpty(rdbControl.Name))
            {
                // Secondary windows are closed before the update goes out, so other screens
                // refresh without stale dialogs open.
                CloseOpenedWindows();
                _UpdateControlEvent.Publish(new WidgetInfo { WidgetName = rdbControl.Name, ObjectInfo = "window", EventName = "OnUpdateUIEvent", PublishOwner = PublishType.Tool });
            }
        }
        #endregion
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (Device != null && Device.ResourceProvider != null)
                {
                    // Unsubscribing prevents the resource provider from keeping this control alive
                    // after disposal.
                    Device.ResourceProvider.LanguageChanged -= OnLanguageChanged;
                }

                // Removing a new delegate instance works because delegate equality compares target
                // and method.
                this.rdbControl.Checked -= new System.Windows.RoutedEventHandler(this.OnChecked);


                _UpdateControlEvent = null;
                _EventAggregator = null;

                this.Resources.Clear();
            }

            base.Dispose(isDisposable);
        }
    }
}
