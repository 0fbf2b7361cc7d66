// Types of part 002 (PRINENOR.Controls.LogViewer) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.LogViewer
{
    public static class NamespaceDoc { }
}
