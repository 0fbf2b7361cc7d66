/*
 * Shows a caption, a value and a unit in three text blocks laid out on a grid in one of three
 * styles. Initialize applies visibility, widths and margin, picks ControlType from the
 * definition's runtime type, and then ApplyControlState places the blocks for that style.
 * CreateControlDefinition goes the other way, building a new definition of the class that matches
 * the current ControlType.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DPI.Common;
using DPI.Controls;

namespace PRINENOR.Controls
{
    /// <summary>
    ///     Interaction logic for VALabelControl.xaml
    /// </summary>
    public partial class VALabelControl
    {
        #region Public Methods

        /// <summary>
        /// If ControlType is none of the three cases, labelDefinition stays null and setting its
        /// Name throws NullReferenceException. The call also needs DataItem and its Definition to
        /// be non-null.
        /// </summary>
        public override ControlDefinition CreateControlDefinition()
        {
            ControlDefinition labelDefinition = null;

            switch (ControlType) {
            case ControlStyle.LineStyleControl:
                labelDefinition = new LineLabelDefinition();
                break;
            case ControlStyle.WaveStyleControl:
                labelDefinition = new WaveLabelDefinition();
                break;
            case ControlStyle.Normal:
                labelDefinition = new LabelDefinition();
                break;
            }

            // Marks the bound item's existing definition, not the new one being returned.
            DataItem.Definition.IsEnumTextControl = true;
            labelDefinition.Name = ControlName;
            labelDefinition.Label = ControlLabel;

            return labelDefinition;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Must run after ControlType is set, which is why Initialize calls it last.
        /// </summary>
        protected override void ApplyControlState()
        {
            switch (ControlType) {
            case ControlStyle.WaveStyleControl:
                SetWaveStyle();
                break;
            case ControlStyle.LineStyleControl:
                SetLineStyle();
                break;
            case ControlStyle.Normal:
                SetPlainStyle();
                break;
            }
        }
        #endregion

        #region Ctor and Dtor
        public VALabelControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Puts the caption alone on row 0 across three columns, with the value in column 0 and the
        /// unit in column 1 of row 1 beneath it.
        /// </summary>
        private void SetWaveStyle()
        {
            Grid.SetRow(txtLabel, 0);
            Grid.SetColumn(txtLabel, 0);
            Grid.SetColumnSpan(txtLabel, 3);
            Grid.SetColumn(txtActuatorValue, 0);
            Grid.SetRow(txtActuatorValue, 1);
            Grid.SetColumn(txtUnit, 1);
            Grid.SetRow(txtUnit, 1);
        }

        /// <summary>
        /// Places value and unit beside the caption on row 0, in columns 1 and 2; the caption keeps
        /// its XAML position.
        /// </summary>
        private void SetLineStyle()
        {
            Grid.SetColumn(txtActuatorValue, 1);
            Grid.SetRow(txtActuatorValue, 0);
            Grid.SetColumn(txtUnit, 2);
            Grid.SetRow(txtUnit, 0);
        }

        /// <summary>
        /// Sets no grid positions, so the blocks stay where the XAML puts them, and this turns all
        /// three visible.
        /// </summary>
        private void SetPlainStyle()
        {
            txtLabel.Visibility = Visibility.Visible;
            txtActuatorValue.Visibility = Visibility.Visible;
            txtUnit.Visibility = Visibility.Visible;
        }

        #endregion

        #region Event Handlers

        public override void OnCultureChanged(string culture)
        {
            ApplyLabels();
        }

        public override void Initialize()
        {
            base.Initialize();
            InitializeConverter();
            ApplyLabels();

            // Widths of -1 mean "not set" in the checks below, leaving XAML widths in place.
            if (!Definition.ShowUnit) {
                txtUnit.Visibility = Visibility.Collapsed;
            }
            if (Definition.Width != -1) {
                txtActuatorValue.Width = Definition.Width;
            }
            if (Definition.LabelWidth != -1) {
                txtLabel.Width = Definition.LabelWidth;
            }

            // A definition of any other type leaves ControlType at its current value.
            if (Definition is LabelDefinition) {
                ControlType = ControlStyle.Normal;
            } else if (Definition is LineLabelDefinition) {
                ControlType = ControlStyle.LineStyleControl;
            } else if (Definition is WaveLabelDefinition) {
                ControlType = ControlStyle.WaveStyleControl;
            }

            if (!string.IsNullOrWhiteSpace(Definition.Margin)) {
                string[] margin = Definition.Margin.Split(new[] { ",", }, StringSplitOptions.RemoveEmptyEntries);
                // Needs four comma-separated numbers for left, top, right and bottom; for example
                // "2,4,2,4" gives Thickness(2,4,2,4), and fewer parts throw here uncaught.
                Margin = new Thickness(Convert.ToDouble(margin[0]), Convert.ToDouble(margin[1]),
                    Convert.ToDouble(margin[2]), Convert.ToDouble(margin[3]));
            }

            ApplyControlState();
            // Bindings in the XAML resolve against the control's own properties.
            DataContext = this;
        }

        public override void Close()
        {
            base.Close();
        }

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable) {
                // Only on explicit disposal; the finalizer path goes straight to the base.
                Resources.Clear();
            }
            base.Dispose(isDisposable);
        }
        #endregion
    }
}
