// Types of part 002 (PRINENOR.Controls.Command) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Command
{
    public static class NamespaceDoc { }
}
