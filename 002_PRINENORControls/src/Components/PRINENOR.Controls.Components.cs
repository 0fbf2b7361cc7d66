// Types of part 002 (PRINENOR.Controls.Components) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Components
{
    public static class NamespaceDoc { }
}
