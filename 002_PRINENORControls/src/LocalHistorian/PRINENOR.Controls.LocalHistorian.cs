// Types of part 002 (PRINENOR.Controls.LocalHistorian) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.LocalHistorian
{
    public static class NamespaceDoc { }
}
