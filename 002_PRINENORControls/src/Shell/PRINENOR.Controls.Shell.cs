// Types of part 002 (PRINENOR.Controls.Shell) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Shell
{
    public static class NamespaceDoc { }
}
