// Types of part 002 (PRINENOR.Controls.ViewModels.Common.Reusables) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.ViewModels.Common.Reusables
{
    public static class NamespaceDoc { }
}
