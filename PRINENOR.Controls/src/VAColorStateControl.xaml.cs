/*
 * Shows a data item's state by recoloring the control that hosts this one and by restyling its
 * label. Initialize applies the definition's label alignment and margin, then subscribes to the
 * data item's change events. Values arrive through UpdateDataSetValue or through those events,
 * which are marshalled to the UI thread. Both paths feed UpdateControlBrush, which sorts each
 * value into a normal set or an alarm state and caches the host control in _Control. Dispose
 * unsubscribes, disposes the data item and drops the cached host.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using SOLRELIO.Core;
using SOLRELIO.Data;
using SOLRELIO.Views;
using SOLRELIO.Controls;
using System.ComponentModel;
using SOLRELIO.Attributes;
using SOLRELIO.Configuration;

namespace PRINENOR.Controls
{
    public partial class VAColorStateControl : DataControl
    {
        /// <summary>
        /// Host control whose Background, Foreground and Tag carry the state; found on first update
        /// and cleared in Dispose.
        /// </summary>
        private System.Windows.Controls.Control _Control;

        public VAColorStateControl()
        {
            InitializeComponent();
        }

        public override void Initialize()
        {
            base.Initialize();

            // Matching ignores case, and any other alignment value leaves the default unchanged.
            if (!string.IsNullOrEmpty(Definition.TextAlignment))
            {
                switch (Definition.TextAlignment.ToLower())
                {
                    case "center":
                        txtLabel.TextAlignment = System.Windows.TextAlignment.Center;
                        break;
                    case "left":
                        txtLabel.TextAlignment = System.Windows.TextAlignment.Left;
                        break;
                    case "right":
                        txtLabel.TextAlignment = System.Windows.TextAlignment.Right;
                        break;
                    default:
                        break;
                }
            }

            if (!string.IsNullOrWhiteSpace(Definition.Margin))
            {
                // Margin must hold four comma-separated numbers (left, top, right, bottom), parsed
                // with the current culture. Fewer than four parts throws.
                string[] marginInput = Definition.Margin.Split(',');
                txtLabel.Margin = new Thickness(Convert.ToDouble(marginInput[0]), Convert.ToDouble(marginInput[1]),
                    Convert.ToDouble(marginInput[2]), Convert.ToDouble(marginInput[3]));
            }

            if (DataItem != null)
                DataItem.PropertyChanged += new PropertyChangedEventHandler(OnDataItemPropertyChanged);

            // Binding paths in the XAML resolve against this control itself.
            DataContext = this;
        }

        private void GetBrushes(out System.Windows.Media.Brush backColor, out System.Windows.Media.Brush foreColor)
        {
            BrushConverter converter = new BrushConverter();

            // "YELLOW" in any case maps to an application resource brush. Other text goes through
            // BrushConverter, so "#FF8000" or "Orange" both work. A missing definition gives red
            // on white.
            if (Definition != null && !string.IsNullOrEmpty(Definition.Background))
            {
                if (Definition.Background.ToUpper().Equals("YELLOW"))
                    backColor = Application.Current.FindResource("TabHeaderBackgroundWithExclamatoryMark") as System.Windows.Media.Brush;
                else
                    backColor = converter.ConvertFrom(Definition.Background) as System.Windows.Media.Brush;
            }
            else
                backColor = Brushes.Red;

            if (Definition != null && !string.IsNullOrEmpty(Definition.Foreground))
            {
                foreColor = converter.ConvertFrom(Definition.Foreground) as System.Windows.Media.Brush;
            }
            else
                foreColor = Brushes.White;
        }

        private System.Windows.Controls.Control GetVisualParent()
        {
            // Uses the logical parent, so the result is null when the parent is not a Control, and
            // the update is then skipped.
            return Parent as System.Windows.Controls.Control;
        }

        public override void UpdateDataSetValue(object dataSetValue)
        {
            if (dataSetValue != null)
            {
                // Strings pass through unchanged; any other value must be a bool. For example,
                // true becomes "Active", which is an alarm state, and false becomes "Inactive",
                // the normal state.
                if (dataSetValue is string)
                {
                    UpdateControlBrush(dataSetValue.ToString());
                }
                else
                {
                    UpdateControlBrush((bool)dataSetValue ? "Active" : "Inactive");
                }
            }
        }

        private void UpdateControlBrush(string value)
        {
            if (_Control == null)
                _Control = GetVisualParent();

            if (_Control == null)
                return;

            // The normal set is exact and case-sensitive: "Inactive", "Good", "0" or "Ready".
            // Every other string, including "active", counts as an alarm.
            if (value.ToString().Equals("Inactive") || value.ToString().Equals("Good") || value.ToString().Equals("0") || value.ToString().Equals("Ready"))
            {
                _Control.Background = Application.Current.FindResource("ButtonNormalBackground") as System.Windows.Media.Brush;
                _Control.Foreground = Brushes.Black;
                // A null Tag marks the host as normal, and the alarm branch stores the raw value
                // there instead.
                _Control.Tag = null;

                txtLabel.Foreground = Brushes.Black;
                txtLabel.SetValue(TextBlock.FontWeightProperty, FontWeights.Normal);
                if (txtLabel.Text.Contains(" !"))
                {
                    txtLabel.Text = txtLabel.Text.Replace(" !", "");
                }
            }
            else
            {
                System.Windows.Media.Brush backColor, foreColor;
                GetBrushes(out backColor, out foreColor);
                _Control.Background = backColor;
                _Control.Foreground = foreColor;

                _Control.Tag = value;

                txtLabel.Foreground = _Control.Foreground;
                txtLabel.SetValue(TextBlock.FontWeightProperty, FontWeights.Bold);
                // The label is reloaded from resources each time, so text changes made since are
                // replaced before the " !" marker is added.
                txtLabel.Text = Device.ResourceProvider.GetString(Definition.Label);

                // This branch only runs for values outside the normal set, so both sub-paths end
                // with " !" added once to the label.
                if (DataItem.Name.Equals("VA_DeviceStatus"))
                {
                    if (value.ToString().Equals("Inactive") || value.ToString().Equals("Good")
                        || value.ToString().Equals("0") || value.ToString().Equals("Ready"))
                    {
                        if (txtLabel.Text.Contains(" !"))
                        {
                            txtLabel.Text = txtLabel.Text.Replace(" !", string.Empty);
                        }
                    }
                    else
                    {
                        if (!txtLabel.Text.Contains(" !"))
                        {
                            txtLabel.Text += " !";
                        }
                    }
                }
                else
                {
                    if (!txtLabel.Text.Contains(" !"))
                    {
                        txtLabel.Text += " !";
                    }
                }
            }
        }

        public override void OnCultureChanged(string culture)
        {
            base.OnCultureChanged(culture);
            ApplyLabels();
        }

        private void OnDataItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // BeginInvoke queues the update without waiting, and it reads DataItem.Value when it
            // runs rather than when the event fired. Any property change triggers a refresh.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (DataItem != null && DataItem.Value != null)
                {
                    UpdateControlBrush(DataItem.Value.ToString());
                }
            }));
        }

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (DataItem != null)
                {
                    // Removing a freshly built delegate works because delegate equality compares
                    // target and method. This control then disposes the data item it was given.
                    DataItem.PropertyChanged -= new PropertyChangedEventHandler(OnDataItemPropertyChanged);
                    DataItem.Dispose();
                }

                _Control = null;
                Resources.Clear();
            }
            base.Dispose(isDisposable);
        }
    }
}
