// Types of part 002 (PRINENOR.Controls.FFViews) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.FFViews
{
    public static class NamespaceDoc { }
}
