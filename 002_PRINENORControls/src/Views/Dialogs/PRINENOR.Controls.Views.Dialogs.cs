// Types of part 002 (PRINENOR.Controls.Views.Dialogs) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Views.Dialogs
{
    public static class NamespaceDoc { }
}
