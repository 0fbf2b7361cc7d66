// Types of part 002 (PRINENOR.Controls.ViewModels.TrendAnalysisViewModel) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.ViewModels.TrendAnalysisViewModel
{
    public static class NamespaceDoc { }
}
