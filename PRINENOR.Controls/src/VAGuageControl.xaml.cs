/*
 * Shows one device data value on a circular gauge (cgControl) or on a digital readout, picked by
 * the IndicatorType setting, with a label under it. Initialize reads a GaugeControlDefinition and
 * subscribes to the monitoring-status event. Each change to the Value dependency property goes
 * through OnValueChangedCallback into OnValueChanged. That method picks which number to draw,
 * widens the range if needed and redraws on the dispatcher thread. When the definition names a
 * range enum item, the Loaded handler listens to that item. Its changes reset the gauge bounds and
 * the label, then redraw the current value.
 */
using DPI;
using DPI.Common;
using DPI.Configuration;
using DPI.Controls;
using DPI.Core;
using DPI.Data;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using PRINENOR.Controls.Events;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Interaction logic for VAGuageControl.xaml
    /// </summary>
    public partial class VAGuageControl : DataControl
    {

        /// <summary>
        /// Kept after Initialize fetches it so that Dispose can unsubscribe UpdateEvent from the
        /// same event instance.
        /// </summary>
        private UpdateControlEvent _UpdateControlEvent;

        #region Properties

        #region DependencyProperties

        /// <summary>
        /// Typed as object so any boxed number or string can be bound; the default is a boxed 0.0f.
        /// Only non-null new values reach OnValueChanged, because OnValueChangedCallback filters
        /// out null.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(object), typeof(VAGuageControl), new UIPropertyMetadata(0.0f, OnValueChangedCallback));

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Lower bound that SetMinMaxRange lowers whenever a value below it arrives; it is never
        /// raised again.
        /// </summary>
        public static readonly DependencyProperty MinumumValueProperty = DependencyProperty.Register("MinumumValue", typeof(float), typeof(VAGuageControl), new UIPropertyMetadata(0.0f));

        public float MinumumValue
        {
            get { return (float)GetValue(MinumumValueProperty); }
            set { SetValue(MinumumValueProperty, value); }
        }

        /// <summary>
        /// Upper bound that SetMinMaxRange raises; the comparison there is made against
        /// cgControl.MaxValue, not this property.
        /// </summary>
        public static readonly DependencyProperty MaximumValueProperty = DependencyProperty.Register("MaximumValue", typeof(float), typeof(VAGuageControl), new UIPropertyMetadata(100f));

        public float MaximumValue
        {
            get { return (float)GetValue(MaximumValueProperty); }
            set { SetValue(MaximumValueProperty, value); }
        }

        /// <summary>
        /// Plain backing field with no change notification, so bindings to IsActive are not
        /// refreshed when it changes.
        /// </summary>
        private Boolean _IsActive;

        public Boolean IsActive
        {
            get { return _IsActive; }
            set { _IsActive = value; }
        }


        private IEventAggregator _EventAggregator;
        /// <summary>
        /// Range enum item found in OnGuageLoaded; held so its PropertyChanged handler can be
        /// detached on reload and in Dispose.
        /// </summary>
        private DataItem _DependentDataItem;
        /// <summary>
        /// Set by UpdateEvent from the monitoring-status event; read through the EnableStatus
        /// property, which notifies bindings.
        /// </summary>
        private bool _EnableStatus;

        #endregion

        #region Public declaration

        // Enables or disabled the control
        public bool EnableStatus
        {
            get { return _EnableStatus; }
            set
            {
                _EnableStatus = value;
                OnPropertyChanged("EnableStatus");
            }
        } 

        #endregion

        #endregion
        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public VAGuageControl()
        {
            // Only one indicator stays visible: when IndicatorType is true the analog border is
            // hidden, otherwise the digital dock is hidden.
            InitializeComponent();
            if (Convert.ToBoolean(GlobalSetting.GetSetting("IndicatorType")))
            {
                bdrAnalogGauge.Visibility = Visibility.Hidden;
            }
            else
            {
                dckDigitalGauge.Visibility = Visibility.Hidden;
            }
            // Continue mode lets Tab move through the gauge's children and then on to the next
            // control, instead of stopping or cycling inside.
            KeyboardNavigation.SetTabNavigation(this, KeyboardNavigationMode.Continue);
        } 

        #endregion

        #region Methods

        #region Public Methods

        /// <summary>
        /// Intitializes the control.
        /// </summary>
        public override void Initialize()
        {
            // Only gauge definitions are handled; any other definition type leaves the control
            // uninitialized and returns before base.Initialize.
            GaugeControlDefinition guageDefinition = Definition as GaugeControlDefinition;

            if (guageDefinition == null)
            {
                return;
            }

            // The data item and text are set before base.Initialize and the converter setup that
            // follow.
            SetDataItem(Definition.DataItem);
            UpdateText();
            base.Initialize();
            InitializeConverter();

            // The gauge-specific setup below needs the gauge element; without it, the base
            // initialization already done is all that runs.
            if (cgControl == null)
            {
                return;
            }

            // The margin string must hold four comma-separated numbers in Thickness order: left,
            // top, right, bottom. For example, "5,0,5,10" gives left 5, top 0, right 5, bottom 10.
            // Fewer parts or a non-number part throws here.
            if (!string.IsNullOrWhiteSpace(guageDefinition.Margin))
            {
                string[] marginParts = Definition.Margin.Split(',');
                Margin = new Thickness(Convert.ToDouble(marginParts[0]), Convert.ToDouble(marginParts[1]), Convert.ToDouble(marginParts[2]), Convert.ToDouble(marginParts[3]));
            }

            // The four radii are applied only as a set; if any is zero or negative, the gauge
            // keeps the radii from its XAML defaults.
            if (guageDefinition.Radius > 0 && guageDefinition.ScaleLabelRadius > 0 && guageDefinition.ScaleRadius > 0 && guageDefinition.RangeIndicatorRadius > 0)
            {
                cgControl.Radius = guageDefinition.Radius;
                cgControl.ScaleLabelRadius = guageDefinition.ScaleLabelRadius;
                cgControl.ScaleRadius = guageDefinition.ScaleRadius;
                cgControl.RangeIndicatorRadius = guageDefinition.RangeIndicatorRadius;
            }

            // The aggregator is resolved only once; later calls to Initialize reuse it.
            if (_EventAggregator == null && Container != null)
                _EventAggregator = Container.Resolve<IEventAggregator>();

            if (_EventAggregator != null)
            {
                _UpdateControlEvent = _EventAggregator.GetEvent<UpdateControlEvent>();
            }
            if (_UpdateControlEvent != null)
            {
                _UpdateControlEvent.Subscribe(UpdateEvent);
            }


            // Bindings in the XAML, such as EnableStatus, resolve against the control itself.
            DataContext = this;

                      // A disabled definition still shows its value, but both indicators are
                      // dimmed to 30% opacity. A translated note is shown when one is configured.
                      if (!guageDefinition.Enabled)
            {
                if (guageDefinition.DisableNote != null && guageDefinition.DisableNote != string.Empty)
                {
                    tbDisabledNote.Visibility = Visibility.Visible;
                    tbDisabledNote.Text = Device.ResourceProvider.GetString(guageDefinition.DisableNote);
                    tbDisabledNote.Foreground = Brushes.Black;
                }
                cgControl.Opacity = 0.3;
                dckDigitalGauge.Opacity = 0.3;
            }
        }

        /// <summary>
        /// Sets the label for the position dial. In raw mode it shows the number directly, for
        /// example "Position(2048)"; otherwise it looks up the resource "res_PositionPort" followed
        /// by the value. Errors are logged and the label is left unchanged.
        /// </summary>
        private void SetPortNumberForPosition(object newValue)
        {
            try
            {
                if (Convert.ToBoolean(GlobalSetting.GetSetting("IsRawValueInPositionDial")))
                {
                    LabelText = Convert.ToString("Position(" + newValue?.ToString() + ")");
                }
                else
                {
                    var value = newValue.ToString();
                    LabelText = Device.ResourceProvider.GetString("res_PositionPort" + value);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex, null);
            }
        }

        /// <summary>
        /// Maps a 0–100 percentage to one of eight port numbers "0".."7" in 12.5-wide bands. The
        /// value is first rounded to an int, so 22.6 becomes 23 and falls in band "2". 50 gives
        /// "4". 98 to 100 and 114 or more wrap to "0". Values from 101 to 113, negative values, and
        /// input that fails to convert return the empty string.
        /// </summary>
        private string CalculatePortNumberFromPercent(object newValue)
        {
            string portNumber = string.Empty;
            try
            {
                int PercentValue = Convert.ToInt32(newValue);
                // PercentValue is an int, so the half-step limits such as 10.5 act as the next
                // integer: 10 is port 0 and 11 is port 1.
                if ((PercentValue >= 98 && PercentValue <= 100) || (PercentValue >= 0 && PercentValue < 10.5) || (PercentValue >= 114))
                {
                    portNumber = "0";
                }
                else if (PercentValue >= 10.5 && PercentValue < 23)
                {
                    portNumber = "1";
                }
                else if (PercentValue >= 23 && PercentValue < 35.5)
                {
                    portNumber = "2";
                }
                else if (PercentValue >= 35.5 && PercentValue < 48)
                {
                    portNumber = "3";
                }
                else if (PercentValue >= 48 && PercentValue < 60.5)
                {
                    portNumber = "4";
                }
                else if (PercentValue >= 60.5 && PercentValue < 73)
                {
                    portNumber = "5";
                }
                else if (PercentValue >= 73 && PercentValue < 85.5)
                {
                    portNumber = "6";
                }
                else if (PercentValue >= 85.5 && PercentValue < 98)
                {
                    portNumber = "7";
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex, null);
            }
            return portNumber;
        }
        /// <summary>
        /// Specific to Setpoint percentage item.
        /// </summary>
        /// <param name="newValue"></param>
        private void SetPortNumberForSetpoint(object newValue)
        {
            try
            {
                var portNumber = CalculatePortNumberFromPercent(newValue);
                LabelText = Device.ResourceProvider.GetString("res_SetPointPort" + portNumber);
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex, null);
            }
        }

        /// <summary>
        /// Specific to position item.
        /// </summary>
        /// <param name="newValue"></param>
        private void SetGaugeRangeValue(object newValue)
        {
            if (cgControl == null)
            {
                return;
            }
            // Convert.ToInt16 on a double rounds halves to the nearest even number, so 3.5 becomes
            // 4 and 2.5 becomes 2.
            int range = Convert.ToInt16(((Convert.ToSingle(newValue)) * 7) / 100d);
            int portNumberInLabel = Convert.ToInt16((range * 12.5) - 0.5);

            //workaround to set port number label properly. At 25,50,75 it misses port number change event..so manually chaging the port number.
            if (portNumberInLabel == 24 || portNumberInLabel == 74)
                portNumberInLabel = portNumberInLabel + 1;

            cgControl.MinValue = Convert.ToInt16(portNumberInLabel);
            cgControl.MaxValue = (portNumberInLabel + 13);


            LabelText = Device.ResourceProvider.GetString("res_PositionPort" + Convert.ToString(range));

        }

        /// <summary>
        /// Must run on the dispatcher thread because it writes to UI elements; both callers marshal
        /// to that thread first. The digital label shows the value rounded to four decimals. The
        /// bounds only widen: with MinumumValue 0, a value of -3.7 sets MinumumValue to -3.7 and
        /// the dial minimum to floor(-3.7) = -4.
        /// </summary>
        private void SetMinMaxRange(float value)
        {
            try
            {
                cgControl.CurrentValue = value;
                lblText.Content = Math.Round(value, 4);

                if (value < MinumumValue)
                {
                    MinumumValue = value;
                    cgControl.MinValue = Math.Floor(MinumumValue);
                }

                // The check uses the dial's current maximum, which OnValueChanged or the enum
                // range handler may have set apart from MaximumValue.
                if (value > cgControl.MaxValue)
                {
                    MaximumValue = value;
                    cgControl.MaxValue = Math.Floor(MaximumValue);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException("Error Occured while setting min range for guage control.", ex);
            }
        }        

        #endregion
        /// <summary>
        /// Update Control Text on culture changed.
        /// </summary>
        /// <param name="culture"></param>
        public override void OnCultureChanged(string culture)
        {
            // Labels are re-read from the resource provider so that the text follows the new
            // culture.
            ApplyLabels();
        }

        /// <summary>
        /// Static callback registered in the ValueProperty metadata; it forwards to the instance
        /// that changed.
        /// </summary>
        private static void OnValueChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            VAGuageControl control = sender as VAGuageControl;

            if (control != null && e.NewValue != null)
            {
                control.OnValueChanged(e.NewValue);
            }
        }


        /// <summary>
        /// Update Event for to recieve the network status based the selected device active/ inactive.
        /// </summary>
        /// <param name="widgetInfo"></param>
        public void UpdateEvent(WidgetInfo widgetInfo)
        {
            if (widgetInfo != null && widgetInfo.ObjectNode != null && widgetInfo.EventName == "OnMonitoringStatusUpdateEvent")
            {
                if (Dispatcher.CheckAccess())
                {
                    EnableStatus = (bool)widgetInfo.ObjectNode;
                    return;
                }

                Dispatcher.Invoke(() => {
                    EnableStatus = (bool)widgetInfo.ObjectNode;
                });
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// On guage loaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnGuageLoaded(object sender, RoutedEventArgs e)
        {
            if (lblText.Content == null || string.IsNullOrEmpty(lblText.Content.ToString()))
            {
                OnValueChangedInitial(0);
            }

            GaugeControlDefinition guageDefinition = Definition as GaugeControlDefinition;
            if (guageDefinition != null  && guageDefinition.RangeDependantEnumItem != null && Device.WidgetCollection.Count != 0)
            {
                var widget = Device.WidgetCollection[0] as VADynamicWidgetController;
                if (widget != null)
                {
                    // Loaded can fire more than once, for example after being removed from and
                    // added back to the tree, so the old handler is removed first to avoid a
                    // duplicate subscription.
                    if (_DependentDataItem != null)
                        _DependentDataItem.PropertyChanged -= OnDependentDataItemPropertyChanged;
                    _DependentDataItem = widget.BindableItemCollection[guageDefinition.RangeDependantEnumItem] as DataItem;
                    _DependentDataItem.PropertyChanged += OnDependentDataItemPropertyChanged;
                }
            }
        }
       
        /// <summary>
        /// Data items may raise change events on any thread; the work is run synchronously on the
        /// dispatcher, and errors from it are logged here.
        /// </summary>
        private void OnDependentDataItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                Dispatcher.Invoke(new PropertyChangedEventHandler(OnDependentDataItemProcessPropertyChanged), new object[] { sender, e }); 
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception captured while dataitem property changed in ", ex, null);
            }
        }
        /// <summary>
        /// When the range enum changes, looks up the matching enum entry and applies its MinValue
        /// and MaxValue to the dial. It then publishes the unit in the application properties and
        /// redraws the current value against the new range. For a unit entry with range 0 to 10,
        /// the label becomes the translated label followed by " (unit: 0-10)". When the item is not
        /// an enum or has no value, the label ends with " ()".
        /// </summary>
        private void OnDependentDataItemProcessPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                DataItem dataItem = sender as DataItem;
                if (dataItem == null || Definition == null)
                {
                    return;
                }
                EnumDataItem unitItem = dataItem as EnumDataItem; ;
                string rangeText = string.Empty;
                if (unitItem!=null && unitItem.Value!=null)
                {
                    // GetEnumItem returns null when no entry matches; the handler below would then
                    // throw, and the catch block logs that error.
                    EnumItemDefinition newEnums = GetEnumItem(unitItem.EnumerationDefinition.Name, Convert.ToInt32(unitItem.Value));

                    Dispatcher.Invoke(new Action(() =>
                    {
                        cgControl.MinValue = newEnums.MinValue;
                        cgControl.MaxValue = newEnums.MaxValue;

                        // Large ranges use five major divisions so the scale labels do not crowd;
                        // smaller ranges keep the gauge's current count.
                        if (cgControl.MaxValue > 100)
                        {
                            cgControl.MajorDivisionsCount = 5;
                        }
                    }));

                    rangeText = Convert.ToString(unitItem.CurrentEnumDataValue) + ": " + newEnums.MinValue + "-" + newEnums.MaxValue;

                    Application.Current.Properties["CurrentPressureUnit"] = unitItem.CurrentEnumDataValue;

                    // Passing the gauge's own current value makes OnValueChanged redraw the
                    // pointer and scale against the new bounds.
                    OnValueChanged(cgControl.CurrentValue);
                }
                LabelText = Device.ResourceProvider.GetString(Definition.Label) + " (" + rangeText + ")";
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception captured while dependent dataItem property changed event", ex, null);
            }
        }

        /// <summary>
        /// Linear search of the enumeration's children. It compares each entry's string Value with
        /// the decimal text of the number and returns the first match, or null if the enumeration
        /// is missing, empty or has no match. Every child is cast to EnumItemDefinition, so a child
        /// of another type throws.
        /// </summary>
        private EnumItemDefinition GetEnumItem(String enumName, int value)
        {
            EnumerationDefinition enums = Device.FDADeviceConfiguration.GetEnumeration(enumName);
            if (enums != null && enums.Children != null && enums.Children.Count > 0)
            {
                foreach (IConfigurationElement item in enums.Children)
                {
                    EnumItemDefinition newEnums = (EnumItemDefinition)item;
                    if (newEnums.Value == value.ToString())
                    {
                        return newEnums;
                    }
                }
            }
            return null;
        }

        //Initial api for controlvalue incoming as 0.
        public void OnValueChangedInitial(object newValue)
        {
            try
            {
                if (cgControl != null && cgControl.Pointer != null)
                {
                    cgControl.Pointer.Visibility = Visibility.Hidden;
                }

                float value = 0;

                if (newValue != null)
                {
                    float.TryParse(newValue.ToString(), out value);
                }

                if (Definition != null && Device != null && Device.Identity != null && Device.Identity.DeviceModel == "MPA" && Definition.DataItem == "VA_SetPointPercentage")
                {
                    SetPortNumberForSetpoint(newValue);
                }

                if (Dispatcher.CheckAccess())
                {
                    SetMinMaxRange(value);
                }
                else
                {
                    Dispatcher.Invoke(new System.Action(() =>
                    {
                        SetMinMaxRange(value);
                    }));
                }

                // When the value equals the dial's current value, or is zero, the current value is
                // nudged by 0.00001 so that it differs from before the scale is redrawn.
                if (value == cgControl.CurrentValue || value == 0)
                {
                    cgControl.CurrentValue = cgControl.CurrentValue + .00001;
                }
                cgControl.DrawScale();
                cgControl.UpdateLayout();
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex, null);
            }
        }

        /// <summary>
        /// Shows the pointer and picks the number to draw from the device model and data item. For
        /// MPA position it uses the raw register, either clamped to 4095 or turned into a clamped
        /// percentage. MPA torque and setpoint use newValue, and non-MPA devices parse newValue.
        /// Any other MPA data item draws 0. Finally it widens the bounds on the dispatcher thread
        /// and redraws the scale.
        /// </summary>
        public void OnValueChanged(object newValue)
        {
            if (cgControl != null && cgControl.Pointer != null)
                cgControl.Pointer.Visibility = Visibility.Visible;

            object rawValue = null;
            float value = 0;
            try
            {
                #region MPA Position
                //MPA position
                if (Device.Identity.DeviceModel == "MPA" && Definition.DataItem == "VA_PositionPercentage")
                {
                    // In raw mode the dial text shows the register count with no unit; otherwise
                    // the count is turned into a percentage capped at 100. In that case the port
                    // label comes from newValue, not from the register.
                    if (Convert.ToBoolean(GlobalSetting.GetSetting("IsRawValueInPositionDial")))
                    {
                        Device.Read("VA_PositionRaw", out rawValue);
                        if (Convert.ToInt32(rawValue) > 4095)
                        {
                            rawValue = 4095;
                        }
                        SetPortNumberForPosition(rawValue);
                        cgControl.SetDialTextForPosition(rawValue.ToString());
                        SetUnitDataItem(string.Empty);
                    }
                    else
                    {
                        Device.Read("VA_PositionRaw", out rawValue);
                        rawValue = PercentConverter(rawValue);

                        if (Convert.ToInt32(rawValue) > 100)
                        {
                            rawValue = 100;
                        }
                        SetPortNumberForPosition(newValue);
                        cgControl.SetDialTextForPosition(rawValue.ToString());
                        SetUnitDataItem("Percentage");
                    }
                    
                }

                #endregion
                #region MPA Setpoint
                if (Definition != null && Device != null && Device.Identity != null && Device.Identity.DeviceModel == "MPA" && Definition.DataItem == "VA_SetPointPercentage")
                {
                    SetPortNumberForSetpoint(newValue);
                }
                #endregion
                if (Device.Identity.DeviceModel != "MPA")
                {
                    if (newValue != null)
                    {
                        float.TryParse(newValue.ToString(), out value);
                    }
                }
                if (Device.Identity.DeviceModel == "MPA" && Definition.DataItem == "VA_TorquePercentage")
                {
                    float.TryParse(newValue.ToString(), out value);
                }

                #region Common

                if (Device.Identity.DeviceModel == "MPA" && Definition.DataItem == "VA_PositionPercentage")
                {
                    float.TryParse(rawValue.ToString(), out value);
                }
                else if (Device.Identity.DeviceModel == "MPA" && Definition.DataItem == "VA_SetPointPercentage")
                {
                    float.TryParse(newValue.ToString(), out value);
                }
                #endregion
                // Position dials get fixed bounds: 0–4095 with five major divisions in raw mode,
                // or 0–100 with ten divisions in percent mode. These bounds are set before
                // SetMinMaxRange, so a value inside them does not widen them.
                if (Definition.DataItem == "VA_PositionPercentage" && Device.Identity.DeviceModel == "MPA")
                {
                    if (Convert.ToBoolean(GlobalSetting.GetSetting("IsRawValueInPositionDial")))
                    {
                        Dispatcher.Invoke(new Action(() =>
                    {
                        cgControl.MinValue = 0.0;
                        cgControl.MaxValue = 4095;

                        if (cgControl.MaxValue > 100)
                        {
                            cgControl.MajorDivisionsCount = 5;
                        }
                    }));
                        SetUnitDataItem(string.Empty);
                    }
                    else
                    {
                        cgControl.MinValue = 0.0;
                        cgControl.MaxValue = 100;

                        if (cgControl.MaxValue >= 100)
                        {
                            cgControl.MajorDivisionsCount = 10;
                        }
                        SetUnitDataItem("Percentage");
                    }
                }

                if (Dispatcher.CheckAccess())
                {
                    SetMinMaxRange(value);
                }
                else
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        SetMinMaxRange(value);
                    }));
                } 



                // Same nudge as in OnValueChangedInitial, so that a repeated or zero reading still
                // changes the current value before DrawScale.
                if (value == cgControl.CurrentValue || value == 0)
                {
                    cgControl.CurrentValue = cgControl.CurrentValue + .00001;
                }


                cgControl.DrawScale();
                cgControl.UpdateLayout();
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex, null);
            }
        }

        /// <summary>
        /// Scales a 12-bit count from 0 to 4095 to a whole percentage, rounded to even by
        /// Convert.ToInt16. For example, 2048 gives 50.01, which becomes 50, and 4095 gives 100.
        /// Counts above 4095 give values over 100, which the caller caps.
        /// </summary>
        private int PercentConverter(object rawCount)
        {
            return Convert.ToInt16(Convert.ToDouble((Convert.ToSingle(rawCount) / Convert.ToSingle(4095)) * Convert.ToDouble(100)));
        }

        #endregion

        #region IDisposable Members


        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // The handler is detached and the reference released, so the item can no longer
                // call back into this control.
                if (_DependentDataItem != null)
                {
                    _DependentDataItem.PropertyChanged -= OnDependentDataItemPropertyChanged;
                    _DependentDataItem = null;
                }

                if (_UpdateControlEvent != null)
                {
                    _UpdateControlEvent.Unsubscribe(UpdateEvent);
                    _UpdateControlEvent = null;
                }

                // The inner gauge is disposed, its Loaded handler is removed and the reference is
                // dropped, so OnGuageLoaded cannot run on a disposed gauge.
                if (cgControl != null)
                {
                    cgControl.Dispose();
                    cgControl.Loaded -= OnGuageLoaded;
                    cgControl = null;
                }

                _EventAggregator = null;
                // Clearing the resource dictionary releases brushes and templates held only by
                // this control.
                Resources.Clear();
            }
            // The base class is always called, whether or not managed resources were released
            // above.
            base.Dispose(isDisposable);
        }

        #endregion
    }
}
