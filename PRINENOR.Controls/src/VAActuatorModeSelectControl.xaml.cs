/*
 * Shows a combo box of actuator modes inside the DataControl framework, and turns the controller's
 * "Apply" button on or off depending on how the chosen mode compares with the device's reported
 * actuator mode state. Initialize applies margin and width from the control definition, hooks the
 * bound data item's PropertyChanged event and makes the control its own DataContext. Data item
 * changes are handed to the control's dispatcher, and only Visible is mirrored from them.
 * Selection changes go from OnSelectionChanged to ActuatorModeCheck, which picks a state data item
 * by connection type, protocol and model before comparing. Dispose detaches both the data item
 * handler and the combo box handler.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace PRINENOR.Controls
{
    using DPI.Client;
    using DPI.Common;
    using DPI.Configuration;
    using DPI.Controls;
    using DPI.Data;
    using DPI.UI;

    public partial class VAActuatorModeSelectControl : DataControl
    {
      

        /// <summary>
        /// Exposes the combo box's current selection, which is null when nothing is selected.
        /// </summary>
        public object SelectedItem
        {
            get 
            {
                return cmbActuatorValue.SelectedItem; 
            }
        }


        public VAActuatorModeSelectControl()
        {
            InitializeComponent();
            // Defaults to Select, so CreateControlDefinition produces a SelectDefinition unless
            // ControlType is changed afterwards.
            ControlType = DPI.Controls.ControlStyle.Select;
        }

        /// <summary>
        /// After the base handles the culture change, the label is resolved again through the
        /// resource provider so the displayed text follows the new culture.
        /// </summary>
        public override void OnCultureChanged(string culture)
        {
            base.OnCultureChanged(culture);
            ApplyLabels();
        }

        /// <summary>
        /// Builds a definition type that matches ControlType, then copies the control's current
        /// name, label, enabled and visible state onto it.
        /// </summary>
        public override ControlDefinition CreateControlDefinition()
        {
            ControlDefinition controlDefinition = null;

            switch (ControlType)
            {
                case DPI.Controls.ControlStyle.LineSelect:
                    controlDefinition = new LineSelectDefinition();
                    break;
                case DPI.Controls.ControlStyle.WaveSelect:
                    controlDefinition = new WaveSelectDefinition();
                    break;
                case DPI.Controls.ControlStyle.Select:
                    controlDefinition = new SelectDefinition();
                    break;
            }

            controlDefinition.Name = ControlName;
            controlDefinition.Label = ControlLabel;

            controlDefinition.Enabled = this.Enabled;
            controlDefinition.Visible = this.Visible;

            return controlDefinition;
        }

        protected override void ApplyControlState()
        {            
        }
        
        public override void Initialize()
        {
            // Base initialization must run first; if it leaves DataItem null, no margin, width,
            // event wiring or DataContext is applied.
            base.Initialize();

            if (DataItem == null)
            {
                return;
            }

            if (!String.IsNullOrWhiteSpace(Definition.Margin))
            {
                string[] arrMargin = Definition.Margin.Split(',');
                Margin = new Thickness((Convert.ToDouble(arrMargin[0])),
                                      (Convert.ToDouble(arrMargin[1])),
                                      (Convert.ToDouble(arrMargin[2])),
                                      (Convert.ToDouble(arrMargin[3])));
            }


            // A width of zero or less leaves the combo box at its own width.
            if (Definition.Width > 0)
            {
                cmbActuatorValue.Width = Definition.Width;
            }

            // If there is a binding source, add the property notification
            //
            if (DataItem != null)
            {
                // Detached again in Dispose so the data item keeps no reference to a disposed
                // control.
                DataItem.PropertyChanged += OnDataItemPropertyChanged;
            }

            // Set up the data context for all binding in this control.
            //
            this.DataContext = this;
            this.cmbActuatorValue.IsTabStop = true;
        }

        /// <summary>
        /// The control's own definition label takes priority over the data item's label, and both
        /// the label key and the optional prefix key are resolved through the resource provider.
        /// With a prefix key P and Delimiter ": ", the text is the resolved P, then ": ", then the
        /// resolved label.
        /// </summary>
        protected override void ApplyLabels()
        {
            // Display a label for this control, if specified.
            //
            string label = !string.IsNullOrEmpty(Definition.Label)
                               ? Definition.Label
                               : DataItem.Definition.Label;

            string labelContent = string.Empty;

            if (!string.IsNullOrWhiteSpace(Definition.PrefixLabel))
            {
                labelContent += Device.ResourceProvider.GetString(Definition.PrefixLabel);

                labelContent += Definition.Delimiter;
            }

            labelContent += Device.ResourceProvider.GetString(label);

            SetLabelText(labelContent);
        }

        public override void Close()
        {
            base.Close();
        }
        /// <summary>
        /// Decides whether Apply is enabled for the chosen mode. It returns without changing
        /// anything when there is no Apply control of type VAButtonControl, or when the chosen
        /// state item or its device value is missing. Any exception is logged and swallowed, which
        /// leaves the button in its previous state.
        /// </summary>
        private void ActuatorModeCheck(EnumItem selectedItem)
        {
            try
            {
                IControl btnApply = base.Controller.GetControl("Apply");
                if (btnApply == null || !(btnApply is VAButtonControl))
                    return;

                DataItem dataItem = null;

                // The state item is chosen by the first branch that matches: the two serial-style
                // connection types come first, then HART or Fieldbus with specific models, and
                // otherwise a generic state item is used.
                if (Device.Identity.ConnectionType.Equals("dpi.xters232.serial.rs232") || Device.Identity.ConnectionType.Equals("dpi.xters232.serial.bluetooth"))
                {
                    dataItem = Controller.GetItem("VA_XTERS232ActuatorModeState");
                }
                else if (Device.Identity.ProtocolType.Equals("HART") && ((Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000"))))
                {
                    dataItem = Controller.GetItem("VA_XTEHartActuatorModeState");

                }
                else if(Device.Identity.ProtocolType.Equals("Fieldbus") && Device.Identity.DeviceModel.Equals("EHO"))
                {
                    dataItem = Controller.GetItem("VA_FFActuatorModeState");
                }
                else
                {
                    dataItem = Controller.GetItem("VA_ActuatorModeState");
                }
                if (dataItem == null || dataItem.DeviceValue == null)
                    return;
                VAButtonControl button = btnApply as VAButtonControl;
                if (button != null && dataItem != null && dataItem.DeviceValue != null)
                {
                    // This check uses Contains, so it covers any protocol name that includes HART,
                    // not only the two models matched above. Apply is disabled only when SetupMode
                    // is selected and the state value is "3".
                    if (Device.Identity.ProtocolType.Contains("HART"))
                    {
                        if (selectedItem.Name.Equals("SetupMode") && dataItem.DeviceValue.ToString().Equals("3"))
                        {
                            button.Enabled = false;
                        }
                        else
                        {
                            button.Enabled = true;
                        }
                    }
                    else if (Device.Identity.DeviceModel.Equals("EHO") && Device.Identity.ProtocolType.Contains("Fieldbus"))
                    {
                        // For this model and protocol, Apply is disabled only when
                        // ExitFromSetupMode is selected while the state value is "0", "1" or "2".
                        if (selectedItem.Name.Equals("ExitFromSetupMode") && (dataItem.DeviceValue.ToString().Equals("0") || dataItem.DeviceValue.ToString().Equals("1") || dataItem.DeviceValue.ToString().Equals("2")))
                        {
                            button.Enabled = false;
                        }
                        else
                        {
                            button.Enabled = true;
                        }
                    }
                    else
                    {
                        // In all other cases the state value is turned into a mode name, and Apply
                        // is disabled only when it equals the selected item's name. For example, a
                        // device value of Setup gives "SetupMode", so selecting SetupMode disables
                        // Apply. The comparison is case-sensitive.
                        string actionModeState = string.Format("{0}Mode", dataItem.DeviceValue);

                        button.Enabled = !(actionModeState == selectedItem.Name);                    
                        
                    }
                }
                else if (button != null)
                    button.Enabled = false;
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name+"."+MethodBase.GetCurrentMethod().DeclaringType.Name+"."+MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }

        }
        
        /// <summary>
        /// Ignores items that are not EnumItem instances, and ignores any change made before a data
        /// item and a controller exist.
        /// </summary>
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            EnumItem selectedItem = ((ComboBox)sender).SelectedItem as EnumItem;
            if (DataItem == null || selectedItem == null || Controller == null)
            {
                return;
            }

            ActuatorModeCheck(selectedItem);
        }

        /// <summary>
        /// Keeps the definition's name in step when the WPF Name dependency property changes after
        /// a definition exists.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property.Name.Equals("Name") && Definition != null)
            {
                Definition.Name = e.NewValue as string;
            }
        }

        /// <summary>
        /// Only Visible is copied from the data item; other property changes are ignored here.
        /// </summary>
        private void OnProcessPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DataItem dataItem = sender as DataItem;
            if (dataItem == null)
            {
                return;
            }

            if (e.PropertyName.Equals("Visible"))
            {
                Visible = dataItem.Visible;
            }
        }

        private void OnDataItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Invoke runs the handler synchronously on this control's dispatcher, so Visible
                // is set on the control's own thread whichever thread raised the event. Failures
                // are logged, not rethrown.
                Dispatcher.Invoke(new PropertyChangedEventHandler(OnProcessPropertyChanged), sender, e);
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception captured while dataitem property changed in VAActuatorModeSelectControl", ex);
            }
        }

        protected override void Dispose(bool isDisposable)
        {
            // Handlers are removed only on explicit disposal, and this happens before the base
            // releases its own resources.
            if (isDisposable)
            {
                // Release Resources
                //
                if (DataItem != null)
                {
                    DataItem.PropertyChanged -= OnDataItemPropertyChanged;
                }
                // Clear UX events to prevent dangling references
                //
                if (cmbActuatorValue != null)
                {
                    cmbActuatorValue.SelectionChanged -= OnSelectionChanged;
                }
            }
            base.Dispose(isDisposable);
        }
    }
}
