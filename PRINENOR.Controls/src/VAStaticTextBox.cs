/*
 * A non-focusable WPF text box that shows a localized label taken from its control definition,
 * with optional indentation, style, size, weight, alignment, margin and background read from the
 * definition's string settings. Definition and Device must be set before Initialize runs.
 * Initialize lays out the box, fills its text through ApplyLabels and subscribes to the resource
 * provider's LanguageChanged event. After that, a language change or OnCultureChanged rebuilds the
 * label and overwrites any text set through SetLabelText. Dispose unsubscribes and clears the
 * references.
 */
using DPI.Common;
using DPI.Configuration;
using DPI.Data;
using DPI.FF;
using DPI.Localization;
using DPI.Network;
using DPI.UI;
using System;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DPI.Controls;
using System.ComponentModel;

namespace PRINENOR.Controls
{
    public class VAStaticTextBox : TextBox, IControl, IDisposable, IControlEx, ILocalizable
    {
        public IDPIContainer Container { get; set; }
        public ControlDefinition Definition { get; set; }
        public IWidgetController Controller { get; set; }
        public IDevice Device { get; set; }
        public bool Enabled
        {
            get => IsEnabled;
            set => IsEnabled = value;
        }
        /// <summary>
        /// Holds the logical visibility, so the getter returns the new value at once, even before
        /// the dispatcher has applied it.
        /// </summary>
        public bool _Visible;
        public bool Visible
        {
            get => this._Visible;
            set
            {
                this._Visible = value;
                // Visibility is applied asynchronously on the application dispatcher, so this
                // setter can be called from any thread. Collapsed also frees the layout space.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.Visibility = this._Visible ? Visibility.Visible : Visibility.Collapsed;
                }));
            }
        }

        public VAStaticTextBox()
            : base()
        {
            VerticalAlignment = System.Windows.VerticalAlignment.Center;
            Focusable = false;
        }

        public void ApplyLabels()
        {
            // Each indent level adds four spaces, so a TabIndent of 2 prefixes the label with
            // eight spaces. A zero or negative value skips the loop.
            if (Definition.TabIndent > 0)
            {
                int count = Definition.TabIndent;
                var tabs = new System.Text.StringBuilder();
                while (count != 0)
                {
                    tabs.Append("    ");
                    count--;
                }
                tabs.Append(Device.ResourceProvider.GetString(Definition.Label));
                Text = tabs.ToString();
            }
            else
                Text = Device.ResourceProvider.GetString(Definition.Label);
            DataContext = this;
        }

        public void Initialize()
        {
            try
            {
                // Any other definition type returns here, leaving the control unstyled and not
                // subscribed to language changes.
                if (!(Definition is StaticTextBlockDefinition staticTextBlockDefinition)) return;
                // FindResource throws if the key is missing, and the catch below logs it.
                Style = FindResource("WaterMarkTextBoxStyle") as Style;
                Margin = new Thickness(1, 5, 1, 5);
                ApplyLabels();
                // A Width of -1 keeps automatic width. MinWidth 220 still applies below.
                if (Definition.Width != -1)
                    Width = Definition.Width;
                Tag = Device.ResourceProvider.GetString(Definition.DefaultUnit);
                // Enabled is only temporary here, because the Definition.Enabled value assigned
                // near the end decides the final state.
                IsEnabled = false;				
                MinWidth = 220;
                Height = 23;
                VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                if (!string.IsNullOrEmpty(staticTextBlockDefinition.FontWeight))
                    SetFontWeight(staticTextBlockDefinition.FontWeight);
                // Center is the default. An unrecognized TextAlignment value leaves it in place,
                // and the setting moves the box itself, not the text inside it.
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                // Lowercasing makes these alignment matches case-insensitive, unlike the
                // font-weight match, which is case-sensitive.
                if (!string.IsNullOrEmpty(Definition.TextAlignment))
                    SetTextAlignment(Definition.TextAlignment.ToLower());
                VerticalAlignment = System.Windows.VerticalAlignment.Center;
                if (!string.IsNullOrEmpty(Definition.VerticalAlignment))
                    SetVerticalAlignment(Definition.VerticalAlignment.ToLower());
                if (!string.IsNullOrWhiteSpace(Definition.Margin))
                {
                    // Expects four comma-separated numbers in left, top, right, bottom order, e.g.
                    // "2,4,2,4". Fewer parts or non-numeric text throw, and the steps below are
                    // then skipped.
                    string[] marginParts = Definition.Margin.Split(',');
                    Margin = new Thickness(Convert.ToDouble(marginParts[0]), Convert.ToDouble (marginParts[1]), 
                        Convert.ToDouble(marginParts[2]), Convert.ToDouble(marginParts[3]));
                }
                if (!string.IsNullOrEmpty(Definition.Background))
                {
                    // BrushConverter accepts color names or hex strings such as "#FF0000". Invalid
                    // text throws and is logged.
                    BrushConverter bc = new BrushConverter();
                    System.Windows.Media.Brush bg = (System.Windows.Media.Brush)bc.ConvertFrom(Definition.Background);
                    Background = bg;
                }
                this.Enabled = Definition.Enabled;
                // Subscribing last means that any earlier exception leaves the control without
                // label updates on language change.
                Device.ResourceProvider.LanguageChanged += OnLanguageChanged;
            }
            catch (Exception ex)
            {
                // The log source is built as assembly name, declaring type and method name joined
                // by dots.
                DPI.Log.ErrorException(
                    Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "." +
                    System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    "Exception raised:" + ex.Message, ex);
            }
        }
        /// <summary>
        /// "Normal" and unknown values leave the inherited FontWeight unchanged.
        /// </summary>
        private void SetFontWeight(string fontWeight)
        {
            switch (fontWeight)
            {
                case "Normal":
                    break;
                case "SemiBold":
                    this.FontWeight = FontWeights.SemiBold;
                    break;
                case "Bold":
                    this.FontWeight = FontWeights.Bold;
                    break;
            }
        }
        private void SetTextAlignment(string textAlignment)
        {
            switch (textAlignment)
            {
                case "center":
                    HorizontalAlignment = HorizontalAlignment.Center;
                    break;
                case "left":
                    HorizontalAlignment = HorizontalAlignment.Left;
                    break;
                case "right":
                    HorizontalAlignment = HorizontalAlignment.Right;
                    break;
                case "stretch":
                    HorizontalAlignment = HorizontalAlignment.Stretch;
                    break;
            }
        }
        private void SetVerticalAlignment(string verticalAlignment)
        {
            switch (verticalAlignment)
            {
                case "center":
                    VerticalAlignment = System.Windows.VerticalAlignment.Center;
                    break;
                case "bottom":
                    VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                    break;
                case "top":
                    VerticalAlignment = System.Windows.VerticalAlignment.Top;
                    break;
                case "stretch":
                    VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                    break;
            }
        }

        /// <summary>
        /// The culture argument is ignored. The label is re-read from the resource provider.
        /// </summary>
        public void OnCultureChanged(string culture) => ApplyLabels();

        public void SetLabelText(string text)
        {
            // The text is set asynchronously on the control's dispatcher. The next ApplyLabels
            // replaces it.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                Text = text;
            }));
        }

        /// <summary>
        /// This only asks the device to remove the control. It does not call Dispose or
        /// unsubscribe.
        /// </summary>
        public void Close() => Device.RemoveControl(this);

        /// <summary>
        /// The displayed text comes only from labels and SetLabelText, so data resets and data-set
        /// updates have no effect.
        /// </summary>
        public void Reset(DataItem dataItem) {  }

        public void UpdateDataSetValue(object dataSetValue) { }

        private void OnLanguageChanged(string culture)
        {
            ApplyLabels();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The handler is removed before Device is cleared, because afterwards the provider can no
        /// longer be reached. The null checks let Dispose run more than once.
        /// </summary>
        private void Dispose(bool isDisposable)
        {
            if (!isDisposable) return;
            if (Device != null)
            {
                if (Device.ResourceProvider != null)
                {
                    Device.ResourceProvider.LanguageChanged -= OnLanguageChanged;
                }

                Device = null;
            }
            Container = null;
            Definition = null;
            Controller = null;
        }
    }
}
