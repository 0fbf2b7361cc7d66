// Types of part 002 (PRINENOR.Controls.Dialogs) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Dialogs
{
    public static class NamespaceDoc { }
}
