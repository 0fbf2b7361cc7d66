// Stand-in for DPI.Controls (DPI's WPF control base classes used as XAML roots by part 002).
using System.Windows;
using System.Windows.Controls;

namespace DPI.Controls
{
    public partial class Control : UserControl { }
    public partial class DataControl : Control, System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
    public partial class WidgetControl : UserControl { }
    public partial class ImageStateControl : UserControl { }
    public partial class WindowControl : Window, System.IDisposable { }
    public partial class WindowWithOutClose : Window, System.IDisposable { }
    public partial class TabItemControl : TabItem { }
}
namespace DPI.Common
{
    public partial class VAWindowControl : DPI.Controls.WindowControl { }
}
namespace DPI.UI
{
    public partial class VAWindowControl : DPI.Controls.WindowControl { }
}
