// Types of part 002 (PRINENOR.Controls.Providers) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Providers
{
    public static class NamespaceDoc { }
}
