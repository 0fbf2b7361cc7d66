// Types of part 002 (PRINENOR.Controls.Reports.DisplayReport) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Reports.DisplayReport
{
    public static class NamespaceDoc { }
}
