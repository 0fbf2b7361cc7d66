// Types of part 002 (PRINENOR.Controls.ViewModels.RestoreParameters_ViewModel) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.ViewModels.RestoreParameters_ViewModel
{
    public static class NamespaceDoc { }
}
