/*
 * Shows one enumerated device parameter as a combo box of enum items (the data-set value) next to
 * an actuator value box, with two buttons that copy the value one way or the other. Initialize
 * applies layout settings from the definition, parses a protocol-dependent default and subscribes
 * to the data item's user-change and PropertyChanged events. Device-value changes are moved onto
 * the UI thread, re-apply the default selection and recompute the "hot" (device and user values
 * differ) state and the button flags in UpdateConfigurationControls. Writing to the actuator runs
 * a configured Event or Operation, or else asks for confirmation and writes directly, then raises
 * status events. Dispose removes the handlers and disposes the data item.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DPI;
using DPI.Common;
using DPI.Client;
using DPI.Configuration;
using DPI.Core;
using DPI.Data;
using DPI.Controls;
using DPI.Util;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Interaction logic for VAReadWriteSelectControl.xaml
    /// </summary>
    public partial class VAReadWriteSelectControl : DataControl
    {
        /// <summary>
        /// Integer default parsed in Initialize from the data item definition. It stays 0 when no
        /// default is defined or parsing fails, and it is read by Reset, UpdateDataSetValue (as the
        /// null fallback) and InitializeDataSetValue.
        /// </summary>
        int    _DefaultValue;
        /// <summary>
        /// Background captured in Initialize before any configured brush is applied, so
        /// PrepareControlsForRDMSlave can restore it when the item is no longer hot.
        /// </summary>
        Brush _DefaultBackgroundcmbDatasetValue;
        Brush _DefaultBackgroundtxtActuatorValue;
        /// <summary>
        /// Reports only the combo box state, not the state of the buttons.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return cmbDatasetValue.IsEnabled;
            }
            set
            {
                // The setter posts asynchronously to the dispatcher, so reading Enabled right
                // after setting it can still return the old value.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Disabling also disables both buttons. Enabling turns on only the combo box
                    // and leaves the buttons as they were.
                    if (!value)
                    {
                        btnToActuator.IsEnabled = btnToDataSet.IsEnabled = value;
                    }
                    cmbDatasetValue.IsEnabled = value;
                }), null);
            }
        }

        /// <summary>
        /// Passes straight through to the combo box. Setting it raises the combo's
        /// SelectionChanged, which OnSelectionChanged handles.
        /// </summary>
        public object SelectedItem
        {
            get
            {
                return cmbDatasetValue.SelectedItem;
            }
            set
            {
                cmbDatasetValue.SelectedItem = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VAReadWriteSelectControl" /> class.
        /// </summary>
        public VAReadWriteSelectControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes some values.
        /// </summary>
        public override void Initialize()
        {
            try
            {
                base.Initialize();

                // Keep a copy of the default combobox background, so that it can be reused.
                this._DefaultBackgroundcmbDatasetValue = cmbDatasetValue.Background;
                // Both defaults are taken before the configured background below overwrites the
                // combo box brush.
                this._DefaultBackgroundtxtActuatorValue = txtActuatorValue.Background;

                if (!string.IsNullOrEmpty(Definition.Background))
                {
                    BrushConverter bc = new BrushConverter();
                    // BrushConverter accepts named or hex colours. An unparsable string throws
                    // into the catch below, which skips the rest of Initialize, including the
                    // event subscriptions.
                    Brush brush = (Brush)bc.ConvertFrom(Definition.Background);
                    cmbDatasetValue.Background = brush;
                }

                if (!string.IsNullOrWhiteSpace(this.Definition.Margin))
                {
                    string[] marginElements = this.Definition.Margin.Split(new char[] { ',' });
                    this.Margin = new System.Windows.Thickness(Convert.ToDouble(marginElements[0]),
                                                              Convert.ToDouble(marginElements[1]),
                                                              Convert.ToDouble(marginElements[2]),
                                                              Convert.ToDouble(marginElements[3]));
                }

                // Without a data item there is no default, no event subscription, no DataContext
                // and no tooltips.
                if ((null == this.DataItem))
                    return;

                if (!string.IsNullOrEmpty(this.DataItem.Definition.DefaultValue))
                {
                    // Runs before the event hookup, so _DefaultValue is set before any
                    // device-value change can call InitializeDataSetValue.
                    this._DefaultValue = GetDefaultValue(this.DataItem.Definition.DefaultValue);
                }

                if ((null != this.DataItem))
                {
                    // Whenever there is a change in the value in the device, the data item will raise a PropertyChanged event.
                    this.DataItem.Definition.IsEnumTextControl = true;
                    this.DataItem.UserChangedDataItem += new DataItemEventArgs.DataItemValueChangedEventDelegate(OnDataItemUserValueChanged);
                    this.DataItem.PropertyChanged += new PropertyChangedEventHandler(OnDataItemPropertyChanged);
                }

                // Bindings in the markup resolve against this control's own properties.
                this.DataContext = this;
                // Reads Device.ResourceProvider, so a null Device throws here and is logged by the
                // catch.
                ApplyTooltip();
            }
            catch (Exception ex)
            {
                // Log the error...
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                                       Assembly.GetExecutingAssembly().GetName().Name + "." +
                                       MethodInfo.GetCurrentMethod().DeclaringType.Name + "." +
                                       MethodInfo.GetCurrentMethod().Name,
                                       "Exception raised:" + ex.Message, ex);
            }
        }
        /// <summary>
        /// Applies the tooltips.
        /// </summary>
        private void ApplyTooltip()
        {
            this.btnToDataSet.ToolTip = this.Device.ResourceProvider.GetString("res_ActuatorToDataset"); // Upload from actuator (to Data Set)
            this.btnToActuator.ToolTip = this.Device.ResourceProvider.GetString("res_DownloadToActuator"); // Download to actuator
        }

        /// <summary>
        /// Gets the default value.
        /// </summary>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        private int GetDefaultValue(string defaultValue)
        {
            try
            {
                if (!defaultValue.Contains(','))
                {
                    // A plain number is parsed directly, for example "3" gives 3. Non-numeric text
                    // throws and ends in the catch, which returns 0.
                    return Convert.ToInt32(defaultValue);
                }
                // A comma list holds one default per protocol: index 0 for Modbus or Bluetooth, 1
                // for HART and 2 for Fieldbus. For example, "2,5,7" on a HART device gives 5.
                // Without a Device the method returns 0.
                if (defaultValue.Contains(',') && this.Device != null)
                {
                    string[] defaultValueArray = defaultValue.Split(new char[] { ',' });
                    if (defaultValueArray.Count() == 1)
                    {
                        if (!string.IsNullOrEmpty(defaultValueArray[0]))
                        {
                            return Convert.ToInt32(defaultValueArray[0]);
                        }
                    }
                    else if (defaultValueArray.Count() > 1)
                    {
                        // Protocols are matched by substring in this order, so a ProtocolType
                        // containing both "Modbus" and "HART" takes index 0. An empty element, or
                        // a protocol matching none of these, falls through to 0.
                        if (this.Device.Identity.ProtocolType.Contains("Modbus") || this.Device.Identity.ProtocolType.Contains("Bluetooth"))
                        {
                            if (!string.IsNullOrEmpty(defaultValueArray[0]))
                            {
                                return Convert.ToInt32(defaultValueArray[0]);
                            }
                        }
                        else if (this.Device.Identity.ProtocolType.Contains("HART"))
                        {
                            if (!string.IsNullOrEmpty(defaultValueArray[1]))
                            {
                                return Convert.ToInt32(defaultValueArray[1]);
                            }
                        }
                        else if (defaultValueArray.Count() > 2 && this.Device.Identity.ProtocolType.Contains("Fieldbus"))
                        {
                            if (!string.IsNullOrEmpty(defaultValueArray[2]))
                            {
                                return Convert.ToInt32(defaultValueArray[2]);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any conversion failure is logged under the control's definition name, and the
                // method returns 0.
                DPI.Log.Error(string.Format("Error occurred while setting default user {0}", this.Definition.Name));
            }
            return 0;
        }

        /// <summary>
        /// Applies localization to the control.
        /// </summary>
        protected override void ApplyLabels()
        {
            // A label in the control definition overrides the data item's label. Either one is
            // used as a resource key, not as display text.
            string label = !string.IsNullOrEmpty(this.Definition.Label) ? this.Definition.Label : this.DataItem.Definition.Label;
            string labelText = string.Empty;
            // With a prefix, the text becomes the resolved prefix, then the delimiter, then the
            // resolved label; for example, prefix "Valve" with delimiter ": " and label "Mode"
            // gives "Valve: Mode".
            if (!string.IsNullOrWhiteSpace(this.Definition.PrefixLabel))
            {
                labelText += this.Device.ResourceProvider.GetString(this.Definition.PrefixLabel);
                labelText += this.Definition.Delimiter;
            }
            labelText += this.Device.ResourceProvider.GetString(label);
            this.SetLabelText(labelText);
        }

        /// <summary>
        /// Refreshes the on item value change.
        /// </summary>
        private void RefreshOnItemValueChange()
        {
            // The tab header colour is refreshed only after the device operation has completed and
            // the data set has loaded. While InitializeDataSetValue holds IsDataSetValueLoaded
            // false, changes do not recolour the header.
            if (this.Device != null && (this.Device as DeviceUI).IsOperationCompleted && (this.Device as DeviceUI).IsDataSetValueLoaded)
            {
                (this.Device as DeviceUI).GetAndUpdateTabItemHeaderColor(this.Definition);
            }
        }

        /// <summary>
        /// Confirms the value to write.
        /// </summary>
        /// <returns></returns>
        private StatusCode ConfirmValueToWrite()
        {
            // The first case needs an alert, a precondition and a selection. It prompts only when
            // the selected enum value equals the precondition, and returns Bad without prompting
            // when the selection is not a usable EnumItem.
            if (!string.IsNullOrEmpty(this.Definition.AlertMessage) && !string.IsNullOrEmpty(this.Definition.PreCondition) && this.cmbDatasetValue.SelectedItem != null)
            {
                EnumItem enumItem = cmbDatasetValue.SelectedItem as EnumItem;
                if (enumItem != null && enumItem.EnumItemDefinition != null)
                {
                    // For example, with PreCondition "1", selecting value "1" prompts, while
                    // selecting "0" skips to Good with no prompt.
                    if (enumItem.EnumItemDefinition.Value == this.Definition.PreCondition)
                    {
                        return DisplayAlertMessage(this.Definition.AlertMessage);
                    }
                }
                else
                {
                    return StatusCode.Bad;
                }
            }
            //Added to show always alert message with out any precondition.
            else if (!string.IsNullOrEmpty(this.Definition.AlertMessage))
            {
                // Reached when an alert is configured but the precondition is empty or nothing is
                // selected, so the prompt is always shown.
                return  DisplayAlertMessage(this.Definition.AlertMessage);
            }
            else
            {
                //To show while checking from combobox event message.
                EnumItem enumItem = cmbDatasetValue.SelectedItem as EnumItem;
                // With no control-level alert, the selected item's own alert message, if any, is
                // shown instead.
                if (enumItem != null && enumItem.EnumItemDefinition != null && !string.IsNullOrEmpty(enumItem.EnumItemDefinition.AlertMessage))
                {
                    return DisplayAlertMessage(enumItem.EnumItemDefinition.AlertMessage);
                }
            }
            return StatusCode.Good;
        }

        /// <summary>
        /// Displays the VA MessageBox and returns status.
        /// </summary>
        /// <returns></returns>
        private StatusCode DisplayAlertMessage(string alertMessage)
        {
            MessageBoxResult result = VAMessageBox.Show_YesNoHelp(this.Device.ResourceProvider, alertMessage, "res_ApplicationTitle", MessageIcon.StopIcon, true);
            // Only No, Cancel and None block the write. Any other result, such as Yes, counts as
            // confirmation.
            if (result == MessageBoxResult.No || result == MessageBoxResult.Cancel || result == MessageBoxResult.None)
                return StatusCode.Bad;

            return StatusCode.Good;
        }

        /// <summary>
        /// Reset the data item value to default.
        /// </summary>
        /// <param name="dataItem">The data item.</param>
        public override void Reset(DataItem dataItem)
        {
            if (DataItem.Definition.DataType.ToLower().Equals("bool"))
            {
                // A nonzero default maps to true; for example, _DefaultValue 2 gives true.
                bool defaultVal = (_DefaultValue == 0 ? false : true);
                // Compares string forms, so the user value is written only when it differs. A user
                // value stored as "1" does not match "True" and is rewritten as a bool.
                if (this.DataItem.UserValue == null || !(this.DataItem.UserValue.ToString().Equals(defaultVal.ToString())))
                {
                    this.DataItem.SetUserValue(defaultVal);
                }
            }
            else
            {
                // Same string comparison for other types; a user value "3" with default 3 causes
                // no write.
                if (this.DataItem.UserValue == null || (this.DataItem.UserValue.ToString() != _DefaultValue.ToString()))
                {
                    this.DataItem.SetUserValue(_DefaultValue);
                }
            }
        }

        /// <summary>
        /// Updates the value from data set.
        /// </summary>
        /// <param name="dataSetvalue">The data setvalue.</param>
        public override void UpdateDataSetValue(object dataSetvalue)
        {
            // Values of non-text types are trimmed and become strings. String, Ascii and Packed
            // values keep their padding.
            if (dataSetvalue != null && DataItem.Definition.DataType != "String" && DataItem.Definition.DataType != "Ascii" && DataItem.Definition.DataType != "Packed")
            {
                dataSetvalue = dataSetvalue.ToString().Trim();
            }

            if (dataSetvalue == null)
            {
                // A null value falls back to the integer default, not a string.
                dataSetvalue = _DefaultValue;
            }

            if (DataItem.Definition.DataType.ToLower().Equals("bool"))
            {
                // Bool items go through GetValue so text such as "0", "1" or "False" becomes a
                // real bool.
                DataItem.SetUserValue(GetValue(dataSetvalue));
            }
            else
            {
                DataItem.SetUserValue(dataSetvalue);
            }
        }
        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="dataSetvalue">The data setvalue.</param>
        /// <returns></returns>
        private bool GetValue(object dataSetvalue)
        {
            try
            {
                if (dataSetvalue.ToString().Length == 1)
                {
                    // A single character is read as a number: "0" gives false, "1" or "5" gives
                    // true. A single non-digit such as "x" throws and ends in the catch, which
                    // returns true.
                    return (Convert.ToInt16(dataSetvalue) == 0 ? false : true);
                }
                else
                {
                    // Longer text is false only for "false" in any letter case; "true", "10" or
                    // anything else gives true.
                    return !(dataSetvalue.ToString().ToLower() == "false" ? true : false);
                }
            }
            catch (Exception)
            {
                DPI.Log.Error("UpdateDataSetValue:: Exception occurred while updating dataSet value");
                return true;
            }
        }
        /// <summary>
        /// Gets the type of the event.
        /// </summary>
        /// <param name="name">The name of the event</param>
        /// <returns>EventType enumeration</returns>
        public EventType GetEventType(string name)
        {
            EventType eventType = EventType.None;
            // TryParse is case-sensitive here and also accepts numeric strings. On failure it
            // writes default(EventType) into eventType, so the result is the zero-valued member,
            // not necessarily None.
            Enum.TryParse(name, out eventType);
            return eventType;
        }

        /// <summary>
        /// Updates the controls.
        /// </summary>
        private void UpdateConfigurationControls()
        {
            try
            {
                // When a database node is selected, the item is never hot and both transfer flags
                // are off, whatever the values are.
                if (this.Device != null && (this.Device as DeviceUI).IsDataBaseNodeSelected && this.DataItem != null)
                {
                    this.DataItem.IsHot = false;
                    this.DataItem.IsBtnToActuatorEnable = false;
                    this.DataItem.IsBtnToDataSetEnable = false;
                }
                else
                {
                    // The item is hot when both values exist, the user value is not empty and
                    // their string forms differ. For example, device "2" and user "3" enable both
                    // buttons and set IsHot.
                    if (this.DataItem.DeviceValue != null && this.DataItem.UserValue != null && !string.IsNullOrEmpty(this.DataItem.UserValue.ToString()) && !this.DataItem.DeviceValue.ToString().Equals(this.DataItem.UserValue.ToString()))
                    {
                        this.DataItem.IsBtnToActuatorEnable = true;
                        this.DataItem.IsBtnToDataSetEnable = true;
                        this.DataItem.IsHot = true;
                    }
                    else
                    {
                        this.DataItem.IsBtnToActuatorEnable = false;
                        this.DataItem.IsBtnToDataSetEnable = false;
                        this.DataItem.IsHot = false;
                    }
                }
                if (this.DataItem != null)
                {
                    // Applied after the hot computation, so it wins. The to-actuator flag is
                    // cleared in DTM mode when COMDTMUserLevel is 0 or 1, or whenever
                    // WriteProtect.IsWriteEnabled() returns true; the to-data-set flag is left as
                    // computed.
                    if (
                        (DPI.Common.CurrentApplicationType.ISDTM
                        && this.Device != null
                        && this.Device.DataSource != null
                        && this.Device.DataSource.ConnectionProperties != null
                        && this.Device.DataSource.ConnectionProperties.ContainsKey("COMDTMUserLevel")
                        && (Convert.ToInt32(this.Device.DataSource.ConnectionProperties["COMDTMUserLevel"]) == 0 || Convert.ToInt32(this.Device.DataSource.ConnectionProperties["COMDTMUserLevel"]) == 1))
                        || PRINENOR.Controls.WriteProtect.IsWriteEnabled())
                    {
                        this.DataItem.IsBtnToActuatorEnable = false;
                    }
                }

                // The RDM slave preparation runs last, so its flag changes and background colours
                // override everything set above.
                RefreshOnItemValueChange();
                PrepareControlsForRDMSlave();
            }
            catch (InvalidOperationException iserr)
            {
                // InvalidOperationException is logged separately, with its stack trace in the
                // message.
                DPI.Log.ErrorException("InvalidOperationException::: VAReadWriteSelectControl:: UpdateConfigurationControls() :: Exception is raised. :: " + iserr.StackTrace, iserr);
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                                       Assembly.GetExecutingAssembly().GetName().Name + "." +
                                       MethodInfo.GetCurrentMethod().DeclaringType.Name + "." +
                                       MethodInfo.GetCurrentMethod().Name,
                                       "Exception raised" + ex.StackTrace, ex);
            }
        }

        /// <summary>
        /// Initializes the data set value.
        /// </summary>
        private void InitializeDataSetValue()
        {
            if (DataItem != null)
            {
                try
                {
                    (this.Device as DeviceUI).IsDataSetValueLoaded = false;
                    if (DataItem != null)
                    {
                        // The default is applied only when the data item has no user value yet.
                        if (DataItem.UserValue == null)
                        {
                            ObservableCollectionEx<EnumItem> enumItemCollection = cmbDatasetValue.ItemsSource as ObservableCollectionEx<EnumItem>;
                            if (enumItemCollection == null) { (this.Device as DeviceUI).IsDataSetValueLoaded = true; return; }

                            // Finds the enum item whose value converts to an integer equal to
                            // _DefaultValue. A non-integer enum value throws here, and the catch
                            // below logs it.
                            EnumItem item = enumItemCollection.ToList().Where(EI => Convert.ToInt32(EI.Value) == this._DefaultValue).FirstOrDefault();
                            if (item == null) { (this.Device as DeviceUI).IsDataSetValueLoaded = true; return; }

                            // The default is used only when the combo box has no EnumItem selected
                            // and the definition has a nonempty DefaultValue, so the 0 fallback
                            // for a missing default is never applied.
                            if ((!(this.SelectedItem is EnumItem)) && this.DataItem != null && this.DataItem.Definition != null && !String.IsNullOrEmpty(this.DataItem.Definition.DefaultValue))
                            {
                                cmbDatasetValue.SelectedItem = item;
                                DataItem.SetUserValue(item.Value);
                            }
                        }
                    }
                    (this.Device as DeviceUI).IsDataSetValueLoaded = true;
                }
                catch (Exception ex)
                {
                    Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                       Assembly.GetExecutingAssembly().GetName().Name + "." +
                       MethodInfo.GetCurrentMethod().DeclaringType.Name + "." +
                       MethodInfo.GetCurrentMethod().Name,
                       "DataItem is Null", ex);
                }
            }
            else
            {
                Log.Error(Thread.CurrentThread.ManagedThreadId,
                       Assembly.GetExecutingAssembly().GetName().Name + "." +
                       MethodInfo.GetCurrentMethod().DeclaringType.Name + "." +
                       MethodInfo.GetCurrentMethod().Name,
                       "DataItem is Null"); ;
            }
        }

        /// <summary>
        /// Prepares the controls for TEC2000 Modbus slave.
        /// </summary>
        private void PrepareControlsForRDMSlave()
        {
            // For a TEC2000 on Modbus using the RTU slave or offline connection, both transfer
            // flags are cleared and the hot state is shown by yellow backgrounds instead.
            if (this.Device != null && this.Device.Identity.DeviceModel == "TEC2000" && this.Device.Identity.ProtocolType == "Modbus")
            {
                if (this.Device.Identity.ConnectionType == "dpi.modbus.serial.rtuSlave" || this.Device.Identity.ConnectionType == "dpi.modbus.serial.offline")
                {
                    this.DataItem.IsBtnToActuatorEnable = false;
                    this.DataItem.IsBtnToDataSetEnable = false;
                    if (this.DataItem.IsHot)
                    {
                        this.txtActuatorValue.Background = Brushes.Yellow;
                        this.cmbDatasetValue.Background = Brushes.Yellow;
                    }
                    else
                    {
                        this.txtActuatorValue.Background = this._DefaultBackgroundtxtActuatorValue;
                        // Restores the brushes captured in Initialize, which also drops any
                        // Definition.Background applied there.
                        this.cmbDatasetValue.Background = this._DefaultBackgroundcmbDatasetValue;
                    }
                }
            }
        }
        #region Protected Methods
        public override void OnCultureChanged(string culture)
        {
            base.OnCultureChanged(culture);
            // Labels are looked up again so the resource strings follow the new culture.
            ApplyLabels();
        }
        #endregion Protected Methods
        #region Private Methods
        /// <summary>
        /// Called when [data item value changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DPI.Client.DataItemEventArgs"/> instance containing the event data.</param>
        private void OnDataItemUserValueChanged(object sender, DataItemEventArgs eventArgs)
        {
            // Setting SelectedItem raises SelectionChanged. OnSelectionChanged writes back only
            // when the item text differs from the data item's text.
            this.SelectedItem = (this.DataItem as EnumDataItem).CurrentEnumDataValue;
            this.EnumText = this.DataItem.GetDeviceEnumText();
            // The widget display event is raised only once the operation is complete and the data
            // set has loaded.
            if (this.Device != null && (this.Device as DeviceUI).IsOperationCompleted && (this.Device as DeviceUI).IsDataSetValueLoaded)
            {
                // raising event to update widget display text
                (this.Device as DeviceUI).UpdateEventChanges(
                                new Events.WidgetInfo() { EventName = "OnDatasetValueChangeEvent" });
            }
            // Recomputes the hot state and button flags for the new user value.
            UpdateConfigurationControls();
        }

        /// <summary>
        /// Called when [write to actuator click].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void OnWriteToActuatorClick(object sender, RoutedEventArgs e)
        {
            if (this.Device == null)
                return;
            // The communication status is set to 0 before any action or write is attempted.
            this.Device.SetCommunicationStatus(0);
            bool actionSucceeded = false;
            //execute action based on configuration action type
            if (null != this.Controller && null != this.Definition && !string.IsNullOrEmpty(this.Definition.ActionType))
            {
                // ActionType is compared case-sensitively. Only "Event" and "Operation" run an
                // action; any other value goes straight to confirmation.
                if (this.Definition.ActionType.Equals("Event"))
                {
                    actionSucceeded = this.Controller.ExecuteEvent(this.Definition);
                }
                else if (this.Definition.ActionType.Equals("Operation"))
                {
                    actionSucceeded = this.Controller.ExecuteOperation(this.Definition);
                    // Without AutoUpdate, a successful operation marks the item's current Value as
                    // the device value.
                    if (actionSucceeded && !this.Definition.AutoUpdate)
                    {
                        this.DataItem.ForceSetDeviceValue(new ItemValueResult() { Value = this.DataItem.Value });
                    }
                }
            }
            // A successful Event or Operation skips confirmation. actionSucceeded stays true, so
            // the direct write below is also skipped.
            var confirmStatus = actionSucceeded == true ? StatusCode.Good : ConfirmValueToWrite();
            // A direct write needs confirmation, AutoUpdate, and no successful action. For
            // example, a failed Operation with AutoUpdate prompts and then falls back to a direct
            // write.
            if (StatusCode.IsGood(confirmStatus) && this.Definition.AutoUpdate && actionSucceeded == false)
            {
                // This item is written through the controller; all others are written through
                // Device.Write by name with the user value.
                if (this.DataItem.Name.Equals("VA_InputCharacterizationType"))
                {
                    //write items to actuator
                    if (StatusCode.IsGood(this.Controller.WriteItem(this.DataItem)))
                    {
                        // After a successful write, the item's Value is set as the device value,
                        // and UpdateConfigurationControls compares the user value against it.
                        this.DataItem.ForceSetDeviceValue(new ItemValueResult() { Value = this.DataItem.Value });
                        UpdateConfigurationControls();
                    }
                }
                else
                {
                    //write items to actuator
                    if (StatusCode.IsGood(this.Device.Write(this.DataItem.Name, this.DataItem.UserValue)))
                    {
                        this.DataItem.ForceSetDeviceValue(new ItemValueResult() { Value = this.DataItem.Value });
                        UpdateConfigurationControls();
                        if (this.Device != null)
                        {
                            // ActuatorType and ControlMode changes broadcast a status update whose
                            // type is parsed from the item name. ActuatorType also publishes
                            // OnDeviceParamsUpdateEvent carrying the new device value.
                            if (this.DataItem.Name.Equals(EventType.VA_ActuatorType.ToString()) ||
                                this.DataItem.Name.Equals(EventType.VA_ControlMode.ToString()))
                            {
                                (this.Device as DeviceUI).UpdateStatusUpdateEvent(
                                    new Events.StatusInfo() { Type = GetEventType(this.DataItem.Name), Value = this.DataItem.DeviceValue.ToString() });
                                if (this.DataItem.Name.Equals(EventType.VA_ActuatorType.ToString()))
                                {
                                    (this.Device as DeviceUI).UpdateControlEvent.Publish(new Events.WidgetInfo() { EventName = "OnDeviceParamsUpdateEvent", ObjectNode = this.DataItem.DeviceValue.ToString(), ObjectInfo = this.DataItem.Name });
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called when [write to data set click].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void OnWriteToDataSetClick(object sender, RoutedEventArgs e)
        {
            //read items from actuator
            if (this.DataItem.DeviceValue != null && !this.DataItem.DeviceValue.Equals(this.DataItem.UserValue))
            {
                // Uses object Equals, unlike the string comparisons elsewhere, so a boxed 2 and
                // the string "2" count as different and the copy still happens.
                this.DataItem.SetUserValue(this.DataItem.DeviceValue);
            }
        }

        /// <summary>
        /// stores enum selection value to wrapped data item
        /// </summary>
        void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            EnumItem enumItem = SelectedItem as EnumItem;
            // The value is written only when the data item has a Value and the chosen item's text
            // differs from the item's current Text. When the selection was set from the data item
            // itself, the texts match and nothing is written back.
            if (enumItem != null && this.DataItem.Value != null && enumItem.Text.Equals(this.DataItem.Text) == false)
            {
                this.DataItem.SetUserValue(enumItem.Value);
            }
        }

        /// <summary>
        /// Called when [control loaded].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void OnControlLoaded(object sender, RoutedEventArgs e)
        {
            // Runs when the combo box has loaded, so its ItemsSource can be read when the default
            // selection is applied.
            InitializeDataSetValue();
        }

        /// <summary>
        /// Called when [data item value changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs" /> instance containing the event data.</param>
        private void OnDataItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Invoke is synchronous, so the raising thread waits until the UI-thread handler
                // finishes. Exceptions that reach this call are logged here.
                Application.Current.Dispatcher.Invoke(new PropertyChangedEventHandler(OnProcessPropertyChanged), sender, e);
            }
            catch (Exception ex)
            {
                Log.ErrorException("Exception captured while dataitem property changed in ", ex);
            }
        }

        /// <summary>
        /// Called when [process property changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void OnProcessPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DataItem dataItem = sender as DataItem;

            // A missing or null device value is ignored, so clearing the value does not trigger
            // re-initialisation.
            if (null == dataItem || dataItem.DeviceValue == null)
                return;

            // Only DeviceValue changes matter; other property notifications from the data item are
            // dropped.
            if (e.PropertyName == "DeviceValue")
            {
                InitializeDataSetValue();
                this.EnumText = dataItem.GetDeviceEnumText();
                UpdateConfigurationControls();
            }
        }

        #endregion Private Methods

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (null != this.DataItem)
                {
                    this.DataItem.UserChangedDataItem -= OnDataItemUserValueChanged;
                    // The control disposes the data item it wraps, so the item must not be used
                    // elsewhere after this control is disposed.
                    this.DataItem.Dispose();
                }
                // Removes the handlers attached to the combo box and buttons, then clears the
                // control's resources before base disposal.
                this.cmbDatasetValue.SelectionChanged -= new SelectionChangedEventHandler(OnSelectionChanged);
                this.cmbDatasetValue.Loaded -= new RoutedEventHandler(OnControlLoaded);
                this.btnToActuator.Click -= new RoutedEventHandler(OnWriteToActuatorClick);
                this.btnToDataSet.Click -= new RoutedEventHandler(OnWriteToDataSetClick);
                this.Resources.Clear();
            }
            base.Dispose(isDisposable);
        }
    }
}
