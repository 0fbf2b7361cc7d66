/*
 * A WPF text-box control that shows a device data item's value and flags the item as hot when the
 * user edits it. Initialize applies the definition's settings to the inner text box, makes the
 * control its own DataContext and subscribes to the data item's PropertyChanged events. Those
 * events are marshalled to the UI thread and handled in OnProcessPropertyChanged, which formats
 * UserValue into the text box and may read a unit from a dependent enumeration item. Key,
 * text-input and mouse handlers call OnDataChanged to set IsHot, and OnKeyDown records
 * IsControlKeyDown, which OnKeyUp reads for paste. Dispose detaches all of these handlers and
 * disposes the data item.
 */
using System;
using System.Reflection;
using System.Threading;
using System.ComponentModel;
using DPI.Common;
using DPI.Controls;
using DPI.Localization;
using DPI.Data;
using DPI;
using Visibility = System.Windows.Visibility;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DataControl = DPI.Controls.DataControl;


namespace PRINENOR.Controls
{
    public partial class VATextControl : DataControl
    {
        #region Public Properties

        /// <summary>
        /// Enabled is stored on the inner text box, so reading it returns
        /// txtActuatorValue.IsEnabled. OnProcessPropertyChanged relies on that flag to decide
        /// whether a hot item should be reset.
        /// </summary>
        public override bool Enabled
        {
            get { return txtActuatorValue.IsEnabled; }
            set { txtActuatorValue.IsEnabled = value; }
        }

        private int _MaxLength = 0;

        /// <summary>
        /// The value is kept in the field and pushed to the text box. A TextBox MaxLength of 0
        /// means no length limit.
        /// </summary>
        public int MaxLength
        {
            get { return _MaxLength; }
            set
            {
                _MaxLength = value;
                txtActuatorValue.MaxLength = value;
            }
        }

        /// <summary>
        /// OnKeyDown sets this to true only when the key just pressed is Left or Right Ctrl. Any
        /// other key resets it to false.
        /// </summary>
        public bool IsControlKeyDown { get; set; }
        #endregion

        #region Constructors and Destructors

        public VATextControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ControlType selects the definition class: Line, Wave or Text. The control's current
        /// name, label, enabled state, visibility and include-if condition are then copied onto it.
        /// </summary>
        public override ControlDefinition CreateControlDefinition()
        {
            ControlDefinition definition = null;


            switch (ControlType)
            {
                case ControlStyle.Line:
                    definition = new LineTextDefinition();
                    break;

                case ControlStyle.Wave:
                    definition = new WaveTextDefinition();
                    break;

                case ControlStyle.Text:
                    definition = new TextDefinition();
                    break;

                default:
                    break;
            }

            definition.Name = ControlName;
            definition.Label = ControlLabel;
            definition.Enabled = Enabled;
            definition.Visible = Visible;
            definition.IncludeIf = IncludeIf;

            return definition;
        }
        #endregion

