// Types of part 002 (PRINENOR.Controls.Views.HART) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Views.HART
{
    public static class NamespaceDoc { }
}
