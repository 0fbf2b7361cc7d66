// Types of part 002 (PRINENOR.Controls.Helper) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Helper
{
    public static class NamespaceDoc { }
}
