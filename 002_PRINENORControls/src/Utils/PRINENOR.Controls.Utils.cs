// Types of part 002 (PRINENOR.Controls.Utils) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Utils
{
    public static class NamespaceDoc { }
}
