// Types of part 002 (PRINENOR.Controls.ViewModels.DisplayFlyoutMenu) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.ViewModels.DisplayFlyoutMenu
{
    public static class NamespaceDoc { }
}
