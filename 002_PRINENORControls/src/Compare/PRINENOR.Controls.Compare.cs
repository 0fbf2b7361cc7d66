// Types of part 002 (PRINENOR.Controls.Compare) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Compare
{
    public static class NamespaceDoc { }
}
