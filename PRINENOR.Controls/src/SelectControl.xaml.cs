/*
 * Binds a combo box to an enumerated device data item, keeping the item's user value, the combo
 * selection and a white or yellow background in step. Initialize must run first: it stores the
 * data item, definition and device, parses the default value and subscribes to the data item's
 * user-change and property-change events. Value and device-value changes are moved onto the UI
 * thread. Those changes and the combo box's Loaded event fill in a missing selection from the
 * device value or the default. Combo selections flow back to the data item through SetUserValue.
 * The shared DeviceUI flags IsOperationCompleted and IsDataSetValueLoaded gate the dataset change
 * event and tab header colouring.
 */
using DPI;
using DPI.Client;
using DPI.Common;
using DPI.Controls;
using DPI.Network;
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Timer = System.Timers.Timer;
using System.ComponentModel;
using VA.Core;
using DPI.Localization;
using DPI.Data;
using DPI.Configuration;
using DPI.Util;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Interaction logic for SelectControl.xaml
    /// </summary>
    public partial class SelectControl : DataControl
    {
        /// <summary>
        /// Integer default parsed from the data item definition's DefaultValue by GetDefaultValue.
        /// It stays 0 when none is configured or parsing fails, and it is the fallback used by
        /// Reset, UpdateDataSetValue and InitializeDataSetValue.
        /// </summary>
        private int _DefaultValue;

        #region Constructor
        public SelectControl()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Public properties
        public override bool Enabled
        {
            get { return cmbDatasetValue.IsEnabled; }
            // The setter goes through the dispatcher so callers on any thread can enable or
            // disable the combo box; the getter reads the combo box directly.
            set
            {
                Dispatcher.Invoke(new Action(() => { cmbDatasetValue.IsEnabled = value; }));
            }
        }

        /// <summary>
        /// Passes straight through to the combo box with no dispatcher hop, so WPF requires it to
        /// be used on the UI thread.
        /// </summary>
        public object SelectedItem { get { return cmbDatasetValue.SelectedItem; } set { cmbDatasetValue.SelectedItem = value; } }

        #endregion Public properties

        #region public Methods

        /// <summary>
        /// Must be called before the control is used: later steps read Definition, DataItem and
        /// Device, and base.Initialize runs with them already set.
        /// </summary>
        internal void Initialize(DataItem targetModeDataItem, ControlDefinition definition, IDevice device)
        {
            DataItem = targetModeDataItem;
            Definition = definition;
            Device = device;
            base.Initialize();

            if (!string.IsNullOrEmpty(definition.Background))
            {
                BrushConverter convertString = new BrushConverter();
                // BrushConverter accepts WPF brush strings such as a colour name or a #RRGGBB
                // value and throws on a string it cannot parse.
                Brush newBrush = (Brush)convertString.ConvertFrom(definition.Background);
                cmbDatasetValue.Background = newBrush;
            }

            if (!string.IsNullOrWhiteSpace(definition.Margin))
            {
                var marginParts = definition.Margin.Split(',');
                this.Margin = new Thickness(Convert.ToDouble(marginParts[0]),
                    Convert.ToDouble(marginParts[1]),
                    Convert.ToDouble(marginParts[2]),
                    Convert.ToDouble(marginParts[3]));
            }

            if (!string.IsNullOrEmpty(DataItem.Definition.DefaultValue))
            {
                // Parsed once here so that later resets and fallbacks reuse the integer instead of
                // re-reading the definition.
                _DefaultValue = GetDefaultValue(DataItem.Definition.DefaultValue);
            }

            // These subscriptions are how changes made to the data item elsewhere reach this
            // control; Dispose removes the user-change handler.
            if (DataItem != null)
                DataItem.UserChangedDataItem += OnDataItemUserValueChanged;

            if (DataItem != null)
                DataItem.PropertyChanged += OnDataItemPropertyChanged;

            // XAML bindings resolve against this control's own properties.
            this.DataContext = this;
        }

        /// <summary>
        /// Enum.TryParse is case-sensitive and also accepts numeric strings.
        /// </summary>
        public EventType GetEventType(string name)
        {
            EventType eventType = EventType.None;
            Enum.TryParse<EventType>(name, out eventType);
            return eventType;
        }

        #endregion  public Methods

        #region Private methods

        /// <summary>
        /// Picks the default for the device's protocol from a comma list in which position selects
        /// the protocol: index 0 for Modbus or Bluetooth, 1 for HART and 2 for Fieldbus. For
        /// "5,7,9" a HART device gets 7 and a Fieldbus device gets 9, while "5,7" gives a Fieldbus
        /// device 0. A value without commas, such as "3", applies to every protocol. A comma list
        /// with no device, an unmatched protocol, an empty slot or a conversion error all yield 0.
        /// </summary>
        private int GetDefaultValue(string defaultValue)
        {
            try
            {
                if (!defaultValue.Contains(','))
                {
                    return Convert.ToInt32(defaultValue);
                }
                if (defaultValue.Contains(',') && Device != null)
                {
                    var defaultValues = defaultValue.Split(',');

                    if (defaultValues.Count() == 1)
                    {
                        if (!string.IsNullOrEmpty(defaultValues[0]))
                        {
                            return Convert.ToInt32(defaultValues[0]);
                        }
                    }
                    else if (defaultValues.Count() > 1)
                    {
                        // The protocol checks are substring matches tested in this order, so a
                        // protocol string containing both Modbus and HART takes index 0.
                        if ((Device.Identity.ProtocolType.Contains("Modbus") ||
                              Device.Identity.ProtocolType.Contains("Bluetooth")))
                        {
                            if (!string.IsNullOrEmpty(defaultValues[0]))
                            {
                                return Convert.ToInt32(defaultValues[0]);
                            }
                        }
                        else if (Device.Identity.ProtocolType.Contains("HART"))
                        {
                            if (!string.IsNullOrEmpty(defaultValues[1]))
                            {
                                return Convert.ToInt32(defaultValues[1]);
                            }
                        }
                        else if (defaultValues.Count() > 2 &&
                                 Device.Identity.ProtocolType.Contains("Fieldbus"))
                        {
                            if (!string.IsNullOrEmpty(defaultValues[2]))
                            {
                                return Convert.ToInt32(defaultValues[2]);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Errors are logged and swallowed, so initialization continues with the 0 returned
                // below.
                DPI.Log.Error($"Error occurred while setting default user {Definition.Name}");
            }
            return 0;
        }

        /// <summary>
        /// Builds the label text from the localized prefix, the delimiter and the localized label.
        /// The control definition's label is preferred over the data item's, and with no prefix
        /// only the label text is used.
        /// </summary>
        protected override void ApplyLabels()
        {
            var label = !string.IsNullOrEmpty(Definition.Label) ?
                                                                Definition.Label : DataItem.Definition.Label;


            string toolTip = string.Empty;
            if (!String.IsNullOrWhiteSpace(Definition.PrefixLabel))
            {
                // Add prefix
                toolTip += Device.ResourceProvider.GetString(Definition.PrefixLabel);
                toolTip += Definition.Delimiter;
            }

            // add main label text
            toolTip += Device.ResourceProvider.GetString(label);

            SetLabelText(toolTip);
        }

        /// <summary>
        /// Recolours the owning tab header only after the device operation has completed and
        /// dataset values are loaded, so updates made during loading do not trigger it.
        /// </summary>
        private void RefreshOnItemValueChange()
        {
            if (Device != null && (Device as DeviceUI).IsOperationCompleted && (Device as DeviceUI).IsDataSetValueLoaded)
            {
                (Device as DeviceUI).GetAndUpdateTabItemHeaderColor(Definition);
            }
        }

        /// <summary>
        /// Decides whether a write may go ahead and returns Bad when the user declines a prompt.
        /// With an alert message, a precondition and a selection, a selection lacking an enum
        /// definition is rejected outright, and the prompt appears only when the selected enum
        /// value equals the precondition. An alert message without a precondition or without a
        /// selection always prompts. Otherwise the selected item's own alert message, if any, is
        /// shown.
        /// </summary>
        private StatusCode ConfirmValueToWrite()
        {
            if (!string.IsNullOrEmpty(Definition.AlertMessage) && !string.IsNullOrEmpty(Definition.PreCondition) && cmbDatasetValue.SelectedItem != null)
            {
                var selectedItem = cmbDatasetValue.SelectedItem as EnumItem;
                if (selectedItem == null || selectedItem.EnumItemDefinition == null)
                {
                    return StatusCode.Bad;
                }
                if (selectedItem.EnumItemDefinition.Value == Definition.PreCondition)
                {
                    return DisplayAlertMessage(Definition.AlertMessage);
                }
            }
            else if (!string.IsNullOrEmpty(Definition.AlertMessage))
            {
                return DisplayAlertMessage(Definition.AlertMessage);
            }
            else
            {
                var selectedItem = cmbDatasetValue.SelectedItem as EnumItem;
                if (selectedItem != null && selectedItem.EnumItemDefinition != null && !string.IsNullOrEmpty(selectedItem.EnumItemDefinition.AlertMessage))
                {
                    return DisplayAlertMessage(selectedItem.EnumItemDefinition.AlertMessage);
                }
            }
            return StatusCode.Good;
        }

        private StatusCode DisplayAlertMessage(string alertMessage)
        {
            MessageBoxResult result = VAMessageBox.Show_YesNoHelp(Device.ResourceProvider, alertMessage, "res_ApplicationTitle", MessageIcon.StopIcon, true);
            // Yes maps to Good; No, Cancel and None map to Bad, and any other result counts as
            // Good.
            if (result == MessageBoxResult.No || result == MessageBoxResult.Cancel || result == MessageBoxResult.None)
            {
                return StatusCode.Bad;
            }
            return StatusCode.Good;
        }

        /// <summary>
        /// Restores the control's data item to _DefaultValue, converted to a bool for bool items (0
        /// is false, anything else true). The comparison is on string forms, so a stored 3 and a
        /// default of 3 match and no write is made.
        /// </summary>
        public override void Reset(DataItem dataItem)
        {
            if (DataItem.Definition.DataType.ToLower().Equals("bool"))
            {
                bool target = (_DefaultValue == 0) ? false : true;
                if (DataItem.UserValue == null || !DataItem.UserValue.ToString().Equals(target.ToString()))
                {
                    DataItem.SetUserValue(target);
                }
            }
            else
            {
                if (DataItem.UserValue == null ||
                    DataItem.UserValue.ToString() != _DefaultValue.ToString())
                {
                    DataItem.SetUserValue(_DefaultValue);
                }
            }
        }

        /// <summary>
        /// If dataset has null value (i.e )change dataset to default value
        /// </summary>
        /// <param name="dataSetvalue"></param>
        public override void UpdateDataSetValue(object dataSetvalue)
        {
            // A null value takes the configured default. For example, null with _DefaultValue 2
            // writes 2 unless the user value already prints as "2".
            if (dataSetvalue == null)
            {
                dataSetvalue = _DefaultValue;
            }

            // The value is written only when the string forms differ, so a stored int 3 and an
            // incoming "3" count as equal.
            if ((DataItem.UserValue == null ||
                 DataItem.UserValue.ToString() != dataSetvalue.ToString()))
            {
                if (DataItem.Definition.DataType.ToLower().Equals("bool"))
                {
                    DataItem.SetUserValue(dataSetvalue);
                }
                else
                {
                    DataItem.SetUserValue(dataSetvalue);
                }
            }
        }

        /// <summary>
        /// Maps the device value to the display text of the matching combo entry by integer
        /// comparison. It returns an empty string when the items source is not an
        /// ObservableCollectionEx&lt;EnumItem&gt;, when there is no device value, or when nothing
        /// matches.
        /// </summary>
        private string GetDeviceEnumText()
        {
            var dataSource = cmbDatasetValue.ItemsSource as ObservableCollectionEx<EnumItem>;
            if (dataSource == null || DataItem == null || DataItem.DeviceValue == null)
            {
                return string.Empty;
            }
            
            var enumItem = dataSource.ToList().Where(EI => Convert.ToInt32(EI.Value) == Convert.ToInt32(DataItem.DeviceValue)).FirstOrDefault();
            if (enumItem != null)
            {
                return enumItem.Text;
            }
            return string.Empty;
        }

        /// <summary>
        /// Runs synchronously on the application dispatcher. When a database node is selected, the
        /// hot flag is cleared before the tab header colour refresh, and exceptions are logged
        /// rather than rethrown.
        /// </summary>
        private void UpdateConfigurationControls()
        {
            try
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action
                    (
                        delegate
                        {
                            if (Device != null && (Device as DeviceUI).IsDataBaseNodeSelected)
                            {
                                DataItem.IsHot = false;
                            }

                            RefreshOnItemValueChange();
                        }));
            }
            catch (InvalidOperationException inEx)
            {
                DPI.Log.ErrorException(
                                            "InvalidOperationException::: SelectControl:: UpdateConfigurationControls() :: Exception is raised. :: " +
                                            inEx.StackTrace, inEx);
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                                          Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                                          "Exception raised" + ex.StackTrace, ex);
            }
        }

        /// <summary>
        /// If selected dataset is null, initialize dataset with default value i.e PNT value
        /// </summary>
        private void InitializeDataSetValue()
        {
            if (DataItem == null)
            {
                return;
            }


            // Only a missing user value is filled in; an existing one is kept.
            // IsDataSetValueLoaded is cleared while this runs so that OnDataItemUserValueChanged
            // and RefreshOnItemValueChange, which check it, do nothing if SetUserValue below
            // reaches them. Every return path sets the flag back to true.
            if (DataItem.UserValue == null)
            {
                (Device as DeviceUI).IsDataSetValueLoaded = false;
                int deviceValue;
                var dataSource = cmbDatasetValue.ItemsSource as ObservableCollectionEx<EnumItem>;
                if (dataSource == null)
                {
                    (Device as DeviceUI).IsDataSetValueLoaded = true;
                    return;
                }
                EnumItem selectedEnumItem = null;
                // The device value wins when it parses as an integer, so DeviceValue "2" selects
                // the entry whose Value is 2; otherwise the entry equal to _DefaultValue is
                // chosen.
                if (DataItem != null && DataItem.DeviceValue != null && Int32.TryParse(DataItem.DeviceValue.ToString(), out deviceValue))
                {
                    selectedEnumItem = dataSource.Where(EI => Convert.ToInt32(EI.Value) == deviceValue).ToList().FirstOrDefault();
                }
                else
                {
                    selectedEnumItem = dataSource.Where(EI => Convert.ToInt32(EI.Value) == _DefaultValue).ToList().FirstOrDefault();
                }

                // When no entry matches, the user value stays null.
                if (selectedEnumItem == null)
                {
                    (Device as DeviceUI).IsDataSetValueLoaded = true;
                    return;
                }

                // An existing EnumItem selection is kept; only an empty or non-enum selection is
                // replaced and written back.
                if (!(SelectedItem is EnumItem) && DataItem != null && DataItem.Definition != null)
                {
                    cmbDatasetValue.SelectedItem = selectedEnumItem;
                    DataItem.SetUserValue(selectedEnumItem.Value);
                }
                (Device as DeviceUI).IsDataSetValueLoaded = true;
            }
        }

        #endregion Private methods

        #region Protected methods

        public override void OnCultureChanged(String culture)
        {
            // The labels are reapplied after the base handling so their text is resolved again in
            // the new culture.
            base.OnCultureChanged(culture);
            ApplyLabels();
        }

        #endregion Protected methods

        #region Event handlers

        /// <summary>
        /// Mirrors a user-value change into the combo box and EnumText. OnDatasetValueChangeEvent
        /// is raised through DeviceUI only once the operation is complete and values are loaded, so
        /// the initial fill in InitializeDataSetValue does not raise it.
        /// </summary>
        private void OnDataItemUserValueChanged(object sender, DataItemEventArgs eventArgs)
        {
            SelectedItem = (DataItem as VAEnumDataItem).CurrentEnumDataValue;
            EnumText = GetDeviceEnumText();
            if (Device != null && ((Device as DeviceUI).IsOperationCompleted && (Device as DeviceUI).IsDataSetValueLoaded))
            {
                var deviceUI = Device as DeviceUI;
                deviceUI.UpdateEventChanges(new PRINENOR.Controls.Events.WidgetInfo { EventName = "OnDatasetValueChangeEvent" });
            }
            UpdateConfigurationControls();
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            // A missing sender, selection or data item is logged and ignored.
            if (cmb == null || cmb.SelectedItem == null || DataItem == null)
            {
                DPI.Log.Error("SelectControl:: OnComboSelectionChanged : Failed to typecast as sender as ComboBox. ComboBox is Null");
                return;
            }
            var cmbEnumItem = ((ComboBox)sender).SelectedItem as EnumItem;
            if (cmbEnumItem != null)
            {
                EnumItem ei = ((VAEnumDataItem)(object)DataItem).GetCurrentDataItem();
                // Writes only when the choice differs from the data item's current enum item,
                // which avoids writing a value the data item already holds.
                if (cmbEnumItem != null && cmbEnumItem != ei)
                {
                    DataItem.SetUserValue(cmbEnumItem);
                }

                // When the chosen value matches the device value in string form, the hot flag is
                // cleared because user and device now agree.
                if (cmbEnumItem != null && DataItem.DeviceValue != null && DataItem.DeviceValue.ToString().Equals(cmbEnumItem.Value.ToString()))
                {
                    if (DataItem.IsHot)
                        DataItem.IsHot = false;
                }
            }

            if (Device == null)
            {
                DPI.Log.Error(string.Format("SelectControl :: OnComboSelectionChanged : OnComboSelectionChanged event failed for definition {0}. Device is Null", Definition));
                return;

            }

            // Recolouring runs only when a device is present, and the controller refresh also
            // needs a controller and a definition.
            UpdateComboItems();

            if (Controller != null && Definition != null)
            {
                Controller.RefreshAsync();
            }
        }

        /// <summary>
        /// Colours the combo box only while there is a user value but no device value: white when a
        /// realized item's value matches the user value, yellow otherwise. Items whose container
        /// has not been generated yet are skipped.
        /// </summary>
        protected void UpdateComboItems()
        {
            try
            {
                if (cmbDatasetValue != null && cmbDatasetValue.Items != null)
                {
                    foreach (EnumItem item in cmbDatasetValue.Items)
                    {
                        if (item != null)
                        {
                            var itemName = item.Name;
                            if (((ComboBoxItem)cmbDatasetValue.ItemContainerGenerator.ContainerFromItem(item)) != null
                                && DataItem.DeviceValue == null
                                && DataItem.UserValue != null)
                            {
                                if (item.Value.ToString() == DataItem.UserValue.ToString())
                                {
                                    cmbDatasetValue.Background = new SolidColorBrush(Colors.White);
                                }
                                else
                                {
                                    cmbDatasetValue.Background = new SolidColorBrush(Colors.Yellow);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException("SelectControl :: UpdateComboItems : Failed to Update ComboBox", ex);
            }
        }

        private void OnControlLoaded(object sender, RoutedEventArgs e)
        {
            // Fills in the initial selection once the combo box has loaded.
            InitializeDataSetValue();
        }

        private void OnDataItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                // Dispatcher.Invoke runs the handler on the thread that owns this control and
                // blocks the raising thread until it finishes, so combo box and background updates
                // happen on the owning thread.
                Dispatcher.Invoke(new PropertyChangedEventHandler(OnProcessPropertyChanged), new object[] { sender, e });
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException("Exception captured while dataitem property changed in ", ex);
            }
        }

        private void OnProcessPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            DataItem dataitem = sender as DataItem;

            if (dataitem == null)
            {
                return;
            }

            // Only value and device-value changes matter; other property names are ignored.
            if (e.PropertyName == "Value" || e.PropertyName == "DeviceValue")
            {
                InitializeDataSetValue();

                EnumText = GetDeviceEnumText();

                UpdateConfigurationControls();

                if (dataitem.Value == null || dataitem.DeviceValue == null)
                {
                    return;
                }

                // The background is white when value and device value print the same and yellow
                // when they differ; for example, 3 and 3 give white and 3 and 4 give yellow. This
                // step is skipped while either value is null.
                cmbDatasetValue.Background = dataitem.Value.ToString().Equals(dataitem.DeviceValue.ToString())
                    ? new SolidColorBrush(Colors.White)
                    : new SolidColorBrush(Colors.Yellow);
            }
        }

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // The control owns its data item: the user-change handler is removed and then the
                // data item itself is disposed along with the control.
                if (DataItem != null)
                {
                    DataItem.UserChangedDataItem -= OnDataItemUserValueChanged;
                    DataItem.Dispose();
                }
                cmbDatasetValue.SelectionChanged -= OnSelectionChanged;
                cmbDatasetValue.Loaded -= OnControlLoaded;
                Resources.Clear();
            }
            base.Dispose(isDisposable);
        }

        #endregion Event handlers
    }
}
