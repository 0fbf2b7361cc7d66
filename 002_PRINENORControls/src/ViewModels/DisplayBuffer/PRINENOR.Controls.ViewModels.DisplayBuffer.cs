// Types of part 002 (PRINENOR.Controls.ViewModels.DisplayBuffer) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.ViewModels.DisplayBuffer
{
    public static class NamespaceDoc { }
}
