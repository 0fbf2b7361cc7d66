// Types of part 002 (PRINENOR.Controls.FFViewModels) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.FFViewModels
{
    public static class NamespaceDoc { }
}
