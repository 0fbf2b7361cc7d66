// Types of part 002 (PRINENOR.Controls.Events.Navigation) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Events.Navigation
{
    public static class NamespaceDoc { }
}
