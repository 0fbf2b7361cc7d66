// Types of part 002 (PRINENOR.Controls.ScopeWindow) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.ScopeWindow
{
    public static class NamespaceDoc { }
}
