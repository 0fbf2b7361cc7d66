// Types of part 002 (PRINENOR.Controls.ViewModels.ReportPrintAndSave) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.ViewModels.ReportPrintAndSave
{
    public static class NamespaceDoc { }
}
