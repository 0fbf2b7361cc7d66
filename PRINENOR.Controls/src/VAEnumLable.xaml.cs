/*
 * Shows an enumeration value in a text box with an optional caption, laid out from a
 * LabelDefinition. Initialize runs the base setup and converter, then applies margin, background,
 * widths and text alignment from the definition. It then marks the data item's definition as an
 * enum text control and finally calls ApplyControlState. ApplyControlState reshapes the layout by
 * the definition's Type, so its settings override those applied earlier in Initialize.
 */
using SOLRELIO.Common;
using SOLRELIO.Configuration;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Interaction logic for VAEnumLable.xaml
    /// </summary>
    public partial class VAEnumLable : SOLRELIO.Controls.DataControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public VAEnumLable()
        {
            InitializeComponent();
        }

        #region Control Members

        /// <summary>
        /// On Culture changed
        /// </summary>
        /// <param name="culture"></param>
        public override void OnCultureChanged(string culture)
        {
            ApplyLabels();
        }

        /// <summary>
        /// Initialize
        /// </summary>
        public override void Initialize()
        {
            // Definitions of any other type leave the control uninitialized.
            LabelDefinition vaEnumLabelDefinition = Definition as LabelDefinition;

            if (vaEnumLabelDefinition == null)
            {
                return;
            }

            base.Initialize();
            InitializeConverter();

           
            if (!string.IsNullOrWhiteSpace(vaEnumLabelDefinition.Margin))
            {
                // Empty entries are dropped and only the first four numbers are used, so
                // "4,,0,4,0" still gives Thickness(4,0,4,0); fewer than four numbers throw.
                string[] thickness = vaEnumLabelDefinition.Margin.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                this.Margin = new Thickness(Convert.ToDouble(thickness[0]), Convert.ToDouble(thickness[1]), Convert.ToDouble(thickness[2]), Convert.ToDouble(thickness[3]));
            }

            if (!string.IsNullOrEmpty(vaEnumLabelDefinition.Background))
            {
                // Background accepts any BrushConverter string, such as a color name or
                // "#FF202020"; an unrecognized string throws.
                BrushConverter converter = new BrushConverter();
                System.Windows.Media.Brush brush = (System.Windows.Media.Brush)converter.ConvertFromString(vaEnumLabelDefinition.Background);
                txtActuatorValue.Background = brush;
            }

            // -1 means unset and keeps the XAML widths here, but a "linelabel" Type later replaces
            // an unset width with 200.
            if (vaEnumLabelDefinition.LabelWidth != -1)
            {
                txtLabel.Width = vaEnumLabelDefinition.LabelWidth;
            }

            if (vaEnumLabelDefinition.Width != -1)
            {
                txtActuatorValue.Width = vaEnumLabelDefinition.Width;
            }

            if (!string.IsNullOrEmpty(vaEnumLabelDefinition.TextAlignment))
            {
                // Matching ignores case; values other than left, center and right leave the
                // alignment unchanged.
                switch (vaEnumLabelDefinition.TextAlignment.ToLower())
                {
                    case "left":
                        txtActuatorValue.TextAlignment = TextAlignment.Left;
                        break;
                    case "center":
                        txtActuatorValue.TextAlignment = TextAlignment.Center;
                        break;
                    case "right":
                        txtActuatorValue.TextAlignment = TextAlignment.Right;
                        break;
                }
            }

            if (!string.IsNullOrWhiteSpace(vaEnumLabelDefinition.Margin))
            {
                // The margin is parsed again, dropping empty entries, so this result
                // overrides the one above with the same values.
                string[] thickness = vaEnumLabelDefinition.Margin.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                this.Margin = new Thickness(Convert.ToDouble(thickness[0]), Convert.ToDouble(thickness[1]), Convert.ToDouble(thickness[2]), Convert.ToDouble(thickness[3]));
            }

            // This expects a bound data item, and the flag is set on the item's own definition
            // rather than on this control's.
            DataItem.Definition.IsEnumTextControl = true;

            // This runs last, so the Type-based layout can override the alignment and widths set
            // above.
            ApplyControlState();
            this.DataContext = this;
        }

        /// <summary>
        /// Apply Control State
        /// </summary>
        protected override void ApplyControlState()
        {
            LabelDefinition vaEnumLabelDefinition = Definition as LabelDefinition;
            if (vaEnumLabelDefinition == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(vaEnumLabelDefinition.Type))
            {
                string type = vaEnumLabelDefinition.Type.ToLower();
                // "enumlabel" shows only the value: the caption is hidden and its column shrinks
                // to zero width.
                if (type == "enumlabel")
                {
                    this.txtLabel.Visibility = Visibility.Hidden;
                    col1.Width = new GridLength(0);
                }
                else if (type == "linelabel")
                {
                    // "linelabel" shows the caption and the value left-aligned, with unset widths
                    // defaulting to 200; for example, LabelWidth -1 and Width 150 give a 200-wide
                    // caption column and a 150-wide value box. Other Type values change nothing.
                    this.txtLabel.Visibility = Visibility.Visible;
                    this.txtActuatorValue.TextAlignment = System.Windows.TextAlignment.Left;
                    col1.Width = new GridLength(vaEnumLabelDefinition.LabelWidth!=-1 ? vaEnumLabelDefinition.LabelWidth : 200);
                    txtActuatorValue.Width = vaEnumLabelDefinition.Width != -1 ? vaEnumLabelDefinition.Width : 200;
                    this.txtActuatorValue.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                }
            }
        }
        #endregion

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="isDisposable"></param>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // The definition itself is disposed and its reference cleared before the base
                // disposal runs.
                if (Definition != null)
                {
                    Definition.Dispose();
                    Definition = null;
                }
                Resources.Clear();
            }
            base.Dispose(isDisposable);
        }
    }  
}
