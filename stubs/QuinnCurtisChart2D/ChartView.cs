// Stand-in for Quinn-Curtis QCChart2D for WPF (com.quinncurtis.chart2dwpf).
using System.Windows.Controls;

namespace com.quinncurtis.chart2dwpf
{
    public partial class ChartView : Canvas { }
}
