// Types of part 002 (PRINENOR.Controls.Models) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Models
{
    public static class NamespaceDoc { }
}
