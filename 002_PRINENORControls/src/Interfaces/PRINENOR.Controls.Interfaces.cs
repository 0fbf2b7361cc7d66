// Types of part 002 (PRINENOR.Controls.Interfaces) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Interfaces
{
    public static class NamespaceDoc { }
}
