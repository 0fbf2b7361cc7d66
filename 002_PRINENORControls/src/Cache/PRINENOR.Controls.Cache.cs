// Types of part 002 (PRINENOR.Controls.Cache) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Cache
{
    public static class NamespaceDoc { }
}
