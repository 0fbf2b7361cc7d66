// Types of part 002 (PRINENOR.Controls.ViewPorts) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.ViewPorts
{
    public static class NamespaceDoc { }
}
