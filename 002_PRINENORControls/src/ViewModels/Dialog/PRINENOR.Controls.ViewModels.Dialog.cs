// Types of part 002 (PRINENOR.Controls.ViewModels.Dialog) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.ViewModels.Dialog
{
    public static class NamespaceDoc { }
}
