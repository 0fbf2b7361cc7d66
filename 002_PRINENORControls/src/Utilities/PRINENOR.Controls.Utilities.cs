// Types of part 002 (PRINENOR.Controls.Utilities) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Utilities
{
    public static class NamespaceDoc { }
}