        #region Protected Methods
        protected override void ApplyControlState()
        {
            
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// base.Initialize runs first so Definition and DataItem are available to the steps below.
        /// Any exception is logged and not rethrown, so a failing step skips every later step,
        /// including the event subscription.
        /// </summary>
        public override void Initialize()
        {
            try
            {
                base.Initialize();
                InitializeConverter();
                Enabled = Definition.Enabled;

                if (!string.IsNullOrEmpty(Definition.Background))
                {
                    // WPF's BrushConverter turns a colour string such as "Red" or "#FFFF0000" into
                    // a Brush.
                    System.Windows.Media.BrushConverter converter = new System.Windows.Media.BrushConverter();
                    System.Windows.Media.Brush fontColor = (System.Windows.Media.Brush)converter.ConvertFrom(Definition.Background);
                    txtActuatorValue.Background = fontColor;
                }
                // -1 means no width is set, so the width from the XAML stays.
                if (Definition.Width != -1)
                {
                    txtActuatorValue.Width = Definition.Width;
                }
                if (Definition.LabelWidth != -1)
                {
                    txtlabel.Width = Definition.LabelWidth;
                }
                if (!string.IsNullOrWhiteSpace(Definition.Margin))
                {
                    // The margin is read as four comma-separated numbers in left, top, right,
                    // bottom order; for example, "5,0,5,0" gives Thickness(5,0,5,0). Fewer than
                    // four parts throws, and the catch below logs it.
                    string[] marginParts = Definition.Margin.Split(new[] { ',' });
                    Margin = new Thickness(Convert.ToDouble(marginParts[0]), Convert.ToDouble(marginParts[1]), Convert.ToDouble(marginParts[2]), Convert.ToDouble(marginParts[3]));
                }
                if (!string.IsNullOrEmpty(Definition.MaxLength.ToString()))
                {
                    MaxLength = Definition.MaxLength;
                }
                DataItem.Definition.IsEnumTextControl = true;
                ApplyControlState();
                // XAML bindings resolve against this control's own properties.
                DataContext = this;
                if (DataItem != null)
                {
                    // The control subscribes only after every setting has been applied. Dispose
                    // removes this handler.
                    DataItem.PropertyChanged += OnDataItemPropertyChanged;
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                   Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// The method returns early when there is no device or no dependent item name. The device
        /// is read only when the database node is not selected and the data source is online. The
        /// raw value's number is looked up in the item's enumeration, and the matching item's name
        /// becomes the unit.
        /// </summary>
        private void ReadUnitAsDependentVariable()
        {
            try
            {
                if (Device == null)
                {
                    return;
                }
                if (string.IsNullOrEmpty(Definition.RangeDependantEnumItem))
                {
                    return;
                }
                if (Definition.RangeDependantEnumItem != null && !((Device as DeviceUI).IsDataBaseNodeSelected) && !String.IsNullOrEmpty(Definition.RangeDependantEnumItem) && Device != null && DataItem != null && Device.DataSource != null && Device.DataSource.GetCommunicationStatus() == CommunicationStatus.Online)
                {
                    object rangeValue;

                    // Only a good status with a non-null value is used. For example, a read value
                    // of 2 goes through Convert.ToInt32, and GetEnumItem then looks for the child
                    // whose Value is "2".
                    if (StatusCode.IsGood(Device.Read(Definition.RangeDependantEnumItem, out rangeValue)) && rangeValue != null)
                    {
                        EnumDataItem enumDataItem = new EnumDataItem((VariableDefinition)Device.FDADeviceConfiguration.GetDataItemTag(Definition.RangeDependantEnumItem), Device, Device.ResourceProvider);
                        EnumItemDefinition enumItem = GetEnumItem(enumDataItem.EnumerationDefinition.Name, Convert.ToInt32(rangeValue));
                        SetUnitDataItem(enumItem.Name);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                      Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// The method searches linearly and compares values as strings, so 2 matches "2" but not
        /// "02". It returns null when the enumeration is missing, empty or has no matching child.
        /// </summary>
        private EnumItemDefinition GetEnumItem(string enumName, int value)
        {
            EnumerationDefinition enumeration = Device.FDADeviceConfiguration.GetEnumeration(enumName);
            if (enumeration != null && enumeration.Children != null && enumeration.Children.Count > 0)
            {
                foreach (EnumItemDefinition item in enumeration.Children)
                {
                    if (item.Value == value.ToString())
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The method marks the bound item as hot. OnProcessPropertyChanged sets the flag back to
        /// false when the text box is disabled or after it writes a formatted value.
        /// </summary>
        void OnDataChanged()
        {
            if (DataItem != null)
            {
                DataItem.IsHot = true;
            }
        }

        public override void Close()
        {
            base.Close();
        }

        public override void OnCultureChanged(String culture)
        {
            base.OnCultureChanged(culture);
            this.ApplyLabels();
        }

        /// <summary>
        /// This handler acts only on editable boxes. Space, paste, cut, Backspace and Delete change
        /// the text, and each of them marks the item hot.
        /// </summary>
        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            System.Windows.Controls.TextBox ctrl = sender as System.Windows.Controls.TextBox;
            if (ctrl != null && !ctrl.IsReadOnly)
            {
                if (Key.Space == e.Key)
                {
                    OnDataChanged();
                }
                if (Key.V == e.Key && IsControlKeyDown)//if ctrl+v is pressed after pressing ctrl-key
                {
                    OnDataChanged();
                }
                // The modifiers must equal Control exactly, so Ctrl+Shift+X does not count.
                if (Key.X == e.Key && Keyboard.Modifiers == ModifierKeys.Control)//if ctrl+x is pressed
                {
                    OnDataChanged();
                }
                if (e.Key == Key.Back || e.Key == Key.Delete)
                {
                    OnDataChanged();
                }
            }
        }

        /// <summary>
        /// The paste, cut and delete checks are repeated here on key down, so one keystroke can
        /// call OnDataChanged twice. Setting IsHot to true again leaves it true.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (Key.LeftCtrl == e.Key || Key.RightCtrl == e.Key)
            { IsControlKeyDown = true; }
            else { IsControlKeyDown = false; }

            // The paste check passes with either the recorded Ctrl state or the live modifier
            // state.
            if ((IsControlKeyDown || Keyboard.Modifiers == ModifierKeys.Control) && Key.V == e.Key)//OnKeyUp will not catch this event since V key is pressed after ctrl-key
            {
                OnDataChanged();
            }
            if (Key.X == e.Key && Keyboard.Modifiers == ModifierKeys.Control)//if ctrl+x is pressed
            {
                OnDataChanged();
            }
            if (e.Key == Key.Back || e.Key == Key.Delete)
            {
                OnDataChanged();
            }
            var tb = (System.Windows.Controls.TextBox)sender;
            if (tb != null)
            {
                // A read-only or disabled box swallows every key before any editing below takes
                // place.
                if (tb.IsReadOnly || !tb.IsEnabled)
                {
                    e.Handled = true;
                    return;
                }

                // Numpad plus and minus are inserted at the caret by hand and marked handled, so
                // the text box does not insert them a second time. For example, text "12" with the
                // caret at 0 and Add pressed becomes "+12" with the caret at 1. A selection is not
                // replaced.
                if (e.Key == Key.Add || e.Key == Key.Subtract)
                {
                    string sign = (e.Key == Key.Add) ? "+" : "-";
                    int cursorPos = tb.CaretIndex;
                    tb.Text = tb.Text.Insert(cursorPos, sign);
                    tb.CaretIndex = cursorPos + 1; // Move cursor after sign
                    OnDataChanged();
                    e.Handled = true;
                }
            }

        }

        /// <summary>
        /// PreviewTextInput fires for typed characters before they reach the text, so ordinary
        /// typing marks the item hot.
        /// </summary>
        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            System.Windows.Controls.TextBox ctrl = sender as System.Windows.Controls.TextBox;
            if (ctrl != null && !ctrl.IsReadOnly)
            {
                OnDataChanged();
            }

        }
        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A ClickCount above 2 is a triple click or more, which selects all the text. A double
            // click keeps the text box's default selection.
            if (e.ClickCount > 2)//Select all text within the textbox if triple click occurs
            {
                this.txtActuatorValue.SelectAll();
                this.txtActuatorValue.Focus();
            }
        }

        private void OnDataItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Invoke runs the handler synchronously on the control's UI thread, so it can
                // touch txtActuatorValue whichever thread raised the event. The raising thread
                // waits until the handler finishes.
                this.Dispatcher.Invoke(new System.ComponentModel.PropertyChangedEventHandler(OnProcessPropertyChanged), sender, e);
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Exception captured while dataitem property changed in VATextControl", ex);
            }
        }

        /// <summary>
        /// A Visible change is mirrored onto the control. A UserValue change is captured for
        /// display. A hot flag is cleared at once while the text box is disabled.
        /// </summary>
        private void OnProcessPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DataItem item = sender as DataItem;
            if (item == null || DataItem == null)
            {
                return;
            }
            object displayValue = null;

            if (e.PropertyName == "Visible")
            {
                this.Visible = item.Visible;
            }
            else if (e.PropertyName == "UserValue")
            {
                displayValue = item.UserValue;
            }
            else if (e.PropertyName == "IsHot" && !txtActuatorValue.IsEnabled && DataItem.IsHot)
            {
                DataItem.IsHot = false;
            }
            // The text is updated only when the definition names a formatter and the device
            // returns one. After the text is written from the device value, the hot flag is
            // cleared.
            if (displayValue != null && !String.IsNullOrEmpty(this.Definition.Formatter))
            {
                IValueFormatter valueFormatter = this.Controller.Device.GetFormatter(this.Definition.Formatter);
                if (valueFormatter != null)
                {
                    this.txtActuatorValue.Text = valueFormatter.Format(displayValue, DataItem.Definition.FormatString);
                    item.IsHot = false;
                }
            }
            // The unit is read again on every property change whenever ShowUnit is set and a
            // dependent item is named.
            if (this.Definition.ShowUnit && this.Definition.RangeDependantEnumItem != null)
            {
                ReadUnitAsDependentVariable();
            }
        }

        /// <summary>
        /// The method unsubscribes before disposing the data item so that no further events reach
        /// this control. It then detaches the text-box handlers. base.Dispose runs in every case.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (DataItem != null)
                {
                    DataItem.PropertyChanged -= OnDataItemPropertyChanged;
                    DataItem.Dispose();
                }
                txtActuatorValue.KeyUp -= OnKeyUp;
                this.txtActuatorValue.KeyDown -= OnKeyDown;
                this.txtActuatorValue.PreviewTextInput -= OnPreviewTextInput;
                this.txtActuatorValue.PreviewMouseDown -= OnPreviewMouseDown;
                Resources.Clear();
            }
            base.Dispose(isDisposable);
        }
        #endregion

    }
}
