// Types of part 002 (PRINENOR.Controls.Plate) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Plate
{
    public static class NamespaceDoc { }
}
