// Types of part 002 (PRINENOR.Controls.Core) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Core
{
    public static class NamespaceDoc { }
}
