// Types of part 002 (PRINENOR.Controls.View) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.View
{
    public static class NamespaceDoc { }
}
