// Types of part 002 (PRINENOR.Controls.BarGraphWindow) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.BarGraphWindow
{
    public static class NamespaceDoc { }
}
