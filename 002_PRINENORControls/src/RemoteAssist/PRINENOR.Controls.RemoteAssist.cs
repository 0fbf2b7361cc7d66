// Types of part 002 (PRINENOR.Controls.RemoteAssist) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.RemoteAssist
{
    public static class NamespaceDoc { }
}
