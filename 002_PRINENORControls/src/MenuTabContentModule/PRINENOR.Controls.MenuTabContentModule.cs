// Types of part 002 (PRINENOR.Controls.MenuTabContentModule) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.MenuTabContentModule
{
    public static class NamespaceDoc { }
}
