// Types of part 002 (PRINENOR.Controls.Helpers) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Helpers
{
    public static class NamespaceDoc { }
}
