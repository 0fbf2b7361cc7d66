// Types of part 002 (PRINENOR.Controls.Native) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Native
{
    public static class NamespaceDoc { }
}
