/*
 * Text label control whose text, unit, layout and background come from a
 * StaticTextBlockDefinition. Initialize applies the labels first, then width, wrapping, font
 * weight, alignment, margin and background, and finally subscribes to language changes.
 * ApplyLabels localizes the label, optionally indented, and the default unit into StaticUnitLabel,
 * and sets DataContext to the control itself. Culture or language changes re-run ApplyLabels, and
 * Dispose detaches the language handler.
 */
using DPI.Common;
using DPI.Configuration;
using DPI.Controls;
using DPI.Localization;
using System;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PRINENOR.Controls
{
    public partial class VAStaticTextBlock : DataControl
    {
        /// <summary>
        /// Localized unit text. The setter raises PropertyChanged so bound elements update when
        /// ApplyLabels changes the value.
        /// </summary>
        public string StaticUnitLabel
        {
            get
            {
                return _StaticUnitLabel;
            }
            set
            {
                _StaticUnitLabel = value;
                OnPropertyChanged(nameof(StaticUnitLabel));
            }
        }
        private string _StaticUnitLabel = string.Empty;

        public VAStaticTextBlock() => InitializeComponent();

        public override void Initialize()
        {
            try
            {
                // A definition of any other type leaves the control unconfigured and not
                // subscribed to language changes.
                if (!(Definition is StaticTextBlockDefinition staticTextBlockDefinition))
                {
                    return;
                }

                ApplyLabels();

                // A width of -1 means none was set, so the layout default is kept.
                if (staticTextBlockDefinition.Width != -1)
                {
                    this.Width = staticTextBlockDefinition.Width;
                }

                // Wrapping is enabled only for "true", compared case-insensitively. Any other
                // non-empty value disables it, and an empty value keeps the XAML setting.
                if (!string.IsNullOrEmpty(staticTextBlockDefinition.TextWrapping) && staticTextBlockDefinition.TextWrapping.ToLower().Equals("true"))
                {
                    txtLabel.TextWrapping = TextWrapping.Wrap;
                }
                else if (!string.IsNullOrEmpty(staticTextBlockDefinition.TextWrapping))
                {
                    txtLabel.TextWrapping = TextWrapping.NoWrap;
                }

                // A missing FontWeight, Normal or
                // unknown values keep the inherited weight.
                switch (staticTextBlockDefinition.FontWeight?.ToLower())
                {
                    case "semibold":
                        this.FontWeight = FontWeights.SemiBold;
                        break;
                    case "bold":
                        this.FontWeight = FontWeights.Bold;
                        break;
                    case "normal":
                        break;
                    default:
                        break;
                }

                // Both alignments default to Center, and unrecognised values keep that default.
                this.HorizontalAlignment = HorizontalAlignment.Center;
                if (!string.IsNullOrEmpty(staticTextBlockDefinition.TextAlignment))
                {
                    switch (staticTextBlockDefinition.TextAlignment.ToLower())
                    {
                        case "center":
                            this.HorizontalAlignment = HorizontalAlignment.Center;
                            break;
                        case "left":
                            this.HorizontalAlignment = HorizontalAlignment.Left;
                            break;
                        case "right":
                            this.HorizontalAlignment = HorizontalAlignment.Right;
                            break;
                        case "stretch":
                            this.HorizontalAlignment = HorizontalAlignment.Stretch;
                            break;
                    }
                }

                this.VerticalAlignment = VerticalAlignment.Center;
                if (!string.IsNullOrEmpty(staticTextBlockDefinition.VerticalAlignment))
                {
                    switch (staticTextBlockDefinition.VerticalAlignment.ToLower())
                    {
                        case "center":
                            this.VerticalAlignment = VerticalAlignment.Center;
                            break;
                        case "bottom":
                            this.VerticalAlignment = VerticalAlignment.Bottom;
                            break;
                        case "top":
                            this.VerticalAlignment = VerticalAlignment.Top;
                            break;
                        case "stretch":
                            this.VerticalAlignment = VerticalAlignment.Stretch;
                            break;
                    }
                }

                if (!string.IsNullOrWhiteSpace(staticTextBlockDefinition.Margin))
                {
                    var splittedSides = Definition.Margin.Split(',');
                    this.Margin = new Thickness(Convert.ToDouble(splittedSides[0]), Convert.ToDouble(splittedSides[1]), Convert.ToDouble(splittedSides[2]), Convert.ToDouble(splittedSides[3]));
                }
                else
                {
                    this.Margin = new Thickness(3, 0, 1, 0);
                }

                if (!string.IsNullOrEmpty(Definition.Background))
                {
                    // BrushConverter accepts color names such as "Red" or hex strings. An invalid
                    // value throws into the same catch.
                    BrushConverter brushConverter = new BrushConverter();
                    Brush background = (Brush)brushConverter.ConvertFrom(Definition.Background);
                    this.Background = background;
                }
                if (Device != null && Device.ResourceProvider != null)
                {
                    Device.ResourceProvider.LanguageChanged += OnLanguageChanged;
                }
            }
            catch (Exception exception)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception raised:" + exception.Message, exception);
            }
        }

        protected override void ApplyLabels()
        {
            base.ApplyLabels();
            if (Definition == null)
            {
                return;
            }

            // Each indent level prepends four spaces, so TabIndent 2 gives eight spaces before the
            // localized label. This branch does not set StaticUnitLabel.
            if (Definition.TabIndent > 0)
            {
                int number = Definition.TabIndent;
                StringBuilder stringBuilder = new StringBuilder();
                while (number != 0)
                {
                    stringBuilder.Append("    ");
                    number--;
                }
                stringBuilder.Append(Device.ResourceProvider.GetString(Definition.Label));
                txtLabel.Text = stringBuilder.ToString();
            }
            else
            {
                if (Device != null && Device.ResourceProvider != null)
                {
                    txtLabel.Text = Device.ResourceProvider.GetString(Definition.Label);

                    if (!string.IsNullOrEmpty(Definition.DefaultUnit))
                    {
                        StaticUnitLabel = Device.ResourceProvider.GetString(Definition.DefaultUnit);
                    }
                }
            }
            // Makes this control the binding source, with StaticUnitLabel already holding the new
            // unit text.
            DataContext = this;
        }

        /// <summary>
        /// Both the culture hook and the resource provider's LanguageChanged event re-run
        /// ApplyLabels, so the label and unit follow the active language.
        /// </summary>
        public override void OnCultureChanged(string culture) => ApplyLabels();

        private void OnLanguageChanged(string culture) => ApplyLabels();

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // Unhooks the handler that Initialize registered before clearing resources and
                // disposing the base.
                if (Device != null && Device.ResourceProvider != null)
                {
                    Device.ResourceProvider.LanguageChanged -= OnLanguageChanged;
                }
                this.Resources.Clear();
            }
            base.Dispose(isDisposable);
        }
    }
}
