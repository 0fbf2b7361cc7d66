// Types of part 002 (PRINENOR.Controls.ViewModels.DTM) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.ViewModels.DTM
{
    public static class NamespaceDoc { }
}
