// Types of part 002 (PRINENOR.Controls.ReportGenerator) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.ReportGenerator
{
    public static class NamespaceDoc { }
}
