// Types of part 002 (PRINENOR.Controls.Views.Platforms.H201) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Views.Platforms.H201
{
    public static class NamespaceDoc { }
}
