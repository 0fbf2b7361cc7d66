// Types of part 002 (PRINENOR.Controls.ServiceToolWidget) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.ServiceToolWidget
{
    public static class NamespaceDoc { }
}
