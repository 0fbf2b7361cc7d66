// Types of part 002 (PRINENOR.Controls.Pendant) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Pendant
{
    public static class NamespaceDoc { }
}
