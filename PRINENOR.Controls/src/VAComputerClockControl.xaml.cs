/*
 * Shows the local date and time in a text block that a DispatcherTimer rewrites once a second.
 * Initialize styles the block from a LabelDefinition and then creates the timer, which starts
 * ticking as soon as it is built. The Loaded and Unloaded handlers restart and stop that same
 * timer, so ticking pauses while the control is out of the visual tree.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using DPI.Common;

namespace PRINENOR.Controls
{
    public partial class VAComputerClockControl
    {
        /// <summary>
        /// Null until Initialize runs, which is why every handler checks it first.
        /// </summary>
        private DispatcherTimer _Timer;

        #region Ctor and Dtor
        public VAComputerClockControl()
        {
            InitializeComponent();
            // If Loaded fires before Initialize, there is no timer yet and nothing starts; the
            // clock then begins when Initialize creates it.
            Unloaded += (s, e) => { if (_Timer != null) _Timer.Stop(); };
            Loaded += (s, e) => { if (_Timer != null) _Timer.Start(); };
        }

        ~VAComputerClockControl()
        {
            if (_Timer != null) {
                _Timer.Stop();
                _Timer.IsEnabled = false;
                _Timer = null;
            }
        }
        #endregion

        #region Public Methods

        public override void OnCultureChanged(string culture)
        {
            ApplyLabels();
        }

        #endregion

        #region Event Handlers

        public override void Initialize()
        {
            base.Initialize();
            InitializeConverter();
            ApplyLabels();
            var definition = Definition as LabelDefinition;

            // With any other definition type, the method returns after labels are applied, no
            // timer is ever created and the text stays empty.
            if (definition == null) {
                return;
            }

            if (!string.IsNullOrWhiteSpace(definition.Margin)) {
                var margin = definition.Margin.Split(new[] { ",", }, StringSplitOptions.RemoveEmptyEntries);
                Margin = new Thickness(Convert.ToDouble(margin[0]), Convert.ToDouble(margin[1]),
                    Convert.ToDouble(margin[2]), Convert.ToDouble(margin[3]));
            }
            if (!string.IsNullOrEmpty(Definition.Background)) {
                var bc = new BrushConverter();
                // BrushConverter accepts colour names or hex strings such as "#FF0000"; an
                // unrecognised string throws here uncaught.
                var brush = (Brush)bc.ConvertFrom(Definition.Background);
                txtComputerClock.Background = brush;
            }
            if (!string.IsNullOrEmpty(Definition.TextAlignment)) {
                // Matching is case-insensitive through ToLower; any value other than the three
                // below leaves the XAML alignment unchanged.
                switch (Definition.TextAlignment.ToLower()) {
                case "center":
                    txtComputerClock.TextAlignment = TextAlignment.Center;
                    break;
                case "left":
                    txtComputerClock.TextAlignment = TextAlignment.Left;
                    break;
                case "right":
                    txtComputerClock.TextAlignment = TextAlignment.Right;
                    break;
                }
            }
            if (Definition.Width != -1) {
                txtComputerClock.Width = Definition.Width;
            }
            if (!string.IsNullOrWhiteSpace(Definition.Margin)) {
                var margin = Definition.Margin.Split(new[] { ",", }, StringSplitOptions.RemoveEmptyEntries);
                Margin = new Thickness(Convert.ToDouble(margin[0]), Convert.ToDouble(margin[1]),
                    Convert.ToDouble(margin[2]), Convert.ToDouble(margin[3]));
            }
            ApplyControlState();
            DataContext = this;
            // Stopping the old timer before replacing it keeps a repeated Initialize from leaving
            // two timers writing the text.
            if (_Timer != null) {
                _Timer.Stop();
            }
            // This DispatcherTimer constructor starts the timer immediately, so the first text
            // appears one second later. The format gives two-digit day, abbreviated month name in
            // the current culture, two-digit year and 24-hour time.
            _Timer = new DispatcherTimer(new TimeSpan(0, 0, 1), DispatcherPriority.Normal,
                delegate {
                    txtComputerClock.Text = DateTime.Now.ToString("dd-MMM-yy HH:mm:ss");
                },
                Dispatcher);
        }

        #endregion

        #region Overrides

        protected override void ApplyControlState() { }

        #endregion
    }
}
