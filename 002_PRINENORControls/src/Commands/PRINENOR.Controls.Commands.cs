// Types of part 002 (PRINENOR.Controls.Commands) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Commands
{
    public static class NamespaceDoc { }
}
