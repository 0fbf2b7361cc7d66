// Types of part 002 (PRINENOR.Controls.ExcelExports) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.ExcelExports
{
    public static class NamespaceDoc { }
}
