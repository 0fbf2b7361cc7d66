// Types of part 002 (PRINENOR.Controls.Tables) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Tables
{
    public static class NamespaceDoc { }
}
