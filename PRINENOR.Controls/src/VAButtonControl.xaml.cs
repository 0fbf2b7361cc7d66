/*
 * A configurable button whose look, size, label and click behaviour come from a ButtonDefinition.
 * Initialize applies the definition, wires the click handler, resolves the wizard navigation event
 * and subscribes to language changes; Dispose undoes the subscriptions. OnClick closes secondary
 * windows, opens help, publishes wizard navigation, or hands Action to the device or controller
 * according to ActionType. Labels are resource keys, resolved again on each culture or language
 * change.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using DPI.Common;
using DPI.Configuration;
using DPI.Controls;
using DPI.Localization;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using PRINENOR.Controls.Events;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Interaction logic for VAButtonControl.xaml
    /// </summary>
    public partial class VAButtonControl : DPI.Controls.Control
    {
        /// <summary>
        /// Stays null when no container or aggregator is available; an empty Action then falls
        /// through to the ActionType dispatch.
        /// </summary>
        private UpdateControlEvent _UpdateControlEvent;
        private IEventAggregator _EventAggregator;

        public VAButtonControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Returns at once if the definition is not a ButtonDefinition, leaving the button with its
        /// XAML defaults and no click handler.
        /// </summary>
        public override void Initialize()
        {
            var buttonDef = this.Definition as ButtonDefinition;
            if (buttonDef == null)
                return;

            // Check whether Style attribute is defined or not
            if (!string.IsNullOrEmpty(buttonDef.Style))
            {
                btnControl.Template = Application.Current.FindResource(buttonDef.Style) as ControlTemplate;
            }

            // Set control Margin, Height and Width
            if (!string.IsNullOrWhiteSpace(buttonDef.Margin))
            {
                string[] mArr = buttonDef.Margin.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                this.btnControl.Margin = new Thickness(Convert.ToDouble(mArr[0]), Convert.ToDouble(mArr[1]), Convert.ToDouble(mArr[2]), Convert.ToDouble(mArr[3]));
            }
            if (buttonDef.Height > 0)
            {
                this.btnControl.Height = buttonDef.Height;
            }
            if (buttonDef.MinWidth > 0)
            {
                this.btnControl.MinWidth = buttonDef.MinWidth;
            }
            // A WidthType of auto, in any case, sets Width to NaN, which lets WPF size the button
            // to its content. Otherwise a Width of -1 means 60, so -1 gives 60 and 120 gives 120.
            if (!string.IsNullOrEmpty(buttonDef.WidthType) && buttonDef.WidthType.Equals("auto", StringComparison.InvariantCultureIgnoreCase))
            {
                this.btnControl.Width = double.NaN;
            }
            else
            {
                this.btnControl.Width = buttonDef.Width == -1 ? 60 : buttonDef.Width;
            }

            // Click wiring, enabled and visible state, data context, default-button flag and label
            // are applied only inside this branch. An unrecognised alignment string matches no
            // case and leaves the alignment unchanged, but still reaches them.
            if (!string.IsNullOrEmpty(buttonDef.HorizontalAlignment))
            {
                switch (buttonDef.HorizontalAlignment)
                {
                    case "Center":
                        this.btnControl.HorizontalAlignment = HorizontalAlignment.Center;
                        break;
                    case "Left":
                        this.btnControl.HorizontalAlignment = HorizontalAlignment.Left;
                        break;
                    case "Right":
                        this.btnControl.HorizontalAlignment = HorizontalAlignment.Right;
                        break;
                    case "Stretch":
                        this.btnControl.HorizontalAlignment = HorizontalAlignment.Stretch;
                        break;
                }

                this.btnControl.Click += OnClick;

                this.IsEnabled = this.Definition.Enabled;
                this.Visible = this.Definition.Visible;
                btnControl.DataContext = this.Definition;
                btnControl.IsDefault = buttonDef.IsDefault;
                ApplyLabels();
            }
            else
            {
                // With no HorizontalAlignment, the button is disabled and hidden, the definition
                // is marked the same way, and no click handler is attached.
                this.IsEnabled = false;
                this.Visible = false;
                buttonDef.Enabled = false;
                buttonDef.Visible = false;
                btnControl.DataContext = buttonDef;
            }

            if (this.Container != null)
            {
                _EventAggregator = this.Container.Resolve<IEventAggregator>();
            }

            if (_EventAggregator != null)
            {
                _UpdateControlEvent = _EventAggregator.GetEvent<UpdateControlEvent>();
            }

            // Subscribed on every path past the ButtonDefinition check; Dispose removes it.
            this.Device.ResourceProvider.LanguageChanged += new LanguageChangedDelegate(OnLanguageChanged);
        }

        /// <summary>
        /// Definition.Label is a resource key, looked up through the controller's resource
        /// provider.
        /// </summary>
        private void ApplyLabels()
        {
            btnControl.Content = this.Controller.ResourceProvider.GetString(this.Definition.Label);
        }

        public override void Close()
        {
            this.Device.RemoveControl(this);
        }

        /// <summary>
        /// Skips the first window in Application.Current.Windows and closes each later window whose
        /// Tag is set, that has Tag true or is not topmost, and that has an owner. A non-null Tag
        /// that is not a bool makes the cast throw, which the catch in OnClick logs.
        /// </summary>
        private void CloseOpenedWindows()
        {
            int index = 0;
            if (Application.Current.Windows.Count > 1) /// Main window and Current Window Count
            {
                foreach (Window window in Application.Current.Windows)
                {
                    if (window != null && index > 0)
                    {
                            if (window.Tag != null) // Specific window, Tag is set to True for that window only
                            {
                                if ((bool)window.Tag || window.Topmost == false)
                                {
                                    if (window.Owner != null)
                                    {
                                        window.Close();
                                    }
                                }
                            }
                    }
                    index++;
                }
            }
        }

        public override void OnCultureChanged(string culture)
        {
            ApplyLabels();
        }

        /// <summary>
        /// Focus moves to the clicked button first, so a focused TextBox using the default
        /// LostFocus binding trigger commits its text before the action runs. Exceptions from any
        /// branch are logged and not rethrown.
        /// </summary>
        private void OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                ((Button)sender).Focus();
                var buttonDef = this.Definition as ButtonDefinition;
                if (buttonDef == null)
                    return;

                // CloseWindow with an AlertMessage asks for confirmation only when the controller
                // has unsaved changes; No leaves all windows open.
                if (!string.IsNullOrEmpty(buttonDef.Action) && buttonDef.Action == "CloseWindow" && !string.IsNullOrEmpty(buttonDef.AlertMessage)) //// Close the current window only(in case of Multiple Windows Opened)
                {
                    if (Controller.IsDirty == true)
                    {
                        string msg = Device.ResourceProvider.GetString(buttonDef.AlertMessage);
                        MessageBoxResult result = VAMessageBox.Show_YesNo(Device.ResourceProvider, msg, "res_ApplicationTitle", MessageIcon.WarningIcon);

                        if (result == MessageBoxResult.Yes)
                        {
                            CloseOpenedWindows();
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        CloseOpenedWindows();
                    }
                    //// If there is no change, close the Screen
                    return;
                }

                if (!string.IsNullOrEmpty(buttonDef.Action) && buttonDef.Action.Equals("CloseWindow")) //// Close the Root Screen
                {
                    CloseOpenedWindows();
                    return;
                }

                // Help is keyed by the controller definition's name when there is one, else the
                // device widget set name, with "Help" appended. There is no return, so control
                // goes on to the ActionType dispatch below.
                if (!string.IsNullOrEmpty(buttonDef.Action) && buttonDef.Action.Equals("HelpWindow")) //// Show Help Window
                {
                    if (this.Controller != null && this.Controller.ResourceProvider != null)
                    {
                        string widgetSetName = this.Device.WidgetSetName;
                        if (this.Controller.Definition != null)
                        {
                            widgetSetName = this.Controller.Definition.Name;
                        }
                        PRINENOR.Controls.Help.HelpProvider.ShowHelp(widgetSetName + "Help");
                    }
                }

                // An empty Action with the event available marks a wizard navigation button, which
                // publishes its own name with OnWizardPageNavigationEvent.
                if (_UpdateControlEvent != null && string.IsNullOrEmpty(buttonDef.Action))//Handled Wizard NavigationButton
                {
                    _UpdateControlEvent.Publish(new WidgetInfo { WidgetName = buttonDef.Name, EventName = "OnWizardPageNavigationEvent" });
                }
                else if (this.Device != null && this.Controller != null)
                {
                    // ActionType selects how Action is used: UseCase launches it on the device,
                    // and Event and Operation run it on the controller.
                    if (!string.IsNullOrEmpty(buttonDef.ActionType) && buttonDef.ActionType.Equals("UseCase"))
                    {
                        this.Device.LaunchUseCase(buttonDef.Action);
                    }
                    else if (buttonDef.ActionType.Equals("Event"))
                    {
                        this.Controller.ExecuteEvent(buttonDef.Action);
                    }
                    else if (buttonDef.ActionType.Equals("Operation"))
                    {
                        this.Controller.ExecuteOperation(buttonDef.Action);
                    }
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        private void OnLanguageChanged(string culture)
        {
            ApplyLabels();
        }

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable == true)
            {
                if (this.Device != null && this.Device.ResourceProvider != null)
                {
                    // Removing with a new delegate works because delegate equality compares target
                    // and method, so the handler added in Initialize is detached.
                    this.Device.ResourceProvider.LanguageChanged -= new LanguageChangedDelegate(OnLanguageChanged);
                }
                this.btnControl.Click -= OnClick;
                this._UpdateControlEvent = null;
                this._EventAggregator = null;
                this.Resources.Clear();
            }
            base.Dispose(isDisposable);
        }
    }
}
