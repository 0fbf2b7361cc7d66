// Stand-in for SOLRELIO.Controls (SOLRELIO's WPF control base classes used as XAML roots by part 002).
using System.Windows;
using System.Windows.Controls;

namespace SOLRELIO.Controls
{
    public partial class DataControl : UserControl { }
    public partial class ImageStateControl : UserControl { }
    public partial class TableLayoutControl : Grid { }
    public partial class WindowControl : Window { }
}
namespace SOLRELIO.UI
{
    public partial class VAWindowControl : SOLRELIO.Controls.WindowControl { }
}
