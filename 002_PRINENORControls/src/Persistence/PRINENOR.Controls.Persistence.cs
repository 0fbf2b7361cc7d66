// Types of part 002 (PRINENOR.Controls.Persistence) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Persistence
{
    public static class NamespaceDoc { }
}
