namespace PRINENOR.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using DPI.Client;
    using DPI.Common;
    using DPI.Controls;
    using DPI.Data;
    using DPI.Network;
    using DPI.Util;
    using VA.Core;

    /// <summary>
    /// Interaction logic for MultiSelectCombobox.xaml
    /// </summary>
    public partial class MultiSelectComboBox : DataControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiSelectComboBox"/> class.
        /// </summary>
        public MultiSelectComboBox()
        {
            this.InitializeComponent();
            // _NodeList must exist before ItemsSource or SelectedItems is set, because their
            // change callbacks read it.
            _NodeList = new ObservableCollection<SelectionNode>();
        }

        #endregion Constructor

        #region Public Declaration Zone

        /// <summary>
        /// Dependancy property for ItemsSource.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(System.Collections.Generic.IEnumerable<object>), typeof(MultiSelectComboBox), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnItemsSourceChanged)));

        /// <summary>
        /// Dependancy property for SelectedItems.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register("SelectedItems", typeof(ObservableCollection<EnumItem>), typeof(MultiSelectComboBox), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnSelectedItemsChanged)));

        /// <summary>
        /// Dependancy property for NotSelectedItems.
        /// </summary>
        public static readonly DependencyProperty NotSelectedItemsProperty = DependencyProperty.Register("NotSelectedItems", typeof(ObservableCollection<EnumItem>), typeof(MultiSelectComboBox), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnSelectedItemsChanged)));

        /// <summary>
        /// Dependency property for text.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(MultiSelectComboBox), new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// Dependency property for default text.
        /// </summary>
        public static readonly DependencyProperty DefaultTextProperty = DependencyProperty.Register("DefaultText", typeof(string), typeof(MultiSelectComboBox), new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// Gets or sets for SelectedItem.
        /// </summary>
        public object SelectedItem
        {
            // Reads and writes the inner combo box's selection directly. This is not a dependency
            // property, so it cannot be the target of a binding.
            get { return cmbDatasetValue.SelectedItem; }
            set { cmbDatasetValue.SelectedItem = value; }
        }

        /// <summary>
        /// Gets or sets the list items.
        /// </summary>
        public IEnumerable<object> ItemsSource
        {
            // The getter casts to IEnumerable<EnumItem>. The value must therefore be a sequence of
            // EnumItem at run time, or the cast throws InvalidCastException.
            get { return (IEnumerable<EnumItem>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// Gets or sets the SelectedItems.
        /// </summary>
        public ObservableCollection<EnumItem> SelectedItems
        {
            get { return (ObservableCollection<EnumItem>)GetValue(SelectedItemsProperty); }
            set { SetValue(SelectedItemsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the NotSelectedItems.
        /// </summary>
        public ObservableCollection<EnumItem> NotSelectedItems
        {
            get { return (ObservableCollection<EnumItem>)GetValue(NotSelectedItemsProperty); }
            set { SetValue(NotSelectedItemsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Gets or sets the default text.
        /// </summary>
        public string DefaultText
        {
            get { return (string)GetValue(DefaultTextProperty); }
            set { SetValue(DefaultTextProperty, value); }
        }

        #endregion Public Declaration Zone

        #region Private Declaration

        /// <summary>
        /// collection of value.
        /// </summary>
        private ObservableCollection<SelectionNode> _NodeList;

        #endregion Private Declaration

        #region Helper methods

        /// <summary>
        /// Called when [items source changed].
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MultiSelectComboBox combobox = (MultiSelectComboBox)d;
            // Every new source rebuilds all nodes unticked. Ticks return only when SelectedItems
            // is applied again.
            combobox.DisplayInControl();
        }
        
        /// <summary>
        /// Called when [SelectedItems Changed].
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnSelectedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MultiSelectComboBox combobox = (MultiSelectComboBox)d;
            // NotSelectedItems shares this callback. Nodes are ticked before SetText, so the text
            // reflects the new ticks.
            combobox.SelectNodes();
            combobox.SetText();
        }

        /// <summary>
        /// selection changed by check box click event.
        /// </summary>
        /// <param name="sender">checkbox.</param>
        /// <param name="e">RoutedEventArgs event.</param>
        private void OnCheckBoxClick(object sender, RoutedEventArgs e)
        {
            // IsChecked binds two-way by default, so the node's IsSelected already holds the new
            // state when Click is raised.
            CheckBox checkBox = (CheckBox)sender;
            this.CheckSelctedBit(checkBox);
        }

        /// <summary>
        /// Bitwise operations on checkbox click.
        /// </summary>
        /// <param name="checkBox">Check box.</param>
        private void CheckSelctedBit(CheckBox checkBox)
        {
            // SetSelectedItems must run first. Assigning a new NotSelectedItems fires the shared
            // callback, which enumerates SelectedItems.
            this.SetSelectedItems();
            this.SetNotSelectedItems();
            this.SetText();
            // Options are matched by display text, so every option sharing the clicked text writes
            // a value.
            foreach (EnumItem item in this.SelectedItems)
            {
                if (item.Text == checkBox.Content.ToString())
                {
                    // Position 3 gives 1u << 3 = 8. C# uses only the low five bits of a uint shift
                    // count, so Position 32 acts as 0.
                    uint bitvalue = Convert.ToUInt32(1u << item.Position);

                    // A null IsChecked converts to 0 and clears the bit.
                    if (Convert.ToInt16(checkBox.IsChecked) == 0)
                    {
                        // Example: value 13 (1101) with bit value 4 gives 13 & ~4 = 9.
                        // Setting bit value 2 instead gives 13 | 2 = 15.
                        bitvalue = (Convert.ToUInt32(this.DataItem.UserValue ?? this.DataItem.DeviceValue)) & (~bitvalue);
                    }
                    else
                    {
                        bitvalue = (Convert.ToUInt32(this.DataItem.UserValue ?? this.DataItem.DeviceValue)) | bitvalue;
                    }
                    // The value is built from the user value, or DeviceValue while there is none,
                    // so each click keeps the bits the earlier clicks changed.
                    this.DataItem.SetUserValue(bitvalue);
                }
            }

            // A ticked option is found in SelectedItems above. A cleared option is found here.
            foreach (EnumItem item in NotSelectedItems)
            {
                if (item.Text == checkBox.Content.ToString())
                {
                    uint bitvalue = Convert.ToUInt32(1u << item.Position);

                    if (Convert.ToInt16(checkBox.IsChecked) == 0)
                    {
                        bitvalue = (Convert.ToUInt32(this.DataItem.UserValue ?? this.DataItem.DeviceValue)) & (~bitvalue);
                    }
                    else
                    {
                        bitvalue = Convert.ToUInt32(this.DataItem.UserValue ?? this.DataItem.DeviceValue) | bitvalue;
                    }

                    this.DataItem.SetUserValue(bitvalue);
                }
            }
        }

        /// <summary>
        /// This event handler will be executed on data item value change.
        /// </summary>
        /// <param name="sender">self</param>
        /// <param name="eventArgs">data item event args</param>
        private void OnDataItemUserValueChanged(object sender, DataItemEventArgs eventArgs)
        {
            // DataItem must be a VAEnumDataItem. Otherwise the cast yields null and the member
            // access throws.
            this.SelectedItem = ((this.DataItem as VAEnumDataItem).CurrentEnumDataValue);
            EnumText = GetDeviceEnumText();

            // The change event is raised only after the operation has completed and dataset values
            // are loaded, which keeps it silent while InitializeDataSetValue is loading.
            if (this.Device != null && (this.Device as DeviceUI).IsOperationCompleted && (this.Device as DeviceUI).IsDataSetValueLoaded)
            {
                (this.Device as DeviceUI).UpdateEventChanges(new Events.WidgetInfo
                {
                    EventName = "OnDatasetValueChangeEvent"
                });
            }

            this.UpdateConfigurationControls();
        }

        /// <summary>
        /// This event will raised on data item value change.
        /// </summary>
        /// <param name="sender">self</param>
        /// <param name="e">property change event args</param>
        private void OnDataItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Invoke runs the handler synchronously on the UI thread and blocks the caller.
                // Exceptions from the handler surface here and are only logged.
                this.Dispatcher.Invoke(new PropertyChangedEventHandler(this.OnProcessPropertyChanged), sender, e);
            }
            catch (System.Exception ex)
            {
                DPI.Log.ErrorException("Exception captured while dataitem property changed in ", ex);
            }
        }

        /// <summary>
        /// This event will raised on data item property value change and enum value for control is set here.
        /// </summary>
        /// <param name="sender">self</param>
        /// <param name="e">property change event args</param>
        private void OnProcessPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is DataItem))
            {
                return;
            }

            // Only Value and DeviceValue rebuild the ticks. Other property names are ignored.
            if (e.PropertyName == "Value" || e.PropertyName == "DeviceValue")
            {
                if (this.Dispatcher.CheckAccess())
                {
                    DataItem item = sender as DataItem;
                    // This replaces the node list set by DisplayInControl. GetDeviceEnumText and
                    // InitializeDataSetValue find the enumeration only when it is an
                    // ObservableCollectionEx<EnumItem>.
                    this.cmbDatasetValue.ItemsSource = (item as VAEnumDataItem).Enumeration;
                    ObservableCollection<EnumItem> collection = new ObservableCollection<EnumItem>();

                    // An option is ticked when its Position bit is set in DeviceValue. For
                    // example, 5 (101) ticks positions 0 and 2. A null DeviceValue leaves the
                    // collection empty.
                    foreach (EnumItem enumItem in (item as VAEnumDataItem).Enumeration)
                    {
                        if (item.DeviceValue != null)
                        {
                            long deviceValue = 0;
                            // A DeviceValue that does not parse as long leaves the whole method.
                            // SelectedItems, the dataset initialization and the refresh below are
                            // all skipped.
                            if (!long.TryParse(item.DeviceValue.ToString(), out deviceValue))
                            {
                                return;
                            }

                            // Keeps the low 32 bits to match the uint written on click. For
                            // example, -1 becomes 4294967295.
                            deviceValue = (deviceValue & 0xFFFFFFFF);
                            // 1 << Position is an int. Position 31 widens to a negative long, but
                            // the masked value still isolates bit 31.
                            deviceValue = deviceValue & (1 << enumItem.Position);
                            if (deviceValue != 0)
                            {
                                collection.Add(enumItem);
                            }
                        }
                    }

                    // Assigning a new collection fires OnSelectedItemsChanged, which ticks the
                    // matching nodes and refreshes Text. Bits the device cleared are unticked first.
                    foreach (SelectionNode node in this._NodeList)
                    {
                        node.IsSelected = false;
                    }

                    SelectedItems = collection;
                }

                // Runs after the inner ItemsSource holds the enumeration, which
                // InitializeDataSetValue searches.
                this.InitializeDataSetValue();
                EnumText = GetDeviceEnumText();
                this.UpdateConfigurationControls();
            }
        }

        /// <summary>
        /// Initialize the control
        /// </summary>
        /// <param name="permitedModeDataItem">relevant data item</param>
        /// <param name="definition">control definition</param>
        /// <param name="device">current device</param>
        internal void Initialize(DataItem permitedModeDataItem, ControlDefinition definition, IDevice device)
        {
            this.DataItem = permitedModeDataItem;
            this.Definition = definition;
            this.Device = device;
            this.Initialize();

            // Margin is four comma-separated numbers in left, top, right, bottom order, parsed
            // with the current culture. Fewer parts throw IndexOutOfRangeException, and
            // non-numeric parts throw FormatException.
            if (!string.IsNullOrWhiteSpace(definition.Margin))
            {
                var marginCoordinates = definition.Margin.Split(',');
                this.Margin = new Thickness(Convert.ToDouble(marginCoordinates[0]), Convert.ToDouble(marginCoordinates[1]), Convert.ToDouble(marginCoordinates[2]), Convert.ToDouble(marginCoordinates[3]));
            }

            // Makes the ComboBox Text binding in the XAML resolve to this control's Text property.
            this.DataContext = this;
        }

        /// <summary>
        /// To refresh the data set value control.
        /// </summary>
        private void UpdateConfigurationControls()
        {
            try
            {
                if (this.Device != null && (this.Device as DeviceUI).IsDataBaseNodeSelected)
                {
                    this.DataItem.IsHot = false;
                }

                this.RefreshOnItemValueChange();
            }
            catch (InvalidOperationException ex)
            {
                DPI.Log.ErrorException("InvalidOperationException::: MultiSelectComboBox:: UpdateConfigurationControls() :: Exception is raised. :: " + ex.StackTrace, ex);
            }
            catch (System.Exception ex)
            {
                DPI.Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised" + ex.StackTrace, ex);
            }
        }

        /// <summary>
        /// Update tab item header with dirty status
        /// </summary>
        private void RefreshOnItemValueChange()
        {
            if (this.Device != null && (this.Device as DeviceUI).IsOperationCompleted && (this.Device as DeviceUI).IsDataSetValueLoaded)
            {
                (this.Device as DeviceUI).GetAndUpdateTabItemHeaderColor(this.Definition);
            }
        }

        /// <summary>
        /// Getting text for enum value
        /// </summary>
        /// <returns>return enum text</returns>
        private string GetDeviceEnumText()
        {
            // Returns empty unless the inner ItemsSource is the raw enumeration rather than the
            // node list.
            var enumList = this.cmbDatasetValue.ItemsSource as ObservableCollectionEx<EnumItem>;

            if (enumList == null || this.DataItem == null || this.DataItem.DeviceValue == null)
            {
                return string.Empty;
            }

            // Matches a whole Value, not single bits. A DeviceValue with several bits set finds
            // text only if one option's Value equals it exactly. Values that do not convert to int
            // throw.
            var enumFromList = enumList.ToList().Where(EI => System.Convert.ToInt32(EI.Value) == System.Convert.ToInt32(this.DataItem.DeviceValue)).FirstOrDefault();
            if (enumFromList != null)
            {
                return enumFromList.Text;
            }

            return string.Empty;
        }

        /// <summary>
        /// Initializes the dataset vlaue to control and device.
        /// </summary>
        private void InitializeDataSetValue()
        {
            if (this.DataItem == null)
            {
                return;
            }

            // Does nothing when a user value is already present.
            if (this.DataItem.UserValue == null)
            {
                // Device must be a DeviceUI. IsDataSetValueLoaded is cleared next and set true
                // again on every exit below.
                int deviceValue;

                (this.Device as DeviceUI).IsDataSetValueLoaded = false;

                var enumList = this.cmbDatasetValue.ItemsSource as ObservableCollectionEx<EnumItem>;
                if (enumList == null)
                {
                    (this.Device as DeviceUI).IsDataSetValueLoaded = true;
                    return;
                }

                EnumItem itemSelected = null;

                if (this.DataItem != null && this.DataItem.DeviceValue != null)
                {
                    // A DeviceValue that is not an int finds no match, and the method returns.
                    if (int.TryParse(this.DataItem.DeviceValue.ToString(), out deviceValue))
                    {
                        itemSelected = enumList.ToList().Where(EI => System.Convert.ToInt32(EI.Value) == deviceValue).FirstOrDefault();
                    }
                }

                if (itemSelected == null)
                {
                    (this.Device as DeviceUI).IsDataSetValueLoaded = true;
                    return;
                }

                // The initial value is pushed as a user value only when no EnumItem is selected in
                // the inner combo box and the data item has a definition.
                if (!(this.SelectedItem is EnumItem) && this.DataItem != null && this.DataItem.Definition != null)
                {
                    this.cmbDatasetValue.SelectedItem = itemSelected;
                    this.DataItem.SetUserValue(itemSelected.Value);
                }

                (this.Device as DeviceUI).IsDataSetValueLoaded = true;
            }
        }

        /// <summary>
        /// select nodes
        /// </summary>
        private void SelectNodes()
        {
            // SelectedItems must not be null. This only sets IsSelected to true, matching by text,
            // and leaves nodes absent from SelectedItems as they are.
            foreach (EnumItem item in this.SelectedItems)
            {
                var selectNode = this._NodeList.FirstOrDefault(i => i.ItemName == item.Text);
                if (selectNode != null)
                {
                    selectNode.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// to set selected control enum items.
        /// </summary>
        private void SetSelectedItems()
        {
            // A new collection, which fires the change callback, is assigned only when none
            // exists. Later calls refill the same instance, and that raises no property callback.
            if (this.SelectedItems == null)
            {
                this.SelectedItems = new ObservableCollection<EnumItem>();
            }

            this.SelectedItems.Clear();
            foreach (SelectionNode node in this._NodeList)
            {
                if (node.IsSelected)
                {
                    this.SelectedItems.Add(node.Item);
                }
            }
        }
        
        /// <summary>
        /// to set not Selected Items.
        /// </summary>
        private void SetNotSelectedItems()
        {
            // Assigning here also runs the SelectedItems callback, so SelectedItems must already
            // be set.
            if (this.NotSelectedItems == null)
            {
                this.NotSelectedItems = new ObservableCollection<EnumItem>();
            }

            this.NotSelectedItems.Clear();
            foreach (SelectionNode node in this._NodeList)
            {
                if (!node.IsSelected)
                {
                    this.NotSelectedItems.Add(node.Item);
                }
            }
        }

        /// <summary>
        /// To display the control combobox items.
        /// </summary>
        private void DisplayInControl()
        {
            this._NodeList.Clear();
            // ItemsSource must not be null when it changes, or the foreach throws.
            foreach (EnumItem enumItem in this.ItemsSource)
            {
                SelectionNode node = new SelectionNode(enumItem);
                this._NodeList.Add(node);
            }

            this.cmbDatasetValue.ItemsSource = this._NodeList;
        }

        /// <summary>
        /// To set comboBox text field.
        /// </summary>
        private void SetText()
        {
            // Lists ticked names in node order, so ticks on A and C give "A,C". When SelectedItems
            // is null, Text keeps its earlier value unless that value is empty.
            if (this.SelectedItems != null)
            {
                StringBuilder sb = new StringBuilder();

                foreach (SelectionNode node in _NodeList)
                {
                    if (node.IsSelected)
                    {
                        sb.Append(node.ItemName);
                        sb.Append(',');
                    }
                }

                // TrimEnd also removes commas at the end of the last name.
                this.Text = sb.ToString().TrimEnd(new char[] { ',' });
            }

            if (string.IsNullOrEmpty(this.Text))
            {
                // DefaultText is shown when nothing is ticked.
                this.Text = this.DefaultText;
            }
        }
        #endregion
    }
}
