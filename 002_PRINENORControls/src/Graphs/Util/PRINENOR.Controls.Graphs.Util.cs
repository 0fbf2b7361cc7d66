// Types of part 002 (PRINENOR.Controls.Graphs.Util) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Graphs.Util
{
    public static class NamespaceDoc { }
}
