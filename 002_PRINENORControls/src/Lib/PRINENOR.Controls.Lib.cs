// Types of part 002 (PRINENOR.Controls.Lib) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Lib
{
    public static class NamespaceDoc { }
}
