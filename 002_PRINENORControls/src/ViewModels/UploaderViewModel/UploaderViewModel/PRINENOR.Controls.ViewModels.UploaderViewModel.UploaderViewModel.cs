// Types of part 002 (PRINENOR.Controls.ViewModels.UploaderViewModel.UploaderViewModel) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.ViewModels.UploaderViewModel.UploaderViewModel
{
    public static class NamespaceDoc { }
}
