// Types of part 002 (PRINENOR.Controls.Graphs) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Graphs
{
    public static class NamespaceDoc { }
}
