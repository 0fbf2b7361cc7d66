// Types of part 002 (PRINENOR.Controls.XTAlert) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.XTAlert
{
    public static class NamespaceDoc { }
}
