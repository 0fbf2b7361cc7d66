// Types of part 002 (PRINENOR.Controls.UserMaintenance) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.UserMaintenance
{
    public static class NamespaceDoc { }
}
