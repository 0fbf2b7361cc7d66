/*
 * Shows a data item's value as text with an optional unit, laid out from the control's definition.
 * Initialize runs the base setup and converter, then applies text alignment, margin and unit
 * visibility. It then marks the item's definition as an enum text control and calls
 * ApplyControlState, which this class leaves empty. An error anywhere in Initialize is logged, and
 * the remaining steps are skipped.
 */
using SOLRELIO.Common;
using SOLRELIO.Configuration;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Interaction logic for VAValueTextControl.xaml
    /// </summary>
    public partial class VAValueTextControl : SOLRELIO.Controls.DataControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public VAValueTextControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Create a new control definition. Implementation override.
        /// </summary>
        /// <returns></returns>
        public override ControlDefinition CreateControlDefinition()
        {
            // Returns a TextDefinition that carries only the common name, label, state and
            // IncludeIf settings.
            TextDefinition resultDefinition = new TextDefinition();
            resultDefinition.Name = ControlName;
            resultDefinition.Label = ControlLabel;
            resultDefinition.Enabled = Enabled;
            resultDefinition.Visible = Visible;
            resultDefinition.IncludeIf = IncludeIf;
            return resultDefinition;
        }

        /// <summary>
        /// ApplyControlState
        /// </summary>
        protected override void ApplyControlState()
        {
        }
        
        /// <summary>
        /// Initialize
        /// </summary>
        public override void Initialize()
        {
            try
            {
                base.Initialize();
                InitializeConverter();

                if (!string.IsNullOrEmpty(Definition.TextAlignment))
                {
                    // Case is ignored; other strings keep the XAML alignment.
                    switch (Definition.TextAlignment.ToLower())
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

                if (!string.IsNullOrWhiteSpace(Definition.Margin))
                {
                    string[] thickness = Definition.Margin.Split(',');
                    this.Margin = new Thickness(Convert.ToDouble(thickness[0]), Convert.ToDouble(thickness[1]), Convert.ToDouble(thickness[2]), Convert.ToDouble(thickness[3]));
                }

                //Unit element
                if (Definition.ShowUnit == false)
                {
                    // Hidden keeps the unit's layout space, and the unit column is set to Auto
                    // only when the unit is shown; the control centers itself in both cases.
                    txtUnit.Visibility = System.Windows.Visibility.Hidden;
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                }
                else
                {
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    col.Width = new GridLength(1, GridUnitType.Auto);
                    txtUnit.Visibility = System.Windows.Visibility.Visible;
                }

                // Without a data item, the enum flag is skipped but the rest of Initialize still
                // runs.
                if (DataItem != null)
                {
                    DataItem.Definition.IsEnumTextControl = true;
                }
                // The call resolves to this class's empty override, so it changes nothing.
                ApplyControlState();
                this.DataContext = this;
            }
            catch (Exception exc)
            {
                SOLRELIO.Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + '.'
                        + MethodBase.GetCurrentMethod().DeclaringType.Name + '.'
                        + MethodBase.GetCurrentMethod().Name, "Exception raised:" + exc.Message, exc);
            }
        }

        private void OnDataChanged()
        {
            // Marks the bound item as hot; with no item bound, it does nothing.
            if (DataItem != null)
            {
                DataItem.IsHot = true;
            }
        }

        /// <summary>
        /// Close
        /// </summary>
        public override void Close()
        {
            base.Close();
        }

        /// <summary>
        /// SetStatus
        /// </summary>
        /// <param name="status"></param>
        public override void SetStatus(IOStatus status)
        {
            // Status handling is left entirely to the base class.
            base.SetStatus(status);
        }

        /// <summary>
        /// OnCultureChanged
        /// </summary>
        /// <param name="culture"></param>
        public override void OnCultureChanged(string culture)
        {
            // Base handling runs first, then the labels are reapplied for the new culture.
            base.OnCultureChanged(culture);
            ApplyLabels();
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="isDisposable"></param>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                Resources.Clear();
            }
            base.Dispose(isDisposable);
        }
    }
}
