// Types of part 002 (PRINENOR.Controls.CustomControls) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.CustomControls
{
    public static class NamespaceDoc { }
}
