// Stand-in for the Extended WPF Toolkit (Xceed.Wpf.Toolkit / WPFToolkit.Extended's Microsoft.Windows.Controls).
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public enum DateTimeFormat { FullDateTime, LongDate, LongTime, ShortDate, ShortTime, Custom }

    public partial class UpDownBase<T> : Control
    {
        private T _value;
        public T Minimum { get; set; }
        public T Maximum { get; set; }
        public T Value
        {
            get { return _value; }
            // Fires on every set, the same value included; the toolkit fires ValueChanged only on
            // a change.
            set { object old = _value; _value = value; ValueChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<object>(old, value)); }
        }
        public event RoutedPropertyChangedEventHandler<object> ValueChanged;
    }
    public partial class DateTimePicker : UpDownBase<DateTime?>
    {
        public DateTimeFormat Format { get; set; }
        public string FormatString { get; set; }
        public string Text
        {
            // Ignores Format; the toolkit uses FormatString only when Format is Custom.
            get { return Value.HasValue ? Value.Value.ToString(FormatString ?? "G") : string.Empty; }
            set { DateTime d; Value = DateTime.TryParse(value, out d) ? d : (DateTime?)null; }
        }
    }
    public partial class TimePicker : DateTimePicker { }
    public partial class IntegerUpDown : UpDownBase<int?> { }
    public partial class DecimalUpDown : UpDownBase<decimal?> { }
}
namespace Microsoft.Windows.Controls
{
    public partial class DateTimePicker : Xceed.Wpf.Toolkit.DateTimePicker { }
    public partial class IntegerUpDown : Xceed.Wpf.Toolkit.IntegerUpDown { }
}
