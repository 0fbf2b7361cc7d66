// Types of part 002 (PRINENOR.Controls.WidgetControllers) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.WidgetControllers
{
    public static class NamespaceDoc { }
}
