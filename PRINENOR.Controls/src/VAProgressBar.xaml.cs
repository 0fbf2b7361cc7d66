/*
 * Shows a data item's value as a progress bar whose range comes from a ProgressBarDefinition.
 * Initialize binds the item, updates the text and runs the base setup and converter. It then
 * copies Minimum and Maximum to prgControl and makes the control its own DataContext.
 */
using SOLRELIO.Common;
using System.Windows;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Interaction logic for VAProgressBar.xaml
    /// </summary>
    public partial class VAProgressBar : SOLRELIO.Controls.DataControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public VAProgressBar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Create a new control definition. Implementation override.
        /// </summary>
        /// <returns></returns>
        public override ControlDefinition CreateControlDefinition()
        {
            // Only the common settings are copied into a plain ControlDefinition; no range or data
            // item is written.
            ControlDefinition resultDefinition = new ControlDefinition();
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
            ProgressBarDefinition progressBarDefinition = Definition as ProgressBarDefinition;

            // Without a ProgressBarDefinition, nothing is bound and the bar keeps its XAML range.
            if (progressBarDefinition == null)
            {
                return;
            }

            // The item is set and the text updated before base.Initialize runs.
            SetDataItem(Definition.DataItem);
            UpdateText();
            base.Initialize();
            InitializeConverter();

            // Minimum is set before Maximum; the ProgressBar raises a Maximum below Minimum to
            // equal it, so a range of 10 to 5 ends as 10 to 10.
            prgControl.Minimum = (double)progressBarDefinition.Minimum;
            prgControl.Maximum = (double)progressBarDefinition.Maximum;

            this.DataContext = this;
        }

        /// <summary>
        /// Close
        /// </summary>
        public override void Close()
        {
            base.Close();
        }

        /// <summary>
        /// OnCultureChanged
        /// </summary>
        /// <param name="culture"></param>
        public override void OnCultureChanged(string culture)
        {
            base.OnCultureChanged(culture);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="isDisposable"></param>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // Only resources are released here; the rest is left to the base disposal.
                Resources.Clear();
            }
            base.Dispose(isDisposable);
        }
    }
}
